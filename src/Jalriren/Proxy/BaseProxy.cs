/*
 * Converts LitJson responses into value objects for proxy subclasses and keeps the global unit
 * cache in App.core current. json2vo copies only scalar JSON members onto matching public fields
 * or properties by reflection. Builders for nested data therefore fill lists and sub-objects
 * themselves, either by calling other builders or by reserializing the fragment with Unity's
 * JsonUtility. Some builders also change shared state: battle and quest results update
 * achievements, the next matching opens a channel and becomes the current matching, and the
 * player's clan buff ratio is overwritten.
 */
namespace Jalriren.Proxy{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using Jalriren.Core;
	using Jalriren.Util;
	using Jalriren.VO;
	using JsonData = LitJson.JsonData;

	public class BaseProxy{
		public BaseProxy() {
		}

		/// <summary>
		/// Resolved on every access, so subclasses always use whatever AppLoader.Instance is at
		/// call time instead of keeping their own loader.
		/// </summary>
		protected AppLoader loader { get { return AppLoader.Instance; } }

		/// <summary>
		/// Copies each scalar member of a JSON object onto the public instance field, or else the
		/// property, whose name equals the key exactly; a field wins when both exist. Null values,
		/// arrays and nested objects are skipped. Keys with no matching member, or with a member of
		/// an unhandled type, are ignored without a message. A null or array root only logs an
		/// error and leaves vo unchanged.
		/// </summary>
		public static void json2vo(object vo, JsonData json){
			Type objectType = vo.GetType();

			if (json == null) {
				Utils.LogError("invalid json. null");
				return;
			}
			if (json.IsArray) {
				Utils.LogError("invalid json type: Array.");
				return;
			}
			foreach (string key in json.Keys) {
				JsonData value = json[key];
				if (value == null) { continue; }
				if (value.IsArray) { continue; }
				if (value.IsObject) { continue; }

				FieldInfo field = objectType.GetField(key, BindingFlags.Public | BindingFlags.Instance);
				PropertyInfo prop = objectType.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
				if (field != null) {
					Type fieldType = field.FieldType;
					if (fieldType == typeof(int)) {
						field.SetValue(vo, (int)value);
					} else if(fieldType == typeof(bool)) {
						field.SetValue(vo, (bool)value);
					} else if(fieldType == typeof(string)) {
						field.SetValue(vo, (string)value);
					} else if(fieldType == typeof(double)) {
						// LitJson keeps a whole number such as 5 as an int and 5.5 as a double, so
						// both kinds are checked here. Any other kind, such as a string or long,
						// is logged as a parse error.
						if (value.IsInt) {
							field.SetValue(vo, (int)value);
						} else if (value.IsDouble) {
							field.SetValue(vo, (double)value);
						} else {
							Utils.LogError("[BaseProxy.json2vo] parse error key: " + key);
						}
					} else if(fieldType == typeof(float)) {
						Utils.LogError("[BaseProxy.json2vo] not supported key:" + key + " fieldType:" + fieldType);
					}
				} else if (prop != null) {
					Type propertyType = prop.PropertyType;
					if (propertyType == typeof(int)) {
						prop.SetValue(vo, (int)value, null);
					} else if (propertyType == typeof(bool)) {
						prop.SetValue(vo, (bool)value, null);
					} else if (propertyType == typeof(string)) {
						prop.SetValue(vo, (string)value, null);
					} else if (propertyType == typeof(double)) {
						if (value.IsInt) {
							prop.SetValue(vo, (int)value, null);
						} else if (value.IsDouble) {
							prop.SetValue(vo, (double)value, null);
						} else {
							Utils.LogError("[BaseProxy.json2vo] parse error key: " + key);
						}
					} else if (propertyType == typeof(float)) {
						Utils.LogError("[BaseProxy.json2vo] not supported key:" + key + " propertyType:" + propertyType);
					}
				}
			}
		}

