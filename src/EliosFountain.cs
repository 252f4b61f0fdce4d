/*
 * Grants a one-time mana stat bonus to each character. The first Interact adds manaGain to the
 * Mana stat bonus and sets the character progress flag, and InteractionPoint then reports the
 * fountain as not interactable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class EliosFountain : Entity, IInteractable
    {
        public Progress progress;
        public string interactionText = "Touch the water";
        public int manaGain = 5;

        public void Interact(int interactType)
        {
            // The flag is read before it is set, so repeated touches add nothing: with manaGain 5,
            // the first call adds 5 and every later call only sets the flag to true again.
            if (!GameSave.Instance.GetProgressBoolCharacter(progress.progressID))
            {
                //increase mana by manaGain
                GameSave.Instance.CurrentSave.characterData.AddStatBonus(StatType.Mana, manaGain);
            }

            GameSave.Instance.SetProgressBoolCharacter(progress.progressID, true);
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
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = graphics.position + new Vector3(3.5f, -5f / 1000, -5f / 1000) + new Vector3(0, 0.5f * Mathf.Sqrt(2), -0.5f * Mathf.Sqrt(2)),
                    interactionText = new System.Collections.Generic.List<string>() { interactionText },
                    canInteract = !GameSave.Instance.GetProgressBoolCharacter(progress.progressID),
                };
            }
        }
    }
}
