/*
 * Lock that opens the MineGate of the current mine tier through a dialogue. Interact shows either
 * an "already unlocked" line or up to three responses: the tier key, which unlocks permanently,
 * the item named in rustyKeyName, which sets the temporary flag, and Close. Each unlock consumes
 * one key, grants Mining EXP and sets a world progress flag. OnSetProgressBoolWorld opens the gate
 * whenever either flag turns true, including when it is set elsewhere. Initialize picks the tier's
 * key, and the interacting flag blocks repeat interactions until EndInteract runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class MineLock : Entity, IInteractable, IInitializeOnSceneLoad
    {
        [SerializeField] private ItemData requiredKey;

        [SerializeField] private MineGate mineGate;

        private bool interacting = false;

        /// <summary>
        /// Subscribed only while enabled, so a disabled lock ignores progress changes.
        /// </summary>
        private void OnEnable()
        {
            GameSave.onSetProgressBoolWorld += OnSetProgressBoolWorld;
        }

        private void OnDisable()
        {
            GameSave.onSetProgressBoolWorld -= OnSetProgressBoolWorld;
        }

        private void OnSetProgressBoolWorld(string progress, bool value)
        {
            // Does nothing when no mine generator exists, since the flag names depend on its tier.
            if (!MineGenerator2.Instance) return;
            if (progress.Equals("minesUnlockTemp" + MineGenerator2.Instance.tier))
            {
                // Only a true value opens the gate; setting a flag to false never closes it here.
                if (value) mineGate.Open();
            }
            if (progress.Equals("minesUnlock" + MineGenerator2.Instance.tier))
            {
                if (value) mineGate.Open();
            }
        }

        public void Interact(int interactType)
        {
            // Stays true until EndInteract, so repeated Interact calls in between do nothing.
            if (interacting) return;
            interacting = true;
            DialogueController.Instance.CancelDialogue(false, null, true);
            DialogueController.Instance.SetDefaultBox("");
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("minesUnlock" + MineGenerator2.Instance.tier)
                || SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("minesUnlockTemp" + MineGenerator2.Instance.tier))
            {
                DialogueController.Instance.PushDialogue(
                   new DialogueNode
                   {
                       dialogueText = new() { "It looks like this lock already has a key in it." }
                   }, null, true, false);
            }
            else
            {
                Dictionary<int, Response> responses = new Dictionary<int, Response>();
                // The permanent-key response appears only if the player holds requiredKey. For
                // tiers outside 1–25, that is whatever key Initialize left from serialization.
                if (Player.Instance.Inventory.HasEnough(requiredKey.id))
                {
                    bool unlockCurrentMine = false;
                    // Tier 1 has no prerequisite. Any other tier needs the previous tier's
                    // permanent flag; for example, tier 7 checks "minesUnlock6", and a temporary
                    // unlock of tier 6 does not count.
                    if (MineGenerator2.Instance.tier == 1)
                    {
                        unlockCurrentMine = true;
                    }
                    else if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("minesUnlock" + (MineGenerator2.Instance.tier - 1)))
                    {
                        unlockCurrentMine = true;
                    }
                    string response = "Use " + requiredKey.FormattedName + ".";
                    if (!unlockCurrentMine)
                    {
                        response += " (requires previous mines to be unlocked)";
                    }
                    // When the prerequisite is missing, the response is still listed with the note
                    // appended but is disabled.
                    responses.Add(1,
                      new Response()
                      {
                          responseText = () => 
                          { 
                              return response; 
                          },
                          action = UnlockWithActualKey,
                          enabled = unlockCurrentMine
                      });
                }
                // The name is looked up even without the item, because the dialogue text below
                // uses it.
                string rustyKeyName = ItemDatabase.GetItemData(1250).FormattedName;
                if (Player.Instance.Inventory.HasEnough(1250))
                {
                    responses.Add(2,
                      new Response()
                      {
                          responseText = () => { return "Use " + rustyKeyName + "."; },
                          action = UnlockWithRustyKey
                      });
                }

                // Close has no action; the dialogue's own handling ends the interaction.
                responses.Add(3,
                     new Response()
                     {
                         responseText = () => { return "Close"; },
                     });

                DialogueController.Instance.PushDialogue(
                    new DialogueNode
                    {
                        dialogueText = new() { "Insert a " + rustyKeyName + " key to unlock for this day only. Insert a " + requiredKey.FormattedName + " to unlock permanently." },
                        responses = responses.Count > 0 ? responses : null,
                    }
                    , null, true, false);
            }
        }

        public void EndInteract(int interactType)
        {
            DialogueController.Instance.CancelDialogue(true, null, true);
            interacting = false;
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        public Transform Transform => transform;

        /// <summary>
        /// The offsets sum to (4, 1.0556602, -1.0656602) from the lock's position.
        /// </summary>
        public InteractionInfo InteractionPoint => new InteractionInfo 
        { 
            transform = transform, 
            interactionPoint = transform.position + new Vector3(4f, -0.005f, -0.005f) + new Vector3(0f, 1.0606602f, -1.0606602f), 
            interactionText = new() { "Unlock" } 
        };

        private void UnlockWithRustyKey()
        {
            // The flag check keeps a second use from consuming another key; EndInteract still runs
            // either way.
            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("minesUnlockTemp" + MineGenerator2.Instance.tier))
            {
                mineGate.Open();
                Player.Instance.AddEXP(ProfessionType.Mining, 15f);
                Player.Instance.Inventory.RemoveItem(1250, 1);
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("minesUnlockTemp" + MineGenerator2.Instance.tier, true);
            }
            EndInteract(0);
        }

        private void UnlockWithActualKey()
        {
            if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("minesUnlock" + MineGenerator2.Instance.tier))
            {
                mineGate.Open();
                // The permanent unlock grants 25 Mining EXP versus 15 for the temporary one, and
                // consumes the tier key instead.
                Player.Instance.AddEXP(ProfessionType.Mining, 25f);
                Player.Instance.Inventory.RemoveItem(requiredKey.id, 1);
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolWorld("minesUnlock" + MineGenerator2.Instance.tier, true);
            }
            EndInteract(0);
        }

        /// <summary>
        /// Tiers map to keys in bands of five: 1–5 use 1251, 6–10 use 1252, and so on up to 21–25
        /// using 1255. For example, tier 12 uses 1253. Any other tier keeps the serialized key.
        /// </summary>
        public void Initialize()
        {
            if (!MineGenerator2.Instance) return;
            switch (MineGenerator2.Instance.tier)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    requiredKey = ItemDatabase.GetItemData(1251);
                    break;
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    requiredKey = ItemDatabase.GetItemData(1252);
                    break;
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    requiredKey = ItemDatabase.GetItemData(1253);
                    break;
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                    requiredKey = ItemDatabase.GetItemData(1254);
                    break;
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    requiredKey = ItemDatabase.GetItemData(1255);
                    break;
                default:
                    break;
            }
        }

        public int Order => 10000;
    }
}
