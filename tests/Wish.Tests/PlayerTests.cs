/*
 * Tests of the player's inventory, item use and HUD, each starting a fresh character in town at
 * normal speed. The constructor waits for the fade-in to unpause the player; the static helpers
 * then read slots and icons from the player's inventory and find UI objects by name under the
 * player's "UI" child. Input goes through Key, which spans two frames, and Click, which holds the
 * mouse button while an EventSystem pointer click is sent, so handlers that read either the held
 * button or the pointer event both react.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The player's jobs, played in town after a new character's game starts there.
    /// </summary>
    public class PlayerTests : WorldRig
    {
        public PlayerTests()
        {
            // RunUntil gives up after 5 seconds, so a fade that never finishes makes every test
            // start while still paused.
            Start(Speed.x1);
            // The screen fades in before the player moves.
            Engine.RunUntil(() => !Player.Instance.Paused, 5f);
        }

        static PlayerInventory Inventory => Player.Instance.Inventory;

        static CharacterData character => GameSave.Instance.CurrentSave.characterData;

        /// <summary>
        /// The item icon held on the cursor, or null when nothing is carried.
        /// </summary>
        static ItemIcon Carried => global::Wish.Inventory.CurrentItemIcon;

        static SlotItemData SlotAt(int slot) => Inventory.Items[slot];

        static ItemIcon IconIn(int slot) => SlotAt(slot).slot.GetComponentInChildren<ItemIcon>();

        /// <summary>
        /// The true argument includes inactive children, so slots hidden while the inventory is
        /// closed can still be found; First throws if no object has the name.
        /// </summary>
        static GameObject Named(string name) => Player.Instance.transform.Find("UI").GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

        /// <summary>
        /// Presses the key for one frame.
        /// </summary>
        static void Key(KeyCode key)
        {
            // Releasing in a second step lets the game see one frame with the key down and another
            // with it up.
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Step();
        }

        /// <summary>
        /// A mouse click on go: the button goes down, the pointer event reaches go, and a frame runs.
        /// </summary>
        static void Click(GameObject go, int button = 0)
        {
            // KeyCode.Mouse0 + 1 is Mouse1, so button 1 holds the right button and sends a Right
            // pointer event.
            Input.Press(KeyCode.Mouse0 + button);
            EventSystem.Click(go, button == 0 ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right);
            Input.Release(KeyCode.Mouse0 + button);
            Engine.Step();
        }

        static void OpenInventory()
        {
            Key(KeyCode.E);
            Assert.True(UIHandler.InventoryOpen);
        }

        [Fact]
        public void AnItemOnTheGroundIsPickedUpWhenThePlayerWalksOverIt()
        {
            Pickup pickup = Pickup.Spawn(In("Town9", new Vector3(3, 0, 0)), 2001, 5, spawnForce: 0);
            Engine.Run(0.5f);
            // The pickup stays on the ground while the player is elsewhere, so the later pickup is
            // caused by moving onto it.
            Assert.Equal(0, SlotAt(0).amount);

            Player.Instance.SetPosition(In("Town9", new Vector3(3, 0, 0)));
            Engine.Run(1f);

            // Unity's overloaded == reports the collected pickup as destroyed.
            Assert.True(pickup == null);
            Assert.Equal(2001, SlotAt(0).item.ID());
            Assert.Equal(5, SlotAt(0).amount);
        }

        [Fact]
        public void AGroundItemIsLeftWhereItLiesWhenTheInventoryIsFull()
        {
            // 40 × 99 = 3960 stones fill every slot, taking 99 as the stack size the merge test
            // shows and 40 as the slot count.
            Inventory.AddItem(2001, 40 * 99);
            Pickup pickup = Pickup.Spawn(In("Town9", Vector3.zero), 3001, 1, spawnForce: 0);
            Engine.Run(1.5f);

            Assert.True(pickup != null);
            // The ground item stays and none of it reaches the inventory.
            Assert.False(Inventory.HasEnough(3001));
        }

        [Fact]
        public void AStackIsMovedToAnEmptySlot()
        {
            Inventory.AddItem(2001, 5);
            OpenInventory();
            Click(IconIn(0).gameObject);
            Click(Named("Slot15"));

            Assert.Equal(0, SlotAt(0).amount);
            Assert.Equal(5, SlotAt(15).amount);
            Assert.Equal(5, IconIn(15).amount);
        }

        [Fact]
        public void StacksMergeUpToTheStackSizeAndTheRestGoesBackOnClose()
        {
            // The slot argument keeps the two 60-stacks apart instead of merging them as they are
            // added.
            Inventory.AddItem(2001, 60, 0, false);
            Inventory.AddItem(2001, 60, 1, false);
            OpenInventory();
            Click(IconIn(0).gameObject);
            Click(IconIn(1).gameObject);

            // 60 + 60 = 120; the target slot is capped at 99 and the other 21 stay on the cursor.
            Assert.Equal(99, SlotAt(1).amount);
            Assert.Equal(21, Carried.amount);

            Key(KeyCode.E);
            Assert.False(UIHandler.InventoryOpen);
            // Closing the inventory returns the carried 21 to the slot they were picked from,
            // which was emptied by the first click.
            Assert.Equal(21, SlotAt(0).amount);
        }

        [Fact]
        public void ARightClickSplitsOneOff()
        {
            Inventory.AddItem(2001, 5);
            OpenInventory();
            Click(IconIn(0).gameObject, 1);
            // A right click takes one item from 5, leaving 4 in the slot and 1 on the cursor.
            Assert.Equal(4, SlotAt(0).amount);
            Assert.Equal(1, Carried.amount);

            Click(Named("Slot3"));
            Assert.Equal(1, SlotAt(3).amount);
            // Placing the last carried item clears the cursor icon.
            Assert.True(Carried == null);
        }

        [Fact]
        public void TwoDifferentStacksSwap()
        {
            Inventory.AddItem(2001, 5);
            Inventory.AddItem(3001, 2);
            OpenInventory();
            // The first click picks up the stones; the second drops them on slot 1 and picks up
            // the 3001 stack there; the third drops that stack in slot 0.
            Click(IconIn(0).gameObject);
            Click(IconIn(1).gameObject);
            Click(Named("Slot0"));

            Assert.Equal(3001, SlotAt(0).item.ID());
            Assert.Equal(2, SlotAt(0).amount);
            Assert.Equal(2001, SlotAt(1).item.ID());
            Assert.Equal(5, SlotAt(1).amount);
        }

        [Fact]
        public void TheTrashDeletesAnItemButNotAQuestItem()
        {
            Inventory.AddItem(2001, 5);
            Inventory.AddItem(19000, 1);
            OpenInventory();
            Click(IconIn(0).gameObject);
            Click(Named("TrashSlot"));
            Assert.False(Inventory.HasEnough(2001));
            // A trashed stack is removed outright rather than left on the cursor.
            Assert.True(Carried == null);

            Click(IconIn(1).gameObject);
            Click(Named("TrashSlot"));
            // Item 19000 is refused by the trash slot and stays carried; closing the inventory
            // then puts it back.
            Assert.Equal(19000, Carried.item.ID());
            Key(KeyCode.E);
            Assert.True(Inventory.HasEnough(19000));
        }

        [Fact]
        public void ARightClickEquipsArmourOnceTheCombatLevelIsReached()
        {
            Inventory.AddItem(5000, 1);
            int hatSlot = PlayerInventory.GetIndexByArmorType(ArmorType.Hat);
            // This is done with the inventory closed; at the starting combat level the right click
            // leaves the armour where it is.
            Click(IconIn(0).gameObject, 1);
            Assert.Equal(5000, SlotAt(0).item.ID());
            Assert.Equal(0, SlotAt(hatSlot).amount);

            // Raising the combat level to 2 makes the same right click move the armour into the
            // hat slot.
            character.Professions[ProfessionType.Combat].level = 2;
            Click(IconIn(0).gameObject, 1);
            Assert.Equal(0, SlotAt(0).amount);
            Assert.Equal(5000, SlotAt(hatSlot).item.ID());
        }

        [Fact]
        public void AStatTomeRaisesTheStatForGoodAndIsUsedUp()
        {
            float health = Player.Instance.GetStat(StatType.Health);
            Inventory.AddItem(18100, 2);
            Click(IconIn(0).gameObject, 1);

            // The tome adds 5 to health and one of the two copies is used.
            Assert.Equal(health + 5, Player.Instance.GetStat(StatType.Health));
            Assert.Equal(1, SlotAt(0).amount);
        }

        [Fact]
        public void ALootBagGivesOneDropPerTable()
        {
            Inventory.AddItem(18001, 1);
            Click(IconIn(0).gameObject, 1);

            Assert.False(Inventory.HasEnough(18001));
            Assert.True(Inventory.HasEnough(2001, 2));
            // The bag gives two of item 2001 from one table and exactly one item in total of 3044
            // or 3032 from the other.
            int fruitAndBread = Inventory.Items.Where(e => e.item != null && (e.item.ID() == 3044 || e.item.ID() == 3032)).Sum(e => e.amount);
            Assert.Equal(1, fruitAndBread);
        }

        [Fact]
        public void TheUseButtonSwingsTheHeldTool()
        {
            Inventory.AddItem(3100, 1);
            // One frame lets the player pick up the tool in slot 0 as the held item.
            Engine.Step();
            Tool tool = Assert.IsAssignableFrom<Tool>(Player.Instance.UseItem);
            int uses = 0;
            // Counts how many times the use event fires during the swing.
            UnityEngine.Events.UnityAction<Vector2, byte[]> count = (offset, meta) => uses++;
            Player.useEvent += count;
            try
            {
                Input.Press(KeyCode.Mouse0);
                Engine.Step();
                Assert.True(tool.Attacking);
                Assert.Equal(1, uses);
            }
            finally
            {
                // The event is static, so the handler is removed even when an assert fails,
                // otherwise it would keep counting in later tests.
                Player.useEvent -= count;
            }
        }

        [Fact]
        public void TheNumberKeysChooseTheHeldItemAndAnOpenInventoryBlocksItsUse()
        {
            Inventory.AddItem(2001, 1);
            Inventory.AddItem(3100, 1);
            Engine.Step();
            // The first slot holds a stone, which is not usable, so there is no use item.
            Assert.Null(Player.Instance.UseItem);

            Key(KeyCode.Alpha2);
            // Key 2 chooses slot index 1, since indices start at zero.
            Assert.Equal(1, Player.Instance.ItemIndex);
            Tool tool = Assert.IsAssignableFrom<Tool>(Player.Instance.UseItem);

            OpenInventory();
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            // With the inventory open, pressing the use button does not start an attack.
            Assert.False(tool.Attacking);
        }

        [Fact]
        public void TheInteractKeyReachesTheObjectInFront()
        {
            GameObject fountainObject = new GameObject("Fountain");
            // Places the fountain 0.9 units to the player's right so it is the object the interact
            // key reaches.
            fountainObject.transform.position = In("Town9", new Vector3(0.9f, 0, 0));
            fountainObject.AddComponent<BoxCollider2D>();
            GameObject graphics = new GameObject("Graphics");
            graphics.transform.SetParent(fountainObject.transform, false);
            // The fountain is given a collider and a Graphics child with a SpriteRenderer before
            // the component is added.
            graphics.AddComponent<SpriteRenderer>();
            EliosFountain fountain = fountainObject.AddComponent<EliosFountain>();
            fountain.progress = ScriptableObject.CreateInstance<Progress>();
            fountain.progress.progressID = "TouchedFountain";
            // One frame lets the new objects initialise before the interaction.
            Engine.Step();

            Key(KeyCode.F);

            // Touching the fountain adds 5 to the character's mana bonus and sets the progress
            // flag named on it.
            Assert.Equal(5, character.StatBonuses[StatType.Mana]);
            Assert.True(GameSave.Instance.GetProgressBoolCharacter("TouchedFountain"));
        }

        [Fact]
        public void HoveringAnIconShowsItsTooltip()
        {
            Inventory.AddItem(2001, 5);
            EventSystem.Hover(IconIn(0).gameObject);
            Engine.Step();

            Assert.True(Tooltip.Instance.gameObject.activeSelf);
            string text = Tooltip.Instance.GetComponentInChildren<TMPro.TMP_Text>(true).text;
            Assert.Contains("Stone", text);
            Assert.Contains("A plain stone.", text);

            // Hovering nothing ends the hover and hides the tooltip at once, without another
            // frame.
            EventSystem.Hover(null);
            Assert.False(Tooltip.Instance.gameObject.activeSelf);
        }

        [Fact]
        public void NotificationsOfOneItemStackThenFadeAndGo()
        {
            Inventory.AddItem(2001, 3, true);
            Inventory.AddItem(2001, 2, true);
            Notification[] lines = NotificationStack.Instance.GetComponentsInChildren<Notification>();
            Notification line = Assert.Single(lines);
            // Adding the same item twice updates one notification line to 3 + 2 = 5 instead of
            // adding a second line.
            Assert.Equal(5, line.Amount);

            Engine.Run(7f);
            float alpha = line.GetComponent<CanvasGroup>().alpha;
            // By seven seconds the line is partly faded, and by 8.5 seconds it has been removed.
            Assert.True(alpha > 0f && alpha < 1f);

            Engine.Run(1.5f);
            Assert.Empty(NotificationStack.Instance.GetComponentsInChildren<Notification>());
        }
    }
}
