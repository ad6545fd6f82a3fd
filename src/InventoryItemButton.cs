/*
 * Base for inventory buttons. It finds the owning InventoryGUI in Awake and gives subclasses
 * OnShow and OnHide hooks, which run on each enable and disable once Start has run.
 */
using CakewalkIoC.Injection;
using RGCommon;
using UnityEngine;
using UnityEngine.UI;

public abstract class InventoryItemButton : GazeButton {

	protected bool hasRunStart = false;

	[Dependency]
	public BuyableItemData buyableItemData { get; set; }
	[Dependency]
	public InventoryManager inventoryManager { get; set; }

	protected InventoryGUI inventoryGUI { get; private set; }

	void Awake()
	{
		// Dependency injection
		this.Inject();

		//get parent
		InventoryGUI parent = GetComponentInParent<InventoryGUI>();
			inventoryGUI = parent;
	}


	void Start () {
		hasRunStart = true;
		OnShow();
	}

	void OnEnable () {
		// The first OnEnable precedes Start, which calls OnShow itself.
		if (!hasRunStart) { return; }

		OnShow();
	}

	void OnDisable () {
		if (hasRunStart) { OnHide(); }
	}

	public virtual void OnShow()
	{}

	public virtual void OnHide()
	{}

	public virtual void SetSelected(bool selected)
	{}

}
