/*
 * Maps bobber, reel and rod types to sprites set in the inspector and exposes them through static
 * lookups. Those lookups go through the instance stored in Awake and cleared in OnDestroy, so they
 * need a live registry; with none, Instance is null and the call throws.
 */
using CakewalkIoC.Injection;
using UnityEngine;

public class InventoryImageRegistry : MonoBehaviour
{
	//This is a bit of a hack, but these methods are meant to be statically accessible
	static InventoryImageRegistry Instance;

	[Dependency]
	public InventoryManager inventoryManager { get; set; }
	
	public BobberSprite[] BobberSpriteList;
	public ReelSprite[] ReelSpriteList;
	public RodSprite[] RodSpriteList;

	[System.Serializable]
	public struct BobberSprite
	{
		public BobberType bobberType;
		public Sprite sprite;
	}

	[System.Serializable]
	public struct ReelSprite
	{
		public ReelType reelType;
		public Sprite sprite;
	}

	[System.Serializable]
	public struct RodSprite
	{
		public RodType rodType;
		public Sprite sprite;
	}

	public static Sprite GetBobberSprite(BobberType type)
	{
		// Linear search that returns the first matching entry; a type with no entry throws instead
		// of returning null.
		foreach(BobberSprite s in Instance.BobberSpriteList)
		{
			if (s.bobberType == type)
				return s.sprite;
		}

		throw new System.Exception("Failed to find bobber sprite for type: " + type);
	}

	public static Sprite GetReelSprite(ReelType type)
	{
		foreach(ReelSprite s in Instance.ReelSpriteList)
		{
			if (s.reelType == type)
				return s.sprite;
		}

		throw new System.Exception("Failed to find reel sprite for type: " + type);
	}
	
	public static Sprite GetRodSprite(RodType type)
	{
		foreach(RodSprite s in Instance.RodSpriteList)
		{
			if (s.rodType == type)
				return s.sprite;
		}

		throw new System.Exception("Failed to find rod sprite for type: " + type);
	}

	void Awake () {
		Instance = this;
	}

	void OnDestroy () {
		Instance = null;
	}
}
