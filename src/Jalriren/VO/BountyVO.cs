/*
 * Holds one player bounty: its status, progress counts for the master's three kinds, and the
 * master resolved from bounty_code.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	[Serializable]
	public class BountyVO
	{
		public enum STATUS {
			ORDERED = 1,			// 依頼受注中
			ACHIEVED = 2,			// 依頼達成
			COMPLETED = 3,			// 依頼完了
			EXPIRED = 4,			// 期限切れ
		}

		private BountyMasterVO _master;
		/// <summary>
		/// Cached after the first lookup; an unknown bounty_code throws KeyNotFoundException.
		/// </summary>
		public BountyMasterVO master {
			get {
				this._master = this._master ?? MasterVO.Instance.BountyMasterDic [bounty_code];
				return this._master;
			}
		}

		public int id;							// 依頼ID
		public string bounty_code;				// 依頼コード
		public int status;				// ステータス

		public int first_count;	// 達成回数
		public int second_count;		// バタ回数
		public int third_count;		// バタ回数

		private List<int> _counts;
		/// <summary>
		/// A snapshot of the three counts taken on first access; later changes to the count fields
		/// are not reflected.
		/// </summary>
		public List<int> counts {
			get {
				if (this._counts == null) {
					this._counts = new List<int> ();
					this._counts.Add (this.first_count);
					this._counts.Add (this.second_count);
					this._counts.Add (this.third_count);
				}

				return _counts;
			}
		}
	}
}
