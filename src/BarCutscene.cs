using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Controls the bar cutscene, introducing Lucia
    /// </summary>
    public class BarCutscene : Cutscene
    {
        /// <summary>
        /// The path that we will be moving the player in
        /// </summary>
        [SerializeField] private List<PathDescription> _playerPath;

        /// <summary>
        /// The path that we will be moving Lucia in
        /// </summary>
        [SerializeField] private List<PathDescription> _luciaPath;

        /// <summary>
        /// Routine for running the cutscene
        /// </summary>
        protected override IEnumerator SceneRoutine()
        {
            // Lucia exists only for this scene. Complete destroys the instance.
            luciaAI = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia");
            // She is placed on the first path point so her walk starts there, not at the spawn
            // point.
            luciaAI.transform.position = (Vector3)_luciaPath[0].location;
            // Only Lucia's arrival resumes the routine. The player's path has no callback, so the
            // scene never waits on the player.
            luciaAI.SetFullPath(_luciaPath, () => 
            {
                luciaAI.FacingDirection = Direction.East;
                Continue();
            });
            
            Player.Instance.SetPosition(_playerPath[0].location);
            Player.Instance.SetFullPath(_playerPath, 2.5f, null);

            yield return WaitForContinue();

			yield return new WaitForSeconds(1f);

			DialogueController.Instance.SetDialogueBustVisuals(luciaAI.Bust, luciaAI.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    "Hello traveler.",
                    "I am your guide."
                }
            },
	            Continue
            );

            yield return WaitForContinue();

			Complete();

			yield break;
        }

        /// <summary>
        /// Called when cutscene completes
        /// </summary>
        public override void Complete()
        {
            base.Complete();

			DialogueController.Instance.CancelDialogue(true);

			// After the Bar scene loads at this fixed spot, the player is turned south.
			SingletonBehaviour<ScenePortalManager>.Instance.ChangeScene(new Vector2(175.9167f, 97.81644f), "Bar", null, () =>
			{
				Player.Instance.facingDirection = Direction.South;
			});

			// Marks this scene as seen for the current character.
			SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("luciacutscene", true);

			Destroy(luciaAI.gameObject);
		}

        /// <summary>
        /// The npc we are instantiating
        /// </summary>
        private NPCAI luciaAI;
    }
}
