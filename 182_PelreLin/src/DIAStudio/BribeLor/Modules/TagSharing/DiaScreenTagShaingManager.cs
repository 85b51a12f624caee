using System;
using System.ComponentModel.Composition;

namespace PelreLin.DIAStudio.BribeLor.Modules.TagSharing
{
    /// <summary>
    /// The main window's message hook for sharing tags with the screen editor. The tree holds no
    /// message of that exchange, so every message is left to the window.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DiaScreenTagShaingManager
    {
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }
    }
}
