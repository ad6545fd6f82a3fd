/*
 * Drops an instantiated drop object from this transform until it reaches world y 0 or below. It
 * then dispatches the hit signal, hides the drop, spawns a ring effect and, after a randomized
 * wait, resets the drop and drops it again. Each ring is destroyed once its particle system stops
 * being alive.
 */
using UnityEngine;
using System.Collections;
using CakewalkIoC.Signal;

public class WaterDropper : MonoBehaviour {
	public static Signal<Transform> HitWaterSignal = new Signal<Transform>();

	public Camera centerCamera;
	public GameObject waterDropPrefab;
	public GameObject waterRingPrefab;

	public bool playSound = true;
	[Range(0.1f, 10)]
	public float spawnDelay = 1;
	[Range(0.0f, 5)]
	public float spawnTimeRandomness = 1;
	public Vector3 fallDisplacement = new Vector3(0, -0.13f, 0);
	private GameObject waterDrop;
	private GameObject waterRing;

	// Use this for initialization
	void Start () {
		CakewalkIoC.Injection.IoCExtentions.Inject(this);
		waterDrop = (GameObject)Object.Instantiate(waterDropPrefab, transform.position, Quaternion.identity);
		waterDrop.transform.parent = transform;
		StartCoroutine(Drop());
	}

	private IEnumerator Drop() {
		// The drop moves by fallDisplacement once per frame, not per second, and is turned to face
		// along the direction from this spawner to the camera.
		while (waterDrop.transform.position.y > 0) {
			waterDrop.transform.position += fallDisplacement;
			waterDrop.transform.rotation = Quaternion.LookRotation(centerCamera.transform.position - transform.position, Vector3.up);
			yield return null;

		}

		if (playSound) {
			HitWaterSignal.Dispatch(waterDrop.transform);
		}
		waterDrop.SetActive(false);
		// The ring is spawned before the drop is moved back, so it appears where the drop landed.
		StartCoroutine(SpawnWaterRing());
		waterDrop.transform.position = transform.position;
		
		// The wait is spawnDelay plus a uniform offset within ±spawnTimeRandomness, clamped at
		// zero; with the defaults of 1 and 1 it ranges from 0 to 2 seconds.
		yield return new WaitForSeconds(Mathf.Max(0, spawnDelay + Random.Range(-spawnTimeRandomness, spawnTimeRandomness)));
		waterDrop.SetActive(true);
		StartCoroutine(Drop());
	}

	private IEnumerator SpawnWaterRing() {
		GameObject waterRings = (GameObject)Object.Instantiate(waterRingPrefab, waterDrop.transform.position, Quaternion.identity);
		waterRings.transform.parent = transform;
		ParticleSystem splashParticleSystem = waterRings.GetComponentInChildren<ParticleSystem>();
		while (splashParticleSystem.IsAlive()) {
			yield return null;
		}

		Destroy(waterRings);
	}
}
