using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.UIFramework.Modules.Print
{
    /// <summary>The print dialog's view; its DataContext is the dialog's PrinterViewModel (the page's markup is not in the tree): preview and cancel.</summary>
    public class PrinterView : UserControl
    {
        public PrinterView()
        {
            DataContext = new PrinterViewModel();
            Content = CommandButtons("PreviewCommand", "CancelCommand");
        }

        /// <summary>A row of buttons, each bound to the view model's command of that path.</summary>
        internal static StackPanel CommandButtons(params string[] paths)
        {
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (string path in paths)
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                buttons.Children.Add(button);
            }
            return buttons;
        }
    }

    /// <summary>The print preview's view, on a PrintPreviewModel: its preview button.</summary>
    public class PrintPreview : UserControl
    {
        public PrintPreview()
        {
            DataContext = new PrintPreviewModel();
            Content = PrinterView.CommandButtons("PreviewCommand");
        }
    }
}
