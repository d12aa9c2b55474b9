using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// A unit's skills (active abilities): which are set in which slot, unlocking slots, and
	/// learning or levelling skills with skill books.
	/// </summary>
	public class ActiveAbilityProxy : BaseProxy
	{
		public ActiveAbilityProxy()
		{
		}

		/// <summary>
		/// Saves the slot (position, 0 for none) and active flag of each of the unit's skills, as
		/// they were set on the unit.
		/// </summary>
		public void Create(UnitVO unitVO, Action callback)
		{
			JsonData abilities = new JsonData();
			abilities.SetJsonType(JsonType.Array);
			foreach (ActiveAbilityVO abilityVO in unitVO.active_abilities) {
				JsonData ability = new JsonData();
				ability["active_ability_code"] = abilityVO.active_ability_code;
				ability["position"] = abilityVO.position;
				ability["active"] = abilityVO.active;
				abilities.Add(ability);
			}
			JsonData param = new JsonData();
			param["active_abilities"] = abilities;

			loader.PostJSON("/api/units/" + unitVO.id + "/active_abilities.json", param, delegate(JsonData json) {
				// The set skills are built from the positions, which have changed.
				unitVO.ResetSettedActiveAbilityVOs();
				if (callback != null) { callback(); }
			});
		}

		/// <summary>
		/// Unlocks the skill slots the unit's grade has reached; the callback gets their positions.
		/// </summary>
		public void Unlock(UnitVO unitVO, Action<List<int>> callback)
		{
			List<int> positions = unitVO.able_unlock_pos;
			JsonData param = new JsonData();
			param["positions"] = JsonMapperExtension.ToJsonData(positions);

			loader.PostJSON("/api/units/" + unitVO.id + "/unlock_active_ability_positions.json", param, delegate(JsonData json) {
				unitVO.unlocked_active_ability_positions.AddRange(positions);
				if (callback != null) { callback(positions); }
			});
		}

		/// <summary>
		/// Unlocks the unit's next skill slot with one unlock ticket item; the callback gets the
		/// position unlocked.
		/// </summary>
		public void UnlockByItem(UnitVO unitVO, string itemCode, Action<List<int>> callback)
		{
			List<int> positions = unitVO.next_unlock_pos;
			JsonData param = new JsonData();
			param["item_code"] = itemCode;

			loader.PostJSON("/api/units/" + unitVO.id + "/unlock_active_ability_position_by_item.json", param, delegate(JsonData json) {
				App.proxy.inventoryProxy.ReduceItem(itemCode, 1);
				unitVO.unlocked_active_ability_positions.AddRange(positions);
				if (callback != null) { callback(positions); }
			});
		}

		/// <summary>
		/// Uses skill books (one item code per book used) on the unit: with a group code they level
		/// up the unit's skill of that group, with none the unit learns the books' skill. The reply's
		/// "active_ability" is the skill afterwards, which replaces the unit's skill of its group or
		/// is added; the callback gets it.
		/// </summary>
		public void UseBook(UnitVO unitVO, string groupCode, List<string> itemCodes, Action<ActiveAbilityVO> callback)
		{
			JsonData param = new JsonData();
			if (groupCode != null) {
				param["group_code"] = groupCode;
			}
			param["item_codes"] = JsonMapperExtension.ToJsonData(itemCodes);

			loader.PostJSON("/api/units/" + unitVO.id + "/use_skill_books.json", param, delegate(JsonData json) {
				itemCodes.ForEach(itemCode => App.proxy.inventoryProxy.ReduceItem(itemCode, 1));

				ActiveAbilityVO newAbilityVO = JsonUtility.FromJson<ActiveAbilityVO>(json["active_ability"].ToJson());
				int index = unitVO.active_abilities.FindIndex(a => a.master.group_code == newAbilityVO.master.group_code);
				if (index >= 0) {
					unitVO.active_abilities[index] = newAbilityVO;
				} else {
					unitVO.active_abilities.Add(newAbilityVO);
				}
				unitVO.ResetSettedActiveAbilityVOs();

				if (callback != null) { callback(newAbilityVO); }
			});
		}
	}
}
