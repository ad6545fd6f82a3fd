/*
 * Sits beside a bait button and hides the object unless that button's bait is the inventory's
 * default bait.
 */
using RGCommon;
using UnityEngine;

[RequireComponent(typeof(InventoryItemButtonBait))]
public class InventoryItemDefaultBait : InventoryItemButton
{
	public override void OnShow()
	{
		BaitType baitType = Find.ComponentOnGameObject<InventoryItemButtonBait>(this).baitType;

		if (baitType != inventoryManager.Inventory.DefaultBait)
		{
			gameObject.SetActive(false);
		}
	}
}
