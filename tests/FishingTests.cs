using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BobberHintType;
using static FishEventType;

/// <summary>
/// A fishing scene on OceanLake01 as the inspector sets it up: fish and gear registries, the lake
/// with its areas around the cast spot, the rod RodAssembler builds, the catch display.
/// </summary>
public abstract class FishingScene : GameTest
{
	protected const float Dt = 0.02f;
	protected static readonly Vector3 Spot = new Vector3(0f, 0f, 8f);

	protected AggregationOfFish lake;
	protected RodAssembler rod;
	protected GameObject root;
	protected readonly List<FishEventType> fishEvents = new List<FishEventType>();
	protected readonly List<BobberHintType> hints = new List<BobberHintType>();
	protected readonly List<Fish> caught = new List<Fish>();
	protected readonly List<bool> reeledIn = new List<bool>();

	protected FishingScene()
	{
		UnityEngine.Random.InitState(11);
		GvrController.State = GvrConnectionState.Disconnected;
		FishBehavior.FishSignal.AddListener((type, fish) => fishEvents.Add(type));
		FishBehavior.BobberHintSignal.AddListener(hints.Add);
		SinkerCasting.CatchFishSignal.AddListener(caught.Add);
		FishingLine.ReelInDoneSignal.AddListener(reeledIn.Add);
	}

	// A new game at the given quest state with the given bait on, ten seconds after start (a fish
	// ignores lures in the first ten seconds after it last left a hook); registries and camera.
	protected Quest Game(string state, BaitType bait = BaitType.Bait1, float rareMultiplier = 1f)
	{
		Frames(1, 10f);
		Service<GameSession>().CreateNewSession("OceanLake01", 0, false);
		Frames();
		Quest quest = Service<Quest>();
		quest.InitializeQuest(new Session { QuestState = quest.GetStateFromId(state) });
		Service<InventoryManager>().Inventory.CurrentBait = bait;

		foreach (GearRegistry.BaitInfo info in Registries().baits)
			info.prefab.GetComponent<Bait>().rareFishMultiplier = rareMultiplier;

		root = new GameObject("GameRoot");
		Camera camera = new GameObject("CenterCamera").AddComponent<Camera>();
		camera.transform.parent = root.transform;
		camera.transform.position = new Vector3(0f, 1.6f, 0f);
		return quest;
	}

	// The fish of the scene's table swim in a square of the given size around the cast spot.
	protected void Lake(float size)
	{
		GameObject fishes = new GameObject("Fishes");
		fishes.transform.position = Spot;
		fishes.transform.localScale = new Vector3(size, 1f, size);
		fishes.AddComponent<MeshRenderer>();
		lake = fishes.AddComponent<AggregationOfFish>();
		lake.fishRoot = root;
		lake.swimBoundaries = Area("SwimArea", size);
		lake.escapeArea = Area("EscapeArea", 2 * size);
	}

	static FlatPolygon Area(string name, float size)
	{
		FlatPolygon area = new GameObject(name).AddComponent<FlatPolygon>();
		area.transform.position = Spot;
		float h = size / 2;
		area.points = new[] { new Vector2(-h, -h), new Vector2(h, -h), new Vector2(h, h), new Vector2(-h, h) };
		return area;
	}

