/*
 * Code-behind for the notch filter configuration page. Its constructor only loads the XAML layout
 * through InitializeComponent and adds no state or handlers of its own.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    using PelreLin.DranoVel.Solradex.Function.Configuration;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// NotchFilterView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigNotchFilterView : UserControl
    {
        public ConfigNotchFilterView()
        {
            InitializeComponent();
        }
    }
}
