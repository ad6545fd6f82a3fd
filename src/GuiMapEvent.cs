/*
 * Signal carrying a map event type and its location.
 */
using UnityEngine;
using CakewalkIoC.Signal;

public class GuiMapEvent : Signal<GuiMapEventType, Location> {

}
