/*
 * After each frame, moves the object to one unit above the player's graphics, whenever a player
 * exists.
 */
using UnityEngine;

namespace Wish
{
    public class WaterRipples : MonoBehaviour
    {
        private void LateUpdate()
        {
            if (Player.Instance)
                transform.position = Player.Instance.Graphics.position + new Vector3(0, 1, 0);
        }
    }

}
