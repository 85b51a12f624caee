using System.Windows.Controls;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Host of the variable usage table; its content comes from QuamevikVariableUsageViewModel.
    /// </summary>
    public class QuamevikVariableUsageView : UserControl
    {
    }
}
