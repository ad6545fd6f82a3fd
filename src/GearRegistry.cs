/*
 * A scene singleton of inspector-filled tables that map rod, bobber, reel and bait types to
 * prefabs. Rods carry two prefabs, picked by the simple flag. The first instance to run Awake
 * becomes Instance. Each lookup returns the prefab of the first entry whose type matches.
 */
using UnityEngine;
using System.Linq;
using System;

public class GearRegistry : MonoBehaviour
{

	[Serializable]
	public class RodInfo
	{
		public RodType rodType;
		public GameObject Defualt;
		public GameObject Spimple;
	}

	[Serializable]
	public class BobberInfo
	{
		public BobberType bobberType;
		public GameObject prefab;
	}

	[Serializable]
	public class ReelInfo
	{
		public ReelType reelType;
		public GameObject prefab;
	}

	[Serializable]
	public class BaitInfo
	{
		public BaitType baitType;
		public GameObject prefab;
	}

	public RodInfo[] rods;
	public BobberInfo[] bobbers;
	public ReelInfo[] reels;
	public BaitInfo[] baits;

	public static GearRegistry Instance { get; private set;}

	void Awake()
	{
		// Destroy(this) removes only this component and leaves its GameObject in place, so
		// Instance keeps pointing at the first registry.
		if (Instance != null)
			Destroy (this);
		else
			Instance = this;
	}

	public GameObject GetRodByType(RodType rodType,bool simple)
	{
		// With no matching entry, FirstOrDefault returns null and reading a field from it throws
		// NullReferenceException. Every type used at runtime therefore needs a row, in this table
		// and in the others.
		var info = rods.FirstOrDefault (rod => rod.rodType == rodType);
		
		return simple? info.Spimple:info.Defualt;
	}

	public GameObject GetBobberByType(BobberType bobberType)
	{
		var info = bobbers.FirstOrDefault (bobber => bobber.bobberType == bobberType);
		return info.prefab;
	}

	public GameObject GetReelByType(ReelType reelType)
	{
		var info = reels.FirstOrDefault (reel => reel.reelType == reelType);
		return info.prefab; 
	}

	public GameObject GetBaitByType(BaitType baitType)
	{
		var info = baits.FirstOrDefault (bait => bait.baitType == baitType);
		return info.prefab;
	}
}
