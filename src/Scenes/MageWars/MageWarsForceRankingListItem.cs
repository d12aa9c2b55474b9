/*
 * Displays one force ranking row: the rank with an English ordinal suffix, a gold tag for first
 * place and the mage points as image digits.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;

namespace Scenes.MageWars
{
    public class MageWarsForceRankingListItem : MonoBehaviour
    {
        [SerializeField] private ImageNum _magePoint;
        [SerializeField] private GameObject _firstGoldTagGO;
        [SerializeField] private Text _rankingText;
        [SerializeField] private Text _afterRankingText;

		private System.Action _onClick;

        public void SetData(int rank, int magePoint, System.Action onClick)
        {
            _onClick = onClick;

            _firstGoldTagGO.SetActive(rank == 1);

			_rankingText.text = rank.ToString();
            // Ranks 1, 2 and 3 get st, nd and rd; every other rank gets th.
            _afterRankingText.text = rank == 1 ? "st" : rank == 2 ? "nd" : rank == 3 ? "rd" : "th";
            _magePoint.CreateNum(magePoint, ImageNum.ALIGNMENT.RIGHT);
        }

        public void OnClick(Toggle toggle)
        {
            // Only a toggle turning on triggers the callback, not one turning off.
            if (toggle.isOn)
				_onClick();
        }
    }
}
