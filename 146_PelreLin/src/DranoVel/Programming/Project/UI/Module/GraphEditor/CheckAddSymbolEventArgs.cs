/*
 * Carries a rename from old to new name for one SFC item to symbol-check handlers.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System;

    public class CheckAddSymbolEventArgs : EventArgs
    {
        public string OldName { get; private set; }
        public string NewName { get; private set; }
        public ISFCCommon Item { get; private set; }
        public string AddName { get; set; }

        public CheckAddSymbolEventArgs(string oldName,string newName,ISFCCommon item)
        {
            OldName = oldName;
            NewName = newName;
            // AddName starts equal to NewName and is settable, so a handler can put a different
            // name back to the caller.
            AddName = newName;
            Item = item;
        }
    }
}
