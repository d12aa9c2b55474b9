/*
 * Links a player id to an event code and an area code.
 */
using System;
using UniRx;

namespace Jalriren.VO
{
	[Serializable]
	public class EventVO
	{
		public int event_code;
		public int player_id;
		public int current_area_code;
	}
}
