/*
 * On selection saves the game session, then asks for the docks scene to load, then runs the base
 * select; saving comes before the load request.
 */
using UnityEngine;
using static LoadScene;
using LitJson;
using CakewalkIoC;
using CakewalkIoC.Injection;

public class ReturnToDocksButton : ButtonEffect {

	[Dependency]
	public GameSession gameSession{ get; set;}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
		gameSession.ManuallySaveSession();

		LoadSceneSignal.Dispatch ("TheDocks01");

		return base.OnSelect (obj);
	}
}
