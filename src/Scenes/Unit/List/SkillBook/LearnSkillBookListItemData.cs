/*
 * Per-cell state for the learn list, filled by LearnSkillBookGroup: the tap callback, selection,
 * and the two flags that decide dimming.
 */
using Jalriren.VO;
using Scenes.Shared.SkillBookList;
using System;
using System.Collections.Generic;

namespace Scenes.Unit.List.SkillBook
{
    public class LearnSkillBookListItemData : SkillBookListItemData
    {
        public Action<ItemVO> onClick;
        public bool selected;
        public bool enable_unit_kind;
        public bool already_learned;
    }
}
