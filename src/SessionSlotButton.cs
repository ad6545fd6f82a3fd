using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC.Injection;

/// <summary>
/// A save slot of the main menu: shows whether its session is empty, or its quest progress and
/// the number of fish kinds caught; selecting it starts a new game or continues the saved one.
/// </summary>
public class SessionSlotButton : GazeButton {

	[Dependency]
	public GameSession gameSession{ get; set;}
	[Dependency]
	public Localization localization{ get; set;}
	public int sessionId;
	public Text label;
	[Tooltip("Delete control, shown for a saved slot only")]
	public GameObject deleteButton;

	void Start ()
	{
		gameSession.SessionDeletedSignal.AddListener (OnSessionDeleted);
		ShowSession ();
	}

	void OnDestroy ()
	{
		gameSession.SessionDeletedSignal.RemoveListener (OnSessionDeleted);
	}

	void OnSessionDeleted (int id)
	{
		ShowSession ();
	}

	void ShowSession ()
	{
		bool saved = gameSession.Sessions.Exists (s => s.Id == sessionId);
		deleteButton.SetActive (saved);
		label.font = localization.GetLanguageFont ();
		label.text = saved ? string.Format (localization.GetString ("GUI_SessionProgress"), (int)(gameSession.GetQuestProgress (sessionId) * 100), gameSession.GetNumUniqueCaughtFish (sessionId)) : localization.GetString ("GUI_SessionEmpty");
	}

	public override GazeButton.PostSelectAction OnSelect (GameObject obj)
	{
		gameSession.StartSession (sessionId);
		return base.OnSelect (obj);
	}
}
