/*
 * Fills one lower ranking row with the clan's icon, name, rank and points, looked up in the master
 * data by the ranking's clan code.
 */
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Clan
{
    public class ClanResultBottomListItem : MonoBehaviour
    {
        [SerializeField] private Shared.Icon.SimpleUnitIcon _unitIcon = null;
        [SerializeField] private Text _clanNameText = null;
        [SerializeField] private Scenes.Shared.ImageNum _clanPointImageNum = null;
        [SerializeField] private Text _rankNumText = null;

        public void SetData(ClanRankingVO clanRankingVO)
        {
            ClanMasterVO clanMasterVO = MasterVO.Instance.ClanMasterDic[clanRankingVO.code];
            // The icon code is the last '_'-separated part of select_asset_path; a path with no
            // '_' gives the whole path.
            var split = clanMasterVO.select_asset_path.Split('_');
            string strCode = split[split.Length - 1];
            _unitIcon.Set(strCode);
            _clanNameText.text = clanMasterVO.name;
            _rankNumText.text = clanRankingVO.ranking.ToString();
            _clanPointImageNum.CreateNum(clanRankingVO.point, ImageNum.ALIGNMENT.RIGHT);
        }
    }
}
