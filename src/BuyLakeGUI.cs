/*
 * Shows the price, player balance and buy state for one lake location, and sells a license for it.
 * Start injects dependencies, finds the child text and button components, then OnShow fills them;
 * later re-enables call OnShow again. OnShow subscribes OnBuyButtonClick to the static
 * BuyLakeButton click event and OnDisable removes it, so clicks reach this panel only while it is
 * enabled. A click deducts the item cost from inventory money, adds the location to the owned
 * licenses, reports the purchase and dispatches the go-back signal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;
using static BuyableItemData;
using Find = RGCommon.Find;

public class BuyLakeGUI : MonoBehaviour
{
    public Location mapLocation;
    private BuyLakeButton buyLakeButton = default;
    private Text infoText = default;
    private Text priceText = default;
    private Text priceShadowText = default;
    private Text currentBalance = default;

    /// <summary>
    /// Guards OnEnable, which Unity calls before Start on first activation, when dependencies and
    /// child references are still unset.
    /// </summary>
    private bool startHasRun = false;

    // Dependencies

    [Dependency]
    public InventoryManager InventoryManager
    {
        get; set;
    }

    [Dependency]
    public BuyableItemData BuyableItemData
    {
        get; set;
    }

    [Dependency]
    public Quest quest
    {
        get; set;
    }

    [Dependency]
    public RGOmniataTracking tracking
    {
        get; set;
    }

    /// <summary>
    /// The item id is the location enum name in lower case; the setter parses a name
    /// case-insensitively and, on an unknown name, logs an error and keeps the previous location.
    /// </summary>
    public string mapItemId
    {
        get
        {
            return mapLocation.ToString().ToLower();
        }
        set
        {
            // try and convert the string value into a location
            try
            {
                mapLocation = (Location)Enum.Parse(typeof(Location), value, true);
            }
            catch (ArgumentException)
            {
                // couldn't convert it so just report as an error
                Debug.LogError("Trying to assign location value with id: " + value);
            }
        }

    }

    // Use this for initialization
    void Start()
    {
        this.Inject();

        buyLakeButton = Find.ComponentOnChild<BuyLakeButton>(this, "BuyButton");
        infoText = Find.ComponentOnChild<Text>(this, "InfoText");
        priceText = Find.ComponentOnChild<Text>(this, "PriceTag/TextPrice");
        priceShadowText = Find.ComponentOnChild<Text>(this, "PriceTag/TextPriceShadow");
        currentBalance = Find.ComponentOnChild<Text>(this, "Balance/TextBalance");

        OnShow();
        startHasRun = true;
    }

    void OnShow()
    {

        BuyLakeButton.clickEvent.AddListener(OnBuyButtonClick);
        Item product = BuyableItemData.GetItemFromId(mapItemId);

        int balance = this.InventoryManager.Inventory.Money;
        currentBalance.text = balance.ToString();
        bool alreadyOwn = InventoryManager.Inventory.Licenses.Contains(mapLocation);

        // Available only when the lake is not owned and the item has no quest condition or its
        // condition equals the current quest state id; an owned lake is never available.
        bool available = !alreadyOwn && (product.questCondition == string.Empty || product.questCondition == this.quest.CurrentState.Id);


        OnGetProductsSuccess(product, balance, available);
    }

    void OnEnable()
    {
        if (startHasRun)
        {
            OnShow();
        }
    }

    // Event handlers
    private void OnGetProductsSuccess(Item product, int balance, bool available)
    {
        priceText.text = product.cost.ToString();
        priceShadowText.text = priceText.text;
        infoText.gameObject.SetActive(true);
        buyLakeButton.gameObject.SetActive(true);
        // Affordable includes an exact match, e.g. balance 100 and cost 100 gives true.
        buyLakeButton.IsAffordable = balance >= product.cost;
        buyLakeButton.IsAvailable = available;
    }

    void OnBuyButtonClick()
    {
        // Money is reduced before BuyItem, so tracking receives the balance after payment.
        ExtractCostFromWallet();
        BuyItem();
        FishODex.GoBackSignal.Dispatch();
    }

    void OnDisable()
    {
        BuyLakeButton.clickEvent?.RemoveListener(OnBuyButtonClick);
    }

    // Help functions

    void ExtractCostFromWallet()
    {
        Item product = BuyableItemData.GetItemFromId(mapItemId);
        int cost = product.cost;
        this.InventoryManager.Inventory.Money = this.InventoryManager.Inventory.Money - cost;
    }

    void BuyItem()
    {
        tracking.TrackBuyItem(mapItemId, this.InventoryManager.Inventory.Money, quest.CurrentMission.MissionNumber);
        this.InventoryManager.Inventory.Licenses.Add(mapLocation);
    }

}
