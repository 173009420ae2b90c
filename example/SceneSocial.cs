// The social screens as the scene holds them: sign-in, mail and friends, invites, a player's card,
// ratings (TopController on screenTop), chat (UIChatController on the chat panel) and gifts.
using UnityEngine;

public static partial class GameHost
{
	static partial void SetUpSocial()
	{
		var gui = Part<GUIManager>();
		// The local Child below is used in this method, giving four plain children under the
		// sign-in screen.
		foreach (var name in new[] { "VkButton", "VkButtonUn", "FbButton", "FbButtonUn" }) Child(gui.screenAut, name);
		gui.avaTexture = Widget<UITexture>(gui.gameObject, "avaTexture");

		// Mail and friends: tabs, the friends list, the invite list and the gifts tab.
		var mailTab = Widget<UIToggle>(gui.screenMailAndFriens, "Tab 1");
		Widget<UILabel>(gui.screenMailAndFriens, "LabelCountPage");
		// The existing friends' parent is moved into a pager showing five per page.
		Pager(gui.screenMailAndFriens, "FriendsScroll", gui.parentItemsFriends, 5);
		// The local Prefab is used in this method rather than GameHost's animator version: it
		// returns the prefab object and hands back its component through out.
		gui.itemPrefabFriend = Prefab("ItemFriend", out UIItemFriend friend);
		friend.imageAvatar = Widget<UITexture>(friend.gameObject, "Avatar");
		Shows(friend.gameObject, "Name", friend, "nameFriend");
		Shows(friend.gameObject, "Level", friend, "level");
		Shows(friend.gameObject, "Pick", friend, "currentPick");
		// The invite screen is moved under the mail screen and its items' parent under it,
		// activated and given a grid.
		gui.screenInviteFriends.transform.SetParent(gui.screenMailAndFriens.transform);
		gui.parentInviteItemsFriends.transform.SetParent(gui.screenInviteFriends.transform);
		gui.parentInviteItemsFriends.SetActive(true);
		gui.parentInviteItemsFriends.AddComponent<UIGrid>();
		gui.itemPrefabInviteFriend = Prefab("ItemInviteFriend", out UIInviteItemFriend invite);
		invite.imageAvatar = Widget<UITexture>(invite.gameObject, "Avatar");
		Shows(invite.gameObject, "Name", invite, "nameFriend");
		Shows(invite.gameObject, "Toggle", invite, "toggleText");

		// The gifts tab starts inactive; the "Tab 1" toggle activates it.
		var gifts = Child(gui.screenMailAndFriens, "TabGifts").AddComponent<UIGiftController>();
		gifts.gameObject.SetActive(false);
		// Template and giftRow are the same UIGiftRow.
		gifts.Template = Prefab("GiftRow", out UIGiftRow giftRow).GetComponent<UIGiftRow>();
		giftRow.Number = Widget<UILabel>(giftRow.gameObject, "Number");
		giftRow.Name = Widget<UILabel>(giftRow.gameObject, "Name");
		giftRow.Ration = Widget<UILabel>(giftRow.gameObject, "Count");
		giftRow.Avatar = Widget<UITexture>(giftRow.gameObject, "Avatar");
		giftRow.btnCollect = Child(giftRow.gameObject, "btnCollect");
		gifts.Grid = Widget<UIGrid>(gifts.gameObject, "Grid");
		// The pager wraps the gifts grid, so the grid's object is moved under the pager.
		gifts.ScrollStore = Pager(gifts.gameObject, "GiftsScroll", gifts.Grid.gameObject, 5);
		gifts.Header = Widget<UILabel>(gifts.gameObject, "Header");
		gifts.LimitOfGifts = Widget<UILabel>(gifts.gameObject, "LimitOfGifts");
		EngineHost.FillPlaceholders(gifts.gameObject);
		mailTab.gameObject.AddComponent<UIToggledObjects>().activate.Add(gifts.gameObject);

		// A player's card: name and level; the pick is GUIManager's buttonPickFriendInfo.
		var card = gui.windowsUserInfo.gameObject.AddComponent<UIWindowsUserInfo>();
		card.avatarUser = Widget<UITexture>(card.gameObject, "Avatar");
		Shows(card.gameObject, "Name", card, "nameUser");
		Shows(card.gameObject, "Level", card, "levelUser");

		// Ratings: a grid per period, each in its pager; the tabs; rows from a prefab.
		var top = gui.screenTop.AddComponent<TopController>();
		top.Label = Widget<UILabel>(top.gameObject, "Label");
		top.Header = Widget<UILabel>(top.gameObject, "Header");
		top.Texts = new[] { "top_blocks", "top_level" };
		top.HeaderTexts = new[] { "top_header_blocks", "top_header_level" };
		// Makes a named grid on the rating screen and a pager called name plus "Scroll" around it
		// at five rows per page, handing back the pager through out.
		UIGrid Grid(string name, out UIScrollStore scroll)
		{
			var grid = Widget<UIGrid>(top.gameObject, name);
			scroll = Pager(top.gameObject, name + "Scroll", grid.gameObject, 5);
			return grid;
		}
		top.dayGrid = Grid("dayGrid", out top.dayScroll);
		top.weekGrid = Grid("weekGrid", out top.weekScroll);
		top.monthGrid = Grid("monthGrid", out top.monthScroll);
		top.allTimeGrid = Grid("allTimeGrid", out top.allTimeScroll);
		top.dayTabButton = Child(top.gameObject, "DaysButton");
		top.weekTabButton = Child(top.gameObject, "WeekButton");
		top.monthTabButton = Child(top.gameObject, "MonthButton");
		top.allTimeTabButton = Child(top.gameObject, "AllTimeButton");
		// Only the all-time tab button gets a UIToggle.
		top.allTimeTabButton.AddComponent<UIToggle>();
		// Made by name only; TopController holds no field for them.
		Child(top.gameObject, "FriendsTabButton");
		Child(top.gameObject, "WorldTabButton");
		// RowInstance takes the prefab object, row its RationgRow.
		top.RowInstance = Prefab("RatingRow", out RationgRow row);
		row.Number = Widget<UILabel>(row.gameObject, "Number");
		row.Name = Widget<UILabel>(row.gameObject, "Name");
		row.Ration = Widget<UILabel>(row.gameObject, "Points");
		row.Avatar = Widget<UITexture>(row.gameObject, "Avatar");
		EngineHost.FillPlaceholders(top.gameObject);

		// Chat, on the chat panel: rows from a template, the input and the send button.
		var chat = Part<ShowHideiTweenPanelChat>().panelStat.AddComponent<UIChatController>();
		chat.Template = Prefab("MessageRow", out UIMessageRow message).GetComponent<UIMessageRow>();
		message.Name = Widget<UILabel>(message.gameObject, "Name");
		message.Message = Widget<UILabel>(message.gameObject, "Message");
		message.Avatar = Widget<UITexture>(message.gameObject, "Avatar");
		chat.Grid = Widget<UIGrid>(chat.gameObject, "Grid");
		chat.SendButton = Widget<UIButton>(chat.gameObject, "SendButton");
		chat.InputText = Widget<UIInput>(chat.gameObject, "Input");
		chat.InputText.label = Widget<UILabel>(chat.InputText.gameObject, "Label");
		EngineHost.FillPlaceholders(chat.gameObject);
		var panelChat = Part<ShowHideiTweenPanelChat>();
		// The chat toggle calls ToggleChatPanel whenever its value changes.
		EventDelegate.Add(panelChat.panelStatToggle.onChange, panelChat.ToggleChatPanel);

		static GameObject Child(GameObject parent, string name)
		{
			// A parent outside any named scene, such as a prefab from NewPrefab, gets its child
			// from NewPrefab too, so prefab parts are not made as scene objects.
			var go = parent.scene.name == null ? EngineHost.NewPrefab(name) : new GameObject(name);
			go.transform.SetParent(parent.transform);
			return go;
		}

		static T Widget<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

		// A label showing a member of a component, as the scene's bindings do.
		static UILabel Shows(GameObject parent, string name, Component source, string member)
		{
			var label = Widget<UILabel>(parent, name);
			// The label's text follows source's member through a PropertyBinding.
			Bind(label, source, member);
			return label;
		}

		// A paged list: the pager (with its panel, page label and arrows) holding the items' parent.
		static UIScrollStore Pager(GameObject owner, string name, GameObject items, int perPage)
		{
			// The pager gets its panel, then the items are moved under it and activated.
			var pager = Widget<UIScrollStore>(owner, name);
			pager.gameObject.AddComponent<UIPanel>();
			items.transform.SetParent(pager.transform);
			items.SetActive(true);
			pager.parentItems = items.transform;
			// Read from the items' object, so it is null if they have no UIGrid.
			pager.grid = items.GetComponent<UIGrid>();
			pager.countItemOnPage = perPage;
			pager.labelPageCount = Widget<UILabel>(pager.gameObject, "labelPageCount");
			pager.buttonNextPage = Child(pager.gameObject, "buttonNextPage");
			pager.buttonPrevPage = Child(pager.gameObject, "buttonPrevPage");
			return pager;
		}

		static GameObject Prefab<T>(string name, out T part) where T : Component
		{
			var prefab = EngineHost.NewPrefab(name);
			part = prefab.AddComponent<T>();
			return prefab;
		}
	}
}
