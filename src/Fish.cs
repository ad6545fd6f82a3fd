/*
 * Controls a fish's look, physics and animation while it is being caught. Awake caches the child
 * SkinnedMeshRenderer and the Animation component, and numbers the clips. Start needs FishData to
 * be assigned first; it rolls a weight and adds a kinematic Rigidbody with gravity off. Callers
 * then switch between the shadow mesh and the real mesh. AttachToHook joins the fish to a hook
 * body with a FixedJoint, and later calls free it for the pull-up, turning gravity on and
 * switching drag to pullUpDrag. ChangeAnimation plays clips chosen by SwimAnimation value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Behavior for a fish object.
/// </summary>
public class Fish : MonoBehaviour 
{

	/// <summary>
	/// Each value is cast to int and used as a key in swimAnimations. So its number must match the
	/// clip's position in the Animation component's iteration order.
	/// </summary>
	public enum SwimAnimation { Swim=0, Hooked, Struggle, PullUp }


	public Mesh fishMesh; //reference to the fish mesh so we can replace it with the shadow fish
	public Material fishMaterial; //reference to the fish mesh so we can replace it with the shadow fish
	public Mesh shadowFishMesh;
	public Material shadowFishMaterial;
	public Sprite flatImage;
	[NonSerialized]
	public float weight; //The weight of the fish in pounds.
	
	[Tooltip("The scale to be used for the shadowfish")]
	public Vector3 shadowFishScale = new Vector3(1.0f,1.0f,1.0f);
	[Tooltip("The scale of the fish when it's on the hook")]
	public Vector3 capturedScale = new Vector3(1.6f,1.6f,1.6f);
	[Tooltip("The particles used for when fish is pulled out of the water")]
	public GameObject SplashParticlesPrefab;
	[Tooltip("The particles used for when fish is pulled in and struggling")]
	public GameObject StruggleParticlesPrefab;
	[Tooltip("The scale of the fish when it's on the catch display")]
	public float CatchDisplayScale = 1.0f;
	public Vector3 CatchDisplayPositionOffset = Vector3.zero;
	public Vector3 DetailsViewScale = new Vector3(12f,12f,12f);
	[Tooltip("Drag of fish when pulled out of water.")]
	public float pullUpDrag = 0.5f;

	private Rigidbody rigidbodyComponent;
	private SkinnedMeshRenderer skinnedMeshRenderer;
	private Animation fishAnimation;
	private SwimAnimation? currentAnimation;
	private AnimationState currentAnimationState;
	/// <summary>
	/// Maps a clip's iteration index to its clip name; it is filled once, in Awake.
	/// </summary>
	private Dictionary<int,string> swimAnimations;
	
	public FishData FishData { get; set; }

	void Awake()
	{
		skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		fishAnimation = gameObject.GetComponent<Animation>();
		swimAnimations = new Dictionary<int, string>();
		InitializeAnimations();
	}
	
	void Start()
	{
		weight = FishData.GetRandomWeight();

		rigidbodyComponent = gameObject.AddComponent<Rigidbody>();
		rigidbodyComponent.isKinematic = true;
		rigidbodyComponent.mass = FishData.physicsMass;
		rigidbodyComponent.drag = FishData.physicsDrag;
		rigidbodyComponent.angularDrag = 1f;
		rigidbodyComponent.useGravity = false;

		// Moves the centre of mass 0.2 units back along local z from the origin.
		rigidbodyComponent.centerOfMass = new Vector3 (0f, 0f, -0.2f);
	}

	public void ShowAsShadow()
	{
		skinnedMeshRenderer.sharedMesh = shadowFishMesh;
		skinnedMeshRenderer.sharedMaterial = shadowFishMaterial;
		transform.localScale = shadowFishScale;
	}

	public void ShowAsRealFish()
	{
		skinnedMeshRenderer.sharedMesh = fishMesh;
		skinnedMeshRenderer.sharedMaterial = fishMaterial;
		transform.localScale = capturedScale;
	}

	public void AttachToHook(Rigidbody hookBody)
	{
		transform.position = hookBody.transform.position;
		rigidbodyComponent.isKinematic = false;
		// Y position and X and Z rotation are frozen, so the hooked fish stays at its height and
		// turns only about the vertical axis.
		rigidbodyComponent.constraints = RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezeRotationX|RigidbodyConstraints.FreezeRotationZ;

		FixedJoint fixedJoint = gameObject.AddComponent<FixedJoint>();
		fixedJoint.connectedBody = hookBody;
	}

	public void ReleaseFromHook()
	{
		// Removes the joint added by AttachToHook; Destroy takes effect at the end of the frame.
		Destroy (GetComponent<FixedJoint>());
		rigidbodyComponent.isKinematic = true;
		rigidbodyComponent.constraints = RigidbodyConstraints.None;
	}

	public void AllowPullup()
	{
		// Frees Y position so gravity can move the fish, but locks every rotation axis.
		rigidbodyComponent.constraints = RigidbodyConstraints.FreezeRotation;
		rigidbodyComponent.useGravity = true;
	}

	public void AssistPullup()
	{
		rigidbodyComponent.drag = pullUpDrag;
	}

	private void InitializeAnimations()
	{
		int i = 0;
		// i follows the iteration order of the Animation component, so the first clip is key 0,
		// the second key 1, and so on.
		foreach(AnimationState a in fishAnimation)
		{
			swimAnimations.Add(i, a.name);
			i++;
		}
	}

	public void ChangeAnimation(SwimAnimation newAnimation, float animationSpeed)
	{
		// The Dictionary indexer throws KeyNotFoundException if the value has no clip at that
		// index.
		string newClipName = swimAnimations [(int)newAnimation];
		// currentAnimation starts as null, so the first call always takes the else branch. After
		// that, asking for the same animation only changes its speed and does not restart the
		// clip.
		if (currentAnimation == newAnimation) 
		{
			currentAnimationState.speed = animationSpeed;
		}
		else 
		{
			fishAnimation.Stop();
			currentAnimationState = fishAnimation[newClipName];
			currentAnimationState.speed = animationSpeed;
			fishAnimation.Play(newClipName);
			currentAnimation = newAnimation;
		}
	}
}
