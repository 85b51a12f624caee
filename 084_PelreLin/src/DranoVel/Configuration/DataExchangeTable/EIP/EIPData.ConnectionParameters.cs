/*
 * Fills a data-exchange table row's view model either from the generic device settings or from the
 * EDS named by SlaveEdsName, depending on DisplayMode. SetConnectionPathParameter and
 * SetConnectionConfigure set the connection instance values, their ranges and titles, and the
 * configuration rows. They also toggle the matching display and enable flags on
 * EIPTableViewFactory. SetParameterData builds the read or write parameter list, partly through
 * TransferDatasetToParaDataList. Every EDS lookup first maps
 * SelectedConnectionMode.CurConnectionMode back to its key in ConnKeyDictionary, so that mode must
 * be set beforehand. The Find...ForPlc methods pick single rows out of ConfigDataList, and IsVfd
 * classifies an EDS by three numeric identifiers.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPData : CommonData
    {
        /// <summary>
        /// Sets the input, output and configure instance values, their ranges and range titles, and
        /// which instance and port-segment fields are shown or editable. GENERAL_MODE copies values
        /// from GeneralDevice with fixed ranges. Every other mode reads them from the EDS for the
        /// selected connection.
        /// </summary>
        private void SetConnectionPathParameter()
        {
            // The connection path section is shown in every mode; only its individual fields
            // differ below.
            this.EIPTableViewFactory.IsDisplayConnectionPathParameter = true;
            //不論是否使用tag，都開啟全部勾選及編輯
            if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                this.InputInstance = this.GeneralDevice.InputInstance;
                // All three instance fields share the range 0 to 65535, the full span of the
                // ushort values used for them below; the title text is built from that range.
                this.InputInstanceValueRange = new ValueRange(0, 65535);
                this.InputInstanceTitle = this.InputInstanceValueRange.ShowValueRangeStyle1();
                this.EIPTableViewFactory.IsEnableInputInstance = true;
                this.OutputInstance = this.GeneralDevice.OutputInstance;
                this.OutputInstanceValueRange = new ValueRange(0, 65535);
                this.OutputInstanceTitle = this.OutputInstanceValueRange.ShowValueRangeStyle1();
                this.EIPTableViewFactory.IsEnableOutputInstance = true;
                this.ConfigureInstance = this.GeneralDevice.ConfigureInstance;
                this.ConfigureInstanceValueRange = new ValueRange(0, 65535);
                this.ConfigureInstanceTitle = this.ConfigureInstanceValueRange.ShowValueRangeStyle1();
                this.EIPTableViewFactory.IsEnableConfigureInstance = true;

                // With tags on, the instance fields stay enabled but hidden; without tags they are
                // shown.
                if (this.IsTagEnable)
                {
                    this.EIPTableViewFactory.IsDisplayInputInstance = false;
                    this.EIPTableViewFactory.IsDisplayOutputInstance = false;
                    this.EIPTableViewFactory.IsDisplayConfigureInstance = false;
                }
                else
                {
                    this.EIPTableViewFactory.IsDisplayInputInstance = true;
                    this.EIPTableViewFactory.IsDisplayOutputInstance = true;
                    this.EIPTableViewFactory.IsDisplayConfigureInstance = true;
                }

                // Two choices, not a port segment and a port segment. The default selection is
                // found by value rather than position, which gives index 1 with this list order.
                this.PortSegementEnableList = new ObservableCollection<EnumToMultiLanguage<PortSegmentStatus>>()
                {
                    new EnumToMultiLanguage<PortSegmentStatus>(PortSegmentStatus.IsNotPortSegment),
                    new EnumToMultiLanguage<PortSegmentStatus>(PortSegmentStatus.IsPortSegment)
                };
                this.SelectedPortSegementEnableIndex = this.PortSegementEnableList.FindIndex(item => item.Value == PortSegmentStatus.IsPortSegment);
                this.EIPTableViewFactory.IsDisplayPortSegementEnable = true;

                // Port number is limited to 0-255 and link address to 0-127, both copied from
                // GeneralDevice.
                this.PortNumberValueRange = new ValueRange(0, 255);
                this.PortNumberTitle = this.PortNumberValueRange.ShowValueRangeStyle1();
                this.PortNumber = this.GeneralDevice.PortNumber;
                this.EIPTableViewFactory.IsDisplayPortNumber = true;

                this.LinkAddressValueRange = new ValueRange(0, 127);
                this.LinkAddressTitle = this.LinkAddressValueRange.ShowValueRangeStyle1();
                this.LinkAddress = this.GeneralDevice.LinkAddress;
                this.EIPTableViewFactory.IsDisplayLinkAddress = true;

            }
            else
            {
                // These three ref variables start at 0 and are reused by all three ConnectionPath
                // calls below.
                ushort connectionPathForInputInstance = 0;
                ushort connectionPathForOutputInstance = 0;
                ushort connectionPathForConfigureInstance = 0;

                ConnectionEds eds = new ConnectionEds();

                // Reverse lookup of the key whose value equals the current connection mode; if
                // none matches, FirstOrDefault returns a default KeyValuePair whose Key is null.
                string selectConnKey = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;
                string connPath = eds.GetConnectionPath_Property(this.SlaveEdsName, selectConnKey);
                // The path property is a space-separated token list; each token becomes one array
                // element passed to ConnectionPath.
                string[] _arr = connPath.Split(' ');
                List<string> connPathList = new List<string>();
                foreach (var item in _arr)
                {
                    connPathList.Add(item);
                }


                // After a successful call, the first ref variable holds the field value, and the
                // third and second variables give the range's lower and upper bound. Example: 100,
                // 150, 100 shows 100 with range 100 to 150 and stays editable; 100, 100, 100 locks
                // the field at 100.
                if (eds.ConnectionPath(SlaveEdsName, connPathList.ToArray(), Pointer.T2OPoint, ref connectionPathForInputInstance, ref connectionPathForOutputInstance, ref connectionPathForConfigureInstance))
                {
                    ValueRange valueRange = new ValueRange(connectionPathForConfigureInstance, connectionPathForOutputInstance);
                    this.InputInstanceTitle = valueRange.ShowValueRangeStyle1();
                    this.InputInstance = connectionPathForInputInstance;

                    if (connectionPathForConfigureInstance == connectionPathForOutputInstance && connectionPathForOutputInstance == connectionPathForInputInstance)
                    {
                        //連線輸入實例、輸出實例、組態實例的 Limit Min / Limit Max 皆一致時，系統自動將連線輸入實例、輸出實例、組態實例的欄位值固定為該數值。
                        this.EIPTableViewFactory.IsEnableInputInstance = false;
                    }
                }
                else
                {
                    //沒有連線路徑時，給預設值
                    this.InputInstance = connectionPathForInputInstance;
                    // Without a path entry for this direction, the field takes whatever the call
                    // left in the first variable, which starts at 0, and cannot be edited.
                    this.EIPTableViewFactory.IsEnableInputInstance = false;
                }


                // The same lookup for the other direction; the value again comes from the first
                // ref variable, not the one named for output.
                if (eds.ConnectionPath(SlaveEdsName, connPathList.ToArray(), Pointer.O2TPoint, ref connectionPathForInputInstance, ref connectionPathForOutputInstance, ref connectionPathForConfigureInstance))
                {
                    ValueRange valueRange = new ValueRange(connectionPathForConfigureInstance, connectionPathForOutputInstance);
                    this.OutputInstanceTitle = valueRange.ShowValueRangeStyle1();
                    this.OutputInstance = connectionPathForInputInstance;

                    if (connectionPathForConfigureInstance == connectionPathForOutputInstance && connectionPathForOutputInstance == connectionPathForInputInstance)
                    {
                        //連線輸入實例、輸出實例、組態實例的 Limit Min / Limit Max 皆一致時，系統自動將連線輸入實例、輸出實例、組態實例的欄位值固定為該數值。
                        this.EIPTableViewFactory.IsEnableOutputInstance = false;
                    }
                }
                else
                {
                    //沒有連線路徑時，給預設值
                    this.OutputInstance = 0;
                    // On failure the output instance takes the default value 0.
                    this.EIPTableViewFactory.IsEnableOutputInstance = false;
                }

                // Same pattern for the configuration instance, using the default value 0 when this
                // call fails.
                if (eds.ConnectionPath(SlaveEdsName, connPathList.ToArray(), Pointer.Instance, ref connectionPathForInputInstance, ref connectionPathForOutputInstance, ref connectionPathForConfigureInstance))
                {
                    ValueRange valueRange = new ValueRange(connectionPathForConfigureInstance, connectionPathForOutputInstance);
                    this.ConfigureInstanceTitle = valueRange.ShowValueRangeStyle1();
                    // As in the two calls above, the configure instance also takes the first ref
                    // variable's value.
                    this.ConfigureInstance = connectionPathForInputInstance;

                    if (connectionPathForConfigureInstance == connectionPathForOutputInstance && connectionPathForOutputInstance == connectionPathForInputInstance)
                    {
                        //連線輸入實例、輸出實例、組態實例的 Limit Min / Limit Max 皆一致時，系統自動將連線輸入實例、輸出實例、組態實例的欄位值固定為該數值。
                        this.EIPTableViewFactory.IsEnableConfigureInstance = false;
                    }
                }
                else
                {
                    //沒有連線路徑時，給預設值
                    this.ConfigureInstance = 0;
                    this.EIPTableViewFactory.IsEnableConfigureInstance = false;
                }

                // Outside GENERAL_MODE, the instance fields are always shown whatever IsTagEnable
                // is, and the port segment, port number and link address fields are always hidden.
                this.EIPTableViewFactory.IsDisplayInputInstance = true;
                this.EIPTableViewFactory.IsDisplayOutputInstance = true;
                this.EIPTableViewFactory.IsDisplayConfigureInstance = true;

                this.EIPTableViewFactory.IsDisplayPortSegementEnable = false;
                this.EIPTableViewFactory.IsDisplayPortNumber = false;
                this.EIPTableViewFactory.IsDisplayLinkAddress = false;
            }
        }

        /// <summary>
        /// Tells bindings to re-read ConfigDataTotalBytes and IsOverConfigDataMaximumSize; call it
        /// after ConfigDataList or its rows change so both refresh.
        /// </summary>
        public void UpdateConfigDataTotalBytes()
        {
            RaisePropertyChanged(GetPropertyName(() => ConfigDataTotalBytes));
            RaisePropertyChanged(GetPropertyName(() => IsOverConfigDataMaximumSize));
        }
        /// <summary>
        /// Builds or hides the configuration section for the current DisplayMode. The
        /// configure-setting panel is hidden first, and only GENERAL_MODE without tags turns it
        /// back on. Pass masterDevInfo to skip GetMasterDeviceInformation.
        /// </summary>
        private void SetConnectionConfigure(MasterDevInfo masterDevInfo = null)
        {
            this.EIPTableViewFactory.IsDisplayConfigureSetting = false;
            if (this.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
            {
                this.EIPTableViewFactory.IsDisplayConfigure = false;
            }
            else if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
            {
                if (this.IsTagEnable)
                {
                    this.EIPTableViewFactory.IsDisplayConfigure = false;
                }
                else
                {
                    // The size is reset to 0 on every call, so GeneralDevice.SetConfigureSize
                    // always receives 0 and ConfigDataList is replaced by what it returns.
                    ConfigureSize = 0;
                    MasterDevInfo masterInfo = (masterDevInfo == null) ? GetMasterDeviceInformation() : masterDevInfo;
                    // A null anywhere along the chain compares as not true, so an unknown master
                    // gets the 0-500 range. Only a product type containing "AS" (case-sensitive)
                    // gets 0-400.
                    if (masterInfo?.DeviceDescription?.Product?.ProdType?.Contains("AS") == true)
                    {
                        // AS PLC
                        ConfigureSizeValueRange = new ValueRange(0, 400);
                    }
                    else
                    {
                        ConfigureSizeValueRange = new ValueRange(0, 500);
                    }

                    // Without GeneralDevice, ConfigDataList keeps its previous contents.
                    if (this.GeneralDevice != null)
                    {
                        ConfigDataList = this.GeneralDevice.SetConfigureSize(ConfigureSize);
                    }

                    this.EIPTableViewFactory.IsDisplayConfigure = true;
                    this.EIPTableViewFactory.IsDisplayConfigureSetting = true;
                    // In this mode rows show data types but no names.
                    this.EIPTableViewFactory.IsDisplayedCfgName = false;
                    this.EIPTableViewFactory.IsDisplayedCfgDataType = true;
                }
            }
            else
            {
                try
                {
                    // Other modes rebuild the list from the EDS for the selected connection,
                    // starting from an empty collection so old rows never remain.
                    this.ConfigDataList = new ObservableCollection<Configure>();
                    ConnectionEds eds = new ConnectionEds();

                    string selectConnKey = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;

                    List<ParamInfo> cfgData;
                    eds.GetConnectionConfigureData(SlaveEdsName, selectConnKey, out cfgData);

                    // A missing or empty configuration list from the description hides the
                    // configuration section.
                    if (cfgData == null || cfgData.Count == 0)
                    {
                        this.EIPTableViewFactory.IsDisplayConfigure = false;
                    }
                    else
                    {
                        this.EIPTableViewFactory.IsDisplayConfigure = true;
                        this.EIPTableViewFactory.IsDisplayedCfgName = true;
                        // Row numbers start at 1 and follow the EDS order.
                        int index = 1;
                        foreach (var cfg in cfgData)
                        {
                            // A Max of "0" means no upper limit and is replaced by int.MaxValue,
                            // so a row with Min 0 and Max 0 accepts 0 to 2147483647.
                            string maxRange = (cfg.Max == "0") ? "2147483647" : cfg.Max;

                            // ByteNumber is BitSize divided by 8 in integer arithmetic, so 16 bits
                            // gives 2 and 12 bits gives 1. Combo rows get a value-to-label
                            // dictionary that always contains the default value.
                            this.ConfigDataList.Add(
                            new Configure()
                            {
                                Id = cfg.Id,
                                CfgName = cfg.Name,
                                CanEditCfgName = false,
                                CanEditCfgValue = !cfg.ReadOnly,
                                ByteNumber = (int)cfg.BitSize / 8,
                                IsComboStyle = cfg.IsCombo,
                                CfgValue = cfg.DValue.ToString() ?? "0",
                                CfgValueDictionary = !cfg.IsCombo ? null : this.InitConfigValueDictionary(cfg?.DValue.ToString() ?? "0", cfg.ValueArray),
                                // value range
                                CfgValueRange = new ValueRange(cfg.Min, maxRange, NumberStyles.Integer),
                                RowNumber = index++,
                            });
                        }
                    }

                    if(this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
                    {
                        this.EIPTableViewFactory.IsDisplayConfigure = false;
                    }
                }
                catch (Exception e)
                {
                    // Frame 0 of a trace taken here is this method itself, so the message carries
                    // this method's name and the catch block's own line, which is 0 without
                    // symbols. The original exception is then rethrown unchanged.
                    var frame = new StackTrace(true).GetFrame(0);
                    var method = frame.GetMethod();
                    int lineNo = frame.GetFileLineNumber();
                    MessageBoxService.Show($"Function {method.Name}, Line:{lineNo}, Error : {e.Message}");
                    throw;
                }
            }

        }

        /// <summary>
        /// Converts a combo's value-to-label table to string keys and adds the default value with
        /// an empty label if it is missing. Example: {0:"Off", 1:"On"} with default "2" gives keys
        /// "0", "1", "2", the last one unlabelled; with default "1" nothing is added.
        /// </summary>
        private Dictionary<string, string> InitConfigValueDictionary(string defaultValue, Dictionary<UInt16, string> enumDictionary)
        {
            Dictionary<string, string> valDictionary = new Dictionary<string, string>();
            foreach (var item in enumDictionary)
            {
                // UInt16 keys are unique, so their decimal strings cannot collide here.
                valDictionary.Add(item.Key.ToString(), item.Value);
            }
            if (!valDictionary.ContainsKey(defaultValue.ToString()))
            {
                valDictionary.Add(defaultValue.ToString(), string.Empty);
            }

            return valDictionary;
        }

        /// <summary>
        /// For Read, returns the first configuration row accepted by the input-named predicate; for
        /// any other direction, the output-named one. Returns null when ConfigDataList is null or
        /// no row matches.
        /// </summary>
        public Configure FindDeviceTypeForPlc(RWAttribute rw)
        {
            Configure typeNameParameter = null;

            if (rw == RWAttribute.Read)
            {
                typeNameParameter = ConfigDataList?.FirstOrDefault(IsFindDeviceInputTypePredicate);
            }
            else
            {
                typeNameParameter = ConfigDataList?.FirstOrDefault(IsFindDeviceOutputTypePredicate);
            }

            return typeNameParameter;
        }

        /// <summary>
        /// Same lookup as FindDeviceTypeForPlc, using the quantity predicates.
        /// </summary>
        public Configure FindDeviceQuantityForPlc(RWAttribute rw)
        {
            Configure quantityParameter = null;

            if (rw == RWAttribute.Read)
            {
                quantityParameter = ConfigDataList?.FirstOrDefault(IsFindDeviceInputQuantityPredicate);
            }
            else
            {
                quantityParameter = ConfigDataList?.FirstOrDefault(IsFindDeviceOutputQuantityPredicate);
            }

            return quantityParameter;
        }

        /// <summary>
        /// Same lookup as FindDeviceTypeForPlc, using the index predicates.
        /// </summary>
        public Configure FindDeviceIndexForPlc(RWAttribute rw)
        {
            Configure indexParameter = null;

            if (rw == RWAttribute.Read)
            {
                indexParameter = ConfigDataList?.FirstOrDefault(IsFindDeviceInputIndexPredicate);
            }
            else
            {
                indexParameter = ConfigDataList?.FirstOrDefault(IsFindDeviceOutputIndexPredicate);
            }

            return indexParameter;
        }
        /// <summary>
        /// Reads vendor, device type and product code from the named EDS into variables that start
        /// at 0. Returns true only for vendor 799 with device type 12 and one of six product codes.
        /// The getters' results are not checked; a variable left at 0 makes the result false, since
        /// 0 is in none of the lists.
        /// </summary>
        private bool IsVfd(string edsName)
        {
            ConnectionEds eds = new ConnectionEds();
            ushort vendor = 0;
            ushort devType = 0;
            ushort code = 0;
            eds.GetVendor(edsName, ref vendor);
            eds.GetDevType(edsName, ref devType);
            eds.GetCode(edsName, ref code);

            if (vendor == 799 && devType == 12)
            {
                if (code == 516 || code == 260 || code == 17664
                    || code == 17155 || code == 17156 || code == 17157
                   )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the read or write parameter list chosen by rwAttribute for the selected
        /// connection. PARAMETER_MODE pairs address and value parameters from the default parameter
        /// sets when those can be read; otherwise it lists the T2O or O2T format entries with
        /// editable values. THIRD_PARTY_MODE lists names only, and other modes leave both lists
        /// untouched.
        /// </summary>
        private void SetParameterData(RWAttribute rwAttribute)
        {
            try
            {
                if (this.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
                {
                    if (rwAttribute == RWAttribute.Read)
                    {
                        // Only the list for the requested direction is reset. The backing field is
                        // replaced directly, while the selection goes through its property.
                        this.readParaDataList = new ObservableCollection<Parameter>();
                        this.ReadSelectParameter = null;
                    }
                    if (rwAttribute == RWAttribute.Write)
                    {
                        this.writeParaDataList = new ObservableCollection<Parameter>();
                        this.WriteSelectParameter = null;
                    }
                    ConnectionEds eds = new ConnectionEds();
                    KeyValuePair<string, string> connKey = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode);
                    string selectConnKey = connKey.Key;
                    List<ParamSet> selectParamSets = null;
                    // The result chooses between the paired layout below and the flat format
                    // lists; selectParamSets is filled by reference.
                    this.IsDeltaParameterModeConfigFormatCorrect =
                        eds.GetConnectionDefaultParams(SlaveEdsName, ref selectParamSets, selectConnKey);
                    if (this.IsDeltaParameterModeConfigFormatCorrect)
                    {
                        //取得獲得讀方向及寫方向實例資訊
                        OrderedDictionary readDataset = new OrderedDictionary();
                        // OrderedDictionary keeps the pair order used for row numbering; adding
                        // the same ParamInfo key twice throws.
                        OrderedDictionary writeDataset = new OrderedDictionary();
                        ParamInfo targetParam = null;
                        ParamInfo originalParam = null;
                        // 讀取 O2T(ReadToWrite)、T2O(WriteToRead) size
                        int T2O_Size = eds.GetT2O_Size(SlaveEdsName, selectConnKey, out originalParam) / 2;
                        int O2T_Size = eds.GetO2T_Size(SlaveEdsName, selectConnKey, out targetParam) / 2;

                        for (int i = 0; i < T2O_Size; i++)
                        {
                            ParamInfo readPair_Param1 = selectParamSets[i].Params[0];
                            ParamInfo readPair_Param2 = selectParamSets[i + T2O_Size].Params[0];
                            readDataset.Add(readPair_Param1, readPair_Param2);
                        }
                        // Both datasets are always built, so selectParamSets must hold
                        // 2*(T2O_Size+O2T_Size) sets for either direction. Fewer sets throw here
                        // and end in the error-list entry below.
                        for (int i = T2O_Size * 2; i < (T2O_Size * 2) + O2T_Size; i++)
                        {
                            ParamInfo writePair_Param1 = selectParamSets[i].Params[0];
                            ParamInfo writePair_Param2 = selectParamSets[i + O2T_Size].Params[0];
                            writeDataset.Add(writePair_Param1, writePair_Param2);
                        }

                        if (rwAttribute == RWAttribute.Read)
                        {
                            // The out argument writes straight into the backing field. On failure
                            // it holds the rows built before the failing entry, and the selection
                            // stays null.
                            if (this.TransferDatasetToParaDataList(readDataset, out this.readParaDataList))
                            {
                                this.ReadSelectParameter = this.readParaDataList?.FirstOrDefault();
                            }
                        }
                        else
                        {
                            if (this.TransferDatasetToParaDataList(writeDataset, out this.writeParaDataList))
                            {
                                this.WriteSelectParameter = this.writeParaDataList?.FirstOrDefault();
                            }
                        }
                    }
                    else
                    {
                        if(rwAttribute == RWAttribute.Read)
                        {
                            //自定連線類型連線路徑和組態的參數格式編寫不規範，放入Dictionay中
                            List<ParamInfo> format = new List<ParamInfo>();
                            // When the default sets cannot be read, one row is made per T2O format
                            // entry, with its own value, range and editability. Unlike
                            // configuration rows, a Max of "0" is passed to the range unchanged.
                            if (eds.GetT2O_Format(SlaveEdsName, selectConnKey, ref format))
                            {
                                int index = 1;
                                foreach (var cfg in format)
                                {
                                    this.readParaDataList.Add(
                                    new Parameter()
                                    {
                                        Id = cfg.Id,
                                        RowNumber = index++,
                                        CanEditCfgValue = !cfg.ReadOnly,
                                        CfgName = cfg.Name,
                                        CfgValue = cfg.DValue.ToString() ?? "0",
                                        IsComboStyle = cfg.IsCombo,
                                        CfgValueDictionary = !cfg.IsCombo ? null : this.InitConfigValueDictionary(cfg?.DValue.ToString() ?? "0", cfg.ValueArray),
                                        // value range
                                        CfgValueRange = new ValueRange(cfg.Min, cfg.Max, NumberStyles.Integer),
                                    });
                                }
                                this.ReadSelectParameter = this.readParaDataList?.FirstOrDefault();
                            }
                        }
                        else
                        {
                            //自定連線類型連線路徑和組態的參數格式編寫不規範，放入Dictionay中
                            List<ParamInfo> format = new List<ParamInfo>();
                            // Same as the read branch, using the O2T format.
                            if (eds.GetO2T_Format(SlaveEdsName, selectConnKey, ref format))
                            {
                                int index = 1;
                                foreach (var cfg in format)
                                {
                                    this.writeParaDataList.Add(
                                    new Parameter()
                                    {
                                        Id = cfg.Id,
                                        RowNumber = index++,
                                        CanEditCfgValue = !cfg.ReadOnly,
                                        CfgName = cfg.Name,
                                        CfgValue = cfg.DValue.ToString() ?? "0",
                                        IsComboStyle = cfg.IsCombo,
                                        CfgValueDictionary = !cfg.IsCombo ? null : this.InitConfigValueDictionary(cfg?.DValue.ToString() ?? "0", cfg.ValueArray),
                                        // value range
                                        CfgValueRange = new ValueRange(cfg.Min, cfg.Max, NumberStyles.Integer),
                                    });
                                }
                                this.WriteSelectParameter = this.writeParaDataList?.FirstOrDefault();
                            }
                        }

                    }
                }
                else if (this.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
                {
                    ConnectionEds eds = new ConnectionEds();
                    KeyValuePair<string, string> connKey = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode);
                    string selectConnKey = connKey.Key;


                    if (rwAttribute == RWAttribute.Read)
                    {

                        // Here the list is reset inside the direction branch, so the other
                        // direction's list is kept.
                        this.readParaDataList = new ObservableCollection<Parameter>();
                        this.ReadSelectParameter = null;
                        //自定選定連線連線路徑和組態的參數格式編寫不規範，放入Dictionay中
                        List<ParamInfo> format = new List<ParamInfo>();
                        if (eds.GetT2O_Format(SlaveEdsName, selectConnKey, ref format))
                        {
                            int index = 1;
                            foreach (var cfg in format)
                            {
                                // Third-party rows show only the entry name: the value column is
                                // hidden and the name is read-only.
                                this.readParaDataList.Add(
                                new Parameter()
                                {
                                    Id = cfg.Id,
                                    RowNumber = index++,
                                    CfgName = cfg.Name,
                                    IsDisplayCfgValue = false,
                                    CanEditCfgName = false
                                });
                            }
                            this.ReadSelectParameter = this.readParaDataList?.FirstOrDefault();
                        }
                    }
                    else
                    {

                        this.writeParaDataList = new ObservableCollection<Parameter>();
                        this.WriteSelectParameter = null;
                        //自定選定連線連線路徑和組態的參數格式編寫不規範，放入Dictionay中
                        List<ParamInfo> format = new List<ParamInfo>();
                        if (eds.GetO2T_Format(SlaveEdsName, selectConnKey, ref format))
                        {
                            int index = 1;
                            foreach (var cfg in format)
                            {
                                this.writeParaDataList.Add(
                                new Parameter()
                                {
                                    Id = cfg.Id,
                                    RowNumber = index++,
                                    CfgName = cfg.Name,
                                    IsDisplayCfgValue = false,
                                    CanEditCfgName = false
                                });
                            }
                            this.WriteSelectParameter = this.writeParaDataList?.FirstOrDefault();
                        }
                    }
                }


            }
            catch (Exception)
            {
                // Any exception in either mode ends here as a single localized error-list entry
                // instead of propagating. The list being built keeps whatever rows it had reached.
                string errorMessage = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_FAIL_TO_FIND_PARAMETER_DATA");
                string errorSource = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                ErrorListManager.AddItem(
                       ErrorListType.ErrorList, ErrorListItemType.Error,
                       errorMessage,
                       errorSource,
                       string.Empty, string.Empty, null, null, null, null);
            }

        }

        /// <summary>
        /// Turns address/value pairs into rows numbered from 1 in dataset order. Every address must
        /// be a combo. A combo value shows CurrValue with a dictionary seeded by its DValue
        /// default; a plain value gets SetDefaultConfig instead. An empty dataset returns true with
        /// an empty list.
        /// </summary>
        private bool TransferDatasetToParaDataList(OrderedDictionary dataset, out ObservableCollection<Parameter> paraDataList)
        {
            bool isSuccess = false;
            int index = 1;
            paraDataList = new ObservableCollection<Parameter>();
            foreach (DictionaryEntry iEnum in dataset)
            {
                ParamInfo addr = (ParamInfo)iEnum.Key;
                ParamInfo value = (ParamInfo)iEnum.Value;
                if (addr.IsCombo)
                {
                    Parameter comboParameter;
                    if (value.IsCombo)
                    {
                        // CfgName is the label of addr's first ValueArray entry; First() throws on
                        // an empty table, and the calling method's catch turns that into its
                        // error-list entry.
                        comboParameter = new Parameter()
                        {
                            Id = addr.Id,
                            RowNumber = index++,
                            CanEditCfgName = !addr.ReadOnly,
                            CanEditCfgValue = !value.ReadOnly,
                            ParamInfoAddr = addr,
                            ParamInfoValue = value,
                            // value range
                            CfgValueRange = new ValueRange(value.Min, value.Max, NumberStyles.Integer),
                            CfgName = addr.ValueArray.First().Value,
                            CfgValue = value.CurrValue.ToString(),
                            IsComboStyle = value.IsCombo,
                            CfgValueDictionary = !value.IsCombo ? null : this.InitConfigValueDictionary(value?.DValue.ToString() ?? "0", value.ValueArray),
                        };
                    }
                    else
                    {
                        comboParameter = new Parameter()
                        {
                            Id = addr.Id,
                            RowNumber = index++,
                            CanEditCfgName = !addr.ReadOnly,
                            CanEditCfgValue = !value.ReadOnly,
                            ParamInfoAddr = addr,
                            ParamInfoValue = value,
                            IsComboStyle = false,
                            // value range
                            CfgValueRange = new ValueRange(value.Min, value.Max, NumberStyles.Integer),
                        };
                        // SetDefaultConfig runs after the initializer, so the range and ParamInfo
                        // references above are already set.
                        comboParameter.SetDefaultConfig();
                    }
                    paraDataList.Add(comboParameter);
                }
                else
                {
                    // The first non-combo address logs an error and returns false at once. Rows
                    // built before it stay in paraDataList, and later entries are skipped.
                    ErrorListManager.AddItem(
                        ErrorListType.ErrorList, ErrorListItemType.Error,
                        UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_FAIL_TO_FIND_PARAMETER_DATA"),
                        UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"),
                        string.Empty, string.Empty, null, null, null, null);

                    return isSuccess;
                }
            }

            isSuccess = true;
            return isSuccess;
        }

    }
}
