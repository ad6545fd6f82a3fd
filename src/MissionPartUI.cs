/*
 * One line of a mission card, made of a checkbox, the mission text and an optional progress
 * counter. Awake caches the child controls by path and starts with the counter hidden, so the
 * setters below rely on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;
using RGCommon;

public class MissionPartUI : MonoBehaviour
{
	#region Fields
	#region Public
	#endregion
	#region Private
	// Cache
	Image checkMarker;
	Text missionText;
	GameObject progress;
	Text progressText;
	#endregion
	#endregion

	#region Properties
	#region Public
	#endregion
	#endregion

	#region Methods
	#region Public methods
	#endregion
	#region Private methods
	#region Monohevavios
	void Awake()
	{
		checkMarker = Find.ComponentOnChild<Image>(this, "Checkbox");
		missionText = Find.ComponentOnChild<Text>(this, "MissionText");
		progress = Find.ChildByName(this, "Progress");
		progressText = Find.ComponentOnChild<Text>(this, "Progress/ProgressText");

		HideProgress();
	}
	#endregion
	#region Events
	#endregion
	#region Button callbacks
	#endregion
	#endregion
	#region Public methods
	public void SetIsChecked(bool isChecked)
	{
		checkMarker.gameObject.SetActive(isChecked);
	}

	public void SetText(string text, Font font)
	{
		missionText.text = text;
		missionText.font = font;
	}

	public void HideProgress()
	{
		progress.SetActive(false);
	}

	public void ShowProgress(int current, int total)
	{
		progress.SetActive(true);
		// E.g. current 3 and total 5 show "3/5"; the values are not clamped.
		progressText.text = current + "/" + total;
	}
	#endregion
	#endregion
}
