// Stand-in for websocket-sharp's WebSocketSharp.WebSocket (the client's Faye transport): the
// served package WebSocketSharp-netstandard 1.0.1 cannot be used, as its ConnectAsync needs
// Delegate.BeginInvoke, which .NET does not support. The protocol work is handed on to
// System.Net.WebSockets.ClientWebSocket. Events are raised on the socket's own background
// thread, as the library does. Only the members the client calls.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;

namespace WebSocketSharp
{
	public class WebSocket
	{
		enum State { New, Connecting, Open, Closing, Closed }

		// How long a close waits for the server's close frame before dropping the connection.
		static readonly TimeSpan WaitTime = TimeSpan.FromSeconds(5);

		readonly Uri uri;
		readonly ClientWebSocket socket = new ClientWebSocket();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly object stateLock = new object();
		readonly object sendLock = new object();
		State state = State.New;
		Thread thread;
		int closeRaised;

		public WebSocket(string url) {
			uri = new Uri(url);
			Log = new Logger();
		}

		public Logger Log { get; private set; }

		public event EventHandler OnOpen;
		public event EventHandler<MessageEventArgs> OnMessage;
		public event EventHandler<CloseEventArgs> OnClose;
		public event EventHandler<ErrorEventArgs> OnError;

		/// Returns at once; the socket's thread connects, then raises OnOpen and receives, or
		/// raises OnError and OnClose if the connection cannot be made.
		public void ConnectAsync() {
			lock (stateLock) {
				if (state != State.New) {
					Log.Write("error", "ConnectAsync: the socket has already been connected or closed.");
					return;
				}
				state = State.Connecting;
				thread = new Thread(Run) { IsBackground = true, Name = "WebSocket " + uri };
				// Started under the lock, so that a Close on another thread never joins it unstarted.
				thread.Start();
			}
		}

		/// Sends a text message and returns once it is written; a failure is logged and raised as
		/// OnError.
		public void Send(string data) {
			Exception error = null;
			lock (sendLock) {
				if (state != State.Open) {
					error = new InvalidOperationException("Send: the socket is not open (" + state + ").");
				} else {
					try {
						socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(data)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
					} catch (Exception e) {
						error = e;
					}
				}
			}
			if (error != null) Error("Send failed: " + error.Message);
		}

		/// Closes with the close handshake (waiting up to WaitTime for the server's answer) and
		/// raises OnClose before returning; a socket not yet open stops connecting.
		public void Close() {
			bool wasOpen;
			lock (stateLock) {
				if (state == State.New) {
					state = State.Closed;
					return;
				}
				if (state != State.Connecting && state != State.Open) return;
				wasOpen = state == State.Open;
				state = State.Closing;
			}

			if (wasOpen) {
				lock (sendLock) {
					try {
						using (var timeout = new CancellationTokenSource(WaitTime))
							socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", timeout.Token).GetAwaiter().GetResult();
					} catch (Exception e) {
						Log.Write("error", "Close: " + e.Message);
					}
				}
				// The receive loop ends on the server's close frame, or is cut off after WaitTime.
				cancel.CancelAfter(WaitTime);
			} else {
				cancel.Cancel();
			}

			// Called from an event handler, the socket's own thread cannot be waited for.
			if (Thread.CurrentThread != thread) thread.Join();
			RaiseClose();
		}

		void Run() {
			try {
				socket.ConnectAsync(uri, cancel.Token).GetAwaiter().GetResult();
			} catch (Exception e) {
				bool closing;
				lock (stateLock) {
					closing = state == State.Closing;
					state = State.Closed;
				}
				if (!closing) Error("Connecting to " + uri + " failed: " + e.Message);
				RaiseClose();
				return;
			}

			bool opened;
			lock (stateLock) {
				opened = state == State.Connecting;
				if (opened) state = State.Open;
			}
			if (!opened) {
				// Close was called while connecting.
				socket.Abort();
				lock (stateLock) state = State.Closed;
				RaiseClose();
				return;
			}

			Raise(OnOpen, EventArgs.Empty, "OnOpen");
			Receive();
		}

		void Receive() {
			var buffer = new byte[8192];
			var message = new System.IO.MemoryStream();
			Exception error = null;
			while (true) {
				WebSocketReceiveResult result;
				try {
					result = socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel.Token).GetAwaiter().GetResult();
				} catch (Exception e) {
					error = e;
					break;
				}
				if (result.MessageType == WebSocketMessageType.Close) break;

				// A message may come in several frames; it is raised once its last frame is in.
				message.Write(buffer, 0, result.Count);
				if (!result.EndOfMessage) continue;
				if (result.MessageType == WebSocketMessageType.Text)
					Raise(OnMessage, new MessageEventArgs(Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length)), "OnMessage");
				message.SetLength(0);
			}

			bool closedByServer;
			lock (stateLock) {
				closedByServer = state == State.Open;
				state = State.Closed;
			}
			if (closedByServer) {
				if (error != null) {
					Error("The connection was lost: " + error.Message);
				} else {
					// The server began the close handshake: answer it.
					lock (sendLock) {
						try {
							using (var timeout = new CancellationTokenSource(WaitTime))
								socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", timeout.Token).GetAwaiter().GetResult();
						} catch (Exception e) {
							Log.Write("error", "Answering the server's close: " + e.Message);
						}
					}
				}
			}
			RaiseClose();
		}

		void RaiseClose() {
			if (Interlocked.Exchange(ref closeRaised, 1) != 0) return;
			Raise(OnClose, new CloseEventArgs(), "OnClose");
		}

		void Error(string text) {
			Log.Write("error", text);
			Raise(OnError, new ErrorEventArgs(), "OnError");
		}

		// An exception thrown by a handler is logged, so that it does not end the socket's thread.
		void Raise<T>(EventHandler<T> handler, T args, string name) {
			if (handler == null) return;
			try {
				handler(this, args);
			} catch (Exception e) {
				Log.Write("error", "An exception in the " + name + " handler: " + e);
			}
		}

		void Raise(EventHandler handler, EventArgs args, string name) {
			if (handler == null) return;
			try {
				handler(this, args);
			} catch (Exception e) {
				Log.Write("error", "An exception in the " + name + " handler: " + e);
			}
		}
	}

	/// The socket's log: Output gets every entry (its second argument, a log file path, is
	/// always null here).
	public class Logger
	{
		public Action<LogData, string> Output { get; set; }

		internal void Write(string level, string message) {
			var output = Output;
			if (output == null) return;
			try {
				output(new LogData(level, message), null);
			} catch (Exception) {
				// A failing log writer has nowhere further to report to.
			}
		}
	}

	public class LogData
	{
		readonly DateTime date = DateTime.Now;
		readonly string level;
		readonly string message;

		internal LogData(string level, string message) {
			this.level = level;
			this.message = message;
		}

		public override string ToString() {
			return date.ToString("yyyy-MM-dd HH:mm:ss.fff") + "|" + level + "|WebSocket|" + message;
		}
	}

	public class MessageEventArgs : EventArgs
	{
		internal MessageEventArgs(string data) {
			Data = data;
		}

		public string Data { get; private set; }
	}

	public class CloseEventArgs : EventArgs
	{
	}

	public class ErrorEventArgs : EventArgs
	{
	}
}
