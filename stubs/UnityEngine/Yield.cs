// Stand-in for Unity's coroutine handle and yield instruction: Coroutine, WaitForSeconds.
using System.Collections;

namespace UnityEngine
{
    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed partial class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal object m_Wait;
        internal int m_YieldFrame;
        internal double m_ResumeAt;
    }

    public sealed partial class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
