// Stand-in for Unity's Object (UnityEngine): base of every engine object; Unity's null semantics for destroyed objects, Instantiate as a deep copy, Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Mimics UnityEngine.Object: destroyed objects compare equal to null, Instantiate rebuilds a
    /// GameObject tree through reflection and remaps references into the copy, and Destroy and the
    /// Find calls hand off to UnityPlayer.
    /// </summary>
    public class Object
    {
        static int s_nextId;
        internal bool m_destroyed;
        internal int m_id = ++s_nextId;
        internal static int NewId() { return ++s_nextId; }
        string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        #region null semantics
        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn)
                return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null)
                return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return m_id; }

        /// <summary>
        /// Uses the short type name, where Unity prints the namespace-qualified one, such as
        /// UnityEngine.GameObject.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        #endregion

        #region Instantiate
        public static Object Instantiate(Object original) { return Copy(original); }

        // Copies the GameObject hierarchy of the original, remaps references into the copy, then wakes it.
        static Object Copy(Object original)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object clone = (Object)original.MemberwiseClone();
                clone.m_id = ++s_nextId;
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(srcGo, null, map);
            root.name = srcGo.name + "(Clone)";
            var copies = new List<Component>();
            foreach (var pair in map)
            {
                if (pair.Value is Component c && !(c is Transform))
                {
                    CopyFields((Component)pair.Key, c, map);
                    copies.Add(c);
                }
            }
            UnityPlayer.WireAll(copies);
            UnityPlayer.WakeTree(root);
            return original is Component oc ? (Object)map[oc] : root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.m_active = src.m_active;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            if (parent != null)
                t.AttachTo(parent);
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component copy = (Component)c.MemberwiseClone();
                copy.InitCopy(go);
                map[c] = copy;
            }
            foreach (Transform child in st.m_children.ToArray())
                CopyTree(child.gameObject, t, map);
            return go;
        }

        // Serialized (public) fields are copied with references remapped; other fields of game classes take
        // the values of a freshly constructed instance (their initializers), as Unity rebuilds a copy from its serialized data.
        // Stand-in classes (this assembly) keep all their state (their inspector values live in private fields).
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            object fresh = null;
            for (Type type = dst.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                bool stub = type.Assembly == typeof(Object).Assembly;
                if (stub && (type == typeof(MonoBehaviour) || type == typeof(Behaviour)))
                    continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(src);
                    if (stub || UnityPlayer.IsSerialized(f) && SerializableType(f.FieldType))
                    {
                        f.SetValue(dst, Remap(v, map));
                    }
                    else
                    {
                        if (fresh == null)
                        {
                            try { fresh = Activator.CreateInstance(dst.GetType(), true); }
                            catch (Exception) { fresh = src; }
                        }
                        f.SetValue(dst, f.GetValue(fresh));
                    }
                }
            }
        }

        internal static bool SerializableType(Type t)
        {
            if (t.IsArray)
                return SerializableType(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            // Any value type, and arrays or lists nested inside each other, count as serializable
            // here. Unity needs [Serializable] on custom structs and does not serialize arrays of
            // arrays.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static readonly MethodInfo s_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null)
                return null;
            if (v is Object)
                return map.TryGetValue(v, out object m) ? m : v;
            if (v is Array arr && !arr.GetType().GetElementType().IsPrimitive)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            if (v.GetType().IsClass && v.GetType().Assembly != typeof(object).Assembly && v.GetType().IsDefined(typeof(SerializableAttribute), false))
                return s_clone.Invoke(v, null);
            return v;
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            UnityPlayer.ScheduleDestroy(obj, Time.time);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.m_dontDestroy = true;
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in UnityPlayer.FindAll(typeof(T)))
                return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in UnityPlayer.FindAll(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        #endregion
    }
}
