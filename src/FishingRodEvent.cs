/*
 * Gives the rod-event signal its own type so components can request it as an injected dependency.
 */
using CakewalkIoC.Signal;

public class FishingRodEvent : Signal<FishingRodEventType>
{
}
