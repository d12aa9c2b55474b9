/*
 * Posts avatar and ability changes for one unit through the shared loader. Each success delegate
 * brings the cached unit list in App.core up to date before it calls the caller's callback, so the
 * callback sees the new state.
 */
namespace Jalriren.Proxy {
	using System;
	using System.Collections.Generic;
	using Jalriren.Core;
	using Jalriren.Util;
	using Jalriren.VO;
	using LitJson;

	public class AvatarProxy : BaseProxy{
		public AvatarProxy() {
		}

		public void SetAbilities(int unit_id, List<int> active_ability_codes, Action callback, AppLoader.ErrorCallback errorCallback = null){
			var json = new JsonData();
			json["unit_id"] = unit_id;
			json["active_ability_codes"] = JsonMapperExtension.ToJsonData(active_ability_codes);
			// The response body is not read. Instead, the cached unit with this id has its chosen
			// active abilities reset before the callback runs.
			loader.PostJSON("/api/avatars/active_abilities.json", json, delegate (JsonData obj) {
				UnitVO unit = App.core.unitVOs.Find(a => a.id == unit_id);
				unit.ResetSettedActiveAbilityVOs();
				callback();
			}, errorCallback);
		}

		public void SetAvatar(int unit_id, int avatar_id, Action callback, AppLoader.ErrorCallback errorCallback = null){
			var json = new JsonData();
			json["unit_id"] = unit_id;
			loader.PostJSON("/api/avatars/"+avatar_id+"/equip", json, delegate(JsonData obj) {
				UpdateUnitVO(obj);
				callback();
			}, errorCallback);
		}

		public void ResetAvatar(int unit_id, Action callback, AppLoader.ErrorCallback errorCallback = null){
			var json = new JsonData();
			json["unit_id"] = unit_id;
			loader.PostJSON("/api/avatars/unequip", json, delegate (JsonData obj) {
				UnitVO unit = UpdateUnitVO(obj);
				// The server response is merged into the cache first, and then avatar_id is forced
				// to 0 on the cached unit.
				unit.avatar_id = 0;
				callback();
			}, errorCallback);
		}
	}
}
