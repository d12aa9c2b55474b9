/*
 * Describes one voice line from master data, and picks and loads lines at random. LoadVoice and
 * LoadVoiceAndNpcGameObject choose a line through PickVoice, or through
 * PickVoiceIncludeDefaultKindValue for time-of-day login greetings. Both pickers filter
 * App.core.voiceMasterDic by kind and kind_value and pass the matches to PickNpcVoice. The voice
 * bundle, plus the NPC face scene in the second method, is then loaded through SceneLoader, with
 * the HTTP connection modal optionally covering the wait. GetVoiceKindValueByTime supplies the
 * time-of-day kind_value.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using UniLinq;
using UnityEngine;

namespace Jalriren.VO
{
	[Serializable]
	public class VoiceMasterVO
	{
		public enum KIND_ENUM
		{
			TITLE_MOVIE = 1,
			TOUCH_HOME_SCENE = 2,
			START_BATTLE = 3,
			WIN_BATTLE = 4,
			PLAYER_RANK_UP = 10,
			LOGIN = 11,

			DURING_DL = 14,
			LOGIN_BONUS = 15,
			RECEIVE_PRESENT = 17,

			TITLE_CALL = 19,
			START_GACHA = 20,
			WILL_PICK_RARE_GACHA = 21,
			PICK_RARE_GACHA = 22,

			VALENTINE = 23,

			// イベント用
			INTRODUCTION = 501,
			SUMMON = 502,
			ROOM = 511,
			GIFT = 521,
			GRADE_UP = 522,
			GRADE_LIMIT = 523,
			LEVEL_OR_ENHACE_UP = 524,
			LIMIT = 525,
			ETC = 999
		}

		public int code;
		/// <summary>
		/// kind holds a KIND_ENUM value as an int, and kind_value narrows it further, with 0 as the
		/// none value.
		/// </summary>
		public int kind;
		public string kind_code;
		public int kind_value;
		public string label;
		public string message;
		public string motion_name;
		public string npc_code;

		public string voice_path { get { return AssetBundlePaths.se_path + label; } }
		public NpcMasterVO npcMaster { get { return App.core.npcMasterDic[npc_code]; } }

		public static void LoadVoice(int kind, int kindValue = 0, string npcCpde = null, Action<VoiceMasterVO> onLoadCallBack = null, bool showModal = true)
		{
			if (showModal)
			{
				SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
			}

			// When no line matches, the modal is hidden again, nothing loads and onLoadCallBack is
			// never called.
			var pickedVoice = PickVoice(kind, kindValue, npcCpde);
			if (pickedVoice == null)
			{
				if (showModal)
				{
					SceneLoader.Instance.HideHTTPConnectionModal(false);
				}
				return;
			}

			var paths = new List<string>();
			paths.Add(pickedVoice.voice_path);
			// The callback gets the picked line once its bundle has loaded, and the modal is
			// hidden only after the callback returns.
			SceneLoader.Instance.LoadAssetBundlesAsync(paths, (Dictionary<string, UnityEngine.Object> assets) =>
			{
				if (onLoadCallBack != null)
				{
					onLoadCallBack(pickedVoice);
				}

				if (showModal)
				{
					SceneLoader.Instance.HideHTTPConnectionModal(false);
				}
			});
		}

		public static VoiceMasterVO LoadVoiceAndNpcGameObject(int kind, int kindValue = 0, string npcCode = null, int emotion = 1,
		                                                      Action<VoiceMasterVO, GameObject> onLoadCallBack = null, Action<string> messageSetCallBack = null, bool showModal = true)
		{
			if (showModal)
			{
				SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
			}

			VoiceMasterVO pickedVoice = null;
			// Only LOGIN with a positive time-of-day value also draws from the default kind_value
			// 0 greetings. Every other request matches kind_value exactly.
			if (kind == (int)KIND_ENUM.LOGIN && kindValue > 0) // ログインの時だけ、default valueをInclude
			{
				pickedVoice = PickVoiceIncludeDefaultKindValue(kind, kindValue, npcCode);
			}
			else
			{
				pickedVoice = PickVoice(kind, kindValue, npcCode);
			}
			if (pickedVoice == null)
			{
				if (showModal)
				{
					SceneLoader.Instance.HideHTTPConnectionModal(false);
				}
				return null;
			}
			NpcMasterVO pickedNpc = pickedVoice.npcMaster;

			var paths = new List<string>();
			paths.Add(pickedVoice.voice_path);
			paths.Add(pickedNpc.FaceScenePath(emotion));
			SceneLoader.Instance.LoadAssetBundlesAsync(paths, (Dictionary<string, UnityEngine.Object> assets) =>
			{
				if (onLoadCallBack != null)
				{
					GameObject go = (GameObject)assets[pickedNpc.FaceScenePath(emotion)];
					onLoadCallBack(pickedVoice, go);
				}

				if (showModal)
				{
					SceneLoader.Instance.HideHTTPConnectionModal(false);
				}
			});

			// This runs synchronously, before the asynchronous load finishes, so the message can
			// show while voice and face are still loading. The picked line is returned at the same
			// point.
			if (messageSetCallBack != null)
			{
				messageSetCallBack(pickedVoice.message);
			}

			return pickedVoice;
		}

		/// <summary>
		/// kindValueを考慮して、Voiceマスタの中からランダムにVoiceを選びます
		/// </summary>
		/// <param name="kind"></param>
		/// <param name="kindValue"></param>
		/// <returns></returns>
		public static VoiceMasterVO PickVoice(int kind, int kindValue = 0, string npcCode = null)
		{
			var source = App.core.voiceMasterDic.Values.Where((vo) => vo.kind == kind && vo.kind_value == kindValue).ToList();
			return PickNpcVoice(source, npcCode);
		}

		// kind_value==0(なし)も含めたVoiceを選びます
		public static VoiceMasterVO PickVoiceIncludeDefaultKindValue(int kind, int kindValue, string npcCode = null)
		{
			var dafaultValueList = App.core.voiceMasterDic.Values.Where((vo) => vo.kind == kind && vo.kind_value == 0).ToList();
			var source = App.core.voiceMasterDic.Values.Where((vo) => vo.kind == kind && vo.kind_value == kindValue).ToList();
			// Default lines and lines for the requested kind_value form one pool, so both compete
			// in the pick.
			dafaultValueList.AddRange(source);
			return PickNpcVoice(dafaultValueList, npcCode);
		}

		/// <summary>
		/// 絞り込んだVoiceMaster中からランダムにVoiceを選びます(npcごとに同率で選ばれるようにします)
		/// </summary>
		/// <param name="voiceMasterList"></param>
		/// <returns></returns>
		static VoiceMasterVO PickNpcVoice(List<VoiceMasterVO> voiceMasterList, string npcCode = null)
		{
			if (voiceMasterList.Count == 0)
			{
				return null;
			}

			// An NPC is picked first and then one of its lines, so each NPC is equally likely
			// however many lines it has. For example, if NPC A has 3 lines and NPC B has 1, B's
			// single line has a one-in-two chance. Random.Range with ints excludes its upper
			// bound, which keeps the index in range.
			var npcCodes = voiceMasterList.Select((vo) => vo.npc_code).Distinct().ToList();
			string pickedNpcCode = npcCode;
			if (npcCode == null)
			{
				pickedNpcCode = npcCodes[UnityEngine.Random.Range(0, npcCodes.Count)];
			}
			// If an explicit npcCode has no line in the list, null is returned.
			var source = voiceMasterList.Where((vo) => vo.npc_code == pickedNpcCode).ToList();
			if (source.Count == 0)
			{
				return null;
			}
			return source[UnityEngine.Random.Range(0, source.Count)];
		}

		/// <summary>
		/// 時間帯ボイス用のkindValueを、現在時刻から取得します
		/// </summary>
		/// <returns>kindValue</returns>
		public static int GetVoiceKindValueByTime()
		{
			var now = App.Now;
			var hour = now.Hour;
			int kindValue = 0; // 朝昼夜以外
			// Hours 6–9 give 1, hour 12 gives 2, and hours 19–23 and 0 give 3. For example, 00:30
			// has Hour 0, which is below 1, so it counts as night. All other hours stay 0.
			if ((hour >= 6) && (hour < 10))
			{
				// 朝
				kindValue = 1;
			}
			else if ((hour >= 12) && (hour < 13))
			{
				// 昼
				kindValue = 2;
			}
			else if ((hour >= 19) || (hour < 1))
			{
				// 夜
				kindValue = 3;
			}
			return kindValue;
		}
	}
}
