/*
 * Location license for sale: its id is the lowercase location name, and buying it adds the
 * location to the inventory's licenses.
 */
using UnityEngine;

public class BuyableLicense : BuyableItem 
{
	public Location location;
	public float rotationSpeed = 0.5f;

	public override string itemId
	{
		get
		{
			return location.ToString ().ToLower ();
		}
	}

	public override ItemType itemType
	{
		get
		{
			return ItemType.Location;
		}
	}

	protected override void AddItemToInventory ()
	{
		InventoryManager.Inventory.Licenses.Add (location);
	}

	protected override void CheckQuestStateWobble ()
	{
	}

	protected override Vector3 GetInitialTransitionTargetRotation ()
	{
		// Zero Euler angles, so the viewed license tweens to an unrotated pose.
		return new Vector3 ();
	}

	protected override void RotateItem () 
	{
		transform.Rotate (0, -rotationSpeed, 0);
	}
} 
