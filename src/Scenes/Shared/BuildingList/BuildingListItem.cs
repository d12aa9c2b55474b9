/*
 * Fills one table-view cell of the building list from a BuildingListData row. A row with a theme
 * code shows the theme cell with its icon and name. Any other row shows the garden-object cell
 * with the item's name, icon, right-aligned cost and status list, all read from the master data by
 * item code. Tapping a theme icon passes the theme code to the row's handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Scenes.Shared.BuildingList;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;

namespace Scenes.Shared.BuildingList
{
    public class BuildingListItem<T> : TableViewCell<T> where T : BuildingListData
    {

        protected T _data;
        public T data
        {
            get
            {
                return _data;
            }
        }

        [SerializeField] GameObject _themeCell;
        [SerializeField] ThemeIcon _themeIcon;
        [SerializeField] Text _themeNameText;

        [SerializeField] GameObject _gardenObjectCell;
        [SerializeField] BuildingIcon _buildingIcon;
        [SerializeField] Text _buildingNameText;
        [SerializeField] ImageNum _costNum;
        [SerializeField] StatusListItemCreater _statusList;

        public override void UpdateContent(T data)
        {
            _data = data;
            // A non-empty theme code takes priority, even when an item code is also set.
            if (!string.IsNullOrEmpty(_data.themeCode))
            {
                UpdateAsThemeIcon();
            }
            else
            {
                UpdateAsGardenObjectIcon();
            }


            // The cell is shown only after its content has been filled in.
            gameObject.SetActive(true);
        }

        void UpdateAsThemeIcon()
        {
            _themeCell.SetActive(true);
            _gardenObjectCell.SetActive(false);

            _themeIcon.Set(_data.themeCode);
            _themeNameText.text = MasterVO.Instance.GardenThemeMasterDic[_data.themeCode].name;
        }

        void UpdateAsGardenObjectIcon()
        {
            _themeCell.SetActive(false);
            _gardenObjectCell.SetActive(true);

            ItemMasterVO itemMaster = MasterVO.Instance.ItemMasterDic[_data.itemCode];
            GardenObjectMasterVO gardenObject = itemMaster.gardenObjectMaster;

            _buildingNameText.text = itemMaster.name;
            _buildingIcon.SetIcon(itemMaster);

            _costNum.CreateNum(gardenObject.cost, ImageNum.ALIGNMENT.RIGHT, 0);
            _statusList.Create(gardenObject.attributeMasterVO, 2);
        }

        /// <summary>
        /// Positive values get a full-width plus, so 3 shows as label＋3. Negative values are
        /// negated and placed after the 'ー' character, so -3 shows as labelー3. Zero leaves the text
        /// as it was but still activates it.
        /// </summary>
        void SetStatusText(Text targetText, string statusLabel, int value)
        {
            if (value > 0)
            {
                targetText.text = statusLabel + "＋" + value;
            }
            else if (value < 0)
            {
                targetText.text = statusLabel + "ー" + (-1 * value);
            }
            targetText.gameObject.SetActive(true);
        }

        public void OnClickThemeIcon()
        {
            // Only theme rows that have a handler respond to the tap.
            if (!string.IsNullOrEmpty(_data.themeCode) && _data.onClickWhenTheme != null)
            {
                _data.onClickWhenTheme(_data.themeCode);
            }
        }

    }
}
