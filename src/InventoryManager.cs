/*
 * Inventory is the serializable per-session state: money, baits, gear, licenses, purchased ids and
 * best weight per fish type. GameSession stores one inside each Session. InventoryManager chooses
 * the live Inventory, either a session's own or a new starter one. It also loads and saves the
 * DurableInventory file, which is shared by all sessions. Catch records drive a new-fish count,
 * announced through a signal that is not serialized and is rebuilt after loading. Record checks
 * compare weights with the stored best, floored at the species' minimum weight.
 */
using System.Collections.Generic;
using RGCommon;
using System;
using UnityEngine;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class Inventory
{
	public Inventory()
	{
		Licenses = new List<Location>();
		FishRecords = new Dictionary<FishType, float>();
		UnopenedFishes = new Dictionary<FishType, bool> ();
		NumberOfNewFishes = 0;
		Baits = new Dictionary<BaitType, int> ();
		PurchasedItems = new List<string>();
		money = 0;
		InitializeNonserialized ();
	}

	/// <summary>
	/// Deserialization does not run the constructor, so this hook recreates the signal. Without it,
	/// the NumberOfNewFishes setter would dereference null on a loaded inventory.
	/// </summary>
	[System.Runtime.Serialization.OnDeserializing]
	private void SetValuesOnDeserializing(System.Runtime.Serialization.StreamingContext context)
	{
		InitializeNonserialized ();
	}

	void InitializeNonserialized()
	{
		NumberOfNewFishesSignal = new CakewalkIoC.Signal.Signal<int> ();
	}

	int money;
	public int Money
	{
		get
		{
			return money;
		}
		set
		{
			// Clamped at zero, so 50 minus 80 stores 0 rather than -30.
			money = Mathf.Max (value, 0);
		}
	}

	public BaitType CurrentBait { get; set; }
	public BaitType DefaultBait { get; set; }
	public Dictionary<BaitType, int> Baits { get; set; }

	public Dictionary<FishType,float> FishRecords{ get; set;}
	int numberOfNewFishes;
	public int NumberOfNewFishes
	{
		get
		{
			return numberOfNewFishes;
		}
		private set
		{
			// The signal fires only on a real change, so clearing an already-zero count stays
			// silent.
			if (value != numberOfNewFishes)
			{
				numberOfNewFishes = value;
				NumberOfNewFishesSignal.Dispatch (value);
			}
		}
	}
	[NonSerialized]
	public CakewalkIoC.Signal.Signal<int> NumberOfNewFishesSignal;

	public Dictionary<FishType,bool> UnopenedFishes{get;set;}
	public List<Location> Licenses { get; set; }
	public BobberType Bobber { get; set; }
	public RodType Rod{ get; set; }
	public ReelType Reel{ get; set; }
	public FishingLineType fishingLine { get; set; }
	public List<string> PurchasedItems { get; set; }
	public void AddFishWorth( FishData fish )
	{
		Money += fish.worth;
	}

	public void AddToFishRecord(Fish fish)
	{
		float currentRecord;
		// TryGetValue is true when the type already has a record. Otherwise currentRecord is 0 and
		// the new weight becomes the record; only then is the type marked unopened and the
		// new-fish count raised.
		bool firstOccurence = FishRecords.TryGetValue (fish.FishData.fishType,out currentRecord);

		FishType fishType = fish.FishData.fishType;
		// Keeps the heavier weight: a stored 2.5 and a catch of 1.8 leaves 2.5.
		FishRecords [fishType] = Mathf.Max (fish.weight, currentRecord);
		if(!firstOccurence)
		{
			UnopenedFishes [ fishType] = true;
			NumberOfNewFishes++;
		}
	}

	public bool HasRecord(Fish fish)
	{
		return FishRecords.ContainsKey(fish.FishData.fishType);

	}
	public float GetRecord( Fish fish)
	{
		
		FishData data = fish.FishData;
		FishType type = data.fishType;
		// Floors the stored best at minWeight, and a type never caught reads as exactly minWeight.
		// A first catch therefore counts as a record only if it is heavier than that.
		float DefualtRecord = data.minWeight;
		float value;
		FishRecords.TryGetValue (type, out value);


		return Mathf.Max (DefualtRecord, value);
	}

	public bool IsRecord( Fish fish)
	{
		float fishWeight = fish.weight;
		float currentRecord = GetRecord (fish);
		// The comparison is strict, so a fish equal to the record is not a new one.
		return fishWeight > currentRecord;
	}

    public int GetNumThreeStarFishes()
    {
        var fish = 0;
        for (int i = 0; i < FishRecords.Count; i++)
        {
            FishType type = FishRecords.ElementAt( i).Key;
            float score = FishRecords.ElementAt(i).Value;
            // Rates each recorded best weight through FishRegistry, so FishRegistry.Instance must
            // exist when this runs.
            FishData data = FishRegistry.Instance.GetFishDatabyType(type);
            if (data.GetStarRating(score) == FishStar.Three)
                fish++;
        }

        return fish;
    }

	public void ClearNewFishes()
	{
		NumberOfNewFishes = 0;
	}
}

