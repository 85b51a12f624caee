using System;
using System.Windows;
using OscilloscopeBase.Helper;
using OscilloscopeBase.Properties;

namespace Prj_DataLogger
{
    /// <summary>
    /// The data logger program. Command line: the project's settings path without extension (its
    /// .ini and .ptg files) and, when the host starts it, the name of the host's named pipe.
    /// </summary>
    public class App : Application
    {
        /// <summary>The logger's texts in the current language.</summary>
        public static CulturesHelper CulturesHelper = new CulturesHelper(new LangResources());

        [STAThread]
        public static void Main(string[] args)
        {
            new App().Run(new View.MainWindow(args));
        }
    }
}
