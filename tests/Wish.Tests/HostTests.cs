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
        public void ClickDeleteTwoDeletesTheSecondSavedCharacterNotTheFirstOnesLabel()
        {
            Run(NewCharacter("Ada"));
            Run(NewCharacter("Bo"));
            string shown = Run("click Play", "click SinglePlayer", "click LoadCharacter", "click Delete 2", "look");

            Assert.Contains("PlayerName: Ada", shown);
            Assert.DoesNotContain("PlayerName: Bo", shown);
        }

        /// <summary>
        /// From the train to the general store, two loaves bought; in the bag a right click splits one
        /// off into slot 15 and a shift-click sends it back to the action bar.
        /// </summary>
        [Fact]
        public void RightClickSplitsAStackAndShiftClickMovesItAndLookShowsWhereThingsAre()
        {
            string shown = Run(NewCharacter("Ada").Concat(new[] { "wait 3", "click Response0" }).Concat(Read(4)).Concat(new[] { "click Response1" })
                .Concat(Read(4)).Concat(new[] { "click Response1" }).Concat(Read(20)).Concat(new[]
                {
                    "wait 3", "hold A 65.18", "hold S 16.5", "wait 2", "hold W 3.2", "hold A 3.8", "look", "key F", "wait 1", "click Response0", "wait 1",
                    "click Buy 1", "click Buy 1", "key Escape", "wait 0.5", "key E", "rclick ItemIcon(Clone) 3", "click Slot15", "look",
                    "sclick ItemIcon(Clone) 4", "point -25 2", "look"
                }).ToArray());

            Assert.Contains("area: Town9\n", shown);
            Assert.Contains("player at -19 -0.33\nmouse at", shown);
            Assert.Contains("Emmett at -20 0\n", shown);
            int split = shown.IndexOf("ItemIcon(Clone) 3: item 3032 x1 in Slot2\nItemIcon(Clone) 4: item 3032 x1 in Slot15\n");
            int moved = shown.IndexOf("ItemIcon(Clone) 3: item 3032 x1 in Slot2\nItemIcon(Clone) 4: item 3032 x1 in Slot3\n");
            Assert.True(split > 0 && moved > split, shown);
            Assert.Contains("mouse at -25 2, tile -25 1\n", shown);
        }
    }
}
