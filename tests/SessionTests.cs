/*
 * Checks save slots, stored as one file per id under GameSessions in the persistent data path.
 * They are tested through the main menu's slot buttons and through GameSession directly, along
 * with the end-of-game popup and sessions started without a slot. A restart is played by quitting
 * through ApplicationEvent, constructing a new SessionTests and building the menu again, so each
 * check after it reads only what was saved.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SessionTests : GameTest
{
	static string SlotFile(int id)
	{
		return Path.Combine(Application.persistentDataPath, "GameSessions", id.ToString());
	}

	// The main menu as its scene holds it: slots 1 and 2, each with its delete control under it.
	SessionSlotButton[] MainMenu()
	{
		Make<Startup>("Startup");
		Frames(2);
		// Three entries, so the index is the slot id; index 0 stays null.
		SessionSlotButton[] slots = new SessionSlotButton[3];
		for (int id = 1; id <= 2; id++)
		{
			slots[id] = Make<SessionSlotButton>("Slot" + id);
			slots[id].transform.position = new Vector3(id * 3f, 0f, 0f);
			slots[id].sessionId = id;
			slots[id].label = Child(slots[id].gameObject, "Label").AddComponent<Text>();
			slots[id].deleteButton = Child(slots[id].gameObject, "Delete");
			slots[id].deleteButton.transform.localPosition = new Vector3(0f, -2f, 0f);
			slots[id].deleteButton.AddComponent<DeleteSessionButton>();
			Child(slots[id].deleteButton, "Label").AddComponent<Text>().text = "GUI_SessionDelete";
			// The delete label starts as the key GUI_SessionDelete and is localized to "Delete",
			// as asserted after the restart.
			slots[id].deleteButton.transform.Find("Label").gameObject.AddComponent<ApplyLocalizedText>();
		}
		Frames();
		return slots;
	}

	static void Quit()
	{
		Make<ApplicationEvent>("ApplicationEvent");
		FrameLoop.Quit();
	}

	// J2: through the main menu's slots, a new game in slot 1, continued after a restart, then deleted; slot 2 keeps its save.
	[Fact]
	public void MainMenuSlotsStartContinueAndDeleteSavedGames()
	{
		// Slot 2 is started and saved first, so it has a file for the rest of the test.
		Select(MainMenu()[2]);
		Quit();

		new SessionTests(); // a new process on the same persistent folder
		SessionSlotButton[] slots = MainMenu();
		Assert.Equal("New game", slots[1].label.text);
		Assert.False(slots[1].deleteButton.activeSelf);
		Select(slots[1]);
		Quest quest = Service<Quest>();
		Inventory inventory = Service<InventoryManager>().Inventory;
		Assert.Equal("Intro01", quest.CurrentState.Id);
		Assert.Equal(new[] { Location.Beach }, inventory.Licenses);
		Assert.Equal("OceanLake01", SceneManager.GetActiveScene().name);
		// One quest step, a scene change and a fish record give slot 1 the progress and fish count
		// its label shows after the restart.
		quest.GoToNextState();
		LoadScene.LoadSceneSignal.Dispatch("Swamp_01");
		Frames();
		Make<EnterGamePlayScene>("EnterGamePlayScene");
		inventory.FishRecords[FishType.SkullBass] = 1.5f; // a catch
		Quit();

		new SessionTests();
		slots = MainMenu();
		Assert.Equal("Quest 4% - Fish kinds caught: 1", slots[1].label.text);
		Assert.True(slots[1].deleteButton.activeSelf);
		Assert.Equal("Delete", slots[1].deleteButton.GetComponentInChildren<Text>().text);
		Assert.Equal("Quest 0% - Fish kinds caught: 0", slots[2].label.text);
		Select(slots[1]);
		// Continuing restores the quest state, the record and the scene saved at quit.
		Assert.Equal("Tutorial01", Service<Quest>().CurrentState.Id);
		Assert.Equal(1.5f, Service<InventoryManager>().Inventory.FishRecords[FishType.SkullBass]);
		Assert.Equal("Swamp_01", SceneManager.GetActiveScene().name);

		// With Chinese the saved language, the slots take the Chinese font.
		string zh = Path.Combine(AppContext.BaseDirectory, "Resources", "Strings", "zh");
		Directory.CreateDirectory(zh);
		// The zh strings are a copy of the en file; only the saved language choice differs.
		File.Copy(Path.Combine(zh, "..", "en", "Strings.csv"), Path.Combine(zh, "Strings.csv"), true);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "LanguageSetting", "userLanguage"), "zh");
		new SessionTests();
		slots = MainMenu();
		// The folder is removed once the menu is built, and the font check after it still holds.
		Directory.Delete(zh, true);
		Assert.Equal("mini-jian-caocuyuan", slots[1].label.font.name);
		// Deleting slot 1 removes its file and resets its label, while slot 2 and its file stay as
		// they were.
		Select(slots[1].deleteButton.GetComponent<DeleteSessionButton>());
		Assert.Equal("New game", slots[1].label.text);
		Assert.False(slots[1].deleteButton.activeSelf);
		Assert.False(File.Exists(SlotFile(1)));
		Assert.Equal("Quest 0% - Fish kinds caught: 0", slots[2].label.text);
		Assert.True(slots[2].deleteButton.activeSelf);
		Assert.True(File.Exists(SlotFile(2)));
	}

	[Fact]
	public void UnknownUnsavedAndUnreadableSlotsAreRefused()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(SlotFile(3)));
		// A file that does not parse as a session is not listed.
		File.WriteAllText(SlotFile(3), "not a session");
		GameSession sessions = Service<GameSession>();
		Assert.DoesNotContain(sessions.Sessions, s => s.Id == 3);
		// Slot 2 has no save yet: its progress and fish count read as 0, and deleting it throws
		// FileNotFoundException.
		Assert.Equal(0f, sessions.GetQuestProgress(2));
		Assert.Equal(0, sessions.GetNumUniqueCaughtFish(2));
		Assert.Throws<FileNotFoundException>(() => sessions.DeleteSession(2));
		// Starting slot 2 lists it but writes no file, so deleting it still throws.
		sessions.StartSession(2);
		Assert.Throws<FileNotFoundException>(() => sessions.DeleteSession(2));
		Assert.Contains(sessions.Sessions, s => s.Id == 2);
		// The bad file is removed so later tests do not see it.
		File.Delete(SlotFile(3));
	}

	[Fact]
	public void FinishingTheGameShowsTheEndPopupUntilOk()
	{
		Service<GameSession>().StartSession(4);
		Frames();
		Make<FishRegistry>("FishRegistry");
		EndGamePopup popup = Make<EndGamePopup>("EndGamePopup");
		Transform canvas = new GameObject("Canvas").transform;
		canvas.parent = popup.transform;
		popup.canvas = canvas.gameObject.AddComponent<Canvas>();
		popup.konfettiParticlesPrefab = FrameLoop.Prefab("Konfetti");
		// Every public Image or Text field of the popup gets a child object named after the field;
		// OkButton's object comes from this loop.
		foreach (FieldInfo field in typeof(EndGamePopup).GetFields())
			if (field.FieldType == typeof(Image) || field.FieldType == typeof(Text))
			{
				GameObject part = new GameObject(field.Name);
				part.transform.parent = canvas;
				field.SetValue(popup, part.AddComponent(field.FieldType));
			}
		EndGamePopupButton ok = popup.OkButton.gameObject.AddComponent<EndGamePopupButton>();
		Frames();
		Assert.False(canvas.gameObject.activeSelf);

		Inventory inventory = Service<InventoryManager>().Inventory;
		inventory.FishRecords[FishType.SkullBass] = 2.9f;
		inventory.FishRecords[FishType.TinyWhite] = 0.2f;
		inventory.FishRecords[FishType.ShamanPerch] = 0.6f;
		Quest quest = Service<Quest>();
		while (quest.CurrentState.Id != "FinishedGame")
			quest.GoToNextState();
		// The popup shows only after frames run once FinishedGame is reached.
		Frames(180);
		Assert.True(canvas.gameObject.activeSelf);
		Assert.Equal("You caught 2 of 43 kinds of fish, and 1 of your records have three stars!", popup.textComponent.text);
		Assert.True(ok.IsSelectable(ok.gameObject));

		Select(ok);
		Frames(40);
		// Unity's null check: after OK and 40 frames, the popup object is destroyed.
		Assert.False(popup);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CheatButtonOrASceneEnteredWithoutSessionMakesAnUnsavedCheatSession(bool viaButton)
	{
		GameSession sessions = Service<GameSession>();
		if (viaButton)
		{
			CheatButton button = Make<CheatButton>("CheatButton");
			TextMesh label = new GameObject("Label").AddComponent<TextMesh>();
			label.transform.parent = button.transform;
			Frames();
			// The cheat button labels itself with its target scene.
			Assert.Equal("Swamp_01", label.text);
			Select(button);
		}
		else
			LoadScene.LoadSceneSignal.Dispatch("Swamp_01");
		Frames();
		Assert.Equal("Swamp_01", SceneManager.GetActiveScene().name);
		Make<EnterGamePlayScene>("EnterGamePlayScene");
		// The lake of the scene stocks from the scene's fish table.
		Registries();
		AggregationOfFish lake = Make<MeshRenderer>("Fishes").gameObject.AddComponent<AggregationOfFish>();
		lake.fishRoot = lake.gameObject;
		// A square of side 6 around the origin serves as both the swim boundaries and the escape
		// area.
		lake.swimBoundaries = lake.escapeArea = lake.gameObject.AddComponent<FlatPolygon>();
		lake.swimBoundaries.points = new[] { new Vector2(-3f, -3f), new Vector2(3f, -3f), new Vector2(3f, 3f), new Vector2(-3f, 3f) };
		Frames(10);
		Assert.NotEmpty(lake.Fishes);

		// The cheat session starts at FinishedGame, with 99000 money and the Cave license.
		Assert.Equal("FinishedGame", Service<Quest>().CurrentState.Id);
		Inventory inventory = Service<InventoryManager>().Inventory;
		Assert.Equal(99000, inventory.Money);
		Assert.Contains(Location.Cave, inventory.Licenses);
		sessions.ManuallySaveSession();
		ApplicationEvent.Quit.Dispatch();
		Make<EnterGamePlayScene>("EnterGamePlayScene");
		// Even after an explicit save and a quit, no file exists for id -1.
		Assert.False(File.Exists(SlotFile(-1)));
	}
}
