/*
 * Runs the inventory panel. Item buttons report selections here, and this fills the description
 * texts and sets the shared equip button's state. The equip button calls back to store the chosen
 * bait. Equipping writes CurrentBait, dispatches the static equipBaitNotification and refreshes
 * each cached bait button's background. Every showing starts with the current rod selected.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using RGCommon;
using UnityEngine;
using UnityEngine.UI;
public class InventoryGUI : MonoBehaviour {

	public Text descriptionHeader;
	public Text descriptionText;

	public Text BalanceText;

	public static Signal<BaitType> equipBaitNotification = new Signal<BaitType>();

	[Dependency]
	public BuyableItemData buyableItemData { get; set; }
	[Dependency]
	public InventoryManager inventoryManager { get; set; }
	[Dependency]
	public Localization localization { get; set; }

	InventoryItemButtonBait[] baitButtons;
	InventoryItemButton[] itemButtons;
	InventoryEquipButton equipButton;

	BaitType selectedBait;

	bool hasRunStart = false;

	void Awake()
	{
		// Dependency injection
		this.Inject();

		// GetComponentsInChildren skips inactive objects by default, so only buttons active at
		// Awake are cached; itemButtons takes every InventoryItemButton subclass, bait included.
		baitButtons = GetComponentsInChildren<InventoryItemButtonBait>();
		itemButtons = GetComponentsInChildren<InventoryItemButton>();
		equipButton = GetComponentInChildren<InventoryEquipButton>();
	}

	void Start()
	{
		hasRunStart = true;
		SetStartItem();
		UpdateBalance();
	}

	void OnEnable()
	{
		// The first OnEnable comes before Start, which does this work itself, so the guard keeps
		// it from running twice.
		if(hasRunStart == true)
		{
			SetStartItem();
			UpdateBalance();
		}
		
	}

	void SetStartItem()
	{
		BuyableItemData.Item itemData = buyableItemData.GetItemFromId(inventoryManager.Inventory.Rod.ToString());
		SelectGear(itemData);

		InventoryItemButtonRod rodButton = GetComponentInChildren<InventoryItemButtonRod>();
		// SelectGear cleared all glows first, so the rod's glow is the only one lit.
		rodButton.SetSelected(true);
	}


	public void SelectBait(BaitType baitType, BuyableItemData.Item itemData, int availableAmount)
	{
		// Glows clear first; the calling button lights its own glow after this returns.
		ClearSelectGlows();
		UpdateTexts(itemData.name, itemData.description);

		selectedBait = baitType;

		// Equipped bait gets the equipped look; otherwise any amount above zero makes the button
		// equippable, and 0 left gives the disabled look.
		if (baitType == inventoryManager.Inventory.CurrentBait)
		{
			//Already Equipped
			equipButton.SetIsEquipped();
		}		
		else
		{
			if(availableAmount > 0)
			{
				//Avaliable to equip
				equipButton.SetIsEquippable();
			}
			else
			{ 
				//disabled
				equipButton.SetDisabledEquip();
			}			
		}		
	}

	public void SelectGear(BuyableItemData.Item itemData)
	{
			UpdateTexts(itemData.name, itemData.description);

			ClearSelectGlows();
			equipButton.SetIsEquipped();
	}

	public void OnEquipButtonClick()
	{
		inventoryManager.Inventory.CurrentBait = selectedBait;
		equipBaitNotification.Dispatch(selectedBait);

		UpdateBaitButtons();
	}

	void UpdateTexts(string header, string description)
	{
		descriptionHeader.font = localization.GetLanguageFont();
		descriptionHeader.text = header;
		descriptionText.font = localization.GetLanguageFont();
		descriptionText.text = description;
	}

	void UpdateBalance()
	{
		BalanceText.text = inventoryManager.Inventory.Money.ToString();
	}
	
	void UpdateBaitButtons()
	{
		for (int i = 0; i < baitButtons.Length; i++)
		{
			baitButtons[i].UpdateVisual();
		}
	}

	void ClearSelectGlows()
	{
		for (int i = 0; i < itemButtons.Length; i++)
		{
			itemButtons[i].SetSelected(false);

		}
	}
}
