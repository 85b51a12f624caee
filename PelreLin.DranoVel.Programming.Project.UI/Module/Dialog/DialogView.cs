using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module
{
    /// <summary>
    /// Plain dialog content: one labelled text box per bound property, with OK and Cancel buttons
    /// bound to the model's OK command (named by the caller) and CancelCommand.
    /// </summary>
    public class DialogView : UserControl
    {
        protected readonly StackPanel Fields = new StackPanel { Margin = new Thickness(8) };

        public DialogView(string okCommand, params string[] properties)
        {
            foreach (var p in properties)
            {
                Fields.Children.Add(new Label { Content = p });
                var box = new TextBox { MinWidth = 240 };
                box.SetBinding(TextBox.TextProperty, new Binding(p) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                Fields.Children.Add(box);
            }
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", MinWidth = 75, IsDefault = true };
            ok.SetBinding(Button.CommandProperty, new Binding(okCommand));
            var cancel = new Button { Content = "Cancel", MinWidth = 75, IsCancel = true };
            cancel.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            Fields.Children.Add(buttons);
            Content = Fields;
        }
    }
}
