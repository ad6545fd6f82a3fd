/*
 * Gaze button that equips the bait chosen in the parent InventoryGUI, showing one of three looks:
 * equipped, equippable or disabled. Only the equippable state makes it selectable, and a select
 * switches it straight back to equipped, so it cannot fire twice for the same bait.
 */
using CakewalkIoC.Injection;
using RGCommon;
using UnityEngine;
using UnityEngine.UI;

public class InventoryEquipButton : GazeButton {

	public Sprite enabledBackground;
	public Sprite disabledBackground;

	public Image backGroundImage;
	public Text buttonText;

	public string equippableTextID = "GUI_InventoryEquipButton";
	public string equippedTextID = "GUI_InventoryEquippedButton";

	private bool selectable = false;

	[Dependency]
	public Localization localization { get; set; }
	InventoryGUI inventoryGUI;

	void Start()
	{
		// Dependency injection
		this.Inject();

		// Start looks these up itself, replacing any references set in the inspector.
		backGroundImage = RGCommon.Find.ComponentOnGameObject<Image>(this);
		buttonText = RGCommon.Find.ComponentInChildren<Text>(this);
		inventoryGUI = GetComponentInParent<InventoryGUI>();

		SetIsEquipped();
	}

	public override PostSelectAction OnSelect(GameObject obj)
	{
		inventoryGUI.OnEquipButtonClick();
		FishODex.SoundSignal.Dispatch(FishODexSoundEventType.Select);
		
		SetIsEquipped();
		return base.OnSelect(obj);
	}

	public override bool IsSelectable(GameObject obj)
	{
		return selectable;
	}

	public void SetIsEquipped()
	{
		backGroundImage.sprite = disabledBackground;
		buttonText.text = localization.GetString(equippedTextID);
		buttonText.font = localization.GetLanguageFont();
		selectable = false;
	}

	public void SetIsEquippable()
	{
		backGroundImage.sprite = enabledBackground;
		buttonText.text = localization.GetString(equippableTextID);
		buttonText.font = localization.GetLanguageFont();
		selectable = true;
	}

	/// <summary>
	/// Used for bait with none left: shows the equip label on the disabled background and blocks
	/// selection.
	/// </summary>
	public void SetDisabledEquip()
	{
		backGroundImage.sprite = disabledBackground;
		buttonText.text = localization.GetString(equippableTextID);buttonText.font = localization.GetLanguageFont();
		selectable = false;
	}

}
