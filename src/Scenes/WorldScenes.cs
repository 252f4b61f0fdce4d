using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Wish.SceneFields;

namespace Wish
{
    /// <summary>
    /// The areas the game travels between, in their plainest form: each holds the objects the code
    /// looks up by name or type (the "GlobalLight", the scene settings table, the area's main
    /// music) and the portals that lead out of it.
    /// </summary>
    public static partial class WorldScenes
    {
        /// <summary>
        /// Build index, name, map type, town, interior, light multiplier.
        /// </summary>
        private static readonly (int index, string name, MapType map, TownType town, bool interior, float light)[] Areas =
        {
            (10, "2playerfarm", MapType.Farm, TownType.SunHaven, false, 1f),
            (11, "Town9", MapType.Normal, TownType.SunHaven, false, 1f),
            (12, "Bar", MapType.House, TownType.SunHaven, true, 1f),
            (13, "DragonsMeet", MapType.Normal, TownType.SunHaven, false, 1f),
            (14, "Sewer", MapType.Normal, TownType.Withergate, true, 0.5f),
            (15, "Withergate", MapType.Normal, TownType.Withergate, false, 1f),
            (16, "Withergatecastletransition", MapType.Normal, TownType.Withergate, false, 1f),
            (17, "TrainInterior", MapType.House, TownType.SunHaven, true, 1f),
            (18, "Quarry", MapType.Mine, TownType.SunHaven, false, 1f),
            (19, "Wilderness1", MapType.Forest, TownType.SunHaven, false, 1f),
            (20, "Leftoffarm", MapType.Normal, TownType.SunHaven, false, 1f),
            (21, "Tier1House0", MapType.House, TownType.SunHaven, true, 1f),
            (22, "Tier1House1", MapType.House, TownType.SunHaven, true, 1f),
            (23, "Tier1House2", MapType.House, TownType.SunHaven, true, 1f),
            (24, "Tier1House3", MapType.House, TownType.SunHaven, true, 1f),
            (25, "Tier1House4", MapType.House, TownType.SunHaven, true, 1f),
            (26, "Tier1House5", MapType.House, TownType.SunHaven, true, 1f),
            (27, "Tier1House6", MapType.House, TownType.SunHaven, true, 1f),
            (28, "Tier1House7", MapType.House, TownType.SunHaven, true, 1f),
            (29, "BigBridge", MapType.Normal, TownType.SunHaven, false, 1f),
            (32, "IntroWagon", MapType.Normal, TownType.SunHaven, false, 1f),
        };

        /// <summary>
        /// The origin of each area's frame, in whole tiles (world x, y × √2, so the tile grid stays
        /// aligned): its builders' positions are taken from it, and a portal's destination from its
        /// target's, so each area stands where the game's own spots put the player and the people
        /// (the farm's arrival by the field, the town's streets under Lucia's and Roza's spots, the
        /// bar's exit by the bar scene's spot, the sewer's dock, the quarry's gate by the mines' way
        /// out, the wheat field's entry by Charon's landing). Other areas' spots are at zero.
        /// </summary>
        private static readonly Dictionary<string, Vector2Int> Origins = new Dictionary<string, Vector2Int>
        {
            { "2playerfarm", new Vector2Int(341, 66) },
            { "Town9", new Vector2Int(390, 237) },
            { "Bar", new Vector2Int(171, 68) },
            { "Sewer", new Vector2Int(12, 92) },
            { "Quarry", new Vector2Int(78, 76) },
            { "Leftoffarm", new Vector2Int(170, 85) },
        };

        /// <summary>
        /// The area being built, whose origin At adds.
        /// </summary>
        internal static string Building;

        public static Vector2Int OriginTile(string area)
        {
            return area != null && Origins.TryGetValue(area, out Vector2Int tile) ? tile : Vector2Int.zero;
        }

        public static Vector2 Origin(string area)
        {
            Vector2Int tile = OriginTile(area);
            return new Vector2(tile.x, tile.y * Constants.SQRT_TWO);
        }

        /// <summary>
        /// A position of the area being built, in the world.
        /// </summary>
        internal static Vector3 At(Vector3 position)
        {
            return position + (Vector3)Origin(Building);
        }

        internal static Vector2 At(Vector2 position)
        {
            return position + Origin(Building);
        }

        private static readonly Dictionary<TownType, AudioClip> Music = new Dictionary<TownType, AudioClip>();
        private static AudioClip NightMusic;

