using System.Windows.Controls;
using System.Windows.Data;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;

namespace PelreLin.DranoVel.Motion.Axes
{
    // The tab pages of an axis' settings (AxisFunctionViewModel). Their layouts are not in the
    // tree: the basic page shows its view model's fields; the others are empty UserControls under
    // the names the view model uses, as AxisFunctionViewModel gives them no view model.

    /// <summary>
    /// The basic settings page; its DataContext is the AxesBasicSettingViewModel of the sheet: the axis'
    /// name, number, type, use and node, and the node's position code.
    /// </summary>
    public class AxesBasicSettingView : UserControl
    {
        public AxesBasicSettingView(AxesVarWorkSheet axesVarWorkSheet)
        {
            this.DataContext = new AxesBasicSettingViewModel(axesVarWorkSheet);
            Grid fields = new Grid();
            fields.ColumnDefinitions.Add(new ColumnDefinition { Width = System.Windows.GridLength.Auto });
            fields.ColumnDefinitions.Add(new ColumnDefinition());
            this.AddField(fields, "Name", NewTextBox("AxisVarName", false));
            this.AddField(fields, "Axis number", NewTextBox("AxisUserID", false));
            this.AddField(fields, "Axis type", NewComboBox("AxesTypeSupportList", "AxisType"));
            this.AddField(fields, "Axis use", NewComboBox("AxisUsingSupportList", "AxisUsingState"));
            this.AddField(fields, "Node", NewComboBox("AxesNodeSupportList", "AxisNodeID"));
            this.AddField(fields, "Position code", NewTextBox("PositionCode", true));
            this.Content = fields;
        }

        private void AddField(Grid fields, string label, Control field)
        {
            fields.RowDefinitions.Add(new RowDefinition { Height = System.Windows.GridLength.Auto });
            Label name = new Label { Content = label };
            Grid.SetRow(name, fields.RowDefinitions.Count - 1);
            Grid.SetRow(field, fields.RowDefinitions.Count - 1);
            Grid.SetColumn(field, 1);
            fields.Children.Add(name);
            fields.Children.Add(field);
        }

        private static TextBox NewTextBox(string path, bool isReadOnly)
        {
            TextBox text = new TextBox { IsReadOnly = isReadOnly };
            text.SetBinding(TextBox.TextProperty, new Binding(path) { Mode = isReadOnly ? BindingMode.OneWay : BindingMode.TwoWay });
            return text;
        }

        private static ComboBox NewComboBox(string itemsPath, string selectedPath)
        {
            ComboBox choice = new ComboBox();
            choice.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            choice.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(selectedPath));
            return choice;
        }
    }

    public class AxisUnitSettingView : UserControl
    {
    }

    public class AxisPositionLimitsSettingView : UserControl
    {
    }

    public class AxisHomingSettingView : UserControl
    {
    }

    public class AxisPositionConterSettingView : UserControl
    {
    }

    public class AxesWarningSettingView : UserControl
    {
    }

    public class AxisMonitorSettingView : UserControl
    {
    }
}
