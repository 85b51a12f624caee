using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>The place under the parameter table where a device shows its own table of other parameters.</summary>
    public class OtherParameterTable : ContentControl
    {
    }

    /// <summary>One source's table of a parameter comparison: the parameters whose values differ.</summary>
    public class CompareTable : UserControl
    {
        public ParameterTable parameterTable;

        public CompareTable()
        {
            parameterTable = new ParameterTable();
            parameterTable.SetBinding(ParameterTable.ParametersProperty, new Binding(nameof(CompareTableViewModel.Parameters)));
            Content = parameterTable;
        }
    }

    /// <summary>The comparison result: the tables of all sources side by side.</summary>
    public class CompareView : UserControl
    {
        private readonly Grid tables = new Grid();

        public CompareView(CompareViewModel viewModel)
        {
            Content = tables;
            viewModel.InitialCompareView += ShowTables;
        }

        private void ShowTables(ObservableCollection<CompareTable> compareTables)
        {
            tables.Children.Clear();
            tables.ColumnDefinitions.Clear();
            foreach (CompareTable table in compareTables)
            {
                tables.ColumnDefinitions.Add(new ColumnDefinition());
                Grid.SetColumn(table, tables.ColumnDefinitions.Count - 1);
                tables.Children.Add(table);
            }
        }
    }

    /// <summary>The parameters of one comparison source whose values differ from the others.</summary>
    public class CompareTableViewModel : NotifyPropertyChangedModel
    {
        public CompareTableViewModel(IEnumerable<IParameterItem> parameters, CompareItemBase compareItem)
        {
            Parameters = parameters;
            CompareItem = compareItem;
        }

        public IEnumerable<IParameterItem> Parameters { get; }

        /// <summary>The source the table shows: a device, a file or the input values.</summary>
        public CompareItemBase CompareItem { get; }
    }

    /// <summary>The choice of what to compare: the list of sources, with add, import, OK and cancel.</summary>
    public class CompareItemSelectedView : UserControl
    {
        public CompareItemSelectedView(CompareViewModel viewModel)
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(new Button { Content = "+", Command = viewModel.AddCompareItemCommand });
            buttons.Children.Add(new Button { Content = "...", Command = viewModel.ImportCommand });
            buttons.Children.Add(new Button { Content = "OK", Command = viewModel.OKCommand, IsDefault = true });
            buttons.Children.Add(new Button { Content = "Cancel", Command = viewModel.CancelCommand, IsCancel = true });
            var items = new ItemsControl();
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(CompareViewModel.CompareItems)));
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(items);
            Content = panel;
        }
    }
}
