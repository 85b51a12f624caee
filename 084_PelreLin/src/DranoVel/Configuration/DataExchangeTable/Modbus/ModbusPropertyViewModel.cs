/*
 * Backs a dialog that edits one Modbus data-exchange table row. The constructor copies the row's
 * lengths, length choices, range titles and data types into bindable properties, opens an edit
 * session on the row and strips the hex text format from its remote register strings. When a
 * selected read or write data type changes, the matching local and remote register table view
 * models are rebuilt. A local table can in turn switch the data type through
 * ChangeSelectedDataType. OnConfirm runs the sync read/write checks, the text format checks and
 * the slave address range checks, writes every edited value back to the row and raises Confirmed;
 * OnCancel rolls the row back, reapplies the hex format and raises Cancel.
 */
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// ModbusPropertyViewModel 的摘要描述
    /// </summary>
    public class ModbusPropertyViewModel : ViewModelBase, IRegisterTableData
    {
        /// <summary>
        /// Occurs when [confirmed].
        /// </summary>
        public event EventHandler Confirmed;

        /// <summary>
        /// Occurs when [cancel].
        /// </summary>
        public event EventHandler Cancel;

        /// <summary>
        /// 當站號被設定時的事件
        /// </summary>
        public event Action<RWAttribute, string> SettingSlaveAddressEvent;

        /// <summary>
        /// 當讀/寫暫存器的地址被設定時的事件
        /// </summary>
        public event Action<RWAttribute, string> SettingSlaveRegisterEvent;

        /// <summary>
        /// The data ex TBL row information
        /// </summary>
        private ICommonData dataExTblRowInfo;

        /// <summary>
        /// The confirm command
        /// </summary>
        private ICommand confirmCommand;

        /// <summary>
        /// The cancel command
        /// </summary>
        private ICommand cancelCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusPropertyViewModel"/> class.
        /// </summary>
        public ModbusPropertyViewModel(ICommonData dataExTblRowInfo)
        {
            // Kept for the whole dialog: every check and the final commit read from and write to
            // this row. The hex conversions below dereference the ModbusData cast, so a row of any
            // other type makes the constructor throw a NullReferenceException.
            this.dataExTblRowInfo = dataExTblRowInfo;

            // Seeds the bound length from the row. Within this class the row's ReadLength is
            // written again only in OnConfirm, so length edits stay in this view model until then.
            this.ReadLength = dataExTblRowInfo.ReadLength;
            this.ReadLengthList = dataExTblRowInfo.ReadLengthList;
            // The localized quantity label followed by the row's allowed range text.
            // SetReadRegDefaultConfig rebuilds it after a data type change, because the range
            // shown is read from the row at that moment.
            this.ReadLengthTitle = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_QUANTITY") + " " + dataExTblRowInfo.ReadLengthValueRange.ShowValueRangeStyle1();
            // Assigned before the PropertyChanged handler is attached below, so this does not run
            // SetReadRegDefaultConfig and no register table view model is built here.
            this.SelectedReadDataType = dataExTblRowInfo.SelectedReadDataType;

            // Same seeding as the read side, for the write length, its choices, range title and
            // data type.
            this.WriteLength = dataExTblRowInfo.WriteLength;
            this.WriteLengthList = dataExTblRowInfo.WriteLengthList;
            this.WriteLengthTitle = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_QUANTITY") + " " + dataExTblRowInfo.WriteLengthValueRange.ShowValueRangeStyle1();
            this.SelectedWriteDataType = dataExTblRowInfo.SelectedWriteDataType;

            // The 1-6000 ms text matches the inclusive bounds that CheckUpdateCycleTextFormat
            // enforces on confirm.
            this.UpdateCycleTitle = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_THE_SHORTEST_UPDATE_CYCLE") + "(1-6000ms)";
            // The 1-6000 ms text matches the bounds that CheckConnectionTimeoutTextFormat
            // enforces.
            this.ConnectionTimeoutTitle = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_CONNECTION_TIMEOUT") + "(1-6000ms)";
            // Opens the edit session that OnCancel ends with CancelEdit.
            this.dataExTblRowInfo.BeginEdit();
            // Remote register strings are edited without their hex text format. OnConfirm restores
            // the format with GetHexTextFormatConverter, and OnCancel restores it with
            // ToHexTextFormatConverter.
            dataExTblRowInfo.ReadRemoteReg = (dataExTblRowInfo as ModbusData).RemoveHexTextFormatConverter(dataExTblRowInfo.ReadRemoteReg);
            dataExTblRowInfo.WriteRemoteReg = (dataExTblRowInfo as ModbusData).RemoveHexTextFormatConverter(dataExTblRowInfo.WriteRemoteReg);

            // Removing the handler before adding it keeps it attached only once. OnConfirm and
            // OnCancel detach it again.
            this.PropertyChanged -= this.ModbusPropertyViewModel_PropertyChanged;
            this.PropertyChanged += this.ModbusPropertyViewModel_PropertyChanged;
        }

        /// <summary>
        /// 取得 ErrorListManager
        /// </summary>
        /// <value>
        /// ErrorListManager
        /// </value>
        public IErrorListManager ErrorListManager
        {
            get
            {
                // Returns the shared manager from UIFrameworkManager; IsSyncReadWriteFormatError
                // adds its error entries through it.
                return UIFrameworkManager.ErrorListManager;
            }
        }

        /// <summary>
        /// Gets the data ex TBL row information.
        /// </summary>
        /// <value>
        /// The data ex TBL row information.
        /// </value>
        public object DataExTblRowInfo
        {
            get
            {
                // Returns the same row instance the constructor received, typed as object.
                return this.dataExTblRowInfo;
            }
        }

        /// <summary>
        /// Gets or sets the read local register.
        /// </summary>
        /// <value>
        /// The read local register.
        /// </value>
        public object ReadLocalRegisterTableViewModel
        {
            get
            {
                // Within this class it is set only by SetReadRegDefaultConfig, to a
                // RegisterTableViewModel. OnConfirm casts it back to that type and calls
                // GetDeviceResult on it.
                return this.GetProperty(() => this.ReadLocalRegisterTableViewModel);
            }

            set
            {
                this.SetProperty(() => this.ReadLocalRegisterTableViewModel, value);
            }
        }

        /// <summary>
        /// Gets or sets the read remote register.
        /// </summary>
        /// <value>
        /// The read remote register.
        /// </value>
        public object ReadRemoteRegisterTableViewModel
        {
            get
            {
                // Holds a RegisterTableViewModel for IndustryMaintenanceData slaves and a
                // StandardModbusReferenceViewModel for other Modbus rows. OnConfirm picks the cast
                // with the same product class test.
                return this.GetProperty(() => this.ReadRemoteRegisterTableViewModel);
            }

            set
            {
                this.SetProperty(() => this.ReadRemoteRegisterTableViewModel, value);
            }
        }

        /// <summary>
        /// Gets or sets the write local register.
        /// </summary>
        /// <value>
        /// The write local register.
        /// </value>
        public object WriteLocalRegisterTableViewModel
        {
            get
            {
                // Within this class it is set only by SetWriteRegDefaultConfig, to a
                // RegisterTableViewModel that OnConfirm reads back.
                return this.GetProperty(() => this.WriteLocalRegisterTableViewModel);
            }

            set
            {
                this.SetProperty(() => this.WriteLocalRegisterTableViewModel, value);
            }
        }

        /// <summary>
        /// Gets or sets the write remote register.
        /// </summary>
        /// <value>
        /// The write remote register.
        /// </value>
        public object WriteRemoteRegisterTableViewModel
        {
            get
            {
                // Holds the same two possible types as the read remote table.
                // IsSyncReadWriteFormatError also casts it to StandardModbusReferenceViewModel to
                // learn the chosen write type.
                return this.GetProperty(() => this.WriteRemoteRegisterTableViewModel);
            }

            set
            {
                this.SetProperty(() => this.WriteRemoteRegisterTableViewModel, value);
            }
        }

        /// <summary>
        /// Gets or sets the update cycle title.
        /// </summary>
        /// <value>
        /// The update cycle title.
        /// </value>
        public string UpdateCycleTitle
        {
            get
            {
                return this.GetProperty(() => this.UpdateCycleTitle);
            }

            set
            {
                this.SetProperty(() => this.UpdateCycleTitle, value);
            }
        }

        /// <summary>
        /// Set once in the constructor from the localized label and the fixed 1-6000 ms range.
        /// </summary>
        public string ConnectionTimeoutTitle
        {
            get
            {
                return this.GetProperty(() => this.ConnectionTimeoutTitle);
            }

            set
            {
                this.SetProperty(() => this.ConnectionTimeoutTitle, value);
            }
        }

        /// <summary>
        /// Gets or sets the title of the read length.
        /// </summary>
        /// <value>
        /// The title of the read length.
        /// </value>
        public string ReadLengthTitle
        {
            get
            {
                return this.GetProperty(() => this.ReadLengthTitle);
            }

            set
            {
                this.SetProperty(() => this.ReadLengthTitle, value);
            }
        }

        /// <summary>
        /// Unsigned, so a length check for "&lt;= 0" only catches 0. It is copied to the row in
        /// OnConfirm once every check passes.
        /// </summary>
        public uint ReadLength
        {
            get
            {
                return this.GetProperty(() => this.ReadLength);
            }

            set
            {
                this.SetProperty(() => this.ReadLength, value);
            }
        }

        /// <summary>
        /// Gets or sets the title of the write length.
        /// </summary>
        /// <value>
        /// The title of the write length.
        /// </value>
        public string WriteLengthTitle
        {
            get
            {
                return this.GetProperty(() => this.WriteLengthTitle);
            }

            set
            {
                this.SetProperty(() => this.WriteLengthTitle, value);
            }
        }

        /// <summary>
        /// Unsigned like ReadLength. SlaveRegisterChanged raises a change notice for it after the
        /// write range is recomputed.
        /// </summary>
        public uint WriteLength
        {
            get
            {
                return this.GetProperty(() => this.WriteLength);
            }

            set
            {
                this.SetProperty(() => this.WriteLength, value);
            }
        }

        /// <summary>
        /// Gets or sets the read length list.
        /// </summary>
        /// <value>
        /// The read length list.
        /// </value>
        public ObservableCollection<string> ReadLengthList
        {
            get
            {
                // Passed to the local read RegisterTableViewModel each time it is rebuilt.
                return this.GetProperty(() => this.ReadLengthList);
            }

            set
            {
                this.SetProperty(() => this.ReadLengthList, value);
            }
        }

        /// <summary>
        /// Gets or sets the write length list.
        /// </summary>
        /// <value>
        /// The write length list.
        /// </value>
        public ObservableCollection<string> WriteLengthList
        {
            get
            {
                // Passed to the local write RegisterTableViewModel each time it is rebuilt.
                return this.GetProperty(() => this.WriteLengthList);
            }

            set
            {
                this.SetProperty(() => this.WriteLengthList, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected read data type.
        /// </summary>
        /// <value>
        /// The selected read data type.
        /// </value>
        public string SelectedReadDataType
        {
            get
            {
                // Holds an enum name as text. Each change reaches
                // ModbusPropertyViewModel_PropertyChanged, which rebuilds the read register
                // tables.
                return this.GetProperty(() => this.SelectedReadDataType);
            }

            set
            {
                this.SetProperty(() => this.SelectedReadDataType, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected write data type.
        /// </summary>
        /// <value>
        /// The selected write data type.
        /// </value>
        public string SelectedWriteDataType
        {
            get
            {
                // Holds an enum name as text. Each change rebuilds the write register tables
                // through the property change handler.
                return this.GetProperty(() => this.SelectedWriteDataType);
            }

            set
            {
                this.SetProperty(() => this.SelectedWriteDataType, value);
            }
        }

        /// <summary>
        /// Gets the confirm command.
        /// </summary>
        /// <value>
        /// The confirm command.
        /// </value>
        public ICommand ConfirmCommand
        {
            get
            {
                // Created on first access and then reused, so every read of the property returns
                // the same command.
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm));
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand
        {
            get
            {
                // Lazily created and reused the same way as ConfirmCommand.
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel));
            }
        }

        /// <summary>
        /// Modbusps the view model_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void ModbusPropertyViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two data type properties act here. Changes to lengths, titles or table view
            // models, including those raised while tables are rebuilt, fall through the switch.
            switch (e.PropertyName)
            {
                case "SelectedReadDataType":
                    {
                        this.SetReadRegDefaultConfig();
                        break;
                    }

                case "SelectedWriteDataType":
                    {
                        this.SetWriteRegDefaultConfig();
                        break;
                    }
            }
        }

        /// <summary>檢查Sync Read/Write時Read Register Address和Write Register Address是否為字格式	
        /// Determines whether [is sync read write format error].
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is sync read write format error]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSyncReadWriteFormatError()
        {
            // Only a row flagged IsSyncReadWrite is checked. For any other row the method returns
            // false at once and OnConfirm goes on.
            bool isInvalid = false;
            if ((this.dataExTblRowInfo as ModbusData).IsSyncReadWrite)
            {
                bool isSyncReadWriteFormatError = false;
                // Both types are parsed from the selected text; see GetSelectedReadDataType for
                // what an unset or unparsable value turns into.
                Type rType = this.GetSelectedReadDataType();
                Type wType = this.GetSelectedWriteDataType();

                // Sync read/write needs WORD on both sides. Any other pair, DWORD included, goes
                // to the error branch below.
                if (rType == Type.WORD && wType == Type.WORD)
                {
                    //若勾選Sync Read/Write, 當IDM類型為Standard Modbus && 設定模式為Single Register_Hex(只支援Read) 需顯示警告訊息
                    if (this.dataExTblRowInfo.SlaveProductClass != ProductClassCode.IndustryMaintenanceData && this.dataExTblRowInfo as ModbusData != null)
                    {
                        string error = string.Empty;
                        StandardModbus modbusType = StandardModbus.INVAILD;
                        (WriteRemoteRegisterTableViewModel as StandardModbusReferenceViewModel).GetDeviceResult(ref error, ref modbusType);
                        // Only the write side's Standard Modbus type is queried. A write set to
                        // Single Register Hex is rejected under sync read/write.
                        if (modbusType == StandardModbus.MODBUS_Single_Register_Hex)
                        {
                            string modbusName = StandardModbusDescription.GetDescription(StandardModbus.MODBUS_Single_Register_Hex, RWAttribute.Write);
                            string info = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_SINGLE_REGISTER_CANNOT_BE_SELECTED"), modbusName);
                            string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            // The location falls back to an empty string when the row or its
                            // master device information is null.
                            string location = this.dataExTblRowInfo?.GetMasterDeviceInformation()?.DeviceName ?? string.Empty;
                            // Each failed check adds its own error list entry and shows the list.
                            // The later checks still run, so one confirm can report several
                            // problems.
                            this.ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Normal, info, title, location, string.Empty);
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ErrorList);
                            isSyncReadWriteFormatError = true;
                        }
                    }
                }
                else //Read/Write 格式都要是Word type
                {
                    string info = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_MSG_READ_AND_WRITE_MUST_BE_WORD_TYPE");
                    string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string location = this.dataExTblRowInfo?.GetMasterDeviceInformation()?.DeviceName ?? string.Empty;
                    this.ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Normal, info, title, location, string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ErrorList);
                    isSyncReadWriteFormatError = true;
                }

                // Runs whatever the type result was, so a WORD/WORD pair with a zero read length
                // still fails.
                if (this.ReadLength <= 0)
                {
                    string info = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_MSG_READ_LENGTH_MUST_BE_BIGGER_THAN_0");
                    string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string location = this.dataExTblRowInfo?.GetMasterDeviceInformation()?.DeviceName ?? string.Empty;
                    this.ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Normal, info, title, location, string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ErrorList);
                    isSyncReadWriteFormatError = true;
                }

                // A zero write length is reported as a separate entry.
                if (this.WriteLength <= 0)
                {
                    string info = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_MSG_WRITE_LENGTH_MUST_BE_BIGGER_THAN_0");
                    string title = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string location = this.dataExTblRowInfo?.GetMasterDeviceInformation()?.DeviceName ?? string.Empty;
                    this.ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Normal, info, title, location, string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ErrorList);
                    isSyncReadWriteFormatError = true;
                }

                // Turns the per-check flag into the return value; a single failure makes the whole
                // check invalid.
                if (isSyncReadWriteFormatError)
                {
                    isInvalid = true;
                }
            }

            return isInvalid;
        }

        /// <summary>
        /// Sets the read reg default configuration.
        /// </summary>
        private void SetReadRegDefaultConfig()
        {
            // Writes the canonical enum name back to the row. Because parsing ignores case, text
            // such as "word" is stored as "WORD".
            Type rType = this.GetSelectedReadDataType();
            this.dataExTblRowInfo.SelectedReadDataType = Enum.GetName(typeof(Type), rType);

            // Without register tables only the type name is stored. The table view models and the
            // title keep their previous values.
            if (this.dataExTblRowInfo.RegisterTables != null)
            {
                string reg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_LOCAL_START_ADDRESS");
                string ddfName = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_REMOTE_START_ADDRESS");
                Type tmpRType = rType;
                // The local side is built as WORD when DWORD is selected, while the remote side
                // below keeps the original type. For example, DWORD gives a WORD local table and a
                // DWORD remote table.
                if (tmpRType == Type.DWORD)
                {
                    tmpRType = Type.WORD;
                }

                // The default start address is the first local register of the mapped type.
                string rLocalRegReg = this.dataExTblRowInfo.RegisterTables.ReadLocalFirstReg(tmpRType);

                this.ReadLocalRegisterTableViewModel = null;
                // The local table gets ChangeSelectedDataType as a callback along with the read
                // length choices. Selecting a local address can therefore switch the data type,
                // which re-enters this method through the property change handler.
                this.ReadLocalRegisterTableViewModel = new RegisterTableViewModel(this.dataExTblRowInfo.RegisterTables.ReadLocalRegTableList, tmpRType, rLocalRegReg, reg, true, RWAttribute.Read, this.ChangeSelectedDataType, this.ReadLengthList);

                // Uses the unmapped type, so DWORD is kept for the remote start address.
                string rRemoteReg = this.dataExTblRowInfo.RegisterTables.ReadRemoteFirstReg(rType);
                // << Issue-951: [Modbus] [ProductClass=0 or 2]controller type=ES/EX/EH/SV時，在DIALink Reading Requirement -> Modbus Reference中Type不支援Single_Register_Hex
                if (this.dataExTblRowInfo.SlaveProductClass == ProductClassCode.IndustryMaintenanceData)
                {
                    // IndustryMaintenanceData slaves get a plain register table for the remote
                    // side.
                    this.ReadRemoteRegisterTableViewModel = null;
                    this.ReadRemoteRegisterTableViewModel = new RegisterTableViewModel(this.dataExTblRowInfo.RegisterTables.ReadRemoteRegTableList, rType, rRemoteReg, ddfName, true, RWAttribute.Read);
                    // Raised so that views re-read ReadLength against the new remote table.
                    this.RaisePropertyChanged("ReadLength");
                }
                else if (this.dataExTblRowInfo as ModbusData != null)
                {
                    StandardModbus modbusType = (this.dataExTblRowInfo as ModbusData).StandardModbusRegReadType;
                    // Seeded with the row's stored Standard Modbus read type, with this instance
                    // passed in as its IRegisterTableData.
                    this.ReadRemoteRegisterTableViewModel = new StandardModbusReferenceViewModel(this.dataExTblRowInfo.RegisterTables.ReadRemoteRegTableList, rType, rRemoteReg, modbusType, ddfName, RWAttribute.Read, this);
                    this.RaisePropertyChanged("ReadLength");
                }

                // Rebuilt last, so the title shows the row's range after the tables have been
                // replaced.
                this.ReadLengthTitle = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_QUANTITY") + " " + this.dataExTblRowInfo.ReadLengthValueRange.ShowValueRangeStyle1();
            }
        }

        /// <summary>
        /// Sets the write reg default configuration.
        /// </summary>
        private void SetWriteRegDefaultConfig()
        {
            Type wType = this.GetSelectedWriteDataType();
            // Same steps as SetReadRegDefaultConfig, applied to the write side.
            this.dataExTblRowInfo.SelectedWriteDataType = Enum.GetName(typeof(Type), wType);

            if (this.dataExTblRowInfo.RegisterTables != null)
            {
                string reg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_LOCAL_START_ADDRESS");
                string ddfName = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_REMOTE_START_ADDRESS");
                Type tmpwType = wType;
                // DWORD becomes WORD for the local write table only; the remote write table keeps
                // DWORD.
                if (tmpwType == Type.DWORD)
                {
                    tmpwType = Type.WORD;
                }

                string wLocalRegReg = this.dataExTblRowInfo.RegisterTables.WriteLocalFirstReg(tmpwType);
                this.WriteLocalRegisterTableViewModel = null;
                // The local write table gets the same type-switch callback and the write length
                // choices.
                this.WriteLocalRegisterTableViewModel = new RegisterTableViewModel(this.dataExTblRowInfo.RegisterTables.WriteLocalRegTableList, tmpwType, wLocalRegReg, reg, true, RWAttribute.Write, this.ChangeSelectedDataType, this.WriteLengthList);

                string wRemoteReg = this.dataExTblRowInfo.RegisterTables.WriteRemoteFirstReg(wType);
                // << Issue-951: [Modbus] [ProductClass=0 or 2]controller type=ES/EX/EH/SV時，在DIALink Reading Requirement -> Modbus Reference中Type不支援Single_Register_Hex
                if (this.dataExTblRowInfo.SlaveProductClass == ProductClassCode.IndustryMaintenanceData)
                {
                    this.WriteRemoteRegisterTableViewModel = null;
                    // Plain register table for IndustryMaintenanceData slaves.
                    this.WriteRemoteRegisterTableViewModel = new RegisterTableViewModel(this.dataExTblRowInfo.RegisterTables.WriteRemoteRegTableList, wType, wRemoteReg, ddfName, true, RWAttribute.Write);
                    this.RaisePropertyChanged("WriteLength");
                }
                else if (this.dataExTblRowInfo as ModbusData != null)
                {
                    StandardModbus modbusType = (this.dataExTblRowInfo as ModbusData).StandardModbusRegWriteType;
                    // Seeded with the row's stored Standard Modbus write type.
                    // SlaveRegisterChanged receives later type changes from this table.
                    this.WriteRemoteRegisterTableViewModel = new StandardModbusReferenceViewModel(this.dataExTblRowInfo.RegisterTables.WriteRemoteRegTableList, wType, wRemoteReg, modbusType, ddfName, RWAttribute.Write, this);
                    this.RaisePropertyChanged("WriteLength");
                }

                // Refreshed after the tables are replaced, so it reflects the row's current write
                // range.
                this.WriteLengthTitle = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_QUANTITY") + " " + this.dataExTblRowInfo.WriteLengthValueRange.ShowValueRangeStyle1();
            }
        }

        /// <summary>
        /// Changes the selected data type to the type of the given local address.
        /// </summary>
        /// <param name="adressLocation">The adress location.</param>
        /// <param name="rw">讀/寫</param>
        public void ChangeSelectedDataType(string adressLocation, RWAttribute rw)
        {
            // Called back by a local RegisterTableViewModel with a device name and a direction.
            // Any other RWAttribute value changes nothing.
            if (rw == RWAttribute.Read)
            {
                // A name that occurs more than once in the local list is ambiguous, so the data
                // type is left as it is.
                if (this.dataExTblRowInfo.RegisterTables.ReadLocalRegTableList.FindAll(o => o.DeviceName == adressLocation).Count > 1)
                {
                    return;
                }

                // With no match nothing is set. With one match, the register's type text becomes
                // SelectedReadDataType, which runs SetReadRegDefaultConfig and replaces both read
                // table view models.
                foreach (RegisterUnit regUnit in this.dataExTblRowInfo.RegisterTables.ReadLocalRegTableList)
                {
                    if (regUnit.DeviceName == adressLocation)
                    {
                        this.SelectedReadDataType = regUnit.Type.ToString();
                    }
                }
            }
            else if (rw == RWAttribute.Write)
            {
                // The same ambiguity rule applies to the write local list.
                if (this.dataExTblRowInfo.RegisterTables.WriteLocalRegTableList.FindAll(o => o.DeviceName == adressLocation).Count > 1)
                {
                    return;
                }

                // A single match sets SelectedWriteDataType and rebuilds the write tables through
                // the property change handler.
                foreach (RegisterUnit regUnit in this.dataExTblRowInfo.RegisterTables.WriteLocalRegTableList)
                {
                    if (regUnit.DeviceName == adressLocation)
                    {
                        this.SelectedWriteDataType = regUnit.Type.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the selected read data type.
        /// </summary>
        private Type GetSelectedReadDataType()
        {
            // Text is returned only when nothing is selected.
            Type type = Type.Text;

            if (this.SelectedReadDataType != null)
            {
                // Parsing ignores case. When it fails, TryParse sets type to the enum's default
                // value rather than leaving Text.
                Enum.TryParse<Type>(this.SelectedReadDataType, true, out type);
            }

            return type;
        }

        /// <summary>
        /// Gets the selected write data type.
        /// </summary>
        private Type GetSelectedWriteDataType()
        {
            // Mirrors GetSelectedReadDataType for the write selection.
            Type type = Type.Text;

            if (this.SelectedWriteDataType != null)
            {
                Enum.TryParse<Type>(this.SelectedWriteDataType, true, out type);
            }

            return type;
        }

        /// <summary>
        /// Raises the <see cref="E:Confirm" /> event.
        /// </summary>
        internal void OnConfirm()
        {
            // All four flags start false and stay false unless the matching table view model
            // reports a valid result.
            bool isReadDeviceAddressFormatOK = false;
            bool isWriteDeviceAddressFormatOK = false;
            bool isReadLocalFormatOK = false;
            bool isWriteLocalFormatOK = false;

            // A sync read/write error stops confirm before anything is propagated or written back.
            // Its messages are already in the error list.
            if (this.IsSyncReadWriteFormatError())
            {
                return;
            }

            // Propagating the update cycle and timeout to all rows happens here, before the field
            // checks below, so it runs even when a later check stops the confirm.
            if (this.dataExTblRowInfo is ModbusTcpData)
            {
                ModbusTcpData tmpMD = this.dataExTblRowInfo as ModbusTcpData;
                if (tmpMD.IsCycleSetToAll)
                {
                    uint cycle;
                    // The cycle is passed on only if it parses as an unsigned number. The timeout
                    // is passed on as text without parsing.
                    if (uint.TryParse(tmpMD.UpdateCycle, out cycle))
                    {
                        tmpMD.OnCycleSetToAllEvent(cycle);
                    }
                }

                if (tmpMD.IsTimeoutSetToAll)
                {
                    tmpMD.OnTimeoutSetToAllEvent(tmpMD.ConnectionTimeout);
                }
            }
            else if (this.dataExTblRowInfo is ModbusData)
            {
                // Rows that are ModbusData but not ModbusTcpData take the same propagation steps.
                ModbusData tmpMDRs485 = this.dataExTblRowInfo as ModbusData;
                if (tmpMDRs485.IsCycleSetToAll)
                {
                    uint cycle;
                    if (uint.TryParse(tmpMDRs485.UpdateCycle, out cycle))
                    {
                        tmpMDRs485.OnCycleSetToAllEvent(cycle);
                    }
                }

                if (tmpMDRs485.IsTimeoutSetToAll)
                {
                    tmpMDRs485.OnTimeoutSetToAllEvent(tmpMDRs485.ConnectionTimeout);
                }
            }

            // 取得本地讀寫值
            string strReadLocalReg = string.Empty;
            string strWriteLocalReg = string.Empty;

            // GetDeviceResult fills the address text through ref and returns whether its format is
            // valid. Both local tables are dereferenced unconditionally, so they must have been
            // built before confirm runs.
            isReadLocalFormatOK = (this.ReadLocalRegisterTableViewModel as RegisterTableViewModel).GetDeviceResult(ref strReadLocalReg);
            isWriteLocalFormatOK = (this.WriteLocalRegisterTableViewModel as RegisterTableViewModel).GetDeviceResult(ref strWriteLocalReg);

            // 取得遠端讀寫值
            string strReadRemoteReg = string.Empty;
            string strWriteRemoteReg = string.Empty;
            // INVAILD stays in place for IndustryMaintenanceData slaves, whose remote tables
            // report no Standard Modbus type.
            StandardModbus readType = StandardModbus.INVAILD;
            StandardModbus writeType = StandardModbus.INVAILD;

            //ModbusTcp和ModbusRS485
            if (this.dataExTblRowInfo.SlaveProductClass == ProductClassCode.IndustryMaintenanceData)
            {
                // For these slaves the remote tables are plain RegisterTableViewModel instances,
                // matching how they were built.
                isReadDeviceAddressFormatOK = (this.ReadRemoteRegisterTableViewModel as RegisterTableViewModel).GetDeviceResult(ref strReadRemoteReg);
                isWriteDeviceAddressFormatOK = (this.WriteRemoteRegisterTableViewModel as RegisterTableViewModel).GetDeviceResult(ref strWriteRemoteReg);
            }
            else if (this.dataExTblRowInfo as ModbusData != null)
            {
                // Other Modbus rows also return the chosen Standard Modbus type for each
                // direction. These types are later stored on the row and passed to the range
                // checks.
                isReadDeviceAddressFormatOK = (this.ReadRemoteRegisterTableViewModel as StandardModbusReferenceViewModel).GetDeviceResult(ref strReadRemoteReg, ref readType);
                isWriteDeviceAddressFormatOK = (this.WriteRemoteRegisterTableViewModel as StandardModbusReferenceViewModel).GetDeviceResult(ref strWriteRemoteReg, ref writeType);
            }

            // Shared by every check below. A passing cycle or timeout check resets it to null, and
            // a failing check may leave its message in it.
            string errorContent = string.Empty;

            // The && chain stops at the first failure, so a bad update cycle leaves the timeout
            // and length checks unrun. The length checks convert the unsigned lengths to text, so
            // that text always parses.
            if (this.CheckUpdateCycleTextFormat((this.dataExTblRowInfo as ModbusData).UpdateCycle, ref errorContent) &&
                this.CheckConnectionTimeoutTextFormat((this.dataExTblRowInfo as ModbusData).ConnectionTimeout, ref errorContent) &&
                this.CheckReadLengthTextFormat(this.ReadLength.ToString(), ref errorContent) &&
                this.CheckWriteLengthTextFormat(this.WriteLength.ToString(), ref errorContent) &&
                isReadDeviceAddressFormatOK && isWriteDeviceAddressFormatOK && isReadLocalFormatOK && isWriteLocalFormatOK)
            {
                // Range checks run only after every format check has passed, read before write.
                // Each uses that side's remote address, length and Standard Modbus type.
                if (this.dataExTblRowInfo.CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Read, strReadRemoteReg, this.ReadLength.ToString(), readType, ref errorContent, true))
                {
                    if (this.dataExTblRowInfo.CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Write, strWriteRemoteReg, this.WriteLength.ToString(), writeType, ref errorContent, true))
                    {
                        // IsNeedUpdate is set while the fields below are written back and cleared
                        // after the last one is stored.
                        this.dataExTblRowInfo.IsNeedUpdate = true;
                        this.dataExTblRowInfo.ReadLength = this.ReadLength;
                        this.dataExTblRowInfo.WriteLength = this.WriteLength;
                        // The selected type text is stored as it stands in the view model.
                        this.dataExTblRowInfo.SelectedReadDataType = this.SelectedReadDataType;
                        this.dataExTblRowInfo.SelectedWriteDataType = this.SelectedWriteDataType;

                        // << Issue-951: [Modbus] [ProductClass=0 or 2]controller type=ES/EX/EH/SV時，在DIALink Reading Requirement -> Modbus Reference中Type不支援Single_Register_Hex
                        if (this.dataExTblRowInfo.SlaveProductClass != ProductClassCode.IndustryMaintenanceData && this.dataExTblRowInfo as ModbusData != null)					   
                        {
                            (this.dataExTblRowInfo as ModbusData).StandardModbusRegReadType = readType;
                            (this.dataExTblRowInfo as ModbusData).StandardModbusRegWriteType = writeType;
                        }

                        // Local addresses are stored exactly as the local tables returned them.
                        this.dataExTblRowInfo.ReadLocalReg = strReadLocalReg;
                        this.dataExTblRowInfo.WriteLocalReg = strWriteLocalReg;

                        // newValue is reused by ref for the write side, so that call receives the
                        // read result as its starting value.
                        string newValue = string.Empty;
                        (this.dataExTblRowInfo as ModbusData).GetHexTextFormatConverter(RWAttribute.Read, strReadRemoteReg, ref newValue);
                        // Remote addresses are stored in hex text format again, reversing the
                        // stripping done in the constructor.
                        this.dataExTblRowInfo.ReadRemoteReg = newValue;
                        (this.dataExTblRowInfo as ModbusData).GetHexTextFormatConverter(RWAttribute.Write, strWriteRemoteReg, ref newValue);
                        this.dataExTblRowInfo.WriteRemoteReg = newValue;
                        this.dataExTblRowInfo.IsNeedUpdate = false;

                        // Detached before Confirmed is raised, so later data type changes no
                        // longer rebuild the tables.
                        this.PropertyChanged -= this.ModbusPropertyViewModel_PropertyChanged;

                        // Reached only when every check above passed; any failure returns without
                        // raising an event.
                        this.Confirmed?.Invoke(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Cancel" /> event.
        /// </summary>
        internal void OnCancel()
        {
            // Rolls back the edit session opened in the constructor. The hex text format is then
            // reapplied to the restored remote addresses.
            this.dataExTblRowInfo.CancelEdit();
            (this.dataExTblRowInfo as ModbusData).ToHexTextFormatConverter(RWAttribute.Read, this.dataExTblRowInfo.ReadRemoteReg, true);
            (this.dataExTblRowInfo as ModbusData).ToHexTextFormatConverter(RWAttribute.Write, this.dataExTblRowInfo.WriteRemoteReg, true);
            // Detached as in OnConfirm, so the instance stops reacting to data type changes once
            // the dialog is cancelled.
            this.PropertyChanged -= this.ModbusPropertyViewModel_PropertyChanged;

            this.Cancel?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Checks the update cycle text format.
        /// </summary>
        /// <param name="curValue">The current value.</param>
        /// <param name="errorContent">Content of the error.</param>
        /// <returns>Whether or not Update Cycle is format ok</returns>
        internal bool CheckUpdateCycleTextFormat(string curValue, ref string errorContent)
        {
            // The bounds are 1 to 6000 inclusive, the same range shown in UpdateCycleTitle.
            bool isFormatOK = false;
            int minValue = 1;
            int maxValue = 6000;
            (this.dataExTblRowInfo as ModbusData).UpdateCycle = curValue;
            // The value is written to the row before validation, so an invalid cycle is stored as
            // well. Null or empty text fails.
            if (string.IsNullOrEmpty(curValue))
            {
                return isFormatOK;
            }

            int value;
            // Example: "6000" passes, "0" and "6001" fail the range test, and "12a" fails parsing.
            // On any failure errorContent keeps the value it had.
            if (int.TryParse(curValue, out value))
            {
                if (value < minValue || value > maxValue)
                {
                    return isFormatOK;
                }
            }
            else
            {
                return isFormatOK;
            }

            // errorContent is cleared only on success.
            errorContent = null;
            return true;
        }

        /// <summary>
        /// Checks the connection timeout text format.
        /// </summary>
        /// <param name="curValue">The current value.</param>
        /// <param name="errorContent">Content of the error.</param>
        /// <returns>Is Connection Timeout Format OK</returns>
        internal bool CheckConnectionTimeoutTextFormat(string curValue, ref string errorContent)
        {
            // Same 1 to 6000 inclusive bounds as the update cycle, matching
            // ConnectionTimeoutTitle.
            bool isFormatOK = false;
            int minValue = 1;
            int maxValue = 6000;
            (this.dataExTblRowInfo as ModbusData).ConnectionTimeout = curValue;
            // The timeout text is stored on the row before validation; null or empty text fails.
            if (string.IsNullOrEmpty(curValue))
            {
                return isFormatOK;
            }

            int value;
            // Example: "1" passes, while "0", "6001" or non-numeric text fails and leaves
            // errorContent unchanged.
            if (int.TryParse(curValue, out value))
            {
                if (value < minValue || value > maxValue)
                {
                    return isFormatOK;
                }
            }
            else
            {
                return isFormatOK;
            }

            errorContent = null;
            return true;
        }

        /// <summary>
        /// Checks the read length text format.
        /// </summary>
        /// <param name="curValue">The current value.</param>
        /// <param name="errorContent">Content of the error.</param>
        internal bool CheckReadLengthTextFormat(string curValue, ref string errorContent)
        {
            // Format and range are judged by the row, and the text is then stored as ReadLength
            // whether or not it passed. Convert.ToUInt32 throws on text that is not an unsigned
            // number, but from OnConfirm the text comes from a uint, so it always converts.
            bool isFormatOK = this.dataExTblRowInfo.CheckReadLengthTextFormat(curValue, ref errorContent);
            this.ReadLength = Convert.ToUInt32(curValue);
            return isFormatOK;
        }

        /// <summary>
        /// Checks the write length text format.
        /// </summary>
        /// <param name="curValue">The current value.</param>
        /// <param name="errorContent">Content of the error.</param>
        internal bool CheckWriteLengthTextFormat(string curValue, ref string errorContent)
        {
            // Same as CheckReadLengthTextFormat: the row judges the write length, then the text is
            // stored as WriteLength.
            bool isFormatOK = this.dataExTblRowInfo.CheckWriteLengthTextFormat(curValue, ref errorContent);
            this.WriteLength = Convert.ToUInt32(curValue);
            return isFormatOK;
        }

        /// <summary>
        /// 當站號被設定時的事件，由使用者的控制項ㄧ觸發
        /// </summary>
        /// <param name="rw">讀/寫</param>
        /// <param name="curAddress">當前從站列表</param>
        public void SlaveAddressChanged(RWAttribute rw, string curAddress)
        {
        }

        /// <summary>
        /// 當讀/寫暫存器的地址被設定時的事件，由使用者的控制項ㄧ觸發
        /// </summary>
        /// <param name="rw">讀/寫</param>
        /// <param name="curRegister">當前暫存器</param>
        public void SlaveRegisterChanged(RWAttribute rw, string curRegister)
        {
            StandardModbus modbusType;
            // When the text is not a StandardModbus name, TryParse leaves the enum's default value
            // in modbusType.
            Enum.TryParse<StandardModbus>(curRegister, out modbusType);

            // 只給常數，要檢查使用者輸入的 value 範圍
            if (rw == RWAttribute.Write && modbusType != StandardModbus.INVAILD)
            {
                (this.dataExTblRowInfo as ModbusData).StandardModbusRegWriteType = modbusType;
                (this.dataExTblRowInfo as ModbusData).SetReadWriteLengthValueRange(rw, this.GetSelectedWriteDataType(), modbusType);
                // After a write-side type change, the row's allowed write length range is
                // recomputed, so the title and the WriteLength binding are refreshed. Read-side
                // calls and INVAILD leave everything unchanged.
                this.WriteLengthTitle = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_QUANTITY") + " " + this.dataExTblRowInfo.WriteLengthValueRange.ShowValueRangeStyle1();
                this.RaisePropertyChanged("WriteLength");
            }
        }
    }
}
