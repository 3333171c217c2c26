// Stand-in for UnityEngine.Object: names, Unity's null rule (a destroyed object compares == null),
// Destroy at the frame's end, Instantiate (copies a GameObject tree and its components' serialized fields),
// DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        string m_Name;
        internal bool m_Destroyed;

        public virtual string name
        {
            // A destroyed object still gives its name here, whereas Unity throws a
            // MissingReferenceException when name is read after destruction.
            get { return m_Name; }
            set { m_Name = value; }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj);
        }

        /// <summary>The host plays one scene: nothing is unloaded, so nothing to keep.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) { list.Add(g); continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (c is T t && !IsNull(c)) list.Add(t);
            }
            return list.ToArray();
        }
    }
}
