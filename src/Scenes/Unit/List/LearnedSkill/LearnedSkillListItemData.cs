/*
 * Per-cell state for the learned-skill list: the tap callback, the selection flag and the lock
 * flag computed by LearnedSkillListGroup.
 */
using Jalriren.VO;
using Scenes.Shared.SkillList;
using System;
using System.Collections.Generic;

namespace Scenes.Unit.List.LearnedSkill
{
    public class LearnedSkillListItemData : SkillListItemData
    {
        public Action<ActiveAbilityVO> onClick;
        public bool selected;
        public bool isLocked;
    }
}
