/*
 * Drives a map button for a location that may still have to be bought: it shows the price, or the
 * catch count once the licence is owned, and a padlock in listed quest states. Dependencies are
 * injected in Start, after which OnShow subscribes to quest state changes and recomputes enabled,
 * wobbling and visible elements; later enables repeat OnShow. Gazing either enlarges the label
 * when owned or fades in an info panel when not, and selecting either forwards a Select to the map
 * or dispatches FishODexMenuButton.SelectSignal with the content and itemID.
 */
using UnityEngine;
using UnityEngine.UI;
using RGCommon;
using System.Linq;
using CakewalkIoC.Injection;

public class FishODexIAPGazeEventButton : MapGazeEventButton {
	[Tooltip("Content to be displayed in view")]
	public GameObject content;
	[Tooltip("Queststates where the button is disabled.")]
	public string[] disabledQuestStates;
	[Tooltip("QuestStates where the button is wobbling.")]
	public string[] wobblingQuestStates;
	public string itemID;

	private Text infoLabel;
	private Text catchLabel;
	private Image infoBackground;
	private Text label;
	private GameObject pin;
	private GameObject line;
	private Padlock padlock;
	private Vector3 originalScale;
	private Vector3 hoverScale;
	private bool isEnabled;
	private bool wobble;
	private Vector3 startScale;
	private Text priceLabel;
	private GameObject coin;
	private float wobbleSpeed = 5f;
	private float wobbleMagnitude = 0.1f;
	/// <summary>
	/// Unity calls OnEnable before Start, and injection happens in Start, so this flag keeps the
	/// first OnShow from running before dependencies exist.
	/// </summary>
	private bool startHasRun = false;

	[Dependency]
	public FishODexEvent FishodexSignal{ get; set; }

	[Dependency]
	public Quest Quest{ get; set; }

	[Dependency]
	public BuyableItemData BuyableItemData{ get; set; }

	[Dependency]
	public InventoryManager InventoryManager{ get; set; }

	private void Start () {
		this.Inject ();
		isEnabled = true;
		wobble = false;

		VerifyComponents ();
		// The info panel starts fully transparent; gaze fades it in.
		SetInfoAlpha (0f);
		startScale = label.transform.localScale;
		float scaleMult = 1.1f;
		// The hover target is 10% larger, e.g. a scale of 1 becomes 1.1.
		hoverScale = startScale * scaleMult;

		OnShow ();

		startHasRun = true;
	}

	private void Reset(){
		VerifyComponents ();
	}

	private void VerifyComponents(){
		// Children are found by name path, so renaming Label, InfoBackground/InfoLabel,
		// PriceLabel, Coin, CatchLabel, Pin or Line in the prefab breaks these lookups; Reset also
		// runs this in the editor.
		label = Find.ChildByName (this, "Label").GetComponent<Text> ();
		infoBackground = Find.ChildByName (this, "InfoBackground").GetComponent<Image> ();
		infoLabel = Find.ChildByName (this, "InfoBackground/InfoLabel").GetComponent<Text> ();
		priceLabel = Find.ChildByName (this, "PriceLabel").GetComponent<Text> ();
		coin = Find.ChildByName (this, "Coin");
		catchLabel = Find.ChildByName (this, "CatchLabel").GetComponent<Text> ();
		pin = Find.ChildByName (transform, "Pin");
		line = Find.ChildByName (transform, "Line");
		padlock = GetComponentInChildren<Padlock> ();
		// The catch count stays hidden until SetButtonState finds the licence owned.
		catchLabel.gameObject.SetActive (false);
	}

	private void OnShow(){
		// OnShow runs on every enable and the listener is removed only in OnDestroy, so it is
		// removed first, to be added once.
		Quest.EnterQuestStateSignal.RemoveListener (OnEnterQuestState);
		Quest.EnterQuestStateSignal.AddListener (OnEnterQuestState);
		CheckQuestState ();
		SetButtonState ();
		SetPriceTag (itemID);
	}

	private void SetPriceTag(string id){
		// The cost comes from the item catalog by itemID, not from the location.
		BuyableItemData.Item item = BuyableItemData.GetItemFromId (id);
		priceLabel.text = item.cost.ToString ();
	}

	private void OnEnable(){
		//fixes double enabling the first time
		if (startHasRun)
			OnShow ();
	}

