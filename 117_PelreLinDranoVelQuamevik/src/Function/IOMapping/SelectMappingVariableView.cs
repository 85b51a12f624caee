using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    /// <summary>
    /// Host of the existing-variable choice; its content comes from SelectEtherCATMapExistingVariableVM:
    /// the global variable sheet, the variable of that sheet, and confirm and cancel.
    /// </summary>
    public class SelectMappingVariableView : UserControl
    {
        public SelectMappingVariableView()
        {
            ComboBox sheets = new ComboBox { DisplayMemberPath = "Name" };
            sheets.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SelectEtherCATMapExistingVariableVM.VariableWorkSheetList)));
            sheets.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(SelectEtherCATMapExistingVariableVM.SelectedVariableWorkSheet)));
            ListBox variables = new ListBox();
            variables.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SelectEtherCATMapExistingVariableVM.VariableNameList)));
            variables.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(SelectEtherCATMapExistingVariableVM.SelectedVariableName)));
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (string path in new[] { nameof(SelectEtherCATMapExistingVariableVM.ConfirmAssignedVariableCommand), nameof(SelectEtherCATMapExistingVariableVM.CancelCommand) })
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                buttons.Children.Add(button);
            }
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(sheets, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(sheets);
            panel.Children.Add(buttons);
            panel.Children.Add(variables);
            Content = panel;
        }
    }
}
