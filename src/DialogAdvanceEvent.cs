using UnityEngine;
using CakewalkIoC.Signal;

/// <summary>
/// Dialog advance event is just notification with no payload
/// </summary>
public class DialogAdvanceEvent : Signal
{
}
