/*
 * Plays a stage intro. CreateAndPlay instantiates a background prefab under this object, detaches
 * its BgEffect child so that it outlives the prefab, and starts a coroutine. The coroutine waits
 * out the intro clip, destroys the prefab and calls the end callback. Each start first clears the
 * previous intro, so only one runs at a time.
 */
using UnityEngine;
using System.Collections;
using Jalriren.Util;
using System;

namespace Jalriren.Battle.UI
{
	public class StageIntroAndEffect : MonoBehaviour
	{
		private Animator _introAnim;
		private IEnumerator _playOperation;

		private const float BG_EFF_FIX_POS_Y = 50;

		public GameObject CreateAndPlay(GameObject bgPrefab, Action onEndIntro)
		{
			ClearIntro();

			var bgPrefabObj = Instantiate(bgPrefab, this.transform);
			_introAnim = bgPrefabObj.GetComponent<Animator>();

			var bgEffect = bgPrefabObj.FindDeep("BgEffect", true);
			if (bgEffect != null)
			{
				// The effect is reparented to this object so that destroying the prefab after the
				// intro leaves it in place, and it is raised by BG_EFF_FIX_POS_Y.
				bgEffect.transform.SetParent(this.transform);
				bgEffect.transform.localPosition = new Vector2(bgEffect.transform.localPosition.x, bgEffect.transform.localPosition.y + BG_EFF_FIX_POS_Y);
				bgEffect.SetActive(true);
			}

			_playOperation = PlayIntroOperation(onEndIntro);
			StartCoroutine(_playOperation);
			return bgPrefabObj;
		}

		private IEnumerator PlayIntroOperation(Action onEndIntro)
		{
			_introAnim.Play("intro");
			// The wait is the length of the layer 0 state plus a 0.1 s margin.
			yield return new WaitForSeconds(_introAnim.GetCurrentAnimatorStateInfo(0).length + 0.1f);
			OnEndIntro(onEndIntro);
		}

		private void OnEndIntro(Action onEndIntro)
		{
			ClearIntro();
			onEndIntro();
		}

		private void ClearIntro()
		{
			if (_introAnim != null) Destroy(_introAnim.gameObject);
			if (_playOperation != null)
			{
				StopCoroutine(_playOperation);
				_playOperation = null;
			}
		}

		public void Dispose()
		{
			ClearIntro();
			// This also removes the detached BgEffect objects, which ClearIntro leaves in place.
			this.transform.DestroyAllChild();
		}
	}
}
