/*
 * Checks that Settings writes its file under WISH_DATA_PATH and that values survive a
 * LoadSettings, with each test given its own temp folder.
 */
using System;
using System.IO;
using Xunit;

namespace Wish.Tests
{
    public class SettingsTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "wish-tests-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", dataPath);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WISH_DATA_PATH", null);
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        [Fact]
        public void SettingsAreWrittenAndReadBackOnTheNextLoad()
        {
            // With no file in the fresh folder, the first load leaves MusicAudioLevel at 0.5 and
            // writes Settings.usersettings.
            Settings.LoadSettings();
            Assert.Equal(0.5f, Settings.MusicAudioLevel);
            Assert.True(File.Exists(Path.Combine(dataPath, "Settings", "Settings.usersettings")));

            // No save method is called here; the next load only returns 0.8, 4 and 720 if these
            // setters store the values themselves.
            Settings.MusicAudioLevel = 0.8f;
            Settings.Zoom = 4;
            Settings.Resolution = new SerializedVector4Int(1280, 720, 1, 60);

            Settings.LoadSettings();
            Assert.Equal(0.8f, Settings.MusicAudioLevel);
            // MasterAudioLevel was never set, so 0.4 is its default, read back unchanged.
            Assert.Equal(0.4f, Settings.MasterAudioLevel);
            Assert.Equal(4, Settings.Zoom);
            Assert.Equal(720, Settings.Resolution.y);
        }

        [Fact]
        public void AZoomOutOfRangeIsResetWhenLoaded()
        {
            Settings.LoadSettings();
            // A zoom of 4 is kept, as the other test shows, but 5 comes back as 3 on the next
            // load.
            Settings.Zoom = 5;
            Settings.LoadSettings();
            Assert.Equal(3, Settings.Zoom);
        }
    }
}
