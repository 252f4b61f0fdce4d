/*
 * Plays the closing scene of a multi-part beach intro. SceneRoutine raises a barrier, spawns a
 * temporary NPC that watches the player, shows one line of dialogue, fades the screen and then
 * calls Complete. Complete undoes that setup: it lowers the barrier, re-enables the listed fish,
 * allows fish spawning again, destroys the NPC and clears WithinMultipartCutscene. OnDisable
 * repeats the main cleanup by NPC name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
public class BeachIntroCutscene2_End : Cutscene
{
    [SerializeField] PathDescription peterLocation;
    [SerializeField] GameObject barrier;

    /// <summary>
    /// Set in SceneRoutine. Complete destroys this instance, so it relies on the routine having
    /// spawned it.
    /// </summary>
    NPCAI peterAI;
    /// <summary>
    /// Complete re-enables every entry without a null check, so each element must be assigned.
    /// </summary>
    public Fish[] fishSetDeactive;

    /// <summary>
    /// Runs on any disable, even if Complete never ran. The manager lookup tolerates a null
    /// instance.
    /// </summary>
    private void OnDisable()
    {
        NPCManager.Instance?.DestroyTemporaryNPC("Peter");
        FishSpawnManager.CanSpawnFish = true;
        WithinMultipartCutscene = false;
    }

    public override void Complete()
    {
        base.Complete();
        barrier.SetActive(false);

        foreach (var fish in fishSetDeactive)
        {
            fish.gameObject.SetActive(true);
        }

        FishSpawnManager.CanSpawnFish = true;

        UIHandler.Instance.ShowAllUI(false);
        NPCManager.Instance.DestroyTemporaryNPC(peterAI);
        WithinMultipartCutscene = false;
    }

    protected override IEnumerator SceneRoutine()
    {
        // Clears the fishing level and XP hints before the scene starts.
        HelpNotification.Instance.DisableNotification((int)HelpNotificationType.FishingLevel);
        HelpNotification.Instance.DisableNotification((int)HelpNotificationType.FishingXP);
        barrier.SetActive(true);
        peterAI = NPCManager.Instance.InstantiateTemporaryNPC("Peter", peterLocation.location, "");
        peterAI.FacingDirection = Direction.West;
        peterAI.canInteract = false;
        peterAI.watchingPlayer = true;

        DialogueController.Instance.SetDialogueBustVisuals(peterAI.Bust, peterAI.NPCName, false);
        DialogueController.Instance.PushDialogue(new DialogueNode()
        {
            dialogueText = new List<string>()
            {
                "Hey, cheers! Not bad for your first cast.[]Keep fishing and you'll have food on your table every night. Come on back to my shop here if you ever want to upgrade that old rod.",
            }
        }, () => Continue(), true);
        yield return WaitForContinue();

        // The routine resumes only when the fade invokes Continue, and Complete then runs inside
        // that callback sequence.
        ScenePortalManager.Instance.ScreenFadeInOut(Color.black, 60, Continue);
        yield return WaitForContinue();

        Complete();
    }
}

}
