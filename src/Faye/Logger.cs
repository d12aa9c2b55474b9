/*
 * Writes messages to the Unity console when their severity is at or above the level given at
 * construction. Fatal and Error go to LogError, Warn goes to LogWarning, and Info and Debug go to
 * Log.
 */
using System;
using UnityEngine;

namespace Faye
{
	public class Logger
	{
		public enum LogLevel : int {
			None = 10,
			Fatal = 4,
			Error = 3,
			Warn = 2,
			Info = 1,
			Debug = 0,
			ERROR = Error,
			DEBUG = Debug,
		}

		private LogLevel  _level;

		public Logger(LogLevel level)
		{
			_level = level;
		}

		public void Fatal(string message)
		{
			if (!NeedOutputBy(LogLevel.Fatal)){
				return;
			}
			UnityEngine.Debug.LogError("[FATAL ERROR] " + message);
		}

		public void Error(string message)
		{
			if (!NeedOutputBy(LogLevel.Error)){
				return;
			}

			UnityEngine.Debug.LogError(message);
		}

		public void Warn(string message)
		{
			if (!NeedOutputBy(LogLevel.Warn)){
				return;
			}

			UnityEngine.Debug.LogWarning(message);
		}

		public void Info(string message)
		{
			if (!NeedOutputBy(LogLevel.Info)){
				return;
			}

			UnityEngine.Debug.Log(message);
		}

		public void Debug(string message)
		{
			if (!NeedOutputBy(LogLevel.Debug)){
				return;
			}
			UnityEngine.Debug.Log(message);
		}

		/// <summary>
		/// The func is only invoked when Debug output is enabled, so a costly message string is
		/// never built otherwise.
		/// </summary>
		public void Debug(Func<string> messanger)
		{
			if (!NeedOutputBy(LogLevel.Debug)){
				return;
			}
			UnityEngine.Debug.Log(messanger());
		}

		private bool NeedOutputBy(LogLevel level)
		{
			// Example: a logger built with Warn (2) prints Error (3) but skips Info (1); None (10)
			// is above every message level, so it prints nothing.
			return (_level <= level);
		}
	}
}
