/*
 * Shows a garden building as a 2D sprite that mirrors a paired GardenBuilding3d, and turns mouse
 * input on it into 3D placement. Initialize starts an asynchronous asset-bundle load, and only its
 * callback sizes the RectTransform and hit area, finds the sprite renderers and starts the
 * per-frame blink, so those renderers stay null until then. Dragging maps the pointer to
 * parent-local coordinates and converts them to 3D with GardenUtils.Calculate3D. The 3D object
 * then snaps itself with RoundPos, and the occupied grid cells are rebuilt before the drag
 * listener is called. gb3d must be assigned before any drag, flip or grid update, because each of
 * those reads it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.Sound;

namespace Scenes.Garden {
	public class GardenBuilding2d : GardenObject2d {
		/// <summary>
		/// Child names looked up in the loaded prefab: the "chip" renderer is required, and the
		/// "chip_f" front renderer is optional.
		/// </summary>
		public static string ChipObjectName = "chip";
		public static string FrontChipObjectName = "chip_f";
		/// <summary>
		/// TILE_X is the leftward shift that Initialize applies to wall and ceiling art.
		/// </summary>
		public const float TILE_X = 32.0f;
		public const float TILE_Y = 16.0f;

		/// <summary>
		/// Its enabled state follows ableToDrag, because that property's setter changes both
		/// together.
		/// </summary>
		[SerializeField]
		private InvisibleGraphic _invisibleGraphic;

		[SerializeField]
		private EventTrigger _eventTrigger;

		[SerializeField]
		private RectTransform _eventTriggerRT;

		private SpriteRenderer _spriteRenderer;
		private SpriteRenderer _frontSpriteRenderer;
		private GardenBuilding3d _gb3d;
		private GardenObjectVO _gardenObjectVO;
		private Action<GardenBuilding2d> _onDragCallBack;
		private Action<GardenBuilding2d> _onDragEndCallBack;
		/// <summary>
		/// Cells covered by the footprint, filled by UpdateGridPos, which reuses slots by index and
		/// only appends, never removes.
		/// </summary>
		private List<Vector2> _grids = new List<Vector2>();
		private bool _ableToDrag = false;
		private bool _isSelected = false;
		private string _gardenCode;

		public GardenBuilding3d gb3d {
			get { return _gb3d; }
			set { _gb3d = value; }
		}

		public GardenObjectVO gardenObjectVO {
			get { return _gardenObjectVO; }
		}

		/// <summary>
		/// ableToDrag gates the input handlers: OnClick works only while it is false, and OnDrag
		/// and OnEndDrag only while it is true. Blinking runs only while it is false and the
		/// building is selected.
		/// </summary>
		public bool ableToDrag {
			get { return _ableToDrag; }
			set {
				_invisibleGraphic.enabled = value;
				_ableToDrag = value;
			}
		}

		public bool isSelected {
			get { return _isSelected; }
			set {
				_isSelected = value;
			}
		}

		public List<Vector2> grids {
			get { return _grids; }
		}

		public string gardenCode {
			get { return _gardenCode; }
			set {
				_gardenCode = value;
			}
		}

		/// <summary>
		/// _eventTrigger is enabled right away, while pivot, size, renderers and blinking wait for
		/// the asset callback.
		/// </summary>
		public void Initialize(GardenObjectVO gardenObjectVO, string gardenCode, bool enableMouseEvent)
		{
			this.gameObject.name = "(index:" + gardenObjectVO.index + ")" + gardenObjectVO.name;
			this._gardenCode = gardenCode;
			this._gardenObjectVO = gardenObjectVO;

			SceneLoader.Instance.LoadAssetBundleAsync(gardenObjectVO.itemMaster.asset_bundle_icon_path, (UnityEngine.Object asset) => {
				GameObject gObj = GameObject.Instantiate<GameObject>((GameObject)asset, this.transform);

				// Pivot x is originCollisionY / (originCollisionX + originCollisionY) with y at
				// the top edge; for X = 2 and Y = 1 the pivot becomes (0.333, 1).
				float widthRatio  = ((float)gardenObjectVO.originCollisionY / (float)(gardenObjectVO.originCollisionY + gardenObjectVO.originCollisionX));
				(this.transform as RectTransform).pivot = new Vector2(widthRatio, 1.0f);
				(this.transform as RectTransform).sizeDelta = (gObj.transform as RectTransform).sizeDelta;

				RectTransform parentRT = gObj.FindDeep("parent", true).transform as RectTransform;
				//調整菜園に配置した時の座標調整// 

				if (gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.WALL || gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.CEILING) {
					// Walls and ceilings shift left by TILE_X (32).
					parentRT.anchoredPosition = Vector2.left * TILE_X;

					if (gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.WALL) {
						// Wall art taller than 192 is moved so that y = 224 - height; a height of
						// 256 gives y = -32. Heights up to 192 keep the shifted y.
						if (parentRT.sizeDelta.y > 192) {
							parentRT.anchoredPosition = new Vector2(parentRT.anchoredPosition.x, 224.0f - parentRT.sizeDelta.y);
						}
					}
				}

				// EventTriggerのサイズ調整 
				_eventTriggerRT.sizeDelta = parentRT.sizeDelta;

				// Renderers are picked up only here, after the instance exists, which is why
				// SetSortingOrder and the blink loop check them for null.
				_spriteRenderer = gObj.FindDeep(ChipObjectName, true).GetComponent<SpriteRenderer>();
				GameObject frontGObj = gObj.FindDeep(FrontChipObjectName, true);
				if (frontGObj != null) {
					_frontSpriteRenderer = frontGObj.GetComponent<SpriteRenderer>();
				}

				SubscribeBlinkingImage();
			});

			_eventTrigger.enabled = enableMouseEvent;
		}

		public Action<GardenBuilding2d> onDragCallBack {
			private get {
				return _onDragCallBack;
			} set {
				_onDragCallBack = value;
			}
		}

		public Action<GardenBuilding2d> onDragEndCallBack {
			private get {
				return _onDragEndCallBack;
			} set {
				_onDragEndCallBack = value;
			}
		}

		/// <summary>
		/// Runs every frame through UniRx UpdateAsObservable. While the building is selected and
		/// not draggable, sec counts up: the sprites are white until 0.25 s, clear after that, and
		/// sec resets once it passes 0.5 s, so at sec 0.3 they are clear. In every other case the
		/// sprites are forced white and sec resets, so the next blink starts visible.
		/// </summary>
		private void SubscribeBlinkingImage() {
			float sec = 0f;
			(this.transform as RectTransform).UpdateAsObservable().Subscribe(_ => {
				if (!_ableToDrag && _isSelected) {
					sec += Time.deltaTime;
					Color color = Color.white;
					if (sec > 0.25f)  {
						color = Color.clear;
					}

					if (_spriteRenderer != null) {
						_spriteRenderer.color = color;
					}
					if (_frontSpriteRenderer != null) {
						_frontSpriteRenderer.color = color;
					}

					if (sec > 0.5f) {
						sec = 0;
					}
				} else {
					sec = 0;
					if (_spriteRenderer != null) {
						_spriteRenderer.color = Color.white;
					}
					if (_frontSpriteRenderer != null) {
						_frontSpriteRenderer.color = Color.white;
					}
				}
			});
		}

		public override void Execute() {

		}

		/// <summary>
		/// The front sprite gets an order two above the back one, so it sorts above it.
		/// </summary>
		public override void SetSortingOrder(int sortingOrder) {
			if (_spriteRenderer != null) {
				_spriteRenderer.sortingOrder = sortingOrder;
			}

			if (_frontSpriteRenderer != null) {
				_frontSpriteRenderer.sortingOrder = sortingOrder + 2;
			}
		}

		public int GetSortingOrder() {
			return _spriteRenderer.sortingOrder;
		}

		/// <summary>
		/// Called from GardenBuilding3d.Execute; converts the 3D world position into this object's
		/// anchored 2D position.
		/// </summary>
		public void UpdatePosture(Transform src) {
			Vector3 vector3 = src.position;
			(this.transform as RectTransform).anchoredPosition = GardenUtils.Calculate2D(vector3);
		}

		/// <summary>
		/// Hit test in this object's local space against _eventTriggerRT. x must lie within half
		/// the width of its anchored x, and y must lie between half the height below its anchored y
		/// and that y. With anchor (0, 0) and size (64, 128), hits cover x -32..32 and y -64..0.
		/// </summary>
		public void OnClick(Action<GardenBuilding2d> onHitCallBack) {
			if (ableToDrag) return;

			//マウスによる当たり判定
			Vector3 mp = Input.mousePosition; //マウスのスクリーン座標(カメラのCanvasより上に表示されたUI)
			Vector2 localPos = new Vector2(); //カメラのCanvasの座標
			RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, mp, Camera.main, out localPos);

			if (_eventTriggerRT.anchoredPosition.x - _eventTriggerRT.sizeDelta.x * 0.5f <= localPos.x) {
				if (localPos.x <= _eventTriggerRT.anchoredPosition.x + _eventTriggerRT.sizeDelta.x * 0.5f) {
					if (_eventTriggerRT.anchoredPosition.y - _eventTriggerRT.sizeDelta.y * 0.5f <= localPos.y) {
						if (localPos.y <= _eventTriggerRT.anchoredPosition.y) {
							if (onHitCallBack != null) {
								onHitCallBack(this);
							}
						}
					}
				}
			} // マウスによる当たり判定 ここまで
		}

		public void OnBeginDrag() {
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.CATCH);
		}

		/// <summary>
		/// Uses the parent's space because anchoredPosition, which UpdatePosture writes and
		/// Calculate3D inverts, is measured in the parent.
		/// </summary>
		public void OnDrag() {
			if (!ableToDrag) return;

			//マウスによる当たり判定
			Vector3 mp = Input.mousePosition; //マウスのスクリーン座標(カメラのCanvasより上に表示されたUI)
			Vector2 localPos = new Vector2(); //カメラのCanvasの座標
			RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.parent as RectTransform, mp, Camera.main, out localPos);

			// Position and grid cells are updated before the callback, so the listener sees the
			// snapped state.
			Update3DPos(localPos);

			if (_onDragCallBack != null) {
				_onDragCallBack(this);
			}
		}

		/// <summary>
		/// Works like OnDrag, but also plays the release sound and notifies the drag-end listener.
		/// </summary>
		public void OnEndDrag() {
			if (!ableToDrag) return; 
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.RELEASE);
			//マウスによる当たり判定
			Vector3 mp = Input.mousePosition; //マウスのスクリーン座標(カメラのCanvasより上に表示されたUI)
			Vector2 localPos = new Vector2(); //カメラのCanvasの座標
			RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.parent as RectTransform, mp, Camera.main, out localPos);

			Update3DPos(localPos);

			if (_onDragEndCallBack != null) {
				_onDragEndCallBack(this);
			}
		}

		/// <summary>
		/// RoundPos snaps and clamps the raw converted position, so the grid cells computed next
		/// come from the snapped spot rather than from the pointer.
		/// </summary>
		public void Update3DPos(Vector2 pos) {
			Vector3 pos3d = GardenUtils.Calculate3D(pos);
			_gb3d.transform.position = pos3d;
			_gb3d.RoundPos();

			UpdateGridPos();
		}

		/// <summary>
		/// Walks col_x × col_y cells from the 3D local position, with x along +x and y along -z.
		/// Collision (2, 3) yields six cells in the order (0,0), (0,1), (0,2), (1,0) and so on, at
		/// index x * col_y + y.
		/// </summary>
		public void UpdateGridPos() {
			int col_x = Mathf.RoundToInt(_gardenObjectVO.collision.x);
			int col_y = Mathf.RoundToInt(_gardenObjectVO.collision.y);

			int gridCnt = 0;
			for (int x = 0; x < col_x; x++) {
				for(int y = 0; y < col_y; y++) {
					Vector2 grid = GardenUtils.CalculateGridFrom3D(_gb3d.transform.localPosition + new Vector3(x, 0.0f, -y));

					if (_grids.Count <= gridCnt) {
						_grids.Add(grid);
					} else {
						_grids[gridCnt] = grid;
					}
					gridCnt += 1;
				}
			}
		}

		/// <summary>
		/// Mirrors the sprite through the sign of the x scale while keeping its magnitude. The 3D
		/// object then reapplies collision and snapping, and the grid cells are refreshed from the
		/// result.
		/// </summary>
		public void UpdateReverse() {
			float scaleX = (!_gardenObjectVO.inversed) ? Mathf.Abs(this.transform.localScale.x) : -1.0f * Mathf.Abs(this.transform.localScale.x);
			this.transform.localScale = new Vector3(scaleX, 
													this.transform.localScale.y,
								 					this.transform.localScale.z);
			_gb3d.SetCollision(gardenObjectVO);
			_gb3d.RoundPos();

			UpdateGridPos();
		}
	} // GardenBuilding2d
}
