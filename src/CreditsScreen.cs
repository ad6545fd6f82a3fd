/*
 * Scrolls its child lines upward at a fixed speed. Each line fades in as it passes the lower bound
 * marker and fades out as it passes the upper one, with a Below, Visible or Above state tracked
 * per line in a parallel array. Once every line is Above, a one-second delayed call loads the
 * previous scene; a key release following a key press made during the credits does the same at
 * once. Start builds the items array and bounds that Update reads.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolling credits screen
/// </summary>

public class CreditsScreen : MonoBehaviour
{
	// Credit item line status
	public enum LineStatus {
		Below = 0,
		Visible = 1,
		Above = 2
	};
	public struct ScrollingItem {
		public GameObject gameObject;
		public LineStatus status;
	};

	private ScrollingItem[] items;

	Vector3 upperBounds;
	Vector3 lowerBounds;
	float scrollSpeed = 0.8f;
	float scrollY;
	bool creditsCompleted = false;
	bool keyPressed = false;

	/// <summary>
	/// Start the scroll process.
	/// </summary>
	void Start ()
	{
		CakewalkIoC.Injection.IoCExtentions.Inject(this);
		// The bound markers are found by name under the parent, and only their y values are
		// compared with line positions.
		upperBounds = RGCommon.Find.ChildByName(this, transform.parent.gameObject, "UpperBounds").transform.position;
		lowerBounds = RGCommon.Find.ChildByName(this, transform.parent.gameObject, "LowerBounds").transform.position;
		items = new ScrollingItem[transform.childCount];
		for(int i = 0; i < transform.childCount; i++) {
			GameObject child = transform.GetChild(i).gameObject;
			// update state
			LineStatus status = LineStatus.Visible;
			bool visible = true;
			float y = child.transform.position.y;
			if(y < lowerBounds.y) {
				status = LineStatus.Below;
				visible = false;
			} else if(y > upperBounds.y) {
				status = LineStatus.Above;
				visible = false;
			}
			// Lines that start out of view get zero alpha and are deactivated; a line starting
			// Above stays that way, since Update never changes an Above state.
			if(!visible)
				SetAlpha(child, 0);
			items[i] = new ScrollingItem();
			items[i].gameObject = child;
			items[i].status = status;
		}
		scrollY = transform.position.y;
		InputManager.InputSignal.AddListener(OnInputSignal);
	}
	
	void OnInputSignal(InputType type) {
		// A key released after a press made while the credits run leaves early, not the release of
		// the press that opened them; the completed flag stops a second scene load after completion
		// was already scheduled.
		if(type == InputType.KeyDown) {
			keyPressed = true;
		}
		if(type == InputType.KeyUp && keyPressed && !creditsCompleted) {
			NavigateBack();
		}
	}

	void NavigateBack() {
		// Kill the timer
		LeanTween.cancel(gameObject);
		creditsCompleted = true;
		LoadScene.LoadPreviousSceneSignal.Dispatch("TheDocks01");
	}

	void SetAlpha(GameObject go, float alpha) {
		Text text = go.GetComponent<Text>();
		if(text != null) {
			Color c = text.color;
			c.a = alpha;
			text.color = c;
		}
		Image image = go.GetComponent<Image>();
		if(image != null) {
			Color c = image.color;
			c.a = alpha;
			image.color = c;
		}
		// Any alpha above zero leaves the object active, and zero deactivates it.
		go.SetActive(alpha > 0);
	}

	void Update() {
		scrollY += scrollSpeed * Time.deltaTime;
		transform.position = new Vector3(transform.position.x, scrollY, transform.position.z);
		// Update status of line locations
		for (int i = 0; i < items.Length; i++) {
			// States only move forward, from Below to Visible to Above. A line that turns Visible
			// this frame is checked against the upper bound only on the next frame.
			if (items[i].status == LineStatus.Visible) {
				if (items[i].gameObject.transform.position.y > upperBounds.y) {
					items[i].status = LineStatus.Above;
					FadeOut(items[i].gameObject);
				}
				continue;
			}
			if (items[i].status == LineStatus.Below) {
				// Check for unhide
				if (items[i].gameObject.transform.position.y > lowerBounds.y) {
					items[i].gameObject.SetActive(true);
					FadeIn(items[i].gameObject);
					items[i].status = LineStatus.Visible;
				}
				continue;
			}
		}
		// Update returns at the first line not yet Above. The flag is set before scheduling, so
		// later frames do not queue the delayed call again.
		if(!creditsCompleted) {
			for(int i = 0; i < items.Length; i++) {
				if(items[i].status != LineStatus.Above) {
					return;
				}
			}
			creditsCompleted = true;
			LeanTween.delayedCall(gameObject, 1f, NavigateBack);
		}
	}

	void OnDestroy() {
		InputManager.InputSignal.RemoveListener(OnInputSignal);
		LeanTween.cancel(gameObject);
	}

	private void FadeIn(GameObject go) {
		Text text = go.GetComponent<Text>();
		if(text != null) {
			// Tweens to full alpha over one second; only a Text or Image on the line object itself
			// is faded, not its children.
			LeanTween.textAlpha(text.rectTransform, 1, 1);
		} else {
			Image image = go.GetComponent<Image>();
			if(image != null) {
				LeanTween.alpha(image.rectTransform, 1, 1);		
			}
		}
	}

	private void FadeOut(GameObject go) {
		Text text = go.GetComponent<Text>();
		if(text != null) {
			LeanTween.textAlpha(text.rectTransform, 0, 1);
		} else {
			Image image = go.GetComponent<Image>();
			if(image != null) {
				LeanTween.alpha(image.rectTransform, 0, 1);		
			}
		}
	}
}
