/*
 * User settings for volume, battle effects, garden options and chat channel filters. Two
 * serializers build request parameters from them.
 */
using LitJson;

namespace Jalriren.VO
{
	public class ConfigVO {
		public int se_volume; 
		public int bgm_volume; 
		public int main_volume; 
		public int battle_effect_type;		// バトルキャラエフェクト設定
		
		public bool chat_filter_world;				// 世界チャット
		public bool chat_filter_field;				// フィールドチャット
		public bool chat_filter_legion;				// レギオンチャット
		public bool chat_filter_recruit;			// 募集チャット
		public bool chat_filter_group0;			// グループチャット0
		public bool chat_filter_group1;			// グループチャット1  
		public bool chat_filter_group2;			// グループチャット2

		//プロフィールの更新報告が出る箇所を設定できるようにする
		public bool publish_garden = true;	

		//修行の設定
		public bool garden_training_se = true;	

		/// <summary>
		/// Wraps the sound, effect and garden settings under a top-level "config" key. Chat filters
		/// are not included; ToParamsForChat serializes them.
		/// </summary>
		public JsonData ToParams () {
			JsonData json = new JsonData();
			// The payload keys (se, bgm, main) differ from the field names, so renaming a field
			// leaves the payload unchanged.
			json["se"] = se_volume;
			json["bgm"] = bgm_volume;
			json["main"] = main_volume;
			json["battle_effect_type"] = battle_effect_type;
			json["publish_garden"] = publish_garden;
			json["garden_training_se"] = garden_training_se;
			JsonData config = new JsonData();
			config["config"] = json;
			return config;
		}

		/// <summary>
		/// Returns a flat object with no wrapper key, unlike ToParams.
		/// </summary>
		public JsonData ToParamsForChat () {
			JsonData json = new JsonData();
			json["world"] = chat_filter_world;
			json["field"] = chat_filter_field;
			json["legion"] = chat_filter_legion;
			json["recruit"] = chat_filter_recruit;
			json["group_chat0"] = chat_filter_group0;
			json["group_chat1"] = chat_filter_group1;
			json["group_chat2"] = chat_filter_group2;

			return json;
		}
	}
}
