using System;
using RSG.Utils;

namespace Faye
{
	/// <summary>
	/// A message the Dispatcher tracks until its reply: the scheduler counting its attempts, the
	/// request of the attempt in flight and the timer that retries it when no reply comes.
	/// </summary>
	public class Envelope
	{
		public Message                    message;
		public Scheduler                  scheduler;
		public Promise<Transport.Request> request;
		public IDisposable                timer;

		public Envelope(Message message, Scheduler scheduler)
		{
			this.message   = message;
			this.scheduler = scheduler;
		}

		public void Dispose()
		{
			if (timer != null) {
				timer.Dispose();
				timer = null;
			}
			request = null;
		}
	}
}
