// Stand-in for the Unity engine's object model (UnityEngine): GameObjects with name, tag, active
// flag, a transform hierarchy and components. Lookups see active objects only, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// A fresh copy of the prefab's hierarchy; references inside it point into the copy, and so do
        /// the listeners of its events. The copy joins the scene and wakes at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // A component passed as the original fails this cast, whereas Unity copies the
            // component's whole object and returns the copied component.
            var source = (GameObject)(Object)original;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = source.CopyHierarchy(copies);
            copy.name = source.name + "(Clone)";
            foreach (var pair in copies.Where(pair => pair.Key is Component).ToList())
            {
                foreach (var field in AllFields(pair.Key.GetType()))
                {
                    object value = field.GetValue(pair.Key);
                    Object target;
                    if (value is Object && copies.TryGetValue((Object)value, out target))
                    {
                        field.SetValue(pair.Value, target);
                    }
                    else if (value is Events.UnityEventBase)
                    {
                        field.SetValue(pair.Value, ((Events.UnityEventBase)value).CopyFor(copies));
                    }
                }
            }
            Player.AddRoot(copy);
            copy.Wake();
            return (T)copies[original];
        }

        /// <summary>
        /// Only textures are destroyed here: their memory is let go at once, where Unity waits for the
        /// end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var texture = obj as Texture;
            if (texture != null)
            {
                texture.Hold(false);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // The stand-in holds one scene at a time, so there is no load for the object to survive.
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }
    }

    public class GameObject : Object
    {
        private List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tag = "Untagged";
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (var type in components.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(type);
            }
            Player.AddRoot(this);
        }

        /// <summary>
        /// Any string is taken as a tag here, while Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null ? Player.IsRoot(this) : transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// No OnEnable or OnDisable message is sent here, unlike Unity. Switching on only wakes
        /// components that have not yet had Awake.
        /// </summary>
        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (value)
            {
                Wake();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Player.Register(component);
            if (activeInHierarchy)
            {
                Player.Awake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Hierarchy().Where(go => go.activeInHierarchy).SelectMany(go => go._components.OfType<T>()).ToArray();
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole, so a path such as "Parent/Child" finds nothing here,
            // where Unity walks it down the hierarchy.
            return Player.ActiveObjects().FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here and an empty array in FindGameObjectsWithTag, where
            // Unity throws.
            return Player.ActiveObjects().FirstOrDefault(go => go.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Player.ActiveObjects().Where(go => go.tag == tag).ToArray();
        }

        /// <summary>
        /// This object and its descendants, depth first.
        /// </summary>
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (var child in transform.Children.SelectMany(child => child.gameObject.Hierarchy()))
            {
                yield return child;
            }
        }

        internal void Wake()
        {
            var hierarchy = new HashSet<GameObject>(Hierarchy());
            foreach (var component in Player.Components().Where(c => hierarchy.Contains(c.gameObject)).ToList())
            {
                if (component.gameObject.activeInHierarchy)
                {
                    Player.Awake(component);
                }
            }
        }

        internal GameObject CopyHierarchy(Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)MemberwiseClone();
            copies[this] = copy;
            copy._components = new List<Component>();
            foreach (var component in _components)
            {
                var componentCopy = component.Copy();
                copies[component] = componentCopy;
                copy.Attach(componentCopy);
                if (componentCopy is Transform)
                {
                    copy.transform = (Transform)componentCopy;
                    copy.transform.Children = new List<Transform>();
                    copy.transform.parent = null;
                }
                else
                {
                    Player.Register(componentCopy);
                }
            }
            foreach (var child in transform.Children)
            {
                child.gameObject.CopyHierarchy(copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal bool Awoken { get; set; }
        internal bool Started { get; set; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.Awoken = false;
            copy.Started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag: Unity sends OnEnable or OnDisable when it changes, and this stub sends
        /// neither, though Player still skips Start and Update for a disabled behaviour.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal List<Transform> Children = new List<Transform>();

        public Transform parent { get; internal set; }

        public int childCount { get { return Children.Count; } }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// worldPositionStays is ignored, as transforms here carry no position, rotation or scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (this.parent != null)
            {
                this.parent.Children.Remove(this);
            }
            Player.RemoveRoot(gameObject);
            this.parent = parent;
            if (parent == null)
            {
                Player.AddRoot(gameObject);
            }
            else
            {
                parent.Children.Add(this);
            }
        }
    }

    /// <summary>
    /// Keeps anchors, offsets, size and pivot as set; no layout runs. Its rect and world corners are
    /// the screen rectangle that the host gives it.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Stand-in only: where the host's scene puts this element on the screen, in pixels.
        /// </summary>
        public Rect ScreenRect { get; set; }

        public Rect rect
        {
            get { return new Rect(-pivot.x * ScreenRect.width, -pivot.y * ScreenRect.height, ScreenRect.width, ScreenRect.height); }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = ScreenRect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0);
        }
    }
}
