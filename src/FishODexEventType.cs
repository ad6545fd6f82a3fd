/// <summary>
/// FishODex interactions: open, close, hover, select, go back and scroll.
/// </summary>
public enum FishODexEventType
{
    Open,
    Close,
    ItemHover,
    ItemSelect,
    GoBack,
    Scroll
}