	private void SetButtonState (){

		bool isUnlocked = InventoryManager.Inventory.Licenses.Contains(location);

		if (isUnlocked) {
			priceLabel.gameObject.SetActive (false);
			coin.SetActive (false);
			pin.SetActive (true);
			line.SetActive (true);
			catchLabel.gameObject.SetActive (true);
			// Shows caught fish over a fixed 10, e.g. 4 gives "4/10"; the scene name comes from
			// the parent MapContentScript's mapping.
			catchLabel.text = InventoryManager.GetNumFishCaughtInLocation (GetComponentInParent<MapContentScript> ().GetSceneNameFromLocation (location)) + "/10";
		}

		if (padlock) {

			//Disabled
			if (disabledQuestStates.Contains (this.Quest.CurrentState.Id)) {
				padlock.gameObject.SetActive (true);
				label.gameObject.SetActive (false);
				priceLabel.gameObject.SetActive (false);
				coin.SetActive (false);
				catchLabel.gameObject.SetActive (false);
			} else {
				padlock.gameObject.SetActive (false);
				// Clearing the field makes later calls skip this whole block, so once hidden here
				// the padlock is not shown again by this method.
				padlock = null;
				label.gameObject.SetActive (true);
				// Outside locked states, price and coin show only when not owned and the catch
				// count only when owned.
				priceLabel.gameObject.SetActive (!isUnlocked);
				coin.SetActive (!isUnlocked);
				catchLabel.gameObject.SetActive (isUnlocked);
			}
		}
		
	}

	private void Update(){
		if (wobble) {
			// The scale swings between 0.9 and 1.1 of startScale; with speed 5 one cycle takes
			// 2π/5 ≈ 1.26 s.
			transform.localScale = startScale * (1 + Mathf.Sin (Time.timeSinceLevelLoad * wobbleSpeed) * wobbleMagnitude);
		}
	}

	private void OnEnterQuestState (QuestState obj)
	{
		CheckQuestState ();
	}

	public override bool IsSelectable(GameObject obj){
		return isEnabled;
	}

	private void CheckQuestState(){
		// Runs from OnShow and on each quest state change, so selectability and wobble follow the
		// current state.
		if (disabledQuestStates.Contains (this.Quest.CurrentState.Id))
			Disable ();
		else
			Enable ();

		if (wobblingQuestStates.Contains (this.Quest.CurrentState.Id))
			wobble = true;
		else
			wobble = false;
	}

	private void Disable(){
		LeanTween.cancel (label.gameObject);
		isEnabled = false;
	}

	private void Enable(){
		isEnabled = true;
	}

	public override void OnStartGaze ()
	{
		if (InventoryManager.Inventory.Licenses.Contains (location)) {
			LeanTween.cancel (label.gameObject);
			LeanTween.scale (label.gameObject, hoverScale, 0.2f).setEase (LeanTweenType.easeOutBounce);
		} else {
			LeanTween.cancel (infoLabel.gameObject);
			LeanTween.cancel (infoBackground.gameObject);
			// Fades from the current alpha to 1 over 0.4 s, so an interrupted fade-out resumes
			// without a jump.
			LeanTween.value (infoLabel.gameObject, infoLabel.color.a, 1, 0.4f).setOnUpdate (SetInfoAlpha);
		}
		FishodexSignal.Dispatch (FishODexEventType.ItemHover, gameObject.transform);
		guiMapEvent.Dispatch (GuiMapEventType.StartGaze, location);
	}


	public override void OnStopGaze ()
	{
		if (InventoryManager.Inventory.Licenses.Contains (location)) {
			LeanTween.cancel (label.gameObject);
			LeanTween.scale (label.gameObject, startScale, 0.2f).setEase (LeanTweenType.easeOutBounce);
		} else {
			LeanTween.cancel (infoLabel.gameObject);
			LeanTween.value (infoBackground.gameObject, infoLabel.color.a, 0, 0.4f).setOnUpdate (SetInfoAlpha);
		}
		guiMapEvent.Dispatch (GuiMapEventType.StopGaze, location);
	}

	private void SetInfoAlpha(float value){
		// The background reaches only 75% of the label's alpha, e.g. 1 gives 0.75.
		infoBackground.color = new Color (infoBackground.color.r, infoBackground.color.g, infoBackground.color.b, value * 0.75f);
		infoLabel.color = new Color (infoLabel.color.r, infoLabel.color.g, infoLabel.color.b, value);
	}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
		// Owned locations go to the map's Select handling; others open the content through the
		// menu signal and stop any wobble.
		if (InventoryManager.Inventory.Licenses.Contains (location)) {
			guiMapEvent.Dispatch (GuiMapEventType.Select, location);
		} else {
			FishODexMenuButton.SelectSignal.Dispatch (content, true, itemID);
			if (wobble)
				wobble = false;
		}

		FishODexSignal.Dispatch (FishODexEventType.ItemSelect, gameObject.transform);
		return GazeButton.PostSelectAction.Restart;
	}

	private void OnDestroy(){
		// label is still null if VerifyComponents never ran.
		if (label != null)
			LeanTween.cancel (label.gameObject);

		if(Quest.EnterQuestStateSignal != null)
			Quest.EnterQuestStateSignal.RemoveListener (OnEnterQuestState);
	}
}
