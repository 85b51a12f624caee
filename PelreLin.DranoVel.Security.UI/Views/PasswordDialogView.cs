using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PelreLin.DranoVel.Security.UI.ViewModels;

namespace PelreLin.DranoVel.Security.UI.Views
{
    /// <summary>
    /// The password dialog: a password box, the refusal message and OK / Cancel, on a PasswordDialogViewModel.
    /// </summary>
    public class PasswordDialogView : UserControl
    {
        public PasswordDialogView()
        {
            var box = new PasswordBox { MinWidth = 200, Margin = new Thickness(8) };
            box.PasswordChanged += (s, e) => { if (DataContext is PasswordDialogViewModel vm) vm.Password = box.Password; };
            var message = new TextBlock { Margin = new Thickness(8, 0, 8, 0) };
            message.SetBinding(TextBlock.TextProperty, new Binding("Message"));
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => (DataContext as PasswordDialogViewModel)?.Ok();
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            cancel.Click += (s, e) => (DataContext as PasswordDialogViewModel)?.Cancel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel();
            panel.Children.Add(box);
            panel.Children.Add(message);
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
