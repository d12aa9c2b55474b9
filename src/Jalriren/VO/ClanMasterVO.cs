/*
 * Master data for one clan in a clan battle, linked by clan_battle_code. icon_path prefixes
 * icon_name with the clan icon directory.
 */
using System;
using LitJson;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
	[Serializable]
	public class ClanMasterVO
	{
		public string code;				// クランコード
		public string clan_battle_code;	// クラン戦コード
		public string name;				// クラン名
		public string icon_name;			// アイコン名
		public string ranking_tower_asset_path;		// クラン選択画面・ランキング画面に表示するキャラクターのAssetPath
		public string select_asset_path;				// クラン選択画面に飛ばす先のキャラに使うAssetPath
		public string serif;				// クラン選択画面に行った時に、戦前で飛ばしているキャラが答えるクラン表明する人の語録

		public string icon_path {
			get {
				return AssetBundlePaths.clan_icon_path + icon_name;
			}
		}
	}
}
