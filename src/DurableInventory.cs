/*
 * A serializable set of item ids that InventoryManager keeps in its own file, apart from the game
 * sessions. SyncItem adds an id only once, so repeats are ignored.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DurableInventory
{
	List<string> Items;

	public DurableInventory()
	{
		Items = new List<string> ();
	}

	public void SyncItem(string itemId)
	{
		if (!Items.Contains (itemId))
			Items.Add (itemId);
	}

	public bool ContainsItem(string itemId)
	{
		return Items.Contains (itemId);
	}
}
