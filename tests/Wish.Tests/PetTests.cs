/*
 * Tests for pets, run through the ranch rig: buying the dog at the pet stand, choosing or
 * dismissing it on the pet panel, placing it from an item, and mounting with a whistle. Each test
 * sets coins, unlock flags or inventory, drives input and UI clicks, then checks the save data,
 * the spawned Pet and the panel icon colours. The small static helpers find the single PetPanel
 * and read each icon's Image tint by child name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Wish.Tests
{
    public class PetTests : RanchTest
    {
        static GameObject Panel => Engine.Objects<PetPanel>().Single().gameObject;

        static GameObject Icon(string name) => Panel.transform.Find(name).gameObject;

        static Color Tint(string name) => Icon(name).GetComponent<Image>().color;

        [Fact]
        public void TheDogIsUnlockedAtThePetStandForCoins()
        {
            // Twenty-four coins more than the price means a successful purchase must leave exactly
            // 200, which is what is checked later.
            World.coins = RanchScene.DogPrice + 200;
            StandBy(OnFarm(RanchScene.PetStandPosition));
            Key(KeyCode.F);
            Assert.Equal("Would you like to buy this Dog for 1000 coins?", Shown("Text"));
            EventSystem.Click(Dialogue("Response0"));

            // The purchase is recorded as a character progress flag, which the panel test sets
            // directly to skip buying.
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("petunlockDog"));
            Assert.Equal(200, World.coins);
            Assert.False(DialogueController.Instance.DialogueOnGoing);

            Key(KeyCode.F);
            Assert.Equal("You've already unlocked the Dog!", Shown("Text"));
        }

        [Fact]
        public void TooFewCoinsLeaveTheDogLockedAndTheStandOpenToAskAgain()
        {
            // Ten coins is under the price, so accepting the offer must change nothing.
            World.coins = 10;
            StandBy(OnFarm(RanchScene.PetStandPosition));
            Key(KeyCode.F);
            EventSystem.Click(Dialogue("Response0"));
            Assert.False(GameSave.Instance.GetProgressBoolCharacter("petunlockDog"));
            Assert.Equal(10, World.coins);

            Key(KeyCode.F);
            // The offer appears again, so a failed purchase neither unlocks the dog nor replaces
            // the buy prompt with the already-unlocked line.
            Assert.StartsWith("Would you like to buy this Dog", Shown("Text"));
        }

        [Fact]
        public void TheDogChosenOnThePetPanelComesAndFollowsThePlayer()
        {
            GameSave.Instance.SetProgressBoolCharacter("petunlockDog", true);
            Key(KeyCode.E);
            // An unlocked but unchosen pet is drawn at 0.4 alpha, while the currently chosen entry
            // (here no pet) is opaque white.
            Assert.Equal(new Color(1, 1, 1, 0.4f), Tint("DogIcon"));
            Assert.Equal(Color.white, Tint("NoPetIcon"));

            EventSystem.Click(Icon("DogIcon"));
            Pet dog = Player.PlayerPet;
            Assert.NotNull(dog);
            // The dog spawns one unit below the player; the 3 is the number of decimal places
            // compared.
            Assert.Equal(Player.transform.position.y - 1f, dog.transform.position.y, 3);
            // The chosen pet is saved on the character as item 13100, the same ID the placement
            // test adds to the inventory.
            Assert.Equal(13100, GameSave.Instance.CurrentSave.characterData.pet.ID());
            Assert.Equal(Color.white, Tint("DogIcon"));

            Player.SetPosition(OnFarm(new Vector3(8f, 0f, 0f)));
            Engine.Run(3f);
            // After three seconds of the player standing 8 units away the dog must have closed in
            // but still keep at least one unit of distance.
            Assert.InRange(Vector2.Distance(dog.transform.position, Player.transform.position), 1f, 2.2f);

            // The no-pet icon puts the dog away.
            EventSystem.Click(Icon("NoPetIcon"));
            // Destroying a Unity object takes effect at the end of a frame, so a step is needed
            // before the check.
            Engine.Step();
            // A destroyed Unity object compares equal to null through Unity's overloaded ==, while
            // its C# reference is not null, so Assert.Null would fail here.
            Assert.True(dog == null);
            Assert.Null(GameSave.Instance.CurrentSave.characterData.pet);
            Assert.Equal(Color.white, Tint("NoPetIcon"));
        }

        [Fact]
        public void ALockedPetCannotBeChosen()
        {
            Key(KeyCode.E);
            // With no unlock flag the dog icon is tinted solid black.
            Assert.Equal(Color.black, Tint("DogIcon"));

            EventSystem.Click(Icon("DogIcon"));
            Assert.Null(Player.PlayerPet);
        }

        [Fact]
        public void ThePetItemPlacesTheDogOnTheFarmToWanderThere()
        {
            Inventory.AddItem(13100, 1);
            Player.SetPosition(OnFarm(new Vector3(-32f, 8f, 0f)));
            UseSlot(1, OnFarm(new Vector3(-31f, 9f, 0f)));

            // Single also proves that using the item spawns exactly one Pet.
            Pet dog = Object.FindObjectsOfType<Pet>().Single();
            PetPositionData data = Assert.Single(World.pets);
            Assert.Equal(data.x, dog.transform.position.x, 3);
            Assert.Equal(Farm, data.scene);
            // A placed pet stays on the farm and wanders instead of following, unlike the one
            // chosen on the panel.
            Assert.False(dog.followPlayer);
            Assert.Equal(AIState.Wander, dog.AIState);
            Assert.Equal(0, Count(13100));
        }

        [Fact]
        public void TheWhistleSummonsTheLionToRideFasterAndAgainSendsItAway()
        {
            Inventory.AddItem(250, 1);
            Player.SetPosition(OnFarm(new Vector3(-32f, 8f, 0f)));
            Input.Press(KeyCode.D);
            Engine.Run(0.2f);
            // The walking speed is measured first so the mounted speed can be compared against it.
            float walking = Player.GetComponent<Rigidbody2D>().velocity.x;
            Input.Release(KeyCode.D);

            UseSlot(1, Player.transform.position);
            Assert.True(Player.Mounted);
            Assert.True(Player.GetComponentInChildren<PlayerMount>().OnMount);
            // Mounting raises the animation layers by 0.5/√2 ≈ 0.354 and moves them back by the
            // same amount.
            Assert.Equal(new Vector3(0f, 0.5f / Mathf.Sqrt(2f), -0.5f / Mathf.Sqrt(2f)), Player.AnimationLayers.transform.localPosition);

            Input.Press(KeyCode.D);
            Engine.Run(0.2f);
            // Riding is 1.3 times walking speed, so a walk of 5 would ride at 6.5.
            Assert.Equal(walking * 1.3f, Player.GetComponent<Rigidbody2D>().velocity.x, 3);
            Input.Release(KeyCode.D);

            Key(KeyCode.Mouse0);
            Assert.False(Player.Mounted);
            Assert.Equal(Vector3.zero, Player.AnimationLayers.transform.localPosition);
            // Dismounting removes every speed multiplier the mount added.
            Assert.Empty(Player.moveSpeedMultipliers);
        }
    }
}
