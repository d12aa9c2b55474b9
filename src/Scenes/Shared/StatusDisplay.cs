/*
 * Shows a full set of status values, eight as image-drawn numbers and six ratio stats as percent
 * text, and lets callers raise or lower individual values afterward and recolor them. SetData
 * writes every field from a StatusVO and stores the raw ratio values in the cache fields.
 * AddStatus then adds a difference to what is on screen, reading the current number back from the
 * ImageNum for plain stats and from the cache for ratios. The caches are reset only by SetData, so
 * repeated AddStatus calls accumulate, and SetData must run first so the ratio kinds start from
 * the right base. SetColor and ResetAllColor recolor one value or all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.StaticValue;

namespace Scenes.Shared
{
    public class StatusDisplay : MonoBehaviour
    {
        [SerializeField] private ImageNum _hp;
        [SerializeField] private ImageNum _mp;
        [SerializeField] private ImageNum _atk;
        [SerializeField] private ImageNum _def;
        [SerializeField] private ImageNum _mag;
        [SerializeField] private ImageNum _mag_def;
        [SerializeField] private ImageNum _mind;
        [SerializeField] private ImageNum _speed;
        [SerializeField] private Text _double;
        /// <summary>
        /// Each cache holds, in tenths of a percent, the raw ratio value its Text currently shows,
        /// because the text itself, with its size markup, cannot be read back as a number.
        /// </summary>
        private int _doubleCache = 0;
        [SerializeField] private Text _crt;
        private int _crtCache = 0;
        [SerializeField] private Text _counter;
        private int _counterCache = 0;
        [SerializeField] private Text _poisonRegist;
        private int _poisonCache = 0;
        [SerializeField] private Text _stoneRegist;
        private int _stoneCache = 0;
        [SerializeField] private Text _silenceRegist;
        private int _silenceCache = 0;

        public void SetData(StatusVO statusVO)
        {
            SetImageNumValue(_hp, statusVO.hp);
            SetImageNumValue(_mp, statusVO.mp);
            SetImageNumValue(_atk, statusVO.physical_offence);
            SetImageNumValue(_def, statusVO.physical_defence);
            SetImageNumValue(_mag, statusVO.magical_offence);
            SetImageNumValue(_mag_def, statusVO.magical_defence);
            SetImageNumValue(_mind, statusVO.mind);
            SetImageNumValue(_speed, statusVO.agility);
            // Ratio values come in tenths of a percent, so a double_ratio of 150 displays as 15
            // followed by a percent sign drawn at size 18 through rich-text markup.
            SetTextValue(_double, statusVO.double_ratio * 0.1f + "<size=18>%</size>");
            SetTextValue(_crt, statusVO.critical_ratio * 0.1f + "<size=18>%</size>");
            SetTextValue(_counter, statusVO.counter_ratio * 0.1f + "<size=18>%</size>");
            SetTextValue(_poisonRegist, statusVO.poison_resistance_ratio * 0.1f + "<size=18>%</size>");
            SetTextValue(_stoneRegist, statusVO.stun_resistance_ratio * 0.1f + "<size=18>%</size>");
            SetTextValue(_silenceRegist, statusVO.silence_resistance_ratio * 0.1f + "<size=18>%</size>");

            // 補正前の値を保持しておく（補正はbaseの数値を使うため）
            _stoneCache = statusVO.stun_resistance_ratio;
            // These caches must match the values just displayed so that a later AddStatus builds
            // on them.
            _doubleCache = statusVO.double_ratio;
            _counterCache = statusVO.counter_ratio;
            _poisonCache = statusVO.poison_resistance_ratio;
            _crtCache = statusVO.critical_ratio;
            _silenceCache = statusVO.silence_resistance_ratio;
        }

        /// <summary>
        /// Adds diffStatus to the value currently shown for one kind and redraws it; a negative
        /// diffStatus lowers it. For example, after SetData with counter_ratio 100 the text shows
        /// 10%; AddStatus(COUNTER_RATIO, 25) then shows 12.5% and leaves the cache at 125, and a
        /// second identical call shows 15%. Kinds not in the switch do nothing.
        /// </summary>
        public void AddStatus(StatusVO.KIND kind,  int diffStatus)
        {
            switch (kind)
            {
                case StatusVO.KIND.HP:
                    // Plain stats take their base from the number the ImageNum already holds, so
                    // they need no separate cache.
                    SetImageNumValue(_hp, _hp.num + diffStatus);
                    break;
                case StatusVO.KIND.MP:
                    SetImageNumValue(_mp, _mp.num + diffStatus);
                    break;
                case StatusVO.KIND.PHYSICAL_OFFENCE:
                    SetImageNumValue(_atk, _atk.num + diffStatus);
                    break;
                case StatusVO.KIND.PHYSICAL_DEFENCE:
                    SetImageNumValue(_def, _def.num + diffStatus);
                    break;
                case StatusVO.KIND.MAGICAL_OFFENCE:
                    SetImageNumValue(_mag, _mag.num + diffStatus);
                    break;
                case StatusVO.KIND.MAGICAL_DEFENCE:
                    SetImageNumValue(_mag_def, _mag_def.num + diffStatus);
                    break;
                case StatusVO.KIND.AGI:
                    SetImageNumValue(_speed, _speed.num + diffStatus);
                    break;
                case StatusVO.KIND.MIND:
                    SetImageNumValue(_mind, _mind.num + diffStatus);
                    break;
                case StatusVO.KIND.DOUBLE_RATIO:
                    SetTextValue(_double, (_doubleCache + diffStatus) * 0.1f + "<size=18>%</size>");
                    // The cache is updated right after the text so that the displayed value and
                    // the stored value stay equal for the next call.
                    _doubleCache += diffStatus;
                    break;
                case StatusVO.KIND.CRT:
                    SetTextValue(_crt, (_crtCache + diffStatus) * 0.1f + "<size=18>%</size>");
                    _crtCache += diffStatus;
                    break;
                case StatusVO.KIND.COUNTER_RATIO:
                    SetTextValue(_counter, (_counterCache + diffStatus) * 0.1f + "<size=18>%</size>");
                    _counterCache += diffStatus;
                    break;
                case StatusVO.KIND.STUN_REGIST:
                    SetTextValue(_stoneRegist, (_stoneCache + diffStatus) * 0.1f + "<size=18>%</size>");
                    _stoneCache += diffStatus;
                    break;
                case StatusVO.KIND.POISON_REGIST:
                    SetTextValue(_poisonRegist, (_poisonCache + diffStatus) * 0.1f + "<size=18>%</size>");
                    _poisonCache += diffStatus;
                    break;
                case StatusVO.KIND.SILENCE_RESISTANCE_RATIO:
                    SetTextValue(_silenceRegist, (_silenceCache + diffStatus) * 0.1f + "<size=18>%</size>");
                    _silenceCache += diffStatus;
                    break;
            }
        }

        /// <summary>
        /// Draws the number right-aligned; the null checks here and in SetTextValue let a layout
        /// leave any field unassigned, and SetData and AddStatus then skip that value.
        /// </summary>
        private void SetImageNumValue(ImageNum targetImageNum, int status)
        {
            if (targetImageNum != null)
            {
                targetImageNum.CreateNum(status, ImageNum.ALIGNMENT.RIGHT);
            }
        }

        private void SetTextValue(Text targetText, string label)
        {
            if (targetText != null)
            {
                targetText.text = label;
            }
        }

        /// <summary>
        /// Unlike the setters above, these branches do not check for null, so every field used here
        /// has to be assigned in the inspector.
        /// </summary>
        public void SetColor(StatusVO.KIND kind, Color newColor)
        {
            switch (kind)
            {
                case StatusVO.KIND.HP:
                    _hp.SetColor(newColor);
                    break;
                case StatusVO.KIND.MP:
                    _mp.SetColor(newColor);
                    break;
                case StatusVO.KIND.PHYSICAL_OFFENCE:
                    _atk.SetColor(newColor);
                    break;
                case StatusVO.KIND.PHYSICAL_DEFENCE:
                    _def.SetColor(newColor);
                    break;
                case StatusVO.KIND.MAGICAL_OFFENCE:
                    _mag.SetColor(newColor);
                    break;
                case StatusVO.KIND.MAGICAL_DEFENCE:
                    _mag_def.SetColor(newColor);
                    break;
                case StatusVO.KIND.AGI:
                    _speed.SetColor(newColor);
                    break;
                case StatusVO.KIND.MIND:
                    _mind.SetColor(newColor);
                    break;
                case StatusVO.KIND.DOUBLE_RATIO:
                    _double.color = newColor;
                    break;
                case StatusVO.KIND.CRT:
                    _crt.color = newColor;
                    break;
                case StatusVO.KIND.COUNTER_RATIO:
                    _counter.color = newColor;
                    break;
                case StatusVO.KIND.STUN_REGIST:
                    _stoneRegist.color = newColor;
                    break;
                case StatusVO.KIND.POISON_REGIST:
                    _poisonRegist.color = newColor;
                    break;
                case StatusVO.KIND.SILENCE_RESISTANCE_RATIO:
                    _silenceRegist.color =  newColor;
                    break;
            }
        }

        /// <summary>
        /// Returns every value to one fixed color parsed from the hex literal, undoing any per-kind
        /// SetColor calls.
        /// </summary>
        public void ResetAllColor()
        {
            Color whiteColor;
            ColorUtility.TryParseHtmlString("#FFF4E8FF", out whiteColor);
            
            _hp.SetColor(whiteColor);
            _mp.SetColor(whiteColor);
            _atk.SetColor(whiteColor);
            _def.SetColor(whiteColor);
            _mag.SetColor(whiteColor);
            _mag_def.SetColor(whiteColor);
            _speed.SetColor(whiteColor);
            _mind.SetColor(whiteColor);
            _double.color = whiteColor;
            _crt.color = whiteColor;
            _counter.color = whiteColor;
            _stoneRegist.color = whiteColor;
            _poisonRegist.color = whiteColor;
            _silenceRegist.color = whiteColor;
        }
    }
}
