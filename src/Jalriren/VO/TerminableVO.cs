/*
 * Gives serialized records an optional availability window. beginning_at and end_at are parsed
 * lazily, once, into cached DateTime values, with MinValue and MaxValue as fallbacks when a bound
 * is open, and the IsAvailable overloads test a time against that window.
 */
using System;
using Jalriren.Core;
using Jalriren.Extensions;
using UnityEngine;

namespace Jalriren.VO
{
	[Serializable]
	public class TerminableVO {
		public string beginning_at;
		public string end_at;
		DateTime? _beginningAt;
		DateTime? _endAt;

		public DateTime beginningAt {
			// The parsed value is stored in _beginningAt on first read. Later changes to
			// beginning_at are not seen by this instance.
			get{ return (DateTime)(this._beginningAt = this._beginningAt ?? beginning_at.ToDateTime(DateTime.MinValue)); }
		}

		public DateTime endAt {
			get{ return (DateTime)(this._endAt = this._endAt ?? end_at.ToDateTime(DateTime.MaxValue)); }
		}

		/// <summary>
		/// A default DateTime argument is replaced by App.Now, so DateTime.MinValue cannot be
		/// passed as an explicit time. Both bounds are inclusive.
		/// </summary>
		public virtual bool IsAvailable(DateTime now = default(DateTime)) {
			if (now == default(DateTime)) {
				now = App.Now;
			}

			return beginningAt <= now && now <= endAt;
		}

		public virtual bool IsAvailable(bool datenull ,DateTime now = default(DateTime)) {
			if (now == default(DateTime)) {
				now = App.Now;
			}

			// 開始・終了設定をチェックしたい時はdatenull = true
			if(datenull) {
				// With datenull set, a window whose start or end fell back to MinValue or MaxValue
				// is rejected before the time is checked.
				if (beginningAt == DateTime.MinValue || endAt == DateTime.MaxValue) {
					return false;
				}
			// 開始・終了設定がない場合は無条件
			} else {
				if (beginningAt == DateTime.MinValue || endAt == DateTime.MaxValue) {
					return true;
				}else{
					return false;
				}
			}

			return beginningAt <= now && now <= endAt;
		}

	}
}
