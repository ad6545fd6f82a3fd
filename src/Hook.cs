/*
 * Tracks which fish is drawn to the bait and which is hooked, and changes the bobber constraints
 * to match. CanAttract lets fish come only after StartCasting, with no fish allocated and the hook
 * below y 0 for colliderEnableDelay seconds. Allocate reserves the bait for one fish, and HookFish
 * makes that fish the hooked one and pins the bobber's height. AllowPullup and Free lift those
 * constraints again. Fishing ends on StopCasting, StartAutoReelIn or a finished reel-in.
 */
using CakewalkIoC.Injection;
using UnityEngine;

public class Hook : MonoBehaviour
{
    [Tooltip("Delay for enabling hook collider after it hits the water.")]
    public float colliderEnableDelay = 1.5f;
	public GameObject bobber;

	private FishBehavior baitee;
	private FishBehavior hookedFish;
	private bool isFishing;
	private Rigidbody hookRigidbody;
	private SpringJoint hookJoint;
	[Dependency]
	public FishingRodEvent FishingRodSignal { get; set; }
	
	public FishBehavior Baitee { get { return baitee; } }
	public FishBehavior HookedFish { get { return hookedFish;} }

	public bool CanAttract 
	{ 
		get 
		{
			return isFishing && baitee == null && timeUnderWater >= colliderEnableDelay;
		} 
	}
	
	private float timeUnderWater;

	public Vector3 nibbleDisplacement = new Vector3(0, -0.05f, 0);
	public Vector3 hookedDisplacement = new Vector3(0, -0.1f, 0);

	private void Awake()
	{
		this.Inject();
		hookRigidbody = RGCommon.Find.ComponentOnGameObject<Rigidbody>(this);
		hookJoint = RGCommon.Find.ComponentOnGameObject<SpringJoint>(this);
	}

	void Start()
	{
		FishingRodSignal.AddListener(OnFishingRodSignal);
		FishingLine.ReelInDoneSignal.AddListener(OnReelInDone);
		isFishing = false;
	}

	private void Update()
	{
		// Leaving the water resets the count, so the full delay starts again each time the hook
		// dips under.
		if(transform.position.y < 0)
		{
			timeUnderWater += Time.deltaTime;
		}
		else
		{
			timeUnderWater = 0;
		}
	}

	public void AttachToBobber()
	{
		hookJoint.connectedBody = RGCommon.Find.ComponentOnGameObject<Rigidbody>(bobber);
		transform.position = bobber.transform.position - new Vector3(0, 0.15f, 0);
		hookRigidbody.isKinematic = false;
		gameObject.SetActive(true);
	}

	public void DetachFromBobber()
	{
		hookJoint.connectedBody = null;
		hookRigidbody.isKinematic = true;
		gameObject.SetActive(false);
    }

	public void Allocate(FishBehavior fish)
	{
		baitee = fish;
	}

	public void Free(FishBehavior fish)
	{
		// The bait reservation is cleared in every case; the bobber and fish are released only
		// when a fish is hooked.
		bool fishOnHook = hookedFish != null;
		baitee = null;

		if (!fishOnHook) return;

		Rigidbody rb = bobber.GetComponent<Rigidbody>();

		rb.constraints = RigidbodyConstraints.None;

		hookedFish.fish.ReleaseFromHook();
		hookedFish = null;
	}

	public void HookFish()
	{		
		// Requires a prior Allocate, because the hooked fish is taken from the current baitee.
		hookedFish = baitee;
		hookedFish.fish.AttachToHook(hookRigidbody);

		Rigidbody rb = bobber.GetComponent<Rigidbody>();

		// Freezes only the bobber's vertical position while the fish is on; AllowPullup and Free
		// clear it.
		rb.constraints = RigidbodyConstraints.FreezePositionY;
    }

	public void AllowPullup()
	{
		hookRigidbody.constraints = RigidbodyConstraints.None;

		Rigidbody rb = bobber.GetComponent<Rigidbody>();
		rb.constraints = RigidbodyConstraints.None;

		hookedFish.fish.AllowPullup();
	}

	private void OnFishingRodSignal(FishingRodEventType type)
	{
		switch (type)
		{
			case FishingRodEventType.StartCasting:
				isFishing = true;
				break;

			case FishingRodEventType.StopCasting:
			case FishingRodEventType.StartAutoReelIn:
				isFishing = false;
				break;
		}
	}

	private void OnReelInDone(bool fishOnHook)
	{
		isFishing = false;
	}

	void OnDestroy()
	{
		FishingRodSignal.RemoveListener(OnFishingRodSignal);
		FishingLine.ReelInDoneSignal.RemoveListener(OnReelInDone);

	}
}
