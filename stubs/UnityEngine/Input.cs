// Stand-in for Unity's engine (UnityEngine.dll): Input (mouse and one touch) and the event system's pointer messages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Fed by the host hook: one pointer, which is both the mouse and touch 0.</summary>
    public static class Input
    {
        static readonly List<KeyValuePair<int, Vector3>> events = new List<KeyValuePair<int, Vector3>>();
        static bool held, pressed, released, moved;
        static Vector3 position;
        static PointerEventData pointer;

        public static Vector3 mousePosition => position;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;
        public static int touchCount => held || released ? 1 : 0;

        /// <summary>
        /// The index is ignored: any index gives the one pointer's touch, even when touchCount is
        /// 0. Unity rejects an index out of range with an exception.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            var phase = pressed ? TouchPhase.Began : released ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = position, phase = phase };
        }

        /// <summary>0 down, 1 move, 2 up.</summary>
        internal static void Queue(int kind, Vector3 at) => events.Add(new KeyValuePair<int, Vector3>(kind, at));

        internal static void ProcessEvents()
        {
            pressed = released = moved = false;
            var batch = events.ToList();
            events.Clear();
            foreach (var e in batch)
            {
                if (e.Key == 0)
                {
                    position = e.Value;
                    held = pressed = true;
                    pointer = EventDispatch.Down(position);
                    if (EventDispatch.Hit(position) == null)
                        Physics.MouseDown(position);
                }
                else if (e.Key == 1)
                {
                    position = e.Value;
                    moved = true;
                    if (held)
                        EventDispatch.Drag(pointer, position);
                }
                else if (held)
                {
                    held = false;
                    released = true;
                    EventDispatch.Up(pointer, position);
                    Physics.MouseUp();
                    pointer = null;
                }
            }
        }

        internal static void ResetAll()
        {
            events.Clear();
            held = pressed = released = moved = false;
            position = Vector3.zero;
            pointer = null;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Sends pointer messages to the topmost UI object under the pointer, as Unity's event system does.</summary>
    internal static class EventDispatch
    {
        static void Collect(Transform t, List<GameObject> order)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            order.Add(t.gameObject);
            foreach (var child in t.children.ToArray())
                Collect(child, order);
        }

        /// <summary>The last drawn (topmost) active raycast target whose rectangle holds the point.</summary>
        internal static GameObject Hit(Vector2 point)
        {
            var order = new List<GameObject>();
            foreach (var root in Engine.Roots.ToArray())
                Collect(root, order);
            // Any enabled raycast-target Graphic on a RectTransform can be hit here, with no
            // EventSystem, canvas or raycaster needed. Unity's event system needs an EventSystem
            // and a GraphicRaycaster on the canvas.
            return order.LastOrDefault(go => go.transform is RectTransform rect
                && go.GetComponents<Graphic>().Any(g => g.enabled && g.raycastTarget)
                && rect.Contains(point));
        }

        static GameObject HandlerOf<T>(GameObject go) where T : IEventSystemHandler
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled))
                    return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, System.Action<T> call) where T : IEventSystemHandler
        {
            if (go == null)
                return;
            foreach (var h in go.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                    call(h);
        }

        internal static PointerEventData Down(Vector2 point)
        {
            var hit = Hit(point);
            var data = new PointerEventData { position = point };
            data.pointerPress = HandlerOf<IPointerDownHandler>(hit) ?? HandlerOf<IPointerClickHandler>(hit);
            data.pointerDrag = HandlerOf<IDragHandler>(hit);
            Execute<IPointerDownHandler>(data.pointerPress, h => h.OnPointerDown(data));
            return data;
        }

        internal static void Drag(PointerEventData data, Vector2 point)
        {
            if (data == null)
                return;
            data.delta = point - data.position;
            data.position = point;
            // OnDrag goes out on every move, from the first pixel, and no OnBeginDrag is sent.
            // Unity waits until the pointer passes the event system's drag threshold and sends
            // OnBeginDrag first.
            Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
        }

        internal static void Up(PointerEventData data, Vector2 point)
        {
            if (data == null)
                return;
            data.position = point;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (data.pointerPress != null && HandlerOf<IPointerClickHandler>(Hit(point)) == data.pointerPress)
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
        }
    }
}
