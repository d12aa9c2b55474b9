namespace Faye
{
	/// <summary>
	/// Bayeux protocol constants and the client's default timings.
	/// </summary>
	public static class Config
	{
		public const string BAYEUX_VERSION = "1.0";

		/// <summary>
		/// The connection types every Bayeux server supports, as a JSON array; sent as
		/// supportedConnectionTypes in the handshake.
		/// </summary>
		public const string MANDATORY_CONNECTION_TYPES = "[\"long-polling\",\"callback-polling\",\"in-process\"]";

		/// <summary>
		/// Seconds the server may hold a /meta/connect before answering, until its advice says
		/// otherwise.
		/// </summary>
		public const float CONNECTION_TIMEOUT = 60f;

		public const string HANDSHAKE   = "/meta/handshake";
		public const string CONNECT     = "/meta/connect";
		public const string SUBSCRIBE   = "/meta/subscribe";
		public const string UNSUBSCRIBE = "/meta/unsubscribe";
		public const string DISCONNECT  = "/meta/disconnect";
		public const string META_PREFIX = "/meta/";
	}
}
