/*
 * Drives the quest state machine with the same signals the game sends and checks where it lands.
 * NewGame starts a session under a fresh id and caches the Quest and Inventory services. Enter
 * jumps straight to a named state, and Play turns a space-separated script into signal dispatches.
 * The walk test chains the states from Intro01 to FinishedGame. The theory checks that wrong
 * signals leave a state and its progress as expected, and the last two tests build the mission log
 * and catch display hierarchies by hand before adding their components.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class QuestTests : GameTest
{
	/// <summary>
	/// Static, so it outlives the per-test instances xUnit creates; it is incremented before each
	/// StartSession, so no two tests in a run share a session id.
	/// </summary>
	static int session;
	Quest quest;
	Inventory inventory;

	void NewGame()
	{
		// Made before the session starts because NewFish reads FishRegistry.Instance.
		Make<FishRegistry>("FishRegistry");
		Service<GameSession>().StartSession(++session);
		Frames();
		quest = Service<Quest>();
		inventory = Service<InventoryManager>().Inventory;
	}

	void Enter(string stateId)
	{
		// Passes the cached inventory, so the quest records progress against the same Inventory
		// the tests write Money and FishRecords to.
		quest.InitializeQuest(new Session { QuestState = quest.GetStateFromId(stateId), Inventory = inventory });
	}

	static Fish NewFish(string type, float weight)
	{
		GameObject go = new GameObject(type);
		// Created inactive, so the Fish component's Awake does not run; the object only carries a
		// type and a weight into the catch signal.
		go.SetActive(false);
		Fish fish = go.AddComponent<Fish>();
		fish.FishData = FishRegistry.Instance.GetFishDatabyType(EnumHelper.GetEnumByName<FishType>(type));
		// A weight of 0 or less falls back to the type's minWeight: "catch:MandarinTang" gives
		// minWeight, while "catch:GrimAnglerFish:10" gives 10.
		fish.weight = weight > 0 ? weight : fish.FishData.minWeight;
		return fish;
	}

	// Steps as the game's signals bring them: "dialog:id", "close" (Fish-O-Dex), "seen:fish[:weight]" (catch shown),
	// "catch:fish[:weight]" (catch shown, then display hidden), "travel:scene", "buy:id:type", "show:id:type", "tutorial", "money:n".
	void Play(string steps)
	{
		foreach (string step in steps.Split(' '))
		{
			// Verbs without arguments, such as "close" and "tutorial", give a one-element array;
			// an unknown verb matches no case and does nothing.
			string[] a = step.Split(':');
			switch (a[0])
			{
				case "dialog": Service<DialogEndEvent>().Dispatch(a[1]); break;
				case "close": FishODexCloseButton.SelectSignal.Dispatch(); break;
				case "seen":
				case "catch":
					SinkerCasting.CatchFishSignal.Dispatch(NewFish(a[1], a.Length > 2 ? float.Parse(a[2]) : 0f));
					// Only "catch" hides the display afterwards. The Tutorial01 theory row expects
					// a merely seen MandarinTang to count as progress while the state stays, so
					// moving on waits for the hide.
					if (a[0] == "catch")
						CatchDisplay.CatchDisplaySignal.Dispatch(CatchDisplayEventType.Hide);
					break;
				case "travel": SceneManager.LoadScene(a[1]); Frames(); Make<EnterGamePlayScene>("EnterGamePlayScene"); break;
				case "buy":
				case "show":
					// One signal carries both verbs, told apart by event type; the third part is
					// parsed by name into an ItemType.
					BuyableItem.BuyableItemSignal.Dispatch(a[1], a[0] == "buy" ? BuyableItemEventType.ItemPurchased : BuyableItemEventType.ShowItem,
						EnumHelper.GetEnumByName<BuyableItem.ItemType>(a[2]));
					break;
				case "tutorial": Tutorial.StateChangeSignal.Dispatch(TutorialStateType.End); break;
				case "money": inventory.Money = int.Parse(a[1]); break;
			}
		}
	}

	[Fact]
	public void QuestLineRunsFromIntroToFinishedGameThroughEachConditionType()
	{
		NewGame();
		// Pairs of a state id and the steps that should finish it. FinishedGame has no pair, so
		// the loop stops before it and the assertion after the loop checks it.
		string[] walk = {
			"Intro01", "dialog:Intro01Chat close",
			"Tutorial01", "catch:MandarinTang",
			"Tutorial02", "catch:TinyWhite",
			"Tutorial03", "money:25 catch:Clownfish",
			"Intro02", "tutorial",
			"Intro03", "travel:TheDocks01",
			"TutorialShop01", "dialog:TutorialShop01Shopkeep1",
			"BuyReel01", "buy:reel2:Reel",
			"BuyBobber01", "buy:bobber2:Bobber",
			"BuyBait01", "buy:bait2:Bait",
			"GoToSwamp01", "travel:Swamp_01",
			"CatchSwamp01", "catch:SkullBass",
			"ChatBoss01", "dialog:ChatBoss01Chat",
			"TalkToDarma07", "dialog:TalkToDarma07Shopkeep2",
			"CleanBeach01", "travel:OceanLake01 catch:TrashBoot catch:TrashBeercan1 catch:TrashBeercan2",
			"SaveMoney01", "money:190 catch:PickledHerring",
			"GoToCherryFalls01", "travel:CherryFalls01",
			"CatchCherryFalls01", "catch:ImperialSalmon",
			"BuyRod01", "buy:rod2:Rod",
			"GoToCave01", "travel:Cave01",
			"CatchCave01", "catch:GrimAnglerFish:10",
			"PostGame01", null,
			"FinishedGame" };
		for (int i = 0; i + 1 < walk.Length; i += 2)
		{
			Assert.Equal(walk[i], quest.CurrentState.Id);
			QuestState state = quest.CurrentState;
			// By the time Tutorial03 is current, the first mission already counts as completed.
			if (walk[i] == "Tutorial03")
				Assert.True(quest.Missions[0].MissionCompleted);
			// In this state only the second shopkeeper's dialog is set; the other two are empty
			// strings.
			if (walk[i] == "TalkToDarma07")
				Assert.Equal(new[] { "", "TalkToDarma07Shopkeep2", "" }, new[] { state.ShopKeeper01Dialog, state.ShopKeeper02Dialog, state.ChatDialog });
			// The null PostGame01 step is filled here: every quest fish except KnifeFish gets a
			// record of weight 1, so the single KnifeFish catch completes the set. The theory row
			// shows that this catch alone gives progress 0.
			if (walk[i + 1] == null)
			{
				foreach (FishData fish in FishRegistry.Instance.QuestFishes.Where(f => f.fishType != FishType.KnifeFish))
					inventory.FishRecords[fish.fishType] = 1f;
				walk[i + 1] = "catch:KnifeFish";
			}
			Play(walk[i + 1]);
		}
		Assert.Equal("FinishedGame", quest.CurrentState.Id);
		// An exact array comparison, so the licenses must be these three in this order.
		Assert.Equal(new[] { Location.Beach, Location.Shop01, Location.Swamp }, inventory.Licenses);
		Assert.True(quest.Missions.All(m => m.MissionCompleted));
	}

	/// <summary>
	/// Each row enters a state, plays steps that must not finish it, and checks the state and its
	/// CurrentProgress. For example, CatchCave01 with an 8-weight GrimAnglerFish stays at 0 while
	/// the walk's weight of 10 passes, and CleanBeach01 counts only 2 of its four catches.
	/// </summary>
	[Theory]
	[InlineData("Intro01", "close dialog:Intro01Chat", 0)]
	[InlineData("Tutorial01", "catch:TinyWhite seen:MandarinTang", 1)]
	[InlineData("CatchCherryFalls01", "catch:ImperialSalmon", 0)]
	[InlineData("CatchCave01", "travel:Cave01 catch:GrimAnglerFish:8", 0)]
	[InlineData("TutorialShop01", "dialog:Shopkeep1Greeting", 0)]
	[InlineData("ChatBoss01", "dialog:Intro01Chat", 0)]
	[InlineData("Intro03", "travel:OceanLake01", 0)]
	[InlineData("BuyReel01", "show:reel2:Reel buy:reel3:Reel buy:bobber2:Bobber", 0)]
	[InlineData("BuyBait01", "buy:bait1:Bait", 0)]
	[InlineData("BuyRod01", "buy:rod3:Rod", 0)]
	[InlineData("CleanBeach01", "travel:Swamp_01 catch:TrashBoot travel:OceanLake01 catch:TrashBoot catch:TinyWhite catch:TrashBeercan1", 2)]
	[InlineData("SaveMoney01", "money:100 catch:KnifeFish", 160)]
	[InlineData("PostGame01", "catch:KnifeFish", 0)]
	public void AConditionCountsOnlyItsOwnSignals(string state, string steps, int progress)
	{
		NewGame();
		Enter(state);
		Play(steps);
		Assert.Equal(state, quest.CurrentState.Id);
		Assert.Equal(progress, quest.CurrentState.Condition.CurrentProgress);
	}

	static T Add<T>(GameObject parent, string path) where T : Component
	{
		return Child(parent, path).AddComponent<T>();
	}

	/// <summary>
	/// Builds mission card i with three parts. Each part's children exist before MissionPartUI is
	/// added and the card component comes last, so anything these components read from their
	/// children on Awake is already there.
	/// </summary>
	MissionCardUI Card(GameObject content, int i)
	{
		GameObject card = Child(content, "MissionCard" + i);
		for (int p = 1; p <= 3; p++)
		{
			GameObject part = Child(card, "MissionPart" + p);
			Add<Image>(part, "Checkbox");
			Add<Text>(part, "MissionText");
			Add<Text>(part, "Progress/ProgressText");
			part.AddComponent<MissionPartUI>();
		}
		Add<Image>(card, "MissionCompletedBg");
		Add<Image>(card, "MissionCompletedCheckmark");
		return card.AddComponent<MissionCardUI>();
	}

	static string[] Shown(MissionCardUI card)
	{
		// Lists each active part as its text, plus " [x]" when the checkbox is active and the
		// progress text when Progress is active. Inactive parts are left out, so a one-part
		// mission gives one line.
		return Enumerable.Range(1, 3).Select(p => card.transform.Find("MissionPart" + p)).Where(t => t.gameObject.activeSelf)
			.Select(t => t.Find("MissionText").GetComponent<Text>().text
				+ (t.Find("Checkbox").gameObject.activeSelf ? " [x]" : "")
				+ (t.Find("Progress").gameObject.activeSelf ? " " + t.Find("Progress/ProgressText").GetComponent<Text>().text : ""))
			.ToArray();
	}

	[Fact]
	public void MissionLogShowsTheActiveMissionAndPagesBack()
	{
		NewGame();
		Enter("CleanBeach01");
		Play("catch:TrashBoot");
		GameObject log = new GameObject("MissionLog");
		FlipPageButton left = Add<FlipPageButton>(log, "LeftButton"), right = Add<FlipPageButton>(log, "RightButton");
		left.transform.localPosition = new Vector3(-2f, 0f, 0f);
		right.transform.localPosition = new Vector3(2f, 0f, 0f);
		GameObject content = Child(log, "ScrollingMask/ScrollingContent");
		MissionCardUI[] cards = Enumerable.Range(1, 4).Select(i => Card(content, i)).ToArray();
		log.AddComponent<MissionLog>();
		Frames();

		// The shown page is the single active card whose PageNumber times 1400 equals the negated
		// content x; page 5 means the content sits at x = -7000. Single throws if no card or more
		// than one card matches.
		Func<MissionCardUI> page = () => cards.Single(c => c.gameObject.activeSelf && c.PageNumber * 1400f == -content.transform.localPosition.x);
		Assert.Equal(5, page().PageNumber);
		Assert.Equal(new[] { "Read the message from the boss [x]", "Visit Dharma Mae at the docks [x]", "Fish 3 pieces of trash out of the beach 1/3" }, Shown(page()));
		Assert.False(page().transform.Find("MissionCompletedBg").GetComponent<Image>().enabled);
		// On the newest mission only the left button is shown.
		Assert.True(left.gameObject.activeSelf);
		Assert.False(right.gameObject.activeSelf);

		Select(left);
		// Thirty frames let the flip finish before the page is read.
		Frames(30);
		Assert.Equal(4, page().PageNumber);
		Assert.Equal(new[] { "Get new bait from Dharma Mae [x]", "Travel to the swamp [x]", "Catch a Skull Bass in the swamp [x]" }, Shown(page()));
		Assert.True(page().transform.Find("MissionCompletedCheckmark").GetComponent<Image>().enabled);
		Assert.True(right.gameObject.activeSelf);

		Select(right);
		Frames(30);
		Assert.Equal(5, page().PageNumber);

		// A catch while the log is hidden shows on the same page when it is shown again.
		log.SetActive(false);
		// No frames run between hiding and showing, so the 2/3 below is read right after
		// re-enabling.
		Play("catch:TrashBeercan1");
		log.SetActive(true);
		Assert.Equal("Fish 3 pieces of trash out of the beach 2/3", Shown(page())[2]);

		// FinishedGame is in no mission: the log opens on the last mission, done.
		Enter("FinishedGame");
		log.SetActive(false);
		log.SetActive(true);
		Assert.Equal(quest.Missions.Length - 1, page().PageNumber);
		Assert.Equal(new[] { "Catch every kind of fish [x]" }, Shown(page()));
		Assert.True(page().transform.Find("MissionCompletedCheckmark").GetComponent<Image>().enabled);
		Assert.True(left.gameObject.activeSelf);
		Assert.False(right.gameObject.activeSelf);
	}

	[Fact]
	public void CatchDisplayShowsTheFinishedPartAboveTheNextOne()
	{
		NewGame();
		// Finishing Intro01 leaves the quest in the first tutorial state, whose target is one
		// Mandarin Tang.
		Play("dialog:Intro01Chat close");
		GameObject progress = new GameObject("MissionProgress");
		foreach (string name in new[] { "MissionCardTop", "MissionCardBottom" })
		{
			Add<Text>(progress, name + "/Headline");
			Add<Text>(progress, name + "/Label");
			Child(progress, name + "/Done");
			Child(progress, name).AddComponent<CatchDisplayMissionCard>();
		}
		CatchDisplayMissionProgress display = progress.AddComponent<CatchDisplayMissionProgress>();
		Fish fish = NewFish("MandarinTang", 0f);
		// The catch signal goes first, so the quest has counted the fish before ShowProgress reads
		// it.
		SinkerCasting.CatchFishSignal.Dispatch(fish);
		display.ShowProgress(fish);

		Func<string, string> card = name => progress.transform.Find(name + "/Headline").GetComponent<Text>().text + ": "
			+ progress.transform.Find(name + "/Label").GetComponent<Text>().text + (progress.transform.Find(name + "/Done").gameObject.activeSelf ? " [x]" : "");
		Assert.Equal("Completed: Mandarin Tang 1/1 [x]", card("MissionCardTop"));
		Assert.Equal("Next up: Catch any fish 0/1", card("MissionCardBottom"));
	}
}
