// Stand-in for Unity's GameObject (UnityEngine): a named node of the hierarchy holding components; activity, Find by name/path, GetComponent(s), AddComponent.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_asset;          // prefab template from Resources: never in a scene, never updated
        internal bool m_dontDestroy;
        Transform m_transform;

        /// <summary>
        /// A plain field with no range check, so any int is kept; Unity only accepts layers 0 to 31
        /// and reports an error for others.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.InitCopy(this);
            if (register)
                UnityPlayer.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        #region activity
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    GameObject go = t.gameObject;
                    if (!go.m_active || go.m_asset || go.m_destroyed)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value)
                return;
            bool was = activeInHierarchy;
            if (!value && was)
                UnityPlayer.OnTreeDeactivate(this);
            m_active = value;
            if (value && !was && activeInHierarchy)
                UnityPlayer.WakeTree(this);
        }
        #endregion

        #region components
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return m_transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.InitCopy(this);
            UnityPlayer.AddedComponent(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        IEnumerable<Component> Live()
        {
            for (int i = 0; i < m_components.Count; i++)
                if (!m_components[i].m_destroyed)
                    yield return m_components[i];
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < m_components.Count; i++)
                if (m_components[i] is T t && !m_components[i].m_destroyed)
                    return t;
            return default(T);
        }

        // The components of type T of the active objects of the tree, parents first.
        void Collect<T>(List<T> list)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in Live())
                if (c is T t)
                    list.Add(t);
            foreach (Transform child in m_transform.m_children.ToArray())
                child.gameObject.Collect(list);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }
        #endregion

        #region Find
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string last = parts[parts.Length - 1];
            foreach (GameObject go in UnityPlayer.SceneObjects())
            {
                if (go.name != last || !go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_parent;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && (!rooted || t.m_parent == null))
                    return go;
            }
            return null;
        }
        #endregion
    }
}
