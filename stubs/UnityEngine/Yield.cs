// Stand-in for Unity's coroutine handles and yield instructions: Coroutine, WaitForSeconds, WaitUntil.
using System;
using System.Collections;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;
        internal int m_YieldFrame;
        internal double m_ResumeAt;
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitUntil
    {
        internal Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
    }
}
