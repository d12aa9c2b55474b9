/*
 * Fills one list row describing a battle buff: its icon, kind name and description text. For
 * stat-changing kinds, the description is prefixed with the attribute names the buff covers and
 * ends with a rise or fall phrase chosen by the buff's direction. AddDescription prepends further
 * attribute names when more buffs are merged into the same row. Hide keeps the row for reuse,
 * while Dispose destroys it.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    public class BuffEffectItem : MonoBehaviour
    {
        [SerializeField]
        private RawImage _buffIcon;
        
        [SerializeField]
        private Text _buffNameText;
        
        [SerializeField]
        private Text _descriptionText;

        public BattleInfo.Buff buff { get; private set; }
        
        public void Initialize(BattleInfo.Buff buff)
        {
            this.buff = buff;
            var tex = BuffIconAsset.instance.GetIcon(buff);
            _buffIcon.texture = tex;
            _buffNameText.text = buff.kindName;
            var text = buff.kindDesription;

            if (IsStatusChangeBuff())
            {
                // Only offense and resist kinds yield attribute names; the other status kinds get
                // an empty prefix.
                text = text.Insert(0, GetAttributeName(buff));
                // The buff flag picks the rising or the falling ending.
                text += buff.buff ? "上昇する。" : "下降する。";
            }

            _descriptionText.text = text;

            // Initialize also shows the row, so a row hidden by Hide can be reused.
            gameObject.SetActive(true);
        }

        public void AddDescription(BattleInfo.Buff buff)
        {
            string text = _descriptionText.text;
            // Prepends the other buff's names plus a separator; for kinds other than offense and
            // resist, only the separator is added.
            text = text.Insert(0, GetAttributeName(buff) + "、");
            _descriptionText.text = text;
        }

        private bool IsStatusChangeBuff()
        {
            var kind = (ActiveAbilityEffectMasterVO.BuffKinds)buff.kind;
            switch (kind)
            {
                case ActiveAbilityEffectMasterVO.BuffKinds.Speed:
                case ActiveAbilityEffectMasterVO.BuffKinds.Offense:
                case ActiveAbilityEffectMasterVO.BuffKinds.Resist:
                case ActiveAbilityEffectMasterVO.BuffKinds.CriticalUp:
                case ActiveAbilityEffectMasterVO.BuffKinds.Mind:
                case ActiveAbilityEffectMasterVO.BuffKinds.Double:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a separator-joined attribute label list from the main attribute followed by the
        /// extra ones.
        /// </summary>
        private string GetAttributeName(BattleInfo.Buff buff)
        {
            if (buff.kind != (int)ActiveAbilityEffectMasterVO.BuffKinds.Offense &&
                buff.kind != (int)ActiveAbilityEffectMasterVO.BuffKinds.Resist)
                return string.Empty;

            string text = string.Empty;
            var attrs = new List<int>();
            attrs.Add(buff.attr);
            attrs.AddRange(buff.exAttrList);

            for (int i = 0; i < attrs.Count; i++)
            {
                // Strike, cut and spear all collapse to strike, so the physical label is named
                // once.
                if (attrs[i] == (int) GameInfoVO.ATTR.STRIKE || attrs[i] == (int) GameInfoVO.ATTR.CUT ||
                    attrs[i] == (int) GameInfoVO.ATTR.SPEAR)
                    attrs[i] = (int)GameInfoVO.ATTR.STRIKE;
            }
            // Example: fire with extras cut, spear and fire becomes fire, strike, strike, fire,
            // and then fire, strike after Distinct, giving the fire label and then the physical
            // label.
            attrs = attrs.Distinct().ToList();

            // Attributes without a case add nothing.
            foreach (int k in attrs)
            {
                switch ((GameInfoVO.ATTR)k)
                {
                    case GameInfoVO.ATTR.STRIKE:
                    case GameInfoVO.ATTR.CUT:
                    case GameInfoVO.ATTR.SPEAR:
                        text += "物理、";
                        break;

                    case GameInfoVO.ATTR.FIRE:
                        text += "炎、";
                        break;

                    case GameInfoVO.ATTR.WATER:
                        text += "水、";
                        break;

                    case GameInfoVO.ATTR.WIND:
                        text += "風、";
                        break;

                    case GameInfoVO.ATTR.HOLY:
                        text += "光、";
                        break;

                    case GameInfoVO.ATTR.CURSE:
                        text += "闇、";
                        break;
                }
            }

            // Drops the trailing separator; an empty list gives an empty string.
            return (text.Length > 0) ? text.Substring(0, text.Length - 1) : string.Empty;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the object, unlike Hide, which only deactivates it.
        /// </summary>
        public void Dispose()
        {
            Destroy(gameObject);
        }
    }
}
