// Stand-in for the Unity engine: objects, components, behaviours and transforms, plainly, as the game's scripts use them.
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
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed || (o is Component c && (c.gameObject == null || c.gameObject.destroyed));
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override string ToString() { return name; }

        /// <summary>
        /// Unity's Object.ToString gives the name followed by the type in parentheses, but this
        /// stub gives only the name.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        public static void Destroy(Object obj, float t = 0) { Host.Destroy(obj, t); }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;
        internal bool prefab;

        public Transform transform { get; internal set; }
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            prefab = Host.buildingPrefab;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.Register(this);
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            if (value) Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.Wake(this);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !_active) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Subtree(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>
        /// This stub gives null for any tag nothing carries, even one that is not defined, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.sceneObjects.FirstOrDefault(g => g.tag == tag && !g.destroyed && g.activeInHierarchy);
        }

        /// <summary>
        /// Unity adds a mesh filter and a collider that fits the shape, such as a sphere collider
        /// for a sphere, but this stub always adds only a box collider and a mesh renderer.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            g.AddComponent<BoxCollider>();
            g.AddComponent<MeshRenderer>();
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Host.coroutines.Add(c);
            return c;
        }

        public void StopAllCoroutines() { Host.coroutines.RemoveAll(c => c.owner == this); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float remaining;
        public WaitForSeconds(float seconds) { remaining = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;

        // Runs the routine up to its next yield; false when it has ended.
        internal bool Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy) return false;
            try { return routine.MoveNext(); }
            catch (Exception e) { Host.errors.Add(e); Debug.Log(e); return false; }
        }

        // Whether what the routine yielded lets it go on this frame.
        internal bool Ready(float deltaTime)
        {
            // Any value not listed, including another Coroutine, lets the routine go on at its
            // next step, while Unity waits for a yielded coroutine to finish.
            switch (routine.Current)
            {
                case WaitForSeconds w: w.remaining -= deltaTime; return w.remaining <= 0;
                case WWW www: return www.isDone;
                default: return true;
            }
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                _localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
            if (newParent != null && gameObject.activeInHierarchy) Host.Wake(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    // Copies an object with its whole hierarchy, pointing the references inside it at the copies.
    static class Cloner
    {
        public static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = Host.buildingPrefab;
            Host.buildingPrefab = false;
            Host.suspendWake++;
            GameObject copy;
            try
            {
                copy = CopyObject(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                place?.Invoke(copy.transform);
            }
            finally { Host.suspendWake--; Host.buildingPrefab = wasBuilding; }
            Host.Wake(copy);
            return (Object)map[original];
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[source] = g;
            map[source.transform] = g.transform;
            g.tag = source.tag;
            g.layer = source.layer;
            g.SetActive(source.activeSelf);
            var st = source.transform;
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = st.localPosition;
            g.transform.localRotation = st.localRotation;
            g.transform.localScale = st.localScale;
            if (st is RectTransform rt) ((RectTransform)g.transform).sizeDelta = rt.sizeDelta;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in st.children.ToArray()) CopyObject(child.gameObject, g.transform, map);
            return g;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour) };

        /// <summary>
        /// Every instance field that is not readonly is copied, private ones included, whereas
        /// Unity's Instantiate copies only serialized fields.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            if (v is Delegate d)
                return d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) nl.Add(CopyValue(item, map));
                return nl;
            }
            if (v.GetType().IsSerializable)
            {
                var n = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }
}
