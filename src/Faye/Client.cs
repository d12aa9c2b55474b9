using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using LitJson;

namespace Faye
{
	/// <summary>
	/// Bayeux client: handshakes on its first subscribe or publish, keeps a /meta/connect open,
	/// subscribes, unsubscribes and publishes. Replies and delivered messages arrive on the
	/// socket's thread, wait in notifier, and are handled on the main thread by HandleMessage.
	/// </summary>
	public class Client
	{
		private enum State
		{
			UNCONNECTED = 1,
			CONNECTING  = 2,
			CONNECTED   = 3
		}

		public Action<string>                        onTrigger;
		public ConcurrentQueue<NotificationMessage>  notifier;
		private Logger                               _logger;
		private Dispatcher                           _dispatcher;
		private State                                _state;
		private bool                                 _connectRequest;
		private float                                _interval;
		private IDisposable                          _timer;
		private List<Message>                        _waiting;
		private Dictionary<string, Action<JsonData>> _responseCallbacks;
		private Dictionary<string, List<Subscription>> _channels;

		/// <summary>
		/// endpoint is the server's http(s) URL (the transport opens it as ws(s)). options may give
		/// "timeout", the seconds the server may hold a /meta/connect.
		/// </summary>
		public Client(string endpoint, JsonData options, Logger logger)
		{
			_logger            = logger;
			notifier           = new ConcurrentQueue<NotificationMessage>();
			_state             = State.UNCONNECTED;
			_waiting           = new List<Message>();
			_responseCallbacks = new Dictionary<string, Action<JsonData>>();
			_channels          = new Dictionary<string, List<Subscription>>();

			_dispatcher         = new Dispatcher(this, endpoint);
			_dispatcher.timeout = Config.CONNECTION_TIMEOUT;
			if (options != null && options.Keys.Contains("timeout"))
				_dispatcher.timeout = ToFloat(options["timeout"]);
			_dispatcher.SelectTransport(Config.MANDATORY_CONNECTION_TYPES);
		}

		public Logger logger {
			get { return _logger; }
		}

		public string clientId {
			get { return _dispatcher.clientId; }
		}

		/// <summary>
		/// Queues a transport event ("transport:up", "transport:down") for onTrigger.
		/// </summary>
		public void Trigger(string eventName)
		{
			notifier.Enqueue(new NotificationMessage(eventName));
		}

		/// <summary>
		/// Handles everything queued since the last call; called on the main thread every frame.
		/// </summary>
		public void HandleMessage()
		{
			NotificationMessage notification;
			while (notifier.TryDequeue(out notification)) {
				if (notification.eventName != null) {
					if (onTrigger != null) onTrigger(notification.eventName);
					continue;
				}
				HandleReply(notification.reply);
			}
		}

		public Subscription Subscribe(string channel, Action<JsonData> callback, Action onSuccess = null)
		{
			var subscription = new Subscription(channel, callback);
			if (onSuccess != null) subscription.promise.Done(onSuccess);

			List<Subscription> subscriptions;
			if (!_channels.TryGetValue(channel, out subscriptions)) {
				subscriptions = new List<Subscription>();
				_channels[channel] = subscriptions;
			}
			subscriptions.Add(subscription);

			SendSubscribe(channel);
			return subscription;
		}

		public void Subscribe(List<string> channels, Action<JsonData> callback)
		{
			foreach (string channel in channels)
				Subscribe(channel, callback);
		}

		/// <summary>
		/// Drops every subscription to channel; callback gets the server's reply once it has
		/// unsubscribed.
		/// </summary>
		public void Unsubscribe(string channel, Action<JsonData> callback)
		{
			List<Subscription> subscriptions;
			if (_channels.TryGetValue(channel, out subscriptions)) {
				foreach (Subscription subscription in subscriptions)
					subscription.unsubscribe();
				_channels.Remove(channel);
			}

			Message message = NewMessage(Config.UNSUBSCRIBE);
			message["subscription"] = channel;
			Send(message, reply => {
				if (!IsSuccessful(reply)) {
					_logger.Error("Faye: unsubscribe from " + channel + " failed: " + reply.ToJson());
					return;
				}
				callback(reply);
			});
		}

