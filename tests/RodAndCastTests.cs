/*
 * Builds a fishing scene by hand and plays it through the Daydream controller's orientation and
 * the Interact button. The tests check the rod the assembler builds, click and gesture casting,
 * blocking by aim bounds and gaze, hiding the rod, and bait use. Each test calls Scene first.
 * Scene starts a session, advances the quest, sets the casting mode, builds the gear prefabs, the
 * GearRegistry and the rod hierarchy, then subscribes the recorder lists and runs 60 frames. Input
 * is read per frame, so every orientation or button change is followed by frames. Dispose puts the
 * static controller state back to disconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class RodAndCastTests : GameTest, IDisposable
{
	RodAssembler assembler;
	GameObject holder, tip;
	/// <summary>
	/// Recorders filled by the listeners Scene adds; each test instance starts with them empty.
	/// </summary>
	readonly List<FishingRodEventType> rodEvents = new List<FishingRodEventType>();
	readonly List<FishingRodSoundEventType> sounds = new List<FishingRodSoundEventType>();
	readonly List<BobberHintType> hints = new List<BobberHintType>();
	readonly List<GameObject> splashes = new List<GameObject>();

	// A fishing scene as the inspector sets it up: gear prefabs in the GearRegistry, the rod's
	// holder and tip under the position controller, the camera, the assembler and the input manager.
	void Scene(bool simpleCasting, string state = "Intro02")
	{
		GameSession session = Service<GameSession>();
		session.CreateNewSession("OceanLake01", 0, false);
		Frames();
		Quest quest = Service<Quest>();
		// Steps the quest forward until the wanted state; the id must be reachable by
		// GoToNextState from the start.
		while (quest.CurrentState.Id != state)
			quest.GoToNextState();
		session.SetCastingModeSimple(simpleCasting);
		// Connected with identity orientation, so aiming starts straight ahead.
		GvrController.State = GvrConnectionState.Connected;
		GvrController.Orientation = Quaternion.identity;

		GameObject particles = FrameLoop.Prefab("Particles");
		particles.AddComponent<ParticleSystem>();
		GameObject bobber = FrameLoop.Prefab("Bobber1");
		bobber.AddComponent<MeshRenderer>();
		bobber.AddComponent<Rigidbody>();
		bobber.AddComponent<Buoyancy>();
		global::Bobber b = bobber.AddComponent<global::Bobber>();
		// All three particle prefabs of the bobber share one object.
		b.waterRingsPrefab = b.splashParticlesPrefab = b.waveParticlesPrefab = particles;
		GameObject hook = FrameLoop.Prefab("Hook");
		hook.AddComponent<Rigidbody>();
		hook.AddComponent<SpringJoint>().maxDistance = 0.15f;
		hook.AddComponent<global::Hook>();
		GameObject marker = FrameLoop.Prefab("AimMarker");
		marker.AddComponent<MeshRenderer>();
		marker.AddComponent<AimMarker>().tutorialArrowPrefab = FrameLoop.Prefab("TutorialArrow");
		GameObject reel = FrameLoop.Prefab("Reel1");
		reel.AddComponent<Reel>();

		GameObject registry = new GameObject("GearRegistry");
		// Kept inactive while its arrays are filled, so its Awake, which Unity defers on an
		// inactive object, runs only once they are set.
		registry.SetActive(false);
		GearRegistry gear = registry.AddComponent<GearRegistry>();
		// Defualt gets the rod with SinkerCastingAdvanced and Spimple the one with plain
		// SinkerCasting.
		gear.rods = new[] { new GearRegistry.RodInfo { rodType = RodType.Rod1, Defualt = Rod(marker, false), Spimple = Rod(marker, true) } };
		gear.bobbers = new[] { new GearRegistry.BobberInfo { bobberType = BobberType.Bobber1, prefab = bobber } };
		gear.reels = new[] { new GearRegistry.ReelInfo { reelType = ReelType.Reel1, prefab = reel } };
		gear.baits = new[] { Bait(BaitType.Bait1), Bait(BaitType.Bait2) };
		registry.SetActive(true);

		GameObject root = new GameObject("GameRoot");
		Camera camera = new GameObject("CenterCamera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.transform.parent = root.transform;
		camera.transform.position = new Vector3(0f, 1.6f, 0f);
		GameObject controller = new GameObject("RodPositionController");
		controller.transform.parent = root.transform;
		controller.AddComponent<RodPostionController>().offset = new Vector3(0.25f, 1.2f, 0.2f);
		holder = new GameObject("RodHolder");
		holder.transform.parent = controller.transform;
		holder.AddComponent<RodHolder>();
		holder.AddComponent<RodRotator>();
		tip = new GameObject("RodTip");
		tip.transform.parent = holder.transform;
		// The tip sits 1.5 units ahead of the holder; the tests later expect its spring joint to
		// be connected to the bobber's Rigidbody.
		tip.transform.localPosition = new Vector3(0f, 0f, 1.5f);
		tip.AddComponent<SpringJoint>().maxDistance = 0.15f;
		tip.GetComponent<SpringJoint>().spring = 100f;
		tip.AddComponent<FishingLine>().playerTranform = camera.transform;
		tip.AddComponent<RodSwosh>();

		assembler = new GameObject("RodAssembler").AddComponent<RodAssembler>();
		assembler.transform.parent = root.transform;
		assembler.rodTip = tip;
		assembler.rodHolder = holder;
		assembler.centerCamera = camera;
		assembler.hookPrefab = hook;
		assembler.rodPostionController = controller;
		new GameObject("Controller").AddComponent<InputManagerDayDream>();

		Service<FishingRodEvent>().AddListener(rodEvents.Add);
		SinkerCasting.FishingRodSoundSignal.AddListener(sounds.Add);
		FishBehavior.BobberHintSignal.AddListener(hints.Add);
		global::Bobber.bobberHitWaterSignal.AddListener(splashes.Add);
		// Sixty frames let the assembler build the rod and let the bobber come to hang from the
		// tip.
		Frames(60);
	}

	public void Dispose()
	{
		// GvrController state is static, so it is reset here for the tests that follow.
		GvrController.State = GvrConnectionState.Disconnected;
		GvrController.Orientation = Quaternion.identity;
	}

	static GameObject Rod(GameObject marker, bool simple)
	{
		GameObject rod = FrameLoop.Prefab(simple ? "RodSimple" : "Rod");
		// The simple rod gets plain SinkerCasting, and the other gets SinkerCastingAdvanced with
		// avrageCount 5.
		SinkerCasting casting = simple ? rod.AddComponent<SinkerCasting>() : rod.AddComponent<SinkerCastingAdvanced>();
		casting.targetMarketPrefab = marker;
		if (!simple)
			((SinkerCastingAdvanced)casting).avrageCount = 5;
		RodFader fader = rod.AddComponent<RodFader>();
		fader.opaqueMaterial = new Material();
		fader.transparentMaterial = new Material();
		// Joint0 with its child Joint1 gives RodBend a chain starting at firstJoint.
		GameObject joint = new GameObject("Joint0");
		joint.transform.parent = rod.transform;
		new GameObject("Joint1").transform.parent = joint.transform;
		rod.AddComponent<RodBend>().firstJoint = joint.transform;
		rod.AddComponent<RodTilt>();
		new GameObject("Skin").transform.parent = rod.transform;
		// The skin starts with the fader's opaque material, which the hide test compares by
		// reference.
		rod.transform.Find("Skin").gameObject.AddComponent<SkinnedMeshRenderer>().material = fader.opaqueMaterial;
		return rod;
	}

	static GearRegistry.BaitInfo Bait(BaitType type)
	{
		// The prefab is named after the enum, so an equipped clone is named like "Bait2(Clone)",
		// as the tests assert.
		GameObject bait = FrameLoop.Prefab(type.ToString());
		bait.AddComponent<MeshRenderer>();
		bait.AddComponent<Bait>();
		return new GearRegistry.BaitInfo { baitType = type, prefab = bait };
	}

	/// <summary>
	/// Lookups include inactive objects, since the rod is deactivated while hidden.
	/// </summary>
	SinkerCasting Rod() { return holder.GetComponentInChildren<SinkerCasting>(true); }
	global::Hook Hook() { return assembler.GetComponentInChildren<global::Hook>(true); }
	GameObject Bobber() { return assembler.GetComponentInChildren<global::Bobber>(true).gameObject; }

	static void Aim(float pitch, float yaw)
	{
		// Pitch is negated because a positive rotation about X tilts the forward axis down, so
		// Aim(10, 0) points 10 degrees up and Aim(-30, 0) points 30 degrees down.
		GvrController.Orientation = Quaternion.Euler(-pitch, yaw, 0f);
		Frames(60);
	}

	static void Button(bool down, int frames = 1)
	{
		Input.SetButton("Interact", down);
		Frames(frames);
	}

	// Presses at the aim, pulls the rod back past the charge angle, swings it forward to the release
	// pitch over the given frames and lets go.
	static void GestureCast(bool charge, int swingFrames, float releasePitch)
	{
		Aim(0f, 0f);
		Button(true);
		// A charged gesture starts from 100 degrees, past vertical; an uncharged one starts from
		// 60.
		float from = charge ? 100f : 60f;
		GvrController.Orientation = Quaternion.Euler(-from, 0f, 0f);
		Frames(5);
		// Pitch moves linearly from the start to releasePitch. Charged, with 12 frames and a
		// release at 40, it gives 95, 90, ... 40, five degrees a frame. With 0 frames the loop is
		// skipped and the button is released at the start pitch.
		for (int i = 1; i <= swingFrames; i++)
		{
			GvrController.Orientation = Quaternion.Euler(-(from + (releasePitch - from) * i / swingFrames), 0f, 0f);
			Frames(1);
		}
		// Then 180 frames give the bobber time to fly and land.
		Button(false, 180);
	}

	[Fact]
	public void RodAssemblerJoinsTheEquippedGearAndRebuildsItOnBaitAndModeChange()
	{
		Scene(false);
		SinkerCasting rod = Rod();
		global::Hook hook = Hook();
		Assert.IsType<SinkerCastingAdvanced>(rod);
		Assert.Same(holder.transform, rod.transform.parent);
		Assert.Same(holder.transform.parent.GetComponent<RodPostionController>(), rod.positionController);
		Assert.Same(hook, rod.hook);
		Assert.NotNull(rod.GetComponentInChildren<Reel>());
		Assert.Same(Bobber().GetComponent<Rigidbody>(), tip.GetComponent<SpringJoint>().connectedBody);
		Assert.Same(Bobber().GetComponent<Rigidbody>(), hook.GetComponent<SpringJoint>().connectedBody);
		// The bait is the hook's first child.
		Assert.Same(hook.GetComponentInChildren<Bait>(), hook.transform.GetChild(0).GetComponent<Bait>());
		Assert.Equal(SinkerCasting.FishingState.Aiming, rod.currentState);
		Assert.True(Bobber().transform.position.y > 0.5f, "the bobber hangs from the rod tip");

		InventoryGUI.equipBaitNotification.Dispatch(BaitType.Bait2);
		Frames(1);
		Assert.Equal("Bait2(Clone)", hook.GetComponentInChildren<Bait>().name);
		// After the swap, the first renderer found under the hook is disabled.
		Assert.False(hook.GetComponentInChildren<MeshRenderer>().enabled);

		Service<GameSession>().SetCastingModeSimple(true);
		// Switching to simple casting rebuilds the rod: afterwards exactly one SinkerCasting
		// remains, of the plain type, and it is aiming again.
		Frames(2);
		Assert.IsNotType<SinkerCastingAdvanced>(Rod());
		Assert.Single(holder.GetComponentsInChildren<SinkerCasting>(true));
		Assert.Equal(SinkerCasting.FishingState.Aiming, Rod().currentState);
	}

	[Fact]
	public void ClickToCastSwingsTheRodAndThrowsTheBobberIntoTheWater()
	{
		Scene(true, "Tutorial01");
		Aim(10f, 0f);
		// Aimed out of bounds and back, the marker keeps its one tutorial arrow.
		Aim(-30f, 0f);
		Aim(10f, 0f);
		Assert.Equal(1, assembler.transform.parent.GetComponentInChildren<AimMarker>().transform.childCount);
		// The phone, opened and closed by its close button, leaves the rod taking the click.
		FishODexSpawner spawner = OpenAndClosePhone();
		Frames(60);
		Vector3 hanging = Bobber().transform.position;
		// Counts the sounds already played, so only those of this cast are searched.
		int played = MasterAudio.Played.Count;
		Button(true);
		// In click mode the press alone starts the cast; the 240 frames after release cover the
		// throw and the landing.
		Assert.Equal(SinkerCasting.FishingState.Casting, Rod().currentState);
		Button(false, 240);
		Assert.Contains(MasterAudio.Played.Skip(played), s => s.Name == "WhooshCastReel2");
		Assert.Contains(FishingRodEventType.ReleaseLine, rodEvents);
		Assert.Equal(new[] { Bobber() }, splashes);
		Assert.Equal(SinkerCasting.FishingState.InWater, Rod().currentState);
		Assert.True(Bobber().transform.position.z > hanging.z + 2f, "thrown out towards the aim marker");
		// The bobber ends between -0.2 and 0.1 in height, well below its hanging height of over
		// 0.5.
		Assert.InRange(Bobber().transform.position.y, -0.2f, 0.1f);
		// With the line out the phone stays closed.
		Select(spawner);
		Assert.Null(UnityEngine.Object.FindObjectOfType<FishODex>());
		Assert.Equal(SinkerCasting.FishingState.InWater, Rod().currentState);
	}

	/// <summary>
	/// A charged 12-frame swing casts. The same swing over 300 frames, or with no swing at all,
	/// aborts, and an uncharged start at 60 degrees aborts even when fast.
	/// </summary>
	[Theory]
	[InlineData(true, 12, true)]
	[InlineData(true, 300, false)]
	[InlineData(true, 0, false)]
	[InlineData(false, 12, false)]
	public void GestureCastThrowsOnAChargedFastSwingAndAbortsOtherwise(bool charge, int swingFrames, bool casts)
	{
		Scene(false);
		GestureCast(charge, swingFrames, 40f);
		Assert.Equal(casts, rodEvents.Contains(FishingRodEventType.ReleaseLine));
		Assert.Equal(casts ? 1 : 0, splashes.Count);
		Assert.Equal(casts ? SinkerCasting.FishingState.InWater : SinkerCasting.FishingState.Aiming, Rod().currentState);
		// An abort plays the AbortCasting sound; a cast does not.
		Assert.Equal(!casts, sounds.Contains(FishingRodSoundEventType.AbortCasting));
		Assert.Empty(hints);
	}

	/// <summary>
	/// A release at 5 degrees hints castTooLate and one at 75 hints castTooEarly, compared with the
	/// 40 used in the other gesture tests; either way one splash follows.
	/// </summary>
	[Theory]
	[InlineData(5f, BobberHintType.castTooLate)]
	[InlineData(75f, BobberHintType.castTooEarly)]
	public void GestureReleasedOutsideTheOptimalAngleHintsAndStillCasts(float releasePitch, BobberHintType hint)
	{
		Scene(false);
		GestureCast(true, 12, releasePitch);
		Assert.Equal(new[] { hint }, hints);
		Assert.Single(splashes);
	}

	/// <summary>
	/// Yaw 60 and pitch -30 are outside the aim bounds; pitch 10 is inside, but the eyes gaze at a
	/// button.
	/// </summary>
	[Theory]
	[InlineData(0f, 60f, false)]
	[InlineData(-30f, 0f, false)]
	[InlineData(10f, 0f, true)]
	public void PressOutsideTheAimBoundsOrOnAGazedButtonDoesNotCast(float pitch, float yaw, bool gazingAtButton)
	{
		Scene(true);
		CrosshairTimer eyes = Eyes(Camera.main.transform);
		GameObject canvas = new GameObject("Canvas");
		// The canvas stands 3 units ahead of the camera at its height of 1.6, in the gaze line.
		canvas.transform.position = new Vector3(0f, 1.6f, 3f);
		canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		ButtonEffect button = Child(canvas, "Button").AddComponent<ButtonEffect>();
		int selects = 0;
		button.OnSelectSignal.AddListener(() => selects++);
		LookAt(eyes, gazingAtButton ? button.gameObject : null);
		Aim(pitch, yaw);
		// The press is held for 60 frames. In every row the rod stays aiming, and only the gazed
		// button counts a select.
		Button(true, 60);
		Assert.Equal(SinkerCasting.FishingState.Aiming, Rod().currentState);
		Assert.Empty(rodEvents);
		Assert.Equal(gazingAtButton ? 1 : 0, selects);

		// Looking away from the button, the same press casts.
		LookAt(eyes, null);
		Button(false, 5);
		Button(true);
		// After looking away, the out-of-bounds rows still cannot cast; only the gaze row now
		// casts.
		Assert.Equal(gazingAtButton, Rod().currentState == SinkerCasting.FishingState.Casting);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RodHidesAndRevealsWithUIAndController(bool byUI)
	{
		Scene(true);
		SinkerCasting rod = Rod();
		// Either a UI display or a visible controller hides the rod, and both paths must give the
		// same results.
		if (byUI) Service<UIDisplayEvent>().Dispatch(UIEventType.Display);
		else ControllerUnhider.ControllerHideSignal.Dispatch(ControllerHideEventType.Visible);
		Frames(60);
		Assert.False(rod.gameObject.activeSelf);
		Assert.Same(rod.GetComponent<RodFader>().transparentMaterial, rod.GetComponentInChildren<SkinnedMeshRenderer>(true).material);
		Assert.False(Bobber().GetComponent<MeshRenderer>().enabled);
		Assert.Equal(SinkerCasting.FishingState.UIVisible, rod.currentState);
		// A press while the rod is UIVisible is ignored.
		Button(true);
		Assert.Equal(SinkerCasting.FishingState.UIVisible, rod.currentState);

		if (byUI) Service<UIDisplayEvent>().Dispatch(UIEventType.Remove);
		else ControllerUnhider.ControllerHideSignal.Dispatch(ControllerHideEventType.Hidden);
		Frames(60);
		Assert.True(rod.gameObject.activeSelf);
		Assert.Same(rod.GetComponent<RodFader>().opaqueMaterial, rod.GetComponentInChildren<SkinnedMeshRenderer>().material);
		Assert.True(Bobber().GetComponent<MeshRenderer>().enabled);
		Assert.Equal(SinkerCasting.FishingState.Aiming, rod.currentState);
		// Exactly one hide event and one reveal event, in that order.
		Assert.Equal(new[] { FishingRodEventType.HideRod, FishingRodEventType.VisibleRod }, rodEvents);
	}

	/// <summary>
	/// Two Bait2 leave one, which stays equipped. The last Bait2 falls back to Bait1, with the
	/// Bait2 count at 0. Bait1 with one left stays at one, so it is not used up.
	/// </summary>
	[Theory]
	[InlineData(BaitType.Bait2, 2, BaitType.Bait2, 1)]
	[InlineData(BaitType.Bait2, 1, BaitType.Bait1, 0)]
	[InlineData(BaitType.Bait1, 1, BaitType.Bait1, 1)]
	public void CatchUsesUpOneBaitAndFallsBackToTheDefaultBait(BaitType bait, int count, BaitType baitAfter, int countAfter)
	{
		Scene(true);
		Inventory inventory = Service<InventoryManager>().Inventory;
		inventory.Baits[bait] = count;
		inventory.CurrentBait = bait;
		InventoryGUI.equipBaitNotification.Dispatch(bait);
		Frames(1);
		GameObject fish = new GameObject("Fish");
		// Inactive, so the bare Fish runs no Awake; it only triggers the catch.
		fish.SetActive(false);
		SinkerCasting.CatchFishSignal.Dispatch(fish.AddComponent<Fish>());
		Frames(1);
		Assert.Equal(baitAfter, inventory.CurrentBait);
		Assert.Equal(countAfter, inventory.Baits[bait]);
		Assert.Equal(baitAfter + "(Clone)", Hook().GetComponentInChildren<Bait>(true).name);
	}
}
