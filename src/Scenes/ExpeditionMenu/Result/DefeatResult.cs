/*
 * Drives the defeat result screen. Initialize stores the battle data and callbacks, fills or hides
 * the tips image, and sets up the report and retry buttons; the three click handlers read that
 * stored state, so Initialize must run first. Next returns to the map only after the animator's
 * current state length has passed since Initialize, so taps during the intro are ignored.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.UI;
using Scenes.ExpeditionMenu;

namespace Scenes.ExpeditionMenu.Result
{
	public class DefeatResult : MonoBehaviour
	{
		[SerializeField] Animator _anim;
		[SerializeField] BattleReport _battleReport;
		[SerializeField] RawImage _tipsImage;
		[SerializeField] MyButton _reportButtonGO;
		[SerializeField] MyButton _retryButtonGO;

		BattleVO _battleVO;
		Action<bool> _returnMapCallBack;
		Action _onClickRetryButton;
		bool _isRaid;

		bool _ableToNext;
 
		public void Initialize (
			BattleVO battleVO,
			Action<bool> returnMapCallBack,
			Texture2D tipsTexture,
			bool isRaid,
			Action onClickRetryButton
		)
		{
			_battleVO = battleVO;
			_returnMapCallBack = returnMapCallBack;
			_onClickRetryButton = onClickRetryButton;
			_isRaid = isRaid;
			// Reset here so a reused instance blocks Next again until the new delay ends.
			_ableToNext = false;

			if(tipsTexture != null){
				_tipsImage.texture = tipsTexture;
			}else{
				_tipsImage.gameObject.SetActive (false);
			}

			// Uses the length of layer 0's state at call time; a 1.5 s intro enables Next 1.5 s
			// later.
			Utils.DelayCall (_anim.GetCurrentAnimatorStateInfo (0).length, () =>
				{
					_ableToNext = true;
				});

			// Disabled when there is no report; OnClickReportButton checks the same condition
			// again.
			_reportButtonGO.interactable = ( _battleVO.battleResultVO.battleReportVO != null );
			
			// リトライボタンをレイドでは隠す
			if(_onClickRetryButton != null){
				// Hidden when there is no current battle, its quest code is empty, or the code is
				// not in the quest master. It is shown only when target_kind equals 1. With a null
				// callback the button's visibility is left unchanged.
				if(App.core.currentBattleVO == null || string.IsNullOrEmpty(App.core.currentBattleVO.quest_code) ){
					_retryButtonGO.gameObject.SetActive(false);
				}else if( MasterVO.Instance.QuestMasterDic.ContainsKey( App.core.currentBattleVO.quest_code ) ){
					var questMasterVO = MasterVO.Instance.QuestMasterDic[ App.core.currentBattleVO.quest_code ];
					_retryButtonGO.gameObject.SetActive( questMasterVO.target_kind == 1 );
				}else{
					_retryButtonGO.gameObject.SetActive(false);
				}

			}

		}

		public void OnClickNext()
		{
			if (_ableToNext && _returnMapCallBack != null) {
				// The callback always receives false from this screen.
				_returnMapCallBack (false);
			}
		}
		
		public void OnClickReportButton(){
			if (_battleVO.battleResultVO.battleReportVO == null) {
				return;
			}
			
			// The report is rebuilt on every click from the party list and report, with the raid
			// flag.
			_battleReport.Initialize (
			_battleVO.battle_partyVOs,
			_battleVO.battleResultVO.battleReportVO,
			_isRaid
			);
			_battleReport.Show ();
		}
		
		public void OnClickRetryButton()
		{
			if (_onClickRetryButton == null) {
				return;
			}

			_onClickRetryButton.Invoke();

		}
	}
}
