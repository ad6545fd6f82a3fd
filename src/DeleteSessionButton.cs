using UnityEngine;
using CakewalkIoC.Injection;

/// <summary>
/// Deletes the saved session of the SessionSlotButton it sits under.
/// </summary>
public class DeleteSessionButton : GazeButton {

	[Dependency]
	public GameSession gameSession{ get; set;}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
		gameSession.DeleteSession (GetComponentInParent<SessionSlotButton> ().sessionId);
		return base.OnSelect (obj);
	}
}
