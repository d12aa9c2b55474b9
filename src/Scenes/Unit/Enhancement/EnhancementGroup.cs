/*
 * Drives a unit's soul enhancement panel. Initialize wires each required-item slot to open a
 * material dialog, and SetData fills the slots, the cost text and the soul gauge from the unit's
 * next enhancement master. A normal or gold-ticket enhance goes through enhancementProxy. Its
 * callback plays a sound and a soul effect, then passes the before and after attribute masters to
 * onEnhance. The _enableItem and _enableMoney flags only choose the message shown when the
 * disabled button is pressed.
 */
using System.Collections;
using Jalriren.VO;
using System;
using Jalriren.SceneController;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using Scenes.World;
using Scenes.Shared;
using Scenes.Shared.Icon;

namespace Scenes.Unit.Enhancement {
  public class EnhancementGroup : MonoBehaviour {
    [SerializeField] private EnhancementRequireItem[] _requireItems;
    [SerializeField] private Text _requireManaText;
    [SerializeField] private SoulRank _soulRank;
    [SerializeField] private SoulRankLabel _currentSoulRankLabel;
    [SerializeField] private SoulRankLabel _nextSoulRankLabel;
    [SerializeField] private Button _enhanceButton;
    [SerializeField] private Animator _enhanceEffectAnim;
    [SerializeField] private GameObject _materialInfoDialogPrefab;
    [SerializeField] private QuestInfoScreenContainer _questInfoScreenContainer;
    [SerializeField] private GameObject _enhanceTicketDialogPrefab;
    [SerializeField] private GameObject _isHaveGoldTicketBadgeGO;
    [SerializeField] private SEData _enhanceSE;
    [SerializeField] private SEData _goldEnhanceSE;
    private string SOUL_EFFECT = "SoulEffect";
    private string SOUL_EFFECT_TICKET = "SoulEffect_Ticket";
    /// <summary>
    /// This callback receives the attribute masters from before and after the enhance, the updated
    /// unit and its voice master.
    /// </summary>
    private Action<StatusVO, StatusVO, UnitVO, VoiceMasterVO> _onEnhance;
    private Action _onBattleSkip;
    private UnitVO _unitVO;
    private bool _enableItem, _enableMoney;
    private IEnumerator _enhanceEffectOp;

    public void Initialize(Action<StatusVO, StatusVO, UnitVO, VoiceMasterVO> onEnhance, Action onBattleSkip) {
      _requireItems.ForEach(a => {
          a.Initiazize(OnClickRequireItem);
        });
      _onEnhance = onEnhance;
      _onBattleSkip = onBattleSkip;
    }

    public void SetData(UnitVO unitVO) {
      _unitVO = unitVO;

      SetSoulTexture();

      _isHaveGoldTicketBadgeGO.SetActive(_unitVO.ableToEnhanceByTicket);
      var nextEnhancementMaster = unitVO.nextEnhancementMaster;
      if (nextEnhancementMaster != null) {
        for (int i = 0; i < _requireItems.Length; i++) {
          // Fewer master items than slots leave the remaining slots empty; an empty slot does not
          // count as lacking.
          if (nextEnhancementMaster.required_item_masters.Count <= i) {
            Debug.LogWarning("マスタに必要アイテムが5個設定されてないぞ！");
            _requireItems[i].SetData(null);
            continue;
          }
          _requireItems[i].SetData(nextEnhancementMaster.required_item_masters[i]);
        }
        // All is checked over every slot, and empty slots report no lack, so a master with 3 items
        // in 5 slots depends only on those 3.
        _enableItem = _requireItems.All(a => !a.lack);

        // Equal money is enough: 1000 held against a cost of 1000 passes.
        _enableMoney = (nextEnhancementMaster.required_money <= App.core.playerVO.money);

        _requireManaText.text = "<size=18><color=#CE2F53FF>消費マナ</color></size>\n" +
                                Utils.ConvertIntegerToCommaString(nextEnhancementMaster.required_money);
        // Interactivity comes from the unit's own ableToEnhance, not from the two flags computed
        // above.
        _enhanceButton.interactable = _unitVO.ableToEnhance;
      }
      else {
        Jalriren.SceneController.ShortMessage.Show("ソウルレベルが最大になりました");
        _requireItems.ForEach(a => {
            a.SetData(null); 
          });
        _requireManaText.text = "<size=18><color=#CE2F53FF>消費マナ</color></size>\n--";
        // Both flags are true at max level, so OnClickDisableEnhanceButton reports the max-level
        // message rather than a shortage.
        _enableItem = _enableMoney = true;
        _enhanceButton.interactable = false;
      }
    }

