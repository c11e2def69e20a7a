/*
 * Provides callback lists that fire once per connection. Call runs every connected callback and
 * leaves the list empty until new ones connect. Versions exist for zero to four arguments, all
 * with the same Connect, Remove, IsEmpty, Clear and Call. Call copies the combined delegate and
 * clears the field before invoking it. A callback that connects again during Call is therefore
 * kept for the next Call, not run now.
 */
using System;

namespace QUALERIO
{
    public class OneTimeSignal
    {
        /// <summary>
        /// A multicast delegate in which null means nothing is connected.
        /// </summary>
        private Action callback_;

        public OneTimeSignal() { }

        public void Connect(Action callback)
        {
            // Connecting the same delegate twice makes it run twice on the next Call.
            callback_ += callback;
        }

        public void Remove(Action callback)
        {
            // Removes the last matching occurrence; removing a callback that is not connected does
            // nothing.
            callback_ -= callback;
        }

        public bool IsEmpty
        {
            get { return callback_ == null; }
        }

        public void Clear()
        {
            callback_ = null;
        }

        public void Call()
        {
            // Calling an empty signal does nothing.
            if (callback_ == null) return;
            Action func = callback_;
            // Clearing before invoking means that if one callback throws, the signal is still
            // emptied and the callbacks after it in the list never run.
            callback_ = null;
            func();
        }
    }

    public class OneTimeSignal<T>
    {
        private Action<T> callback_;

        public OneTimeSignal() { }

        public void Connect(Action<T> callback)
        {
            callback_ += callback;
        }

        public void Remove(Action<T> callback)
        {
            callback_ -= callback;
        }

        public bool IsEmpty
        {
            get { return callback_ == null; }
        }

        public void Clear()
        {
            callback_ = null;
        }

        public void Call(T t)
        {
            if (callback_ == null) return;
            Action<T> func = callback_;
            // Same clear-then-invoke order as the parameterless Call, with t passed to each
            // callback.
            callback_ = null;
            func(t);
        }
    }

    public class OneTimeSignal<T1, T2>
    {
        private Action<T1, T2> callback_;

        public OneTimeSignal() { }

        public void Connect(Action<T1, T2> callback)
        {
            callback_ += callback;
        }

        public void Remove(Action<T1, T2> callback)
        {
            callback_ -= callback;
        }

        public bool IsEmpty
        {
            get { return callback_ == null; }
        }

        public void Clear()
        {
            callback_ = null;
        }

        public void Call(T1 t1, T2 t2)
        {
            if (callback_ == null) return;
            Action<T1, T2> func = callback_;
            // Same clear-then-invoke order, so callbacks connected during this call wait for the
            // next one.
            callback_ = null;
            func(t1, t2);
        }
    }

    public class OneTimeSignal<T1, T2, T3>
    {
        private Action<T1, T2, T3> callback_;

        public OneTimeSignal() { }

        public void Connect(Action<T1, T2, T3> callback)
        {
            callback_ += callback;
        }

        public void Remove(Action<T1, T2, T3> callback)
        {
            callback_ -= callback;
        }

        public bool IsEmpty
        {
            get { return callback_ == null; }
        }

        public void Clear()
        {
            callback_ = null;
        }

        public void Call(T1 t1, T2 t2, T3 t3)
        {
            if (callback_ == null) return;
            Action<T1, T2, T3> func = callback_;
            // Each callback receives the same three arguments in connection order.
            callback_ = null;
            func(t1, t2, t3);
        }
    }

    public class OneTimeSignal<T1, T2, T3, T4>
    {
        private Action<T1, T2, T3, T4> callback_;

        public OneTimeSignal() { }

        public void Connect(Action<T1, T2, T3, T4> callback)
        {
            callback_ += callback;
        }

        public void Remove(Action<T1, T2, T3, T4> callback)
        {
            callback_ -= callback;
        }

        public bool IsEmpty
        {
            get { return callback_ == null; }
        }

        public void Clear()
        {
            callback_ = null;
        }

        public void Call(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            if (callback_ == null) return;
            Action<T1, T2, T3, T4> func = callback_;
            // The four arguments go to every callback, and the list is emptied first.
            callback_ = null;
            func(t1, t2, t3, t4);
        }
    }
}