	// The rod as RodAssembler builds it from the GearRegistry prefabs, the line on the rod tip,
	// Luring (started before the assembler, whose notification hands it the hook) and the input.
	protected void Rod(float tensionFillTime = 0.6f)
	{
		GameObject hint = Prefab("Hint", null, typeof(MeshRenderer), typeof(TextMesh), typeof(BobberHint));
		hint.GetComponent<MeshRenderer>().sharedMaterial = new Material();
		GameObject particles = Prefab("Particles", null, typeof(ParticleSystem));

		GameObject meter = Prefab("TensionMeter", null, typeof(MeshRenderer), typeof(TensionMeter));
		TensionMeter tension = meter.GetComponent<TensionMeter>();
		tension.fishTensionMultiplier = 1f;
		tension.fishTensionFillTime = tensionFillTime;
		tension.buildUp = Prefab("BuildUp", meter, typeof(MeshRenderer)).transform;
		tension.buildUp.GetComponent<MeshRenderer>().sharedMaterial = new Material();
		tension.buildUp.localScale = new Vector3(0f, 1f, 1f);
		tension.glow = Prefab("Glow", meter).transform;
		tension.bobberPin = Prefab("Pin", meter).transform;

		GameObject bobber = Prefab("Bobber1", null, typeof(MeshRenderer), typeof(Rigidbody), typeof(Buoyancy), typeof(Bobber), typeof(BobberHintSpawner));
		Bobber b = bobber.GetComponent<Bobber>();
		b.waterRingsPrefab = b.splashParticlesPrefab = b.waveParticlesPrefab = particles;
		b.tensionMeterPrefab = meter;
		b.exclamationMarkPrefab = Prefab("Exclamation", null, typeof(ExclamationMark));
		bobber.GetComponent<BobberHintSpawner>().bobberTooltipPrefab = hint;

		GameObject hook = Prefab("Hook", null, typeof(Rigidbody), typeof(SpringJoint), typeof(Hook));
		hook.GetComponent<SpringJoint>().maxDistance = 0.15f;
		hook.GetComponent<SpringJoint>().spring = 100f;
		hook.GetComponent<SpringJoint>().damper = 10f;
		GameObject marker = Prefab("AimMarker", null, typeof(MeshRenderer), typeof(AimMarker), typeof(AimHintSpawner));
		marker.GetComponent<AimHintSpawner>().bobberTooltipPrefab = hint;

		GearRegistry gear = GearRegistry.Instance;
		gear.rods = new[] { new GearRegistry.RodInfo { rodType = RodType.Rod1, Defualt = RodPrefab<SinkerCastingAdvanced>(marker), Spimple = RodPrefab<SinkerCasting>(marker) } };
		gear.bobbers = new[] { new GearRegistry.BobberInfo { bobberType = BobberType.Bobber1, prefab = bobber } };
		gear.reels = new[] { new GearRegistry.ReelInfo { reelType = ReelType.Reel1, prefab = Prefab("Reel1", null, typeof(Reel)) } };

		GameObject holder = new GameObject("RodHolder");
		holder.transform.parent = root.transform;
		holder.transform.position = new Vector3(0.25f, 1.2f, 0.2f);
		holder.AddComponent<RodRotator>();
		GameObject tip = new GameObject("RodTip");
		tip.transform.parent = holder.transform;
		tip.transform.localPosition = new Vector3(0f, 0f, 1.5f);
		tip.AddComponent<SpringJoint>();
		tip.AddComponent<FishingLine>().playerTranform = GameObject.Find("CenterCamera").transform;
		GameObject controller = new GameObject("RodPositionController");
		controller.AddComponent<RodPostionController>();

		new GameObject("Luring").AddComponent<Luring>().fishes = lake;
		rod = new GameObject("RodAssembler").AddComponent<RodAssembler>();
		rod.transform.parent = root.transform;
		rod.rodTip = tip;
		rod.rodHolder = holder;
		rod.centerCamera = GameObject.Find("CenterCamera").GetComponent<Camera>();
		rod.hookPrefab = hook;
		rod.rodPostionController = controller;
		new GameObject("Controller").AddComponent<InputManager>();
	}

	static GameObject RodPrefab<T>(GameObject marker) where T : SinkerCasting
	{
		GameObject rod = Prefab(typeof(T).Name, null, typeof(T), typeof(RodTilt), typeof(RodBend));
		rod.GetComponent<T>().targetMarketPrefab = marker;
		rod.GetComponent<RodBend>().firstJoint = Prefab("Joint0", rod).transform;
		return rod;
	}

	protected Hook Hook() { return rod.GetComponentInChildren<Hook>(true); }
	protected Bobber Bobber() { return rod.GetComponentInChildren<Bobber>(true); }

