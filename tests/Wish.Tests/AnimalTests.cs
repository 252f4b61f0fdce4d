/*
 * Plays the farm's animal features through simulated key presses, mouse positions and UI clicks,
 * and checks the results in the world data, the inventory, scene objects and dialogue text.
 * RanchTest's constructor runs before every test, so each test starts from a fresh farm game after
 * the fade-in, with a fixed random seed and an empty first bar slot. The ranch tests buy animals
 * at the stands, place them from the action bar at the mouse, feed and pet them, step them through
 * a night, pick them back up, and save and reload them. The wildlife tests only watch the bird,
 * deer, dog and Pod move on their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The world the animal and pet tests play in: a new character's game started on the farm
    /// ("2playerfarm", build index Farm) as Play starts it, by the animal corner west of the field.
    /// </summary>
    public abstract class RanchTest : WorldRig
    {
        /// <summary>
        /// Compared with AnimalPositionData.scene and used as the key of SceneSettingsManager's
        /// scene dictionary, so it must match the farm scene's index.
        /// </summary>
        protected const int Farm = 10;

        protected RanchTest()
        {
            Start(Speed.x1, "2playerfarm");
            // The screen fades in from the start before the player may act.
            Engine.Run(2f);
            // Seeded after the fade-in, so draws from UnityEngine.Random from here on repeat in
            // the same order every run; draws made during the fade-in are not covered by this
            // seed.
            UnityEngine.Random.InitState(12);
            // The farm hands a new character the house to place; these tests keep the bar for
            // the animals.
            Inventory.RemoveItemAt(0);
        }

        protected static Player Player => Player.Instance;

        protected static PlayerInventory Inventory => Player.Instance.Inventory;

        protected static WorldData World => GameSave.Instance.CurrentWorld;

        /// <summary>
        /// Sums the amounts of every slot holding that ID, so a stack split over several slots
        /// counts in full; empty slots are skipped, and an ID that is absent gives 0.
        /// </summary>
        protected static int Count(int id) => Inventory.Items.Where(e => e.item != null && e.item.ID() == id).Sum(e => e.amount);

        /// <summary>
        /// Each state lasts one frame: one step with the key down, then one with it up, so the game
        /// sees a single tap.
        /// </summary>
        protected static void Key(KeyCode key)
        {
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        /// <summary>
        /// Stands the player just below the point and lets the interaction trigger find what is there.
        /// </summary>
        protected static void StandBy(Vector3 point)
        {
            // The player stands 0.9 below the point; SetPosition takes a Vector2, so z is dropped.
            Player.SetPosition(new Vector2(point.x, point.y - 0.9f));
            Engine.Run(0.1f);
        }

        /// <summary>
        /// A spot of the farm's frame, in the world.
        /// </summary>
        protected static Vector3 OnFarm(Vector3 position) => In(FarmScene.Name, position);

        /// <summary>
        /// Puts the mouse over a world point, as seen by the player's camera.
        /// </summary>
        protected static void MouseAt(Vector3 world)
        {
            // Needs Camera.main to be where it is this frame; UseSlot therefore runs 0.1 s after
            // aiming before it clicks.
            Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        }

        /// <summary>
        /// Transform.Find gives null for a path that does not exist, so a wrong path throws
        /// NullReferenceException here instead of failing an assert.
        /// </summary>
        protected static GameObject Dialogue(string path) => DialogueController.Instance.transform.Find("DialogueBox/" + path).gameObject;

        /// <summary>
        /// Returns the raw TextMeshPro text, rich-text tags included, which is why a refused option
        /// can be checked by its leading &lt;color="red"&gt; tag.
        /// </summary>
        protected static string Shown(string path) => Dialogue(path).GetComponent<TextMeshProUGUI>().text;

        /// <summary>
        /// Holds the item in that action bar slot (1-based) and uses it once at the mouse spot.
        /// </summary>
        protected static void UseSlot(int slot, Vector3 at)
        {
            // Slot 1 maps to Alpha1 and slot 9 to Alpha9; slot 10 would give the KeyCode after
            // Alpha9, which is not a digit key. Slot 1 holds Items[0], because the purchase test
            // finds the bought cow there.
            Key(KeyCode.Alpha0 + slot);
            MouseAt(at);
            Engine.Run(0.1f);
            Key(KeyCode.Mouse0);
        }
    }

    public class AnimalTests : RanchTest
    {
        /// <summary>
        /// The placement point in the farm's frame; PlaceCow stands the player one unit west and
        /// one unit south of it.
        /// </summary>
        static readonly Vector3 Spot = new Vector3(-31f, 9f, 0f);

        /// <summary>
        /// The player stands on the farm and places the cow in slot 1 at the spot.
        /// </summary>
        static Animal PlaceCow(int slot = 1)
        {
            Player.SetPosition(OnFarm(new Vector3(-32f, 8f, 0f)));
            UseSlot(slot, OnFarm(Spot));
            // Gives null when no Animal exists, which the refusal tests rely on. When several
            // exist, it gives whichever FindObjectsOfType lists last.
            return UnityEngine.Object.FindObjectsOfType<Animal>().LastOrDefault();
        }

        [Fact]
        public void ACowIsBoughtAtTheStandForGoldAndRefusedWhenTheGoldIsShort()
        {
            // Gold is 100 more than the price, so a 500 cow leaves 100 after one purchase, and the
            // second click is refused with coins still at 100 and one cow.
            World.coins = RanchScene.CowPrice + 100;
            StandBy(OnFarm(RanchScene.CowStandPosition));
            Key(KeyCode.F);
            Assert.StartsWith("Should I buy Cow for 500", Shown("Text"));
            Assert.StartsWith("Buy 1 (500", Shown("Response0/Text"));

            EventSystem.Click(Dialogue("Response0"));
            Assert.Equal(100, World.coins);
            Assert.IsType<AnimalItem>(Inventory.Items[0].item);
            Assert.Equal(13050, Inventory.Items[0].item.ID());

            // Once the gold is short the same option turns red, and clicking it changes neither
            // the coins nor the cow count. Response1 then closes the dialogue.
            Assert.StartsWith("<color=\"red\">Buy 1", Shown("Response0/Text"));
            EventSystem.Click(Dialogue("Response0"));
            Assert.Equal(100, World.coins);
            Assert.Equal(1, Count(13050));

            EventSystem.Click(Dialogue("Response1"));
            Assert.False(DialogueController.Instance.DialogueOnGoing);
        }

        [Fact]
        public void AChickenIsPricedInTickets()
        {
            // 5 tickets is too few, so the first click gives no chicken; the dialogue stays open,
            // so the same button is clicked again without another F.
            World.tickets = 5;
            StandBy(OnFarm(RanchScene.ChickenStandPosition));
            Key(KeyCode.F);
            EventSystem.Click(Dialogue("Response0"));
            Assert.Equal(0, Count(13051));

            // Holding 5 more than the price and ending with exactly 5 shows that exactly
            // ChickenTickets were taken.
            World.tickets = RanchScene.ChickenTickets + 5;
            EventSystem.Click(Dialogue("Response0"));
            Assert.Equal(5, World.tickets);
            Assert.Equal(1, Count(13051));
        }

        [Fact]
        public void APlacedCowStandsWhereTheMouseIsAndJoinsTheWorld()
        {
            Inventory.AddItem(13050, 1);
            Animal cow = PlaceCow();

            Assert.NotNull(cow);
            Assert.Equal(OnFarm(Spot).x, cow.transform.position.x, 1);
            Assert.Equal(0, Count(13050));
            AnimalPositionData data = Assert.Single(World.animals);
            // The world's list and the placed cow share one AnimalPositionData instance, so later
            // tests change the cow through data and the world sees it.
            Assert.Same(data, cow.animalItem.animalData);
            Assert.Equal(5, data.hunger);
            Assert.Equal(4f, data.relationship);
            Assert.Equal(Farm, data.scene);
            Assert.Equal("Cow", cow.GetComponentInChildren<AnimalCanvas>().name.text);

            // The in-game menu's Exit unloads the farm with the cow on it without a fault.
            TextWriter output = Console.Out;
            // Everything written to the console while exiting is captured, so a logged exception
            // fails the test even when nothing is thrown here.
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                Key(KeyCode.Escape);
                EventSystem.Click(GameObject.Find("Exit"));
                Engine.Run(3f);
            }
            finally
            {
                // Restored in finally, so a failure during the exit still gives the console back
                // to the tests that follow.
                Console.SetOut(output);
            }
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Exception", printed.ToString());
        }

        [Fact]
        public void TheBarnHoldsFourCowsAndRefusesTheFifth()
        {
            // Five cows are expected in five separate slots, selected by keys 1 to 5 in order; the
            // loop variable only counts.
            for (int slot = 1; slot <= 5; slot++)
            {
                Inventory.AddItem(13050, 1);
            }
            for (int slot = 1; slot <= 4; slot++)
            {
                PlaceCow(slot);
            }
            Assert.Equal(4, World.animals.Count);

            // The fifth placement is refused, so the world keeps 4 animals and the fifth cow stays
            // in the inventory, giving a count of 1.
            PlaceCow(5);
            Assert.Equal(4, World.animals.Count);
            Assert.Equal(1, Count(13050));
        }

        [Fact]
        public void FeedingAndPettingRaiseHungerAndAffectionAndPettingGivesTheDaysMilkOnce()
        {
            Inventory.AddItem(13050, 1);
            Inventory.AddItem(13201, 2);
            Animal cow = PlaceCow();
            AnimalPositionData data = cow.animalItem.animalData;
            // Lowered from the placed value of 5 to 3, so one feeding shows as 4.
            data.hunger = 3;
            Profession farming = GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming];

            // With the feed in hand, Use feeds.
            Key(KeyCode.Alpha2);
            StandBy(cow.transform.position);
            Key(KeyCode.F);
            Assert.Equal(4, data.hunger);
            Assert.Equal(1, Count(13201));
            Assert.Equal(5f, farming.experience);

            // With an empty hand, Use pets: the day's milk drops and affection rises by one.
            Engine.Run(2.1f);
            // Slot 3 is empty here, so Use pets instead of feeding.
            Key(KeyCode.Alpha3);
            StandBy(cow.transform.position);
            Key(KeyCode.F);
            Assert.True(data.droppedItem);
            Assert.Equal(5f, data.relationship);
            // Petting with milk adds 10 experience on top of the 5 from feeding; a second petting
            // adds 2, giving 17.
            Assert.Equal(15f, farming.experience);
            // Milk is counted on the ground and in the inventory together, since the player
            // standing there may already have picked it up.
            int milk = Engine.Objects<Pickup>().Count(p => p.Item.ID() == 3006) + Count(3006);
            Assert.InRange(milk, 1, 2);
            // 0.8 is the hunger of 4 out of 5, and 0.5 is the affection of 5 out of 10.
            Assert.Equal(0.8f, cow.GetComponentInChildren<AnimalCanvas>().hungerSlider.value, 3);
            Assert.Equal(0.5f, cow.GetComponentInChildren<AnimalCanvas>().relationshipSlider.value, 3);

            // Petting again the same day gives no more milk and a tenth of affection.
            Engine.Run(2.1f);
            StandBy(cow.transform.position);
            Key(KeyCode.F);
            Assert.Equal(5.1f, data.relationship, 3);
            Assert.Equal(17f, farming.experience);
            Assert.Equal(milk, Engine.Objects<Pickup>().Count(p => p.Item.ID() == 3006) + Count(3006));
        }

        [Fact]
        public void AfterANightTheCowIsHungrierAndGivesMilkAgain()
        {
            Inventory.AddItem(13050, 1);
            Animal cow = PlaceCow();
            AnimalPositionData data = cow.animalItem.animalData;
            // Set first, so the overnight reset to false can be seen.
            data.droppedItem = true;

            // Called directly instead of sleeping; hunger falls from the placed 5 to 4.
            NPCManager.Instance.UpdateAnimalsOvernight();
            Assert.Equal(4, data.hunger);
            Assert.False(data.droppedItem);

            Engine.Run(1f);
            StandBy(cow.transform.position);
            Key(KeyCode.F);
            Assert.True(data.droppedItem);
            Assert.Contains(Engine.Objects<Pickup>(), p => p.Item.ID() == 3006);
        }

        [Fact]
        public void ARightClickOnACowPutsItBackInTheInventory()
        {
            Inventory.AddItem(13050, 1);
            Animal cow = PlaceCow();
            // Kept to prove that the returned item carries the same animal data and is not a new
            // cow.
            int uniqueID = cow.animalItem.animalData.uniqueID;

            // The engine sends OnMouseOver each frame the mouse rests on the animal's collider.
            MouseAt(cow.transform.position);
            Input.Press(KeyCode.Mouse1);
            // OnMouseOver is sent while the right button is down, followed by a step with it down
            // and a step with it up.
            Engine.Send(cow.gameObject, "OnMouseOver", null);
            Engine.Step();
            Input.Release(KeyCode.Mouse1);
            Engine.Step();

            // Unity's == reports a destroyed object as null; Assert.Null would not, since the C#
            // reference itself remains.
            Assert.True(cow == null);
            Assert.Empty(World.animals);
            AnimalItem item = Assert.IsType<AnimalItem>(Inventory.Items.First(e => e.item != null && e.item.ID() == 13050).item);
            Assert.Equal(uniqueID, item.animalData.uniqueID);
        }

        [Fact]
        public void PlacedAnimalsAreSavedWithTheWorld()
        {
            Inventory.AddItem(13050, 1);
            Animal cow = PlaceCow();
            cow.animalItem.animalData.name = "Bessie";
            GameSave.Instance.SaveGame();

            TestWorld.Reset();
            // After the reset a new GameSave is made and character 0 loaded, so the asserts read
            // only what the save kept.
            GameSave reloaded = new GameObject("GameSave").AddComponent<GameSave>();
            reloaded.LoadCharacter(0);
            AnimalPositionData data = Assert.Single(reloaded.CurrentWorld.animals);
            Assert.Equal("Bessie", data.name);
            Assert.Equal(13050, data.id);
            Assert.Equal(5, data.hunger);
            // Only x is checked, to one decimal place.
            Assert.Equal(OnFarm(Spot).x, data.x, 1);
        }

        [Fact]
        public void AnAnimalCannotBePlacedOffTheFarm()
        {
            // Only the farm's map type changes and the player and spot stay the same, so the
            // refusal hinges on the map type.
            SceneSettingsManager.Instance.sceneDictionary[Farm].mapType = MapType.Normal;
            Inventory.AddItem(13050, 1);
            PlaceCow();

            Assert.Empty(World.animals);
            Assert.Equal(1, Count(13050));
        }

        /// <summary>
        /// First throws InvalidOperationException when no object has that name; with duplicate
        /// names it takes the first one listed.
        /// </summary>
        static GameObject Find(string name) => Engine.Objects<Transform>().First(t => t.name == name).gameObject;

        [Fact]
        public void ABirdFliesInThenFliesOffAndIsGone()
        {
            GameObject bird = Find("Bird");
            Renderer renderer = bird.GetComponentInChildren<Renderer>();
            // Still flying in while the screen fades in from the start.
            Assert.True(bird.transform.position.x < OnFarm(RanchScene.BirdPosition).x - 1f);

            Engine.Run(1.1f);
            Assert.Equal(OnFarm(RanchScene.BirdPosition).x, bird.transform.position.x, 1);
            Assert.Equal(OnFarm(RanchScene.BirdPosition).z, bird.transform.position.z, 1);
            Assert.Equal(1f, renderer.material.GetColor("_Color").a, 2);
            Assert.Equal(0, bird.GetComponent<Animator>().GetInteger("Animation"));

            // RunUntil returns false if 16 s pass first; Unity's == sees the destroyed bird as
            // null.
            Assert.True(Engine.RunUntil(() => bird == null, 16f));
        }

        [Fact]
        public void DeerRunFromThePlayerAndTheLinkedDeerFollow()
        {
            GameObject deer = Find("Deer");
            GameObject follower = Find("Deer2");
            // The player stands one unit east of and one unit below the deer; after 0.3 s the deer
            // has not yet moved.
            Player.SetPosition(new Vector2(OnFarm(RanchScene.DeerPosition).x + 1f, OnFarm(RanchScene.DeerPosition).y - 1f));
            Engine.Run(0.3f);
            Assert.Equal(OnFarm(RanchScene.DeerPosition).x, deer.transform.position.x, 3);

            Engine.Run(1.5f);
            // By then the deer has run more than 1 unit west, and its follower more than 2.
            Assert.True(deer.transform.position.x < OnFarm(RanchScene.DeerPosition).x - 1f);
            Assert.True(follower.transform.position.x < OnFarm(RanchScene.DeerPosition).x - 2f);
            Animator animator = deer.GetComponentInChildren<Animator>();
            Assert.Equal(1, animator.GetInteger("Animation"));
            Assert.Equal(1, animator.GetInteger("Direction"));

            Engine.Run(4f);
            Assert.True(deer == null);
        }

        [Fact]
        public void TheDogWalksToTheKingOnYAndLicksHim()
        {
            Dog dog = Find("Dog").GetComponent<Dog>();
            Key(KeyCode.Y);
            // The dog reaches 2 units east of its start facing east in state 3, then goes to state
            // 4 within 1.2 s and back to 3 within 0.7 s.
            Assert.True(Engine.RunUntil(() => dog.animation == 3, 3f));
            Assert.Equal(OnFarm(RanchScene.DogPosition).x + 2f, dog.transform.position.x, 2);
            Assert.Equal(Direction.East, dog.FacingDirection);

            Assert.True(Engine.RunUntil(() => dog.animation == 4, 1.2f));
            Assert.True(Engine.RunUntil(() => dog.animation == 3, 0.7f));
        }

        [Fact]
        public void PodChasesTheDogOnF9AndTheyComeBackApartAtTheEnd()
        {
            GameObject pod = Find("Pod");
            GameObject podAndDog = Find("PodAndDog");
            GameObject podDog = Find("PodDog");
            AI topee = Find("Topee").GetComponent<AI>();
            // The walk's end point lies 8 units east of Pod's start; the pair shows up 0.9 short
            // of it and moves on to 0.3 past it in the next 1.3 s.
            Vector3 end = OnFarm(RanchScene.PodPosition) + new Vector3(8f, 0f, 0f);

            Key(KeyCode.F9);
            Assert.True(Engine.RunUntil(() => podAndDog.activeSelf, 6f));
            Assert.False(pod.activeSelf);
            Assert.Equal(end.x - 0.9f, podAndDog.transform.position.x, 1);

            Engine.Run(1.3f);
            Assert.Equal(end.x + 0.3f, podAndDog.transform.position.x, 1);
            Assert.False(podDog.activeSelf);

            // Within 2.5 s the pair is hidden again and Pod and PodDog are shown separately.
            Assert.True(Engine.RunUntil(() => pod.activeSelf, 2.5f));
            Assert.False(podAndDog.activeSelf);
            Assert.True(podDog.activeSelf);

            // Topee ends a unit below the second path point, facing south.
            Assert.True(Engine.RunUntil(() => topee.AIState == AIState.Still, 3f));
            Assert.Equal(OnFarm(RanchScene.PodPosition).x + 2f, topee.transform.position.x, 1);
            Assert.Equal(OnFarm(RanchScene.PodPosition).y - 1f, topee.transform.position.y, 1);
            Assert.Equal(Direction.South, topee.FacingDirection);
        }
    }
}
