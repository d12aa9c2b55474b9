/*
 * Per-row data for skill lists, holding one active ability.
 */
using Jalriren.VO;

namespace Scenes.Shared.SkillList {
    public class SkillListItemData {
        public ActiveAbilityVO activeAbilityVO;
    }
}
