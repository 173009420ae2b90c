/*
 * Checks startup loading, the version and second-device windows, maintenance, settings,
 * notifications, sound and quitting in the running game. Most tests use Menu, which waits for a
 * leveled player and the main menu panel but does not press play. Passing the same device id to
 * Session keeps saved preferences, so a later session reads what an earlier one stored.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	static Session Menu(string device = null)
	{
		var s = new Session(device: device);
		s.Until(() => Session.Get<PlayerStat>().Level > 0 && s.Saw("show ShowHideiTweenMainMenu/panelMainMenu"));
		return s;
	}

	/// <summary>
	/// Reloads scene 0 and samples the preload bar over eight frames, skipping frames where no
	/// preload object exists.
	/// </summary>
	[Fact]
	public void PreloadLoadsMainSceneWithBarMoving()
	{
		using var s = new Session();
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
		var values = new System.Collections.Generic.List<float>();
		for (int i = 0; i < 8; i++)
		{
			GameHost.Wait(GameHost.FrameTime);
			var preload = Object.FindObjectOfType<PreloadLogic>();
			if (preload != null) values.Add(preload.progressBarLevel.value);
		}
		// More than two distinct values and a last value of at least 0.6 show that the bar moved.
		// BeginScene must then load, and the preload object must be gone.
		Assert.True(values.Distinct().Count() > 2 && values.Last() >= 0.6f, string.Join(",", values));
		s.Until(() => s.Saw("scene loaded BeginScene") && Object.FindObjectOfType<PreloadLogic>() == null);
	}

	[Fact]
	public void OldVersionShowsNewVersionWindowThatOpensStore()
	{
		using var s = new Session();
		// A bundle version of "0" must bring up the new-version window. Its button opens exactly
		// one URL, and the player never gets a level.
		Session.Get<GUIManager>().analyticsObj.bundleVersion = "0";
		s.Until(() => s.Saw("show GUIManager/windowNewVersion"));
		GameHost.Call("GUIManager.OpenMarketForUpdateApp");
		Assert.Single(EngineHost.OpenedUrls);
		Assert.Equal(0, Session.Get<PlayerStat>().Level);
	}

	[Fact]
	public void SecondDeviceShowsOtherDeviceWindowAndYesTakesOver()
	{
		using var s = new Session(device: "twin");
		// A second socket logs in with uid twin, the same id as this session's device. That must
		// raise the other-device window while Level is still 0, and answering yes then lets this
		// client finish logging in.
		using var other = new System.Net.Sockets.TcpClient("127.0.0.1", GameHost.Port);
		new System.IO.StreamWriter(other.GetStream()) { AutoFlush = true }.WriteLine("{\"msgid\":\"login\",\"uid\":\"twin\",\"version\":19,\"client\":2,\"status\":1}");
		s.Until(() => s.Saw("show GUIManager/windowOtherDeviceConnected"));
		Assert.Equal(0, Session.Get<PlayerStat>().Level);
		GameHost.Call("GUIManager.OtherDeviceConnectedBtnYes");
		s.Until(() => Session.Get<PlayerStat>().Level > 0);
	}

	[Fact]
	public void MaintenanceShowsWindowAndReturnsToMenu()
	{
		using var s = Menu();
		GameHost.Call("GUIManager.PlayMainMenu");
		s.Server.Maintenance();
		s.Until(() => s.Saw("show GUIManager/windowTechWorks"));
		// SkipWhile drops everything before the level-select panel's show line, so only a main
		// menu shown after it counts as the return.
		Assert.Contains("show ShowHideiTweenMainMenu/panelMainMenu", s.Seen.SkipWhile(l => l != "show ShowHideiTweenPanelSelectLevel/panelSelectLevel"));
	}

	[Fact]
	public void SettingsSwitchLanguageAndOpenEncyclopediaAndLog()
	{
		using var s = Menu();
		GameHost.Call("GUIManager.ShowScreenSettings");
		Assert.Contains("label GUIManager/screenSettings/Title: Settings", s.Seen);
		// SetNextLanguage must go from English to Russian, relabeling the open settings title. A
		// second call returns to English and saves that under the language key.
		GameHost.Call("GUIManager.SetNextLanguage");
		Assert.Equal("Russian", Localization.language);
		Assert.Contains("label GUIManager/screenSettings/Title: Настройки", s.Seen);
		GameHost.Call("GUIManager.SetNextLanguage");
		Assert.Equal("English", PlayerPrefs.GetString("language"));
		GameHost.Call("GUIManager.ShowScreenEncyclopedia");
		// Opening the encyclopedia hides settings, and the mine log can be opened from settings.
		Assert.False(Session.Get<GUIManager>().screenSettings.activeSelf);
		GameHost.Call("GUIManager.HideScreenEncyclopedia");
		GameHost.Call("GUIManager.ShowScreenSettings");
		GameHost.Call("GUIManager.ShowScreenMineLog");
		Assert.True(Session.Get<GUIManager>().screenMinerLog.activeSelf);
		GameHost.Call("GUIManager.HideScreenSettings");
	}

	[Fact]
	public void NotificationChoiceStaysForNextStartAndGatesTheMovesNotice()
	{
		// Preferences are cleared only here; a Session given a device id keeps them, so all three
		// sessions share the notification choice.
		PlayerPrefs.DeleteAll();
		using (var s = Menu("notif"))
		{
			GameHost.Call("GUIManager.SetNotification");
			GameHost.Call("GUIManager.SetNotification");
			// Two toggles from the default end with notifications off.
			Assert.False(Session.Get<GUIManager>().notificationEnabled);
		}
		// Clearing the recorded Android calls lets this session prove that quitting with
		// notifications off schedules nothing.
		AndroidJavaObject.Calls.Clear();
		using (var s = Menu("notif"))
		{
			Assert.False(Session.Get<GUIManager>().notificationEnabled);
			GameHost.Call("SocketScript.SendToServer", "{\"msgid\":\"hittile\",\"moves\":60}");
			// Reporting 60 moves must leave CountTurn at 40, that is 100 minus 60.
			s.Until(() => Session.Get<PlayerStat>().CountTurn == 40);
			GameHost.Call("SocketScript.OnApplicationQuit");
			Assert.Empty(AndroidJavaObject.Calls);
		}
		using (var s = Menu("notif"))
		{
			// Starting from the saved off state, two toggles here must end with notifications on.
			GameHost.Call("GUIManager.SetNotification");
			GameHost.Call("GUIManager.SetNotification");
			GameHost.Call("SocketScript.SendToServer", "{\"msgid\":\"hittile\",\"moves\":60}");
			s.Until(() => Session.Get<PlayerStat>().CountTurn < 50);
			EngineHost.QuitApp();
			// Quitting must schedule notification 2, and resuming from pause must cancel it.
			Assert.Contains(AndroidJavaObject.Calls, c => c.Contains(".SetNotification(2, "));
			EngineHost.PauseApp(false);
			Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith("CancelNotification(2)"));
		}
	}

	[Fact]
	public void SoundPlaysMusicAndVolumeZeroSilences()
	{
		using var s = Menu();
		// The menu must start the main ambient clip, and the dungeon theme plays on request.
		Assert.Contains("sound MainAmbientClip", s.Seen);
		var sound = Object.FindObjectOfType<SoundManager>();
		sound.PlayDungeonTheme();
		Assert.Contains("sound DungeonMainThemeClip", s.Seen);
		// With background volume at 0, the map ambient must not start and the music source's
		// volume must read 0.
		sound.SetVolumeBgMusic(0);
		sound.PlayMapAmbient();
		Assert.DoesNotContain("sound GreenMapAmbientClip", s.Seen);
		Assert.Equal(0, sound.BackgroundMusic.volume);
	}

	[Fact]
	public void EscapeOnMenuQuitsAndManager1GoesBackToBeginScene()
	{
		using var s = Menu();
		// Escape on the main menu must call quit; btnBack on a freshly created Manager1 must load
		// BeginScene.
		GameHost.Execute("key Escape");
		Assert.True(EngineHost.QuitCalled);
		new GameObject("Back").AddComponent<Manager1>().btnBack();
		s.Until(() => s.Saw("scene loaded BeginScene"));
	}
}
