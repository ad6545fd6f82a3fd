/*
 * Shows a floating text hint above the bobber that rises and fades out, then hides itself so it
 * can be shown again. ShowHint places, scales and fills the text at full opacity. Update then
 * lifts it 0.1 units and lowers alpha by 0.3 each second, so a hint lasts about 3.3 seconds before
 * OnHintDone switches it off. The delayed ShowHint marks the hint busy at once and keeps it
 * invisible and paused through isDelayRunning, then calls the immediate overload. isActive is the
 * busy flag that ReadyForUse reports.
 */
using CakewalkIoC.Injection;
using System.Collections;
using UnityEngine;

public class BobberHint : MonoBehaviour
{
	[HideInInspector]
	public Camera centerCamera;
	[HideInInspector]
	public Transform bobber;

	private TextMesh textMesh;
	private MeshRenderer textRenderer;
	private bool isActive;
	private float alpha;
	private bool isDelayRunning;
	
	[Dependency]
	public Localization localization { get; set; }

	/// <summary>
	/// Must run before ShowHint: the bobber transform supplies the hint's x and z, and the camera
	/// drives its rotation and scale.
	/// </summary>
	public void Setup(Transform transform, Camera centerCamera)
	{
		bobber = transform;
		this.centerCamera = centerCamera;
	}

	void Awake()
	{
		this.Inject();

		textRenderer = GetComponent<MeshRenderer>();
		textMesh = GetComponent<TextMesh>();

		//prevent a hole where the sky gets rendered
		textRenderer.sharedMaterial.renderQueue = 4001;
		textMesh.text = "XXX";
		SetAlpha(0);
	}

	void Update()
	{
		// Paused while a delayed show is waiting, so the invisible hint neither moves nor finishes
		// early.
		if (isActive && !isDelayRunning)
		{
			Vector3 pos = transform.localPosition;
			transform.localPosition = new Vector3(pos.x, pos.y + 0.1f * Time.deltaTime, pos.z);
			SetAlpha(Mathf.Max(0, alpha - 0.3f * Time.deltaTime));

			// Mathf.Max clamps alpha to exactly zero, so this equality check does fire.
			if (alpha == 0)
				OnHintDone();
		}
	}

	private void SetAlpha(float alpha)
	{
		this.alpha = alpha;
		SetAlpha(alpha, textRenderer);
	}

	private void Activate()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		if (textMesh != null)
		{
			textMesh.text = string.Empty;
			textMesh.font = localization.GetLanguageFont();
		}

		isActive = true;
	}

	private void OnHintDone()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
		SetAlpha(0);
		isActive = false;
	}

	public bool ReadyForUse()
	{
		return !isActive;
	}

	public void ShowHint(BobberHintType type, string hintText)
	{
		if (type == BobberHintType.error)
			return;

		Activate();
		if (textMesh == null && localization == null)
			return;

		transform.position = new Vector3(bobber.position.x, 0.3f, bobber.position.z);
		RotateToFaceCamera();
		float dist = Vector3.Distance(centerCamera.transform.position, transform.position);
		// Scale grows with camera distance so the text keeps a similar on-screen size; for
		// example, 4 units away gives a scale of 0.6.
		float size = dist * 0.15f;
		transform.localScale = new Vector3(size, size, size);

		textMesh.text = hintText;
		textMesh.font = localization.GetLanguageFont();
		textRenderer.sharedMaterial = textMesh.font.material;
		SetAlpha(1);
	}

	public void ShowHint(BobberHintType type, string hintText, float delaySeconds)
	{
		Activate();
		SetAlpha(0);
		StartCoroutine(ShowHintWithDelay(type, hintText, delaySeconds));
	}

	IEnumerator ShowHintWithDelay(BobberHintType type, string hintText, float delaySeconds)
	{
		isDelayRunning = true;
		yield return new WaitForSeconds(delaySeconds);
		isDelayRunning = false;
		ShowHint(type, hintText);
	}

	private void RotateToFaceCamera()
	{
		//always rotate hint away from the camera
		transform.rotation = Quaternion.LookRotation(transform.position - centerCamera.transform.position);
	}

	private void SetAlpha(float alpha, MeshRenderer renderer)
	{
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.SetColor("_Color", color);
	}
}
