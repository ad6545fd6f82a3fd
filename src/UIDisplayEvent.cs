/*
 * Signal carrying a UIEventType, declared as its own type so it can be injected as a dependency;
 * EndGamePopup dispatches Display and Remove on it.
 */
using CakewalkIoC.Signal; 

public class UIDisplayEvent : Signal<UIEventType>
{
}
