/*
 * A gaze-selectable purchase button whose label and background follow four flags set by the buy
 * dialog. Each of those setters reruns UpdateButtonStatus, which shows the localized text of the
 * first blocking reason with the disabled sprite, or an empty label with the regular sprite.
 * IsSelectable applies the same blocks, plus IAP loading. OnSelect dispatches a buy event on the
 * static BuyItemGUI signal and then refuses selection for one second through a LeanTween delayed
 * call.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using RGCommon;
using UnityEngine;
using UnityEngine.UI;

public class BuyButton : GazeButton
{
    public Sprite regularBackground;
    public Sprite disabledBackground;

    protected bool isAffordable;
    protected bool isAvailable;
    private bool outOfStock;
    private bool isEquipped;
    private bool isIAP;
    private bool isLoading;

    private Image buttonBackground;
    private Text buttonInfo;
    protected bool disableAfterClick;

    [Dependency]
    public Localization localization { get; set; }

    /// <summary>
    /// Injection must come first, because any later flag setter calls UpdateButtonStatus, which
    /// reads localization and the two child components found here by name.
    /// </summary>
    void Awake()
    {
        this.Inject();

        buttonBackground = Find.ComponentOnChild<Image>(this, "ButtonImage");
        buttonInfo = Find.ComponentOnChild<Text>(this, "TextButtonInfo");
    }

    public bool IsAffordable
    {
        get { return isAffordable; }
        set
        {
            isAffordable = value;
            UpdateButtonStatus();
        }
    }

    public bool IsAvailable
    {
        get { return isAvailable; }
        set
        {
            isAvailable = value;
            UpdateButtonStatus();
        }
    }

    public bool IsCurrentlyEquipped
    {
        get { return isEquipped; }
        set
        {
            isEquipped = value;
            UpdateButtonStatus();
        }
    }

    public bool IsOutOfStock
    {
        get { return outOfStock; }
        set
        {
            outOfStock = value;
            UpdateButtonStatus();
        }
    }

    /// <summary>
    /// Unlike the four flags above, IsIAP and IsLoading do not refresh the display; they only
    /// change what IsSelectable returns.
    /// </summary>
    public bool IsIAP
    {
        get { return isIAP; }
        set { isIAP = value; }
    }

    public bool IsLoading
    {
        get { return isLoading; }
        set { isLoading = value; }
    }

    /// <summary>
    /// Reasons are checked in a fixed priority: equipped, out of stock, not yet available, not
    /// affordable. For example, an equipped item the player also cannot afford shows only the
    /// "already equipped" text.
    /// </summary>
    protected void UpdateButtonStatus()
    {
        if (isEquipped)
        {
            DisableButton(localization.GetString("GUI_ShopAlreadyEquipped"));
        }
        else if (outOfStock)
        {
            DisableButton(localization.GetString("GUI_ShopOutOfStock"));
        }
        else if (!isAvailable)
        {
            DisableButton(localization.GetString("GUI_ShopNotYetAvailable"));
        }
        else if (!isAffordable)
        {
            DisableButton(localization.GetString("GUI_ShopNotEnoughMoney"));
        }
        else
        {
            EnableButton();
        }
    }

    void DisableButton(string str)
    {
        buttonInfo.text = str;
        buttonInfo.font = localization.GetLanguageFont();
        buttonBackground.sprite = disabledBackground;
    }

    void EnableButton()
    {
        buttonInfo.text = string.Empty;
        buttonInfo.font = localization.GetLanguageFont();
        buttonBackground.sprite = regularBackground;
    }

    /// <summary>
    /// A button shown disabled (equipped, out of stock, not available, not affordable) can't be
    /// selected.
    /// </summary>
    public override bool IsSelectable(GameObject obj)
    {
        // disableAfterClick is true during the one second after a click, so a lingering gaze
        // cannot buy twice. Equipped or out-of-stock items are blocked outright, and IAP items are
        // also blocked while loading.
        if(disableAfterClick || isEquipped || outOfStock)
        {
            return false;
        }

        if (isIAP)
        {
            return IsAffordable && IsAvailable && !isLoading;
        }
        return IsAffordable && IsAvailable;
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        if (isIAP)
        {
            BuyItemGUI.BuyItemGUISignal.Dispatch(BuyItemGUIEventType.OnBuyButtonIAPClicked);
        }
        else
        {
            BuyItemGUI.BuyItemGUISignal.Dispatch(BuyItemGUIEventType.OnBuyButtonClicked);
        }

        // The delayed call is bound to this gameObject, which lets OnDestroy cancel it so the
        // lambda never runs after the button is gone.
        disableAfterClick = true;
        
        LeanTween.delayedCall(gameObject, 1f, () =>
        {
            disableAfterClick = false;
        }); 
        return PostSelectAction.WaitForLookAway;
    }

    void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }
}