public class InventoryManager
{
	FishParser fishParser;
	
	public Inventory Inventory {get; private set;}
	public DurableInventory DurableInventory {get; private set;}
	
	/// <summary>
	/// The durable file sits at persistentDataPath/DurableInventory/DurableInventory, apart from
	/// the session files.
	/// </summary>
	string catalogueName = Application.persistentDataPath + "/DurableInventory/";
	string fileName = "DurableInventory";

	
	public InventoryManager(FishParser fishParser)
	{
		this.fishParser = fishParser;
		DurableInventory = LoadDurableInventory ();
	}

	public void InitializeInventory(Session session)
	{
		// The session's own Inventory object is used, so changes made in play are what SaveSession
		// later writes back.
		if (session != null)
			Inventory = session.Inventory;
		else
			Inventory = CreateNewInventory ();
	}

	/// <summary>
	/// Gets the number fish caught in location.
	/// </summary>
	/// <returns>The number fish caught in location.</returns>
	/// <param name="location">Location.</param>
	public int GetNumFishCaughtInLocation(string location)
	{
		int caught = 0 ;
		
		CSVTable fishCSV = fishParser.GetFishBySceneName (location); 
		// Skips row 0 of the scene's fish table. Column 0 of every later row is parsed as a
		// FishType name, and a type counts when it has any record.
		for (int i = 1; i< fishCSV.NumRows; i++) 
		{
			CSVTable.Row fishRow = fishCSV.GetRow (i);
			FishType fish = EnumHelper.GetEnumByName<FishType>(fishRow.GetColumn(0));
			if( Inventory.FishRecords.ContainsKey( fish))
				caught++;
		}
		return caught;
	}

	/// <summary>
	/// Starter kit: Beach license, first rod, bobber and reel, default line, one Bait1 and one
	/// Bait1QuestUpgrade, with Bait1 as both current and default bait.
	/// </summary>
	private Inventory CreateNewInventory()
	{
		Inventory inventory = new Inventory ();
		inventory.Bobber = BobberType.Bobber1;
		inventory.Rod = RodType.Rod1;
		inventory.Reel = ReelType.Reel1;
		inventory.Licenses.Add (Location.Beach);
		inventory.fishingLine = FishingLineType.Default;
		inventory.Baits.Add(BaitType.Bait1, 1);
		inventory.Baits.Add (BaitType.Bait1QuestUpgrade, 1);
		inventory.CurrentBait = BaitType.Bait1;
		inventory.DefaultBait =  BaitType.Bait1;
		return inventory;
	}

	DurableInventory LoadDurableInventory()
	{
		string fullPath = catalogueName + fileName;
		// With no file, the directory is created and an empty inventory returned, so a later
		// SaveDurableInventory can write there.
		if (!File.Exists (fullPath)) 
		{
			Directory.CreateDirectory (catalogueName);
			return new DurableInventory ();
		}

		FileStream file = new FileStream (fullPath, FileMode.Open);
		try 
		{
			BinaryFormatter bf = new BinaryFormatter ();
			return bf.Deserialize (file) as DurableInventory;
		}
		catch( Exception e)
		{
			// An unreadable file is logged and replaced by an empty inventory. A file holding some
			// other type comes back as null through "as".
			Debug.LogWarning (string.Format ("Unable to deserialize durable inventory: {0}", e.ToString()));
			return new DurableInventory ();
		}
		finally
		{
			if(file!= null)
				file.Close ();
		}
	}

	/// <summary>
	/// Overwrites the whole file. Unlike loading, a failure here is rethrown rather than replaced
	/// by a fallback.
	/// </summary>
	public void SaveDurableInventory()
	{
		try 
		{
			var bf = new BinaryFormatter ();
			using (var file = File.Create (catalogueName + fileName)) {
				bf.Serialize (file, DurableInventory);
			}
		} 
		catch( Exception e)
		{
			throw new Exception ("Unable to save durable inventory: " + e);
		}
	}
}
