// A stand-in for the Unity engine, written for this project so that the game's scripts run as plain .NET code.
// It is not Unity's code. This file: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform and the Unity messages (found by reflection, cached per type as delegates).
//
// A GameObject with a RectTransform: `new GameObject("name", typeof(RectTransform))`, as in Unity. Adding one later
// with AddComponent<RectTransform>() also works: it swaps the object's Transform for a RectTransform that keeps its
// place, parent and children (references to the old Transform then read as destroyed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object compares equal to null, as in Unity.</summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Deep-copies the original's whole GameObject (see Cloner); returns the matching component.</summary>
        public static T Instantiate<T>(T original) where T : Object { return Cloner.Instantiate(original, false, default(Vector3), Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Cloner.Instantiate(original, true, position, rotation); }
        /// <summary>Deferred to the end of the frame inside a frame (or a tap); immediate when called from the host.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

        internal Object ShallowClone() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>(4);
        internal Transform transformField;
        internal bool activeSelfField = true;
        internal bool aih;      // active in hierarchy (kept up to date by Engine.RefreshActive)
        internal bool live;     // false only while Instantiate is still building the copy

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        /// <summary>As in Unity; pass typeof(RectTransform) to get a RectTransform instead of a Transform.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.go = this;
            transformField.awoken = true;
            components.Add(transformField);
            if (register) { live = true; aih = true; Engine.roots.Add(this); }
        }

        public Transform transform { get { return transformField; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy { get { return aih && !destroyed; } }

        public void SetActive(bool value)
        {
            // A destroyed GameObject makes this a silent no-op here, whereas Unity throws a
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (destroyed || activeSelfField == value) return;
            activeSelfField = value;
            Engine.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject '" + name + "'");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
            if (type == typeof(RectTransform)) return transformField as RectTransform ?? SwapToRectTransform();
            if (type == typeof(Transform)) return transformField;
            Component c = (Component)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(c);
            Attach(c);
            if (aih) Engine.AwakeAndEnable(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.Register(c);
        }

        RectTransform SwapToRectTransform()
        {
            Transform old = transformField;
            RectTransform rt = new RectTransform();
            rt.go = this; rt.awoken = true;
            rt.lp = old.lp; rt.lr = old.lr; rt.ls = old.ls; rt.eulerHint = old.eulerHint;
            rt.parentT = old.parentT;
            if (!(old.parentT is null)) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform k in rt.children) k.parentT = rt;
            old.children.Clear();
            old.destroyed = true;
            components[0] = rt;
            transformField = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < components.Count; i++)
                if (components[i] is T t && !components[i].destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            for (int i = 0; i < components.Count; i++)
                if (type.IsInstanceOfType(components[i]) && !components[i].destroyed) return components[i];
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        /// <summary>This object first, then its children depth-first; inactive objects only if includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transformField.children)
            {
                if (child.destroyed) continue;
                T found = child.go.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (destroyed || (!includeInactive && !aih)) return;
            foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in transformField.children) child.go.CollectInChildren(list, includeInactive);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transformField; } }
        public override string name { get { return go is null ? base.name : go.name; } set { if (go is null) base.name = value; else go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Engine state that is not a serialized field (copied by Instantiate after the fields).</summary>
        internal virtual void CopyEngineState(Component source) { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool notified;   // OnEnable delivered and OnDisable not yet

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (destroyed || !awoken || go is null || !go.aih) return;
                if (value) Engine.NotifyEnable(this); else Engine.NotifyDisable(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && go.aih; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> running = new List<Coroutine>();
        internal bool started;
        internal Messages messages = Messages.None;

        /// <summary>Runs the routine at once up to its first yield. Not started (a line is logged) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }
    }

    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Vector3? eulerHint;   // the local euler angles as last set, read back exactly as Unity does
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            // An index out of range throws IndexOutOfRangeException here, whereas Unity throws a
            // UnityException with the same message.
            if (index < 0 || index >= children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
            return children[index];
        }

        /// <summary>A direct child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (!c.destroyed && c.go.name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            // Calling SetParent on a destroyed Transform is silently ignored here, whereas Unity
            // throws a MissingReferenceException.
            if (destroyed) return;
            if (!(newParent is null) && newParent.destroyed) newParent = null;
            if (ReferenceEquals(newParent, parentT)) return;
            for (Transform t = newParent; !(t is null); t = t.parentT)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: '" + name + "' cannot become a child of itself"); return; }
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation, oldLr = lr;
            Vector3? oldHint = eulerHint;
            if (parentT is null) { if (go.live) Engine.roots.Remove(go); }
            else parentT.children.Remove(this);
            parentT = newParent;
            if (newParent is null) { if (go.live) Engine.roots.Add(go); }
            else newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                if (Quaternion.Dot(lr, oldLr) > 0.9999999f) { lr = oldLr; eulerHint = oldHint; }
                ls = newParent is null ? wsc : Vector3.SafeDivide(wsc, newParent.lossyScale);
            }
            Engine.RefreshActive(go);
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 position
        {
            get { return parentT is null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion localRotation { get { return lr; } set { lr = value; eulerHint = null; } }
        public Quaternion rotation
        {
            get { Quaternion r = lr; for (Transform t = parentT; !(t is null); t = t.parentT) r = t.lr * r; return r; }
            set { lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; eulerHint = null; }
        }
        public Vector3 localEulerAngles
        {
            get { return eulerHint ?? Quaternion.NormalizeAngles(lr.eulerAngles); }
            set { lr = Quaternion.Euler(value); eulerHint = Quaternion.NormalizeAngles(value); }
        }
        public Vector3 eulerAngles
        {
            get { return ParentRotationIsIdentity() ? localEulerAngles : Quaternion.NormalizeAngles(rotation.eulerAngles); }
            set { if (ParentRotationIsIdentity()) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale
        {
            get { Vector3 s = ls; for (Transform t = parentT; !(t is null); t = t.parentT) s = Vector3.Scale(t.ls, s); return s; }
        }

        internal bool ParentRotationIsIdentity()
        {
            for (Transform t = parentT; !(t is null); t = t.parentT)
                if (t.lr.x != 0f || t.lr.y != 0f || t.lr.z != 0f || t.lr.w != 1f) return false;
            return true;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; !(t is null); t = t.parentT) point = t.lp + t.lr * Vector3.Scale(t.ls, point);
            return point;
        }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (!(parentT is null)) point = parentT.InverseTransformPoint(point);
            return Vector3.SafeDivide(Quaternion.Inverse(lr) * (point - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        /// <summary>Moves along the object's own axes (Space.Self).</summary>
        public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }

        /// <summary>Rotates by euler degrees about the object's own axes (Space.Self).</summary>
        public void Rotate(Vector3 eulers)
        {
            Vector3? hint = eulerHint;
            lr = Quaternion.Normalize(lr * Quaternion.Euler(eulers));
            eulerHint = hint.HasValue && hint.Value.x == 0f && hint.Value.y == 0f && eulers.x == 0f && eulers.y == 0f
                ? Quaternion.NormalizeAngles(new Vector3(0f, 0f, hint.Value.z + eulers.z)) : (Vector3?)null;
        }

        internal override void CopyEngineState(Component source)
        {
            Transform s = (Transform)source;
            lp = s.lp; lr = s.lr; ls = s.ls; eulerHint = s.eulerHint;
        }
    }

    /// <summary>Layout values are only stored; anchoredPosition is localPosition's x and y.</summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_OffsetMin;
        [SerializeField] Vector2 m_OffsetMax;

        public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        /// <summary>
        /// offsetMin and offsetMax are separate stored fields here, so setting them leaves
        /// sizeDelta and anchoredPosition unchanged. In Unity they are derived from sizeDelta, the
        /// anchors and the pivot, so setting one moves the others.
        /// </summary>
        public Vector2 offsetMin { get { return m_OffsetMin; } set { m_OffsetMin = value; } }
        public Vector2 offsetMax { get { return m_OffsetMax; } set { m_OffsetMax = value; } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The size always goes straight into sizeDelta. In Unity that holds only when the
            // anchors on that axis don't stretch; with stretched anchors Unity stores the size
            // minus the stretched share of the parent's size.
            if (axis == Axis.Horizontal) m_SizeDelta.x = size; else m_SizeDelta.y = size;
        }
    }

    /// <summary>The Unity messages of one behaviour type, found once by reflection and kept as delegates.</summary>
    internal sealed class Messages
    {
        public Action<object> Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        public Action<object, bool> OnApplicationPause;
        public bool needsStart;

        internal static readonly Messages None = new Messages();
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal static Messages For(Type type)
        {
            Messages m;
            if (cache.TryGetValue(type, out m)) return m;
            m = new Messages();
            m.Awake = Plain(type, "Awake");
            m.OnEnable = Plain(type, "OnEnable");
            m.Start = Plain(type, "Start");
            m.Update = Plain(type, "Update");
            m.LateUpdate = Plain(type, "LateUpdate");
            m.OnDisable = Plain(type, "OnDisable");
            m.OnDestroy = Plain(type, "OnDestroy");
            m.OnApplicationQuit = Plain(type, "OnApplicationQuit");
            MethodInfo pause = Find(type, "OnApplicationPause", new[] { typeof(bool) });
            if (pause != null && pause.ReturnType == typeof(void))
                m.OnApplicationPause = (Action<object, bool>)Generic("WrapBool", pause).Invoke(null, new object[] { pause });
            m.needsStart = m.Start != null || m.Update != null || m.LateUpdate != null;
            cache[type] = m;
            return m;
        }

        // Never looks for Reset: the game has its own method of that name.
        static Action<object> Plain(Type type, string name)
        {
            MethodInfo mi = Find(type, name, Type.EmptyTypes);
            if (mi == null) return null;
            if (mi.ReturnType == typeof(void)) return (Action<object>)Generic("Wrap", mi).Invoke(null, new object[] { mi });
            if (name == "Start" && mi.ReturnType == typeof(IEnumerator))
                return (Action<object>)Generic("WrapRoutine", mi).Invoke(null, new object[] { mi });
            return null;
        }

        // The most derived declaration wins; public or not; declared on the type or any base class.
        static MethodInfo Find(Type type, string name, Type[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, flags, null, args, null);
                if (mi != null && !mi.IsAbstract && !mi.ContainsGenericParameters) return mi;
            }
            return null;
        }

        static MethodInfo Generic(string helper, MethodInfo mi)
        {
            return typeof(Messages).GetMethod(helper, BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(mi.DeclaringType);
        }
        static Action<object> Wrap<T>(MethodInfo mi)
        {
            Action<T> d = (Action<T>)mi.CreateDelegate(typeof(Action<T>));
            return o => d((T)o);
        }
        static Action<object> WrapRoutine<T>(MethodInfo mi)
        {
            Func<T, IEnumerator> d = (Func<T, IEnumerator>)mi.CreateDelegate(typeof(Func<T, IEnumerator>));
            return o => ((MonoBehaviour)o).StartCoroutine(d((T)o));
        }
        static Action<object, bool> WrapBool<T>(MethodInfo mi)
        {
            Action<T, bool> d = (Action<T, bool>)mi.CreateDelegate(typeof(Action<T, bool>));
            return (o, b) => d((T)o, b);
        }
    }
}
