/*
 * Shows a translucent preview sprite under the mouse while the item is held, and on use places a
 * pet at that spot. Each frame the cursor is snapped to sixths of a unit within range of the
 * player and checked against GameManager's placement rules and the farm or house restriction. The
 * preview turns red when placement is invalid. Placing spawns and registers the pet, removes one
 * item from the inventory and stores the position data in the world's pet list.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace Wish
{
    public class PetSpawnItem : UseItem
    {
        /// <summary>
        /// Half-width, in world units, of the square around the player that the cursor is clamped
        /// into.
        /// </summary>
        [SerializeField] public float range = 4;
        
        [SerializeField] public Decoration _decoration;
        public Decoration Decoration => _decoration;
        [SerializeField] public Sprite _previewSprite;
        private SpriteRenderer _decorationPreview;
        private Vector2Int roundedMousePos;
        private bool canBePlaced;
        private float placeTimer = 0;
        [SerializeField] public Pet petToSpawn;
        [SerializeField] private PetData itemData;
        
        public static UnityAction<PetPositionData> onCreatePet; 

        protected virtual void Start()
        {
            MakeDecorationPreview();
        }

        protected virtual void LateUpdate()
        {
            if (!player.IsOwner || !SingletonBehaviour<GameManager>.Instance)
                return;

            if (!_decorationPreview)
                MakeDecorationPreview();
            
            // Positions are worked in sixths of a unit. With the player at (10, 3), range 4 and
            // the mouse at (10.25, 3.5), the scaled point is (61.5, 21). It is clamped within
            // 36..84 and -6..42, then truncated to (61, 21).
            Vector2 mousePos = Utilities.MousePositionFloat() * 6;
            mousePos.x = Mathf.Clamp(mousePos.x, (player.ExactPosition.x - range) * 6, (player.ExactPosition.x + range) * 6);
            mousePos.y = Mathf.Clamp(mousePos.y, (player.ExactPosition.y - range) * 6, (player.ExactPosition.y + range) * 6);
	            
            roundedMousePos = new Vector2Int((int)mousePos.x, (int)mousePos.y);
            
            // The y value is stretched by the square root of two and shifted down by 6, so the
            // example puts the preview at about (10.17, -1.05, -6).
            _decorationPreview.transform.position = new Vector3(roundedMousePos.x / 6.0f, roundedMousePos.y / 6.0f * 1.4142135f - 6, -6);
            
            // canBePlaced is reset before GameManager sets it through the ref argument. The grid x
            // is shifted by 5 for the check.
            Vector3Int vec3Pos = new Vector3Int(roundedMousePos.x - 5, roundedMousePos.y, 0);
            canBePlaced = false; 
            SingletonBehaviour<GameManager>.Instance.InvalidDecorationPlacement(ref vec3Pos, _decoration, false, false, ref canBePlaced);

            if (InvalidPlaceable())
                canBePlaced = false;
            
            _decorationPreview.color = !canBePlaced ? new Color(1.0f, 0.33f, 0.33f, 0.6f) : new Color(1.0f, 1.0f, 1.0f, 0.6f);

            placeTimer -= Time.deltaTime;
        }

        /// <summary>
        /// Returns true everywhere except farm and house maps. It also returns true when no scene
        /// settings exist, because the null-conditional comparison is then false.
        /// </summary>
        bool InvalidPlaceable()
        {
            if (SceneSettingsManager.Instance.GetCurrentSceneSettings?.mapType == MapType.Farm ||
                SceneSettingsManager.Instance.GetCurrentSceneSettings?.mapType == MapType.House)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the preview whenever the item is disabled. Only the owner has a pause entry to
        /// clear.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (_decorationPreview)
                Destroy(_decorationPreview);
            
            if (!player.IsOwner)
                return;
            
            global::Wish.Player.Instance.RemovePauseObject("placeable");
        }

        /// <summary>
        /// Placing requires the timer to have run out, an allowed map, and a valid spot from the
        /// last LateUpdate.
        /// </summary>
        public override void Use1()
        {
            if (placeTimer > 0)
                return;
            
            if (InvalidPlaceable())
                return;

            if (!canBePlaced)
                return;

            PlaceDecoration();
        }

        void PlaceDecoration()
        {
            CreateNewPet((PetItem)global::Wish.Player.Instance.CurrentItem, true);
        }
        
        /// <summary>
        /// The preview is mirrored, tilted -45 degrees around X and parented to this item.
        /// </summary>
        private void MakeDecorationPreview()
        {
            if (_decorationPreview)
                Destroy(_decorationPreview);
            
            _decorationPreview = new GameObject("Decoration Preview").AddComponent<SpriteRenderer>();
            _decorationPreview.sprite = _previewSprite;
            _decorationPreview.flipX = true;
            _decorationPreview.transform.localScale = new Vector3(1, 1, 1);
            _decorationPreview.transform.eulerAngles = new Vector3(-45, 0, 0);
            _decorationPreview.transform.SetParent(transform);
        }

        public override void UseDown1()
        {
        }
        
        /// <summary>
        /// Uses the last snapped cursor position without the preview's -6 offset, so the example
        /// places the pet at about (10.17, 4.95). Existing position data keeps its unique id and is
        /// only moved. New data gets a random id from 0 up to, but not including, int.MaxValue. The
        /// pet, its item and the world list all share this one data object.
        /// </summary>
        public void CreateNewPet(PetItem animalItem, bool fromLocal = true)
        {
            Vector2 position = new Vector3(roundedMousePos.x / 6.0f, roundedMousePos.y / 6.0f * 1.4142135f);
            
            // Setup the pet position data
            if (animalItem.petData == null)
            {
                PetPositionData newAnimal = new PetPositionData
                {
                    // The pet's position
                    x = position.x,
                    y = position.y,
                    
                    // What pet it is
                    id = (ushort)itemData.id,
                    
                    // The scene the animal belongs to
                    scene = ScenePortalManager.ActiveSceneIndex,
                    
                    uniqueID = Random.Range(0, int.MaxValue)
                };

                Debug.Log("New pet with unique id " + newAnimal.uniqueID);
                
                animalItem.petData = newAnimal;
            }
            
            animalItem.petData.x = position.x;
            animalItem.petData.y = position.y;
            animalItem.petData.scene = ScenePortalManager.ActiveSceneIndex;
            
            SpawnPet(animalItem.petData, true, fromLocal);
            
            // Remove from inventory
            Player.Instance.Inventory.RemoveItemAt(Player.Instance.ItemIndex, 1);
            
            SingletonBehaviour<GameSave>.Instance.CurrentWorld.pets.Add(animalItem.petData);
        }

        /// <summary>
        /// Returns null when given no data. The pet is registered with NPCManager and can be popped
        /// in from half scale with particles. It is given a new PetItem of this item's type and
        /// does not follow the player. onCreatePet is raised only when fromLocal is true.
        /// </summary>
        public Pet SpawnPet(PetPositionData petPositionData, bool animation = true, bool fromLocal = true)
        {
            if (petPositionData == null)
                return null;

            Vector3 position = new Vector3(petPositionData.x, petPositionData.y);
            
            // Add to scene
            Pet spawnedPet = Instantiate(petToSpawn, position, Quaternion.identity);
               
            SingletonBehaviour<NPCManager>.Instance.RegisterPet(petPositionData, spawnedPet);
            
            if (animation)
            {
                spawnedPet.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.4f).From().SetEase(Ease.OutBack);
                ParticleManager.Instance.InstantiateParticle(SingletonBehaviour<Prefabs>.Instance.spawnParticles, position);
            }

            PetItem petItem = (PetItem)ItemDatabase.GetItemData<global::Wish.PetData>(itemData.id).GenerateItem();
            petItem.petData = petPositionData;
            spawnedPet.SetPetItem(petItem);

            spawnedPet.followPlayer = false;
            
            if(fromLocal) 
                onCreatePet?.Invoke(petItem.petData);

            return spawnedPet;
        }
    }

}
