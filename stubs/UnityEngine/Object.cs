// Stand-in for the engine: objects, game objects, components and transforms, with only the members the
// game's scripts use. Written from its callers; the engine itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = (object)a == null || a.destroyed;
            var bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Gives only the name, where Unity adds the type in brackets after it.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Copier.Copy(original, parent, false);
            var t = Copier.GameObjectOf(copy).transform;
            t.position = position;
            t.rotation = rotation;
            Engine.WakeCopy(Copier.GameObjectOf(copy));
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var copy = Copier.Copy(original, parent, worldPositionStays);
            Engine.WakeCopy(Copier.GameObjectOf(copy));
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) return go;
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool keep;

        /// <summary>Raised once when the object is destroyed; what is added later is never called.</summary>
        internal event Action Destroyed;

        internal void RaiseDestroyed()
        {
            var handlers = Destroyed;
            Destroyed = null;
            Engine.Raise(handlers);
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Register(this);
        }

        /// <summary>
        /// Any string is accepted and kept here, while Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in require.Types)
                    if (GetComponent(needed) == null) AddComponent(needed);
            if (type == typeof(RectTransform))
            {
                var old = transform;
                var rect = new RectTransform();
                rect.TakeOver(old);
                rect.go = this;
                components[0] = rect;
                old.destroyed = true;
                return rect;
            }
            // No Awake or OnEnable is sent to the new component by this method, while Unity runs
            // them before AddComponent returns when the object is active.
            return Attach((Component)Activator.CreateInstance(type, true));
        }

        internal Component Attach(Component component)
        {
            component.go = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when this object is inactive, while
            // Unity returns a component only from an active game object.
            var own = GetComponent(typeof(T));
            if (own != null) return (T)(object)own;
            foreach (var child in transform.children)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            // Only activation is passed on, and turning the object off sends no OnDisable, while
            // Unity calls OnDisable on its enabled behaviours.
            if (value) Engine.WakeActivated(this);
        }

        public bool CompareTag(string value) => tag == value;

        public static GameObject FindGameObjectWithTag(string value) =>
            Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == value);
    }

    public class Component : Object
    {
        internal GameObject go;

        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public bool CompareTag(string value) => go.CompareTag(value);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Turning a behaviour off sends nothing, while Unity calls OnDisable.
                if (value && this is MonoBehaviour mb && mb.awoken && go != null && go.activeInHierarchy)
                    Engine.Send(mb, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine, this);

        /// <summary>
        /// Only the routine is passed, not this behaviour, while Unity stops it only among this
        /// behaviour's own coroutines.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = typeof(T).Name;
            // Only Awake is sent, while Unity also calls OnEnable on a new ScriptableObject.
            Engine.Send(asset, "Awake");
            return asset;
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;

        internal void TakeOver(Transform old)
        {
            _parent = old._parent;
            CopyLocal(old);
            children.AddRange(old.children);
            foreach (var child in children) child._parent = this;
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
        }

        internal void CopyLocal(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition;
            set => _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        internal Transform root => _parent == null ? this : _parent.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            var worldRotation = rotation;
            _parent?.children.Remove(this);
            _parent = newParent;
            _parent?.children.Add(this);
            if (!worldPositionStays) return;
            position = world;
            rotation = worldRotation;
        }
    }

    /// <summary>
    /// Adds nothing to Transform here, while Unity's RectTransform has its own anchors, pivot and
    /// size.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// Copies an object's hierarchy with its components' fields, pointing references inside the original at
    /// the matching parts of the copy.
    /// </summary>
    internal static class Copier
    {
        internal static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        internal static T Copy<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var sourceRoot = GameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            var copyRoot = CopyHierarchy(sourceRoot, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, (Component)pair.Value, map);
            copyRoot.transform.SetParent(parent, false);
            if (parent == null || worldPositionStays)
            {
                copyRoot.transform.position = sourceRoot.transform.position;
                copyRoot.transform.rotation = sourceRoot.transform.rotation;
            }
            return (T)map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelfValue = source.activeSelfValue };
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                if (component.destroyed) continue;
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (var child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                var engineType = type.Assembly == typeof(Copier).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    // Public readonly fields pass this test and are copied, while Unity does not
                    // serialize readonly fields.
                    if (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    field.SetValue(target, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array when typeof(Object).IsAssignableFrom(array.GetType().GetElementType()):
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                default:
                    // Other values, including lists of numbers and instances of the game's own
                    // classes, are shared with the original rather than cloned, while Unity's
                    // Instantiate gives the copy its own.
                    return value;
            }
        }
    }
}
