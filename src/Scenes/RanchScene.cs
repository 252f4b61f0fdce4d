using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The farm's animal corner, west of the field on "2playerfarm": ground that takes
    /// decorations, a barn, an animal stand for each price kind, a pet stand, the ambient
    /// creatures (a bird, two linked deer, the dog with its walk to the king, and Pod's chase) and
    /// the path west to the wheat field beyond the farm. The "Player" scene holds what the animals,
    /// pets and mounts reach from every area: the farm animal room, the pets and mounts, the held
    /// items of the animals, the pet, the leash and the mount whistle, and the pet panel in the
    /// inventory. Art is blank.
    /// </summary>
    public static class RanchScene
    {
        /// <summary>
        /// The ground that takes decorations: tiles from (Left, 0) to (Left + Width, Height).
        /// </summary>
        public const int Left = -40;
        public const int Width = 30;
        public const int Height = 20;

        public const int CowPrice = 500;
        public const int ChickenTickets = 20;
        public const int DogPrice = 1000;

        public static readonly Vector3 BarnPosition = new Vector3(-20f, 2f, 0f);
        public static readonly Vector3 CowStandPosition = new Vector3(-38f, 2f, 0f);
        public static readonly Vector3 ChickenStandPosition = new Vector3(-38f, 6f, 0f);
        public static readonly Vector3 PetStandPosition = new Vector3(-38f, 10f, 0f);
        public static readonly Vector3 BirdPosition = new Vector3(-28f, 24f, 0f);
        public static readonly Vector3 DeerPosition = new Vector3(-14f, 24f, 0f);
        public static readonly Vector3 DogPosition = new Vector3(-36f, -10f, 0f);
        public static readonly Vector3 PodPosition = new Vector3(-36f, -20f, 0f);

        /// <summary>
        /// The west path to the wheat field ("Leftoffarm") and where it sets the player down.
        /// </summary>
        public static readonly Vector2 WestPath = new Vector2(-48f, 10f);

        /// <summary>
        /// The farm animal room, the pets and mounts, and the held items, in the "Player" scene.
        /// </summary>
        public static void BuildManagers()
        {
            new GameObject("FarmAnimalHandler").AddComponent<FarmAnimalHandler>();
            Pet dog = PetPrefab("Dog", 13100);
            Set(new GameObject("PetManager").AddComponent<PetManager>(), "_pets", new List<Pet> { dog });
            PlayerMount lion = MountPrefab("Lion", 1, new Vector2(0f, 0.5f));
            Set(new GameObject("MountManager").AddComponent<MountManager>(), "mounts", new List<PlayerMount> { lion });
            HeldItems(dog, lion);
        }

        /// <summary>
        /// The animal corner of the farm.
        /// </summary>
        public static void Build()
        {
            DataLayer(GameManager.Instance);
            GameObject prePlaced = new GameObject("Pre-Placed");
            Barn barn = Decoration<Barn>("Barn", new Vector2Int(24, 18));
            barn.transform.SetParent(prePlaced.transform, false);
            barn.transform.position = WorldScenes.At(BarnPosition);

            AnimalStand(CowStandPosition, "CowStand", 13050, CowPrice, GoldType.Gold);
            AnimalStand(ChickenStandPosition, "ChickenStand", 13051, ChickenTickets, GoldType.Tickets);
            PetStand petStand = Stand<PetStand>("PetStand", PetStandPosition);
            Set(petStand, "petToBuy", "Dog");
            Set(petStand, "price", DogPrice);

            BuildBird();
            BuildDeer();
            BuildDog();
            BuildPod();
            WorldScenes.Portal("ToWheatField", WestPath, "Leftoffarm", WheatFieldScene.Entry);
        }

        #region Ground and decorations

        /// <summary>
        /// Width x Height tiles of ground that takes decorations, on the area's data layer (made
        /// here if the area has none; the tiles tint the layer they are set on).
        /// </summary>
        private static void DataLayer(GameManager gameManager)
        {
            gameManager.dataTileSprite = Blank();
            Tilemap dataLayer = gameManager.dataLayer;
            if (!dataLayer)
            {
                GameObject layer = new GameObject("DataLayer");
                layer.transform.SetParent(new GameObject("Grid").transform);
                dataLayer = gameManager.dataLayer = layer.AddComponent<Tilemap>();
            }
            Vector2Int origin = WorldScenes.OriginTile(FarmScene.Name);
            for (int x = Left; x < Left + Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    DataTile tile = ScriptableObject.CreateInstance<DataTile>();
                    tile.placementType = PlacementType.Ground;
                    dataLayer.SetTile(new Vector3Int(origin.x + x, origin.y + y, 0), tile);
                }
            }
        }

        /// <summary>
        /// A decoration with its Graphics mesh; a prefab unless it goes straight into the scene.
        /// </summary>
        private static T Decoration<T>(string name, Vector2Int size, bool prefab = false) where T : Decoration
        {
            GameObject root = prefab ? Engine.Prefab(name) : new GameObject(name);
            Mesh(root);
            T decoration = root.AddComponent<T>();
            decoration.size = size;
            decoration.placementSize = size;
            return decoration;
        }

        #endregion

        #region Stands and the pet panel

        private static void AnimalStand(Vector3 position, string name, int animal, int price, GoldType goldType)
        {
            AnimalStand stand = Stand<AnimalStand>(name, position);
            Set(stand, "animalToBuy", ItemDatabase.GetItemData(animal));
            Set(stand, "price", price);
            stand.goldType = goldType;
        }

        /// <summary>
        /// A stand the player talks to: a solid body in reach of the interaction trigger.
        /// </summary>
        private static T Stand<T>(string name, Vector3 position) where T : Component
        {
            GameObject root = new GameObject(name);
            root.transform.position = WorldScenes.At(position);
            root.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            Child(root, "Graphics").AddComponent<SpriteRenderer>().sprite = Blank();
            return root.AddComponent<T>();
        }

        /// <summary>
        /// The pet panel in the inventory: the no-pet icon, the dog's icon and the lion mount's
        /// icon, each a button; opening the inventory tints the icons by what is unlocked and
        /// chosen.
        /// </summary>
        public static void BuildPetPanel(GameObject parent)
        {
            GameObject panel = Child(parent, "PetPanel", typeof(RectTransform));
            panel.AddComponent<PetPanel>();

            PetIcon none = Icon<PetIcon>(panel, "NoPetIcon");
            none.pet = "";
            none.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(none.NoPet);
            PetIcon dog = Icon<PetIcon>(panel, "DogIcon");
            dog.pet = "Dog";
            dog.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(dog.SetPet);
            MountIcon lion = Icon<MountIcon>(panel, "LionIcon");
            lion.pet = "Lion";
            lion.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(lion.SetPet);
        }

        private static T Icon<T>(GameObject panel, string name) where T : Component
        {
            GameObject icon = Child(panel, name, typeof(RectTransform));
            icon.AddComponent<Image>().sprite = Blank();
            icon.AddComponent<UnityEngine.UI.Button>();
            return icon.AddComponent<T>();
        }

        #endregion

        #region Animals, pets and mounts

        /// <summary>
        /// The held item of each animal, the pet, the leash and the whistle, registered where the
        /// item table's "useItem" paths point.
        /// </summary>
        private static void HeldItems(Pet dog, PlayerMount lion)
        {
            Decoration footprint = Decoration<Decoration>("AnimalFootprint", new Vector2Int(6, 6), true);
            AnimalSpawnItem(AnimalPrefab("Cow", 3006), 13050, footprint);
            AnimalSpawnItem(AnimalPrefab("Chicken", 3007), 13051, footprint);

            PetSpawnItem petItem = Engine.Prefab("Dog").AddComponent<PetSpawnItem>();
            petItem._decoration = footprint;
            petItem._previewSprite = Blank();
            petItem.petToSpawn = dog;
            Set(petItem, "itemData", ItemDatabase.GetItemData(13100));
            Register(petItem);

            Register(Engine.Prefab("Pet Leash").AddComponent<PetLeash>());

            MountWhistle whistle = Engine.Prefab("Lion Mount Whistle").AddComponent<MountWhistle>();
            whistle.mount = lion;
            Register(whistle);
        }

        private static void AnimalSpawnItem(Animal animal, int id, Decoration footprint)
        {
            AnimalSpawnItem item = Engine.Prefab(ItemDatabase.GetItemData(id).name).AddComponent<AnimalSpawnItem>();
            item._decoration = footprint;
            item._previewSprite = Blank();
            item.animalToSpawnAi = animal;
            Set(item, "itemData", ItemDatabase.GetItemData(id));
            Register(item);
        }

        private static void Register(UseItem useItem)
        {
            Resources.Register(PlayerScene.UseItemFolder + "/" + useItem.gameObject.name, useItem);
        }

        /// <summary>
        /// A farm animal with its stat canvas (name, hunger and relationship), dropping one
        /// produce a day when petted.
        /// </summary>
        private static Animal AnimalPrefab(string name, int produce)
        {
            Animal animal = Creature<Animal>(Engine.Prefab(name + "Animal"));
            animal.animalName = name;
            Set(animal, "itemToDrop", ItemDatabase.GetItemData(produce));

            GameObject canvasObject = Child(animal.gameObject, "AnimalCanvas", typeof(RectTransform));
            canvasObject.AddComponent<Canvas>();
            AnimalCanvas canvas = canvasObject.AddComponent<AnimalCanvas>();
            canvas.name = Child(canvasObject, "Name", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            canvas.level = Child(canvasObject, "Level", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            canvas.hungerSlider = Child(canvasObject, "Hunger", typeof(RectTransform)).AddComponent<Slider>();
            canvas.relationshipSlider = Child(canvasObject, "Relationship", typeof(RectTransform)).AddComponent<Slider>();
            return animal;
        }

        private static Pet PetPrefab(string name, int id)
        {
            Pet pet = Creature<Pet>(Engine.Prefab(name));
            pet.petItemData = ItemDatabase.GetItemData<PetData>(id);
            return pet;
        }

        /// <summary>
        /// A mount the whistle summons under the player: its animator follows the rider.
        /// </summary>
        private static PlayerMount MountPrefab(string name, int id, Vector2 playerOffset)
        {
            GameObject root = Engine.Prefab(name);
            root.AddComponent<Animator>();
            Child(root, "Graphics").AddComponent<SpriteRenderer>().sprite = Blank();
            MountOffset offset = root.AddComponent<MountOffset>();
            offset.playerOffset = playerOffset;
            PlayerMount mount = root.AddComponent<PlayerMount>();
            mount.id = id;
            mount.playerOffset = playerOffset;
            return mount;
        }

        /// <summary>
        /// An AI body: a rigidbody with a box, and a Graphics child with the mesh (one 24x24 pixel
        /// square) and the animator.
        /// </summary>
        private static T Creature<T>(GameObject root) where T : AI
        {
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.5f);
            Mesh(root).AddComponent<Animator>();
            return root.AddComponent<T>();
        }

        private static GameObject Mesh(GameObject root)
        {
            GameObject graphics = Child(root, "Graphics");
            graphics.AddComponent<MeshFilter>();
            graphics.AddComponent<MeshRenderer>();
            MeshGenerator mesh = graphics.AddComponent<MeshGenerator>();
            mesh.sprite = Blank();
            mesh.shader = new Material(Shader.Find("Sprites/Default"));
            mesh.Squares = new List<Square>
            {
                new Square
                {
                    BotLeft = new Vector3(-12f, 0f, 0f),
                    BotRight = new Vector3(12f, 0f, 0f),
                    TopRight = new Vector3(12f, 24f, 24f),
                    TopLeft = new Vector3(-12f, 24f, 24f)
                }
            };
            return graphics;
        }

        #endregion

        #region Ambient creatures

        /// <summary>
        /// A bird that flies in to BirdPosition, pecks, and flies off again.
        /// </summary>
        private static void BuildBird()
        {
            GameObject bird = new GameObject("Bird");
            bird.transform.position = WorldScenes.At(BirdPosition);
            bird.AddComponent<Animator>();
            SpriteRenderer renderer = Child(bird, "Graphics").AddComponent<SpriteRenderer>();
            renderer.sprite = Blank();
            renderer.material = new Material(Shader.Find("Sprites/Default"));
            Set(bird.AddComponent<Bird>(), "_landAnimation", new UnityEngine.AnimationClip { length = 0.5f });
        }

        /// <summary>
        /// Two deer; the player coming near the first sends both running.
        /// </summary>
        private static void BuildDeer()
        {
            Deer follower = Deer("Deer2", DeerPosition + new Vector3(-1.5f, 0f, 0f), new List<Deer>());
            Deer("Deer", DeerPosition, new List<Deer> { follower });
        }

        private static Deer Deer(string name, Vector3 position, List<Deer> linked)
        {
            GameObject deer = new GameObject(name);
            deer.transform.position = WorldScenes.At(position);
            deer.AddComponent<Rigidbody2D>();
            CircleCollider2D range = deer.AddComponent<CircleCollider2D>();
            range.isTrigger = true;
            range.radius = 3f;
            GameObject graphics = Child(deer, "Graphics");
            graphics.AddComponent<SpriteRenderer>().sprite = Blank();
            graphics.AddComponent<Animator>();
            Deer component = deer.AddComponent<Deer>();
            Set(component, "linkedDeers", linked);
            return component;
        }

        /// <summary>
        /// The dog that walks from path point 0 to the king at point 1 and licks him.
        /// </summary>
        private static void BuildDog()
        {
            Dog dog = Creature<Dog>(new GameObject("Dog"));
            dog.transform.position = WorldScenes.At(DogPosition);
            Set(dog, "_wanderAmount", 0f);
            Set(dog, "_paths", Path(DogPosition, 2));
            Set(dog, "_lickAnimation", new UnityEngine.AnimationClip { length = 0.5f });
        }

        /// <summary>
        /// Pod, the dog he chases and Topee on a five-point path, with the combined Pod-and-dog
        /// object that stands in for the two at the end. The three walk the same path, so their
        /// bodies pass through each other.
        /// </summary>
        private static void BuildPod()
        {
            AI podDog = Creature<AI>(new GameObject("PodDog"));
            podDog.transform.position = WorldScenes.At(PodPosition + new Vector3(1f, 0f, 0f));
            Set(podDog, "_wanderAmount", 0f);
            AI topee = Creature<AI>(new GameObject("Topee"));
            topee.transform.position = WorldScenes.At(PodPosition + new Vector3(-1f, 0f, 0f));
            Set(topee, "_wanderAmount", 0f);

            GameObject podAndDog = new GameObject("PodAndDog");
            podAndDog.AddComponent<Animator>();
            Child(podAndDog, "Graphics").AddComponent<SpriteRenderer>().sprite = Blank();
            podAndDog.SetActive(false);

            Pod pod = Creature<Pod>(new GameObject("Pod"));
            pod.transform.position = WorldScenes.At(PodPosition);
            Set(pod, "_wanderAmount", 0f);
            Set(pod, "_paths", Path(PodPosition, 5));
            Set(pod, "_podAndDog", podAndDog);
            Set(pod, "_podAndDogAnimation", new UnityEngine.AnimationClip { length = 3.1f });
            Set(pod, "_dog", podDog);
            Set(pod, "_topee", topee);
            foreach (AI actor in new AI[] { pod, podDog, topee })
            {
                actor.GetComponent<BoxCollider2D>().isTrigger = true;
            }
        }

        /// <summary>
        /// Points two units apart eastward from start.
        /// </summary>
        private static List<PathDescription> Path(Vector3 start, int points)
        {
            List<PathDescription> path = new List<PathDescription>();
            for (int i = 0; i < points; i++)
            {
                path.Add(new PathDescription { location = WorldScenes.At(new Vector2(start.x + 2f * i, start.y)) });
            }
            return path;
        }

        #endregion

        #region Helpers

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static Sprite Blank()
        {
            return Sprite.Create(new Texture2D(24, 24), new Rect(0, 0, 24, 24), new Vector2(0.5f, 0.5f));
        }

        #endregion
    }
}
