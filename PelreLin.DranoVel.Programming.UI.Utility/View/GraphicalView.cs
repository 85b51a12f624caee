using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// The graphical pane of a library item; its view model (GraphicalViewModel) holds nothing to show.
    /// </summary>
    public class GraphicalView : UserControl
    {
    }
}
