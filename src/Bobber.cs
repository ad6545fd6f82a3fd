/*
 * Plays the bobber's effects through a cast: a splash and rings on touching the water, an
 * exclamation mark on a hook, and a tension meter with wake particles while a fish is being
 * captured. Flags set by signals gate Update. isFishing is set by ReleaseLine, bobberInWater once
 * the bobber first reaches y 0 or below, and fishOnHook from CaptureBegin until CaptureEnd or
 * EscapeHook. ReelInDone clears the cast flags, so the next cast can trigger the water hit again.
 */
using UnityEngine;
using System.Collections;
using CakewalkIoC;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

public class Bobber : MonoBehaviour {
	public GameObject waterRingsPrefab;
	public GameObject splashParticlesPrefab;
	public GameObject waveParticlesPrefab;
	public GameObject tensionMeterPrefab;
	public GameObject exclamationMarkPrefab;
	public Reel reel;
	public Camera centerCamera;

	GameObject splashBobberParticles;
	bool bobberInWater = false;
	float waterWaveDuration;
	bool fishOnHook = false;
	float waveUpdateTime = 0.001f;

	ParticleSystem waveParticles;
	GameObject waveParticlesGameObject;
	Vector3 tensionMeterOffset = new Vector3(0, 0.3f, 0);
	GameObject tensionMeter;
	GameObject exclamationMark;
	
	Renderer rend;

	Vector3 previousPosition;
	bool emittingWaves = false;
	float velocity;
	float speed;
	[Dependency]
	public FishingRodEvent FishingRodSignal { get; set; }

    [Dependency]
    public UIDisplayEvent UIDisplaySignal { get; set; }

	public static Signal<GameObject> bobberHitWaterSignal = new Signal<GameObject>();

    public float waveSpeedThreshold = 0.2f;

	[Range(1,5)]
	[Tooltip("The multiplier for how long the fish is hooked. Set for each bobber.")]
	public float hookedLengthMultiplier = 1;
	bool isFishing = false;
	
	void Awake()
	{
        // The injected signals are used just below, so injection comes first.
        this.Inject();
		bobberInWater = false;
		fishOnHook = false;

		FishingLine.ReelInDoneSignal.AddListener(OnReelInDoneSignal);
		FishBehavior.FishSignal.AddListener(OnFishSignal);
		FishingRodSignal.AddListener(OnFishingRodSignal);
        UIDisplaySignal.AddListener(OnUIDisplaySignal);
		
		waveParticlesGameObject = (GameObject)Instantiate(waveParticlesPrefab, transform.position, Quaternion.identity);
		waveParticlesGameObject.transform.parent = transform;
		waveParticles = waveParticlesGameObject.GetComponentInChildren<ParticleSystem>();
		rend = GetComponent<Renderer> ();
		// Wake particles start stopped and are played only by bobber movement during a capture.
		waveParticles.Stop();
		speed = 0;
		previousPosition = transform.position;
		emittingWaves = false;
		isFishing = false;
		velocity = 0;
	}

    void OnUIDisplaySignal(UIEventType eventType)
    {
    }

	void OnFishingRodSignal(FishingRodEventType type)
	{
		switch (type) 
		{
		case (FishingRodEventType.ReleaseLine):
			isFishing = true;
			break;
		case (FishingRodEventType.HideRod):
			rend.enabled = false;
			break;
		case (FishingRodEventType.VisibleRod):
			rend.enabled = true;
			break;
		default: 
			break;
		}
	}

	void Update()
	{
		// The water surface is taken as y = 0. The hit fires once per cast because bobberInWater
		// stays set until reel-in is done.
		if (transform.position.y <= 0 && !bobberInWater && isFishing) {
			bobberHitWaterSignal.Dispatch(gameObject);
			StartCoroutine (SpawnWaterRing ());
			StartCoroutine (SpawnSplashParticles ());
			bobberInWater = true;
		}
		// fishOnHook is set only in OnCaptureBegin, right where tensionMeter is created.
		if(fishOnHook == true){
			UpdateWaveParticles();
			UpdateTensionMeterPosition();
		}
	}

	void UpdateTensionMeterPosition(){
		var meterTransform = tensionMeter.transform;
		// The meter turns to face the world origin.
		meterTransform.rotation = Quaternion.LookRotation(-transform.position);
		meterTransform.position = transform.position + tensionMeterOffset;
	}

