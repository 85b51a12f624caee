/*
 * Sets up the position control loop screen and, whenever a combo box selection changes, shows or
 * hides two controls depending on the SpeedFeedForwardGain value.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Interface;
using PelreLin.DranoVel.Solradex.View.Wpf;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Charts;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigPositionControlLoopView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigPositionControlLoopView
    {
        public ConfigPositionControlLoopView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_POSITION_CONTROL_LOOP";
        }

        /// <summary>
        /// Reads the control's current Value, not the event arguments. A gain of 0 collapses
        /// SpeedFeedWeight and StiffSpeed; any other value shows them. Collapsed, unlike Hidden,
        /// also frees their layout space.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SpeedFeedForwardGain.Value == 0)
            {
                SpeedFeedWeight.Visibility = System.Windows.Visibility.Collapsed;
                StiffSpeed.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                SpeedFeedWeight.Visibility = System.Windows.Visibility.Visible;
                StiffSpeed.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
