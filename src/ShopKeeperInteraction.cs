/*
 * Base class for a gaze-selectable shopkeeper that starts dialogs through injected signals. Awake
 * injects dependencies, Start subscribes to the dialog-end, UI-display and quest-state signals,
 * and OnDestroy unsubscribes from all three. A dialog starts when the keeper is selected by gaze.
 * It also starts, at Start and on each quest-state change, when the current state's condition is a
 * DialogCondition and QuestDialog is non-empty. StartDialog picks the quest dialog first, then one
 * random greeting, then filler lines in turn, and dispatches Display. IsSelectable refuses
 * selection while a dialog or other UI is showing.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using System;
using UnityEngine;
using System.Collections;

public abstract class ShopKeeperInteraction : GazeButton
{	
	public string[] greetingDialogs;
	public string[] fillerDialogs;
	public string DefaultDialogName;

	protected bool isHavingDialog;
	/// <summary>
	/// Set and cleared only by UI display signals, including the ones this class dispatches itself.
	/// </summary>
	protected bool showingOtherUI;

	private bool hasGreeted;
	private int fillerDialogIndex;
	private void Awake()
	{
		this.Inject(); 
	}

	[Dependency]
	public DialogSpeechbubbleStartEvent DialogStartSignal { get; set; }

	[Dependency]
	public DialogEndEvent DialogEndSignal { get; set; }

	[Dependency]
	public UIDisplayEvent UIDisplaySignal { get; set; }

	[Dependency]
	public Quest quest { get; set; }

	public virtual void Start()
	{
		DialogEndSignal.AddListener(OnDialogEndSignal); 
		UIDisplaySignal.AddListener(OnUIDisplaySignal);
		quest.EnterQuestStateSignal.AddListener(OnEnterQuestState);
		isHavingDialog = false;

		hasGreeted = false;
		// Random starting point in the filler rotation, so different shopkeepers open with
		// different fillers.
		fillerDialogIndex = UnityEngine.Random.Range(0, fillerDialogs.Length - 1);

		CheckQuestState();
	}

	private void OnUIDisplaySignal(UIEventType type)
	{
		switch(type)
		{
		case UIEventType.Display:
			showingOtherUI = true;
			break;
		case UIEventType.Remove:
			showingOtherUI = false;
			break;
		default:
			break;
		}
	}

	private void OnDialogEndSignal(string dialogID)
	{
		isHavingDialog = false;
		// Dispatching Remove also clears showingOtherUI through OnUIDisplaySignal, which makes the
		// keeper selectable again.
		UIDisplaySignal.Dispatch(UIEventType.Remove);
	}
		
	/// <summary>
	/// Determines whether shopkeeper can be selected.
	/// </summary>
	/// <param name="obj">Obj.</param>
	public override bool IsSelectable(GameObject obj)
	{
		return !isHavingDialog && !showingOtherUI;
	}
	
	/// <summary>
	/// When shopkeeper is looked at, start the intro dialog.
	/// </summary>
	/// <param name="obj">Obj.</param>
	public override GazeButton.PostSelectAction OnSelect(GameObject obj)
	{
		StartCoroutine(StartDialog());
		
		return GazeButton.PostSelectAction.WaitForLookAway;
	}

	private void OnEnterQuestState(QuestState questState)
	{
		CheckQuestState();
	}

	private void CheckQuestState()
	{
		var dialogQuest = quest.CurrentState.Condition as DialogCondition;
		if(dialogQuest != null && QuestDialog != String.Empty)
		{
			StartCoroutine(StartDialog());
		}
	}

	/// <summary>
	/// Subclasses return an empty string when the current quest state has no dialog for this
	/// keeper.
	/// </summary>
	protected abstract string QuestDialog
	{
		get;
	}

	private IEnumerator StartDialog()
	{
		yield return null;
		// Set before any dispatch, so IsSelectable blocks a second gaze selection while this
		// dialog runs.
		isHavingDialog = true;
		string specialDialog = QuestDialog;
		if(specialDialog != String.Empty)
		{
			DialogStartSignal.Dispatch(specialDialog);
		}
		else if(!hasGreeted)
		{
			string greetingDialog = greetingDialogs[UnityEngine.Random.Range(0, greetingDialogs.Length)];
			hasGreeted = true;
			DialogStartSignal.Dispatch(greetingDialog);
		}
		else
		{
			// The modulo wraps the index, so with 3 fillers an index of 4 picks filler 1.
			string fillerDialog = fillerDialogs[fillerDialogIndex % fillerDialogs.Length];
			fillerDialogIndex++;

			DialogStartSignal.Dispatch(fillerDialog);
		}
		UIDisplaySignal.Dispatch(UIEventType.Display);	
	}

	protected virtual void OnDestroy()
	{
		DialogEndSignal.RemoveListener(OnDialogEndSignal); 
		UIDisplaySignal.RemoveListener(OnUIDisplaySignal);
		quest.EnterQuestStateSignal.RemoveListener(OnEnterQuestState);
	}	
}
