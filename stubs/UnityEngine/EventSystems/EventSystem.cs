// Stand-in for the Unity engine: UnityEngine.EventSystems, the pointer events and the handler interfaces; ExecuteEvents delivers an event to a GameObject's handlers. An EventSystem in a scene takes the fed touches to the objects under them, as its touch input module with a 2D physics raycaster does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();
        const float DragThreshold = 10f;

        /// <summary>
        /// Each touch: raycast at its position (the enabled BoxCollider2D of an active object whose box, at the object's
        /// position in screen pixels, holds the point; the one made last is on top), enter and exit as the object under
        /// it changes, down at Began (to the first handler up the hierarchy), drag once it has moved past the threshold,
        /// up at Ended to the object pressed, then a click when it is released over that object, then exit.
        /// </summary>
        void Update()
        {
            foreach (var touch in Input.touches)
            {
                PointerEventData e;
                if (!pointers.TryGetValue(touch.fingerId, out e)) pointers[touch.fingerId] = e = new PointerEventData(this) { pointerId = touch.fingerId };
                e.delta = touch.position - e.position;
                e.position = touch.position;
                var over = Raycast(touch.position);
                if (touch.phase == TouchPhase.Began)
                {
                    e.pressPosition = touch.position; e.eligibleForClick = true; e.dragging = false;
                    EnterExit(e, over);
                    var pressed = ExecuteEvents.ExecuteHierarchy(over, e, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                    e.pointerPress = pressed;
                    e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    EnterExit(e, over);
                    if (e.pointerDrag != null && touch.phase == TouchPhase.Moved && (e.dragging || (touch.position - e.pressPosition).magnitude >= DragThreshold))
                    {
                        e.dragging = true; e.eligibleForClick = false;
                        ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
                    }
                }
                else
                {
                    ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                    if (e.pointerPress != null && e.eligibleForClick && e.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                        ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerClickHandler);
                    e.pointerPress = null; e.pointerDrag = null; e.dragging = false;
                    EnterExit(e, null);
                    pointers.Remove(touch.fingerId);
                }
            }
        }

        static GameObject Raycast(Vector2 point)
        {
            GameObject top = null;
            foreach (var go in GameObject.All.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                foreach (var box in go.GetComponents<BoxCollider2D>())
                {
                    if (!box.enabled) continue;
                    var scale = go.transform.lossyScale;
                    var centre = go.transform.position + new Vector3(box.offset.x * scale.x, box.offset.y * scale.y, 0f);
                    if (Mathf.Abs(point.x - centre.x) * 2f <= Mathf.Abs(box.size.x * scale.x) && Mathf.Abs(point.y - centre.y) * 2f <= Mathf.Abs(box.size.y * scale.y)) top = go;
                }
            }
            return top;
        }

        // exits the objects (and their parents) that the pointer left and enters those it came over
        static void EnterExit(PointerEventData e, GameObject over)
        {
            if (e.pointerEnter == over) return;
            var now = new List<GameObject>();
            for (var t = over == null ? null : over.transform; t != null; t = t.parent) now.Add(t.gameObject);
            foreach (var go in e.hovered.ToArray()) if (!now.Contains(go)) { ExecuteEvents.Execute(go, e, ExecuteEvents.pointerExitHandler); e.hovered.Remove(go); }
            e.pointerEnter = over;
            foreach (var go in now) if (!e.hovered.Contains(go)) { ExecuteEvents.Execute(go, e, ExecuteEvents.pointerEnterHandler); e.hovered.Add(go); }
        }
    }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public override string ToString() { return "pointerId: " + pointerId + "\nposition: " + position + "\nbutton: " + button; }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, e) => h.OnPointerDown((PointerEventData)e); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, e) => h.OnPointerUp((PointerEventData)e); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, e) => h.OnPointerClick((PointerEventData)e); } }
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, e) => h.OnPointerEnter((PointerEventData)e); } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, e) => h.OnPointerExit((PointerEventData)e); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, e) => h.OnDrag((PointerEventData)e); } }

        /// <summary>The object, or the first one up its hierarchy, that handles T.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(c => !(c is Behaviour) || ((Behaviour)(object)c).isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        /// <summary>Calls the function on the first object up the hierarchy that handles T; that object, or null.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var handler = GetEventHandler<T>(root);
            Execute(handler, eventData, callbackFunction);
            return handler;
        }

        /// <summary>Calls the function on each enabled component of the object that handles T; true when one did.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (var c in target.GetComponents<T>())
            {
                var b = c as Behaviour;
                if (b != null && !b.enabled) continue;
                functor(c, eventData);
                handled = true;
            }
            return handled;
        }
    }
}
