/*
 * Code-behind for the notch filter configuration view; its constructor only loads the content
 * defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigNotchFilterView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigNotchFilterView : UserControl
    {
        public ConfigNotchFilterView()
        {
            InitializeComponent();
        }
    }
}