	void UpdateWaveParticles(){
		var tempVector = transform.position - previousPosition;
		// Only horizontal movement counts toward the wake.
		var currentVelocity = new Vector3(tempVector.x , 0f, tempVector.z);

		previousPosition = transform.position;
		// Example: moving 0.01 in a 0.02 s frame gives 0.5 units per second. With waveUpdateTime
		// 0.001 the smoothing barely lags.
		velocity = Mathf.SmoothDamp(velocity, currentVelocity.magnitude / Time.deltaTime, ref speed, waveUpdateTime);
		
		// Find the angle between the particle system's forward direction and its velocity.
		
		float angle = Mathf.Deg2Rad * Vector3.Angle(Vector3.forward, currentVelocity);
			// Make the angle negative if the velocity is in a clockwise direction.
		angle = Vector3.Cross(Vector3.forward, currentVelocity).y > 0 ? angle : -angle;
		// The angle is in radians, as the Deg2Rad conversion above makes it.
		waveParticles.startRotation = angle;
		
		// Both checks use one threshold, so a speed exactly equal to 0.2 leaves the particles as
		// they are.
		if(velocity > waveSpeedThreshold && !emittingWaves){
			waveParticles.Play();
			emittingWaves = true;
		}else if(velocity < waveSpeedThreshold && emittingWaves){
			waveParticles.Stop();
			emittingWaves = false;
		}
	}

	/// <summary>
	/// The parameter hides the field of the same name, so fishOnHook is not changed here.
	/// </summary>
	void OnReelInDoneSignal(bool fishOnHook){
		bobberInWater = false;
		emittingWaves = false;
		isFishing = false;
	}

	void OnFishSignal(FishEventType type, Fish fish){
		switch (type)
		{
			case(FishEventType.Nibble):
				break;
			case(FishEventType.Hook):
				SpawnExclamationMark();
				break;
			case(FishEventType.MoveAwayFromSinker):
				StartCoroutine(SpawnWaterRing());
				DestroyExclamationMark();
				break;
			case(FishEventType.CaptureBegin):
				OnCaptureBegin(fish);
				DestroyExclamationMark();
				break;
			// Landing and escaping both remove the meter and stop the wake.
			case(FishEventType.CaptureEnd):
			case(FishEventType.EscapeHook):
				OnEscapeHook();
				break;
		}
	}
	
	void OnCaptureBegin(Fish fish){
		fishOnHook = true;
		// Resetting the sample point keeps movement from before the capture out of the first
		// velocity.
		previousPosition = transform.position;
		tensionMeter = (GameObject)Instantiate (tensionMeterPrefab, transform.position + tensionMeterOffset, Quaternion.identity);
		tensionMeter.transform.parent = transform;
		tensionMeter.GetComponent<TensionMeter>().Reel = reel;
		tensionMeter.GetComponent<TensionMeter>().Fish = fish;
		tensionMeter.GetComponent<TensionMeter>().CenterCamera = centerCamera;
	}
	
	void OnEscapeHook(){
		fishOnHook = false;
		emittingWaves = false;
		waveParticles.Stop();
		Destroy (tensionMeter);
	}
	
	void SpawnExclamationMark(){
		var meterOffset = new Vector3 (0, 0.15f, 0);
		// The mark is not parented, so it stays where the hook happened.
		exclamationMark = (GameObject)Instantiate (exclamationMarkPrefab, transform.position + meterOffset, Quaternion.identity);
		exclamationMark.GetComponent<ExclamationMark>().CenterCamera = centerCamera;
	}
	
	void DestroyExclamationMark(){
		Destroy (exclamationMark);
	}

	IEnumerator SpawnWaterRing()
	{
		var waterRings = (GameObject)Instantiate (waterRingsPrefab, transform.position, Quaternion.identity);
		var splashParticleSystem = waterRings.GetComponentInChildren<ParticleSystem> ();
		// Each effect instance is destroyed once its particle system has finished.
		while (splashParticleSystem.IsAlive ()) {
			yield return null;	
		}
		Destroy (waterRings);
	}

	IEnumerator SpawnSplashParticles()
	{
		splashBobberParticles = (GameObject)Instantiate (splashParticlesPrefab, transform.position, Quaternion.identity);
		var splashParticleSystem = splashBobberParticles.GetComponentInChildren<ParticleSystem> ();
		while (splashParticleSystem.IsAlive ()) {
			yield return null;
		}
		Destroy (splashBobberParticles);
	}
	
	void OnDestroy()
	{
		FishingLine.ReelInDoneSignal.RemoveListener(OnReelInDoneSignal);
		FishBehavior.FishSignal.RemoveListener(OnFishSignal);
		FishingRodSignal.RemoveListener(OnFishingRodSignal);
        UIDisplaySignal.RemoveListener(OnUIDisplaySignal);
	}
}
