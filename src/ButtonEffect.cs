/*
 * A gaze button that slides toward the viewer while looked at and slides back when gaze leaves,
 * reporting hover and select through the injected FishODex signal and its own OnSelectSignal.
 * Awake records the resting Z that every tween is measured from; with the default offset a resting
 * z of 100 tweens to 70 over 0.2 seconds.
 */
using UnityEngine;
using CakewalkIoC;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

public class ButtonEffect : GazeButton
{
	[Dependency]
	public FishODexEvent FishODexSignal {get;set;}

	public Signal OnSelectSignal = new Signal();

	public float activeZOffset = 30f;
	public GazeButton.PostSelectAction OnSelectAction = PostSelectAction.WaitForLookAway;
	float startZ;
	bool isSelectable = true;

	protected virtual void Awake () 
	{
		this.Inject ();
		startZ = transform.localPosition.z;
	}

	public override void OnStartGaze ()
	{
		if(isSelectable)
		{
		FishODexSignal.Dispatch (FishODexEventType.ItemHover, gameObject.transform);
		LeanTween.moveLocalZ (gameObject, startZ - activeZOffset, 0.2f).setEase (LeanTweenType.easeOutSine);
		}
	}

	public override void OnStopGaze ()
	{
		if(isSelectable)
		LeanTween.moveLocalZ (gameObject, startZ, 0.2f).setEase (LeanTweenType.easeOutSine);
	}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
		FishODexSignal.Dispatch (FishODexEventType.ItemSelect, gameObject.transform);
		OnSelectSignal.Dispatch ();
		return OnSelectAction;
	}

	public void SetIsSelectable( bool selectable)
	{
		isSelectable = selectable;
		if (!isSelectable)
		{
			// Cancelling first stops a running hover tween from overwriting the snap back to
			// startZ on its next update.
			LeanTween.cancel(gameObject);	
			transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, startZ);
		}
	}

	void OnDestroy()
	{
		LeanTween.cancel(gameObject);
	}
}