		/// <summary>
		/// Publishes data on channel; the publication's promise resolves when the server accepts
		/// it and is rejected when it refuses it.
		/// </summary>
		public Publication Publish(string channel, Message data)
		{
			var publication = new Publication();

			Message message = NewMessage(channel);
			message["data"] = data;
			Send(message, reply => {
				if (IsSuccessful(reply))
					publication.promise.Resolve(1);
				else
					publication.promise.Reject(new Exception("Faye: publish to " + channel + " failed: " + ErrorOf(reply)));
			});
			return publication;
		}

		/// <summary>
		/// Ends the session on the server and forgets the subscriptions; the socket stays open
		/// until Dispose. A later subscribe or publish handshakes again.
		/// </summary>
		public void Disconnect()
		{
			if (_state != State.CONNECTED) return;

			Message message = NewMessage(Config.DISCONNECT);
			Send(message, reply => { });

			_state                 = State.UNCONNECTED;
			_dispatcher.clientId   = null;
			_connectRequest        = false;
			foreach (List<Subscription> subscriptions in _channels.Values)
				foreach (Subscription subscription in subscriptions)
					subscription.unsubscribe();
			_channels.Clear();
			StopTimer();
		}

		public void Dispose()
		{
			StopTimer();
			_dispatcher.Dispose();
			_waiting.Clear();
			_responseCallbacks.Clear();
			_channels.Clear();
		}

		private void Handshake()
		{
			if (_state != State.UNCONNECTED) return;
			_state = State.CONNECTING;

			Message message = NewMessage(Config.HANDSHAKE);
			message["version"]                  = Config.BAYEUX_VERSION;
			message["supportedConnectionTypes"] = _dispatcher.connectionTypes;

			_logger.Debug("Faye: handshake with " + _dispatcher.endpoint);
			_responseCallbacks[message.id] = HandleHandshake;
			_dispatcher.Send(message, _dispatcher.timeout);
		}

		private void HandleHandshake(JsonData reply)
		{
			if (_state != State.CONNECTING) return;
			ReadAdvice(reply);

			if (!IsSuccessful(reply)) {
				_logger.Error("Faye: handshake failed: " + ErrorOf(reply));
				_state = State.UNCONNECTED;
				StopTimer();
				_timer = Timer.FromSeconds(_dispatcher.retry, Handshake);
				return;
			}

			_state               = State.CONNECTED;
			_dispatcher.clientId = (string)reply["clientId"];
			_logger.Debug("Faye: handshake successful, client " + _dispatcher.clientId);

			Connect();

			List<Message> waiting = _waiting;
			_waiting = new List<Message>();
			foreach (Message message in waiting) {
				message["clientId"] = _dispatcher.clientId;
				_dispatcher.Send(message, _dispatcher.timeout);
			}
		}

		private void Connect()
		{
			if (_state != State.CONNECTED || _connectRequest) return;
			_connectRequest = true;

			Message message = NewMessage(Config.CONNECT);
			message["clientId"]       = _dispatcher.clientId;
			message["connectionType"] = _dispatcher.connectionType;

			_responseCallbacks[message.id] = HandleConnect;
			// The server holds a connect up to its timeout, so the reply is awaited a little longer.
			_dispatcher.Send(message, _dispatcher.timeout * 1.2f);
		}

