/*
 * Confirms and pays for raising the party cost cap. Initialize fills the texts from the player and
 * game info and stores a callback. The decide handler charges gems, with none for the first
 * expansion, and asks the party proxy to expand. On success it closes, shows a tutorial message if
 * tutorial 10 is still locked, runs the callback and then triggers tutorials 9 and 10. Until
 * tutorial 10 is unlocked, the cancel button is hidden and a tap on the modal background does
 * nothing.
 */
using System;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.Sound;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class PartyCostExpandDialog : DialogBase
    {
        /// <summary>
        /// 期限テキスト
        /// </summary>
        [SerializeField] Text _termText;
        /// <summary>
        /// 所持ジェムテキスト
        /// </summary>
        [SerializeField] Text _gemHaveNumText;
        /// <summary>
        /// 消費ジェムテキスト
        /// </summary>
        [SerializeField] Text _gemPayNumText;
        /// <summary>
        /// 説明
        /// </summary>
        [SerializeField] Text _descriptionText;
        /// <summary>
        /// 規定数
        /// </summary>
        [SerializeField] Text _costNumText;
        /// <summary>
        /// キャンセルボタン
        /// </summary>
        [SerializeField] GameObject _cancelButtonGO;

        /// <summary>
        /// コールバック
        /// </summary>
        private Action _callback;

        public PartyCostExpandDialog()
        {
        }

        public override Action onClickModal
        {
            get { return App.core.playerVO.IsUnlockTutorial(10) ? base.onClickModal : () => {}; }
        }

        public void Initialize(Action callback)
        {
            _callback = callback;
            _cancelButtonGO.SetActive(App.core.playerVO.IsUnlockTutorial(10));
            _descriptionText.text = !App.core.playerVO.isUsedFirstExpand ? "Cost上限を拡張しますか？(初回のみ無料)" : "ジェムを消費してCost上限を拡張しますか？";
            _termText.text ="（一週間後の" + App.Now.AddDays(7.00).ToString("yyyy/MM/dd HH:mm:ss") + "まで有効）";
            _gemHaveNumText.text = App.core.playerVO.power.ToString("N0");
            _gemPayNumText.text = !App.core.playerVO.isUsedFirstExpand ? "0" :App.core.gameInfoVO.power_to_expand_unit_cost.ToString("N0");
            // For example, max_unit_cost 50 and expanded_cost 10 display as 50→60, with the new
            // value colored.
            _costNumText.text = App.core.playerVO.max_unit_cost + "→<color=#d9153a>" + (App.core.playerVO.max_unit_cost + App.core.gameInfoVO.expanded_cost) + "</color>";
        }

        public void OnClickDeciceButton()
        {
            // Must match the price shown by Initialize: 0 until the first expansion is used,
            // otherwise power_to_expand_unit_cost.
            int needPower = !App.core.playerVO.isUsedFirstExpand ? 0 : App.core.gameInfoVO.power_to_expand_unit_cost;
            // Checked locally before the request, so an expansion the player cannot afford does
            // not reach the proxy.
            if (needPower > App.core.playerVO.power)
            {
                ShortMessage.Show("ジェムが不足しています");
                return;
            }

            App.proxy.partyProxy.ExpandCost(needPower, () =>
            {
                Close();

                if(!App.core.playerVO.IsUnlockTutorial(10))
                {
                    NavigationMessageDialog navigationMessageDialog =
                        Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
                    navigationMessageDialog.Initialize(TutorialDatas.naviTextList[TutorialDatas.KIND.COST][1], () =>
                    {
                    });
                    DialogManager.Open(navigationMessageDialog, true);
                }

                ShortMessage.Show("コストを拡張しました");
                // _callback is invoked without a null check, so Initialize must receive a non-null
                // action.
                _callback();

                //★隊長育成編終了
                App.proxy.tutorialProxy.Show(9);
                //★コスト編終了
                App.proxy.tutorialProxy.Show(10);
            });
        }
    } 
}
