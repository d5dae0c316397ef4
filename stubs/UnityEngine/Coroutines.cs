// Stand-in for the Unity engine, which cannot be had here: what a coroutine may yield. The engine's
// player loop (Engine) resumes each routine when what it waits for is over.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_ResumeTime;
        internal bool m_Finished;
        internal bool m_Stopped;

        internal Coroutine(MonoBehaviour i_Owner, IEnumerator i_Routine)
        {
            m_Owner = i_Owner;
            m_Routine = i_Routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float i_Seconds)
        {
            m_Seconds = i_Seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone
        {
            get { return true; }
        }
    }
}
