/*
 * Checks that a made Startup component, after a frame or two, makes MainMenu the active scene and
 * fills Service<T> with working services, and that quitting with an ApplicationEvent present
 * writes the save file for session slot 0.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests : GameTest
{
	[Fact]
	public void StartLoadsTheMainMenu()
	{
		Make<Startup>("Startup");
		Frames(2);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void FirstInjectBuildsTheServicesAndQuitSaves()
	{
		Make<Startup>("Startup");
		Frames();
		GameSession sessions = Make<FishingGameBackButtonBehavior>("Back").GameSession;
		Assert.Same(Service<GameSession>(), sessions);
		Assert.Equal("You", Service<Localization>().GetString("Dialog_You"));
		Assert.True(Service<FishParser>().GetFishBySceneName("OceanLake01").NumRows > 0);
		sessions.StartSession(0);
		Assert.Equal("Intro01", Service<Quest>().CurrentState.Id);
		Assert.Equal(RodType.Rod1, Service<InventoryManager>().Inventory.Rod);

		Make<ApplicationEvent>("ApplicationEvent");
		string slot = Path.Combine(Application.persistentDataPath, "GameSessions", "0");
		// The slot must be absent here, so the assertion after Quit shows that quitting wrote it.
		Assert.False(File.Exists(slot));
		FrameLoop.Quit();
		Assert.True(File.Exists(slot));
	}
}
