/*
 * Runs a scripted purchase of one buyable item. When the quest enters startStateId, whether on
 * Start or later, it waits a frame and enters BeginState, which announces Begin and starts
 * buyDialogId a frame later. When the dialog says startWobbleLineId, the item's gaze button is
 * enabled and BuyItemState takes over: it announces BuyItem and pulses the item's scale until the
 * item is opened in the shop. Events only reach the states if they match this item's id and a
 * state is active. The static notification carries Begin, BuyItem and End to other listeners.
 */
using UnityEngine;
using System.Collections;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using RGCommon;

public class ForceBuyQuestItem : MonoBehaviour
{
    [Dependency]
    public Quest Quest { get; set; }

    [Dependency]
    public DialogSpeechbubbleStartEvent DialogStartRequest { get; set; }

    [Dependency]
    public DialogAdvanceEvent DialogAdvanceRequest { get; set; }

    [Dependency]
    public DialogEndEvent DialogEndNotification { get; set; }

    public string startStateId;
    public string buyDialogId;
    public string startWobbleLineId;
    public BuyableItem TargetItem;

    private BeginState beginState;
    private BuyItemState buyItemState;

    /// <summary>
    /// Stays null until the quest first reaches startStateId; while null every handler returns
    /// early.
    /// </summary>
    private ForceBuyState currentState;

    private string buyItemId;
    /// <summary>
    /// Scale pulses with an angular speed of 5 radians per second, one cycle about every 1.26 s.
    /// </summary>
    private float wobbleSpeed = 5f;
    private float wobbleMagnitude = 0.1f;

    private Vector3 startScale;
    private bool wobble;
    private LaunchShopGUIButton itemGazeButton;

    public static Signal<ForceBuyEventType> ForceBuyQuestItemNotification = new Signal<ForceBuyEventType>();


    /// <summary>
    /// States are not MonoBehaviours and hold no owner reference, so each hook receives the owning
    /// component. The base hooks do nothing.
    /// </summary>
    abstract class ForceBuyState
    {
        protected ForceBuyState()
        {
        }

        public virtual void Enter(ForceBuyQuestItem behavior)
        {
        }

        public virtual void Update(ForceBuyQuestItem behavior)
        {
        }

        public virtual void Exit(ForceBuyQuestItem behavior)
        {
        }

        public virtual void OnBuyItemNotification(ForceBuyQuestItem behavior, string itemId, BuyableItemEventType eventType, BuyableItem.ItemType itemType)
        {
        }

        public virtual void OnSayLine(ForceBuyQuestItem behavior, string lineId)
        {
        }
    }

    class BeginState : ForceBuyState
    {
        public BeginState()
        {
        }

        public override void Enter(ForceBuyQuestItem behavior)
        {
            ForceBuyQuestItemNotification.Dispatch(ForceBuyEventType.Begin);

            // The coroutine has to run on the owner, since the state cannot start one itself.
            behavior.StartCoroutine(behavior.StartDialog(behavior.buyDialogId));
        }

        public override void OnSayLine(ForceBuyQuestItem behavior, string lineId)
        {
            // Only startWobbleLineId reaches this state hook, because the owner filters lines
            // first.
            behavior.itemGazeButton.EnableInteractionDuringForceBuy();
            behavior.ChangeState(behavior.buyItemState);
        }
    }

    class BuyItemState : ForceBuyState
    {
        bool wobble;

        public BuyItemState()
        {
        }

        public override void Enter(ForceBuyQuestItem behavior)
        {
            ForceBuyQuestItemNotification.Dispatch(ForceBuyEventType.BuyItem);
            wobble = true;
        }

        public override void Update(ForceBuyQuestItem behavior)
        {
            if (wobble)
            {
                // With wobbleMagnitude 0.1, the scale swings between 0.9 and 1.1 times startScale.
                behavior.transform.localScale = behavior.startScale * (1f + Mathf.Sin(Time.timeSinceLevelLoad * behavior.wobbleSpeed) * behavior.wobbleMagnitude);
            }
        }

        public override void OnBuyItemNotification(ForceBuyQuestItem behavior, string itemId, BuyableItemEventType eventType, BuyableItem.ItemType itemType)
        {
            switch (eventType)
            {
                case BuyableItemEventType.ShowItem:
                    // Opening the item in the shop advances the dialog and stops the pulse, and
                    // putting it back restarts it.
                    behavior.DialogAdvanceRequest.Dispatch();
                    wobble = false;
                    break;

                case BuyableItemEventType.PutBackItem:
                    wobble = true;
                    break;

                case BuyableItemEventType.ItemPurchased:
                    // A purchase only announces End; the state stays BuyItemState.
                    ForceBuyQuestItemNotification.Dispatch(ForceBuyEventType.End);
                    break;
            }
        }
    }

    void Start()
    {
        this.Inject();

        beginState = new BeginState();
        buyItemState = new BuyItemState();
        // Falls back to the BuyableItem on this GameObject when none is assigned.
        if (TargetItem == null)
        {
            TargetItem = Find.ComponentOnGameObject<BuyableItem>(this);
        }

        startScale = transform.localScale;
        buyItemId = TargetItem.itemId;
        itemGazeButton = Find.ComponentOnGameObject<LaunchShopGUIButton>(this);

        Quest.EnterQuestStateSignal.AddListener(OnEnterQuestState);
        BuyableItem.BuyableItemSignal.AddListener(OnBuyItemNotification);
        Dialog.SayLineNotification.AddListener(OnSayLine);
        // Also checks the current state, so a quest already in startStateId starts the sequence
        // without waiting for a new quest event.
        CheckQuestState(Quest.CurrentState);
    }

    void OnEnterQuestState(QuestState questState)
    {
        CheckQuestState(questState);
    }

    private void CheckQuestState(QuestState questState)
    {
        if (questState.Id == startStateId)
        {
            // Each entry into startStateId runs Enter again on the same reused state objects.
            StartCoroutine(EnterStartBuy(beginState));
        }
    }

    void ChangeState(ForceBuyState newState)
    {
        // Exit runs before the new state's Enter, so the outgoing state is finished before the
        // next one starts.
        if (currentState != null)
        {
            currentState.Exit(this);
        }

        currentState = newState;
        newState.Enter(this);
    }

    void OnBuyItemNotification(string itemId, BuyableItemEventType eventType, BuyableItem.ItemType itemType)
    {
        if (buyItemId != itemId || currentState == null)
        {
            return;
        }
        currentState.OnBuyItemNotification(this, itemId, eventType, itemType);
    }

    void OnSayLine(string lineId)
    {
        if (lineId != startWobbleLineId || currentState == null)
        {
            return;
        }
        currentState.OnSayLine(this, lineId);
    }

    void Update()
    {
        if (currentState == null)
        {
            return;
        }

        currentState.Update(this);
    }

    /// <summary>
    /// The one-frame wait lets other objects that start in the same frame run Start and subscribe
    /// before Begin is dispatched.
    /// </summary>
    IEnumerator EnterStartBuy(ForceBuyState startState)
    {
        yield return null;
        ChangeState(startState);
    }

    IEnumerator StartDialog(string dialogId)
    {
        yield return null;
        DialogStartRequest.Dispatch(dialogId);
    }

    /// <summary>
    /// All three signals are static, so the listeners are removed here to stop callbacks into a
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (currentState != null)
        {
            currentState.Exit(this);
        }

        Quest.EnterQuestStateSignal.RemoveListener(OnEnterQuestState);
        BuyableItem.BuyableItemSignal.RemoveListener(OnBuyItemNotification);
        Dialog.SayLineNotification.RemoveListener(OnSayLine);
    }
}
