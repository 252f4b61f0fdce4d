/*
 * Stages the meeting with Cordelia, Darius and Xyla. It spawns them as temporary NPCs through
 * NPCManager, walks them along inspector-set paths and voices them in a fixed dialogue sequence.
 * Partway through, the game changes to "Withergatecastletransition", and at the end it changes
 * back to "Withergate". SceneRoutine pauses at WaitForContinue until a path or scene-change
 * callback calls Continue. Complete destroys the three NPCs, restores the UI, moves quest 4 on to
 * quest 5 and sets three character progress flags. OnDisable also asks the manager to destroy the
 * NPCs, so they are cleared if the cutscene stops early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class JourneyToWithergateCutscene4 : Cutscene
    {
        /// <summary>
        /// Each list is indexed at 0 in SceneRoutine, either as a spawn point or as a scene-change
        /// target, so each must hold at least one point; the exception is cordeliaPath3, which is
        /// only walked.
        /// </summary>
        [SerializeField] private List<PathDescription> cordeliaPath1;
        [SerializeField] private List<PathDescription> cordeliaPath2;
        [SerializeField] private List<PathDescription> cordeliaPath3;
        [SerializeField] private List<PathDescription> playerPath1;
        [SerializeField] private List<PathDescription> playerPath2;
        [SerializeField] private List<PathDescription> dariusPath1;
        [SerializeField] private List<PathDescription> xylaPath1;

        /// <summary>
        /// Assigned in SceneRoutine. darius and xyla are spawned only after the scene change, so
        /// they can still be unassigned if OnDisable runs earlier.
        /// </summary>
        private NPCAI cordelia;
        private NPCAI darius;
        private NPCAI xyla;

        private void OnDisable()
        {
            // The null-conditional skips the call when no NPCManager instance exists, for example
            // during shutdown.
            SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(cordelia);
            SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(darius);
            SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(xyla);
        }

        public override void Complete()
        {
            base.Complete();
            UIHandler.Instance.ShowAllUI();
            // Unlike OnDisable, these calls assume the manager instance exists.
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(cordelia);
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(darius);
            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(xyla);

            Player.Instance.QuestList.CompleteQuest("JourneyToWithergate4Quest");
            Player.Instance.QuestList.StartQuest("JourneyToWithergate5Quest");
            // All three flags are set whatever the player chose in the dialogue.
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToCordelia");
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToXyla");
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("TalkedToDarius");
        }

        protected override IEnumerator SceneRoutine()
        {
            // Cordelia appears at the start of her first path but stays still until the player
            // finishes playerPath1 and is turned north.
            cordelia = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Cordelia", cordeliaPath1[0].location);

            Player.Instance.SetFullPath(playerPath1, 4f, () =>
            {
                Continue();
                Player.Instance.facingDirection = Direction.North;
            }
            );

            yield return WaitForContinue();
            // A second wait, this time until Cordelia reaches the end of her first path.
            cordelia.SetFullPath(cordeliaPath1, () => Continue());
            yield return WaitForContinue();

            DialogueController.Instance.SetDialogueBustVisuals(cordelia.Bust, cordelia.NPCName);
            yield return DialogueSingleNoResponse("Ew, an outsider coming in through the sewer. How vulgar.[]It's your unlucky day. My name is Cordelia, and I hold a seat on the Demon King's royal council. As it happens, I'm on my way to see the prince right this moment. I'm sure he'll be thrilled to meet you.", true);

            // The player lands at playerPath2[0]. One callback resumes the routine; the other
            // moves Cordelia to the start of her second path and sets her Scene to the new scene
            // name.
            ScenePortalManager.Instance.ChangeScene(playerPath2[0].location, "Withergatecastletransition", null, () => Continue(), () =>
            {
                cordelia.transform.position = (Vector3)cordeliaPath2[0].location;
                cordelia.Scene = "Withergatecastletransition";
            }, true);

            yield return WaitForContinue();


            // Darius and Xyla are spawned only after the scene change, at the starts of their
            // paths.
            darius = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Darius", dariusPath1[0].location);
            xyla = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Xyla", xylaPath1[0].location);
            // The player has no completion callback here; the routine instead resumes when Darius
            // finishes his path. Cordelia turns west when she arrives.
            Player.Instance.SetFullPath(playerPath2, cordelia._pathMoveSpeed);
            cordelia.SetFullPath(cordeliaPath2, () => cordelia.FacingDirection = Direction.West);
            darius.SetFullPath(dariusPath1, () => Continue());
            // Xyla sets off one second after the others.
            yield return new WaitForSeconds(1f);
            xyla.SetFullPath(xylaPath1);

            yield return WaitForContinue();

            // Every speaker change resets the bust before the line. The calls for Darius and Xyla
            // pass _bustOffset; the calls for Cordelia use the overload without it.
            DialogueController.Instance.SetDialogueBustVisuals(darius.Bust, darius._bustOffset, darius.NPCName);
            yield return DialogueSingleNoResponse("What's this? Did you catch something for dinner?");

            DialogueController.Instance.SetDialogueBustVisuals(cordelia.Bust, cordelia.NPCName);
            yield return DialogueSingleNoResponse("I found this intruder sneaking in through the sewer system.");
            
            DialogueController.Instance.SetDialogueBustVisuals(darius.Bust, darius._bustOffset, darius.NPCName);
            yield return DialogueSingleNoResponse("The sewer, you said? So old Charon is still repaying his debt. Good to know.[]Cordelia, I believe there's a matter at the pet shop that requires your attention. You go ahead. Xyla and I will handle this.");
            
            DialogueController.Instance.SetDialogueBustVisuals(cordelia.Bust, cordelia.NPCName);
            yield return DialogueSingleNoResponse("Yes, Prince Darius.", true);

            // Cordelia walks off, and the dialogue resumes after 1.75 seconds without waiting for
            // her path to end.
            cordelia.SetFullPath(cordeliaPath3);
            yield return new WaitForSeconds(1.75f);

            DialogueController.Instance.SetDialogueBustVisuals(darius.Bust, darius._bustOffset, darius.NPCName);
            yield return DialogueSingleNoResponse("Don't think yourself too clever just because you found your way through the sewers like a rat.");
            
            DialogueController.Instance.SetDialogueBustVisuals(xyla.Bust, xyla._bustOffset, xyla.NPCName);
            yield return DialogueSingleNoResponse("Didn't Cordelia block that entrance off with a fog spell?");

            DialogueController.Instance.SetDialogueBustVisuals(darius.Bust, darius._bustOffset, darius.NPCName);
            yield return DialogueSingleNoResponse("The intruder seems to have gotten past it. The problem with confusion spells is that they rely on the subject having brains.");

            DialogueController.Instance.SetDialogueBustVisuals(xyla.Bust, xyla._bustOffset, xyla.NPCName);
            yield return DialogueSingleNoResponse("I told King Minos the sewer was a weak spot... You should talk to your daddy, Darius.");

            
            // Set by the choice actions. Choosing 1 plays an extra threat whose only choice sets
            // it back to 0. Both branches then meet at the same next line, so option only decides
            // whether that exchange plays.
            int option = 0;

            DialogueController.Instance.SetDialogueBustVisuals(darius.Bust, darius._bustOffset, darius.NPCName);
            yield return DialogueSingle("It's irrelevant now.[]What are you here for, outsider?", new List<(string, UnityEngine.Events.UnityAction)>()
            {
                ("I need to speak with Dynus.", () => option = 0),
                ("It's none of your business.", () => option = 1),
            });

            if (option == 1)
            {
                yield return DialogueSingle("You don't seem to understand the situation here. You're in OUR custody. If you don't answer my question, you will spend the next few years in a moldy jail cell before I decide to ask again.", new List<(string, UnityEngine.Events.UnityAction)>()
                {
                    ("I need to speak with Dynus.", () => option = 0),
                });
            }

            yield return DialogueSingleNoResponse("The Moon Dragon? You think you can break into our city and waltz right up to Dynus, just like that? You've got some nerve for a little rat!");
            yield return DialogueSingleNoResponse("Anyone seeking audience with the Moon Dragon must be granted permission by the king.[]Unfortunately for you, he won't waste time with worthless tourists. King Minos only speaks to his citizens.");

            DialogueController.Instance.SetDialogueBustVisuals(xyla.Bust, xyla._bustOffset, xyla.NPCName);
            yield return DialogueSingleNoResponse("That's right, outsider. You want to talk to the king? You better start looking for a home here![]Actually, I think the apartment building down the road has vacancies.");

            DialogueController.Instance.SetDialogueBustVisuals(darius.Bust, darius._bustOffset, darius.NPCName);
            yield return DialogueSingleNoResponse("I wasn't going to tell that to the outsider, Xyla, but since you seem to want a sewer rat for a neighbor... yes, I believe the apartment building does have one room available.", true);

            DialogueController.Instance.SetDialogueBustVisuals(xyla.Bust, xyla._bustOffset, xyla.NPCName);
            yield return DialogueSingleNoResponse("It's not like they can get an apartment there anyway. Mine cost me a whole 500 tickets! And I'm guessing the outsider isn't <i>exactly</i> rich in Withergate tickets.");

            DialogueController.Instance.SetDialogueBustVisuals(darius.Bust, darius._bustOffset, darius.NPCName);
            yield return DialogueSingleNoResponse("That's enough Xyla. Let's leave our unwelcome guest. They're no threat to us. Guards, escort them back to the sewer they crawled out of.");

            DialogueController.Instance.SetDialogueBustVisuals(xyla.Bust, xyla._bustOffset, xyla.NPCName);
            yield return DialogueSingleNoResponse("Catch you later, sewer rat!", true);

            // Returns the player to Withergate at the first point of playerPath1, and the routine
            // waits for the change before completing.
            ScenePortalManager.Instance.ChangeScene(playerPath1[0].location, "Withergate", () => Continue(), null, null, true);
            yield return WaitForContinue();
            Complete();
        }
    }
}
