/*
 * Shows the player's own ranking: force icon, power as a right-aligned number, rank with an
 * English ordinal suffix, and a gold decoration for first place. UpdateBy stores the ranking
 * result before calling SetTexts, which reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using Jalriren.VO;

namespace Scenes.Shared
{
    /// <summary>
    /// ランキングのバナー
    /// </summary>
    public class ForceRankingBanner : MonoBehaviour
    {   
    	[SerializeField] ImageNum _pointNumber;
        [SerializeField] Text _rankText;
        [SerializeField] Text _rankPostfixText;
        [SerializeField] ForceIcon _forceIcon;
        [SerializeField] GameObject _goldDecoration;

        MageBattleRankingResultVO _currentRankingResultVO;

        /// <summary>
        /// 最新のユーザー情報を使って更新します
        /// </summary>
        /// <param name="playerVO"></param>
        public void UpdateBy(PlayerVO playerVO)
        {
            // Without ranking data the banner returns early and keeps what it showed before.
            if (playerVO.mage_ranking == null || playerVO.mage_ranking.ranking == null)
            {
                return;
            }

            _currentRankingResultVO = playerVO.mage_ranking.ranking;
            _forceIcon.SetIcon(playerVO.group);
            // The gold decoration is active only for rank 1.
            _goldDecoration.SetActive (_currentRankingResultVO.self_ranking.rank == 1);

            SetTexts();
        }

        /// <summary>
        /// 戦力と順位の表示を設定します
        /// </summary>
        void SetTexts()
        {
			_pointNumber.CreateNum(_currentRankingResultVO.self_ranking.ranker_power, ImageNum.ALIGNMENT.RIGHT, 0);
            _rankText.text = _currentRankingResultVO.self_ranking.rank.ToString();
            // Only ranks 1, 2 and 3 get special suffixes; every other rank, including 11, 21 and
            // 22, gets th.
            switch (_currentRankingResultVO.self_ranking.rank)
            {
                case 1: _rankPostfixText.text = "st"; break;
                case 2: _rankPostfixText.text = "nd"; break;
                case 3: _rankPostfixText.text = "rd"; break;
                default: _rankPostfixText.text = "th"; break;
            }
        }
    }
}
