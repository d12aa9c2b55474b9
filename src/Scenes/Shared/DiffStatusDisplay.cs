/*
 * Shows, for each of fourteen status kinds, how much a stat changed between an old and a new
 * StatusVO, using a colored sign badge, and records which kinds actually changed. SetData fills in
 * the text and sign of every badge and rebuilds the dictionary of nonzero differences. It does not
 * change visibility, so callers hide badges with InactiveAllDiffText and show chosen ones with
 * ShowObject, for example the kinds listed in statusKindToDiffValue. Each Text is expected to sit
 * under a parent that has an Image and whose first child holds a Text for the sign.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.StaticValue;

namespace Scenes.Shared
{
    public class DiffStatusDisplay : MonoBehaviour
    {
        [SerializeField] private Text _hp;
        [SerializeField] private Text _mp;
        [SerializeField] private Text _atk;
        [SerializeField] private Text _def;
        [SerializeField] private Text _mag;
        [SerializeField] private Text _mag_def;
        [SerializeField] private Text _mind;
        [SerializeField] private Text _speed;
        [SerializeField] private Text _double;
        [SerializeField] private Text _crt;
        [SerializeField] private Text _counter;
        [SerializeField] private Text _poisonRegist;
        [SerializeField] private Text _stoneRegist;
        [SerializeField] private Text _silenceRegist;
        /// <summary>
        /// Maps each kind whose new value differs from the old one to new minus old; kinds with no
        /// change are absent.
        /// </summary>
        private Dictionary<StatusVO.KIND, int> _statusKindToDiffValue = new Dictionary<StatusVO.KIND, int>();
        public Dictionary<StatusVO.KIND, int> statusKindToDiffValue { get { return _statusKindToDiffValue; } }


        public void SetData(StatusVO oldStatusVO, StatusVO newStatusvO)
        {
            // Clearing first keeps the Add calls below from meeting keys left over from an earlier
            // comparison.
            _statusKindToDiffValue.Clear();
            SetDiffStatusText(StatusVO.KIND.HP, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.MP, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.PHYSICAL_OFFENCE, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.MAGICAL_OFFENCE, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.PHYSICAL_DEFENCE, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.MAGICAL_DEFENCE, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.MIND, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.AGI, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.DOUBLE_RATIO, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.CRT, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.COUNTER_RATIO, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.POISON_REGIST, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.STUN_REGIST, newStatusvO, oldStatusVO);
            SetDiffStatusText(StatusVO.KIND.SILENCE_RESISTANCE_RATIO, newStatusvO, oldStatusVO);
        }

        private void SetDiffStatusText(StatusVO.KIND kind, StatusVO newStatusVO, StatusVO oldStatusVO )
        {
            var newValue = newStatusVO.GetStatus(kind);
            var oldValue = oldStatusVO.GetStatus(kind);            
            // Positive means the stat went up; the text shows only the magnitude, and the
            // direction is carried by the sign badge and background color.
            var diffValue = newValue - oldValue;
            var text = GetStatusText(kind);
            // Ratio kinds are stored in tenths of a percent, so a difference of 25 shows as 2.5,
            // while a plain stat difference of 25 shows as 25.
            text.text =  StatusVO.RATIO_STATUS_KIND.Contains(kind) ? (Mathf.Abs(diffValue * 0.1f)).ToString() : Mathf.Abs(diffValue).ToString();

            var content = text.transform.parent;
            // A difference of zero gets the up color and the "+" sign, even though it is not
            // recorded below.
            content.GetComponent<Image>().color = diffValue < 0 ? UIStaticValues.DOWN_STATUS_BG_COLOR : UIStaticValues.UP_STATUS_BG_COLOR;
            content.GetChild(0).GetComponent<Text>().text = diffValue < 0 ? "-" : "+";
            if (diffValue != 0)
            {
                _statusKindToDiffValue.Add(kind, diffValue);
            }
        }

        /// <summary>
        /// Turns on the whole badge (the Text's parent) for one kind; kinds with no mapped Text are
        /// ignored.
        /// </summary>
        public void ShowObject(StatusVO.KIND statusKind)
        {
            var text = GetStatusText(statusKind);
            if (text != null)
            {
                text.transform.parent.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns the serialized Text for a kind, or null for any kind not listed, which lets the
        /// loops over every enum value skip those kinds.
        /// </summary>
        private Text GetStatusText(StatusVO.KIND statusKind)
        {
            switch (statusKind)
            {
                case StatusVO.KIND.HP:
                    return _hp;
                case StatusVO.KIND.MP:
                    return _mp;
                case StatusVO.KIND.PHYSICAL_OFFENCE:
                    return _atk;
                case StatusVO.KIND.PHYSICAL_DEFENCE:
                    return _def;
                case StatusVO.KIND.MAGICAL_OFFENCE:
                    return _mag;
                case StatusVO.KIND.MAGICAL_DEFENCE:
                    return _mag_def;
                case StatusVO.KIND.AGI:
                    return _speed;
                case StatusVO.KIND.MIND:
                    return _mind;
                case StatusVO.KIND.DOUBLE_RATIO:
                    return _double;
                case StatusVO.KIND.CRT:
                    return _crt;
                case StatusVO.KIND.COUNTER_RATIO:
                    return _counter;
                case StatusVO.KIND.STUN_REGIST:
                    return _stoneRegist;
                case StatusVO.KIND.POISON_REGIST:
                    return _poisonRegist;
                case StatusVO.KIND.SILENCE_RESISTANCE_RATIO:
                    return _silenceRegist;
            }
            return null;
        }

        public void InactiveAllDiffText()
        {
            // Walks every value of the enum, not just the fourteen mapped ones, and relies on the
            // null return to skip unmapped kinds.
            foreach(StatusVO.KIND kind in Enum.GetValues(typeof(StatusVO.KIND)))
            {
                var text = GetStatusText(kind);
                if (text != null)
                {
                    text.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }
}
