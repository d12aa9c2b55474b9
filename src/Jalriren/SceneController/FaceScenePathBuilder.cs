/*
 * Builds the asset bundle paths for face images from a list of scene entries. An entry yields a
 * path only when it has a position, an emotion and a speaker. Each path is also written back onto
 * its entry, into the 2D field or the regular field depending on for2d.
 */
using System.Collections.Generic;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;
using Jalriren.Util;

namespace Jalriren.SceneController
{
	public class FaceScenePathBuilder
	{
		public static List<string> Run(List<SceneVO> sceneVOs, bool for2d = false)
		{
			List<string> filePathList = new List<string>();
			Dictionary<int, string> prevSpeakerDic = new Dictionary<int, string>();

			foreach (SceneVO vo in sceneVOs)
			{
				if(vo.position_kind == 0 || vo.emotion_kind == 0)
				{
					continue;
				}

				string spk_kind = vo.speaker_kind;

				if(spk_kind == null)
				{
					// A null speaker reuses the last speaker set at this position; if none was set
					// yet, the lookup throws KeyNotFoundException.
					spk_kind = prevSpeakerDic[vo.position_kind];
				}
				else
				{
					prevSpeakerDic[vo.position_kind] = spk_kind;
				}

				// A "0" speaker was still stored above, so later null entries at the same position
				// are skipped as well.
				if(spk_kind == "0")
				{
					continue; // なし
				}

				string file_name = "c_0_" + Utils.ZeroPadding(spk_kind, 3) + "_" + Utils.ZeroPadding(vo.emotion_kind, 4);

				if(for2d)
				{
					string path = AssetBundlePaths.face_scene_2d_path + file_name;
					filePathList.Add(path);

					vo.face_scene_2d_asset_bundle_path = path;
				}
				else
				{
					string path = AssetBundlePaths.face_scene_path + file_name;
					filePathList.Add(path);

					vo.face_scene_asset_bundle_path = path;
				}

			}

			return filePathList;
		}
	}
}
