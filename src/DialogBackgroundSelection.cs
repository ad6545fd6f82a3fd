/*
 * A dialog view that enables its collider as a selection target while lines are shown and disables
 * it when the dialog clears. Once one of the listed shop or buy quest states is entered, it also
 * disables the collider on each last line unless alwaysActive is set, and that setting never turns
 * off again.
 */
using UnityEngine;
using CakewalkIoC.Injection;

[RequireComponent(typeof(Collider))]
public class DialogBackgroundSelection : DialogView
{
	public bool alwaysActive;

	private Collider selectionCollider;
	private bool closeAfterLast;

	[Dependency]
	public Quest Quest { get; set; }

	void Awake()
	{
		// Disabled in Awake so the collider cannot be selected before the first line is said.
		selectionCollider = RGCommon.Find.ComponentOnGameObject<Collider>(this);
		selectionCollider.enabled = false;
	}

	// Find and inject dependencies on your statemachines other models and views
	void Start()
	{
		CakewalkIoC.Injection.IoCExtentions.Inject(this);
		this.Quest.EnterQuestStateSignal.AddListener(OnQuestStateChanged);
		CheckTutorialState(this.Quest.CurrentState);
	}

	void OnDestroy()
	{
		this.Quest.EnterQuestStateSignal.RemoveListener(OnQuestStateChanged);
	}

	public override void Say(Dialog.Line line, DialogView.LineContext context)
	{
		selectionCollider.enabled = true;
		if(!alwaysActive && closeAfterLast && context.isLast) {
			selectionCollider.enabled = false;
		}
	}

	public override void Clear()
	{
		selectionCollider.enabled = false;
	}

	private void OnQuestStateChanged(QuestState state) {
		CheckTutorialState(state);
	}

	// super hack
	private void CheckTutorialState(QuestState state) {
		if(state.Id.Equals("TutorialShop01") || state.Id.Equals("BuyReel01") || state.Id.Equals("BuyBobber01") || state.Id.Equals("BuyBait01")) {
			closeAfterLast = true;
		}
	}
}
