/*
 * Blocks the wheat field path until the character has a weapon. The blocker is re-checked on scene
 * load and whenever Player.OnObtainedWeapon fires. When stopped, the player is paused, walked back
 * along resetPlayerSpot after an unscaled half-second delay, and shown a guard line whose close
 * lifts the "wheatfield" pause. OnDisable unsubscribes and clears that pause.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class WheatFieldQuestManager : MonoBehaviour, IInitializeOnSceneLoad
    {
        [SerializeField]
        private List<PathDescription> resetPlayerSpot;
        [SerializeField]
        private GameObject stopPlayer;

        public void Initialize()
        {
            SpawnGuard();
        }

        private void OnEnable()
        {
            // Re-runs the check when a weapon is obtained, so the blocker drops without reloading
            // the scene.
            Player.OnObtainedWeapon = (UnityAction)Delegate.Combine(Player.OnObtainedWeapon, new UnityAction(SpawnGuard));
        }

        private void OnDisable()
        {
            Player.OnObtainedWeapon = (UnityAction)Delegate.Remove(Player.OnObtainedWeapon, new UnityAction(SpawnGuard));
            // Clears the pause in case disabling interrupts a StopPlayer sequence.
            Player.Instance.RemovePauseObject("wheatfield");
        }

        public void SpawnGuard()
        {
            // Driven by the ObtainedWeapon character progress flag.
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("ObtainedWeapon"))
                stopPlayer.SetActive(false);
            else
                stopPlayer.SetActive(true);
        }

        public void StopPlayer()
        {
            // The "wheatfield" key must match the removals in the dialogue callback and in
            // OnDisable.
            Player.Instance.AddPauseObject("wheatfield");
            DialogueController.Instance.CancelDialogue(true, null, true);
            // DOTween's DelayedCall with ignoreTimeScale true waits 0.5 seconds of unscaled time.
            DOVirtual.DelayedCall(0.5f, delegate
            {
                Player.Instance.SetFullPath(resetPlayerSpot, 4f, delegate
                {
                    // The player faces west before the guard speaks.
                    Player.Instance.facingDirection = Direction.West;
                    DialogueController.Instance.SetDefaultBox("Guard");
                    DialogueController.Instance.PushDialogue(new DialogueNode
                    {
                        dialogueText = new List<string>
                        {
                            "Sorry, you can't go there without a weapon."
                        }
                    }, () => Player.Instance.RemovePauseObject("wheatfield"), true, true);
                });
            }, true);
        }

        /// <summary>
        /// Reports 80 through IInitializeOnSceneLoad, the same as the town manager.
        /// </summary>
        public int Order => 80;
    }
}
