/*
 * An NPC whose fixed-step update runs the base update and then polls the R key.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    public class Lynn : NPCAI
    {
        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            Input.GetKeyDown(KeyCode.R);
        }
    }
}
