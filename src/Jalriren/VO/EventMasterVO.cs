/*
 * One event's schedule and banner; isOpen checks App.Now against the parsed bounds, inclusive on
 * both ends, and IsOpenAnyEvent reports whether any event in App.core is open.
 */
using System;
using System.Linq;
using UniRx;
using Jalriren.Extensions;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class EventMasterVO
	{
		public int    id;
		public int    code;
		public string image_name;
		public int    position;
		public string beginning_at;
		public string end_at;

		/// <summary>
		/// MinValue here and MaxValue in endAt are the defaults given to ToDateTime; either one, if
		/// used, leaves that side of isOpen unbounded.
		/// </summary>
		public DateTime beginningAt {
			get { return beginning_at.ToDateTime(DateTime.MinValue); }
		}

		public DateTime endAt {
			get { return end_at.ToDateTime(DateTime.MaxValue); }
		}

		public bool isOpen {
			get {
				var now = App.Now;

				return beginningAt <= now && now <= endAt;
			}
		}

		public string bannerURL {
			get {
				return ServerConfig.Instance.cdnHost + "/" + image_name + ".png";
			}
		}

		public static bool IsOpenAnyEvent()
		{
			return App.core.eventMasterDic.Values.Count(a => a.isOpen) > 0;
		}
	}
}
