/*
 * Shows the detail panel for one guardian slot and writes the chosen unit into that slot of the
 * guardian data. The panel runs in one of two modes, set by ShowAsStatusGuardian or
 * ShowAsAttrRegistGuardian: a plain status such as HP or offence, or an attribute resistance shown
 * as a percentage. Initialize has to come first, because both Show methods read the garden totals.
 * A Show call has to come before UpdateUnit or OnClickDeployButton, which branch on the mode, kind
 * and guardian it stores. UpdateUnit swaps the unit being previewed, and OnClickDeployButton
 * commits it to the guardian and then raises the deploy callback.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GardenUnitIcon : Scenes.Shared.Icon.UnitIcon
{
}

namespace Scenes.Garden.GardianDeploy
{
	public class DeployedGuardianUnitDetailInfo : MonoBehaviour
	{
		private Action _onDeploy;
		private UnitVO _unitVO;
		private GardenVO _gardenVO;
		private GuardianBaseVO _guardianBaseVO;
		private float _roomStatus;
		private bool _showAsStatus;
		/// <summary>
		/// The entry of hp_unit_ids this panel edits. It is set through SetHpIndex and read only
		/// when the status kind is HP.
		/// </summary>
		private int _hpIndexInList;
		private StatusVO.KIND _kind;
		private StatusVO.ATTR_REGIST_KIND _attrRegist;

		[SerializeField]
		private DeployedUnitListItem _unitListItem;

		[SerializeField]
		private Text _descriptionText;

		[SerializeField]
		private RawImage _statusTitleImage;

		[SerializeField]
		private Text _attrRegistText;

		[SerializeField]
		private RectTransform _valueRt;

		[SerializeField]
		private GameObject _percentGO;

		public void Initialize(GardenVO gardenVO, Action onDeploy)
		{
			_gardenVO = gardenVO;
			_onDeploy = onDeploy;
		}

		public void ShowAsStatusGuardian(UnitVO unitVO, GuardianBaseVO guardianBaseVO, StatusVO.KIND statusKind, Texture2D statusTitleTexture)
		{
			_showAsStatus = true;
			_kind = statusKind;
			_guardianBaseVO = guardianBaseVO;

			// Status mode keeps the room total unscaled, unlike the resistance mode, which
			// multiplies by 0.1.
			_roomStatus = (float)_gardenVO.totalStatus.GetStatus(statusKind);

			UpdateUnit(unitVO);

			//ユニットのアイコンのロールは常に表示させていこう
			_unitListItem.SetStatusRoleIcon(statusKind);

			//ガーディアンの下の説明テキストのセット
			SetDescription(StatusVO.GetStatusGuardianRoleLabel(statusKind), StatusVO.GetStatusLabel(statusKind));

			_statusTitleImage.gameObject.SetActive(true);
			_statusTitleImage.texture = statusTitleTexture;
			
			_attrRegistText.gameObject.SetActive(false);

			// Value position and percent sign differ per mode, and each Show method sets its own
			// pair. A mode switch therefore relies on the Show call to reset both.
			_valueRt.anchoredPosition = new Vector2(-22.4f, 10.7f);
			_percentGO.SetActive(false);

			this.gameObject.SetActive(true);
		}

		public void SetHpIndex(int index)
		{
			_hpIndexInList = index;
		}

		public void ShowAsAttrRegistGuardian(UnitVO unitVO, GuardianBaseVO guardianBaseVO, StatusVO.ATTR_REGIST_KIND attrRegistKind)
		{
			_showAsStatus = false;
			_attrRegist = attrRegistKind;
			_guardianBaseVO = guardianBaseVO;

			// Uses the same 0.1 scaling as the resistance list, so a stored 80 gives a room bonus
			// of 8.
			_roomStatus = (float)_gardenVO.totalStatus.GetAttrRegistStatus(attrRegistKind) * 0.1f;

			UpdateUnit(unitVO);

			//ユニットのアイコンのロールは常に表示させていこう
			_unitListItem.SetAttrRegistRoleIcon(attrRegistKind);

			//ガーディアンの下の説明テキストのセット
			SetDescription(StatusVO.GetAttrRegistGuardianRoleLabel(attrRegistKind), StatusVO.GetAttrRegistStatusLabel(attrRegistKind));

			_statusTitleImage.gameObject.SetActive(false);
			
			_attrRegistText.gameObject.SetActive(true);
			_attrRegistText.text = StatusVO.GetAttrRegistStatusLabel(attrRegistKind);

			_valueRt.anchoredPosition = new Vector2(-36.3f, 10.7f);
			_percentGO.SetActive(true);

			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// Recomputes the unit's own value for the current mode and kind, then passes it with the
		/// stored room value to the list item. A null unit turns the item into an empty, deployable
		/// slot that shows only the room value.
		/// </summary>
		public void UpdateUnit(UnitVO unitVO)
		{
			_unitVO = unitVO;

			//ユニット単体での該当ステータスの値
			var unitValue = 0f;
			if (_unitVO != null)
			{
				unitValue = _showAsStatus ? unitVO.statusVO.GetStatus(_kind) : (float)unitVO.statusVO.GetAttrRegistStatus(_attrRegist) * 0.1f;
			}

			//空のユニットなら
			if (unitVO == null)
			{
				_unitListItem.SetAsEmptyUnit(DeployedUnitListItem.EMPTY_UNIT_STATE.ABLE_TO_DEPLOY, _roomStatus, _showAsStatus);
			}
			else
			{
				_unitListItem.SetUnit(unitVO, unitValue, _roomStatus, _showAsStatus);
			}
		}

		public void SetDescription(string roleName, string statusName)
		{
			_descriptionText.text = roleName + "に任命した魔神の" + statusName + "と、\nルームに置いた家具の補正値によって、\n魔導戦におけるガーディアンの" + statusName + "が決まります。";
		}

		//ガーディアンに魔神を配置する時押されるボタン
		public void OnClickDeployButton()
		{
			// A null unit gives id 0, so the assignment below empties the selected slot. Before
			// that, every single slot and every HP entry holding this id is reset to 0, which
			// leaves the unit in at most one of these slots. For example, moving a unit from
			// defence to offence first clears defence.
			var id = _unitVO != null ? _unitVO.id : 0;

			//先に(false = 0)全ての配置されている物から除いておく
			if (_guardianBaseVO.offense_unit_id == id)
			{
				_guardianBaseVO.offense_unit_id = 0;
			}

			if (_guardianBaseVO.defense_unit_id == id)
			{
				_guardianBaseVO.defense_unit_id = 0;
			}

			if (_guardianBaseVO.magic_offense_unit_id == id)
			{
				_guardianBaseVO.magic_offense_unit_id = 0;
			}

			if (_guardianBaseVO.magic_defense_unit_id == id)
			{
				_guardianBaseVO.magic_defense_unit_id = 0;
			}

			// HP can hold several units, so each list entry equal to the id is reset.
			for (int i = 0; i < _guardianBaseVO.hp_unit_ids.Count; ++i)
			{
				if (_guardianBaseVO.hp_unit_ids[i] == id)
				{
					_guardianBaseVO.hp_unit_ids[i] = 0;
				}
			}

			if (_guardianBaseVO.attr1_resistance_unit_id == id)
			{
				_guardianBaseVO.attr1_resistance_unit_id = 0;
			}

			if (_guardianBaseVO.attr10_resistance_unit_id == id)
			{
				_guardianBaseVO.attr10_resistance_unit_id = 0;
			}

			if (_guardianBaseVO.attr11_resistance_unit_id == id)
			{
				_guardianBaseVO.attr11_resistance_unit_id = 0;
			}

			if (_guardianBaseVO.attr12_resistance_unit_id == id)
			{
				_guardianBaseVO.attr12_resistance_unit_id = 0;
			}

			if (_guardianBaseVO.attr20_resistance_unit_id == id)
			{
				_guardianBaseVO.attr20_resistance_unit_id = 0;
			}

			if (_guardianBaseVO.attr21_resistance_unit_id == id)
			{
				_guardianBaseVO.attr21_resistance_unit_id = 0;
			}

			// Writes the id into the one slot that matches the mode and kind this panel was opened
			// with. A kind with no case here writes nothing.
			if (_showAsStatus)
			{
				switch (_kind)
				{
					case StatusVO.KIND.HP:
						// Pads the HP list with empty 0 entries until the index exists. With a
						// count of 1 and index 2, two zeros are added, and entry 2 then takes the
						// id.
						while (_guardianBaseVO.hp_unit_ids.Count <= _hpIndexInList)
						{
							_guardianBaseVO.hp_unit_ids.Add(0);
						}
						_guardianBaseVO.hp_unit_ids[_hpIndexInList] = id;
						break;
					case StatusVO.KIND.PHYSICAL_OFFENCE:
						_guardianBaseVO.offense_unit_id = id;
						break;
					case StatusVO.KIND.PHYSICAL_DEFENCE:
						_guardianBaseVO.defense_unit_id = id;
						break;
					case StatusVO.KIND.MAGICAL_OFFENCE:
						_guardianBaseVO.magic_offense_unit_id = id;
						break;
					case StatusVO.KIND.MAGICAL_DEFENCE:
						_guardianBaseVO.magic_defense_unit_id = id;
						break;
				}
			}
			else
			{
				switch (_attrRegist)
				{
					case StatusVO.ATTR_REGIST_KIND.PHYSICAL:
						_guardianBaseVO.attr1_resistance_unit_id = id;
						break;
					case StatusVO.ATTR_REGIST_KIND.FIRE:
						_guardianBaseVO.attr10_resistance_unit_id = id;
						break;
					case StatusVO.ATTR_REGIST_KIND.WATER:
						_guardianBaseVO.attr11_resistance_unit_id = id;
						break;
					case StatusVO.ATTR_REGIST_KIND.WIND:
						_guardianBaseVO.attr12_resistance_unit_id = id;
						break;
					case StatusVO.ATTR_REGIST_KIND.LIGHT:
						_guardianBaseVO.attr20_resistance_unit_id = id;
						break;
					case StatusVO.ATTR_REGIST_KIND.DARK:
						_guardianBaseVO.attr21_resistance_unit_id = id;
						break;
				}
			}

			// The callback runs only after the guardian data has changed, so listeners see the new
			// assignment.
			if(_onDeploy != null)
			{
				_onDeploy();
			}
		}
	}
}