		/// <summary>
		/// Creates a fresh T and fills only its scalar members; nested arrays or objects stay at
		/// whatever the constructor set.
		/// </summary>
		public static T BuildVO<T>(JsonData json) where T : new(){
			var vo = new T ();
			json2vo (vo, json);
			return vo;
		}

		/// <summary>
		/// Treats json as an array and converts each element by index, keeping the order; an empty
		/// array gives an empty list.
		/// </summary>
		public List<T> BuildVOs<T>(JsonData json) where T : new (){
			var voList = new List<T> ();
			for (var i = 0; i < json.Count; i++) {
				var vo = new T ();
				json2vo (vo, json [i]);
				voList.Add (vo);
			}
			return voList;
		}

		protected ItemVO BuildItemVO(JsonData json){
			var vo = new ItemVO ();
			json2vo(vo, json);
			return vo;
		}

		protected List<ItemVO> BuildItemVOs(JsonData json){
			List<ItemVO> voList = new List<ItemVO>();

			for (int i = 0; i < json.Count; i++){
				// Each raw element is written to the Unity log before it is converted.
				UnityEngine.Debug.unityLogger.Log(json[i]);
				ItemVO vo = BuildItemVO(json[i]);
				voList.Add(vo);
			}
			return voList;
		}

		/// <summary>
		/// Passes each array element to UpdateUnitVO, so every unit in the response is either
		/// refreshed in App.core.unitVOs or appended to it. A non-array input only logs an error
		/// and changes nothing.
		/// </summary>
		public void UpdateUnitVOs(JsonData units){
			if(!units.IsArray){
				Utils.LogError("[UnitProxy.updateUnitVOs] invalid units, is not array");
				return;
			}

			for(int i=0; i < units.Count; i++){
				UpdateUnitVO(units[i]);
			}
		}

		/// <summary>
		/// json2vo fills vo first, but the object returned is the one JsonUtility creates from the
		/// full JSON text, which also reads nested data. BuildEffects then runs on that returned
		/// object.
		/// </summary>
		public UnitVO BuildOrUpdateUnitVO(JsonData json, UnitVO vo = null){
			if (vo == null) {
				vo = new UnitVO ();
			}
			json2vo(vo, json);
			vo = UnityEngine.JsonUtility.FromJson<UnitVO> (json.ToJson());
			vo.BuildEffects ();

			return vo;
		}


		/// <summary>
		/// Reads src["id"] as an int, so the JSON must carry an integer id.
		/// </summary>
		public UnitVO UpdateUnitVO(JsonData src){
			bool found = false;
			int id = (int)src ["id"];
			UnitVO updatedUnitVO = null;
			// The cached unit with a matching id is rebuilt and replaced by the rebuilt object,
			// which is returned.
			App.core.unitVOs.ForEach(delegate (UnitVO dst) {
				if(dst.id == id){
					updatedUnitVO=BuildOrUpdateUnitVO(src, dst);
					found = true;
				}
			});
			if(found){ App.core.unitVOs[App.core.unitVOs.FindIndex(a => a.id == id)] = updatedUnitVO; }
			// No cached unit had this id, so a new one is built from the JSON and appended to the
			// cache.
			if(found == false){
				updatedUnitVO=BuildOrUpdateUnitVO(src, null);
				App.core.unitVOs.Add(updatedUnitVO);
			}
			return updatedUnitVO;
		}

