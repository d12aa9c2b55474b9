/*
 * Master data for a clan event period in a clan battle: which tab, NPC, message and crown image to
 * show.
 */
using System;
using LitJson;

namespace Jalriren.VO
{
	[Serializable]
	public class ClanPeriodMasterVO : TerminableVO  {
		public string code;					// クランイベントコード
		public string clan_battle_code;		// クラン戦コード
		public string tab_group_code;		// 個人戦か通常戦タブか
		public string tab_name;				// 表示タブ名
		public string npc_code;				// 表示するNPC
		public string npc_message;			// NPCのセリフ
		public string image_name;			// 王冠画像asset名
	}
}
