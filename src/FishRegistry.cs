/*
 * Keeps a singleton with one FishData for each row of the Fish/Fish resource CSV, plus prefabs
 * assigned in the inspector for each fish type. Awake keeps the first instance, keeps it across
 * scene loads and parses the table. Later instances remove only their own component. Lookups by
 * type throw ArgumentException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RGCommon;
using UnityEngine;
public class FishRegistry : MonoBehaviour{
	private const string filePath = "Fish/Fish";
	public static FishRegistry Instance { get; private set;}
	public List<FishData> Fishes { get; private set;}
	
	/// <summary>
	/// A new filtered list is built on every read.
	/// </summary>
	public List<FishData> QuestFishes{
		get{
			return Fishes.Where(fd => isQuestFish(fd.fishType)).ToList();
		}
	}
	
	private bool isQuestFish(FishType fish){
		// These ten types are excluded from quest fish; every other type counts.
		if (fish == FishType.ShamanPerch ||
			fish == FishType.SilverbackMullet ||
			fish == FishType.MonarchPomfret ||
			fish == FishType.BengalTigerFish ||
			fish == FishType.OrangutangMoray ||
			fish == FishType.GalaxyShiner ||
			fish == FishType.FlyingFugu ||
			fish == FishType.BagheeraBurbot ||
			fish == FishType.RiverQueenFish ||
			fish == FishType.BananaFish ) return false;
		return true;
	}
	
	public PrefabInfo[] fishPrefabs;

	void Awake()
	{
		if (Instance != null) {
			// Destroy on the component leaves the duplicate's GameObject in place.
			Destroy (this);
			return;
		}

		Instance = this;
		DontDestroyOnLoad (this);
		Initialize ();
	}

	private void Initialize()
	{
		Fishes = new List<FishData>();
		
		CSVTable fishTable = new CSVTable ();
		fishTable.LoadFromResources (filePath);
		
		// One FishData is made per row, in row order. A bad row aborts loading because
		// CreateFishData rethrows.
		for (int i = 0; i < fishTable.NumRows; i++) {
			Fishes.Add(CreateFishData(fishTable.GetRow(i)));
		}
	}

	private FishData CreateFishData(CSVTable.Row row)
	{
        try
        {
            // Arguments must follow the FishData constructor's parameter order. Example: a Fish
            // value of BananaFish gives the name key Fish_BananaFish_Name.
            return new FishData(
                EnumHelper.GetEnumByName<FishType>(row.GetColumn("Fish")),
                string.Format("Fish_{0}_Name", row.GetColumn("Fish")),
                EnumHelper.GetEnumByName<FishRarity>(row.GetColumn("Rarity")),
                row.GetColumnFloat("MinWeight"),
                row.GetColumnFloat("MaxWeight"),
                row.GetColumnFloat("PhysicsMass"),
                row.GetColumnFloat("PhysicsDrag"),
                row.GetColumnFloat("TwoStarLimit"),
                row.GetColumnFloat("ThreeStarLimit"),
                string.Format("Fish_{0}_Description", row.GetColumn("Fish")),
                row.GetColumnInt("Worth"),
				row.GetColumnInt("TwoStarBonus"),
				row.GetColumnInt("ThreeStarBonus"),
				row.GetColumnInt("NewRecordBonus"),
                row.GetColumnFloat("MaxSpeed"),
                row.GetColumnFloat("SwimDepth"),
                row.GetColumnFloat("Deceleration"),
                row.GetColumnFloat("IntervalMeanTime"),
                row.GetColumnFloat("IntervalRandomness"),
                row.GetColumnFloat("TurnStrength"),
                row.GetColumnFloat("IdleAnimationSpeed"),
                row.GetColumnInt("MinNumNibbles"),
                row.GetColumnInt("MaxNumNibbles"),
                row.GetColumnFloat("MoveToHookSpeed"),
                row.GetColumnFloat("NibbleDistance"),
                row.GetColumnFloat("NibbleFraction"),
                row.GetColumnFloat("NibbleLength"),
                row.GetColumnFloat("NibbleRandomness"),
                row.GetColumnFloat("HookedLength"),
                row.GetColumnFloat("RushTime"),
                row.GetColumnFloat("RushRandomness"),
                row.GetColumnFloat("FatigueTime"),
                row.GetColumnFloat("FatigueRandomness"),
                row.GetColumnFloat("StruggleForce"),
                row.GetColumnFloat("StruggleTorque"),
                row.GetColumnFloat("StruggleAnimationSpeed"),
                row.GetColumnFloat("StruggleStamina"));
        }
		catch (Exception e)
        {
            // The failing row is logged with the exception, and then throw rethrows the same
            // exception with its stack intact.
            Debug.LogError ("Cannot load fish registry. Malformed line in Fish.csv : "
                + row + " " + e);
            throw;
        }
	}
	
	public FishData GetFishDatabyType(FishType fishType){
		// If two rows share a type, only the first is ever returned.
		var return_value =  Fishes.FirstOrDefault(fd => fd.fishType == fishType);
		
		if (return_value == null)
			throw new ArgumentException ("No FishData available for type: " + fishType);
			
		return return_value;
	}
	
	public GameObject GetFishPrefab(FishType fishType){
		// Linear search; the first entry with a matching type wins.
		for (int i = 0; i < fishPrefabs.Length; i++) {
			if (fishPrefabs[i].fishType == fishType){
				return fishPrefabs[i].prefab;
			}
		}
		throw new ArgumentException ("No FishPrefab available for type: " + fishType);
	}
	
	/// <summary>
	/// Serializable lets the fishPrefabs array be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class PrefabInfo
	{
		public FishType fishType;
		public GameObject prefab;
	}
}
