/*
 * Dialog view that prints chat lines through a typewriter and lets the player finish or advance
 * them. When shown, it takes the chat dialog id from the current quest state, or a random filler
 * id when that is empty, and dispatches the start signal. Say then receives each line with its
 * context, shows it with a colored speaker prefix and reveals the continue button. When the last
 * line finishes typing, the parent Dialog is advanced and the button hidden.
 */
using UnityEngine;
using CakewalkIoC;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;

public class ChatContent : DialogView
{
    public TypewriterText typewriter;
    public ContinueChatButton continueButton;

    public string[] fillerDialogs; // dialog ids of things say when the dialog option does not specify anything

    public float textDisplayDelay = 0.5f;

    public SpeakerSettings[] speakerSettings;

    private DialogView.LineContext currentLineContext;
    private string dialogId;

    [Dependency]
    public Quest Quest
    {
        get; set;
    }

    [Dependency]
    public DialogChatStartEvent StartDialogSignal
    {
        get; set;
    }

    [Dependency]
    public DialogAdvanceEvent DialogAdvanceSignal
    {
        get; set;
    }

    [Dependency]
    public DialogEndEvent EndDialogSignal
    {
        get; set;
    }

    [Dependency]
    public Localization localization
    {
        get; set;
    }

    void Start()
    {
        this.Inject();

        typewriter.finishedSignal.AddListener(OnTypewriterFinished);

        // The first StartShowing runs about 0.01 seconds after Start through LeanTween rather than
        // inside Start itself.
        LeanTween.delayedCall(.01f, StartShowing);
    }

    void OnDestroy()
    {
        typewriter.finishedSignal.RemoveListener(OnTypewriterFinished);
    }

    void OnEnable()
    {
        // Quest stays null until Inject runs in Start, so this restarts the chat only on later
        // enables; the first show comes from Start.
        if (Quest != null)
        {
            StartShowing();
        }
    }

    [System.Serializable]
    public struct SpeakerSettings
    {
        public string characterId;
        public string screenName;
        public string color;
    }

    void StartShowing()
    {
        typewriter.ShowText("", "", 0);
        continueButton.gameObject.SetActive(false);
        ShowText();
    }

    public void Continue()
    {
        // A line still typing is completed first, so one press finishes the text and a second
        // press advances the dialog.
        if (typewriter.IsAnimating)
        {
            typewriter.Finish();
        }
        else
        {
            DialogAdvanceSignal.Dispatch();
        }
    }

    private void OnTypewriterFinished()
    {
        if (currentLineContext.isLast)
        {
            // Ended through its Dialog, which then stops listening for advances.
            GetComponentInParent<Dialog>().Advance();
            continueButton.gameObject.SetActive(false);
        }
    }

    private void ShowText()
    {
        dialogId = Quest.CurrentState.ChatDialog;

        if (dialogId == string.Empty)
        {
            // Random.Range with ints excludes the maximum, so any index from 0 to Length-1 can be
            // picked; fillerDialogs needs at least one entry.
            this.dialogId = fillerDialogs[Random.Range(0, fillerDialogs.Length)];
        }

        StartDialogSignal.Dispatch(dialogId);
    }

    public override void Say(Dialog.Line line, DialogView.LineContext context)
    {
        // Kept so OnTypewriterFinished can tell whether the finished line was the last one.
        this.currentLineContext = context;

        string prefix = GetSpeakerPrefix(line.speaker);
        float delay = context.isFirst ? 1 : 0;

        typewriter.ShowText(line.text, prefix, delay);

        continueButton.gameObject.SetActive(true);
    }

    public override void Clear()
    {
        
    }

    private string GetSpeakerPrefix(string characterId)
    {
        for (int i = 0; i < speakerSettings.Length; ++i)
        {
            if (speakerSettings[i].characterId == characterId)
            {
                string screenName = localization.GetSpeakerName(speakerSettings[i].characterId);

                if (screenName != string.Empty)
                    screenName += ": ";

                // Wraps the localized name in a rich-text color tag, e.g. color "#ff0000" and name
                // "Guide" give "<color=#ff0000>Guide: </color>"; an empty name gives an empty
                // colored tag.
                return "<color=" + speakerSettings[i].color + ">" + screenName + "</color>";
            }
        }

        return string.Empty;
    }
}
