/*
 * Sequences the rewards shown after a battle: a treasure drop animation, an item dialog, then the
 * unit experience animation, with state exposing the current phase. Call Initialize, then Show.
 * When items exist, ShowOp plays the drop animation, waits for its length and opens the dialog,
 * and closing the dialog starts AnimExpOp. With no items, AnimExpOp starts at once.
 * SkipWaitingTreasureDrop cuts the wait short. The onComplete callback runs after the new levels
 * and experience are applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.Core;

namespace Scenes.ExpeditionMenu.Result
{
	public class DropItemAndExpResult : MonoBehaviour
	{
		[SerializeField] UnitExpResult _unitExpResult;
		[SerializeField] Animator _treasureDropAnim;
		[SerializeField] SEData _treasureOpenSE;

		/// <summary>
		/// Kept so SkipWaitingTreasureDrop can stop the wait; cleared there so a second skip does
		/// nothing.
		/// </summary>
		IEnumerator _dropTreasureOp;
		
		List<ItemVO> _itemVOs;
		STATE _state;
		VoiceData _unitExpVoice;

		bool autoClose;

		System.Action _onComplete;

		/// <summary>
		/// Callers poll this value to follow progress; it starts at the enum default, NONE.
		/// </summary>
		public STATE state{ get { return _state; } }

		public void Initialize (
			List<List<UnitVO>> unitVOLists,
			List<ItemVO> itemVOs,
			int gainExp,
			VoiceData unitExpVoice = null,
			System.Action onComplete = null
		)
		{
			_itemVOs = itemVOs;
			_unitExpVoice = unitExpVoice;

			_unitExpResult.Initialize (unitVOLists, gainExp);
			_onComplete = onComplete;
		}
		
		public void Show(bool a_autoClose = false)
		{
			autoClose = a_autoClose;
			_dropTreasureOp = ShowOp ();
			StartCoroutine (_dropTreasureOp);
		}

		IEnumerator ShowOp ()
		{
			// _itemVOs must be set by Initialize before Show, since Count is read here.
			if (_itemVOs.Count > 0) {
				_state = STATE.TREASURE_DROP;
				_treasureDropAnim.gameObject.SetActive (true);
				SoundManager.Instance.PlaySE (_treasureOpenSE);

				// The length is read right after the animator object is activated, so the wait
				// covers that state.
				yield return new WaitForSeconds (_treasureDropAnim.GetCurrentAnimatorStateInfo (0).length);
				CreateDropItemDialog ();
			} else {
				StartCoroutine (AnimExpOp ());
			}
		}

		public void SkipWaitingTreasureDrop()
		{
			if (_dropTreasureOp != null) {
				StopCoroutine (_dropTreasureOp);
				_dropTreasureOp = null;
				CreateDropItemDialog ();
			}
		}

		void CreateDropItemDialog()
		{
			_state = STATE.DROP_ITEM_SHOWING;
			_treasureDropAnim.gameObject.SetActive (false);
				
			// The autoClose value given to Show is passed on to the dialog; its close callback
			// starts the experience phase.
			var dialog = GetItemDialog.Build (_itemVOs, "ドロップアイテムとして以下のアイテムを入手しました", () => {
				StartCoroutine (AnimExpOp ());
			}, null, autoClose);
			
				DialogManager.Open (dialog);
		}

		public IEnumerator AnimExpOp ()
		{
			_state = STATE.PARTY_UNITS_IN;
			if (_unitExpVoice != null) {
				SoundManager.Instance.PlayVoice (_unitExpVoice);
			}

			// Waits for the units to finish entering before the experience tween starts.
			yield return _unitExpResult.ShowOperation ();

			_state = STATE.EXP_UP;
			// PlayExpTween returns its duration, and the coroutine waits exactly that long.
			float duration = _unitExpResult.PlayExpTween ();
			yield return new WaitForSeconds (duration);

			// The global level and experience are written only after the tween has finished.
			_unitExpResult.UpdateGlobalUnitLevelAndExp ();
			_state = STATE.END_EXP;

			if (_onComplete != null) {
				_onComplete ();
			}
		}
		
		public enum STATE
		{
			NONE,
			TREASURE_DROP,
			DROP_ITEM_SHOWING,
			END_SHOW_ITEM,
			PARTY_UNITS_IN,
			EXP_UP,
			END_EXP,
		}
	}
}
