/*
 * Code-behind for the add-heartbeat dialog that makes OK the default button and rejects any watch
 * time in the grid that is not greater than the selected item's producing time.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using System;
using System.Text;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.Views.CANopen
{
    /// <summary>
    /// AddHeartbeatView.xaml 的交互逻辑
    /// </summary>
    public partial class AddHeartbeatView : UserControl
    {
        public AddHeartbeatView()
        {
            InitializeComponent();
            BtnOK.Focus();
            // As the default button, OK is pressed when the user hits Enter in the dialog.
            BtnOK.IsDefault = true;
        }

        /// <summary>
        /// The cell value goes through Convert.ToInt32, and a value equal to ProducingTime also
        /// fails: with ProducingTime 100, 100 is rejected and 101 accepted. Nothing is checked
        /// while no item is selected.
        /// </summary>
        private void GridColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            //记录当前选中表格的信息
            var selectedHeartbeatItem = (this.DataContext as AddHeartbeatViewModel).SelectedHeartbeatItem;
            //检查用户输入值是否小于生产周期
            if (selectedHeartbeatItem != null && Convert.ToInt32(e.Value) <= selectedHeartbeatItem.ProducingTime)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_WATCHTIME_BIGGER_PRODUCINGTIME");
                e.Handled = true;
            }
        }
    }
}
