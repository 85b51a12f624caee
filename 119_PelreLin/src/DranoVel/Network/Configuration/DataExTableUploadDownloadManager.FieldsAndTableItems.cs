/*
 * Builds the default data-exchange table entries for a device, one list per fieldbus, and adds
 * extra entries for serial or Ethernet function cards found on the main rack of the device's
 * hardware configuration. It can then overlay those defaults with entries already configured for
 * the device, matched by ID. It looks up how many items each fieldbus allows from the device
 * description, and turns the Common and CANopen finish results into one success or failure
 * message. Per-device progress lives in NetworkNodeMappedInfoDict, keyed by device ID.
 * ClearAllGlobalValue resets the class-level result fields before a new run.
 */
using System;
using System.Threading;
using System.Linq;
using System.Windows;

using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using static PelreLin.DranoVel.Network.Configuration.NetworkTreeNodeManager;
using PelreLin.DranoVel.Product.DDF.Parser;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// This is the manager class for DataExchangeTable Upload/Download/Check.
    /// </summary>
    internal partial class DataExTableUploadDownloadManager
    {
        #region [Const]

        /// <summary>
        /// DataExchange which support CANOpen AS-function code is CANOpen firmware>= "1.12.40"
        /// </summary>
        private const string DATAEXCHANGE_CANOPEN_AS_FIRMWARE_VERSION = "1.12.40";
        /// <summary>
        /// DataExchange which support CANOpen ES3-function code is CANOpen firmware>= "1.06.20"
        /// </summary>
        private const string DATAEXCHANGE_CANOPEN_ES3_FIRMWARE_VERSION = "1.06.20";

        /// <summary>
        /// Connection timeout in general mode.
        /// </summary>
        private const int GENERAL_MODE_CONN_TIMEOUT = 20;

        /// <summary>
        /// Connection timeout in bypass mode.
        /// </summary>
        private const int BYPASS_MODE_CONN_TIMEOUT = 40;

        #endregion [Const]

        #region [Field]

        /// <summary>
        /// The targeted SDKDevice that is currently selected.
        /// </summary>
        private IDevice curSelectedDevice;

        /// <summary>
        /// The Manager of NetworkTreeNode.
        /// </summary>
        private NetworkTreeNodeManager networkTreeNodeManager;

        /// <summary>
        /// The flag indicate still execute or not when different.
        /// </summary>
        private bool? LabelDifferentStillExecuteIsChecked = null;

        /// <summary>
        /// The flag to continue task if exist CANOpen, wait Canopen download/upload response.
        /// </summary>
        private bool isCancelCommunicate = false;

        #region [Keep the instance of Upload/Download/DataFormat result at the end]

        /// <summary>
        /// The flag indicate exist common item in DataExTabel
        /// </summary>
        private bool? isExistCommonTable = null;

        /// <summary>
        /// The flag indicate Exist CANOpen in DataExTabel
        /// </summary>
        private bool? isExistCANOpenTable = null;

        /// <summary>
        /// The flag indicate has self common item in DataExTabel and Get the result of Upload/Download/Check.
        /// </summary>
        private KeyValuePair<bool?, List<string>> onFinishResults_Common = new KeyValuePair<bool?, List<string>>();

        /// <summary>
        /// The flag indicate has self CANOpen item in DataExTabel and Get the result of Upload/Download/Check.
        /// </summary>
        private KeyValuePair<bool?, List<string>> onFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>();

        /// <summary>
        /// The flag indicate  Upload For Compare task complete.
        /// </summary>
        private bool isUploadForCompareCheckFinished = false;

        /// <summary>
        /// The instance of onlineCheckInfo.
        /// </summary>
        private OnlineCheckInfo onlineCheckInfo = null;

        #endregion [Keep the instance of Upload/Download/DataFormat result at the end]

        /// <summary>
        /// Keyed by device ID; the max-connection lookup and the wait loop read it with ContainsKey
        /// before indexing, so a device without an entry is treated as having no progress record.
        /// </summary>
        internal Dictionary<string, UploadDownloadMappedDeviceDict> NetworkNodeMappedInfoDict { get; set; }

        #endregion

        #region Constructure

        /// <summary>
        /// Constructure of class.
        /// </summary>
        /// <param name="paraManager"></param>
        public DataExTableUploadDownloadManager(NetworkTreeNodeManager paraManager)
        {
            this.networkTreeNodeManager = paraManager;
            // Starting with an empty dictionary means the ContainsKey checks later in the class
            // never run against a null dictionary.
            this.NetworkNodeMappedInfoDict = new Dictionary<string, UploadDownloadMappedDeviceDict>();
        }

        #endregion

        #region [Keep the instance of Upload/Download/DataFormat result at the end]

        /// <summary>
        /// Fill in the list according to the fieldbus type and the devcDescVersion
        /// </summary>
        /// <param name="curDevice"></param>
        public List<DataExTableInfo> InitAllDataExchangeTableItems(IDevice curDevice)
        {
            // The call order fixes the list order. With no function cards the result is four
            // entries: CANopen port 1, CANopen port 2, ModbusTcp port 3 and EtherNetIP port 3.
            List<DataExTableInfo> dataExTableInfoList = new List<DataExTableInfo>();
            InitSpecificDataExchangeTableItem(ref dataExTableInfoList, FieldbusType.CANopen, curDevice);
            InitSpecificDataExchangeTableItem(ref dataExTableInfoList, FieldbusType.ModbusTcp, curDevice);
            InitSpecificDataExchangeTableItem(ref dataExTableInfoList, FieldbusType.EtherNetIP, curDevice);
            return dataExTableInfoList;
        }

        /// <summary>
        /// The list is passed by ref so a null list can be replaced with a new one that the caller
        /// then sees. isForceDownloadEIP only affects the EtherNetIP entry.
        /// </summary>
        public void InitSpecificDataExchangeTableItem(ref List<DataExTableInfo> dataExTableInfoList, FieldbusType fieldbusType, IDevice curDevice, bool isForceDownloadEIP = false)
        {
            var isExistUserInterface = false;
            IVirtualRack vRack = null;

            // A null list is replaced for every fieldbus except Common; Common matches none of the
            // branches below, so nothing would be added to it anyway.
            if (dataExTableInfoList == null && fieldbusType != FieldbusType.Common)
            {
                dataExTableInfoList = new List<DataExTableInfo>();
            }

            // Without a HWCONFIG function node, isExistUserInterface stays false and vRack stays
            // null, so the function-card branches below are skipped and vRack is never
            // dereferenced.
            if (curDevice.FunctionNode.ContainsKey("HWCONFIG"))
            {

                var hwConfigObj = curDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                vRack = hwConfigObj.NW_GetVirtualRackInfo_MainRack();
                // Only the presence of a function card manager on the main device module is
                // checked here; whether any card is actually fitted is checked per slot below.
                isExistUserInterface = vRack.MainDeviceModule.FunctionCardManager != null;
            }

            #region 【Add all SetId】

            if (fieldbusType == FieldbusType.CANopen)
            {
                // CANopen always gets two base entries, numbered port 1 and port 2, before any
                // function-card entries are added.
                dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.CANopen, true, DataExTableInfo.FunCardType.None));
                dataExTableInfoList.Last().DataExInfo.SetPortNumber(1);
                dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.CANopen, true, DataExTableInfo.FunCardType.None));
                dataExTableInfoList.Last().DataExInfo.SetPortNumber(2);

                if (isExistUserInterface)
                {
                    // Card ports are numbered baseIndex + SlotIndex + 1, so a card with SlotIndex
                    // 0 gets port 4 and one with SlotIndex 1 gets port 5.
                    var baseIndex = 3;

                    var virtualPosition1 = vRack.MainDeviceModule.FunctionCardManager.GetFCInfoBySlot(0);
                    var virtualPosition2 = vRack.MainDeviceModule.FunctionCardManager.GetFCInfoBySlot(1);
                    if (virtualPosition1 != null)
                    {
                        // Only the three serial card models listed add an entry, tagged Slot0; any
                        // other card in this slot adds nothing.
                        if (virtualPosition1.UserSelectItem.ModuleName == "AS-F232" || virtualPosition1.UserSelectItem.ModuleName == "AS-F422" || virtualPosition1.UserSelectItem.ModuleName == "AS-F485")
                        {
                            dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.CANopen, true, DataExTableInfo.FunCardType.Slot0));
                            dataExTableInfoList.Last().DataExInfo.SetPortNumber(baseIndex + virtualPosition1.SlotIndex + 1);
                        }
                    }
                    if (virtualPosition2 != null)
                    {
                        if (virtualPosition2.UserSelectItem.ModuleName == "AS-F232" || virtualPosition2.UserSelectItem.ModuleName == "AS-F422" || virtualPosition2.UserSelectItem.ModuleName == "AS-F485")
                        {
                            dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.CANopen, true, DataExTableInfo.FunCardType.Slot1));
                            dataExTableInfoList.Last().DataExInfo.SetPortNumber(baseIndex + virtualPosition2.SlotIndex + 1);
                        }
                    }
                }
            }
            else if (fieldbusType == FieldbusType.ModbusTcp)
            {
                // ModbusTcp gets one base entry on port 3. Only slot 1 is checked for an extra
                // card, and only an AS-FEN02 card there adds an entry.
                dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.ModbusTcp, true, DataExTableInfo.FunCardType.None));
                dataExTableInfoList.Last().DataExInfo.SetPortNumber(3);

                if (isExistUserInterface)
                {
                    var baseIndex = 3;

                    var virtualPosition2 = vRack.MainDeviceModule.FunctionCardManager.GetFCInfoBySlot(1);
                    if (virtualPosition2 != null)
                    {
                        if (virtualPosition2.UserSelectItem.ModuleName == "AS-FEN02")
                        {
                            dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.ModbusTcp, true, DataExTableInfo.FunCardType.FEN02));
                            // With SlotIndex 1 this gives 3 + 1 + 1 = 5. The entry is tagged
                            // FEN02, which the max-item lookup uses to apply its fixed limit.
                            dataExTableInfoList.Last().DataExInfo.SetPortNumber(baseIndex + virtualPosition2.SlotIndex + 1);
                        }
                    }
                }
            }
            else if (fieldbusType == FieldbusType.EtherNetIP)
            {
                // EtherNetIP gets one entry on port 3 and no function-card entries. The
                // force-download flag is stored on that entry.
                dataExTableInfoList.Add(new DataExTableInfo(DataExTableInfo.FieldbusType.EtherNetIP, true, DataExTableInfo.FunCardType.None));
                dataExTableInfoList.Last().DataExInfo.SetPortNumber(3);
                dataExTableInfoList.Last().IsForceDownloadEIP = isForceDownloadEIP;
            }

            #endregion [Add all SetId]
        }

        /// <summary>
        /// Resolves the device through GetDeviceByIdEvent, reads its communication info for the
        /// current description version in English, and returns the per-fieldbus item limit. It
        /// returns 0 when the device can't be resolved, when the fieldbus has no case, or when
        /// anything in the try throws.
        /// </summary>
        private int CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent(string deviceID, DataExTableInfo dataExTableInfo)
        {
            IDevice dev = null;
            var maxItem = 0;
            try
            {
                // Because of the OR, any non-empty ID is looked up, whether or not it is in the
                // dictionary. A null ID makes ContainsKey throw, and the empty catch turns that
                // into 0.
                if (this.NetworkNodeMappedInfoDict.ContainsKey(deviceID) || !string.IsNullOrEmpty(deviceID))
                {
                    dev = GetDeviceByIdEvent?.Invoke(deviceID);
                }

                if (dev != null)
                {
                    // The device is assumed to be a PLCDeviceBase whose description is a
                    // DeviceDescription; if either cast fails, the resulting exception is caught
                    // and 0 is returned.
                    DeviceDescription tmpDevcDesc = (dev as PLC.Devices.PLCDeviceBase).DeviceDescription as DeviceDescription;

                    CommunicationInfo communicationInfo;
                    tmpDevcDesc.Parser.GetCommunicationInfo(tmpDevcDesc.CurrentVersion, out communicationInfo, Product.DescriptionFile.LanguageType.EN_US);


                    switch (dataExTableInfo.Fieldbus)
                    {
                        case DataExTableInfo.FieldbusType.CANopen:
                            // Takes the first port whose default protocol is CANopen. Missing
                            // communication info or no matching port both fall through the
                            // null-conditional chain to 0.
                            maxItem = communicationInfo?.Ports.FirstOrDefault(item => item.DefaultPortItem.Protocol == IAProtocolType.CanOpen)?.DefaultPortItem.DataExchangeMaxItem ?? 0;
                            break;
                        case DataExTableInfo.FieldbusType.ModbusTcp:
                            maxItem = communicationInfo?.Ports.FirstOrDefault(item => item.DefaultPortItem.Protocol == IAProtocolType.ModbusTcp)?.DefaultPortItem.DataExchangeMaxItem ?? 0;
                            // A FEN02 function card on a CPU or NIO entry ignores the description
                            // value and gets a fixed limit of 8.
                            if (dataExTableInfo.IsCPUorNIO && dataExTableInfo.FunCard == DataExTableInfo.FunCardType.FEN02)
                            {
                                maxItem = 8;
                            }
                            break;
                        case DataExTableInfo.FieldbusType.ModbusTcp_V2:
                            // ModbusTcp_V2 reads the same ModbusTcp port as the plain ModbusTcp
                            // case, without the FEN02 override.
                            maxItem = communicationInfo?.Ports.FirstOrDefault(item => item.DefaultPortItem.Protocol == IAProtocolType.ModbusTcp)?.DefaultPortItem.DataExchangeMaxItem ?? 0;
                            break;
                        case DataExTableInfo.FieldbusType.EtherNetIP:
                            // EtherNetIP uses a fixed limit of 32 and does not read the
                            // description value.
                            maxItem = 32;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // maxItem is only assigned at the end of each case, so an exception anywhere in the
            // try leaves it at 0.
            return maxItem;
        }

        /// <summary>
        /// Apply the Current Data ExTableInfo List to Display.
        /// </summary>
        /// <param name="initDataExTableInfoList"></param>
        /// <param name="curDataExTableInfoList"></param>
        /// <param name="curDevice"></param>
        /// <returns></returns>
        private List<DataExTableInfo> ApplyCurDataExTableInfoList(List<DataExTableInfo> initDataExTableInfoList, List<DataExTableInfo> curDataExTableInfoList, IDevice curDevice)
        {
            // Each default entry whose DataExInfo.ID matches an entry in the current list takes
            // that entry's DataExInfo object; default entries without a match keep their initial
            // info. The entries themselves are kept, so their fieldbus, card and port tagging
            // stays as built.
            foreach (var dataExTableInfo in initDataExTableInfoList)
            {
                switch (dataExTableInfo.Fieldbus)
                {
                    case DataExTableInfo.FieldbusType.CANopen:
                        // The CANopen entry is read as ModbusInfo only to get its ID; the lookup
                        // is by ID, just as in the other cases.
                        var curModbusInfo = dataExTableInfo.DataExInfo as DataExTableInfo.ModbusInfo;
                        var commonDataExTableInfo = curDataExTableInfoList.Find(hw => hw.DataExInfo.ID == curModbusInfo.ID);
                        if (commonDataExTableInfo != null)
                        {
                            dataExTableInfo.DataExInfo = commonDataExTableInfo.DataExInfo;
                        }
                        break;
                    case DataExTableInfo.FieldbusType.ModbusTcp:
                        var curModbusTCPInfo = dataExTableInfo.DataExInfo as DataExTableInfo.ModbusTCPInfo;
                        DataExTableInfo modbusTCPDataExTableInfo = null;
                        var plcDev = curDevice as PLCDeviceBase;
                        // Both branches run the same lookup by ID, so the Ethernet2 operating mode
                        // does not change which entry is matched.
                        if (plcDev != null && plcDev.Ethernet2OpMode == Ethernet2_OperatingMode.Bypass)
                        {
                            modbusTCPDataExTableInfo = curDataExTableInfoList.Find(hw => hw.DataExInfo.ID == curModbusTCPInfo.ID);
                        }
                        else
                        {
                            modbusTCPDataExTableInfo = curDataExTableInfoList.Find(hw => hw.DataExInfo.ID == curModbusTCPInfo.ID);
                        }

                        if (modbusTCPDataExTableInfo != null)
                        {
                            dataExTableInfo.DataExInfo = modbusTCPDataExTableInfo.DataExInfo;
                        }
                        break;
                    case DataExTableInfo.FieldbusType.ModbusTcp_V2:
                        var curModbusTCPInfoV2 = dataExTableInfo.DataExInfo as DataExTableInfo.ModbusTCPInfo_V2;
                        var modbusTCPV2DataExTableInfo = curDataExTableInfoList.Find(hw => hw.DataExInfo.ID == curModbusTCPInfoV2.ID);
                        if (modbusTCPV2DataExTableInfo != null)
                        {
                            dataExTableInfo.DataExInfo = modbusTCPV2DataExTableInfo.DataExInfo;
                        }
                        break;
                    case DataExTableInfo.FieldbusType.EtherNetIP:
                        var curEIPInfo = dataExTableInfo.DataExInfo as DataExTableInfo.EIPInfo;
                        DataExTableInfo eipDataExTableInfo = null;
                        var plcDev2 = curDevice as PLCDeviceBase;
                        // As in the ModbusTcp case, both operating-mode branches perform the same
                        // ID lookup.
                        if (plcDev2 != null && plcDev2.Ethernet2OpMode == Ethernet2_OperatingMode.Bypass)
                        {
                            eipDataExTableInfo = curDataExTableInfoList.Find(hw => hw.DataExInfo.ID == curEIPInfo.ID);
                        }
                        else
                        {
                            eipDataExTableInfo = curDataExTableInfoList.Find(hw => hw.DataExInfo.ID == curEIPInfo.ID);
                        }

                        if (eipDataExTableInfo != null)
                        {
                            dataExTableInfo.DataExInfo = eipDataExTableInfo.DataExInfo;
                        }
                        break;
                }
            }


            // Entries from the current list that are not CPU/NIO and either have a function card
            // or are DVP modules have no default counterpart. They are appended unchanged after
            // the defaults.
            var extendInfo = curDataExTableInfoList.Where(x => x.IsCPUorNIO == false && (x.FunCard != DataExTableInfo.FunCardType.None || x.IsDVPModule == true)).ToList();

            if (extendInfo?.Count > 0)
            {
                foreach (var kv in extendInfo)
                {
                    initDataExTableInfoList.Add(kv);
                }
            }
            // The list passed in is modified in place and returned, so the caller's initial list
            // and the result are the same instance.
            return initDataExTableInfoList;
        }

        /// <summary>
        /// Check if all fieldbus has finish. Communication is done(Download/Upload or No Action)
        /// </summary>
        /// <param name="isAllFieldbusFinished">the flag to check all Fieldbus finished. communication is done(Upload, Download or no action)</param>
        /// <param name="isTimeOut">Communication Time out or communication results are incorrect</param>
        [Obsolete("Don't need to check if communication is done.")]
        private bool AwaitAllFieldbusFinished(ref bool isAllFieldbusFinished, out bool isTimeOut, string deviceId)
        {
            // Polls the device's mapped progress until every table that exists has reported a
            // result list. It stops on success, after 300 iterations, or as soon as the data
            // format is flagged incorrect.
            var isSuccess = false;
            var counter = 0;
            var isFinished = isAllFieldbusFinished;
            isTimeOut = false;

            UploadDownloadMappedDeviceDict mappedDevice = null;
            if (this.NetworkNodeMappedInfoDict.ContainsKey(deviceId))
            {
                mappedDevice = this.NetworkNodeMappedInfoDict[deviceId];
            }

            if (mappedDevice != null)
            {
                // Each pass waits up to 1000 ms. isFinished is a local that only this loop sets,
                // so the wait returns early only on the pass that has just set it.
                while (isFinished == false && counter < 30 * 10 && mappedDevice.IsAllDataExDataFormatCorrect)
                {
                    // When exist Common and CANOpen
                    if (mappedDevice.IsExistCommonTable != null && mappedDevice.IsExistCANOpenTable != null)
                    {
                        //if exist or not exist, new check
                        if ((mappedDevice.IsExistCommonTable == false && mappedDevice.IsExistCANOpenTable == false) ||
                            (mappedDevice.IsExistCANOpenTable == false && mappedDevice.IsExistCommonTable == true && mappedDevice.OnFinishResults_Common.Value?.Count >= 0) ||
                            (mappedDevice.IsExistCommonTable == false && mappedDevice.IsExistCANOpenTable == true && mappedDevice.OnFinishResults_CANOpen.Value?.Count >= 0) ||
                            (mappedDevice.IsExistCommonTable == true && mappedDevice.OnFinishResults_Common.Value?.Count >= 0 && mappedDevice.IsExistCANOpenTable == true && mappedDevice.OnFinishResults_CANOpen.Value?.Count >= 0))
                        {
                            // Writing through the ref parameter lets the caller see completion as
                            // well as the return value.
                            isFinished = isAllFieldbusFinished = true;
                            isSuccess = true;
                        }
                    }

                    SpinWait.SpinUntil(() => isFinished, 1000);
                    counter++;
                }
            }

            // isTimeOut is set when there is no mapped device, when the format flag is false, or
            // once the loop has run 30 or more times.
            if (mappedDevice == null || counter >= 30 || mappedDevice.IsAllDataExDataFormatCorrect == false)
            {
                isTimeOut = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Check upload or downnload succ or fail
        /// </summary>
        /// <param name="msg"></param>
        private bool IsAllResultsSuccess(out string msg, UploadDownloadMappedDeviceDict mappedDeviceDict)
        {
            // Keeps only results that are not marked successful and that carry something: a false
            // key or a non-null list. A default pair, with a null key and null list, is dropped,
            // so a fieldbus that never reported does not count as a failure.
            var results = new[] { mappedDeviceDict.OnFinishResults_Common, mappedDeviceDict.OnFinishResults_CANOpen }
                .Where(x => x.Key != true && (x.Key.HasValue || x.Value != null))
                .ToList();

            if (results.Any())
            {
                // If any failing result holds exactly the single label-different message, that
                // message is returned on its own instead of the combined list.
                if (results.Any(x => x.Value != null && x.Value.Count == 1 && x.Value[0] == Language.HWC_PLC_LABEL_DIFFERENT))
                {
                    msg = Language.HWC_PLC_LABEL_DIFFERENT;
                }
                else
                {
                    // Null lists add nothing and empty strings are skipped. Each remaining message
                    // gets a trailing ", ", so ["A","B"] becomes "A, B, " between the failure
                    // prefix and the please-check suffix.
                    var errorMsg = results.SelectMany(x => x.Value ?? new List<string>()).Where(x => !string.IsNullOrEmpty(x)).Select(x => x + ", ").ToList();
                    var errorMsg1 = string.Concat(errorMsg);
                    msg = Language.NWC_DATAEX_MSG_FAILURE_FIELDBUS + errorMsg1 + Language.NWC_DATAEX_MSG_PLEASE_CHECK;
                }
                return false;
            }
            // Reached only when no result was kept as failing, including when neither fieldbus
            // reported at all.
            msg = Language.NWC_DATAEX_MSG_UPLOAD_DOWNLOAD_DATA_EXCHANGE_TABLE_SUCCESS;
            return true;
        }

        /// <summary>
        ///  Clear off the results that are not finished, backed up in last time.(Please be careful while calling it)
        /// </summary>
        private void ClearAllGlobalValue()
        {
            // Only these class-level fields are reset. The per-device records in
            // NetworkNodeMappedInfoDict, isCancelCommunicate, isUploadForCompareCheckFinished and
            // onlineCheckInfo keep their values.
            this.isExistCommonTable = null;
            this.isExistCANOpenTable = null;
            this.onFinishResults_Common = new KeyValuePair<bool?, List<string>>();
            this.onFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>();
            LabelDifferentStillExecuteIsChecked = null;
        }

        #endregion [Keep the instance of Upload/Download/DataFormat result at the end]

        #region [Constant and Readonly Properties]

        public IErrorListManager ErrorListManager
        {
            get
            {
                // Reads the framework's error list manager on every access instead of keeping a
                // copy.
                return UIFrameworkManager.ErrorListManager;
            }
        }

        #endregion [Constant and Readonly Properties]

        #region [Event]

        public event Func<IDeviceDescription, IDevice> GetDeviceByDdfEvent;

        /// <summary>
        /// It is invoked with ?.Invoke, so with no subscriber the device stays null and the
        /// max-item lookup returns 0. With several subscribers, the last handler's return value is
        /// used.
        /// </summary>
        public event Func<string, IDevice> GetDeviceByIdEvent;

        #endregion [Event]
    }
}
