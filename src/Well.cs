/*
 * Marks the well as a water source while the mouse hovers it within 3 units of the player and no
 * inventory is open, and sets the use cursor. Any other hover state, leaving the well or disabling
 * it resets the flag and the cursor.
 */
using UnityEngine;
using Wish;

namespace Wish
{
    public class Well : Decoration
    {
        protected virtual void OnMouseOver()
        {
            if ((Player.Instance.transform.position - transform.position).magnitude < 3f && !UIHandler.InventoryOpen)
            {
                MouseVisualManager.Instance.SetUse();
                WateringCan.OverWaterSource = true;
            }
            else
            {
                MouseVisualManager.Instance.SetDefault();
                WateringCan.OverWaterSource = false;
            }
        }

        protected virtual void OnMouseExit()
        {
            WateringCan.OverWaterSource = false;
            MouseVisualManager.Instance.SetDefault();
        }

        protected void OnDisable()
        {
            // Clearing the static flag here stops WateringCan from treating a disabled well as
            // still hovered.
            WateringCan.OverWaterSource = false;
            // The cursor may be gone first when the area unloads.
            if (MouseVisualManager.Instance)
                MouseVisualManager.Instance.SetDefault();
        }
    }
}
