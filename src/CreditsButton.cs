/*
 * On select, requests the Credits scene before the base select signals and action run.
 */
using UnityEngine;

public class CreditsButton : ButtonEffect
{
	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
        LoadScene.LoadSceneSignal.Dispatch("Credits");
		return base.OnSelect (obj);
	}
}
