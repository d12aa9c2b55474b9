/*
 * Drives one guardian slot in a list. It shows either a unit with its loaded chip model and total
 * value, or an empty slot in one of three states, and it turns a tap into a callback. One of the
 * two Initialize methods stores the click callback, and the matching Set…RoleIcon call stores the
 * kind that is passed back on click. SetUnit and SetAsEmptyUnit both destroy the chip children and
 * dispose the pending chip load before changing the content.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden.GardianDeploy
{
	public class DeployedUnitListItem : MonoBehaviour
	{
		public enum EMPTY_UNIT_STATE
		{
			ABLE_TO_DEPLOY,
			NOT_SET_PRE_SLOT,
			LOCKED
		}


		[SerializeField]
		private GameObject _addButtonGO;

		[SerializeField]
		private GameObject _circleEffect;

		[SerializeField]
		private GameObject _lockGO;

		[SerializeField]
		private GameObject _releaseMentionGO;

		[SerializeField]
		private Transform _chipParent;

		[SerializeField]
		private UnderChipRankBase _base;

		[SerializeField]
		private Shared.Icon.GuardianIcon _icon;

		[SerializeField]
		private ImageNum _totalStatus;

		[SerializeField]
		private Text _roomStatus;

		[SerializeField]
		private Scenes.Shared.UnitList.UnitSortBalloon.TYPE _sortType;

		/// <summary>
		/// Handle of the chip load in flight. It is kept so the next SetUnit or SetAsEmptyUnit can
		/// dispose it.
		/// </summary>
		private IDisposable _loadingCallBack;
		private UnitVO _unitVO;

		//ステータスボタンのものかそうでないか
		private StatusVO.KIND _kind;
		private Action<UnitVO, StatusVO.KIND, Scenes.Shared.UnitList.UnitSortBalloon.TYPE> _onClickAsStatus;
		private ChipController _chip;
		private StatusVO.ATTR_REGIST_KIND _attrRegistKind;
		private Action<UnitVO, StatusVO.ATTR_REGIST_KIND, Scenes.Shared.UnitList.UnitSortBalloon.TYPE> _onClickAsAttrRegist;


		//ステータス上げるときのボタンに登録するイベント
		public void InitializeAsStatus(Action<UnitVO,StatusVO.KIND, Scenes.Shared.UnitList.UnitSortBalloon.TYPE> onClickAsStatus)
		{
			_onClickAsStatus = onClickAsStatus;
		}

		//属性耐性のガーディアンみたいな感じ
		public void InitializeAsAttrRegist(Action<UnitVO,StatusVO.ATTR_REGIST_KIND, Scenes.Shared.UnitList.UnitSortBalloon.TYPE> onClickAsAttrRegist)
		{
			_onClickAsAttrRegist = onClickAsAttrRegist;
		}

		/// <summary>
		/// The -1 defaults mean no values: any negative value, or a missing number or label
		/// component, leaves the value display untouched. In status mode both parts are truncated
		/// to int and added, so 12.7 and 3.9 show as 15. In resistance mode the float sum is shown,
		/// and the room label gets one decimal and a percent sign, so 2.5 reads as 2.5%.
		/// </summary>
		public void SetUnit(UnitVO unitVO, float unitStatusValue = -1, float roomStatusValue = -1, bool isStatusValue = true)
		{
			_unitVO = unitVO;
			if (_totalStatus != null && _roomStatus != null && unitStatusValue >= 0 && roomStatusValue >= 0)
			{
				if (isStatusValue)
				{
					_totalStatus.CreateNum((int)unitStatusValue + (int)roomStatusValue);
				}
				else
				{
					_totalStatus.CreatefloatNum(unitStatusValue + roomStatusValue, ImageNum.ALIGNMENT.RIGHT, 0, 1);
				}
				_roomStatus.text = "(ルーム補正+" + (isStatusValue ? roomStatusValue + ")" : roomStatusValue.ToString("F1") + "%)");
			}

			_base.Set(unitVO);

			_chip = null;
			this._chipParent.DestroyAllChild();
			DisposeLoadingCallback();
			_loadingCallBack = SceneLoader.Instance.LoadAssetBundleAsync(unitVO.chip_path, (o) =>
			{
				_loadingCallBack = null;
				// The result may arrive after this object was destroyed or after the slot was
				// emptied. Unity's null comparison covers a destroyed component, and in those
				// cases the loaded asset is dropped.
				if (this == null || !this.gameObject || _unitVO == null || o == null)
				{
					return;
				}
				var go = (GameObject)GameObject.Instantiate(o);

				_chip = go.GetComponent<ChipController>();
				if(_chip != null)
				{
					_chip.transform.SetParent(_chipParent, false);
					_chip.Initialize(_unitVO);
					_chip.StartSpawnAnimation();
				}
			});

			// A filled slot hides only the add button and circle effect; the lock object keeps its
			// state.
			if (_addButtonGO != null)
			{
				_addButtonGO.SetActive(false);
			}

			if(_circleEffect != null)
			{
				_circleEffect.SetActive(false);
			}
		}

		public void SetStatusRoleIcon(StatusVO.KIND kind)
		{
			_kind = kind;

			if (_icon != null)
			{
				_icon.SetStatusGuardianRole(kind);
			}
		}

		public void SetAttrRegistRoleIcon(StatusVO.ATTR_REGIST_KIND kind)
		{
			_attrRegistKind = kind;

			if (_icon != null)
			{
				_icon.SetAttrRegistGuardianRole(kind);
			}
		}

		/// <summary>
		/// Clears the unit and chip, then sets the three indicators by state. ABLE_TO_DEPLOY shows
		/// the add button and circle effect, LOCKED shows only the lock, and NOT_SET_PRE_SLOT shows
		/// none. OnClick reads these objects to decide what a tap does.
		/// </summary>
		public void SetAsEmptyUnit(EMPTY_UNIT_STATE emptyState ,float roomStatusValue = 0, bool isStatusValue = true)
		{
			_unitVO = null;

			_chip = null;
			this._chipParent.DestroyAllChild();
			DisposeLoadingCallback();

			switch (emptyState)
			{
				case EMPTY_UNIT_STATE.ABLE_TO_DEPLOY:
					if (_addButtonGO != null)
					{
						_addButtonGO.SetActive(true);
					}

					if(_circleEffect != null)
					{
						_circleEffect.SetActive(true);
					}

					if (_lockGO != null)
					{
						_lockGO.SetActive(false);
					}

					break;

				case EMPTY_UNIT_STATE.NOT_SET_PRE_SLOT:
					if (_addButtonGO != null)
					{
						_addButtonGO.SetActive(false);
					}

					if(_circleEffect != null)
					{
						_circleEffect.SetActive(false);
					}

					if (_lockGO != null)
					{
						_lockGO.SetActive(false);
					}

					break;

				case EMPTY_UNIT_STATE.LOCKED:
					if (_addButtonGO != null)
					{
						_addButtonGO.SetActive(false);
					}

					if(_circleEffect != null)
					{
						_circleEffect.SetActive(false);
					}

					if (_lockGO != null)
					{
						_lockGO.SetActive(true);
					}

					break;
			}

			if (_totalStatus != null && _roomStatus != null)
			{
				_totalStatus.CreatefloatNum(roomStatusValue, ImageNum.ALIGNMENT.RIGHT, 0, 1);
				// Unlike SetUnit, the room value here uses default float formatting in both modes,
				// and the total shows the room value alone.
				_roomStatus.text = "(ルーム補正+" + roomStatusValue + (isStatusValue ? ")" : "%)");
			}

			// An empty slot resets the rank base to the white grade.
			_base.Set(EnhancementGradeMasterVO.SOUL_GRADE_COLOR.WHITE);
		}

		public void SetMention(bool mention)
		{
			if (_releaseMentionGO != null)
			{
				_releaseMentionGO.SetActive(mention);
			}
		}

		/// <summary>
		/// Does nothing while no chip is loaded or the slot is empty.
		/// </summary>
		public void AlphaFadeOutChip()
		{
			if (_chip == null)
			{
				return;
			}

			_chip.StartFadeOut();
		}

		/// <summary>
		/// A tap on an empty slot goes through only when the slot is deployable. A locked slot
		/// shows the rank message, and an empty slot with the add button hidden does nothing.
		/// Otherwise the status callback wins over the resistance callback if both were set. The
		/// stored kind and sort type go out with the unit, which is null for an empty slot.
		/// </summary>
		public void OnClick()
		{
			//解放前
			if (_lockGO != null && _lockGO.activeSelf && _unitVO == null )
			{
				ShortMessage.Show("プレイヤーランクを上げることで解放されます");
				return;
			}

			if (_addButtonGO != null && !_addButtonGO.activeSelf && _unitVO == null )
			{
				return;
			}

			if (_onClickAsStatus != null)
			{
				_onClickAsStatus(_unitVO, _kind, _sortType);
			}
			else if (_onClickAsAttrRegist != null)
			{
				_onClickAsAttrRegist(_unitVO, _attrRegistKind, _sortType);
			}
		}



		private void DisposeLoadingCallback()
		{
			if (_loadingCallBack != null)
			{
				_loadingCallBack.Dispose();
				_loadingCallBack = null;
			}
		}
	}
}
