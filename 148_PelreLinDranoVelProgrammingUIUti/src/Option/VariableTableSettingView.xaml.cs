/*
 * Code-behind for the variable table settings view; its constructor only builds the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;
namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// Interaction logic for VariableTableSettingView.xaml
    /// </summary>
    public partial class VariableTableSettingView : UserControl
    {
        public VariableTableSettingView()
        {
            InitializeComponent();
        }
    }
}
