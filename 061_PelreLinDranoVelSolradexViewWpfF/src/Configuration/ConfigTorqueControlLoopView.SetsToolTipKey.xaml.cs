/*
 * Sets up the torque control loop screen by loading its markup and storing
 * "CONFIG_TORQUE_CONTROL_LOOP" as the ToolTip, matching its view model's Key.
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
    /// ConfigTorqueControlLoopView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigTorqueControlLoopView
    {
        public ConfigTorqueControlLoopView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_TORQUE_CONTROL_LOOP";
        }
    }
}
