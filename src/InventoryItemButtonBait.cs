/*
 * Bait slot that shows how much of its bait the inventory holds and hides itself when there is
 * none and the bait is not infinite. The equipped bait gets a different background. Selecting the
 * slot passes the bait to InventoryGUI.
 */
using static FishODex;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemButtonBait : InventoryItemButton {

	public Sprite defaultBackGround;
	public Sprite equippedBackGround;

	public Image selectedGlow;
	public Image backgroundImage;
	public Text amountText;

	public bool infiniteAmount;
	public BaitType baitType;

	BuyableItemData.Item itemData;
	int availableAmount;
	
	public override void OnShow()
	{
		itemData = buyableItemData.GetItemFromId(baitType.ToString());

		// A failed TryGetValue leaves availableAmount at 0; infinite bait stays shown with that 0
		// and its fixed label. A hidden button still runs the lines below.
		if (inventoryManager.Inventory.Baits.TryGetValue(this.baitType, out availableAmount) || infiniteAmount)
		{
			//ok
		}
		else
		{
			gameObject.SetActive(false);
		}

		SetAmountText(availableAmount);

		UpdateVisual();
	}

	public void UpdateVisual()
	{
        if (baitType == inventoryManager.Inventory.CurrentBait)
        {
			SetEquipped(true);
		}
		else
		{
			SetEquipped(false);
		}
	}

	public override bool IsSelectable(GameObject obj)
	{
		return base.IsSelectable(obj);
	}

	public override PostSelectAction OnSelect(GameObject obj)
	{
		// Passes the amount cached at the last OnShow; an infinite bait never runs out.
		inventoryGUI.SelectBait(this.baitType, itemData, infiniteAmount ? int.MaxValue : availableAmount);
		SoundSignal.Dispatch(FishODexSoundEventType.Select);
		// Called after SelectBait, which cleared every glow, so this one ends up the only glow
		// lit.
		SetSelected(true);

		return base.OnSelect(obj);
	}

	public override void SetSelected(bool selected)
	{
		selectedGlow.gameObject.SetActive(selected);
	}

	public void SetEquipped(bool equipped)
	{
		if (equipped)
		{
			backgroundImage.sprite = equippedBackGround;
		}
		else
		{
			backgroundImage.sprite = defaultBackGround;
		}
	}

	void SetAmountText(int amount)
	{
		if (infiniteAmount)
		{
			amountText.text = "8";
		}
		else
		{
			amountText.text = amount.ToString();
		}
	}

}
