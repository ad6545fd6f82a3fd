/*
 * Steps a horizontal ScrollRect one page at a time through a row of images and loops endlessly by
 * moving the end child to the other side when the index passes an edge. Moves come from the static
 * clickEvent signal or an optional 3.5-second timer, and each one is tweened over half a second.
 * Presses made during a tween are dropped.
 */
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using RGCommon;
using UnityEngine;
using UnityEngine.UI;

public class IAPImageScrollController : MonoBehaviour
{

	/// <summary>
	/// Static, so one Dispatch moves every subscribed, enabled carousel at once.
	/// </summary>
	public static Signal<Direction> clickEvent = new Signal<Direction>();

	[SerializeField]
	public Scrollbar scrollbar;
	[SerializeField]
	bool shouldAutoscroll = false;
	[SerializeField]
	int scrollSteps = 1;
	
	[SerializeField]
	ScrollRect scrollrect;

	[SerializeField]
	RectTransform contentParent;

	int scrollIndexTarget = 0;

	bool startHasRun;


	// ------------------------------------------------------------------------
	// METHODS
	// ------------------------------------------------------------------------
	#region def of Start
	void Start()
	{
		// Dependency injection
		this.Inject();
		
		// The first OnEnable runs before Start, so the first subscription is made here instead.
		clickEvent.AddListener(HumanScroll);

		startHasRun = true;
	}
	#endregion
	#region def of Reset
	void Reset()
	{
		VerifyComponents();

	}
	#endregion
	#region def of OnEnable
	void OnEnable()
	{
		VerifyComponents();

		LeanTween.cancel(scrollrect.gameObject);

		CancelInvoke("AutoScroll");

		if (startHasRun)
		{
			clickEvent.AddListener(HumanScroll);
		}
		if (shouldAutoscroll)
		{
			InvokeRepeating("AutoScroll", 3.5f, 3.5f);
		}
	}
	#endregion
	#region def of VerifyComponents
	void VerifyComponents()
	{
		if (scrollbar == null)
			scrollbar = this.transform.parent.GetComponentInChildren<Scrollbar>();

		if (scrollbar != null && scrollrect == null)
			scrollrect = scrollbar.transform.parent.GetComponent<ScrollRect>();

		if (contentParent == null)
			contentParent = RGCommon.Find.ChildByName(this, "Viewport/Content").GetComponent<RectTransform>();

		// Steps are the images under the mask's first child minus one, e.g. 4 images give 3 steps;
		// counts below 2 clamp to 1, which keeps the divisions nonzero.
		scrollSteps = this.transform.parent.GetComponentInChildren<Mask>().transform.GetChild(0).childCount - 1;
		scrollSteps = (scrollSteps <= 0) ? 1 : scrollSteps;

		scrollIndexTarget = 0;
		scrollrect.horizontalNormalizedPosition = 0;

	}
	#endregion

	#region def of AutoScroll

	void AutoScroll()
	{
		Scroll(Direction.Right);
	}

	#endregion

	#region def of HumanScroll
	void HumanScroll(Direction dir)
	{
		// A manual press stops autoscrolling until the next OnEnable.
		CancelInvoke("AutoScroll");

		Scroll(dir);
	}

	#endregion
	#region def of Scroll
	public enum Direction
	{
		Right
		, Left
	}
	void Scroll(Direction dir = Direction.Right)
	{
		if (LeanTween.isTweening(scrollrect.gameObject) == true)
			return;

		if (dir == Direction.Right)
		{
			scrollIndexTarget++;

			// With 3 steps, index 4 sends the first image to the end and jumps to 2/3, where the
			// image that was showing now sits, then tweens to 1.
			if (scrollIndexTarget > scrollSteps)
			{
				contentParent.GetChild(0).GetComponent<RectTransform>().SetAsLastSibling();

				setScroll((scrollSteps - 1) / (float)scrollSteps);
				scrollIndexTarget = scrollSteps;
			}

		}

		if (dir == Direction.Left)
		{
			scrollIndexTarget--;

			if (scrollIndexTarget < 0)
			{
				// Mirror case: the last image moves to the front and the view jumps to
				// 1/scrollSteps before tweening to 0.
				contentParent.GetChild(contentParent.childCount - 1).GetComponent<RectTransform>().SetAsFirstSibling();

				setScroll(1 / (float)scrollSteps);
				scrollIndexTarget = 0;
			}

		}

		LeanTween.value(scrollrect.gameObject ,scrollrect.horizontalNormalizedPosition, (float)scrollIndexTarget / scrollSteps, 0.5f)
		.setOnUpdate((value) =>
		{
			setScroll(value);
		})
		.setEase(LeanTweenType.easeInOutQuart)
		.setOnComplete(() =>
		{

			// Snaps to the exact page once the easing finishes.
			setScrollIndex();
		});
	}
	#endregion

	#region def of setScrollIndex
	public void setScrollIndex()
	{
		setScroll((float)scrollIndexTarget / scrollSteps);

	}
	#endregion

	#region def of setScroll
	public void setScroll(float value)
	{
		scrollrect.horizontalNormalizedPosition = value;
	}
	#endregion

	#region def of OnDisable
	void OnDisable()
	{
		if (clickEvent != null)
		{
			clickEvent.RemoveListener(HumanScroll);
		}
	}
	#endregion
}
