/*
 * Builds one day row of the tower schedule: a day label, a background tinted for the current day,
 * and markers for the groups that apply on that day.
 */
using System.Collections.Generic;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.World
{
    public class TowerScheduleListItem : MonoBehaviour
    {
        [SerializeField]
        private Text _dayText;

        [SerializeField]
        private List<GameObject> _groupListGO;

        [SerializeField]
        private Image _bgImage;

        [SerializeField]
        private Color _currentBgColor;

        public void Initialize(int dayNum, List<int> groups, bool isCurrent) 
        {
            _dayText.text = dayNum + "日目";
            // Rows that are not current keep their existing color rather than being reset.
            _bgImage.color = isCurrent ? _currentBgColor : _bgImage.color;

            _groupListGO.ForEach(a => a.SetActive(false));

            // An empty group list shows marker 0; otherwise each group number is used as an index
            // into _groupListGO, the same rule TowerInfoScreen uses.
            if (groups.Count == 0) 
            {
              _groupListGO[0].SetActive(true);
            }
            else
            {
                groups.ForEach(num =>
                {
                    _groupListGO[num].SetActive(true);
                });
            }
        }
    }
}
