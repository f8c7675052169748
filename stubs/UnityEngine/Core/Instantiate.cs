// Stand-in for Unity's object copying and destruction (engine not rebuilt): Instantiate copies serialized fields
// as Unity's serializer would, Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] flags are read as Unity's serializer reads them

namespace UnityEngine
{
    public static partial class Engine
    {
        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if (ReferenceEquals(srcRoot, null) && original is Component) srcRoot = ((Component)original).m_GameObject;
            if (ReferenceEquals(srcRoot, null))
            {
                Object clone = original.CloneAsset();
                clone.name = original.name + "(Clone)";
                return clone;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcRoot, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                var src = pair.Key as Component;
                if (src != null) CopySerializedFields(src, pair.Value, src.GetType(), map, 0);
            }
            root.m_Name = srcRoot.m_Name + "(Clone)";

            Transform t = root.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            else root.m_Scene = s_AssetDepth > 0 ? null : CurrentCreationScene();
            if (hasPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            ReconcileTree(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, true);
            go.m_Tag = src.m_Tag;
            go.m_Layer = src.m_Layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Order = ++s_NextOrder;
            s_Objects.Add(go);
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                var st = c as Transform;
                if (st != null)
                {
                    var dt = (Transform)copy;
                    dt.m_LocalPosition = st.m_LocalPosition;
                    dt.m_LocalRotation = st.m_LocalRotation;
                    dt.m_LocalScale = st.m_LocalScale;
                }
                AttachComponent(go, copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();

        // Fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_FieldCache.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                if (!IsSerializableType(f.FieldType, true)) continue;
                list.Add(f);
            }
            fields = list.ToArray();
            s_FieldCache[type] = fields;
            return fields;
        }

        private static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t == typeof(object)) return false;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || IsMarkedSerializable(t);
            return t.IsClass && !t.IsAbstract && IsMarkedSerializable(t) && !t.ContainsGenericParameters;
        }

        private static bool IsMarkedSerializable(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static void CopySerializedFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in SerializedFields(t))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        // References into the copied tree point at the copies; lists, arrays and [Serializable] classes are deep-copied.
        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null list, array or [Serializable] class field stays null in the clone. Unity's
            // serializer instead gives the clone an empty collection or a new default instance for
            // such a field.
            if (value == null) return null;
            var obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            // A struct is returned as the same boxed value, so a List or an Object reference
            // inside a [Serializable] struct is shared with the original rather than deep-copied
            // or remapped to the clone. Unity's serializer copies a struct field by field, so such
            // references would be remapped.
            if (t.IsValueType || value is string) return value;
            if (depth > 10) return null;
            var array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            object instance;
            try { instance = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { instance = RuntimeHelpers.GetUninitializedObject(t); }
            CopySerializedFields(value, instance, t, map, depth + 1);
            return instance;
        }

        // ---------------------------------------------------------------- Destroy

        private struct PendingDestroy
        {
            public Object obj;
            public double time;
        }

        private static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            s_PendingDestroy.Add(new PendingDestroy { obj = obj, time = s_Time + delay });
        }

        private static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_PendingDestroy.Count; i++)
                {
                    if (s_PendingDestroy[i].time <= s_Time + 1e-7)
                    {
                        due.Add(s_PendingDestroy[i].obj);
                        s_PendingDestroy.RemoveAt(i--);
                    }
                }
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
            Compact();
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            var go = o as GameObject;
            if (!ReferenceEquals(go, null)) { DestroyGameObjectNow(go); return; }
            var c = o as Component;
            if (!ReferenceEquals(c, null)) { DestroyComponentNow(c); return; }
            o.m_Destroyed = true;
        }

        /// <summary>OnDisable then OnDestroy for the behaviours of the object and its children, then all are gone.</summary>
        internal static void DestroyGameObjectNow(GameObject go)
        {
            if (go.m_Destroyed) return;
            var all = new List<GameObject>();
            CollectTree(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    if (mb.m_EnabledState)
                    {
                        mb.m_EnabledState = false;
                        Send(mb, Info(mb).OnDisable);
                    }
                    StopCoroutines(mb);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Send(mb, Info(mb).OnDestroy);
                }
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
            }
            s_NeedCompact = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CollectTree(child.m_GameObject, into);
        }

        /// <summary>
        /// The component is removed even when another component on the same object names its type
        /// in RequireComponent. Unity instead refuses that removal and logs an error.
        /// </summary>
        private static void DestroyComponentNow(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_EnabledState)
                {
                    mb.m_EnabledState = false;
                    Send(mb, Info(mb).OnDisable);
                }
                StopCoroutines(mb);
                if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, Info(mb).OnDestroy);
            }
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            s_NeedCompact = true;
        }

        private static bool s_NeedCompact;

        private static void Compact()
        {
            if (!s_NeedCompact) return;
            s_NeedCompact = false;
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }
}
