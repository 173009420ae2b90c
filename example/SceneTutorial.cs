// The tutorial window: its text types inside a scroll view; the highlights and the windows' buttons it hooks into.
using UnityEngine;

public static partial class GameHost
{
	static void OnClick(GameObject button, params EventDelegate.Callback[] calls)
	{
		var trigger = button.GetComponent<UIEventTrigger>() ?? button.AddComponent<UIEventTrigger>();
		foreach (var call in calls) EventDelegate.Add(trigger.onClick, call);
	}

	static partial void SetUpTutorial()
	{
		var tutorial = Part<TutorialController>();
		var gui = Part<GUIManager>();
		var view = tutorial.textConteiner.AddComponent<UIScrollView>();
		tutorial.lableTextTutorial.gameObject.AddComponent<UIDragScrollView>().scrollView = view;
		tutorial.lableTextTutorial.gameObject.AddComponent<ControllTypewriteEffect>().scrollBar = Child<UISlider>(view.transform, "ScrollBar");
		// The Play and day-bonus highlights do what the buttons under them do, then go on.
		OnClick(tutorial.stepObjectsRoot[10], gui.PlayMainMenu, tutorial.NextStep);
		OnClick(tutorial.stepObjectsRoot[15], Part<SocketScript>().GetDayBonus, tutorial.NextStep);
		OnClick(tutorial.buttonGameCloseEncyclopedia, gui.HideScreenEncyclopedia);
		OnClick(tutorial.buttonGameCloseBonusNewUser, gui.HideScreenBonusNewUser);
		var wheel = gui.screenDayBonus.GetComponent<UIWindowsSpinDayBonus>();
		// The wheel's own button: it spins, then picks up.
		wheel.twColorButton = Child<TweenColor>(gui.screenDayBonus.transform, "ButtonPickUp");
		wheel.twColorButton.gameObject.AddComponent<BoxCollider>();
		tutorial.buttonPickUpDayBonus = wheel.twColorButton.gameObject;
		OnClick(tutorial.buttonPickUpDayBonus, wheel.ButtonClick);
	}
}
