/*
 * Decides whether the VR controller is shown and broadcasts that on a static signal, whose
 * listener in this class stores the result in currentState. Each frame Update turns the camera's
 * yaw and the controller's yaw into angles from forward. It shows the controller if either angle
 * passes a hysteresis test. Casting freezes this check until StopCasting, and so does a reel-in
 * that ends with a fish hooked. A UI Display forces Visible and holds it until Remove.
 */
using UnityEngine;
using System.Collections;
using CakewalkIoC;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

public class ControllerUnhider : MonoBehaviour {
	
	public static Signal<ControllerHideEventType> 	ControllerHideSignal = new Signal<ControllerHideEventType>();
   	[Dependency] public FishingRodEvent				FishingRodSignal { get; set; }
   	[Dependency] public UIDisplayEvent				UIDisplaySignal { get; set; }
    [Dependency] public Quest                       Quest { get; set; }

	/// <summary>
	/// Degrees away from forward: above thresholdUpper shows, below thresholdLower hides, and in
	/// between the current state is kept.
	/// </summary>
	public float								thresholdUpper;
	public float								thresholdLower;
    /// <summary>
    /// Upper pitch bound of the band in which the controller's yaw is read as 0.
    /// </summary>
    public float                                thresholdUp = 285;
	public Transform							cameraTransform;
	public Transform 							editorHeadTransform;
	
	bool										disabledByFishing;
	bool										overrideByUI;
	ControllerHideEventType 					currentState;
	
	IEnumerator Start()
	{
        this.Inject();
		FishingRodSignal.AddListener(OnFishingRodSignal);
		FishingLine.ReelInDoneSignal.AddListener(OnReelInDoneSignal);
		UIDisplaySignal.AddListener(OnUIDisplaySignal);
		ControllerHideSignal.AddListener(OnControllerHideSignal);
		Tutorial.StateChangeSignal.AddListener(OnTutorialStateChange);
		
		disabledByFishing = false;
		overrideByUI = false;
		currentState = ControllerHideEventType.Hidden;

        // Waiting a frame lets components that subscribe in their Start, like
        // ControllerVisualization, hear Visible; overrideByUI then holds it until a UI Remove.
        if(Quest.CurrentMission.MissionNumber == 0)
        {
            yield return null;
            ControllerHideSignal.Dispatch(ControllerHideEventType.Visible);
            overrideByUI = true;
        }
	}
	
	void Update () 
	{
		if(disabledByFishing || overrideByUI)	return;

		float toggleAngle = cameraTransform.localEulerAngles.y;
		// Maps 0..360 to -180..180 so the absolute value is the turn from forward, e.g. 300
		// becomes -60, then 60.
		toggleAngle = TransformAngle(toggleAngle);
		toggleAngle = Mathf.Abs(toggleAngle);


		Vector3 controlAngles = GvrController.Orientation.eulerAngles;

        if(controlAngles.x > 200 && controlAngles.x < thresholdUp)
        {
            controlAngles.y = 0;
        }

		controlAngles.y = TransformAngle(controlAngles.y);
		controlAngles.y = Mathf.Abs(controlAngles.y);


		bool show = CheckAngleVisible(toggleAngle) || CheckAngleVisible(controlAngles.y);

		ChangeState(show ? ControllerHideEventType.Visible : ControllerHideEventType.Hidden);	
	}

	float TransformAngle(float angle)
	{
		if(angle > 180)
		{
			angle -= 360;
		}
		return angle;
	}

	/// <summary>
	/// Hysteresis: with lower 30 and upper 60, an angle of 70 gives true, 20 gives false, and 45
	/// returns the current state unchanged.
	/// </summary>
	bool CheckAngleVisible(float angle)
	{
		if(angle > thresholdUpper)
		{
			if(currentState != ControllerHideEventType.Visible)
			{
				return true;
			}
		}
		if(angle < thresholdLower)
		{		
			if(currentState != ControllerHideEventType.Hidden)
			{
				return false;
			}
		}
		return currentState == ControllerHideEventType.Visible;
	}

	void ChangeState(ControllerHideEventType state)
	{	
		// currentState is not set here; it changes only when OnControllerHideSignal receives this
		// dispatch.
		if(currentState != state)
		{
			ControllerHideSignal.Dispatch(state);
		}
	}

	void OnDestroy()
	{
		FishingRodSignal.RemoveListener(OnFishingRodSignal);
		FishingLine.ReelInDoneSignal.RemoveListener(OnReelInDoneSignal);
		UIDisplaySignal.RemoveListener(OnUIDisplaySignal);
		// The signal is static and outlives this object, so its listener must be removed here.
		ControllerHideSignal.RemoveListener(OnControllerHideSignal);
		Tutorial.StateChangeSignal.RemoveListener(OnTutorialStateChange);
	}
	
	void OnUIDisplaySignal(UIEventType type )
	{
		switch(type)
		{
			case UIEventType.Display:
				ControllerHideSignal.Dispatch(ControllerHideEventType.Visible);
				overrideByUI = true;
				disabledByFishing = false;
				break;
			case UIEventType.Remove:
				overrideByUI = false;
				break;
		}
	}
	
	void OnFishingRodSignal(FishingRodEventType type)
	{
		switch(type)
		{
			case FishingRodEventType.StartCasting:
				disabledByFishing = true;
				break;
			case FishingRodEventType.StopCasting:
				disabledByFishing = false;
				break;
		}
	}
	
	void OnReelInDoneSignal(bool fishOnHook)
	{
		disabledByFishing = fishOnHook;
	}
	
	void OnControllerHideSignal(ControllerHideEventType type)
	{
		currentState = type;
	}
	
	void OnTutorialStateChange(TutorialStateType type)
	{
	}

}
