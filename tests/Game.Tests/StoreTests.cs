using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Path prefixes of the picks and buffs tabs, used to build the lines expected in Seen.
	/// </summary>
	const string Tab1 = "GUIManager/screenStore/PanelTab1", Tab3 = "GUIManager/screenStore/PanelTab3";

	static Session Start()
	{
		var s = new Session();
		// Tests start only once items are loaded and the balance is 100, the figure every expected
		// balance below is worked from.
		s.Until(() => Session.Get<PlayerStat>().Items != null && Session.Get<PlayerStat>().Diamonds == 100);
		return s;
	}

	static GameObject Item(string name) => GameHost.FindObject(g => g.name == name);

	static GameServer.Player Me(Session s) => s.Server.Find(SystemInfo.deviceUniqueIdentifier);

	/// <summary>
	/// Waits 0.2 before polling and 0.3 after the condition holds, so the assertions that follow
	/// see state applied after the reply.
	/// </summary>
	static void Reply(Session s, Func<bool> condition)
	{
		GameHost.Wait(0.2f);
		s.Until(condition);
		GameHost.Wait(0.3f);
	}

	[Fact]
	public void StoreOpensOnEachTabWithBalancePricesAndPages()
	{
		using var s = Start();
		GameHost.Execute("call GUIManager.ShowScreenStorePicks 1");
		GameHost.Wait(0.2f);
		Assert.Contains("show " + Tab1, s.Seen);
		// Seen is joined into one string, so this is a substring search and matches any line that
		// contains the text.
		Assert.Contains(Tab1 + "/Items/StorePick2/labelCost: 50", string.Join("\n", s.Seen));
		Assert.Contains("label " + Tab1 + "/Items/StoreConsumable2/labelCost: 25", s.Seen);
		GameHost.Execute("call @StoreNextPage UIButton.OnClick");
		Assert.Equal("common_pageof2hallofame_relic_from2", Item("LabelCountPage").GetComponent<UILabel>().text);
		Assert.Contains("hide " + Tab1 + "/StoreNextPage", s.Seen);
		GameHost.Execute("call @StorePrevPage UIButton.OnClick");
		Assert.Equal(1, Item("PanelTab1").GetComponent<UIScrollStore>().currentPage);
		GameHost.Execute("call GUIManager.ShowScreenStoreBafs");
		GameHost.Wait(0.2f);
		Assert.Contains("hide " + Tab1, s.Seen);
		Assert.Contains("label " + Tab3 + "/StoreBuff4/labelCost: 40", s.Seen);
		GameHost.Execute("call GUIManager.ShowScreenStoreMoves");
		GameHost.Execute("call GUIManager.ShowScreenStoreDiamonds");
		Assert.True(Item("PanelTab4").activeSelf && !Item("PanelTab2").activeSelf);
		GameHost.Execute("call GUIManager.HideScreenStore");
		Assert.Contains("hide GUIManager/screenStore", s.Seen);
	}

	// Consumable and moves packs are bought again and again; the chat and the gift limit once.
	[Fact]
	public void BuyingConsumablesMovesChatAndGiftLimitTakesDiamonds()
	{
		using var s = Start();
		GameHost.Execute("call GUIManager.ShowScreenStorePicks 1");
		GameHost.Execute("call @StoreConsumable1 SocketScript.BuyItemConsumable");
		Reply(s, () => s.Saw("label UIConsumableManager/labelCount: 1"));
		GameHost.Wait(1.5f);
		GameHost.Execute("call @StoreMoves2 SocketScript.BuyItemMoves");
		Reply(s, () => Session.Get<PlayerStat>().CountTurnExtra == 150);
		GameHost.Execute("call SocketScript.BuyChatAccess");
		GameHost.Execute("call SocketScript.BuyGiftLimits");
		Reply(s, () => !Session.Get<PlayerStat>().LimitOfGiftNotExtended && Session.Get<PlayerStat>().IsChatEnabled);
		GameHost.Execute("call SocketScript.BuyChatAccess");
		Reply(s, () => s.Saw("label GUIManager/diamondsLabel: 15"));
		// The four charges add up to 85, leaving 15, the balance the label check awaited; the
		// second chat purchase adds no charge.
		Assert.Equal(100 - 10 - 25 - 30 - 20, Me(s).Diamonds);
	}

	[Fact]
	public void BoughtPickIsShownAndChosenPickIsSent()
	{
		using var s = Start();
		GameHost.Execute("call GUIManager.ShowScreenStorePicks 1");
		GameHost.Execute("call @StorePick2 SocketScript.BuyItemPick");
		// Pick 2 costs 50, as its label shows, so 100 drops to 50.
		Reply(s, () => s.Saw("label GUIManager/diamondsLabel: 50"));
		Assert.Contains("sprite GUIManager/buttonPick: pick2", s.Seen);
		Assert.Contains("hide " + Tab1 + "/Items/StorePick2/buyPanel", s.Seen);
		Assert.Equal(2, Me(s).Pick);
		// The repeated buy and both toggles must not charge again; the balance stays 50.
		GameHost.Execute("call @StorePick2 SocketScript.BuyItemPick");
		GameHost.Execute("call @StorePick1 UIToggle.OnClick");
		Reply(s, () => Me(s).Pick == 1);
		Assert.Equal(50, Me(s).Diamonds);
		Assert.Equal(1, Session.Get<PlayerStat>().SelectPick);
		Assert.Equal("pick1", Session.Get<GUIManager>().buttonPick.spriteName);
		GameHost.Execute("call @StorePick2 UIToggle.OnClick");
		Reply(s, () => Me(s).Pick == 2);
		// With pick 2 selected and no buff bought, 2 × 1 = 2.
		Assert.Equal(2, Session.Get<PlayerStat>().SelectPick * Session.Get<BuffManager>().forceMultiplierPick);
	}

	[Fact]
	public void NotEnoughDiamondsOpensTheDiamondsStore()
	{
		using var s = Start();
		GameHost.Execute("call GUIManager.ShowScreenStorePicks 1");
		// Pick 3 costs more than the 100 held, so the diamonds tab opens, nothing is charged and
		// its buy panel stays up.
		GameHost.Execute("call @StorePick3 SocketScript.BuyItemPick");
		Reply(s, () => Item("PanelTab4").activeSelf);
		Assert.Equal(100, Me(s).Diamonds);
		Assert.True(Item("StorePick3").transform.Find("buyPanel").gameObject.activeSelf);
		Assert.Equal(1, Session.Get<PlayerStat>().SelectPick);
	}

	// A buff is bought once; when it runs out its item can be tapped and bought again.
	[Fact]
	public void BuffIsBoughtOnceAndAgainAfterItRunsOut()
	{
		using var s = Start();
		GameHost.Execute("call GUIManager.ShowScreenStoreBafs");
		GameHost.Execute("call @StoreBuff3 SocketScript.BuyItemBuff");
		Reply(s, () => s.Saw("label GUIManager/diamondsLabel: 70"));
		var buff = Item("StoreBuff3").GetComponent<UIItemBuffStore>();
		Assert.True(buff.IsBuy);
		Assert.False(buff.GetComponent<BoxCollider>().enabled);
		Assert.Equal(2, Session.Get<BuffManager>().forceMultiplierPick);
		GameHost.Execute("call @StoreBuff3 SocketScript.BuyItemBuff");
		GameHost.Wait(1f);
		Assert.False(Item("PanelTab4").activeSelf);
		Assert.Equal(70, Me(s).Diamonds);

		// Making the server's expiry now and nearly ending the local countdown lets the buff run
		// out within the wait.
		Me(s).Items[(GameServer.Server.Buff, 3)] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		buff.countDownTimer.MyTimer = 0.5f;
		Reply(s, () => !buff.IsBuy && !Session.Get<PlayerStat>().Items.Exists(i => ((string)i).StartsWith("3-3-")));
		Assert.True(buff.GetComponent<BoxCollider>().enabled);
		Assert.Equal(1, Session.Get<BuffManager>().forceMultiplierPick);
		GameHost.Execute("call @StoreBuff3 SocketScript.BuyItemBuff");
		// A second purchase at 30 takes 70 down to 40.
		Reply(s, () => Me(s).Diamonds == 40 && buff.IsBuy);
	}

	[Fact]
	public void CrystalPurchaseUnpaidFailsAndAPaidReceiptIsRefused()
	{
		using var s = new Session();
		// The mobile purchase path is taken for Android; the market list must have its six
		// products before buying.
		Application.platform = RuntimePlatform.Android;
		s.Until(() => Session.Get<PlayerStat>().marketItemList.Count == 6 && Session.Get<PlayerStat>().Diamonds == 100);
		var log = EngineHost.LogOutput;
		// Engine log lines go into Seen so the purchase warning can be asserted; the previous
		// writer is restored in finally.
		EngineHost.LogOutput = s.Seen.Add;
		try
		{
			GameHost.Execute("call SocketScript.BuyCristalOnMobile crystals_100");
			Assert.Contains("Warning: OnPurchaseFailed: PaymentDeclined", s.Seen);
			GoogleAnalyticsV4.Hits.Clear();
			StandardPurchasingModule.TestPaid = true;
			GameHost.Execute("call SocketScript.BuyCristalOnMobile crystals_300");
			Reply(s, () => GoogleAnalyticsV4.Hits.Contains("event Purchase/purchase Fake/ru.norlezo.mineworld.crystal.300"));
			// The paid receipt is refused, so neither the server's balance nor the client's moves
			// from 100.
			Assert.Equal(100, Me(s).Diamonds);
			Assert.Equal(100, Session.Get<PlayerStat>().Diamonds);
		}
		finally
		{
			// Both are static, so they are reset even when an assertion fails.
			StandardPurchasingModule.TestPaid = false;
			EngineHost.LogOutput = log;
		}
	}

	[Fact]
	public void FinishedAdAwardsDiamonds()
	{
		using var s = Start();
		GameHost.Execute("call GUIManager.ShowVideo");
		// A finished ad adds 5: 100 becomes 105.
		Reply(s, () => s.Saw("label GUIManager/diamondsLabel: 105"));
		Assert.Equal(105, Me(s).Diamonds);
		Assert.Equal(105, Session.Get<PlayerStat>().Diamonds);
	}
}
