/*
 * Badge showing how many new fish types the inventory reports, hidden while that count is zero. It
 * reads the count on Awake, Start and each enable, and after Start it also follows
 * NumberOfNewFishesSignal until destroyed.
 */
using CakewalkIoC.Injection;
using RGCommon;
using UnityEngine;
using UnityEngine.UI;

public class NumberOfNewFishTypes : MonoBehaviour
{
	[Dependency]
	public InventoryManager InventoryManager { get; set; }

	Text textComponent;
	Image backgroundImage;

	void Awake()
	{
		// Dependency injection
		this.Inject();

		textComponent = RGCommon.Find.ComponentInChildren<Text>(this);
		backgroundImage = RGCommon.Find.ComponentOnChild<Image>(this, "NewFishNotificationBackground");
		UpdateNumber();
	}

	void Start()
	{
		UpdateNumber();
		this.InventoryManager.Inventory.NumberOfNewFishesSignal.AddListener(SetNumber);
	}

	void OnDestroy()
	{
		this.InventoryManager.Inventory.NumberOfNewFishesSignal.RemoveListener(SetNumber);
	}

	void OnEnable()
	{
		UpdateNumber();
	}

	void UpdateNumber()
	{
		// Leaves the badge unchanged when the manager or its inventory is null.
		if (this.InventoryManager == null) { return; }
		if (this.InventoryManager.Inventory == null) { return; }

		int numNew = this.InventoryManager.Inventory.NumberOfNewFishes;
		
		SetNumber(numNew);
	}

	void SetNumber(int number)
	{
		bool showNotification = number != 0;
		if (showNotification)
		{
			// At zero the old text stays, but both parts are disabled.
			textComponent.text = number.ToString();
		}
		textComponent.enabled = showNotification;
		backgroundImage.enabled = showNotification;
	}
}
