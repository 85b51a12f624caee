/*
 * Holds the shared logic behind the grid of general parameter settings on a device page. The
 * constructor resolves the focused module through the node operator. A derived class then fills
 * ViewModelList by overriding InitializeViewModelList: it uses the GetViewModel factories to turn
 * each field type and parameter value into a view model, and registers each one with
 * AddToViewModelList. Each registered view model's PropertyChanged calls the RefreshDataSource
 * callback, which the owning view assigns so that edits redraw the grid. Cell colour, editability,
 * custom editors and column visibility are left to overrides; the base versions throw. Dispose
 * unsubscribes and disposes every view model in the list.
 */
using DevExpress.Utils.Extensions;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using SolsaVel.ViewModel.DdfGeneralPageParameterSetting;
using SolsaVel.Network.Structure;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Define.ViewModel;
using SolsaVel.Network.Operator;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General
{
    /// <summary>
    /// Derived classes must override SetColumnVisibility, ViewModel_CustomNodeCellEdit,
    /// GetCellColor, IsCellEditable and InitializeViewModelList, because each base version throws
    /// NotImplementedException when called.
    /// </summary>
    public abstract class UserControl_DdfGeneralPageParameterSetting_ViewController : IDisposable
    {
        /// <summary>
        /// The node context is kept so that operator lookups, such as the online-mode check, can be
        /// repeated later instead of being cached.
        /// </summary>
        protected readonly NodeInfoShell _nodeInfoShell;
        /// <summary>
        /// The focused building block; its RackId and ModuleId select the module that every
        /// parameter view model is bound to.
        /// </summary>
        protected readonly BuildingBlock _focus;
        /// <summary>
        /// Set once in the constructor and passed into most view models that the field-type factory
        /// builds.
        /// </summary>
        protected readonly ModuleBase _moduleBase;
        protected readonly IGroupBase _group;

        /// <summary>
        /// The constructor resolves the module right away, so a focus whose rack and module ids do
        /// not match a module yields whatever GetModuleBase returns for them. The list starts empty
        /// until a derived class fills it.
        /// </summary>
        public UserControl_DdfGeneralPageParameterSetting_ViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus, IGroupBase group)
        {
            _nodeInfoShell = nodeInfoShell;
            _focus = focus;
            var nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
            _moduleBase = nodeOperator.GetModuleBase(_focus.RackId, _focus.ModuleId);
            var mainModuleBase = nodeOperator.GetMainModuleBase();
            _group = group;
            // The list is created once and has only a getter, so a grid bound to it keeps the same
            // instance for the controller's whole lifetime.
            ViewModelList = new BindingList<VM_ParameterSetting>();
        }

        /// <summary>
        /// This callback is assigned by the view. It is invoked with a null check, so if it is
        /// never set, property changes are silently not pushed to the grid.
        /// </summary>
        public Action RefreshDataSource { get; set; }

        /// <summary>
        /// A BindingList raises list-change notifications, so a grid bound to it sees view models
        /// as AddToViewModelList adds them.
        /// </summary>
        public BindingList<VM_ParameterSetting> ViewModelList { get; }

        /// <summary>
        /// The handler is detached from each view model before that view model is disposed, so the
        /// controller stops reacting to it first. The list itself is not cleared.
        /// </summary>
        public virtual void Dispose()
        {
            ViewModelList.ForEach(x =>
            {
                x.PropertyChanged -= ViewModel_PropertyChanged;
                x.Dispose();
            });
        }

        /// <summary>
        /// Override this method to customize the column visibility in specific child.
        /// </summary>
        public virtual void SetColumnVisibility(TreeListColumn col, int originalVisibleIndex)
        {
            // The base class gives no default layout; every derived class decides which columns it
            // shows.
            throw new NotImplementedException("this method must be override by child");
        }

        /// <summary>
        /// The mode is queried again on each call through a fresh operator lookup, so the result
        /// follows the node's current online state.
        /// </summary>
        public bool IsInOnlineMode() => Operator.GetNodeOperator(_nodeInfoShell).IsOnlineMode();

        /// <summary>
        /// Lets a derived class supply the editor for a grid cell. The base version throws.
        /// </summary>
        public virtual void ViewModel_CustomNodeCellEdit(object sender, object dataRecord,
            GetCustomNodeCellEditEventArgs e)
        {
            throw new NotImplementedException("this method must be override by child");
        }

        /// <summary>
        /// Returns the foreground and background colours for one cell as a tuple, chosen by the
        /// view model and the column field name.
        /// </summary>
        public virtual (CellForeColor, CellBackColor) GetCellColor(VM_ParameterSetting viewModel, string columnFieldName)
        {
            throw new NotImplementedException("this method must be override by child");
        }

        public virtual bool IsCellEditable(VM_ParameterSetting viewModel, string columnFieldName)
        {
            throw new NotImplementedException("this method must be override by child");
        }

        /// <summary>
        /// Only the SetValue column is restricted. A text-edit cell whose field type is not one of
        /// the three string kinds gets its input method disabled. For example, TextEdit with
        /// TextEdit_Decimal gives Disable, TextEdit with UnicodeString gives NoControl, and any
        /// combobox cell gives NoControl.
        /// </summary>
        public ImeMode GetCellImeMode(VM_ParameterSetting viewModel, string columnFieldName)
        {
            if (columnFieldName != "SetValue")
                return ImeMode.NoControl;
            if (viewModel.ControlType == ControlType.TextEdit)
            {
                if (viewModel.FieldType != FieldType.UnicodeString &&
                    viewModel.FieldType != FieldType.TextEdit_String &&
                    viewModel.FieldType != FieldType.MemoString)
                    return ImeMode.Disable;

            }
            return ImeMode.NoControl;
        }

        /// <summary>
        /// Factory for bit parameters. It returns null when the parameter value is null and handles
        /// four field types; any other type throws NotImplementedException without a message.
        /// </summary>
        protected VM_ParameterSetting GetViewModel(FieldType fieldType, IBitPar parameter, IDdfParameterValue ddfParameterValue, Int32 paramN)
        {
            if (ddfParameterValue == null)
                return null;
            if (fieldType == FieldType.TextEdit_Decimal)
                return new ParameterSettingTextEditDecimalBitPar(parameter, ddfParameterValue);
            if (fieldType == FieldType.Combobox)
                return new ParameterSettingComboBitPar(_moduleBase, parameter, ddfParameterValue);
            if (fieldType == FieldType.CheckBox)
                return new ParameterSettingCheckBoxBitPar(parameter, ddfParameterValue);
            if (fieldType == FieldType.Combobox_TimeZone)
                return new ParameterSettingComboParTimeZoneBitPar(parameter, ddfParameterValue);
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// Factory for ordinary parameters, chosen by the exact field type. It returns null for a
        /// null value and also for FieldType.StringViewModel, so callers must check the result
        /// before passing it to AddToViewModelList, where subscribing to a null view model would
        /// throw.
        /// </summary>
        protected VM_ParameterSetting GetViewModel(FieldType fieldType, IDdfParameterValue ddfParameterValue, bool isRedundant = false)
        {
            if (ddfParameterValue == null)
                return null;

            // This chain is evaluated before any field-type test. If FieldBus,
            // HardwareConfiguration or ParameterBehavior is null, the method throws for every
            // field type, even for types that never use the list.
            var deviceRuleSetting = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
            if (fieldType == FieldType.TextEdit_Decimal)
                return new ParameterSettingTextEditDecimal(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEdit_Float)
                return new ParameterSettingTextEditFloat(ddfParameterValue);
            if (fieldType == FieldType.TextEdit_Double)
                return new ParameterSettingTextEditDouble(ddfParameterValue);
            if (fieldType == FieldType.TextEdit_Ip)
                return new ParameterSettingTextEditIp(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEdit_Mac)
                return new ParameterSettingTextEditMac(ddfParameterValue);
            if (fieldType == FieldType.TextEdit_String)
                return new ParameterSettingTextEditString(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEdit_UnicodeString)
                return new ParameterSettingTextUnicodeString(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.Memo_String)
                return new ParameterSettingMemoString(ddfParameterValue);
            if (fieldType == FieldType.Combobox_TimeZone)
                return new ParameterSettingComboParTimeZone(ddfParameterValue);
            // isRedundant is forwarded only to the combobox view model; every other branch ignores
            // it.
            if (fieldType == FieldType.Combobox)
                return new ParameterSettingComboPar(_moduleBase, ddfParameterValue, isRedundant);
            if (fieldType == FieldType.CheckBox)
                return new ParameterSettingCheckBoxPar(_moduleBase, ddfParameterValue);

            // The latch start-address view model receives the module's whole DdfParameterValueList
            // rather than the module.
            if (fieldType == FieldType.ButtonEdit_LatchDeviceStartAdress)
                return new ParameterSettingButtonEditLatchDeviceStartAddress(deviceRuleSetting, ddfParameterValue);
            if (fieldType == FieldType.TextEdit_LatchDeviceEndAddress)
                return new ParameterSettingTextEditLatchDeviceEndAddress(ddfParameterValue);
            if (fieldType == FieldType.Combobox_NoRepeat)
                return new ParameterSettingComboboxNoRepeat(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.ButtonEdit_BitValue)
                return new ParameterSettingButtonEditBitValue(_moduleBase, ddfParameterValue);
            if(fieldType == FieldType.TextEdit_BitValue)
                return new ParameterSettingTextEditBitValue(ddfParameterValue);
            if(fieldType == FieldType.ButtonEdit_WordAddress)
                return new ParameterSettingButtonEditWordAddress(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEdit_WordTriggerState)
                return new ParameterSettingTextEditWordTriggerState(ddfParameterValue);
            if (fieldType == FieldType.TextEdit_WordValue)
                return new ParameterSettingTextEditWordValue(ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit_SocketFunctionAdress)
                return new ParameterSettingButtonEditSocketFunctionAddress(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEditSocketFunctionAddress)
                return new ParameterSettingTextEditSocketFunctionAddress(ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit_UserName)
                return new ParameterSettingButtonEditUserName(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEditPasswordReadonly)
                return new ParameterSettingTextEditPasswordReadonly(ddfParameterValue);
            if (fieldType == FieldType.TextEdit_Password)
                return new ParameterSettingTextEditPassword(ddfParameterValue);
            if (fieldType == FieldType.ButtonEdit_PLCDeviceAddress)
                return new ParameterSettingButtonEditPLCDeviceAddress(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEdit_PLCDeviceLength)
                return new ParameterSettingTextEditPLCDeviceLength(ddfParameterValue);
            if (fieldType == FieldType.ButtonEdit_RTUBitValueAddress)
                return new ParameterSettingButtonEditRTUBitValueAddress(_moduleBase, ddfParameterValue);
            if (fieldType == FieldType.TextEdit_RTUBitValueLength)
                return new ParameterSettingTextEditRTUBitValueLength(ddfParameterValue);

            //  1.一個ViewModel會有多個Edit
            //  2.ToBase訂閱ModuleBase的DdfParameterValue時會有多個訂閱
            //  3.亦即單一DdfParameterValue有多個訂閱自己的訂戶， 一個修改DdfParameterValue會連帶修改多個訂戶
            if (fieldType == FieldType.StringViewModel)
                return null;

            // These address editors receive the node context as well as the module.
            if (fieldType == FieldType.ButtonEditDAddress)
                return new ParameterSettingButtonEditDAddress(_nodeInfoShell, _moduleBase, ddfParameterValue);

            if (fieldType == FieldType.TextEditDLength)
                return new ParameterSettingTextEditDLength(ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit104)
                return new ParameterSettingButtonEdit104(_nodeInfoShell, _moduleBase, ddfParameterValue);

            if (fieldType == FieldType.TextEdit105)
                return new ParameterSettingTextEdit105(ddfParameterValue);

            if (fieldType == FieldType.TextEdit106)
                return new ParameterSettingTextEdit106(ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit107)
                return new ParameterSettingButtonEdit107(_nodeInfoShell, _moduleBase, ddfParameterValue);

            if (fieldType == FieldType.TextEdit108)
                return new ParameterSettingTextEdit108(ddfParameterValue);

            if (fieldType == FieldType.TextEdit109)
                return new ParameterSettingTextEdit109(ddfParameterValue);

            if (fieldType == FieldType.TextEditTriggerName)
                return new ParameterSettingTextEditTriggerName(_moduleBase,ddfParameterValue);

            if (fieldType == FieldType.TextEditTriggerMode)
                return new ParameterSettingTextEditTriggerMode(deviceRuleSetting, ddfParameterValue);

            if (fieldType == FieldType.TextEditTriggerAttached)
                return new ParameterSettingTextEditTriggerAttached(deviceRuleSetting, ddfParameterValue);

            // The numbered field types map to view models exactly as coded here. For example,
            // ButtonEdit132 builds the IP-begin view model, and TextEdit138 builds
            // ParameterSettingTextEdit300.
            if (fieldType == FieldType.ButtonEdit132)
                return new ParameterSettingTextEditIpBegin(deviceRuleSetting, ddfParameterValue);

            if (fieldType == FieldType.TextEdit133)
                return new ParameterSettingTextEditIpEnd(ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit134)
                return new ParameterSettingTextEditRemoteRunBegin(deviceRuleSetting, ddfParameterValue);

            if (fieldType == FieldType.TextEdit135)
                return new ParameterSettingTextEditRemoteRunEnd(ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit136)
                return new ParameterSettingButtonEditDateMonth(deviceRuleSetting, ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit137)
                return new ParameterSettingButtonEditDateDay(ddfParameterValue);

            if (fieldType == FieldType.TextEdit138)
                return new ParameterSettingTextEdit300(_moduleBase, ddfParameterValue);

            if (fieldType == FieldType.TextEdit139)
                return new ParameterSettingTextEdit301(ddfParameterValue);

            if (fieldType == FieldType.ButtonEdit140)
                return new ParameterSettingButtonEditFile(_moduleBase, ddfParameterValue);

            // A field type that no branch matches throws, with the type's name in the message.
            throw new NotImplementedException("Unknown field type " + fieldType.ToString());
        }

        /// <summary>Initializes the ViewModelList,
        /// Add ViewModel to list one by one and DO NOT clear the list in this method</summary>
        protected virtual bool InitializeViewModelList()
        {
            // Derived classes build rows here by calling AddToViewModelList for each view model.
            throw new NotImplementedException("this method must be override by child");
        }

        /// <summary>
        /// The handler is subscribed before the item is added, so it is already attached when the
        /// bound grid receives the new row. Adding the same view model twice would subscribe it
        /// twice.
        /// </summary>
        protected void AddToViewModelList(VM_ParameterSetting viewModel)
        {
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModelList.Add(viewModel);
        }

        /// <summary>
        /// Any property change on any registered view model triggers a full refresh, whatever the
        /// property's name.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshDataSource?.Invoke();
        }
    }
}
