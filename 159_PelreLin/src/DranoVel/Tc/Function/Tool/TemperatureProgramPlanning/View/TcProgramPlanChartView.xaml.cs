/*
 * Chart view for the temperature program plan. It wraps the shared plan manager in its own chart
 * view model, sets that as its data context, and asks the manager to refresh once the control has
 * loaded, after its bindings are in place.
 */
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.View
{
    /// <summary>
    /// TcProgramPlanChartView.xaml 的互動邏輯
    /// </summary>
    public partial class TcProgramPlanChartView : UserControl
    {
        public TcProgramPlanChartView(TcProgramPlanManager manager)
        {
            InitializeComponent();

            TcProgramPlanChartViewModel vm = new TcProgramPlanChartViewModel(manager);
            this.DataContext = vm;

            this.Loaded += TcProgramPlanChartView_Loaded;
        }

        /// <summary>
        /// The null-conditional call skips the refresh if the DataContext has been replaced with
        /// another type.
        /// </summary>
        private void TcProgramPlanChartView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as TcProgramPlanChartViewModel)?.Refresh();
        }
    }
}
