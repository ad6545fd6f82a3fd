using UnityEngine;
using CakewalkIoC.Signal;

/// <summary>
/// Carries the phone's open, close, hover, select, back and scroll events with the transform the
/// sound plays at.
/// </summary>
public class FishODexEvent : Signal<FishODexEventType, Transform> {

}
