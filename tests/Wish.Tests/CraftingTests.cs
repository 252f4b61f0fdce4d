/*
 * Drives a running game world through the farm's crafting table and checks the results in the
 * player's inventory, in the table's interaction text and in the pickups it drops. xUnit runs the
 * constructor once for each test. It starts a world at normal speed, walks the player through the
 * ToFarm exit, finds the table and its panel child, and parks the player beside the table so that
 * F reaches it. Every key goes through the same cycle: press, step, release, step. Tests then let
 * engine time pass so that crafts finish and drops settle before anything is counted.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Wish;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The crafting table the world's setup sets on the farm, which a new game walks to from town.
    /// </summary>
    public class CraftingTests : WorldRig
    {
        /// <summary>
        /// Found once the farm has loaded; every test works on this one table except the pickaxe
        /// test, which looks up the copy it places.
        /// </summary>
        readonly CraftingTable table;
        /// <summary>
        /// The panel root under the table: Panels reads the recipe panels from it, and Close and
        /// Cancel are found under it by name.
        /// </summary>
        readonly Transform ui;

        public CraftingTests()
        {
            Start(Speed.x1);
            // Standing on ToFarm takes the player to the farm; the two seconds let that scene
            // change finish before the table is searched for.
            Player.Instance.transform.position = GameObject.Find("ToFarm").transform.position;
            Engine.Run(2f);
            // Takes the first active CraftingTable found once the farm is loaded.
            table = Object.FindObjectOfType<CraftingTable>();
            ui = table.transform.Find("CraftingPanelUI");
            // Half a unit right of and below the table is the spot used throughout to reach it;
            // the Step lets the interaction trigger see the new position before any test presses
            // F.
            Player.Instance.transform.position = table.transform.position + new Vector3(0.5f, -0.5f, 0f);
            Engine.Step();
        }

        static int Count(int id) => PlayerWorld.Count(id);

        static void Click(GameObject go) => PlayerWorld.Click(go);

        /// <summary>
        /// F is down for exactly one frame and up for one, so each call is read as a single new
        /// press and the next call starts from a released key.
        /// </summary>
        static void PressInteract()
        {
            Input.Press(KeyCode.F);
            Engine.Step();
            Input.Release(KeyCode.F);
            Engine.Step();
        }

        /// <summary>
        /// GetComponentsInChildren with no argument skips inactive objects, so only the panels
        /// currently shown are returned; the tests use this count to tell which recipes are
        /// unlocked.
        /// </summary>
        CraftingPanel[] Panels()
        {
            return ui.GetComponentsInChildren<CraftingPanel>().ToArray();
        }

        /// <summary>
        /// The list is copied first so the loop does not run over the live set while pickups are
        /// collected; each pickup gets one second with the player on it to be taken.
        /// </summary>
        static void CollectPickups()
        {
            foreach (Pickup pickup in Engine.Objects<Pickup>().ToList())
            {
                Player.Instance.SetPosition(pickup.transform.position);
                Engine.Run(1f);
            }
        }

        [Fact]
        public void ACraftTakesItsInputsAndItsOutputIsCollectedWhenDone()
        {
            // Three inputs against a recipe that takes two, so one is left after a single craft (3
            // - 2 = 1).
            Player.Instance.Inventory.AddItem(2002, 3);
            PressInteract();
            // With no unlock flag set, only this one recipe panel shows.
            CraftingPanel planks = Assert.Single(Panels());
            Assert.Equal("Wood Plank", planks.GetComponentsInChildren<TextMeshProUGUI>().First(t => t.name == "OutputName").text);

            // Starting the craft takes the inputs at once and disables Craft while it runs, yet
            // the table itself still offers Craft until the output is ready.
            Click(planks.transform.Find("Craft").gameObject);
            Assert.Equal(1, Count(2002));
            Assert.False(planks.transform.Find("Craft").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal("Craft", table.InteractionPoint.interactionText[0]);

            // The craft finishes between 5.5 and 6.5 seconds: at 5.5 the text still reads Craft,
            // and one second later it reads Pickup Items while the bubble shows one output
            // waiting.
            Engine.Run(5.5f);
            Assert.Equal("Craft", table.InteractionPoint.interactionText[0]);
            Engine.Run(1f);
            Assert.Equal("Pickup Items", table.InteractionPoint.interactionText[0]);
            Assert.Equal("x1", table.GetComponentsInChildren<CraftingNotificationBubble>().Single().notificationText.text);

            // Interacting again after closing the panel releases the output as a pickup, so it
            // counts only once the player has collected it, and the table then offers Craft again.
            Click(ui.Find("Close").gameObject);
            PressInteract();
            Engine.Run(2f);
            CollectPickups();
            Assert.Equal(1, Count(2003));
            Assert.Equal("Craft", table.InteractionPoint.interactionText[0]);
        }

        [Fact]
        public void EachCraftedPlankComesToRestWhereThePlayerWalkingAlongTheTableTakesIt()
        {
            // Eight inputs cover four crafts of two; round i expects i outputs and 8 - 2i inputs,
            // so after round three that is 3 and 2.
            Player.Instance.Inventory.AddItem(2002, 8);
            for (int i = 1; i <= 4; i++)
            {
                // Craft is called directly rather than through the panel, and seven seconds cover
                // the finish time seen in the first test.
                table.Craft(CraftingScene.Planks, 1);
                Engine.Run(7f);
                // The player is put back each round because the walk below moves them away from
                // the table.
                Player.Instance.transform.position = table.transform.position + new Vector3(0.5f, -0.5f, 0f);
                PressInteract();
                Engine.Run(2f);
                // Up, then left, then right along the table passes over where the output comes to
                // rest, so it is collected by walking instead of by placing the player on it.
                foreach ((KeyCode key, float seconds) in new[] { (KeyCode.W, 0.5f), (KeyCode.A, 0.3f), (KeyCode.D, 0.8f) })
                {
                    Input.Press(key);
                    Engine.Run(seconds);
                    Input.Release(key);
                }
                Engine.Run(1f);
                Assert.Equal(i, Count(2003));
                Assert.Equal(8 - 2 * i, Count(2002));
            }
        }

        [Fact]
        public void MissingInputsRefuseTheCraft()
        {
            // One input is short of the recipe's two: the button is disabled, and even a direct
            // Craft call leaves the count and the table text as they were after seven seconds.
            Player.Instance.Inventory.AddItem(2002, 1);
            PressInteract();
            CraftingPanel planks = Assert.Single(Panels());
            Assert.False(planks.transform.Find("Craft").GetComponent<UnityEngine.UI.Button>().interactable);

            table.Craft(CraftingScene.Planks, 1);
            Engine.Run(7f);
            Assert.Equal(1, Count(2002));
            Assert.Equal("Craft", table.InteractionPoint.interactionText[0]);
        }

        [Fact]
        public void ALockedRecipeIsShownOnceItsTokenIsSet()
        {
            // The flag must be set before the panel opens for the second recipe panel to show.
            GameSave.Instance.SetProgressBoolCharacter(CraftingScene.BakingFlag);
            PressInteract();
            Assert.Equal(2, Panels().Length);
        }

        [Fact]
        public void CancellingReturnsTheQueuedInputs()
        {
            // Queuing two crafts takes all four inputs up front; Cancel returns all four, no
            // output appears even after time for both crafts, and the table can be broken again.
            Player.Instance.Inventory.AddItem(2002, 4);
            PressInteract();
            table.Craft(CraftingScene.Planks, 2);
            Assert.Equal(0, Count(2002));

            Click(ui.Find("Cancel").gameObject);
            Engine.Run(13f);
            Assert.Equal(4, Count(2002));
            Assert.Equal(0, Count(2003));
            Assert.True(table.Breakable);
        }

        [Fact]
        public void ThePickaxeTakesTheTableUpAndItIsPlacedAgainOnTheField()
        {
            // The pickaxe in the slot after the house the farm hands out; the table comes up in the next.
            Player.Instance.Inventory.AddItem(3100, 1);
            // Alpha2 selects that slot while aiming at the table; the three clicks at the same
            // point below take the table up.
            Press(KeyCode.Alpha2, table.transform.position + new Vector3(0.5f, 0.4f, 0f));
            for (int i = 0; i < 3; i++)
            {
                Press(KeyCode.Mouse0, table.transform.position + new Vector3(0.5f, 0.4f, 0f));
            }
            CollectPickups();
            Assert.Equal(1, Count(9350));

            // In maps a point local to the farm into world space; the table is put down near this
            // open field point.
            Vector3 field = In(FarmScene.Name, new Vector3(16f, 16f, 0f));
            Player.Instance.transform.position = field;
            // The table item, now in the next slot, is placed one right and two below the player;
            // the count going to zero shows it was used up.
            Press(KeyCode.Alpha3, field + new Vector3(1f, -2f, 0f));
            Press(KeyCode.Mouse0, field + new Vector3(1f, -2f, 0f));
            Assert.Equal(0, Count(9350));
            // The placed copy is looked up afresh, and its own panel must show the single recipe
            // just as the original did.
            CraftingTable placed = Object.FindObjectOfType<CraftingTable>();
            Transform placedUI = placed.transform.Find("CraftingPanelUI");
            Player.Instance.transform.position = placed.transform.position + new Vector3(0.5f, -0.5f, 0f);
            Engine.Step();
            PressInteract();
            Assert.Single(placedUI.GetComponentsInChildren<CraftingPanel>());
        }

        /// <summary>
        /// Points the mouse at a world point and presses the key, then lets the held item act.
        /// </summary>
        static void Press(KeyCode key, Vector3 point)
        {
            // WorldToScreenPoint turns the world point into the mouse position the held item aims
            // at; the half second lets the action play out before the next press.
            Input.mousePosition = Camera.main.WorldToScreenPoint(point);
            Input.Press(key);
            Engine.Step();
            Input.Release(key);
            Engine.Run(0.5f);
        }
    }
}
