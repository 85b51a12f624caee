using System;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Request of an SFC editor for a new action: what to edit, and what the new-action dialog
    /// returns. Raised by the SFC canvas and answered by the view manager.
    /// </summary>
    public class AddActionEventArgs : EventArgs
    {
        /// <summary>
        /// A new action for the selected step; with a qualifier, the dialog asks for it too.
        /// </summary>
        public AddActionEventArgs(bool isGetQualifier)
        {
            IsGetQualifier = isGetQualifier;
        }

        /// <summary>
        /// A new action under the name typed into a step's action list, replacing the old one.
        /// </summary>
        public AddActionEventArgs(string newName, string oldName)
        {
            NewActionName = newName;
            EditActionName = oldName;
        }

        /// <summary>Name of the action being edited, shown in the dialog.</summary>
        public string EditActionName { get; set; }

        /// <summary>Whether the dialog asks for the action's qualifier too.</summary>
        public bool IsGetQualifier { get; set; }

        /// <summary>Qualifier and time chosen in the dialog.</summary>
        public SfcActionInfo ActionInfo { get; set; }

        /// <summary>Name of the action the dialog added; null when it was cancelled.</summary>
        public string NewActionName { get; set; }

        /// <summary>The action the dialog added; the canvas reads its action variable's type.</summary>
        public SfcAction newAction { get; set; }
    }
}
