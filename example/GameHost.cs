// The host's part (Unity's role): builds the scenes with the real components, points the game at the
// server stand-in, steps the player loop and runs typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameHost
{
	/// <summary>
	/// One frame of game time, about 33 ms; Wait, WaitUntil, the "key" command and Program's idle
	/// loop all step the engine by this amount.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	/// <summary>
	/// Set by StartServer; Resolve hands it out as the instance for GameServer.Server, and Program
	/// stops it at exit when it is not null.
	/// </summary>
	public static GameServer.Server Server;
	/// <summary>
	/// Kept here because BuildMainScene, which runs later, copies it into the TCPConnection's port.
	/// </summary>
	public static int Port;

	/// <summary>
	/// The components of scene 1, one inactive GameObject each, named after its type;
	/// BuildMainScene takes objects[0] as the GUIManager, so GUIManager must stay first.
	/// </summary>
	static readonly Type[] MainScene =
	{
		typeof(GUIManager), typeof(SocketScript), typeof(PlayerStat), typeof(CameraController), typeof(InfiniteWorld.SampleInfiniteWorldGame),
		typeof(TutorialController), typeof(SoundManager), typeof(EffectManager), typeof(ConfigObject), typeof(ManagerObjectInMap),
		typeof(MinesController), typeof(UIConsumableManager), typeof(GameState), typeof(BuffManager), typeof(VKManager),
		typeof(ShowHideiTweenMainMenu), typeof(ShowHideiTweenMenuSelectLevel), typeof(ShowHideiTweenPanelChat),
		typeof(ShowHideiTweenPanelSelectLevel), typeof(ShowHideiTweenPanelZoom), typeof(CacheGOManager), typeof(FBManager)
	};

	/// <summary>
	/// With the default port 0 the choice is left to GameServer.Server.Start, and the caller reads
	/// the chosen Port from the result, as Program does.
	/// </summary>
	public static GameServer.Server StartServer(int port = 0)
	{
		return Server = GameServer.Server.Start(port);
	}

	// Starts the game as Unity would: scene 1, which loads scene 2 additively, then the loop.
	public static void Start(int port)
	{
		// Port is stored before loading because LoadSceneNow builds scene 1 here and
		// BuildMainScene reads it.
		Port = port;
		EngineHost.Reset();
		EngineHost.PlaceholderItems = 25;
		// Every placeholder component the engine makes is passed to SetUp, so windows behind
		// play-tweens get their enable and disable rules.
		EngineHost.PlaceholderMade = SetUp;
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		EngineHost.RegisterScene(1, "BeginScene", BuildMainScene);
		EngineHost.RegisterScene(2, "Cliker2", BuildDungeonScene);
		RegisterBattleScenes();
		var render = EngineHost.Render;
		// Rendering is switched off for the first load only; the caller's setting is restored once
		// scene 1 is built.
		EngineHost.Render = false;
		EngineHost.LoadSceneNow(1);
		EngineHost.Render = render;
	}

	/// <summary>
	/// The main scene's objects, filled by BuildMainScene; Part searches them, so Part works only
	/// after that build has started.
	/// </summary>
	static List<GameObject> objects;

	/// <summary>
	/// Returns the first component of type T found across the objects in order, and throws when
	/// none of them has one.
	/// </summary>
	static T Part<T>() where T : Component => objects.Select(g => g.GetComponent<T>()).First(c => c != null);

	// The panels' "Hide" tweens report back to their managers, as the scene sets them.
	static readonly (Type, string, string)[] HideCallbacks =
	{
		(typeof(ShowHideiTweenMainMenu), "panelMainMenu", "OnCompleteiTweenHideMainMenu"),
		(typeof(ShowHideiTweenMenuSelectLevel), "panelMenu", "OnCompleteiTweenHideMenu"),
		(typeof(ShowHideiTweenMenuSelectLevel), "panelMoveMine", "OnCompleteiTweenHidePanelMoveMine"),
		(typeof(ShowHideiTweenPanelChat), "panelStat", "OnCompleteiTweenHideChatPanel"),
		(typeof(ShowHideiTweenPanelSelectLevel), "panelSelectLevel", "OnCompleteiTweenHidePanelSelectLevel"),
		(typeof(ShowHideiTweenPanelZoom), "panelZoom", "OnComplateiTweenHideZoomPanel"),
		(typeof(ShowHideiTweenPanelZoom), "panelStat", "OnComplateiTweenHideZoomStaticPanel"),
		(typeof(ShowHideiTweenPanelZoom), "panelUserQuest", "OnCompleteiTweenHideUserQuestPanel"),
		(typeof(ShowHideiTweenPanelZoom), "panelGlobalEvent", "OnCompleteiTweenHidePanelGlobalEvent")
	};

	// The HUD's labels follow the player's figures, as the scene's bindings do.
	static void Bind(UILabel label, Component source, string member)
	{
		// The binding reads member from source and writes it into the label's "text"; for example,
		// Bind(label, stat, "Level") keeps the label showing PlayerStat's Level.
		var binding = label.gameObject.AddComponent<PropertyBinding>();
		binding.source = new PropertyReference(source, member);
		binding.target = new PropertyReference(label, "text");
	}

	// Windows that a play-tween shows are enabled by it and hidden when it plays back.
	static void SetUp(Component placeholder)
	{
		// Only play-tween placeholders are changed; any other placeholder component keeps its
		// defaults.
		if (placeholder is UIPlayTween tween)
		{
			tween.ifDisabledOnPlay = UIPlayTween.EnableCondition.EnableThenPlay;
			tween.disableWhenFinished = UIPlayTween.DisableCondition.DisableAfterReverse;
		}
	}

	// An item list that a screen shows: n blank widgets under the owner.
	public static T[] Items<T>(Component owner, string name, int n) where T : Component
	{
		// Children are named name plus index, so Items<UILabel>(hud, "labelLevel", 1) yields one
		// child called "labelLevel0"; n of 0 gives an empty array.
		return Enumerable.Range(0, n).Select(i => Child<T>(owner.transform, name + i)).ToArray();
	}

	// A child object of the scene carrying the component.
	static T Child<T>(Transform parent, string name, bool active = true) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		// Passing active false leaves the object hidden, as the row templates and log entries
		// need.
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	static GameObject Add(Type type, string tag = null)
	{
		var go = new GameObject(type.Name);
		// Each object starts inactive so that all the set-up below is done before its components
		// are enabled; BuildMainScene activates them together at the end.
		go.SetActive(false);
		go.AddComponent(type);
		if (tag != null) go.tag = tag;
		return go;
	}

	static void BuildMainScene()
	{
		objects = MainScene.Select(t => Add(t)).ToList();
		// These two tags are set before the placeholders are filled; the MainCamera tag and Camera
		// come afterwards.
		objects.Find(g => g.name == "CacheGOManager").tag = "CacheManager";
		objects.Find(g => g.name == "FBManager").tag = "FacebookManager";
		foreach (var go in objects) EngineHost.FillPlaceholders(go);
		// Tagging this object MainCamera and giving it a Camera makes it Camera.main, which the
		// "tap" command uses to turn world points into screen points.
		objects.Find(g => g.name == "CameraController").tag = "MainCamera";
		objects.Find(g => g.name == "CameraController").AddComponent<Camera>();
		var gui = objects[0].GetComponent<GUIManager>();
		gui.uiTextureBlur.gameObject.AddComponent<TweenColor>();
		Part<UIConsumableManager>().labelTip.AddComponent<UILocalize>();
		gui.frequencyUpdateStatistic = 10f;
		gui.analyticsObj.bundleVersion = "19";
		// The HUD object is not in objects, so Part never finds it; it only parents the level and
		// moves labels.
		var hud = new GameObject("HUD");
		var stat = Part<PlayerStat>();
		Bind(gui.diamondsLabel, stat, "_diamondsShown");
		Bind(Items<UILabel>(hud.GetComponent<Transform>(), "labelLevel", 1)[0], stat, "Level");
		Bind(Items<UILabel>(hud.GetComponent<Transform>(), "labelMoves", 1)[0], stat, "CountTurn");
		// For each entry, the first main-scene component of the type is found, its public
		// GameObject field is read, and that object's "Hide" event is told to call the method on
		// the component's own object when it finishes.
		foreach (var (type, field, method) in HideCallbacks)
		{
			var owner = objects.Select(g => g.GetComponent(type)).First(c => c != null);
			var hide = iTweenEvent.GetEvent((GameObject)type.GetField(field).GetValue(owner), "Hide");
			hide.oncomplete = method;
			hide.oncompletetarget = owner.gameObject;
		}
		// The area set-ups run while every object is still inactive and after the placeholders and
		// hide callbacks are in place.
		SetUpWorld();
		SetUpStore();
		SetUpSocial();
		SetUpProgress();
		SetUpSettings();
		SetUpParts();
		SetUpTutorial();
		// Activation comes last, once every part of the scene is wired.
		foreach (var go in objects) go.SetActive(true);
		// The connection is looked up after activation and pointed at the local host on the Port
		// given to Start.
		var tcp = Object.FindObjectOfType<TCPConnection>();
		tcp.conHost = "127.0.0.1";
		tcp.conPort = Port;
	}

	static void BuildDungeonScene()
	{
		var camera = new GameObject("MainCameraClicker");
		camera.AddComponent<Camera>();
		var manager = new GameObject("Battle Manager") { tag = "GameController" };
		// The manager stays inactive until its placeholders, hero, monsters, backgrounds and
		// windows are in place.
		manager.SetActive(false);
		var battle = manager.AddComponent<game.battle.BattleCliker2Manager>();
		EngineHost.FillPlaceholders(manager);
		// The hero stands on the battle panel; monsters 0-9 (3, 5 and 7 shoot from afar) walk, attack and die by their clips.
		battle.player.transform.SetParent(battle.battleObjectsPanel);
		battle.player.GetComponent<Animator>();
		for (int i = 0; i < 10; i++)
		{
			// Each monster's "attack" clip sends OnAttack at 1 s and its "death" clip sends
			// OnKillMonster at 0.5 s.
			var monster = Prefab<game.battle.MonsterCliker>("Monster" + i, ("attack", 1f, "OnAttack"), ("death", 0.5f, "OnKillMonster"));
			monster.remoteAttack = i == 3 || i == 5 || i == 7;
			battle.listFightingMonster.Add(monster);
		}
		// Four background sprites, dungeon_bg0 to dungeon_bg3.
		for (int i = 0; i < 4; i++) battle.listDungeonBg.Add(new Sprite { name = "dungeon_bg" + i });
		// Each window gets one child with a Text per name given.
		Texts(battle.windowStart, "dungeon_window_start_text", "text_reward_count", "text_crystall_count");
		Texts(battle.windowWin, "dungeon_window_win_text", "text_reward_count", "text_crystall_count");
		Texts(battle.windowDefeat, "dungeon_window_defeat_text");
		Texts(battle.windowNoCrystals, "dungeon_window_nocrystals_text");
		// The DungeonManager gets its own object, active at once and separate from the battle
		// manager.
		new GameObject("DungeonManager").AddComponent<game.battle.DungeonManager>();
		manager.SetActive(true);
	}

	// Each area's scene set-up (the parts of the main scene that its screens need) is in its own file.
	static partial void SetUpWorld();
	static partial void SetUpStore();
	static partial void SetUpSocial();
	static partial void SetUpProgress();
	static partial void SetUpSettings();
	static partial void SetUpParts();
	static partial void SetUpTutorial();

	// Steps the loop for the given game time; paced runs sleep a frame's time so that the server's
	// replies arrive as they would.
	public static void Wait(float seconds, bool paced = true)
	{
		// Time advances in FrameTime steps, so "wait 1" runs roughly 30 frames; when paced, each
		// frame also sleeps (int)(33.3) = 33 ms of real time, and 0 or less runs no frame.
		for (float t = 0; t < seconds; t += FrameTime)
		{
			EngineHost.Step(FrameTime);
			if (paced) System.Threading.Thread.Sleep((int)(FrameTime * 1000));
		}
	}

	// Steps the loop until the condition holds or the game time runs out; true if it held.
	public static bool WaitUntil(Func<bool> condition, float seconds = 10f)
	{
		// The condition is checked before each frame and once more for the result, so one already
		// true returns at once without stepping; each step is a paced one-frame Wait.
		for (float t = 0; t < seconds && !condition(); t += FrameTime) Wait(FrameTime);
		return condition();
	}

	// Runs one typed command; returns false on quit.
	public static bool Execute(string line)
	{
		// Empty entries are dropped, so repeated spaces between words do no harm.
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with "#" do nothing but still return true, so a command
		// script can hold comments.
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		var args = words.Skip(1).ToList();
		switch (words[0])
		{
			case "quit":
				return false;
			case "wait":
				// Parsed with the invariant culture, so "wait 0.5" means half a second whatever
				// the system locale.
				Wait(float.Parse(args[0], CultureInfo.InvariantCulture));
				break;
			case "key":
				// The word must name a KeyCode member; one frame is stepped so the game sees the
				// press.
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0]));
				EngineHost.Step(FrameTime);
				break;
			case "tap":
				// Coordinates are world units at z 0 projected through the main camera; "tap 1 2"
				// taps the screen point of (1, 2, 0).
				var p = Camera.main.WorldToScreenPoint(new Vector3(Float(args[0]), Float(args[1]), 0));
				FingerGestures.Tap(new Vector2(p.x, p.y));
				break;
			case "call":
				// A leading "@Name" makes that GameObject UIEventTrigger.current for the call,
				// adding a trigger if it has none, and drops the name from the arguments.
				if (args[0].StartsWith("@"))
				{
					var target = FindObject(g => g.name == args[0].Substring(1));
					UIEventTrigger.current = target.GetComponent<UIEventTrigger>() ?? target.AddComponent<UIEventTrigger>();
					args.RemoveAt(0);
				}
				Call(args[0], args.Skip(1).ToArray());
				UIEventTrigger.current = null;
				break;
			case "show":
				Console.WriteLine(args[0] + " = " + Format(Show(args[0])));
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	/// <summary>
	/// FindObjectsOfTypeAll also returns inactive objects, so hidden windows can be found; First
	/// throws when nothing matches.
	/// </summary>
	public static GameObject FindObject(Func<GameObject, bool> match) => Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().First(match);

	static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static (Type, object) Resolve(string typeName)
	{
		// Candidates come from the game's assembly, UnityEngine's assembly and GameServer.Server,
		// matched by short or full name; the ordering makes a game type win over a same-named
		// UnityEngine one.
		var type = typeof(GUIManager).Assembly.GetTypes().Concat(typeof(Object).Assembly.GetTypes()).Append(typeof(GameServer.Server))
			.Where(t => t.Name == typeName || t.FullName == typeName).OrderBy(t => t.Assembly == typeof(GUIManager).Assembly ? 0 : 1).First();
		// A Unity Object type yields its first loaded instance, GameServer.Server yields Server,
		// and any other type no instance, which leaves only its static methods callable.
		object instance = typeof(Object).IsAssignableFrom(type) ? Resources.FindObjectsOfTypeAll(type).FirstOrDefault() : type == typeof(GameServer.Server) ? Server : null;
		return (type, instance);
	}

	public static object Call(string name, params string[] args)
	{
		// Split at the last dot, so a full type name may itself contain dots: all before the last
		// dot names the type, the rest the method.
		var dot = name.LastIndexOf('.');
		var (type, instance) = Resolve(name.Substring(0, dot));
		// "call @Name Type.Method" acts on Name's own Type where it has one, as a button on it does.
		if (UIEventTrigger.current != null && UIEventTrigger.current.GetComponents(type).FirstOrDefault() is Object own) instance = own;
		// Methods are matched by name and argument count only, private and static ones included;
		// among same-count overloads the first that reflection lists is called.
		var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
			.First(m => m.Name == name.Substring(dot + 1) && m.GetParameters().Length == args.Length);
		if (!method.IsStatic && instance == null) { Console.WriteLine("no " + type.Name + " to call"); return null; }
		// Each text argument is converted to its parameter's type, position by position.
		var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		var result = method.Invoke(method.IsStatic ? null : instance, values);
		// A returned IEnumerator is started as a coroutine, but only when the instance is a
		// MonoBehaviour.
		if (result is IEnumerator routine && instance is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
		return result;
	}

	static object Convert(string s, Type type)
	{
		// Enums are parsed by member name, GameObjects found by object name, and the rest
		// converted with the invariant culture, so "2.5" for a float gives 2.5.
		if (type.IsEnum) return Enum.Parse(type, s);
		if (type == typeof(GameObject)) return FindObject(g => g.name == s);
		return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}

	public static object Show(string path)
	{
		var parts = path.Split('.');
		// The first segment names a type; each later segment is read as a field or, failing that,
		// a property, so "PlayerStat.Level" reads Level from the scene's PlayerStat.
		var (type, value) = Resolve(parts[0]);
		foreach (var member in parts.Skip(1))
		{
			// Members are looked up on the current value's runtime type, or on the resolved type
			// while the value is null, which reaches static members.
			var t = value?.GetType() ?? type;
			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
			var field = t.GetField(member, all);
			value = field != null ? field.GetValue(value) : t.GetProperty(member, all).GetValue(value);
		}
		return value;
	}

	static string Format(object value)
	{
		// Strings are tested first because a string is itself IEnumerable and would otherwise
		// print as a list of characters.
		if (value is string s) return s;
		// Collections print recursively, so a list holding 1 and 2 shows as [1, 2].
		if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
		return System.Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
