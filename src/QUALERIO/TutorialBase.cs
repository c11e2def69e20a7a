/*
 * Shared lifecycle for the tutorial steps. The constructor stores the id and sets up the
 * UITutorial panel, a subclass Start launches its main continuation into _mainCont, and Exit stops
 * that continuation and cleans up once. WaitForUI and WaitForCurUIIsNot are polling helpers that
 * subclasses yield on, checking WorkFlow.I.LevelCache once per update.
 */
using UnityEngine;
using System.Collections;

namespace QUALERIO
{
    public class TutorialBase
    {
        protected Continuation _mainCont;
        protected GameObject _copyGO;
        protected GameObject _3dTutorialGO;
        protected GameObject _tmpGO;
        protected string _id = string.Empty;

        /// <summary>
        /// Set to true by Exit, which then ignores later calls.
        /// </summary>
        public bool IsCompleted { protected set; get; }

        public TutorialBase(string id)
        {
            _id = id;
            // Init is virtual and runs from the constructor, before any subclass constructor body.
            Init();
        }

        protected virtual void Init()
        {
            IsCompleted = false;
            UITutorial.Instance.Init(_id);
            UITutorial.Instance.EnableGrayMask(true,false);
        }

        public virtual void Start()
        {
        }

        public virtual void Exit()
        {
            if (IsCompleted){return;}
            Continuation.ExitContinuation(_mainCont);
            CleanUpOnExit();

            IsCompleted = true;
        }

        protected void CleanUpOnExit()
        {
            UITutorial.Instance.EnableGrayMask(false);
            Utils.DestroyGameObject(_copyGO);
            Utils.DestroyGameObject(_tmpGO);
        }
        
        protected IEnumerator WaitForUI(string id, bool IsWaitAUpdate = false)
        {
            // Polls once per update until LevelCache equals id; with IsWaitAUpdate set, it waits
            // one more update after the match.
            while(WorkFlow.I.LevelCache!= id)
            {
                yield return Continuation.WaitForNextContinuation(GameTimerManager.Instance.WaitForNextUpdate(1));
            }
            if (IsWaitAUpdate)
            {
                yield return Continuation.WaitForNextContinuation(GameTimerManager.Instance.WaitForNextUpdate(1));
            }
        }
        
        protected IEnumerator WaitForCurUIIsNot(string id)
        {
            while (WorkFlow.I.LevelCache == id)
            {
                yield return Continuation.WaitForNextContinuation(GameTimerManager.Instance.WaitForNextUpdate(1));
            }
        }
        
        /// <summary>
        /// Clones target under the tutorial root, at its world position converted into the root's
        /// local space and moved by the offsets.
        /// </summary>
        protected GameObject CopyObject(GameObject target, float offsetX, float offsetY)
        {
            var targetTF = target.transform;
            var tutorialTF = UITutorial.Instance.transform;

            var go = Object.Instantiate(target);
            var tf = go.transform;
            go.SetActive(true);
            // Parented before the transform values are copied, so the target's local scale and
            // rotation apply relative to the tutorial root; the copy is also activated even if the
            // target was inactive.
            tf.parent = tutorialTF;
            tf.localScale = targetTF.localScale;
            tf.localRotation = targetTF.localRotation;
            tf.localPosition = tutorialTF.InverseTransformPoint(targetTF.position) + new Vector3(offsetX, offsetY, 0);
            return go;
        }

    }
}
