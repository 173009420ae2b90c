using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The first-run tutorial: its steps from the main menu to the first dig, and its saved progress over restarts.
public class TutorialTests
{
	static TutorialController T => Session.Get<TutorialController>();

	static void Click(string name) => GameHost.Execute("call @" + name + " UIEventTrigger.OnClick");

	static string[] Texts(Session s) => s.Seen.Where(l => l.StartsWith("label TutorialController/lableTextTutorial: ")).Select(l => l.Split(": ")[1]).ToArray();

	static void Menu(Session s) => s.Until(() => s.Saw("show ShowHideiTweenMainMenu/panelMainMenu") && Session.Get<PlayerStat>().Level > 0);

	static void EnterMap(Session s)
	{
		GameHost.Call("SocketScript.Joingame");
		s.Until(() => Session.Get<CameraController>().isWorkToch);
	}

	// Digs the tile at (8.2, 8.2) down two layers; the next tap there can't dig and shows the no-dig icon.
	static void DigToNoDig(Session s, int index) =>
		s.Until(() => { GameHost.Execute("tap 8.2 8.2"); GameHost.Wait(0.4f); return T.indexCurrentStep == index; }, 30);

	[Fact]
	public void FirstStartWalksTheStepsFromTheMenuToTheMapAndTheFirstDig()
	{
		using var s = new Session();
		Menu(s);
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", -1));
		T.NextStep();
		T.NextStep(); // the settings highlight: the settings window opens, its tween's end moves on
		Assert.Equal(3, T.indexCurrentStep);
		Assert.Contains("show GUIManager/screenSettings", s.Seen);
		for (int i = 0; i < 3; i++) T.NextStep(); // the encyclopedia highlight, then free browsing
		Click("buttonGameCloseEncyclopedia");
		T.NextStep(); // the newcomer bonus is asked for and shown
		s.Until(() => s.Saw("show GUIManager/screenBonusNewUser"));
		T.NextStep();
		Click("buttonGameCloseBonusNewUser");
		Click("stepObjectsRoot10"); // Play: the level select and its HUD tour
		Assert.Contains("show ShowHideiTweenPanelSelectLevel/panelSelectLevel", s.Seen);
		for (int i = 0; i < 4; i++) T.NextStep();
		Click("stepObjectsRoot15"); // the day bonus
		T.NextStep();
		Click("ButtonPickUp"); // spin, then pick up
		s.Until(() => s.Saw("label GUIManager/screenDayBonus/labelButtonPickUp: common_pickup"));
		Click("ButtonPickUp");
		Assert.Equal(19, T.indexCurrentStep);
		T.NextStep();
		EnterMap(s);
		Assert.Equal((21, 2), (T.indexCurrentStep, PlayerPrefs.GetInt("Tutorial")));
		Assert.False(Session.Get<CameraController>().tbPan.enabled);
		T.NextStep();
		Assert.True(Session.Get<CameraController>().tbPan.enabled);
		DigToNoDig(s, 23);
		Assert.Equal(3, PlayerPrefs.GetInt("Tutorial"));
		T.NextStep();
		Assert.True(T.isFinish);
		Assert.Equal(4, PlayerPrefs.GetInt("Tutorial"));
		Assert.Equal(new[] { "Welcome, miner!" }.Concat(Enumerable.Range(2, 16).Select(i => "tutorial_text" + i)), Texts(s));
	}

	[Fact]
	public void ARestartResumesAtTheSavedStepAndTheEndIsNotShownAgain()
	{
		string device;
		using (var s = new Session())
		{
			Menu(s);
			device = SystemInfo.deviceUniqueIdentifier;
			T.indexCurrentStep = 20; // the menu steps walked (the test above)
			GameHost.Call("GUIManager.PlayMainMenu");
			EnterMap(s);
			Assert.Equal(2, PlayerPrefs.GetInt("Tutorial"));
		}
		using (var s = new Session(device: device))
		{
			Menu(s);
			Assert.Empty(Texts(s));
			GameHost.Call("GUIManager.PlayMainMenu");
			EnterMap(s);
			Assert.Equal(22, T.indexCurrentStep);
			DigToNoDig(s, 23);
			Assert.Equal(new[] { "tutorial_text17" }, Texts(s));
			Assert.Equal(3, PlayerPrefs.GetInt("Tutorial"));
		}
		using (var s = new Session(device: device))
		{
			Menu(s);
			GameHost.Call("GUIManager.PlayMainMenu");
			EnterMap(s);
			Assert.Equal((true, 4), (T.isFinish, PlayerPrefs.GetInt("Tutorial")));
		}
		using (var s = new Session(device: device))
		{
			Menu(s);
			Assert.True(T.isFinish);
			Assert.Empty(Texts(s));
		}
	}
}