		/// <summary>
		/// Order matters here: achievements are updated from updated_achievements before anything
		/// is built. Completed achievements are collected before the reward items that pair with
		/// them. The player's clan buff ratio is set last, from the already filled vo.
		/// </summary>
		protected BattleResultVO BuildBattleResultVO(JsonData json){
            App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");

			var vo = new BattleResultVO ();
			json2vo(vo, json);

			// reward, quest_result, next_matching and displayable_bounties are each optional and
			// are handled only when present and non-null.
			if (json.Keys.Contains ("reward") && json ["reward"] != null) {
				vo.reward = BuildBattleRewardVO (json ["reward"]);
			}

			if (json ["battle_report"] != null) {
				vo.battleReportVO = BuildBattleReportVO (json ["battle_report"]);
			}

			if (json.Keys.Contains ("quest_result") && json ["quest_result"] != null) {
				vo.questResultVO = BuildQuestResultVO (json ["quest_result"]);
			}

			if (json.Keys.Contains ("next_matching") && json ["next_matching"] != null) {
				// The next matching is reserialized with JsonUtility so its nested data comes
				// through. Its channel is then opened and it becomes App.core.currentMatchingVO,
				// so building a result switches the active matching.
				MatchingVO matchingVO = UnityEngine.JsonUtility.FromJson<MatchingVO> (json ["next_matching"].ToJson ());
				vo.next_matching = matchingVO;

				App.proxy.fayeProxy.OpenMatchingCh (matchingVO.id);
				App.core.currentMatchingVO = matchingVO;
			}

            if (json.Keys.Contains ("displayable_bounties") && json ["displayable_bounties"] != null) {
                List<BountyVO> bounties = new List<BountyVO> ();
                for (int i = 0; i < json ["displayable_bounties"].Count; i++) {
                    bounties.Add (UnityEngine.JsonUtility.FromJson<BountyVO> (json ["displayable_bounties"] [i].ToJson ()));
                }
                vo.displayable_bounties = bounties;
            }

			vo.clanAchievements = new List<ClanAchievement>();
			List<AchievementVO> achievements = new List<AchievementVO>();

            if (json.Keys.Contains ("completed_achievements") && json ["completed_achievements"] != null) {
                achievements = App.proxy.achievementProxy.UpdateAchievement(json, "completed_achievements");
            }

            // Reward entries are paired with completed achievements by position. For example, with
            // three reward entries but two achievements, the third ClanAchievement gets an empty
            // AchievementVO. Each entry also copies the clan_buff_ratio that json2vo read into vo.
            if (json.Keys.Contains ("achievement_reward_items") && json ["achievement_reward_items"] != null) {
                for (int i = 0; i < json ["achievement_reward_items"].Count; i++) {
                    ClanAchievement clan = new ClanAchievement();
                    clan.clan_buff_ratio = vo.clan_buff_ratio;
                    clan.achievement = achievements.Count <= i ? new AchievementVO () : achievements [i];
                    clan.reward_items = App.proxy.achievementProxy.AddAchievementNoKeyRewards(json ["achievement_reward_items"] [i]);
                    vo.clanAchievements.Add(clan);
                }
			}

            // Runs whether or not the key was in the JSON; if it is absent, vo keeps its default
            // and that default is written to the player.
            App.core.playerVO.clan_buff_ratio = vo.current_clan_buff_ratio;

			return vo;
		}

		/// <summary>
		/// Scalar reward fields come from json2vo, and the items list is always created. Only
		/// entries whose reward_item is present and non-null are kept, and each of them is
		/// deserialized whole by JsonUtility, not just its reward_item.
		/// </summary>
		protected BattleRewardVO BuildBattleRewardVO(JsonData json){
			var battleRewardVO = new BattleRewardVO ();
			json2vo(battleRewardVO, json);

			battleRewardVO.battleRewardItemVOs = new List<BattleRewardItemVO> ();
			if (json.Keys.Contains ("items") && json ["items"] != null) {
				var itemsJson = json ["items"];
				for (int i = 0; i < itemsJson.Count; i++) {
					var rewardItemJson = itemsJson [i];
					if (rewardItemJson.Keys.Contains ("reward_item") && rewardItemJson ["reward_item"] != null) {
                        BattleRewardItemVO rewardItemVO = UnityEngine.JsonUtility.FromJson<BattleRewardItemVO> (rewardItemJson.ToJson ());
						battleRewardVO.battleRewardItemVOs.Add (rewardItemVO);
					}
				}
			}

			return battleRewardVO;
		}

