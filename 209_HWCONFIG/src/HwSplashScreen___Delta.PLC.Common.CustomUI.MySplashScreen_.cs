/*
 * Builds the splash screen from a fixed title, the file version tagged with the database version,
 * a test marker for test builds, and the build year.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Define.Project;

namespace HWCONFIG
{
    public class HwSplashScreen : MySplashScreen
    {
        public HwSplashScreen()
        {
            SetTitle("HWCONFIG");

            SetVersion(ProjectInfo.FileVersion, " (DEBUG, DB v" + ProjectInfo.DATABASE_VERSION + ")");

            if (ProjectInfo.IsTestVersion)
            {
                SetTestText();
            }

            SetYear(BuildDate.Year);
        }
    }
}
