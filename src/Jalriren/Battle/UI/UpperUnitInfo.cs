/*
 * Base for the panel above each battle unit: it holds the HP gauge, buff icon area and skill word
 * shared by player and enemy panels. Subclasses call InitBuffFrame in their Init and skip
 * refreshing while _buffFrame is null or _ignoreFlag is set. Here the charge-break methods do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    public class UpperUnitInfo : MonoBehaviour
    {
        [SerializeField]
        protected Image _hpGauge;

        [SerializeField]
        protected GameObject _buffParentGO;

        [SerializeField]
        protected BattleSkillWord _skillWord;

        protected BattleBuffFrame _buffFrame;
        protected bool _ignoreFlag;

        public void InitBuffFrame(int iconNumPerPage)
        {
            // Icons are placed under _buffParentGO, with iconNumPerPage icons per page.
            _buffFrame = new BattleBuffFrame(_buffParentGO, iconNumPerPage, false);
        }

        public void SetIgnoreFlag(bool flag)
        {
            // Set by the manager's StopUpdate.
            _ignoreFlag = flag;
        }

        public void ShowSkillWord(string skillName, bool isStance)
        {
            _skillWord.Show(skillName, isStance);
        }

        public void HideSkillWord()
        {
            _skillWord.Hide();
        }

        public virtual void ShowChargeBreakGauge()
        {

        }

        public virtual void HideChargeBreakGauge(bool isBreak)
        {

        }
    }
}
