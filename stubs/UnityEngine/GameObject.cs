// Stand-in for UnityEngine.GameObject: a named node with a Transform and components; SetActive with
// OnEnable/OnDisable; AddComponent (Awake then OnEnable); GetComponent(s); SendMessage; static Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAsset;
        internal int m_Peer = Network.s_Peer;   // the network peer that made it (Network.cs)
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_IsAsset = Engine.s_BuildingAsset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!m_IsAsset) Engine.Register(this);
        }

        /// <summary>
        /// A destroyed object still hands back its Transform here, whereas Unity throws a
        /// MissingReferenceException when the transform of a destroyed GameObject is read.
        /// </summary>
        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed || !m_Active) return false;
                Transform p = m_Transform.m_Parent;
                return ReferenceEquals(p, null) || p.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            if (m_IsAsset) { m_Active = value; return; }
            bool parentActive = ReferenceEquals(m_Transform.m_Parent, null) || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
            // Only the objects whose activeInHierarchy changes get messages.
            List<GameObject> affected = new List<GameObject>();
            if (parentActive) CollectActiveAfter(this, true, affected);
            if (!value) foreach (GameObject g in affected) g.SendDisable();
            m_Active = value;
            if (value) foreach (GameObject g in affected) g.SendAwakeEnable();
        }

        // The object itself and the descendants whose own flags keep them active below it.
        static void CollectActiveAfter(GameObject go, bool isRoot, List<GameObject> list)
        {
            if (!isRoot && !go.m_Active) return;
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children.ToArray()) CollectActiveAfter(c.m_GameObject, false, list);
        }

        internal void SendAwakeEnable()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c.m_Destroyed || !activeInHierarchy) continue;
                Engine.AwakeAndEnable(c);
            }
        }

        internal void SendDisable()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_Enabled && c.m_Awoken && !c.m_Destroyed)
                {
                    Engine.CallMessage(c, "OnDisable");
                }
                if (c is MonoBehaviour mb) Engine.StopCoroutinesOf(mb);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type) == null) AddComponent(rc.m_Type);
            Component c = Engine.CreateComponent(componentType);
            Attach(c);
            if (!m_IsAsset && activeInHierarchy) Engine.AwakeAndEnable(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset) Engine.RegisterComponent(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || (m_IsAsset ? m_Active : activeInHierarchy)) CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            list.AddRange(go.GetComponents<T>());
            foreach (Transform c in go.m_Transform.m_Children)
                if (includeInactive || c.m_GameObject.m_Active) CollectInChildren(c.m_GameObject, includeInactive, list);
        }

        /// <summary>Calls the method on every component that has it; no receiver is no error here.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in m_Components.ToArray())
                if (!c.m_Destroyed) Engine.CallMessage(c, methodName, value, true);
        }

        /// <summary>An active object by name, or by path ("a/b", "/a/b" from a root).</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string p = name.TrimStart('/');
                int i = p.IndexOf('/');
                string rootName = i < 0 ? p : p.Substring(0, i);
                foreach (GameObject g in Engine.SceneObjects())
                {
                    if (!ReferenceEquals(g.m_Transform.m_Parent, null) || g.name != rootName) continue;
                    if (i < 0) { if (g.activeInHierarchy) return g; continue; }
                    Transform t = g.transform.Find(p.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject g in Engine.SceneObjects())
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