		/// <summary>
		/// Updates achievements from updated_achievements first, then builds each optional part
		/// only when present. quest and area go through json2vo, so only their scalar members are
		/// set; the rewards go through JsonUtility, which keeps nested data.
		/// </summary>
		public QuestResultVO BuildQuestResultVO(JsonData json){
            App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");

			var questResultVO = new QuestResultVO();

			if (json.Keys.Contains ("quest") && json ["quest"] != null) {
				var vo = new QuestVO ();
				json2vo(vo, json ["quest"]);
				questResultVO.quest = vo;
			}
			if (json.Keys.Contains ("reward") && json ["reward"] != null) {
				questResultVO.reward = UnityEngine.JsonUtility.FromJson<RewardItemVO> (json ["reward"].ToJson());
			}
			if (json.Keys.Contains ("area") && json ["area"] != null) {
				var vo = new AreaVO ();
				json2vo(vo, json ["area"]);
				questResultVO.area = vo;
			}

			if (json.Keys.Contains ("first_mission_reward") && json ["first_mission_reward"] != null) {
				var vo = new RewardItemVO ();
				vo = UnityEngine.JsonUtility.FromJson<RewardItemVO> (json ["first_mission_reward"].ToJson());
				questResultVO.first_mission_reward = vo;
			}
			if (json.Keys.Contains ("second_mission_reward") && json ["second_mission_reward"] != null) {
				var vo = new RewardItemVO ();
				vo = UnityEngine.JsonUtility.FromJson<RewardItemVO> (json ["second_mission_reward"].ToJson());
				questResultVO.second_mission_reward = vo;
			}
			if (json.Keys.Contains ("third_mission_reward") && json ["third_mission_reward"] != null) {
				var vo = new RewardItemVO ();
				vo = UnityEngine.JsonUtility.FromJson<RewardItemVO> (json ["third_mission_reward"].ToJson());
				questResultVO.third_mission_reward = vo;
			}
			return questResultVO;
		}




		/// <summary>
		/// passive_ability_codes is an array, which json2vo skips. It is therefore copied
		/// separately into the list created before json2vo, and the key is read without a presence
		/// check.
		/// </summary>
		public KeyRingVO BuildKeyRingVO(JsonData json){
			var vo = new KeyRingVO ();
			vo.passiveAbilityCodes = new List<int> ();
			json2vo(vo, json);

			var passiveAbilityCodesJson = json ["passive_ability_codes"];
			foreach (JsonData code in passiveAbilityCodesJson ) {
				vo.passiveAbilityCodes.Add ((int)code);
			}
			return vo;
		}

		/// <summary>
		/// excluded_attributes is optional; without it the list stays empty rather than null.
		/// </summary>
		public SpeedRunMissionMasterVO BuildSpeedRunMissionMasterVO (JsonData json){
			var vo = new SpeedRunMissionMasterVO ();
			json2vo (vo, json);
			vo.excluded_attributes = new List<int> ();
			if (json.Keys.Contains("excluded_attributes")) {
			foreach (JsonData code in json["excluded_attributes"]) {
					vo.excluded_attributes.Add ((int)code);
				}
			}
			return vo;
		}

		/// <summary>
		/// Returns null for null input. Otherwise it gives one dictionary per array entry, always
		/// with unit_index and with unit_id only when present and non-null; e.g. [{"unit_index":2}]
		/// gives a single {unit_index: 2}.
		/// </summary>
		protected List<Dictionary<string, int>>  buildParyUnitsVOs(JsonData json){
			if (json == null) {
				return null;
			}
			var partyUnitVOs = new List<Dictionary<string, int>>();
			if (json == null) {
				partyUnitVOs.Clear ();
			} else {
				partyUnitVOs.Clear ();
				for (var i = 0; i < json.Count; i++) {
					var partyUnit = new Dictionary<string, int> ();
					if (json [i].Keys.Contains ("unit_id") && json [i] ["unit_id"] != null) {
						partyUnit.Add ("unit_id", (int)json [i] ["unit_id"]);
					}
					partyUnit.Add ("unit_index", (int)json [i] ["unit_index"]);
					partyUnitVOs.Add (partyUnit);
				}
			}
			return partyUnitVOs;
		}

