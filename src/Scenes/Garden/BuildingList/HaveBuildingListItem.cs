/*
 * Shows one owned item in the room editor's owned-furniture list and handles taps on it.
 * UpdateContent lets the base class draw the entry, then shows or hides a disabled overlay whose
 * label is the entry's disableText. OnClick reads that label back to decide what happens. A
 * disabled entry only shows a short message explaining why. An enabled entry placed in another
 * room asks for confirmation before calling the entry's onClick delegate, and any other entry
 * calls the delegate directly.
 */
using Jalriren.UI;
using Jalriren.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden.BuildingList
{
    /// <summary>
    /// 部屋編集の所持家具窓のアイテム
    /// </summary>
    public class HaveBuildingListItem : Shared.BuildingList.BuildingListItem<HaveBuilidingListData>
    {
        /// <summary>
        /// 無効のGameObject
        /// </summary>
        [SerializeField] GameObject _disableGO = null;

        /// <summary>
        /// These strings are both the label shown on the disabled overlay and the values OnClick
        /// compares that label against, so changing one also changes which message a tap shows.
        /// </summary>
        public const string COST_OVER_TEXT = "コスト不足";
        public const string ALREADY_SET_TEXT = "設置済み";
        public const string SET_NUM_OVER_TEXT = "設置数上限";

        /// <summary>
        /// 表示情報更新
        /// </summary>
        public override void UpdateContent(HaveBuilidingListData data)
        {
            base.UpdateContent(data);

            // A null or empty disableText means the item can be used. Any other value turns the
            // overlay on and uses the text as its label.
            if (string.IsNullOrEmpty(data.disableText))
            {
                // 無効表示をオフ
                _disableGO.SetActive(false);
            }
            else
            {
                _disableGO.FindDeep("Text").GetComponent<Text>().text = data.disableText;
                _disableGO.SetActive(true);
            }

            // The cell is activated only after the overlay state is settled.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// クリックした時のコールバック
        /// </summary>
        public void OnClick()
        {
            if (_data == null || _data.onClick == null)
            {
                return;
            }

            // The disabled reason is read back from the overlay label, not from _data. A label
            // that matches none of the three constants makes a tap on a disabled entry do nothing.
            if (_disableGO.activeSelf)
            {
                string disableText = _disableGO.FindDeep("Text").GetComponent<Text>().text;
                if (disableText == ALREADY_SET_TEXT)
                {
                    Jalriren.SceneController.ShortMessage.Show("既にこのルームに設置されています");
                }
                else if (disableText == COST_OVER_TEXT)
                {
                    Jalriren.SceneController.ShortMessage.Show("コストが不足しています");
                }
                else if (disableText == SET_NUM_OVER_TEXT)
                {
                    // The set-limit message names the kind of the item's garden object, which is
                    // found through the item master by itemCode.
                    Jalriren.VO.ItemMasterVO vo = Jalriren.VO.MasterVO.Instance.ItemMasterDic[_data.itemCode];
                    Jalriren.VO.GardenObjectMasterVO master = vo.gardenObjectMaster;
                    Jalriren.SceneController.ShortMessage.Show(Jalriren.VO.GardenObjectMasterVO.GetKindLabel((Jalriren.VO.GardenObjectMasterVO.KIND)master.kind) + "はこれ以上設置できません");
                }
            }
            else
            {
                // 部屋に設置されているものがあるか
                if (!string.IsNullOrEmpty(_data.gardenCode))
                {
                    string content = string.Empty;
                    // On an enabled entry, a gardenCode means the item sits in another room,
                    // because a copy in this room would carry the already-set label. The
                    // confirmation text is picked by checking for the floor category first, then
                    // the wallpaper kind, and otherwise using a generic message.
                    Jalriren.VO.GardenObjectMasterVO master = Jalriren.VO.MasterVO.Instance.ItemMasterDic[_data.itemCode].gardenObjectMaster;

                    if (master.category == (int)Jalriren.VO.GardenObjectMasterVO.CATEGORY.FLOOR)
                    {
                        content = "この床は他のルームに配置されています。\nこのルームに使用されている床と交換してよろしいですか？";
                    }
                    else if (master.kind == (int)Jalriren.VO.GardenObjectMasterVO.KIND.WALL_PAPER)
                    {
                        content = "この壁紙は他のルームに配置されています。\nこのルームに使用されている壁紙と交換してよろしいですか？";
                    }
                    else
                    {
                        content = "この設置物は他のルームに配置されています。\nこのルームに設置してもよろしいですか？";
                    }
                    // Only the confirm button runs the delegate with the item and its current
                    // room. The cancel action is null, so backing out changes nothing.
                    Jalriren.SceneController.YesNoDialog yesNoDialog = Jalriren.SceneController.YesNoDialog.Build("確認", content, () => 
                    {
                        _data.onClick.Invoke(_data.itemCode, _data.gardenCode);
                    }, null, "決定", "戻る");

                    Jalriren.SceneController.DialogManager.Open(yesNoDialog, true, false);
                }
                else
                {
                    // Items not placed in any room go straight to the delegate, with a null or
                    // empty gardenCode.
                    _data.onClick.Invoke(_data.itemCode, _data.gardenCode);
                }
            }
        }
    }
}
