// The store screen as the scene holds it: four tabs, each showing its panel; tab 1 pages through the picks
// and consumables, tab 2 holds the moves packs, tab 3 the buffs, tab 4 the crystal packs. Ids are the server's.
using System.Linq;
using UnityEngine;

public static partial class GameHost
{
	static partial void SetUpStore()
	{
		var gui = Part<GUIManager>();
		var socket = Part<SocketScript>();
		var store = gui.screenStore.transform;
		var panels = new Transform[4];
		// All four tab toggles share group 10, so one is on at a time; each turns on its own
		// PanelTab, which starts hidden.
		for (int t = 0; t < 4; t++)
		{
			var tab = new GameObject("Tab " + (t + 1));
			tab.transform.SetParent(store);
			tab.AddComponent<UIToggle>().group = 10;
			panels[t] = new GameObject("PanelTab" + (t + 1)).transform;
			panels[t].SetParent(store);
			panels[t].gameObject.SetActive(false);
			tab.AddComponent<UIToggledObjects>().activate.Add(panels[t].gameObject);
		}

		// Only the first panel pages, through the grid under "Items".
		var scroll = panels[0].gameObject.AddComponent<UIScrollStore>();
		panels[0].gameObject.AddComponent<UIPanel>();
		scroll.parentItems = new GameObject("Items").transform;
		scroll.parentItems.SetParent(panels[0]);
		scroll.grid = scroll.parentItems.gameObject.AddComponent<UIGrid>();
		scroll.labelPageCount = Child<UILabel>(panels[0], "LabelCountPage");
		// Clicking these buttons calls the pager's NextPage and PrevPage.
		scroll.buttonNextPage = StoreButton(panels[0], "StoreNextPage", scroll, "NextPage");
		scroll.buttonPrevPage = StoreButton(panels[0], "StorePrevPage", scroll, "PrevPage");

		// Pick items take ids 1 to 3; their toggles share group 11, start disabled and call
		// SelectPick on change.
		gui.itemsPickStore = Enumerable.Range(1, 3).Select(id =>
		{
			// Clicking the item calls BuyItemPick on the SocketScript.
			var item = StoreItem<UIItemPickStore>(scroll.parentItems, "StorePick" + id, socket, "BuyItemPick");
			item.id = id;
			item.uiToggle = item.gameObject.AddComponent<UIToggle>();
			item.uiToggle.group = 11;
			item.uiToggle.enabled = false;
			item.uiToggle.onChange.Add(new EventDelegate(item, "SelectPick"));
			item.buyPanel = StoreChild(item, "buyPanel");
			item.countDownTimer = StoreTimer(item);
			Bind(Child<UILabel>(item.transform, "labelCost"), item, "cost");
			return item.gameObject;
		}).ToArray();
		gui.itemsConsumable = Enumerable.Range(1, 3).Select(id =>
		{
			var item = StoreItem<UIItemConsumableStore>(scroll.parentItems, "StoreConsumable" + id, socket, "BuyItemConsumable");
			item.id = id;
			item.buyPanel = StoreChild(item, "buyPanel");
			Bind(Child<UILabel>(item.transform, "labelCost"), item, "cost");
			Bind(Child<UILabel>(item.transform, "labelCount"), item, "labelCount");
			return item.gameObject;
		}).ToArray();
		// Six items, three picks and three consumables, share the one Items parent.
		scroll.countItem = 6;

		// Both arrays are indexed by id - 1, so id 2 gets 150 moves at cost "25".
		int[] moves = { 50, 150, 400, 1000 }, movesCost = { 10, 25, 60, 120 };
		gui.itemsMovesStore = Enumerable.Range(1, 4).Select(id =>
		{
			var item = StoreItem<UIItemMoveStore>(panels[1], "StoreMoves" + id, socket, "BuyItemMoves");
			item.id = id;
			item.count = moves[id - 1];
			item.cost = movesCost[id - 1].ToString();
			item.localizationKey = "store_moves" + id;
			Bind(Child<UILabel>(item.transform, "labelCost"), item, "cost");
			return item.gameObject;
		}).ToArray();

		// Buff items take ids 1 to 4, each with a collider and a timer set to show hours, minutes
		// and seconds.
		gui.itemsBuffStore = Enumerable.Range(1, 4).Select(id =>
		{
			var item = StoreItem<UIItemBuffStore>(panels[2], "StoreBuff" + id, socket, "BuyItemBuff");
			item.id = id;
			item.gameObject.AddComponent<BoxCollider>();
			item.buyPanel = StoreChild(item, "buyPanel");
			item.countDownTimer = StoreTimer(item);
			item.countDownTimer.showHMS = true;
			Bind(Child<UILabel>(item.transform, "labelCost"), item, "cost");
			return item.gameObject;
		}).ToArray();

		// Six crystal packs; each one's name, product id and localization key end in its count, so
		// 300 gives "crystals_300" and "store_crystal300".
		int[] crystals = { 100, 300, 1000, 2000, 5000, 10000 };
		foreach (int n in crystals)
		{
			var item = new GameObject("crystals_" + n).AddComponent<UIItemDiamondStore>();
			item.transform.SetParent(panels[3]);
			item.count = n;
			item.storeProductID = "ru.norlezo.mineworld.crystal." + n;
			item.localizationKey = "store_crystal" + n;
			Bind(Child<UILabel>(item.transform, "labelPrice"), item, "labelPrice");
		}
	}

	// A store item: its component, and the trigger that buys it when tapped.
	static T StoreItem<T>(Transform parent, string name, SocketScript socket, string buy) where T : MonoBehaviour
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		// Clicking the object calls the named buy method on the SocketScript.
		go.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(socket, buy));
		return go.AddComponent<T>();
	}

	static GameObject StoreChild(Component owner, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(owner.transform);
		return go;
	}

	static CountDownTimer StoreTimer(Component owner)
	{
		var timer = Child<CountDownTimer>(owner.transform, "countDownTimer");
		// The timer's label sits on the timer's own object.
		timer.NguiTimeLabel = timer.gameObject.AddComponent<UILabel>();
		return timer;
	}

	static GameObject StoreButton(Transform parent, string name, MonoBehaviour target, string method)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		// Clicking calls method on target.
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}
}
