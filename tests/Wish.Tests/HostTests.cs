using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Wish.Tests
{
    /// <summary>
    /// The start (host/) played as a user types it: each run is the program from its first scene to the
    /// end of its input, and what it printed is the user's screen.
    /// </summary>
    public class HostTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-host-" + Guid.NewGuid().ToString("N"));

        public HostTests()
        {
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
        }

        public void Dispose()
        {
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        static string Run(params string[] commands)
        {
            TestWorld.Reset();
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", commands)));
            Console.SetOut(printed);
            try
            {
                Host.Program.Main(new string[0]);
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return printed.ToString();
        }

        static string[] NewCharacter(string name)
        {
            return new[] { "click Play", "click SinglePlayer", "click NewCharacter", "type NameInput " + name, "click Confirm" };
        }

        static string[] Read(int lines)
        {
            return Enumerable.Repeat(new[] { "key Space", "wait 0.5" }, lines).SelectMany(c => c).ToArray();
        }

        [Fact]
        public void ClickDeleteTwoDeletesTheSecondMadeCharacterNotTheFirstOnesLabelNorTheLastPlayed()
        {
            Run(NewCharacter("Ada"));
            Run(NewCharacter("Bo"));
            Run(NewCharacter("Cy"));
            Run("click Play", "click SinglePlayer", "click LoadCharacter", "click Select 1", "wait 3", "key Escape", "click Exit", "wait 3");
            string shown = Run("click Play", "click SinglePlayer", "click LoadCharacter", "click Delete 2", "look");

            Assert.Contains("PlayerName: Ada", shown);
            Assert.Contains("PlayerName: Cy", shown);
            Assert.DoesNotContain("PlayerName: Bo", shown);
        }

        /// <summary>
        /// README's run: from the train, where Lynn calls the player by name, to the farm, where Anne hands out
        /// the tools; the house is placed and a tile hoed where the mouse points. The next morning's letters bring
        /// a chest: in the bag a stack moves to another slot, a shift-click sends the chest to the action bar and a
        /// right click splits a seed off; the chest is placed, opened, and a shift-click puts the planks in.
        /// </summary>
        [Fact]
        public void ThePointedTileIsHoedAndItemsMoveSplitAndGoIntoAnOpenChest()
        {
            string shown = Run(NewCharacter("Ada").Concat(new[] { "wait 3", "click Response0" }).Concat(Read(4)).Concat(new[] { "look", "click Response1" })
                .Concat(Read(4)).Concat(new[] { "click Response1" }).Concat(Read(20))
                .Concat(new[] { "wait 3", "hold D 1", "wait 3" }).Concat(Read(12)).Concat(new[] { "click Response0" }).Concat(Read(4))
                .Concat(new[]
                {
                    "click DialogueBox", "wait 5", "hold S 1", "hold A 1.2", "key Alpha2", "point 357.5 113.84", "key Mouse0", "click Response0",
                    "hold S 2", "hold D 1.5", "key Alpha4", "point 361.5 105.36", "key Mouse0", "wait 1", "look",
                    "wait 1100", "hold W 5.4", "hold A 2.2", "hold W 0.3", "key F", "click Next", "click Next", "click Next", "click Next", "click Next",
                    "key E", "click ItemIcon(Clone) 8", "click Slot18", "sclick ItemIcon(Clone) 16", "rclick ItemIcon(Clone) 7", "click Slot19", "look", "key E",
                    "hold S 3.9", "hold A 0.9", "key Alpha2", "point 348.5 113.84", "key Mouse0", "hold D 0.3", "key F", "sclick ItemIcon(Clone) 25", "look"
                }).ToArray());

            Assert.Contains("Ada？真希望我能有个像你这样有趣的名字。", shown);
            Assert.DoesNotContain("XX", shown);
            Assert.Contains("Text: Plant your seeds on the tilled ground!\n", shown);
            Assert.Contains("mouse at 361.5 105.36, tile 361 74\n", shown);
            Assert.Contains("dayText: Day 2\n", shown);
            Assert.Contains(": item 12000 x24 in Slot7\n", shown);
            Assert.Contains(": item 12000 x1 in Slot19\n", shown);
            Assert.Contains(": item 10110 x1 in Slot1\n", shown);
            Assert.Contains(": item 2003 x5 in Slot18\n", shown);
            Assert.Contains(": item 2003 x5 in Stash Slot 0\n", shown);
        }
    }
}
