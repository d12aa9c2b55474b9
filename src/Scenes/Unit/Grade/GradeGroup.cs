/*
 * Drives the unit grade screen. SetData reads a UnitVO and the master tables and shows one of
 * three modes: top grade reached, grade experience full and waiting for a tap, or the gift view
 * with present slots and a draggable treasure box. Initialize must run first, because it connects
 * each PresentItem's click to OnClickPresent and the TreasureImage's take callback to
 * OnTakeTreasure. Taking the box reports the slot item codes. Tapping the max-point effect works
 * out how many grades the stored experience covers and sends an Evolve request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Unit.Enhancement;
using Scenes.World;
using UniLinq;

namespace Scenes.Unit.Grade {
    public class GradeGroup : MonoBehaviour {
        [SerializeField] private PresentItem[] _presentItems;
        [SerializeField] private GameObject _giftUI;
        [SerializeField] private TreasureImage    _treasureImage;
        [SerializeField] private GameObject       _ringEffectGO;
        [SerializeField] private GameObject       _maxPointEffectGO;
        [SerializeField] private GameObject _lovePointUpGO;
        [SerializeField] private GameObject _loveLevelUPGO;
        [SerializeField] private GameObject _arrowGO;
        [SerializeField] private Text       _descriptionText;
        [SerializeField] private GameObject           _materialInfoDialogPrefab;
        [SerializeField] private QuestInfoScreenContainer _questInfoScreenContainer;
        [SerializeField] private List<GameObject> _remainingNumIconGOList;
        [SerializeField] private GameObject       _limitNumTextGO;
        [SerializeField] private GameObject       _nextLevelInfoGO;
        [SerializeField] private Text             _nextLevelInfoText;

        [SerializeField] private SEData _takePresentSE;

        private Action<List<string>>                            _onGradePointUp;
        private Action<StatusVO, StatusVO, UnitVO, VoiceMasterVO> _onGradeLevelUp;

        private UnitVO _unitVO;
        private Action _onBattleSkip;

        /// <summary>
        /// The point-up callback receives the slot item codes. The level-up callback receives the
        /// status before and after, the updated unit and a voice entry.
        /// </summary>
        public void Initialize(Action<List<string>> onGradePointUp, Action<StatusVO, StatusVO, UnitVO, VoiceMasterVO> onGradeLevelUp, Action onBattleSkip) {
            _presentItems.ForEach((a) => {
                a.Initiazize(OnClickPresent);
            });
            _onGradePointUp = onGradePointUp;
            _onGradeLevelUp = onGradeLevelUp;
            _treasureImage.Initialize(OnTakeTreasure);
            _onBattleSkip = onBattleSkip;
        }

        public void SetData(UnitVO unitVO) {
            _unitVO      = unitVO;
            var haveMaximum        = _unitVO.max_grade_exp;
            var haveMaximumGradeHp = _unitVO.limit_grade;
            for (var i = 0; i < _presentItems.Length; i++) {
                // At top grade every slot is cleared by passing null. Otherwise slot i takes
                // present_item_codes[i], so that array needs at least as many entries as
                // _presentItems.
                var itemCode =
                    haveMaximumGradeHp
                        ? null
                        : unitVO.unitMaster.present_item_codes[i];
                _presentItems[i].SetData(itemCode);
            }

            for (var i = 0; i < _remainingNumIconGOList.Count; i++) {
                // Icon i stays lit while max - present_count - 2 - i >= 0. With a maximum of 5 and
                // present_count 1 this is 2 - i, so icons 0 to 2 are shown and any later icons are
                // hidden.
                _remainingNumIconGOList[i].SetActive(App.core.gameInfoVO.max_present_count_to_unit - unitVO.present_count - 2 - i >= 0);
            }

            // The box is offered only while gifts remain for this unit; once present_count reaches
            // the maximum, the limit text takes its place.
            _treasureImage.gameObject.SetActive(unitVO.present_count < App.core.gameInfoVO.max_present_count_to_unit);
            _limitNumTextGO.SetActive(unitVO.present_count >= App.core.gameInfoVO.max_present_count_to_unit);

            // True only when no slot lacks its item. Arrow, ring and the box's enabled state
            // follow it.
            var notHaveEnough = _presentItems.All(a => !a.lack);

            _lovePointUpGO.SetActive(false);
            _loveLevelUPGO.SetActive(false);
            _maxPointEffectGO.SetActive(false);
            _arrowGO.SetActive(notHaveEnough && !haveMaximum && !haveMaximumGradeHp);
            _ringEffectGO.SetActive(notHaveEnough && !haveMaximum && !haveMaximumGradeHp);

            // The branches apply in priority order: top grade, then full grade experience, then
            // the gift view, where stock decides whether the box is enabled.
            if (haveMaximumGradeHp) {
                _giftUI.SetActive(false);
                _descriptionText.text = "親愛Lvが最大になりました";
                _descriptionText.transform.parent.gameObject.SetActive(true);
                _maxPointEffectGO.SetActive(false);
            } else if (haveMaximum) {
                _giftUI.SetActive(false);
                _descriptionText.text = "親愛の欠片が貯まりました\n魔神をタッチしてください";
                _descriptionText.transform.parent.gameObject.SetActive(true);
                _maxPointEffectGO.SetActive(true);
            } else {
                if (notHaveEnough) {
                    _giftUI.SetActive(true);
                    _descriptionText.transform.parent.gameObject.SetActive(false);
                    _treasureImage.UpdateStatus(TreasureImage.STATE.NORMAL);
                } else {
                    _giftUI.SetActive(true);
                    _descriptionText.transform.parent.gameObject.SetActive(false);
                    _treasureImage.UpdateStatus(TreasureImage.STATE.DISABLE);
                }
            }

            // Both rows come from the unit's grade attribute group, at the current and next grade.
            // If either is missing, the next-level panel is hidden.
            var currentStatus = MasterVO.Instance.unit_grade_attribute_masters.Find(a => a.group_code == _unitVO.unitMaster.unit_grade_attribute_group_code && a.level == _unitVO.grade);
            var nextStatus = MasterVO.Instance.unit_grade_attribute_masters.Find(a => a.group_code == _unitVO.unitMaster.unit_grade_attribute_group_code && a.level == _unitVO.grade + 1);
            if (currentStatus != null && nextStatus != null) {
                _nextLevelInfoGO.SetActive(true);
                // With a discounted cost of 3 now and 5 next, the difference is 2; a cost line is
                // added only when it is non-zero.
                var costDiff = nextStatus.discounted_cost - currentStatus.discounted_cost;
                // Gives 1, 2 or 3 when the next grade equals the first, second or third
                // ability-unlock grade, else 0. With second_ability_unlocked_grade 4 and a next
                // level of 4 it gives 2.
                var skillTypeCode = App.core.gameInfoVO.first_ability_unlocked_grade == nextStatus.level
                    ? 1
                    : App.core.gameInfoVO.second_ability_unlocked_grade == nextStatus.level
                        ? 2
                        : App.core.gameInfoVO.third_ability_unlocked_grade == nextStatus.level
                            ? 3
                            : 0;
                _nextLevelInfoText.text = $"<size=18><color=#CE2F53FF>Next</color></size>\nステータスUP";
                if (costDiff != 0)
                    _nextLevelInfoText.text += $"\n編成コスト-{costDiff}";
                if (skillTypeCode != 0)
                    _nextLevelInfoText.text += $"\nスキル{skillTypeCode}ロック解放";
            } else {
                _nextLevelInfoGO.SetActive(false);
            }

            // Snaps the box to its rest position without a tween, so every refresh starts from the
            // default spot.
            _treasureImage.ReturnToDefaultPos(false);
        }

        /// <summary>
        /// Invoked by TreasureImage when the box is dropped inside its take circle.
        /// </summary>
        public void OnTakeTreasure() {
            _lovePointUpGO.SetActive(true);

            SoundManager.Instance.PlaySE(_takePresentSE);
            //アイテム所持数は消費無し
            _onGradePointUp?.Invoke(_presentItems.Select(a => a.itemCode.ToString()).ToList());
        }

        public void OnClickMaxPointEffect(){
            //グレード経験値を必要ぶんパンパンに入れます。
            //現在Gradeアトリビューションセットを作り、アトリビューションに変化を反映し、
            //そのアトリビューションを引き上げて、サーバーにアトリビューション変化を起こさせます。

            //計算をします。
            var oldStatus = MasterVO.Instance.UnitGradeAttributeMasterDic[_unitVO.unitMaster.unit_grade_attribute_group_code][_unitVO.grade];
            // howPump counts the grades to gain. It starts at 1 because the current grade's
            // requirement is always paid.
            var howPump = 1;
            var pumpedGradeExp = _unitVO.grade_exp;

            var nextExpOderDef =
                _unitVO.unitGradeMaster.required_exp;
            var netExpToBePumped = nextExpOderDef;

            var nextGradeDef = MasterVO.Instance.UnitGradeMasterDic[_unitVO.grade + howPump];
            var masters = MasterVO.Instance.unit_grade_masters;

            // What remains beyond the current grade. Each loop pass spends the next grade's
            // requirement while enough remains. Example: grade_exp 250, with requirements of 100
            // now, then 100 and 200 for the next grades, leaves 150, then 50 after one pass. The
            // loop ends with howPump 2 and netExpToBePumped 200.
            pumpedGradeExp -= nextExpOderDef;

            while (pumpedGradeExp >= nextGradeDef.required_exp) {
                //もうnext が　最後だった場合はもう安心して終了
                if (nextGradeDef.level >= masters[masters.Count - 1].level) {
                    break;
                }

                howPump++;
                nextExpOderDef = nextGradeDef.required_exp;
                netExpToBePumped += nextExpOderDef;
                pumpedGradeExp -= nextExpOderDef;
                nextGradeDef = MasterVO.Instance.UnitGradeMasterDic[_unitVO.grade + howPump];
            }

            // Read at grade + howPump, the grade the unit will land on.
            var afterStatus = MasterVO.Instance.UnitGradeAttributeMasterDic[_unitVO.unitMaster.unit_grade_attribute_group_code][_unitVO.grade + howPump];

            // Only when the request answers are the modal shown, the level-up effect enabled and
            // both statuses passed on with the new unit.
            App.proxy.evolveProxy.Evolve(_unitVO, netExpToBePumped, howPump,
                (newUnitVO, voiceMasterVO) => {
                    CanvasModal.Instance.Show();
                    _loveLevelUPGO.SetActive(true);
                    _onGradeLevelUp?.Invoke(oldStatus, afterStatus, newUnitVO, voiceMasterVO);
                });
        }

        /// <summary>
        /// Shows the slot item with the required count. Picking a quest hides the open dialogs
        /// until the quest screen closes.
        /// </summary>
        private void OnClickPresent(ItemMasterVO itemMaster) {
            var dialog =
                Instantiate(_materialInfoDialogPrefab).GetComponent<MaterialInfoDialog>();
            dialog.Initialize(itemMaster, PresentItem.REQUIRED_PRESENT_NUM, (questCode) => {
                DialogManager.SetChildObjectsActive(false);
                _questInfoScreenContainer.Open(questCode, () => {
                    DialogManager.SetChildObjectsActive(true);
                }, () => {
                    // After a battle skip, the view is rebuilt from the stored _unitVO before the
                    // outer callback runs.
                    SetData(_unitVO);
                    _onBattleSkip?.Invoke();
                });
            });
            // Set before the dialog opens, so they are already in place if the player leaves for a
            // battle from it.
            App.core.returnUnitCodeFromBattle = _unitVO.unit_code;
            App.core.isFromEnhance            = false;
            DialogManager.Open(dialog);
        }

        /// <summary>
        /// SetData turns the panel back on only when both grade rows exist.
        /// </summary>
        private void OnDisable() {
            _nextLevelInfoGO.SetActive(false);
        }
    }
}
