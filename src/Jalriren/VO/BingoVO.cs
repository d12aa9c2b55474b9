/*
 * Holds the player's state for one bingo card. It stores completion and reward-receipt timestamps
 * for the whole card and for each of eight lines, plus per-cell progress.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	public class BingoVO
	{
		public int bingo_code;				// ビンゴコード

		// 全体
		public DateTime completed_at;			// 完了日時
		public DateTime reward_received_at;		// 報酬受け取り日時

		public DateTime left_column_completed_at;			// 完了日時
		public DateTime left_column_reward_received_at;	// 報酬受け取り日時

		public DateTime center_column_completed_at;		// 完了日時
		public DateTime center_column_reward_received_at;	// 報酬受け取り日時

		public DateTime right_column_completed_at;			// 完了日時
		public DateTime right_column_reward_received_at;	// 報酬受け取り日時

		public DateTime top_row_completed_at;		// 完了日時
		public DateTime top_row_reward_received_at;	// 報酬受け取り日時

		public DateTime center_row_completed_at;			// 完了日時
		public DateTime center_row_reward_received_at;	// 報酬受け取り日時

		public DateTime bottom_row_completed_at;			// 完了日時
		public DateTime bottom_row_reward_received_at;	// 報酬受け取り日時

		public DateTime slash_completed_at;		// 完了日時
		public DateTime slash_reward_received_at;	// 報酬受け取り日時

		public DateTime backslash_completed_at;		// 完了日時
		public DateTime backslash_reward_received_at;	// 報酬受け取り日時

		public List<BingoCellVO> cells;			// ビンゴセルリスト

		/// <summary>
		/// Not cached: each access indexes BingoMasterDic, and an unknown bingo_code throws
		/// KeyNotFoundException.
		/// </summary>
		public BingoMasterVO master {
			get {
				return MasterVO.Instance.BingoMasterDic[bingo_code];
			}
		}

		public bool notifyNextBadge;
	}
}
