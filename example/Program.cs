// The host's part: starts the game the way the engine does.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

class Program
{
	static void Main()
	{
		new GameObject("Startup").AddComponent<Startup>();
		while (SceneManager.GetActiveScene().name != "MainMenu")
			FrameLoop.Run(1);
		Console.WriteLine(SceneManager.GetActiveScene().name);
		FrameLoop.Quit();
	}
}
