/*
 * Hosts the axis settings tabs. The constructor sets a view model built from the given axes
 * variable sheet as the data context, and the control records the current tab index and lets
 * callers pick a tab.
 */
using System.Windows.Controls;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;

namespace PelreLin.DranoVel.Motion.Axes
{
    /// <summary>
    /// AxisFunctionView.xaml 的交互逻辑
    /// </summary>
    public partial class AxisFunctionView :  UserControl
    {
        /// <summary>
        /// Last tab index seen by the selection handler. It is updated only there, so it reads 0
        /// until a selection is reported.
        /// </summary>
        public int SelectedIndex;
        public AxisFunctionView(AxesVarWorkSheet axesVarWorkSheet)
        {
            this.InitializeComponent();
            this.DataContext = new AxisFunctionViewModel(axesVarWorkSheet);
        }

        public void SetTabSelectionIndex(int selectedIndex)
        {
            this.SettingTabControl.SelectedIndex = selectedIndex;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tab=sender as TabControl;
            if(tab!=null)
            {
                SelectedIndex = tab.SelectedIndex;
            }
        }
    }
}
