/*
 * Runs one garden room screen. For each placed building and each unit it makes a 2D UI object and
 * a linked 3D object under a hidden 3D root. Each frame it eases zoom, clamps scrolling, ticks
 * every object, and derives 2D sorting orders from the 3D positions. It also handles taps, moving,
 * buying, storing and flipping buildings, and it edits the shared `_gardenVO` in place before
 * saving it through `App.proxy.gardenProxy`. The lists of units and buildings, `_allObjects3D` and
 * `_placeSpots` must stay in step, since every add or remove path updates each of them.
 * `Initialize` must run first because it creates the 3D root that every building and unit is
 * parented to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

using Jalriren.SceneController;
using Scenes.Garden.BuildingList;
using Scenes.Garden.UnitList;
using Scenes.Garden.GardianDeploy;
using Scenes.Garden.GardenList;

using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.Sound;
using Jalriren.VO;
using Jalriren.Extensions;

namespace Scenes.Garden {
  public class GardenManager : MonoBehaviour {
    /// <summary>
    /// The grid is 15 by 15, so 225 cells. These are mutable statics, but `allGrids` caches its
    /// list on first access, so a change made after that has no effect on the cached cells.
    /// </summary>
    public static int GRID_WIDTH_X = 15;
    public static int GRID_WIDTH_Y = 15;

    [SerializeField] private Image _gardenBg;
    [SerializeField] private GardenScrollRect _scrollRect;
    [SerializeField] private RectTransform _contentRT;

    [SerializeField] private Transform _gardenObject2dParent;
    [SerializeField] private GameObject _unitPrefab;
    [SerializeField] private GameObject _buildingPrefab;
    [SerializeField] private GameObject _buildingTilePrefab;
    /// <summary>
    /// This prefab is instantiated once in `Initialize` as `_garden3d`. `DisableMeshRenderer` then
    /// hides its renderers, so the 3D side serves for positions, ordering and place spots rather
    /// than for drawing.
    /// </summary>
    [SerializeField] private GameObject _garden3dPrefab;
    [SerializeField] private GameObject _unit3dPrefab;
    [SerializeField] private GameObject _building3dPrefab;

    [SerializeField] private RawImage _floorImage;
    [SerializeField] private RawImage _wallImage;
    [SerializeField] private GardenBuildingMenu _gardenBuildingMenu;
    [SerializeField] private GameObject _wallGridGO;
    [SerializeField] private GameObject _floorGridGO;

    [SerializeField] private HaveBuildingWindow _haveBuildingWindow;
    [SerializeField] private ShopBuildingWindow _shopBuildingWindow;

    [SerializeField] private GardenUnitListWindow _unitListWindow;

    [SerializeField] private GardenHeader _gardenHeader;
    [SerializeField] private GardenList.GardenList _gardenList;

    [SerializeField] private GameObject _gardenUI;
    [SerializeField] private GameObject _mainMenuGO;
    [SerializeField] private GameObject _viewButtonGO;

    /// <summary>
    /// A new dialog is instantiated from this prefab on every `OnClickCostPlusButton`.
    /// </summary>
    [SerializeField] private GameObject _costIncreaseDialogPrefab;
    [SerializeField] private GuardianStatusBalloon _guardianStatusBalloon;

    [SerializeField] private GameObject _eventShopButton;

    /// <summary>
    /// This is the model for the room being shown. Placement, put-away and floor or wall swaps
    /// change its `objects` and `units` lists directly, and the save and buy calls send it as is.
    /// </summary>
    private GardenVO _gardenVO;
    private GameObject _garden3d;

    // ズーム関連
    private float _zoom = 1f;
    /// <summary>
    /// `_zoom` moves toward `_zoomTarget` a little each frame in `UpdateBackground`. The target is
    /// always kept between 1 and 2 by `SetZoomValue`.
    /// </summary>
    private float _zoomTarget = 1f;

    /// <summary>
    /// `ClearBuildingTile` empties this list and `CreateBuildingTiles` fills it. `unAbleSet` on
    /// these tiles decides whether the menu allows confirming a placement.
    /// </summary>
    private List<BuildingTile> _createTiles = new List<BuildingTile>();    // 設置中の置物のタイル
    private List<GardenUnit2d>     _gardenUnits     = new List<GardenUnit2d>();
    private List<GardenBuilding2d> _gardenBuildings = new List<GardenBuilding2d>();
    /// <summary>
    /// This list holds the 3D halves of both buildings and units. `UpdateSortingOrders` reorders it
    /// in place every frame, so its order means nothing outside that method.
    /// </summary>
    private List<GardenObject3d>   _allObjects3D    = new List<GardenObject3d>();

    /// <summary>
    /// Keys come from `_nextSpotsId`, which only counts up, so an id is never reused after its spot
    /// is removed. A unit that still holds a stale id is handled by the `Contains` check in
    /// `ReleasePlaceSpot`.
    /// </summary>
    private Dictionary<int, GardenPlaceSpot> _placeSpots = new Dictionary<int, GardenPlaceSpot>();
    private int _nextSpotsId = 0;

    /// <summary>
    /// Only `CreateUnit` adds to this list, and only when `first` is true. The cells listed here
    /// are kept out of `unUsedGrids` for every later spawn.
    /// </summary>
    private List<Vector2> _firstUnitUsedPos = new List<Vector2>();

    private bool _isMyGarden = false;

    private void HandleAction(GardenBuilding2d obj) {
    }

    private List<Vector2> _allGrids;
    /// <summary>
    /// The list is built lazily on first access, with x in the outer loop: (0,0), (0,1) … (0,14),
    /// (1,0) and so on, 225 entries in all.
    /// </summary>
    private List<Vector2> allGrids {
      get {
        if (_allGrids == null) {
          _allGrids = new List<Vector2>();

          for (int gridX = 0; gridX < GRID_WIDTH_X; gridX++) {
            for (int gridY = 0; gridY < GRID_WIDTH_Y; gridY++) {
              _allGrids.Add(new Vector2(gridX, gridY));
            }
          }
        }

        return _allGrids;
      }
    }

    /// <summary>
    /// The result is recomputed on every access, so it reflects the current building cells.
    /// Coordinates are compared after truncating to int, so a used cell at (3.7, 2) blocks grid (3,
    /// 2). When every cell is taken, the result is an empty list.
    /// </summary>
    private List<Vector2> unUsedGrids {
      get {
        var usedGrids = new List<Vector2>();
        _gardenBuildings.ForEach(gb2d => {
          gb2d.grids.ForEach(grid => {
            usedGrids.Add(grid);
          });
        });
        _firstUnitUsedPos.ForEach(a => {
          usedGrids.Add(a);
        });

        return allGrids.Where(grid => {
          return !usedGrids.Exists(usedGrid => (int)usedGrid.x == (int)grid.x && (int)usedGrid.y == (int)grid.y);
        }).ToList();
      }
    }

    /// <summary>
    /// The order of these steps matters. Buildings are created before units so that `unUsedGrids`
    /// already excludes their cells when units pick a spawn cell. `DisableMeshRenderer` runs after
    /// both, because it only affects renderers that already exist under `_garden3d`.
    /// </summary>
    public void Initialize(GardenVO gardenVO, bool isMyGarden) {
      _gardenVO = gardenVO;
      _isMyGarden = isMyGarden;
      _garden3d = GameObject.Instantiate(_garden3dPrefab);

      _scrollRect.SetOnClickCallback(OnClickGardenScrollRect);

      CreateBuildings(gardenVO.objects);
      // Units come from the player's guardian base, not from `gardenVO.units`.
      CreateUnits(App.core.playerVO.guardian_base.gardenUnitVOs);

      DisableMeshRenderer();

      // 初期カラーセット
      _gardenBg.color = GardenMasterVO.GetGardenBgColor(gardenVO.garden_code);

      // The inventory, shop and unit-list windows are wired up only for the player's own garden.
      // The unit window's close callback brings the main menu back, which
      // `OnClickOpenUnitWindowButton` hid.
      if (isMyGarden) {
        _haveBuildingWindow.InitAction(OnClickHaveBuildingIcon);
        _shopBuildingWindow.Initialize(_gardenVO, OnClickShopBuildingIcon);

        _unitListWindow.Initialize(App.core.unitVOs, _gardenVO, () => {
          SetMenuGroupActive(true);
        }, AddUnitFromList, PutAwayUnit);
      }

      _gardenHeader.Initialize(gardenVO, isMyGarden);
      _gardenList.Initialize(gardenVO);

      _gardenBuildingMenu.Inititalize(
        OnShowBuildingButtonGroup,
        OnCloseBuildingButtonGroup,
        gb2d => { OnClickBuildingMoveButton(gb2d); },
        gb2d => { OnClickPutAwayButton(gb2d); },
        OnClickInverseButton,
        OnFixBuildingMove,
        OnCancelBuildingMove,
        OnBuyAndStrage,
        _gardenUI
      );

      _guardianStatusBalloon.InitVO(_gardenVO, App.core.playerVO.guardian_base);
      // The event shop button is shown only when `HasEventGardenShop` reports an event shop.
      _eventShopButton.gameObject.SetActive(GardenObjectMasterVO.HasEventGardenShop());
    }

    /// <summary>
    /// Wall and floor are read from `_gardenVO.objects`, not from the argument, and only the first
    /// object of each category is used. They become background textures and never become building
    /// objects. Every other object in the argument becomes a building.
    /// </summary>
    private void CreateBuildings(List<GardenObjectVO> gardenObjectVOs) {
      GardenObjectVO wallGOVO = _gardenVO.objects.FirstOrDefault(a => a.masterVO.category == (int)GardenObjectMasterVO.CATEGORY.WALL);
      if (wallGOVO != null) {
        SetWallImage(wallGOVO.itemMaster.asset_bundle_wall_image_path);
      }

      GardenObjectVO floorGOVO = _gardenVO.objects.FirstOrDefault(a => a.masterVO.category == (int)GardenObjectMasterVO.CATEGORY.FLOOR);
      if (floorGOVO != null) {
        SetFloorImage(floorGOVO.itemMaster.asset_bundle_floor_image_path);
      }

      gardenObjectVOs.Where(a => (a.masterVO.category != (int)GardenObjectMasterVO.CATEGORY.WALL && a.masterVO.category != (int)GardenObjectMasterVO.CATEGORY.FLOOR)).ForEach(a => {
        CreateBuilding(a, _gardenVO.garden_code);
      });
    }

    /// <summary>
    /// Each building is a 2D and 3D pair linked both ways before either half is initialized, so
    /// each half can reach its partner from the start.
    /// </summary>
    private GardenBuilding2d CreateBuilding(GardenObjectVO vo, string gardenCode) {
      var gbGO2d = GameObject.Instantiate(_buildingPrefab, _gardenObject2dParent);
      var gb2d = gbGO2d.GetComponent<GardenBuilding2d>();

      var gbGO3d = GameObject.Instantiate(_building3dPrefab, _garden3d.transform);
      var gb3d = gbGO3d.GetComponent<GardenBuilding3d>();

      gb2d.gb3d = gb3d;
      gb3d.gb2d = gb2d;

      gb2d.Initialize(vo, gardenCode, _isMyGarden);
      gb3d.Initialize(vo);

      gb2d.onDragCallBack = OnDragBuilding;
      gb2d.onDragEndCallBack = OnEndDragBuilding;

      // The grid cells have to be computed here, because `unUsedGrids`, the tile overlap checks
      // and `UpdateBuildingTiles` all read `grids`.
      gb2d.UpdateGridPos();

      // Each spot gets the next free id. For example, if `_nextSpotsId` is 4 and two spots come
      // back, they become 4 and 5, and the next building starts at 6.
      var spots = gb3d.CreatePlaceSpots();
      spots.ForEach(a => {
        _placeSpots.Add(_nextSpotsId, a);
        _nextSpotsId++;
      });

      gb2d.UpdateReverse();

      // The balloon's scale is copied after `UpdateReverse`, so it matches the crystal building's
      // final scale. The same copy is repeated wherever the crystal is flipped or restored.
      if (gb2d.gardenObjectVO.masterVO.kind == (int)GardenObjectMasterVO.KIND.CRYSTAL) {
        _guardianStatusBalloon.transform.localScale = gb2d.transform.localScale;
      }

      _gardenBuildings.Add(gb2d);
      _allObjects3D.Add(gb2d.gb3d);

      // The status balloon is re-parented to the crystal building and placed 160 units above its
      // anchor. This way it moves along with that building.
      if (vo.masterVO.kind == (int)GardenObjectMasterVO.KIND.CRYSTAL) {
        _guardianStatusBalloon.transform.SetParent(gb2d.transform, false);
        _guardianStatusBalloon.transform.GetRectTransform().anchoredPosition = Vector2.up * 160;
      }

      return gb2d;
    }

    /// <summary>
    /// All current units are removed before new ones are created, so calling this twice does not
    /// duplicate units. The removal also deletes their entries from `_gardenVO.units` through
    /// `PutAwayUnit`.
    /// </summary>
    public void CreateUnits(List<UnitVO> unitVOs) {
      if (_allObjects3D != null) {
        // A snapshot is taken with `ToList` because `PutAwayUnit` removes items from
        // `_allObjects3D`. Removing from the list while iterating it directly would throw.
        var units = _allObjects3D.Where(a => a is GardenUnit3d).ToList();

        units.ForEach(a => {
          PutAwayUnit(((a as GardenUnit3d).gu2d.unitVO));
        });
      }

      unitVOs.ForEach(u => {
        CreateUnit(u, true);
      });
    }

    /// <summary>
    /// The spawn cell is picked at random from `unUsedGrids`. When `first` is true the cell is also
    /// recorded in `_firstUnitUsedPos`, so later spawns avoid it. The 3D position is the value
    /// `Calculate3DFromGrid` returns for that cell, shifted by 0.5 on x and -0.5 on z.
    /// </summary>
    private void CreateUnit(UnitVO unitVO, bool first) {
      var guGO2d = GameObject.Instantiate(_unitPrefab, _gardenObject2dParent);
      var gu2d = guGO2d.GetComponent<GardenUnit2d>();

      var guGO3d = GameObject.Instantiate(_unit3dPrefab, _garden3d.transform);
      var gu3d = guGO3d.GetComponent<GardenUnit3d>();

      var pos = unUsedGrids.Random();
      if (first) _firstUnitUsedPos.Add(pos);
      var gardenUnit3dPos = GardenUtils.Calculate3DFromGrid(pos) + new Vector3(0.5f, 0, -0.5f);
      gu2d.Initialize(gu3d, unitVO, OnEndDragUnit);
      // Passing `this` to the unit lets it call back into `GetNearCharChip3d`, `ReservePlaceSpot`
      // and `ReleasePlaceSpot`.
      gu3d.Initialize(this, gu2d, gardenUnit3dPos);

      _gardenUnits.Add(gu2d);
      _allObjects3D.Add(gu2d.gu3d);
    }

    /// <summary>
    /// Units are matched by unit id, and only the first match in each list is removed. If the VO
    /// entry or the on-screen unit is missing, that part is simply skipped.
    /// </summary>
    private void PutAwayUnit(UnitVO unitVO) {
      GardenUnitVO removeUnitVO = _gardenVO.units.FirstOrDefault(vo => vo.unit_id == unitVO.id);
      if (removeUnitVO != null) {
        _gardenVO.units.Remove(removeUnitVO);
      }

      GardenUnit2d garden2d = _gardenUnits.FirstOrDefault(a => a.unitVO.id == unitVO.id);
      if (garden2d != null) {
        _gardenUnits.Remove(garden2d);
        _allObjects3D.Remove(garden2d.gu3d);
        Destroy(garden2d.gameObject);
        Destroy(garden2d.gu3d.gameObject);
      }
    }

    /// <summary>
    /// The first `Light` found under the 3D root is deactivated, and every `MeshRenderer` present
    /// at this moment is disabled.
    /// </summary>
    private void DisableMeshRenderer() {
      _garden3d.GetComponentInChildren<Light>().gameObject.SetActive(false);
      var nodes = _garden3d.GetComponentsInChildren<MeshRenderer>();
      nodes.ForEach((node) => node.enabled = false);
    }


    /// <summary>
    /// The texture is assigned only when the asset bundle callback runs. The asset is cast with
    /// `as`, so an asset that is not a `Texture2D` leaves the image with a null texture.
    /// </summary>
    private void SetWallImage(string wallPath) {
      var sceneLoader = SceneLoader.Instance;
      sceneLoader.LoadAssetBundleAsync( wallPath, (asset) => {
        _wallImage.texture = asset as Texture2D;
      });
    }

    private void SetFloorImage(string floorPath) {
      var sceneLoader = SceneLoader.Instance;
      sceneLoader.LoadAssetBundleAsync(floorPath, (asset) => {
        _floorImage.texture = asset as Texture2D;
      });
    }

    /// <summary>
    /// This tears down the 3D root and every building and unit pair, and empties the three object
    /// lists. Unity's `Destroy` takes effect at the end of the frame, so the references stay
    /// readable during this loop.
    /// </summary>
    public void OnQuitCompleteLocal() {
      Destroy(_garden3d);

      foreach (var gu2d in _gardenUnits) {
        Destroy(gu2d.gameObject);
        Destroy(gu2d.gu3d.gameObject);
      }
      _gardenUnits.Clear();

      foreach (var gb2d in _gardenBuildings) {
        Destroy(gb2d.gameObject);
        Destroy(gb2d.gb3d.gameObject);
      }
      _gardenBuildings.Clear();
      _allObjects3D.Clear();
    }

    /// <summary>
    /// Each frame runs the camera and background first, then every object's logic, then sorting.
    /// Sorting comes last so it sees this frame's positions.
    /// </summary>
    private void Update() {
      UpdateBackground();
      UpdateObjects();
      UpdateSortingOrders();

      // A release is treated as a building tap only if no window or dialog is open, the scroll
      // drag totalled 30 or less, and no unit is being dragged.
      if (Input.GetMouseButtonUp(0)) {
        if (_unitListWindow.isShowWindow || _haveBuildingWindow.isShowWindow || _shopBuildingWindow.isShowWindow) {
          return;
        }

        if (DialogManager.isOpenAnyDialog) {
          return;
        }

        // ドラッグ中はタップしても置物が動かないように制御
        if (_scrollRect.totalDragDistance > 30) {
          return;
        }

        if (_gardenUnits.Any(a => a.isDrag)) {
          return;
        }

        // Every building receives the tap. Which building, if any, calls back into
        // `OnClickBuilding` is decided inside `GardenBuilding2d`.
        foreach (var gb2d in _gardenBuildings) {
          gb2d.OnClick(OnClickBuilding);
        }
      }
    }

    /// <summary>
    /// The zoom is eased with the factor `deltaTime * 5`, which is about 0.083 at 60 fps. Then the
    /// content position is clamped on each axis to plus or minus half the difference between the
    /// scaled size and a fixed size. For example, a width of 1600 at zoom 1.5 gives 2400, and |2400
    /// - 1136| / 2 = 632, so x stays within [-632, 632].
    /// </summary>
    private void UpdateBackground() {
      _zoom = Mathf.Lerp(_zoom, _zoomTarget, Time.deltaTime * 5);

      float xLimit = _contentRT.anchoredPosition.x;
      float xLimitForward = Mathf.Abs(_contentRT.sizeDelta.x *_zoom - 1136) * 0.5f;

      if (xLimitForward < xLimit) {
        xLimit = xLimitForward;
      } else if (xLimit < -1 * xLimitForward) {
        xLimit = -1 * xLimitForward;
      }

      float yLimit = _contentRT.anchoredPosition.y;
      float yLimitForward = Mathf.Abs(_contentRT.sizeDelta.y *_zoom - 640) * 0.5f;

      if (yLimitForward < yLimit) {
        yLimit = yLimitForward;
      } else if (yLimit < -1 * yLimitForward) {
        yLimit = -1 * yLimitForward;
      }

      _contentRT.anchoredPosition = new Vector2(xLimit, yLimit);
      _contentRT.localScale = new Vector3(_zoom, _zoom, 1.0f);
    }

    /// <summary>
    /// The value is clamped between 1 and 2, so for example 2.4 becomes 2 and 0.5 becomes 1.
    /// </summary>
    public void SetZoomValue(float value) {
      _zoomTarget = Mathf.Clamp(value, 1.0f, 2.0f); // max 200%
    }

    /// <summary>
    /// The step is added to the current eased `_zoom`, not to the target. For example, with `_zoom`
    /// at 1.2, a target of 1.5 and a step of 0.1, the new target becomes 1.3.
    /// </summary>
    public void AddZoomValue(float value) {
      SetZoomValue(_zoom + value);
    }

    /// <summary>
    /// A tap on the empty background first closes an open building menu and deselects every
    /// building. Then, if the UI was hidden by the view button while no move was in progress, it
    /// shows the UI again.
    /// </summary>
    public void OnClickGardenScrollRect() {
      if (_gardenBuildingMenu.state == GardenBuildingMenu.STATE.MENU) {
        SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.CANCEL);
        _gardenBuildingMenu.OnClickGardenScrollRect();
        SetBuildingSelected();
      }

      if (!_gardenUI.activeSelf && (_gardenBuildingMenu.state == GardenBuildingMenu.STATE.MENU || _gardenBuildingMenu.state == GardenBuildingMenu.STATE.NONE)) {
        SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.CANCEL);
        _gardenUI.SetActive(true);
      }
    }

    /// <summary>
    /// Each object's 2D half runs before its 3D partner. Units run before buildings.
    /// </summary>
    private void UpdateObjects() {
      foreach (var gu2d in _gardenUnits) {
        gu2d.Execute();
        gu2d.gu3d.Execute();
      }

      foreach (var gb2d in _gardenBuildings) {
        gb2d.Execute();
        gb2d.gb3d.Execute();
      }
    }

    /// <summary>
    /// This is a bubble-sort-like pass over neighbouring pairs, using each object's `localPosition`
    /// and `GetEdgeLocalPos`. A swap moves item j ahead of item j-1, toward a lower draw order. It
    /// runs every frame and costs O(n²) comparisons.
    /// </summary>
    private void UpdateSortingOrders() {
      for (int i = 1; i < _allObjects3D.Count; i++) {
        for (int j = _allObjects3D.Count - 1; j >= i; j--) {
          var compareLeft = _allObjects3D[j-1].GetEdgeLocalPos();
          // When j-1's edge lies left of j, j moves ahead only if j-1's z is below j's edge z.
          if (compareLeft.x < _allObjects3D[j].transform.localPosition.x) {
            var targetGO = _allObjects3D[j - 1].transform.localPosition;
            if (targetGO.z < _allObjects3D[j].GetEdgeLocalPos().z) {
              var t = _allObjects3D[j];
              _allObjects3D[j] = _allObjects3D[j-1];
              _allObjects3D[j-1] = t;
              continue;
            } else {
              continue;
            }
          } else {
            // When j's edge lies left of j-1 instead, j moves ahead only if j-1's edge z is below
            // j's z.
            var cloumnsUStep = _allObjects3D[j].GetEdgeLocalPos();
            if (cloumnsUStep.x < _allObjects3D[j - 1].transform.localPosition.x) {
              var targetGO = _allObjects3D[j - 1].GetEdgeLocalPos();
              if (targetGO.z < _allObjects3D[j].transform.localPosition.z) {
                var t = _allObjects3D[j];
                _allObjects3D[j] = _allObjects3D[j - 1];
                _allObjects3D[j - 1] = t;
                continue;
              } else {
                continue;
              }
            } else {
              // When the two overlap on x, the z test is done from j's edge. If neither z test
              // separates them, a building is put ahead of a unit, so the unit draws over it.
              var targetGO = _allObjects3D[j - 1].transform.localPosition;
              if (targetGO.z < _allObjects3D[j].GetEdgeLocalPos().z) {
                var t = _allObjects3D[j];
                _allObjects3D[j] = _allObjects3D[j - 1];
                _allObjects3D[j - 1] = t;
                continue;
              } else {
                var targetGO2 = _allObjects3D[j].transform.localPosition;
                if (targetGO2.z < _allObjects3D[j - 1].GetEdgeLocalPos().z) {
                  continue;
                } else {
                  if (_allObjects3D[j - 1] is GardenUnit3d && _allObjects3D[j] is GardenBuilding3d) {
                    var t = _allObjects3D[j];
                    _allObjects3D[j] = _allObjects3D[j - 1];
                    _allObjects3D[j - 1] = t;
                    continue;
                  }
                }
              }
            }
          }
        }
      }

      // Orders are assigned in steps of 10 after ordering by `layerLevel`, so a lower level always
      // draws first. For example, three objects get 0, 10 and 20.
      int sortOrder = 0;
      _allObjects3D.OrderBy(a => a.layerLevel).ForEach(a => {
        if (a is GardenBuilding3d) {
          (a as GardenBuilding3d).gb2d.SetSortingOrder(sortOrder);
        } else if (a is GardenUnit3d) {
          (a as GardenUnit3d).gu2d.SetSortingOrder(sortOrder);
        }
        sortOrder += 10;
      });

      // A caged unit takes its cage's order plus 1, so it draws just above the cage and below the
      // next object. For example, a cage at 10 puts its unit at 11.
      _allObjects3D.Where(a => a is GardenUnit3d).Select(a => a as GardenUnit3d).Where(a => a.cageGb3d != null).ForEach(a => {
        a.gu2d.SetSortingOrder(a.cageGb3d.gb2d.GetSortingOrder() + 1);
      });
    }

    /// <summary>
    /// If `otherGarden` is given, the unit's entry is removed from that garden first. It is added
    /// to this garden's VO at once, but the on-screen unit appears only after its chip asset loads.
    /// It is created with `first` false, so its cell is not reserved.
    /// </summary>
    private void AddUnitFromList(UnitVO unitVO, GardenVO otherGarden) {
      if (otherGarden != null) {
        GardenUnitVO removeUnitVO = otherGarden.units.FirstOrDefault(a => a.unit_id == unitVO.id);
        otherGarden.units.Remove(removeUnitVO);
      }

      GardenUnitVO addUnitVO = new GardenUnitVO(unitVO.id);
      _gardenVO.units.Add(addUnitVO);

      var sceneLoader = SceneLoader.Instance;
      sceneLoader.LoadAssetBundleAsync(unitVO.chip_path, (asset) => {
        CreateUnit(unitVO, false);
      });
    }

    public void OnClickHaveBuildingIcon(string itemCode, string gardenCode) {
      ItemMasterVO itemMasterVO = MasterVO.Instance.ItemMasterDic[itemCode];
      // The new object's index is one more than the highest existing index, or 0 in an empty room.
      // For example, existing indices 0, 3 and 7 give 8.
      int maxIndex = _gardenVO.objects.Count > 0 ? _gardenVO.objects.Max(a => a.index) : -1;

      GardenObjectVO newGardenObjectVO = new GardenObjectVO(itemMasterVO, maxIndex + 1);

      // A floor or wall swaps straight away and saves. Any other building enters move mode and is
      // saved only when `OnFixBuildingMove` confirms it.
      if (newGardenObjectVO.masterVO.category == (int)GardenObjectMasterVO.CATEGORY.FLOOR || newGardenObjectVO.masterVO.category == (int)GardenObjectMasterVO.CATEGORY.WALL) {
        UpdateFloorOrWall(newGardenObjectVO, gardenCode);
        App.proxy.gardenProxy.Save(_gardenVO);
      } else {
        SetBuildingSelected();

        _gardenVO.objects.Add(newGardenObjectVO);
        GardenBuilding2d gb2d = CreateBuilding(newGardenObjectVO, gardenCode);
        // The new building's 3D position is set from `Vector2.down * 200` before the placement
        // tiles are drawn.
        gb2d.Update3DPos(Vector2.down * 200);

        // At this point no tile belongs to the new object yet, so this call only finds the
        // building. The tiles are created and colored in `OnClickBuildingMoveButton`.
        UpdateBuildingTiles(newGardenObjectVO);

        OnClickBuildingMoveButton(gb2d);
        _gardenBuildingMenu.ShowByInventory(gb2d);

        // The confirm action is enabled only if no tile is flagged `unAbleSet`.
        bool hasUnAbleTile = _createTiles.Exists(a => a.unAbleSet);
        _gardenBuildingMenu.OnPositionMove(!hasUnAbleTile);
      }
    }

    public void OnClickShopBuildingIcon(string itemCode) {
      ItemMasterVO itemMasterVO = MasterVO.Instance.ItemMasterDic[itemCode];
      int maxIndex = _gardenVO.objects.Count > 0 ? _gardenVO.objects.Max(a => a.index) : -1;

      // This path is the same as the inventory path, except that there is no source garden code
      // and a floor or wall is bought at once through `BuyAndPut` instead of being saved.
      GardenObjectVO newGardenObjectVO = new GardenObjectVO(itemMasterVO, maxIndex + 1);

      if (newGardenObjectVO.masterVO.category == (int)GardenObjectMasterVO.CATEGORY.FLOOR || newGardenObjectVO.masterVO.category == (int)GardenObjectMasterVO.CATEGORY.WALL) {
        UpdateFloorOrWall(newGardenObjectVO, string.Empty);
        App.proxy.gardenProxy.BuyAndPut(_gardenVO, newGardenObjectVO, () => {
          ShortMessage.Show("購入に成功しました");
        });
      } else {
        SetBuildingSelected();

        _gardenVO.objects.Add(newGardenObjectVO);
        GardenBuilding2d gb2d = CreateBuilding(newGardenObjectVO, string.Empty);
        gb2d.Update3DPos(Vector2.down * 200);

        UpdateBuildingTiles(newGardenObjectVO);

        OnClickBuildingMoveButton(gb2d);
        _gardenBuildingMenu.ShowByShop(gb2d);

        bool hasUnAbleTile = _createTiles.Exists(a => a.unAbleSet);
        _gardenBuildingMenu.OnPositionMove(!hasUnAbleTile);
      }
    }

    /// <summary>
    /// The floor or wall texture is swapped, and the room keeps only one object of that category by
    /// removing the first existing one. When `gardenCode` is not empty, the first object with the
    /// same item code is removed from that garden and the replaced object is moved into it. `First`
    /// throws if no garden has that code.
    /// </summary>
    public void UpdateFloorOrWall(GardenObjectVO newGardenObjectVO, string gardenCode) {
      if (newGardenObjectVO.masterVO.category == (int)GardenObjectMasterVO.CATEGORY.FLOOR) {
        SetFloorImage(newGardenObjectVO.itemMaster.asset_bundle_floor_image_path);
      } else {
        SetWallImage(newGardenObjectVO.itemMaster.asset_bundle_wall_image_path);
      }

      GardenObjectVO oldGardenObjectVO = _gardenVO.objects.FirstOrDefault(a => a.masterVO.category == newGardenObjectVO.masterVO.category);
      if (oldGardenObjectVO != null) {
        _gardenVO.objects.Remove(oldGardenObjectVO);
      }

      Debug.Log(oldGardenObjectVO);

      _gardenVO.objects.Add(newGardenObjectVO);

      if (!string.IsNullOrEmpty(gardenCode)) {
        var newGardenObjects = App.core.gardenVOs.First(a => a.garden_code == gardenCode).objects;
        var itemHasNewObject = newGardenObjects.FirstOrDefault(a => a.item_code == newGardenObjectVO.item_code);
        if (itemHasNewObject != null) {
          newGardenObjects.Remove(itemHasNewObject);
        }
        if (oldGardenObjectVO != null) {
          newGardenObjects.Add(oldGardenObjectVO);
        }
      }

    }

    private void OnClickAllBuildingIcon(ItemVO itemVO) {
      YesNoDialog dialog = YesNoDialog.Build("注意", "同じ置物を全てしまいます\nよろしいですか？", () => {
        SelectAllBuildingClose(itemVO.item_code);
      }, null, "決定", "戻る");

      DialogManager.Open(dialog, true, false);
    }

    /// <summary>
    /// A snapshot is taken with `ToList` because each put-away removes from `_gardenBuildings`.
    /// Each put-away saves on its own, so N matching buildings mean N save calls.
    /// </summary>
    private void SelectAllBuildingClose(string itemCode) {
      List<GardenBuilding2d> selecteds = _gardenBuildings.Where(a => a.gardenObjectVO.item_code == itemCode).ToList();

      foreach (GardenBuilding2d gardenBuilding in selecteds) {
        OnClickPutAwayButton(gardenBuilding);
      }
    }

    /// <summary>
    /// Taps are ignored while a move is in progress. Only the idle and menu states open the menu
    /// for a building.
    /// </summary>
    private void OnClickBuilding(GardenBuilding2d gardenBuilding) {
      if (_gardenBuildingMenu.state == GardenBuildingMenu.STATE.NONE || _gardenBuildingMenu.state == GardenBuildingMenu.STATE.MENU) {
        SetBuildingSelected(gardenBuilding);
        _gardenBuildingMenu.ShowByClick(gardenBuilding);
      }
    }

    /// <summary>
    /// Walls and ceilings show the wall grid, and every other category shows the floor grid.
    /// `EndBuildingMove` hides both.
    /// </summary>
    public void OnClickBuildingMoveButton(GardenBuilding2d gb2d) {
      if (gb2d.gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.WALL || gb2d.gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.CEILING) {
        _wallGridGO.SetActive(true);
      } else {
        _floorGridGO.SetActive(true);
      }
      CreateBuildingTiles(gb2d);

      gb2d.ableToDrag = true;
    }

    /// <summary>
    /// While a building is dragged, units are told that its place spots changed, and the tile
    /// colors are refreshed.
    /// </summary>
    private void OnDragBuilding(GardenBuilding2d gb2d) {
      _gardenBuildingMenu.OnStartDrag();

      OnChangeGardenBuilding(gb2d.gb3d);
      UpdateBuildingTiles(gb2d.gardenObjectVO);
    }

    /// <summary>
    /// After a drop, the same updates run as during the drag, and then the confirm action is
    /// enabled or disabled from the tile flags.
    /// </summary>
    private void OnEndDragBuilding(GardenBuilding2d gb2d) {
      OnChangeGardenBuilding(gb2d.gb3d);
      UpdateBuildingTiles(gb2d.gardenObjectVO);

      bool hasUnAbleTile = _createTiles.Exists(a => a.unAbleSet);
      _gardenBuildingMenu.OnPositionMove(!hasUnAbleTile);
    }

    /// <summary>
    /// The current 3D position is cached as the new fallback for a later cancel. Positions are
    /// written into the VO before the save, so the saved data holds the new `pos3d`. Any state
    /// other than the three listed makes no proxy call, but the grids and tiles are still cleared.
    /// </summary>
    private void OnFixBuildingMove(GardenBuilding2d gb2d, GardenBuildingMenu.STATE fromState) {
      gb2d.ableToDrag = false;
      gb2d.gb3d.UpdateCacheByCurrent();
      gb2d.isSelected = false;

      UpdateGardenObjectVO();
      switch (fromState) {
        case GardenBuildingMenu.STATE.MOVING://フィールドから動かす
          App.proxy.gardenProxy.Save(_gardenVO, () => {
            _gardenHeader.UpdateData(_gardenVO);
          });
          break;
        case GardenBuildingMenu.STATE.MOVING_FROM_INVENTRY:
          App.proxy.gardenProxy.Save(_gardenVO, () => {     // 在庫から取り出し
            _gardenHeader.UpdateData(_gardenVO);
          });
          break;
        case GardenBuildingMenu.STATE.MOVING_FROM_BUY:
          App.proxy.gardenProxy.BuyAndPut(_gardenVO, gb2d.gardenObjectVO, () => { // 買って配置
            _gardenHeader.UpdateData(_gardenVO);
            _shopBuildingWindow.UpdateRoomMedalNum();
            ShortMessage.Show("購入に成功しました");
          });
          break;
      }

      EndBuildingMove();
    }

    /// <summary>
    /// Cancelling a field move restores the cached 3D position and recomputes the grid cells.
    /// Cancelling a placement from inventory or from the shop removes the building without saving
    /// and reopens the window it came from. The shop chosen depends on which shop button was
    /// pressed last.
    /// </summary>
    private void OnCancelBuildingMove(GardenBuilding2d gb2d, GardenBuildingMenu.STATE fromState) {
      gb2d.ableToDrag = false;

      switch (fromState) {
        case GardenBuildingMenu.STATE.MOVING: {
          gb2d.gb3d.ApplyCacheToCurrent();
          if (gb2d.gardenObjectVO.masterVO.kind == (int)GardenObjectMasterVO.KIND.CRYSTAL) {
            _guardianStatusBalloon.transform.localScale = gb2d.transform.localScale;
          }
          gb2d.UpdateGridPos();
          break;
        }
        case GardenBuildingMenu.STATE.MOVING_FROM_INVENTRY: {
          OnClickPutAwayButton(gb2d, false);
          OnClickOpenHaveBuildingButton();    // 在庫から取り出しキャンセル
          break;
        }
        case GardenBuildingMenu.STATE.MOVING_FROM_BUY: {
          OnClickPutAwayButton(gb2d, false);
          if (_openAlwaysBuildingShop) {
            OnClickOpenShopBuildingButton();
          } else {
            OnClickOpenEventShopBuildingButton();
          }
          break;
        }
      }

      OnChangeGardenBuilding(gb2d.gb3d);
      EndBuildingMove();
    }

    /// <summary>
    /// The building is removed from the room without a save, and the medal count is refreshed. No
    /// proxy call is made here.
    /// </summary>
    private void OnBuyAndStrage(GardenBuilding2d gb2d) {
      OnChangeGardenBuilding(gb2d.gb3d);
      EndBuildingMove();

      OnClickPutAwayButton(gb2d, false);

      _shopBuildingWindow.UpdateRoomMedalNum();
    }

    private void EndBuildingMove() {
      _wallGridGO.SetActive(false);
      _floorGridGO.SetActive(false);
      ClearBuildingTile();
    }

    /// <summary>
    /// Each grid cell of the building gets one tile, and the tiles are named "BuildingTile".
    /// `ClearBuildingTile` finds them by that name among the shared parent's children.
    /// </summary>
    public void CreateBuildingTiles(GardenBuilding2d gardenBuilding) {
      ClearBuildingTile();
      var grids = gardenBuilding.grids;
      foreach (var grid in grids) {
        var guGO2d = GameObject.Instantiate(_buildingTilePrefab, _gardenObject2dParent);
        var gb2d = guGO2d.GetComponent<BuildingTile>();
        guGO2d.name = "BuildingTile";
        gb2d.Initialize(gardenBuilding.gardenObjectVO);
        _createTiles.Add(gb2d);
      }

      UpdateBuildingTiles(gardenBuilding.gardenObjectVO);
    }

    /// <summary>
    /// The building and its tiles are matched by VO reference. Tile i is placed on grid cell i. A
    /// cell is flagged when another building of the same category also occupies it, and that flag
    /// is passed to `SetTileColor`.
    /// </summary>
    public void UpdateBuildingTiles(GardenObjectVO gardenObjectVO) {
      GardenBuilding2d gardenBuilding = _gardenBuildings.FirstOrDefault(a => a.gardenObjectVO == gardenObjectVO);
      List<BuildingTile> buildingTiles = _createTiles.Where(gb => gb.gardenObjectVO == gardenBuilding.gardenObjectVO).ToList();
      List<Vector2> grids = gardenBuilding.grids;
      for (int i = 0; i < buildingTiles.Count; i++) {
        buildingTiles[i].SetAnchoredPosition(grids[i]);
        var isNextTo = _gardenBuildings.Exists(gb2d =>
          gb2d != gardenBuilding && // 自分ではないもの
          gb2d.gardenObjectVO.category == gardenBuilding.gardenObjectVO.category && // 同じカテゴリ
          gb2d.grids.Exists(grid => grid.x == grids[i].x && grid.y == grids[i].y) // グリッドが同じ
          );
        buildingTiles[i].SetTileColor(isNextTo);
      };
    }

    /// <summary>
    /// Tiles are removed by name, not from the list, so a stray tile still under the parent is
    /// cleared too. Because `Destroy` is deferred, enumerating the parent while destroying its
    /// children is fine.
    /// </summary>
    public void ClearBuildingTile() {
      foreach (var guGO2d in _gardenObject2dParent) {
        var t = guGO2d as Transform;
        if (t.gameObject.name == "BuildingTile") {
        Destroy(t.gameObject);
        }
      }
      _createTiles.Clear();
    }

    /// <summary>
    /// The `inversed` flag is toggled and the building's orientation reapplied. Afterwards the
    /// balloon, units, tiles and confirm state are refreshed, just as after a drag.
    /// </summary>
    private void OnClickInverseButton(GardenBuilding2d gardenBuilding) {
      gardenBuilding.gardenObjectVO.inversed = !gardenBuilding.gardenObjectVO.inversed; 
      gardenBuilding.UpdateReverse();
      if (gardenBuilding.gardenObjectVO.masterVO.kind == (int)GardenObjectMasterVO.KIND.CRYSTAL) {
        _guardianStatusBalloon.transform.localScale = gardenBuilding.transform.localScale;
      }
      OnChangeGardenBuilding(gardenBuilding.gb3d);
      UpdateBuildingTiles(gardenBuilding.gardenObjectVO);

      bool hasUnAbleTile = _createTiles.Exists(a => a.unAbleSet);
      _gardenBuildingMenu.OnPositionMove(!hasUnAbleTile);
    }

    /// <summary>
    /// Objects are matched by `index`, not by reference. Units are notified before
    /// `DestroyPlaceSpot` runs, because `OnChangeGardenBuilding` looks up this building's spots in
    /// `_placeSpots` and would find none afterwards. Pass `save` as false when a later step handles
    /// persistence.
    /// </summary>
    private void OnClickPutAwayButton(GardenBuilding2d gardenBuilding, bool save = true) {
      GardenObjectVO removeGardenVO = _gardenVO.objects.FirstOrDefault(vo => vo.index == gardenBuilding.gardenObjectVO.index);
      if (removeGardenVO != null) {
        _gardenVO.objects.Remove(removeGardenVO);
      }
      GardenBuilding2d removeBuilding2d = _gardenBuildings.FirstOrDefault(a => a.gardenObjectVO.index == gardenBuilding.gardenObjectVO.index);
      if (removeBuilding2d != null) {
        _allObjects3D.Remove(removeBuilding2d.gb3d);
        _gardenBuildings.Remove(removeBuilding2d);
        Destroy(removeBuilding2d.gameObject);
        Destroy(removeBuilding2d.gb3d.gameObject);
      }
      OnChangeGardenBuilding(gardenBuilding.gb3d);
      DestroyPlaceSpot(gardenBuilding.gardenObjectVO);

      UpdateGardenObjectVO();

      if (save) {
        App.proxy.gardenProxy.Save(_gardenVO, () => {
          _gardenHeader.UpdateData(_gardenVO);
        });
      }
    }

    /// <summary>
    /// This collects the ids of every spot owned by the building with the same `index`, and hands
    /// the list to each unit so the unit can react to those spots changing or disappearing.
    /// </summary>
    public void OnChangeGardenBuilding(GardenBuilding3d gb3d) {
      var changedPlaceSpotIds = new List<int>();
      foreach (var item in _placeSpots) {
        if (item.Value.gb3d.gardenObjectVO.index== gb3d.gardenObjectVO.index) {
          changedPlaceSpotIds.Add(item.Key);
        }
      }

      foreach (var gu2d in _gardenUnits) {
        gu2d.gu3d.OnChangeGardenBuilding(changedPlaceSpotIds);
      }
    }

    /// <summary>
    /// Each building's 3D `localPosition` is copied into its VO's `pos3d`. A building brought in
    /// from another garden is then removed from that garden's objects by the first matching item
    /// code and rebound to this garden. After that, later calls skip the removal.
    /// </summary>
    public void UpdateGardenObjectVO() {
      for (int i = 0; i < _gardenVO.objects.Count; i++) {
        GardenBuilding2d gb2d = _gardenBuildings.FirstOrDefault(a => a.gardenObjectVO.index == _gardenVO.objects[i].index);
        if (gb2d != null) {
          var t = (gb2d.gb3d as GardenBuilding3d).transform;
          _gardenVO.objects[i].pos3d = t.localPosition;
          if (gb2d.gardenCode != _gardenVO.garden_code) {
            var newGarden = App.core.gardenVOs.FirstOrDefault(a => a.garden_code== gb2d.gardenCode);
            if (newGarden != null) {
              var item = newGarden.objects.FirstOrDefault(a => a.item_code == gb2d.gardenObjectVO.item_code);
              if (item != null) {
                newGarden.objects.Remove(item);
              }
            }
            gb2d.gardenCode = _gardenVO.garden_code;
          }
        }
      }
    }

    /// <summary>
    /// The nearest other unit within `distance` is found using squared world distances. For
    /// example, a distance of 2 gives a limit of 4, so a unit at squared distance 3 counts and one
    /// at 5 is skipped. The result is null when none qualify.
    /// </summary>
    public GardenUnit3d GetNearCharChip3d(GardenUnit3d src, float distance) {
      GardenUnit3d target = null;
      float minDistance = float.MaxValue;

      if (_gardenUnits.Count == 0) {
        return null;
      }

      foreach (var gu2d in _gardenUnits) {
        if (gu2d.gu3d == src) {
          continue;
        }
        var curDistanceSimulation = Vector3.SqrMagnitude(gu2d.gu3d.transform.position - src.transform.position);
        if (curDistanceSimulation > (distance * distance)) {
          continue;
        }
        if (curDistanceSimulation < minDistance) {
          minDistance = curDistanceSimulation;
          target = gu2d.gu3d;
        }
      }
      return target;
    }

    /// <summary>
    /// A spot is picked at random among those that are free, are not `prevId`, and pass
    /// `AbleToAnimation`, so a unit does not pick the same spot twice in a row. The chosen spot is
    /// marked used. The return value is -1 with default outputs when nothing fits. The caller must
    /// pass the id to `ReleasePlaceSpot` later.
    /// </summary>
    public int ReservePlaceSpot(int prevId, GardenUnit2d gardenUnit2D, out Vector3 pos, out Quaternion rot, out GardenPlaceSpot gardenplaceSpot3D, out GardenUnit3d.Direction direction) {
      if (_placeSpots == null || _placeSpots.Count == 0) {
        pos = Vector3.zero;
        rot = Quaternion.identity;
        direction = GardenUnit3d.Direction.NONE;
        gardenplaceSpot3D = null;
        return -1;
      }

      var reservePlaceSpots = _placeSpots.Where(dic => !dic.Value.used && dic.Key != prevId && gardenUnit2D.AbleToAnimation(dic.Value)).ToArray();

      if (reservePlaceSpots.Length == 0) {
        Debug.Log("Full");
        pos = Vector3.zero;
        rot = Quaternion.identity;
        direction = GardenUnit3d.Direction.NONE;
        gardenplaceSpot3D = null;
        return -1;
      }
      Debug.Log("Reserved");
      var index = UnityEngine.Random.Range(0, reservePlaceSpots.Length);
      var id = reservePlaceSpots[index].Key;
      var gps3d = reservePlaceSpots[index].Value;
      pos = gps3d.transform.position;
      rot = gps3d.transform.rotation;
      direction = gps3d.direction;
      gardenplaceSpot3D = gps3d;
      gps3d.used = true;
      return id;
    }

    /// <summary>
    /// An id of -1 and the ids of removed spots are ignored.
    /// </summary>
    public void ReleasePlaceSpot(int id) {
      if (id == -1) return;
      if (_placeSpots.Keys.Contains(id)) {
        _placeSpots[id].used = false;
      }
    }

    /// <summary>
    /// The ids are copied into a list first, because `removeSpots` is a lazy query over the
    /// dictionary. Removing entries while enumerating it would throw. `Where` never returns null.
    /// </summary>
    public void DestroyPlaceSpot(GardenObjectVO gardenObjectVO) {
      var removeSpots = _placeSpots.Where(dic => dic.Value.gb3d.gardenObjectVO.index == gardenObjectVO.index);

      if (removeSpots == null) {
        return;
      }

      var removeSpotIDs = new List<int>();
      removeSpots.ForEach(a => { removeSpotIDs.Add(a.Key); });

      removeSpotIDs.ForEach(spotId => {
        Destroy(_placeSpots[spotId].gameObject);
        _placeSpots.Remove(spotId);
      });
    }

    /// <summary>
    /// A unit is caged by the first building whose `isGauge` is set and whose box contains the
    /// unit. The box runs from x to x plus `collision.x`, and from z minus `collision.y` to z, with
    /// open bounds. For example, a building at (2,0,5) with collision (3,2) cages a unit at x 3.5,
    /// z 4.
    /// </summary>
    public void OnEndDragUnit(GardenUnit2d gu2d) {
      var position = gu2d.gu3d.transform.localPosition;

      GardenBuilding3d cage = null;
      foreach (var gb2d in _gardenBuildings) {
        var tPos = gb2d.gb3d.transform.localPosition;
        if (tPos.x < position.x) {
          if (position.x < (tPos.x + gb2d.gardenObjectVO.collision.x)) {
            if (((tPos.z - gb2d.gardenObjectVO.collision.y) < position.z) && position.z < tPos.z 
              && gb2d.gardenObjectVO.isGauge) {
              cage = gb2d.gb3d;
              break;
            }
          }
        }
      }

      if (cage != null) {
        gu2d.gu3d.StartInJail(cage);
      }
    }

    /// <summary>
    /// The menu is closed first. Then only the building whose index matches `target` stays
    /// selected, and passing null deselects every building.
    /// </summary>
    public void SetBuildingSelected(GardenBuilding2d target = null) {
      _gardenBuildingMenu.Close();

      foreach (var building in _gardenBuildings) {
        if (target != null && building.gardenObjectVO.index == target.gardenObjectVO.index) {
          building.isSelected = true;
        } else {
          building.isSelected = false;
        }
      }
    }

    public void OnHideGuardianDeployControl() {
      _guardianStatusBalloon.InitVO(_gardenVO, App.core.playerVO.guardian_base);
      SetActiveAllUnit(true);
    }

    /// <summary>
    /// This only toggles the 2D units. Their 3D halves keep running in `UpdateObjects`.
    /// </summary>
    public void SetActiveAllUnit(bool active) {
      _gardenUnits.ForEach(a => {
        a.gameObject.SetActive(active);
      });
    }

    // 在庫から取り出し
    public void OnClickOpenHaveBuildingButton() {
      // The list holds the player's garden-object items, excluding the crystal kind.
      var items = App.core.items.Where(a => a.master.kind == (int)ItemMasterVO.ITEM_KIND.GARDEN_OBJECT && a.master.gardenObjectMaster.kind != (int)GardenObjectMasterVO.KIND.CRYSTAL).ToList();
      _haveBuildingWindow.Initialize(_gardenVO, items);
      _haveBuildingWindow.Show();
    }

    public void OnClickOpenShopBuildingButton() {
      var items = new List<ItemVO>();

      // The list holds the always-sold, non-crystal masters, one item each. The currency is taken
      // from the first master. The flag is set only after a non-empty list, so a cancelled shop
      // placement reopens this shop.
      var shopItems = MasterVO.Instance.garden_object_masters.Where(a => a.kind != (int)GardenObjectMasterVO.KIND.CRYSTAL && a.is_sold_always);
      shopItems.ForEach(gardenObject => {
        items.Add(new ItemVO(gardenObject.itemMasterVO.code, 1));
      });

      if (items.Count == 0) {
        ShortMessage.Show("売られている置物はありません");
        return;
      }

      _openAlwaysBuildingShop = true;
      string currencyItemCode = shopItems.ToList()[0].currency_item_code;
      _shopBuildingWindow.Show(items, currencyItemCode);
    }

    public void OnClickOpenEventShopBuildingButton() {
      var items = new List<ItemVO>();

      // The event shop lists non-crystal masters that are not always sold and are available at
      // `App.Now`.
      var shopItems = MasterVO.Instance.garden_object_masters.Where(a => {
        var isEvent = (a.kind != (int)GardenObjectMasterVO.KIND.CRYSTAL && !a.is_sold_always);
        return isEvent && a.IsAvailable(App.Now);
      });
      shopItems.ForEach(gardenObject => {
        items.Add(new ItemVO(gardenObject.itemMasterVO.code, 1));
      });

      if (items.Count == 0) {
        ShortMessage.Show("売られている置物はありません");
        return;
      }

      _openAlwaysBuildingShop = false;
      string currencyItemCode = shopItems.ToList()[0].currency_item_code;
      _shopBuildingWindow.Show(items, currencyItemCode);
    }

    // ガーデンユニット
    public void OnClickOpenUnitWindowButton() {
      // The main menu is hidden while the unit window is open. The close callback set in
      // `Initialize` shows it again.
      SetMenuGroupActive(false);
      _unitListWindow.Show();
    }

    /// <summary>
    /// While a building's menu is open, the main menu and the status balloon are hidden, and the
    /// garden UI is forced visible if it was hidden.
    /// </summary>
    private void OnShowBuildingButtonGroup() {
      if (!_gardenUI.activeSelf && (_gardenBuildingMenu.state == GardenBuildingMenu.STATE.MENU || _gardenBuildingMenu.state == GardenBuildingMenu.STATE.NONE)) {
        _gardenUI.SetActive(true);
      }

      SetMenuGroupActive(false);
      _guardianStatusBalloon.gameObject.SetActive(false);
    }

    private void OnCloseBuildingButtonGroup() {
      SetMenuGroupActive(true);
      _guardianStatusBalloon.gameObject.SetActive(true);
    }

    private void SetMenuGroupActive(bool active) {
      _mainMenuGO.SetActive(active);
      _viewButtonGO.SetActive(active);
    }

    public void OnClickHeaderRoomIcon() {
      SetBuildingSelected();
      if (_gardenList.isOpen) {
        _gardenList.Close();
      } else {
        _gardenList.Open();
      }
    }

    private bool _openAlwaysBuildingShop;
    /// <summary>
    /// A new dialog is created on each click. The header is refreshed when the dialog reports a
    /// change.
    /// </summary>
    public void OnClickCostPlusButton() {
      SetBuildingSelected();
     
      var dialog = GameObject.Instantiate(_costIncreaseDialogPrefab).GetComponent<RoomCostIncreaseDialog>();
      dialog.Initialize(_gardenVO, () => {
        _gardenHeader.UpdateData(_gardenVO);
      });

      DialogManager.Open(dialog);
    }

    /// <summary>
    /// This only hides the garden UI. Tapping the background in `OnClickGardenScrollRect` brings it
    /// back.
    /// </summary>
    public void OnClickViewButton() {
      SetBuildingSelected();
      if (_gardenUI.activeSelf) {
        _gardenUI.SetActive(false);
      } else {
        return;
      }
    }

    /// <summary>
    /// The shared chat window is toggled open or closed.
    /// </summary>
    public void OnClickChatButton() {
      var chateWindow = SceneLoader.Instance.globalMenu.chatWindow;
      if (chateWindow.IsOpened) {
        chateWindow.Close();
      } else {
        chateWindow.Open();
      }
    }

    /// <summary>
    /// The home, help and menu buttons pass straight through to the shared global menu.
    /// </summary>
    public void OnClickGoHomeButton() {
      SceneLoader.Instance.globalMenu.OnClickGoHomeButton();
    }

    public void OnClickHelpButton() {
      SceneLoader.Instance.globalMenu.OnClickTutorialButton();
    }

    public void OnClickMenuButton() {
      SceneLoader.Instance.globalMenu.OnClickMenuButton();
    }


    public void NonWindow() {
      ConfirmDialog dialog = ConfirmDialog.Build("確認", "まだ作ってないぞ！", null, "決定");
      DialogManager.Open(dialog, true, false);
    }
  }
}
