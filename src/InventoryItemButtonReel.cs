/*
 * Slot for the reel currently in the inventory; each OnShow refreshes its thumbnail and item data,
 * so a changed reel shows on the next enable.
 */
using static FishODex;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemButtonReel : InventoryItemButton {

	public Image thumbnail;
	public Image selectedGlow;

	ReelType reelType;
	BuyableItemData.Item itemData;

	public override void OnShow()
	{
		reelType = inventoryManager.Inventory.Reel;
		thumbnail.sprite = InventoryImageRegistry.GetReelSprite(reelType);

		itemData = buyableItemData.GetItemFromId(reelType.ToString());
	}

	public override PostSelectAction OnSelect(GameObject obj)
	{
		inventoryGUI.SelectGear(itemData);
		SoundSignal.Dispatch(FishODexSoundEventType.Select);
		// Lit after SelectGear cleared every glow, so it is the only one showing.
		SetSelected(true);
		return base.OnSelect(obj);
	}

	public override void SetSelected(bool selected)
	{
		selectedGlow.gameObject.SetActive(selected);
	}
}
