/*
 * Gaze button that opens the shop for one BuyableItem by dispatching that item's id and type on
 * LaunchShopSignal. It stops accepting selection while an item display is showing, which it tracks
 * from Display and Remove events, and while a forced quest purchase is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC.Injection.Reflection;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

public class LaunchShopGUIButton : GazeButton {
	public static Signal<string, BuyableItem.ItemType> LaunchShopSignal = new Signal<string, BuyableItem.ItemType> ();

	[Dependency]
	public UIDisplayEvent UIDisplaySignal { get; set; }

	public BuyableItem ItemToLaunch;

	string itemId;
	BuyableItem.ItemType itemType;
	bool UIShowing;
	bool disabledByForceBuyItem;

	void Start () 
	{
		UIDisplaySignal.AddListener (OnUIDisplaySignal);
		ForceBuyQuestItem.ForceBuyQuestItemNotification.AddListener (OnForceBuyItemNotification);

		// Without an assigned item, the BuyableItem is taken from this button's own game object.
		if (ItemToLaunch == null)
		{
			ItemToLaunch = RGCommon.Find.ComponentOnGameObject<BuyableItem> (this);
		}
		// Id and type are read once here and reused for every launch.
		itemId = ItemToLaunch.itemId;
		itemType = ItemToLaunch.itemType;
	}

	public override bool IsSelectable(GameObject obj)
	{
		return !UIShowing && !disabledByForceBuyItem;
	}
	
	public override PostSelectAction OnSelect(GameObject obj)
	{
		LaunchShopSignal.Dispatch (itemId, itemType);
		return base.OnSelect(obj);
	}

	void OnUIDisplaySignal (UIEventType type) 
	{
		if (type == UIEventType.Display)
		{
			UIShowing = true;
		}
		else if (type == UIEventType.Remove)
		{
			UIShowing = false;
		}
	}
	void OnForceBuyItemNotification (ForceBuyEventType eventType) 
	{
		if (eventType == ForceBuyEventType.Begin)
		{
			disabledByForceBuyItem = true;
		}
		else if (eventType == ForceBuyEventType.End)
		{
			disabledByForceBuyItem = false;
		}
	}

	/// <summary>
	/// Re-enables this one button during a forced purchase; the next Begin notification disables it
	/// again.
	/// </summary>
	public void EnableInteractionDuringForceBuy () 
	{
		disabledByForceBuyItem = false;
	}

	void OnDestroy () 
	{
		if (UIDisplaySignal != null)
			UIDisplaySignal.RemoveListener (OnUIDisplaySignal);
		if (ForceBuyQuestItem.ForceBuyQuestItemNotification != null)
			ForceBuyQuestItem.ForceBuyQuestItemNotification.RemoveListener (OnForceBuyItemNotification);
	}
}
