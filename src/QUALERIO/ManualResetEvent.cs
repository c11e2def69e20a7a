namespace QUALERIO
{
    // 类似 C# 的 ManualResetEvent, 手动控制是否触发
    // 当 IsSet 为 false 时，Signal 会缓冲回调
    //       对于一个未 set 的 MRE, 当为假时表示尚未回调, 当为真表示收到一次回调
    // 当 IsSet 为 true 时，Signal 会立即回调
    //       对于一个已经 set 的 MRE, 当为假时表示取消回调, 当为真表示立即回调
    public class ManualResetEvent
    {
        public ManualResetEvent(bool set=false)
        {
            set_ = set;
        }

        // true 时自动回调
        public bool IsSet
        {
            get
            {
                return set_;
            }

            // Every assignment of true calls the signal, even when already set; assigning false
            // never calls it.
            set
            {
                set_ = value;
                if (value)
                {
                    signal_.Call();
                }
            }
        }

        public OneTimeSignal Signal
        {
            get
            {
                return signal_;
            }
        }

        private bool set_;
        private OneTimeSignal signal_ = new OneTimeSignal();
    }
}
