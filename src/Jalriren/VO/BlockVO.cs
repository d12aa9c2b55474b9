using System;
using LitJson;

namespace Jalriren.VO
{
	/// <summary>
	/// A block request from one player against another.
	/// </summary>
	[Serializable]
	public class BlockVO
	{
		public enum REASONS {
			NONE = 0,		// 理由無し
			MANNERS = 1,	// マナー問題
			CHEAT = 2,		// チートしてるっぽい
			OTHER = 3,		// その他
		}
		
		public int sender_id;		// 依頼者のプレイヤID
		public int recipient_id;	// 被依頼者のプレイヤID

	}
}
