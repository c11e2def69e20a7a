using System;
using System.Collections;

namespace QUALERIO
{
    /// <summary>
    /// Runs an enumerator step by step: each step yields a wait, and the continuation resumes when that
    /// wait ends (a child continuation finishing, a timer firing, a signal being called).
    /// </summary>
    public class Continuation
    {
        /// <summary>
        /// What a continuation's enumerator yields: Begin arranges the resume and gives back how to
        /// cancel it.
        /// </summary>
        public class Wait
        {
            internal Func<Continuation, Action> Begin;
        }

        private IEnumerator _routine;
        private Continuation _parent;
        private Continuation _child;
        private Action _cancel;
        private int _step;

        public bool IsFinished { get; private set; }

        private Continuation(IEnumerator routine)
        {
            _routine = routine;
        }

        /// <summary>
        /// Runs the enumerator at once up to its first wait.
        /// </summary>
        public static Continuation Start(IEnumerator routine)
        {
            var c = new Continuation(routine);
            c.Resume();
            return c;
        }

        private void Resume()
        {
            if (IsFinished) return;
            int step = ++_step;
            _cancel = null;
            _child = null;
            if (!_routine.MoveNext())
            {
                if (IsFinished) return;
                IsFinished = true;
                if (_parent != null) _parent.Resume();
                return;
            }
            var wait = _routine.Current as Wait;
            if (IsFinished || wait == null) return;
            var cancel = wait.Begin(this);
            if (step == _step) _cancel = cancel;
        }

        public static Wait WaitForNextContinuation(IEnumerator routine)
        {
            return new Wait
            {
                Begin = c =>
                {
                    c._child = new Continuation(routine) { _parent = c };
                    c._child.Resume();
                    return null;
                }
            };
        }

        public static Wait WaitForSeconds(float seconds, OneTimeTimerManager mgr)
        {
            return new Wait
            {
                Begin = c =>
                {
                    var timer = mgr.Start(seconds, c.Resume);
                    return timer.Clear;
                }
            };
        }

        public static Wait WaitForSignal(OneTimeSignal signal)
        {
            return new Wait
            {
                Begin = c =>
                {
                    Action resume = c.Resume;
                    signal.Connect(resume);
                    return () => signal.Remove(resume);
                }
            };
        }

        /// <summary>
        /// Stops c and the child it waits on; a null c is ignored.
        /// </summary>
        public static void ExitContinuation(Continuation c)
        {
            if (c == null || c.IsFinished) return;
            c.IsFinished = true;
            if (c._cancel != null) c._cancel();
            ExitContinuation(c._child);
        }
    }
}
