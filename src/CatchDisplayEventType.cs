/// <summary>
/// Catch display steps: show, count up, record, stars, shines, buttons, hide, skip.
/// </summary>
public enum CatchDisplayEventType
{
    Show,
    StartCountUp,
    Record,
    Star1,
    Star2,
    Star3,
    Shine1,
    Shine2,
    Shine3,
    KeepButton,
    DiscardButton,
    Hide,
    Skip
}
