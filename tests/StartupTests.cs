using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests : GameTest
{
	[Fact]
	public void StartLoadsTheMainMenu()
	{
		Make<Startup>("Startup");
		Frames();
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}
}
