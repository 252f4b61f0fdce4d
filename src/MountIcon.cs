/*
 * Tints a mount selector image from save progress. The image is black while the matching unlock
 * flag is unset, opaque white when it equals the stored selection, and 40% transparent otherwise.
 * Its actions defer to the parent PetPanel, which repaints the PetIcon children it collected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class MountIcon : MonoBehaviour
    {
        public string pet;
        private Image petImage;

        private PetPanel petPanel;
        public bool Unlocked { get; private set; }

        private void Awake()
        {
            petPanel = GetComponentInParent<PetPanel>();
        }

        /// <summary>
        /// Does nothing while locked; once unlocked it only asks the panel to repaint.
        /// </summary>
        public void SetPet()
        {
            if (!Unlocked)
                return;
            
            petPanel.UpdatePetImages();
        }

        /// <summary>
        /// Despawns the local player's pet before repainting, so the icons show the cleared
        /// selection.
        /// </summary>
        public void NoPet()
        {
            SingletonBehaviour<PetManager>.Instance.DespawnPet(global::Wish.Player.Instance);
            petPanel.UpdatePetImages();
        }

        public void UpdatePetImage()
        {
            if (!petImage)
                petImage = GetComponent<Image>();
            
            Unlocked = SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("petunlock" + pet) || pet == "";

            if (!Unlocked)
            {
                petImage.color = Color.black;
                return;
            }
            
            if (SingletonBehaviour<GameSave>.Instance.GetProgressStringCharacter("pet").Equals(pet))
                petImage.color = Color.white;
            else
                petImage.color = new Color(1, 1, 1, 0.4f);
        }
    }
}
