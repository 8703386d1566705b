// Stand-in for Unity's UI, event system and events (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): plain data with real event wiring; no layout, drawing or raycasting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>
        /// For a copied object: listeners on components of the original call the copies instead;
        /// other listeners were added at run time and are not copied.
        /// </summary>
        internal UnityEventBase CopyFor(Dictionary<Object, Object> copies)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate listener in Listeners())
            {
                Object target;
                if (listener.Target is Object && copies.TryGetValue((Object)listener.Target, out target))
                {
                    copy.Listeners().Add(Delegate.CreateDelegate(listener.GetType(), target, listener.Method));
                }
            }
            return copy;
        }

        internal abstract System.Collections.IList Listeners();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        internal override System.Collections.IList Listeners() { return _listeners; }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }

        internal override System.Collections.IList Listeners() { return _listeners; }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToList())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>
        /// No raycaster in the stand-in, so the pointer is never over a UI element.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; }

        /// <summary>
        /// Stand-in only: a click reaches an active, enabled, interactable element.
        /// </summary>
        public void Click()
        {
            if (interactable && enabled && gameObject.activeInHierarchy)
            {
                Press();
            }
        }

        protected virtual void Press()
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        protected override void Press()
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;

        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        public ToggleGroup group;

        /// <summary>
        /// Fires on change; switching on in a group switches the others off first. A toggle that is
        /// the group's only one on stays on.
        /// </summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value || (!value && group != null && !group.allowSwitchOff && group.IsOnlyOneOn(this)))
                {
                    return;
                }
                _isOn = value;
                if (value && group != null)
                {
                    group.SwitchOffOthers(this);
                }
                onValueChanged.Invoke(value);
            }
        }

        protected override void Press()
        {
            isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff { get; set; }

        private IEnumerable<Toggle> Members()
        {
            return Player.ActiveObjects().Select(go => go.GetComponent<Toggle>()).Where(t => t != null && t.group == this);
        }

        internal bool IsOnlyOneOn(Toggle toggle)
        {
            return Members().All(t => t == toggle || !t.isOn);
        }

        internal void SwitchOffOthers(Toggle toggle)
        {
            foreach (var other in Members().Where(t => t != toggle && t.isOn).ToList())
            {
                other.isOn = false;
            }
        }
    }

    /// <summary>
    /// Nothing moves here: velocity and position are plain values. Unity's ScrollRect moves its
    /// content each frame by its velocity.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal { get; set; }
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize { get; set; }
        public Vector2 spacing { get; set; }
        public RectOffset padding { get; set; }
        public Constraint constraint { get; set; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; }
    }
}
