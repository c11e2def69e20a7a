// 纯逻辑的 Timer

using System.Collections.Generic;
using UnityEngine;

namespace QUALERIO
{
    public class OneTimeTimer
    {
        /// <summary>
        /// isRunning_ false with countDown_ 0 means finished or cleared; false with time left means
        /// paused.
        /// </summary>
        private bool isRunning_;
        private float countDown_;
        private OneTimeSignal signal_ = new OneTimeSignal();

        public OneTimeTimer()
        {
        }

        public System.Action Start(float duration, System.Action callback)
        {
            isRunning_ = true;
            countDown_ = duration;
            // A timer is meant to hold one callback; an existing one is logged, but Connect is
            // still called for the new one.
            if (!signal_.IsEmpty)
            {
                Debug.LogError("一次性的定时器，回调非空");
            }
            signal_.Connect(callback);
            // The returned action lets a caller cancel without keeping a reference to the timer.
            return () => { Clear(); };
        }

        public void Clear()
        {
            isRunning_ = false;
            countDown_ = 0;
            signal_.Clear();
        }

        // inverted mask of isRunning
        public bool Pause
        {
            get
            {
                return !isRunning_;
            }
            set
            {
                isRunning_ = !value;
            }
        }

        // 返回 true 说明已结束，可以删除
        public bool Update(float delta)
        {
            // A cleared timer reports done, so OneTimeTimerManager removes it at its next Update;
            // a paused one keeps its count down and waits.
            if (!isRunning_) return countDown_ <= 0;

            // With countDown_ at 0.5 and delta at 0.2, the count goes 0.3, 0.1, then -0.1, so the
            // callback fires on the third call and the count is clamped to 0.
            countDown_ -= delta;
            if (countDown_ <= 0)
            {
                isRunning_ = false;
                countDown_ = 0;
                signal_.Call();
                return true;
            }
            return false;
        }
    }


    public class OneTimeTimerManager
    {
        /// <summary>
        /// New timers go to the front, so the back holds the oldest.
        /// </summary>
        private LinkedList<OneTimeTimer> timerList_ = new LinkedList<OneTimeTimer>();
        public OneTimeSignal updateSignal_ = new OneTimeSignal();
        private float scale_ = 1.0f;
        public OneTimeTimerManager()
        {
        }


        /// <summary>
        /// Multiplies Time.deltaTime for all timers; a Scale of 0.5 with a 0.02 s frame advances
        /// them by 0.01, and a Scale of 0 freezes them.
        /// </summary>
        public float Scale
        {
            get
            {
                return scale_;
            }

            set
            {
                scale_ = value;
            }
        }

        /// <summary>
        /// The returned timer can be paused or cleared; the manager drops it once its Update
        /// reports done.
        /// </summary>
        public OneTimeTimer Start(float t, System.Action callback)
        {
            OneTimeTimer timer = new OneTimeTimer();
            timerList_.AddFirst(timer);
            timer.Start(t, callback);
            return timer;
        }

        public void Update()
        {
            // Fires every frame before the timers advance, even when none are running.
            updateSignal_.Call();

            if (timerList_.Count <= 0)
                return;

            // 倒数，从后往前遍历
            float delta = scale_ * Time.deltaTime;
            // Capturing First before the walk means timers that callbacks start this frame are
            // added ahead of it and wait until the next Update.
            var first = timerList_.First;
            var n = timerList_.Last;
            while (n != first)
            {
                if (n.Value.Update(delta))
                {
                    var next = n.Previous;
                    timerList_.Remove(n);
                    n = next;
                }
                else
                {
                    n = n.Previous;
                }
            }
            // The head is handled after the loop because the loop stops on reaching it.
            if (first.Value.Update(delta))
                timerList_.Remove(first);
        }
    }
}
