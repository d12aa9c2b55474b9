/*
 * Guardian unit list entry data: adds a click callback, a guardian and a selected flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared.UnitList;
namespace Scenes.Garden.GardianDeploy.UnitList
{
    public class GuardianUnitListItemData : UnitListItemData
    {
        public System.Action<UnitVO> onClick;
        public GuardianBaseVO guardianBaseVO;
        public bool selected;
    }
}
