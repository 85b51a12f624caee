using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Host of the variable usage table; its content comes from QuamevikVariableUsageViewModel: the
    /// rows of its VarUsageTable, one column each of the table's columns.
    /// </summary>
    public class QuamevikVariableUsageView : UserControl
    {
        public QuamevikVariableUsageView()
        {
            DataGrid usage = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true };
            usage.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(QuamevikVariableUsageViewModel.VarUsageTable)));
            usage.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(QuamevikVariableUsageViewModel.SelectedItem)));
            Content = usage;
        }
    }
}
