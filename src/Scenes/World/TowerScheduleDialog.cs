/*
 * Fills the tower schedule dialog with one row per group entry of a TowerMasterVO. Row i is
 * labeled as day i+1 and shows that entry's group markers. A row is highlighted when its day
 * matches the current group's day.
 */
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;
using Jalriren.Extensions;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Jalriren.UI;

using DG.Tweening;

namespace Scenes.World
{
    public class TowerScheduleDialog : DialogBase
    {
        [SerializeField]
        private Transform _listItemParent;

        [SerializeField]
        private GameObject _listItemBase;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(TowerMasterVO towerMaster)
        {
            var currentGroup = towerMaster.currentTowerGroupMaster;

            for (var i = 0; i < towerMaster.groups.Count; i++)
            {
                var towerGroup = Instantiate(_listItemBase).GetComponent<TowerScheduleListItem>();
                // Rows are compared by their day value, not their position, so every entry that
                // shares the current day is highlighted.
                towerGroup.Initialize(i + 1, towerMaster.groups[i].groups, towerMaster.groups[i].day == currentGroup.day);
                towerGroup.transform.SetParent(_listItemParent, false);
                towerGroup.gameObject.SetActive(true);
            }
        }
    }
}
