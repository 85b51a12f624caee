/*
 * Code-behind for a data-type view that steers keyboard focus. It focuses contentView once the
 * view is loaded and checks a radio button as soon as that button gains keyboard focus. Its
 * key-preview handler sends Tab back to contentView, swallows Left and Right, and turns Down on
 * DutTypeRadioButton into a move to BaseTypeRadioButton.
 */
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// DataTypeView.xaml 的交互逻辑
    /// </summary>
    public partial class DataTypeView
    {
        public DataTypeViewModel ViewModel
        {
            // Null when the DataContext is not a DataTypeViewModel.
            get { return this.DataContext as DataTypeViewModel; }
        }


        public DataTypeView()
        {
            InitializeComponent();
            Loaded += DataTypeView_Loaded;
        }

        private void DataTypeView_Loaded(object sender, RoutedEventArgs e)
        {
            contentView.Focus();
        }

        private void RadioButton_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            (sender as System.Windows.Controls.RadioButton).IsChecked = true;
        }

        private void PreviewKeyDown_DisableTab(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                contentView.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Right || e.Key == Key.Left)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Down && (sender as System.Windows.Controls.RadioButton).Name == "DutTypeRadioButton")
            {
                BaseTypeRadioButton.Focus();
                e.Handled = true;
            }
        }
    }
}
