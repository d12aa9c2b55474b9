/*
 * Defines the data and the row cell for the vote reward list. Each row shows the reward's item
 * icons, its total point as image digits, and a dark cover once the reward is received. Tapping an
 * item icon opens the item detail dialog for that item code.
 */
using Jalriren;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Clan;
using Scenes.Shared;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Event
{
    public class VoteRewardListItemData
    {
        public VoteRewardMasterVO voteRewardMaster;
        public bool received;
    }

    public class VoteRewardListItem : TableViewCell<VoteRewardListItemData>
    {

        [SerializeField]
        Transform _rewardItemIconsParent;

        [SerializeField]
        GameObject _rewardItemIconPrefab;

        [SerializeField]
        ImageNum _arrivalPointImageNum;

        [SerializeField]
        GameObject _blackCoverGO;

        public override void UpdateContent(VoteRewardListItemData data)
        {
            // 報酬アイテム表示
            _rewardItemIconsParent.DestroyAllChild(_rewardItemIconPrefab.name);
            // Icons left from the cell's previous data have just been destroyed, so the row holds
            // only this reward's items.
            var _rewardItemVOs = data.voteRewardMaster.voteRewardItemMasterVOs;
            // Each item gets its own icon instance, and that icon's button opens the detail for
            // the item it shows.
            foreach (var item in _rewardItemVOs)
            {
                var icon = Instantiate(_rewardItemIconPrefab).GetComponent<ClanRewardItemIcon>();
                icon.gameObject.SetActive(true);
                icon.SetData(item.item_code, item.amount);
                // Passing false keeps the prefab's local position and scale instead of preserving
                // its world placement.
                icon.transform.SetParent(_rewardItemIconsParent, false);

                var button = icon.GetComponent<MyButton>();
                button.onClick.AddListener(() =>
                {
                    OnClickItem(item.item_code);
                });
            }

            // 到達ポイント表示
            _arrivalPointImageNum.CreateNum(data.voteRewardMaster.total_point, ImageNum.ALIGNMENT.RIGHT);
            // The cover marks rewards whose point the player has already reached.
            _blackCoverGO.SetActive(data.received);
        }

        public void OnClickItem(string itemCode)
        {
            DialogManager.OpenItemDetailDialog(itemCode);
        }
    }
}
