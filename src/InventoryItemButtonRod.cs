/*
 * Slot for the inventory's current rod; OnShow refreshes the thumbnail and item data on every
 * enable after Start. InventoryGUI also looks this button up to start each showing with the rod
 * selected.
 */
using static FishODex;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemButtonRod : InventoryItemButton {

	public Image thumbnail;
	public Image selectedGlow;

	RodType rodType;
	BuyableItemData.Item itemData;
	
	public override void OnShow()
	{
		rodType = inventoryManager.Inventory.Rod;
		thumbnail.sprite = InventoryImageRegistry.GetRodSprite(rodType);

		itemData = buyableItemData.GetItemFromId(rodType.ToString());
	}

	public override PostSelectAction OnSelect(GameObject obj)
	{
		inventoryGUI.SelectGear(itemData);
		// Lights after SelectGear has cleared all glows.
		SetSelected(true);

		SoundSignal.Dispatch(FishODexSoundEventType.Select);
		return base.OnSelect(obj);
	}

	public override void SetSelected(bool selected)
	{
		selectedGlow.gameObject.SetActive(selected);
	}
}
