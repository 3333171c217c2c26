// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, Find("a/b")) and a plain placement
// (world position = parent's world position + local position; world rotation = parent's rotation * local).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(newParent, m_Parent)) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = m_GameObject.activeInHierarchy;
            if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.Remove(this);
            m_Parent = newParent;
            if (!ReferenceEquals(newParent, null)) newParent.m_Children.Add(this);
            // Only position and rotation are restored here; localScale stays as it was, whereas
            // Unity also adjusts it to keep the world scale.
            if (worldPositionStays) { position = pos; rotation = rot; }
            // Moving under an inactive parent (or out of one) changes activeInHierarchy.
            bool isActive = m_GameObject.activeInHierarchy;
            if (wasActive != isActive && !m_GameObject.m_IsAsset)
                foreach (GameObject g in ActiveSubtree())
                {
                    if (isActive) g.SendAwakeEnable(); else g.SendDisable();
                }
        }

        List<GameObject> ActiveSubtree()
        {
            var list = new List<GameObject>();
            Collect(this, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            if (!t.m_GameObject.m_Active) return;
            list.Add(t.m_GameObject);
            foreach (Transform c in t.m_Children.ToArray()) Collect(c, list);
        }

        public int childCount { get { return m_Children.Count; } }

        /// <summary>A child by name, or a descendant by path "a/b" (inactive ones too).</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_Children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            // The parent's rotation and scale don't affect the child's world position: with a
            // parent rotated or scaled by 2, world is still parent position plus local. Unity
            // applies the parent's full transform instead.
            get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : value - m_Parent.position; }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = ReferenceEquals(m_Parent, null) ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }
    }
}
