// Stand-in for UnityEngine.Application, Screen, SystemInfo and PlayerPrefs: plain replacement with host-settable values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
	public enum SystemLanguage { English = 10, French = 14, German = 15, Russian = 30, Spanish = 34, Ukrainian = 38, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static bool isMobilePlatform { get; set; }
		public static bool isEditor { get; set; }
		public static bool isWebPlayer { get; set; }
		public static bool isPlaying => true;
		public static string dataPath { get; set; }
		public static string persistentDataPath { get; set; }
		public static string version { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
		public static string loadedLevelName => SceneManager.GetActiveScene().name;

		static Application() { Reset(); }
		internal static void Reset()
		{
			platform = RuntimePlatform.WindowsPlayer;
			systemLanguage = SystemLanguage.English;
			isMobilePlatform = isEditor = isWebPlayer = false;
			dataPath = "/tmp/Game_Data";
			persistentDataPath = "/tmp/Game_Data/persistent";
			version = "1.0";
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void Quit() { EngineHost.QuitCalled = true; EngineHost.Report("quit"); }
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); EngineHost.Report("open url " + url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			var call = functionName + "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")";
			EngineHost.ExternalCalls.Add(call);
			EngineHost.Report("external call " + call);
		}
		public static void ExternalEval(string script) { ExternalCall("eval", script); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static void LoadLevelAdditive(int index) { SceneManager.LoadScene(index, LoadSceneMode.Additive); }
		public static AsyncOperation LoadLevelAsync(int index) => SceneManager.LoadSceneAsync(index);
		public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name);
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen;
		public static float dpi = 96f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate = 0) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { SetResolution(1280, 720, false); sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; }
		public static string deviceModel { get; set; }
		public static string deviceName { get; set; }
		public static string operatingSystem { get; set; }
		static SystemInfo() { Reset(); }
		internal static void Reset() { deviceUniqueIdentifier = "device-0001"; deviceModel = "PC"; deviceName = "host"; operatingSystem = "Linux"; }
	}

	public static class PlayerPrefs
	{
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
