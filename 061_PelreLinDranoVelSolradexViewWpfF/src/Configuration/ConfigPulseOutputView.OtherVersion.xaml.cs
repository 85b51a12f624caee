/*
 * Code-behind for the pulse output configuration page. Its constructor only loads the XAML layout
 * through InitializeComponent.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// PulseOutputView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigPulseOutputView : UserControl
    {
        public ConfigPulseOutputView()
        {
            InitializeComponent();
        }
    }
}
