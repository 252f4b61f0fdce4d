/*
 * Controls a shopping-centre scene. It swaps between two sets of scene objects for the pre-wish
 * and post-wish states, and on the T key replays walk sequences for three NPCs. Each NPC is first
 * moved to a position stored in npcPosition, then shown or hidden around its SetFullPath call
 * using DOVirtual delays.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Wish
{
    public class ShoppingCenterManager : MonoBehaviour
    {
        /// <summary>
        /// In the Odin inspector, changing this value calls SetWish, which applies the matching
        /// asset set immediately.
        /// </summary>
        [Sirenix.OdinInspector.OnValueChanged("SetWish")]
        public ShoppingCenterType shoppingCenterType;
        Dictionary<AI, Vector3> npcPosition = new Dictionary<AI, Vector3>();
        private AI _woman1;
        private AI _woman2;

        [Header("Assets"), SerializeField]
        private List<GameObject> _preWishAssets;
        [SerializeField]
        private List<GameObject> _postWishAssets;

        private void Awake()
        {
        }

        private void Update()
        {
            if (PlayerInput.AllowInput == true)
            {
                if (Input.GetKeyDown(KeyCode.T))
                {
                    SetNPCAnimations();
                }
            }
        }

        public void SetNPCAnimations()
        {
            // GameObject.Find returns only active objects, and the indexer throws
            // KeyNotFoundException when an NPC has no stored position. Each NPC must therefore be
            // active when first looked up and already present in npcPosition.
            if (_woman1 == null) _woman1 = GameObject.Find("Woman1").GetComponent<AI>();
            // Both women are cached after the first lookup because this method deactivates them,
            // and GameObject.Find would not find them again while they are inactive. Nathaniel is
            // looked up anew on every call.
            AI woman1 = _woman1;
            woman1.transform.position = npcPosition[woman1];
            npcPosition[woman1] = woman1.transform.position;
            // Woman1 is hidden for one second after being moved, then shown, and she starts her
            // path 0.75 seconds after that.
            woman1.gameObject.SetActive(false);
            DOVirtual.DelayedCall(1f, () =>
            {
                woman1.gameObject.SetActive(true);
                DOVirtual.DelayedCall(0.75f, () =>
                {
                    woman1.SetFullPath();
                }
                );
            });
            //woman 2
            if (_woman2 == null) _woman2 = GameObject.Find("Woman2").GetComponent<AI>();
            AI woman2 = _woman2;
            woman2.transform.position = npcPosition[woman2];
            woman2.gameObject.SetActive(true);
            // Woman2 is shown at once and hidden 0.75 seconds after SetFullPath invokes its
            // completion callback.
            woman2.SetFullPath(() =>
            {
                DOVirtual.DelayedCall(0.75f, () =>
                {
                    woman2.gameObject.SetActive(false);
                }
                );
            });
            //Nathaniel
            AI nathaniel = GameObject.Find("Nathaniel").GetComponent<AI>();
            nathaniel.transform.position = npcPosition[nathaniel];
            nathaniel.gameObject.SetActive(true);
            nathaniel.SetFullPath();
        }

        /// <summary>
        /// The objects in each list are switched together; SetToPostWish is the exact mirror of
        /// this method.
        /// </summary>
        public void SetToPreWish()
        {
            foreach (GameObject obj in _preWishAssets)
            {
                obj.SetActive(true);
            }
            foreach (GameObject obj in _postWishAssets)
            {
                obj.SetActive(false);
            }
        }

        public void SetToPostWish()
        {
            foreach (GameObject obj in _preWishAssets)
            {
                obj.SetActive(false);
            }
            foreach (GameObject obj in _postWishAssets)
            {
                obj.SetActive(true);
            }
        }

        public void SetWish()
        {
            // Enum values other than PreWish and PostWish leave both asset lists untouched.
            switch (shoppingCenterType)
            {
                case ShoppingCenterType.PreWish:
                    SetToPreWish();
                    break;
                case ShoppingCenterType.PostWish:
                    SetToPostWish();
                    break;
            }
        }
    }
}
