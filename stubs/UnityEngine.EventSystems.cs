// Stand-in for Unity's event system data (UnityEngine.EventSystems): what a pointer hands to the
// UI's handlers.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		/// <summary>
		/// Pointer movement since the last event, in pixels.
		/// </summary>
		public Vector2 delta;
	}
}
