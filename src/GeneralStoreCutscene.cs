/*
 * Plays the player's first visit to the General Store as one coroutine: the player and Emmett walk
 * set paths, Emmett speaks twice, and the scene ends by opening his interaction UI. Each step
 * waits on WaitForContinue, which resumes when a path or dialogue callback calls Continue, so
 * every awaited step must hand Continue to something that finishes. Emmett is made non-interactive
 * at the start and interactive again in Complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class GeneralStoreCutscene : Cutscene
    {
        [SerializeField] private List<PathDescription> playerPath;
        [SerializeField] private List<PathDescription> playerPath2;

        [SerializeField] private List<PathDescription> emmettPath1;
        [SerializeField] private List<PathDescription> emmettPath2;

        [SerializeField] private NPCAI emmett; 

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI(false);
            emmett.FacingDirection = Direction.South;
            emmett.canInteract = true;
        }

        protected override IEnumerator SceneRoutine()
        {
            Player.Instance.SetFullPath(playerPath, 2.75f, Continue);
            // Emmett starts at the first point of his first path, so emmettPath1 must hold at
            // least one entry.
            emmett.transform.position = emmettPath1[0].location;
            emmett.FacingDirection = Direction.West;
            emmett.canInteract = false;
            yield return WaitForContinue();

            Player.Instance.facingDirection = Direction.West;
            
            emmett.SetFullPath(emmettPath1, Continue);
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(emmett.Bust, emmett.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "You've got to be that new neighbor people are talking about! Welcome to the General Store. Oh, wait, one sec."
                }
            }, Continue, true, false);
            yield return WaitForContinue();
            // Emmett's second path is not awaited here; the player turns north after 0.6 seconds
            // and waits 2 more while he walks.
            emmett.SetFullPath(emmettPath2, Continue);

            yield return new WaitForSeconds(0.6f);
            Player.Instance.facingDirection = Direction.North;
            yield return new WaitForSeconds(2f);
            
            
            // The player's callback only sets the facing direction and gives no Continue, so the
            // wait below resumes on the Continue handed to Emmett's second path.
            Player.Instance.SetFullPath(playerPath2, 2.75f, (() =>
            {
                Player.Instance.facingDirection = Direction.North;
            }));
            yield return WaitForContinue();

            emmett.FacingDirection = Direction.South;
            DialogueController.Instance.SetDialogueBustVisuals(emmett.Bust, emmett.NPCName);
            DialogueController.Instance.PushDialogue(new DialogueNode()
            {
                dialogueText = new List<string>()
                {
                    "There we go. Anyway, I'm Emmett. I work here, among other places. Lots of other places...[]It's only until I save up enough to buy my own house, though. But hey, at least I'm never bored.[]I heard people say you're supposed to be a farmer. Well, we sell lots of seeds that could help you get started. Go on now and take a look. I'm not going anywhere 'til 8:00 pm."
                    
                }
            }, Continue, true, false);
            yield return WaitForContinue();

            // Emmett is registered as an interactable before Interact and OpenUI run, and Complete
            // comes last to restore the UI and make him interactive.
            Player.Instance.Interactions.AddInteractable(emmett);
            emmett.Interact(0);
            emmett.OpenUI();
            Complete();
        }
        
    }
}
