using System.Windows.Controls;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Host of the task manager table; its content comes from QuamevikTaskManagerViewModel.
    /// </summary>
    public class QuamevikTaskManagerView : UserControl
    {
    }
}
