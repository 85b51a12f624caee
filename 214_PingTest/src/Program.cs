using System;
using System.Windows.Forms;

namespace PingTest
{
    static class Program
    {
        /// <summary>
        /// The form reads its start argument, the culture name, itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new PingTestForm());
        }
    }
}
