/*
 * Sets up the EGear mechanism screen: after loading its markup, the constructor stores
 * "CONFIG_MECHANISM" as the ToolTip, the same string the matching view model uses as its Key.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Interface;
using PelreLin.DranoVel.Solradex.View.Wpf;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using PelreLin.DranoVel.UIFramework;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigMechanismView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigMechanismView
    {
        public ConfigMechanismView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_MECHANISM";
        }
    }
}
