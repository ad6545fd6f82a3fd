using System;
using UnityEngine;
using CakewalkIoC.Signal;

/// <summary>
/// Dialog start event signal.
/// </summary>
public class DialogSpeechbubbleStartEvent : Signal<String>
{
}
