using UnityEngine;
using System.Collections.Generic;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

/// <summary>
/// Handles activation and advancing of dialogs
/// </summary>
public class Dialog : MonoBehaviour
{
	public enum DialogType {
		Speechbubble,
		GuiChat
	}

	/// <summary>
	/// A dialog line
	/// </summary>
	public struct Line {
		public string id;
		public string speaker;
		/// <summary>
		/// Text in local language
		/// </summary>
		public string text;
	}

	/// <summary>
	/// Dispatched with the id of a line when starting to say a line
	/// </summary>
	public static Signal<string> SayLineNotification = new Signal<string>();

	/// <summary>
	/// Type of dialog
	/// </summary>
	public DialogType CurrentDialogType;

	public struct ViewEntry {
		string characterId;
		DialogView view;
	}


	/// <summary>
	/// Dialog views
	/// </summary>
	DialogView[] views;

	/// <summary>
	/// Current dialog lines
	/// </summary>
	List<Line> currentDialog;

	/// <summary>
	/// Current dialog ID
	/// </summary>
	string currentDialogId;

	/// <summary>
	/// Current line
	/// </summary>
	int currentLine;


	/// <summary>
	/// Dependency to start a speechbubble dialog event
	/// </summary>
	[Dependency]
	public DialogSpeechbubbleStartEvent StartSpeechbubbleDialogSignal { get; set; }
	/// <summary>
	/// Dependency to start a chat dialog event
	/// </summary>
	[Dependency]
	public DialogChatStartEvent StartChatDialogSignal { get; set; }
	/// <summary>
	/// Dependency to advance a dialog event
	/// </summary>
	[Dependency]
	public DialogAdvanceEvent AdvanceDialogSignal { get; set; }
	/// <summary>
	/// Dependency to end a dialog event
	/// </summary>
	[Dependency]
	public DialogEndEvent EndDialogSignal { get; set; }

	/// <summary>
	/// Dependency to the localization service
	/// </summary>
	[Dependency]
	public Localization localization { get; set; }  


	/// <summary>
	/// Init dependency injection and register handlers
	/// </summary>
	void Start()
	{
		CakewalkIoC.Injection.IoCExtentions.Inject(this);
		// Each Dialog listens to only one start signal, picked by its type, so speech and chat
		// dialogs run on separate components.
		if (CurrentDialogType == DialogType.Speechbubble) {
			StartSpeechbubbleDialogSignal.AddListener(StartDialog);
		} else {
			StartChatDialogSignal.AddListener(StartDialog);
		}

		views = GetComponentsInChildren<DialogView>();
		for(int i = 0; i < views.Length; i++) {
			views[i].Clear();
		}
	}

	void OnDestroy()
	{
		if(StartSpeechbubbleDialogSignal != null) {
			StartSpeechbubbleDialogSignal.RemoveListener(StartDialog);
		}
		if(StartChatDialogSignal != null) {
			StartChatDialogSignal.RemoveListener(StartDialog);
		}
		if(AdvanceDialogSignal != null) {
			AdvanceDialogSignal.RemoveListener(Advance);
		}
	}

	/// <summary>
	/// Activate a dialog with a specified ID
	/// </summary>
	public void StartDialog(string dialogId)
	{
		// Added per dialog and removed at its end; removed first so a dialog started again before
		// its end advances once per press.
		AdvanceDialogSignal.RemoveListener(Advance);
		AdvanceDialogSignal.AddListener(Advance);

		string dialogPath = string.Format("Dialog/Text/{0}/{1}", localization.CurrentLanguangId, dialogId);
		TextAsset text = (TextAsset)Resources.Load(dialogPath);
		if(text == null) {
			Debug.LogErrorFormat("Text asset not found: {0}", dialogPath);
			currentDialog = new List<Line>();
			// A missing asset still yields a one-line dialog so the flow can end normally through
			// Advance.
			currentDialog.Add(new Line() { id="MissingDialog", speaker="Player", text="Missing dialog "+dialogId});
		} else {
			currentDialog = ParseDialog(dialogId, text.text);
		}
		currentDialogId = dialogId;
		currentLine = 0;
		ShowLine();
	}

	/// <summary>
	/// Advance the dialog and stop at the end
	/// </summary>
	public void Advance()
	{
		currentLine++;
		// Stepping past the last line clears the views, then reports the finished id.
		if(currentLine >= currentDialog.Count) {
			StopDialog();
			EndDialogSignal.Dispatch(currentDialogId);
			AdvanceDialogSignal.RemoveListener(Advance);
		} else {
			ShowLine();
		}
	}

	/// <summary>
	/// Stop the dialog
	/// </summary>
	private void StopDialog()
	{
		for(int i = 0; i < views.Length; i++) {
			views[i].Clear();
		}
	}

	/// <summary>
	/// Show the current line
	/// </summary>
	private void ShowLine() {
		// Expects currentLine within range; StartDialog guarantees at least one line only if
		// parsing returns one.
		Line line = currentDialog[currentLine];

		DialogView.LineContext context;
		context = new DialogView.LineContext();
		{
			// The views use these flags, for instance to disable selection after the last line.
			context.isFirst = currentLine == 0;
			context.isLast = currentLine == currentDialog.Count - 1;
		}
		for(int i = 0; i < views.Length; i++) {
			views[i].Say(line, context);
		}
		SayLineNotification.Dispatch(line.id);
	}

	/// <summary>
	/// Parse TSV dialog file
	/// </summary>
	private List<Line> ParseDialog(string dialogId, string rawText)
	{
		// Splits on newline only; with CRLF files the last column keeps a trailing carriage
		// return.
		string[] delimiter = new string[1] { "\n" };
		string[] lines = rawText.Split(delimiter, System.StringSplitOptions.None);

		// The header row lists speaker names; each line's second column is an index into it.
		string[] header = lines[0].Split('\t');

		List<Line> dialog = new List<Line>();
		for(int i = 1; i < lines.Length; i++) {
			// Skips blank rows such as a trailing newline at the end of the file.
			if(lines[i] == string.Empty)
				continue;
			string[] split = lines[i].Split('\t');
			Line line = new Line
			{
				id = split[0],
				speaker = header[int.Parse(split[1])],
				text = localization.ReplaceSpecialChars(split[2].Replace("\\n", "\n"))
			};
			dialog.Add(line);
		}
		return dialog;
	}
}