		/// <summary>
		/// Null input gives null rather than an empty story.
		/// </summary>
		protected StoryVO BuildStoryVO(JsonData json){
			if (json == null) {
				return null;
			}
			var story = new StoryVO();
			json2vo(story, json);
			if (json.Keys.Contains("scenes") && json["scenes"] != null) {
				JsonData scenes = json ["scenes"];
				for (int i = 0; i < scenes.Count; i++) {
					SceneVO vo = new SceneVO ();
					json2vo (vo, scenes [i]);
					story.sceneVOs.Add (vo);
					// ReplacePlayerName and ExtractCommand are called after json2vo has filled the
					// scene and it has been added. The list holds the same object, so their
					// changes appear in story.sceneVOs.
					vo.ReplacePlayerName ();
					vo.ExtractCommand ();
				}
			}
			return story;
		}

		/// <summary>
		/// Each of take, give and heal is optional, and its presence also gates reading the
		/// matching -count entry. A missing category leaves both of its dictionaries at their
		/// defaults.
		/// </summary>
		public BattleReportVO BuildBattleReportVO(JsonData json){
			var vo = new BattleReportVO ();
			if (json.Keys.Contains ("take")) {
				vo.takeDamages = BuildBattleReportDictionary (json ["take"]);
				vo.takeDamagesCount = BuildBattleReportDictionary (json ["take-count"]);
			}

			if (json.Keys.Contains ("give")) {
				vo.giveDamages = BuildBattleReportDictionary (json ["give"]);
				vo.giveDamagesCount = BuildBattleReportDictionary (json ["give-count"]);
			}

			if (json.Keys.Contains ("heal")) {
				vo.heal = BuildBattleReportDictionary (json ["heal"]);
				vo.healCount = BuildBattleReportDictionary (json ["heal-count"]);
			}
			return vo;
		}

		/// <summary>
		/// Turns a JSON object with numeric string keys into an int-to-int map, pairing the i-th
		/// key with the i-th value and storing absolute values. For example, {"3": -120, "7": 40}
		/// gives {3: 120, 7: 40}. A non-numeric key makes int.Parse throw a FormatException.
		/// </summary>
		public Dictionary<int,int> BuildBattleReportDictionary(JsonData json){
			var dic = new Dictionary<int,int> ();

			ICollection<string> keyNames = json.Keys;
			var keys = keyNames.Select(int.Parse).ToList();

			for(int i=0; i<json.Count; i++){
				dic.Add (keys[i], Math.Abs((int)json[i]));
			}
			return dic;
		}





		public GachaVO BuildGachaVO(JsonData json){
			var vo = new GachaVO ();
			json2vo(vo, json);
			return vo;
		}


		public MarketItemVO BuildMarketItemVO(JsonData json){
			var vo = new MarketItemVO ();
			json2vo (vo, json);
			// json2vo does not handle DateTime members, so display_at is parsed here from its
			// string form with DateTime.Parse, which uses the current culture.
			if (json["display_at"] != null) {
				vo.display_at = DateTime.Parse(json["display_at"].ToString());
			}
			return vo;
		}










		public PlayerVOBase BuildPlayerVOBase(JsonData json){
			var vo = new PlayerVOBase ();
			json2vo (vo, json);

			return vo;
		}

		/// <summary>
		/// Decodes Base64 text and reads the resulting bytes as UTF-8; malformed Base64 makes
		/// Convert.FromBase64String throw a FormatException.
		/// </summary>
		protected string Base64Decode(string content) {
			var target = Convert.FromBase64String (content);
			return System.Text.Encoding.UTF8.GetString (target);
		}
	}
}
