/*
 * Fills a dialog with one row for each grade level of a grade-attribute group, in ascending level
 * order. Each row is cloned from a template item, placed under the template's parent and given
 * three values: the level, the cost reduction relative to the previous level, and the ability slot
 * that the level unlocks.
 */
using UnityEngine;
using Jalriren.VO;
using Jalriren.Core;
using System.Linq;
using Jalriren.SceneController;
using UnityEngine.UI;
using Scenes.Shared;

namespace Scenes.Unit.Grade
{
    public class GradeBonusInfoDialog : DialogBase
    {
        [SerializeField] private GameObject _listItemBase;

        public void Initialize(string groupCode)
        {
            UnitGradeAttributeMasterVO beforeUnitGradeMasterVO = null;
			foreach(UnitGradeAttributeMasterVO attribute 
				in MasterVO.Instance.unit_grade_attribute_masters
					.FindAll(_ => _.group_code == groupCode)
						.OrderBy(_ => _.level).ToList()
			)
			{
                var listItem = Instantiate(_listItemBase).GetComponent<GradeBonusInfoListItem>();
                listItem.gameObject.SetActive(true);
                // The worldPositionStays argument is false, so the clone takes its layout from the
                // new parent, just like the template does.
                listItem.transform.SetParent(_listItemBase.transform.parent, false);
                // The value is the difference from the previous row's discounted_cost, and the
                // first row always gets 0. For example, 3 followed by 5 gives 2.
                var reduceCostNum = beforeUnitGradeMasterVO != null ? attribute.discounted_cost - beforeUnitGradeMasterVO.discounted_cost : 0;
                // The result is 1, 2 or 3 when the level equals the first, second or third unlock
                // grade. The first match wins, and no match gives 0.
                var unLockSkillSlot = Jalriren.Core.App.core.gameInfoVO.first_ability_unlocked_grade == attribute.level ? 1 : Jalriren.Core.App.core.gameInfoVO.second_ability_unlocked_grade == attribute.level ? 2 : Jalriren.Core.App.core.gameInfoVO.third_ability_unlocked_grade == attribute.level ? 3 : 0;
                listItem.Initiaize(attribute.level, reduceCostNum, unLockSkillSlot);
                beforeUnitGradeMasterVO = attribute;
			}
        }
    }
}
