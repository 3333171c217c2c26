// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the parts scripts call
// (gameObject, transform, GetComponent..., SendMessage, enabled, coroutines, Invoke).
using System;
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
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken || m_Destroyed) return;
                Engine.CallMessage(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>Starts the coroutine method of this name (no argument or one).</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object r = Engine.CallMessage(this, methodName, value, false, true);
            return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
        }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutinesOf(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }
}
