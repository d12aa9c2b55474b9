/*
 * Fills a delivery-quest screen from master data and lets the player hand over the required items
 * or jump to another quest. Initialize must run first. It stores the quest code and three
 * callbacks, looks up the quest, takes its first target code as the delivery key, and reads the
 * required item from that. It then sets the texts, the item icon, the held-count color and which
 * of the two buttons can be pressed, while the speaker face loads asynchronously. The click
 * handlers later use the stored code and callbacks, and Close runs the base close before the
 * optional close callback.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.WorldStory
{
    public class DeliveryQuestInfoScreen : ScreenBase
    {
        [SerializeField] Text _deliveryQuestNameText;
        [SerializeField] Transform _speechCharacterImageParent;
        [SerializeField] Text _speechNameText;
        [SerializeField] Text _speechSerifText;
        [SerializeField] GameObject _targetItemIconPrefab;
        [SerializeField] Transform _itemIconParent;
        [SerializeField] Text _targetItemNameText;
        [SerializeField] Text _targetItemHaveNumText;
        [SerializeField] Text _targetItemExpendNumText;
        [SerializeField] Button _deliveryButton;
        [SerializeField] Button _questJumpButton;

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

            // The lookups chain: quest code to quest, the quest's first target code to the
            // delivery record, and that record's required_code to the item. target_codes needs at
            // least one entry, and each key must exist in its dictionary or the indexer throws.
            QuestMasterVO qvo = MasterVO.Instance.QuestMasterDic[questCode];
            DeliveryMasterVO dvo = MasterVO.Instance.DeliveryMasterDic[qvo.target_codes[0]];
            ItemMasterVO ivo = MasterVO.Instance.ItemMasterDic[dvo.required_code];

            _deliveryQuestNameText.text = qvo.name;

            _speechNameText.text = MasterVO.Instance.NpcMasterDic[dvo.speaker_code.ToString()].name;
            _speechSerifText.text = dvo.serif;

            // The icon parent is emptied before a new icon is instantiated, so calling Initialize
            // again replaces the icon instead of adding a second one.
            _itemIconParent.DestroyAllChild();
            Scenes.Shared.Icon.ItemIcon itemIcon = GameObject.Instantiate(_targetItemIconPrefab, _itemIconParent).GetComponent<Scenes.Shared.Icon.ItemIcon>();
            itemIcon.Initialize(dvo.required_code, ITEM_ICON_SIZE);

            _targetItemNameText.text = ivo.name;
            _targetItemHaveNumText.text = ivo.have_num.ToString();

            Color red;
            ColorUtility.TryParseHtmlString("#ED3434", out red);
            Color grey;
            ColorUtility.TryParseHtmlString("#52504B", out grey);
            // The held count uses the color parsed into red only when it is below the requirement.
            // Holding 3 against 5 shows red, while 5 of 5 or 7 of 5 shows grey.
            _targetItemHaveNumText.color = ivo.have_num < dvo.required_amount ? red : grey;

            _targetItemExpendNumText.text = dvo.required_amount.ToString();

            // The two buttons are always opposite. Delivery is pressable exactly when the held
            // count meets the requirement, and the quest jump button only when it does not.
            _deliveryButton.interactable = ivo.have_num >= dvo.required_amount;
            _questJumpButton.interactable = !_deliveryButton.interactable;

            // Earlier face objects are removed before the new bundle is requested. The loaded face
            // is centered under the same parent in the callback.
            foreach (Transform item in _speechCharacterImageParent) GameObject.Destroy(item.gameObject);
            SceneLoader.Instance.LoadAssetBundleAsync(dvo.speaker_path, (storyFace) =>
            {
                var faceObj = GameObject.Instantiate((GameObject)storyFace);
                faceObj.transform.SetParent(_speechCharacterImageParent, false);
                faceObj.GetRectTransform().anchoredPosition = Vector2.zero;
            });
        }

        public void OnClickDeliveryButton()
        {
            // The inventory is reduced only in Delivery's success callback, using the records
            // re-read by the stored code at that moment. After that the screen closes through
            // onReturnClick, and only then does the finish callback run.
            App.proxy.questProxy.Delivery(_questCode, () =>
            {
                QuestMasterVO qvo = MasterVO.Instance.QuestMasterDic[_questCode];
                DeliveryMasterVO dvo = MasterVO.Instance.DeliveryMasterDic[qvo.target_codes[0]];
                App.proxy.inventoryProxy.ReduceItem(dvo.required_code, dvo.required_amount);
                this.onReturnClick();
                _onFinishDelivery();
            });
        }

        public void OnClickDeliveryButtonWhenInActive()
        {
            ShortMessage.Show("アイテムが不足しています。");
        }

        public void OnClickQuestJumpButton()
        {
            _openTargetQuest();
        }

        public void OnClickQuestJumpButtonWhenInActive()
        {
            ShortMessage.Show("既に必要量の納品物を所持しています。");
        }

        public override void Close()
        {
            base.Close();
            // Only the close callback is null-checked. The delivery-finish and jump callbacks are
            // invoked directly, so they must be supplied.
            if (_onClose != null) _onClose();
        }
    }
}
