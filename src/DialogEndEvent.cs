using System;
using UnityEngine;
using CakewalkIoC.Signal;

/// <summary>
/// Dialog end event
/// </summary>
public class DialogEndEvent : Signal<String>
{
}
