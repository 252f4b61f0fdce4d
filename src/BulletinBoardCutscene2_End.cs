/*
 * Closes the bulletin board tutorial. It first clears the task hint, then fades while raising the
 * barrier, and respawns the temporary NPC with the player placed below it. When the first dialogue
 * closes, its callback grants two items. A second line follows, then a final fade, then Complete.
 * Complete restores the UI, lowers the barrier and destroys the NPC by name. No field holds the
 * instance, because npc is local to SceneRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
public class BulletinBoardCutscene2_End : Cutscene
{
    [SerializeField] PathDescription luciaLocation;
    [SerializeField] GameObject barrier;


    public override void Complete()
    {
        base.Complete();

        UIHandler.Instance.ShowAllUI(false);
        barrier.SetActive(false);
        SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC("Lucia");
    }

    protected override IEnumerator SceneRoutine()
    {
        // Clears the hint sent by the opening tutorial scene.
        HelpNotification.Instance.DisableNotification((int)HelpNotificationType.Task);
        ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, Continue);
        barrier.SetActive(true);

        yield return WaitForContinue();

        var npc = NPCManager.Instance.InstantiateTemporaryNPC("Lucia", luciaLocation.location, "");
        npc.FacingDirection = Direction.South;
        npc.canInteract = false;

        // Same placement as the opening scene: two units below the NPC, facing north.
        Player.Instance.SetPosition(luciaLocation.location + new Vector2(0, -2));
        Player.Instance.facingDirection = Direction.North;

        yield return new WaitForSeconds(1f);

        DialogueController.Instance.SetDialogueBustVisuals(npc.Bust, npc.NPCName, false);
        DialogueController.Instance.PushDialogue(new DialogueNode()
        {
            dialogueText = new List<string>()
            {
                "I was planning to do these tasks to help out, I even got 5 apples and a fire gem. I'm running short on time though - do you mind taking over for me?",
            }
        }, () =>
        {
            // Items are added inside the callback, so they are granted only when the line is
            // dismissed and before Continue lets the routine move on.
            Player.Instance.Inventory.AddItem(1110, 1, true);
            Player.Instance.Inventory.AddItem(3044, 5, true);
            Continue();
        }, false, false);
        yield return WaitForContinue();

        DialogueController.Instance.PushDialogue(new DialogueNode()
        {
            dialogueText = new List<string>()
            {
                "I've got to run. Don't forget to check this board frequently since there are usually new postings every day. Thanks XX, good luck!",
            }
        }, () => Continue(), true, true);

        yield return WaitForContinue();

        // Final fade. Complete runs once the fade calls Continue.
        ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, Continue);
        yield return WaitForContinue();

        Complete();
    }
}

}
