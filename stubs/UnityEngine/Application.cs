// Stand-in for Unity's Application, Screen, SystemInfo, Handheld and UnityEngine.Profiling.Profiler:
// the client runs as an Android player on a 1920x1080 screen; no browser opens the URLs it asks to
// open; device answers come from this machine.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// There is no browser on this machine.
		public static void OpenURL(string url) { }

		/// Sends OnApplicationQuit to the behaviours and saves PlayerPrefs, as Unity does before it
		/// exits; host/ ends the run.
		public static void Quit() {
			EngineLoop.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// Android answers in a later frame; this machine has no advertising id, so tracking is off.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) {
			EngineLoop.Post(() => delegateMethod("", false, null));
			return true;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static bool supportsVibration { get { return false; } }
		/// In megabytes.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public static class Handheld
	{
		/// There is no vibrator on this machine.
		public static void Vibrate() { }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static long usedHeapSizeLong { get { return GC.GetTotalMemory(false); } }
	}
}
