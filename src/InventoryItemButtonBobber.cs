/*
 * Slot for the bobber currently in the inventory; each OnShow refreshes its thumbnail and item
 * data, so a changed bobber shows on the next enable.
 */
using static FishODex;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemButtonBobber : InventoryItemButton {

	public Image thumbnail;
	public Image selectedGlow;

	BobberType bobberType;
	BuyableItemData.Item itemData;

	public override void OnShow()
	{
		bobberType = inventoryManager.Inventory.Bobber;
		thumbnail.sprite = InventoryImageRegistry.GetBobberSprite(bobberType);

		itemData = buyableItemData.GetItemFromId(bobberType.ToString());
	}

	public override PostSelectAction OnSelect(GameObject obj)
	{
		inventoryGUI.SelectGear(itemData);
		SoundSignal.Dispatch(FishODexSoundEventType.Select);
		// Runs after SelectGear cleared all glows, leaving only this one lit.
		SetSelected(true);

		return base.OnSelect(obj);
	}

	public override void SetSelected(bool selected)
	{
		selectedGlow.gameObject.SetActive(selected);
	}
}
