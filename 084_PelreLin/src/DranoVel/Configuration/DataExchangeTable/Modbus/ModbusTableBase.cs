/*
 * Serves as the shared view-model base for Modbus data exchange table pages. It fills the master's
 * read and write register tables, builds the slave device name list, refreshes row monitor values
 * while online, and picks the row to select after a delete. SetMasterDeviceModbusAddress takes the
 * tables either from the controller's selected function card or from the device description
 * parser. SetSlaveDeviceManager must run before either slave name list method, because both walk
 * SlaveDeviceManager, which the constructor leaves null. Update reads values through
 * MonitorAdaptor using the MonitorStatus and MonitorErrorCode address lists, reduces the rows to
 * one OnlineData per slave device ID, and raises OnlineStatusEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;
    using CommonModel.Hardware;
    using Communication.CommProcessMgr;
    using Communication.MonitorAdaptor;
    using ErrorCodeDefinition;
    using NetworkTopology.Model;
    using Product.DDF;
    using Product.DDF.Parser;
    using UIFramework.Modules.Layout;
    using UIFramework.Modules.ContextMenu;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Programming.Utility.Conversion;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using System.Globalization;
using PelreLin.DranoVel.Communication.CommProcessMgr;

    /// <summary>
    /// Modbus 数据交换表页面的ViewModel基类，封装通用功能
    /// 如Master寄存器表、Slave设备管理器、Slave设备名称列表、在线监控等功能
    /// </summary>
    public class ModbusTableBase : DocumentPanelViewModel
    {

        /// <summary>
        /// Creates an empty MasterDevInfo and the context menu model. SlaveDeviceManager,
        /// MonitorAdaptor and the monitor address lists stay unset until callers assign them.
        /// </summary>
        public ModbusTableBase()
        {
            MasterDevInfo = new MasterDevInfo();
            ContextMenuViewModel = new ModbusTableContextMenuViewModel();
        }

        #region 事件
        /// <summary>
        /// Raised at the end of each online Update. The key is the master device ID, the master's
        /// port number and the fieldbus type. The value holds one OnlineData per slave device ID
        /// found in the rows.
        /// </summary>
        public event System.Action<KeyValuePair<ValueTuple<string, int, FieldbusType>, ObservableCollection<OnlineData>>> OnlineStatusEvent;
        #endregion
        #region 属性

        /// <summary>
        /// Master设备的信息
        /// </summary>
        public MasterDevInfo MasterDevInfo
        {
            get { return GetProperty(() => MasterDevInfo); }
            set { SetProperty(() => MasterDevInfo, value); }
        }

        /// <summary>
        /// Slave设备管理器
        /// </summary>
        public SlaveDeviceManager SlaveDeviceManager
        {
            get;
            set;
        }
    
        public Communication.MonitorAdaptor.MonitorAdaptor MonitorAdaptor { get; set; }

        /// <summary>
        /// When false, Update returns without reading values or raising anything.
        /// </summary>
        public bool IsOnline { get; set; }

        public bool IsOnlineCheckFinished { get; protected set; }

        /// <summary>
        /// Update reads this AddressList by row: one entry per row on the normal path, or only the
        /// first two entries on the ASSCM bit-per-row path.
        /// </summary>
        public MonitorDataInfo MonitorStatus { get; protected set; }

        /// <summary>
        /// Paired by index with MonitorStatus. On the non-ASSCM path, a row whose entry in either
        /// list is empty is not refreshed.
        /// </summary>
        public MonitorDataInfo MonitorErrorCode { get; protected set; }


        public CommProcessManager CommunicationProcessMgr { get; protected set; }

        /// <summary>
        /// true：data exchange table和device的内存值不一致，需要download；
        /// false：data exchange table和device的内存值一致；
        /// </summary>
        public bool IsDiffConfigFromDevice { get; protected set; }

        public bool IsSyncUpdateTrigger { get; set; }

        /// <summary>
        /// 等于false状态栏显示Status和RegErrorCode，等于true状态栏变为显示一个说明文字
        /// </summary>
        public bool IsDisplayedMonitorStatus
        {
            get { return GetProperty(() => IsDisplayedMonitorStatus); }
            set { SetProperty(() => IsDisplayedMonitorStatus, value); }
        }
        /// <summary>
        /// true:表示需要将诊断信息框显示出来，ErrorDescription和Status文字框不显示
        /// </summary>
        public bool IsDisplayedErrorDescription
        {
            get { return GetProperty(() => IsDisplayedErrorDescription); }
            set { SetProperty(() => IsDisplayedErrorDescription, value); }
        }
        /// <summary>
        /// grid control是否是可用状态
        /// </summary>
        public bool IsEnableGridControl
        {
            get { return GetProperty(() => IsEnableGridControl); }
            set { SetProperty(() => IsEnableGridControl, value); }
        }

        /// <summary>
        /// true：显示配置差异内容；
        /// false：正常配置，显示正常的row item；
        /// </summary>
        public bool IsDisplayedConfigDiffDesc
        {
            get { return GetProperty(() => IsDisplayedConfigDiffDesc); }
            set { SetProperty(() => IsDisplayedConfigDiffDesc, value); }
        }

        public string ConfigDiffDesc
        {
            get { return GetProperty(() => ConfigDiffDesc); }
            set { SetProperty(() => ConfigDiffDesc, value); }
        }

        public ContextMenuViewModel ContextMenuViewModel
        {
            get { return GetProperty(() => ContextMenuViewModel); }
            set
            {
                SetProperty(() => ContextMenuViewModel, value);
            }
        }

        #endregion

        #region  变量

        private readonly char SLASH = Convert.ToChar(47);
        public static int DVPEN02_SL_PORT_ID = 0x1;//DVPEN02-SL是模块内建端口，端口1

        /// <summary>
        /// Port numbers for the first and second function card. ASCPU_CardType below gives the same
        /// two cards ports 4 and 5 instead.
        /// </summary>
        public enum ASRTU_CardType
        {
            FUNCTION_CARD1_PORT_ID = 1,//端口1
            FUNCTION_CARD2_PORT_ID = 2,//端口2
        }

        public enum ASCPU_CardType
        {
            FUNCTION_CARD1_PORT_ID = 4,//端口4
            FUNCTION_CARD2_PORT_ID = 5,//端口5
        }
        #endregion

        #region Master设备相关

        /// <summary>
        /// 抽出来设置Master设备Modbus寄存器表
        /// </summary>
        /// <param name="networkNodeInfo"></param>
        public void SetMasterDeviceModbusAddress(NetworkNodeInfo networkNodeInfo)
        {
            // The as cast yields null when the description is another type, and that null is what
            // reaches the device description parser on the non-ASSCM path.
            DeviceDescription ddf = networkNodeInfo.DeviceDescription as DeviceDescription;

            // Nodes that are not masters leave MasterDevInfo's register tables as they were.
            if (networkNodeInfo.IsMaster)
            {
                if (networkNodeInfo?.ControllerModule?.IsASSCMModule == true)
                {
                    // GetMasterRegisterTableForNIO repeats the ASSCM test against MasterDevInfo's
                    // own controller module. The tables therefore come out empty if MasterDevInfo
                    // does not point at an ASSCM module with card info for the selected port.
                    Tuple<List<RegisterUnit>, List<RegisterUnit>> tmp = GetMasterRegisterTableForNIO(MasterDevInfo);
                    this.MasterDevInfo.ReadLocalRegTableList = tmp.Item1;
                    this.MasterDevInfo.WriteLocalRegTableList = tmp.Item2;
                }
                else
                {
                    Tuple<List<RegisterUnit>, List<RegisterUnit>> tmp = DDFDeviceParser.GetMasterRegisterTableForModbus(ddf);
                    this.MasterDevInfo.ReadLocalRegTableList = tmp.Item1;
                    this.MasterDevInfo.WriteLocalRegTableList = tmp.Item2;
                }
            }
        }


        /// <summary>
        /// Calculate controllerModule 内建COM1是modbus master寄存器地址。
        /// </summary>
        /// <param name="masterDevInfo"></param>
        protected Tuple<List<RegisterUnit>, List<RegisterUnit>> GetMasterRegisterTableForNIO(MasterDevInfo masterDevInfo = null)
        {
            if (masterDevInfo?.ControllerModule?.IsASSCMModule == true)
            {
                // SelectedPortId is the 1-based port, and text that does not parse gives 0. The
                // slot lookup is 0-based, so port "2" asks for slot 1 and port "1" for slot 0.
                int.TryParse(masterDevInfo.SelectedPortId, out int selectedSlot);
                FuncCardPortInfo fCPortInfo = masterDevInfo.ControllerModule.FunctionCardManager.GetFCInfoBySlot(selectedSlot - 1);
                if (fCPortInfo != null)
                {
                    IFunctionCardBase functionCard = fCPortInfo.GetUserSelectFunctinCard();
                    string regType = functionCard.RegInputType.ToString();
                    ulong addrStart = Convert.ToUInt64(functionCard.RegInputAddressStart);
                    ulong addrLength = Convert.ToUInt64(functionCard.RegInputAddressLength);
                    const ulong OFFSET = 0x00;
                    // Each direction gets two units over the same range, one of Type.A and one of
                    // Type.WORD, both decimal with offset 0. For example, a card with input start
                    // 100 and length 8 yields two read units both built from start 100, offset 0
                    // and length 8.
                    RegisterUnit readARegisterUnit = DDFDeviceParser.NewRegisterUnit(regType, Type.A, InputBase.DECIMAL, false, addrStart, OFFSET, addrLength);

                    RegisterUnit readWFirstRegisterUnit = DDFDeviceParser.NewRegisterUnit(regType, Type.WORD, InputBase.DECIMAL, false, addrStart, OFFSET, addrLength);
                    List<RegisterUnit> readRegTbl = new List<RegisterUnit> { readARegisterUnit, readWFirstRegisterUnit };


                    // The write table is built the same way from the card's output type, start and
                    // length.
                    string writeRegType = functionCard.RegOutputType.ToString();
                    ulong writeAddrStart = Convert.ToUInt64(functionCard.RegOutputAddressStart);
                    ulong writeAddrLength = Convert.ToUInt64(functionCard.RegOutputAddressLength);
                    const ulong writeOffset = 0x00;

                    RegisterUnit writeARegisterUnit = DDFDeviceParser.NewRegisterUnit(writeRegType,
                        Type.A, InputBase.DECIMAL, false, writeAddrStart, writeOffset, writeAddrLength);

                    RegisterUnit writeWFirstRegisterUnit = DDFDeviceParser.NewRegisterUnit(writeRegType,
                        Type.WORD, InputBase.DECIMAL, false, writeAddrStart, writeOffset, writeAddrLength);

                    List<RegisterUnit> writeRegTbl = new List<RegisterUnit> { writeARegisterUnit, writeWFirstRegisterUnit };

                    return Tuple.Create(readRegTbl, writeRegTbl);
                }
            }

            // Returned when the controller is not an ASSCM module or the slot has no card info. It
            // holds two empty lists, never null.
            return Tuple.Create(new List<RegisterUnit>(), new List<RegisterUnit>());
        }

        /// <summary>
        /// 获取Master设备信息
        /// </summary>
        /// <returns></returns>
        protected MasterDevInfo GetMasterDeviceInformationEvent()
        {
            // Returns the current MasterDevInfo property value, the object
            // SetMasterDeviceModbusAddress fills with register tables.
            return MasterDevInfo;
        }
        #endregion
        #region Update

        /// <summary>
        /// Does nothing while offline. Otherwise it first refreshes each row's monitor text, then
        /// derives one connection state per slave and raises OnlineStatusEvent. Every item in
        /// DataList must be both ICommonData and CommonData, because later steps cast to both.
        /// </summary>
        public void Update<T>(ObservableCollection<T> DataList, FieldbusType curFieldbusType, IControllerModuleBase controllerModule = null)
        {
            if (IsOnline)
            {
                if (IsDisplayedConfigDiffDesc)
                {
                    // While the configuration differs from the device, each row's monitor values
                    // are blanked with empty strings instead of being read.
                    foreach (var item in DataList)
                    {
                        (item as ICommonData).UpdateMonitorData("", "");
                    }
                }
                else
                {
                    if (controllerModule?.IsASSCMModule == true)
                    {
                        // Bit-per-row layout: the loop never changes i, so rows 0 to 15 take their
                        // bit from the first status address and every later row from the second. j
                        // holds the bit index.
                        for (int i = 0, j = 0, registerData = 0; registerData < DataList?.Count; registerData++)
                        {
                            ushort tmp = 0;
                            string monitorData = "";

                            if (registerData < 16)
                            {
                                monitorData = this.MonitorAdaptor.GetRegisterValue(this.MonitorStatus.AddressList[i],
                                     DisplayFormat.Binary, DisplayBit.WORD, 0, false);
                            }
                            else if (registerData >= 16)
                            {
                                monitorData = this.MonitorAdaptor.GetRegisterValue(this.MonitorStatus.AddressList[i + 1],
                                     DisplayFormat.Binary, DisplayBit.WORD, 0, false);
                            }
                            var tmpResult = ushort.TryParse(monitorData, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmp);

                            int value = 0;

                            if (tmpResult)
                            {
                                // The row index modulo 16 selects the bit. value is that bit
                                // shifted down to 0 or 1, so row 3 with word 0x0008 shows "1".
                                // If the text does not parse, value stays 0.
                                j = (registerData % 16);
                                value = (tmp >> j) & 1;
                            }

                            (DataList[registerData] as ICommonData).UpdateMonitorData(value.ToString(), value.ToString());
                        }
                    }
                    else
                    {
                        // One status and one error code address per row, matched by index. Status
                        // is read as decimal and the error code in binary form. Rows with either
                        // address empty keep their previous monitor data.
                        for (int i = 0; i < DataList?.Count; i++)
                        {
                            string statusAddress = this.MonitorStatus?.AddressList[i];
                            string errorCodeAddress = this.MonitorErrorCode?.AddressList[i];
                            if (!string.IsNullOrEmpty(statusAddress) && !string.IsNullOrEmpty(errorCodeAddress))
                            {
                                var statusValue = this.MonitorAdaptor.GetRegisterValue(statusAddress, DisplayFormat.Decimal, DisplayBit.WORD, 0, false);
                                var errorCodeValue = this.MonitorAdaptor.GetRegisterValue(errorCodeAddress, DisplayFormat.Binary, DisplayBit.WORD, 0, false);

                                (DataList[i] as ICommonData).UpdateMonitorData(statusValue, errorCodeValue);
                            }
                        }
                    }
                }

                // Rows are grouped by slave device ID, so several rows for one slave produce a
                // single OnlineData, in the order each ID first appears.
                var groups = DataList.GroupBy(
        data => (data as ICommonData).SelectedSlaveDeviceName.DeviceID).Select(g => g);

                ObservableCollection<OnlineData> Items = new ObservableCollection<OnlineData>();

                //先判断slave level，再判断master level
                foreach (var group in groups)
                {
                    CheckStatus status = CheckStatus.Coding;
                    // Slave level first: if any row of the group has a monitor error description,
                    // the first such row decides the state.
                    var slaveDataException = group.FirstOrDefault(subItem => !string.IsNullOrEmpty((subItem as CommonData).MonitorErrorDescription));

                    if (slaveDataException != null)
                    {
                        // Starts at -1 so a status text that is not valid hex falls through to
                        // LinkingFailed.
                        int errorCode = -1;
                        try
                        {
                            // MonitorStatusText is parsed as hex. For example, "9" gives 9 and
                            // counts as Connected, while "A" gives 10 and counts as LinkingFailed.
                            errorCode = Convert.ToInt32((slaveDataException as CommonData).MonitorStatusText, 16);
                        }
                        catch
                        {

                        }
                        if (errorCode == 0 || errorCode == 9)
                        {
                            status = CheckStatus.Connected;

                            Items.Add(new OnlineData(curFieldbusType, (slaveDataException as ICommonData).SelectedSlaveDeviceName.DeviceID, (slaveDataException as CommonData).PortNumber, status));
                        }
                        else
                        {
                            status = CheckStatus.LinkingFailed;

                            Items.Add(new OnlineData(curFieldbusType, (slaveDataException as ICommonData).SelectedSlaveDeviceName.DeviceID, (slaveDataException as CommonData).PortNumber, status));
                        }
                    }
                    else
                    {
                        // No row in the group has an error description, so this picks the group's
                        // first row and reports the slave as Coding.
                        var slaveDataNormal = group.FirstOrDefault(subItem => string.IsNullOrEmpty((subItem as CommonData).MonitorErrorDescription));

                        status = CheckStatus.Coding;
                        Items.Add(new OnlineData(curFieldbusType, (slaveDataNormal as ICommonData).SelectedSlaveDeviceName.DeviceID, (slaveDataNormal as CommonData).PortNumber, status));
                    }
                }
                // int.Parse throws if SelectedPortId is not an integer, and the event is then not
                // raised.
                var onlineStatusResult = new KeyValuePair<ValueTuple<string, int, FieldbusType>, ObservableCollection<OnlineData>>((this.MasterDevInfo.MasterDeviceId, int.Parse(this.MasterDevInfo.SelectedPortId), curFieldbusType), Items);
                OnlineStatusEvent?.Invoke(onlineStatusResult);
            }
        }

        #endregion

        #region 添加到Monitor

        /// <summary>
        /// The base version has no body, so calling it does nothing.
        /// </summary>
        public void AddToMonitor()
        {
        }
        #endregion

        #region Slave设备相关

        /// <summary>
        /// 根据Master设备信息创建Slave设备管理器
        /// </summary>
        /// <param name="masterDevInfo"></param>
        public void SetSlaveDeviceManager(MasterDevInfo masterDevInfo)
        {
            // Must be called before SetDefaultSlaveDeviceNameList or
            // AddDefaultExistedSlaveDeviceTypes. It replaces any previous manager.
            this.SlaveDeviceManager = new SlaveDeviceManager(masterDevInfo);
        }

        /// <summary>
        /// 将当前支持的Slave设备类型加入Slave设备名称列表
        /// </summary>
        /// <param name="slaveDevNameList"></param>
        public void SetDefaultSlaveDeviceNameList(ref ObservableCollection<DeviceNameItem> slaveDevNameList)
        {
            // Appends one name item per supported slave type without clearing the list first, so
            // calling it twice duplicates entries.
            foreach (ISlaveDevice slaveDevice in this.SlaveDeviceManager.CurSupportedSlaveDeviceTypeList)
            {
                slaveDevNameList.Add(new DeviceNameItem(slaveDevice.DisplayName, slaveDevice.KeyID));
            }
        }

        /// <summary>
        /// Hook called once per supported slave type by AddDefaultExistedSlaveDeviceTypes. The base
        /// version adds nothing, so the list changes only in derived tables that override it.
        /// </summary>
        protected virtual void NewNonDDFSlaveDeviceType(ObservableCollection<DeviceNameItem> devNameList, ISlaveDevice slaveDevice)
        {
        }

        public void AddDefaultExistedSlaveDeviceTypes(ObservableCollection<DeviceNameItem> devNameList)
        {
            foreach (ISlaveDevice slaveDevice in this.SlaveDeviceManager.CurSupportedSlaveDeviceTypeList)
            {
                NewNonDDFSlaveDeviceType(devNameList, slaveDevice);
            }
        }

        #endregion

        #region Row操作

        /// <summary>
        /// 删除row item，并返回删除后应选中的row item
        /// </summary>
        public T DeleteRowItem<T>(ObservableCollection<T> dataExTblLists, T dataExtblRowItem)
        {
            // If the item is not in the list, nothing is removed and the same item is returned as
            // the selection.
            int index = dataExTblLists.IndexOf(dataExtblRowItem);
            if (index < 0)
            {
                return dataExtblRowItem;
            }

            dataExTblLists.RemoveAt(index);

            // The row that followed the deleted one has moved into index, so it becomes the
            // selection: deleting B from [A, B, C] returns C.
            if (dataExTblLists.Count > 0 && dataExTblLists.Count > index)
            {
                return dataExTblLists[index];
            }

            // The deleted row was the last one, so the new last row is chosen: deleting C from [A,
            // B, C] returns B.
            if (dataExTblLists.Count > 0 && dataExTblLists.Count <= index)
            {
                return dataExTblLists.Last();
            }

            // Only reached when the list is now empty, so this returns default(T).
            return dataExTblLists.FirstOrDefault();
        }

        /// <summary>
        /// The base version ignores newRpi; a derived table can override it.
        /// </summary>
        public virtual void CycleSetToAll(uint newRpi)
        {
        }

        /// <summary>
        /// The base version ignores newTimeout; a derived table can override it.
        /// </summary>
        public virtual void TimeoutSetToAll(string newTimeout)
        {
        }

        #endregion
    }
}
