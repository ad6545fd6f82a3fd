/*
 * Drives a character's animator from dialogue: the "Talk" trigger fires when a line's speaker
 * equals characterId, and "Idle" fires for anyone else's line and on Clear.
 */
using UnityEngine;

public class SpeechAnimation : DialogView
{
    public Animator characterAnimator;
    public string characterId;

    public override void Clear()
    {
        characterAnimator.SetTrigger("Idle");
    }

    public override void Say(Dialog.Line line, LineContext context)
    {
        if (line.speaker == characterId)
            characterAnimator.SetTrigger("Talk");
        else
            characterAnimator.SetTrigger("Idle");
    }
}
