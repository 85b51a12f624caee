/*
 * Sets up the speed limit screen by loading its markup and storing "CONFIG_SPEED_LIMIT" as the
 * ToolTip, matching its view model's Key.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Solradex.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigSpeedLimitView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigSpeedLimitView
    {
        public ConfigSpeedLimitView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_SPEED_LIMIT";
        }

    }
}
