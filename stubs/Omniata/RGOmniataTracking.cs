// Stand-in for the analytics client RGOmniataTracking (Omniata): logs each event to Events and the console, sends nothing.
using System;
using System.Collections.Generic;

public class RGOmniataTracking
{
	// One tracked event: the method's name and its arguments by parameter name (game objects kept as passed).
	public class TrackedEvent
	{
		public string Name;
		public Dictionary<string, object> Values = new Dictionary<string, object>();
		public override string ToString()
		{
			List<string> s = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values) s.Add(kv.Key + "=" + kv.Value);
			return Name + " " + string.Join(", ", s);
		}
	}

	public static readonly List<TrackedEvent> Events = new List<TrackedEvent>();

	static void Log(string name, params object[] keysAndValues)
	{
		TrackedEvent e = new TrackedEvent { Name = name };
		for (int i = 0; i < keysAndValues.Length; i += 2) e.Values[(string)keysAndValues[i]] = keysAndValues[i + 1];
		Events.Add(e);
		Console.WriteLine("[tracking] " + e);
	}

	// The game's types (fish, quest state, inventory manager) are passed as object: this assembly does not see them.
	public void TrackFish(string action, object fish, int questStateNumber = -1) { Log("TrackFish", "action", action, "fish", fish, "questStateNumber", questStateNumber); }

	public void TrackCastingEvent(string action, object questState, bool action_was_hint_used, string hint = null)
	{
		Log("TrackCastingEvent", "action", action, "questState", questState, "action_was_hint_used", action_was_hint_used, "hint", hint);
	}

	public void TrackBuyItem(string itemId, int money, int missionNumber) { Log("TrackBuyItem", "itemId", itemId, "money", money, "missionNumber", missionNumber); }

	public void TrackIntroEvent(string action) { Log("TrackIntroEvent", "action", action); }

	public void TrackLanguageEvent(string languageId) { Log("TrackLanguageEvent", "languageId", languageId); }

	public void TrackQuestCompleted(object questState, object inventoryManager) { Log("TrackQuestCompleted", "questState", questState, "inventoryManager", inventoryManager); }
}