        public static void Register()
        {
            foreach (var area in Areas)
            {
                var a = area;
                SceneManager.Register(a.index, a.name, () => Build(a.name, a.town));
            }
        }

        /// <summary>
        /// The objects of the "Player" scene that keep time and play the cutscenes: the play
        /// settings, the clock with its HUD and light keys, the help hints, the managers of the
        /// overnight pass, the player's lantern, the cutscenes that change area, and the
        /// cutscene people and barracks commission added to the quest managers. (The screen fade
        /// and scene travel live on the boot object the main menu keeps.)
        /// </summary>
        public static void BuildManagers()
        {
            PlaySettings play = ScriptableObject.CreateInstance<PlaySettings>();
            play.name = "PlaySettings";
            play.spawnEnemies = true;
            play.spawnFish = true;
            play.enableEmotes = true;
            play.enableDayCycle = true;
            play.allowDeath = true;
            play.unlockAllSpells = false;
            play.DayCycleSpeed = Speed.x1;
            Set(new GameObject("PlaySettingsManager").AddComponent<PlaySettingsManager>(), "_playSettings", play);

            GameObject hud = new GameObject("TimeHUD", typeof(RectTransform));
            DayCycle dayCycle = new GameObject("DayCycle").AddComponent<DayCycle>();
            foreach (string field in new[] { "_dayTMP", "_weekdayTMP", "_timeTMP", "_moneyTMP", "_ticketsTMP", "_orbsTMP" })
            {
                Set(dayCycle, field, Child(hud, field.Trim('_').Replace("TMP", "Text")).AddComponent<TextMeshProUGUI>());
            }
            Set(dayCycle, "_money", Child(hud, "Money"));
            Set(dayCycle, "_tickets", Child(hud, "Tickets"));
            Set(dayCycle, "_orbs", Child(hud, "Orbs"));
            Set(dayCycle, "_weatherImage", Child(hud, "Weather").AddComponent<Image>());

            // The help hints the cutscenes leave on screen, one per id.
            GameObject hint = Engine.Prefab("HelpTitleNotification");
            HelpTitleNotification hintPrefab = hint.AddComponent<HelpTitleNotification>();
            GameObject hintText = Child(hint, "Text");
            Set(hintPrefab, "_text", hintText.AddComponent<TextMeshProUGUI>());
            Set(Child(hud, "HelpNotification").AddComponent<HelpNotification>(), "_notificationPrefab", hintPrefab);
            foreach (string field in new[] { "_dayImage", "_nightImage", "_rainingDayImage", "_rainingNightImage" })
            {
                Set(dayCycle, field, Blank());
            }
            // Bright from morning to afternoon, dim in the evening, dark after midnight.
            Set(dayCycle, "_lightSettings", new[]
            {
                new LightSettings { hour = 6, globalLightColor = Color.white, globalLightIntensity = 1f },
                new LightSettings { hour = 18, globalLightColor = Color.white, globalLightIntensity = 0.5f },
                new LightSettings { hour = 30, globalLightColor = Color.black, globalLightIntensity = 0.2f },
            });

            foreach (Type manager in new[] { typeof(WorldController), typeof(FoliageManager) })
            {
                new GameObject(manager.Name).AddComponent(manager);
            }
            GameObject player = GameObject.Find("Player");

            // The lantern the first night's cutscene lights around the player; off until then.
            GameObject lantern = new GameObject("Point Light");
            lantern.transform.SetParent(player.transform, false);
            lantern.AddComponent<Light>().type = LightType.Point;
            lantern.AddComponent<LightFlicker>();
            lantern.SetActive(false);

            // Scenes that change area halfway live here, beside the player, so they outlast the area
            // they start in; their triggers stand in that area.
            // Their paths are in the town's frame.
            Building = "Town9";
            LuciaCutscene lucia = Cutscene<LuciaCutscene>("LuciaCutscene");
            Set(lucia, "_playerPath", Path(new Vector2(30, 0), new Vector2(30, -6)));
            Set(lucia, "_luciaPath", Path(new Vector2(28, 0), new Vector2(28, -8)));
            Set(lucia, "_nathanielPath", Path(new Vector2(28, 2), new Vector2(40, 2)));
            Cutscene<LuciaCutscene2>("LuciaCutscene2");
            StoryManagers();
            Building = null;

            // The people the cutscenes bring in for the length of a scene, beside the residents.
            NPCManager npcs = UnityEngine.Object.FindObjectOfType<NPCManager>();
            List<NPCAI> temporary = new List<NPCAI> { Npc("Lucia"), Npc("Nathaniel"), Npc("Emmett"), Npc("Roza"), Npc("Anne"), Npc("Solon"), Npc("Peter"), Npc("Lynn"), Npc("Liam"), Npc("GenericGuard1") };
            Set(npcs, "temporaryNPCPrefabs", temporary);
            // The barracks post a weekly commission, drawn at the world's setup and each week.
            Set(UnityEngine.Object.FindObjectOfType<BulletinBoardManager>(), "barracksCommissionQuests", new List<QuestAsset> { Task("BarracksCommissionQuest", 7) });
            // The letters of the day and the merchants' daily stock.
            MailScene.AddMailManager();
            ShopScene.AddSaleManager(ShopScene.GeneralStore);
            StoryCutsceneScenes.BuildManagers();
        }

