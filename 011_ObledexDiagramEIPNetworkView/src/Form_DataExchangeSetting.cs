/*
 * Edits one EtherNet/IP data exchange entry for a slave node through a dialog that works on a copy
 * and writes back only when OK is accepted. The constructor copies the entry into
 * TempDataExchangeInfo. InitializeUi fills the fixed pick lists and hooks the connection and tag
 * handlers. UpdateUiFromData then sets editor ranges and bindings, builds either the config-data
 * tree (through ViewController and its view models) or a general-device panel, and calls
 * UpdateRowData to place the read and write address controls. Picking another connection changes
 * the copy and reruns UpdateUiFromData. On closing with OK, the read and write quantities are
 * checked, the copy is cloned into the original entry, and Timeout and RPI can be pushed to every
 * entry of the table.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.Diagram.EIP.NetworkView.EditAreaPage;
using Obledex.Diagram.EIP.NetworkView.Properties;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;
using Message = SolsaVel.Language.Message;

#endregion

// ReSharper disable DelegateSubtraction

namespace Obledex.Diagram.EIP.NetworkView;

internal sealed partial class Form_DataExchangeSetting : MyRestoreXtraForm
{
    #region 欄位值

    /// <summary>
    /// Working copy that every control binds to; the caller's entry only receives its values in
    /// FormClosing after OK, so edits made before Cancel are simply dropped with this object.
    /// </summary>
    public IDataExchangeInfo TempDataExchangeInfo;

    /// <summary>
    /// Source of the tag list; an empty tag list disables the tag check box and hides tag
    /// connections.
    /// </summary>
    private readonly Network _network;
    /// <summary>
    /// Slave node whose non-main modules add their register sizes to RTU quantities in
    /// GetOtherModuleSize.
    /// </summary>
    private readonly NodeInfo_EIP_Slave _currentNode;
    /// <summary>
    /// Adapter module whose EDS data supplies the connection list shown in lookUpEditConnection.
    /// </summary>
    private readonly ModuleBase _adapterModule;
    /// <summary>
    /// Rebuilt on every UpdateUiFromData pass for non-general devices; the previous instance is
    /// disposed first so its view models stop listening to the config data.
    /// </summary>
    private ViewController _viewController;

    /// <summary>
    /// Entry passed in by the caller; it receives the copy's values only when the dialog closes
    /// with OK.
    /// </summary>
    private IDataExchangeInfo _oldDataExchangeInfo;
    /// <summary>
    /// Table holding all entries; used for tag connection changes and for the apply-to-all loops.
    /// </summary>
    private IDataExchangeTable _dataExchangeTable;
    /// <summary>
    /// Set by UpdateRowData for the Input row and checked in FormClosing before the copy is written
    /// back.
    /// </summary>
    private UserControl_DataExchangeQuantity _quantityRead;
    /// <summary>
    /// Set by UpdateRowData for the non-Input row and checked in FormClosing after the read
    /// quantity passes.
    /// </summary>
    private UserControl_DataExchangeQuantity _quantityWrite;

    #endregion

    /// <summary>
    /// Only UiState.Edit enables the OK button (see InitializeUi).
    /// </summary>
    private UiState _uiState = UiState.Edit;

    /// <summary>
    ///     Initializes the data exchange setting dialog.
    /// </summary>
    /// <param name="uiState">State of the UI.</param>
    public Form_DataExchangeSetting(Network network, NodeInfo_EIP_Slave currentNode, ModuleBase moduleBase,
        IDataExchangeTable dataExchangeTable, IDataExchangeInfo dataExchangeInfo, UiState uiState)
    {
        // Controls must exist before InitializeUi and UpdateUiFromData touch them.
        InitializeComponent();

        _network = network;
        _dataExchangeTable = dataExchangeTable;
        _oldDataExchangeInfo = dataExchangeInfo;
        _uiState = uiState;
        // Copy keeps the same Id as the original so it can later be cloned back onto it with
        // CloneDataExchangeInfo.
        TempDataExchangeInfo = new DataExchangeInfo(dataExchangeInfo, dataExchangeInfo.Id);
        _currentNode = currentNode;
        _adapterModule = moduleBase;
        // InitializeUi has to run first: it fills the connection list and subscribes
        // ChanageConnection before UpdateUiFromData assigns the connection value.
        InitializeUi();
        UpdateUiFromData();
    }

    /// <summary>
    ///     UI 元件綁 Property 有問題，另外建立一個轉換後綁定.
    /// </summary>
    public decimal RpiMs
    {
        // Converts the stored RPI to the value shown in spinEditRpi by dividing by 1000, so a
        // stored 20000 shows as 20; the setter multiplies back, so typing 5 stores 5000.
        get => TempDataExchangeInfo.Rpi.Value / 1000M;
        set => TempDataExchangeInfo.Rpi.Value = value * 1000M;
    }

    #region Method

    /// <summary>
    ///     初始化 UI.
    /// </summary>
    private void InitializeUi()
    {
        // Arrow images sit on a transparent background so they blend with the current skin.
        pictureEditReadArrow.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
        pictureEditWriteArrow.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

        labelControlConfigDataToolTip.AutoSize = true;
        // Matches the form background so the hint label does not show as a colored box over the
        // tree.
        labelControlConfigDataToolTip.BackColor = BackColor;

        // Picks the arrow image set that suits the dark or light skin; the designer loads the dark
        // pair by default.
        if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
        {
            pictureEditReadArrow.EditValue = Resources.arrow_left_dark_76x76;
            pictureEditWriteArrow.EditValue = Resources.arrow_right_dark_76x76;
        }
        else
        {
            pictureEditReadArrow.EditValue = Resources.arrow_left_light_76x76;
            pictureEditWriteArrow.EditValue = Resources.arrow_right_light_76x76;
        }

        // Multicast options depend on the selected connection, so UpdateUiFromData rebuilds this
        // list again after a connection change.
        var supportMulticast = EdsReader.GetSupportMulticast(TempDataExchangeInfo.SelectConnection);
        UtilityView.SetLookUpEditAsComboBox(lookUpEditMulticast, supportMulticast.ToKeyValuePairListByDisplayName());

        // Timeout options come from the whole Timeout enum and do not depend on the connection.
        var supportTimeout = EnumExtension.GetEnumList<Timeout>().ToKeyValuePairListByDisplayName();
        UtilityView.SetLookUpEditAsComboBox(lookUpEditTimeout, supportTimeout);

        var supportTrigger = EdsReader.GetSupportTrigger(TempDataExchangeInfo.SelectConnection);
        UtilityView.SetLookUpEditAsComboBox(lookUpEditTriggerMode, supportTrigger.ToKeyValuePairListByDisplayName());

        // A general device is offered only the Strict compare rule; other remote types get every
        // EdsCompareRule value.
        if (TempDataExchangeInfo.RemoteRowType == DataExchangeRemoteRowType.GeneralDevice)
        {
            var supportEdsCompareRule = new List<EdsCompareRule> { EdsCompareRule.Strict }.ToKeyValuePairListByDisplayName();
            UtilityView.SetLookUpEditAsComboBox(lookUpEditEdsCompare, supportEdsCompareRule);
        }
        else
        {
            var supportEdsCompareRule = EnumExtension.GetEnumList<EdsCompareRule>().ToKeyValuePairListByDisplayName();
            UtilityView.SetLookUpEditAsComboBox(lookUpEditEdsCompare, supportEdsCompareRule);
        }

        var ipAddressString = TempDataExchangeInfo.AdapterIpAddress.ToIpAddressString();
        // Window title shows the adapter's name, its user-defined name and its IP address.
        Text = $"{UserInterface.DataExchange} {Message.Device}: {TempDataExchangeInfo.AdapterName} ({TempDataExchangeInfo.AdapterUserDefineName})  {UserInterface.RemoteAddress}: {ipAddressString}";

        UtilityView.SetLookUpEditAsComboBox(lookUpEditConnection, GetAllConnections());
        // Handlers are attached after the list is filled, so loading the list does not trigger a
        // connection change.
        lookUpEditConnection.EditValueChanged += ChanageConnection;
        checkEditTag.EditValueChanged += CheckEditTag_EditValueChanged;

        // 左上角的編號欄寬度
        treeListConfigData.OptionsView.ShowIndicator = true;
        // Indicator column is 40 logical units, scaled to the screen DPI.
        treeListConfigData.IndicatorWidth = DPI.LogicalToDeviceUnits(40);
        // OK is enabled only when the caller passed UiState.Edit. In any other state the dialog
        // can only be cancelled.
        buttonOk.Enabled = _uiState == UiState.Edit;
    }

    /// <summary>
    /// Builds the (connection number, connection name) pairs for the connection combo from the
    /// adapter module's EDS data. When the entry supports tags but the network defines no tags, tag
    /// connections are left out, so the user cannot pick a tag connection with nothing to map. An
    /// EDS with three connections, one of them a tag connection, gives two pairs on a network
    /// without tags and three pairs once a tag exists.
    /// </summary>
    private IList<KeyValuePair<uint, string>> GetAllConnections()
    {
        List<KeyValuePair<uint, string>> list = new();
        var eipParamB = _adapterModule.FieldBus.EtherNetIp;
        IList<IConnectionN> connectionList = EdsReader.GetAllConnection(eipParamB.EdsInfo, true);
        foreach (var connection in connectionList)
        {
            if (TempDataExchangeInfo.IsSupportTag)
            {
                if (EdsReader.IsTagConnection(connection))
                {
                    if (!_network.GetTagList().Any())
                        continue;
                }
            }

            var pair = new KeyValuePair<uint, string>(connection.Number, connection.ConnectionNameString);
            list.Add(pair);
        }

        return list;
    }

    /// <summary>
    ///     更新 UI.
    /// </summary>
    private void UpdateUiFromData()
    {
        // Each instance editor takes its range, tooltip and read-only state from the copy's
        // instance data before its binding is added, so the bound value lands inside the new
        // range.
        spinEditConfigureInstance.Properties.MaxValue = Convert.ToDecimal(TempDataExchangeInfo.ConfigInstance.Max);
        spinEditConfigureInstance.Properties.MinValue = Convert.ToDecimal(TempDataExchangeInfo.ConfigInstance.Min);
        spinEditConfigureInstance.ToolTip = TempDataExchangeInfo.ConfigInstance.GetToolTip;
        spinEditConfigureInstance.Enabled = !TempDataExchangeInfo.ConfigInstance.IsReadOnly;
        spinEditConfigureInstance.ReadOnly = TempDataExchangeInfo.ConfigInstance.IsReadOnly;

        spinEditInputInstance.Properties.MaxValue = Convert.ToDecimal(TempDataExchangeInfo.InputInstance.Max);
        spinEditInputInstance.Properties.MinValue = Convert.ToDecimal(TempDataExchangeInfo.InputInstance.Min);
        spinEditInputInstance.ToolTip = TempDataExchangeInfo.InputInstance.GetToolTip;
        spinEditInputInstance.Enabled = !TempDataExchangeInfo.InputInstance.IsReadOnly;
        spinEditInputInstance.ReadOnly = TempDataExchangeInfo.InputInstance.IsReadOnly;

        spinEditOutputInstance.Properties.MaxValue = Convert.ToDecimal(TempDataExchangeInfo.OutputInstance.Max);
        spinEditOutputInstance.Properties.MinValue = Convert.ToDecimal(TempDataExchangeInfo.OutputInstance.Min);
        spinEditOutputInstance.ToolTip = TempDataExchangeInfo.OutputInstance.GetToolTip;
        spinEditOutputInstance.Enabled = !TempDataExchangeInfo.OutputInstance.IsReadOnly;
        spinEditOutputInstance.ReadOnly = TempDataExchangeInfo.OutputInstance.IsReadOnly;

        // 轉換時除以1000，變回正確數值
        spinEditRpi.Properties.MaxValue = Convert.ToDecimal(TempDataExchangeInfo.Rpi.Max) / 1000;
        spinEditRpi.Properties.MinValue = Convert.ToDecimal(TempDataExchangeInfo.Rpi.Min) / 1000;
        spinEditRpi.ToolTip = $"{UserInterface.Min}:{spinEditRpi.Properties.MinValue} {UserInterface.Max}:{spinEditRpi.Properties.MaxValue}";
        spinEditRpi.Enabled = !TempDataExchangeInfo.Rpi.IsReadOnly;
        spinEditRpi.ReadOnly = TempDataExchangeInfo.Rpi.IsReadOnly;

        // Assigning this fires ChanageConnection; it returns at once because the number equals the
        // current connection, which keeps the refresh from looping.
        lookUpEditConnection.EditValue = TempDataExchangeInfo.SelectConnection.Number;

        // update check box by data binding
        checkUpdateRpiApplyToAll.DataBindings.Clear();
        checkUpdateRpiApplyToAll.DataBindings.Add("Checked", TempDataExchangeInfo, "IsRpiApplyToAll", false, DataSourceUpdateMode.OnPropertyChanged);

        checkUpdateCycleApplyToAll.DataBindings.Clear();
        checkUpdateCycleApplyToAll.DataBindings.Add("Checked", TempDataExchangeInfo, "IsUpdateTimeoutApplyToAll", false, DataSourceUpdateMode.OnPropertyChanged);

        checkEditIsEnable.DataBindings.Clear();
        checkEditIsEnable.DataBindings.Add("Checked", TempDataExchangeInfo, "IsEnabled", false, DataSourceUpdateMode.OnPropertyChanged);

        // Tag mode can be turned on only when the entry supports tags and the network has at least
        // one tag.
        checkEditTag.Enabled = TempDataExchangeInfo.IsSupportTag && _network.GetTagList().Any();
        // Setting Checked fires CheckEditTag_EditValueChanged; in tag mode that assigns the tag
        // connection, which normally matches the current one and so changes nothing.
        checkEditTag.Checked = TempDataExchangeInfo.RemoteRowType == DataExchangeRemoteRowType.Tag;

        // 下拉選單資料綁定
        lookUpEditEdsCompare.DataBindings.Clear();
        lookUpEditEdsCompare.DataBindings.Add("EditValue", TempDataExchangeInfo, "EdsCompareRule", false, DataSourceUpdateMode.OnPropertyChanged);

        lookUpEditMulticast.DataBindings.Clear();
        // The list is refilled before the binding is added so the bound Multicast value matches an
        // entry of the current connection's list.
        var supportMulticast = EdsReader.GetSupportMulticast(TempDataExchangeInfo.SelectConnection);
        UtilityView.SetLookUpEditAsComboBox(lookUpEditMulticast, supportMulticast.ToKeyValuePairListByDisplayName());

        lookUpEditMulticast.DataBindings.Add("EditValue", TempDataExchangeInfo, "Multicast", false, DataSourceUpdateMode.OnPropertyChanged);

        lookUpEditTimeout.DataBindings.Clear();
        lookUpEditTimeout.DataBindings.Add("EditValue", TempDataExchangeInfo, "Timeout", false, DataSourceUpdateMode.OnPropertyChanged);

        lookUpEditTriggerMode.DataBindings.Clear();
        // Same as multicast: the trigger options follow the selected connection and are set before
        // binding.
        var supportTrigger = EdsReader.GetSupportTrigger(TempDataExchangeInfo.SelectConnection);
        UtilityView.SetLookUpEditAsComboBox(lookUpEditTriggerMode, supportTrigger.ToKeyValuePairListByDisplayName());

        lookUpEditTriggerMode.DataBindings.Add("EditValue", TempDataExchangeInfo, "TriggerMode", false, DataSourceUpdateMode.OnPropertyChanged);

        spinEditConfigureInstance.DataBindings.Clear();
        spinEditConfigureInstance.DataBindings.Add("EditValue", TempDataExchangeInfo.ConfigInstance, "Value", false, DataSourceUpdateMode.OnPropertyChanged);

        spinEditInputInstance.DataBindings.Clear();
        spinEditInputInstance.DataBindings.Add("EditValue", TempDataExchangeInfo.InputInstance, "Value", false, DataSourceUpdateMode.OnPropertyChanged);

        spinEditOutputInstance.DataBindings.Clear();
        spinEditOutputInstance.DataBindings.Add("EditValue", TempDataExchangeInfo.OutputInstance, "Value", false, DataSourceUpdateMode.OnPropertyChanged);

        spinEditRpi.DataBindings.Clear();
        // RPI is bound to the form's RpiMs rather than to the stored value so the editor works in
        // the scaled unit.
        spinEditRpi.DataBindings.Add("EditValue", this, nameof(RpiMs), false, DataSourceUpdateMode.OnPropertyChanged);

        // General devices get a dedicated control that replaces everything in panelParameter,
        // including the config-data group and its tree; other devices list their config data in
        // the tree.
        if (TempDataExchangeInfo.EdsInfo.IsGeneralDevice())
        {
            panelParameter.Controls.Clear();
            UserControl_DataExchangeSettingGeneral generalControl = new(TempDataExchangeInfo);
            generalControl.Dock = DockStyle.Fill;
            panelParameter.Controls.Add(generalControl);
        }
        else
        {
            // BeginUpdate and EndUpdate hold back tree repaints while the data source is replaced.
            treeListConfigData.BeginUpdate();
            _viewController?.Dispose();
            _viewController = new ViewController(TempDataExchangeInfo);
            treeListConfigData.DataSource = _viewController.ViewModelList;
            treeListConfigData.EndUpdate();
        }

        // The hint is cleared here and filled again by TreeListConfigData_NodeCellStyle when a
        // node is selected.
        labelControlConfigDataToolTip.Text = string.Empty;
        UpdateRowData();
    }

    /// <summary>
    /// Turns tag mode on or off by picking a connection; the assignment to lookUpEditConnection
    /// runs ChanageConnection, which does the actual switch and refresh. Turning tag mode off only
    /// acts when the entry is currently a tag entry, and then picks the first connection that is
    /// not a tag connection; if none exists, nothing changes.
    /// </summary>
    private void CheckEditTag_EditValueChanged(object sender, EventArgs e)
    {
        if (checkEditTag.Checked)
        {
            var connectionTagNumber = EdsReader.GetTagConnection(TempDataExchangeInfo.EdsInfo);
            lookUpEditConnection.EditValue = connectionTagNumber.Value;
        }
        else
        {
            if (TempDataExchangeInfo.RemoteRowType == DataExchangeRemoteRowType.Tag)
            {
                var connection = EdsReader.GetAllConnection(TempDataExchangeInfo.EdsInfo, true).FirstOrDefault(x => !EdsReader.IsTagConnection(x));
                if (connection == null)
                {
                    return;
                }

                var connectionNumber = connection.Number;
                lookUpEditConnection.EditValue = connectionNumber;
            }
        }
    }

    /// <summary>
    ///     交換其他連線
    /// </summary>
    private void ChanageConnection(object sender, EventArgs e)
    {
        // EditValue holds the uint key from GetAllConnections, so unboxing to uint matches the
        // stored type.
        var number = (uint)lookUpEditConnection.EditValue;
        // Skipping the current number stops the refresh in UpdateUiFromData from re-entering this
        // handler.
        if (number.Equals(TempDataExchangeInfo.SelectConnection.Number))
        {
            return;
        }

        var tagExList = _network.GetTagList();
        var connection = EdsReader.GetAllConnection(TempDataExchangeInfo.EdsInfo, true).FirstOrDefault(x => x.Number.Equals(number));
        if (connection == null)
        {
            return;
        }

        // A tag connection goes through the table, which also receives the network's tag list; any
        // other connection is changed on the copy itself.
        if (EdsReader.IsTagConnection(connection) && tagExList.Any())
        {
            _dataExchangeTable.ChangeDefaultTagConnection(TempDataExchangeInfo, number, tagExList);
        }
        else
        {
            TempDataExchangeInfo.ChangeConnection(number);
        }

        // update QuantityField
        if (TempDataExchangeInfo.RemoteRowType == DataExchangeRemoteRowType.Rtu)
        {
            foreach (var row in TempDataExchangeInfo.Rows)
            {
                if (!(row is IDataExchangeInfoRow_AsRtu rtuRow))
                {
                    continue;
                }

                decimal bitQuantity = 0;
                // scan input size
                if (rtuRow.RowType == DataExchangeInfoRowTypeOptions.Input)
                {
                    bitQuantity = EdsReader.GetQuantity(TempDataExchangeInfo.SelectConnection.TtoOSizeField,
                        TempDataExchangeInfo.SelectConnection.TtoOSize,
                        TempDataExchangeInfo.SelectConnection.TtoOFormatField,
                        TempDataExchangeInfo.SelectConnection.TtoOFormat, out var paramN);
                }
                else
                {
                    bitQuantity = EdsReader.GetQuantity(TempDataExchangeInfo.SelectConnection.OtoTSizeField,
                        TempDataExchangeInfo.SelectConnection.OtoTSize,
                        TempDataExchangeInfo.SelectConnection.OtoTFormatField,
                        TempDataExchangeInfo.SelectConnection.OtoTFormat, out var paramN);
                }

                // The size taken by the node's other modules is added to the connection size; for
                // example 32 from the connection plus 20 from other modules gives 52.
                var newQuantity = bitQuantity + GetOtherModuleSize(rtuRow.RowType);
                // The same figure is passed for all three arguments, so the quantity is fixed at
                // that value with no range left to edit.
                rtuRow.Quantity.UpdateValueAndRange(newQuantity, newQuantity, newQuantity);
            }
        }

        // Rebuilds ranges, pick lists, bindings, the config tree and the row controls for the new
        // connection.
        UpdateUiFromData();
    }

    /// <summary>
    ///     累加其他模組佔用的長度.
    /// </summary>
    private uint GetOtherModuleSize(DataExchangeInfoRowTypeOptions rowType)
    {
        uint size = 0;
        foreach (var module in _currentNode.AllModuleBaseList.Where(x => !x.IsMainModule))
        {
            // scan input size
            if (rowType == DataExchangeInfoRowTypeOptions.Input)
            {
                size += module.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
            }
            else
            {
                size += module.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
            }
        }

        // 相加後乘以 2 ，單位為 byte.
        return size * 2;
    }

    /// <summary>
    ///     依資料列建立讀取與寫入區域的元件.
    /// </summary>
    private void UpdateRowData()
    {
        // Layout is suspended while panels are cleared and refilled, then resumed at the end.
        SuspendLayout();
        foreach (var row in TempDataExchangeInfo.Rows)
        {
            var isRead = row.RowType == DataExchangeInfoRowTypeOptions.Input;
            var localPanel = isRead ? panelControlLocalRead : panelControlLocalWrite;
            var remotePanel = isRead ? panelControlRemoteRead : panelControlRemoteWrite;
            var quantityPanel = isRead ? panelControlQuantityRead : panelControlQuantityWrite;

            var quantityControl = new UserControl_DataExchangeQuantity(row);
            if (isRead)
            {
                _quantityRead = quantityControl;
            }
            else
            {
                _quantityWrite = quantityControl;
            }

            quantityControl.Dock = DockStyle.Fill;
            // Panels are cleared before adding so a second pass after a connection change
            // replaces, rather than stacks, the controls.
            quantityPanel.Controls.Clear();
            quantityPanel.Controls.Add(quantityControl);

            if (row.RemoteRowType == DataExchangeRemoteRowType.Tag)
            {
                if (row is IDataExchangeInfoRow_TAG tagRow)
                {
                    var localTagControl = new UserControl_DataExchangeAddressTag(tagRow, true) { Dock = DockStyle.Fill };
                    localPanel.Controls.Clear();
                    localPanel.Controls.Add(localTagControl);

                    // The same tag row feeds both sides; the boolean tells the control which side
                    // it shows.
                    var remoteTagControl = new UserControl_DataExchangeAddressTag(tagRow, false) { Dock = DockStyle.Fill };
                    remotePanel.Controls.Clear();
                    remotePanel.Controls.Add(remoteTagControl);
                }

                continue;
            }

            var localControl = new UserControl_DataExchangeAddressPlc(TempDataExchangeInfo, row) { Dock = DockStyle.Fill };
            localPanel.Controls.Clear();
            localPanel.Controls.Add(localControl);

            switch (row.RemoteRowType)
            {
                case DataExchangeRemoteRowType.Plc:
                    SetPlcRemoteAndQuantityControl(row);
                    break;
                case DataExchangeRemoteRowType.Vfd:
                    SetVfdRemoteAndQuantityControl(row);
                    break;
                case DataExchangeRemoteRowType.Other:
                case DataExchangeRemoteRowType.GeneralDevice:
                    SetOtherOrGeneralRemoteAndQuantityControl(row);
                    break;
                case DataExchangeRemoteRowType.Rtu:
                    SetAsRtuRemoteAndQuantityControl(row);
                    break;
            }
        }

        ResumeLayout();
    }

    /// <summary>
    ///     遠端為 PLC 時的元件.
    /// </summary>
    private void SetPlcRemoteAndQuantityControl(IDataExchangeInfoRow row)
    {
        var remoteControl = new UserControl_DataExchangeAddressPlc(row as IDataExchangeInfoRow_PLC);
        remoteControl.Dock = DockStyle.Fill;
        if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
        {
            panelControlRemoteRead.Controls.Clear();
            panelControlRemoteRead.Controls.Add(remoteControl);
        }
        else if (row.RowType == DataExchangeInfoRowTypeOptions.Output)
        {
            panelControlRemoteWrite.Controls.Clear();
            panelControlRemoteWrite.Controls.Add(remoteControl);
        }
    }

    /// <summary>
    ///     遠端為 VFD 時的元件.
    /// </summary>
    private void SetVfdRemoteAndQuantityControl(IDataExchangeInfoRow row)
    {
        if (!(row is IDataExchangeInfoRow_VFD vfdRow))
        {
            return;
        }

        // Passes the delegate currently held in _viewController.RefreshData; it is read once here,
        // not looked up later.
        var remoteControl = new UserControl_DataExchangeAddressVfd(vfdRow, _viewController.RefreshData);
        remoteControl.Dock = DockStyle.Fill;
        if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
        {
            panelControlRemoteRead.Controls.Clear();
            panelControlRemoteRead.Controls.Add(remoteControl);
        }
        else
        {
            panelControlRemoteWrite.Controls.Clear();
            panelControlRemoteWrite.Controls.Add(remoteControl);
        }
    }

    /// <summary>
    ///     遠端為第三方或通用裝置時的元件.
    /// </summary>
    private void SetOtherOrGeneralRemoteAndQuantityControl(IDataExchangeInfoRow row)
    {
        var remoteControl = new UserControl_ThirdParty(row.RowType);
        remoteControl.Dock = DockStyle.Fill;
        if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
        {
            panelControlRemoteRead.Controls.Clear();
            panelControlRemoteRead.Controls.Add(remoteControl);
        }
        else if (row.RowType == DataExchangeInfoRowTypeOptions.Output)
        {
            panelControlRemoteWrite.Controls.Clear();
            panelControlRemoteWrite.Controls.Add(remoteControl);
        }
    }

    /// <summary>
    ///     遠端為 RTU 時的元件.
    /// </summary>
    private void SetAsRtuRemoteAndQuantityControl(IDataExchangeInfoRow row)
    {
        // RTU rows use the same third-party remote control, built from the row direction.
        var rtuRow = row as IDataExchangeInfoRow_AsRtu;
        var remoteControl = new UserControl_ThirdParty(rtuRow.RowType);
        remoteControl.Dock = DockStyle.Fill;
        if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
        {
            panelControlRemoteRead.Controls.Clear();
            panelControlRemoteRead.Controls.Add(remoteControl);
        }
        else if (row.RowType == DataExchangeInfoRowTypeOptions.Output)
        {
            panelControlRemoteWrite.Controls.Clear();
            panelControlRemoteWrite.Controls.Add(remoteControl);
        }
    }

    #endregion

    #region Event handler

    /// <summary>
    ///     Forms the data exchange setting_ form closing.
    /// </summary>
    private void Form_DataExchangeSetting_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (DialogResult != DialogResult.OK)
        {
            return;
        }

        // 檢查範圍
        if (!_quantityRead.CheckLegth())
        {
            e.Cancel = true;
            _quantityRead.FocusUi();
            return;
        }

        if (!_quantityWrite.CheckLegth())
        {
            e.Cancel = true;
            _quantityWrite.FocusUi();
            return;
        }

        // Copies every edited value from the working copy onto the caller's entry, keeping the
        // shared Id.
        _oldDataExchangeInfo.CloneDataExchangeInfo(TempDataExchangeInfo, TempDataExchangeInfo.Id);

        // 是否統一設定Cycle Times/RPI
        SetTimeoutApplyToAll(TempDataExchangeInfo.IsUpdateTimeoutApplyToAll, TempDataExchangeInfo.Timeout);
        SetRpiApplyToAll(TempDataExchangeInfo.IsRpiApplyToAll, TempDataExchangeInfo.Rpi.Value);
    }

    /// <summary>
    ///     Close form event handler.
    /// </summary>
    private void ButtonCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    ///     Ok button event handler.
    /// </summary>
    private void ButtonOk_Click(object sender, EventArgs e)
    {
        // buttonOk has DialogResult OK set in the designer, so the FormClosing handler sees OK
        // when this Close runs.
        Close();
    }

    /// <summary>
    ///     Default button event handler.
    /// </summary>
    private void SimpleButtonDefault_Click(object sender, EventArgs e)
    {
        // Nothing is reset unless the user answers Yes; the reset only touches the working copy.
        var result = MyRestrictMessageBox.ShowDialog(Message.SetDefaultConfirm, SolsaVel.Language.Common.Confirm,
            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        if (result == DialogResult.Yes)
        {
            // Resetting the copy's config data raises its change notifications, which the view
            // models pass on to the tree.
            TempDataExchangeInfo.SetConfigDataAndPropertyToDefault();
        }
    }

    #endregion

    #region Node Cell Edit

    /// <summary>
    /// Each row's view model chooses its editor: a read-only text box for Name, and a text box or
    /// combo for Value depending on the data.
    /// </summary>
    private void TreeListConfigData_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
    {
        if (!(treeListConfigData.GetDataRecordByNode(e.Node) is VM_ConfigData viewModel))
        {
            return;
        }

        var columnName = e.Column.FieldName;
        e.RepositoryItem = viewModel.CustomNodeCellEdit(columnName);
    }

    #endregion

    #region 編輯區域

    // 編輯區域 - Start
    private void TreeListConfigData_ShowingEditor(object sender, CancelEventArgs e)
    {
        // Blocks editing of the Name column always and of the Value column when the view model is
        // read-only.
        if (!(treeListConfigData.GetDataRecordByNode(treeListConfigData.FocusedNode) is VM_ConfigData viewModel))
        {
            return;
        }

        if (treeListConfigData.FocusedColumn.FieldName.Equals("Name"))
        {
            e.Cancel = true;
            return;
        }

        e.Cancel = viewModel.IsReadOnly;
    }

    /// <summary>
    /// When the open editor belongs to a read-only cell, it gets the same back color as the drawn
    /// cell and its text caret is hidden so it does not look editable.
    /// </summary>
    private void TreeListConfigData_ShownEditor(object sender, EventArgs e)
    {
        if (!(treeListConfigData.GetDataRecordByNode(treeListConfigData.FocusedNode) is VM_ConfigData viewModel))
        {
            return;
        }

        var isReadonly = true;
        if (treeListConfigData.FocusedColumn.FieldName.Equals("Name"))
        {
            isReadonly = true;
        }
        else
        {
            isReadonly = viewModel.IsReadOnly;
        }

        if (isReadonly)
        {
            var (_, backStatus) = GetCellColor(viewModel, treeListConfigData.FocusedColumn.FieldName);
            var backColor = GetColorFromEnum(backStatus);
            if (backColor != null)
            {
                treeListConfigData.ActiveEditor.BackColor = backColor.Value;
            }

            // 輸入文字方塊 - 隱藏游標
            if (treeListConfigData.ActiveEditor is TextEdit editor)
            {
                // Caret is hidden on the inner mask box handle, which is the window that owns the
                // caret.
                HideCaret(editor.MaskBox.Handle);
            }
        }
    }

    /// <summary>
    ///     Hide caret.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool HideCaret(IntPtr hWnd);

    /// <summary>
    ///     客製化左上角的編號欄.
    /// </summary>
    private void TreeListConfigData_CustomDrawNodeIndicator(object sender, CustomDrawNodeIndicatorEventArgs e)
    {
        // 設定文字水平與垂直對正方式
        e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        // Centered text in the indicator column that holds the row numbers.
        e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;

        // 編號連續不重複寫法
        e.Info.DisplayText = (treeListConfigData.GetVisibleIndexByNode(e.Node) + 1).ToString();
    }

    /// <summary>
    ///     取得儲存格顏色設定.
    /// </summary>
    private (CellForeColor foreStatus, CellBackColor backStatus) GetCellColor(VM_ConfigData viewModel, string columnFieldName)
    {
        var foreColorStatus = CellForeColor.Normal;
        var backColorStatus = CellBackColor.LeafEnabled;

        if (viewModel.IsReadOnly)
        {
            backColorStatus = CellBackColor.LeafDisabled;
        }

        if (viewModel.HasEdit)
        {
            foreColorStatus = CellForeColor.Edited;
        }

        return (foreColorStatus, backColorStatus);
    }

    /// <summary>
    /// Paints each cell from GetCellColor; states that map to no color leave the default appearance
    /// alone.
    /// </summary>
    private void TreeListConfigData_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
    {
        if (!(treeListConfigData.GetDataRecordByNode(e.Node) is VM_ConfigData viewModel))
        {
            return;
        }

        var (foreStatus, backStatus) = GetCellColor(viewModel, e.Column.FieldName);
        CellForeColor? foreColorStatus = foreStatus;
        CellBackColor? backColorStatus = backStatus;

        var foreColor = GetColorFromEnum(foreColorStatus);
        if (foreColor != null)
        {
            e.Appearance.ForeColor = foreColor.Value;
        }

        var backColor = GetColorFromEnum(backColorStatus);
        if (backColor != null)
        {
            e.Appearance.BackColor = backColor.Value;
        }
    }

    /// <summary>
    ///     Treelist data exchange node cell style.
    /// </summary>
    private void TreeListConfigData_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
    {
        if (!(treeListConfigData.GetDataRecordByNode(e.Node) is VM_ConfigData viewModel))
        {
            return;
        }

        // The selected node updates the hint label with its tooltip, or clears it for read-only
        // data, and gets the move-selection back color.
        if (e.Node.Selected)
        {
            labelControlConfigDataToolTip.Text = viewModel.IsReadOnly ? string.Empty : viewModel.Tooltip ?? "";
            e.Appearance.BackColor = AutoColorDefine.FromSkin.MOVE_SELECTED;
        }
    }

    /// <summary>
    /// Turns the entry's config data into tree-list view models and owns their event hooks. For AH
    /// series 5X1/560 EDS data with exactly six items on a non-tag entry, items 1 and 3 are linked
    /// to the Input and Output row quantities.
    /// </summary>
    class ViewController : IDisposable
    {
        private IDataExchangeInfo _tempDataExchangeInfo;

        public ViewController(IDataExchangeInfo tempDataExchangeInfo)
        {
            _tempDataExchangeInfo = tempDataExchangeInfo;
            ViewModelList = new BindingList<VM_ConfigData>();
            UpdateConfigData(tempDataExchangeInfo.ConfigDataList);

            if (_tempDataExchangeInfo.EdsInfo.IsAhSeries5X1And560())
            {
                // The hooks are attached only in this exact case; Dispose checks the same
                // condition to detach them.
                if (ViewModelList.Count == 6 && _tempDataExchangeInfo.RemoteRowType != DataExchangeRemoteRowType.Tag)
                {
                    ViewModelList[1].PropertyChanged += ViewModelInputLength_PropertyChanged;
                    ViewModelList[3].PropertyChanged += ViewModelOutLength_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Handed to the VFD remote control when it is created.
        /// </summary>
        public Action RefreshData { get; set; }

        public BindingList<VM_ConfigData> ViewModelList { get; }

        /// <summary>
        /// List change events are turned off first so disposing the view models does not push
        /// updates to a tree still bound to this list.
        /// </summary>
        public void Dispose()
        {
            ViewModelList.RaiseListChangedEvents = false;
            RefreshData = null;
            foreach (var viewModel in ViewModelList)
            {
                viewModel.Dispose();
            }

            if (_tempDataExchangeInfo.EdsInfo.IsAhSeries5X1And560())
            {
                if (ViewModelList.Count == 6 && _tempDataExchangeInfo.RemoteRowType != DataExchangeRemoteRowType.Tag)
                {
                    ViewModelList[1].PropertyChanged -= ViewModelInputLength_PropertyChanged;
                    ViewModelList[3].PropertyChanged -= ViewModelOutLength_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Combo-type config data gets a view model that shows enum text instead of the raw number;
        /// all other data uses the plain view model.
        /// </summary>
        private void UpdateConfigData(BindingListEx<ConfigData> configDataList)
        {
            ViewModelList.Clear();
            foreach (var configData in configDataList)
            {
                VM_ConfigData viewModel = null;
                if (configData.IsCombo)
                {
                    viewModel = new VM_ConfigDataCombo(configData);
                }
                else
                {
                    viewModel = new VM_ConfigData(configData);
                }

                ViewModelList.Add(viewModel);
            }
        }

        /// <summary>
        /// When config item 1 changes, the Input row quantity is set to twice its value if that row
        /// is a PLC row; for example 16 becomes 32.
        /// </summary>
        private void ViewModelInputLength_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not VM_ConfigData viewModel)
            {
                return;
            }

            var row = _tempDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Input);
            if (row is DataExchangeInfoRow_PLC rowAsPlc)
            {
                var value = Convert.ToDecimal(viewModel.Value);
                row.Quantity.CheckAndSetValue(value * 2);
            }
        }

        /// <summary>
        /// Same for config item 3 and the Output row: a value of 8 sets the quantity to 16.
        /// </summary>
        private void ViewModelOutLength_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not VM_ConfigData viewModel)
            {
                return;
            }

            var row = _tempDataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Output);
            if (row is DataExchangeInfoRow_PLC rowAsPlc)
            {
                var value = Convert.ToDecimal(viewModel.Value);
                row.Quantity.CheckAndSetValue(value * 2);
            }
        }
    }

    /// <summary>
    ///     解析 Combo 的設定.
    /// </summary>
    class VM_ConfigDataCombo : VM_ConfigData
    {
        private ConfigData _configData;

        public VM_ConfigDataCombo(ConfigData configData) : base(configData)
        {
            _configData = configData;
        }

        /// <summary>
        /// Shows the enum text whose number equals the stored value, or an empty string when no
        /// entry matches; setting text looks up its number and ignores text that is not in the
        /// list.
        /// </summary>
        [Display(Name = "Value")]
        public override string Value
        {
            get
            {
                var enumN = _configData.IParamN.EnumN.EnumList.FirstOrDefault(x => x.Number == Convert.ToInt64(_configData.Value));
                if (enumN == null)
                {
                    return string.Empty;
                }

                return enumN.Content;
            }

            set
            {
                var content = _configData.IParamN.EnumN.EnumList.FirstOrDefault(x => x.Content == value);
                if (content == null)
                {
                    return;
                }

                _configData.CheckAndSetValue(content.Number);
            }
        }

        /// <summary>
        /// Builds a fresh read-only text editor for Name, or a drop-down for Value listing every
        /// enum text. Typing is disabled, so only listed entries can be chosen.
        /// </summary>
        public override RepositoryItem CustomNodeCellEdit(string columnName)
        {
            RepositoryItem repository = null;
            if (columnName.Equals("Name"))
            {
                repository = new RepositoryItemTextEdit { AllowFocused = false, ReadOnly = true };
            }
            else
            {
                RepositoryItemComboBox cmb = new();
                List<string> contents = new();
                foreach (var pEnum in _configData.IParamN.EnumN.EnumList)
                {
                    contents.Add(pEnum.Content);
                }

                cmb.Items.AddRange(contents);
                cmb.TextEditStyle = TextEditStyles.DisableTextEditor;
                cmb.EditValueChanged += RepositoryItemComboBox_EditValueChanged;
                repository = cmb;
            }

            return repository;
        }

        /// <summary>
        /// Maps the chosen text back to its enum number; text that matches no entry cancels the
        /// change, anything else is stored through CheckAndSetValue.
        /// </summary>
        private void RepositoryItemComboBox_EditValueChanged(object sender, EventArgs e)
        {
            if (!(e is ChangingEventArgs editEvent))
            {
                return;
            }

            var content = editEvent.NewValue as string;
            var v = _configData.IParamN.EnumN.EnumList.FirstOrDefault(x => x.Content == content);
            if (v == null)
            {
                editEvent.Cancel = true;
                return;
            }

            _configData.CheckAndSetValue(v.Number);
        }
    }

    /// <summary>
    ///     解析時 Config data 的設定.
    /// </summary>
    private class VM_ConfigData : PropertyObservable, IDisposable
    {
        private ConfigData _configData;

        public VM_ConfigData(ConfigData configData)
        {
            _configData = configData;
            // The subscription is removed in Dispose; ViewController disposes every view model
            // before the list is rebuilt.
            _configData.PropertyChanged += ViewModel_PropertyChanged;
        }

        [Display(Name = "Name")]
        public virtual string Name => _configData.Name;

        [Display(Name = "Value")]
        public virtual string Value
        {
            get => _configData.Value.ToString();
            set
            {
                // Text that does not parse as a decimal is dropped without a message; "12.5" would
                // be passed on as 12.5.
                if (!decimal.TryParse(value, out var data))
                {
                    return;
                }

                _configData.CheckAndSetValue(data);
                OnPropertyChanged(nameof(Value));
            }
        }

        [Display(AutoGenerateField = false)]
        public bool IsReadOnly => _configData.IsReadOnly;

        [Display(AutoGenerateField = false)]
        public bool HasEdit => _configData.HasEdit;

        public string Tooltip => _configData.GetToolTip;

        /// <summary>
        /// Returns null for any column other than Name or Value, which leaves that column's default
        /// editor in place.
        /// </summary>
        public virtual RepositoryItem CustomNodeCellEdit(string columnName)
        {
            RepositoryItemTextEdit repository = null;
            switch (columnName)
            {
                case "Name":
                    repository = new RepositoryItemTextEdit { AllowFocused = false, ReadOnly = true };
                    break;
                case "Value":
                    if (_configData.IsReadOnly)
                    {
                        repository = new RepositoryItemTextEdit { AllowFocused = false, ReadOnly = true };
                    }
                    else
                    {
                        repository = new RepositoryItemTextEdit { AllowFocused = true, ReadOnly = false };
                    }

                    break;
            }

            return repository;
        }

        public void Dispose()
        {
            _configData.PropertyChanged -= ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Value));
        }
    }

    /// <summary>
    /// Only the Edited state has a text color; Normal returns null so the cell keeps the skin's
    /// color.
    /// </summary>
    private Color? GetColorFromEnum(CellForeColor? c)
    {
        if (c == null)
        {
            return null;
        }

        switch (c.Value)
        {
            case CellForeColor.Edited:
                return AutoColorDefine.FromSkin.HAS_EDITED;
            default:
                return null;
        }
    }

    /// <summary>
    /// LeafEnabled and any unlisted state return null and keep the skin's background; the other
    /// listed states map to skin colors.
    /// </summary>
    private Color? GetColorFromEnum(CellBackColor? c)
    {
        if (c == null)
        {
            return null;
        }

        switch (c.Value)
        {
            case CellBackColor.Heading1:
                return AutoColorDefine.FromSkin.TREE_HEADING1_BACK;
            case CellBackColor.LeafEnabled:
                return null;
            case CellBackColor.LeafDisabled:
                return AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            case CellBackColor.LeafDisabledButInteractive:
                return AutoColorDefine.FromSkin.PROGRESS_BAR_START;
        }

        return null;
    }

    // 編輯區域 - End

    #endregion

    #region 數值套用

    /// <summary>
    ///     統一套用 Ucmd Timeout 數值.
    /// </summary>
    private void SetTimeoutApplyToAll(bool isChecked, Timeout timeout)
    {
        // 複製回去，datarow 會跳動在最後位置
        _oldDataExchangeInfo.IsUpdateTimeoutApplyToAll = isChecked;
        if (!isChecked)
        {
            foreach (var row in _dataExchangeTable.DataExchangeInfoList)
            {
                row.IsUpdateTimeoutApplyToAll = isChecked;
            }
        }
        else
        {
            foreach (var row in _dataExchangeTable.DataExchangeInfoList)
            {
                row.Timeout = timeout;
                row.IsUpdateTimeoutApplyToAll = isChecked;
            }
        }
    }

    /// <summary>
    ///     統一套用 Ucmd Rpi 數值.
    /// </summary>
    private void SetRpiApplyToAll(bool isChecked, decimal rpiValue)
    {
        // 複製回去，datarow 會跳動在最後位置
        _oldDataExchangeInfo.IsRpiApplyToAll = isChecked;
        if (!isChecked)
        {
            foreach (var row in _dataExchangeTable.DataExchangeInfoList)
            {
                row.IsRpiApplyToAll = isChecked;
            }
        }
        else
        {
            foreach (var row in _dataExchangeTable.DataExchangeInfoList)
            {
                row.Rpi.CheckAndSetValue(rpiValue);
                row.IsRpiApplyToAll = isChecked;
            }
        }
    }

    #endregion

    #region 輸入檢查

    /// <summary>
    ///     Spin edit rpi value changed.
    /// </summary>
    private void SpinEditRpi_KeyDown(object sender, KeyEventArgs e)
    {
        // Range check runs when Enter is pressed in the RPI editor.
        CheckSpinValue(spinEditRpi, e);
    }

    /// <summary>
    ///     Spin edit input instance value changed.
    /// </summary>
    private void SpinEditInputInstance_KeyDown(object sender, KeyEventArgs e)
    {
        CheckSpinValue(spinEditInputInstance, e);
    }

    /// <summary>
    ///     Spin edit output instance value changed.
    /// </summary>
    private void SpinEditOutputInstance_KeyDown(object sender, KeyEventArgs e)
    {
        CheckSpinValue(spinEditOutputInstance, e);
    }

    /// <summary>
    ///     Spin edit config instance value changed.
    /// </summary>
    private void SpinEditConfigureInstance_KeyDown(object sender, KeyEventArgs e)
    {
        CheckSpinValue(spinEditConfigureInstance, e);
    }

    /// <summary>
    ///     Checks the spin value.
    /// </summary>
    private void CheckSpinValue(SpinEdit spinEdit, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            if (spinEdit.Value > spinEdit.Properties.MaxValue || spinEdit.Value < spinEdit.Properties.MinValue)
            {
                MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(spinEdit.Value.ToString(), spinEdit.Properties.MinValue.ToString(), spinEdit.Properties.MaxValue.ToString());
            }
        }
    }

    #endregion
}