	// The moment a cast lands: line released, the bobber on the water at the spot, the hook below.
	protected void Cast()
	{
		rod.rodHolder.GetComponentInChildren<SinkerCasting>().currentState = SinkerCasting.FishingState.Casting;
		Service<FishingRodEvent>().Dispatch(FishingRodEventType.StartCasting);
		Service<FishingRodEvent>().Dispatch(FishingRodEventType.ReleaseLine);
		Bobber().transform.position = Spot;
		Hook().transform.position = Spot + new Vector3(0f, -0.15f, 0f);
		Bobber().GetComponent<Rigidbody>().velocity = Hook().GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	protected static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += Dt)
			Frames(1, Dt);
		return done();
	}

	protected static void Button(bool held)
	{
		Input.SetButton("Interact", held);
		Frames(1, Dt);
	}

	// A cast by swinging the controller: pressed, pulled back, swung forward and released.
	protected static void SwingCast()
	{
		GvrController.State = GvrConnectionState.Connected;
		Frames(60, Dt);
		Button(true);
		for (int i = -5; i <= 12; i++)
		{
			GvrController.Orientation = Quaternion.Euler(-100f + 5f * Mathf.Max(0, i), 0f, 0f);
			Button(i < 12);
		}
		GvrController.Orientation = Quaternion.identity;
		Frames(1, Dt);
		GvrController.State = GvrConnectionState.Disconnected;
	}

	protected string[] HintTexts()
	{
		return root.GetComponentsInChildren<BobberHint>().Select(h => h.GetComponent<TextMesh>().text).Where(t => t != "").ToArray();
	}

	// Fishing at the spot in Tutorial02 (six small fish around it) with the line out.
	protected void Fishing(float tensionFillTime = 0.6f)
	{
		Game("Tutorial02");
		Lake(1f);
		Rod(tensionFillTime);
		Frames(5, Dt);
		Cast();
	}

	// ... and a fish on the hook, struck in its hook window.
	protected void HookAFish(float tensionFillTime = 0.6f)
	{
		Fishing(tensionFillTime);
		Assert.True(Until(() => fishEvents.Contains(FishEventType.Hook), 20f));
		Button(true);
		Assert.Contains(CaptureBegin, fishEvents);
	}

	// The catch display prefab with its panel's children, spawned by a CatchDisplayHolder.
	protected static void Display(GameObject root)
	{
		GameObject panel = Prefab("CatchDisplay", null, typeof(CatchDisplay));
		GameObject canvas = Prefab("Canvas", panel, typeof(Canvas));
		GameObject progress = Prefab("MissionProgress", canvas, typeof(CatchDisplayMissionProgress));
		foreach (string card in new[] { "MissionCardTop", "MissionCardBottom" })
		{
			GameObject c = Prefab(card, progress, typeof(CatchDisplayMissionCard));
			Prefab("Headline", c, typeof(Text));
			Prefab("Label", c, typeof(Text));
			Prefab("Done", c);
		}
		Prefab("MissionLogButton", progress, typeof(ButtonEffect));
		foreach (string text in new[] { "TextFishName", "TextFishNameShadow", "HeadlineRecord", "TextRecordWeight", "TextWeight", "TextValue", "TextNewRecord", "TextBalance" })
			Prefab(text, canvas, typeof(Text));
		Prefab("Shine", canvas, typeof(Image), typeof(CatchDisplayBgRays));
		Prefab("ButtonKeep", canvas, typeof(ButtonEffect));
		for (int i = 1; i <= 3; i++)
		{
			Prefab("RecordStar" + i, canvas);
			Prefab("StarOutline" + i, panel);
			Prefab("Star" + i, panel, typeof(CatchDisplayStar));
			Prefab("ParticleStar" + i, panel, typeof(ParticleSystem));
		}
		Prefab("StarExplosion", panel, typeof(ParticleSystem));
		Prefab("FishHolder", panel, typeof(FishDisplay));
		GameObject holder = new GameObject("CatchDisplayHolder");
		holder.transform.parent = root.transform;
		holder.AddComponent<CatchDisplayHolder>().CatchDisplayPrefab = panel;
	}
}

public class FishingTests : FishingScene
{
	const string Common = "TrashBoot TrashBeercan1 TrashBeercan2 ParrotPerch TinyWhite ZebraTuna MandarinTang ChiliAnchovy Clownfish PickledHerring";

	[Fact]
	public void J5_LakeIsStockedFromTheSceneTableAndFishSwimInTheirArea()
	{
		Game("Tutorial02");
		Lake(6f);
		Frames(10, Dt);
		Assert.Equal(6, lake.Fishes.Count);
		Assert.All(lake.Fishes, f => Assert.Contains(f.fish.FishData.fishType, new[] { FishType.TinyWhite, FishType.MandarinTang, FishType.Clownfish }));
		Vector3[] start = lake.Fishes.Select(f => f.fish.transform.position).ToArray();
		Frames(500, Dt);
		Assert.All(lake.Fishes, f =>
		{
			Vector3 p = f.fish.transform.position - Spot;
			Assert.True(Mathf.Abs(p.x) < 3.5f && Mathf.Abs(p.z) < 3.5f && p.y < 0f);
		});
		Assert.NotEqual(start, lake.Fishes.Select(f => f.fish.transform.position));
	}

