using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// The inputs and outputs pane of a library item; its view model (InputsOutputsViewModel) holds nothing to show.
    /// </summary>
    public class InputsOutputsView : UserControl
    {
    }
}
