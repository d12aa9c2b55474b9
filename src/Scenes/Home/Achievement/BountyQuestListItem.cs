/*
 * A quest row in an enemy's quest list. Initialize shows the area and quest name, and covers the
 * row with the disable object when the quest cannot be entered. A tap on an enabled row passes the
 * quest code to the handler. A tap on the disabled row explains why: either a weekday restriction
 * or the quests that must be cleared first.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.Home.Achievement
{
    /// <summary>
    /// 敵の入手クエスト一覧に表示されるリストアイテム
    /// </summary>
    public class BountyQuestListItem : MonoBehaviour
    {
        // クエ名
        [SerializeField]
        private Text _questName;
        // 挑戦不可時のGO
        [SerializeField]
        private GameObject _diableGO;
        // 対象のクエストコード
        private string _questCode;
        // タップ時の処理
        private Action<string> _onClick;

        public void Initialize(string questCode, Action<string> onClick)
        {
            _onClick = onClick;
            _questCode = questCode;
            QuestMasterVO questMaster = MasterVO.Instance.QuestMasterDic[_questCode];
            _questName.text = questMaster.areaMaster.name + "/" + questMaster.name;
            // The disable object follows ableToEnter, and OnClick checks that same object.
            _diableGO.SetActive(!questMaster.ableToEnter);
            gameObject.SetActive(true);
        }

        public void OnClick()
        {
            // 挑戦可能クエストでない場合は何もできないようにする（ディセーブルオブジェクトが最前列に表示されているので、基本的にはここに来ないはずだが）
            if (_diableGO.activeSelf)
            {
                return;
            }

            if (_onClick != null)
            {
                _onClick(_questCode);
            }
        }

        /// <summary>
        /// 挑戦不可な場合のリストアイテム押下時処理
        /// </summary>
        public void OnClickDisableListItem()
        {
            var qvo = MasterVO.Instance.QuestMasterDic[_questCode];
            // The weekday message takes precedence. Otherwise the dialog lists each required quest
            // on its own line, so two required codes give two area/name lines.
            if (!qvo.ableToEnterWeekly)
            {
                ShortMessage.Show("このクエストは特定の曜日にのみ挑戦可能です");
            }
            else
            {
                string disableMessage = "以下のクエストをクリア後に解放されます。\n\n";
                qvo.required_quest_codes.ForEach(a =>
                {
                    disableMessage += "・" + MasterVO.Instance.QuestMasterDic[a].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic[a].name + "\n";
                });

                var dialog = ConfirmDialog.Build("確認", disableMessage, null, "決定");
                DialogManager.Open(dialog, true, false);
            }
        }
    }
}
