using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// Minimal cutscene: the routine waits for one Continue it never calls itself, then completes
    /// and restores the UI.
    /// </summary>
    public class TemplateCutscene : Cutscene
    {
        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
        }
        
        protected override IEnumerator SceneRoutine()
        {
            yield return WaitForContinue();
            Complete();
        }
    }
}
