/*
 * Runs the shop purchase flow for one item at a time. A launch from a shop button records that
 * item and sends ShowItem on BuyableItem's static signal. The buy GUI's choice then sends
 * ItemPurchased or PutBackItem for the same id and closes the shop. While shopIsOpen is set,
 * further launch requests are ignored.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using CakewalkIoC.Injection;

public class ShopLogic : MonoBehaviour 
{
	[Dependency]
	public InventoryManager InventoryManager { get; set;}

	[Dependency]
	public	BuyableItemData	BuyableItemData		{ get; set; }

	[Dependency]
	public Quest quest { get; set;}

	[Dependency]
	public RGOmniataTracking tracking { get; set; }

	string showingItemId;
	BuyableItem.ItemType showingItemType;
	bool shopIsOpen;

	void Start () 
	{
		IoCExtentions.Inject (this);
		LaunchShopGUIButton.LaunchShopSignal.AddListener (OnLaunchShop);
		BuyItemGUI.BuyItemGUISignal.AddListener (OnBuyGUISignal);
	}

	void OnLaunchShop (string itemId, BuyableItem.ItemType itemType) 
	{
		if (shopIsOpen)
			return;
		showingItemId = itemId;
		showingItemType = itemType;
		shopIsOpen = true;
		
		DispatchBuyableEvent(BuyableItemEventType.ShowItem);
	}

	void OnBuyGUISignal (BuyItemGUIEventType eventType) 
	{
		switch (eventType)
		{
			case BuyItemGUIEventType.OnBuyButtonClicked:
				ExtractCostFromWallet();
				BuyItem();
				break;
			case BuyItemGUIEventType.OnCancelButtonClicked:
				DispatchBuyableEvent(BuyableItemEventType.PutBackItem);
				OnClose();
				break;
			default:
				break;
		}
	}

	void ExtractCostFromWallet () 
	{
		// Cost is looked up by the id held since launch; for example, money 100 and cost 30 leaves
		// 70, which is the balance later sent to tracking.
		var itemCost = BuyableItemData.GetItemFromId (showingItemId).cost;
		InventoryManager.Inventory.Money -= itemCost;
	}

	void BuyItem () 
	{
		List<string> purchasedItems = InventoryManager.Inventory.PurchasedItems;
		// Buying the same id again adds no second entry.
		if (!purchasedItems.Contains (showingItemId))
		{
			purchasedItems.Add(showingItemId);
		}

		tracking.TrackBuyItem (showingItemId, InventoryManager.Inventory.Money, quest.CurrentMission.MissionNumber);
		DispatchBuyableEvent (BuyableItemEventType.ItemPurchased);
		OnClose ();
	}

	void DispatchBuyableEvent (BuyableItemEventType eventType) 
	{
		BuyableItem.BuyableItemSignal.Dispatch (showingItemId, eventType, showingItemType);
	}

	/// <summary>
	/// Only clears the flag; the item's own return animation is driven by the events sent before
	/// this.
	/// </summary>
	void OnClose () 
	{
		shopIsOpen = false;
	}

	void OnDestroy () 
	{
		LaunchShopGUIButton.LaunchShopSignal.RemoveListener (OnLaunchShop);
		BuyItemGUI.BuyItemGUISignal.RemoveListener (OnBuyGUISignal);
	}
}
