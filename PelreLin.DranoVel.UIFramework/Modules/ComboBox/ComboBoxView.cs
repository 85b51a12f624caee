using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.UIFramework.Modules.ComboBox
{
    /// <summary>The view of a <see cref="ComboBoxViewModel"/>: its title, the drop-down of its items and OK / Cancel.</summary>
    public class ComboBoxView : UserControl
    {
        public ComboBoxView()
        {
            var title = new TextBlock { Margin = new Thickness(4) };
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(ComboBoxViewModel.Title)));
            var comboBox = new System.Windows.Controls.ComboBox { DisplayMemberPath = nameof(Item.Name), Margin = new Thickness(4) };
            comboBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ComboBoxViewModel.Items)));
            comboBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(ComboBoxViewModel.SelectedItem)) { Mode = BindingMode.TwoWay });
            var ok = new Button { Content = "OK", MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => (DataContext as ComboBoxViewModel)?.Confirm();
            var cancel = new Button { Content = "Cancel", MinWidth = 75, Margin = new Thickness(4) };
            cancel.Click += (s, e) => (DataContext as ComboBoxViewModel)?.Cancel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel();
            panel.Children.Add(title);
            panel.Children.Add(comboBox);
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
