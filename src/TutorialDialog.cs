/*
 * A dialog view that shows each line's text with the language font in its first Text, and an image
 * through SetImage. Clear leaves the text as it is.
 */
using CakewalkIoC.Injection;
using UnityEngine;
using UnityEngine.UI;

public class TutorialDialog : DialogView
{
	public Image imageArea;

	private Text text;
	
	[Dependency]
	public Localization localization { get; set; }

	private void Start()
    {
        this.Inject();
	    // GetComponentInChildren searches this GameObject and then its children, and takes the
	    // first Text it finds.
	    text = GetComponentInChildren<Text>();
	}

	public void SetImage(Sprite sprite)
    {
        imageArea.sprite = sprite;
    }

	public override void Say(Dialog.Line line, LineContext context)
	{
	    text.text = line.text;
        text.font = localization.GetLanguageFont();
	}

    public override void Clear()
    {
    }
}
