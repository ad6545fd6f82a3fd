using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CakewalkIoC.Injection;


/// <summary>
/// Gaze selection loop: it waits for a selectable gazed button, selects it by key or gaze timer,
/// then waits for look-away.
/// </summary>
public class CrosshairTimer : MonoBehaviour
{
    private int amountOfGazeInteractions = 0;
    private int amountOfButtonInteractions = 0;

	public LayerMask layerForImpact;
	public Transform cameraTransform;
	public bool enableTimeout = false;
    public AudioClip focusSound;
    public AudioClip selectSound;


    [Tooltip("The timeout the crosshair will have if it is not specified on the GazeButton")]
    public float defaultGazeTimeout = 1.0f;

    [Tooltip("How many times slower the gaze timeout is after you have used the key to select")]
    public float afterKeypressTimeoutFactor = 3f;

    [Tooltip("Name of the input, from Project Settings->Input")]
    public string selectKey1Name = "Interact";

    public KeyCode selectKey2 = KeyCode.Space;
    public KeyCode selectKey3 = KeyCode.JoystickButton0;
	
	public enum State {
		Idle,
		Focused,
		Leaving,
	}

	private State state = State.Idle;

	[Dependency]
	public UIDisplayEvent UIDisplaySignal { get; set; }

	// The button that has the focus until the gaze leaves it or it can no longer be selected.
	private GazeButton focusedButton;


    public State InteractionState
    {
        get { return state; }
    }

    public int AmountOfGazeInteractions
    {
        get { return amountOfGazeInteractions; }
    }

    public int AmountOfButtonInteractions
    {
        get { return amountOfButtonInteractions; }
    }

	private float progress = 0.0f;

	// Class to pass around the thing we are looking at
	private class Target {
		public GazeButton button;
		public GameObject gameObject;
	}

	// Class to pass around stuff related to the selection
	private class SelectionState {
		public bool selected = false;
		public bool selectedWithKey;
		public bool waitForLookAway;
	}

	void Awake () {
		this.Inject ();
	}

	void Update () {
		RaycastHit hit;
		if (Physics.Raycast(GetCameraRay(), out hit, Mathf.Infinity, layerForImpact)) {
			SetGazedObject(hit.collider.gameObject, hit.collider.GetComponentInParent<GazeButton>());
		} else {
			SetGazedObject(null, null);
		}
	}

	private IEnumerator Start () {
		if (cameraTransform == null) {
			Debug.LogError("ERROR: missing camera object on " + name);
			this.enabled = false;
			yield break;
		}

		yield return null;

		SelectionState selectionState = new SelectionState();
		Target target = new Target();

		// progress resets every cycle. If look-away already selected a new button by key, the
		// focus and select waits are skipped.
		while (true) {
            progress = 0.0f;

			// Waiting until we are
			//  not selected
			//  focusing on a selectable object

			if (!selectionState.selected) {
				yield return StartCoroutine(WaitForFocus (target));
				yield return StartCoroutine(WaitForSelect (target, selectionState));
			}

			if (selectionState.selected) {
				try {
					// Only actually select if the CrosshairTimer is enabled. We still have to wait for key release, or else we'll
					// just insta-click the next button.
					if (enabled) {
						Select (target, selectionState);
					}
				} catch {
					UnityEngine.Debug.Log("Tried clicking on button when CrosshairTimer wasn not enabled");
				}

				yield return StartCoroutine(WaitForLookAway (target, selectionState));
			}
		}
	}

