/// <summary>
/// A bait shop item whose purchase adds buyAmount to the inventory's count for its bait type. Its
/// id is the lowercase enum name, and each RotateItem call turns it by rotationSpeed degrees about
/// Y.
/// </summary>
public class BuyableBait : BuyableItem
{
    public BaitType baitType;
    public int buyAmount;
    public float rotationSpeed = 0.5f;

    protected override void Awake()
    {
        base.Awake();
    }

    public override string itemId { get { return baitType.ToString().ToLower(); } }
    public override ItemType itemType { get { return ItemType.Bait; } }

    /// <summary>
    /// Empty override: bait does nothing on this quest check.
    /// </summary>
    protected override void CheckQuestStateWobble()
    {

    }
   
    protected override void AddItemToInventory()
    {
        int currentAmount;
        // Example: with 3 of this bait owned and buyAmount 5 the count becomes 8. With none owned,
        // a new entry of 5 is added.
        if (!InventoryManager.Inventory.Baits.TryGetValue(baitType, out currentAmount))
        {
            InventoryManager.Inventory.Baits.Add(baitType, buyAmount);
        }
        else
        {
            InventoryManager.Inventory.Baits[baitType] += buyAmount;
        }
    }

    protected override UnityEngine.Vector3 GetInitialTransitionTargetRotation()
    {
        // Target rotation is a half turn about the Y axis.
        return new UnityEngine.Vector3(0, 180, 0);
    }

    protected override void RotateItem()
    {
        base.transform.Rotate(0, -rotationSpeed, 0);
    }
}
