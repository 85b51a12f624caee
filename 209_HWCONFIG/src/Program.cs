using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SolsaVel.Define.Enum;

namespace HWCONFIG
{
    /// <summary>
    /// The start: with no arguments the configurator opens without a project; with an ISP project
    /// file, a project directory and a .hwc file it starts Standalone and loads that project.
    /// </summary>
    internal static class Program
    {
        internal sealed class StartArgs
        {
            public string ProjectFilePath { get; set; }
            public string ProjectDirectory { get; set; }
            public string HwconfigProjectPath { get; set; }
        }

        public static StartArgs StandaloneArgs { get; private set; }
        public static StartArgs IspSoftArgs { get; private set; }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_Main(ReadStartupType(args)));
        }

        internal static AppStartupMethod ReadStartupType(string[] args)
        {
            if (args.Length != 3)
                return AppStartupMethod.NO_PROJECT_LOADED;

            IspSoftArgs = new StartArgs { ProjectFilePath = Path.GetFullPath(args[0]) };
            StandaloneArgs = new StartArgs { ProjectDirectory = Path.GetFullPath(args[1]), HwconfigProjectPath = Path.GetFullPath(args[2]) };
            return AppStartupMethod.Standalone;
        }

        public static void SetUiCulture(string cultureName)
        {
            var culture = CultureInfo.GetCultureInfo(cultureName);
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
