/*
 * Held item that lets the owning player place a farm animal. Each LateUpdate snaps the mouse to a
 * grid around the player, moves a tinted sprite preview there and decides whether placement is
 * allowed, and Use1 then acts on that last result. Placing creates or reuses the item's
 * AnimalPositionData, spawns and registers the animal, removes one item from the inventory,
 * records the data in the current world save and raises onCreateAnimal. SpawnAnimal is public, so
 * the same data can spawn an animal without going through the inventory.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using ZeroFormatter;

namespace Wish
{
    public class AnimalSpawnItem : UseItem
    {
        [SerializeField]
        public float range = 4f;
        [SerializeField] 
        public Decoration _decoration;
        [SerializeField]
        public Sprite _previewSprite;
        private SpriteRenderer _decorationPreview;
        private Vector2Int roundedMousePos;
        private bool canBePlaced;
        private float placeTimer;
        [SerializeField]
        public Animal animalToSpawnAi;

        [SerializeField] 
        private AnimalData itemData;

        /// <summary>
        /// Raised only for placements made with fromLocal set, carrying the same data object that
        /// was added to the world save.
        /// </summary>
        public static UnityAction<AnimalPositionData> onCreateAnimal;

        public Decoration Decoration => _decoration;

        protected virtual void Start()
        {
            MakeDecorationPreview();
        }

        protected virtual void LateUpdate()
        {
            // Only the owning player's client previews placement, and nothing runs before a
            // GameManager exists.
            if (!player.IsOwner || !SingletonBehaviour<GameManager>.Instance)
                return;

            if (!_decorationPreview)
                MakeDecorationPreview();

            // Works in sixths of a world unit: mouse and player positions are multiplied by 6,
            // clamped to range units around the player, then truncated to ints. Example: player x
            // 10, range 4, mouse x 15 gives 90, clamped to 84, so roundedMousePos.x is 84 and the
            // preview sits at x 14.
            Vector2 mousePos = Utilities.MousePositionFloat() * 6f;

            mousePos.x = Mathf.Clamp(mousePos.x, (player.ExactPosition.x - range) * 6f,
                (player.ExactPosition.x + range) * 6f);

            mousePos.y = Mathf.Clamp(mousePos.y, (player.ExactPosition.y - range) * 6f,
                (player.ExactPosition.y + range) * 6f);

            roundedMousePos = new Vector2Int((int) mousePos.x, (int) mousePos.y);

            // The y value is scaled by 1.4142135 and moved 6 units down, and the preview is placed
            // at z -6.
            _decorationPreview.transform.position = new Vector3(
                (roundedMousePos.x / 6f),
                roundedMousePos.y / 6f * 1.4142135f - 6f, -6f);

            // The placement check uses the cell 5 sixths left of the preview cell; canBePlaced is
            // reset first so the result comes from this frame's check.
            var position = new Vector3Int(roundedMousePos.x - 5, roundedMousePos.y, 0);
                canBePlaced = false;
            SingletonBehaviour<GameManager>.Instance.InvalidDecorationPlacement(ref position, _decoration, false,
                false, ref canBePlaced);
            
            // Capacity and map type override the grid result, so the red tint also shows when the
            // farm is full or the scene is not a farm.
            if(InvalidPlaceable())
                canBePlaced = false;

            _decorationPreview.color = (!canBePlaced)
                ? new Color(1f, 0.33f, 0.33f, .6f)
                : new Color(1f, 1f, 1f, .6f);
            
            // Use1 ignores clicks while this countdown is above zero.
            placeTimer -= Time.deltaTime;
        }

        /// <summary>
        /// Refreshes capacity first. It returns false (placeable) only if there is room for this
        /// animal and the scene is a Farm map.
        /// </summary>
        private bool InvalidPlaceable()
        {
            // Capacity is recomputed on every call, so each frame from LateUpdate and again on
            // every click.
            SingletonBehaviour<FarmAnimalHandler>.Instance.SetupAnimalCapacity();
            if (!SingletonBehaviour<FarmAnimalHandler>.Instance.CanPlaceNewFarmAnimal(animalToSpawnAi.animalCapacity))
            {
                return true;
            }
            
            if (SceneSettingsManager.Instance.GetCurrentSceneSettings?.mapType == MapType.Farm)
            {
                return false;
            }
         
            return true;
        }
        
        protected virtual void OnDisable()
        {
            // The preview belongs to this item instance and is removed when the item is disabled;
            // the pause key is cleared only for the owner.
            if (_decorationPreview)
                Destroy(_decorationPreview);

            if (!player.IsOwner)
                return;

            Player.Instance.RemovePauseObject("placeable");
        }

        public override void Use1()
        {
            // Capacity and scene are checked again at click time; canBePlaced is the grid result
            // from the last LateUpdate.
            if (placeTimer > 0)
                return;
            
            if (InvalidPlaceable())
                return;

            if (!canBePlaced)
                return;

            PlaceDecoration();
        }

        private void PlaceDecoration()
        {
            // The cast assumes the held item is an AnimalItem; any other item type throws
            // InvalidCastException.
            CreateNewAnimal(((AnimalItem)Player.Instance.CurrentItem));
        }

        void MakeDecorationPreview()
        {
            if (_decorationPreview)
                Destroy(_decorationPreview);

            GameObject previewObject = new GameObject("Decoration Preview");
            _decorationPreview = previewObject.AddComponent<SpriteRenderer>();
            _decorationPreview.sprite = _previewSprite;
            _decorationPreview.transform.localScale = new Vector3(1f, 1f, 1f);
            _decorationPreview.transform.eulerAngles = new Vector3(-45f, 0f, 0f);

            _decorationPreview.transform.SetParent(transform);
        }

        private void CreateNewAnimal(AnimalItem animalItem, bool fromLocal = true)
        {
            
            // Same grid-to-world mapping as the preview, but without the -6 shift on y.
            Vector2 position = new Vector3((roundedMousePos.x / 6f), roundedMousePos.y / 6f * 1.4142135f);

            // A fresh item gets new data with a random uniqueID in [0, int.MaxValue), hunger 5 and
            // relationship 4; an item that already carries data keeps its id and stats, and only
            // scene and position are overwritten below.
            if (animalItem.animalData == null)
            {
                AnimalPositionData animalPositionData = new AnimalPositionData
                {
                    x = position.x,
                    y = position.y,
                    id = (ushort) itemData.id,
                    scene = ScenePortalManager.ActiveSceneIndex,
                    uniqueID = Random.Range(0, int.MaxValue),
                    hunger = 5,
                    relationship = 4
                };
                
                Debug.Log($"New pet animal unique id {animalPositionData.uniqueID}");

                animalItem.animalData = animalPositionData;
                animalItem.animalData.hunger = 5;
            }

            animalItem.animalData.scene = ScenePortalManager.ActiveSceneIndex;
            animalItem.animalData.x = position.x;
            animalItem.animalData.y = position.y;
            
            // Order is spawn, remove one from the current item slot, then add to the save; the
            // item, the save list and the spawned animal's item all share this one data object.
            SpawnAnimal(animalItem.animalData);
            Player.Instance.Inventory.RemoveItemAt(Player.Instance.ItemIndex, 1);
            SingletonBehaviour<GameSave>.Instance.CurrentWorld.animals.Add(animalItem.animalData);

            if(fromLocal)
                onCreateAnimal?.Invoke(animalItem.animalData);
        }

        public Animal SpawnAnimal(AnimalPositionData animalPositionData)
        {
            // Null data spawns nothing and returns null.
            if (animalPositionData == null)
            {
                return null;
            }
            Vector3 animalPos = new Vector3(animalPositionData.x, animalPositionData.y);

            Animal animal = Instantiate(animalToSpawnAi, animalPos, Quaternion.identity);
            SingletonBehaviour<NPCManager>.Instance.RegisterAnimal(animalPositionData, animal);
            // DOScale with From() animates up from half scale to the prefab's scale over 0.4 s
            // with an overshooting ease.
            animal.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.4f).From().SetEase(Ease.OutBack);
            
            ParticleManager.Instance.InstantiateParticle(SingletonBehaviour<Prefabs>.Instance.spawnParticles, animalPos);

            // The animal gets a newly generated item for this item's id that points at the same
            // data object, so that item carries this animal's state.
            AnimalItem loadedItem = (AnimalItem)ItemDatabase.GetItemData<AnimalData>(itemData.id).GenerateItem();
            loadedItem.animalData = animalPositionData;
            animal.SetAnimalItem(loadedItem);
            
            return animal;
        }
    }
}
