/*
 * Keeps a blocker in front of the big bridge until the character's "ObtainedWeapon" progress flag
 * is set, and walks the player back when they reach it. SpawnGuard runs on scene load and again
 * whenever Player.OnObtainedWeapon fires, showing stopPlayer only while the flag is unset.
 * StopPlayer pauses the player under the "bigbridge" key, walks them along resetPlayerSpot, shows
 * the guard's line, and releases the pause when that dialogue closes.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using Sirenix.Serialization;

namespace Wish
{
    public class BigBridgeQuestManager : MonoBehaviour, IInitializeOnSceneLoad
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
            Player.OnObtainedWeapon += SpawnGuard;
        }

        private void OnDisable()
        {
            Player.OnObtainedWeapon -= SpawnGuard;
            // Releases the "bigbridge" pause so that a player caught mid-sequence when this object
            // is disabled is not left frozen.
            Player.Instance.RemovePauseObject("bigbridge");
        }

        [Button]
        public void SpawnGuard()
        {
            stopPlayer.SetActive(!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("ObtainedWeapon"));
        }

        public void StopPlayer()
        {
            Player.Instance.AddPauseObject("bigbridge");
            DialogueController.Instance.CancelDialogue(true);
            DOVirtual.DelayedCall(0.5f, () =>
            {
                Player.Instance.SetFullPath(resetPlayerSpot, 4f, () =>
                {
                    Player.Instance.facingDirection = Direction.East;

                    DialogueController.Instance.SetDefaultBox(npcName: "Guard");
                    DialogueController.Instance.PushDialogue(new DialogueNode()
                    {
                        dialogueText = new() { "Sorry, you can't go there without a weapon." },
                    }, () =>
                    {
                        // This close callback is the only place the sequence ends its own pause.
                        Player.Instance.RemovePauseObject("bigbridge");
                    }, true, true);
                });
            });
        }

        public int Order => 80;
    }
}
