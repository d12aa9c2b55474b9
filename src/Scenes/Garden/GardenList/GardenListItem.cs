/*
 * Fills one button in the garden list from a GardenVO. Unlocked gardens show their current and
 * maximum cost, while locked ones hide the cost and show which area must be cleared. A click loads
 * that garden.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared.Icon;
using Scenes.Shared;
using Jalriren.SceneController;
using UnityEngine.UI;

namespace Scenes.Garden.GardenList
{
    public class GardenListItem : MonoBehaviour
    {
        [SerializeField] private RoomIcon _roomIcon;

        [SerializeField] private ImageNum _currentCost;
        [SerializeField] private ImageNum _maxCost;

        [SerializeField] private GameObject _costGO;
        [SerializeField] private GameObject _statusGO;
        [SerializeField] private GameObject _disableGO;

        private GardenVO _gardenVO;

        public void Initialize(GardenVO gardenVO)
        {
            _gardenVO = gardenVO;

            // A garden is unlocked once the player's current area code has reached its area code;
            // for example, area 3 is open to a player at area 3 or beyond.
            bool isUnlocked = gardenVO.masterVO.area_code <= App.core.playerVO.current_area_code;

            if (isUnlocked)
            {
                _currentCost.CreateNum(gardenVO.cost, ImageNum.ALIGNMENT.LEFT);
                _maxCost.CreateNum(gardenVO.max_cost, ImageNum.ALIGNMENT.LEFT);
                _currentCost.gameObject.Refresh();
                _maxCost.gameObject.Refresh();
                _costGO.SetActive(true);
                _statusGO.SetActive(true);
                _disableGO.SetActive(false);
            }
            else
            {
                _costGO.SetActive(false);
                _statusGO.SetActive(false);
                _disableGO.SetActive(true);

                // The area master table is keyed by the area code as a string.
                AreaMasterVO areaMasterVO = MasterVO.Instance.AreaMasterDic[gardenVO.masterVO.area_code.ToString()];

                _disableGO.FindDeep("Text").GetComponent<Text>().text = areaMasterVO.name + "クリアで解放";
            }
                
            _roomIcon.Set(gardenVO.garden_code);
            gameObject.SetActive(true);
        }

        public void OnClick()
        {
            // Loads through DummySceneController first, then loads the chosen garden 0.1 s after
            // its callback fires.
            DummySceneController.Load(null, () =>
             {
                 Utils.DelayCall(0.1f, () =>
                 {
                     GardenSceneController.LoadMyGarden(_gardenVO);
                 });
             });
        }
    }
}
