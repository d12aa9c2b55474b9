using System;
using LitJson;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The player's areas of the world map.
	/// </summary>
	public class AreaProxy : BaseProxy
	{
		public AreaProxy()
		{
		}

		/// <summary>
		/// Receives an area's quest progress reward (the area master's reward item and amount),
		/// which is added to the player; the callback gets it.
		/// </summary>
		public void RewardReceive(string areaCode, Action<ItemVO> callback)
		{
			JsonData param = new JsonData();
			param["area_code"] = areaCode;

			loader.PostJSON("/api/areas/receive_reward.json", param, delegate(JsonData json) {
				AreaVO areaVO = App.core.playerVO.areas.Find(a => a.area_code == areaCode);
				areaVO.reward_received_count++;

				ItemVO itemVO = new ItemVO(areaVO.master.reward_code, areaVO.master.reward_amount);
				App.proxy.inventoryProxy.AddItemVO(itemVO.item_code, itemVO.num);

				if (callback != null) { callback(itemVO); }
			});
		}
	}
}
