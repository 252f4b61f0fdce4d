using System.Collections.Generic;

namespace Wish
{
    /// <summary>
    /// Tidies a character's cutscene flags when a game starts. A scene split into parts keeps its
    /// in-between state (barriers, spawn switches, WithinMultipartCutscene) only while the game
    /// runs, so a sequence left between its first and last part is rewound to replay from the
    /// start.
    /// </summary>
    public static class CutsceneProgressManager
    {
        /// <summary>
        /// Progress flags of each multipart sequence, first part to last (each scene's flag is its
        /// class name without the part suffix, e.g. "BulletinBoardCutscene2").
        /// </summary>
        private static readonly List<string[]> MultipartSequences = new List<string[]>
        {
            new[] { "BarracksIntro1", "BarracksIntro2", "BarracksIntro3", "BarracksIntro4" },
            new[] { "BeachIntroCutscene1", "BeachIntroCutscene2" },
            new[] { "BulletinBoardCutscene1", "BulletinBoardCutscene2" },
            new[] { "QuarryCutscene1", "QuarryCutscene2" },
        };

        /// <summary>
        /// For each sequence whose first part was played but whose last part was not, clears the
        /// flags of every part so the sequence starts again.
        /// </summary>
        public static void HandleCutsceneProgress()
        {
            GameSave save = SingletonBehaviour<GameSave>.Instance;
            foreach (string[] sequence in MultipartSequences)
            {
                if (save.GetProgressBoolCharacter(sequence[0]) && !save.GetProgressBoolCharacter(sequence[sequence.Length - 1]))
                {
                    foreach (string part in sequence)
                    {
                        save.SetProgressBoolCharacter(part, false);
                    }
                }
            }
        }
    }
}
