// 踏破状況をマップで表示するクラス
using System;
using System.Collections.Generic;
using UnityEngine;
using Scenes.World;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Extensions;
using Scenes.Shared;
using UnityEngine.UI;

namespace Scenes.World
{
    public class TowerFloorMap : MonoBehaviour
    {
        [SerializeField]
        private GameObject _floorContainer = null;

        [SerializeField]
        private ImageNum _floorNumber = null;

        private TowerVO _towerVO;

        private List<GameObject> _floors;

        /// <summary>
        /// Computed on every access by searching the master floor list for the current floor, so it
        /// follows the tower data as it changes.
        /// </summary>
        private int _currentFloorIndex
        {
            get { return _towerVO.masterVO.floors.IndexOf(_towerVO.currentTowerFloorMasterVO); }
        }

        private int _floorCount
        {
            get { return _towerVO.masterVO.floors.Count;}
        }

        public void Initialize(TowerVO towerVO)
        {
            _towerVO = towerVO;

            CreateFloorNumber();
            CreateFloors();
            SetFloorMarker();
        }

        public void CreateFloorNumber()
        {
            // The index is zero-based, so the third floor (index 2) is shown as 3.
            _floorNumber.CreateNum(_currentFloorIndex + 1);
        }

        public void CreateFloors()
        {
            // Clones are made once; later Initialize calls reuse them and only update the number
            // and marker.
            if(_floors != null){
                return;
            }

            _floors = new List<GameObject>();

            for(int i = 0; i < _floorCount; i++)
            {
                // Each clone goes under the template's parent after the existing children, and
                // inserting at the front reverses the list, so with three floors the last clone
                // created is _floors[0].
                var floor = Instantiate(_floorContainer, _floorContainer.transform.parent);
                floor.SetActive(true);
                _floors.Insert(0, floor);
            }
        }

        public void SetFloorMarker()
        {
            for(int i = 0; i < _floorCount; i++)
            {
                var floor = _floors[i];
                Image image = floor.GetComponentInChildren<Image>();
                // Only the current floor's clone shows its Image marker; every other clone has its
                // first active Image disabled.
                image.enabled = i == _currentFloorIndex;
            }
        }
    }
}
