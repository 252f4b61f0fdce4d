/*
 * Each frame casts a ray from the main camera through the mouse against the interactables mask and
 * logs the name of the collider it hits. Awake turns on trigger hits for all physics queries.
 */
using UnityEngine;

namespace Wish
{
    public class PetCursor : MonoBehaviour
    {
        Pet pet;
        Ray ray;
        RaycastHit hit;
        private void Awake()
        {
            pet = GetComponentInParent<Pet>();
            Physics.queriesHitTriggers = true;
        }

        void Update()
        { 
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000, SingletonBehaviour<Prefabs>.Instance.interactables))
            {
                print(hit.collider.name);
            }
        }
    }
}
