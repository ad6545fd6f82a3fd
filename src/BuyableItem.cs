using UnityEngine;
using System.Collections.Generic;
using CakewalkIoC.Injection.Reflection;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;

/// <summary>
/// Base for shop items the player can view and buy. Each subclass supplies its id, type, inventory
/// effect, viewing rotation and spin.
/// </summary>
public abstract class BuyableItem : MonoBehaviour
{
	/// <summary>
	/// Shared by every item in the scene; each listener ignores dispatches whose id differs from
	/// its own itemId, so ids must be unique among live items.
	/// </summary>
	public static Signal<string, BuyableItemEventType, ItemType> BuyableItemSignal = new Signal<string, BuyableItemEventType, ItemType> ();

	[Dependency]
	public UIDisplayEvent UIDisplaySignal { get; set;}

	[Dependency]
	public InventoryManager InventoryManager { get; set;}

	[Dependency]
	public	BuyableItemData	BuyableItemData		{ get; set; }

	[Dependency]
	public Quest Quest { get; set; }

	[Dependency]
	public GameSession GameSession { get; set; }

	//offset position from the UI anchor when the item is being viewed
	public Vector3 UIAnchorOffset = new Vector3(0f, 0f, -0.1f);

	//how big the item is when it's being viewed
	public Vector3 scaledUpScale = new Vector3 (4f, 4f, 4f);

	//how fast the item will be moved over to the player's backpack when bought
	public float moveToPlayerTime = 1f;
	//how far from the player's face the item should aim to go
	public Vector3 moveToPlayerOffset = new Vector3(0f, -0.25f, 0f);

	public Transform buyItemDisplayAnchor;
	public Transform boughtItemTargetPos;

	public float wobbleSpeed = 5f;
	public float wobbleMagnitude = 0.1f;

	protected bool			isInView 			= false;
	protected bool			wobble 				= false;
	protected Vector3		originalPosition	= Vector3.zero;
	protected Vector3		originalScale		= Vector3.zero;
	protected Quaternion	originalRotation	= new Quaternion();
	protected Collider		selectionCollider	= null;

	public enum ItemType { Rod, Reel, Bobber, Bait, Location };

	public abstract string itemId { get; }
	public abstract ItemType itemType { get; }

	protected virtual void Awake () 
	{
		IoCExtentions.Inject (this);
	}

	/// <summary>
	/// Original transform is captured here, so anything that moves the item before Start makes that
	/// moved pose the put-back and reset target.
	/// </summary>
	protected virtual void Start () 
	{
		selectionCollider = RGCommon.Find.ComponentOnGameObject<Collider> (this);
		BuyableItemSignal.AddListener (OnBuyableItemsSignal);
		Quest.EnterQuestStateSignal.AddListener (OnEnterQuestState);

		originalPosition = transform.position;
		originalScale = transform.localScale;
		originalRotation = transform.rotation;
		
		isInView = false;
		wobble = false;
		CheckQuestStateWobble ();
	}

	void OnBuyableItemsSignal(string itemId, BuyableItemEventType eventType, ItemType itemType)
	{
		// Every item receives every shop event; only the matching id reacts.
		if (itemId != this.itemId)
			return;

		switch (eventType) 
		{
			case BuyableItemEventType.ShowItem:
				ViewItem ();
				break;
			case BuyableItemEventType.ItemPurchased:
				OnItemPurchased ();
				break;
			case BuyableItemEventType.PutBackItem:
				PutBackItem ();
				break;
			case BuyableItemEventType.ResetItem:
				ResetItem ();
				break;
			default:
				break;
		}
	}

	void Update () 
	{
		//RotateItem is defined by each inheriting class to specify the behavior, same for CheckQuestState
		if (isInView)
			RotateItem ();
		// Pulses the scale around the original, e.g. with magnitude 0.1 it swings between 0.9x and
		// 1.1x; skipped while viewed so it doesn't fight the scale tween.
		if (wobble && !isInView)
			transform.localScale = originalScale * (1 + (Mathf.Sin (Time.timeSinceLevelLoad * wobbleSpeed) * wobbleMagnitude));
	}

