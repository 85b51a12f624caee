/*
 * Event data for DataModified events, holding one settable flag that defaults to false.
 */
using System;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Event
{    
    public class LibraryModifiedEventArgs : EventArgs
    {
        public LibraryModifiedEventArgs(bool bNeedToUpdateUI = false)
        {
            this.bNeedToUpdateUI = bNeedToUpdateUI;
        }

        public bool bNeedToUpdateUI { get; set; }
    }
}
