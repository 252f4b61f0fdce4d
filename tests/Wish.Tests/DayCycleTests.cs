/*
 * Checks the game clock kept by DayCycle in a running world: how fast time passes at each Speed,
 * how days roll over, the midnight pass-out and overnight screen, and how the global light and the
 * music follow the hour and the scene. World starts a new game at the chosen Speed, in Town9
 * unless another area is given, and returns its DayCycle for the tests to read and set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Wish.Tests
{
    public class DayCycleTests : WorldRig
    {
        static PlaySettings Play => PlaySettingsManager.PlaySettings;

        static DayCycle World(Speed speed, string area = "Town9")
        {
            return Start(speed, area);
        }

        [Fact]
        public void TimePassesWithTheFrameLoopAtThePlaySettingsSpeed()
        {
            DayCycle dayCycle = World(Speed.x100);
            DateTime start = dayCycle.Time;
            Engine.Run(3f);
            // Three seconds at x100 give 300 game minutes, so at x1 one real second is one game
            // minute.
            Assert.Equal(300, (dayCycle.Time - start).TotalMinutes, 0);
            Assert.Equal("Day 1", GameObject.Find("dayText").GetComponent<TextMeshProUGUI>().text);
        }
    
        [Fact]
        public void TheCalendarRollsTwentyEightDaysAYearAndLeapYearsToo()
        {
            DayCycle dayCycle = World(Speed.x1);
            // Each new day starts at 6:00 with the month fixed at 2; every 28 days the date's year
            // goes up and its day returns to 1, so day 114 is year 5, day 2, even across year 4,
            // whose February has 29 days.
            for (int day = 2; day <= 28 * 4 + 2; day++)
            {
                dayCycle.GoToNextDay();
                Assert.Equal(day, DayCycle.Day);
                Assert.Equal(6, dayCycle.Time.Hour);
                Assert.Equal(2, dayCycle.Time.Month);
            }
            Assert.Equal(new DateTime(5, 2, 2, 6, 0, 0), dayCycle.Time);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("Day114"));
        }

        [Fact]
        public void TheLastDayOfTheYearRunsItsFullLength()
        {
            DayCycle dayCycle = World(Speed.x100);
            for (int day = 2; day <= 28; day++)
            {
                dayCycle.GoToNextDay();
            }
            // After 27 rollovers the date is day 28; one second at x100 moves 6:00 to 7:40, so the
            // last day runs on instead of rolling straight into the next year.
            Engine.Run(1f);
            Assert.Equal(new DateTime(1, 2, 28), dayCycle.Time.Date);
            Assert.Equal(7 * 60 + 40, dayCycle.Time.TimeOfDay.TotalMinutes, 0);
        }

        [Fact]
        public void AtMidnightThePlayerPassesOutAndAKeyStartsTheNextMorningAfterTheOvernightPass()
        {
            // At x1000 one real second is over 16 game hours, so midnight comes well inside five
            // seconds; there the player sleeps, is paused, and the overnight screen shows.
            DayCycle dayCycle = World(Speed.x1000);
            int dayStarts = 0;
            DayCycle.OnDayStart += () => dayStarts++;
            Assert.True(Engine.RunUntil(() => Player.Instance.Sleeping, 5f));
            Assert.True(dayCycle.DayEnding);
            Assert.True(GameObject.Find("OvernightUI").activeSelf);
            Assert.True(Player.Instance.Paused);

            // One second later the player is still asleep: only the key press below ends the
            // night.
            Engine.Run(1f);
            Assert.True(Player.Instance.Sleeping);
            Input.Press(KeyCode.Space);
            Engine.Step();
            Input.Release(KeyCode.Space);
            Engine.Step();
            Assert.False(Player.Instance.Sleeping);
            Assert.Null(GameObject.Find("OvernightUI"));
            Assert.Equal(1, dayStarts);
            // The next morning is day 2 at 6:00, compared as Date plus Hour so any minutes are
            // ignored; the day start event fired once, and a value was stored for
            // travelingmerchant0.
            Assert.Equal(new DateTime(1, 2, 2, 6, 0, 0), dayCycle.Time.Date.AddHours(dayCycle.Time.Hour));
            Assert.Equal(2, DayCycle.Day);
            Assert.True(GameSave.Instance.GetProgressBoolWorld("Day2"));
            Assert.NotEqual(0, GameSave.Instance.GetProgressIntWorld("travelingmerchant0"));
        }

        [Fact]
        public void WithTheEndOfDayScreenSkippedTheNightPassesAtOnce()
        {
            DayCycle dayCycle = World(Speed.x1000);
            // With skipEndOfDayScreen set, day 2 begins at 6:00 without the sleep state or the
            // day-ending state.
            Play.skipEndOfDayScreen = true;
            Assert.True(Engine.RunUntil(() => DayCycle.Day == 2, 5f));
            Assert.Equal(6, dayCycle.Time.Hour);
            Assert.False(Player.Instance.Sleeping);
            Assert.False(dayCycle.DayEnding);
        }

        [Fact]
        public void TheGlobalLightFollowsTheHourAndTheSceneSettings()
        {
            // Speed.x0 holds the clock where the test sets it, and one Step lets the light follow
            // the new hour.
            DayCycle dayCycle = World(Speed.x0);
            dayCycle.Time = new DateTime(1, 2, 1, 12, 0, 0);
            Engine.Step();
            Assert.Equal(0.75f, dayCycle.GlobalLight.intensity, 3);
            Assert.True(GameObject.Find("Money").activeSelf);

            // Reset clears the first world before the Sewer one is started.
            TestWorld.Reset();
            dayCycle = World(Speed.x0, "Sewer");
            GameSave.Instance.SetProgressBoolWorld("Raining", true);
            // Initialize is run again after the Raining flag is set; in the Sewer the rain stays
            // off, the noon light is 0.375, half of town's 0.75, and Tickets shows in place of
            // Money.
            dayCycle.Initialize();
            dayCycle.Time = new DateTime(1, 2, 1, 12, 0, 0);
            Engine.Step();
            Assert.Equal(0.375f, dayCycle.GlobalLight.intensity, 3);
            Assert.False(dayCycle.Raining);
            Assert.NotNull(GameObject.Find("Tickets"));
            Assert.Null(GameObject.Find("Money"));
        }

        [Fact]
        public void TheAreaMusicFadesInQuietensNearAMusicZoneAndTurnsToNightMusicAtEight()
        {
            World(Speed.x0, "Bar");
            AudioSource music = GameObject.Find("MainMusic").GetComponent<AudioSource>();
            Assert.Equal("SunHavenMusic", music.clip.name);
            // Eight seconds pass real time even at Speed.x0, enough for the area music to fade in
            // and play.
            Engine.Run(8f);
            Assert.True(music.isPlaying);
            Player.Instance.transform.position = WorldRig.In("Bar", new Vector3(50, 50, 0));
            Engine.Step();
            // At (50, 50) in the bar the music is at half of master times music level; at (10, 11)
            // it falls to zero while BardMusic plays.
            Assert.Equal(0.5f * Settings.MasterAudioLevel * Settings.MusicAudioLevel, music.volume, 3);
            Player.Instance.transform.position = WorldRig.In("Bar", new Vector3(10, 11, 0));
            Engine.Step();
            Engine.Step();
            Assert.Equal(0f, music.volume, 3);
            Assert.True(GameObject.Find("BardMusic").GetComponent<AudioSource>().isPlaying);

            // Setting the clock to 20:00 and waiting six seconds switches the clip to NightMusic
            // and plays it.
            DayCycle.Instance.Time = new DateTime(1, 2, 1, 20, 0, 0);
            Engine.Run(6f);
            Assert.Equal("NightMusic", music.clip.name);
            Assert.True(music.isPlaying);
        }
    }
}
