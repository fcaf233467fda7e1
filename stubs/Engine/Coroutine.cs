// Plain stand-in for the engine that lets the scripts run, written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the things a coroutine may yield to wait.</summary>
    public class YieldInstruction { }

    /// <summary>A running coroutine: its stack of nested routines and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _frame;
        internal double _due;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary>Waits until the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Waits the given seconds of unscaled time: the coroutine runs it as a nested routine that holds while the time lasts.</summary>
    public class WaitForSecondsRealtime : IEnumerator
    {
        readonly float _seconds;
        double _until = -1;

        public WaitForSecondsRealtime(float time) { _seconds = time; }

        public object Current => null;

        public bool MoveNext()
        {
            if (_until < 0) _until = Time._unscaledTime + _seconds;
            bool wait = Time._unscaledTime < _until - 1e-6;
            if (!wait) _until = -1;
            return wait;
        }

        public void Reset() { _until = -1; }
    }
}
