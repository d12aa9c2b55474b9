/*
 * Fills a skill row from an active ability master. It shows MP and TP costs scaled by caller
 * ratios and unit bonuses, the level, the name, an icon, and up to three attribute icons. Each UI
 * field is optional and skipped when unassigned, except the three attribute icons, which must all
 * be set. `DetailSkillInfo` overrides `Set` and calls this version first.
 */
using System.Linq;
using Jalriren.Extensions;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
    public class SkillInfo : MonoBehaviour
    {
        [SerializeField] SkillIconCreator _skillIconCreator;
        [SerializeField] ImageNum _mpText;
        [SerializeField] ImageNum _tpText;
        [SerializeField] Text _lvText;
        [SerializeField] Text _nameText;

        [SerializeField] AttrIcon _attrIcon1;
        [SerializeField] AttrIcon _attrIcon2;
        [SerializeField] AttrIcon _attrIcon3;

        static Color NormalLabelColor = Color.white;
        /// <summary>
        /// Name color for special skills; normal skills use white.
        /// </summary>
        static Color LimitLabelColor = new Color(1, 0.6784314f, 0.18431373f, 1);

        public virtual void Set(ActiveAbilityMasterVO master, float mpRatio = 1.0f, float spRatio = 1.0f, bool ignoreIcon = false, bool mintrySkillName = false, UnitVO unit = null)
        {
            // Without a unit, both bonuses are 1.0, so only the ratios scale the costs.
            var mpbonus = unit != null
                ? unit.GetMPBonusRatio(master.group_code)
                : 1.0f;
            var lpbonus = unit != null
                ? unit.GetLPBonusRatio(master.group_code)
                : 1.0f;

            if (_mpText != null)
            {
                // The product is truncated: 40 × 1.0 × 0.75 gives 30.
                _mpText.CreateNum((int)(master.mp * mpRatio * mpbonus), ImageNum.ALIGNMENT.LEFT, 0);
            }

            if (_tpText != null)
            {
                // TP is the special point value divided by ten, so 250 at ratio and bonus 1.0
                // shows 25.
                _tpText.CreatefloatNum(master.special_point * spRatio * lpbonus / 10, ImageNum.ALIGNMENT.LEFT, 0, 1);
            }

            if (_lvText != null)
            {
                // Special skills show no level text.
                _lvText.text = (!master.special)?"Lv."+ master.level : string.Empty;
            }

            if (_nameText != null)
            {
                _nameText.text = (mintrySkillName) ? master.name.ToMinistry(8) : master.name;
            }

            if (_nameText != null)
            {
                _nameText.color = master.special ? LimitLabelColor : NormalLabelColor;
            }

            if ((_skillIconCreator != null) && (ignoreIcon == false))
            {
                _skillIconCreator.SetBy(master);
            }

            SetAttrIcon(master);
        }

        void SetAttrIcon(ActiveAbilityMasterVO master)
        {
            // All three attribute icons must be assigned; otherwise none are changed.
            if (_attrIcon1 == null || _attrIcon2 == null || _attrIcon3 == null)
            {
                return;
            }

            // All three are hidden first, so icons left over from an earlier skill do not remain
            // visible.
            _attrIcon1.gameObject.SetActive(false);
            _attrIcon2.gameObject.SetActive(false);
            _attrIcon3.gameObject.SetActive(false);

            // `First` throws if `effects` is empty. Only the first effect's attributes are shown:
            // one main attribute, then up to two sub attributes.
            var effect = master.effects.First();
            if (effect.main_bonus_attrs.Count > 0)
            {
                _attrIcon1.gameObject.SetActive(true);
                _attrIcon1.Set((GameInfoVO.ATTR)effect.main_bonus_attrs[0]);
            }

            if (effect.sub_bonus_attrs.Count > 0)
            {
                _attrIcon2.gameObject.SetActive(true);
                _attrIcon2.Set((GameInfoVO.ATTR)effect.sub_bonus_attrs[0]);
            }

            if (effect.sub_bonus_attrs.Count > 1)
            {
                _attrIcon3.gameObject.SetActive(true);
                _attrIcon3.Set((GameInfoVO.ATTR)effect.sub_bonus_attrs[1]);
            }
        }

        public void IconSwap(bool isFrontLimit)
        {
            _skillIconCreator.IconSwap(isFrontLimit);
        }

        public void UpdateTpText(int tp)
        {
            if (_tpText != null)
            {
                // Writes the integer directly, without the divide-by-ten used in `Set`.
                _tpText.CreateNum(tp, ImageNum.ALIGNMENT.LEFT, 0);
            }
        }
    }
}
