/*
 * Walks scene records in order and builds a face asset bundle path for each one that qualifies,
 * returning the paths and also writing each one onto its record. A per-position memory of the last
 * named speaker lets speaker-less lines reuse it.
 */
using System.Collections.Generic;
using Jalriren.Core.AssetBundle;
using Jalriren.Util;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class StoryFacePathBuilder
	{
		public static List<string> Run(List<SceneVO> sceneVOs)
		{
			var pathes = new List<string>();
			Dictionary<int, string> positionIdx2SpeakerKind = new Dictionary<int, string>();

			foreach (var sceneVO in sceneVOs)
			{
				if (!PositionCheck(sceneVO.position_kind))
				{
					continue;
				}

				if (sceneVO.position_kind == 0 || sceneVO.emotion_kind == 0)  // 位置が0, もしくは表情に計算できない値だったら待機中
				{
					continue;
				}

				// 発話者が入っていない(セリフのみ) 場合は、前の発話者から表情を取得する
				var speakerKind = sceneVO.speaker_kind;
				if (speakerKind == null)
				{
					// A null speaker at a position that has never had a named speaker is skipped.
					if (!positionIdx2SpeakerKind.TryGetValue(sceneVO.position_kind, out speakerKind))
					{
						continue;
					}
				}
				else
				{
					// Recorded only after the position and emotion checks pass, so skipped records
					// leave the memory unchanged.
					positionIdx2SpeakerKind[sceneVO.position_kind] = speakerKind;
				}

				if (speakerKind == "0") // 話者が0だったら、待機中
				{
					continue;
				}

				var p = Utils.ZeroPadding(speakerKind, 4) + "_" + Utils.ZeroPadding(sceneVO.emotion_kind, 2);
				var entirePath = AssetBundlePaths.story_face_path + p;
				pathes.Add(entirePath);
				sceneVO.story_face_asset_bundle_path = entirePath;
			}

			return pathes;
		}

		static bool PositionCheck(int positionKind)
		{
			return positionKind == 1 || positionKind == 2 || positionKind == 3 || positionKind == 4 || positionKind == 7;
		}
	}
}
