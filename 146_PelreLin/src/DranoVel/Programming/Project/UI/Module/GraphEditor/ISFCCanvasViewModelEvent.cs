using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Interface ProgramView, Library View may used
    /// </summary>
    public interface ISFCCanvasViewModelEvent
    {

        /// <summary>
        /// Delete Canvas item event
        /// </summary>
        event Action DeleteSelectDiagramItemsEvent;

        /// <summary>
        /// Can delete canvas item event
        /// </summary>
        event Func<bool> CanDeleteSelectDiagramItemsEvent;

    }
}
