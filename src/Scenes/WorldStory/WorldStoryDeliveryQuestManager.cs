/*
 * Shows a delivery quest's speaker, line and required item, and hands the items over when the
 * player confirms. Initialize stores the quest code and callbacks. It then follows the quest's
 * first target code to the delivery record and the required item, and enables delivery only when
 * the held count meets the requirement. The speaker face loads asynchronously. After a successful
 * Delivery call, the inventory is reduced and the finish and close callbacks run in that order.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.WorldStory
{
    public class WorldStoryDeliveryQuestManager : MonoBehaviour
    {
        [SerializeField] Transform _speechCharacterImageParent;
        [SerializeField] Text _speechNameText;
        [SerializeField] Text _speechSerifText;
        [SerializeField] ItemIcon _targetItemIcon;
        [SerializeField] Text _targetItemNameText;
        [SerializeField] Text _targetItemHaveNumText;
        [SerializeField] Text _targetItemExpendNumText;
        [SerializeField] Button _deliveryButton;

        private const float ITEM_ICON_SIZE = 101.22f;

        string _questCode;
        Action _openTargetQuest;
        Action _onFinishDelivery;
        Action _onClose;

        public void Initialize(string questCode, Action openTargetQuest, Action onFinishDelivery, Action onClose)
        {
            _openTargetQuest = openTargetQuest;
            _questCode = questCode;
            _onFinishDelivery = onFinishDelivery;
            _onClose = onClose;

            // Same lookup chain as the delivery screen: target_codes needs at least one entry, and
            // each key must exist.
            QuestMasterVO qvo = MasterVO.Instance.QuestMasterDic[questCode];
            DeliveryMasterVO dvo = MasterVO.Instance.DeliveryMasterDic[qvo.target_codes[0]];
            ItemMasterVO ivo = MasterVO.Instance.ItemMasterDic[dvo.required_code];

            _speechNameText.text = MasterVO.Instance.NpcMasterDic[dvo.speaker_code.ToString()].name;
            _speechSerifText.text = dvo.serif;

            // The icon is a fixed serialized reference, so it is re-initialized in place rather
            // than instantiated.
            _targetItemIcon.Initialize(dvo.required_code, ITEM_ICON_SIZE);
            _targetItemNameText.text = ivo.name;
            _targetItemHaveNumText.text = ivo.have_num.ToString();
            _targetItemExpendNumText.text = dvo.required_amount.ToString();

            // Holding 4 of a required 5 leaves the button disabled, while 5 of 5 enables it.
            _deliveryButton.interactable = ivo.have_num >= dvo.required_amount;

            foreach (Transform item in _speechCharacterImageParent) GameObject.Destroy(item.gameObject);
            SceneLoader.Instance.LoadAssetBundleAsync(dvo.speaker_path, (storyFace) => {
                var faceObj = GameObject.Instantiate((GameObject)storyFace);
                faceObj.transform.SetParent(_speechCharacterImageParent, false);
                faceObj.GetRectTransform().anchoredPosition = Vector2.zero;
            });
        }

        public void OnClickDeliveryButton()
        {
            // ReduceItem runs only in Delivery's success callback, with records re-read by the
            // stored code. Both callbacks are invoked without null checks, so Initialize must
            // receive non-null actions.
            App.proxy.questProxy.Delivery(_questCode, () =>
            {
                QuestMasterVO qvo = MasterVO.Instance.QuestMasterDic[_questCode];
                DeliveryMasterVO dvo = MasterVO.Instance.DeliveryMasterDic[qvo.target_codes[0]];
                App.proxy.inventoryProxy.ReduceItem(dvo.required_code, dvo.required_amount);
                _onFinishDelivery();
                _onClose();
            });
        }

        public void OnClickDeliveryButtonWhenInActive()
        {
            // The shortage is reported in a confirm dialog with a single button and no handler.
            ConfirmDialog dialog = ConfirmDialog.Build(
                "確認",
                "アイテムが不足しています。",
                null,
                "決定");
            DialogManager.Open(dialog, true, false);
        }

        public void OnClickQuestJumpButton()
        {
            _openTargetQuest();
        }
    }
}
