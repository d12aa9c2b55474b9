// Stand-in for Unity's UnityEngine.Debug and its logger: messages go to the console.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogger
	{
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		void Log(object message);
		void Log(string tag, object message);
		void Log(LogType logType, object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
		void LogException(Exception exception);
	}

	/// <summary>
	/// Unity's Logger is built around an ILogHandler passed to its constructor; this one takes none
	/// and writes to the console itself.
	/// </summary>
	public class Logger : ILogger
	{
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;

		bool Shown(LogType type) { return logEnabled && (type == LogType.Exception || type <= filterLogType); }
		internal void Write(LogType type, string text) {
			if (!Shown(type)) return;
			var line = (type == LogType.Log ? "" : type + ": ") + text;
			if (type == LogType.Log) Console.WriteLine(line); else Console.Error.WriteLine(line);
		}
		public void Log(object message) { Write(LogType.Log, Convert.ToString(message)); }
		public void Log(string tag, object message) { Write(LogType.Log, tag + ": " + message); }
		public void Log(LogType logType, object message) { Write(logType, Convert.ToString(message)); }
		public void LogWarning(string tag, object message) { Write(LogType.Warning, tag + ": " + message); }
		public void LogError(string tag, object message) { Write(LogType.Error, tag + ": " + message); }
		public void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
	}

	public static class Debug
	{
		static readonly Logger logger = new Logger();
		public static ILogger unityLogger { get { return logger; } }
		/// <summary>
		/// Always false here, whereas Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { logger.Write(LogType.Log, Convert.ToString(message)); }
		public static void LogWarning(object message) { logger.Write(LogType.Warning, Convert.ToString(message)); }
		public static void LogError(object message) { logger.Write(LogType.Error, Convert.ToString(message)); }
		public static void LogException(Exception exception) { logger.LogException(exception); }
	}
}
