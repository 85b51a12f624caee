/*
 * Code-behind for the pulse output configuration view; its constructor only loads the content
 * defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigPulseOutputView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigPulseOutputView : UserControl
    {
        public ConfigPulseOutputView()
        {
            InitializeComponent();
        }
    }
}
