using System;
using System.IO;
using Obledex.General;
using System.Windows.Forms;
namespace RalleTix
{
    static class Program
    {
        /// <summary>
        /// Where a run without a window (a controller with no dispatcher) writes "Pass" or "Fail"
        /// and its log.
        /// </summary>
        public static string OutputFilePath = Path.Combine(Application.StartupPath, "Output.txt");

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Only the first running instance opens the main window; a second launch exits without
            // showing anything.
            if (Utility.CheckSingleInstance(Cons.PRG_TXT))
            {
                Application.EnableVisualStyles();
                // Must run before any window is created, so it comes ahead of constructing the
                // form.
                Application.SetCompatibleTextRenderingDefault(false);
                FrmMain m_frm = new FrmMain();
                if (m_frm != null)
                {
                    Application.Run(m_frm);
                }
            }
        }
    }
}
