/*
 * Loads the buyables table from a resource CSV once, at construction, and builds Item values from
 * its rows on request. Display text is resolved through Localization, and shop behaviour goes
 * through a fixed string-to-enum mapping. Lookups scan the rows in order by id. The quest is read
 * at lookup time, so one item's cost can follow quest progress. GetIAPSKUs and GetItemTypeFromSku
 * give purchase code access to the same table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RGCommon;

public class BuyableItemData
{
	public const string CSV_FILEPATH = "Buyables/Buyables";

	CSVTable csv;
	Quest quest;
	Localization localization;

	public enum BuyableType
	{
		BuyOnce = 1,
		ConsumableNonIAP = 2,
		ConsumableIAP = 3,
		DurableIAP = 4
	}

	public struct Item
	{
		public string id;
		public string name;
		public string description;
		public int cost;
		public bool defaultAvailable;
		public string questCondition;
		public string requiredItem;
		public BuyableType shopBehavior;
	}

	public BuyableItemData(Quest quest, Localization localization)
	{
		csv = new CSVTable ();
		csv.LoadFromResources (CSV_FILEPATH);
		this.quest = quest;
		this.localization = localization;
	}

	public Item GetItemFromId(string id)
	{
		// The id is lowercased before comparing, so a lookup for "Bait2" matches only a row whose
		// "Id" column holds "bait2".
		id = id.ToLower ();
		for (int i = 0; i < csv.NumRows; i++)
		{
			if (csv.GetRow (i).GetColumn ("Id") != id)
				continue;

			CSVTable.Row row = csv.GetRow (i);
			Item item = new Item ();
			item.id = id;
			item.name = localization.GetString (row.GetColumn ("Name"));
			item.description = localization.GetString (row.GetColumn ("Description"));

			// Cost is worked out on every call rather than cached. While the current quest state
			// is "BuyBait01", item "bait2" costs 0; otherwise it takes the CSV "Cost" value.
			bool freeQuestBait = item.id == "bait2" && quest.CurrentState.Id == "BuyBait01";
			item.cost = freeQuestBait ? 0 : row.GetColumnInt ("Cost");

			item.defaultAvailable = row.GetColumnBool ("AvailableByDefault");
			item.questCondition = row.GetColumn ("QuestCondition");
			item.requiredItem = row.GetColumn ("RequiredItem");
			// An unrecognised behaviour string is logged and the item is still returned, with
			// shopBehavior left at the enum default 0, which matches no named member.
			try
			{
				item.shopBehavior = GetTypeFromString (row.GetColumn ("ShopBehavior"));
			}
			catch (Exception e)
			{
				Debug.LogError ("ERROR: Invalid ShopBehaviour value on item " + item.name + ", " + e.Message);
			}
			return item;
		}
		// Reached only when no row's id matched.
		throw new Exception ("Cannot locate item with id '" + id + "'");
	}

	BuyableType GetTypeFromString(string str)
	{
		switch (str)
		{
			case "BuyOnce":
				return BuyableType.BuyOnce;
			case "ConsumableNonIAP":
				return BuyableType.ConsumableNonIAP;
			case "ConsumableIAP":
				return BuyableType.ConsumableIAP;
			case "DurableIAP":
				return BuyableType.DurableIAP;
		}
		throw new Exception ("Invalid ShopBehavior string: " + str);
	}

	public string[] GetIAPSKUs()
	{
		var skus = new List<string> ();
		for (int i = 0; i < csv.NumRows; i++)
		{
			CSVTable.Row row = csv.GetRow (i);
			// Here an unknown behaviour string is not caught, so a single bad row makes the whole
			// call throw.
			BuyableType type = GetTypeFromString (row.GetColumn ("ShopBehavior"));
			if (type == BuyableType.ConsumableIAP || type == BuyableType.DurableIAP)
				skus.Add (row.GetColumn ("Id"));
		}
		return skus.ToArray ();
	}

	public BuyableType GetItemTypeFromSku(string sku)
	{
		// Throws when the sku is not an item id in the table.
		return GetItemFromId (sku).shopBehavior;
	}
}
