/*
 * While the player holds "TheSunDragonsProtection2Quest", scene load spawns a temporary Lucia at a
 * fixed spot in "DragonsMeet", facing west, with dialogue overridden to send the player to Elios.
 * Disabling this object destroys her.
 */
using UnityEngine;
using DG.Tweening;

namespace Wish
{
    public class DragonsMeetQuestManager : MonoBehaviour, IInitializeOnSceneLoad
    {
        /// <summary>
        /// Stays null when the quest is absent, which OnDisable checks before destroying.
        /// </summary>
        private NPCAI lucia;

        void OnDisable()
        {
            if(lucia)
            {
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(lucia);
            }
        }

        public void Initialize()
        {
            SpawnLucia();
        }

        public int Order => 1000;

        private void SpawnLucia()
        {
            if (Player.Instance.QuestList.HasQuest("TheSunDragonsProtection2Quest"))
            {
                lucia = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia", new Vector3(116f, 87.85802f, 0f));

                lucia.FacingDirection = Direction.West;
                lucia.Scene = "DragonsMeet";
                lucia.OverrideDialogue(new DialogueNode() { dialogueText = new() { "Go speak with Elios." } });
            }
        }
    }
}
