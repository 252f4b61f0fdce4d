/*
 * Drives the game's main menu and multiplayer sessions end to end. Each test hosts or joins in
 * this process by clicking menu objects by name and stepping frames. The cross-program tests also
 * start the host program as a child process and feed it text commands on standard input. The child
 * only advances when it is sent commands, so the helpers interleave sending with local frames and
 * short real-time sleeps. The child's standard output is gathered line by line into a shared
 * dictionary, which the asserts search. Each test gets its own data directory and environment
 * variables, set in the constructor and cleared in Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Wish.Tests
{
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// A new directory name for each test instance, so saved data never carries from one test
        /// to the next; Dispose deletes it only if it exists.
        /// </summary>
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-tests-" + Guid.NewGuid().ToString("N"));

        public NetworkTests()
        {
            // Points WISH_DATA_PATH at this test's directory before the world is reset.
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
            TestWorld.Reset();
        }

        public void Dispose()
        {
            // Resets again and clears all three variables, because later tests set WISH_HOST and
            // WISH_PORT only when they need them and would otherwise inherit this test's values.
            TestWorld.Reset();
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            Environment.SetEnvironmentVariable("WISH_HOST", null);
            Environment.SetEnvironmentVariable("WISH_PORT", null);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        static int FreePort()
        {
            // Binding port 0 makes the OS pick an unused loopback port; its number is read back
            // and the listener is stopped so the game can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void StartProgram()
        {
            // Registers the scenes, loads the main menu, and steps one frame so the menu's objects
            // exist before anything is clicked.
            Scenes.Register();
            SceneManager.LoadScene(MainMenuScene.Name);
            Engine.Step();
        }

        static void Click(string name)
        {
            // Takes the first live GameObject with exactly this name; if there is none,
            // FirstOrDefault yields null and the assert fails with the name in its message. The
            // frame that follows lets the click take effect.
            Assert.True(EventSystem.Click(Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name)), "nothing to click: " + name);
            Engine.Step();
        }

        // Host (or join) a multiplayer game with a new character, as a player does from the main menu.
        static readonly string[] HostClicks = { "Play", "Multiplayer", "Host", "NewCharacter", "Confirm" };
        /// <summary>
        /// Matches hosting up to Confirm, then adds Connect; tests that must change state before
        /// connecting take the first five and click Connect themselves.
        /// </summary>
        static readonly string[] JoinClicks = { "Play", "Multiplayer", "Join", "NewCharacter", "Confirm", "Connect" };
        /// <summary>
        /// Where a new game places its player on the train; positions are compared to it within
        /// 0.01.
        /// </summary>
        static readonly Vector2 Train = new Vector2(76.833336f, 62.520020f);

        static PlayerInfoPanel[] Panels()
        {
            // One lobby panel per connected player under the main menu's player list; counting
            // them is how the tests detect joins and leaves.
            return MainMenuController.Instance.playerList.GetComponentsInChildren<PlayerInfoPanel>();
        }

        /// <summary>
        /// Starts the start program as a second process on this machine, pointed at this host.
        /// </summary>
        static Process StartSecondProgram(int port)
        {
            // Runs the host program's assembly through dotnet, with stdin and stdout redirected so
            // commands can be written and output read.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(global::Wish.Host.Program).Assembly.Location + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["WISH_HOST"] = "127.0.0.1";
            start.Environment["WISH_PORT"] = port.ToString();
            start.Environment["WISH_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "wish-tests-" + Guid.NewGuid().ToString("N"));
            Process second = new Process { StartInfo = start };
            // The buffer is registered before Start so that every output line has a place to go.
            printed[second] = new System.Text.StringBuilder();
            second.OutputDataReceived += (sender, line) =>
            {
                // Output lines arrive on another thread; this lock pairs with the one in Printed
                // so a read never overlaps an append. At end of output Data is null, and
                // AppendLine(null) adds only a newline.
                lock (printed[second])
                {
                    printed[second].AppendLine(line.Data);
                }
            };
            second.Start();
            // Starts the asynchronous line reads that feed the handler above.
            second.BeginOutputReadLine();
            return second;
        }

        /// <summary>
        /// Keyed by child process; Finish removes each entry once the process has exited.
        /// </summary>
        static readonly System.Collections.Concurrent.ConcurrentDictionary<Process, System.Text.StringBuilder> printed =
            new System.Collections.Concurrent.ConcurrentDictionary<Process, System.Text.StringBuilder>();

        static string Printed(Process second)
        {
            lock (printed[second])
            {
                return printed[second].ToString();
            }
        }

        /// <summary>
        /// Gives the second program its commands, one every tenth of a second of real time, while
        /// this program keeps running frames.
        /// </summary>
        static void Send(Process second, params string[] commands)
        {
            foreach (string command in commands)
            {
                // Flush sends each command at once; the 0.1 s of local frames after it let this
                // program answer network traffic while the child acts.
                second.StandardInput.WriteLine(command);
                second.StandardInput.Flush();
                RunRealTime(0.1f);
            }
        }

        /// <summary>Ends the second program's input and answers what it printed.</summary>
        static string Finish(Process second)
        {
            // Closing stdin ends the child's command stream. Exit is awaited in 10 ms slices with
            // a frame between them, so this program keeps serving the network while the child
            // shuts down.
            second.StandardInput.Close();
            while (!second.WaitForExit(10))
            {
                Engine.Step();
            }
            // The untimed WaitForExit also waits until the redirected output has been fully read,
            // so the buffer is complete before Printed reads it.
            second.WaitForExit();
            Directory.Delete(second.StartInfo.Environment["WISH_DATA_PATH"], true);
            string seen = Printed(second);
            printed.TryRemove(second, out _);
            second.Dispose();
            return seen;
        }

        /// <summary>
        /// Runs frames here and, a twentieth of a second at a time, in the second program (which
        /// runs frames only when told), until the condition holds or 30 s have passed.
        /// </summary>
        static bool RunBothUntil(Process second, Func<bool> condition)
        {
            // Each pass sends one wait command, which also costs about 0.1 s of local frames
            // inside Send, so 30 s is roughly 300 passes. The final check reports the state at the
            // end, not whether time ran out.
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < 30)
            {
                Send(second, "wait 0.05");
            }
            return condition();
        }

        static void RunRealTime(float seconds)
        {
            // The condition is never true, so this always runs frames for the full duration.
            RunRealTimeUntil(() => false, seconds);
        }

        // Frames in real time, so what travels between the two ends has time to arrive.
        static bool RunRealTimeUntil(Func<bool> condition, float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < seconds)
            {
                // One frame, then a 2 ms sleep, so socket threads and the child get real time
                // between frames.
                Engine.Step();
                System.Threading.Thread.Sleep(2);
            }
            return condition();
        }

        [Fact]
        public void BootKeepsOneSharedManagerAcrossScenesBuildsTheItemsAndFindsNoSteam()
        {
            // Console output is captured to find the Steam init failure message the boot prints.
            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            try
            {
                StartProgram();
                SharedManager first = SharedManager.Instance;
                // Loading the main menu a second time checks that the first shared manager
                // survives a scene load and that no second copy appears.
                SceneManager.LoadScene(MainMenuScene.Name);
                Engine.Step();

                Assert.Same(first, Assert.Single(Object.FindObjectsOfType<SharedManager>()));
                Assert.True(ItemDatabase.ValidID(2001));
                // Steam is not available here: it reports not initialized, and the failed init's
                // message was printed.
                Assert.False(SteamManager.Initialized);
                Assert.Contains("SteamAPI_Init() failed", printed.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void WithoutSteamNoLobbyIsListedAndTheNativeConnectMenuIsUsed()
        {
            StartProgram();
            // The first five join clicks stop before Connect, leaving the connect menu open.
            foreach (string name in JoinClicks.Take(5))
            {
                Click(name);
            }

            MainMenuController menu = MainMenuController.Instance;
            Assert.True(menu.connectMenu.activeSelf);
            Assert.True(menu.nativeConnectMenu.activeInHierarchy);
            Assert.False(menu.steamConnectMenu.activeInHierarchy);
            Assert.Empty(Object.FindObjectsOfType<ForgeSteamworksNETExample.ServerListEntry>(true));
            Assert.Equal(Steamworks.CSteamID.Nil, ForgeSteamworksNETExample.SteamworksMultiplayerMenu.selectedLobby);
            // With no lobby selected, the Steam menu's connect must not create a network manager;
            // Unity's bool conversion of NetworkManager.Instance is false when it is null or
            // destroyed.
            menu.steamMenu.ConnectToServer();
            Engine.Step();
            Assert.False(NetworkManager.Instance);
        }

        [Fact]
        public void HostingFromTheMainMenuStartsTheSessionAndListsTheHostsOwnPanel()
        {
            // The host listens on a free port taken from WISH_PORT, so it does not collide with a
            // port already in use.
            Environment.SetEnvironmentVariable("WISH_PORT", FreePort().ToString());
            StartProgram();
            foreach (string name in HostClicks)
            {
                Click(name);
            }
            // 0.2 s of frames for the server and lobby to come up.
            Engine.Run(0.2f);

            Assert.True(NetworkManager.Instance.IsServer);
            Assert.True(MainMenuController.Instance.lobbyMenu.activeSelf);
            // Only the host is connected, so there is exactly one panel, and this end owns it.
            PlayerInfoPanel panel = Assert.Single(Panels());
            Assert.True(panel.networkObject.IsOwner);
            Assert.True(SingletonBehaviour<NetworkGameManager>.Instance);
        }

        [Fact]
        public void AGameHostedFromTheMainMenuSendsItsPlayerAndWorldToAJoiner()
        {
            Environment.SetEnvironmentVariable("WISH_PORT", FreePort().ToString());
            StartProgram();
            foreach (string name in HostClicks)
            {
                Click(name);
            }
            // Start begins the game with the host alone.
            Click("Start");
            Engine.Run(0.5f);
            Player host = Player.Instance;
            NetworkPlayer hostNetwork = host.GetComponent<NetworkPlayer>();
            Assert.True(hostNetwork.networkObject.IsOwner);
            Assert.True(host.IsOwner);
            // A nonzero network id shows the player's network object was registered with the
            // networker.
            Assert.NotEqual(0u, hostNetwork.networkObject.NetworkId);
            Assert.Same(host, NetworkGameManager.Instance.players[host.ID]);

            // A bare TCP client in this same process makes the second connection, so both ends'
            // objects live in one scene and FindObjectsOfType can find either.
            TCPClient client = new TCPClient();
            client.Connect("127.0.0.1", ((TCPServer)NetworkManager.Instance.Networker).Port);
            NetworkPlayer copy = null;
            // The joiner's copy of the host's player is the NetworkPlayer whose networker is this
            // client.
            Assert.True(RunRealTimeUntil(() => (copy = Object.FindObjectsOfType<NetworkPlayer>()
                .FirstOrDefault(p => p.networkObject != null && p.networkObject.Networker == client)) != null, 30));
            // The host's position and facing are changed directly; the copy must match them within
            // 0.01 and carry West as its direction byte.
            host.transform.position = new Vector3(12, 7, 0);
            host.facingDirection = Direction.West;
            Assert.True(RunRealTimeUntil(() => Vector2.Distance(copy.transform.position, new Vector2(12, 7)) < 0.01f
                && copy.networkObject.direction == (byte)Direction.West, 30));

            Assert.Equal(Direction.West, copy.GetComponent<Player>().facingDirection);
            Assert.True(copy.networkObject.grounded);
            Assert.False(copy.GetComponent<Player>().IsOwner);
            // Creating the copy did not take over the Player singleton, which is still the host.
            Assert.Same(host, Player.Instance);

            // World time, flags and money the host's world sends reach the joiner's copy, each
            // applied once (sent to the others only) by the copy's handler.
            NetworkWorld hostWorld = Object.FindObjectsOfType<NetworkWorld>().Single(w => w.networkObject != null && w.networkObject.IsOwner);
            // Single fails if the client has more than one world copy.
            NetworkWorld clientWorld = Object.FindObjectsOfType<NetworkWorld>().Single(w => w.networkObject != null && w.networkObject.Networker == client);
            GameSave save = GameSave.Instance;
            float rain = 0;
            string mayor = null;
            // The float and string progress values are not read back here, so these handlers
            // record what the static events deliver.
            UnityEngine.Events.UnityAction<string, float> onFloat = (name, value) => rain = value;
            UnityEngine.Events.UnityAction<string, string> onString = (name, value) => mayor = value;
            GameSave.onSetProgressFloatWorld += onFloat;
            GameSave.onSetProgressStringWorld += onString;
            // Day 9 at 14:30, which the copy's network object must show as day 9, hour 14, minute
            // 30.
            save.CurrentWorld.time = new DateTime(1, 1, 9, 14, 30, 0, DateTimeKind.Utc);
            // Baselines, so the checks below measure only what these calls add.
            int coins = save.CurrentWorld.coins;
            int orbs = save.CurrentWorld.orbs;
            int tickets = save.CurrentWorld.tickets;
            hostWorld.SendAddCoinsRPC(7, 50);
            hostWorld.SendAddOrbsRPC(7, 3);
            hostWorld.SendAddTicketsRPC(7, 2);
            hostWorld.SendSetProgressBoolWorldRPC("BridgeFixed", true);
            hostWorld.SendSetProgressFloatWorldRPC("Rain", 0.5f);
            hostWorld.SendSetProgressStringWorldRPC("Mayor", "Ana");
            hostWorld.SendSetProgressIntWorldRPC("Bells", 4);
            // Waits on the last value sent and on the copy's hour; the other values are checked
            // once this holds.
            Assert.True(RunRealTimeUntil(() => save.GetProgressIntWorld("Bells") == 4 && clientWorld.networkObject.hour == 14, 30));
            // The events are static, so the handlers are removed before any later test raises
            // them.
            GameSave.onSetProgressFloatWorld -= onFloat;
            GameSave.onSetProgressStringWorld -= onString;
            client.Disconnect(false);

            // Host and copy share one process and one GameSave, so applying the coins twice would
            // show as +100 rather than +50.
            Assert.Equal(coins + 50, save.CurrentWorld.coins);
            Assert.Equal(orbs + 3, save.CurrentWorld.orbs);
            Assert.Equal(tickets + 2, save.CurrentWorld.tickets);
            Assert.True(save.GetProgressBoolWorld("BridgeFixed"));
            Assert.Equal(0.5f, rain);
            Assert.Equal("Ana", mayor);
            Assert.Equal(new[] { 9, 14, 30 }, new[] { clientWorld.networkObject.day, clientWorld.networkObject.hour, clientWorld.networkObject.minute });
        }

        [Fact]
        public void ASecondProgramJoinsLeavesAndJoinsAgainThenEntersTheHostsGameWhenEveryPanelIsReady()
        {
            // The same port is used by this program's host and by the child that joins it.
            int port = FreePort();
            Environment.SetEnvironmentVariable("WISH_PORT", port.ToString());
            StartProgram();
            foreach (string name in HostClicks)
            {
                Click(name);
            }

            Process second = StartSecondProgram(port);
            // Each join click becomes a "click Name" command for the child.
            Send(second, JoinClicks.Select(name => "click " + name).ToArray());
            Assert.True(RunBothUntil(second, () => Panels().Length == 2));
            // The lobby's Back leaves the session: joining again is one player, not a second one.
            Send(second, "click Back");
            // One panel again once the child's Back has been processed.
            Assert.True(RunBothUntil(second, () => Panels().Length == 1));
            Send(second, JoinClicks.Select(name => "click " + name).ToArray());
            Assert.True(RunBothUntil(second, () => Panels().Length == 2));
            // After rejoining, the networker still has exactly one non-host player.
            Assert.Single(NetworkManager.Instance.Networker.Players, p => !p.IsHost);
            // The joiner's own panel follows the host's; each button holds a label of its name.
            Send(second, "wait 0.5", "look", "click Ready 2");
            // The child's output is the failure message, so a failing run shows what its look
            // printed.
            Assert.True(RunBothUntil(second, () => Panels().Any(p => !p.networkObject.IsOwner && p.networkObject.ready)), Printed(second));

            // Every panel ready starts the host's game, and the joiner's with it.
            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            NetworkPlayer joiner = null;
            try
            {
                // The host clicks the Ready button under its own panel, which leaves every panel
                // ready.
                Assert.True(EventSystem.Click(Panels().Single(p => p.networkObject.IsOwner).transform.Find("Ready").gameObject));
                // A new game starts on the train.
                Assert.True(RunBothUntil(second, () => (joiner = Object.FindObjectsOfType<NetworkPlayer>().FirstOrDefault(p => p.networkObject != null && !p.networkObject.IsOwner)) != null
                    && Vector2.Distance(joiner.transform.position, Train) < 0.01f));
            }
            finally
            {
                // The finally restores the console even if waiting for the joiner fails.
                Console.SetOut(console);
            }
            Assert.DoesNotContain("Exception", printed.ToString());
            // The search includes inactive objects, so this proves the lobby panels were
            // destroyed, not just hidden.
            Assert.Empty(Object.FindObjectsOfType<PlayerInfoPanel>(true));

            // Coins the host's world gains reach the joiner's; coins dropped at the joiner's feet
            // are seen there and picked up by the joiner alone, into the world both share.
            int coins = GameSave.Instance.CurrentWorld.coins;
            // 50 added here plus the 25 in the drop below gives the coins + 75 the asserts expect.
            GameSave.Instance.AddCoins(Player.Instance.ID, 50);
            // Moves the host 6 units east, away from the drop spawned at the joiner's feet.
            Player.Instance.transform.position += new Vector3(6, 0, 0);
            Pickup drop = Pickup.Spawn(joiner.transform.position, 60000, 25);
            // A destroyed Pickup converts to false, so this waits until the drop is gone and the
            // shared coins reach coins + 75.
            Assert.True(RunBothUntil(second, () => !drop && GameSave.Instance.CurrentWorld.coins == coins + 75));
            // After 4 s the child's look shows its money text.
            Send(second, "wait 4", "look");
            string seen = Finish(second);

            // Exactly two lines across all of the child's output read "Ready: Ready", one per
            // panel in its lobby look.
            Assert.Equal(2, seen.Split('\n').Count(line => line.Trim() == "Ready: Ready"));
            // The child's look prints its money text with the combined total.
            Assert.Contains("moneyText: " + (coins + 75), seen);
            Assert.Equal(coins + 75, GameSave.Instance.CurrentWorld.coins);
        }

        [Fact]
        public void JoiningAGameAnotherProgramHostsEntersItOnTheFarmWhereTheClockFollowsTheHosts()
        {
            int port = FreePort();
            Environment.SetEnvironmentVariable("WISH_PORT", port.ToString());
            Process second = StartSecondProgram(port);
            Send(second, HostClicks.Select(name => "click " + name).ToArray());
            Send(second, "click Start", "wait 1");
            Stopwatch starting = Stopwatch.StartNew();
            // This program has not started its scenes yet, so it only sleeps while polling the
            // child's output, for up to 40 s, for the "Hosting at" line.
            while (!Printed(second).Contains("Hosting at") && starting.Elapsed.TotalSeconds < 40)
            {
                System.Threading.Thread.Sleep(20);
            }
            StartProgram();
            foreach (string name in JoinClicks.Take(5))
            {
                Click(name);
            }
            // This character is through the intro, so its game starts on the farm.
            GameSave.Instance.SetProgressBoolCharacter("Intro", true);
            // Connecting after the intro flag is set, so this character's game starts on the farm.
            Click("Connect");

            // The host has started: the joiner goes straight into the game, with no lobby panel.
            NetworkPlayer hostPlayer = null;
            NetworkWorld hostWorld = null;
            // Waits for the host's player and world copies, the host's player on the train, and
            // this program on the farm.
            Assert.True(RunBothUntil(second, () => (hostPlayer = Object.FindObjectsOfType<NetworkPlayer>().FirstOrDefault(p => p.networkObject != null && !p.networkObject.IsOwner)) != null
                && (hostWorld = Object.FindObjectsOfType<NetworkWorld>().FirstOrDefault(w => w.networkObject != null)) != null
                && Vector2.Distance(hostPlayer.transform.position, Train) < 0.01f && ScenePortalManager.ActiveSceneName == "2playerfarm"));
            // The search includes inactive objects: no lobby panel exists at all on this end.
            Assert.Empty(Object.FindObjectsOfType<PlayerInfoPanel>(true));

            // The host's clock runs on past 6:10; a joiner's clock only follows the host's.
            Send(second, "wait 12", "look");
            string hostClock = null;
            // The first line of the child's look that starts with "timeText: " is the host's
            // displayed clock.
            Assert.True(RunRealTimeUntil(() => (hostClock = Printed(second).Split('\n').Select(line => line.Trim())
                .FirstOrDefault(line => line.StartsWith("timeText: "))) != null, 30), Printed(second));
            // The joiner plays its own character's world, whose time its world object rebuilds.
            WorldData world = SingletonBehaviour<GameSave>.Instance.CurrentWorld;
            // This program's on-screen clock.
            TMP_Text clockText = Object.FindObjectsOfType<TMP_Text>().Single(t => t.name == "timeText");
            // Passes once this clock shows the host's text and the world time matches the host
            // world's day, hour and minute; the failure message shows both clocks.
            Assert.True(RunRealTimeUntil(() => "timeText: " + clockText.text == hostClock && world.time.Day == hostWorld.networkObject.day
                && world.time.Hour == hostWorld.networkObject.hour && world.time.Minute == hostWorld.networkObject.minute, 30),
                "host " + hostClock + ", joiner " + clockText.text + " at " + world.time);
            // 6 * 60 + 10 = 370 minutes; for example, 6:15 gives 375 and passes, while 6:05 gives
            // 365 and fails.
            Assert.True(world.time.Hour * 60 + world.time.Minute >= 6 * 60 + 10);

            // Leaving the game leaves the session and returns to the main menu cleanly.
            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            try
            {
                UIHandler.Instance.ExitGame();
                // Done once the main menu is back and no network manager remains.
                Assert.True(RunBothUntil(second, () => MainMenuController.Instance && !NetworkManager.Instance));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.DoesNotContain("Exception", printed.ToString());
            string seen = Finish(second);

            Assert.Contains("Hosting at 127.0.0.1:" + port, seen);
            // The child's only look came after its game started, so it printed no lobby Ready
            // label.
            Assert.DoesNotContain("Ready: Ready", seen);
            // The copies here belong to the host's side: their owner is the host, and this end
            // does not own the world.
            Assert.True(hostPlayer.networkObject.Owner.IsHost);
            Assert.True(hostWorld.networkObject.Owner.IsHost);
            Assert.False(hostWorld.networkObject.IsOwner);
        }

        [Fact]
        public void AJoinerInTheForestSeesTheHostsOneSlimeWhereTheHostHasItAndItsHitLowersTheHostsSlimeHealth()
        {
            // A free port for the child to host on and this program to join.
            int port = FreePort();
            Environment.SetEnvironmentVariable("WISH_PORT", port.ToString());
            // The host's new game rides the train to the farm, takes Anne's tools a few steps east, walks
            // through the forest's door at (401, 103.34) and north toward the slime.
            Process second = StartSecondProgram(port);
            // Four pairs of a Space press and 0.5 s wait, flattened into eight commands that
            // advance dialogue.
            string[] readOn = Enumerable.Repeat(new[] { "key Space", "wait 0.5" }, 4).SelectMany(c => c).ToArray();
            // A fixed script of menu clicks, dialogue steps and key holds for given seconds,
            // ending with a look that prints where the slime is.
            Send(second, HostClicks.Select(name => "click " + name).Concat(new[] { "click Start", "wait 3", "click Response0" }).Concat(readOn)
                .Append("click Response1").Concat(readOn).Append("click Response1").Concat(Enumerable.Repeat(readOn, 5).SelectMany(c => c))
                .Concat(new[] { "wait 3", "hold D 1", "wait 3" }).Concat(Enumerable.Repeat(readOn, 3).SelectMany(c => c)).Append("click Response0").Concat(readOn)
                .Concat(new[] { "click DialogueBox", "wait 5", "hold D 7", "hold S 3.2", "hold D 1.2", "wait 3", "hold W 3", "look" }).ToArray());
            // Up to 120 s of real time for the child to run the script and print the slime's
            // position.
            Assert.True(RunRealTimeUntil(() => Printed(second).Contains("Slime(Clone) at"), 120), Printed(second));

            StartProgram();
            foreach (string name in JoinClicks.Take(5))
            {
                Click(name);
            }
            GameSave.Instance.SetProgressBoolCharacter("Intro", true);
            Click("Connect");
            // Waits until the farm has loaded and no scene transition is running before walking
            // anywhere.
            Assert.True(RunBothUntil(second, () => ScenePortalManager.ActiveSceneName == "2playerfarm" && !GameManager.SceneTransitioning));
            ForestFixture.WalkInto("ToWilderness");
            Assert.Equal(ForestScene.Name, ScenePortalManager.ActiveSceneName);

            // One slime here, the host's: this copy stands where the host's look shows it.
            EnemyAI slime = Assert.Single(Object.FindObjectsOfType<EnemyAI>(), enemy => enemy.enemyName == "Slime");
            // This program only holds a copy of the slime; the host's side owns it.
            Assert.False(slime.GetComponent<NetworkEnemy>().networkObject.IsOwner);
            string seen = Look(second);
            // A line such as "Slime(Clone) at x y" splits on spaces into the name, "at", x and y,
            // so x is at[2] and y at[3].
            string[] at = seen.Split('\n').Last(line => line.StartsWith("Slime(Clone) at ")).Split(' ');
            // The invariant culture parses the printed decimal point regardless of this machine's
            // locale.
            Vector2 hosts = new Vector2(float.Parse(at[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(at[3], System.Globalization.CultureInfo.InvariantCulture));
            // Up to 10 s for the copy to reach the host's position, within 0.01.
            Assert.True(RunRealTimeUntil(() => Vector2.Distance(slime.transform.position, hosts) < 0.01f, 10), slime.transform.position + " " + hosts);

            // The joiner's sword hits its copy; the damage reaches the host's slime.
            ForestFixture.Hold(CombatPrefabs.CopperSword);
            // Stands one unit west of the slime, in reach of the sword.
            Player.Instance.SetPosition(new Vector2(hosts.x - 1f, hosts.y));
            Engine.Step();
            // Aims the mouse at the slime's screen position, then holds the button for one frame.
            Input.mousePosition = Camera.main.WorldToScreenPoint(slime.transform.position);
            Input.Press(KeyCode.Mouse0);
            Engine.Step();
            Input.Release(KeyCode.Mouse0);
            RunRealTime(0.5f);
            // The private currentHealth, read by reflection, is divided by Health to give a
            // fraction; for example, 2 of 3 gives about 0.667.
            float health = (float)typeof(EnemyAI).GetField("currentHealth", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(slime) / slime.Health;
            // Between 0.01 and 0.99 means the hit landed without killing the slime.
            Assert.InRange(health, 0.01f, 0.99f);
            Send(second, "wait 0.5");
            seen = Look(second);
            Finish(second);

            // "0.##" formats the fraction to at most two decimals, for example 0.6666 as "0.67",
            // which must match the host's look.
            Assert.Contains("Health: " + health.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), seen);
        }

        /// <summary>What the second program's next look prints.</summary>
        static string Look(Process second)
        {
            // Records how long the output is now, so only text printed after this look is searched
            // and returned.
            int before = Printed(second).Length;
            Send(second, "look");
            // Waits for the look's player line, then runs 0.2 s more so the rest of the look's
            // output arrives.
            Assert.True(RunRealTimeUntil(() => Printed(second).Substring(before).Contains("player at"), 30));
            RunRealTime(0.2f);
            return Printed(second).Substring(before);
        }

        [Fact]
        public void JoiningWhereNoHostListensFailsCleanly()
        {
            // Nothing listens on this fresh free port, so the connect cannot succeed.
            Environment.SetEnvironmentVariable("WISH_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("WISH_PORT", FreePort().ToString());
            StartProgram();
            foreach (string name in JoinClicks)
            {
                Click(name);
            }
            // 0.5 s of frames for the failed connect to be handled.
            Engine.Run(0.5f);

            // The connect menu stays open, and neither a network manager nor a network game
            // manager is left behind.
            Assert.True(MainMenuController.Instance.connectMenu.activeSelf);
            Assert.False(NetworkManager.Instance);
            Assert.False(SingletonBehaviour<NetworkGameManager>.Instance);
        }
    }
}
