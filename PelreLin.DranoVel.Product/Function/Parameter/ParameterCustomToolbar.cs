using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// The toolbar above a device's parameter view; the view releases it with Dispose. Its buttons run
    /// the commands of the ParameterViewModel: its DataContext, or the ParameterViewModel of the device's
    /// parameter setting view model that it takes from its view.
    /// </summary>
    public class ParameterCustomToolbar : UserControl, IDisposable
    {
        public ParameterCustomToolbar()
        {
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (string path in new[] { nameof(ParameterViewModel.UploadCommand), nameof(ParameterViewModel.DownloadCommand), nameof(ParameterViewModel.ReadCommand),
                nameof(ParameterViewModel.WriteCommand), nameof(ParameterViewModel.UpdateContinuouslyCommand), nameof(ParameterViewModel.ImportCommand), nameof(ParameterViewModel.ExportCommand),
                nameof(ParameterViewModel.ReplaceSelectedToDefaultCommand), nameof(ParameterViewModel.ReplaceAllToDefaultCommand), nameof(ParameterViewModel.PrintCommand) })
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                buttons.Children.Add(button);
            }
            Content = buttons;
            DataContextChanged += (s, e) => buttons.SetBinding(DataContextProperty, new Binding(DataContext is ParameterViewModel ? "." : "ParameterViewModel"));
        }

        public void Dispose()
        {
            DataContext = null;
        }
    }
}
