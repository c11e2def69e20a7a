// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the Quick components fire their events from the
// console's tap and drag, only while enabled; the static settings are kept.
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// Only the screen point is kept here; the library's Gesture also carries more, such as the
    /// finger index and the movement since the last frame.
    /// </summary>
    public class Gesture
    {
        /// <summary>The finger's screen point.</summary>
        public Vector2 position;
    }

    public class EasyTouch
    {
        public enum DoubleTapDetection { BySystem, ByTime }

        internal static bool enable2FingersGesture = true;
        internal static float longTapTime = 1, doubleTapTime = 0.3f;
        internal static DoubleTapDetection doubleTapDetection;

        public static void SetEnable2FingersGesture(bool enable) { enable2FingersGesture = enable; }
        public static void SetLongTapTime(float time) { longTapTime = time; }
        public static void SetDoubleTapMethod(DoubleTapDetection detection) { doubleTapDetection = detection; }
        public static void SetDoubleTapTime(float time) { doubleTapTime = time; }
    }

    public class QuickBase : MonoBehaviour
    {
        public bool isMultiTouch;
        public bool is2Finger;
    }

    public class QuickTouch : QuickBase
    {
        public class OnTouch : UnityEvent<Gesture> { }
        public OnTouch onTouch;
    }

    public class QuickTap : QuickBase
    {
        public class OnTap : UnityEvent<Gesture> { }
        public OnTap onTap;
    }

    public class QuickLongTap : QuickBase { }

    public class QuickDrag : QuickBase
    {
        public class OnDragStart : UnityEvent<Gesture> { }
        public class OnDrag : UnityEvent<Gesture> { }
        public class OnDragEnd : UnityEvent<Gesture> { }
        public OnDragStart onDragStart;
        public OnDrag onDrag;
        public OnDragEnd onDragEnd;
        public bool isDragMoveObject = true;
    }
}
