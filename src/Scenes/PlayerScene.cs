using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The persistent "Player" scene that ScenePortalManager.StartGame loads first: the player
    /// with its input, interactions, camera and in-game UI hub (inventory slots, action bar,
    /// tooltip, notifications), and the managers its jobs reach (Prefabs, AudioManager,
    /// FloatingTextManager, ParticleManager, DialogueController). GameSave is not here: it lives on
    /// the boot object of the first scene. Art is blank.
    /// </summary>
    public static class PlayerScene
    {
        public const int BuildIndex = 1;
        public const string Name = "Player";

        public const int HotbarSlots = 10;
        public const int BackpackSlots = 30;

        /// <summary>
        /// Where the held-item prefabs that Items.json names (its "useItem" paths) are found.
        /// </summary>
        public const string UseItemFolder = "UseItems";

        public static void Build()
        {
            BuildUseItems();
            BuildPrefabs();
            // The outline PlayerInteractions draws around the object in reach.
            Resources.Register("Materials/Outline", new Material(Shader.Find("Sprites/Outline")));

            // The session's world: the host makes its network object when this scene loads.
            new GameObject("NetworkWorld").AddComponent<NetworkWorld>();
            new GameObject("AudioManager").AddComponent<AudioManager>();
            FloatingTextManager floatingText = new GameObject("FloatingTextManager").AddComponent<FloatingTextManager>();
            Set(floatingText, "_floatingTextPrefab", Engine.Prefab("FloatingText").AddComponent<TextMeshProUGUI>());
            ParticleManager particles = new GameObject("ParticleManager").AddComponent<ParticleManager>();
            particles.testParticle = ParticlePrefab("TestParticle");
            particles.expParticle = ParticlePrefab("ExpParticle");
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            DialogueScene.BuildDialogueController();
            TownScene.BuildManagers();

            GameObject player = new GameObject("Player");
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<CircleCollider2D>().radius = 0.3f;
            player.AddComponent<Player>();
            // Idle in single player; in a session the NetworkManager gives it its network object.
            player.AddComponent<NetworkPlayer>();

            GameObject graphics = Child(player, "Graphics");
            graphics.AddComponent<SpriteRenderer>();
            // The body layers; a mount shifts them by its rider offset.
            PlayerAnimationLayers layers = Child(graphics, "AnimationLayers").AddComponent<PlayerAnimationLayers>();
            Set(layers, "_player", player.GetComponent<Player>());
            MainMenuScene.Rig(layers);
            Child(player, "PlayerInput").AddComponent<PlayerInput>();

            // The trigger around the player that finds the interactables in reach.
            GameObject interactions = Child(player, "PlayerInteractions");
            CircleCollider2D reach = interactions.AddComponent<CircleCollider2D>();
            reach.isTrigger = true;
            reach.radius = 1f;
            interactions.AddComponent<PlayerInteractions>();

            GameObject cameraObject = Child(player, "Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.localPosition = new Vector3(0, 0, -10);
            cameraObject.AddComponent<Camera>().orthographicSize = 22.5f;
            cameraObject.AddComponent<CameraController>();

            BuildUI(player);
            CombatPrefabs.AddToPlayerScene(player);
        }

        #region UI

        private static void BuildUI(GameObject player)
        {
            GameObject ui = Child(player, "UI", typeof(RectTransform));
            ui.AddComponent<Canvas>();
            PlayerInventory inventory = ui.AddComponent<PlayerInventory>();
            UIHandler handler = ui.AddComponent<UIHandler>();

            // Action bar: slots 0-9, always shown.
            GameObject actionBar = Child(ui, "ActionBar", typeof(RectTransform));
            for (int i = 0; i < HotbarSlots; i++)
            {
                AddSlot(actionBar, inventory, i);
            }

            // The inventory screen: one panel per MajorInventoryPanel; the first holds the
            // backpack, the equipment and vanity slots, and the trash.
            GameObject inventoryUI = Child(ui, "InventoryUI", typeof(RectTransform));
            List<GameObject> panels = new List<GameObject>();
            foreach (MajorInventoryPanel panel in Enum.GetValues(typeof(MajorInventoryPanel)))
            {
                panels.Add(Child(inventoryUI, panel + "Panel", typeof(RectTransform)));
            }
            GameObject backpack = panels[(int)MajorInventoryPanel.Inventory];
            for (int i = HotbarSlots; i < HotbarSlots + BackpackSlots; i++)
            {
                AddSlot(backpack, inventory, i);
            }
            foreach (ArmorType armorType in Enum.GetValues(typeof(ArmorType)))
            {
                Slot armor = AddSlot(backpack, inventory, PlayerInventory.GetIndexByArmorType(armorType));
                armor.gameObject.name = armorType + "Slot";
                armor.requireArmorType = true;
                armor.acceptableArmorType = armorType;
                Slot vanity = AddSlot(backpack, inventory, PlayerInventory.GetVanityIndexByArmorType(armorType));
                vanity.gameObject.name = armorType + "VanitySlot";
                vanity.requireArmorType = true;
                vanity.acceptableArmorType = armorType;
            }
            Child(backpack, "TrashSlot", typeof(RectTransform)).AddComponent<TrashSlot>().inventory = inventory;
            Set(inventory, "_panels", panels);
            QuestLogScene.BuildRelationships(panels[(int)MajorInventoryPanel.Quests]);
            RanchScene.BuildPetPanel(backpack);
            // The in-game menu (Escape): the main menu's options, and an exit that saves and goes
            // back to the main menu.
            MainMenuScene.BuildOptions(panels[(int)MajorInventoryPanel.Options]);
            MainMenuScene.Button("Exit", panels[(int)MajorInventoryPanel.Options], "Exit", handler.ExitGame);

            Set(handler, "_inventoryUI", inventoryUI);
            Set(handler, "_actionBar", (RectTransform)actionBar.transform);
            Set(handler, "_craftingTableUI", Hidden(Child(ui, "CraftingTableUI", typeof(RectTransform))));
            Set(handler, "_externalUI", Hidden(Child(ui, "ExternalUI", typeof(RectTransform))));
            Set(handler, "_wishBottle", Hidden(Child(ui, "WishBottle", typeof(RectTransform))));
            handler._cookingUI = Child(ui, "CookingUI", typeof(RectTransform));
            Set(handler, "_overnightUI", Hidden(Child(ui, "OvernightUI", typeof(RectTransform))));
            QuestLogScene.BuildQuestList(ui, panels[(int)MajorInventoryPanel.Quests]);

            GameObject tooltip = Child(ui, "Tooltip", typeof(RectTransform));
            Set(tooltip.AddComponent<Tooltip>(), "_descriptionTMP", Child(tooltip, "Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());

            GameObject notifications = Child(ui, "NotificationStack", typeof(RectTransform));
            Set(notifications.AddComponent<NotificationStack>(), "notificationPrefab", BuildNotificationPrefab());
        }

        private static Slot AddSlot(GameObject parent, Inventory inventory, int number)
        {
            Slot slot = Child(parent, "Slot" + number, typeof(RectTransform)).AddComponent<Slot>();
            slot.inventory = inventory;
            slot.slotNumber = number;
            return slot;
        }

        private static Notification BuildNotificationPrefab()
        {
            GameObject root = Engine.Prefab("Notification");
            root.AddComponent<CanvasGroup>();
            Notification notification = root.AddComponent<Notification>();
            Set(notification, "notificationTextTMP", Child(root, "Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            Set(notification, "amountTMP", Child(root, "Amount", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            GameObject image = Child(root, "Image", typeof(RectTransform));
            Set(notification, "notificationImageGameObject", image);
            Set(notification, "notificationImage", image.AddComponent<Image>());
            return notification;
        }

        #endregion

        #region Prefabs

        private static Prefabs BuildPrefabs()
        {
            Prefabs prefabs = new GameObject("Prefabs").AddComponent<Prefabs>();
            prefabs.ItemIcon = BuildItemIconPrefab();
            prefabs.Pickup = BuildPickupPrefab();
            prefabs.interaction = BuildWorldInteractionPrefab();

            // The badges and the water gauge an item adds to its icon.
            prefabs.bronzeQuality = ImagePrefab("BronzeQuality");
            prefabs.silverQuality = ImagePrefab("SilverQuality");
            prefabs.goldQuality = ImagePrefab("GoldQuality");
            prefabs.legendaryQuality = ImagePrefab("LegendaryQuality");
            prefabs.wateringCanSlider = Engine.Prefab("WateringCanSlider");
            prefabs.wateringCanSlider.AddComponent<Slider>();

            prefabs.Heart = Engine.Prefab("Heart");
            prefabs.Heart.AddComponent<SpriteRenderer>().sprite = prefabs.heartUIEmote = BlankSprite();
            prefabs.HeartAnimation = new UnityEngine.AnimationClip { length = 1f };

            prefabs.coins = BlankSprite();
            prefabs.commonRarityBackground = BlankSprite();
            prefabs.uncommonRarityBackground = BlankSprite();
            prefabs.rareRarityBackground = BlankSprite();
            prefabs.epicRarityBackground = BlankSprite();
            prefabs.legendaryRarityBackground = BlankSprite();
            prefabs.redRarityBackground = BlankSprite();

            // Every sound gets a silent clip and every particle effect an empty system.
            foreach (FieldInfo field in typeof(Prefabs).GetFields())
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(prefabs, AudioClip.Create(field.Name, 1, 1, 44100, false));
                }
                else if (field.FieldType == typeof(ParticleSystem))
                {
                    field.SetValue(prefabs, ParticlePrefab(field.Name));
                }
            }
            prefabs.interactables = LayerMask.GetMask("Default");
            return prefabs;
        }

        private static ParticleSystem ParticlePrefab(string name)
        {
            return Engine.Prefab(name).AddComponent<ParticleSystem>();
        }

        private static GameObject ImagePrefab(string name)
        {
            GameObject root = Engine.Prefab(name);
            root.AddComponent<Image>().sprite = BlankSprite();
            return root;
        }

        private static ItemIcon BuildItemIconPrefab()
        {
            GameObject root = Engine.Prefab("ItemIcon");
            root.AddComponent<CanvasGroup>();
            ItemIcon icon = root.AddComponent<ItemIcon>();
            GameObject rarity = Child(root, "RarityBackground", typeof(RectTransform));
            GameObject image = Child(root, "Image", typeof(RectTransform));
            GameObject amount = Child(root, "Amount", typeof(RectTransform));
            GameObject extra = Child(root, "Extra", typeof(RectTransform));
            Set(icon, "_rarityBackground", rarity.AddComponent<Image>());
            Set(icon, "_image", image.AddComponent<Image>());
            Set(icon, "_amountTMP", amount.AddComponent<TextMeshProUGUI>());
            Set(icon, "_extra", extra.transform);
            Set(icon, "rarityBackgroundCanvas", rarity.AddComponent<Canvas>());
            Set(icon, "itemImageCanvas", image.AddComponent<Canvas>());
            Set(icon, "amountCanvas", amount.AddComponent<Canvas>());
            Set(icon, "extraCanvas", extra.AddComponent<Canvas>());
            return icon;
        }

        /// <summary>
        /// A pickup: a body with a trigger the player walks into, child 0 the bobbing picture,
        /// and a "Hitbox" child, whose solid circle keeps the body out of walls and decorations.
        /// </summary>
        public static GameObject BuildPickupPrefab()
        {
            GameObject root = Engine.Prefab("Pickup");
            // Drag settles a dropped item near where it fell, as the spawn push would otherwise
            // carry it on forever.
            root.AddComponent<Rigidbody2D>().drag = 8f;
            CircleCollider2D trigger = root.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 0.25f;
            Pickup pickup = root.AddComponent<Pickup>();
            Set(pickup, "meshGenerator", Child(root, "Graphics").AddComponent<SpriteRenderer>());
            Set(pickup, "_pickupSound", AudioClip.Create("pickup", 1, 1, 44100, false));
            Set(pickup, "_dropSound", AudioClip.Create("drop", 1, 1, 44100, false));
            Child(root, "Hitbox").AddComponent<CircleCollider2D>().radius = 0.1f;
            return root;
        }

        /// <summary>
        /// The prompt: child 0 the faded group with the key image and the text.
        /// </summary>
        private static WorldInteraction BuildWorldInteractionPrefab()
        {
            GameObject root = Engine.Prefab("WorldInteraction");
            WorldInteraction interaction = root.AddComponent<WorldInteraction>();
            GameObject group = Child(root, "Group", typeof(RectTransform));
            group.AddComponent<CanvasGroup>();
            GameObject key = Child(group, "Key", typeof(RectTransform));
            interaction.interactionObject = key;
            Set(interaction, "_interactionImage", key.AddComponent<Image>());
            Set(interaction, "_interactionSprites", new List<Sprite> { BlankSprite() });
            Set(interaction, "_interactionText", Child(group, "Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            return interaction;
        }

        /// <summary>
        /// The held-item prefabs the item table names, each registered at the path its entry
        /// gives (UseItems/&lt;item name&gt;) and set up for that item.
        /// </summary>
        private static void BuildUseItems()
        {
            ConsumableStat tome = Engine.Prefab("Tome of Vitality").AddComponent<ConsumableStat>();
            Set(tome, "itemData", ItemDatabase.GetItemData(18100));
            Set(tome, "stat", StatType.Health);
            Set(tome, "statRange", new Vector2Int(5, 6));
            Register(tome);

            // One drop from each table: stones, and an apple or a bread.
            ConsumableBag bag = Engine.Prefab("Loot Bag").AddComponent<ConsumableBag>();
            Set(bag, "itemData", ItemDatabase.GetItemData(18001));
            Set(bag, "_drops", new List<RandomArray>
            {
                new RandomArray { drops = new List<Loot> { new Loot { drop = ItemDatabase.GetItemData(2001), dropChance = 1, dropAmount = new Vector2Int(2, 3) } } },
                new RandomArray
                {
                    drops = new List<Loot>
                    {
                        new Loot { drop = ItemDatabase.GetItemData(3044), dropChance = 1, dropAmount = new Vector2Int(1, 1) },
                        new Loot { drop = ItemDatabase.GetItemData(3032), dropChance = 1, dropAmount = new Vector2Int(1, 1) }
                    }
                }
            });
            Register(bag);

            // The farm's items and the tools.
            FarmScene.BuildHeldItems();
            Register(DecorationScene.WishJarPrefab());
        }

        private static void Register(UseItem useItem)
        {
            Resources.Register(UseItemFolder + "/" + useItem.gameObject.name, useItem);
        }

        #endregion

        #region Helpers

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        private static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(24, 24), new Rect(0, 0, 24, 24), new Vector2(0.5f, 0.5f));
        }

        #endregion
    }
}
