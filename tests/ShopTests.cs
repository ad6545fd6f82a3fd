/*
 * Tests the shop: opening an item's buy panel by selecting it on the shelf, buying or cancelling
 * it, the price and status texts, forced quest purchases, the dialog background, the bait upgrade
 * and the wobbling bait jar. Every test calls Begin first, because Begin builds the shop objects
 * and stores the panel that Shown and Button read. Item builds a shelf item at (1,1,1). Frames
 * with a 0.02 step give the item's fly-in and return animations time to finish before positions or
 * destruction are checked.
 */
using CakewalkIoC;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Set by Begin. Shown and Button look up the panel's children by path each time they are
	/// called.
	/// </summary>
	GameObject panel;

	// The quest at the given state, a new inventory with this money, and the shop as its scene holds it:
	// ShopLogic, the buy panel (inactive until an item is shown) and its holder.
	Inventory Begin(string state, int money)
	{
		// A session is started and a frame run before the inventory and quest are reset. The quest
		// is then set straight to the wanted state, and money is assigned last so that nothing
		// overwrites it.
		Service<GameSession>().StartSession(1);
		Frames();
		Quest quest = Service<Quest>();
		InventoryManager manager = Service<InventoryManager>();
		manager.InitializeInventory(null);
		quest.InitializeQuest(new Session { QuestState = quest.GetStateFromId(state) });
		manager.Inventory.Money = money;

		Make<ShopLogic>("ShopLogic");
		panel = new GameObject("BuyItemGUI");
		panel.SetActive(false);
		// Each text the panel fills sits at its own path under the panel's Canvas, where Shown
		// reads it back.
		foreach (string path in new[] { "Canvas/BuyDialog/HeadlineDialog", "Canvas/BuyDialog/HeadlineDialogShadow", "Canvas/BuyDialog/TextDescription",
			"Canvas/BuyDialog/Balance/TextBalance", "Canvas/BuyDialog/BuyButton/TextButtonInfo", "Canvas/PriceTag/TextPrice", "Canvas/PriceTag/TextPriceShadow" })
			Child(panel, path).AddComponent<Text>();
		Child(panel, "Canvas/BuyDialog/BuyButton/ButtonImage").AddComponent<Image>();
		Child(panel, "Canvas/BuyDialog/BuyButton").AddComponent<BuyButton>();
		Child(panel, "Canvas/BuyDialog/CancelButton").AddComponent<BuyItemCancelButton>().transform.localPosition = new Vector3(0f, -2f, 0f);
		Child(panel, "Canvas/PriceTag").AddComponent<BuyPriceTag>();
		// The holder points at the panel's BuyItemGUI, which is added to the still inactive panel.
		Make<BuyItemGUIHolder>("BuyItemGUIHolder").BuyItemGuiRef = panel.AddComponent<BuyItemGUI>();
		return manager.Inventory;
	}

	// A shelf item with its collider and gaze button, as the shop scene holds it.
	static LaunchShopGUIButton Item<T>(Action<T> set) where T : BuyableItem
	{
		GameObject go = new GameObject(typeof(T).Name);
		// (1,1,1) is the shelf position the cancel and rebuy tests expect the item to return to.
		go.transform.position = new Vector3(1, 1, 1);
		go.AddComponent<BoxCollider>();
		// The caller's set runs right after the component is added and before the display anchor
		// and backpack targets are assigned.
		T item = go.AddComponent<T>();
		set(item);
		item.buyItemDisplayAnchor = new GameObject("DisplayAnchor").transform;
		item.boughtItemTargetPos = new GameObject("Backpack").transform;
		return go.AddComponent<LaunchShopGUIButton>();
	}

	/// <summary>
	/// Returns the text at Canvas/ plus path, for example "PriceTag/TextPrice".
	/// </summary>
	string Shown(string path) { return Child(panel, "Canvas/" + path).GetComponent<Text>().text; }
	BuyButton Button { get { return Child(panel, "Canvas/BuyDialog/BuyButton").GetComponent<BuyButton>(); } }

	[Fact]
	public void BuyingAnItemTakesTheMoneyEquipsItTellsTheQuestAndCloses()
	{
		Inventory inventory = Begin("BuyReel01", 25);
		LaunchShopGUIButton launch = Item<BuyableReel>(r => r.reelType = ReelType.Reel2);
		Frames();

		// The item is selectable on the shelf and stops being selectable once its panel is open.
		Assert.True(launch.IsSelectable(null));
		Select(launch);
		Assert.True(panel.activeSelf);
		Assert.Equal("Speed Reel", Shown("BuyDialog/HeadlineDialog"));
		Assert.Equal("Reels in the line faster.", Shown("BuyDialog/TextDescription"));
		Assert.Equal("10", Shown("PriceTag/TextPrice"));
		Assert.Equal("25", Shown("BuyDialog/Balance/TextBalance"));
		Assert.Equal("", Shown("BuyDialog/BuyButton/TextButtonInfo"));
		Assert.False(launch.IsSelectable(null));

		Assert.True(Button.IsSelectable(null));
		Select(Button);
		// Speed Reel costs 10, so 25 becomes 15. The reel is equipped and the quest moves from
		// BuyReel01 to BuyBobber01.
		Assert.Equal(15, inventory.Money);
		Assert.Equal(ReelType.Reel2, inventory.Reel);
		Assert.Equal("BuyBobber01", Service<Quest>().CurrentState.Id);
		Assert.False(panel.activeSelf);
		Frames(90, 0.02f);
		// Unity's bool conversion of a destroyed object is false, so this checks that the bought
		// item is gone after its animation.
		Assert.False(launch);
	}

	[Fact]
	public void CancelPutsTheItemBackWithoutBuying()
	{
		Inventory inventory = Begin("BuyReel01", 25);
		LaunchShopGUIButton launch = Item<BuyableReel>(r => r.reelType = ReelType.Reel2);
		Frames();
		Select(launch);
		Frames(30, 0.02f);
		// After 30 frames the item has left its shelf spot for the display anchor.
		Assert.NotEqual(new Vector3(1, 1, 1), launch.transform.position);
		// The phone, opened and closed meanwhile, lets no second item be launched over the first.
		LaunchShopGUIButton other = Item<BuyableBobber>(b => b.bobberType = BobberType.Bobber2);
		other.transform.position = new Vector3(3, 1, 1);
		OpenAndClosePhone();
		// Selecting a second item while the first is shown leaves the panel on Speed Reel.
		Select(other);
		Assert.Equal("Speed Reel", Shown("BuyDialog/HeadlineDialog"));

		Select(Child(panel, "Canvas/BuyDialog/CancelButton").GetComponent<BuyItemCancelButton>());
		Assert.False(panel.activeSelf);
		Frames(100, 0.02f);
		// After cancelling and 100 frames the item is back at (1,1,1) with scale one, an enabled
		// collider and selectable. Money, reel and quest state are unchanged.
		Assert.Equal(new Vector3(1, 1, 1), launch.transform.position);
		Assert.Equal(Vector3.one, launch.transform.localScale);
		Assert.True(launch.GetComponent<Collider>().enabled);
		Assert.True(launch.IsSelectable(null));
		Assert.Equal(25, inventory.Money);
		Assert.Equal(ReelType.Reel1, inventory.Reel);
		Assert.Equal("BuyReel01", Service<Quest>().CurrentState.Id);
	}

	// What the panel shows for an item, and whether it can be bought: equipped, sold out, not yet available
	// (quest state, required gear), not enough money; the quest bait costs nothing in BuyBait01; IAP-typed items
	// are always available and go the coin path.
	[Theory]
	[InlineData("BuyReel01", 5, ReelType.Reel1, "reel2", BuyableItem.ItemType.Reel, "10", "Not enough coins", false)]
	[InlineData("Intro01", 100, ReelType.Reel1, "reel2", BuyableItem.ItemType.Reel, "10", "Not available yet", false)]
	[InlineData("Intro01", 100, ReelType.Reel1, "reel1", BuyableItem.ItemType.Reel, "0", "Equipped", false)]
	[InlineData("SaveMoney01", 500, ReelType.Reel1, "reel3", BuyableItem.ItemType.Reel, "120", "Not available yet", false)]
	[InlineData("SaveMoney01", 500, ReelType.Reel2, "reel3", BuyableItem.ItemType.Reel, "120", "", true)]
	[InlineData("BuyBait01", 0, ReelType.Reel1, "bait2", BuyableItem.ItemType.Bait, "0", "", true)]
	[InlineData("GoToSwamp01", 0, ReelType.Reel1, "bait2", BuyableItem.ItemType.Bait, "20", "Not enough coins", false)]
	[InlineData("TalkToDarma07", 0, ReelType.Reel1, "bait1questupgrade", BuyableItem.ItemType.Bait, "0", "", true)]
	[InlineData("BuyBait01", 0, ReelType.Reel1, "bait1questupgrade", BuyableItem.ItemType.Bait, "0", "Not available yet", false)]
	[InlineData("Intro01", 50, ReelType.Reel1, "baitiap1", BuyableItem.ItemType.Bait, "50", "", true)]
	public void ItemStateDecidesWhatIsShownAndWhetherItCanBeBought(string state, int money, ReelType reel, string id, BuyableItem.ItemType type, string price, string info, bool canBuy)
	{
		// The equipped reel is set on the inventory Begin returns, before the first frame.
		Begin(state, money).Reel = reel;
		Frames();
		// The panel is opened by dispatching the launch signal with an id and type directly,
		// without any shelf item.
		LaunchShopGUIButton.LaunchShopSignal.Dispatch(id, type);
		Assert.Equal(price, Shown("PriceTag/TextPrice"));
		Assert.Equal(info, Shown("BuyDialog/BuyButton/TextButtonInfo"));
		Assert.Equal(canBuy, Button.IsSelectable(null));
	}

	/// <summary>
	/// For example, SaveMoney01 with 500 coins shows reel3 at 120 as "Not available yet" while
	/// Reel1 is equipped, but as buyable once Reel2 is.
	/// </summary>
	[Fact]
	public void ABoughtReelShowsSoldOutOnceAnotherIsEquipped()
	{
		Inventory inventory = Begin("BuyReel01", 200);
		LaunchShopGUIButton reel2 = Item<BuyableReel>(r => r.reelType = ReelType.Reel2);
		LaunchShopGUIButton reel3 = Item<BuyableReel>(r => r.reelType = ReelType.Reel3);
		reel3.transform.position = new Vector3(-1, 1, 1);
		Frames();
		Select(reel2);
		Select(Button);
		Frames(90, 0.02f);
		Select(reel3);
		Select(Button);
		Assert.Equal(ReelType.Reel3, inventory.Reel);
		// The two purchases cost 10 and 120, so 200 becomes 70.
		Assert.Equal(70, inventory.Money);

		// The shop scene loaded again holds the bought reel on its shelf.
		Select(Item<BuyableReel>(r => r.reelType = ReelType.Reel2));
		Assert.Equal("Sold out", Shown("BuyDialog/BuyButton/TextButtonInfo"));
	}

	[Fact]
	public void QuestBaitIsFreeInBuyBait01AndEachPurchaseIsCounted()
	{
		Inventory inventory = Begin("BuyBait01", 30);
		LaunchShopGUIButton launch = Item<BuyableBait>(b => { b.baitType = BaitType.Bait2; b.buyAmount = 5; });
		Frames();
		Select(launch);
		Select(Button);
		// In BuyBait01 the bait is free: money stays 30, 5 baits are added, the quest moves to
		// GoToSwamp01 and a Swamp licence is added.
		Assert.Equal(30, inventory.Money);
		Assert.Equal(5, inventory.Baits[BaitType.Bait2]);
		Assert.Equal("GoToSwamp01", Service<Quest>().CurrentState.Id);
		Assert.Contains(Location.Swamp, inventory.Licenses);

		Frames(90, 0.02f);
		// Bait items are not destroyed after purchase; the item returns to its shelf spot.
		Assert.True(launch);
		Assert.Equal(new Vector3(1, 1, 1), launch.transform.position);
		Select(launch);
		// The second purchase costs 20, so money goes from 30 to 10 and the count from 5 to 10.
		Assert.Equal("20", Shown("PriceTag/TextPrice"));
		Select(Button);
		Assert.Equal(10, inventory.Money);
		Assert.Equal(10, inventory.Baits[BaitType.Bait2]);
	}

	// The ids of the equipped rod and bobber and of the last licence.
	static string[] Equipped(Inventory inventory)
	{
		// Lowercased enum names, so Rod2 reads "rod2" and CherryFalls reads "cherryfalls".
		// Licenses must hold at least one entry.
		return new[] { inventory.Rod.ToString().ToLower(), inventory.Bobber.ToString().ToLower(), inventory.Licenses[inventory.Licenses.Count - 1].ToString().ToLower() };
	}

	// Bought gear replaces what is equipped and a licence is added; the quest hears of a bought rod or bobber.
	// On the shelf again (the scene loaded again) the bought item can't be bought twice.
	[Theory]
	[InlineData("BuyBobber01", "bobber2", 100, 85, "BuyBait01")]
	[InlineData("BuyRod01", "rod2", 100, 0, "GoToCave01")]
	[InlineData("GoToCherryFalls01", "cherryfalls", 250, 50, "GoToCherryFalls01")]
	public void BoughtGearIsEquippedAndALicenceAdded(string state, string id, int money, int left, string next)
	{
		// For example, bobber2 costs 15 (100 to 85) and moves BuyBobber01 to BuyBait01. Rod2 costs
		// 100 and moves BuyRod01 to GoToCave01. The CherryFalls licence costs 200 and leaves the
		// state as it is.
		Inventory inventory = Begin(state, money);
		// The shelf item kind is chosen by the id's prefix: "rod", "bobber", otherwise a licence.
		Func<LaunchShopGUIButton> shelf = () => id.StartsWith("rod") ? Item<BuyableRod>(r => r.rodType = RodType.Rod2)
			: id.StartsWith("bobber") ? Item<BuyableBobber>(b => b.bobberType = BobberType.Bobber2)
			: Item<BuyableLicense>(l => l.location = Location.CherryFalls);
		LaunchShopGUIButton launch = shelf();
		Frames();
		Select(launch);
		Select(Button);
		Assert.Equal(left, inventory.Money);
		Assert.Equal(next, Service<Quest>().CurrentState.Id);
		Assert.Contains(id, Equipped(inventory));
		Frames(90, 0.02f);
		Assert.False(launch);

		launch = shelf();
		Frames();
		Select(launch);
		Assert.False(Button.IsSelectable(null));

		// The saved game holds the item too.
		IoCContainer.Reset();
		// After the container reset, the GameSession service is asked for its saved session 1.
		Inventory saved = Service<GameSession>().Sessions.Find(s => s.Id == 1).Inventory;
		Assert.Contains(id, Equipped(saved));
	}

	static bool Wobbling(Transform t)
	{
		// Any change of localScale over 3 frames counts as wobbling.
		Vector3 before = t.localScale;
		Frames(3);
		return before != t.localScale;
	}

	[Fact]
	public void ForcedPurchaseTalksWobblesTheItemAndEndsWithThePurchase()
	{
		Begin("BuyReel01", 25);
		List<object> heard = new List<object>();
		// Both notifications go into one list, so heard keeps their order.
		ForceBuyQuestItem.ForceBuyQuestItemNotification.AddListener(e => heard.Add(e));
		Dialog.SayLineNotification.AddListener(id => heard.Add(id));
		Make<Dialog>("Dialog");
		LaunchShopGUIButton launch = Item<BuyableReel>(r => r.reelType = ReelType.Reel2);
		ForceBuyQuestItem force = launch.gameObject.AddComponent<ForceBuyQuestItem>();
		force.startStateId = "BuyReel01";
		force.buyDialogId = "BuyReel01Shopkeep1";
		force.startWobbleLineId = "BuyReel01Shopkeep1_02";
		Frames(3);
		// On start the force-buy begins and the shopkeeper says line _01. The item cannot be
		// selected yet and does not wobble.
		Assert.Equal(new object[] { ForceBuyEventType.Begin, "BuyReel01Shopkeep1_01" }, heard);
		Assert.False(launch.IsSelectable(null));
		Assert.False(Wobbling(launch.transform));

		Service<DialogAdvanceEvent>().Dispatch();
		// Advancing reaches the startWobbleLineId line _02, which fires BuyItem. These are entries
		// 3 and 4 of heard, after which the item becomes selectable and wobbles.
		Assert.Equal(new object[] { "BuyReel01Shopkeep1_02", ForceBuyEventType.BuyItem }, heard.GetRange(2, 2));
		Assert.True(launch.IsSelectable(null));
		Assert.True(Wobbling(launch.transform));

		Select(launch);
		Assert.Equal("BuyReel01Shopkeep1_03", heard[heard.Count - 1]);
		Select(Button);
		// Selecting the item brings line _03, and buying it ends the force-buy.
		Assert.Equal(ForceBuyEventType.End, heard[heard.Count - 1]);
	}

	// The dialog background is selectable while a dialog runs; in the shop's buy states it is not on the last line.
	[Theory]
	[InlineData("BuyReel01", "BuyReel01Shopkeep1", false)]
	[InlineData("TalkToDarma07", "TalkToDarma07Shopkeep2", true)]
	public void DialogBackgroundIsSelectableOnTheLastLineOnlyOutsideTheBuyStates(string state, string dialogId, bool onLastLine)
	{
		Begin(state, 0);
		// The dialog object is built inactive so that its background child exists before Dialog
		// starts.
		GameObject dialog = new GameObject("Dialog");
		dialog.SetActive(false);
		dialog.AddComponent<Dialog>();
		Collider background = Child(dialog, "Background").AddComponent<DialogBackgroundSelection>().GetComponent<Collider>();
		dialog.SetActive(true);
		Frames();
		// No dialog is running yet, so the background collider is off. Two advances reach the last
		// line, where only TalkToDarma07 keeps it on.
		Assert.False(background.enabled);
		Service<DialogSpeechbubbleStartEvent>().Dispatch(dialogId);
		Assert.True(background.enabled);
		Service<DialogAdvanceEvent>().Dispatch();
		Service<DialogAdvanceEvent>().Dispatch();
		Assert.Equal(onLastLine, background.enabled);
	}

	[Theory]
	[InlineData("TalkToDarma07", BaitType.Bait1QuestUpgrade)]
	[InlineData("ChatBoss01", BaitType.Bait1)]
	public void DharmaUpgradesTheDefaultBaitInTalkToDarma07(string state, BaitType bait)
	{
		Inventory inventory = Begin(state, 0);
		Make<DharmaUpgradeBait>("Dharma");
		Frames();
		// In TalkToDarma07 both the default and the current bait become Bait1QuestUpgrade; in
		// ChatBoss01 both stay Bait1.
		Assert.Equal(bait, inventory.DefaultBait);
		Assert.Equal(bait, inventory.CurrentBait);
	}

	[Fact]
	public void BaitJarWobblesWhileTheQuestAsksForItsBaitAndNotWhileItIsShown()
	{
		Begin("BuyBait01", 0);
		BaitJar jar = Make<BaitJar>("BaitJar");
		jar.baitType = BaitType.Bait2;
		LaunchShopGUIButton launch = Item<BuyableBait>(b => b.baitType = BaitType.Bait2);
		Frames();
		// In BuyBait01 the jar for Bait2 wobbles; it stops while that bait's panel is shown and
		// wobbles again after cancelling.
		Assert.True(Wobbling(jar.transform));
		Select(launch);
		Assert.False(Wobbling(jar.transform));
		Select(Child(panel, "Canvas/BuyDialog/CancelButton").GetComponent<BuyItemCancelButton>());
		Assert.True(Wobbling(jar.transform));
		Frames(100, 0.02f);
		Select(launch);
		Select(Button);
		// After the purchase the jar rests at scale one and stays still.
		Assert.Equal(Vector3.one, jar.transform.localScale);
		Assert.False(Wobbling(jar.transform));
	}
}
