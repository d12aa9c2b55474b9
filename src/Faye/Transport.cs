/*
 * Carries messages over one WebSocket connection to the endpoint. Each send is recorded as pending
 * and is either written at once when connected or queued until the socket opens, and Connect is
 * started on demand. Incoming arrays are handed to the Dispatcher one reply at a time, and replies
 * carrying "successful" clear their pending entry. On close or error the messages still pending
 * are reported back to the Dispatcher as failed, and the Dispatcher schedules their retries. While
 * the socket is open, a ping of "[]" is sent at a fixed interval.
 */
using LitJson;
using System;
using System.Collections.Generic;
using WebSocketSharp;
using RSG.Utils;
using System.Text.RegularExpressions;
using System.Linq;
namespace Faye
{
	public class Transport
	{
		/// <summary>
		/// Handle for one send; it gets the socket only once the message is actually written, so
		/// closing a request whose message is still queued does nothing.
		/// </summary>
		public class Request
		{
			WebSocket _socket = null;
			public Request() {}

			public void Close()
			{
				if (this._socket == null) return;
				this._socket.Close();
				this._socket = null;
			}

			public void Succeed(WebSocket socket)
			{
				this._socket = socket;
			}
		}

		/// <summary>
		/// Moves from UNDEFINED to UNCONNECTED on the first connect, to CONNECTING while the socket
		/// opens, to CONNECTED on open, and back to UNCONNECTED on close or error.
		/// </summary>
		private enum State
		{
			UNDEFINED = -1,
			UNCONNECTED = 1,
			CONNECTING = 2,
			CONNECTED = 3
		}

		private string            _endpoint;
		private Dispatcher        _dispatcher;
		private State             _state;
		private bool              _everConnected;
		private WebSocket         _socket;
		private List<Action>      _sendCallbacks;
		private List<Message>     _pending;
		private readonly object   _pendingLock = new object();
		private IDisposable       _ping_timer;

		public Transport(Dispatcher dispatcher, string endpoint)
		{
			_dispatcher    = dispatcher;
			_endpoint      = endpoint;
			_state         = State.UNDEFINED;
			_sendCallbacks = new List<Action>();
		}

		public static void get(Dispatcher dispatcher, string allowed, string disabled, Action<Transport> callback)
		{
			string endpoint = dispatcher.endpoint;
			// An endpoint that does not start with "http" produces no transport, and the callback
			// is never called.
			if (endpoint.IndexOf("http") != 0){
				return;
			}

			// Only the leading scheme changes: http becomes ws and https becomes wss.
			string replaced = System.Text.RegularExpressions.Regex.Replace(endpoint, "^http", "ws");
			var transport = new Transport(dispatcher, replaced);
			callback(transport);
		}

		public string endpoint { get {return _endpoint;} }
		public bool everConnected { get { return _everConnected; } }

		public string connectionType { get { return "websocket"; } }

		public void Dispose()
		{
			this.Close();

			this._socket      = null;
			this._ping_timer  = null;
			this._sendCallbacks.Clear();
			this._state       = State.UNDEFINED;
			this._dispatcher  = null;
		}
		public void Close()
		{
			if (this._ping_timer != null)
				this._ping_timer.Dispose();
			if (this._socket != null)
				this._socket.Close();
		}

		public Promise<Request> Send(Message message)
		{
			this._dispatcher.logger.Debug(()=>"Client "+ this._dispatcher.clientId + " sending message to " +
				this.endpoint + " via " + this.connectionType + ": " + message.ToJson());

			var p = new Promise<Request>();

			Request request = _Request(message);
			// The promise is already resolved when it is returned, even if the message is only
			// queued.
			p.Resolve(request);
			return p;
		}

		private Request _Request(Message message)
		{
			// A sent message stays pending until a reply with its id and a "successful" field
			// arrives; these are the ones reported as failed when the socket closes.
			// The socket's thread clears replied messages from the list, so it is changed under a lock.
			lock (_pendingLock) {
				_pending = _pending ?? new List<Message>();
				_pending.Add(message);
			}

			Request request = new Request();

			Action callback = () => {
				if (this._socket == null) return;
				this._socket.Send(message.ToJson());
				request.Succeed(this._socket);
			};

			// Before the socket opens, the callback waits in _sendCallbacks and runs from OnOpen.
			if (this._state == State.CONNECTED) {
				callback();
			} else {
				this._sendCallbacks.Add(callback);
			}
			// Does nothing unless the transport is unconnected, so repeated sends reuse the
			// connection that is already being opened.
			this.Connect();
			return request;
		}

