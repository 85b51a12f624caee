using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using PelreLin.DranoVel.Product.DDF.Parser;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// Picker of one register (device name, address, decimal place) over a register table; the
    /// work is done by its RegisterTableViewModel, the DataContext. Built in code: a group box
    /// with the location list and the address text.
    /// </summary>
    public class RegisterTableView : UserControl
    {
        public RegisterTableView()
        {
            var location = new ComboBox();
            location.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(RegisterTableViewModel.AddressLocationList)));
            location.SetBinding(Selector.SelectedIndexProperty, new Binding(nameof(RegisterTableViewModel.SelectedLocationIndex)) { Mode = BindingMode.TwoWay });
            var length = new TextBox();
            length.SetBinding(TextBox.TextProperty, new Binding(nameof(RegisterTableViewModel.SelectedLength)) { Mode = BindingMode.TwoWay });
            length.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(RegisterTableViewModel.CanEditAddress)));
            var decimalPlace = new ComboBox();
            decimalPlace.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(RegisterTableViewModel.AddressDecimalList)));
            decimalPlace.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(RegisterTableViewModel.SelectedDecimal)) { Mode = BindingMode.TwoWay });
            decimalPlace.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(RegisterTableViewModel.EnableDecimalPlace)));
            var panel = new StackPanel();
            panel.Children.Add(location);
            panel.Children.Add(length);
            panel.Children.Add(decimalPlace);
            var groupBox = new GroupBox { Content = panel };
            groupBox.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(RegisterTableViewModel.GroupBoxTitle)));
            Content = groupBox;
        }

        public RegisterTableViewModel ViewModel => DataContext as RegisterTableViewModel;

        /// <summary>A view over a new view model of the given table, data type and current register.</summary>
        public static RegisterTableView Create(List<RegisterUnit> registerTableList, Type selectedDataType, string curRegister, string groupBoxTitle,
            bool isDisplayDecimalPlace, RWAttribute rw, IRegisterTableData registerTableData)
        {
            return new RegisterTableView
            {
                DataContext = new RegisterTableViewModel(registerTableList, selectedDataType, curRegister, groupBoxTitle, isDisplayDecimalPlace, rw, registerTableData)
            };
        }
    }
}
