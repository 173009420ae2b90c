// Stand-in for UnityEngine.Application, Screen, SystemInfo and PlayerPrefs: plain replacement with host-settable values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
	public enum SystemLanguage { English = 10, French = 14, German = 15, Russian = 30, Spanish = 34, Ukrainian = 38, Unknown = 42 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static bool isMobilePlatform { get; set; }
		public static bool isEditor { get; set; }
		public static bool isWebPlayer { get; set; }
		public static string dataPath { get; set; }

		static Application() { Reset(); }
		internal static void Reset()
		{
			platform = RuntimePlatform.WindowsPlayer;
			systemLanguage = SystemLanguage.English;
			isMobilePlatform = isEditor = isWebPlayer = false;
			dataPath = "/tmp/Game_Data";
		}

		/// <summary>
		/// This stub only records and reports the call. Unity closes the player.
		/// </summary>
		public static void Quit() { EngineHost.QuitCalled = true; EngineHost.Report("quit"); }
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); EngineHost.Report("open url " + url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			var call = functionName + "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")";
			EngineHost.ExternalCalls.Add(call);
			EngineHost.Report("external call " + call);
		}
		public static AsyncOperation LoadLevelAsync(int index) => SceneManager.LoadSceneAsync(index);
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		public static Resolution[] resolutions => new[] { currentResolution };
		/// <summary>
		/// This stub applies the size at once and ignores full. Unity switches at the end of the
		/// frame and honours full-screen mode.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
		internal static void Reset() { SetResolution(1280, 720, false); sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "device-0001";
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// In this stub, values live only in memory and Save does nothing, so nothing outlasts the
		/// process as it does with Unity's saved preferences.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
	}
}
