using PelreLin.DranoVel.Solradex.Interface;
using PelreLin.DranoVel.Solradex.View.Wpf;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using PelreLin.DranoVel.UIFramework;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigTorqueLimitView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigTorqueLimitView
    {
        public ConfigTorqueLimitView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_TORQUE_LIMIT";
        }

        /// <summary>
        /// Any edit enables the common config buttons. The lookup goes through the screen
        /// registered as "SolradexConfigTorqueLimit", not this control's DataContext. If no such screen
        /// exists or its context has another type, nothing happens.
        /// </summary>
        private void NumericUpDown_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (UIFrameworkManager.ContainScreenInstance("SolradexConfigTorqueLimit"))
            {
                var configTorqueLimit = UIFrameworkManager.GetScreen("SolradexConfigTorqueLimit");
                var context = configTorqueLimit.DataContext as ConfigTorqueLimitViewModel;
                if (context != null)
                {
                    context.SetEnableCommonConfigButtons(true);
                }
            }
        }
    }
}
