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
    /// ConfigMotorSetupView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigMotorSetupView
    {
        public ConfigMotorSetupView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_MOTOR_SETUP";
        }

        /// <summary>
        /// Any edit enables the common config buttons. The lookup goes through the screen
        /// registered as "SolradexConfigMotorSetup", not this control's DataContext. If no such screen
        /// exists or its context has another type, nothing happens.
        /// </summary>
        private void NumericUpDown_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (UIFrameworkManager.ContainScreenInstance("SolradexConfigMotorSetup"))
            {
                var configMotorSetup = UIFrameworkManager.GetScreen("SolradexConfigMotorSetup");
                var context = configMotorSetup.DataContext as ConfigMotorSetupViewModel;
                if (context != null)
                {
                    context.SetEnableCommonConfigButtons(true);
                }
            }
        }
    }
}
