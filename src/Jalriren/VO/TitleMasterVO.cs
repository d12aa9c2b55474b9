/*
 * Describes a title with an optional expiry. expired_at is parsed once into a cached DateTime with
 * DateTime.MaxValue as the fallback, and IsAvailable treats that sentinel as a title that never
 * expires.
 */
using System;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Extensions;
using UnityEngine;

namespace Jalriren.VO
{
	[Serializable]
	public class TitleMasterVO
	{
		public string code;
		public string name;
		public string image_name;
		public string description;
		public string expired_at;


		// after
		DateTime? _expiredAt;

		public string imagePath {
			get{ return AssetBundlePaths.medal_frame_path + this.image_name; }
		}

		public DateTime expiredAt {
			// The parse runs only on the first read. Later edits to expired_at do not reach the
			// cached value.
			get { return (DateTime)(this._expiredAt = this._expiredAt ?? expired_at.ToDateTime(DateTime.MaxValue)); }
		}

		public virtual bool IsAvailable(DateTime now = default(DateTime)) {
			if (now == default(DateTime)) {
				now = App.Now;
			}

			// 永続称号
			if (expiredAt == DateTime.MaxValue) {
				return true;
			}

			// 限定称号
			return now <= expiredAt;
		}

		public TitleMasterVO() :
		base() {
		}
	}
}
