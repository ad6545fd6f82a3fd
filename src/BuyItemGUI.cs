/*
 * Fills the item details dialog. ShowItem looks up the item by id, works out equipped,
 * out-of-stock, available and affordable from the inventory and current quest, and pushes these to
 * the BuyButton, whose setters redraw it. It then writes headline, description, price and balance
 * with the language font. Child components are found by fixed paths in Awake, so ShowItem needs
 * Awake to have run. The static signal is the channel the buy and cancel buttons dispatch on, and
 * the dialog itself is never selectable.
 */
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using RGCommon;

public class BuyItemGUI : GazeButton
{
    /// <summary>
    /// Static so buttons can dispatch without a reference to this dialog.
    /// </summary>
    public static Signal<BuyItemGUIEventType> BuyItemGUISignal = new Signal<BuyItemGUIEventType>();

    [Dependency]
    public InventoryManager InventoryManager { get; set; }

    [Dependency]
    public BuyableItemData BuyableItemData { get; set; }

    [Dependency]
    public Quest QuestManager { get; set; }

    [Dependency]
    public Localization localization { get; set; }

    private BuyButton buyButton;
    private Text itemHeadline;
    private Text itemHeadlineShadow;
    private Text itemDescription;
    private Text currentBalance;
    private BuyPriceTag priceTag;
    private bool startInvoked;

    void Awake()
    {
        this.Inject();

        buyButton = Find.ComponentOnChild<BuyButton>(this, "Canvas/BuyDialog/BuyButton");
        // With IsIAP false, IsLoading never affects whether this buy button is selectable.
        buyButton.IsIAP = false;
        priceTag = Find.ComponentOnChild<BuyPriceTag>(this, "Canvas/PriceTag");
        itemHeadline = Find.ComponentOnChild<Text>(this, "Canvas/BuyDialog/HeadlineDialog");
        itemHeadlineShadow = Find.ComponentOnChild<Text>(this, "Canvas/BuyDialog/HeadlineDialogShadow");
        itemDescription = Find.ComponentOnChild<Text>(this, "Canvas/BuyDialog/TextDescription");
        currentBalance = Find.ComponentOnChild<Text>(this, "Canvas/BuyDialog/Balance/TextBalance");
    }

    public override bool IsSelectable(GameObject obj)
    {
        return false;
    }

    public void ShowItem(string itemId)
    {
        BuyableItemData.Item item = BuyableItemData.GetItemFromId(itemId);
        int currentPlayerMoney = InventoryManager.Inventory.Money;
        var currentQuestName = QuestManager.CurrentState.Id;
        bool buyOnce = item.shopBehavior == BuyableItemData.BuyableType.BuyOnce;
        bool consumableNonIAP = item.shopBehavior == BuyableItemData.BuyableType.ConsumableNonIAP;

        // An empty questCondition means the item is not tied to any quest state.
        bool questAvailable = item.questCondition == string.Empty || item.questCondition == currentQuestName;

        bool equipped = false;
        bool outOfStock = false;
        // Shop types other than BuyOnce and ConsumableNonIAP keep these defaults: not equipped, in
        // stock, available.
        bool available = true;
        
        // Example: with 50 money an item costing 50 is affordable, and one costing 51 is not.
        bool affordable = currentPlayerMoney >= item.cost;
        string price = item.cost.ToString();
        string money = currentPlayerMoney.ToString();
        if (buyOnce)
        {
            // Equipped gear is compared as lowercase enum names, the same form BuyableBobber and
            // BuyableBait use for their itemId.
            string currentBobberId = InventoryManager.Inventory.Bobber.ToString().ToLower();
            string currentReelId = InventoryManager.Inventory.Reel.ToString().ToLower();
            string currentRodId = InventoryManager.Inventory.Rod.ToString().ToLower();
            bool hasRequiredItem = item.requiredItem == string.Empty || item.requiredItem == currentBobberId
                || item.requiredItem == currentReelId || item.requiredItem == currentRodId;
            // defaultAvailable overrides both checks. Otherwise an item with questCondition "Q2"
            // and requiredItem "rod2" is available only in quest state Q2 while rod2, or the
            // matching reel or bobber id, is equipped.
            available = item.defaultAvailable || (questAvailable && hasRequiredItem);
            equipped = item.id == currentBobberId || item.id == currentReelId || item.id == currentRodId;
            // A BuyOnce item already in PurchasedItems shows as out of stock, even if it is no
            // longer equipped.
            outOfStock = InventoryManager.Inventory.PurchasedItems.Contains(item.id);
        }
        else if (consumableNonIAP)
        {
            equipped = false;
            outOfStock = false;
            available = item.defaultAvailable || questAvailable;
        }

        // Each assignment redraws the button. Only the last redraw counts, and it sees all four
        // new values.
        buyButton.IsCurrentlyEquipped = equipped;
        buyButton.IsAffordable = affordable;
        buyButton.IsAvailable = available;
        buyButton.IsOutOfStock = outOfStock;
        
        SetItemHeadline(item.name);
        SetDescription(item.description);
        SetPrice(price);
        SetCurrentBalance(money);
    }

    private void SetPrice(string price)
    {
        priceTag.SetPrice(price, localization.GetLanguageFont());
    }

    private void SetItemHeadline(string name)
    {
        itemHeadline.text = itemHeadlineShadow.text = name;
        itemHeadline.font = localization.GetLanguageFont();
        itemHeadlineShadow.font = localization.GetLanguageFont();
    }

    private void SetDescription(string descr)
    {
        itemDescription.text = descr;
        itemDescription.font = localization.GetLanguageFont();
    }

    private void SetCurrentBalance(string s)
    {
        currentBalance.text = s;
        currentBalance.font = localization.GetLanguageFont();
    }
}
