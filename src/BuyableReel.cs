/*
 * Reel for sale, identified by its lowercase reel type; buying it sets the inventory's single reel
 * slot, replacing whatever reel was there.
 */
using UnityEngine;

public class BuyableReel : BuyableItem 
{
	public ReelType reelType;
	public float rotationSpeed = 0.5f;

	public override string itemId
	{
		get
		{
			return reelType.ToString ().ToLower ();
		}
	}

	public override ItemType itemType
	{
		get
		{
			return ItemType.Reel;
		}
	}

	protected override void RotateItem () 
	{
		transform.Rotate (0, rotationSpeed, 0);
	}

	protected override void CheckQuestStateWobble ()
	{
	}

	protected override Vector3 GetInitialTransitionTargetRotation ()
	{
		// Views the reel turned a quarter turn about Y.
		return new Vector3 (0, -90, 0);
	}

	protected override void AddItemToInventory ()
	{
		InventoryManager.Inventory.Reel = reelType;
	}
} 
