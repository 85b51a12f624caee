using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Plc.Function.Online
{
    /// <summary>
    /// The pre-check window's content for going online: the failed checks, the action to take
    /// (go online, or compile and download first) and OK/Cancel, bound to PlcOnLineCheckerViewModel.
    /// </summary>
    public class PlcOnlineCheckerView : UserControl
    {
        public PlcOnlineCheckerView()
        {
            var panel = new StackPanel { Margin = new Thickness(8), MinWidth = 360 };

            var list = new ListView { MaxHeight = 240 };
            var grid = new GridView();
            grid.Columns.Add(new GridViewColumn { Header = "Function", DisplayMemberBinding = new Binding("FunctionName") });
            grid.Columns.Add(new GridViewColumn { Header = "Message", DisplayMemberBinding = new Binding("ErrorMessage") });
            list.View = grid;
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ErrorMessageList"));
            panel.Children.Add(list);

            var action = new ComboBox { Margin = new Thickness(0, 8, 0, 0), ItemsSource = Enum.GetValues(typeof(PlcOnlineChecker.ONLINE_CHECK_ACTION_RESULT)) };
            action.SetBinding(ComboBox.SelectedItemProperty, new Binding("RadioEnum") { Mode = BindingMode.TwoWay });
            panel.Children.Add(action);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            var ok = new Button { Content = "OK", MinWidth = 75, IsDefault = true };
            ok.SetBinding(Button.CommandProperty, new Binding("ConfirmCommand"));
            var cancel = new Button { Content = "Cancel", MinWidth = 75, IsCancel = true, Margin = new Thickness(8, 0, 0, 0) };
            cancel.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);

            Content = panel;
        }
    }
}
