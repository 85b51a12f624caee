using System;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>How the main window shows the shell.</summary>
    public enum MainViewStatus
    {
        DXWindow,
        Shell,
        BasicDesigner
    }

    /// <summary>The main window: it finds the handler of each command and closes the application.</summary>
    public interface IMainWindow : ICommandRerouterMethod
    {
        IShell Shell { get; }

        MainViewStatus ViewStatus { get; set; }

        /// <summary>Raised when ViewStatus changes.</summary>
        event EventHandler ViewChanged;

        /// <summary>Raised by Close: the window closes.</summary>
        event EventHandler CloseEvent;

        /// <summary>Raised when a close was cancelled, so that the window can be closed again.</summary>
        event Action DXWindowsClosingResetEvent;

        void Close();
    }
}
