/*
 * Validates edits to the master's sync cycle, heartbeat time and node ID. Each handler first calls
 * IsNeedCheck, which skips validation when the DataContext is not a MasterPropertyViewModel, when
 * the model is not enabled, or when the value is null or empty. A failing value marks the event
 * invalid and Critical, gives it a localized message and sets Handled.
 */
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using DevExpress.XtraEditors;
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// MasterPropertyView.xaml 的互動邏輯
    /// </summary>
    public partial class MasterPropertyView : UserControl
    {
        public MasterPropertyView()
        {
            InitializeComponent();
        }

        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (!this.IsNeedCheck(e))
            {
                return;
            }

            // The sync cycle is capped at 65535, the UInt16 maximum. Text that is not a valid
            // integer is rejected as out of range.
            int syncCycle;
            if (!Int32.TryParse(e.Value.ToString(), out syncCycle) || syncCycle > 65535)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SYNCCYCLE_OVERBOUND");
                e.Handled = true;
            }
        }

        private void TextEdit_Validate_1(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (!this.IsNeedCheck(e))
            {
                return;
            }

            int heartbeatTime;
            // Text that is not an integer, and any value above 43960, is rejected.
            if (!Int32.TryParse(e.Value.ToString(), out heartbeatTime) || heartbeatTime > 43960)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_HEARTBEAT_OVERBOUND");
                e.Handled = true;
            }
        }

        private void SpinEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (!this.IsNeedCheck(e))
            {
                return;
            }

            // The entered node ID is converted to UInt32 and compared with each ID returned by
            // GetNodeIdOnNetwork(true). Any equal ID rejects the entry as a repeated station ID.
            var result = (this.DataContext as MasterPropertyViewModel).CANopenConfigInfoModel.GetNodeIdOnNetwork(true)
                .Where(x => x == Convert.ToUInt32(e.Value));

            if (result != null && result.Any())
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_STATIONID_REPEAT");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Empty text counts as nothing to check, so these handlers never flag a cleared field.
        /// </summary>
        private bool IsNeedCheck(DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var myViewModel = this.DataContext as MasterPropertyViewModel;
            if (myViewModel == null || !myViewModel.Enable || e.Value == null || e.Value.ToString() == string.Empty)
            {
                return false;
            }

            return true;
        }
    }
}