    void PlaySound(AudioClip clip)
    {
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
	
	// Calls a log when something fails from the button
	private bool IsSelectable(GazeButton button, GameObject gameObject) {
		if (button == null) {
			return false;
		}
		try {
			return button.IsSelectable(gameObject);
		} catch (System.Exception ex) {
			Debug.LogError("IsSelectable failed for " + button + ": " + ex);
			return false;
		}
	}

	/// <summary>
	/// Compares against the object that the camera ray hit this frame.
	/// </summary>
	private bool LookingAtObject(GameObject gameObject) {
		GazeButton button = null;
		GameObject iter = null;
		GetGazedObject(out button, out iter);
		return iter == gameObject;
	}

	/// <summary>
	/// A click during recentering does not count, and only key-down counts, so holding a key never
	/// repeats a selection.
	/// </summary>
	private bool KeyIsPressed() {
		bool result = false;
		bool controllerClick = GvrController.ClickButtonDown;

		result = !GvrController.Recentering && controllerClick;

		return Input.GetButtonDown(selectKey1Name)
			|| Input.GetKeyDown(selectKey2)
			|| Input.GetKeyDown(selectKey3)
			|| result;
	}

	//*************************************************************************************************
	//************************************** Getters and setters **************************************
	//*************************************************************************************************

	public float ImpactProgress() {
		return progress;
	}

    GameObject gazedObject;
    GazeButton gazedButton;
	/// <summary>
	/// Update pushes in the object that the camera ray hits, every frame.
	/// </summary>
	public void SetGazedObject(GameObject gameObject, GazeButton gazeButton) {
        this.gazedObject = gameObject;
        this.gazedButton = gazeButton;
	}
	
	/// <summary>
	/// Returns false when nothing is gazed or there is no GazeButton. In the latter case gameObject
	/// is still filled.
	/// </summary>
	public bool GetGazedObject(out GazeButton button, out GameObject gameObject) {
		if (gazedObject == null) {
			button = null;
			gameObject = null;
			return false;
		}

		gameObject = this.gazedObject;
		button = this.gazedButton;

		if (button == null) {
			return false;
		}
		return true;
	}
	
	// ************************************* RAYCAST STUFF *************************************

	// Camera ray
	private Ray GetCameraRay() {
		var cameraPos = cameraTransform.position;
		var cameraFwd = cameraTransform.forward;

		return new Ray(cameraPos, cameraFwd);
	}

	//************************************ WAIT FUNCTIONS ************************************

	// Wait for something selectable
	IEnumerator WaitForFocus(Target target) {
		state = State.Idle;
		while (true) {
			GetGazedObject(out target.button, out target.gameObject);
			if (IsSelectable(target.button, target.gameObject)) {
				break;
			}
			EndFocus();

			yield return null;
		}
	}


	// Wait for selection, keydown or timer
	IEnumerator WaitForSelect(Target target, SelectionState selectionState) {

        PlaySound(focusSound);

		// Just changed target, focus!
		if (focusedButton != target.button) {
			EndFocus();
		}
		target.button.OnStartGaze();
		focusedButton = target.button;
		UIDisplaySignal.Dispatch(UIEventType.StartGaze);

		state = State.Focused;
		
		float timeout = 0.0f;
		// The button supplies the timeout, defaulting to defaultGazeTimeout. After a key selection
		// it is scaled, e.g. 1 s × 3 = 3 s.
		if (enableTimeout) {
			timeout = target.button.GetGazeTimerLength(target.gameObject, defaultGazeTimeout);
            if (selectionState.selectedWithKey)
            {
                timeout *= afterKeypressTimeoutFactor;
            }
		}


		selectionState.selected = false;
		float impactTime = 0.0f;
		// Yielding first means a key-down from the frame focus began is not counted.
		do {
			yield return null;

			if (this.KeyIsPressed()) {
				selectionState.selected = true;
				selectionState.selectedWithKey = true;
                amountOfButtonInteractions++;
			}

			// If key and timer both fire in one frame, selectedWithKey ends false and both
			// counters increase. E.g. 0.5 s of a 1 s timeout gives progress 0.5.
			if (enableTimeout) {
				impactTime += Time.deltaTime;
				if (impactTime >= timeout) {
					selectionState.selected = true;
                    selectionState.selectedWithKey = false;
					progress = 1.0f;
                    amountOfGazeInteractions++;

				} else {
					progress = impactTime / timeout;
				}
			}

		} while (!selectionState.selected && this.LookingAtObject(target.gameObject));

		// Stop halts everything on the AudioSource, including the focus sound.
		if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().Stop();
        }
	}
	
	/// <summary>
	/// If OnSelect throws, action stays WaitForLookAway.
	/// </summary>
	void Select(Target target, SelectionState selectionState) {
        PlaySound(selectSound);

        GazeButton.PostSelectAction action = GazeButton.PostSelectAction.WaitForLookAway;
        try {
            action = target.button.OnSelect(target.gameObject);
        } catch (System.Exception ex) {
            Debug.LogError("OnSelect failed for " + target.button + ": " + ex);
        }
        selectionState.waitForLookAway = action == GazeButton.PostSelectAction.WaitForLookAway;
    }



	// The focused button and the rod learn that the gaze left it.
	void EndFocus() {
		if (System.Object.ReferenceEquals(focusedButton, null)) {
			return;
		}
		// A button destroyed while focused gets no call; the rod still learns that the focus ended.
		if (focusedButton != null) {
			focusedButton.OnStopGaze();
		}
		focusedButton = null;
		UIDisplaySignal.Dispatch(UIEventType.StopGaze);
	}

	// Wait for user to look away
	IEnumerator WaitForLookAway(Target target, SelectionState selectionState) {
		progress = 0.0f;

		selectionState.selected = false;

		GazeButton newButton = null;
		GameObject newObject = null;

        // With Restart this returns at once and the next cycle waits for focus again, possibly on
        // the same button. Otherwise it loops until the gazed button changes, including to null.
        if (selectionState.waitForLookAway) {
			state = State.Leaving;
			// Just keep looking at the new content if we have one.
			do {
                yield return null;

                GetGazedObject(out newButton, out newObject);
                if (this.KeyIsPressed() && IsSelectable(newButton, newObject)) {
                    selectionState.selected = true;
                    selectionState.selectedWithKey = true;
                    target.button = newButton;
                    target.gameObject = newObject;
                    break;
                }


            } while (System.Object.ReferenceEquals(newButton, target.button));
        }



	
	}

}
