/*
 * Drives the beach tutorial by dispatching the game's static signals directly (bobber landing,
 * reel-in done, fish events, catches, catch display hide, tension meter) and stepping frames in
 * between, then reads the dialog text, its image name and the quest state. Beach builds the scene
 * at a chosen quest state, with or without a Tutorial. The constructor seeds Unity's random
 * generator and records every tutorial state change in order in steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
	readonly List<TutorialStateType> steps = new List<TutorialStateType>();
	AggregationOfFish lake;
	Tutorial tutorial;
	Quest quest;

	public TutorialTests()
	{
		// A fixed seed makes Unity's random draws the same on each run.
		UnityEngine.Random.InitState(5);
		// The listener appends each state as it is signalled, so the first test can compare the
		// whole sequence, repeats included.
		Tutorial.StateChangeSignal.AddListener(step => steps.Add(step));
	}

	// The beach of OceanLake01 at a quest state: fish and gear registries, the lake, and with a
	// tutorial its dialog window prefab (Dialog, TutorialDialog, text, image) and target area.
	void Beach(string state, bool withTutorial, string scene = "OceanLake01")
	{
		SceneManager.LoadScene(scene);
		Frames();
		Service<InventoryManager>().InitializeInventory(null);
		quest = Service<Quest>();
		quest.InitializeQuest(new Session { QuestState = quest.GetStateFromId(state) });

		Registries();

		GameObject fishes = new GameObject("Fishes");
		// Centred at z 8 and scaled 10 in x and z, the lake covers the same square as the swim
		// polygon below, x -5 to 5 and z 3 to 13.
		fishes.transform.position = new Vector3(0f, 0f, 8f);
		fishes.transform.localScale = new Vector3(10f, 1f, 10f);
		fishes.AddComponent<MeshRenderer>();
		lake = fishes.AddComponent<AggregationOfFish>();
		lake.fishRoot = new GameObject("FishRoot");
		// One polygon serves both as the swim bounds and as the escape area.
		lake.swimBoundaries = lake.escapeArea = new GameObject("SwimArea").AddComponent<FlatPolygon>();
		lake.swimBoundaries.points = new[] { new Vector2(-5f, 3f), new Vector2(5f, 3f), new Vector2(5f, 13f), new Vector2(-5f, 13f) };
		if (!withTutorial)
			return;

		GameObject window = Prefab("TutorialDialog", null, typeof(Dialog), typeof(TutorialDialog));
		Prefab("Text", window, typeof(Text));
		window.GetComponent<TutorialDialog>().imageArea = Prefab("Image", window, typeof(Image)).GetComponent<Image>();
		GameObject target = Prefab("TargetArea", null, typeof(MeshRenderer));
		target.transform.localScale = new Vector3(3f, 3f, 3f);

		GameObject go = new GameObject("Tutorial");
		// Kept inactive until its prefabs, camera and reels are assigned, so that Unity runs the
		// component's Awake and OnEnable only with every field set.
		go.SetActive(false);
		tutorial = go.AddComponent<Tutorial>();
		tutorial.TutorialDialogPrefab = window;
		tutorial.TargetAreaPrefab = target;
		tutorial.centerCamera = new GameObject("CenterCamera").AddComponent<Camera>();
		tutorial.centerCamera.transform.position = new Vector3(0f, 1.6f, -2f);
		// Seven one-sprite reels named Reel0 to Reel6 let Says() show which reel the dialog
		// picked, for example [Reel1] for reeling in.
		Sprite[][] reels = new Sprite[7][];
		for (int i = 0; i < reels.Length; i++)
			reels[i] = new[] { new Sprite { name = "Reel" + i } };
		tutorial.throwImageReel = reels[0];
		tutorial.reelInImageReel = reels[1];
		tutorial.fishAttractionReel = reels[2];
		tutorial.fishHookReel = reels[3];
		tutorial.fishGotAwayImageReel = reels[4];
		tutorial.catchOneImageReel = reels[5];
		tutorial.fishForMoneyImageReel = reels[6];
		go.SetActive(true);
		Frames(3);
	}

	// What the dialog window says, with the image it shows, or null while it is hidden.
	string Says()
	{
		TutorialDialog window = tutorial.GetComponentInChildren<TutorialDialog>();
		// When a window exists, the result joins its text and the image sprite name, as in "...
		// [Reel0]".
		return window == null ? null : window.GetComponentInChildren<Text>().text + " [" + window.imageArea.sprite.name + "]";
	}

	static void BobberLands(float x, float y, float z)
	{
		GameObject bobber = new GameObject("Bobber");
		bobber.transform.position = new Vector3(x, y, z);
		Bobber.bobberHitWaterSignal.Dispatch(bobber);
		// Two frames let the tutorial react before the caller reads the dialog.
		Frames(2);
	}

	// As SinkerCasting lands a fish and the catch display credits its worth and is closed with Keep.
	void Catch(Fish fish)
	{
		SinkerCasting.CatchFishSignal.Dispatch(fish);
		Service<InventoryManager>().Inventory.AddFishWorth(fish.FishData);
		CatchDisplay.CatchDisplaySignal.Dispatch(CatchDisplayEventType.Hide);
		Frames(2);
	}

	[Fact]
	public void BeachTutorialLeadsThroughEachStepToTheNextQuestState()
	{
		Beach("Tutorial01", true);
		Assert.Equal("Aim at the target area on the water and press the touchpad to cast. [Reel0]", Says());

		// This landing at x 4 misses the target. ReelInDoneSignal then sends the tutorial back to
		// the throw step.
		BobberLands(4f, 0f, 9f);
		Assert.Equal("You missed the target. Hold the touchpad to reel in, then try again. [Reel1]", Says());
		FishingLine.ReelInDoneSignal.Dispatch(false);
		Frames(2);
		Assert.Equal("Aim at the target area on the water and press the touchpad to cast. [Reel0]", Says());

		BobberLands(0.3f, 0f, 9f);
		Assert.Equal("Nice cast! Now wait for a fish to find your bait. [Reel2]", Says());
		Fish fish = lake.Fishes.Single().fish;
		Assert.Equal(FishType.MandarinTang, fish.FishData.fishType);
		// Distances are taken at the fish's own height, so only horizontal movement counts; over
		// 30 frames the fish must move closer to where the bobber landed.
		float distance = Vector3.Distance(fish.transform.position, new Vector3(0.3f, fish.transform.position.y, 9f));
		Frames(30);
		Assert.True(Vector3.Distance(fish.transform.position, new Vector3(0.3f, fish.transform.position.y, 9f)) < distance);

		FishBehavior.FishSignal.Dispatch(FishEventType.Nibble, fish);
		Assert.Equal("A fish is nibbling. Wait for it... [Reel2]", Says());
		FishBehavior.FishSignal.Dispatch(FishEventType.Hook, fish);
		// The Hook text needs a frame to appear, while the Nibble text is there at once.
		Frames(1);
		Assert.Equal("It bit! Press the touchpad now! [Reel3]", Says());
		FishBehavior.FishSignal.Dispatch(FishEventType.CaptureBegin, fish);
		Frames(2);
		Assert.Equal("Hold the touchpad to reel in. Let go when the line gets too tight. [Reel1]", Says());
		Catch(fish);

		Assert.Equal("Tutorial02", quest.CurrentState.Id);
		Assert.Equal("Well done! Now catch a fish all by yourself. [Reel5]", Says());
		Frames(10);
		Catch(lake.Fishes.First().fish);
		Assert.Equal("Tutorial03", quest.CurrentState.Id);
		Assert.Equal("Fish are worth coins. Keep fishing until you have 30 coins. [Reel6]", Says());

		// Catches go on, up to 20, only while the quest stays at Tutorial03.
		for (int i = 0; i < 20 && quest.CurrentState.Id == "Tutorial03"; i++)
		{
			Frames(10);
			Catch(lake.Fishes.First().fish);
		}
		Assert.Equal("Intro03", quest.CurrentState.Id);
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.Contains(Location.Shop01, Service<InventoryManager>().Inventory.Licenses);
		// Nibble, Hook and CaptureBegin add no steps of their own; the sequence goes
		// WaitForAttraction to FishFight, and the missed cast gives FailReelin followed by a
		// second Throw.
		Assert.Equal(new[] { TutorialStateType.Throw, TutorialStateType.FailReelin, TutorialStateType.Throw, TutorialStateType.WaitForAttraction,
			TutorialStateType.FishFight, TutorialStateType.CatchFishByYourSelf, TutorialStateType.CatchFishForMoney, TutorialStateType.End }, steps);
	}

	/// <summary>
	/// A bobber 2 units high at (0.3, 9) counts like one on the water, and (1.7, 10.4) still
	/// counts, but (0.3, 11) is a miss.
	/// </summary>
	[Theory]
	[InlineData(0.3f, 2f, 9f, "Nice cast! Now wait for a fish to find your bait. [Reel2]")]
	[InlineData(1.7f, 0f, 10.4f, "Nice cast! Now wait for a fish to find your bait. [Reel2]")]
	[InlineData(0.3f, 0f, 11f, "You missed the target. Hold the touchpad to reel in, then try again. [Reel1]")]
	public void ThrowCountsWhenTheBobberLandsOverTheTargetAreaWhateverItsHeight(float x, float y, float z, string said)
	{
		Beach("Tutorial01", true);
		BobberLands(x, y, z);
		Assert.Equal(said, Says());
	}

	[Theory]
	[InlineData("Tutorial02")]
	[InlineData("Tutorial03")]
	public void OwnCatchStepsExplainABrokenLineAndClearTheirDialogOnceFishing(string state)
	{
		Beach(state, true);
		Assert.NotNull(Says());
		BobberLands(0f, 0f, 5f);
		// After a cast and 100 frames of 0.03f, the step's opening dialog is gone.
		Frames(100, 0.03f);
		Assert.Null(Says());

		TensionMeter.TensionMeterSignal.Dispatch(TensionMeter.TensionMeterEventType.Full);
		Frames(2);
		Assert.Equal("The line broke! Let go of the touchpad when the tension meter fills up. [Reel4]", Says());
		// The broken-line message is still shown after nine frames of 1f and is gone after two
		// more.
		Frames(9, 1f);
		Assert.NotNull(Says());
		Frames(2, 1f);
		Assert.Null(Says());
	}

	/// <summary>
	/// Tutorial01 stays put for a Clownfish, or for a MandarinTang in Swamp_01. At Tutorial03 the
	/// quest stays with 24 coins before the catch but moves on with 25. Without a tutorial it moves
	/// on to Intro02, not Intro03.
	/// </summary>
	[Theory]
	[InlineData("Tutorial01", FishType.Clownfish, "OceanLake01", 0, "Tutorial01")]
	[InlineData("Tutorial01", FishType.MandarinTang, "Swamp_01", 0, "Tutorial01")]
	[InlineData("Tutorial02", FishType.Clownfish, "OceanLake01", 0, "Tutorial03")]
	[InlineData("Tutorial03", FishType.Clownfish, "OceanLake01", 24, "Tutorial03")]
	[InlineData("Tutorial03", FishType.Clownfish, "OceanLake01", 25, "Intro02")]
	public void EachStepAdvancesOnlyOnItsOwnCatch(string state, FishType type, string scene, int money, string next)
	{
		Beach(state, false, scene);
		Service<InventoryManager>().Inventory.Money = money;
		// The frame lets the scene settle with the set money before a fish is spawned.
		Frames(1);
		FishBehavior fish = lake.SpawnFish(type, new Vector3(0f, 0f, 8f));
		// The fish is spawned at the lake centre and started normally, and is then caught straight
		// away, so only the catch itself can move the quest.
		fish.StartInNormalMode();
		Frames(1);
		Catch(fish.fish);
		Assert.Equal(next, quest.CurrentState.Id);
	}
}
