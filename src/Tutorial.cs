/*
 * Runs the beach tutorial as a state machine of nested TutorialState objects, chosen by the quest
 * state being entered. Each state's Enter subscribes to the signals it waits for, opens a
 * speech-bubble dialog and loops an image reel, and its Exit unsubscribes. Callbacks on this
 * component, such as a bobber landing or a fish event, move to the next state through
 * ChangeTutorialState, which exits the old state first. Progress is broadcast on the static
 * StateChangeSignal, and OutroState's End event is what Quest's tutorial condition waits for.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;

public class Tutorial : MonoBehaviour {
	/// <summary>
	/// Static; Quest subscribes to it in its constructor and acts only on End.
	/// </summary>
	public static Signal<TutorialStateType> StateChangeSignal = new Signal<TutorialStateType>();

	public FishType tutorialFishType = FishType.MandarinTang;

	public Sprite[] throwImageReel;
	public Sprite[] reelInImageReel;
	public Sprite[] fishAttractionReel;
	public Sprite[] fishHookReel;
	public Sprite[] fishGotAwayImageReel;
	public Sprite[] catchOneImageReel;
	public Sprite[] fishForMoneyImageReel;
	public GameObject TutorialDialogPrefab;
	public GameObject TargetAreaPrefab;
	public Camera centerCamera;
	public float dialogRemovalDelay = 3f;
	public float tensionMeterHintRemovalDelay = 10f;
	public float imageReelDelay = 0.3f;

	private GameObject tutorialDialog;
	private GameObject targetArea;
	private Vector3 targetAreaPosition = new Vector3(0.3f, 0f, 9f);
	private List<GameObject> tutorialFish;
	private GameObject tutorialFishMoveTarget;
	/// <summary>
	/// Handle of the running reel so StopImageReel can stop it; starting a new reel overwrites it,
	/// and an earlier reel can then no longer be stopped through this field.
	/// </summary>
	private IEnumerator imageReelCorotine;

	[Dependency]
	public Quest Quest { get; set; }
	
	[Dependency]
	public DialogSpeechbubbleStartEvent DialogSpeechbubbleStartSignal { get; set; } 
	
	[Dependency]
	public DialogChatStartEvent DialogChatStartSignal { get; set; } 
	
	[Dependency]
	public RGOmniataTracking tracking { get; set; }

	private TutorialState currentState;

	private ThrowState throwState;
	private FailReelInState failReelInState;
	private WaitForFishAttractionState waitForFishAttractionState;
	private FishFightState fishFightState;
	private CatchFishByYourselfState catchFishByYourSelfState;
	private GetMoneyState getMoneyState;
	private OutroState outroState;

	void Start() {
		this.Inject();
		
		this.throwState = new ThrowState();
		this.failReelInState = new FailReelInState();
		this.waitForFishAttractionState = new WaitForFishAttractionState();
		this.fishFightState = new FishFightState();
		this.catchFishByYourSelfState = new CatchFishByYourselfState();
		this.getMoneyState = new GetMoneyState();
		this.outroState = new OutroState();

		// The dialog's forward axis points from the camera toward this object, and the dialog
		// stays hidden until a state opens it.
		tutorialDialog = (GameObject) GameObject.Instantiate(TutorialDialogPrefab, transform.position,
			Quaternion.LookRotation(this.transform.position - centerCamera.transform.position));
		tutorialDialog.transform.parent = this.transform;
		tutorialDialog.SetActive(false);
		
		this.Quest.EnterQuestStateSignal.AddListener(OnEnterQuestState);

		// Applies the quest state that is already current when the scene starts; later changes
		// arrive through EnterQuestStateSignal. Quest.CurrentState must be set by then, because
		// its Id is read.
		CheckQuestState(Quest.CurrentState);
	}

	void Update() {
		if(currentState != null) 
			currentState.Update(this);
	}

	/// <summary>
	/// Exiting first lets the old state unsubscribe before the new one subscribes. The tracked
	/// event name is newState.ToString(), which is the nested type's full name because none of
	/// these classes override it.
	/// </summary>
	private void ChangeTutorialState(TutorialState newState) {
		if(currentState != null) 
			currentState.Exit(this);
		
		currentState = newState;
		this.tracking.TrackIntroEvent(newState.ToString());
		
		newState.Enter(this);
	}

	/// <summary>
	/// Ids other than these four leave the running tutorial state unchanged.
	/// </summary>
	private void CheckQuestState(QuestState questState) {
		switch(questState.Id) {
			case "Tutorial01": ChangeTutorialState(throwState); break;
			case "Tutorial02": ChangeTutorialState(catchFishByYourSelfState); break;
			case "Tutorial03": ChangeTutorialState(getMoneyState); break;
			case "Intro02": ChangeTutorialState(outroState); break;
			default: break;
		}
	}

	private void OnEnterQuestState(QuestState questState) {
		CheckQuestState(questState);
	}

	/// <summary>
	/// Fires when the tension meter fills during the free-fishing states: it shows a hint, switches
	/// to the got-away reel and hides the window after tensionMeterHintRemovalDelay seconds.
	/// </summary>
	private void OnTensionMeterSignal(TensionMeter.TensionMeterEventType eventType) {
		switch (eventType) {
		case TensionMeter.TensionMeterEventType.Full:
			StartCoroutine(SpawnSpeechbubbleDialogWindow("Tutorial90BeachDD"));
			StopImageReel();
			StartImageReel(fishGotAwayImageReel);
			StartCoroutine(DeactivateDialogWindow(tensionMeterHintRemovalDelay));
			break;
		}
	}

	/// <summary>
	/// The bobber is stored first because WaitForFishAttractionState spawns the tutorial fish
	/// toward it on Enter. The bobber's height is replaced by the target area's, so only x and z
	/// decide the hit.
	/// </summary>
	private void CheckTargetAreaHit(GameObject bobber) {
		Vector3 bobberPosition = bobber.transform.position;
		tutorialFishMoveTarget = bobber;
		bool targetAreaHit;
		Bounds targetAreaBounds = targetArea.GetComponent<Renderer>().bounds;
		targetAreaHit = targetAreaBounds.Contains(new Vector3(bobberPosition.x,
			targetArea.transform.position.y, bobberPosition.z));
		if(targetAreaHit) {
			ChangeTutorialState(waitForFishAttractionState);
		} else {
			ChangeTutorialState(failReelInState);
		}
	}

	/// <summary>
	/// Nibble only shows a line; Hook also switches the reel and announces FishFight; CaptureBegin
	/// enters FishFightState, which exits this state and so unsubscribes this handler.
	/// </summary>
	private void OnFishAttraction(FishEventType eventType, Fish fish) {
		switch(eventType) {
			case FishEventType.Nibble:
				DialogSpeechbubbleStartSignal.Dispatch("Tutorial40Beach");
				break;
			
			case FishEventType.Hook:
				DialogSpeechbubbleStartSignal.Dispatch("Tutorial50BeachDD");
				StopImageReel();
				StartImageReel(fishHookReel);
				StateChangeSignal.Dispatch(TutorialStateType.FishFight);
				break;

			case FishEventType.CaptureBegin:
				ChangeTutorialState(fishFightState);
				break;
		}
	}

	private void OnCatchDisplaySignal(CatchDisplayEventType eventType) {
		switch(eventType) {
			case CatchDisplayEventType.Hide:
				tutorialDialog.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Any finished reel-in returns to the throw step, whether or not a fish was on the hook.
	/// </summary>
	private void CompleteReelInFail(bool fishOnHook) {
		ChangeTutorialState(throwState);
	}

	/// <summary>
	/// Spawns only when no area exists; a destroyed area compares equal to null under Unity's
	/// overloaded ==, so a new one appears on the next throw.
	/// </summary>
	private void SpawnTargetArea() {
		if(targetArea == null) {
			targetArea = (GameObject) GameObject.Instantiate (TargetAreaPrefab, targetAreaPosition,
				Quaternion.identity * Quaternion.Euler(90f, 0f, 0f));
			targetArea.transform.parent = this.transform;
		}
	}

	/// <summary>
	/// Activates the window, waits one frame, then dispatches the dialog id, so the dialog starts
	/// after the window has been active for a frame.
	/// </summary>
	private IEnumerator SpawnSpeechbubbleDialogWindow(string dialogId) {
		tutorialDialog.SetActive(true);
		yield return null;
		DialogSpeechbubbleStartSignal.Dispatch(dialogId);
	}

	private void SetImage(Sprite sprite) {
		TutorialDialog dialogWindow = tutorialDialog.GetComponent<TutorialDialog>();
		dialogWindow.SetImage(sprite);
	}

	private void StartImageReel(Sprite[] imageReel) {
		this.imageReelCorotine = PlayImageReel(imageReel);
		StartCoroutine(this.imageReelCorotine);
	}

	private void StopImageReel() {
		if(this.imageReelCorotine != null) {
			StopCoroutine(this.imageReelCorotine);
		}
		TutorialDialog dialogWindow = tutorialDialog.GetComponent<TutorialDialog>();
		dialogWindow.SetImage(null);
	}

	/// <summary>
	/// Loops until stopped: three sprites show 0, 1, 2, 0, and so on, one every imageReelDelay
	/// seconds. The array needs at least one sprite.
	/// </summary>
	private IEnumerator PlayImageReel(Sprite[] imageReel) {
		int index = 0;
		TutorialDialog dialogWindow = tutorialDialog.GetComponent<TutorialDialog>();
		while (true) {
			dialogWindow.SetImage(imageReel[index]);
			index = (index+1)%imageReel.Length;
			yield return new WaitForSeconds(this.imageReelDelay);
		}
	}

	/// <summary>
	/// In the free-fishing states a landed bobber only hides the dialog after dialogRemovalDelay
	/// seconds.
	/// </summary>
	private void ContinueFishing(GameObject bobber) {
		StartCoroutine(DeactivateDialogWindow(dialogRemovalDelay));
	}

	private IEnumerator DeactivateDialogWindow(float delay) {
		yield return new WaitForSeconds(delay);
		tutorialDialog.SetActive(false);
	}

	private void SpawnTutorialFish() {
		// Hacky optimized values to get the fish close enough to center position and just to the side of the bobber
		Vector3 vector3Adjust = new Vector3(6f, 0f, -7f);
		// With the bobber at (1, 0, 10), the fish spawns at (7, -0.3, 3).
		Vector3 spawnPosition = new Vector3(tutorialFishMoveTarget.transform.position.x,
			-0.3f, tutorialFishMoveTarget.transform.position.z) + vector3Adjust;

		AggregationOfFish aggregationOfFish = FindObjectOfType<AggregationOfFish>();
		FishBehavior tutorialFish = aggregationOfFish.SpawnFish(this.tutorialFishType, spawnPosition);
		tutorialFish.StartInTutorialMode(tutorialFishMoveTarget);
	}

	/// <summary>
	/// The signals the states subscribe to are static and outlive this object, so the current
	/// state's Exit runs here to remove its listeners.
	/// </summary>
	void OnDestroy() {
		this.Quest.EnterQuestStateSignal.RemoveListener(OnEnterQuestState);
		if(this.currentState != null) this.currentState.Exit(this);
	}
	
	private abstract class TutorialState {
		public virtual void Enter(Tutorial tutorial) { }
		public virtual void Update(Tutorial tutorial) { }
		public virtual void Exit(Tutorial tutorial) { }
	}
	
	/// <summary>
	/// The bobber landing decides, through CheckTargetAreaHit, between the attraction step and the
	/// failed reel-in step.
	/// </summary>
	private class ThrowState : TutorialState {
		public override void Enter(Tutorial tutorial) {
			Tutorial.StateChangeSignal.Dispatch(TutorialStateType.Throw);
			Bobber.bobberHitWaterSignal.AddListener(tutorial.CheckTargetAreaHit);
			
			tutorial.StartCoroutine(tutorial.SpawnSpeechbubbleDialogWindow("Tutorial10BeachDD"));
			tutorial.StartImageReel(tutorial.throwImageReel);
			tutorial.SpawnTargetArea();
		}

		public override void Exit(Tutorial tutorial) {
			tutorial.StopImageReel();
			Bobber.bobberHitWaterSignal.RemoveListener(tutorial.CheckTargetAreaHit);
		}
	}
	
	/// <summary>
	/// Waits for the line to be reeled in, then CompleteReelInFail returns to ThrowState.
	/// </summary>
	private class FailReelInState : TutorialState {
		public override void Enter(Tutorial tutorial) {
			Tutorial.StateChangeSignal.Dispatch(TutorialStateType.FailReelin);
			tutorial.DialogSpeechbubbleStartSignal.Dispatch("Tutorial20BeachDD");
			FishingLine.ReelInDoneSignal.AddListener(tutorial.CompleteReelInFail);
			
			tutorial.StartImageReel(tutorial.reelInImageReel);

			// We don't need the target area to show up in this case, it should have been removed once the bobber
			// hit the water, but lets make sure that it actually was destroyed.
			GameObject.Destroy(tutorial.targetArea);
			base.Enter(tutorial);
		}

		public override void Exit (Tutorial tutorial)
		{
			tutorial.StopImageReel();
			FishingLine.ReelInDoneSignal.RemoveListener(tutorial.CompleteReelInFail);
			base.Exit (tutorial);
		}
	}
	
	private class WaitForFishAttractionState : TutorialState {
		public override void Enter(Tutorial tutorial) {
			Tutorial.StateChangeSignal.Dispatch(TutorialStateType.WaitForAttraction);

			tutorial.StartCoroutine(tutorial.SpawnSpeechbubbleDialogWindow("Tutorial30BeachDD"));
			FishBehavior.FishSignal.AddListener(tutorial.OnFishAttraction);
			
			tutorial.StartImageReel(tutorial.fishAttractionReel);
			// The target area should now be removed
			GameObject.Destroy(tutorial.targetArea);
			tutorial.SpawnTutorialFish();
		}

		public override void Exit (Tutorial tutorial) {
			FishBehavior.FishSignal.RemoveListener(tutorial.OnFishAttraction);
			tutorial.StopImageReel();
		}
	}
	
	/// <summary>
	/// Dispatches no StateChangeSignal; FishFight was already announced by the Hook event in
	/// OnFishAttraction.
	/// </summary>
	private class FishFightState : TutorialState {
		public override void Enter(Tutorial tutorial) {
			tutorial.StartCoroutine(tutorial.SpawnSpeechbubbleDialogWindow("Tutorial60BeachDD"));
			CatchDisplay.CatchDisplaySignal.AddListener(tutorial.OnCatchDisplaySignal);
			tutorial.StartImageReel(tutorial.reelInImageReel);
		}

		public override void Exit (Tutorial tutorial) {
			CatchDisplay.CatchDisplaySignal.RemoveListener(tutorial.OnCatchDisplaySignal);
			tutorial.StopImageReel();
		}
	}
	
	private class CatchFishByYourselfState : TutorialState {
		public override void Enter(Tutorial tutorial) {
			Tutorial.StateChangeSignal.Dispatch(TutorialStateType.CatchFishByYourSelf);
			Bobber.bobberHitWaterSignal.AddListener(tutorial.ContinueFishing);
			TensionMeter.TensionMeterSignal.AddListener(tutorial.OnTensionMeterSignal);
			tutorial.StartCoroutine(tutorial.SpawnSpeechbubbleDialogWindow("Tutorial70Beach"));
			tutorial.StartImageReel(tutorial.catchOneImageReel);
		}

		public override void Exit (Tutorial tutorial) {
			Bobber.bobberHitWaterSignal.RemoveListener(tutorial.ContinueFishing);
			TensionMeter.TensionMeterSignal.RemoveListener(tutorial.OnTensionMeterSignal);
		}
	}
	
	private class GetMoneyState : TutorialState {
		public override void Enter(Tutorial tutorial) {
			Tutorial.StateChangeSignal.Dispatch(TutorialStateType.CatchFishForMoney);
			
			tutorial.StartCoroutine(tutorial.SpawnSpeechbubbleDialogWindow("Tutorial80Beach"));
			Bobber.bobberHitWaterSignal.AddListener(tutorial.ContinueFishing);
			TensionMeter.TensionMeterSignal.AddListener(tutorial.OnTensionMeterSignal);
			
			// Stops the reel that CatchFishByYourselfState started, because that state's Exit
			// leaves it running.
			tutorial.StopImageReel();
			tutorial.StartImageReel(tutorial.fishForMoneyImageReel);
		}

		public override void Exit(Tutorial tutorial) {
			Bobber.bobberHitWaterSignal.RemoveListener(tutorial.ContinueFishing);
			TensionMeter.TensionMeterSignal.RemoveListener(tutorial.OnTensionMeterSignal);
		}
	}
	
	/// <summary>
	/// Dispatching End lets Quest's tutorial condition complete, and deactivating the GameObject
	/// then stops Update and this component's coroutines. The state stays current, and its no-op
	/// Exit runs in OnDestroy.
	/// </summary>
	private class OutroState : TutorialState {
		public override void Enter(Tutorial tutorial) {
			Tutorial.StateChangeSignal.Dispatch(TutorialStateType.End);
			tutorial.gameObject.SetActive(false);
		}
	}
}
