/// <summary>
/// A quest condition that needs one tutorial end; each OnTutorialEnd adds one to its progress.
/// </summary>
[System.Serializable]
public class TutorialCondition : QuestCondition
{
    public TutorialCondition()
    {
        RequiredProgress = 1;
        CurrentProgress = 0;
    }

    public override void OnTutorialEnd()
    {
        CurrentProgress++;
    }
}
