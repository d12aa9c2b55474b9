using System;
using UnityEngine;

namespace Scenes.Matching.Battle
{
    /// <summary>
    /// Opens a balloon window by growing it from nothing to its full size, and closes it by
    /// shrinking it back and hiding it. A new Open or Close drops the move still running, whose
    /// callback then never runs.
    /// </summary>
    public class BalloonMove : MonoBehaviour
    {
        GoTween _tween;

        public void Open(float sec, Action onComplete)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            Move(sec, Vector3.one, onComplete);
        }

        public void Close(float sec, Action onComplete)
        {
            Move(sec, Vector3.zero, () =>
            {
                gameObject.SetActive(false);
                if (onComplete != null) onComplete();
            });
        }

        void Move(float sec, Vector3 scale, Action onComplete)
        {
            DisposeTween();
            _tween = Go.to(transform, sec, new GoTweenConfig().scale(scale).onComplete(t =>
            {
                _tween = null;
                if (onComplete != null) onComplete();
            }));
        }

        void DisposeTween()
        {
            if (_tween != null)
            {
                _tween.destroy();
                _tween = null;
            }
        }

        void OnDestroy()
        {
            DisposeTween();
        }
    }
}
