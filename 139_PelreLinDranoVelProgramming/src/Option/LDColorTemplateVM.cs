using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// The ladder canvas that the colour options page (LDColorTemplateView) draws its sample networks on:
    /// it creates its model from the sample colours and renders it as the ladder editor does.
    /// </summary>
    public class LDColorTemplateVM : LadderCanvasVM
    {
    }
}
