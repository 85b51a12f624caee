using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>The error check list tab: the device's error names, and for the chosen one its alarm contents and fixes.</summary>
    public class ErrorCheckListView : UserControl
    {
        public ErrorCheckListView()
        {
            var names = new ListBox { DisplayMemberPath = nameof(ErrorDescribe.ErrorName) };
            names.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ErrorCheckListViewModel.ErrorNameList)));
            names.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(ErrorCheckListViewModel.SelectErrorName)) { Mode = BindingMode.TwoWay });
            var contents = new ItemsControl();
            contents.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ErrorCheckListViewModel.AlarmContentList)));
            var fixes = new ItemsControl();
            fixes.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ErrorCheckListViewModel.AlarmFix)));
            var details = new StackPanel();
            details.Children.Add(contents);
            details.Children.Add(fixes);
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(details, 1);
            grid.Children.Add(names);
            grid.Children.Add(details);
            Content = grid;
        }
    }
}
