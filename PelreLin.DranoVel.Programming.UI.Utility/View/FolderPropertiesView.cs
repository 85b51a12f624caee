using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// The folder properties page: name, comment, the refusal message and OK / Cancel / Apply, on a
    /// FolderPropertiesViewModel.
    /// </summary>
    public class FolderPropertiesView : UserControl
    {
        public FolderPropertiesView()
        {
            var panel = new StackPanel { Margin = new Thickness(8), MinWidth = 260 };
            panel.Children.Add(Field("Name"));
            panel.Children.Add(Field("Comment"));
            var error = new TextBlock();
            error.SetBinding(TextBlock.TextProperty, new Binding("Error"));
            panel.Children.Add(error);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(Button("OK", vm => vm.OnConfirm()));
            buttons.Children.Add(Button("Cancel", vm => vm.OnCancel()));
            buttons.Children.Add(Button("Apply", vm => vm.OnApply()));
            panel.Children.Add(buttons);
            Content = panel;
        }

        private static UIElement Field(string path)
        {
            var box = new TextBox { Margin = new Thickness(0, 2, 0, 2) };
            box.SetBinding(TextBox.TextProperty, new Binding(path) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            box.SetBinding(TextBox.IsReadOnlyProperty, new Binding("IsReadOnly"));
            return box;
        }

        private Button Button(string text, System.Action<FolderPropertiesViewModel> action)
        {
            var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(4) };
            button.Click += (s, e) => { if (DataContext is FolderPropertiesViewModel vm) action(vm); };
            return button;
        }
    }
}
