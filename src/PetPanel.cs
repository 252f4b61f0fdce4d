/*
 * Collects its child PetIcons once in Awake and repaints all of them on enable and whenever an
 * icon's selection changes. Children added after Awake are not included.
 */
using UnityEngine;

namespace Wish
{
    public class PetPanel : MonoBehaviour
    {
        [HideInInspector] public PetIcon[] petIcons;

        private void Awake()
        {
            petIcons = GetComponentsInChildren<PetIcon>();
        }

        private void OnEnable()
        {
            UpdatePetImages();
        }

        public void UpdatePetImages()
        {
            foreach (var p in petIcons)
            {
                p.UpdatePetImage();
            }
        }
    }
}
