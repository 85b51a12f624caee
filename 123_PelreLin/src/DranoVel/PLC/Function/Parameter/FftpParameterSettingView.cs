namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    using System.Windows.Controls;
    using System.Windows.Data;
    using PelreLin.DranoVel.Product.Function.Parameter;

    /// <summary>
    /// The function card's parameter page. Its XAML is not in the tree: a plain page on the
    /// FftpParameterSettingViewModel (its DataContext): the parameter toolbar, the hidden-parameter
    /// choice, the password change and factory reset buttons, and the parameter view of its ParameterViewModel.
    /// </summary>
    public class FftpParameterSettingView : UserControl
    {
        public FftpParameterSettingView()
        {
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(new ParameterCustomToolbar());
            CheckBox hidden = new CheckBox { Content = "Show hidden parameters" };
            hidden.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(FftpParameterSettingViewModel.AllowShowHiddenParameters)));
            bar.Children.Add(hidden);
            foreach (string path in new[] { nameof(FftpParameterSettingViewModel.PasswordChangeCommand), nameof(FftpParameterSettingViewModel.FactoryResetCommand) })
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                bar.Children.Add(button);
            }
            ParameterView parameters = new ParameterView();
            parameters.SetBinding(DataContextProperty, new Binding(nameof(FftpParameterSettingViewModel.ParameterViewModel)));
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            panel.Children.Add(bar);
            panel.Children.Add(parameters);
            Content = panel;
        }
    }
}
