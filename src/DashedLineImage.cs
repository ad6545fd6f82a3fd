/*
 * Animates a dashed line on a RawImage by scrolling its UV rect each frame, grows or collapses it
 * vertically when its location is shown or hidden, and keeps it active only for licensed
 * locations.
 */
using UnityEngine;
using UnityEngine.UI;
using RGCommon;

public class DashedLineImage : MonoBehaviour, ILocationEnabled, ILocationMenuItem {

	public Location location;

	private float speed = 0.012f;
	private float scrollX;
	private RawImage img;
	private bool lineEnabled;
	
	private void Awake(){
		img = gameObject.GetComponent<RawImage> ();
		float width = Find.ComponentOnGameObject<RectTransform> (this).sizeDelta.x;
		float repeat = 0.015f;
		// UV width scales with the rect width, so a 200-wide line gets 0.015 × 200 = 3 texture
		// widths and the dash size stays the same at any length.
		img.uvRect = new Rect (0, 0, repeat * width, 1);
		// Starts collapsed to zero height; Show tweens it back to 1.
		transform.localScale = new Vector3 (1, 0, 1);
	}
	
	private void Update(){

		// Moves 0.012 texture widths each frame; the offset keeps growing.
		scrollX -= speed;
		Rect rect = img.uvRect;
		rect.x = scrollX;
		img.uvRect = rect;

	}

	public void Show(){
		LeanTween.cancel (gameObject);
		LeanTween.scaleY (gameObject, 1, 0.2f).setEase (LeanTweenType.easeOutBounce);
	}

	public void Hide(){
		LeanTween.cancel(gameObject);
		LeanTween.scaleY (gameObject, 0, 0.2f).setEase (LeanTweenType.easeOutBounce);
	}

	public Location GetLocation ()
	{
		return location;
	}

	private void OnDestroy(){
		LeanTween.cancel (gameObject);
	}

	public void UpdateLocationEnabled (bool hasLicense, Location currentLocation)
	{
		lineEnabled = hasLicense;
		gameObject.SetActive (lineEnabled);
	}

	GameObject ILocationMenuItem.gameObject{
		get{ return gameObject;}
	}

}
