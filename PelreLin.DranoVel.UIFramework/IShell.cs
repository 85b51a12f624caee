using System;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>The application's shell (its main view model).</summary>
    public interface IShell
    {
        /// <summary>Raised when the shell's theme changes.</summary>
        event EventHandler ThemeChanged;

        string ThemeName { get; }

        /// <summary>The layout panel that has the focus.</summary>
        ILayoutPanel ActiveLayoutPanel { get; }
    }
}
