/*
 * Sets up the velocity control loop screen by loading its markup and storing
 * "CONFIG_VELOCITY_CONTROL_LOOP" as the ToolTip, used as the screen's text key.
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
    /// ConfigVelocityControlLoopView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigVelocityControlLoopView
    {
        public ConfigVelocityControlLoopView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_VELOCITY_CONTROL_LOOP";
        }
    }
}
