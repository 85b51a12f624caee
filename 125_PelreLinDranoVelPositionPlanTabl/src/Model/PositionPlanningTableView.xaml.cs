/*
 * Code-behind for a user control that hands out its two child controls, puts focus on the PLC
 * password box and tears down both children when disposed.
 */
using DevExpress.Mvvm.Native;
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// PositionPlanningTableView.xaml 的交互逻辑
    /// </summary>
    public partial class PositionPlanningTableView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Yields null whenever DataContext is not a PositionPlanningTableViewModel.
        /// </summary>
        private PositionPlanningTableViewModel ViewModel
        {
            get
            {
                return this.DataContext as PositionPlanningTableViewModel;
            }
        }
        private ILanguageManager languageManger;
        public PositionPlanningTableView()
        {
            this.InitializeComponent();
        }
        public UserControl getAxisSettingUC()
        {
            return this.AxisSettingUC;
        }
        public UserControl getPositionTableUC()
        {
            return this.PositionTableUC;
        }

        /// <summary>
        /// Existing text is selected so that typing replaces it. Focus is queued on the dispatcher
        /// at Input priority rather than set immediately.
        /// </summary>
        public void FocusPlcPassWordTextBox()
        {
            if (!string.IsNullOrEmpty(plcPasswordBox.Text))
            {
                plcPasswordBox.SelectAll();
            }
            else
            {
                plcPasswordBox.Text = "";
            }
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,
                new Action(() => plcPasswordBox.Focus()));
        }

        /// <summary>
        /// Each child is unbound or disposed before its field is nulled, so both getters return
        /// null afterwards.
        /// </summary>
        public void Dispose()
        {
            this.AxisSettingUC.UnBindingEvent();
            this.AxisSettingUC = null;
            this.PositionTableUC.OnDispose();
            this.PositionTableUC = null;
        }
    }
}
