/*
 * Exercises debug-only components with the GameTest scene helpers, advancing simulated frames and
 * checking what each one leaves behind. The catch tests build a session with Scene and add Caught
 * as a listener on SinkerCasting.CatchFishSignal. They then create CatchDisplayDebug objects with
 * Trigger and compare the species and star and record text collected for each signal. The other
 * tests cover a gaze-selected toggle driven by the Space key, the label on each fish a small lake
 * spawns, and DestroyIfReleaseBuild removing its object along with a child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static CatchDisplayDebug.DebugNumStars;

// J28's debug views: the catch display trigger, the gaze toggler, the label over each fish, and
// the object a release build drops.
public class DebugTests : GameTest
{
	// A cheat session on OceanLake01 with the fish registry (one fish prefab for every species)
	// and the gear registry's baits.
	static Inventory Scene()
	{
		Service<GameSession>().CreateNewSession("OceanLake01", 0, true);
		Frames();
		Registries();
		return Service<InventoryManager>().Inventory;
	}

	/// <summary>
	/// Caught fills both lists in step, one entry each per catch signal; xUnit builds a new
	/// test-class instance for each test, so both lists start empty every time.
	/// </summary>
	readonly List<FishType> types = new List<FishType>();
	readonly List<string> caught = new List<string>();

	// What the catch display reads off a caught fish when the signal reaches it: stars and record.
	void Caught(Fish fish)
	{
		Inventory inventory = Service<InventoryManager>().Inventory;
		types.Add(fish.FishData.fishType);
		// Joins the star rating and the two record checks into a string such as "Two True True",
		// which the theory compares against the FishStar and bool names.
		caught.Add(fish.FishData.GetStarRating(fish.weight) + " " + inventory.HasRecord(fish) + " " + inventory.IsRecord(fish));
	}

	/// <summary>
	/// The test never calls the component directly; with debugShowAtStartup set, the catch is
	/// expected once frames run, and randomFish sets forceRandomizeFish so the component picks the
	/// species.
	/// </summary>
	static CatchDisplayDebug Trigger(FishType fish, CatchDisplayDebug.DebugNumStars stars, bool newRecord, bool randomFish = false)
	{
		CatchDisplayDebug debug = Make<CatchDisplayDebug>("CatchDisplayDebug");
		debug.debugShowAtStartup = true;
		debug.showFish = fish;
		debug.showNumStars = stars;
		debug.isNewRecord = newRecord;
		debug.forceRandomizeFish = randomFish;
		return debug;
	}

	/// <summary>
	/// The three rows work as follows. One with no record gives "One False False". Two with a
	/// seeded record of 12 and newRecord gives "Two True True". Three with newRecord false and no
	/// seeded record still expects HasRecord true and IsRecord false.
	/// </summary>
	[Theory]
	[InlineData(One, false, 0f, FishStar.One, false, false)]
	[InlineData(Two, true, 12f, FishStar.Two, true, true)]
	[InlineData(Three, false, 0f, FishStar.Three, true, false)]
	public void CatchDisplayDebugFiresTheCatchWithTheChosenStarsAndRecordState(CatchDisplayDebug.DebugNumStars stars, bool newRecord, float oldRecord,
		FishStar shownStars, bool hasRecord, bool isRecord)
	{
		Inventory inventory = Scene();
		// Seeds an existing AlligatorPerch record before the catch, only for rows with a positive
		// oldRecord.
		if (oldRecord > 0)
			inventory.FishRecords[FishType.AlligatorPerch] = oldRecord;
		SinkerCasting.CatchFishSignal.AddListener(Caught);
		Trigger(FishType.AlligatorPerch, stars, newRecord);
		// Nothing fires while the object is being created; the catch arrives only once frames run,
		// and two frames must deliver exactly one.
		Assert.Empty(caught);
		Frames(2);
		Assert.Equal(new[] { FishType.AlligatorPerch }, types);
		Assert.Equal(new[] { shownStars + " " + hasRecord + " " + isRecord }, caught);
	}

	[Fact]
	public void CatchDisplayDebugRandomFishIsAnEarlySpeciesButNeverTheGoldFish()
	{
		Scene();
		// A fixed seed makes the 60 random choices, and so the GlowstickTetra check, repeat on
		// every run.
		UnityEngine.Random.InitState(1);
		SinkerCasting.CatchFishSignal.AddListener(Caught);
		// TinyWhite is passed as the shown fish, yet the assertions only accept species from the
		// randomized range.
		for (int i = 0; i < 60; i++)
			Trigger(FishType.TinyWhite, Ranodomize, false, true);
		Frames(2);
		Assert.Equal(60, types.Count);
		// The range is by enum value, PunkPike through TrashBeercan2 inclusive; GoldFish must not
		// appear even if its value lies inside it.
		Assert.All(types, type => Assert.InRange((int)type, (int)FishType.PunkPike, (int)FishType.TrashBeercan2));
		Assert.DoesNotContain(FishType.GoldFish, types);
		Assert.Contains(FishType.GlowstickTetra, types);
	}

	[Fact]
	public void DebugTogglerFlipsItsTargetOnEachGazeSelectionWithoutLookingAway()
	{
		CrosshairTimer crosshair = Eyes();
		GameObject target = new GameObject("DebugPanel");
		GameObject button = new GameObject("DebugButton");
		button.AddComponent<BoxCollider>();
		DebugToggler toggler = button.AddComponent<DebugToggler>();
		toggler.ObjectToToggle = target;
		LookAt(crosshair, button);
		// The new target starts active, so the first selection must hide it and the second show it
		// again; each pass waits ten frames on the button, then holds Space for two.
		foreach (bool shown in new[] { false, true })
		{
			Frames(10);
			Input.SetKey(KeyCode.Space, true);
			Frames(2);
			Input.SetKey(KeyCode.Space, false);
			Assert.Equal(shown, target.activeSelf);
		}
		// The gaze stayed on the button throughout, so the crosshair must not end in its Leaving
		// state.
		Assert.NotEqual(CrosshairTimer.State.Leaving, crosshair.InteractionState);
	}

	[Fact]
	public void FishDebugLabelsEachSpawnedFishWithSpeciesAndStateFacingAwayFromTheCamera()
	{
		Scene();
		Camera camera = Make<Camera>("CenterCamera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 1.6f, 0f);
		GameObject label = Prefab("FishDebug", null, typeof(MeshRenderer), typeof(TextMesh), typeof(FishDebug));
		GameObject water = new GameObject("Fishes");
		water.transform.position = new Vector3(0f, 0f, 8f);
		// The water is centred at z 8 and scaled 6 by 6; the swim polygon below is a matching
		// square around the same centre, with corners at ±3.
		water.transform.localScale = new Vector3(6f, 1f, 6f);
		water.AddComponent<MeshRenderer>();
		AggregationOfFish lake = water.AddComponent<AggregationOfFish>();
		lake.fishRoot = new GameObject("FishRoot");
		lake.debugPrefab = label;
		lake.swimBoundaries = lake.escapeArea = new GameObject("SwimArea").AddComponent<FlatPolygon>();
		lake.swimBoundaries.transform.position = water.transform.position;
		lake.swimBoundaries.points = new[] { new Vector2(-3f, -3f), new Vector2(3f, -3f), new Vector2(3f, 3f), new Vector2(-3f, 3f) };
		// Twenty frames let the lake spawn its fish; the test expects eight, each with a label
		// made from debugPrefab.
		Frames(20);

		Assert.Equal(8, lake.Fishes.Count);
		foreach (FishBehavior fish in lake.Fishes)
		{
			FishDebug debug = fish.fish.GetComponentInChildren<FishDebug>();
			Assert.Same(fish, debug.behavior);
			Assert.Equal(fish.fish.FishData.name + "\nRoamingState", debug.GetComponent<TextMesh>().text);
			Vector3 away = (debug.transform.position - camera.transform.position).normalized;
			// Both vectors are unit length, so a distance under 0.01 means the label's forward
			// lies within about 0.57 degrees of the camera-to-label direction.
			Assert.True(Vector3.Distance(away, debug.transform.forward) < 0.01f);
		}
	}

	[Fact]
	public void DestroyIfReleaseBuildRemovesItsObjectWithItsChildren()
	{
		GameObject cheats = new GameObject("CheatPanel");
		GameObject child = new GameObject("CheatButton");
		child.transform.parent = cheats.transform;
		cheats.AddComponent<DestroyIfReleaseBuild>();
		Frames();
		// Assert.False uses the objects' bool conversion, which is false once they are destroyed;
		// one frame removes the parent and its child.
		Assert.False(cheats);
		Assert.False(child);
	}
}
