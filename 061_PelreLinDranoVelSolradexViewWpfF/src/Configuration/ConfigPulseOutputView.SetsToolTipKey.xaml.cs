/*
 * Sets up the pulse output screen by loading its markup and storing "CONFIG_PULSE_OUTPUT" as the
 * ToolTip, the same string its view model uses as Key.
 */
using PelreLin.DranoVel.Solradex.Interface;
using PelreLin.DranoVel.Solradex.View.Wpf;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using PelreLin.DranoVel.UIFramework;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigPulseOutputView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigPulseOutputView
    {        
        public ConfigPulseOutputView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_PULSE_OUTPUT";
        }
    }
}
