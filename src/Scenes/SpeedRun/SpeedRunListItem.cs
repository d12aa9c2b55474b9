/*
 * One row of the speed-run list. Initialize fills in the icon, title, time limit and best time,
 * and covers the row with an unlock message when the player's rank is below the required rank.
 * OnClick repeats the rank check and forwards the run to the callback only when the row is
 * unlocked.
 */
using System;
using UniLinq;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.SpeedRun
{
	public class SpeedRunListItem : MonoBehaviour
	{
		[SerializeField] private EnemyUnitIcon _enemyUnitIcon;
		[SerializeField] private Text _title;
		[SerializeField] private Text _time;
		[SerializeField] private Text _condition;
		[SerializeField] private Text _bestTime;

		[SerializeField] private GameObject _disableGO; //Rankが足りないと暗くなる
		[SerializeField] private Text _disableText;

		private SpeedRunVO _speedRunVO;
		private Action<SpeedRunVO> _onClick;
		
		public void Initialize(SpeedRunVO speedRunVO, Action<SpeedRunVO> onClick)
		{
			_speedRunVO = speedRunVO;
			_onClick = onClick;

			// The icon is the last unit code of the last enemy group listed for the run.
			string enemyUnitCode = App.core.enemyGroupMasterVOs[speedRunVO.enemy_group_codes.Last()].enemy_unit_codes.Last();
			EnemyUnitMasterVO enemyUnitMasterVO =  App.core.enemyUnitMasterDic[enemyUnitCode];

			_enemyUnitIcon.Initialize(enemyUnitMasterVO);
			_title.text = speedRunVO.name;
			_time.text = "制限時間 " + speedRunVO.limit_time_str;
			_bestTime.text = "記録時間 " + speedRunVO.best_time_str;

			// For example, requred_rank 20 with player rank 15 turns the cover on and shows
			// "Rank20で解放".
			if (speedRunVO.requred_rank > App.core.playerVO.rank)
			{
				_disableGO.SetActive(true);
				_disableText.text = "Rank" + speedRunVO.requred_rank + "で解放";
			}
		}
		
		public void OnClick()
		{
			// Checked again here because the cover alone does not stop this handler from running.
			if (_speedRunVO.requred_rank > App.core.playerVO.rank)
			{
				return;
			}
			
			if (_onClick !=null) _onClick(_speedRunVO);
		}
	}
}