	void ViewItem () 
	{
		wobble = false;
		// Disabling the collider stops the item from being gazed at again while it is on display.
		selectionCollider.enabled = false;
		UIDisplaySignal.Dispatch (UIEventType.Display);

		var targetPos = buyItemDisplayAnchor.position + UIAnchorOffset;
		var targetRotation = GetInitialTransitionTargetRotation ();
		var interpTime = 1f;

		LeanTween.move (gameObject, targetPos, interpTime).setEase(LeanTweenType.easeInOutSine);
		LeanTween.rotate (gameObject, targetRotation, interpTime).setEase(LeanTweenType.easeInOutSine);
		LeanTween.scale (gameObject, scaledUpScale, interpTime).setEase(LeanTweenType.easeInOutSine);

		//let the animation play before allowing the item to rotate (since the item's own rotation script changes rotation)
		LeanTween.delayedCall (gameObject, interpTime + 0.2f, () => {
			isInView = true;
		});
	}

	void PutBackItem () 
	{
		selectionCollider.enabled = true;

		var interpTime = 1.5f;

		LeanTween.move (gameObject, originalPosition, interpTime).setEase(LeanTweenType.easeInOutSine);
		LeanTween.rotate (gameObject, originalRotation.eulerAngles, interpTime).setEase(LeanTweenType.easeInOutSine);
		LeanTween.scale (gameObject, originalScale, interpTime).setEase(LeanTweenType.easeInOutSine);

		// isInView stays true until the tweens finish, so RotateItem keeps spinning the item
		// during the return and the final rotation may differ from originalRotation.
		LeanTween.delayedCall (gameObject, interpTime, () => {
			isInView = false;
			UIDisplaySignal.Dispatch (UIEventType.Remove);
			CheckQuestStateWobble(); //if we put back this item while it was still a quest item, wobble, else, don't
		});
	}

	void OnItemPurchased () 
	{
		UIDisplaySignal.Dispatch (UIEventType.Remove);
		var itemData = BuyableItemData.GetItemFromId(itemId);

		//certain items can be bought more than once, so remove certain ones, reset others
		var canBuyItemMultipleTimes = itemData.shopBehavior == global::BuyableItemData.BuyableType.ConsumableIAP || 
			itemData.shopBehavior == global::BuyableItemData.BuyableType.ConsumableNonIAP;
		
		// Inventory is updated before any animation, so the purchase counts even if the object is
		// destroyed early; it is saved at once, as the quest's autosave for the step the purchase
		// completed ran before the item was added.
		AddItemToInventory ();
		GameSession.ManuallySaveSession ();

		var targetPos = boughtItemTargetPos.position;

		// Stops the view tweens and the pending delayedCall, which would otherwise set isInView
		// back to true after the purchase.
		LeanTween.cancel (gameObject);

		// Shrinks in 60% of the travel time, e.g. 0.6s of 1s, so the item vanishes before reaching
		// the target.
		var shrinkTime = moveToPlayerTime * 0.6f;
		LeanTween.scale (gameObject, Vector3.zero, shrinkTime).setEase(LeanTweenType.easeInSine);

		// Consumables return to the shelf for another purchase; anything else is destroyed.
		LeanTween.move (gameObject, targetPos, moveToPlayerTime).setEase(LeanTweenType.easeInOutSine).setOnComplete( () => {
			isInView = false;
			if (canBuyItemMultipleTimes)
			{
				ResetItem();
			}
			else
			{
				RemoveItem();
			}
		});
		
	}

	void ResetItem () 
	{
		selectionCollider.enabled = true;
		transform.position = originalPosition;
		transform.rotation = originalRotation;
		transform.localScale = originalScale;
	}

	void RemoveItem () 
	{
		Destroy (gameObject);
	}

	protected abstract void AddItemToInventory ();
	protected abstract Vector3 GetInitialTransitionTargetRotation ();
	protected abstract void RotateItem ();
	protected abstract void CheckQuestStateWobble ();

	void OnEnterQuestState (QuestState questState) 
	{
		//check to see if this item should be wobbling when this different quest state is entered
		CheckQuestStateWobble ();
	}

	/// <summary>
	/// Static signal outlives this object, so listeners must be removed or destroyed items would
	/// still receive events.
	/// </summary>
	void OnDestroy () 
	{
		BuyableItemSignal.RemoveListener (OnBuyableItemsSignal);
		Quest.EnterQuestStateSignal.RemoveListener (OnEnterQuestState);
	}
} 
