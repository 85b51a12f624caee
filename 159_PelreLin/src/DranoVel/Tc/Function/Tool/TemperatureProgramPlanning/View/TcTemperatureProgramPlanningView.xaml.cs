/*
 * Code-behind for a WPF user control whose only code is the constructor, which loads the layout
 * declared in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.DDF;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using ChartControl = DevExpress.Xpf.Charts.ChartControl;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.View
{
    /// <summary>
    /// TcTemperatureProgramPlanningView.xaml 的交互逻辑
    /// </summary>
    public partial class TcTemperatureProgramPlanningView : System.Windows.Controls.UserControl
    {
        public TcTemperatureProgramPlanningView()
        {
            // This generated call loads the XAML-declared content; without it the control renders
            // empty and its named elements stay null.
            InitializeComponent();
        }
    }
}
