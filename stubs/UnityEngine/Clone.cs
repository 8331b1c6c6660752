// A stand-in for the Unity engine, written for this project; it is not Unity's code.
// This file: what Unity's serializer does for the game: the defaults a new component's serialized fields get, and
// Instantiate's deep copy of a GameObject hierarchy with its references remapped to the copies.
//
// Serialized fields, as Unity's serializer picks them: instance fields that are public or [SerializeField], not
// static, const, readonly or [NonSerialized], of a type Unity can serialize: primitives, enums, strings, engine
// objects (by reference), engine value types, AnimationCurve, UnityEvents, [Serializable] plain classes and structs
// (by value, up to 10 levels deep), and one-dimensional arrays and List<T> of those. Other fields (delegates,
// dictionaries, interfaces, plain classes without [Serializable]) are not copied: a copy keeps what its constructor
// and field initializers gave.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        internal enum Kind { Skip, Value, Ref, Array, List, Curve, Event, Deep }

        internal sealed class Field
        {
            public FieldInfo info;
            public Kind kind;
        }

        const int MaxDepth = 10;
        static readonly Dictionary<Type, Field[]> fieldCache = new Dictionary<Type, Field[]>();
        static readonly Dictionary<Type, Kind> kindCache = new Dictionary<Type, Kind>();
        static readonly Dictionary<Type, Kind> elementKindCache = new Dictionary<Type, Kind>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        static readonly Assembly coreAssembly = typeof(object).Assembly;

        internal static Field[] Fields(Type type)
        {
            Field[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            List<Field> list = new List<Field>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
#pragma warning disable SYSLIB0050 // [NonSerialized] is what Unity's serializer honours too
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
#pragma warning restore SYSLIB0050
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    Kind k = KindOf(f.FieldType);
                    if (k != Kind.Skip) list.Add(new Field { info = f, kind = k });
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        internal static Kind KindOf(Type t) { return KindOf(t, false); }

        static Kind KindOf(Type t, bool element)
        {
            Dictionary<Type, Kind> cache = element ? elementKindCache : kindCache;
            Kind k;
            if (cache.TryGetValue(t, out k)) return k;
            k = Classify(t, element);
            cache[t] = k;
            return k;
        }

        static Kind Classify(Type t, bool element)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef) return Kind.Skip;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return Kind.Value;
            if (typeof(Object).IsAssignableFrom(t)) return Kind.Ref;
            if (t == typeof(AnimationCurve)) return Kind.Curve;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return t.IsAbstract ? Kind.Skip : Kind.Event;
            if (t.IsArray)
            {
                if (element || t.GetArrayRank() != 1) return Kind.Skip;
                return KindOf(t.GetElementType(), true) == Kind.Skip ? Kind.Skip : Kind.Array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (element) return Kind.Skip;
                return KindOf(t.GetGenericArguments()[0], true) == Kind.Skip ? Kind.Skip : Kind.List;
            }
            if (t.Assembly == coreAssembly || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return Kind.Skip;
            if (t.IsValueType && t.Assembly == engineAssembly) return Kind.Value;
            return t.IsDefined(typeof(SerializableAttribute), false) ? Kind.Deep : Kind.Skip;
        }

        /// <summary>What Unity's serializer leaves in a new component: no null arrays, lists, strings or plain objects.</summary>
        internal static void ApplyDefaults(object obj) { ApplyDefaults(obj, 0); }

        static void ApplyDefaults(object obj, int depth)
        {
            foreach (Field f in Fields(obj.GetType()))
            {
                object v = f.info.GetValue(obj);
                if (v == null)
                {
                    v = NewDefault(f.info.FieldType, f.kind, depth);
                    if (v != null) f.info.SetValue(obj, v);
                }
                else if (f.kind == Kind.Deep && depth < MaxDepth && !v.GetType().IsValueType)
                {
                    ApplyDefaults(v, depth + 1);
                }
            }
        }

        static object NewDefault(Type t, Kind kind, int depth)
        {
            switch (kind)
            {
                case Kind.Value: return t == typeof(string) ? "" : null;
                case Kind.Array: return Array.CreateInstance(t.GetElementType(), 0);
                case Kind.List: return Activator.CreateInstance(t);
                case Kind.Curve: return new AnimationCurve();
                case Kind.Event: return Activator.CreateInstance(t, true);
                case Kind.Deep:
                    if (depth >= MaxDepth) return null;
                    object o = NewInstance(t);
                    ApplyDefaults(o, depth + 1);
                    return o;
                default: return null;
            }
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Copies the serialized fields of one object into another of the same type.</summary>
        internal static void CopyFields(object source, object target, Func<Object, Object> remap, int depth)
        {
            foreach (Field f in Fields(source.GetType()))
                f.info.SetValue(target, Copy(f.info.GetValue(source), f.info.FieldType, f.kind, remap, depth));
        }

        static object Copy(object v, Type declared, Kind kind, Func<Object, Object> remap, int depth)
        {
            switch (kind)
            {
                case Kind.Value:
                    return v == null && declared == typeof(string) ? "" : v;
                case Kind.Ref:
                    return v == null ? null : remap((Object)v);
                case Kind.Curve:
                    return v == null ? new AnimationCurve() : ((AnimationCurve)v).Clone();
                case Kind.Event:
                    return v == null ? Activator.CreateInstance(declared, true) : ((UnityEventBase)v).CloneRemapped(remap);
                case Kind.Array:
                {
                    Type et = declared.GetElementType();
                    Kind ek = KindOf(et, true);
                    Array src = (Array)v;
                    Array dst = Array.CreateInstance(et, src == null ? 0 : src.Length);
                    for (int i = 0; i < dst.Length; i++) dst.SetValue(Copy(src.GetValue(i), et, ek, remap, depth), i);
                    return dst;
                }
                case Kind.List:
                {
                    Type et = declared.GetGenericArguments()[0];
                    Kind ek = KindOf(et, true);
                    IList src = (IList)v;
                    IList dst = (IList)Activator.CreateInstance(declared);
                    if (src != null) foreach (object e in src) dst.Add(Copy(e, et, ek, remap, depth));
                    return dst;
                }
                case Kind.Deep:
                {
                    if (depth >= MaxDepth) return declared.IsValueType ? Activator.CreateInstance(declared) : null;
                    if (v == null) return NewDefault(declared, kind, depth);
                    object copy = NewInstance(v.GetType());
                    CopyFields(v, copy, remap, depth + 1);
                    return copy;
                }
                default:
                    return v;
            }
        }
    }

    /// <summary>
    /// Instantiate: deep-copies the original's GameObject (that object and all its children, not its parent) with every
    /// component. Serialized fields are copied (see Serializer); references to engine objects inside the copied
    /// hierarchy point to the copies, others stay as they are; UnityEvent listeners whose target is inside are re-bound
    /// to the copy. The copy keeps the original's activeSelf, has no parent, and sits at the original's world position
    /// and rotation (or the given ones). If it ends up active, Awake then OnEnable run for its components at once.
    /// </summary>
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo is null)
            {
                Object asset = original.ShallowClone();
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = Build(srcGo, null, map, pairs);
            clone.name = srcGo.name + "(Clone)";

            Func<Object, Object> remap = o => { Object m; return map.TryGetValue(o, out m) ? m : o; };
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Serializer.CopyFields(p.Key, p.Value, remap, 0);
                p.Value.CopyEngineState(p.Key);
            }

            Transform st = srcGo.transformField, dt = clone.transformField;
            if (place) { dt.lp = position; dt.lr = rotation; dt.eulerHint = null; }
            else
            {
                dt.lp = st.position; dt.lr = st.rotation;
                dt.eulerHint = st.ParentRotationIsIdentity() ? st.eulerHint : null;
            }

            clone.live = true;
            Engine.roots.Add(clone);
            Engine.RefreshActive(clone);
            return (T)map[original];
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, src.transformField is RectTransform, false);
            go.activeSelfField = src.activeSelfField;
            map[src] = go;
            map[src.transformField] = go.transformField;
            pairs.Add(new KeyValuePair<Component, Component>(src.transformField, go.transformField));
            for (int i = 1; i < src.components.Count; i++)
            {
                Component sc = src.components[i];
                if (sc.destroyed) continue;
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                go.Attach(c);
                map[sc] = c;
                pairs.Add(new KeyValuePair<Component, Component>(sc, c));
            }
            if (!(parent is null))
            {
                go.transformField.parentT = parent;
                parent.children.Add(go.transformField);
            }
            foreach (Transform child in src.transformField.children)
                if (!child.destroyed) Build(child.go, go.transformField, map, pairs);
            return go;
        }
    }
}
