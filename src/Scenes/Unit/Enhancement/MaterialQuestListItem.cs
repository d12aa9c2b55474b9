/*
 * Draws one quest row in the material dialog: the area and quest name, the drop rate or bonus-drop
 * icons, and the remaining daily attempts. It also greys out the row when the quest can't be
 * entered. The row's state is set in Initialize, and both click handlers depend on it. OnClick
 * passes the quest code on only when the row is enabled. OnClickDisableListItem explains why a
 * disabled row is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.VO;
using Jalriren.SceneController;
using Scenes.Shared.Icon;
using UnityEngine.UI;

namespace Scenes.Unit.Enhancement
{
    public class MaterialQuestListItem : MonoBehaviour
    {
        [SerializeField] private Text _questName;
        [SerializeField] private Text _dropRatio;
        [SerializeField] private GameObject _unitBonusDropIconGO;
        [SerializeField] private GameObject _weaponBonusDropIconGO;
        [SerializeField] private GameObject _diableGO;
        [SerializeField] private Text _dailyCountText;

        private string _questCode;
        private System.Action<string> _onClick;
        /// <summary>
        /// The large default means a quest without a daily limit never counts as exhausted in the
        /// disable check.
        /// </summary>
        private int _restDailyCount = 99999;

        public void Initialize(KeyValuePair<string, int> questCodeToRatio, bool isSpecialUnitDrop, bool isSpecialWeaponDrop, System.Action<string> onClick)
        {
            _onClick = onClick;
            _questCode = questCodeToRatio.Key;
            var questMaster = MasterVO.Instance.QuestMasterDic[_questCode];
            _questName.text = questMaster.areaMaster.name + "/" + questMaster.name;
            _unitBonusDropIconGO.SetActive(isSpecialUnitDrop);
            _weaponBonusDropIconGO.SetActive(isSpecialWeaponDrop);
            // The drop-rate label's parent is shown only when neither bonus icon is shown, so the
            // rate and the icons never appear together.
            _dropRatio.transform.parent.gameObject.SetActive(!isSpecialUnitDrop && !isSpecialWeaponDrop);
            _dropRatio.text = DropItemIcon.GetRateLabel(questCodeToRatio.Value);
            // The daily counter and _restDailyCount are only read from the quest when
            // daily_count_limit is above zero. Otherwise the counter stays hidden.
            _dailyCountText.transform.parent.gameObject.SetActive(questMaster.daily_count_limit > 0);
            if(questMaster.daily_count_limit > 0)
            {
                _restDailyCount = questMaster.RestDailyCount();
                _dailyCountText.text = questMaster.RestDailyCountText();
            }
            // The row is disabled when the required quests are uncleared, when the weekly schedule
            // blocks entry, or when no daily attempts remain (zero or below).
            _diableGO.SetActive(!questMaster.isCleardRequredQuest || !questMaster.ableToEnterWeekly || _restDailyCount <= 0);
            gameObject.SetActive(true);
        }

        public void OnClick()
        {
            // The overlay's active state doubles as the enabled flag, so Initialize must run
            // before a click.
            if(_diableGO.activeSelf)
                return;
            if(_onClick != null)
                _onClick(_questCode);
        }

        public void OnClickDisableListItem()
        {
            var questMaster = MasterVO.Instance.QuestMasterDic[_questCode];
            // The checks run in the same order as the disable condition. When the first two pass,
            // the row can only be disabled because the daily attempts are used up, and that is why
            // the final branch shows the "no more today" message.
            if(!questMaster.isCleardRequredQuest)
            {
                string label = "以下のクエストをクリア後に解放されます。\n\n";
                // Builds one bullet line for each required quest in the form area/quest. Every
                // required code must exist in QuestMasterDic.
                questMaster.required_quest_codes.ForEach(_ => label += "・" + MasterVO.Instance.QuestMasterDic[_].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic[_].name + "\n");

                var dialog = ConfirmDialog.Build("確認", label, null, "決定");
                DialogManager.Open(dialog, true, false);
            }
            else if(!questMaster.ableToEnterWeekly)
            {
                ShortMessage.Show("このクエストは特定の曜日にのみ挑戦可能です");
            }
            else
            {
                ShortMessage.Show("本日はもう挑戦できません");
            }
        }
    }
}
