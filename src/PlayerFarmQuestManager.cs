/*
 * Drives the opening farm tutorial. It gives the player a starting item, chains help notifications
 * as the hoe, seeds and watering can are first used, and spawns the temporary NPCs Anne and Lucia
 * when quest and save progress allow. Initialize and Start both wait for the owning player if none
 * exists yet; Initialize then handles Lucia and the item, while Setup subscribes to tool events
 * and sends the first prompts. Hour changes drive Lucia's spawn window, and Update polls every
 * frame for foliage, the item prompt and Anne. Each tutorial step is saved as a character progress
 * flag, so a finished prompt is not sent again.
 */
namespace Wish
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.Events;

    public class PlayerFarmQuestManager : MonoBehaviour, IInitializeOnSceneLoad
    {
        /// <summary>
        /// Lucia spawns only while this quest is neither held nor completed, and she is handed it
        /// as her quest list.
        /// </summary>
        [SerializeField] private QuestAsset luciaQuest;

        [SerializeField] private TextAsset anneOneLiner;

        /// <summary>
        /// Temporary NPCs owned by this manager; OnDisable removes them through NPCManager.
        /// </summary>
        private NPCAI lucia;
        private NPCAI anne;

        public void Initialize()
        {
            if (Player.Instance)
            {
                // Minute 0 is passed because SpawnLucia only reads the hour.
                SpawnLucia(SingletonBehaviour<DayCycle>.Instance.Time.Hour, 0);
                GiveHouse();
            }
            else
            {
                // Both calls read the player's quest list or inventory, so they wait until the
                // owning player exists.
                Player.OnPlayerInitializedAsOwner += () =>
                {
                    SpawnLucia(SingletonBehaviour<DayCycle>.Instance.Time.Hour, 0);
                    GiveHouse();
                };
            }
        }

        private void OnEnable()
        {
            // Both handlers get every hour change: SpawnLucia opens the 6 to 18 window and
            // DespawnLucia closes it.
            DayCycle.OnHourChange += SpawnLucia;
            DayCycle.OnHourChange += DespawnLucia;
        }

        private void OnDisable()
        {
            DayCycle.OnHourChange -= SpawnLucia;
            DayCycle.OnHourChange -= DespawnLucia;

            // Unity's bool conversion is false for destroyed objects, so this skips an NPC that
            // was never spawned or is already gone.
            if (lucia)
            {
                // The null-conditional call skips cleanup when no NPCManager instance exists.
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(lucia);
            }

            if (anne)
            {
                SingletonBehaviour<NPCManager>.Instance?.DestroyTemporaryNPC(anne);
            }
        }

        private void SpawnInitialFoliage()
        {
            SingletonBehaviour<FoliageManager>.Instance?.SpawnInitialFoliage();
        }

        private void Start()
        {
            if (Player.Instance)
            {
                Setup();
            }
            else
            {
                // Setup subscribes to tool events and reads the player's quest list, so it runs
                // only once the owning player exists.
                Player.OnPlayerInitializedAsOwner += Setup;
            }
        }

        private void GiveHouse()
        {
            // Adds item 10100 only when the player holds none and the world flag "PlacedHouse" is
            // unset, so repeated loads do not stack copies.
            if (!Player.Instance.Inventory.HasEnough(10100, 1) && !SingletonBehaviour<GameSave>.Instance.GetProgressBoolWorld("PlacedHouse"))
            {
                Player.Instance.Inventory.AddItem(10100);
            }
        }

        private void Setup()
        {
            // These handlers form a chain: the hoe prompts planting (14), planting prompts
            // watering (12), and an empty can prompts refilling (13). Each handler clears its own
            // notification.
            Hoe.onHoe += OnHoe;
            WateringCan.onWater += OnWater;
            WateringCan.onWateringCanEmpty += OnWateringCanEmpty;
            WateringCan.onFillUpWateringCan += OnFillUpWateringCan;
            Seeds.onPlant += OnPlant;

            SendStartingNotifications();
        }

        private void OnPlant(int seed)
        {
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(14);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("PlantSeeds", true);

            // Skips the watering prompt once the can has been used, even if that happened before
            // any seeds were planted.
            if(!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("UsedWateringCan"))
                SingletonBehaviour<HelpNotification>.Instance.SendNotification("Water the tilled ground by left clicking with your watering can!", 12);
        }

        private void OnDestroy()
        {
            // Matches Setup's subscriptions so the static events stop calling handlers on a
            // destroyed manager.
            Hoe.onHoe -= OnHoe;
            WateringCan.onWater -= OnWater;
            WateringCan.onWateringCanEmpty -= OnWateringCanEmpty;
            WateringCan.onFillUpWateringCan -= OnFillUpWateringCan;
            Seeds.onPlant -= OnPlant;
        }

        private void Update()
        {
            if (!Player.Instance)
                return;

            // Called every frame outside scene transitions; SpawnInitialFoliage null-checks
            // FoliageManager itself.
            if (Player.Instance && !GameManager.SceneTransitioning)
            {
                SpawnInitialFoliage();
            }

            // Notification 2 follows the inventory each frame: it is shown while item 10100 is
            // held and cleared once the item is gone.
            if (Player.Instance.Inventory.HasEnough(10100, 1))
            {
                SingletonBehaviour<HelpNotification>.Instance.SendNotification("Place your house anywhere!", 2);
            }
            else
            {
                SingletonBehaviour<HelpNotification>.Instance.DisableNotification(2);
            }

            if (Player.Instance.QuestList.HasQuest("Intro1Quest"))
            {
                // The null check keeps Update from spawning a second Anne each frame while
                // Intro1Quest is held.
                if (!anne)
                {
                    anne = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Anne", new Vector3(361.75f, 123.9205f, 0));
                    anne.CanTurnInQuests = true;
                    anne.FacingDirection = Direction.West;
                    // _currentCycle is set before GetDialogueTree is called, and onQuestComplete
                    // is attached to the resulting dialogueTree only after that call.
                    anne._currentCycle = anneOneLiner;
                    anne.GetDialogueTree();
                    anne.dialogueTree.onQuestComplete = () =>
                    {
                        Player.Instance.QuestList.StartQuest("Intro2Quest");

                        // Walks Anne from her spawn point to 20 units east, then re-enables
                        // interaction and destroys her when the path's completion action runs.
                        anne.SetFullPath(new()
                        {
                            new PathDescription()
                            {
                                location = new Vector3(361.75f, 123.9205f, 0)
                            },
                            new PathDescription()
                            {
                                location = new Vector3(381.75f, 123.9205f, 0)
                            }
                        }, new UnityAction(() =>
                        {
                            anne.canInteract = true;

                            SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(anne);
                        }));
                    };
                }
            }
        }

        public void SendStartingNotifications()
        {
            // "AnneCutscene1" gates the tutorial: without it, the hoe and watering prompts (11,
            // 12) are cleared instead of sent.
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("AnneCutscene1"))
            {
                if (!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("UsedHoe"))
                    SingletonBehaviour<HelpNotification>.Instance.SendNotification("Till the ground by left clicking on grass with your hoe!", 11);

                // HasQuestOrCompletedQuest keeps Intro1Quest from restarting once it is finished.
                if (!Player.Instance.QuestList.HasQuestOrCompletedQuest("Intro1Quest"))
                    Player.Instance.QuestList.StartQuest("Intro1Quest");
            }
            else
            {
                SingletonBehaviour<HelpNotification>.Instance.DisableNotification(12);
                SingletonBehaviour<HelpNotification>.Instance.DisableNotification(11);
            }
        }

        private void OnHoe()
        {
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(11);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("UsedHoe", true);

            // The "UsedHoe" flag is set either way, but the planting prompt appears only if seeds
            // were never planted.
            if(!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("PlantSeeds"))
                SingletonBehaviour<HelpNotification>.Instance.SendNotification("Plant your seeds on the tilled ground!", 14);
        }

        private void OnWater(int cropID)
        {
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(12);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("UsedWateringCan", true);
        }

        private void OnWateringCanEmpty()
        {
            // After the can has been filled once, empty-can prompts stop for good.
            if(!SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("FilledUpWateringCan"))
                SingletonBehaviour<HelpNotification>.Instance.SendNotification("Your watering can is empty! Left click on any water source to refill!", 13);
        }

        private void OnFillUpWateringCan()
        {
            SingletonBehaviour<HelpNotification>.Instance.DisableNotification(13);
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("FilledUpWateringCan", true);
        }

        private void SpawnLucia(int hour, int minute)
        {
            // Lucia appears only from day 2 onward, after "AnneCutscene1", and while luciaQuest is
            // neither active nor complete.
            if (Player.Instance.QuestList.HasQuest(luciaQuest.name) || Player.Instance.QuestList.QuestComplete(luciaQuest.name) || !SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("AnneCutscene1") || DayCycle.Day <= 1)
                return;

            // The window is inclusive, so hour 6 and hour 18 both spawn her, while DespawnLucia
            // removes her at hour 19 or hour 5.
            if(!lucia && hour >= 6 && hour <= 18)
            {
                lucia = SingletonBehaviour<NPCManager>.Instance.InstantiateTemporaryNPC("Lucia", new Vector3(367.7083f, 126.3953f, 0));
                // The callback passed with her quest list blocks interaction and walks her through
                // four points, ending 16 units east and 2 south of her spawn. At the end of the
                // path it restores interaction and destroys her.
                lucia.SetQuestList(new() { luciaQuest }, () =>
                {
                    lucia.canInteract = false;

                    lucia.SetFullPath(new()
                    {
                        new PathDescription()
                        {
                            location = new Vector3(367.7083f, 126.3953f, 0)
                        },
                        new PathDescription()
                        {
                            location = new Vector3(369.7083f, 126.3953f, 0)
                        },
                        new PathDescription()
                        {
                            location = new Vector3(369.7083f, 124.3953f, 0)
                        },
                        new PathDescription()
                        {
                            location = new Vector3(383.7083f, 124.3953f, 0)
                        }
                    }, new UnityAction(() =>
                    {
                        lucia.canInteract = true;

                        SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(lucia);
                    }));
                });
            }
        }

        private void DespawnLucia(int hour, int minute)
        {
            if(lucia)
            {
                if(hour < 6 || hour > 18)
                {
                    SingletonBehaviour<NPCManager>.Instance.DestroyTemporaryNPC(lucia);
                }
            }
        }

        public int Order => 1000;
    }
}
