/*
 * Applies guild hunt push updates to the open guild hunt screen. It reads data.command_type. For
 * supply, enemy and status updates, it ignores messages whose operator_id is the local player. For
 * new messages, it builds a VO and appends it. Nothing changes when no hunt screen is open, and
 * unknown commands fall through silently.
 */
using Jalriren.Core;
using Jalriren.Util;
using LitJson;

namespace Jalriren.Proxy.Faye
{
	public class GuildEventHandler
	{
		public GuildEventHandler(string eventName, JsonData json)
		{
			HandleGuildEvent(json);
		}

		private void HandleGuildEvent(JsonData json)
		{
			if (!json.Keys.Contains("data"))
			{
				Utils.Log("not contain data.", Utils.LogLevel.INFO);
				return;
			}

			var data = json["data"];

			if (!data.Keys.Contains("command_type"))
			{
				Utils.Log("not contain command_type.", Utils.LogLevel.INFO);
				return;
			}

			var commandType = (string) data["command_type"];
			switch (commandType)
			{
				case "update_hunging_item":
				{
					// operator_id and item_num are read before the screen check, so both must be
					// present even when no screen is open.
					var operatorId = (int) data["operator_id"];
					var itemNum = (int) data["item_num"];
					if (App.core.currentGuildHuntScreen != null && operatorId != App.core.playerVO.id)
						App.core.currentGuildHuntScreen.guildHuntSupplyModule.UpdateSupplyNum(itemNum);

					break;
				}
				case "update_hunting_enemy":
				{
					var operatorId = (int) data["operator_id"];
					var enemyHp = (int) data["enemy_hp"];
					// Stays 0 when "enemy_barrier_hp" is missing or null.
					var enemyBarrierHp = 0;
					if (data.Keys.Contains("enemy_barrier_hp") && data["enemy_barrier_hp"] != null)
					{
						enemyBarrierHp = (int)data["enemy_barrier_hp"];
					}
					if (App.core.currentGuildHuntScreen != null && operatorId != App.core.playerVO.id)
						App.core.currentGuildHuntScreen.guildHuntEnemyModule.UpdateCurrentEnemyStatus(enemyHp, enemyBarrierHp);

					break;
				}
				case "update_hunging_status":
				{
					var operatorId = (int) data["operator_id"];
					if (App.core.currentGuildHuntScreen != null && operatorId != App.core.playerVO.id)
						App.core.currentGuildHuntScreen.RefreshScreen();

					break;
				}
				case "new_hunting_message":
				{
					// No operator check here, so messages are added whoever sent them.
					if (App.core.currentGuildHuntScreen != null)
					{
						var message = App.proxy.huntingProxy.BuildHuntingMessageVO(data);
						App.core.currentGuildHuntScreen.AddMessage(message);
					}

					break;
				}
			}
		}
	}
}
