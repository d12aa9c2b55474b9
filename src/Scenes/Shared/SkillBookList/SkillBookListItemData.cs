/*
 * Per-row data for skill book lists, holding the skill book item.
 */
using Jalriren.VO;

namespace Scenes.Shared.SkillBookList {
    public class SkillBookListItemData {
        public ItemVO itemVO;
    }
}
