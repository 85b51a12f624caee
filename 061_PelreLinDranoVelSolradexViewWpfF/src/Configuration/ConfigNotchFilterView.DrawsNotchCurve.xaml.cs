/*
 * Builds the notch filter screen and fills its LineSeries2d chart with the notch curve points held
 * by the shared SolradexFunction instance.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Interface;
using PelreLin.DranoVel.Solradex.View.Wpf;
using PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Charts;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigNotchFilterView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigNotchFilterView
    {
        public ConfigNotchFilterView()
        {
            InitializeComponent();
            ToolTip = "CONFIG_NOTCH_FILTER";

            // Cleared first so the series holds only the shared points and nothing it held before.
            LineSeries2d.Points.Clear();
            LineSeries2d.Points.AddRange(SolradexFunction.Instance.LinePoints_notchQ);
        }
    }
}
