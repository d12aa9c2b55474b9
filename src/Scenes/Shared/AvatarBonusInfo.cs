/*
 * Shows the total drop bonus level of a group of units and the drop-rate multiplier that total
 * maps to. Each public SetData overload takes a different screen's data, sums drop_bonus_level
 * over all of its units, and passes the sum to SetValueData. SetValueData writes the total and
 * looks up the multiplier in the master dictionary keyed by exact total level.
 */
using Jalriren.VO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared
{
    /// <summary>
    /// アバタードロップボーナス表示共通画面
    /// </summary>
    public class AvatarBonusInfo : MonoBehaviour
    {
        // デフォルト倍率
        public const float DEFAULT_RATIO = 0f;

        /// <summary>
        /// パーティ編成画面
        /// </summary>
        public void SetData(List<PartyVO> partyVOList)
        {
            // Flattens the units of every party into one sequence, so an empty list or parties
            // with no units sum to 0.
            var sumLevel = partyVOList.SelectMany(partyVO => partyVO.party_units.Select(partyUnitVO => partyUnitVO.unitVO.drop_bonus_level)).Sum();
            SetValueData(sumLevel);
        }

        /// <summary>
        /// マルチ準備オーナー画面
        /// </summary>
        public void SetData(MatchingVO matchingVO)
        {
            var sumLevel = matchingVO.reactiveRaidPlayerVOs.SelectMany(player => player.partyUnitVOs.Select(unitVO => unitVO.drop_bonus_level)).Sum();
            SetValueData(sumLevel);
        }

        /// <summary>
        /// インクエスト戦画面
        /// </summary>
        public void SetData(List<BattlePartyVO> battlePartyVOList)
        {
            var sumLevel = battlePartyVOList.SelectMany(partyVO => partyVO.unitVOs.Select(unitVO => unitVO.drop_bonus_level)).Sum();
            SetValueData(sumLevel);
        }

        /// <summary>
        /// マルチリザルト画面
        /// </summary>
        public void SetData(int sumLevel)
        {
            SetValueData(sumLevel);
        }

        /// <summary>
        /// 合計レベルと倍率の表示
        /// </summary>
        void SetValueData(int sumLevel)
        {
            _sumLevelValue.text = sumLevel.ToString();

            var dropBonusLevelMasterVO = new DropBonusLevelMasterVO();
            // The lookup is by exact total, so any total without its own master row falls to the
            // default. For example, a total of 7 with no key 7 shows "×0.0". On success the out
            // parameter replaces the object created above.
            if (MasterVO.Instance.DropBonusLevelMasterDic.TryGetValue(sumLevel, out dropBonusLevelMasterVO))
            {
                // "F1" gives one decimal place, so a ratio of 1.5 shows as "×1.5" and 2 shows as
                // "×2.0".
                _bonusValue.text = "×" + dropBonusLevelMasterVO.ratio_for_double.ToString("F1");
            }
            else
            {
                _bonusValue.text = "×" + DEFAULT_RATIO.ToString("F1");
            }
        }

        [SerializeField]
        Text _sumLevelValue;//ALv

        [SerializeField]
        Text _bonusValue;//ドロップ率(倍率)
    }
}
