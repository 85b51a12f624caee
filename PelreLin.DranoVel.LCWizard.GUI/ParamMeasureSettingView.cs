using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// Page of one channel's settings: its tare weight with the tare and zero buttons above the
    /// channel's parameter table.
    /// </summary>
    public class ParamMeasureSettingView : UserControl, IDisposable
    {
        public void SetDataContext(ParamMeasureSettingViewModel vm)
        {
            DataContext = vm;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            var tare = new TextBlock();
            tare.SetBinding(TextBlock.TextProperty, nameof(ParamMeasureSettingViewModel.TareWeight));
            buttons.Children.Add(tare);
            foreach (string command in new[] { nameof(vm.SubtractTareCommand), nameof(vm.ClearsubtractTareCommand), nameof(vm.ZeroCommand) })
            {
                var button = new Button { Content = command.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, command);
                button.SetBinding(IsEnabledProperty, nameof(vm.IsOnline));
                buttons.Children.Add(button);
            }
            var table = new ContentControl();
            table.SetBinding(ContentProperty, nameof(vm.ParameterTableView));
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);
            panel.Children.Add(table);
            Content = panel;
        }

        public void Dispose()
        {
            Content = null;
            DataContext = null;
        }
    }
}
