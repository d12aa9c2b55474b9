/*
 * Speed-run list screen. Initialize shows the open panel with the first run's period and one list
 * item per run, or only the closed panel when the list is empty. The ranking button looks up the
 * speed-run ranking category for the player's rank, loads the first run's ranking and then opens
 * SpeedRunRankingScreen with all runs. A missing category shows a notice dialog instead.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.SpeedRun
{
	public class SpeedRunScreen : ScreenBase
	{
		[SerializeField] Text _term;

		[SerializeField] private Transform _content;
        [SerializeField] private GameObject _speedRunListItemPrefab;
        [SerializeField] private GameObject _speedRunRankingScreenPrefab;
        [SerializeField] private GameObject _partySelectScreenPrefab;
        [SerializeField] private GameObject _inOpenGO;
        [SerializeField] private GameObject _inCloseGO;
		
		override public Action onReturnClick
		{
			get
			{
				// Returning behaves exactly as in the base screen.
				return () => base.onReturnClick();
			}
		}

		private List<SpeedRunVO> _speedRunVOs;

		private void Awake()
		{
		}

		public void Initialize(List<SpeedRunVO> speedRunVOs)
		{
			_speedRunVOs = speedRunVOs;

			// With zero runs only the closed panel is shown, and the list and period text stay
			// untouched.
			if (_speedRunVOs.Count > 0)
			{
				_inOpenGO.SetActive(true);
				// The period text is taken only from the first run.
				_term.text = "期間  " + _speedRunVOs[0].term_str;
				UpdateScrollView();	
			}
			else
			{
				_inCloseGO.SetActive(true);
			}
		}

		private void UpdateScrollView()
		{
			// Clearing first keeps a repeated call from duplicating rows.
			ClearList();

			foreach (var speedRunVO in _speedRunVOs)
			{
				var instance = GameObject.Instantiate(_speedRunListItemPrefab, _content, false).GetComponent<SpeedRunListItem>();
				// Each item gets the overload that takes a run as its click callback.
				instance.Initialize(speedRunVO, OnClickRankingButton);
			}
		}

		public void OnClickRankingButton(SpeedRunVO speedRunVO)
		{
		}

        /// <summary>
        /// ランキング選択でまとめて表示
        /// </summary>
		public void OnClickRankingButton()
		{
            //Rankに応じて必要なカテゴリのマスタを取得する
            var defaultCategory = RankingCategoryMasterVO.GetCategoryMaster((int)RankingVO.KIND.SPEED_RUN, App.core.playerVO.rank);

            if (defaultCategory == null)
            {
                var confirmDialog = ConfirmDialog.Build("確認", "存在しないランキングです。", null);
                DialogManager.Open(confirmDialog);
            }
            else
            {
                App.proxy.rankingProxy.LoadRanking(defaultCategory, _speedRunVOs[0].code.ToString(), 0,
                    rankingResultVO => 
                    {
                        // The ranking screen is created only after the ranking data has been
                        // returned.
                        var screen = GameObject.Instantiate(_speedRunRankingScreenPrefab).GetComponent<SpeedRunRankingScreen>();
                        screen.Initialize(_speedRunVOs, rankingResultVO, defaultCategory);
                        ScreenManager.Open(screen, false, true, true);
                    });
            }
			
		}

		private void ClearList()
		{
			foreach (Transform current in _content.transform)
			{
				// Destroy is deferred to the end of the frame, so removing children while
				// enumerating _content does not disturb the loop.
				Destroy(current.gameObject);
			}
		}
	}
}
