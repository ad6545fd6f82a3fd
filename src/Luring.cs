/*
 * Each frame, while the hook can attract, checks one fish of the school in round-robin order and
 * lures it if it is within minimumDistance of the hook. A school of N fish is therefore fully
 * checked every N frames. The hook comes from the rod-assembled notification, so Update needs a
 * rod assembled first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CakewalkIoC.Injection;

public class Luring : MonoBehaviour
{
	public AggregationOfFish fishes; 
	Hook hook;
	int fishIndex;

	public float minimumDistance = 1.0f;

	void Start()
	{
		this.Inject ();
		RodAssembler.RodAssembledNotification.AddListener (UpdateRod);
	}

	void OnDestroy()
	{
		RodAssembler.RodAssembledNotification.RemoveListener (UpdateRod);
	}

	void UpdateRod( RodAssembler.RodParts parts)
	{
		hook = parts.hook.GetComponent <Hook> ();
	}

	
	void Update () 
	{
		if (!hook.CanAttract)
			return;

		IList<FishBehavior> fishList = fishes.Fishes;
		if(fishList.Count == 0)
			return;
		
		// Wrapping by the current count keeps the index in range even if the list shrank since the
		// last frame. Squared distances skip the square root; with minimumDistance 2, any fish
		// within 4 squared units is lured.
		fishIndex = ( fishIndex + 1) % fishList.Count;
		Vector3 hookPos = hook.transform.position;
		float sqDistance = minimumDistance * minimumDistance;

		FishBehavior fish = fishList[ fishIndex];
		float fishSqDistance = ( fish.fish.transform.position -hookPos).sqrMagnitude;
		if (fishSqDistance <= sqDistance)
			fish.Lure (hook);
	}
}
