/*
 * Gaze button that raises OnSelectEvent on selection, then runs the base handling.
 */
using UnityEngine;
using System;

public class SellButton : GazeButton 
{
	public event EventHandler OnSelectEvent;
	
	public override PostSelectAction OnSelect(GameObject obj)
	{
		OnSelectEvent (this, EventArgs.Empty);

		return base.OnSelect(obj);
	}
}
