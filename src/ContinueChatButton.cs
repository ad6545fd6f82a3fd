/*
 * Gaze button that always accepts selection, forwards it to the parent ChatContent's Continue, and
 * pulses its scale.
 */
using UnityEngine;

public class ContinueChatButton : GazeButton
{
    private ChatContent chatContent;
    private Vector3 startScale;
    private float wobbleSpeed = 5f;
    private float wobbleMagnitude = 0.1f;

    void Start()
    {
        startScale = transform.localScale;
        chatContent = GetComponentInParent<ChatContent>();
    }

    void Update()
    {
        // Scale oscillates between 0.9 and 1.1 of the start scale, since the sine term is
        // multiplied by 0.1.
        transform.localScale = startScale * (1 + Mathf.Sin(Time.timeSinceLevelLoad * wobbleSpeed) * wobbleMagnitude);
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        chatContent.Continue();
        return PostSelectAction.Restart;
    }

    public override bool IsSelectable(GameObject obj)
    {
        return true;
    }
}
