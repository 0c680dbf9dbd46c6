// Stands in for UnityEngine.MonoBehaviour (coroutines, Invoke, CancelInvoke), Coroutine, YieldInstruction and WaitForSeconds.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the body at once up to its first yield; the rest in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartByName(methodName, new object[0]);

        Coroutine StartByName(string methodName, object[] args)
        {
            var m = Engine.FindMethod(GetType(), methodName, args.Length);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in routines.ToArray()) if (co.method == methodName) Engine.Stop(co);
        }

        public void StopAllCoroutines() => Engine.StopAll(this);

        /// <summary>Calls the named method (public or private) after time seconds.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time.time + time });

        /// <summary>Drops the pending Invokes of the named method on this behaviour.</summary>
        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
