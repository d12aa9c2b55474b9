/*
 * Drives a SpriteStudio 6 animation on this object, or on GameObjectRoot if a subclass sets it,
 * and reports its events through callbacks. Update keeps calling Initialize until the root script
 * is found, and Initialize registers the play-end and user-data handlers. Until then IsReady is
 * false, and Stop, Pause, color and part lookups do nothing. Play starts a clip by name and stores
 * one end callback, which FunctionPlayEnd runs once. User-data callbacks are keyed by the
 * user-data text and fire when that data is reached, or all together when the clip ends.
 */
using Live2D.Cubism.Rendering;
using Library_SpriteStudio6;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Jalriren.Util
{
    public class AnimController : MonoBehaviour
    {
        protected GameObject GameObjectRoot;
        protected Script_SpriteStudio6_Root ScriptRoot;
        /// <summary>
        /// One-shot callbacks keyed by user-data text; registering the same key again replaces the
        /// earlier callback.
        /// </summary>
        private Dictionary<string, Action> userDataCallbacks = new Dictionary<string, Action>();
        protected Action PlayEndCallback;
        /// <summary>
        /// Starts as black with full alpha, which adds nothing to the colors under the ADD blend
        /// used in SetColor.
        /// </summary>
        private Color _color = Color.black;
        protected SortingGroup SpriteSortingGroup;
        protected string CurrentAnim;

        protected virtual void Update()
        {
            if (ScriptRoot == null)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Uses GameObjectRoot when it is set, else this object, to find the SpriteStudio root,
        /// then hooks both handlers so play ends and user data reach this class.
        /// </summary>
        protected void Initialize()
        {
            var goRoot = GameObjectRoot;
            if (null == goRoot) { goRoot = gameObject; }
            ScriptRoot = Script_SpriteStudio6_Root.Parts.RootGet(goRoot, true);
            ScriptRoot.FunctionPlayEnd = FunctionPlayEnd;

            // イベントキューブに呼び出し関数を登録
            ScriptRoot.FunctionUserData
                = FunctionUserData;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Runs when a clip ends, and Play also calls it with null arguments when nothing could be
        /// played. Pending user-data callbacks fire first, so callers waiting on a key the clip
        /// never reached still resume. Then the play state is cleared and the end callback runs.
        /// </summary>
        protected virtual bool FunctionPlayEnd(Script_SpriteStudio6_Root InstanceRoot, GameObject ObjectControl)
        {
            this.CallUserDataCallbackAll();
            CurrentAnim = null;
            if (PlayEndCallback != null)
            {
                var callback = PlayEndCallback;
                // Cleared before the call so a finished animation's callback never fires twice.
                PlayEndCallback = null;
                callback();
            }

            return true;
        }

        private void FunctionUserData(
            Script_SpriteStudio6_Root InstanceRoot,
            string PartsName,
            int PartsID,
            int AnimationNo,
            int FrameNoDecode,
            int FrameNoKeyData,
            ref Library_SpriteStudio6.Data.Animation.Attribute.UserData Data,
            bool FlagWayBack)
        {
            this.CallUserDataCallback(Data.Text);
        }

        private void CallUserDataCallback(string userData)
        {
            // The entry is removed before the callback is invoked, so each registration fires at
            // most once and the callback may register the same key anew. A key registered with
            // null stays in the table.
            if (this.userDataCallbacks.ContainsKey(userData))
            {
                Action callback = this.userDataCallbacks[userData];
                if (callback != null)
                {
                    this.userDataCallbacks.Remove(userData);
                    callback();
                }
            }
        }

        private void CallUserDataCallbackAll()
        {
            // Runs each pending callback and then empties the table; FunctionPlayEnd uses this
            // when a clip ends.
            foreach (Action callback in this.userDataCallbacks.Values)
            {
                callback();
            }
            this.userDataCallbacks.Clear();
        }

        public bool IsReady()
        {
            return ScriptRoot != null;
        }

        public bool IsPlaying()
        {
            // True from a successful Play until the clip ends; Stop and Pause do not clear it.
            return CurrentAnim != null;
        }

        public bool IsPlaying(string name)
        {
            return CurrentAnim == name;
        }

        public void AddUserDataCallback(string userData, Action userDataCallback)
        {
            this.userDataCallbacks[userData] = userDataCallback;
        }


        /// <summary>
        /// A looping request for the clip that is already current is ignored, which keeps the
        /// running clip and its end callback. Otherwise a known clip starts with play count 0 when
        /// looping or 1 when not, at a rate of timeScale that is negated when inverse; e.g. inverse
        /// with timeScale 1.5 plays at -1.5.
        /// </summary>
        public void Play(string name, bool loop = true, Action playEndCallback = null, bool inverse = false, float timeScale = 1.0f)
        {
            var oldAnimName = CurrentAnim;
            var alreadyLoopAnim = loop && oldAnimName == name;
            if (IsReady())
            {
                var index = ScriptRoot.IndexGetAnimation(name);
                if (index != -1 && !alreadyLoopAnim)
                {
                    ScriptRoot.AnimationPlay(
                        0,
                        index,
                        loop ? 0 : 1,
                        int.MinValue,
                        inverse ? -timeScale : timeScale
                    );
                    CurrentAnim = name;
                    PlayEndCallback = playEndCallback;
                    return;
                }
            }

            // For a one-shot request this is reached when not ready or when the name is unknown.
            // The end callback still runs one frame later through FunctionPlayEnd, so callers
            // waiting on it continue. A looping request that lands here does nothing.
            if (!loop)
            {
                PlayEndCallback = playEndCallback;
                Utils.DelayFrameCall(1, () => this.FunctionPlayEnd(null, null));
            }
        }

        public bool ExistAnimName(string animName)
        {
            //存在しなかったら"-1"が返ってくる
            return ScriptRoot.IndexGetAnimation(animName) != -1;
        }

        /// <summary>
        /// Idleとかはもう一度設定し直す必要がないので
        /// 同じアニメーションの場合は、再生しない
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="loop">If set to <c>true</c> loop.</param>
        public void CheckAndPlay(string name, bool loop = true, Action playEndCallback = null)
        {
            // Compares names only, so asking again for the current clip, looping or not, neither
            // restarts it nor replaces its end callback.
            if (!IsPlaying(name))
            {
                this.Play(name, loop, playEndCallback);
            }
        }


        public void Stop()
        {
            if (!IsReady())
            {
                return;
            }
            int index = ScriptRoot.IndexGetAnimation(CurrentAnim);
            ScriptRoot.AnimationStop(index);
        }

        public void Pause(bool flag)
        {
            if (!IsReady())
            {
                return;
            }
            int index = ScriptRoot.IndexGetAnimation(CurrentAnim);
            ScriptRoot.AnimationPause(index, flag);
        }


        private void SetColor(Color newColor)
        {
            if (!IsReady())
            {
                return;
            }

            // The additional-color object is created on first use and reused afterwards.
            if (ScriptRoot.AdditionalColor == null)
            {
                ScriptRoot.AdditionalColorCreate();
            }

            // RGB is added over every part, while alpha sets overall opacity; e.g. (0.2, 0, 0,
            // 0.5) adds a faint red and draws at half opacity.
            ScriptRoot.AdditionalColor.SetOverall(Library_SpriteStudio6.KindOperationBlend.ADD, (Color32)newColor);
            ScriptRoot.RateOpacity = ((Color)newColor).a;
        }

        public Color color
        {
            get { return _color; }
            // The value is stored even before initialization, but SetColor then returns early, so
            // it takes effect only when it is set again once the controller is ready.
            set
            {
                _color = value;
                SetColor(value);
            }
        }

        public void SetSortingGroup(String layerName, int orderInLayer = 0)
        {
            if (this.SpriteSortingGroup == null)
            {
                // The component is added once and then reused, so later calls only change the
                // layer and the order.
                this.SpriteSortingGroup = gameObject.AddComponent<SortingGroup>();
            }
            this.SpriteSortingGroup.sortingLayerName = layerName;
            this.SpriteSortingGroup.sortingOrder = orderInLayer;
        }

        public void SetScale(float scale)
        {
            gameObject.transform.localScale = (Vector3.one * scale);
        }

        public Vector3 GetPosition(string parts_name)
        {
            if (IsReady())
            {
                // Transform.Find takes a path below the root, e.g. "body/arm", not a name found
                // anywhere in the tree. A miss gives Vector3.zero, the same value as a part placed
                // at its parent's origin.
                Transform target = ScriptRoot.transform.Find(parts_name);
                if (target != null)
                {
                    return target.transform.localPosition;
                }
                return Vector3.zero;
            }

            return Vector3.zero;
        }

        public Transform GetTransform(string parts_name)
        {
            if (IsReady())
            {
                // Searches this object and its active descendants in hierarchy order and returns
                // the first exact name match.
                Transform[] children = GetComponentsInChildren<Transform>();
                foreach (var child in children)
                {
                    if (child.name == parts_name)
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        public void TurnRight()
        {
            // Keeps the size of x and only sets its sign; negative means facing right, so reverse
            // becomes true. For example, x 0.8 becomes -0.8.
            gameObject.transform.SetLocalScaleX(-1f * Mathf.Abs(gameObject.transform.localScale.x));
        }

        public void TurnLeft()
        {
            gameObject.transform.SetLocalScaleX(1f * Mathf.Abs(gameObject.transform.localScale.x));
        }

        public void StopAnimation(bool isStop = true)
        {
            // Disabling the root script stops its per-frame updates, which freezes the clip where
            // it is; passing false resumes it.
            ScriptRoot.enabled = !isStop;
        }

        public bool reverse
        {
            get { return gameObject.transform.localScale.x < 0; }
        }
    }
}
