// Stand-in for Unity's UnityEngine.WWW and WWWForm: real HTTP requests handed on to HttpClient (a
// GET, or a POST when there is post data). The answer arrives on another thread and is taken in on
// the main thread at the start of a later frame, so isDone changes between frames as in Unity.
// responseHeaders holds the headers as the server sent them (the last value of a repeated one)
// plus "STATUS" with the status line; lookups ignore case. error is null on success, "<code>
// <reason>" for an HTTP error status (the body is still read) and the failure's message when no
// answer came. LoadFromCacheOrDownload answers from Caching when it holds that version.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		internal static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		bool _isDone;
		string _error;
		byte[] _bytes;
		Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		AssetBundle _assetBundle;
		Texture2D _texture;
		/// For LoadFromCacheOrDownload: the version the downloaded bundle is cached under.
		Hash128? cacheHash;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Send(postData, headers);
		}
		WWW(string url, Hash128 hash) {
			this.url = url;
			var cached = Caching.Find(url, hash);
			if (cached != null) {
				EngineLoop.Post(() => Complete(null, cached, _responseHeaders));
				return;
			}
			cacheHash = hash;
			Send(null, null);
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url, hash); }

		public string url { get; private set; }
		public bool isDone { get { return _isDone; } }
		public float progress { get { return _isDone ? 1f : 0f; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes ?? new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return _responseHeaders; } }
		public override bool keepWaiting { get { return !_isDone; } }

		/// The bundle in the downloaded bytes (null when they hold none), the same one on every call.
		public AssetBundle assetBundle {
			get {
				if (_assetBundle == null && _isDone && _bytes != null) _assetBundle = AssetBundle.FromBytes(_bytes);
				return _assetBundle;
			}
		}
		/// A blank texture of the downloaded image's size (PNG), 8x8 when the size can't be read.
		public Texture2D texture {
			get {
				if (_texture != null) return _texture;
				var b = bytes;
				bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				_texture = png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
				_texture.name = url;
				return _texture;
			}
		}
		static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }

		public void Dispose() { cancel.Cancel(); }

		async void Send(byte[] postData, Dictionary<string, string> headers) {
			string error = null;
			byte[] body = null;
			var received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			try {
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null) {
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers) {
						if (request.Headers.TryAddWithoutValidation(h.Key, h.Value) || request.Content == null) continue;
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (var response = await client.SendAsync(request, cancel.Token)) {
					received["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers) foreach (var v in h.Value) received[h.Key] = v;
					foreach (var h in response.Content.Headers) foreach (var v in h.Value) received[h.Key] = v;
					body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (OperationCanceledException) when (cancel.IsCancellationRequested) {
				return;
			} catch (Exception e) {
				error = e.Message;
			}
			EngineLoop.Post(() => Complete(error, body, received));
		}

		void Complete(string error, byte[] body, Dictionary<string, string> headers) {
			if (cancel.IsCancellationRequested) return;
			_error = error;
			_bytes = body;
			_responseHeaders = headers;
			_isDone = true;
			if (cacheHash.HasValue && error == null && assetBundle != null) Caching.Store(url, cacheHash.Value, body);
		}
	}

	public class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) {
			if (fields.Length > 0) fields.Append('&');
			fields.Append(HttpUtility.UrlEncode(fieldName, e)).Append('=').Append(HttpUtility.UrlEncode(value, e));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// The fields as an application/x-www-form-urlencoded body.
		public byte[] data { get { return Encoding.ASCII.GetBytes(fields.ToString()); } }
	}
}
