/*
 * Starts a cutscene once, when the local owner player walks into this trigger and the save state
 * allows it. CheckProgress requires some listed progress flags to be set and others unset, the
 * trigger's own progress and the cutscene's progress to be not yet set, and every listed quest to
 * be complete. On success it sets the trigger's own progress, begins the cutscene and disables the
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

namespace Wish
{
    public class ProgressTrigger : MonoBehaviour
    {
        
        
        public Progress progress;
        public Cutscene cutscene;

        [SerializeField]
        private List<Progress> _progressCompleteTriggers;

        [SerializeField]
        private List<Progress> _progessIncompleteTriggers;

        [SerializeField]
        private List<QuestAsset> _completeQuests;

        private void OnTriggerEnter2D(Collider2D collider)
        {

            // Unity still sends trigger messages to disabled components, so this check is what
            // makes enabled = false stop later triggers.
            if (!isActiveAndEnabled)
            {
                return;
            }

            if(progress) // if there is a progress assigned
            {

                // An assigned progress with a blank ID makes the trigger do nothing.
                if (progress.progressID.IsNullOrWhitespace())
                return;

            }

            if (collider.CompareTag("Player"))
            {
                if (collider.GetComponent<Player>().IsOwner)
                {

                    if (CheckProgress())
                    {
                        if (progress)
                        {
                            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter(progress.progressID, true);
                        }
                        

                        cutscene.Begin();
                        enabled = false;
                        return;
                    }
                }
            }            
        }

        /// <summary>
        /// Returns true if criteria met for cutscene to play
        /// </summary>
        private bool CheckProgress()
        {

            foreach (Progress prog in _progressCompleteTriggers)
            {
                // A flag that was never saved counts as unset, so it fails this list but passes
                // the incomplete list below.
                if(!SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolCharacter(prog.progressID, out bool val) || !val)
                {
                    return false;
                }
            }

            foreach (Progress prog in _progessIncompleteTriggers)
            {
                if (SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolCharacter(prog.progressID, out bool val) && val)
                {
                    return false;
                }
            }

            if(progress && SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolCharacter(progress.progressID, out bool valProgress) && valProgress)
            {
                return false;
            }

            // A cutscene whose own progress is already true is not replayed; cutscene must be
            // assigned, since its Progress is read here.
            if (SingletonBehaviour<GameSave>.Instance.TryGetProgressBoolCharacter(cutscene.Progress.progressID, out bool cutsceneProg) && cutsceneProg)
            {
                return false;
            }

            foreach (QuestAsset asset in _completeQuests)
            {
                if (!Player.Instance.QuestList.HasQuest(asset.name) || !Player.Instance.QuestList.QuestComplete(asset.name))
                {
                    return false;
                }
            }

            return true;
        }

    }
}
