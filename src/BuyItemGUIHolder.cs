/*
 * Shows and fills the BuyItemGUI for a ShowItem event and hides it after a purchase, put-back or
 * reset. Other event types are ignored.
 */
using CakewalkIoC.Injection;
using UnityEngine;

public class BuyItemGUIHolder : MonoBehaviour
{
	public BuyItemGUI BuyItemGuiRef;

	void Start ()
    {
        this.Inject();
        // The listener is on a static signal, so OnDestroy removes it to stop calls into a
        // destroyed holder.
        BuyableItem.BuyableItemSignal.AddListener(OnBuyableItemSignal);
    }

    void OnBuyableItemSignal(string itemId, BuyableItemEventType eventType, BuyableItem.ItemType itemType)
    {
        switch (eventType)
        {
            case BuyableItemEventType.ShowItem:
                // Activating first lets Unity run the dialog's Awake on its first activation,
                // which finds the child components ShowItem writes to.
                BuyItemGuiRef.gameObject.SetActive(true);
		        BuyItemGuiRef.ShowItem(itemId);
                break;

            case BuyableItemEventType.ItemPurchased:
            case BuyableItemEventType.PutBackItem:
            case BuyableItemEventType.ResetItem:
                BuyItemGuiRef.gameObject.SetActive(false);
                break;
        }
    }

	void OnDestroy()
    {
        BuyableItem.BuyableItemSignal.RemoveListener(OnBuyableItemSignal);
    }
}
