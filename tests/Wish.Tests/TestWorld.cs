using UnityEngine;

namespace Wish.Tests
{
    /// <summary>
    /// A fresh world for each test: the engine's objects, a fixed random seed, and the game's
    /// static flags that a restarted program would have at their start values.
    /// </summary>
    static class TestWorld
    {
        public static void Reset()
        {
            Engine.Reset();
            // The same rolls in every run.
            Random.InitState(1);
            GameManager.Multiplayer = false;
            GameManager.Host = false;
            GameManager.SceneTransitioning = false;
            PlayerInput.DisabledButtons.Clear();
            // The game's static events hold no handlers of earlier tests' objects.
            Player.OnPlayerInitializedAsOwner = null;
            DayCycle.OnDayStart = null;
            DayCycle.OnHourChange = null;
            QuestList.OnAcceptQuest = null;
            CharacterData.onLevelUp = null;
            Player.onCompleteSleep = null;
            // No cutscene and no music zone is running.
            Cutscene.Active = false;
            Cutscene.WithinMultipartCutscene = false;
            Cutscene.InInstancedCustcene = false;
            MainMusic.mainMusicMultipliers.Clear();
        }
    }
}
