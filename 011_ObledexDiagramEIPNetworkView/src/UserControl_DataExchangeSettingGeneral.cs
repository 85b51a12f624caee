/*
 * Binds the editors laid out in the designer to one IDataExchangeInfo object: each row's transfer
 * format, the port segment switch, the port number, the link address and the config size. Every
 * binding uses OnPropertyChanged, so a user edit is written into the model object as soon as the
 * editor value changes, not when focus leaves it. A handler on the port segment editor enables or
 * disables the port number and link address panels as that setting changes.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// General 資料交換參數設定
    /// </summary>
    internal sealed partial class UserControl_DataExchangeSettingGeneral : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Shared source for all bindings; no editor holds a separate copy of the settings.
        /// </summary>
        private IDataExchangeInfo _dataExchangeInfo;

        /// <summary>
        /// 初始化 <see cref="UserControl_DataExchangeSettingGeneral"/> 類別的新執行個體。
        /// </summary>
        public UserControl_DataExchangeSettingGeneral(IDataExchangeInfo dataExchangeInfo)
        {
            InitializeComponent();

            _dataExchangeInfo = dataExchangeInfo;

            foreach (var row in _dataExchangeInfo.Rows)
            {
                // Any row whose type is not Input is bound to the output editor. If two rows share
                // a side, the DataBindings.Clear call means the last such row wins the binding.
                if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
                {
                    // Both branches build the same reduced list from the full enum, minus four
                    // members, before converting it to display-name pairs.
                    var transferFormats = EnumExtension.GetEnumList<TransferFormat>();
                    transferFormats.Remove(TransferFormat.Combination);

                    //從各模組把沒用到的條件拿掉
                    transferFormats.Remove(TransferFormat.NegativeWord);
                    transferFormats.Remove(TransferFormat.NegativeDoubleWord);
                    transferFormats.Remove(TransferFormat.PositiveDoubleWord);

                    var transferFormatItems = transferFormats.ToKeyValuePairListByDisplayName<TransferFormat>();
                    lookUpEditInputTransferFormat.SetLookUpEditAsComboBox(transferFormatItems);
                    // Cleared first because a control can hold only one binding per property name,
                    // and adding "EditValue" twice would throw.
                    lookUpEditInputTransferFormat.DataBindings.Clear();
                    lookUpEditInputTransferFormat.DataBindings.Add("EditValue", row, "TransferFormat", false, DataSourceUpdateMode.OnPropertyChanged);
                }
                else
                {
                    var transferFormats = EnumExtension.GetEnumList<TransferFormat>();
                    transferFormats.Remove(TransferFormat.Combination);

                    //從各模組把沒用到的條件拿掉
                    transferFormats.Remove(TransferFormat.NegativeWord);
                    transferFormats.Remove(TransferFormat.NegativeDoubleWord);
                    transferFormats.Remove(TransferFormat.PositiveDoubleWord);

                    var transferFormatItems = transferFormats.ToKeyValuePairListByDisplayName<TransferFormat>();
                    lookUpEditOutputTransferFormat.SetLookUpEditAsComboBox(transferFormatItems);
                    lookUpEditOutputTransferFormat.DataBindings.Clear();
                    lookUpEditOutputTransferFormat.DataBindings.Add("EditValue", row, "TransferFormat", false, DataSourceUpdateMode.OnPropertyChanged);
                }
            }

            //PortSegmentEnable
            var portSegmentEnables = EnumExtension.GetEnumList<PortSegementEnable>().ToKeyValuePairListByDisplayName<PortSegementEnable>();
            this.lookUpEditPortSegementEnable.SetLookUpEditAsComboBox(portSegmentEnables);
            this.lookUpEditPortSegementEnable.DataBindings.Clear();
            this.lookUpEditPortSegementEnable.DataBindings.Add("EditValue", _dataExchangeInfo, "PortSegmentEnable", false, DataSourceUpdateMode.OnPropertyChanged);
            // Subscribed after the binding is set up, so the panels' enabled state is set here
            // only when the value changes after construction.
            this.lookUpEditPortSegementEnable.EditValueChanged += LookUpEditPortSegementEnable_EditValueChanged;

            // PortNumber
            spinEditPortNumber.DataBindings.Clear();
            spinEditPortNumber.DataBindings.Add("EditValue", _dataExchangeInfo, "PortNumber", false, DataSourceUpdateMode.OnPropertyChanged);
            string toolTip;
            // The tooltip text states 1 to 255, the same range the designer sets as MinValue and
            // MaxValue for this editor.
            toolTip = UserInterface.Min + ":1 " + UserInterface.Max + ":255";
            spinEditPortNumber.ToolTip = toolTip;

            // LinkAddress
            spinEditLinkAddress.DataBindings.Clear();
            spinEditLinkAddress.DataBindings.Add("EditValue", _dataExchangeInfo, "LinkAddress", false, DataSourceUpdateMode.OnPropertyChanged);
            // The tooltip states 0 to 127; the designer sets MaxValue to 127.
            toolTip = UserInterface.Min + ":0 " + UserInterface.Max + ":127";
            spinEditLinkAddress.ToolTip = toolTip;

            // ConfigData
            spinEditConfigSize.Properties.MaxValue = Convert.ToDecimal(this._dataExchangeInfo.ConfigSize.Max);
            // Unlike the other spin editors, this range comes from the model at run time instead
            // of the designer. It is set before the binding is added, so the limits are in place
            // when the bound value first arrives.
            spinEditConfigSize.Properties.MinValue = Convert.ToDecimal(this._dataExchangeInfo.ConfigSize.Min);
            spinEditConfigSize.ToolTip = _dataExchangeInfo.ConfigSize.GetToolTip;
            // Enabled and ReadOnly follow the same flag, so a read-only size is both greyed out
            // and locked.
            spinEditConfigSize.Enabled = !_dataExchangeInfo.ConfigSize.IsReadOnly;
            spinEditConfigSize.ReadOnly = _dataExchangeInfo.ConfigSize.IsReadOnly;
            spinEditConfigSize.DataBindings.Clear();
            spinEditConfigSize.DataBindings.Add("EditValue", _dataExchangeInfo.ConfigSize, "Value", false, DataSourceUpdateMode.OnPropertyChanged);

        }

        /// <summary>
        /// PortSegmentEnableChanged事件
        /// </summary>
        private void LookUpEditPortSegementEnable_EditValueChanged(object sender, EventArgs e)
        {
            // The pattern match skips a null or non-enum EditValue, leaving both panels as they
            // were.
            if (this.lookUpEditPortSegementEnable.EditValue is PortSegementEnable editValue)
            {
                // Off disables both panels; any other member of the enum enables them.
                if (editValue == PortSegementEnable.Off)
                {
                    this.panelControlPortNumber.Enabled = false;
                    this.panelControlLinkAddress.Enabled = false;
                }
                else
                {
                    this.panelControlPortNumber.Enabled = true;
                    this.panelControlLinkAddress.Enabled = true;
                }
            }
        }
    }

}
