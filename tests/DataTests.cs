/*
 * Checks the game's data tables against the code and resources. The quest line table must form one
 * chain from Intro01 to FinishedGame that uses every QuestCondition subclass. Each scene's fish
 * stock must have the expected size and resolve to known fish. Every localization key and dialog
 * text that the quest, buyables and fish tables name must exist. Tables are read through Rows,
 * which loads a CSV resource and returns its rows in table order, while services come from the
 * GameTest base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RGCommon;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	/// <summary>
	/// Returns every row index from 0 to NumRows − 1 in table order, so an empty table gives an
	/// empty list.
	/// </summary>
	static List<CSVTable.Row> Rows(string path)
	{
		CSVTable table = new CSVTable();
		table.LoadFromResources(path);
		return Enumerable.Range(0, table.NumRows).Select(table.GetRow).ToList();
	}

	[Fact]
	public void TheServicesBuildAndTheQuestLineRunsFromIntroToFinishedGame()
	{
		Service<BuyableItemData>();
		Service<GameSession>();
		FishRegistry registry = Make<FishRegistry>("FishRegistry");
		Quest quest = Service<Quest>();

		// The ids in file order, which is the order the walk below must reproduce.
		List<string> ids = Rows("Quest/QuestLine").Select(r => r.GetColumn("Id")).ToList();
		Assert.All(ids, id => Assert.NotNull(quest.GetStateFromId(id)));
		List<string> line = new List<string>();
		// Follows NextStateId from Intro01 until a state is missing or an id repeats, so a loop in
		// the table ends the walk instead of hanging; for example, a chain A → B → A yields [A,
		// B].
		for (QuestState s = quest.GetStateFromId("Intro01"); s != null && !line.Contains(s.Id); s = quest.GetStateFromId(s.NextStateId))
			line.Add(s.Id);
		// The walk must equal the table's ids in file order, so rows must be listed in chain order
		// and none may be unreachable from Intro01.
		Assert.Equal(ids, line);
		Assert.Equal("FinishedGame", line.Last());
		// Each QuestCondition subclass in the game assembly; the check below fails for any whose
		// type no state on the line has as its Condition.
		Type[] conditions = typeof(Quest).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(QuestCondition))).ToArray();
		// MissionCardUI has three part slots.
		Assert.All(quest.Missions, m => Assert.InRange(m.Parts.Length, 1, 3));
		Assert.Empty(conditions.Except(line.Select(id => quest.GetStateFromId(id).Condition.GetType())));

		// Each scene's stock names known fish, and a column per quest state where it differs.
		foreach (string scene in new[] { "Cave01", "CherryFalls01", "OceanLake01", "River", "Swamp_01" })
		{
			// Row 0 holds the headers, so the fish are rows 1 to NumRows − 1, which is why the
			// count subtracts one and the loop starts at 1.
			CSVTable stock = Service<FishParser>().GetFishBySceneName(scene);
			Assert.True(stock.HasHeader("Default"));
			// The map shows a lake's kinds caught out of 10; the beach also holds three kinds of trash.
			Assert.Equal(scene == "OceanLake01" ? 13 : 10, stock.NumRows - 1);
			// Each row's first column is parsed as a FishType name and looked up in the registry;
			// the results are discarded, so only the parse and lookup calls are exercised.
			for (int i = 1; i < stock.NumRows; i++)
				registry.GetFishDatabyType(EnumHelper.GetEnumByName<FishType>(stock.GetRow(i).GetColumn(0)));
		}
	}

	[Fact]
	public void EveryKeyAndDialogTheTablesNameExists()
	{
		Localization localization = Service<Localization>();
		List<string> keys = new List<string>(), dialogs = new List<string>();
		// Buyable ids, compared below against lowercased Buy parameters, so ids in the table are
		// expected in lower case.
		List<string> items = Rows("Buyables/Buyables").Select(r => r.GetColumn("Id")).ToList();
		foreach (CSVTable.Row row in Rows("Quest/QuestLine"))
		{
			keys.Add(row.GetColumn("MissionTask"));
			dialogs.AddRange(new[] { "ShopKeeper01Dialog", "ShopKeeper02Dialog", "ChatDialog" }.Select(row.GetColumn));
			// Only these three conditions carry a dialog name in Parameter; for other conditions
			// Parameter is not collected as a dialog.
			if (new[] { "Dialog", "Chat", "ChatAndClose" }.Contains(row.GetColumn("Condition")))
				dialogs.Add(row.GetColumn("Parameter"));
			// Any condition whose name starts with Buy names a buyable in Parameter, lowercased
			// only on that side: a Parameter of Rod01 passes only if the Id column holds rod01.
			if (row.GetColumn("Condition").StartsWith("Buy"))
				Assert.Contains(row.GetColumn("Parameter").ToLower(), items);
		}
		foreach (CSVTable.Row row in Rows("Buyables/Buyables"))
			keys.AddRange(new[] { row.GetColumn("Name"), row.GetColumn("Description") });
		foreach (CSVTable.Row row in Rows("Fish/Fish"))
			keys.AddRange(new[] { "Name", "Description" }.Select(k => "Fish_" + row.GetColumn("Fish") + "_" + k));

		// Blank cells are skipped, and a key counts as missing when GetString throws
		// ArgumentException. Any other exception escapes and fails the test, while filtering first
		// and then asserting Empty reports every missing key in one failure.
		Assert.Empty(keys.Where(k => k != "").Where(k => { try { localization.GetString(k); return false; } catch (ArgumentException) { return true; } }));
		// A dialog counts as present only if its English text asset loads from Dialog/Text/en/
		// plus its name; blank cells are skipped.
		Assert.Empty(dialogs.Where(d => d != "" && Resources.Load<TextAsset>("Dialog/Text/en/" + d) == null));
	}
}
