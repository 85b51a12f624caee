namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Main-view of the SFC Program
    /// </summary>
    public interface ISFCGraphView
    {
        /// <summary>
        /// Closes the SFC main view.
        /// </summary>
        void CloseView();

        /// <summary>
        /// Select all objects on the current Page
        /// </summary>
        void SelectAll();
    }
}
