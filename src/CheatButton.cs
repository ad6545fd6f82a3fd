/*
 * A gaze button that shows its target scene name on a child TextMesh. When selected, it starts a
 * new cheating session with id -1 in that scene, which SaveSession never writes.
 */
using UnityEngine;
using CakewalkIoC;
using CakewalkIoC.Injection;

public class CheatButton : GazeButton {

	[Dependency]
	public GameSession gameSession{ get; set;}
	public string scene = "Swamp_01";

	void Start () 
	{
		this.Inject ();
		this.gameObject.GetComponentInChildren<TextMesh> ().text = scene;
	}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
		gameSession.CreateNewSession (scene,-1,true);
		return base.OnSelect (obj);
	}
}