	[Theory]
	[InlineData("Tutorial01", 1f, 0, "")]
	[InlineData("SaveMoney01", 0f, 8, Common)]
	[InlineData("CleanBeach01", 0f, 10, Common)]
	public void StockFollowsTheQuestStateColumnAndRareFishTheBait(string state, float rareMultiplier, int count, string species)
	{
		Game(state, BaitType.Bait1, rareMultiplier);
		Lake(6f);
		Frames(20, Dt);
		Assert.Equal(count, lake.Fishes.Count);
		Assert.All(lake.Fishes, f => Assert.Contains(f.fish.FishData.fishType.ToString(), species.Split(' ')));
	}

	[Fact]
	public void EquippingABaitThatDrawsRareFishRestocksTheLake()
	{
		Game("SaveMoney01", BaitType.Bait1, 0f);
		Lake(6f);
		Frames(20, Dt);
		Assert.DoesNotContain(lake.Fishes, f => f.fish.FishData.fishRarity == FishRarity.Rare);
		foreach (GearRegistry.BaitInfo bait in GearRegistry.Instance.baits)
			bait.prefab.GetComponent<Bait>().rareFishMultiplier = bait.baitType == BaitType.Bait2 ? 20f : 0f;
		Service<InventoryManager>().Inventory.CurrentBait = BaitType.Bait2;
		InventoryGUI.equipBaitNotification.Dispatch(BaitType.Bait2);
		Frames(20, Dt);
		Assert.Equal(8, lake.Fishes.Count);
		Assert.Contains(lake.Fishes, f => f.fish.FishData.fishRarity == FishRarity.Rare);
	}

	[Fact]
	public void J6_AFishNearTheHookApproachesNibblesAndIsHookedWhenStruckInTime()
	{
		HookAFish();
		Assert.Equal(new[] { Approach, Nibble, FishEventType.Hook, CaptureBegin, CaptureStruggle }, fishEvents.Distinct());
		Assert.NotNull(Hook().HookedFish);
		Assert.Empty(hints);
	}

	[Theory]
	[InlineData(true, tooEarly, "Too early!")]
	[InlineData(false, tooLate, "Too late!")]
	public void StrikingOutsideTheHookWindowLosesTheFishWithItsHint(bool whileNibbling, BobberHintType hint, string text)
	{
		Fishing();
		Assert.True(Until(() => fishEvents.Contains(Nibble), 20f));
		FishBehavior nibbler = Hook().Baitee;
		if (whileNibbling)
			InputManager.InputSignal.Dispatch(InputType.KeyDown);
		Assert.True(Until(() => fishEvents.Contains(MoveAwayFromSinker), 10f));
		Assert.DoesNotContain(CaptureBegin, fishEvents);
		Assert.Equal(new[] { hint }, hints);
		Assert.NotSame(nibbler, Hook().Baitee);
		Frames(25, Dt);
		Assert.Equal(new[] { text }, HintTexts());
	}

	// A fish that comes to or bites the hook while the empty line is reeled in (a held button makes
	// no strike) lets go when the bobber comes close to the rod and the final pull starts, and no
	// longer holds the hook where it bit.
	[Theory]
	[InlineData(Approach)]
	[InlineData(Nibble)]
	[InlineData(FishEventType.Hook)]
	public void AFishBitingDuringAnEmptyReelInLetsGoAtTheFinalPull(FishEventType bite)
	{
		Fishing();
		SinkerCasting casting = rod.rodHolder.GetComponentInChildren<SinkerCasting>();
		Assert.True(Until(() => casting.currentState == SinkerCasting.FishingState.InWater, 5f));
		Button(true);
		Assert.True(Until(() => fishEvents.Contains(bite), 20f));
		Bobber().transform.position = rod.rodTip.transform.position + new Vector3(0f, -1.2f, 1f);
		Assert.True(Until(() => reeledIn.Count > 0, 2f));
		Frames(10, Dt);
		Assert.Equal(new[] { false }, reeledIn);
		Assert.Equal(MoveAwayFromSinker, fishEvents.Last());
		Assert.Null(Hook().Baitee);
		Assert.InRange(Vector3.Distance(Hook().transform.position, Bobber().transform.position), 0f, 0.5f);
	}

