using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Core.Message;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.TcCommProtocol.Message;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.TcCommProtocol.Model;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using ChartControl = DevExpress.Xpf.Charts.ChartControl;
using PelreLin.DranoVel.Tc.Common.Util;
using PelreLin.DranoVel.Tc.Function.Function;
using PelreLin.DranoVel.Tc.Function.ViewModel;
using PelreLin.DranoVel.Tc.Function.View.Common;
using PelreLin.DranoVel.Tc.Configuration.Service;
using PelreLin.DranoVel.Tc.Configuration.Model;
using PelreLin.DranoVel.Tc.Function.Tool.TCDiagram.View;
using PelreLin.DranoVel.Tc.Function.Tool.Common.Deivce;
using PelreLin.DranoVel.Tc.Common.Constant;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.View
{
    /// <summary>
    /// TcTemperatureProgramPlanningView.xaml 的交互逻辑
    /// </summary>
    public partial class TcTemperatureProgramPlanningView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The view carries no logic of its own, so all toolbar behaviour comes from the XAML.
        /// </summary>
        public TcTemperatureProgramPlanningView()
        {
            // Loads the XAML and assigns the named fields: the toolbar, the read and export
            // buttons, and the start pattern and time format selectors. These fields stay null
            // until this call returns, so any code that touches them must come after it.
            InitializeComponent();
        }
    }
}
