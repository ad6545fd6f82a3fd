/*
 * Fills a mission card's headline, label and done mark, and makes completed cards pulse in scale.
 * Awake deactivates the card, so Start records the resting scale only on the first Show, before
 * any pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatchDisplayMissionCard : MonoBehaviour
{
	Text headline;
	Text label;

	GameObject checkmark;

	bool wobble;
	Vector3 startScale;

    float wobbleSpeed = 5f;
    float wobbleMagnitude = 0.1f;

    void Awake ()
	{
        headline = RGCommon.Find.ComponentOnChild<Text>(this, "Headline");
		label = RGCommon.Find.ComponentOnChild<Text>(this, "Label");
		checkmark = RGCommon.Find.ChildByName(this, "Done");
		wobble = false;
		Hide();
	}

	void Start()
	{
		startScale = transform.localScale;
	}

	void Update()
	{
		if (wobble)
		{
			// With magnitude 0.1, the scale swings between 0.9 and 1.1 times the resting scale.
			transform.localScale = startScale * (1.0f + Mathf.Sin(Time.timeSinceLevelLoad * wobbleSpeed) * wobbleMagnitude);
        }
	}

	public void Show(string text, string headline, bool completed, Font font)
	{
		this.headline.text = headline;
		this.headline.font = font;
		label.text = text;
		label.font = font;
		checkmark.SetActive(completed);
		// A card that wobbled is reused at its own scale.
		if (wobble)
		{
			transform.localScale = startScale;
		}
		// Only completed cards pulse.
		wobble = completed;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