	// Swimming across the hook just outside its nibble distance, a lured small fish (the fastest to
	// the hook) turns in, its turning circle being smaller than that distance, rather than circling.
	[Fact]
	public void ALuredFishPassingTheHookTurnsInAndNibbles()
	{
		Fishing();
		Frames(2, Dt);
		FishBehavior fish = lake.SpawnFish(FishType.TinyWhite, Spot + new Vector3(0f, 0f, 0.42f));
		fish.fish.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		fish.StartInNormalMode();
		fish.Lure(Hook());
		Assert.True(Until(() => fishEvents.Contains(Nibble), 5f));
	}

	// As a new player tries it: a cast by swinging the controller, Interact pressed at the bite and
	// then held through the fish's struggles (the meter fills and the line breaks), held only while
	// the fish tires (it comes in to the rod and is landed) or let go (after five idle seconds the
	// fish swims off).
	[Theory]
	[InlineData(true, true, 0.9f, 0.98f, "The line broke!")]
	[InlineData(false, true, 0.1f, 0.5f, null)]
	[InlineData(false, false, 0f, 0.1f, "Keep reeling!")]
	public void J7_ReelingAgainstTheTensionLandsTheFishOrLosesIt(bool whileStruggling, bool whileTired, float tensionFrom, float tensionTo, string text)
	{
		Game("Tutorial02");
		Lake(10f);
		Rod(0.1f);
		GearRegistry.Instance.rods[0].Defualt.GetComponent<SinkerCastingAdvanced>().avrageCount = 5;
		SwingCast();
		Assert.True(Until(() => fishEvents.Contains(FishEventType.Hook), 30f));

		float struck = Time.time, maxTension = 0f;
		Button(true);
		Fish fish = Hook().HookedFish.fish;
		Assert.True(Until(() =>
		{
			Input.SetButton("Interact", fishEvents.Last() == CaptureStruggle ? whileStruggling : whileTired);
			TensionMeter meter = Bobber().GetComponentInChildren<TensionMeter>();
			maxTension = Mathf.Max(maxTension, meter == null ? 0f : meter.buildUp.localScale.x);
			return caught.Count > 0 || fishEvents.Contains(EscapeHook);
		}, 20f));
		Assert.InRange(maxTension, tensionFrom, tensionTo);
		if (text == null)
		{
			Assert.Equal(new[] { true }, reeledIn);
			Assert.Equal(new[] { CaptureEnd, PullUpFromWater }, fishEvents.SkipWhile(e => e != CaptureEnd));
			Assert.Equal(new[] { fish }, caught);
			Assert.Empty(hints);
			return;
		}
		if (!whileTired)
			Assert.InRange(Time.time - struck, 5f, 5.2f);
		Assert.Null(Hook().HookedFish);
		Frames(5, Dt);
		Assert.Null(Bobber().GetComponentInChildren<TensionMeter>());
		Assert.Equal(new[] { text }, HintTexts());
	}

	// A big fish far out, reeled without a pause through its struggles (over five seconds of them in
	// all) on a rod whose meter fills slowly, is landed and not let go as idle.
	[Fact]
	public void AFishReeledThroughLongStrugglesIsLandedNotLetGoAsIdle()
	{
		Fishing(1.5f);
		Vector3 far = new Vector3(0f, 0f, 24f);
		Bobber().transform.position = far;
		Hook().transform.position = far + new Vector3(0f, -0.15f, 0f);
		Frames(2, Dt);
		FishBehavior behavior = lake.SpawnFish(FishType.HodRodCuda, far + new Vector3(0f, 0f, 0.42f));
		behavior.StartInNormalMode();
		behavior.Lure(Hook());
		Assert.True(Until(() => fishEvents.Contains(FishEventType.Hook), 20f));
		behavior.fish.weight = 12f;
		Button(true);
		float struggling = 0f;
		Assert.True(Until(() =>
		{
			struggling += fishEvents.Last() == CaptureStruggle ? Dt : 0f;
			return caught.Count > 0 || fishEvents.Contains(EscapeHook);
		}, 40f));
		Assert.InRange(struggling, 5f, 10f);
		Assert.Equal(new[] { behavior.fish }, caught);
		Assert.Empty(hints);
	}

