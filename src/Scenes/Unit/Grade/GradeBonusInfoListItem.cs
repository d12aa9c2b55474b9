/*
 * Fills one grade-bonus row: the level as an image number plus a text that always starts with the
 * status-up label and adds only the bonuses that are nonzero.
 */
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.Grade
{
    public class GradeBonusInfoListItem : MonoBehaviour
    {
        [SerializeField] private ImageNum _levelImageNum;
        [SerializeField] private Text _bonusText;

        public void Initiaize(int level, int reduceCostNum, int unLockSkillSlot)
        {
            _levelImageNum.CreateNum(level, ImageNum.ALIGNMENT.RIGHT);
            _bonusText.text = "ステータスUP";
            // A zero reduction or a zero slot adds nothing, so a row can show the status-up label
            // alone.
            if(reduceCostNum != 0)
                _bonusText.text += $"／編成コスト-{reduceCostNum}";
            if(unLockSkillSlot != 0)
                _bonusText.text += $"／スキル{unLockSkillSlot}ロック解放";
        }
    }
}
