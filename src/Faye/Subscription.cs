/*
 * Holds a channel name, the callback for its messages, subscribed and cancelled flags, and a
 * promise for the subscription's result. unsubscribe only marks the subscription cancelled, and
 * cancelling a second time has no further effect.
 */
using System;
using LitJson;
using RSG.Utils;
namespace Faye
{
	public class Subscription
	{
		public string             channel;
		public Action<JsonData>   _callback;
		private bool                   _cancelled;
		public bool                    subscribed;
		public Promise<int>    promise;

		public Subscription(string a_channel, Action<JsonData> callback)
		{
			this.channel       = a_channel;
			this._callback     = callback;
			this._cancelled    = false;
			this.subscribed    = false;
			this.promise = new Promise<int>();
		}

		public Action<JsonData> callback {
			get { return _callback; }
		}

		public void cancel()
		{
			if (this._cancelled) return;
			this._cancelled = true;
		}

		public void unsubscribe()
		{
			this.cancel();
		}
	}
}