		private void HandleConnect(JsonData reply)
		{
			_connectRequest = false;
			if (_state != State.CONNECTED) return;
			string reconnect = ReadAdvice(reply);

			if (IsSuccessful(reply) || reconnect == "retry") {
				StopTimer();
				_timer = Timer.FromMilliseconds(_interval, Connect);
				return;
			}

			_logger.Error("Faye: connect failed: " + ErrorOf(reply));
			if (reconnect != "handshake") return;

			// The server has forgotten this client: handshake again and resubscribe every channel.
			_state               = State.UNCONNECTED;
			_dispatcher.clientId = null;
			foreach (string channel in _channels.Keys)
				SendSubscribe(channel);
			Handshake();
		}

		private void SendSubscribe(string channel)
		{
			Message message = NewMessage(Config.SUBSCRIBE);
			message["subscription"] = channel;
			Send(message, reply => {
				List<Subscription> subscriptions;
				if (!_channels.TryGetValue(channel, out subscriptions)) return;

				bool successful = IsSuccessful(reply);
				if (!successful)
					_logger.Error("Faye: subscribe to " + channel + " failed: " + ErrorOf(reply));

				foreach (Subscription subscription in subscriptions.ToArray()) {
					if (successful) {
						subscription.subscribed = true;
						subscription.promise.Resolve(1);
					} else {
						subscription.promise.Reject(new Exception("Faye: subscribe to " + channel + " failed: " + ErrorOf(reply)));
					}
				}
			});
		}

		/// <summary>
		/// Sends a message once the client has a client id, handshaking first if it has none.
		/// </summary>
		private void Send(Message message, Action<JsonData> onReply)
		{
			_responseCallbacks[message.id] = onReply;

			if (_state != State.CONNECTED) {
				_waiting.Add(message);
				Handshake();
				return;
			}

			message["clientId"] = _dispatcher.clientId;
			_dispatcher.Send(message, _dispatcher.timeout);
		}

		private void HandleReply(JsonData reply)
		{
			string channel = reply.Keys.Contains("channel") ? (string)reply["channel"] : null;

			// A message published on a channel carries "data"; replies never do.
			if (channel != null && !channel.StartsWith(Config.META_PREFIX) && reply.Keys.Contains("data")) {
				Deliver(channel, reply);
				return;
			}

			if (!reply.Keys.Contains("id")) return;
			string id = (string)reply["id"];

			Action<JsonData> callback;
			if (!_responseCallbacks.TryGetValue(id, out callback)) return;
			_responseCallbacks.Remove(id);
			callback(reply);
		}

		private void Deliver(string channel, JsonData message)
		{
			List<Subscription> subscriptions;
			if (!_channels.TryGetValue(channel, out subscriptions)) return;

			foreach (Subscription subscription in subscriptions.ToArray())
				subscription.callback(message);
		}

		/// <summary>
		/// Takes the server's advice (interval and timeout in milliseconds) and returns its
		/// reconnect field, or null.
		/// </summary>
		private string ReadAdvice(JsonData reply)
		{
			if (!reply.Keys.Contains("advice")) return null;
			JsonData advice = reply["advice"];

			if (advice.Keys.Contains("interval"))
				_interval = ToFloat(advice["interval"]);
			if (advice.Keys.Contains("timeout"))
				_dispatcher.timeout = ToFloat(advice["timeout"]) / 1000f;

			return advice.Keys.Contains("reconnect") ? (string)advice["reconnect"] : null;
		}

		private void StopTimer()
		{
			if (_timer == null) return;
			_timer.Dispose();
			_timer = null;
		}

		private Message NewMessage(string channel)
		{
			var message = new Message();
			message["channel"] = channel;
			message.id = Guid.NewGuid().ToString("N");
			return message;
		}

		private static bool IsSuccessful(JsonData reply)
		{
			return reply.Keys.Contains("successful") && (bool)reply["successful"];
		}

		private static string ErrorOf(JsonData reply)
		{
			return reply.Keys.Contains("error") ? (string)reply["error"] : reply.ToJson();
		}

		private static float ToFloat(JsonData number)
		{
			if (number.IsDouble) return (float)(double)number;
			if (number.IsLong) return (long)number;
			return (int)number;
		}
	}
}
