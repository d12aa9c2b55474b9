/*
 * Shows a dialog for one item: its icon, its name, the owned and required counts, and one row for
 * each quest that can drop it. Initialize fills the header and then calls CreateMaterialList.
 * CreateMaterialList looks up every quest code in the item's drop-ratio dictionary and creates a
 * MaterialQuestListItem for it. Each row gets the same click callback. Closing through the modal
 * background also clears the battle return code kept on App.core.
 */
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;

namespace Scenes.Unit.Enhancement
{
    public class MaterialInfoDialog : DialogBase
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private Scenes.Shared.Icon.ItemIconBase _itemIcon;
        [SerializeField] private Text _itemNameText;
        [SerializeField] private Text _haveNum;
        [SerializeField] private Text _requireNum;
        [SerializeField] private GameObject _questListItemPrefab;
        [SerializeField] private Transform _questListParent;
        [SerializeField] private Text _nonQuestText;

        #region Lifecycle

        /// <summary>
        /// Each read returns a new delegate. The delegate clears returnUnitCodeFromBattle before
        /// running the base modal handling, so the clear always happens first.
        /// </summary>
        public override System.Action onClickModal
        {
            get { return () => { Jalriren.Core.App.core.returnUnitCodeFromBattle = string.Empty;base.onClickModal(); }; }
        }

        #endregion

        public void Initialize(ItemMasterVO itemMaster, int requireNum, System.Action<string> onClickListItem)
        {
            _titleText.text = itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.PRESENT ? "ギフト情報" : "素材情報";
            _itemIcon.InitializeBase(itemMaster.code);
            _itemNameText.text = itemMaster.name;
            _haveNum.text = itemMaster.have_num.ToString();
            // The owned count stays black once it reaches the requirement, for example 5 owned
            // against 5 required. With 4 owned it switches to the fixed Color32.
            _haveNum.color = itemMaster.have_num >= requireNum ? Color.black : (Color)new Color32(0x7c, 0xae, 0xff, 0xff);
            _requireNum.text = requireNum.ToString();
            CreateMaterialList(itemMaster, onClickListItem);
        }

        private void CreateMaterialList(ItemMasterVO itemMaster, System.Action<string> onClickListItem)
        {
            // The keys are quest codes and the values are drop ratios. Each key must exist in
            // QuestMasterDic, or the indexer throws.
            var dic = itemMaster.quest_code_to_drop_ratio;

            if(dic.Count > 0)
            {
                _nonQuestText.gameObject.SetActive(false);
                foreach (var kv in dic)
                {
                    var questMaster = MasterVO.Instance.QuestMasterDic[kv.Key];
                    var item = Instantiate(_questListItemPrefab, _questListParent).GetComponent<MaterialQuestListItem>();
                    // The unit flag is set when any enemy group in the quest lists this item with
                    // drop_type 2. The weapon flag on the next line uses drop_type 3 in the same
                    // way.
                    var isSpecialUnitDrop = questMaster.enemyGroupMasters.SelectMany(_ => _.currentDropItemMasters).Count(_ => _.item_code == itemMaster.code && _.drop_type == 2) != 0;
                    var isSpecialWeaponDrop = questMaster.enemyGroupMasters.SelectMany(_ => _.currentDropItemMasters).Count(_ => _.item_code == itemMaster.code && _.drop_type == 3) != 0;
                    item.Initialize(kv, isSpecialUnitDrop, isSpecialWeaponDrop, onClickListItem);
                }
            }
            else
            {
                // With an empty dictionary no rows are built, and only this fallback text is
                // shown.
                _nonQuestText.gameObject.SetActive(true);
                _nonQuestText.text = "このアイテムを取得可能なクエストはありません\nショップやバザーに並んでいることがあります";
            }
        }
    }
}
