/*
 * Opens the bulletin board tutorial. During a screen fade it raises a barrier, spawns a temporary
 * NPC facing south and places the player just below it facing north. After a one-second pause it
 * shows two dialogue lines, resets a progress flag and sends a task hint. Complete only restores
 * the UI. The barrier and NPC stay in place, and BulletinBoardCutscene2_End later removes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
public class BulletinBoardCutscene1_Start : Cutscene
{
    [SerializeField] PathDescription luciaLocation;
    [SerializeField] GameObject barrier;


    public override void Complete()
    {
        base.Complete();

        UIHandler.Instance.ShowAllUI(false);
    }

    protected override IEnumerator SceneRoutine()
    {
        ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, Continue);
        // The barrier goes up while the fade is still running, before the routine waits.
        barrier.SetActive(true);

        yield return WaitForContinue();

        var npc = NPCManager.Instance.InstantiateTemporaryNPC("Lucia", luciaLocation.location, "");
        npc.FacingDirection = Direction.South;
        npc.canInteract = false;

        // Puts the player two units below the NPC to face it. For example, with the NPC at (10, 5)
        // the player lands at (10, 3).
        Player.Instance.SetPosition(luciaLocation.location + new Vector2(0, -2));
        Player.Instance.facingDirection = Direction.North;

        // Short pause before the dialogue opens.
        yield return new WaitForSeconds(1f);

        DialogueController.Instance.SetDialogueBustVisuals(npc.Bust, npc.NPCName, false);
        DialogueController.Instance.PushDialogue(new DialogueNode()
        {
            dialogueText = new List<string>()
            {
                "Hey XX, come here for a sec!",
                "XX, I'm sure you're busy getting to know the town but I wanted to introduce you to Sun Haven's bulletin board.[]This board is where neighbors come together to help each other. This is where the community really shines![]Oh, and there's two new postings up right now. Why don't you take a look?",
            }
        }, () => Continue(), true);
        yield return WaitForContinue();

        SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("OpenedBulletinBoard", false);
        // This task hint is the one BulletinBoardCutscene2_End disables when it starts.
        HelpNotification.Instance.SendNotification("Open the bulletin board and accept the two tasks.", (int)HelpNotificationType.Task);

        Complete();
    }
}

}
