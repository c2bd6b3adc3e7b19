// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer event data and the drag handler interfaces; no event system, the start calls the handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        /// <summary>Not Unity's constructor (Unity takes an EventSystem): the start makes the data of a drag itself.</summary>
        public PointerEventData() { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        /// <summary>The camera of the canvas pressed: null, as for a screen-space overlay canvas.</summary>
        public Camera pressEventCamera { get; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