        /// <summary>
        /// A zone the player may not cross yet: walking into it calls the quest manager's
        /// StopPlayer, which walks the player back to the reset spot.
        /// </summary>
        private static GameObject Guard(string name, Vector2 position, Vector2 size, UnityEngine.Events.UnityAction stopPlayer)
        {
            GameObject zone = new GameObject(name);
            zone.transform.position = At(position);
            BoxCollider2D trigger = zone.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = size;
            BlockedZoneTrigger blocked = zone.AddComponent<BlockedZoneTrigger>();
            blocked.playerEntered = new UnityEngine.Events.UnityEvent();
            blocked.playerEntered.AddListener(stopPlayer);
            return zone;
        }

        /// <summary>
        /// A person: a body that walks its paths, with its picture in "Graphics" and its bust.
        /// </summary>
        internal static NPCAI Npc(string name)
        {
            NPCAI npc = Body(Engine.Prefab(name), name);
            // No daily cycle: a plain line, or the quest dialogue a scene hands them (SetQuestList).
            Set(npc, "_dialogueCycles", new List<DialogueCycle>());
            Set(npc, "_oneLiners", new List<DialogueSelection>
            {
                new DialogueSelection { characterProgressTokens = new List<Progress>(), worldProgressTokens = new List<Progress>(), text = new List<TextAsset> { QuestContent.Text(name + "OneLiner", "Dialogue::Hello!\nEnd\n") } }
            });
            return npc;
        }

        /// <summary>
        /// A person standing in the area under parent, shown by the scene that uses it.
        /// </summary>
        internal static NPCAI Resident(GameObject parent, string name, Vector2 position)
        {
            GameObject root = new GameObject(name);
            root.transform.SetParent(parent.transform, false);
            root.transform.position = At(position);
            return Body(root, name);
        }

        private static NPCAI Body(GameObject root, string name)
        {
            root.AddComponent<Rigidbody2D>();
            root.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            GameObject graphics = new GameObject("Graphics");
            graphics.transform.SetParent(root.transform, false);
            graphics.AddComponent<SpriteRenderer>();
            NPCAI npc = root.AddComponent<NPCAI>();
            Set(npc, "_npcName", name);
            Set(npc, "_bust", Blank());
            return npc;
        }

        private static Sprite Blank()
        {
            return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
        }

