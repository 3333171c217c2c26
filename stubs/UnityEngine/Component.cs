// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the parts scripts call
// (gameObject, transform, GetComponent..., coroutines, InvokeRepeating).
using System.Collections;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject == null ? null : m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        /// <summary>The legacy networking shortcut to this object's NetworkView.</summary>
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>Starts the coroutine method of this name.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            object r = Engine.CallMessage(this, methodName, null, false, true);
            // A method name that is not found gives null here and nothing is logged; Unity logs an
            // error that the coroutine couldn't be started.
            return r is IEnumerator e ? Engine.StartCoroutine(this, e) : null;
        }

        public void StopAllCoroutines() { Engine.StopCoroutinesOf(this); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
    }
}
