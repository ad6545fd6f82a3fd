/*
 * Rod for sale, identified by its lowercase rod type; buying it replaces the inventory's current
 * rod.
 */
using UnityEngine;

public class BuyableRod : BuyableItem 
{
	public RodType rodType;
	public float rotationSpeed = 0.01f;

	public override string itemId
	{
		get
		{
			return rodType.ToString ().ToLower ();
		}
	}
	
	public override ItemType itemType
	{
		get
		{
			return ItemType.Rod;
		}
	}

	protected override void RotateItem () 
	{
		// Spins about local Z by rotationSpeed degrees each frame while viewed.
		transform.Rotate (0f, 0f, rotationSpeed);
	}

	protected override void AddItemToInventory ()
	{
		InventoryManager.Inventory.Rod = rodType;
	}

	protected override void CheckQuestStateWobble ()
	{
	}

	protected override Vector3 GetInitialTransitionTargetRotation ()
	{
		return new Vector3 (60, 90, 0);
	}
}
