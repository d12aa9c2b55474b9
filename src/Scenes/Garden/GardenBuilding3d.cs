/*
 * Represents a garden building in 3D: a collision box sized to the VO footprint, integer grid
 * snapping with bounds and wall rules, and the spots where characters stand to use the building.
 * It is paired with a GardenBuilding2d through gb2d. Execute pushes this position to the 2D view,
 * while snapping and cache restore call back into the 2D side to reflip the sprite. The cached
 * position and facing, taken at Initialize and by UpdateCacheByCurrent, are what
 * ApplyCacheToCurrent restores. Until Initialize sets the VO every category check is false, so the
 * object behaves as a floor item.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Util;

using Scenes.Shared;


namespace Scenes.Garden {
	public class GardenBuilding3d : GardenObject3d {
		[SerializeField]
		private Transform _poligonTransform;

		[SerializeField]
		private BoxCollider _boxCollider;

		[SerializeField]
		private UnityEngine.AI.NavMeshObstacle _navMeshObstacle;

		[SerializeField]
		private GameObject _gardenPlaceSpotPrefab;

		private GardenBuilding2d _gb2d;

		private GardenObjectVO _gardenObjectVO;

		private Vector3 _cachedPos;
		private bool _cachedInversed;

		public GardenBuilding2d gb2d {
			get { return _gb2d; }
			set { _gb2d = value; }
		}

		public Jalriren.VO.GardenObjectVO gardenObjectVO {
			get { return _gardenObjectVO; }
		}

		/// <summary>
		/// Filled by CreatePlaceSpots; UpdatePlaceSpotsPos indexes it with the list from
		/// GetPlaceSpotPos, so both must have the same count.
		/// </summary>
		private List<GardenPlaceSpot> _gardenPlaceSpots = new List<GardenPlaceSpot>();

		/// <summary>
		/// Rotates the half extents (x/2, -z/2) by -45° about Y and adds them to the root position;
		/// for scale (2, 1, 2) the offset (1, -1) becomes (0, -1.414).
		/// </summary>
		public Vector3 centerPos {
			get {
				float rad = - 45f * Mathf.Deg2Rad;

				Vector3 rootPos = this.transform.position;
				float xScale = _poligonTransform.localScale.x * 0.5f;
				float zScale = _poligonTransform.localScale.z * -1.0f * 0.5f;
				Vector3 center = rootPos + new Vector3(xScale * Mathf.Cos(rad) - zScale * Mathf.Sin(rad),
										  0,
										  xScale* Mathf.Sin(rad) + zScale * Mathf.Cos(rad));

				return center;
			}
		}

		public override bool isCeiling {
			get {
				if (gardenObjectVO == null) return false;

				return (_gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.CEILING); 
			}
		}

		public override bool isWall {
			get {
				if (gardenObjectVO == null) return false;

				return (_gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.WALL);
			}
		}

		public override bool isCarpet {
			get {
				if (gardenObjectVO == null) return false;

				return (_gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.CARPET);
			}
		}

		/// <summary>
		/// Only floor items, meaning not ceiling, wall or carpet, get the collider and the NavMesh
		/// obstacle.
		/// </summary>
		public bool ableToNavMesh {
			get {
				return (!isCeiling && !isWall && !isCarpet);
			}
		}

		/// <summary>
		/// Layer per category: ceiling 1, floor 0, wall -1, carpet -2.
		/// </summary>
		public override int layerLevel {
			get {
				if (isCeiling) return 1;
				if (isWall)    return -1;
				if (isCarpet)  return -2;

				return 0;
			}
		}

		/// <summary>
		/// The VO is stored first because ableToNavMesh reads its category. The cache is updated
		/// last, so the spawn position becomes the first state ApplyCacheToCurrent can restore.
		/// </summary>
		public void Initialize(GardenObjectVO gardenObjectVO) {
			//gameObject の Initializeを上書きさせているためオーバーロードは使用しない
			this._gardenObjectVO = gardenObjectVO;

			_boxCollider.enabled = _navMeshObstacle.enabled =  ableToNavMesh;

			Initialize("Building", gardenObjectVO.pos3d, Quaternion.identity);

			UpdateCacheByCurrent();
		}

		/// <summary>
		/// For collision (3, 2) the scale becomes (3, 1, 2) and the local position (1.5, 0, -1);
		/// the place spots then move to match the new footprint.
		/// </summary>
		public void SetCollision(GardenObjectVO gardenObjectVO) {
			_poligonTransform.localScale = new Vector3(gardenObjectVO.collision.x, 1.0f, gardenObjectVO.collision.y);
			_poligonTransform.localPosition = new Vector3(gardenObjectVO.collision.x * 0.5f, 0.0f, -1.0f * gardenObjectVO.collision.y * 0.5f);
			UpdatePlaceSpotsPos();
		}

		/// <summary>
		/// Appends to the existing list and returns that same list.
		/// </summary>
		public List<GardenPlaceSpot> CreatePlaceSpots() {
			List<Vector3> localPosList = GetPlaceSpotPos();

			foreach(Vector3 spotPos in localPosList) {
				_gardenPlaceSpots.Add(CreatePlaceSpot(spotPos));
			}

			return _gardenPlaceSpots;
		}

		public void UpdatePlaceSpotsPos() {
			List<Vector3> localPosList = GetPlaceSpotPos();

			for(int i = 0; i < localPosList.Count; i++) {
				_gardenPlaceSpots[i].transform.localPosition = localPosList[i];
			}
		}

		/// <summary>
		/// Instantiated under this building, so localPos is relative to its root; direction
		/// defaults to NONE.
		/// </summary>
		private GardenPlaceSpot CreatePlaceSpot(Vector3 localPos, GardenUnit3d.Direction direction = GardenUnit3d.Direction.NONE) {
			GameObject gPlaceSpotPrefab = GameObject.Instantiate<GameObject>(_gardenPlaceSpotPrefab, this.transform);
			GardenPlaceSpot gardenPlaceSpot = gPlaceSpotPrefab.GetComponent<GardenPlaceSpot>();
			gardenPlaceSpot.Init(direction, this);

			gardenPlaceSpot.transform.localPosition = localPos;

			return gardenPlaceSpot;
		}

		/// <summary>
		/// Returns local positions just outside the footprint (x 0..xScale, z 0..-yScale), chosen
		/// by action and facing; actions not listed give an empty list. Non-inversed SIT lines the
		/// -z side: xScale 4, yScale 1 gives x = 2, 3 and spots (1, 0, -1.5) and (2, 0, -1.5).
		/// Inversed SIT lines the +x side: yScale 4 gives z = -1 and -2. Pieces of size 2 or less
		/// get one spot. DANCE_1 and MUSIC get two spots, one off each side.
		/// </summary>
		public List<Vector3> GetPlaceSpotPos() {
			List<Vector3> localPosList = new List<Vector3>();
			float xScale = gardenObjectVO.collision.x;
			float yScale = gardenObjectVO.collision.y;

			switch(gardenObjectVO.action) {
			case GardenObjectVO.ACTION.SIT:
				if (gardenObjectVO.inversed) {
					if (yScale <= 2) {
						localPosList.Add(new Vector3(xScale + 0.5f, 0, -0.5f));
					} else {
						for(int y = 2; y <= yScale - 1; y++) {
							localPosList.Add(new Vector3(xScale + 0.5f, 0, -y + 1));
						}
					}
				} else {
					if (xScale <= 2) {
						localPosList.Add(new Vector3(0.5f, 0, -yScale - 0.5f));
					} else {
						for(int x = 2; x <= xScale - 1; x++) {
							localPosList.Add(new Vector3(x - 1, 0, -yScale - 0.5f));
						}
					}
				}
				break;
			case GardenObjectVO.ACTION.SLEEP:
				if (gardenObjectVO.inversed) {
					localPosList.Add(new Vector3(0.5f * xScale, 0, -0.5f - yScale));
				} else {
					localPosList.Add(new Vector3(xScale + 0.5f, 0, -yScale * 0.5f));
				}
				break;
			case GardenObjectVO.ACTION.DANCE_1:
			case GardenObjectVO.ACTION.MUSIC:
				localPosList.Add(new Vector3(xScale + 0.5f, 0, -0.5f * yScale));
				localPosList.Add(new Vector3(0.5f * xScale, 0, -1.0f * yScale - 0.5f));
				break;
			case GardenObjectVO.ACTION.DANCE_2:
			case GardenObjectVO.ACTION.KEYBOARD:
				if (gardenObjectVO.inversed) {
					localPosList.Add(new Vector3(0.5f * xScale, 0, 0.5f));
				} else {
					localPosList.Add(new Vector3(-0.5f, 0, -yScale * 0.5f));
				}

				break;
			case GardenObjectVO.ACTION.BATH:
				if (gardenObjectVO.inversed) {
					localPosList.Add(new Vector3(0.5f * xScale - 0.5f, 0, -0.5f - yScale));
				} else {
					localPosList.Add(new Vector3(xScale + 0.5f, 0, -yScale * 0.5f + 0.5f));
				}
				break;
			}

			return localPosList;
		}

		public override void Execute() {
			_gb2d.UpdatePosture(this.gameObject.transform);
		}

		/// <summary>
		/// Far corner of the footprint: at (2, 0, -1) with collision (3, 2) this gives (5, 0, -3).
		/// </summary>
		public override Vector3 GetEdgeLocalPos() {
			return this.transform.localPosition + new Vector3(_poligonTransform.localScale.x, 0, -1.0f * _poligonTransform.localScale.z);
		}

		/// <summary>
		/// UpdateReverse then reapplies the flip, collision, snapping and grid cells for the
		/// restored facing.
		/// </summary>
		public void ApplyCacheToCurrent() {
			this.transform.localPosition = _cachedPos;
			_gardenObjectVO.inversed = _cachedInversed;
			_gb2d.UpdateReverse();
		}

		public void UpdateCacheByCurrent() {
			_cachedPos = this.transform.localPosition;
			_cachedInversed = _gardenObjectVO.inversed;
		}

		/// <summary>
		/// Each axis becomes an int through RoundToMultiNumber(1). Once a VO is set, x is capped at
		/// GRID_WIDTH_X - collision.x + 1, and z is floored at the negative of the matching Y
		/// value. Walls and ceilings are pinned to one of two lines: when x &gt; -z, z is set to 1
		/// with x ≥ 0; otherwise x is set to -1 with z ≤ 0. Both get y = 2. For x 4, z -2 the
		/// result is (4, 2, 1); for x 1, z -3 it is (-1, 2, -3). Floor items keep x ≥ 0 and z ≤ 0.
		/// </summary>
		public Vector3 RoundPos() {
			int x = this.transform.localPosition.x.RoundToMultiNumber(1);
			int y = this.transform.localPosition.y.RoundToMultiNumber(1);
			int z = this.transform.localPosition.z.RoundToMultiNumber(1);

			if (_gardenObjectVO != null) {
				int xMax = GardenManager.GRID_WIDTH_X - (int)this._gardenObjectVO.collision.x + 1;
				// xMax 制御（x 最大配置可能 座標位置 設定）
				if (x > xMax) {
					x = xMax;
				}
				// zMax 制御（z 最大配置可能 座標位置 設定）
				int zMax = -1 * (GardenManager.GRID_WIDTH_Y - (int)this._gardenObjectVO.collision.y + 1);
				if (z < zMax) {
					z = zMax;
				}

                // 壁／天井 制御
                if (isWall || isCeiling) {
                    if (x > -1 * z) {
                        z = 1;

                        RoundXMinPos(x, out x);
                    } else {
                        x = -1;

                        RoundZMinPos(z, out z);
                    }

                    AutoWallReverse(x, z);

                    y = 2;
                } else {
                    RoundMinPos(x, out x, z, out z);
                }
            }
            Vector3 pos = new Vector3(x, y, z);
            this.transform.localPosition = pos;

			return pos;
		}

        /// <summary>
        /// なるべく後ろの壁が 配置される方へ対応する
        /// </summary>
        /// <param name="roundX"></param>
        /// <param name="roundZ"></param>
        private void AutoWallReverse(int roundX, int roundZ) {
            // With snapped inputs, z = 1 always yields false and x = -1 always yields true, so
            // facing follows the line the piece was pinned to. The early return matters because
            // UpdateReverse calls RoundPos again.
            bool inversed = roundX < -1 * roundZ;

            if (inversed == _gb2d.gardenObjectVO.inversed) {
                return;
            }

            _gb2d.gardenObjectVO.inversed = inversed;

            _gb2d.UpdateReverse();
        }

        private void RoundMinPos(int srcRoundX, out int destRoundX, int srcRoundZ, out int destRoundZ) {
            RoundXMinPos(srcRoundX, out destRoundX);
            RoundZMinPos(srcRoundZ, out destRoundZ);
        }

        /// <summary>
        /// Floors x at 0.
        /// </summary>
        private void RoundXMinPos(int srcRoundX, out int destRoundX) {
            if (srcRoundX < 0) {
                destRoundX = 0;
            } else {
                destRoundX = srcRoundX;
            }
        }

        /// <summary>
        /// Caps z at 0.
        /// </summary>
        private void RoundZMinPos(int srcRoundZ, out int destRoundZ) {
            if (srcRoundZ > 0) {
                destRoundZ = 0;
            } else {
                destRoundZ = srcRoundZ;
            }
        }
	} // GardenBuilding3d
}
