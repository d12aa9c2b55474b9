using System.Collections.Generic;
using UnityEngine;
using Jalriren.VO;
using UnityEngine.UI;
using Scenes.Shared;
using Scenes.Shared.Icon;

namespace Scenes.ExpeditionMenu.Result
{
	/// <summary>
	/// One party block in a report: optional player info for raids plus a row per unit.
	/// </summary>
	public class ReportPartyListItem : MonoBehaviour
	{
		[SerializeField]
		private Image _frameImage;
		[SerializeField]
		private Image _backImage;
		[SerializeField]
		private GameObject _reportUnitListItemPrefab;
		[SerializeField]
		private Transform _reportUnitList;
		[SerializeField]
		private GameObject _userInfoGO;
		[SerializeField]
		private ProfileFaceIcon _faceIcon;
		[SerializeField]
		private Text _userName;
		[SerializeField]
		private Text _userRank;

		public void Initialize(List<ReportUnitListItem.ReportUnitListItemVO> reportUnitListItemVOList, int index,BattlePartyVO battlePartyVO, bool isRaid, bool displayAvatarBonus = false)
		{
			// Rank and name are only filled for raids; outside raids the info block is hidden and
			// the texts are left as they were.
			if (isRaid)
			{
				_userRank.text = battlePartyVO.player_rank.ToString();
				_userName.text = battlePartyVO.player_name.ToString();
			}
			_userInfoGO.SetActive(isRaid);

			// Rows are added without clearing old ones, so this is meant to run once per instance.
			foreach (var reportUnitListItemVO in reportUnitListItemVOList)
			{
				var reportUnitListItem = Instantiate(_reportUnitListItemPrefab).GetComponent<ReportUnitListItem>();
				reportUnitListItem.transform.SetParent(_reportUnitList, false);
				reportUnitListItem.Initialize(reportUnitListItemVO,displayAvatarBonus);
			}
		}
	}
}