	// The first cast falls short of the fish and is reeled in with the button held past the end, so
	// that the release, coming with the rod back at aiming, stops nothing; the reeling still ends,
	// and a fish hooked after a second, longer cast and left unreeled gets the reminder.
	[Fact]
	public void AFishLeftUnreeledAfterAReelInHeldToItsEndGetsTheReminder()
	{
		Game("Tutorial02");
		Lake(1f);
		Rod();
		new GameObject("BobberHintLogic").AddComponent<BobberHintLogic>();
		GearRegistry.Instance.rods[0].Defualt.GetComponent<SinkerCastingAdvanced>().avrageCount = 5;
		GearRegistry.Instance.bobbers[0].prefab.GetComponent<Bobber>().hookedLengthMultiplier = 3f;
		SwingCast();
		SinkerCasting casting = rod.rodHolder.GetComponentInChildren<SinkerCasting>();
		Assert.True(Until(() => casting.currentState == SinkerCasting.FishingState.InWater, 5f));
		Button(true);
		Assert.True(Until(() => reeledIn.Count > 0, 20f));
		Button(false);
		GvrController.Orientation = Quaternion.Euler(-20f, 0f, 0f);
		SwingCast();
		Assert.True(Until(() => fishEvents.Contains(FishEventType.Hook), 30f));
		Frames(130, Dt);
		Assert.Equal(new[] { reelInReminder }, hints);
	}

	[Fact]
	public void J8_ALandedFishIsHandedOnToQuestBaitLakeAndCatchDisplay()
	{
		Quest quest = Game("Tutorial02", BaitType.Bait1QuestUpgrade);
		Lake(6f);
		Rod();
		Display(root);
		FishODexSpawner spawner = OpenAndClosePhone();
		Frames(10, Dt);
		FishBehavior behavior = lake.Fishes[0];
		FishBehavior[] stocked = lake.Fishes.ToArray();
		Hook().Allocate(behavior);
		Hook().HookFish();
		FishingLine.ReelInDoneSignal.Dispatch(true);
		Frames(50, Dt);
		Assert.Empty(caught);
		// The phone waits until the fish is handed over.
		Select(spawner);
		Assert.Null(UnityEngine.Object.FindObjectOfType<FishODex>());
		Frames(20, Dt);
		Assert.Equal(new[] { behavior.fish }, caught);
		Assert.False(behavior.fish.gameObject.activeSelf);
		Assert.Null(Hook().HookedFish);
		Assert.Equal(1, quest.CurrentState.Condition.CurrentProgress);
		Inventory inventory = Service<InventoryManager>().Inventory;
		Assert.Equal(0, inventory.Baits[BaitType.Bait1QuestUpgrade]);
		Assert.Equal(BaitType.Bait1, inventory.CurrentBait);
		Assert.Equal(behavior.fish.FishData.worth, inventory.Money);
		Assert.True(UnityEngine.Object.FindObjectOfType<CatchDisplay>() != null);
		Assert.DoesNotContain(behavior, lake.Fishes);
		// The used-up bait fell back to the default bait as an equip does, so the lake is restocked.
		Assert.Empty(lake.Fishes.Intersect(stocked));
		Assert.Equal(6, lake.Fishes.Count);
	}

	[Fact]
	public void J10_TimingHintsShowTheirLocalisedTextOverBobberAndAimMarker()
	{
		Game("Tutorial02");
		Rod();
		Frames(5, Dt);
		Vector3 bobber = Bobber().transform.position;
		FishBehavior.BobberHintSignal.Dispatch(lineBreak);
		BobberHint shown = root.GetComponentsInChildren<BobberHint>().Single();
		Assert.Equal("The line broke!", shown.GetComponent<TextMesh>().text);
		Assert.True(Vector3.Distance(new Vector3(bobber.x, 0.3f, bobber.z), shown.transform.position) < 0.001f);
		FishBehavior.BobberHintSignal.Dispatch(castTooEarly);
		Frames(30, Dt);
		Assert.Equal(new[] { "The line broke!", "Released too early!" }, HintTexts());
		// Each hint fades on its own copy of the font's material.
		Assert.Equal(2, root.GetComponentsInChildren<BobberHint>().Where(h => h.GetComponent<TextMesh>().text != "").Select(h => h.GetComponent<Renderer>().material.color.a).Distinct().Count());
		Vector3 marker = root.transform.Find("AimMarker(Clone)").position;
		shown = root.GetComponentsInChildren<BobberHint>().Single(h => h.GetComponent<TextMesh>().text == "Released too early!");
		Assert.True(Mathf.Abs(marker.x - shown.transform.position.x) + Mathf.Abs(marker.z - shown.transform.position.z) < 0.001f);
		Frames(200, Dt);
		Assert.Empty(root.GetComponentsInChildren<BobberHint>());
	}
}
