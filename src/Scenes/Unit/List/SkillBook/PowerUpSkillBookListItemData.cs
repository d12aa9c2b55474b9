/*
 * Per-cell state for the power-up list: the tap callback and index, which is the 1-based pick
 * order or 0 when the copy is not picked.
 */
using Jalriren.VO;
using Scenes.Shared.SkillBookList;
using System;
using System.Collections.Generic;

namespace Scenes.Unit.List.SkillBook
{
    public class PowerUpSkillBookListItemData : SkillBookListItemData
    {
        public Action<ItemVO> onClick;
        public int index;
    }
}
