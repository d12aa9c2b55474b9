/*
 * Marks a bounty complete on the server, with the bounty id carried in the URL path. On success it
 * sets status to 3 and adds the master's reward item and count to the inventory, then runs the
 * optional callback.
 */
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using System;
using UnityEngine;
using Models = Jalriren.VO;

namespace Jalriren.Proxy
{
	public class BountyProxy : BaseProxy
	{
		public BountyProxy()
		{

		}

		public void Complete (Models.BountyVO bountyVO, Action callback)
		{							
			//ポストパラメーターは送る必要がありません.
			loader.PostJSON("/api/bounties/" + bountyVO.id + "/complete.json", null,
				
				delegate(JsonData json)
				{
					//VOを変更.
					bountyVO.status = 3;

					//報酬をゲットしたことを保存.
					App.proxy.inventoryProxy.AddItemVO(bountyVO.master.reward_item_code, bountyVO.master.reward_item_count);

					//コールバックを実行.
					if ( callback != null ) { callback(); }
				});
		}
	}
}
