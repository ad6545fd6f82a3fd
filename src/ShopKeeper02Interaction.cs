/*
 * Shopkeeper variant that takes its dialogue from the current quest state's ShopKeeper02Dialog. It
 * cannot be selected during a forced quest-item purchase, during dialogue or while other UI is
 * showing. Start adds a listener to ForceBuyQuestItemNotification after the base setup, and
 * OnDestroy removes it before the base cleanup.
 */
using CakewalkIoC.Signal;
using UnityEngine;

public class ShopKeeper02Interaction : ShopKeeperInteraction
{
    protected override string QuestDialog { get { return quest.CurrentState.ShopKeeper02Dialog; } }

    public override bool IsSelectable(GameObject obj)
    {
        return !disabledByForceBuyItem && !isHavingDialog && !showingOtherUI;
    }

    private bool disabledByForceBuyItem = false;

    public override void Start()
    {
        base.Start();
        ForceBuyQuestItem.ForceBuyQuestItemNotification.AddListener(OnForceBuyItemNotification);
    }

    /// <summary>
    /// Begin and BuyItem both disable selection and End enables it again; any other event value
    /// leaves the flag unchanged.
    /// </summary>
    private void OnForceBuyItemNotification(ForceBuyEventType eventType)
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

    protected override void OnDestroy()
    {
        ForceBuyQuestItem.ForceBuyQuestItemNotification.RemoveListener(OnForceBuyItemNotification);
        base.OnDestroy();
    }
}
