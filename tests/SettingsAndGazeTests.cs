/*
 * Tests the in-game settings panel, gaze-and-key button selection through CrosshairTimer, the
 * Daydream controller click, hiding the rod while the controller is out of view, and eye camera
 * setup. Each test builds only the scene objects it needs in code, using Child, MakeSwitchButton
 * and MakeRodAssembler, then runs frames, sets input and asserts on the resulting state. Objects
 * whose components must see their children, such as the settings panel, are built inactive and
 * switched on only once those children exist, because Unity runs Awake and OnEnable only on active
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsAndGazeTests : GameTest
{
	/// <summary>
	/// Creates a new GameObject with the given name, adds T to it and parents it under parent's
	/// transform; returns the added component rather than the GameObject.
	/// </summary>
	static T Child<T>(Component parent, string name) where T : Component
	{
		T child = new GameObject(name).AddComponent<T>();
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Builds one casting-mode button under the panel: a Glow child image whose active flag the
	/// tests read as "selected", and an Image on the button itself whose color tells whether
	/// switching was allowed.
	/// </summary>
	static SwitchCastingButton MakeSwitchButton(ControllerSettingsGui gui, bool clickToCast)
	{
		GameObject go = new GameObject(clickToCast ? "ClickToCast" : "Gesture");
		go.transform.parent = gui.transform;
		SwitchCastingButton button = go.AddComponent<SwitchCastingButton>();
		button.clickToCastBtn = clickToCast;
		button.selectedGlow = Child<Image>(button, "Glow");
		button.backgroundImage = go.AddComponent<Image>();
		button.defaultBackGround = new Sprite();
		button.activeBackGround = new Sprite();
		return button;
	}

	/// <summary>
	/// Registers exactly one entry for each gear kind (Rod1, Bobber1, Reel1, Bait1), and gives the
	/// rod one prefab per casting mode. Because the assembled rod is named after its prefab,
	/// "RodGesture(Clone)" or "RodSimple(Clone)" shows which mode built it.
	/// </summary>
	static void MakeRodAssembler()
	{
		GameObject bobber = Prefab("Bobber", null, typeof(Rigidbody), typeof(MeshRenderer), typeof(Bobber));
		bobber.GetComponent<Bobber>().waveParticlesPrefab = Prefab("Waves", null, typeof(ParticleSystem));
		GameObject marker = Prefab("AimMarker", null, typeof(MeshRenderer), typeof(AimMarker));
		// Each rod prefab carries SinkerCasting, RodBend and RodTilt, with the shared aim marker
		// and its own Joint child as firstJoint.
		Func<string, GameObject> rod = name =>
		{
			GameObject r = Prefab(name, null, typeof(SinkerCasting), typeof(RodBend), typeof(RodTilt));
			r.GetComponent<SinkerCasting>().targetMarketPrefab = marker;
			r.GetComponent<RodBend>().firstJoint = Prefab("Joint", r).transform;
			return r;
		};
		GearRegistry gear = Make<GearRegistry>("GearRegistry");
		gear.rods = new[] { new GearRegistry.RodInfo { rodType = RodType.Rod1, Defualt = rod("RodGesture"), Spimple = rod("RodSimple") } };
		gear.bobbers = new[] { new GearRegistry.BobberInfo { bobberType = BobberType.Bobber1, prefab = bobber } };
		gear.reels = new[] { new GearRegistry.ReelInfo { reelType = ReelType.Reel1, prefab = Prefab("Reel", null, typeof(Reel)) } };
		gear.baits = new[] { new GearRegistry.BaitInfo { baitType = BaitType.Bait1, prefab = Prefab("Bait", null) } };

		// The assembler and its rod tip hang under GameRoot, and the tip's FishingLine takes that
		// root as its playerTranform.
		Transform root = new GameObject("GameRoot").transform;
		RodAssembler assembler = Child<RodAssembler>(root, "RodAssembler");
		assembler.rodTip = Child<SpringJoint>(root, "RodTip").gameObject;
		assembler.rodTip.AddComponent<FishingLine>().playerTranform = root;
		assembler.rodHolder = new GameObject("RodHolder");
		assembler.rodHolder.AddComponent<RodRotator>();
		assembler.centerCamera = Make<Camera>("Camera");
		assembler.hookPrefab = Prefab("Hook", null, typeof(Rigidbody), typeof(SpringJoint), typeof(Hook));
		assembler.rodPostionController = new GameObject("RodPositionController");
		assembler.rodPostionController.AddComponent<RodPostionController>();
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(2, true)]
	[InlineData(-1, false)] // the cheat session of a scene entered without one
	public void SwitchingCastingModeRebuildsTheRodUnlessInTutorial01(int slot, bool inTutorial01)
	{
		GameSession sessions = Service<GameSession>();
		// A negative slot loads Swamp_01 through the signal instead of starting a session, and
		// then needs an EnterGamePlayScene object after the frame.
		if (slot < 0)
			LoadScene.LoadSceneSignal.Dispatch("Swamp_01");
		else
			sessions.StartSession(slot);
		Frames();
		if (slot < 0)
			Make<EnterGamePlayScene>("EnterGamePlayScene");
		// The test treats the single GoToNextState from a fresh session's first state as being in
		// Tutorial01.
		if (inTutorial01)
			Service<Quest>().GoToNextState();
		MakeRodAssembler();
		GameObject panel = new GameObject("ControllerSettings");
		// The panel stays inactive until both buttons are parented to it.
		panel.SetActive(false);
		ControllerSettingsGui gui = panel.AddComponent<ControllerSettingsGui>();
		SwitchCastingButton clickToCast = MakeSwitchButton(gui, true);
		SwitchCastingButton gesture = MakeSwitchButton(gui, false);
		// At z 20 the two buttons sit 50 apart in front of the eyes, so gazing at one never hits
		// the other.
		clickToCast.transform.localPosition = new Vector3(0f, 0f, 20f);
		gesture.transform.localPosition = new Vector3(50f, 0f, 20f);
		panel.SetActive(true);
		List<GameObject> rods = new List<GameObject>();
		// The listener is added before the first frame, so the initial assembly becomes rods[0].
		RodAssembler.RodAssembledNotification.AddListener(parts => rods.Add(parts.rod));
		Frames();
		// Gesture casting is the default: its glow is on and click-to-cast's is off.
		Assert.Equal("RodGesture(Clone)", rods[0].name);
		Assert.True(gesture.selectedGlow.gameObject.activeSelf);
		Assert.False(clickToCast.selectedGlow.gameObject.activeSelf);

		CrosshairTimer eyes = Eyes();
		LookAt(eyes, clickToCast.gameObject);
		Frames(20);
		// After 20 frames of gaze the button moves toward the viewer by activeZOffset (20 becomes
		// 20 - activeZOffset), except in Tutorial01, where it stays at 20.
		Assert.Equal(inTutorial01 ? 20f : 20f - clickToCast.activeZOffset, clickToCast.transform.localPosition.z, 3);
		// Space is held for one frame to select. Outside Tutorial01 this switches to simple
		// casting, reassembles the rod (2 rods, the second RodSimple) and swaps the glows; in
		// Tutorial01 nothing changes and the background turns grey.
		Input.SetKey(KeyCode.Space, true);
		Frames();
		Input.SetKey(KeyCode.Space, false);
		Assert.Equal(!inTutorial01, sessions.GetIsSimpleCasting());
		Assert.Equal(inTutorial01 ? 1 : 2, rods.Count);
		Assert.Equal(inTutorial01, gesture.selectedGlow.gameObject.activeSelf);
		Assert.Equal(!inTutorial01, clickToCast.selectedGlow.gameObject.activeSelf);
		Assert.Equal(inTutorial01 ? Color.grey : Color.white, clickToCast.backgroundImage.color);
		if (!inTutorial01)
			Assert.Equal("RodSimple(Clone)", rods[1].name);
	}

	[Fact]
	public void GazedButtonIsSelectedByKeyThenByTheSlowerGazeTimer()
	{
		CrosshairTimer crosshair = Eyes();
		// With enableTimeout on, gaze alone also selects the button, but only after the longer
		// gaze timer runs out.
		crosshair.enableTimeout = true;
		ButtonEffect button = Make<ButtonEffect>("Button");
		int selects = 0;
		button.OnSelectSignal.AddListener(() => selects++);
		LookAt(crosshair, button.gameObject);
		Frames(30);
		Assert.Equal(CrosshairTimer.State.Focused, crosshair.InteractionState);
		// The button starts at z 0, so once focused it sits at -activeZOffset.
		Assert.Equal(-button.activeZOffset, button.transform.localPosition.z, 3);

		Input.SetKey(KeyCode.Space, true);
		Frames(2);
		Input.SetKey(KeyCode.Space, false);
		// One key selection, after which the crosshair is Leaving rather than Focused.
		Assert.Equal(1, selects);
		Assert.Equal(CrosshairTimer.State.Leaving, crosshair.InteractionState);

		LookAt(crosshair, null);
		// Looking away for 15 frames returns the crosshair to Idle and the button to z 0.
		Frames(15);
		Assert.Equal(CrosshairTimer.State.Idle, crosshair.InteractionState);
		Assert.Equal(0f, button.transform.localPosition.z, 3);
		LookAt(crosshair, button.gameObject);
		// Gazing again gives no select within 120 frames, but one within 190. The timer therefore
		// needs far longer than the 30 frames that focusing took, and each path is counted once.
		Frames(120);
		Assert.Equal(1, selects);
		Frames(70);
		Assert.Equal(2, selects);
		Assert.Equal(1, crosshair.AmountOfButtonInteractions);
		Assert.Equal(1, crosshair.AmountOfGazeInteractions);
	}

	[Fact]
	public void UnselectableGazeBufferIsNeverFocused()
	{
		// A UIGroundGazeBuffer under the crosshair is gazed at and Space is held, yet the state
		// stays Idle and no button interaction is counted.
		CrosshairTimer crosshair = Eyes();
		UIGroundGazeBuffer buffer = Make<UIGroundGazeBuffer>("Ground");
		LookAt(crosshair, buffer.gameObject);
		Frames(5);
		Input.SetKey(KeyCode.Space, true);
		Frames(5);
		Assert.Equal(CrosshairTimer.State.Idle, crosshair.InteractionState);
		Assert.Equal(0, crosshair.AmountOfButtonInteractions);
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0)]
	public void ControllerClickIsInputUnlessRecentering(bool recentering, int keyDowns)
	{
		Make<InputManagerDayDream>("Controller");
		List<InputType> inputs = new List<InputType>();
		InputManager.InputSignal.AddListener(inputs.Add);
		// GvrController flags are static and outlive this test, so the finally block clears them
		// even if a frame throws.
		GvrController.Recentering = recentering;
		GvrController.ClickButtonDown = true;
		try
		{
			Frames();
		}
		finally
		{
			GvrController.Recentering = GvrController.ClickButtonDown = false;
		}
		// Only KeyDown entries are counted: one for a plain click, none while recentering.
		Assert.Equal(keyDowns, inputs.FindAll(i => i == InputType.KeyDown).Count);
	}

	// In a mission, or past them all (FinishedGame).
	[Theory]
	[InlineData("Tutorial01")]
	[InlineData("FinishedGame")]
	public void RodHidesWhileTheControllerIsOutOfView(string state)
	{
		// Both the inventory and the quest start fresh, and the quest is stepped forward until it
		// reaches the wanted state. The state must be one the quest reaches, or this loop does not
		// end.
		Service<InventoryManager>().InitializeInventory(null);
		Quest quest = Service<Quest>();
		quest.InitializeQuest(null);
		while (quest.CurrentState.Id != state)
			quest.GoToNextState();
		Transform head = new GameObject("Head").transform;
		ControllerUnhider unhider = Make<ControllerUnhider>("ControllerUnhider");
		// The head transform acts as the camera. Its yaw is compared against the 40 and 60
		// thresholds below.
		unhider.cameraTransform = head;
		unhider.thresholdLower = 40;
		unhider.thresholdUpper = 60;

		ControllerVisualization controller = Make<ControllerVisualization>("Controller");
		controller.controllerRenderer = Child<MeshRenderer>(controller, "Model");
		controller.laserRenderer = Child<LineRenderer>(controller, "Laser");
		controller.touchIndicator = Child<MeshRenderer>(controller, "Touch").transform;
		controller.touchIndicator.GetComponent<Renderer>().material = new Material();
		// idleMaterial's alpha is the visible signal: 0 while the rod shows, 1 while it is hidden.
		controller.idleMaterial = new Material();

		RodRotator holder = Make<RodRotator>("RodHolder");
		// SinkerCastingAdvanced is used through its SinkerCasting type, with a rod tip set 1.2 up
		// and 1.5 forward.
		SinkerCasting rod = Child<SinkerCastingAdvanced>(holder, "Rod");
		rod.rodTip = Child<SpringJoint>(holder, "RodTip").transform;
		rod.rodTip.localPosition = new Vector3(0f, 1.2f, 1.5f);
		rod.targetMarketPrefab = FrameLoop.Prefab("AimMarker");
		rod.gameRootTransform = head;
		rod.mainCamera = Make<Camera>("Camera");
		Make<InputManagerDayDream>("Input");
		Frames(30);
		Assert.True(rod.gameObject.activeSelf);
		Assert.Equal(0f, controller.idleMaterial.color.a);

		// A gesture cast that a recenter drops while the button is held leaves the check running.
		Input.SetButton("Interact", true);
		Frames();
		Assert.Equal(SinkerCasting.FishingState.PreCasting, rod.currentState);
		// The recenter lasts exactly one frame while Interact is held, between the PreCasting
		// press and the release.
		GvrController.Recentered = true;
		Frames();
		GvrController.Recentered = false;
		Input.SetButton("Interact", false);
		Frames();

		// A yaw of 90 is past the upper threshold of 60: the rod hides and casting goes to
		// UIVisible.
		head.localEulerAngles = new Vector3(0, 90, 0);
		Frames(60);
		Assert.False(rod.gameObject.activeSelf);
		Assert.Equal(SinkerCasting.FishingState.UIVisible, rod.currentState);
		Assert.Equal(1f, controller.idleMaterial.color.a);

		// A yaw of 50 lies between 40 and 60, and the already hidden rod stays hidden there.
		head.localEulerAngles = new Vector3(0, 50, 0);
		Frames(60);
		Assert.False(rod.gameObject.activeSelf);
		// A yaw of 350 is 10 degrees to the other side, below both thresholds: the rod shows again
		// in Aiming and the idle material turns transparent.
		head.localEulerAngles = new Vector3(0, 350, 0);
		Frames(60);
		Assert.True(rod.gameObject.activeSelf);
		Assert.Equal(SinkerCasting.FishingState.Aiming, rod.currentState);
		Assert.Equal(0f, controller.idleMaterial.color.a);
	}

	[Fact]
	public void EyeCamerasGetTheFaderAndTheStereoMode()
	{
		GameObject head = new GameObject("Head");
		// The head stays inactive until the fader, the stereo components and all three cameras are
		// in place. VR mode starts off so the test can see it switched on.
		head.SetActive(false);
		RGCommon.Fader fader = head.AddComponent<RGCommon.Fader>();
		fader.color = Color.grey;
		fader.fadeTime = 2f;
		head.AddComponent<SetupCameraFades>().fader = fader;
		head.AddComponent<StereoCamera>();
		head.AddComponent<GvrViewer>().VRModeEnabled = false;
		head.AddComponent<StereoCameraDayDream>();
		// Child parents the cameras under the fader's transform, which is the head itself.
		Camera center = Child<Camera>(fader, "Center");
		center.tag = "MainCamera";
		Camera left = Child<Camera>(fader, "Left");
		Camera right = Child<Camera>(fader, "Right");
		head.SetActive(true);
		Frames(3);
		// After 3 frames VR mode is on, and only the eye cameras render. Each eye camera gets a
		// Fader with the head fader's color and fadeTime, while the center camera gets none.
		Assert.True(head.GetComponent<GvrViewer>().VRModeEnabled);
		Assert.False(center.enabled);
		Assert.True(left.enabled && right.enabled);
		Assert.Null(center.GetComponent<RGCommon.Fader>());
		Assert.Equal(2f, left.GetComponent<RGCommon.Fader>().fadeTime);
		Assert.Equal(Color.grey, right.GetComponent<RGCommon.Fader>().color);
	}
}
