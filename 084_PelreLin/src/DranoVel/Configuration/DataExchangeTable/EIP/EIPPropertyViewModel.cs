/*
 * Backs an editor for one EIPData connection row. It builds the local and remote register or
 * parameter table views for the row, and it writes the edited table contents back into the row
 * when the user confirms or switches connection mode. Before a mode switch,
 * OnConnectionModeChanging saves the row and its views under the old mode key in
 * ConnKeyHasEditedDictionary. OnConnectionModeChanged then swaps in the saved state for the new
 * mode, if one exists. In register mode, changes to each Configure entry's CfgValue become events
 * and read or write lengths, while SlaveAddressChanged and SlaveRegisterChanged carry table edits
 * back into the configuration. A deep clone taken at construction lets RevertData restore the row,
 * and OnConfirm clears the saved states and the clone before raising Confirmed.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;

    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using DevExpress.Xpf.Editors;

    using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

    /// <summary>
    /// The constructor, the connection-mode handlers and EIPData_UpdateRegTableEvent all replace
    /// the edited row and its four views, so every method reads the current row through the EIPData
    /// property rather than keeping its own reference.
    /// </summary>
    public class EIPPropertyViewModel : ViewModelBase, IRegisterTableData
    {
        private ICommand connectionModeChangedCommand;

        private ICommand connectionModeChangingCommand;

        private ICommand confirmCommand;

        private ICommand cancelCommand;

        private ICommand addColumnCommand;

        /// <summary>
        /// RevertData sets this and nothing in this class clears it. While it is true,
        /// OnConnectionModeChanging cancels every connection-mode change.
        /// </summary>
        private bool isRevertDataTriggered = false;

        /// <summary>
        /// The row being edited. RevertToLastEditedData, EIPData_UpdateRegTableEvent and RevertData
        /// replace it with another instance, so handlers attached to the old instance do not follow
        /// automatically.
        /// </summary>
        public EIPData EIPData
        {
            get => GetProperty(() => EIPData);
            set => SetProperty(() => EIPData, value);
        }

        /// <summary>
        /// UpdateRegInfo casts both local views to RegisterTableView, the type
        /// CreateMasterReadWriteTableView builds for them.
        /// </summary>
        public object ReadLocalTableView
        {
            get => GetProperty(() => ReadLocalTableView);
            set => SetProperty(() => ReadLocalTableView, value);
        }

        public object WriteLocalTableView
        {
            get => GetProperty(() => WriteLocalTableView);
            set => SetProperty(() => WriteLocalTableView, value);
        }

        /// <summary>
        /// Typed as object because, depending on DisplayMode, a remote view is a RegisterTableView,
        /// a ParameterTableView or null.
        /// </summary>
        public object ReadRemoteTableView
        {
            get => GetProperty(() => ReadRemoteTableView);
            set => SetProperty(() => ReadRemoteTableView, value);
        }

        public object WriteRemoteTableView
        {
            get => GetProperty(() => WriteRemoteTableView);
            set => SetProperty(() => WriteRemoteTableView, value);
        }

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// keep getting the same instance. The object parameter carries the editor's event
        /// arguments.
        /// </summary>
        public ICommand ConnectionModeChangedCommand =>
            this.connectionModeChangedCommand ?? (this.connectionModeChangedCommand = DelegateCommandFactory.Create<object>(this.OnConnectionModeChanged, true));

        /// <summary>
        /// OnConnectionModeChanging casts its argument to EditValueChangingEventArgs and may cancel
        /// the change through it.
        /// </summary>
        public ICommand ConnectionModeChangingCommand =>
            this.connectionModeChangingCommand ?? (this.connectionModeChangingCommand = DelegateCommandFactory.Create<object>(this.OnConnectionModeChanging, true));

        public ICommand ConfirmCommand =>
            this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, true));

        public ICommand CancelCommand =>
            this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));

        public ICommand AddColumnCommand =>
            this.addColumnCommand ?? (this.addColumnCommand = DelegateCommandFactory.Create(this.OnAddColumnCommand, true));

        #region Commands

        private void OnClosing(object args)
        {
        }


        #endregion commands

        /// <summary>
        /// Initializes a new instance of the <see cref="EIPPropertyViewModel"/> class.
        /// </summary>
        /// <param name="rowData"></param>
        public EIPPropertyViewModel(EIPData rowData)
        {
            // rowData itself becomes the live row, so the caller's instance is edited in place
            // until a mode switch or a revert replaces it.
            this.EIPData = rowData;

            // The views are built from the row's current register strings. The remote views
            // receive this model as their IRegisterTableData, whereas views built for saved states
            // in OnConnectionModeChanging receive null.
            CreateMasterReadWriteTableView(out var readLocalTableView, out var writeLocalTableView);
            CreateSlaveReadWriteTableView(out var readRemoteTableView, out var writeRemoteTableView, this);

            this.ReadLocalTableView = readLocalTableView;
            this.WriteLocalTableView = writeLocalTableView;
            this.ReadRemoteTableView = readRemoteTableView;
            this.WriteRemoteTableView = writeRemoteTableView;

            // UpdateRegTableEvent lets the row ask this model to reload or rebuild its views.
            // OnConfirm and RevertToLastEditedData detach the handler again.
            this.EIPData.UpdateRegTableEvent += this.EIPData_UpdateRegTableEvent;
            SubscribePropertyChangedEvent();

            // The clone is taken after the views and listeners exist, and RevertData later makes
            // it the live row. OnConfirm sets it to null.
            this.EIPData.Backup = rowData.DeepClone();
        }

        /// <summary>
        /// Confirm event, which will be triggered when configuration finished
        /// </summary>
        public event EventHandler Confirmed;

        /// <summary>
        /// Cancel event handler
        /// </summary>
        public event EventHandler Cancel;

        /// <summary>
        /// Update ui data event
        /// </summary>
        public event EventHandler UpdateDataEvent;

        public event Action<RWAttribute, string> SettingLengthEvent;


        /// <summary>
        /// Raised from ConfigData_PropertyChanged with the new CfgValue when the device input or
        /// output index configuration changes.
        /// </summary>
        public event Action<RWAttribute, string> SettingSlaveAddressEvent;

        /// <summary>
        /// Raised with the register string returned by EIPData.GetSlaveDev when the device input or
        /// output type configuration changes.
        /// </summary>
        public event Action<RWAttribute, string> SettingSlaveRegisterEvent;

        /// <summary>
        /// Maps the selected read type name to the parser's Type enum, ignoring case, and returns
        /// UDINT when no name is selected. If the name does not parse, Enum.TryParse writes the
        /// enum's default value into dataType.
        /// </summary>
        private Type GetSelectedReadDataType()
        {
            Type dataType = Type.UDINT;
            if (this.EIPData.SelectedReadDataType != null)
            {
                Enum.TryParse(this.EIPData.SelectedReadDataType, true, out dataType);
            }

            return dataType;
        }

        /// <summary>
        /// Same mapping as GetSelectedReadDataType, applied to the selected write type name.
        /// </summary>
        private Type GetSelectedWriteDataType()
        {
            Type dataType = Type.UDINT;
            if (this.EIPData.SelectedWriteDataType != null)
            {
                Enum.TryParse(this.EIPData.SelectedWriteDataType, true, out dataType);
            }

            return dataType;
        }


        /// <summary>
        /// Acts only on CfgValue changes and dispatches on which configuration sent them, as
        /// decided by EIPData's predicates. The first predicate that matches wins, so an entry
        /// matching several is handled by the earliest branch.
        /// </summary>
        private void ConfigData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Configure config = sender as Configure;
            if (e.PropertyName == "CfgValue")
            {
                if (EIPData.IsFindDeviceInputIndexPredicate(config))
                {
                    this.SettingSlaveAddressEvent?.Invoke(RWAttribute.Read, config.CfgValue);
                }
                else if (EIPData.IsFindDeviceOutputIndexPredicate(config))
                {
                    this.SettingSlaveAddressEvent?.Invoke(RWAttribute.Write, config.CfgValue);
                }
                else if (EIPData.IsFindDeviceInputTypePredicate(config))
                {
                    // The value is read as a ushort. Text that fails to parse, such as "abc" or
                    // "70000", makes TryParse write 0, so 0 reaches GetSlaveDev.
                    ushort configValue = 0xFFFF;
                    try
                    {
                        ushort.TryParse(config.CfgValue, out configValue);
                    }
                    catch
                    {
                        configValue = 0xFFFF;
                    }

                    // The numeric device type is turned into a register string for the remote read
                    // table.
                    var reg = this.EIPData.GetSlaveDev(RWAttribute.Read, configValue);
                    this.SettingSlaveRegisterEvent?.Invoke(RWAttribute.Read, reg);
                }
                else if (EIPData.IsFindDeviceOutputTypePredicate(config))
                {
                    ushort configValue = 0xFFFF;
                    try
                    {
                        ushort.TryParse(config.CfgValue, out configValue);
                    }
                    catch
                    {
                        configValue = 0xFFFF;
                    }

                    var reg = this.EIPData.GetSlaveDev(RWAttribute.Write, configValue);
                    this.SettingSlaveRegisterEvent?.Invoke(RWAttribute.Write, reg);

                }
                else if (EIPData.IsFindDeviceInputQuantityPredicate(config))
                {
                    ushort configValue = 0xFFFF;
                    try
                    {
                        ushort.TryParse(config.CfgValue, out configValue);
                    }
                    catch
                    {
                        configValue = 0xFFFF;
                    }

                    // For slaves whose product type contains AHCPU the quantity is doubled. A
                    // quantity of 10 gives a ReadLength of 20, and the product is computed in int,
                    // so 65535 gives 131070 without wrapping.
                    if (this.EIPData.SlaveProductType.Contains("AHCPU"))
                    {

                        this.EIPData.ReadLength = (uint)(configValue * 2);
                    }
                    else
                    {
                        this.EIPData.ReadLength = configValue;
                    }
                }
                else if (EIPData.IsFindDeviceOutputQuantityPredicate(config))
                {
                    ushort configValue = 0xFFFF;
                    try
                    {
                        ushort.TryParse(config.CfgValue, out configValue);
                    }
                    catch
                    {
                        configValue = 0xFFFF;
                    }

                    // Same doubling rule for the write length: 10 becomes 20 for AHCPU slaves,
                    // otherwise the quantity is used as is.
                    if (this.EIPData.SlaveProductType.Contains("AHCPU"))
                    {
                        this.EIPData.WriteLength = (uint)(configValue * 2);
                    }
                    else
                    {
                        this.EIPData.WriteLength = configValue;
                    }
                }
            }
        }

        /// <summary>
        /// Builds both local register tables from the row's read and write register lists, data
        /// types and current local register strings, under one localized start-address header. The
        /// can-dot argument is false and no IRegisterTableData is passed.
        /// </summary>
        private void CreateMasterReadWriteTableView(out object readLocalTableView, out object writeLocalTableView)
        {
            var localCol1Header = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_LOCAL_START_ADDRESS");

            readLocalTableView = RegisterTableView.Create(this.EIPData.RegisterTables.ReadLocalRegTableList,
                                                          this.EIPData.GetSelectedReadDataType(),
                                                          this.EIPData.ReadLocalReg,
                                                          localCol1Header,
                                                          false,
                                                          RWAttribute.Read,
                                                          null);
            writeLocalTableView = RegisterTableView.Create(this.EIPData.RegisterTables.WriteLocalRegTableList,
                                                           this.EIPData.GetSelectedWriteDataType(),
                                                           this.EIPData.WriteLocalReg,
                                                           localCol1Header,
                                                           false,
                                                           RWAttribute.Write,
                                                           null);
        }

        /// <summary>
        /// Chooses the remote view kind from DisplayMode. Third-party mode and parameter mode both
        /// get parameter tables and differ only in the boolean options passed, register mode gets
        /// register tables, and any other mode leaves both views null.
        /// </summary>
        private void CreateSlaveReadWriteTableView(out object readRemoteTableView, out object writeRemoteTableView, IRegisterTableData registerTableData)
        {
            readRemoteTableView = null;
            writeRemoteTableView = null;

            if (this.EIPData.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
            {
                readRemoteTableView = ParameterTableView.Create(this.EIPData.ReadParaDataList,
                                                                this.EIPData.SlaveEdsName,
                                                                false,
                                                                false,
                                                                false,
                                                                   false);
                writeRemoteTableView = ParameterTableView.Create(this.EIPData.WriteParaDataList,
                                                                 this.EIPData.SlaveEdsName,
                                                                 false,
                                                                 false,
                                                                 false,
                                                                    false);
            }
            else if (this.EIPData.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
            {
                readRemoteTableView = ParameterTableView.Create(this.EIPData.ReadParaDataList,
                                                                this.EIPData.SlaveEdsName,
                                                                true,
                                                                true,
                                                                false,
                                                                   false);
                writeRemoteTableView = ParameterTableView.Create(this.EIPData.WriteParaDataList,
                                                                 this.EIPData.SlaveEdsName,
                                                                 true,
                                                                 true,
                                                                 true,
                                                                    false);
            }

            // Register tables are built only when both remote register lists are non-empty.
            // Otherwise both remote views stay null, a case UpdateRegInfo handles by falling back
            // to ShowInput and ShowOutput.
            if (this.EIPData.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                if (this.EIPData.RegisterTables.ReadRemoteRegTableList?.Count > 0 &&
                    this.EIPData.RegisterTables.WriteRemoteRegTableList?.Count > 0)
                {
                    var remoteSourceAddressColHeader =
                        UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_REMOTE_START_ADDRESS");

                    // The whole read table is created with the can-dot option if any entry in the
                    // list allows it.
                    var isReadRegTableRoadAsDot =
                        this.EIPData.RegisterTables.ReadRemoteRegTableList.Any(item => item.CanDot);

                    string readList;

                    ////Tag 情况下，需要去掉RemoteReg 中的IEC61131 的格式转换符
                    ////eg iec61131@%MW0 去掉iec61131@
                    ////In tag case, need to remove remote reg iec61131 format convertor symbol,
                    ////for example, rm iec61131@%MW0 instead of iec61131@%MW0
                    readList = this.EIPData.RemoveIEC61131_TextFormatConverter(this.EIPData.ReadRemoteReg);

                    readRemoteTableView = RegisterTableView.Create(this.EIPData.RegisterTables.ReadRemoteRegTableList,
                                                                   this.EIPData.GetSelectedReadDataType(),
                                                                   readList,
                                                                   remoteSourceAddressColHeader,
                                                                   isReadRegTableRoadAsDot,
                                                                   RWAttribute.Read,
                                                                   registerTableData);

                    // Same rule as for the read table: the write table gets the can-dot option if
                    // any write entry allows it.
                    var isWriteRegTableRoadAsDot =
                        this.EIPData.RegisterTables.WriteRemoteRegTableList.Any(item => item.CanDot);

                    string writeList;

                    ////Tag 情况下，需要去掉RemoteReg 中的IEC61131 的格式转换符
                    ////eg iec61131@%MW0 去掉iec61131@
                    ////In tag case, need to remove remote reg iec61131 format convertor symbol,
                    ////for example, rm iec61131@%MW0 instead of iec61131@%MW0
                    writeList = this.EIPData.RemoveIEC61131_TextFormatConverter(this.EIPData.WriteRemoteReg);

                    writeRemoteTableView = RegisterTableView.Create(this.EIPData.RegisterTables.WriteRemoteRegTableList,
                                                                    this.EIPData.GetSelectedWriteDataType(),
                                                                    writeList,
                                                                    remoteSourceAddressColHeader,
                                                                    isWriteRegTableRoadAsDot,
                                                                    RWAttribute.Write,
                                                                    registerTableData);
                }
            }
        }

        /// <summary>
        /// The row calls this through UpdateRegTableEvent, possibly passing a different EIPData
        /// instance. If the current connection mode has a saved state, its views are reused; in
        /// register mode the remote views are then attached to this model, because saved views were
        /// built without it. Otherwise all four views are built fresh. Config listeners are then
        /// attached to the row, and the method always returns true.
        /// </summary>
        private bool EIPData_UpdateRegTableEvent(EIPData eipData)
        {
            this.EIPData = eipData;
            var currentKey = this.EIPData.SelectedConnectionMode.CurConnectionMode;
            if (this.EIPData.ConnKeyHasEditedDictionary?.ContainsKey(currentKey) ?? false)
            {
                this.ReadLocalTableView = this.EIPData.ConnKeyHasEditedDictionary[currentKey].ReadLocalTableView;
                this.WriteLocalTableView = this.EIPData.ConnKeyHasEditedDictionary[currentKey].WriteLocalTableView;
                this.ReadRemoteTableView = this.EIPData.ConnKeyHasEditedDictionary[currentKey].ReadRemoteTableView;
                this.WriteRemoteTableView = this.EIPData.ConnKeyHasEditedDictionary[currentKey].WriteRemoteTableView;

                if (this.EIPData.DisplayMode == DisplayModeEnum.REGISTER_MODE)
                {
                    (this.ReadRemoteTableView as RegisterTableView)?.ViewModel.SubscribeRegisterTableDataEvent(this);
                    (this.WriteRemoteTableView as RegisterTableView)?.ViewModel.SubscribeRegisterTableDataEvent(this);
                }
            }
            else
            {
                this.CreateMasterReadWriteTableView(out var readLocalTableView, out var writeLocalTableView);
                this.CreateSlaveReadWriteTableView(out var readRemoteTableView, out var writeRemoteTableView, this);

                this.ReadLocalTableView = readLocalTableView;
                this.WriteLocalTableView = writeLocalTableView;
                this.ReadRemoteTableView = readRemoteTableView;
                this.WriteRemoteTableView = writeRemoteTableView;
            }

            this.SubscribePropertyChangedEvent();

            return true;
        }

        /// <summary>
        /// Runs after a mode change has been accepted. If the new mode was saved earlier, its state
        /// replaces the live row; a null new value or a missing dictionary leaves everything
        /// unchanged.
        /// </summary>
        private void OnConnectionModeChanged(object obj)
        {
            object value = (obj as EditValueChangedEventArgs).NewValue;

            if (value != null && this.EIPData.ConnKeyHasEditedDictionary != null)
            {
                var key = (value as ConnectionMode).CurConnectionMode;
                if (this.EIPData.ConnKeyHasEditedDictionary.ContainsKey(key))
                {
                    this.RevertToLastEditedData(key);
                }
            }
        }

        /// <summary>
        /// Runs before a mode change takes effect and may cancel it. The checks run in order:
        /// tag-mode editability first, then a pending revert, then whether the old value matches
        /// the row's selected mode. Only after all three pass is the current state saved under the
        /// old mode key.
        /// </summary>
        private void OnConnectionModeChanging(object obj)
        {
            EditValueChangingEventArgs e = obj as EditValueChangingEventArgs;
            ConnectionMode newValue = e.NewValue as ConnectionMode;
            var source = e.Source;

            // Switching to a tag mode is cancelled, and the event marked handled, when the row
            // reports that tags are not editable.
            if (newValue.IsTagMode() && !EIPData.IsTagEditable(true))
            {
                e.IsCancel = true;
                e.Handled = true;
                return;
            }

            // After RevertData the live row has been replaced by its backup, so further mode
            // changes are cancelled.
            if (this.isRevertDataTriggered)
            {
                e.IsCancel = true;
                return;
            }

            object value = e.OldValue;

            if ((value != null) && (this.EIPData.ConnKeyHasEditedDictionary != null))
            {
                var oldValue = (value as ConnectionMode).CurConnectionMode;

                //先把上一个更改过的数据保存到字典中
                //If you use the traditional connection mode to edit the data and then use the tag connection mode to edit the data, the traditional connection mode data will be saved in the dictionary.
                if (!this.EIPData.SelectedConnectionMode.CurConnectionMode.Equals(oldValue))
                {
                    // The editor's old value disagrees with the row's selected mode, so the change
                    // is cancelled rather than saving state under a key the row is not using.
                    e.IsCancel = true;
                    return;
                }

                // A saved state for the old mode is refreshed in place; otherwise a new entry is
                // added.
                if (this.EIPData.ConnKeyHasEditedDictionary.ContainsKey(oldValue))
                {
                    this.UpdateToLastEditedData(oldValue);
                }
                else
                {
                    // Table contents are copied into the row before the new views are built,
                    // because those views are created from the row's register strings.
                    this.UpdateRegInfo();

                    //save the current propertyData to dictionary when connection mode is changed.
                    this.CreateMasterReadWriteTableView(out var readLocalTableView, out var writeLocalTableView);
                    // Views for saved states get null instead of this model;
                    // EIPData_UpdateRegTableEvent attaches them when they are restored in register
                    // mode.
                    this.CreateSlaveReadWriteTableView(out var readRemoteTableView, out var writeRemoteTableView, null);

                    var propertyData = new PropertyData(this.EIPData,
                                                        readLocalTableView,
                                                        writeLocalTableView,
                                                        readRemoteTableView,
                                                        writeRemoteTableView);
                    this.EIPData.ConnKeyHasEditedDictionary.Add(oldValue, propertyData);
                    // Config listeners are detached from the row now that its state is saved for
                    // the old mode. RevertToLastEditedData or EIPData_UpdateRegTableEvent attaches
                    // them to whichever row becomes live.
                    this.UnsubscribePropertyChangedEvent();
                }
            }
        }

        /// <summary>
        /// Makes the saved row for connKey the live row. The dictionary is copied first and
        /// assigned to the incoming row, so it receives every saved state the outgoing row knew
        /// about. Handlers move from the old row to the new one, and UpdateDataEvent is raised with
        /// the new row as sender.
        /// </summary>
        private void RevertToLastEditedData(string connKey)
        {
            var keyValuePairs =  new Dictionary<string, PropertyData>(this.EIPData.ConnKeyHasEditedDictionary);
            this.EIPData.UpdateRegTableEvent -= this.EIPData_UpdateRegTableEvent;
            this.EIPData.UnsubscribePropertyChangedEvent(this.EIPData);

            this.EIPData = this.EIPData.ConnKeyHasEditedDictionary[connKey].EIPData;
            this.EIPData.ConnKeyHasEditedDictionary = keyValuePairs;

            this.EIPData.UpdateRegTableEvent += this.EIPData_UpdateRegTableEvent;
            this.EIPData.SubscribePropertyChangedEvent(this.EIPData);
            this.SubscribePropertyChangedEvent();
            UpdateDataEvent?.Invoke(EIPData, new EventArgs());
        }
        
        /// <summary>
        /// Refreshes an existing saved state. The tables are copied into the live row, a deep clone
        /// of that row is stored so later edits do not change the saved copy, and the saved views
        /// are rebuilt from the row.
        /// </summary>
        private void UpdateToLastEditedData(string connKey)
        {
            this.UpdateRegInfo();

            this.EIPData.ConnKeyHasEditedDictionary[connKey].EIPData = this.EIPData.DeepClone();

            this.CreateMasterReadWriteTableView(out var readLocalTableView, out var writeLocalTableView);
            this.CreateSlaveReadWriteTableView(out var readRemoteTableView, out var writeRemoteTableView, null);

            this.EIPData.ConnKeyHasEditedDictionary[connKey].ReadLocalTableView = readLocalTableView;
            this.EIPData.ConnKeyHasEditedDictionary[connKey].WriteLocalTableView = writeLocalTableView;
            this.EIPData.ConnKeyHasEditedDictionary[connKey].ReadRemoteTableView = readRemoteTableView;
            this.EIPData.ConnKeyHasEditedDictionary[connKey].WriteRemoteTableView = writeRemoteTableView;
        }

        /// <summary>
        /// Copies what the user entered in the four tables into ReadLocalReg, WriteLocalReg,
        /// ReadRemoteReg and WriteRemoteReg. It returns true only when every GetDeviceResult call
        /// it makes reports success. The remote flags start true, so in modes that do not query the
        /// remote tables the result depends on the local tables alone.
        /// </summary>
        private bool UpdateRegInfo()
        {
            var flag1 = true;
            var flag2 = true;
            var flag3 = false;
            var flag4 = false;
            var readLocalStr = string.Empty;
            var writeLocalStr = string.Empty;

            var readRemote = string.Empty;
            var writeRemote = string.Empty;

            // The casts rely on the local views being the RegisterTableView instances built by
            // CreateMasterReadWriteTableView.
            flag3 = ((this.ReadLocalTableView as RegisterTableView).DataContext as RegisterTableViewModel).GetDeviceResult(ref readLocalStr);
            flag4 = ((this.WriteLocalTableView as RegisterTableView).DataContext as RegisterTableViewModel).GetDeviceResult(ref writeLocalStr);

            if (this.EIPData.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                var connDic = new Configuration.CommonModel.Network.DataExTable.ConnectionEds();
                // The displayed mode name is mapped back to its connection key by taking the first
                // ConnKeyDictionary entry whose value equals it; if none matches, the key is the
                // default value of its type.
                var realConnKey = this.EIPData.ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.EIPData.SelectedConnectionMode.CurConnectionMode).Key;
                // When the slave and connection report a configuration size of 0, the remote
                // strings come from ShowInput and ShowOutput instead of the tables.
                if (connDic.GetConfigSize(this.EIPData.SlaveEdsName, realConnKey) == 0)
                {
                    readRemote = this.EIPData.ShowInput;
                    writeRemote = this.EIPData.ShowOutput;
                }
                else
                {
                    if (this.EIPData.RegisterTables.ReadRemoteRegTableList?.Count > 0 &&
                        this.EIPData.RegisterTables.WriteRemoteRegTableList?.Count > 0)
                    {
                        flag1 = ((this.ReadRemoteTableView as RegisterTableView).DataContext as RegisterTableViewModel)
                            .GetDeviceResult(ref readRemote);
                        flag2 = ((this.WriteRemoteTableView as RegisterTableView).DataContext as RegisterTableViewModel)
                            .GetDeviceResult(ref writeRemote);
                    }
                    else
                    {
                        readRemote = this.EIPData.ShowInput;
                        writeRemote = this.EIPData.ShowOutput;
                    }
                }
            }
            else if (this.EIPData.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
            {
                // In parameter mode the remote views are ParameterTableView, and their edited
                // parameter lists replace the row's lists.
                ObservableCollection<Parameter> readParaDataList = null;
                ObservableCollection<Parameter> writeParaDataList = null;

                var readPara = (this.ReadRemoteTableView as ParameterTableView).DataContext as ParameterTableViewModel;
                readPara.GetParameterSettingResult(ref readParaDataList);
                this.EIPData.ReadParaDataList = readParaDataList;

                var writePara = (this.WriteRemoteTableView as ParameterTableView).DataContext as ParameterTableViewModel;
                writePara.GetParameterSettingResult(ref writeParaDataList);
                this.EIPData.WriteParaDataList = writeParaDataList;

                // The selected parameter names are copied only when the row already has a selected
                // parameter. The remote strings then use those names, falling back to ShowInput or
                // ShowOutput when the row has none.
                if (this.EIPData.ReadSelectParameter != null)
                {
                    this.EIPData.ReadSelectParameter.CfgName = readPara.SelectParameter.CfgName;
                }

                if (this.EIPData.WriteSelectParameter != null)
                {
                    this.EIPData.WriteSelectParameter.CfgName = writePara.SelectParameter.CfgName;
                }

                readRemote = this.EIPData.ReadSelectParameter?.CfgName ?? this.EIPData.ShowInput;
                writeRemote = this.EIPData.WriteSelectParameter?.CfgName ?? this.EIPData.ShowOutput;
            }
            else
            {
                readRemote = this.EIPData.ShowInput;
                writeRemote = this.EIPData.ShowOutput;
            }

            // All four strings are written back even when some GetDeviceResult calls report
            // failure.
            this.EIPData.ReadLocalReg = readLocalStr;
            this.EIPData.WriteLocalReg = writeLocalStr;
            this.EIPData.ReadRemoteReg = readRemote;
            this.EIPData.WriteRemoteReg = writeRemote;

            return flag1 && flag2 && flag3 && flag4;
        }

        /// <summary>
        /// Clamps TmpConfigureSize into ConfigureSizeValueRange and commits it. With bounds 4 and
        /// 100, for example, 2 becomes 4, 250 becomes 100, and 50 passes unchanged.
        /// </summary>
        internal void SetConfigSize()
        {
            if (this.EIPData.TmpConfigureSize < this.EIPData.ConfigureSizeValueRange.LowerBound)
            {
                this.EIPData.TmpConfigureSize = this.EIPData.ConfigureSizeValueRange.LowerBound;
            }
            else if (this.EIPData.TmpConfigureSize > this.EIPData.ConfigureSizeValueRange.UpperBound)
            {
                this.EIPData.TmpConfigureSize = this.EIPData.ConfigureSizeValueRange.UpperBound;
            }

            this.EIPData.ConfigureSize = this.EIPData.TmpConfigureSize;
        }

        /// <summary>
        /// Operations when configuration finished
        /// </summary>
        internal void OnConfirm()
        {
            // The row is updated from the tables first, so Confirmed handlers receive the edited
            // strings.
            this.UpdateRegInfo();

            // When the set-to-all option is on, the row broadcasts its RPI through its own event.
            if (this.EIPData.IsRpiSetToAll)
            {
                this.EIPData.OnRpiSetToAllEvent(this.EIPData.SelectedRPI);
            }

            // When the timeout set-to-all option is on, the row broadcasts its selected timeout
            // through its own event.
            if (this.EIPData.IsTimeoutSetToAll)
            {
                this.EIPData.OnTimeoutSetToAllEvent(this.EIPData.SelectedTimeOut);
            }
            
            //强制更新当前数据表，并清除字典中的历史记录
            this.EIPData.ConnKeyHasEditedDictionary = new Dictionary<string, PropertyData>();
            // RevertData depends on Backup, so it has to run before this point. Detaching the
            // update handler means the row no longer calls back into this model.
            this.EIPData.Backup = null;
            this.EIPData.UpdateRegTableEvent -= this.EIPData_UpdateRegTableEvent;
            // The sender is the row, whereas Cancel is raised with this model as sender.
            this.Confirmed?.Invoke(this.EIPData, new EventArgs());
        }

        /// <summary>
        /// Operations when configuration cancelled
        /// </summary>
        internal void OnCancel()
        {
            // Only raises Cancel; restoring the row from its backup is done separately by
            // RevertData.
            this.Cancel?.Invoke(this, new EventArgs());
        }

        internal void OnAddColumnCommand()
        {
        }

        /// <summary>
        /// Makes the constructor's backup the live row, attaches the row's own listeners and
        /// returns it. The flag it sets blocks later connection-mode changes. The views and this
        /// model's config listeners are not rebuilt here.
        /// </summary>
        internal object RevertData()
        {
            this.isRevertDataTriggered = true;
            this.EIPData = this.EIPData.Backup;
            this.EIPData.SubscribePropertyChangedEvent(this.EIPData);
            return this.EIPData;
        }

        /// <summary>
        /// Escape cancels and Return confirms. Other keys are ignored, and the event is not marked
        /// handled in either case.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                this.OnConfirm();
            }
        }
        
        /// <summary>
        /// Config listeners exist only in register mode, and a null ConfigDataList is treated as
        /// empty. Calling this twice on the same row attaches the handler twice, so each change is
        /// then handled twice.
        /// </summary>
        public void SubscribePropertyChangedEvent()
        {
            if (this.EIPData.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                IEnumerable<Configure> configDataList = this.EIPData.ConfigDataList;

                foreach (var config in configDataList ?? Enumerable.Empty<Configure>())
                {
                    config.PropertyChanged += this.ConfigData_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Mirrors SubscribePropertyChangedEvent. Because it checks the row's current DisplayMode,
        /// it detaches nothing if the row is no longer in register mode.
        /// </summary>
        public void UnsubscribePropertyChangedEvent()
        {
            if (this.EIPData.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                IEnumerable<Configure> configDataList = this.EIPData.ConfigDataList;

                foreach (var config in configDataList ?? Enumerable.Empty<Configure>())
                {
                    config.PropertyChanged -= this.ConfigData_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Writes an address chosen in a remote register table into the device index configuration
        /// for reading or writing. Any value other than Read is treated as Write, and nothing
        /// happens outside register mode or when no matching configuration exists.
        /// </summary>
        public void SlaveAddressChanged(RWAttribute rw, string curAddress)
        {
            if (this.EIPData.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                if (rw == RWAttribute.Read)
                {
                    var inputIndex = this.EIPData.FindDeviceIndexForPlc(RWAttribute.Read);
                    if (inputIndex != null)
                    {
                        inputIndex.CfgValue = curAddress;
                    }
                }
                else
                {
                    var outputIndex = this.EIPData.FindDeviceIndexForPlc(RWAttribute.Write);
                    if (outputIndex != null)
                    {
                        outputIndex.CfgValue = curAddress;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the register chosen in the table to a device type with GetSlaveDev and stores
        /// its text in the matching type configuration. The same rules as SlaveAddressChanged apply
        /// for the mode and for missing configurations.
        /// </summary>
        public void SlaveRegisterChanged(RWAttribute rw, string curRegister)
        {
            if (this.EIPData.DisplayMode == DisplayModeEnum.REGISTER_MODE)
            {
                if (rw == RWAttribute.Read)
                {
                    var inputType = this.EIPData.FindDeviceTypeForPlc(RWAttribute.Read);
                    if (inputType != null)
                    {
                        inputType.CfgValue = this.EIPData.GetSlaveDev(RWAttribute.Read, curRegister).ToString();
                    }
                }
                else
                {
                    var outputType = this.EIPData.FindDeviceTypeForPlc(RWAttribute.Write);
                    if (outputType != null)
                    {
                        outputType.CfgValue = this.EIPData.GetSlaveDev(RWAttribute.Write, curRegister).ToString();
                    }
                }
            }
        }
    }
}
