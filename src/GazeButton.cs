using UnityEngine;
using CakewalkIoC.Injection;

// Button for use with GVR Gaze
public class GazeButton : MonoBehaviour {
	
	/// <summary>
	/// Restart sends the crosshair straight back to waiting for focus. WaitForLookAway holds until
	/// gaze moves or a key selects again.
	/// </summary>
	public enum PostSelectAction {
		Restart,
		WaitForLookAway,
	}

    private void Awake()
    {
        this.Inject();
    }


    // Returns boolean if this button can be clicked
    public virtual bool IsSelectable(GameObject obj) {
		return true;
	}	
	
	public virtual bool FakeShowAsNotSelectable() {
		return false;
	}

	// Gets called after being looked at and timeout or key
	public virtual PostSelectAction OnSelect(GameObject obj) {
		return PostSelectAction.Restart;
	}

	public virtual float GetGazeTimerLength(GameObject obj, float defaultTime) {
		return defaultTime;
	}

	public virtual float GetCrossHairScale() {
		return 1;
	}
	
	public virtual void OnStartGaze() {

    }
	
	public virtual void OnStopGaze() {

	}
	
	public virtual bool ForceSendEvents() {
		return false;
	}
}
