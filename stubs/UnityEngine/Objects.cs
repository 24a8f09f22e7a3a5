// Stand-in for the engine's (UnityEngine) object model: Object, GameObject, components,
// behaviours and the transform hierarchy. Lifecycle calls go through EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        /// <summary>
        /// Destroying an object only sets this flag. No == operator is defined here, so a destroyed
        /// object still differs from null, whereas in Unity it compares equal to null.
        /// </summary>
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Clones the whole hierarchy; references among the original's parts point at the clone's
        /// own parts, references to anything else (assets, scene objects) are kept.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map);
            foreach (Object copy in map.Values)
                if (copy is Component c && !(c is Transform))
                    Remap(c, map);
            clone.name = source.name + "(Clone)";
            clone.isAsset = false;
            if (parent != null)
                clone.transform.SetParent(parent, false);
            EngineLoop.Created(clone);
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform, false);
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            Transform st = source.transform, ct = clone.transform;
            if (st is RectTransform srt)
            {
                var crt = (RectTransform)ct;
                crt.sizeDelta = srt.sizeDelta;
                crt.pivot = srt.pivot;
            }
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            map[st] = ct;
            foreach (Component c in source.components.Skip(1))
            {
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // and leaves lists and other reference-typed values shared with the original.
                // Unity's Instantiate copies only serialized fields and gives the clone its own
                // copies of serialized lists and classes.
                Component copy = (Component)c.ShallowCopy();
                copy._gameObject = clone;
                if (copy is Behaviour b)
                    b.ResetLifecycle();
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
                CloneHierarchy(child.gameObject, map).transform.SetParent(ct, false);
            return clone;
        }

        /// <summary>
        /// Only fields holding an Object or an array are remapped, so references inside a List
        /// still point at the original's parts; Unity remaps them inside serialized lists as well.
        /// </summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                    else if (value is Array array && f.FieldType.IsArray)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object me))
                                copy.SetValue(me, i);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        /// <summary>
        /// Destruction takes effect at once: components leave their object and flags are set before
        /// the call returns, while Unity defers destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyHierarchy();
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                    EngineLoop.Deactivate(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj != null)
                obj.destroyed = true;
        }

        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in parentheses, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool _activeSelf = true;

        public int layer;
        public string tag = "Untagged";
        /// <summary>Stand-in: marks a prefab, an asset outside the scene on which nothing runs.</summary>
        public bool isAsset;

        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            Transform t = rect ? new RectTransform() : new Transform();
            t._gameObject = this;
            components.Add(t);
            if (register)
                EngineLoop.Created(this);
        }

        public GameObject(string name) : this(name, false, true) { }

        /// <summary>With RectTransform among the types, the object is a UI object.</summary>
        public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform)), false)
        {
            foreach (Type type in types)
                if (type != typeof(RectTransform))
                    AddComponent(type);
            EngineLoop.Created(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.Refresh(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            components.Add(c);
            if (c is Behaviour)
                EngineLoop.Refresh(this);
            return c;
        }

        /// <summary>
        /// Any tag string is accepted and an unknown one just gives null, while Unity throws for a
        /// tag not defined in the project. Find compares whole names and doesn't follow a
        /// slash-separated path down the hierarchy as Unity does.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject Find(string name) => EngineLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshFilter>().sharedMesh = new Mesh();
            // Only the cube gets a collider, and every mesh is empty; Unity fills each primitive's
            // mesh with its shape and gives every primitive a 3D collider.
            if (type == PrimitiveType.Cube)
                go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>Calls the named method on every behaviour of an active object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Behaviour b in components.OfType<Behaviour>().ToArray())
                EngineLoop.Call(b, methodName, value == null ? new object[0] : new[] { value });
        }

        internal void DestroyHierarchy()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyHierarchy();
            foreach (Behaviour b in components.OfType<Behaviour>())
                EngineLoop.Deactivate(b);
            destroyed = true;
            foreach (Component c in components)
                c.destroyed = true;
            transform.SetParent(null, false);
            EngineLoop.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, onEnabled;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                EngineLoop.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

        internal void ResetLifecycle() { awoken = started = onEnabled = false; }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingOn;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }
    }

    /// <summary>A UI transform: the anchored position is the local position's x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(_localPosition.x, _localPosition.y);
            set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            set => anchoredPosition = value + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
        }

        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }
}
