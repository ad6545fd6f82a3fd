// Stand-in for the Unity engine (UnityEngine.EventSystems): event data types only, no event dispatch.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData { }
}
