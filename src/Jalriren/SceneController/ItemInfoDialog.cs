/*
 * Shows one master item in a dialog and picks one of two panels by item kind. Weapons go to the
 * detailed weapon view, looked up through the item's kind_code. Every other kind gets its name,
 * its description and a newly built icon.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class ItemInfoDialog : DialogBase
    {
        [SerializeField] GameObject _itemInfoGO;
        [SerializeField] GameObject _itemIconPrefab;
        [SerializeField] Transform _itemIconParent;
        [SerializeField] Text _itemNameText;
        [SerializeField] Text _itemDescriptionText;
        [SerializeField] Scenes.Shared.DetailWeaponInfo _detailWeaponInfo;

        public ItemInfoDialog() { }

        public void Initialize(string itemCode)
        {
            // The dictionary indexer throws if itemCode is not a master key, so callers must pass
            // a known code.
            ItemMasterVO itemMaster = MasterVO.Instance.ItemMasterDic[itemCode];

            // 傭兵武器、覚醒武器の場合は詳細情報が表示されるようにしておく
            if (itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON)
            {
                _itemInfoGO.SetActive(false);
                _detailWeaponInfo.gameObject.SetActive(true);
                // kind_code is stored as a string and parsed into the weapon master key, so a
                // non-numeric value makes int.Parse throw.
                _detailWeaponInfo.Set(MasterVO.Instance.WeaponMasterDic[int.Parse(itemMaster.kind_code)]);
            }
            else
            {
                _itemInfoGO.SetActive(true);
                _detailWeaponInfo.gameObject.SetActive(false);

                _itemNameText.text = itemMaster.name;
                _itemDescriptionText.text = itemMaster.description;

                _itemIconParent.DestroyAllChild(string.Empty);
                ItemIcon itemIcon = Instantiate(_itemIconPrefab, _itemIconParent).GetComponent<ItemIcon>();
                itemIcon.Initialize(itemCode, 128);
            }
        }
        
    } 
}
