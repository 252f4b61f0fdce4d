using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// The content of the areas for the dialogue, quest, board, animal and decoration jobs: in
    /// "Town9" the SunHaven bulletin board with its task popup, a quest NPC spawner, a sign, an
    /// inspectable, a flower bed and a bramble for quests, and the mana infuser; the farm's animal
    /// corner; the guarded wheat field beyond it; the present in the first house; a treasure chest
    /// in the woods. The quest and NPC managers (with the resident Mira: her dialogue, quest and
    /// gift table) live in the "Player" scene. Art is blank.
    /// </summary>
    public static class TownScene
    {
        /// <summary>
        /// Where Mira stands at first and where her route ends, in the town's frame: clear of the
        /// farm's first-morning trigger and walks, as a resident of the Player scene stands in every
        /// area.
        /// </summary>
        public static readonly Vector2 MiraPosition = new Vector2(12f, 34f);
        public static readonly Vector2 MiraWalkTarget = new Vector2(16f, 34f);

        public static readonly Vector3 BoardPosition = new Vector3(4f, 26f, 0f);
        public static readonly Vector3 ManaInfuserPosition = new Vector3(30f, 40f, 0f);

        /// <summary>
        /// Adds this content to the area being built.
        /// </summary>
        public static void Build(string area)
        {
            switch (area)
            {
                case "Town9":
                    BuildTown();
                    break;
                case "2playerfarm":
                    RanchScene.Build();
                    break;
                case "Leftoffarm":
                    WheatFieldScene.Build();
                    break;
                case "Wilderness1":
                    TreasureChest chest = Object.Instantiate(DecorationScene.TreasureChestPrefab(), WorldScenes.At(new Vector3(-20f, 20f, 0f)), Quaternion.identity, GameManager.DecorationContainer);
                    chest.name = "TreasureChest";
                    chest.SetMeta(new DecorationPositionData());
                    break;
            }
            if (area.StartsWith("Tier1House"))
            {
                DecorationScene.AddPresent(WorldScenes.At(new Vector3(50f, 68f, 0f)));
            }
        }

        private static void BuildTown()
        {
            BuildBulletinBoard();
            BuildSpawner(QuestManager.Instance.GetQuest("WheatForMiraQuest"));

            GameObject sign = new GameObject("Sign");
            sign.transform.position = WorldScenes.At(new Vector3(40f, 30f, 0f));
            sign.AddComponent<BoxCollider2D>();
            SceneFields.Set(sign.AddComponent<Sign>(), "chatBubble", DialogueScene.Child(sign, "ChatBubble"));

            GameObject inspectable = new GameObject("Well");
            inspectable.transform.position = WorldScenes.At(new Vector3(44f, 30f, 0f));
            inspectable.AddComponent<BoxCollider2D>();
            Inspectable well = inspectable.AddComponent<Inspectable>();
            well.inspectionText = "An old stone well.";

            BuildFlowerBed();
            BuildBramble();
            DecorationScene.AddManaInfuser(WorldScenes.At(ManaInfuserPosition));
        }

        /// <summary>
        /// A bramble blocking the garden path, cut down with a weapon for its quest; gone for good
        /// once cut.
        /// </summary>
        private static void BuildBramble()
        {
            GameObject root = new GameObject("Bramble");
            root.transform.position = WorldScenes.At(new Vector3(52f, 30f, 0f));
            root.AddComponent<BoxCollider2D>();
            DialogueScene.Child(root, "Graphics").AddComponent<SpriteRenderer>().sprite = DialogueScene.BlankSprite();
            QuestHealthDecoration bramble = root.AddComponent<QuestHealthDecoration>();
            bramble.health = 10f;
            SceneFields.Set(bramble, "quest", QuestManager.Instance.GetQuest("ClearTheBrambleQuest"));
            SceneFields.Set(bramble, "progressTrigger", "cleared");
        }

        /// <summary>
        /// The bed where Jun's flower is planted for its quest: faint until the flower is set.
        /// </summary>
        private static void BuildFlowerBed()
        {
            GameObject root = new GameObject("FlowerBed");
            root.transform.position = WorldScenes.At(new Vector3(48f, 30f, 0f));
            root.AddComponent<BoxCollider2D>();
            GameObject graphics = DialogueScene.Child(root, "Graphics");
            graphics.AddComponent<MeshFilter>();
            graphics.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            MeshGenerator mesh = graphics.AddComponent<MeshGenerator>();
            mesh.sprite = DialogueScene.BlankSprite();
            mesh.shader = new Material(Shader.Find("Sprites/Default"));
            QuestPlaceable placeable = root.AddComponent<QuestPlaceable>();
            SceneFields.Set(placeable, "itemToPlace", ItemDatabase.GetItemData(ItemID.JunsFlower));
            SceneFields.Set(placeable, "quest", QuestManager.Instance.GetQuest("PlantJunsFlowerQuest"));
            SceneFields.Set(placeable, "progressTrigger", "planted");
        }

        /// <summary>
        /// The managers the quest log and the NPCs reach from every area, which live in the
        /// "Player" scene: the quest assets, the resident NPCs (Mira) with their portraits, the
        /// board task lists, the relationship hearts and the rewards popup.
        /// </summary>
        public static void BuildManagers()
        {
            List<QuestAsset> quests = QuestContent.Quests();

            QuestManager questManager = new GameObject("QuestManager").AddComponent<QuestManager>();
            SceneFields.Set(questManager, "quests", quests);

            NPCManager npcManager = new GameObject("NPCManager").AddComponent<NPCManager>();
            SceneFields.Set(npcManager, "npcPrefabs", new List<NPCAI> { BuildMiraPrefab(quests[0]) });
            npcManager.npcImages[QuestContent.NPCName] = DialogueScene.BlankSprite();

            BulletinBoardManager boardManager = new GameObject("BulletinBoardManager").AddComponent<BulletinBoardManager>();
            SceneFields.Set(boardManager, "sunHavenBulletinBoardQuests", new List<QuestAsset> { quests[1], quests[2] });
            // No Withergate or Nelvari board stands in these areas; their daily draw takes the same tasks.
            SceneFields.Set(boardManager, "withergateBulletinBoardQuests", new List<QuestAsset> { quests[1], quests[2] });
            SceneFields.Set(boardManager, "nelvariBulletinBoardQuests", new List<QuestAsset> { quests[1], quests[2] });

            BuildRelationshipHUD();
            BuildQuestRewards();
            RanchScene.BuildManagers();
        }

        /// <summary>
        /// Mira: a villager with a body, graphics with an animator, quest icons, a daily dialogue
        /// cycle and a one-liner, the wheat quest, a gift table (loves apples, likes wheat and
        /// bread, dislikes stone) and a walk route to MiraWalkTarget.
        /// </summary>
        public static NPCAI BuildMiraPrefab(QuestAsset quest)
        {
            GameObject root = Engine.Prefab(QuestContent.NPCName);
            root.transform.position = WorldScenes.Origin("Town9") + MiraPosition;
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<BoxCollider2D>();
            NPCAI npc = root.AddComponent<NPCAI>();

            GameObject graphics = DialogueScene.Child(root, "Graphics");
            graphics.AddComponent<SpriteRenderer>();
            graphics.AddComponent<Animator>();

            GameObject icons = DialogueScene.Child(root, "QuestIcons");
            NPCQuestIcons questIcons = icons.AddComponent<NPCQuestIcons>();
            SceneFields.Set(questIcons, "questReadyIcon", DialogueScene.Child(icons, "QuestReady"));
            SceneFields.Set(questIcons, "questCompleteIcon", DialogueScene.Child(icons, "QuestComplete"));

            SceneFields.Set(npc, "_npcName", QuestContent.NPCName);
            npc.title = "Gardener";
            SceneFields.Set(npc, "_romanceable", true);
            SceneFields.Set(npc, "_bust", DialogueScene.BlankSprite());
            SceneFields.Set(npc, "npcImage", DialogueScene.BlankSprite());
            SceneFields.Set(npc, "_dialogueCycles", new List<DialogueCycle>
            {
                new DialogueCycle { text = QuestContent.Text("MiraCycle1", QuestContent.MiraCycle), oneLiners = new List<DialogueSelection>() }
            });
            SceneFields.Set(npc, "_oneLiners", new List<DialogueSelection>
            {
                new DialogueSelection { characterProgressTokens = new List<Progress>(), worldProgressTokens = new List<Progress>(), text = new List<TextAsset> { QuestContent.Text("MiraOneLiner", QuestContent.MiraOneLiner) } }
            });
            SceneFields.Set(npc, "_quests", new List<QuestAsset> { quest });

            NPCGiftTable giftTable = ScriptableObject.CreateInstance<NPCGiftTable>();
            giftTable.love = new List<ItemData> { ItemDatabase.GetItemData(3044) };
            giftTable.loveResponses = new List<string> { "An ITEM! My favourite!" };
            giftTable.like = new List<ItemData> { ItemDatabase.GetItemData(11000), ItemDatabase.GetItemData(3032) };
            giftTable.likeResponses = new List<string>();
            giftTable.good = new List<ItemData>();
            giftTable.goodResponses = new List<string>();
            giftTable.dislike = new List<ItemData> { ItemDatabase.GetItemData(2001) };
            giftTable.dislikeResponses = new List<string> { "A ITEM? Really?" };
            SceneFields.Set(npc, "giftTable", giftTable);

            NPCWalkCycle walkCycle = ScriptableObject.CreateInstance<NPCWalkCycle>();
            walkCycle.paths.Add(new NPCPath
            {
                path = new List<PathDescription> { new PathDescription { location = WorldScenes.Origin("Town9") + MiraPosition }, new PathDescription { location = WorldScenes.Origin("Town9") + MiraWalkTarget } }
            });
            SceneFields.Set(npc, "walkCycle", walkCycle);
            return npc;
        }

        private static void BuildRelationshipHUD()
        {
            GameObject hud = new GameObject("RelationshipHUD", typeof(RectTransform));
            RelationshipHUD relationshipHUD = hud.AddComponent<RelationshipHUD>();
            GameObject heart = Engine.Prefab("HeartIcon");
            heart.AddComponent<Image>();
            heart.AddComponent<Animator>();
            SceneFields.Set(relationshipHUD, "heartIconPrefab", heart);
            SceneFields.Set(relationshipHUD, "heartIconPanel", DialogueScene.Child(hud, "Hearts", typeof(RectTransform)).transform);
        }

        private static void BuildQuestRewards()
        {
            GameObject root = new GameObject("QuestRewards", typeof(RectTransform));
            QuestRewards rewards = root.AddComponent<QuestRewards>();
            GameObject popup = DialogueScene.Child(root, "RewardsPopup", typeof(RectTransform));
            popup.SetActive(false);
            SceneFields.Set(rewards, "rewardsPopup", popup);
            SceneFields.Set(rewards, "guaranteedRewardsPanel", DialogueScene.Child(popup, "GuaranteedRewards", typeof(RectTransform)).transform);
            SceneFields.Set(rewards, "choiceRewardsPanel", DialogueScene.Child(popup, "ChoiceRewards", typeof(RectTransform)).transform);
            SceneFields.Set(rewards, "itemImagePrefab", BuildItemImagePrefab());
            SceneFields.Set(rewards, "acceptButton", DialogueScene.Child(popup, "AcceptRewards", typeof(RectTransform)).AddComponent<UnityEngine.UI.Button>());
        }

        public static ItemImage BuildItemImagePrefab()
        {
            GameObject root = Engine.Prefab("ItemImage");
            root.AddComponent<RectTransform>();
            ItemImage image = root.AddComponent<ItemImage>();
            ItemImageFields(image, root);
            return image;
        }

        private static void ItemImageFields(ItemImage image, GameObject root)
        {
            SceneFields.Set(image, "_image", DialogueScene.Child(root, "Image", typeof(RectTransform)).AddComponent<Image>());
            SceneFields.Set(image, "_rarityBackground", DialogueScene.Child(root, "Rarity", typeof(RectTransform)).AddComponent<Image>());
            SceneFields.Set(image, "_amountTMP", DialogueScene.Child(root, "Amount", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            SceneFields.Set(image, "_extra", DialogueScene.Child(root, "Extra", typeof(RectTransform)).transform);
        }

        /// <summary>
        /// The SunHaven board: its quest icons, the board UI with two post-its (two reward icons
        /// each) and the task popup with Accept and Close buttons.
        /// </summary>
        private static void BuildBulletinBoard()
        {
            GameObject root = new GameObject("BulletinBoard");
            root.transform.position = WorldScenes.At(BoardPosition);
            root.AddComponent<BoxCollider2D>();
            BulletinBoard board = root.AddComponent<BulletinBoard>();
            SceneFields.Set(board, "bulletinBoardType", BulletinBoardType.SunHaven);
            SceneFields.Set(board, "inOrder", true);

            GameObject icons = DialogueScene.Child(root, "QuestIcons");
            NPCQuestIcons questIcons = icons.AddComponent<NPCQuestIcons>();
            SceneFields.Set(questIcons, "questReadyIcon", DialogueScene.Child(icons, "QuestReady"));
            SceneFields.Set(questIcons, "questCompleteIcon", DialogueScene.Child(icons, "QuestComplete"));

            GameObject ui = DialogueScene.Child(root, "BulletinBoardUI", typeof(RectTransform));
            SceneFields.Set(board, "ui", ui);
            SceneFields.Set(board, "task1", BuildPostit(ui, "Task0"));
            SceneFields.Set(board, "task2", BuildPostit(ui, "Task1"));

            GameObject popupObject = DialogueScene.Child(ui, "TaskPopup", typeof(RectTransform));
            TaskPopup popup = popupObject.AddComponent<TaskPopup>();
            SceneFields.Set(popup, "questNameTMP", Text(popupObject, "Name"));
            SceneFields.Set(popup, "questDecriptionTMP", Text(popupObject, "Description"));
            SceneFields.Set(popup, "questReceiverTMP", Text(popupObject, "Receiver"));
            SceneFields.Set(popup, "npcImage", DialogueScene.Child(popupObject, "NPCImage", typeof(RectTransform)).AddComponent<Image>());
            SceneFields.Set(popup, "rewardsTMP", DialogueScene.Child(popupObject, "Rewards", typeof(RectTransform)).transform);
            SceneFields.Set(popup, "itemIcons", Icons(popupObject, 2));
            UnityEngine.UI.Button accept = DialogueScene.Child(popupObject, "AcceptTask", typeof(RectTransform)).AddComponent<UnityEngine.UI.Button>();
            accept.onClick.AddListener(popup.AcceptQuest);
            SceneFields.Set(popup, "button", accept);
            DialogueScene.Child(popupObject, "ClosePopup", typeof(RectTransform)).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(popup.ClosePopup);
            SceneFields.Set(board, "taskPopup", popup);

            DialogueScene.Child(ui, "CloseBoard", typeof(RectTransform)).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(board.CloseUI);
        }

        private static TaskPostit BuildPostit(GameObject ui, string name)
        {
            GameObject root = DialogueScene.Child(ui, name, typeof(RectTransform));
            TaskPostit postit = root.AddComponent<TaskPostit>();
            root.AddComponent<Image>();
            SceneFields.Set(postit, "canvasGroup", root.AddComponent<CanvasGroup>());
            SceneFields.Set(postit, "questNameTMP", Text(root, "Name"));
            SceneFields.Set(postit, "questReceiverTMP", Text(root, "Receiver"));
            SceneFields.Set(postit, "questPointsTMP", Text(root, "Points"));
            SceneFields.Set(postit, "coinsTMP", Text(root, "Coins"));
            SceneFields.Set(postit, "rewardsTMP", DialogueScene.Child(root, "Rewards", typeof(RectTransform)).transform);
            SceneFields.Set(postit, "rewardIcons", Icons(root, 2));
            return postit;
        }

        private static List<ItemImage> Icons(GameObject parent, int count)
        {
            List<ItemImage> icons = new List<ItemImage>();
            for (int i = 0; i < count; i++)
            {
                GameObject icon = DialogueScene.Child(parent, "Reward" + i, typeof(RectTransform));
                ItemImage image = icon.AddComponent<ItemImage>();
                ItemImageFields(image, icon);
                icons.Add(image);
            }
            return icons;
        }

        /// <summary>
        /// Spawns Mira's temporary copy by the town square from 10:00 to 14:00 once her quest has
        /// been held for a day; talking to her there turns the quest in.
        /// </summary>
        private static void BuildSpawner(QuestAsset quest)
        {
            NPCSpawnManager spawner = new GameObject("NPCSpawnManager").AddComponent<NPCSpawnManager>();
            SceneFields.Set(spawner, "npcSpawnInfos", new List<NPCSpawnInfo>
            {
                new NPCSpawnInfo
                {
                    npcName = QuestContent.NPCName,
                    npcLocation = new PathDescription { location = WorldScenes.At(new Vector2(30f, 34f)) },
                    npcDialogueText = "Did you bring the wheat?",
                    quest = quest,
                    spawnTime = new Vector2Int(10, 14)
                }
            });
        }

        private static TextMeshProUGUI Text(GameObject parent, string name)
        {
            return DialogueScene.Child(parent, name, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        }
    }
}
