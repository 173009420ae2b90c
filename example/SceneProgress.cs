// The progress screens of the main scene: hall of fame tabs, level-up, bonuses, quests, global event, miner's log.
using System.Linq;
using UnityEngine;

public static partial class GameHost
{
	// A child object carrying T, as the scene's hierarchy has it.
	// A window that UIShowHideWindows shows; its "Hide" tween ends in CallbackComplateHide.
	static T Window<T>(GameObject go) where T : Component
	{
		go.AddComponent<UIShowHideWindows>();
		var hide = iTweenEvent.GetEvent(go, "Hide");
		hide.oncomplete = "CallbackComplateHide";
		var part = go.AddComponent<T>();
		EngineHost.FillPlaceholders(go);
		return part;
	}

	// A tab of the hall: its toggle turns its page on.
	static T HallTab<T>(GameObject hall, int n, string page) where T : Component
	{
		var tab = Child<UIToggle>(hall.transform, "Tab " + n);
		tab.group = 7;
		var panel = new GameObject(page);
		panel.transform.SetParent(hall.transform);
		panel.SetActive(false);
		tab.gameObject.AddComponent<UIToggledObjects>().activate.Add(panel);
		return panel.AddComponent<T>();
	}

	static partial void SetUpProgress()
	{
		var gui = Part<GUIManager>();
		gui.countDownTimerLeftAddTurn.showMinSec = true;
		var buttonDay = gui.buttonDayBonus.AddComponent<UIButtonDayBonus>();
		buttonDay.clipNameLoop = "DayBonusLoop";
		buttonDay.clipNameHide = "DayBonusHide";
		var buttonNew = gui.buttonNewUserBonus.AddComponent<UIButtonNewUserBonus>();
		buttonNew.clipNameShow = "NewUserBonusShow";
		buttonNew.clipNameLoop = "NewUserBonusLoop";
		buttonNew.clipNameHide = "NewUserBonusHide";

		// Hall of fame: achievements, artefacts and relics tabs; UserId says whose hall it is.
		gui.screenHall.AddComponent<UserId>();
		gui.windowsUserInfo.gameObject.SetActive(false);
		var ach = HallTab<AchivmentController>(gui.screenHall, 1, "Achievements");
		ach.AchivmentGrid = Child<UIGrid>(ach.transform, "Grid");
		ach.Template = Child<AchivmentRow>(ach.transform, "Row", false);
		EngineHost.FillPlaceholders(ach.gameObject);
		var art = HallTab<ArtefactController>(gui.screenHall, 2, "Artefacts");
		gui.uiItemArtefactHall.countAllItems = 4;
		Bind(Child<UILabel>(art.transform, "Found"), gui.uiItemArtefactHall, "GetLabelCountPage");
		var rel = HallTab<RelictController>(gui.screenHall, 3, "Relics");
		rel.grid = Child<UIGrid>(rel.transform, "Grid");
		for (int i = 1; i <= 5; i++)
		{
			var item = Child<UIRelictItem>(rel.grid.transform, "Relic" + i);
			item.id = i;
			item.uiToggle = item.gameObject.AddComponent<UIToggle>();
			var found = new GameObject("Found");
			found.transform.SetParent(item.transform);
			found.SetActive(false);
			item.gameObject.AddComponent<UIToggledObjects>().activate.Add(found);
			var bind = item.gameObject.AddComponent<PropertyBinding>();
			bind.source = new PropertyReference(item, "isFinded");
			bind.target = new PropertyReference(item.uiToggle, "value");
		}
		EngineHost.FillPlaceholders(rel.gameObject);

		// Level-up window: its labels show the level and the reward.
		var levelUp = Window<UIWindowsLevelUp>(gui.screenLevelUp);
		Bind(Child<UILabel>(levelUp.transform, "Level"), levelUp, "showLevel");
		Bind(Child<UILabel>(levelUp.transform, "Reward"), levelUp, "GetInfoAddTurn");

		// Day-bonus wheel, new-user bonus and special work windows.
		var wheel = Window<UIWindowsSpinDayBonus>(gui.screenDayBonus);
		wheel.spinTime = 3;
		wheel.targetObjectSendFinishEvent = null;
		wheel.twColorButton.gameObject.AddComponent<BoxCollider>();
		var newUser = Window<UIWindowsBonusNewUser>(gui.screenBonusNewUser);
		foreach (var timer in new[] { newUser.timerBonusMidas, newUser.timerBonusExp, newUser.timerBonusPick, newUser.timerBonusMoves, newUser.timerBonusDiamonds })
		{
			timer.AddComponent<UIToggle>().value = true;
			timer.SetActive(true);
			timer.AddComponent<CountDownTimer>().showHMS = true;
			EngineHost.FillPlaceholders(timer);
		}
		var special = Window<UIWindowsSpecialWork>(gui.screenSpecialWork);
		special.buttonPick.AddComponent<TweenColor>();
		special.buttonPick.AddComponent<BoxCollider>().enabled = false;
		foreach (var tab in special.tabsWorks.Take(4))
		{
			tab.AddComponent<UIToggle>();
			tab.AddComponent<BoxCollider>();
		}

		// The quest window finds its parts by name; the map's mini panel and the global event panel.
		var quest = gui.screenTaskUser.AddComponent<UserQuestManager>();
		foreach (var name in new[] { "LabelWindows", "LabelReward", "Text1", "LabelRewardTitle" })
			Child<UILabel>(quest.transform, name).gameObject.AddComponent<UILocalize>();
		var take = Child<BoxCollider>(quest.transform, "ButtonReward");
		Child<UILabel>(take.transform, "LabelRewardButton").gameObject.AddComponent<UILocalize>();
		Child<UISprite>(quest.transform, "NPCIcon");
		Child<UISprite>(quest.transform, "RewardIcon");
		var zoom = Part<ShowHideiTweenPanelZoom>();
		zoom.panelUserQuest.AddComponent<UserQuestMiniWinInfo>();
		EngineHost.FillPlaceholders(zoom.panelUserQuest);
		zoom.panelGlobalEvent.AddComponent<EventGlobalController>();
		EngineHost.FillPlaceholders(zoom.panelGlobalEvent);

		// Miner's log: an entry per event kind, locked until its event happens; the new-event window.
		var log = Window<UIGrid>(gui.screenMinerLog);
		gui.eventsMap = Enumerable.Range(0, 14).Select(i =>
		{
			var entry = Child<UIToggle>(log.transform, "Entry" + (i + 1), false);
			entry.group = 8;
			return Child<UILabel>(entry.transform, "Title");
		}).ToArray();
		Child<UILabel>(Child<UIButton>(gui.newEventWindow.transform, "Button").transform, "Label");
		gui.newEventWindow.AddComponent<Animation>();
		// The achievement popup is on in the scene; its Start hides it.
		gui.AchievementPopUp.AddComponent<Animation>();
		gui.AchievementPopUp.AddComponent<AchivmentPopup>();
		EngineHost.FillPlaceholders(gui.AchievementPopUp);
		gui.AchievementPopUp.SetActive(true);
	}
}
