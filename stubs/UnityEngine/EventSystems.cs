// Stand-in for the Unity engine: UnityEngine.EventSystems — the pointer and drag handler interfaces
// the game's scripts implement, PointerEventData, UIBehaviour and EventTrigger. No pointer events
// reach UI objects here (a host presses a UI button by calling the method its OnClick would call),
// so nothing calls the handlers.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public bool dragging;
    }

    /// <summary>Base of the UI components (Unity's UIBehaviour).</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        internal override void OnCloned(Object original) { Events.CloneMap.Fix(this, (Component)original); }
    }

    /// <summary>The component the game's scroll scripts require beside them; it holds no entries here.</summary>
    public class EventTrigger : MonoBehaviour { }
}