        private static QuestAsset Task(string name, int days)
        {
            QuestAsset task = ScriptableObject.CreateInstance<QuestAsset>();
            task.name = name;
            task.questName = name;
            task.daysToDo = days;
            return task;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static void Build(string name, TownType town)
        {
            Building = name;
            new GameObject("GlobalLight").AddComponent<Light>();
            DecorationScene.RegisterDecorations(new GameObject("GameManager").AddComponent<GameManager>());
            SettingsTable();
            MainMusic(town);
            Cursor();
            switch (name)
            {
                case "Town9":
                    ShopScene.AddGeneralStore(At(new Vector2(-20, 0)));
                    Portal("ToFarm", new Vector2(0, -20), "2playerfarm", new Vector2(30, 40));
                    ScenePortalSpot bar = Portal("BarDoor", new Vector2(10, 10), "Bar", new Vector2(5, 1));
                    Set(bar, "hasOpenAndCloseTime", true);
                    Set(bar, "openTime", 12f);
                    Set(bar, "closeTime", 24f);
                    ScenePortalSpot sewer = Portal("SewerGrate", new Vector2(-10, 10), "Sewer", new Vector2(2, 2));
                    Set(sewer, "_progessChecks", new List<Progress> { Flag("JourneyToWithergateCutscene2") });
                    Set(sewer, "_cantEnterNotificiation", "The grate is locked.");
                    BarCutscene barScene = Scene<BarCutscene>("BarCutscene", new Vector2(20, 0));
                    Set(barScene, "_playerPath", Path(new Vector2(20, 0), new Vector2(16, 0)));
                    Set(barScene, "_luciaPath", Path(new Vector2(8, 0), new Vector2(14, 0)));

                    // The first evening: Lucia and Nathaniel greet the player and Lucia leads the way
                    // to the farm.
                    Trigger("LuciaCutscene", UnityEngine.Object.FindObjectOfType<LuciaCutscene>(), new Vector2(30, 0));

                    // Roza's training at the barracks, one part per lesson; each next part waits for
                    // the dummy's flag of the lesson before.
                    GameObject gate = new GameObject("BarracksBarrier");
                    gate.AddComponent<BoxCollider2D>().size = new Vector2(10, 1);
                    gate.SetActive(false);
                    string previous = null;
                    foreach ((string part, string lesson, Cutscene cutscene) in new (string, string, Cutscene)[]
                    {
                        ("BarracksIntro1", null, Scene<BarracksIntro1_Start>("BarracksIntro1", new Vector2(60, 0))),
                        ("BarracksIntro2", "HitDummy3Times", Scene<BarracksIntro2_Middle>("BarracksIntro2", new Vector2(60, 4))),
                        ("BarracksIntro3", "HitDummy3TimesAirborne", Scene<BarracksIntro3_Crossbow>("BarracksIntro3", new Vector2(60, 8))),
                    })
                    {
                        Set(cutscene, "nathanielPath", Path(new Vector2(60, 14)));
                        Set(cutscene, "barrier", gate);
                        if (previous != null)
                        {
                            Set(GameObject.Find(part + "Trigger").GetComponent<ProgressTrigger>(), "_progressCompleteTriggers",
                                new List<Progress> { Flag(previous), Flag(lesson) });
                        }
                        previous = part;
                    }

                    // Stephen the glorite thug before Nathaniel and Roza; the player decides.
                    GameObject thugScene = new GameObject("GloriteThugAssets");
                    GloriteThugCutscene thug = Scene<GloriteThugCutscene>("GloriteThugCutscene", new Vector2(80, 0));
                    Set(thug, "assets", thugScene);
                    Set(thug, "playerPath", new PathDescription { location = At(new Vector2(80, 2)) });
                    Set(thug, "nathaniel", Resident(thugScene, "Nathaniel", new Vector2(84, 2)));
                    Set(thug, "roza", Resident(thugScene, "Roza", new Vector2(84, 0)));
                    Set(thug, "gloriteThug", Resident(thugScene, "Stephen", new Vector2(82, 4)));

                    // The bulletin board's two parts: the second plays once the board was opened.
                    GameObject barrier = new GameObject("BoardBarrier");
                    barrier.AddComponent<BoxCollider2D>().size = new Vector2(10, 1);
                    barrier.SetActive(false);
                    BulletinBoardCutscene1_Start boardStart = Scene<BulletinBoardCutscene1_Start>("BulletinBoardCutscene1", new Vector2(0, 20));
                    Set(boardStart, "luciaLocation", new PathDescription { location = At(new Vector2(0, 26)) });
                    Set(boardStart, "barrier", barrier);
                    BulletinBoardCutscene2_End boardEnd = Scene<BulletinBoardCutscene2_End>("BulletinBoardCutscene2", new Vector2(0, 22));
                    Set(boardEnd, "luciaLocation", new PathDescription { location = At(new Vector2(0, 26)) });
                    Set(boardEnd, "barrier", barrier);
                    Set(GameObject.Find("BulletinBoardCutscene2Trigger").GetComponent<ProgressTrigger>(), "_progressCompleteTriggers",
                        new List<Progress> { Flag("BulletinBoardCutscene1"), Flag("OpenedBulletinBoard") });

                    // The story people of the town (Lucia, Roza) and the north exit, guarded until
                    // the Sun Dragon's protection.
                    SunHavenTownQuestManager story = new GameObject("SunHavenTownQuestManager").AddComponent<SunHavenTownQuestManager>();
                    Set(story, "journeyToDragonsMeet1", QuestManager.Instance.GetQuest("TheSunDragonsProtection1Quest"));
                    Set(story, "journeyToDragonsMeet2", QuestManager.Instance.GetQuest("TheSunDragonsProtection2Quest"));
                    // The journey cutscene lives next to the player, as it changes area halfway.
                    Set(story, "journeyToDragonsMeetCutscene1", UnityEngine.Object.FindObjectOfType<JourneyToDragonsMeetCutscene1>());
                    Set(story, "nathanielTalkingGuard", new GameObject("NathanielTalkingGuard"));
                    Set(story, "stopPlayer", Guard("NorthGuard", new Vector2(0, 60), new Vector2(10, 1), story.StopPlayer));
                    Set(story, "resetPlayerSpot", Path(new Vector2(0, 56)));
                    new GameObject("TownNorthEntranceQuestManager").AddComponent<TownNorthEntranceQuestManager>();
                    break;
                case "DragonsMeet":
                    new GameObject("DragonsMeetQuestManager").AddComponent<DragonsMeetQuestManager>();
                    break;
                case "BigBridge":
                    // South out of the forest; the guard stands between the arrival and the far side.
                    Portal("ToWilderness", new Vector2(-4, 0), "Wilderness1", new Vector2(1, -1));
                    BigBridgeQuestManager bridge = new GameObject("BigBridgeQuestManager").AddComponent<BigBridgeQuestManager>();
                    Set(bridge, "stopPlayer", Guard("BridgeGuard", new Vector2(10, 0), new Vector2(1, 6), bridge.StopPlayer));
                    Set(bridge, "resetPlayerSpot", Path(new Vector2(6, 0)));
                    break;
                case "Sewer":
                    // The far end, where the ferry leaves the player, leads on into Withergate south of
                    // Cordelia's scene.
                    Portal("ToWithergate", new Vector2(126, 0), "Withergate", new Vector2(20, 3));
                    break;
                case "Withergate":
                    Portal("ToSewer", new Vector2(20, 0), "Sewer", new Vector2(134.5833f, 129.813f) - Origin("Sewer"));
                    break;
                case "Bar":
                    // Out by the bar's door, whichever way the player came in (the bar scene enters by a scene change).
                    Portal("BarExit", new Vector2(5, -2), "Town9", new Vector2(10, 7.5f));
                    GameObject bard = new GameObject("BardMusic");
                    bard.transform.position = At(new Vector3(10, 10, 0));
                    AudioSource song = bard.AddComponent<AudioSource>();
                    song.clip = AudioClip.Create("bard", 44100, 1, 44100, false);
                    song.loop = true;
                    MusicZone zone = bard.AddComponent<MusicZone>();
                    zone.minDistance = 2;
                    zone.maxDistance = 10;
                    break;
                case "2playerfarm":
                    Portal("ToTown", new Vector2(30, 44), "Town9", new Vector2(0, -16));
                    // Lucia meets the wagon's night arrival (396.79, 296.51) a few steps south of it.
                    GuardForestCutscene guard = Scene<GuardForestCutscene>("GuardForestCutscene", new Vector2(56, 198));
                    Set(guard, "_playerPath", Path(new Vector2(56, 198), new Vector2(56, 192)));
                    Set(guard, "_luciaPath", Path(new Vector2(58, 194), new Vector2(58, 190)));

                    // Once the house stands, the player walks in for the first time.
                    Trigger("LuciaCutscene2", UnityEngine.Object.FindObjectOfType<LuciaCutscene2>(), new Vector2(40, 30));
                    Set(GameObject.Find("LuciaCutscene2Trigger").GetComponent<ProgressTrigger>(), "_progressCompleteTriggers",
                        new List<Progress> { Flag("LuciaCutscene"), Flag("PlacedHouse") });

                    // The farm's first days: the house, the tool tips, Anne's lessons, Lucia's visit.
                    PlayerFarmQuestManager farm = new GameObject("PlayerFarmQuestManager").AddComponent<PlayerFarmQuestManager>();
                    Set(farm, "luciaQuest", QuestManager.Instance.GetQuest("TheSunDragonsProtection1Quest"));
                    Set(farm, "anneOneLiner", QuestContent.Text("AnneOneLiner", "Dialogue::Plant your seeds and water them!\nEnd\n"));
                    break;
            }
            WorldObjects.Build(name);
            FarmScene.Build(name);
            BuildStory(name);
            StoryCutsceneScenes.Build(name);
            ForestScene.Build(name);
            TownScene.Build(name);
            Building = null;
        }

        /// <summary>
        /// Every area's settings, keyed by build index and by name, as the manager's inspector
        /// table holds them.
        /// </summary>
        private static void SettingsTable()
        {
            SceneSettingsManager manager = new GameObject("SceneSettingsManager").AddComponent<SceneSettingsManager>();
            foreach (var area in Areas)
            {
                SceneSettings settings = ScriptableObject.CreateInstance<SceneSettings>();
                settings.name = area.name;
                settings.sceneName = area.name;
                settings.mapType = area.map;
                settings.townType = area.town;
                settings.interior = area.interior;
                settings.globalLightMultiplier = area.light;
                settings.prePlacedDecorations = DecorationScene.PrePlaced(area.name);
                manager.sceneDictionary[area.index] = settings;
                manager.sceneNameDictionary[area.name] = settings;
                manager.sceneIndexDictionary[area.name] = area.index;
            }
        }

        /// <summary>
        /// The cursor that portals and held items change as the mouse passes over them.
        /// </summary>
        private static void Cursor()
        {
            GameObject cursor = new GameObject("Cursor", typeof(RectTransform));
            MouseVisualManager mouse = cursor.AddComponent<MouseVisualManager>();
            Set(mouse, "_cursorImage", cursor.AddComponent<Image>());
            Set(mouse, "_defaultCursor", Blank());
            Set(mouse, "_useCursor", Blank());
        }

        /// <summary>
        /// Each town has its own day music and all share the night music; a clip is one asset, so
        /// moving between areas of the same town keeps the playing instance.
        /// </summary>
        private static void MainMusic(TownType town)
        {
            if (!Music.TryGetValue(town, out AudioClip clip) || !clip)
            {
                clip = Music[town] = AudioClip.Create(town + "Music", 44100, 1, 44100, false);
            }
            if (!NightMusic)
            {
                NightMusic = AudioClip.Create("NightMusic", 44100, 1, 44100, false);
            }
            GameObject music = new GameObject("MainMusic");
            AudioSource source = music.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = 0.5f;
            source.loop = true;
            Set(music.AddComponent<MainMusic>(), "nightTimeMusic", NightMusic);
        }

        /// <summary>
        /// A cutscene with its progress flag, started by a trigger the player walks into.
        /// </summary>
        internal static T Scene<T>(string name, Vector2 trigger) where T : Cutscene
        {
            T cutscene = Cutscene<T>(name);
            Trigger(name, cutscene, trigger);
            return cutscene;
        }

        /// <summary>
        /// A cutscene object saving the flag of its name when it completes.
        /// </summary>
        internal static T Cutscene<T>(string name) where T : Cutscene
        {
            T cutscene = new GameObject(name).AddComponent<T>();
            Set(cutscene, "_cutsceneProgress", Flag(name));
            return cutscene;
        }

        /// <summary>
        /// The trigger that starts a cutscene when the player walks into it.
        /// </summary>
        internal static void Trigger(string name, Cutscene cutscene, Vector2 trigger)
        {
            GameObject triggerObject = new GameObject(name + "Trigger");
            triggerObject.transform.position = At(trigger);
            BoxCollider2D box = triggerObject.AddComponent<BoxCollider2D>();
            box.size = new Vector2(2, 2);
            box.isTrigger = true;
            ProgressTrigger start = triggerObject.AddComponent<ProgressTrigger>();
            start.cutscene = cutscene;
            Set(start, "_progressCompleteTriggers", new List<Progress>());
            Set(start, "_progessIncompleteTriggers", new List<Progress>());
            Set(start, "_completeQuests", new List<QuestAsset>());
        }

        internal static Progress Flag(string id)
        {
            Progress progress = ScriptableObject.CreateInstance<Progress>();
            progress.name = id;
            progress.progressID = id;
            return progress;
        }

        internal static List<PathDescription> Path(params Vector2[] points)
        {
            List<PathDescription> path = new List<PathDescription>();
            foreach (Vector2 point in points)
            {
                path.Add(new PathDescription { location = At(point) });
            }
            return path;
        }

        /// <summary>
        /// A walk-in portal: a trigger box that sends the player to the target scene and spot (in
        /// the target's frame).
        /// </summary>
        internal static ScenePortalSpot Portal(string name, Vector2 position, string scene, Vector2 destination)
        {
            GameObject go = new GameObject(name);
            go.transform.position = At(position);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(2, 2);
            box.isTrigger = true;
            ScenePortalSpot portal = go.AddComponent<ScenePortalSpot>();
            portal.SetScene(scene);
            portal.SetTeleportDestination(destination + Origin(scene));
            Set(portal, "_facingDirection", Direction.Any);
            Set(portal, "_progessChecks", new List<Progress>());
            Set(portal, "_cantEnterNotificiation", "");
            Set(portal, "enterOverrideText", "");
            return portal;
        }

    }
}
