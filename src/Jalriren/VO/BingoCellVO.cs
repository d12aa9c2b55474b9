/*
 * Tracks a player's progress on one bingo cell. Its master definition is found lazily by searching
 * every bingo master's cells for bingo_cell_code.
 */
using System;
using LitJson;

using UniLinq;

namespace Jalriren.VO
{
	public class BingoCellVO
	{		
		public int bingo_cell_code;		// ビンゴセルコード
		public int row;					// 行番
		public int column;				// 列番

		public DateTime completed_at; 	// 完了日時
		public DateTime seen_at;		// 閲覧日時
		public int count;				// 目標数
		
		// BingoMasterVOのセルから検索
		private BingoCellMasterVO _master;
		/// <summary>
		/// Caches the first match. A null result is not cached, so the search repeats on the next
		/// call.
		/// </summary>
		public BingoCellMasterVO master {
			get {
				_master = _master ?? MasterVO.Instance.BingoMasterDic.Values
                    .SelectMany(a => a.cells)
					.Where(cellMaster => cellMaster.code == bingo_cell_code)
				    .FirstOrDefault();
				return _master;
			}
		}

		/// <summary>
		/// A timestamp counts as set when it differs from default(DateTime).
		/// </summary>
		public bool IsCompleted() {
			return (completed_at.CompareTo (default(DateTime)) != 0);
		}

		public bool IsSeen() {
			return (seen_at.CompareTo (default(DateTime)) != 0);
		}
	}
}
