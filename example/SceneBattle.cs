// The battle scenes' set-up: scene 2's monster prefabs and windows (see BuildDungeonScene), and the older
// turn-based "BattleScene" and clicker "Cliker" scenes that DungeonManager loads.
using System.Linq;
using game.battle;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
	/// <summary>
	/// Scenes 3 and 4 are only registered here; each is built when it is loaded.
	/// </summary>
	public static void RegisterBattleScenes()
	{
		EngineHost.RegisterScene(3, "BattleScene", BuildBattleScene);
		EngineHost.RegisterScene(4, "Cliker", BuildClikerScene);
	}

	// A prefab with its animator's clips: (state, time, event message).
	static T Prefab<T>(string name, params (string state, float time, string message)[] clips) where T : Component
	{
		var prefab = EngineHost.NewPrefab(name);
		var animator = prefab.AddComponent<Animator>();
		// Entries are grouped by state, so several for one state share one array; TurnMonsters'
		// "Attack" gets (0.3, AttackToPlayer) and (0.6, EndAttackAnimation).
		foreach (var clip in clips.GroupBy(c => c.state)) animator.Clips[clip.Key] = clip.Select(c => (c.time, c.message)).ToArray();
		return prefab.AddComponent<T>();
	}

	static void Texts(GameObject owner, params string[] names)
	{
		// One child per name, each carrying a Text, under owner.
		foreach (var name in names)
		{
			var go = new GameObject(name);
			go.transform.SetParent(owner.transform);
			go.AddComponent<Text>();
		}
	}

	/// <summary>
	/// Each call makes five fresh prefabs, Monster0 to Monster4, so the two scenes below never
	/// share them.
	/// </summary>
	static Monster[] TurnMonsters() => Enumerable.Range(0, 5).Select(i => Prefab<Monster>("Monster" + i, ("Attack", 0.3f, "AttackToPlayer"),
		("Attack", 0.6f, "EndAttackAnimation"), ("Damage", 0.5f, "EndDamageAnimation"), ("Death", 0.5f, "EndDamageAnimation"))).ToArray();

	static void BuildBattleScene()
	{
		// The action buttons (attack/back, special, flee) start before the manager that sets their texts.
		var actions = new GameObject("Actions");
		actions.SetActive(false);
		var actionManager = actions.AddComponent<ActionManager>();
		for (int i = 0; i < 3; i++)
		{
			var button = new GameObject("Action" + i);
			button.transform.SetParent(actions.transform);
			button.AddComponent<ActionPlayer>();
			Texts(button, "Text");
		}
		var manager = new GameObject("BattleManager") { tag = "GameController" };
		// The manager is given its ActionManager and monster prefabs while inactive, and its
		// dialog window is hidden before it is activated.
		manager.SetActive(false);
		var battle = manager.AddComponent<BattleManager>();
		battle.actionManager = actionManager;
		battle.prefabsList.AddRange(TurnMonsters().Select(m => m.gameObject));
		EngineHost.FillPlaceholders(manager);
		battle.dialogWindow.gameObject.SetActive(false);
		battle.dialogWindow.gameObject.AddComponent<DialogAction>();
		actions.SetActive(true);
		manager.SetActive(true);
	}

	static void BuildClikerScene()
	{
		// Built like BuildBattleScene, without the action buttons or a DialogAction.
		var manager = new GameObject("BattleClikerManager") { tag = "GameController" };
		manager.SetActive(false);
		var battle = manager.AddComponent<BattleClikerManager>();
		battle.prefabsList.AddRange(TurnMonsters().Select(m => m.gameObject));
		EngineHost.FillPlaceholders(manager);
		battle.dialogWindow.gameObject.SetActive(false);
		manager.SetActive(true);
	}
}
