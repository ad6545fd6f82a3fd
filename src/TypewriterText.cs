using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using UnityEngine;
using UnityEngine.UI;
using RGCommon;

/// <summary>
/// Text component that types itself out character by character
/// </summary>
[RequireComponent(typeof(Text))]
public class TypewriterText : MonoBehaviour
{
    public float charactersPerSecond = 50f;
    public Signal finishedSignal = new Signal();

    bool isAnimating = false;
    string prefix = string.Empty;
    string text = string.Empty;
    float startTime = 0f;
    int previousLength;
    Text textComponent;

    [Dependency]
    Localization localization { get; set; }

    public bool IsAnimating { get { return isAnimating; } }
    
    void Awake()
    {
        this.Inject();
        textComponent = GetComponent<Text>();
    }

    void Start()
    {
        textComponent.font = localization.GetLanguageFont();
    }

    public void ShowText(string text, string prefix = "", float startDelay = 0f)
    {
        this.text = text;
        this.prefix = prefix;
        // During a start delay Update computes a negative count and clamps it to zero, so only the
        // prefix shows.
        this.startTime = Time.time + startDelay;
        // -1 never equals a real length, so the SetText(0) below always writes.
        previousLength = -1;

        SetText(0);
        isAnimating = true;

        // find the best resolution for the text so we can adjust it to have anchor points
        textComponent.resizeTextForBestFit = true;
        RectTransform rect = Find.ComponentOnGameObject<RectTransform>(this);
        TextGenerator textGenerator = new TextGenerator();
        // Measure with the prefix included, since the component displays prefix plus text.
        textGenerator.Populate(prefix + text, textComponent.GetGenerationSettings(rect.sizeDelta));
        // Best fit is used only to measure. The size it finds is then fixed, so the font doesn't
        // change as characters appear.
        textComponent.resizeTextForBestFit = false;
        textComponent.fontSize = textGenerator.fontSizeUsedForBestFit;
        UILineInfo[] lines = textGenerator.GetLinesArray();
        if (lines.Length > 1)
        {
            // Begin at the end and work backwards so manipulating string index doesn't break
            for (int i = lines.Length - 1; i > 0; i--)
            {
                // Line starts index into prefix plus text. Subtracting the prefix length maps them
                // into text alone.
                int index = lines[i].startCharIdx - prefix.Length;
                if (index > 0)
                {
                    // If there is already a new line, skip over it, The library uses different parsing
                    bool alreadyStartsWithNewLine = this.text.Substring(index - 1, 1) == "\n";
                    if (alreadyStartsWithNewLine)
                    {
                        continue;
                    }
                }
                else if (index < 0)
                {
                    // A wrap point inside the prefix has no place in the text.
                    continue;
                }
                // A hard break at each wrap point found for the full text keeps partial text
                // breaking at the same places while it types.
                this.text = this.text.Insert(index, "\n");
            }
        }
    }

    public void Finish()
    {
        SetText(text.Length);
        isAnimating = false;
        // Reached both from Update and from outside calls, so listeners fire whether the text
        // completed or was skipped.
        finishedSignal.Dispatch();
    }

    void Update()
    {
        if (isAnimating == false)
            return;

        // Example: 0.5 s after the start at 50 characters per second gives 25 characters.
        int endLength = (int)((Time.time - startTime) * charactersPerSecond);
        if (endLength < 0)
            endLength = 0;

        // The inserted newlines count toward this length, so they also take typing time.
        if (endLength < text.Length)
        {
            SetText(endLength);
        }
        else
        {
            Finish();
        }
    }

    void SetText(int length)
    {
        // Skips rebuilding the string on frames where the count hasn't changed.
        if (previousLength == length)
            return;

        textComponent.text = prefix + text.Substring(0, length);
        previousLength = length;
    }
}
