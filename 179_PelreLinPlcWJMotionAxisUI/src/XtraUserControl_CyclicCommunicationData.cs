/*
 * Lets the user choose which cyclic values (velocity, torque, current) are exchanged and define
 * one custom entry by index, sub index and data length. The constructor builds the designer layout
 * and limits the index fields to hexadecimal input. BindingControls then ties every editor to the
 * view model held in _VModelPtr. Custom-entry editors are gated twice: the whole panel follows the
 * view model's IsUserChkEnabled, and each editor and label follows the user checkbox's Checked
 * state.
 */
using System;
using System.Windows.Forms;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using DevExpress.XtraEditors.Controls;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    /// <summary>
    /// Cyclic Communication Data 設定 UserControl
    /// </summary>
    internal partial class XtraUserControl_CyclicCommunicationData : PelreLin.Component.Common.UI.XtraUserControlBase
    {
        /// <summary>
        /// UserControl_CyclicCommunicationData
        /// </summary>
        internal XtraUserControl_CyclicCommunicationData()
        {
            this.InitializeComponent();

            // Index
            this.buttonEdit_Index.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // One to four hex digits from 0-9 and A-F, so "6040" fits and a fifth digit is
            // refused.
            this.buttonEdit_Index.Properties.Mask.EditMask = "[0-9A-F]{1,4}";

            // Sub Index
            this.textEdit_SubIndex.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            // One or two hex digits, so values span "0" to "FF".
            this.textEdit_SubIndex.Properties.Mask.EditMask = "[0-9A-F]{1,2}";
        }

        /// <summary>
        /// Binding Controls
        /// </summary>
        protected override void BindingControls()
        {
            // If _VModelPtr is null or holds another type, the cast yields null and no binding is
            // made.
            ViewModel_XtraUserControl_CyclicCommunicationData vm = this._VModelPtr as ViewModel_XtraUserControl_CyclicCommunicationData;
            if (vm != null)
            {
                // 固定訊息勾選狀態
                checkEdit_Velocity.DataBindings.Add("Checked", vm, nameof(vm.IsVelocityChk), false, DataSourceUpdateMode.OnPropertyChanged);
                // OnPropertyChanged pushes each toggle to the view model at once instead of
                // waiting for validation.
                checkEdit_Torque.DataBindings.Add("Checked", vm, nameof(vm.IsTorqueChk), false, DataSourceUpdateMode.OnPropertyChanged);
                checkEdit_Current.DataBindings.Add("Checked", vm, nameof(vm.IsCurrentChk), false, DataSourceUpdateMode.OnPropertyChanged);
                checkEdit_UserPara.DataBindings.Add("Checked", vm, nameof(vm.IsUserChk), false, DataSourceUpdateMode.OnPropertyChanged);
                // The view model decides whether the user checkbox may be changed at all.
                checkEdit_UserPara.DataBindings.Add("Enabled", vm, nameof(vm.IsUserChkEnabled), false, DataSourceUpdateMode.OnPropertyChanged);

                // 自訂定義 - Index (簡化版)
                buttonEdit_Index.DataBindings.Add("EditValue", vm, nameof(vm.Index));
                // The view model handles the index editor's button press. The Index and SubIndex
                // bindings use the default update mode, so typed values reach the view model only
                // on validation.
                buttonEdit_Index.ButtonClick += new ButtonPressedEventHandler(vm.CANopenAssistButtonEdit_ButtonClick);

                // 自訂定義 - Sub Index (簡化版)
                textEdit_SubIndex.DataBindings.Add("EditValue", vm, nameof(vm.SubIndex));

                // 自訂定義 - Length (簡化版)
                comboBoxEdit_DataLength.DataBindings.Add("EditValue", vm, nameof(vm.TypeLength), false, DataSourceUpdateMode.OnPropertyChanged);

                // Control Enable - 自訂定義控制項隨 checkbox 勾選狀態啟用
                tableLayoutPanel4.DataBindings.Add("Enabled", vm, nameof(vm.IsUserChkEnabled), false, DataSourceUpdateMode.OnPropertyChanged);
                // These bind to the checkbox control, not the view model, so editors and labels
                // enable as soon as the box is ticked.
                buttonEdit_Index.DataBindings.Add("Enabled", checkEdit_UserPara, nameof(checkEdit_UserPara.Checked), false, DataSourceUpdateMode.OnPropertyChanged);
                textEdit_SubIndex.DataBindings.Add("Enabled", checkEdit_UserPara, nameof(checkEdit_UserPara.Checked), false, DataSourceUpdateMode.OnPropertyChanged);
                comboBoxEdit_DataLength.DataBindings.Add("Enabled", checkEdit_UserPara, nameof(checkEdit_UserPara.Checked), false, DataSourceUpdateMode.OnPropertyChanged);
                labelControl_Index.DataBindings.Add("Enabled", checkEdit_UserPara, nameof(checkEdit_UserPara.Checked), false, DataSourceUpdateMode.OnPropertyChanged);
                labelControl_SubIndex.DataBindings.Add("Enabled", checkEdit_UserPara, nameof(checkEdit_UserPara.Checked), false, DataSourceUpdateMode.OnPropertyChanged);
                labelControl_DataLength.DataBindings.Add("Enabled", checkEdit_UserPara, nameof(checkEdit_UserPara.Checked), false, DataSourceUpdateMode.OnPropertyChanged);
            }
        }
    }
}
