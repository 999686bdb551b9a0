// Stand-in for Unity's coroutines and yield instructions (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _time;
        private float _until = -1;

        public WaitForSecondsRealtime(float time)
        {
            _time = time;
        }

        /// <summary>The wait starts when first asked and starts again after it ends, so one instance can be yielded again.</summary>
        public override bool keepWaiting
        {
            get
            {
                if (_until < 0)
                {
                    // Unity's class measures this wait with Time.realtimeSinceStartup rather than
                    // Time.unscaledTime.
                    _until = Time.unscaledTime + _time;
                }
                if (Time.unscaledTime < _until)
                {
                    return true;
                }
                _until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: a stack of nested enumerators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private float _waitUntil;
        internal bool done;
        internal int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        /// <summary>Whether it waits for the end of the frame rather than the next frame.</summary>
        internal bool AtEndOfFrame
        {
            get { return _wait is WaitForEndOfFrame; }
        }

        internal void Stop()
        {
            done = true;
            _owner.coroutines.Remove(this);
        }

        private bool Ready()
        {
            switch (_wait)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= _waitUntil;
                case CustomYieldInstruction c:
                    return !c.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine co:
                    return co.done;
                default:
                    return true;
            }
        }

        /// <summary>Runs the coroutine up to its next yield, when what it waits for is over.</summary>
        internal void Step()
        {
            if (done || !Ready())
            {
                return;
            }
            _wait = null;
            lastFrame = Time.frameCount;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    _waitUntil = Time.time + w.seconds;
                }
                else if (y is WaitForSecondsRealtime r)
                {
                    // Its wait starts as it is yielded.
                    _ = r.keepWaiting;
                }
                _wait = y is YieldInstruction || y is CustomYieldInstruction ? y : null;
                return;
            }
            Stop();
        }
    }
}
