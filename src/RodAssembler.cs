/*
 * Builds the fishing gear from the equipped inventory items and wires it to the scene's rod holder
 * and rod tip. ChangeRod looks up the bobber, rod, reel and bait prefabs in GearRegistry.
 * AssembelRod instantiates and links them, connects the rod tip's spring to the bobber and
 * dispatches RodAssembledNotification with the parts. Switching simple casting destroys and
 * rebuilds everything while keeping the casting state. Equipping bait replaces only the bait, and
 * each catch uses up one non-default bait.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using UnityEngine;

public class RodAssembler : MonoBehaviour
{
	[System.Serializable]
	public class BobberInfo
	{
		public BobberType bobberType;
		public GameObject prefab;
	}

	[System.Serializable]
	public class RodInfo
	{
		public RodType rodType;
		public GameObject prefab;
	}

	[System.Serializable]
	public class ReelInfo
	{
		public ReelType reelType;
		public GameObject prefab;
	}

	[System.Serializable]
	public class BaitInfo
	{
		public BaitType baitType;
		public GameObject prefab;
	}

	[Dependency]
	public InventoryManager inventoryManager { get; set; }
	[Dependency]
	public GameSession gameSession { get; set; }

	public static Signal<RodParts> RodAssembledNotification = new Signal<RodParts>();   // announce that the rod is ready
	public struct RodParts 
	{
		public GameObject rod;
		public GameObject reel;
		public GameObject hook;
		public GameObject bobber;
		public GameObject bait;
	}  
		 
	public GameObject rodTip;
	public GameObject rodHolder;
	public Camera centerCamera;
	public GameObject hookPrefab;	// prefab
	public GameObject rodPostionController;

	private GameObject rodPrefab;
	private GameObject bobberPrefab;
	private GameObject reelPrefab;
	private GameObject baitPrefab;

	private RodParts parts = new RodParts();		

	void Start ()
	{
		// Injection must come first, because the listeners and ChangeRod use gameSession and
		// inventoryManager.
		this.Inject();
		SinkerCasting.CatchFishSignal.AddListener(CheckBaitQuantity);
		InventoryGUI.equipBaitNotification.AddListener(ChangeBait);
		gameSession.SimpleCastingChangedSignal.AddListener(OnSimpleCastingChanged);
	    
		ChangeRod();
	}

	/// <summary>
	/// Builds a full new set of parts without removing the old ones; OnSimpleCastingChanged
	/// destroys the previous set first.
	/// </summary>
	public void ChangeRod()
	{
		bobberPrefab = GearRegistry.Instance.GetBobberByType(inventoryManager.Inventory.Bobber);
		rodPrefab = GearRegistry.Instance.GetRodByType(inventoryManager.Inventory.Rod, gameSession.GetIsSimpleCasting());
		reelPrefab = GearRegistry.Instance.GetReelByType(inventoryManager.Inventory.Reel);
		baitPrefab = GearRegistry.Instance.GetBaitByType(inventoryManager.Inventory.CurrentBait);

		AssembelRod();
	}

	private void OnSimpleCastingChanged(bool simpleCasting)
	{
		// The state is read before the old rod is destroyed and copied onto the new rod, so a
		// rebuild does not restart casting.
		SinkerCasting.FishingState oldState = parts.rod.GetComponent<SinkerCasting>().currentState;
		DestroyRod();
		ChangeRod();
		parts.rod.GetComponent<SinkerCasting>().currentState = oldState;
	}

	private void DestroyRod()
	{
		Destroy(parts.rod);
		Destroy(parts.bait);
		Destroy(parts.bobber);
		Destroy(parts.reel);
		Destroy(parts.hook);
	}

	private void ChangeBait(BaitType newBaitType)
	{
		Destroy(parts.bait);
		parts.bait = null;

		GameObject bait = GearRegistry.Instance.GetBaitByType(newBaitType);

		// The new bait sits at the hook, moves with it as a child and starts hidden.
		parts.bait = Instantiate(bait, parts.hook.transform.position, Quaternion.identity) as GameObject;
		parts.bait.transform.parent = parts.hook.transform;
		parts.bait.GetComponent<Bait>().HideBait();
	}

	private void AssembelRod()
	{
		// Order matters: the hook needs the bobber and the bait needs the hook. SinkerCasting and
		// FishingLine need the hook and bobber, and the bobber is given the reel last.
		GameObject bobber = Instantiate(bobberPrefab, rodTip.transform.position, Quaternion.identity) as GameObject;
		parts.bobber = bobber;

		bobber.transform.parent = transform;
		Bobber bobberComponent = bobber.GetComponent<Bobber>();

		bobberComponent.centerCamera = centerCamera;
		bobber.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, 0.1f, 0);

		GameObject hook = Instantiate(hookPrefab, bobber.transform.position, Quaternion.identity) as GameObject;
		parts.hook = hook;
		hook.transform.parent = transform;
		Hook hookComponent = hook.GetComponent<Hook>();
		hookComponent.bobber = bobber;

		hook.GetComponent<SpringJoint>().connectedBody = bobber.GetComponent<Rigidbody>();

		parts.bait = Instantiate(baitPrefab, hook.transform.position, Quaternion.Euler(0, 70, 0)) as GameObject;
		parts.bait.transform.parent = hook.transform;

		GameObject rod = Instantiate(rodPrefab, rodHolder.transform.position, rodHolder.transform.rotation) as GameObject;
		parts.rod = rod;
		rod.transform.parent = rodHolder.transform;
		// Turns the rod half a turn about its x and z axes relative to the holder.
		rod.transform.Rotate(180, 0, 180);

		RodBend rodBendComponent = rod.GetComponent<RodBend>();
		RodTilt rodTiltComponent = rod.GetComponent<RodTilt>();
		// The rod tip's spring is shared by the bend and tilt effects. FishingLine on the rod tip
		// reads its own SpringJoint, so this is also the line joint connected to the bobber below.
		SpringJoint rodTipSpring = rodTip.GetComponent<SpringJoint>();
		rodBendComponent.spring = rodTipSpring;
		rodTiltComponent.spring = rodTipSpring;

		SinkerCasting sinkerCastingComponent = rod.GetComponent<SinkerCasting>();
		sinkerCastingComponent.hook = hookComponent;
		sinkerCastingComponent.rodTip = rodTip.transform;
		sinkerCastingComponent.gameRootTransform = transform.parent.transform;
		sinkerCastingComponent.positionController = rodPostionController.GetComponent<RodPostionController>();
		sinkerCastingComponent.mainCamera = centerCamera;

		FishingLine fishingLineComponent = rodTip.GetComponent<FishingLine>();
		fishingLineComponent.hook = hookComponent;
		fishingLineComponent.bobber = bobber;

		rodTip.GetComponent<SpringJoint>().connectedBody = bobber.GetComponent<Rigidbody>();
		
		GameObject reel = Instantiate(reelPrefab, rod.transform.position, rod.transform.rotation) as GameObject;
		parts.reel = reel;
		reel.transform.parent = rod.transform;
		// After parenting, a unit local scale makes the reel take on the rod's scale.
		reel.transform.localScale = new Vector3(1, 1, 1);
		bobberComponent.reel = reel.GetComponent<Reel>();

        RodAssembledNotification.Dispatch(parts);
    }

	private void CheckBaitQuantity(Fish fish)
	{
		Inventory inventory = inventoryManager.Inventory;

		// The default bait is never used up; any other bait loses one per catch. When the last one
		// is used and the count reaches zero, the default bait is equipped. The equip signal also
		// makes ChangeBait swap the model on the hook.
		if (inventory.CurrentBait != inventory.DefaultBait)
		{
			inventoryManager.Inventory.Baits[inventoryManager.Inventory.CurrentBait]--;
		}

		if (inventory.Baits[inventory.CurrentBait] == 0)
		{
			inventory.CurrentBait = inventory.DefaultBait;
			InventoryGUI.equipBaitNotification.Dispatch(inventory.DefaultBait);
		}
	}

	private void OnDestroy()
	{
		SinkerCasting.CatchFishSignal.RemoveListener(CheckBaitQuantity);
		InventoryGUI.equipBaitNotification.RemoveListener(ChangeBait);
		gameSession.SimpleCastingChangedSignal.RemoveListener(OnSimpleCastingChanged);
	}
}
