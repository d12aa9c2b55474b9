/*
 * Saves the player's guardian unit assignments, either as chosen by the caller or as picked by the
 * server's recommendation. In both paths, App.core.playerVO.guardian_base is written only after
 * the server succeeds.
 */
using System;
using Jalriren.Core;
using LitJson;
using Jalriren.VO;
using Jalriren.Util;

namespace Jalriren.Proxy
{
	public class GuardianProxy : BaseProxy
	{
		public GuardianProxy ()
		{
		}

		public void SetUnits(GuardianBaseVO guardianBaseVO, Action callback){
			JsonData param = new JsonData ();
			param ["offense_unit_id"] = guardianBaseVO.offense_unit_id;
			param ["defense_unit_id"] = guardianBaseVO.defense_unit_id;
			param ["magic_offense_unit_id"] = guardianBaseVO.magic_offense_unit_id;
			param ["magic_defense_unit_id"] = guardianBaseVO.magic_defense_unit_id;
			param ["attr1_resistance_unit_id"] = guardianBaseVO.attr1_resistance_unit_id;
			param ["attr10_resistance_unit_id"] = guardianBaseVO.attr10_resistance_unit_id;
			param ["attr11_resistance_unit_id"] = guardianBaseVO.attr11_resistance_unit_id;
			param ["attr12_resistance_unit_id"] = guardianBaseVO.attr12_resistance_unit_id;
			param ["attr20_resistance_unit_id"] = guardianBaseVO.attr20_resistance_unit_id;
			param ["attr21_resistance_unit_id"] = guardianBaseVO.attr21_resistance_unit_id;

			// hp_unit_ids is sent as a JSON array, while each other slot is sent as a single id.
			param ["hp_unit_ids"] = guardianBaseVO.hp_unit_ids.ToJsonData();

			loader.PostJSON ("/api/guardians/set_units.json", param, json => {
				// The object that was sent is stored as guardian_base; the response body is not
				// read.
				App.core.playerVO.guardian_base = guardianBaseVO;
				if(callback != null) callback();
			});
		}

		public void SetRecommendedUnits(Action<GuardianBaseVO> callback){
			// The server chooses the units, and its reply is decoded into a new GuardianBaseVO.
			// That object is stored before the optional callback receives it.
			loader.PostJson<GuardianBaseVO>("/api/guardians/set_recommended_units.json", null, new AppLoader.CallbackMsgPack<GuardianBaseVO> (newGuardianBaseVO => {
				App.core.playerVO.guardian_base = newGuardianBaseVO;
				if(callback != null) callback(newGuardianBaseVO);
			}));
		}

	}
}
