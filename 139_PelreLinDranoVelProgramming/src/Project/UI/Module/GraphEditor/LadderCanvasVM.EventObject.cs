using System.Windows;
using PelreLin.DranoVel.Programming.Model;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM
    {
        /// <summary>A network asks for its symbol editor over the text it describes: the canvas's symbol editor opens there.</summary>
        public void OnUpdateActiveEditorHandler(long networkID, NetworkCanvasData.ActiveEditorParameter parameters)
        {
            UpdateActiveEditorContent(ActiveEditor, networkID, parameters);
        }

        /// <summary>The part of the canvas the view's scroll viewer shows; empty while no view answers.</summary>
        public Rect OnGetDisplayAreaHandler()
        {
            return OnGetScrollDisplayAreaEvent?.Invoke() ?? Rect.Empty;
        }
    }
}
