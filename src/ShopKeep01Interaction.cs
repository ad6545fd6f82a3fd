/*
 * The first shop keeper's interaction. It takes its dialog from the current quest state's
 * ShopKeeper01Dialog. It is selectable only when no dialog or other UI is showing and no forced
 * purchase is running: the Begin and BuyItem notifications block it until End.
 */
using CakewalkIoC.Signal;
using UnityEngine;

public class ShopKeep01Interaction: ShopKeeperInteraction
{
    private bool disabledByForceBuyItem;

    public override void Start()
    {
        base.Start();

        ForceBuyQuestItem.ForceBuyQuestItemNotification.AddListener(OnForceBuyItemNotification);
    }

	protected override string QuestDialog
	{
		get { return quest.CurrentState.ShopKeeper01Dialog; }
	}

    public override bool IsSelectable(GameObject obj)
	{
        return !disabledByForceBuyItem && !isHavingDialog && !showingOtherUI;
	}

    void OnForceBuyItemNotification(ForceBuyEventType eventType)
    {
        switch (eventType)
        {
            case ForceBuyEventType.Begin:
            case ForceBuyEventType.BuyItem:
                disabledByForceBuyItem = true;
                break;

            case ForceBuyEventType.End:
                disabledByForceBuyItem = false;
                break;
        }
    }

    /// <summary>
    /// The listener is removed before the base cleanup runs.
    /// </summary>
    protected override void OnDestroy()
    {
        ForceBuyQuestItem.ForceBuyQuestItemNotification.RemoveListener(OnForceBuyItemNotification);
        base.OnDestroy();
    }
}
