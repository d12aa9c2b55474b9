/*
 * Fetches and builds hunting state from server JSON. Load reads the "hunting" sub-object together
 * with the separate next-status and next-huntable fields. Supply posts an amount and builds the
 * HuntingVO from the whole response. Both route through BuildHuntingVO, which also builds the
 * nested messages and units lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Proxy
{
	public class HuntingProxy : BaseProxy
	{
		public void Load(Action<HuntingVO, int> callback)
		{
			loader.GetJSON("/api/huntings.json", null, (json) => {
				HuntingVO huntingVO = BuildHuntingVO(json["hunting"]);

				// next_status defaults to 0 when it is absent or null.
				int nextStatus = 0;
				if (json.Keys.Contains ("next_status") && json["next_status"] != null) {
					nextStatus = (int)json["next_status"];
				}
				if (json.Keys.Contains ("next_huntable_at") && json["next_huntable_at"] != null) {
					huntingVO.next_huntable_at = DateTime.Parse(json["next_huntable_at"].ToString());
				} else {
					// DateTime.MinValue is used when no next_huntable_at time comes back.
					huntingVO.next_huntable_at = DateTime.MinValue;
				}
				// The callback is invoked without a null check.
				callback(huntingVO, nextStatus);
			});
		}

		public void Supply(int amount, Action<HuntingVO> callback)
		{
			JsonData param = new JsonData();
			param["amount"] = amount;
			loader.PostJSON ("/api/huntings/supply.json", param, (json) => {
				HuntingVO huntingVO = BuildHuntingVO(json);
				callback(huntingVO);
			});
		}

		public HuntingVO BuildHuntingVO(JsonData json)
		{
			HuntingVO huntingVO = new HuntingVO();

			json2vo(huntingVO, json);

			// The messages and units lists are replaced only when their keys are present and not
			// null. Otherwise they keep whatever the new HuntingVO starts with.
			if (json.Keys.Contains ("messages") && json["messages"] != null) {
				List<HuntingMessageVO> messageVOs = BuildHuntingMessageVOs(json["messages"]);
				huntingVO.messages = messageVOs;
			}

			if (json.Keys.Contains ("units") && json["units"] != null) {
				List<HuntingUnitVO> unitVOs = BuildHuntingUnitVOs(json["units"]);
				huntingVO.units = unitVOs;
			}
			return huntingVO;
		}

		public List<HuntingMessageVO> BuildHuntingMessageVOs(JsonData json)
		{
			List<HuntingMessageVO> messageVOs = new List<HuntingMessageVO>();

			for (int i = 0; i < json.Count; ++i) {
				HuntingMessageVO messageVO = BuildHuntingMessageVO(json[i]);
				messageVOs.Add(messageVO);
			}
			return messageVOs;
		}

		public HuntingMessageVO BuildHuntingMessageVO(JsonData json)
		{
			HuntingMessageVO questMessageVO = new HuntingMessageVO ();
			json2vo (questMessageVO, json);

			// published_at is parsed with DateTime.Parse whenever the key exists.
			if (json.Keys.Contains ("published_at")) {
				questMessageVO.published_at = DateTime.Parse(json["published_at"].ToString());
			}
			return questMessageVO;
		}

		public List<HuntingUnitVO> BuildHuntingUnitVOs(JsonData json)
		{
			List<HuntingUnitVO> huntingUnitVOs = new List<HuntingUnitVO>();
			
			for (int i = 0; i < json.Count; i++) {
				HuntingUnitVO huntingUnitVO = new HuntingUnitVO ();
				json2vo (huntingUnitVO, json[i]);
				huntingUnitVOs.Add (huntingUnitVO);
			}
			return huntingUnitVOs;
		}
	}
}