		private void Connect()
		{
			// closed belongs to one connection attempt, so a close followed by an error on the
			// same socket is handled only once.
			bool closed = false;
			Action onCloseAndErrorCallbak = ()=>{
				if (closed) return;
				closed = true;

				bool wasConnected = (this._state == State.CONNECTED);
				this._state       = State.UNCONNECTED;
				this.Close();

				List<Message> pending;
				lock (this._pendingLock) {
					pending = this._pending ?? new List<Message>();
					this._pending = null;
				}

				// A socket that never opened, on a transport that has never connected, only logs.
				// Otherwise queued sends are dropped and each pending message goes to the
				// Dispatcher, which resends it at once if the socket had been open and after the
				// retry interval if it had not.
				if (wasConnected || this._everConnected) {
					this._sendCallbacks.Clear();
					this.HandleError(pending, wasConnected);
				}else{
					this._dispatcher.logger.Fatal("WebSocket Closed.");
				}
			};

			if (this._state == State.UNDEFINED)
				this._state = State.UNCONNECTED;

			if (this._state != State.UNCONNECTED) return;
			this._state = State.CONNECTING;

			this._socket = new WebSocket(this._endpoint);
			this._socket.Log.Output = (data, message)=>
			{
				this._dispatcher.logger.Debug(data.ToString);
			};

			this._socket.OnOpen += (sender, e) => {
				this._state = State.CONNECTED;
				this._everConnected = true;

				this.Ping();

				foreach (var callback in this._sendCallbacks){
					callback();
				}
			};

			this._socket.OnMessage += (sender, e) => {
				var message = e.Data;
				JsonData jsonResult = JsonMapper.ToObject(message);

				if (jsonResult.IsArray) {
					for (int i=0; i < jsonResult.Count; i++) {
						JsonData val = jsonResult[i];

						// Only replies with "successful" settle a pending message; the other
						// replies are still passed to Receive.
						if (!val.Keys.Contains("successful")) continue;

						string id = val.Keys.Contains("id") ? (string)val["id"] : null;

						lock (this._pendingLock) {
							Message pendingMessage = this._pending.Find(m=>m.id == id);
							if (pendingMessage == null) continue;

							this._pending.Remove(pendingMessage);
						}
					}

					this.Receive(jsonResult);
				} else {
					this._dispatcher.logger.Debug("[WebSocekt:OnMessage] received data is not array ");
				}
			};

			this._socket.OnClose += (sender, e) => onCloseAndErrorCallbak();
			this._socket.OnError += (sender, e) => onCloseAndErrorCallbak();
			this._socket.ConnectAsync();
		}

		private void Receive(JsonData replies)
		{
			if (replies == null)
				return;
			_dispatcher.logger.Debug(()=>
				"Client " + this._dispatcher.clientId + " received from " +
					this._endpoint + " via " + this.connectionType + ": " + replies.ToJson());

			for (int i = 0; i < replies.Count; i++) {
				JsonData reply = replies[i];
				this._dispatcher.HandleResponse(reply);
			}
		}

		private void HandleError(List<Message> messages, bool immediate = false)
		{
			_dispatcher.logger.Debug(()=>
				"Client " + this._dispatcher.clientId + " failed to send to " + this._endpoint +
				" via " + this.connectionType + ": " + string.Join(", ", messages.Select(a=>a.ToJson())));
			foreach (Message message in messages){
				this._dispatcher.HandleError(message, immediate);
			}
		}


		private void Ping()
		{
			if (this._socket == null) return;

			this._socket.Send("[]");

			// Example: a Dispatcher timeout of 60 seconds gives a ping every 30 seconds, and each
			// ping schedules the next one.
			this._ping_timer = Timer.FromSeconds(this._dispatcher.timeout / 2f, ()=>
				this.Ping());
		}
	}
}
