/*
 * Manages the skill-slot pane for one unit: which slots are visible, their lock states and the
 * unlock-ticket badge. SetData assigns the unit, which clears the cached slot list; the list is
 * then rebuilt lazily from the unit's maximum ability count. Lock breaks come either from a proxy
 * unlock call started in SetData or from SetDataAfterUseTicket. Both go through SetLockBreak,
 * which calls the lock-break callback supplied by Initialize, so Initialize has to run first.
 */
using Jalriren.VO;
using System.Collections.Generic;
using System;
using UnityEngine;
using UniLinq;
using UnityEngine.UI;

namespace Scenes.Unit.SkillSet
{
  /// <summary>
  /// スキルセットペイン
  /// </summary>
  public class SkillSetGroup : MonoBehaviour
  {
    private static int NORMAL_LAYOUT_PADDING = 25;
    private static int FOUR_LAYOUT_PADDING = 14;

    private Action<ActiveAbilityVO, int> _onClick;
    private Action _onLockBreakCallback;
    private Action _onClickUseUnlockItemButtonCallback;

    [SerializeField] List<SettingSkillItem> _settingSkillItems;
    [SerializeField] GameObject _isHaveUnlockTicketBadgeGO;
    [SerializeField] VerticalLayoutGroup _skillSlotLayoutGroup;

    /// <summary>
    /// Assigning a unit drops the cached slot list, so the next read of settingSkillItems rebuilds
    /// it for that unit.
    /// </summary>
    private UnitVO _unitVO
    {
      set
      {
        x_unitVO = value;
        x_settingSkillItems = null;
      }
      get
      {
        return x_unitVO;
      }
    }
    private UnitVO x_unitVO;

    /// <summary>
    /// Shows the first max_active_ability_count serialized slots and hides the rest. With a maximum
    /// of 3 and five slots, slots 0 to 2 are shown. Spacing is 14 only when exactly four are
    /// visible, and 25 otherwise.
    /// </summary>
    private List<SettingSkillItem> settingSkillItems
    {
      get
      {
        if (x_settingSkillItems == null)
        {
          x_settingSkillItems = new List<SettingSkillItem>();

          for (int i = 0; i < _settingSkillItems.Count; i++)
          {
            if (_unitVO.unitMaster.max_active_ability_count > i)
            {
              _settingSkillItems[i].gameObject.SetActive(true);
              x_settingSkillItems.Add(_settingSkillItems[i]);
            }
            else
            {
              _settingSkillItems[i].gameObject.SetActive(false);
            }
          }

          _skillSlotLayoutGroup.spacing = x_settingSkillItems.Count == 4 ? FOUR_LAYOUT_PADDING : NORMAL_LAYOUT_PADDING;
        }

        return x_settingSkillItems;
      }
    }
    private List<SettingSkillItem> x_settingSkillItems;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(Action<ActiveAbilityVO, int> onClick, Action onLockBreakCallback, Action onClickUseUnlockItemButtonCallback)
    {
      _onClick = onClick;
      _onLockBreakCallback = onLockBreakCallback;
      _onClickUseUnlockItemButtonCallback = onClickUseUnlockItemButtonCallback;

      // Every serialized slot gets the handler, including slots that are hidden at the moment.
      for (int i = 0; i < _settingSkillItems.Count; i++)
      {
        _settingSkillItems[i].Initialize(
          (ActiveAbilityVO vo, int position) =>
          {
            OnClickEquippingSkillIcon(vo, position);
          }
        );
      }
    }

    /// <summary>
    /// セット
    /// </summary>
    public void SetData(UnitVO unitVO)
    {
      _unitVO = unitVO;
      // Slot i shows the ability whose 1-based position is i + 1, or null if there is none. It is
      // unlocked only if that position is in unlocked_active_ability_positions.
      for (int i = 0; i < settingSkillItems.Count; i++)
      {
        var abilityVO = unitVO.active_abilities.FirstOrDefault(a => a.position == i + 1);
        var lockState = unitVO.unlocked_active_ability_positions.Contains(i + 1) ? SettingSkillItem.LOCK_STATE.UNLOCK : SettingSkillItem.LOCK_STATE.LOCK;
        settingSkillItems[i].Set(abilityVO, i + 1, (int)lockState);
      }

      // Positions reported as unlockable trigger a proxy call, and SetLockBreak receives the
      // positions that were unlocked.
      if (unitVO.able_unlock_pos.Count > 0)
      {
        Jalriren.Core.App.proxy.activeAbilityProxy.Unlock(unitVO, SetLockBreak);
      }

      _isHaveUnlockTicketBadgeGO.SetActive(unitVO.ableToUnlockAbilityPosByItem);
    }

    public void SetDataAfterUseTicket(bool ableToUseTicket, List<int> unlockPos)
    {
      _isHaveUnlockTicketBadgeGO.SetActive(ableToUseTicket);
      // SetLockBreak sets the badge again from the unit VO, after the value set above.
      SetLockBreak(unlockPos);
    }

    private void SetLockBreak(List<int> unlockPos)
    {
      foreach (int position in unlockPos)
      {
        // Positions are 1-based and index the visible slot list, so position 1 is slot 0.
        settingSkillItems[position - 1].SetState((int)SettingSkillItem.LOCK_STATE.LOCK_BREAK);

        if (position == 3)
        {
          _unitVO.empty_flg = false;
        }
      }

      _isHaveUnlockTicketBadgeGO.SetActive(_unitVO.ableToUnlockAbilityPosByItem);
      // This is called without a null check, so Initialize must have supplied it.
      _onLockBreakCallback();
    }

    public void OnClickEquippingSkillIcon(ActiveAbilityVO abilityVO, int position)
    {
      if (_onClick != null)
      {
        _onClick(abilityVO, position);
      }
    }

    public void OnClickUseUnLockButton()
    {
      if (_onClickUseUnlockItemButtonCallback != null)
      {
        _onClickUseUnlockItemButtonCallback();
      }
    }

  }
}
