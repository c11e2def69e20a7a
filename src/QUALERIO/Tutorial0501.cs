/*
 * Tutorial for id 0501. Its constructor sets up the panel, and Start runs Main as the continuation
 * kept in _mainCont. Main exits after Task waits 0.7 game-timer seconds and then for LevelCache to
 * read 0501.
 */
using System.Collections;
using UnityEngine;

namespace QUALERIO
{
    public class Tutorial0501 : TutorialBase
    {
        public Tutorial0501() : base("0501") { }

        public override void Start()
        {
            base.Start();
            _mainCont = Continuation.Start(Main());
        }

        public override void Exit()
        {
            base.Exit();
        }

        IEnumerator Main()
        {
            yield return Continuation.WaitForNextContinuation(Task());
            Exit();
        }

        IEnumerator Task()
        {
            yield return Continuation.WaitForSeconds(0.7f, GameTimerManager.Instance.Mgr);
            yield return Continuation.WaitForNextContinuation(WaitForUI("0501"));
        }
    }
}
