/*
 * Shows how many items a slot holds against how many it needs, as "provided/needed" text that is
 * recoloured each frame once the requirement is met.
 */
using UnityEngine;
using Wish;
using TMPro;

namespace Wish
{
    public class ItemRequirement : MonoBehaviour
    {
        public TextMeshProUGUI amountTMP;
        public Color fullColor;
        public Color unfinishedColor;

        ItemIcon itemIcon;
        Slot slot;

        private void Awake()
        {
            slot = GetComponentInParent<Slot>();
        }

        private void Update()
        {
            itemIcon = transform.parent.GetComponentInChildren<ItemIcon>();
            int amountNeeded = slot.numberOfItemToAccept;
            if (itemIcon)
            {
                int amountProvided = itemIcon.amount;
                amountTMP.text = amountProvided + "/" + amountNeeded;
                // For example, 3 provided against 5 needed shows "3/5" in unfinishedColor, and 5
                // or more shows fullColor.
                amountTMP.color = amountProvided >= amountNeeded ? fullColor : unfinishedColor;
            }
            else
            {
                amountTMP.text = 0 + "/" + amountNeeded;
                amountTMP.color = unfinishedColor;
            }
        }
    }
}
