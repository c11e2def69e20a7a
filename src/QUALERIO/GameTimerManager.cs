/*
 * Provides a lazily created, scene-persistent object that drives a OneTimeTimerManager from
 * Unity's Update, plus a coroutine helper that waits a given number of those updates.
 */
using System.Collections;
using UnityEngine;

namespace QUALERIO
{
    public class GameTimerManager : MonoBehaviour
    {
        static public GameTimerManager Instance
        {
            get
            {
                // The first access creates the host GameObject, so no scene setup is needed.
                if (null == _instance)
                {
                    var go = new GameObject();
                    go.name = "GameTimerManager";
                    _instance = go.AddComponent<GameTimerManager>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        void Update()
        {
            _mgr.Update();
        }

        public OneTimeTimerManager Mgr
        {
            get
            {
                return _mgr;
            }
        }

        // 等到后面第 n (>=1) 次 update
        public IEnumerator WaitForNextUpdate(int n = 1)
        {
            while (true)
            {
                yield return Continuation.WaitForSignal(_mgr.updateSignal_);
                // The wait comes before the check, so an n of 0 or less still waits one update,
                // and n = 3 waits three.
                if (--n <= 0) break;
            }
        }
        static private GameTimerManager _instance = null;
        private OneTimeTimerManager _mgr = new OneTimeTimerManager();
    }

}
