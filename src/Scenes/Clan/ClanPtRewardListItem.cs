/*
 * One row of the point reward dialog. It rebuilds the reward item icons, each of which opens the
 * item detail dialog when clicked. It shows either the reached-point condition or the repeat-point
 * condition, and dims the row once the reward has been received.
 */
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;

namespace Scenes.Clan
{
	public class ClanPtRewardListItem : TableViewCell<ClanPtRewardListItemData>
	{
		//--------------------------------------------------
		// インスペクタ参照
		//--------------------------------------------------
		[SerializeField] Transform _rewardItemIconsParent;
		[SerializeField] GameObject _rewardItemIconPrefab;
		[SerializeField] GameObject _orLaterPointGO;
		[SerializeField] ImageNum _orLaterPointImageNum;
		[SerializeField] GameObject _arrivalPointGO;
		[SerializeField] ImageNum _arrivalPointImageNum;
		[SerializeField] GameObject _blackCoverGO;

		/// <summary>
		/// コンテンツ更新
		/// </summary>
		public override void UpdateContent(ClanPtRewardListItemData data)
		{
			// アイテムアイコンセットアップ
			_rewardItemIconsParent.DestroyAllChild(_rewardItemIconPrefab.name);
			// The old icons matching the prefab's name were just destroyed, so the reused cell
			// starts from an empty parent.
			var itemList = data.clanRewardMaster.clanRewardItemMasterVOs;

			foreach (ClanRewardItemMasterVO item in itemList)
			{
				ClanRewardItemIcon icon = Instantiate(_rewardItemIconPrefab).GetComponent<ClanRewardItemIcon>();
				icon.gameObject.SetActive(true);
				icon.SetData(item.item_code, item.amount);
				icon.transform.SetParent(_rewardItemIconsParent, false);

				MyButton button = icon.GetComponent<MyButton>();
				// In C# 5 and later, a foreach variable is fresh on each iteration, so each button
				// opens the detail for its own item code.
				button.onClick.AddListener(() =>
                {
                    OnClickItem(item.item_code);
                });
			}

			// 獲得条件
			_orLaterPointGO.SetActive(false);
			// Both condition views are hidden first. repeat_point 0 shows total_point as the point
			// to reach; any other value shows repeat_point.
			_arrivalPointGO.SetActive(false);
			if (data.clanRewardMaster.repeat_point == 0)
			{
				_arrivalPointGO.SetActive(true);
				_arrivalPointImageNum.CreateNum(data.clanRewardMaster.total_point, ImageNum.ALIGNMENT.RIGHT);

			}
			else
			{
				_orLaterPointGO.SetActive(true);
				_orLaterPointImageNum.CreateNum(data.clanRewardMaster.repeat_point, ImageNum.ALIGNMENT.RIGHT);
			}

			// Received rows get the black cover; it is also turned off for other rows, because
			// cells are reused.
			_blackCoverGO.SetActive(data.received);
		}


		public void OnClickItem(string itemCode)
		{
			DialogManager.OpenItemDetailDialog(itemCode);
		}
	}
}
