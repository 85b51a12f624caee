using System;

namespace PelreLin.DIAStudio.EventArg
{
    public class SelectedItemChangedEventArgs : EventArgs
    {
    }

    public class ItemChangedEventArgs : EventArgs
    {
    }
}
