/*
 * Tracks a dropped tower chest and how much of its sealed time remains, measured from the parsed
 * drop time against App.Now.
 */
using System;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Extensions;

namespace Jalriren.VO
{
	[Serializable]
	public class TowerChestVO
	{
		public int id;
		public string dropped_at;
		public int sealed_seconds;



		// after
		DateTime? _droppedAt;

		public DateTime droppedAt {
			get { return (DateTime)(this._droppedAt = this._droppedAt ?? dropped_at.ToDateTime()); }
		}

		public TimeSpan sealedTimeSpan {
			get {
				var subTimeSpan = App.Now - droppedAt;
				// The elapsed time is floored to whole seconds before being subtracted from
				// sealed_seconds. For example, sealed_seconds 3600 with 3599.7 s elapsed leaves 1
				// s, and the result goes negative once the seal has passed.
				var timespan = TimeSpan.FromSeconds(sealed_seconds) - TimeSpan.FromSeconds(Math.Floor(subTimeSpan.TotalSeconds));
				return timespan;
			}
		}

		public bool CanReceive() {
			// Checking TotalMinutes <= 0 is the same as checking that the remaining span is zero
			// or negative.
			return sealedTimeSpan.TotalMinutes <= 0d;
		}

		public TowerChestVO() :
		base() {
		}
	}
}
