/*
 * Holds a fixed, hard-coded table that maps a story code, then a scene index, to a voice asset
 * name; the static constructor builds it once before the class is first used. Both lookups prefix
 * the stored name with AssetBundlePaths.se_path: one returns the path for a single scene, the
 * other returns every voice path of a story. Scene indices are sparse, so an absent index means
 * that scene has no voice rather than an error. The two lookups report an unknown key differently:
 * an empty list versus null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core.AssetBundle;
using UnityEngine;

namespace Jalriren.Core
{
	/// <summary>
	/// ストーリーコードとシーンインデックスからボイスパスを取得するマップ
	/// </summary>
	public class StoryCodeAndSceneIndexToVoiceMap
	{
		/// <summary>
		/// Outer key is the story code, inner key is the scene index, and the value is the asset
		/// name without the path prefix. The field is public, static and writable, so any caller
		/// that edits it changes what both lookups return for the rest of the program.
		/// </summary>
		public static Dictionary<int, Dictionary<int, string>> data;

		/// <summary>
		/// Runs once, before the first access to any static member, so data is filled before
		/// GetVoicePaths or GetVoicePath reads it; nothing in this class adds or removes entries
		/// afterwards.
		/// </summary>
		static StoryCodeAndSceneIndexToVoiceMap()
		{
			// Four stories are listed, and asset names keep counting across them. Story 100101
			// ends at story_024, so story 100102 scene 0 is story_025. Story 100101 has no entries
			// for scene indices 0, 3 or 4, while 100102 starts at 0.
			data = 
                new Dictionary<int, Dictionary<int, string>>()
                {
                    {
                        100101,
                        new Dictionary<int, string>()
                        {
                            { 1, "story_001"},
                            { 2, "story_002"},
                            { 5, "story_003"},
                            { 6, "story_004"},
                            { 7, "story_005"},
                            { 8, "story_006"},
                            { 9, "story_007"},
                            { 10, "story_008"},
                            { 11, "story_009"},
                            { 12, "story_010"},
                            { 14, "story_011"},
                            { 15, "story_012"},
                            { 16, "story_013"},
                            { 17, "story_014"},
                            { 19, "story_015"},
                            { 20, "story_016"},
                            { 22, "story_017"},
                            { 23, "story_018"},
                            { 27, "story_019"},
                            { 28, "story_020"},
                            { 29, "story_021"},
                            { 30, "story_022"},
                            { 31, "story_023"},
                            { 32, "story_024"},
                        }
                    },
                    {
                        100102,
                        new Dictionary<int, string>()
                        {
                            { 0, "story_025"},
                            { 1, "story_026"},
                            { 2, "story_027"},
                            { 4, "story_028"},
                            { 6, "story_029"},
                            { 7, "story_030"},
                            { 8, "story_031"},
                            { 9, "story_032"},
                            { 10, "story_033"},
                            { 11, "story_034"},
                            { 12, "story_035"},
                            { 13, "story_036"},
                            { 14, "story_037"},
                            { 15, "story_038"},
                            { 16, "story_039"},
                            { 17, "story_040"},
                            { 18, "story_041"},
                            { 19, "story_042"},
                            { 20, "story_043"},
                            { 21, "story_044"},
                            { 22, "story_045"},
                            { 23, "story_046"},
                            { 24, "story_047"},
                            { 25, "story_048"},
                            { 26, "story_049"},
                            { 28, "story_050"},
                            { 29, "story_051"},
                            { 30, "story_052"},
                            { 31, "story_053"},
                            { 32, "story_054"},
                            { 33, "story_055"},
                            { 34, "story_056"},
                            { 35, "story_057"},
                            { 36, "story_058"},
                            { 37, "story_059"},
                            { 38, "story_060"},
                            { 39, "story_061"},
                            { 40, "story_062"},
                            { 41, "story_063"},
                            { 42, "story_064"},
                            { 43, "story_065"},
                            { 44, "story_066"},
                        }
                    },
                    {
                        100103,
                        new Dictionary<int, string>()
                        {
                            { 0, "story_067"},
                            { 1, "story_068"},
                            { 2, "story_069"},
                            { 3, "story_070"},
                            { 4, "story_071"},
                            { 5, "story_072"},
                            { 6, "story_073"},
                            { 7, "story_074"},
                            { 8, "story_075"},
                            { 9, "story_076"},
                            { 10, "story_077"},
                            { 11, "story_078"},
                            { 12, "story_079"},
                            { 14, "story_080"},
                            { 15, "story_081"},
                            { 17, "story_082"},
                            { 19, "story_083"},
                            { 20, "story_084"},
                            { 21, "story_085"},
                            { 22, "story_086"},
                            { 24, "story_087"},
                            { 25, "story_088"},
                            { 26, "story_089"},
                            { 27, "story_090"},
                            { 28, "story_091"},
                            { 29, "story_092"},
                            { 30, "story_093"},
                            { 31, "story_094"},
                            { 32, "story_095"},
                            { 33, "story_096"},

                        }
                    },
                    {
                        100104,
                        new Dictionary<int, string>()
                        {
                            { 0, "story_097"},
                            { 1, "story_098"},
                            { 2, "story_099"},
                            { 3, "story_100"},
                            { 4, "story_101"},
                            { 5, "story_102"},
                            { 6, "story_103"},
                            { 7, "story_104"},
                            { 8, "story_105"},
                            { 9, "story_106"},
                            { 10, "story_107"},
                            { 12, "story_108"},
                            { 13, "story_109"},
                            { 14, "story_110"},
                            { 15, "story_111"},
                            { 16, "story_112"},
                            { 18, "story_113"},
                            { 19, "story_114"},
                            { 21, "story_115"},
                            { 22, "story_116"},
                            { 24, "story_117"},
                            { 25, "story_118"},
                            { 26, "story_119"},
                            { 27, "story_120"},
                            { 28, "story_121"},
                            { 29, "story_122"},
                            { 30, "story_123"},
                            { 31, "story_124"},
                            { 32, "story_125"},
                            { 33, "story_126"},
                            { 34, "story_127"},
                            { 35, "story_128"},
                            { 36, "story_129"},
                            { 37, "story_130"},
                            { 38, "story_131"},
                            { 39, "story_132"},
                            { 40, "story_133"},
                            { 41, "story_134"},
                            { 42, "story_135"},
                            { 43, "story_136"},
                            { 44, "story_137"},
                        }
                    },
                };
        }
		/// <summary>
		/// ボイスパスの一覧を返却します
		/// </summary>
		/// <param name="storyCode"></param>
		/// <returns></returns>
		public static List<string> GetVoicePaths(int storyCode)
		{
			// Checked first so that an unknown story code returns an empty list instead of
			// throwing KeyNotFoundException from the indexer below.
			if (!data.Keys.Contains(storyCode))
			{
				// A new list on every call, so the caller may add to it without affecting the
				// table.
				return new List<string>();
			}

			// Projects every stored name of the story and drops the scene indices. For example,
			// story 100101 gives 24 paths, the first being se_path + "story_001". The result is a
			// new list owned by the caller.
			return data[storyCode]
                .Values
                .Select(a => AssetBundlePaths.se_path + a)
                .ToList();
		}
        /// <summary>
        /// 指定のボイスパス取得
        /// </summary>
        /// <param name="storyCode"></param>
        /// <param name="sceneIndex"></param>
        /// <returns></returns>
        public static string GetVoicePath(int storyCode, int sceneIndex)
		{
            // Unlike GetVoicePaths, an unknown story code gives null here, so callers must test
            // for null rather than for an empty result.
            if (!data.Keys.Contains(storyCode))
            {
                return null;
            }
			// A scene index with no entry also returns null. For example, story 100101 scene 3 is
			// absent, while scene 5 maps to story_003.
			if (!data[storyCode].Keys.Contains(sceneIndex))
            {
                return null;
            }

            // Both keys are known to exist at this point, so the indexer cannot throw. For
            // example, GetVoicePath(100104, 44) gives se_path + "story_137".
            return AssetBundlePaths.se_path + data[storyCode][sceneIndex];
        }
	}
  
}
