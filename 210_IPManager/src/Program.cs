using System;
using System.Windows.Forms;

namespace IPManager
{
    static class Program
    {
        /// <summary>
        /// The form reads its start argument, a culture name or "Lang=..,Style=..", itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
