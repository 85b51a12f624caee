using System;
using System.Runtime.InteropServices;

namespace SolsaVel.Common.Utility
{
    public static partial class UtilityView
    {
        /// <summary>Hides the text caret of a window (the EtherCAT tree list's read-only cell editor, 009).</summary>
        [DllImport("user32.dll")]
        public static extern bool HideCaret(IntPtr hWnd);
    }
}
