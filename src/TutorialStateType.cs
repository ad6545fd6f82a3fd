/// <summary>
/// Seven tutorial states from Throw to End, delivered to ControllerUnhider's handler.
/// </summary>
public enum TutorialStateType
{
    Throw,
    WaitForAttraction,
    FishFight,
    FailReelin,
    CatchFishByYourSelf,
    CatchFishForMoney,
    End
}
