/*
 * Caches every SwitchCastingButton beneath this object in Awake, and on each switch click asks all
 * of them to refresh, so the sibling buttons show the new mode together.
 */
using UnityEngine;

public class ControllerSettingsGui : MonoBehaviour {

	private SwitchCastingButton[] swtichButtons;

	private void Awake(){
		swtichButtons = GetComponentsInChildren<SwitchCastingButton> ();
	}

	public void OnSwitchButtonClick(){
		UpdateBaitButtons ();
	}

	private void UpdateBaitButtons(){
		for (int i = 0; i < swtichButtons.Length; i++) {
			swtichButtons [i].UpdateVisual (); 
		}
	}
}
