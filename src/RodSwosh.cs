using UnityEngine;
using CakewalkIoC.Injection;
using DarkTonic.MasterAudio;

/// <summary>
/// Plays a whoosh when the averaged per-frame movement of the rod exceeds a threshold, at most once
/// per swoshDelay seconds.
/// </summary>
public class RodSwosh : MonoBehaviour {
	[Range(0.1f, 1f)]
	public float swoshDelay = 0.4f;
	[Range(0.1f, 0.5f)]
	public float swoshAccelerationThreshold = 0.15f;
	[Range(2, 7)]
	public int frameSampleCount = 5;

	private Vector3 previousPosition;
	private float timeSinceLastSwosh;
	private bool isMovingEnough;

	private Vector3[] positionDeltas;
	private int sampleIndex;

	private bool rodVisible = true;

	[Dependency]
	private FishingRodEvent FishingRodEvent { get; set; }


	void Awake() {
		CakewalkIoC.Injection.IoCExtentions.Inject(this);
		FishingRodEvent.AddListener(OnFishingRodEvent);
	}

	// Use this for initialization
	void Start () {
		// Sized once here, so changing frameSampleCount after Start leaves the buffer and the
		// modulo out of step.
		positionDeltas = new Vector3[frameSampleCount];
		previousPosition = transform.position;
	}

	private void OnFishingRodEvent(FishingRodEventType item) {
		switch (item) {
		case FishingRodEventType.HideRod:
			rodVisible = false;
			break;
		case FishingRodEventType.VisibleRod:
			rodVisible = true;
			break;
		}
	}

	// Update is called once per frame
	void Update () {
		// While hidden, previousPosition is not updated, so the first visible frame measures the
		// whole move since hiding and can trigger a whoosh.
		if (!rodVisible) {
			return;
		}
		// Get the change in position
		Vector3 positionDelta = this.transform.position - previousPosition;
		timeSinceLastSwosh += Time.deltaTime;

		// Update for the next frame
		previousPosition = transform.position;

		// Add this sample to the array
		sampleIndex = (sampleIndex + 1) % frameSampleCount;
		// Ring buffer; the oldest sample is overwritten, and unfilled slots count as zero, which
		// damps the first few frames.
		positionDeltas[sampleIndex] = positionDelta;

		// Get the average of the samples
		Vector3 averagePositionDelta = Vector3.zero;
		for (int i = 0; i < positionDeltas.Length; i++) {
			averagePositionDelta += positionDeltas[i];
		}
		// Threshold is distance per frame, not acceleration, so the same swing reads differently
		// at different frame rates. Example: 5 deltas of 0.2 average to 0.2, above 0.15.
		averagePositionDelta /= positionDeltas.Length;

		// If we're moving it enough and it's been more than n seconds since the last swosh
		if (averagePositionDelta.magnitude > swoshAccelerationThreshold && timeSinceLastSwosh > swoshDelay) {
			MasterAudio.PlaySound("WhooshCastReel2");
			timeSinceLastSwosh = 0;
		}
	}
}
