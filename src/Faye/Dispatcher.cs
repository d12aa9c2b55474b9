/*
 * Tracks each outgoing message in an envelope keyed by its id, sends it through the current
 * transport, and retries it until a reply with a "successful" field arrives. Send creates or
 * reuses the envelope, SendEnvelope starts a timeout timer and the transport request,
 * HandleResponse settles the envelope and passes every reply to the client's notifier, and
 * HandleError closes the request and schedules a resend. The envelope table is shared with the
 * socket's thread and is guarded by a lock. _state switches between UP and DOWN, so the client
 * hears "transport:up" or "transport:down" only when the state changes.
 */
using System;
using System.Collections.Generic;
using LitJson;
using RSG.Utils;

namespace Faye
{
	public class Dispatcher
	{
		public const float    DEFAULT_RETRY = 5f;
		public const int      UP    = 1;
		public const int      DOWN  = 2;
		public string         clientId;
		/// <summary>
		/// Read by the transport, which pings every timeout / 2 seconds.
		/// </summary>
		public float          timeout;
		private Client                         _client;
		private Transport                      _transport;
		private float                          _retry;
		private Dictionary<string, Envelope>   _envelopes;
		/// <summary>
		/// Starts at 0, which is neither UP nor DOWN, so the first reply or the first failure
		/// always raises its event.
		/// </summary>
		private int _state;

		public Dispatcher(Client client, string endpoint)
		{
			_client    = client;
			_transport = new Transport(this, endpoint);
			_retry     = Dispatcher.DEFAULT_RETRY;
			_envelopes = new Dictionary<string, Envelope>();
			_state     = 0;
		}

		public string endpoint {
			get { return _transport.endpoint; }
		}

		public float retry {
			get { return _retry; }
		}

		public string connectionType {
			get { return _transport.connectionType; }
		}

		public JsonData connectionTypes {
			get {
				// Parses the JSON text again on every read.
				return JsonMapper.ToObject(Config.MANDATORY_CONNECTION_TYPES);
			}
		}

		public Logger logger {
			get { return _client.logger; }
		}

		public void Dispose()
		{
			lock (_envelopes) {
				foreach (Envelope envelope in _envelopes.Values)
					envelope.Dispose();

				_envelopes.Clear();
			}

			// After this _transport is null, so SendEnvelope does nothing for any later send.
			_transport.Dispose();
			_transport = null;
		}

		public void Close()
		{
			_transport.Close();
		}

		public void SelectTransport(string transportTypes)
		{
			Transport.get(this, transportTypes, null, delegate(Transport transport) {
				this._client.logger.Debug("Selected " + transport.connectionType + " transport for " + transport.endpoint);

				// Keeps the current transport when the callback hands back the same object;
				// otherwise the old one is closed before it is replaced.
				if (transport == (object) this._transport) return;
				if (this._transport != null) this._transport.Close();

				this._transport = transport;
			});
		}

		public void Send(Message message, float timeout)
		{
			string   messageId = message.id;
			Envelope envelope;
			lock (_envelopes) {
				envelope = _envelopes.ContainsKey(messageId)
					? _envelopes[messageId]
					: null;

				// A message whose id already has an envelope reuses it, so sending the same id
				// again while a request or retry timer is active is ignored by SendEnvelope.
				if (envelope == null) {
					var scheduler = new Scheduler(message, _retry, timeout);
					envelope = new Envelope(message, scheduler);
					_envelopes[messageId] = envelope;
				}
			}

			SendEnvelope(envelope);
		}

		private void SendEnvelope(Envelope envelope)
		{
			if (_transport == null) return;
			// An active request means the message is in flight; an active timer means it is
			// waiting for its timeout or its retry.
			if (envelope.request != null || envelope.timer != null) return;

			Message   message   = envelope.message;
			Scheduler scheduler = envelope.scheduler;

			if (!scheduler.IsDeliverable())
			{
				scheduler.Abort();
				lock (_envelopes) _envelopes.Remove(message.id);
				return;
			}

			// If no reply settles the envelope within scheduler.timeout seconds, the message is
			// treated as failed and goes through HandleError.
			envelope.timer = Timer.FromSeconds(scheduler.timeout, ()
				=>this.HandleError(message));

			scheduler.Send();
			envelope.request = _transport.Send(message);
		}

		public void HandleResponse(JsonData reply)
		{
			// Example: the reply {"id":"7","successful":true} removes envelope "7" and cancels its
			// timeout, and the reply is still passed on to the notifier.
			string   replyId = reply.Keys.Contains("id") ? (string)reply["id"] : String.Empty;
			Envelope envelope;
			// Replies come on the socket's thread while the main thread sends and retries, so the
			// envelopes are looked up and changed under a lock.
			lock (_envelopes) {
				envelope = _envelopes.ContainsKey(replyId)
					? _envelopes[replyId]
					: null;

				if (envelope != null)
					_envelopes.Remove(replyId);
			}


			if (reply.Keys.Contains("successful") && envelope != null)
			{
				envelope.scheduler.Succeed();
				if (envelope.timer != null) {
					envelope.timer.Dispose();
					envelope.timer = null;
				}
			}

			Trigger(reply);

			if (_state == UP) return;
			_state = UP;
			_client.Trigger("transport:up");
		}

		public void HandleError(Message message, bool immediate = false)
		{
			string   messageId = message.id;
			Envelope envelope;
			lock (_envelopes) {
				envelope = _envelopes.ContainsKey(messageId)
					? _envelopes[messageId]
					: null;
			}

			// No envelope or no request means the message was already settled or already failed,
			// for example when a timeout and a socket close both report it.
			if (envelope == null) return;

			Promise<Transport.Request> request = envelope.request;

			if (request == null) return;

			request.Done(a=>a.Close());

			Scheduler scheduler = envelope.scheduler;

			scheduler.Fail();

			envelope.timer.Dispose();
			envelope.timer   = null;
			envelope.request = null;

			// The transport sets immediate when a socket that was open closes.
			if (immediate)
			{
				SendEnvelope(envelope);
			}
			else
			{
				// Without immediate, the resend waits scheduler.interval seconds, which is the
				// Dispatcher's retry value (5 by default).
				envelope.timer = Timer.FromSeconds(scheduler.interval, delegate() {
					envelope.timer = null;
					this.SendEnvelope(envelope);
				});
			}

			if (_state == DOWN) return;
			_state = DOWN;
			_client.Trigger("transport:down");
		}

		private void Trigger(JsonData reply)
		{
			var message = new NotificationMessage(reply);
			_client.notifier.Enqueue(message);
		}
	}
}
