/// <summary>
/// Speech events marking a start and a stop.
/// </summary>
public enum SpeechEventType
{
    Start,
    Stop
}
