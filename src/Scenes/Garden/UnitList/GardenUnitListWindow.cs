/*
 * Lets the player choose up to four units for one garden room. Each list item records which room,
 * if any, already holds the unit, found by searching all gardens, and is selected when that room
 * is the one shown. Clicking a placed unit removes it through the put-away callback. Clicking any
 * other unit adds it through the add callback, with a confirmation first when it has to move from
 * a different room. OnShow remembers the room's unit ids, and Close saves the garden only if that
 * set has changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared.UnitList;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden.UnitList
{
    public class GardenUnitListWindow : UnitListWindow<GardenUnitListItemData>
    {
        /// <summary>
        /// Same limit as the count label and the refusal message use.
        /// </summary>
        private const int MAX_NUM = 4;
        
        [SerializeField]
        private GardenUnitListScrollView _scrollView;
        [SerializeField]
        private Text _setText; 
        private Action _beforeClose;
        private Action<UnitVO, GardenVO> _addUnitCallBack;
        private Action<UnitVO> _putAwayCallBack;
        private GardenVO _gardenVO;
        
        /// <summary>
        /// Unit ids of the room when it was shown; Close compares them with the current ids to
        /// decide whether to save.
        /// </summary>
        private List<int> _cachedUnitIDs = new List<int>();

        public void Initialize(
            List<UnitVO> unitVOs, 
            GardenVO gardenVO, 
            Action beforeClose,
            Action<UnitVO, GardenVO> addUnitCallBack,
            Action<UnitVO> putAwayCallBack)
        {
            Initialize(unitVOs);
            _gardenVO = gardenVO;
            _beforeClose = beforeClose;
            _addUnitCallBack = addUnitCallBack;
            _putAwayCallBack = putAwayCallBack;
        }

        public override void OnShow()
        {
            _cachedUnitIDs = _gardenVO.units.Select(a => a.unit_id).ToList();
        }
        
        public override List<GardenUnitListItemData> CreateUnitListItemData()
        {
            var datas = base.CreateUnitListItemData();
            
            foreach (var data in datas)
            {
                data.onClick = OnClickUnitListItem;
                // Takes the first garden that holds this unit. A unit found in no garden gets an
                // empty code and stays unselected.
                var currentGarden = App.core.gardenVOs.FirstOrDefault(vo => vo.units.Exists(unit => data.unitVO.id == unit.unit_id) );
                
                if (currentGarden != null)
                {
                    data.selected = currentGarden.garden_code == _gardenVO.garden_code;
                    data.gardenCode = currentGarden.garden_code;
                }
                else
                {
                    data.selected = false;
                    data.gardenCode = string.Empty;
                }

                data.showGardenCode = _gardenVO.garden_code;
            }
            
            return datas;
        }

        protected override void UpdateScrollView(List<GardenUnitListItemData> datas, bool fixPos = false)
        {
            _scrollView.Init(datas, fixPos);
            // Count label: with 3 units placed it reads 3/4.
            _setText.text = _gardenVO.units.Count + "/" + MAX_NUM;
        }

        public void OnClickUnitListItem(UnitVO unitVO)
        {
            // The limit check applies only to adding, so a unit can still be removed when the room
            // holds four.
            bool isAdded = _gardenVO.units.FirstOrDefault(a => a.unit_id == unitVO.id) != null;

            if (!isAdded && _gardenVO.units.Count >= MAX_NUM)
            {
                ShortMessage.Show("１つの部屋に配置できるユニットは４人までです");
                return;
            }

            if (isAdded)
            {
                _putAwayCallBack(unitVO);
                UpdateDatas();
            }
            else
            {
                // Searches only rooms other than this one, to decide whether the move needs
                // confirming.
                var otherGarden = App.core.gardenVOs.FirstOrDefault(garden => 
                    garden.garden_code != _gardenVO.garden_code
                    && garden.units.Exists(unit => unit.unit_id == unitVO.id));

                if (otherGarden != null)
                {
                    var dialog = YesNoDialog.Build("確認",
                        "このユニットは既に他のルームに配置されています。\n現在のルームに配置してもよろしいですか？",
                        () =>
                        {
                            // Only the confirming action adds the unit and refreshes, passing the
                            // room it currently sits in.
                            _addUnitCallBack(unitVO, otherGarden);
                            UpdateDatas();
                        },
                        null, "決定", "戻る");

                    DialogManager.Open(dialog);
                }
                else
                {
                    // otherGarden is null here, so the callback receives null as its second
                    // argument.
                    _addUnitCallBack(unitVO, otherGarden);
                    UpdateDatas();
                }
            }
        }

        public override void Close()
        {
            if (_beforeClose != null)
            {
                _beforeClose();
            }

            // beforeClose and the base Close both run before the comparison, so any change
            // beforeClose makes to the room is counted.
            base.Close();
            
            // Both id lists are sorted so that only membership matters: [7,3] before and [3,7]
            // after count as unchanged, and nothing is saved.
            var beforeIDs = _cachedUnitIDs.OrderBy(a => a).ToArray();
            var afterIDs = _gardenVO.units.OrderBy(a => a.unit_id).Select(a => a.unit_id).ToArray();

            if (!beforeIDs.SequenceEqual(afterIDs))
            {
                App.proxy.gardenProxy.Save(_gardenVO);
            }
        }
    }
}