    private void SetSoulTexture() {
      var level = EnhancementMasterVO.GetEnhanceLevel(_unitVO.enhancement_code);

      var gaugeNum = EnhancementGradeMasterVO.GetSoulGauge(level);
      var maxGaugeNum = EnhancementGradeMasterVO.GetMaxSoulGauge(level);
      // When the gauge is full and the master has a next grade, the panel shows the current and
      // next rank labels instead of the gauge.
      if (gaugeNum == maxGaugeNum && MasterVO.Instance.EnhancementGradeMasterDic.ContainsKey(level + 1)) {
        _currentSoulRankLabel.SetByLevel(level);
        _nextSoulRankLabel.SetByLevel(level + 1);
        _soulRank.gameObject.SetActive(false);
        _currentSoulRankLabel.transform.parent.gameObject.SetActive(true);
      }
      else {
        _soulRank.SetData(_unitVO.enhancement_code, true);
        _soulRank.gameObject.SetActive(true);
        _currentSoulRankLabel.transform.parent.gameObject.SetActive(false);
      }
    }
      
    public void OnClickEnhanceButton() {
      var nextEnhancementMaster = _unitVO.nextEnhancementMaster;
      var nextEnhancementMasters = new List<EnhancementMasterVO> { nextEnhancementMaster };
      // The level is captured before the request, because the after level comes from the unit
      // returned to the callback.
      var beforeEnhanceLevel = _unitVO.enhancement_level;
      App.proxy.enhancementProxy.Update(_unitVO, nextEnhancementMaster.code, nextEnhancementMasters,
        (UnitVO afterUnitVO, VoiceMasterVO voiceMasterVO) => {
          // The cost comes off the local money total once enhancementProxy calls back.
          App.core.playerVO.money -= nextEnhancementMaster.required_money;
          DisposeEnhanceEffect();
          _enhanceEffectOp = EnhanceEffectOp(beforeEnhanceLevel, afterUnitVO, voiceMasterVO);
          StartCoroutine(_enhanceEffectOp);
        }
      );
    }

    public void OnClickGoldTicketListButton() {
      var dialog = Instantiate(_enhanceTicketDialogPrefab).GetComponent<EnhanceTicketListDialog>();
      DialogManager.Open(dialog);
      var beforeEnhanceLevel = _unitVO.enhancement_level;
      dialog.Initialize(_unitVO, code => {
        // A ticket enhance jumps to the lowest level whose grade is 3, using this unit's
        // enhancement master at that level. No money is deducted locally on this path.
        var firstGoldLevel = MasterVO.Instance.enhancement_grade_masters.OrderBy(a => a.level)
          .First(a => a.grade == 3).level;
        var enhancementMaster = MasterVO.Instance.enhancement_masters.Find(a => (a.unit_code == _unitVO.unitMaster.code) && a.level == firstGoldLevel);

        App.proxy.enhancementProxy.UpdateUseTicket(_unitVO, code, enhancementMaster.code,
          (UnitVO afterUnitVO, VoiceMasterVO voiceMasterVO) => {
            dialog.Close();
            DisposeEnhanceEffect();
            _enhanceEffectOp = EnhanceEffectOp(beforeEnhanceLevel, afterUnitVO, voiceMasterVO, true);
            StartCoroutine(_enhanceEffectOp);
          }
        );
      });
    }

