using System;
using System.IO;
using System.Linq;
using HWCONFIG;
using HWCONFIG.Project;
using SolsaVel.Define.Enum;
using Xunit;

namespace HardwareConfig.Tests
{
    public class HwConfigProgramTests
    {
        // The program's start with no arguments builds the main form without a project; a new
        // project is named and saved as a .hwc, then opened back; a file that is not a project is refused.
        [Fact]
        public void StartNewSaveAndOpenHwcProject()
        {
            string root = Path.Combine(Path.GetTempPath(), "hwc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            try
            {
                AppStartupMethod mode = Program.ReadStartupType(new string[0]);
                Assert.Equal(AppStartupMethod.NO_PROJECT_LOADED, mode);

                using (var form = new Form_Main(mode))
                {
                    UserProject.Station.ClearAll(); // the stations another test class left open
                    UserProject.SetNameAndDirectory("Demo", Path.Combine(root, "Demo"));
                    var saved = UserProject.Io.SaveToFile(false, () => { });
                    Assert.True(saved.Result, saved.ErrorMessage);

                    string hwc = Directory.GetFiles(root, "*" + UserProject.PROJECT_FILE_SUFFIX, SearchOption.AllDirectories).Single();
                    var loaded = UserProject.Io.LoadHwc(hwc, null, out string version);
                    Assert.True(loaded.Result, loaded.ErrorMessage);
                    Assert.Equal("Demo", UserProject.Name);

                    // A file that is not a project is refused and the open project stays.
                    string notAProject = Path.Combine(root, "Other" + UserProject.PROJECT_FILE_SUFFIX);
                    File.WriteAllText(notAProject, "not a project");
                    Assert.False(UserProject.Io.LoadHwc(notAProject, null, out _).Result);
                    Assert.Equal("Demo", UserProject.Name);
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
