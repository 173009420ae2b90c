// Stand-in for UnityEngine.SceneManagement: plain replacement whose scenes are builders the host registers (EngineHost.RegisterScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	class SceneData
	{
		public string name;
		public int buildIndex;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly SceneData data;
		internal Scene(SceneData d) { data = d; }
		public string name => data?.name;
		public int buildIndex => data?.buildIndex ?? -1;
		public GameObject[] GetRootGameObjects()
		{
			var d = data;
			return EngineHost.objects.Where(g => !g.destroyed && g.home == d && g.transform.parent == null).ToArray();
		}
		public static bool operator ==(Scene a, Scene b) => a.data == b.data;
		public static bool operator !=(Scene a, Scene b) => a.data != b.data;
		public override bool Equals(object o) => o is Scene s && s.data == data;
		public override int GetHashCode() => data?.GetHashCode() ?? 0;
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static int sceneCount => EngineHost.scenes.Count;
		public static Scene GetSceneAt(int index) => new Scene(EngineHost.scenes[index]);

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Queue(Index(sceneBuildIndex), mode, 0); }
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Queue(Index(sceneName), mode, 0); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(Index(sceneBuildIndex), mode, 3);
		static int Index(int i) => EngineHost.builders.ContainsKey(i) ? i : Missing(i.ToString());
		static int Index(string name)
		{
			// Only the registered builder's name is matched, whereas Unity also accepts a scene
			// path.
			foreach (var p in EngineHost.builders) if (p.Value.name == name) return p.Key;
			return Missing(name);
		}
		static int Missing(string scene)
		{
			Debug.LogError("Scene '" + scene + "' couldn't be loaded: the host registered no such scene");
			return -1;
		}

		static AsyncOperation Queue(int index, LoadSceneMode mode, int frames)
		{
			if (index < 0) return null;
			var op = new AsyncOperation { frames = frames };
			op.done = () => Load(index, mode);
			EngineHost.loads.Add(op);
			return op;
		}

		internal static void Load(int index, LoadSceneMode mode)
		{
			var b = EngineHost.builders[index];
			if (mode == LoadSceneMode.Single) foreach (var s in EngineHost.scenes.ToArray()) Unload(s);
			var scene = new SceneData { name = b.name, buildIndex = index };
			EngineHost.scenes.Add(scene);
			if (mode == LoadSceneMode.Single || EngineHost.activeScene == null) EngineHost.activeScene = scene;
			var outer = EngineHost.building;
			EngineHost.building = scene;
			try { b.build?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { EngineHost.building = outer; }
			EngineHost.Report("scene loaded " + b.name);
			sceneLoaded?.Invoke(new Scene(scene), mode);
		}

		static void Unload(SceneData s)
		{
			if (s == null || !EngineHost.scenes.Remove(s)) return;
			foreach (var g in new Scene(s).GetRootGameObjects()) EngineHost.DestroyNow(g);
			if (EngineHost.activeScene == s) EngineHost.activeScene = EngineHost.scenes.LastOrDefault();
		}

		internal static void Reset() { sceneLoaded = null; }
	}
}
