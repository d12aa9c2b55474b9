/*
 * Decides whether a message may still be sent by counting each send attempt against an optional
 * attempt limit and an optional deadline. It also supplies the retry interval and the timeout that
 * the Dispatcher uses for its timers.
 */
using System;

namespace Faye
{
	public class Scheduler
	{
		private float     _interval;
		private float     _timeout;
		private DateTime  _deadline;
		private int       _attempts;

		private int      _localAttempts;

		public Scheduler(Message message, float interval = 0f,
		                 float timeout = 0f, int attempts = -1, DateTime deadline = new DateTime())
		{
			this._interval = interval;
			this._timeout  = timeout;
			this._attempts = attempts;
			this._deadline = deadline;

			this._localAttempts = 0;
		}

		public float interval {
			get { return _interval;}
		}

		public float timeout {
			get { return _timeout; }
		}

		public bool IsDeliverable()
		{
			int attempts = this._attempts;
			// -1 means there is no attempt limit, and the default DateTime means there is no
			// deadline; the Dispatcher passes neither, so its schedulers stay deliverable.
			if (attempts != -1 && this._localAttempts >= attempts)
				return false;

			DateTime deadline = this._deadline;
			DateTime now      = DateTime.Now;

			if (deadline != default(DateTime) && now > deadline)
				return false;

			return true;
		}

		public void Send()
		{
			this._localAttempts += 1;
		}

		/// <summary>
		/// These outcome hooks change no state.
		/// </summary>
		public void Succeed() { return; }

		public void Fail() { return; }

		public void Abort() { return; }
	}
}
