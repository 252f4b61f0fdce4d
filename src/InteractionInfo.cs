using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// What an interactable offers the player: the object, the point the prompt is shown at, one
    /// prompt text per interaction, and whether it can be used now.
    /// </summary>
    public class InteractionInfo
    {
        public Transform transform;
        public Vector3 interactionPoint;
        public List<string> interactionText;
        public bool canInteract = true;
        public InteractionType interactionType = InteractionType.HitboxOnly;
    }
}
