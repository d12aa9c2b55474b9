/*
 * Debug server calls: moving the player to the field and coordinates held in StartUp, switching
 * the home status, and posting a log line with memory use. The first two send no_redirect, and all
 * three run their optional callback on success.
 */
using Jalriren.Core;
using LitJson;
using System;
using UnityEngine;

namespace Jalriren.Proxy
{
	public class DebugProxy : BaseProxy
	{
		public DebugProxy()
		{
		}
	
		/// <summary>クライアントから仮移行</summary>
		public void Migrate(Action callback = null)
		{
			var param = new JsonData();
			param["player_id"]  = App.core.playerVO.id;
			param["field_id"]   = StartUp.field_id;
			param["x"]          = StartUp.field_x;
			param["y"]          = StartUp.field_y;
			param["no_redirect"] = true;

			loader.PostJSON("/debug/fields/migrate.json", param,
				delegate(JsonData json)
				{
					if(callback != null){ callback(); }
				});
		}

		/// <summary>拠点リセット</summary>
		public void SwitchHomeStatus(Action<JsonData> callback = null)
		{
			var param = new Param();
			param["no_redirect"] = "true";

			loader.GetJSON("/debug/players/switch_home_status", param,
				delegate(JsonData json) 
				{
					if(callback != null){ callback(json); }
				});
		}

		/// <summary>ログ作成</summary>
		public void CreateDebugLog(string message, string sceneName, Action callback = null)
		{
            var param       = new JsonData();
            param["player_id"]	= App.core.playerVO.id;
            param["message"]    = message;
            param["scene_name"] = sceneName;
            // The used heap in bytes is divided by 1048576 with integer division to give MB, while
            // systemMemorySize is already in MB. For example, 157286400 bytes on a 3072 MB device
            // gives "150 / 3072 MB".
            param["memory"]     = (UnityEngine.Profiling.Profiler.usedHeapSizeLong / 1048576) + " / " + SystemInfo.systemMemorySize + " MB";

			loader.PostJSON("/api/debug_logs/create_log.json", param,
				delegate(JsonData json) 
				{
					if(callback != null) { callback(); }
				},
				null,
				false, null, AppLoader.MODAL_TYPE.NONE
            );                      
		}
	}
}
