using UnityEngine;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;

/// <summary>
/// Input manager, attached to the MonoBehaviour representing the player's controller
/// Dispatches button events on InputSignal.
/// Listener can/should be multiple, it checks game state and informs UI/fish
/// </summary>
public class InputManager : MonoBehaviour {
    /// <summary>
    /// Static, so every listener receives events from every InputManager instance.
    /// </summary>
    public static Signal<InputType> InputSignal = new Signal<InputType>();

    [Tooltip("Name of the input, from Project Settings->Input")]
    public string inputName = "Interact";
    [Tooltip("An additional key, only usable in the editor")]
    public KeyCode keyInEditor = KeyCode.Space;

    void Awake()
    {
        this.Inject();
    }

    // Update is called once per frame
    protected virtual void Update () {
        // At most one event per frame. Down takes precedence over held on the press frame, because
        // GetButton is also true then.
        if (IsButtonDown())
        {
            InputSignal.Dispatch(InputType.KeyDown);
        }
        else if (IsButtonHeld())
        {
            InputSignal.Dispatch(InputType.KeyHold);
        }
        else if (IsButtonUp())
        {
            InputSignal.Dispatch(InputType.KeyUp);
        }
    }

    /// <summary>
    /// Virtual so subclasses can combine other devices with the configured input.
    /// </summary>
    protected virtual bool IsButtonDown()
    {
        bool isDown = Input.GetButtonDown(inputName);
        return isDown;
    }

    protected virtual bool IsButtonHeld()
    {
        bool isHeld = Input.GetButton(inputName);
        return isHeld;
    }

    protected virtual bool IsButtonUp()
    {
        bool isUp = Input.GetButtonUp(inputName);
        return isUp;
    }
}
