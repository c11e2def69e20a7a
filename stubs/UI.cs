// Stand-in for Unity's events and UI (UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI):
// UnityEvents that call a copy of their listeners, the graphics and controls the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        internal UnityEventBase CloneRemapped(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var l in listeners) copy.listeners.Add((Delegate)Engine.Remap(l, map));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>
    /// Carries no data here, unlike Unity's class, which holds the pointer position, button and
    /// other event details.
    /// </summary>
    public class PointerEventData { }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Takes only two opposite corners of the given child's own rect. Unity encapsulates all
        /// four corners of the child and of every RectTransform below it.
        /// </summary>
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var r = ((RectTransform)child).rect;
            var b = new Bounds(root.InverseTransformPoint(child.TransformPoint(new Vector3(r.x, r.y))), Vector3.zero);
            b.Encapsulate(root.InverseTransformPoint(child.TransformPoint(new Vector3(r.x + r.width, r.y + r.height))));
            return b;
        }

        /// <summary>Without a camera, UI world positions are screen pixels.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            return rect.rect.Contains(rect.InverseTransformPoint(world));
        }
    }
}

namespace UnityEngine.UI
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public static UIVertex simpleVert { get { return new UIVertex { color = Color.white }; } }
    }

    public class VertexHelper
    {
        internal readonly List<UIVertex> verts = new List<UIVertex>();
        internal readonly List<int> indices = new List<int>();
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) { verts.Add(v); }
        public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        internal readonly VertexHelper mesh = new VertexHelper();

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>There is no canvas rebuild here: the mesh is made again at once.</summary>
        public void SetAllDirty() { OnPopulateMesh(mesh); }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            var v = UIVertex.simpleVert;
            v.color = color;
            foreach (var p in new[] { new Vector3(r.x, r.y), new Vector3(r.x, r.y + r.height), new Vector3(r.x + r.width, r.y + r.height), new Vector3(r.x + r.width, r.y) })
            {
                v.position = p;
                vh.AddVert(v);
            }
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber }
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public ContentType contentType;
        string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { value = value ?? string.Empty; if (_text == value) return; _text = value; onValueChanged.Invoke(value); }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            internal OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        int _value;

        public int value
        {
            get { return _value; }
            // Any int is kept and reported, even one past the options, and no caption is
            // refreshed. Unity clamps the value to the option range.
            set { if (_value == value) return; _value = value; onValueChanged.Invoke(value); }
        }

        public void ClearOptions() { options.Clear(); _value = 0; }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); }
    }
}
