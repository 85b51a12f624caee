using System;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// Arguments of <see cref="ILibraryNodeManager.ActivateLayout"/>, raised to ask that the library layout be shown.
    /// </summary>
    public class LibraryNodeEventArgs : EventArgs
    {
    }
}
