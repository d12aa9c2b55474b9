using System;
using LitJson;
namespace Jalriren.VO
{
	[Serializable]
	public class BingoCellMasterVO
	{
		/// <summary>
		/// How last_value is judged for the cell.
		/// </summary>
		public enum LAST_KIND {
			AREA = 1,				// 現在クリアしているエリア

			RAID = 2,				// レイド
		}

		public int code;			// ビンゴセルコードコード
		public int bingo_code; 		// ビンゴコード
		public string title;		// セルの表示名
		public int last_kind;		// 最終更新方法
		public string last_value;	// 最終値
		public int count;			// 目標数
	}
}