    public void OnClickDisableEnhanceButton() {
      if (_unitVO.nextEnhancementMaster == null) {
        Jalriren.SceneController.ShortMessage.Show("ソウルレベルが最大になりました");
      }
      else if (!_enableItem && !_enableMoney) {
        Jalriren.SceneController.ShortMessage.Show("強化に必要なマナとアイテムが足りません");
      }
      else if (!_enableMoney) {
        Jalriren.SceneController.ShortMessage.Show("強化に必要なマナが足りません");
      }
      else if (!_enableItem) {
        Jalriren.SceneController.ShortMessage.Show("強化に必要なアイテムが足りません");
      }
    }

    private IEnumerator EnhanceEffectOp(int beforeEnhancementLevel, UnitVO afterUnitVO, VoiceMasterVO voiceMaster, bool useTicket = false) {
      SoundManager.Instance.PlaySE(!useTicket ? _enhanceSE : _goldEnhanceSE);
      _enhanceEffectAnim.gameObject.SetActive(true);
      _enhanceEffectAnim.Play(!useTicket ? SOUL_EFFECT : SOUL_EFFECT_TICKET);
      // The callback given to CanvasModal stops this coroutine and ends the effect at once.
      // Otherwise the effect ends when layer 0 reaches normalizedTime 1, the end of one play.
      CanvasModal.Instance.Show(() => {
          DisposeEnhanceEffect();
          OnEndEnhanceEffect(beforeEnhancementLevel, afterUnitVO, voiceMaster);
        });
      yield return new WaitWhile(() => _enhanceEffectAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
      OnEndEnhanceEffect(beforeEnhancementLevel, afterUnitVO, voiceMaster);
    }

    private void OnEndEnhanceEffect(int beforeEnhancementLevel, UnitVO afterUnitVO, VoiceMasterVO voiceMaster) {
      _enhanceEffectAnim.gameObject.SetActive(false);
      // The before master uses the unit held by this panel with the captured level, and the after
      // master uses the returned unit.
      var beforeEnhanceAttributeMaster = MasterVO.Instance.EnhancementAttributeMasterDic[_unitVO.unitMaster.enhancement_attribute_group_code][beforeEnhancementLevel];
      var afterEnhanceAttributeMaster = MasterVO.Instance.EnhancementAttributeMasterDic[afterUnitVO.unitMaster.enhancement_attribute_group_code][afterUnitVO.enhancement_level];
        if (_onEnhance != null) {
          _onEnhance(beforeEnhanceAttributeMaster, afterEnhanceAttributeMaster, afterUnitVO, voiceMaster);
        }
    }

    private void DisposeEnhanceEffect() {
      if (_enhanceEffectOp != null) {
        StopCoroutine(_enhanceEffectOp);
        _enhanceEffectOp = null;
      }
    }

    private void OnClickRequireItem(EnhanceItemMasterVO requireItemMaster) {
      var materialInfoDialog = Instantiate(_materialInfoDialogPrefab).GetComponent<MaterialInfoDialog>();
      materialInfoDialog.Initialize(requireItemMaster.itemMasterVO, requireItemMaster.quantity, questCode => {
          DialogManager.SetChildObjectsActive(false);
          _questInfoScreenContainer.Open(questCode, () => {
              DialogManager.SetChildObjectsActive(true);
            }, () => {
              // Refills the panel when the quest path calls back, so slot counts and flags are
              // recomputed, and then notifies the owner through _onBattleSkip.
              SetData(_unitVO);
              if (_onBattleSkip != null) {
                _onBattleSkip();
              }
            });
        });
      // Records the unit code and the enhancement origin on App.core before the dialog opens.
      App.core.returnUnitCodeFromBattle = _unitVO.unit_code;
      App.core.isFromEnhance = true;
      DialogManager.Open(materialInfoDialog);
    }
  }
}
