/*
 * Holds the cell data and cell view for the selection list. GachaSelectUnitListItemData carries
 * the item, its click and long-press callbacks, a selected flag and a count. The cell draws a unit
 * icon for kind 20 or skill info for kind 9, shows a count badge when the count is positive, and
 * forwards clicks to the callbacks. The scroll view sets its table data and refreshes its rows.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using System;
using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.Sound;
using Scenes.Shared;

namespace Scenes.Gacha 
{
    public class GachaSelectUnitListItemData
    {
        public ItemMasterVO _itemMasterVO = null;
		public Action<ItemMasterVO> _onClick = null;
		public Action<ItemMasterVO> _onLongClick = null;
        public bool _selected = false;

        /// <summary>
        /// Left at 0, the count badge stays hidden.
        /// </summary>
        public int count = 0;
    }

    public class GachaSelectUnitListItem : TableViewCell<GachaSelectUnitListItemData>
    {
		[SerializeField]
		GameObject _selectIcon;
        [SerializeField]
        GachaSelectIcon _unitIcon = null;
		[SerializeField]
        GameObject _countIcon = null;
        [SerializeField]
        SkillInfo _skillInfo = null;

        GachaSelectUnitListItemData _data = null;

        public override void UpdateContent (GachaSelectUnitListItemData data)
        {
            _data = data;
			_selectIcon.SetActive(data._selected);
			// Unit items look up UnitMasterDic by the kind_code string, while skill books parse it
			// as an int for ActiveAbilityMasterDic. Other kinds leave both views as they were.
			if(data._itemMasterVO.kind == 20)
            {
                _unitIcon.SetUnit(MasterVO.Instance.UnitMasterDic[data._itemMasterVO.kind_code]);
                _unitIcon.gameObject.SetActive(true);
                _skillInfo.gameObject.SetActive(false);
            }else if(data._itemMasterVO.kind == 9)
            {
                var masterVO = MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(data._itemMasterVO.kind_code)];
                _skillInfo.Set(masterVO, 1f, 1f, false, false, null);
                _unitIcon.gameObject.SetActive(false);
                _skillInfo.gameObject.SetActive(true);
            }
            _countIcon.SetActive(data.count > 0);
            // The badge text is set even when the badge is hidden.
            _countIcon.GetComponentInChildren<Text>().text = data.count.ToString();
		}

        public void UpdateContent(GachaSelectUnitListItemData data, bool useParticle)
        {
            UpdateContent(data);
        }

	    public void OnClick()
		{
			// A null callback makes the click a no-op.
			if(_data._onClick != null)
			{
				_data._onClick(_data._itemMasterVO);
			}
		}

		public void OnLongClick ()
		{
			if(_data._onLongClick != null)
			{
				_data._onLongClick(_data._itemMasterVO);
			}
		}
    }

    public class GachaSelectUnitListScrollView : TableViewController<GachaSelectUnitListItemData>
    {
        /// <summary>
        /// Stores the rows and refreshes them, passing fixPos on, then stores the spacing width.
        /// </summary>
        public void Init(List<GachaSelectUnitListItemData> vos, bool fixPos ,float spacingWidthSize) {

            tableData = vos;
            UpdateContents(fixPos);
                spacingWidth = spacingWidthSize;
            }
    }
}
