/*
 * Elevator interactable that opens a three-choice dialogue and forwards the player's pick to one
 * of two scene portals. Any open dialogue is cancelled before the prompt is pushed. Choosing up or
 * down calls that portal's Interact(0), while the third choice calls EndInteract, which does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class ApartmentElevator : Entity, IInteractable
    {
        public ScenePortalSpot upPortal;
        public ScenePortalSpot downPortal;

        public void Interact(int interactType)
        {
            DialogueController.Instance.CancelDialogue(false, null, true);
            DialogueController.Instance.SetDefaultBox("");
            DialogueController.Instance.PushDialogue(
                new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "What floor are you going to?"
                    },
                    responses = new Dictionary<int, Response>
                    {
                        {
                            1, new Response
                            {
                                responseText = () => "Up to rooftop farm",
                                action = () =>
                                {
                                    // Travel is delegated entirely to the linked portal's
                                    // Interact; the elevator only picks which portal.
                                    upPortal.Interact(0);
                                }
                            }
                        },
                        {
                            2, new Response
                            {
                                responseText = () => "Down to lobby",
                                action = () =>
                                {
                                    downPortal.Interact(0);
                                }
                            }
                        },
                        {
                            3, new Response
                            {
                                responseText = () => "Nevermind",
                                action = () => { EndInteract(0); }
                            }
                        },
                    }
                }, null, true, false);
        }

        public void EndInteract(int interactType)
        {
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        public InteractionInfo InteractionPoint
        {
            get
            {
                // Prompt anchor is 0.75 right, 1 down and -1 on z from the pivot, plus a unit step
                // along (0, 0.707, -0.707), for a total offset of about (0.75, -0.29, -1.71).
                InteractionInfo info = new InteractionInfo
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(0.75f, -1f, -1f) + new Vector3(0, 0.7071068f, -0.7071068f),
                    interactionText = new List<string>{"Elevator"},
                };
                return info;
            }
        }
    }
}
