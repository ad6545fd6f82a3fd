/*
 * A bobber shop item whose purchase replaces the equipped bobber, with no count kept. Its id is
 * the lowercase BobberType name, and each RotateItem call turns it 0.5 degrees about its own Y
 * axis.
 */
using RGCommon;
using UnityEngine;

public class BuyableBobber : BuyableItem
{
	public BobberType bobberType;

    /// <summary>
    /// This fixed vector, not rotationSpeed, sets the turn per RotateItem call.
    /// </summary>
    private Vector3 rotationVector = new Vector3(0.0f, 0.5f, 0.0f);

    public float rotationSpeed = 0.5f;

    public override string itemId { get { return bobberType.ToString().ToLower(); } }
    public override ItemType itemType { get { return ItemType.Bobber; } }

    protected override void CheckQuestStateWobble()
    {
    
    }

	protected override void RotateItem()
    {
        transform.Rotate(rotationVector, Space.Self);
    }

    protected override Vector3 GetInitialTransitionTargetRotation()
    {
        return new Vector3(30, 0, 30);
    }

    protected override void AddItemToInventory()
    {
        // The previously equipped bobber is simply overwritten.
        InventoryManager.Inventory.Bobber = bobberType;
    }
}
