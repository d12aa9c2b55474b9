// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, as far as the client uses it: a HEAD
// request handed on to HttpClient, whose answer is taken in on the main thread at the start of a
// later frame, when its operation is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly HttpMethod method;
		readonly string url;
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		UnityWebRequest(string url, HttpMethod method) {
			this.url = url;
			this.method = method;
		}

		public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, HttpMethod.Head); }

		/// The HTTP status of the answer, 0 until one has come (or when none came).
		public long responseCode { get; private set; }

		/// The header's value as the server sent it (any case), null when it sent none.
		public string GetResponseHeader(string name) { return headers.TryGetValue(name, out var v) ? v : null; }

		public UnityWebRequestAsyncOperation SendWebRequest() {
			var op = new UnityWebRequestAsyncOperation();
			Send(op);
			return op;
		}

		async void Send(UnityWebRequestAsyncOperation op) {
			var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			long code = 0;
			try {
				using (var response = await WWW.client.SendAsync(new HttpRequestMessage(method, url), cancel.Token)) {
					code = (long)response.StatusCode;
					foreach (var h in response.Headers) foreach (var v in h.Value) received[h.Key] = v;
					foreach (var h in response.Content.Headers) foreach (var v in h.Value) received[h.Key] = v;
				}
			} catch (OperationCanceledException) when (cancel.IsCancellationRequested) {
				return;
			} catch (Exception) {
				// No answer: no headers.
			}
			EngineLoop.Post(() => {
				headers = received;
				responseCode = code;
				op.Finish();
			});
		}

		public void Dispose() { cancel.Cancel(); }
	}
}
