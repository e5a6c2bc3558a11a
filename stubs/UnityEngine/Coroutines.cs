// Stand-in for Unity's coroutine types: Coroutine and the yield instructions the engine waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal string m_MethodName;
        internal object m_Wait;
        internal double m_ResumeAt;
        internal int m_StepFrame;
        internal bool m_SteppedAtEnd;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            if (routine != null) m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Delay;
        public WaitForSeconds(float seconds) { m_Delay = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    /// <summary>
    /// This stub keeps only isDone, progress and allowSceneActivation, whereas Unity's
    /// AsyncOperation also has priority and a completed event.
    /// </summary>
    public class AsyncOperation
    {
        internal int m_LastFrame = -1;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
