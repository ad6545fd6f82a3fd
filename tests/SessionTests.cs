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

	[Fact]
	public void NewGameSavesAndContinuesAfterARestartThenIsDeleted()
	{
		GameSession sessions = Service<GameSession>();
		Quest quest = Service<Quest>();
		sessions.StartSession(1);
		Inventory inventory = Service<InventoryManager>().Inventory;
		Assert.Equal("Intro01", quest.CurrentState.Id);
		Assert.Equal(new[] { Location.Beach }, inventory.Licenses);
		Assert.Equal(BaitType.Bait1, inventory.CurrentBait);
		Assert.Equal("OceanLake01", SceneManager.GetActiveScene().name);
		Assert.False(File.Exists(SlotFile(1)));

		inventory.Money = 42;
		inventory.FishRecords[FishType.SkullBass] = 1.5f;
		quest.GoToNextState();
		Assert.True(File.Exists(SlotFile(1)));
		LoadScene.LoadSceneSignal.Dispatch("Swamp_01");
		Make<EnterGamePlayScene>("EnterGamePlayScene");

		new SessionTests(); // a new process on the same persistent folder
		sessions = Service<GameSession>();
		quest = Service<Quest>();
		Assert.Equal(1f / 23, sessions.GetQuestProgress(1));
		Assert.Equal(1, sessions.GetNumUniqueCaughtFish(1));
		sessions.StartSession(1);
		Assert.Equal("Tutorial01", quest.CurrentState.Id);
		Assert.Equal(42, Service<InventoryManager>().Inventory.Money);
		Assert.Equal("Swamp_01", SceneManager.GetActiveScene().name);

		int deleted = 0;
		sessions.SessionDeletedSignal.AddListener(id => deleted = id);
		sessions.DeleteSession(1);
		Assert.Equal(1, deleted);
		Assert.False(File.Exists(SlotFile(1)));
		Assert.DoesNotContain(sessions.Sessions, s => s.Id == 1);
	}

	[Fact]
	public void UnknownUnsavedAndUnreadableSlotsAreRefused()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(SlotFile(3)));
		File.WriteAllText(SlotFile(3), "not a session");
		GameSession sessions = Service<GameSession>();
		Assert.DoesNotContain(sessions.Sessions, s => s.Id == 3);
		Assert.Equal(0f, sessions.GetQuestProgress(2));
		Assert.Equal(0, sessions.GetNumUniqueCaughtFish(2));
		Assert.Throws<FileNotFoundException>(() => sessions.DeleteSession(2));
		sessions.StartSession(2);
		Assert.Throws<FileNotFoundException>(() => sessions.DeleteSession(2));
		Assert.Contains(sessions.Sessions, s => s.Id == 2);
		File.Delete(SlotFile(3));
	}

	[Fact]
	public void FinishingTheGameShowsTheEndPopupUntilOk()
	{
		Service<GameSession>().StartSession(4);
		Make<FishRegistry>("FishRegistry");
		EndGamePopup popup = Make<EndGamePopup>("EndGamePopup");
		Transform canvas = new GameObject("Canvas").transform;
		canvas.parent = popup.transform;
		popup.canvas = canvas.gameObject.AddComponent<Canvas>();
		popup.konfettiParticlesPrefab = FrameLoop.Prefab("Konfetti");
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
		inventory.FishRecords[FishType.GoldFish] = 0.2f;
		inventory.FishRecords[FishType.ShamanPerch] = 0.6f;
		Quest quest = Service<Quest>();
		while (quest.CurrentState.Id != "FinishedGame")
			quest.GoToNextState();
		Frames(180);
		Assert.True(canvas.gameObject.activeSelf);
		Assert.Equal("You caught 2 of 44 kinds of fish, and 1 of your records have three stars!", popup.textComponent.text);
		Assert.True(ok.IsSelectable(ok.gameObject));

		ok.OnSelect(ok.gameObject);
		Frames(40);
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
			Assert.Equal("Swamp_01", label.text);
			button.OnSelect(button.gameObject);
		}
		else
			LoadScene.LoadSceneSignal.Dispatch("Swamp_01");
		Assert.Equal("Swamp_01", SceneManager.GetActiveScene().name);
		Make<EnterGamePlayScene>("EnterGamePlayScene");
		// The lake of the scene stocks from the scene's fish table.
		Registries();
		AggregationOfFish lake = Make<MeshRenderer>("Fishes").gameObject.AddComponent<AggregationOfFish>();
		lake.fishRoot = lake.gameObject;
		lake.swimBoundaries = lake.escapeArea = lake.gameObject.AddComponent<FlatPolygon>();
		lake.swimBoundaries.points = new[] { new Vector2(-3f, -3f), new Vector2(3f, -3f), new Vector2(3f, 3f), new Vector2(-3f, 3f) };
		Frames(10);
		Assert.NotEmpty(lake.Fishes);

		Assert.Equal("FinishedGame", Service<Quest>().CurrentState.Id);
		Inventory inventory = Service<InventoryManager>().Inventory;
		Assert.Equal(99000, inventory.Money);
		Assert.Contains(Location.Cave, inventory.Licenses);
		sessions.ManuallySaveSession();
		ApplicationEvent.Quit.Dispatch();
		Make<EnterGamePlayScene>("EnterGamePlayScene");
		Assert.False(File.Exists(SlotFile(-1)));
	}
}
