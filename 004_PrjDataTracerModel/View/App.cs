using System;
using System.Windows;
using OscilloscopeBase.Helper;
using Prj_DataTracer.Properties;

namespace Prj_DataTracer
{
    /// <summary>
    /// The data tracer program. Command line: the project's settings path without extension (its
    /// .ini and .ptg files) and, when the host starts it, the name of the host's named pipe.
    /// </summary>
    public class App : Application
    {
        /// <summary>The tracer's texts in the current language.</summary>
        public static CulturesHelper CulturesHelper = new CulturesHelper(new Language());

        [STAThread]
        public static void Main(string[] args)
        {
            new App().Run(new View.MainWindow(args));
        }
    }
}
