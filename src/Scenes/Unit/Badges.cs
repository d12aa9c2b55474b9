/*
 * Turns a unit's badges on or off from its UnitVO flags. The power-up badge shows when either
 * enhancement or grade-up is possible, and the grade animator runs only while the grade badge
 * shows.
 */
using Jalriren.VO;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit {
  public class Badges: MonoBehaviour {
    [SerializeField] private GameObject _powerUpBadge;
    [SerializeField] private GameObject _enhancementBadge;
    [SerializeField] private GameObject _skillBadge;
    [SerializeField] private GameObject _gradeBadge;
    [SerializeField] private Animator _gradeAnimator;

    public void UpdateShow(UnitVO unitVO) {
      var enhancementChecker = unitVO.ableToEnhance;
      _enhancementBadge.SetActive(enhancementChecker);
      // The skill badge shows only when able_unlock_pos is non-empty.
      _skillBadge.SetActive(unitVO.able_unlock_pos.Count != 0);
      var gradeChecker = unitVO.ableToGradeUp;
      _gradeBadge.SetActive(gradeChecker);
      _gradeAnimator.enabled = gradeChecker;
      _powerUpBadge.SetActive(enhancementChecker || gradeChecker);
    }
  }
}
