using System;
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    /// <summary>
    /// Request of an SFC editor for a new action: what to edit, and what the new-action dialog returns.
    /// </summary>
    public class AddActionEventArgs : EventArgs
    {
        /// <summary>Name of the action being edited, shown in the dialog.</summary>
        public string EditActionName { get; set; }

        /// <summary>Whether the dialog asks for the action's qualifier too.</summary>
        public bool IsGetQualifier { get; set; }

        /// <summary>Qualifier and time chosen in the dialog.</summary>
        public SfcActionInfo ActionInfo { get; set; }

        /// <summary>Name of the action the dialog added; null when it was cancelled.</summary>
        public string NewActionName { get; set; }

        public POU newAction { get; set; }
    }
}
