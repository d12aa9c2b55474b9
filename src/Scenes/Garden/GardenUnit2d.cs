/*
 * Shows a garden unit as a 2D chip paired with a GardenUnit3d. UpdatePosture maps the 3D position
 * to 2D and plays the current animation in the given direction. Drags work the other way,
 * converting the pointer into a 3D position for the unit. Taps make the 3D unit surprised and show
 * a three-second speech balloon, voiced when the chosen line has a label. StartMoving,
 * UpdateMoving and EndMoving sway the chip from a top pivot while it is held and restore it
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Sound;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.Garden
{
	/// <summary>
	/// Garden unit2d.
	/// </summary>
	public class GardenUnit2d : GardenObject2d
	{
		[SerializeField]
		private GameObject _commentBalloon;

		[SerializeField]
		private RectTransform _chipParent;

		private GardenUnit3d _gu3d;
		private ChipController _chip;
		/// <summary>
		/// _animCmd, _direction and _inverse hold the last played state that GotoAndPlay compares
		/// against; UpdatePosture reuses _loop and _inverse.
		/// </summary>
		private string _animCmd;
		private bool _loop;
		private bool _inverse;
		private GardenUnit3d.Direction _direction;
		private bool _isDrag;
		private Action<GardenUnit2d> _onEndDrag;
		private UnitVO _unitVO;
		/// <summary>
		/// コメント表示用IEnumerator.
		/// </summary>
		private IEnumerator _showMarkEnumerator = null;

		/// <summary>
		/// つかんでいる秒数.
		/// </summary>
		private float _movingSec;

		public RectTransform chipParent { get { return _chipParent; } }

		public GardenUnit3d gu3d { get { return _gu3d; } }

		public bool isDrag { get { return _isDrag; } }

		public UnitVO unitVO { get { return _unitVO; } }

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="gu3d">Gu3d.</param>
		public void Initialize(GardenUnit3d gu3d, UnitVO unitVO, Action<GardenUnit2d> onEndDrag)
		{
			_gu3d = gu3d;
			_onEndDrag = onEndDrag;
			_animCmd = "walk";
			_unitVO = unitVO;

			// The chip prefab is taken from the loader's asset map under chip_path, which
			// GardenSceneController queued before the scene loaded, and is created under
			// _chipParent.
			_chip = ChipController.Create((GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[unitVO.chip_path], _chipParent, 0.75f, true, "wait_normal_1");
			_chip.gameObject.AddComponent<RectTransform>();
		}

		public override void Execute()
		{
		}

		public override void SetSortingOrder(int sortingOrder)
		{
			_chip.SetSortingGroup("GardenObject", sortingOrder);
		}

		/// <summary>
		/// 姿勢更新.
		/// </summary>
		/// <param name="src">Source.</param>
		/// <param name="direction">Direction.</param>
		public void UpdatePosture(Transform src, GardenUnit3d.Direction direction)
		{
			// Calculate2D maps the 3D world position to a 2D position, and the stored loop and
			// inverse settings are reused with the new direction.
			transform.localPosition = GardenUtils.Calculate2D(src.position);
			GotoAndPlay(_animCmd, direction, _loop, _inverse);
		}

		/// <summary>
		/// 指定したアニメーションを指定した方向から再生.
		/// </summary>
		/// <param name="animCmd">Animation cmd.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		public void GotoAndPlay(string animCmd, bool loop, bool inverse = false)
		{
			// Keeps the current facing direction.
			GotoAndPlay(animCmd, _direction, loop, inverse);
		}

		/// <summary>
		/// 指定したアニメーションを指定した方向で再生.
		/// </summary>
		/// <param name="animCmd">Animation cmd.</param>
		/// <param name="direction">Direction.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		private void GotoAndPlay(string animCmd, GardenUnit3d.Direction direction, bool loop, bool inverse = false)
		{
			// The chip replays only when the direction, command or inverse changed. Loop is not
			// compared, so a call that differs only in loop does nothing.
			if (_direction == direction &&
			    _animCmd == animCmd &&
			    _inverse == inverse)
			{
				return;
			}

			_chip.Play(animCmd, loop, null, inverse);

			// Any direction other than RIGHT turns the chip left.
			if (direction == GardenUnit3d.Direction.RIGHT)
			{
				_chip.TurnRight();
			}
			else
			{
				_chip.TurnLeft();
			}

			_animCmd = animCmd;
			_direction = direction;
			_loop = loop;
			_inverse = inverse;
		}

		public void OnClick()
		{
			// Clicks are ignored while dragging, including the frame in which OnEndDrag runs,
			// because _isDrag is cleared a frame later.
			if (_isDrag)
			{
				return;
			}

			_gu3d.StartSurprising();
			ShowComment();
		}

		/// <summary>
		/// 吹き出し処理.
		/// </summary>
		private void ShowComment()
		{
			// Only one balloon runs at a time. The field is set before any voice load starts and
			// cleared when the balloon closes, so taps in between do nothing.
			if (_showMarkEnumerator != null)
			{
				return;
			}

			// Candidates are ROOM voice lines whose kind_code matches this unit's unit_code; a
			// unit with none shows no balloon.
			List<VoiceMasterVO> voiceMasterVOs = MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.ROOM && a.kind_code == _unitVO.unit_code).ToList();
			if (voiceMasterVOs.Count == 0)
			{
				return;
			}

			VoiceMasterVO voiceMasterVO = voiceMasterVOs.Random();

			_showMarkEnumerator = ShowCommentOperation(voiceMasterVO);
			// With a non-empty label the voice bundle is loaded first, and the balloon starts
			// together with the voice; otherwise the balloon shows silently at once.
			if (!string.IsNullOrEmpty(voiceMasterVO.label))
			{
				SceneLoader.Instance.LoadAssetBundleAsync(voiceMasterVO.voice_path, (asset) =>
				{
					SoundManager.Instance.PlayVoice(((GameObject)asset).GetComponent<VoiceData>());
					StartCoroutine(_showMarkEnumerator);
				});
			}
			else
			{
				StartCoroutine(_showMarkEnumerator);
			}
		}

		private IEnumerator ShowCommentOperation(VoiceMasterVO voiceMaster)
		{
			// The player-name placeholder is replaced with the player's name. The balloon stays
			// for 3 seconds, then the field is cleared so another comment can start.
			_commentBalloon.FindDeep("Text").GetComponent<Text>().text = voiceMaster.message.Replace(GameInfoVO.PLAYER_NAME_REPLACEMENT, App.core.playerVO.name);
			_commentBalloon.SetActive(true);
			yield return new WaitForSeconds(3.0f);
			_commentBalloon.SetActive(false);
			StopCoroutine(_showMarkEnumerator);
			_showMarkEnumerator = null;
		}

		/// <summary>
		/// 指定の場所で、指定したアクションが再生できるか.
		/// </summary>
		/// <returns>The to animation.</returns>
		/// <param name="spot">Spot.</param>
		public bool AbleToAnimation(GardenPlaceSpot spot)
		{
			// A null spot places no constraint.
			if (spot == null)
			{
				return true;
			}

			// Each action needs its animation to exist in the chip. MUSIC shares dance_1 and
			// KEYBOARD shares dance_2, while NONE and unlisted actions are always allowed.
			switch (spot.gb3d.gardenObjectVO.action)
			{
			case GardenObjectVO.ACTION.NONE:
				return true;
			case GardenObjectVO.ACTION.SIT:
				return _chip.ExistAnimName("sit");
			case GardenObjectVO.ACTION.SLEEP:
				return _chip.ExistAnimName("sleep");
			case GardenObjectVO.ACTION.DANCE_1:
			case GardenObjectVO.ACTION.MUSIC:
				return _chip.ExistAnimName("dance_1");
			case GardenObjectVO.ACTION.DANCE_2:
			case GardenObjectVO.ACTION.KEYBOARD:
				return _chip.ExistAnimName("dance_2");
			case GardenObjectVO.ACTION.BATH:
				return _chip.ExistAnimName("bath");
			default:
				return true;
			}
		}

		/// <summary>
		/// つかみ始めたときの処理.
		/// </summary>
		public void StartMoving()
		{
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.CATCH);

			// The pivot and anchors move to the top centre, so the sway in UpdateMoving swings the
			// chip around its top edge.
			_chipParent.pivot = new Vector2(0.5f, 1);
			_chipParent.anchorMax = new Vector2(0.5f, 1);
			_chipParent.anchorMin = new Vector2(0.5f, 1);
			_movingSec = 0;
		}

		/// <summary>
		/// つかんでいる最中の処理.
		/// </summary>
		public void UpdateMoving()
		{
			// The chip swings up to 15 degrees either way as a sine of the seconds held: 15 at
			// about 1.57 s, 0 at about 3.14 s and -15 at about 4.71 s.
			float z = Mathf.Sin(_movingSec) * 15;
			_chipParent.localRotation = Quaternion.Euler(Vector3.forward * z);
			_movingSec += Time.deltaTime;
		}

		/// <summary>
		/// つかみ終わったときの処理.
		/// </summary>
		public void EndMoving()
		{
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.RELEASE);
			_chipParent.localRotation = Quaternion.Euler(Vector3.zero);
			
			// Restores the bottom-centre pivot and anchors with zero rotation, undoing
			// StartMoving.
			_chipParent.pivot = new Vector2(0.5f, 0);
			_chipParent.anchorMax = new Vector2(0.5f, 0);
			_chipParent.anchorMin = new Vector2(0.5f, 0);
			_movingSec = 0;
		}

		public void OnBeginDrag()
		{
			// The 3D unit leaves its jail state and switches to transporting before the drag flag
			// is set.
			_gu3d.EndInJail();
			_gu3d.StartTransporting();
			_isDrag = true;
		}

		public void OnDrag()
		{
			Vector3 mousePos = Input.mousePosition;
			Vector2 local;
			// The mouse position is converted into the parent rect's local space through the main
			// camera, then mapped onto the 3D unit.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, mousePos, Camera.main, out local);
			Update3DPos(local);
		}

		public void OnEndDrag()
		{
			Vector3 mousePos = Input.mousePosition;
			Vector2 local;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, mousePos, Camera.main, out local);
			Update3DPos(local);
			_gu3d.EndTransporting();

			// Clearing _isDrag a frame later keeps a click that arrives right after the drag from
			// reaching OnClick.
			Utils.NextFrameCall(()=>
				{
					_isDrag = false;
				});

			if (_onEndDrag != null)
			{
				// The owner's callback receives this unit after the 3D unit has stopped
				// transporting.
				_onEndDrag(this);
			}
		}

		/// <summary>
		/// Update3s the D position.
		/// </summary>
		/// <param name="anchoredPos">Anchored position.</param>
		public void Update3DPos(Vector2 anchoredPos)
		{
			// Calculate3D maps the 2D point into world space, and RoundPos then adjusts the 3D
			// unit's position.
			_gu3d.transform.position = GardenUtils.Calculate3D(anchoredPos);
			_gu3d.RoundPos();
		}
	}
}
