/*
 * Adds Daydream controller input to InputManager. The controller click is folded into the base
 * button checks, and touchpad touches go out on a separate static TouchSignal in the same down,
 * hold, up order.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using UnityEngine;

public class InputManagerDayDream : InputManager
{
    public static Signal<InputType> TouchSignal = new Signal<InputType>();
    [Tooltip("An additional key, only usable in the editor")]
    public KeyCode TouchkeyInEditor = KeyCode.T;

    protected override void Update()
    {
        // The base Update calls the overridden button checks below, so controller clicks share
        // InputSignal with the configured input.
        base.Update();
        if (IsTouchDown())
        {
            TouchSignal.Dispatch(InputType.KeyDown);
        }
        else if (IsTouchHeld())
        {
            TouchSignal.Dispatch(InputType.KeyHold);
        }
        else if (IsTouchUp())
        {
            TouchSignal.Dispatch(InputType.KeyUp);
        }
    }

    protected virtual bool IsTouchDown()
    {
        bool isDown = GvrController.TouchDown;
        return isDown;
    }

    protected virtual bool IsTouchHeld()
    {
        bool isHeld = GvrController.IsTouching;
        return isHeld;
    }

    protected virtual bool IsTouchUp()
    {
        bool isUp = GvrController.TouchUp;
        return isUp;
    }

    protected override bool IsButtonDown()
    {
        // Clicks are ignored while the controller is recentering, so that gesture sends no input.
        return base.IsButtonDown() || (!GvrController.Recentering && GvrController.ClickButtonDown);
    }

    protected override bool IsButtonUp()
    {
        return base.IsButtonUp() || (!GvrController.Recentering && GvrController.ClickButtonUp);
    }

    protected override bool IsButtonHeld()
    {
        return base.IsButtonHeld() || (!GvrController.Recentering && GvrController.ClickButton);
    }
}
