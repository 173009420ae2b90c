// The settings screen and its windows, the game's two language tables, and scene 0 (the preloader).
using System.Collections.Generic;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>
	/// Scene 0 holds one object with PreloadLogic and a UISlider child as its progress bar; the
	/// object is activated only after the bar is assigned.
	/// </summary>
	static void BuildPreloadScene()
	{
		var go = new GameObject("Preload");
		go.SetActive(false);
		go.AddComponent<PreloadLogic>().progressBarLevel = Child<UISlider>(go.transform, "ProgressBar");
		go.SetActive(true);
	}

	static partial void SetUpSettings()
	{
		// Scene 0 is registered during the main scene's set-up, so it can be loaded only after
		// scene 1 has been built.
		EngineHost.RegisterScene(0, "Preload", BuildPreloadScene);
		// Both tables hold the same two keys, so switching language changes the settings title and
		// the first tutorial text.
		Localization.Set("English", new Dictionary<string, string> { ["settings_title"] = "Settings", ["tutorial_text1"] = "Welcome, miner!" });
		Localization.Set("Russian", new Dictionary<string, string> { ["settings_title"] = "Настройки", ["tutorial_text1"] = "Добро пожаловать, шахтёр!" });
		var gui = Part<GUIManager>();
		Child<UILabel>(gui.screenSettings.transform, "Title").gameObject.AddComponent<UILocalize>().key = "settings_title";
		var toggle = Child<UIToggle>(gui.screenSettings.transform, "Notifications");
		gui.notificationToggled = toggle.gameObject.AddComponent<UIToggledObjects>();
		// Toggling activates the "On" sprite and deactivates "Off", which starts hidden.
		gui.notificationToggled.activate.Add(Child<UISprite>(toggle.transform, "On").gameObject);
		gui.notificationToggled.deactivate.Add(Child<UISprite>(toggle.transform, "Off", false).gameObject);
		gui.screenEncyclopedia.AddComponent<UIShowHideWindows>();
		iTweenEvent.GetEvent(gui.screenEncyclopedia, "Hide").oncomplete = "CallbackComplateHide";
		new GameObject("Manager1").AddComponent<Manager1>();
	}
}
