/*
 * Represents one equipment slot for an active ability. It shows the ability's info and level, or
 * an empty state, plus a lock overlay driven by an animator. Initialize supplies the click
 * handler. Set stores the ability and its 1-based position, which OnClick later passes back to
 * that handler.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using System;
using Scenes.Shared;

namespace Scenes.Unit.SkillSet
{
  /// <summary>
  /// ユニットスキル設定スキルアイテム
  /// </summary>
  public class SettingSkillItem : MonoBehaviour
  {
    private string LOCK_BREAK_ANIM = "LockBreak";

    private ActiveAbilityVO _activeAbility;
    private Action<ActiveAbilityVO, int> _onClick;
    private int _currentPos;


    [SerializeField] SkillInfo _skillInfo;
    [SerializeField] Text _levelText;
    [SerializeField] GameObject _emptyGO;
    [SerializeField] GameObject _notEmptyGO;
    [SerializeField] Animator _lockAnimator;
    [SerializeField] Jalriren.Sound.SEData _lockBreakSE;

    public enum LOCK_STATE
    {
      LOCK = 0,
      LOCK_BREAK,
      UNLOCK
    }

    public void Initialize(Action<ActiveAbilityVO, int> onClick)
    {
      _onClick = onClick;
    }

    /// <summary>
    /// abilityVO may be null, which shows the empty state. The lock state is applied before the
    /// contents either way.
    /// </summary>
    public void Set(ActiveAbilityVO abilityVO, int pos, int state)
    {
      _activeAbility = abilityVO;
      _currentPos = pos;

      SetState(state);

      if (abilityVO != null)
      {
        _skillInfo.Set(abilityVO.master, 1, 1, false);
        _levelText.text = abilityVO.level.ToString();
        _emptyGO.SetActive(false);
        _notEmptyGO.SetActive(true);
      }
      else
      {
        _emptyGO.SetActive(true);
        _notEmptyGO.SetActive(false);
      }
    }


    public void SetState(int state)
    {
      // Rebinding first resets the animator, so the effects of an earlier LockBreak do not carry
      // into the new state. Any value outside the three states gets only this reset.
      _lockAnimator.Rebind();
      switch (state)
      {
        case (int)LOCK_STATE.LOCK:
          _lockAnimator.gameObject.SetActive(true);
          break;
        // This is the only state that plays the sound effect and the break animation. The lock
        // stays active so the animation can be seen.
        case (int)LOCK_STATE.LOCK_BREAK:
          _lockAnimator.gameObject.SetActive(true);
          Jalriren.Core.SoundManager.Instance.PlaySE(_lockBreakSE);
          _lockAnimator.Play(LOCK_BREAK_ANIM);
          break;
        case (int)LOCK_STATE.UNLOCK:
          _lockAnimator.gameObject.SetActive(false);
          break;
      }
    }

    public void OnClick()
    {
      if (_onClick != null)
      {
        // Passes the stored ability, which may be null for an empty slot, together with the slot's
        // 1-based position.
        _onClick(_activeAbility, _currentPos);
      }
    }

  }
}
