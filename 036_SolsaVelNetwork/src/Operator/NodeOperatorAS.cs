/*
 * Sits between the UI layer and an AS-series NodeInfo_AS model. Rack and module editing (add,
 * insert, move, replace, delete, and copy, cut and paste of modules and function-card slots)
 * mostly forwards to _nodeInfo or to its DeviceOperationRule, after an online-mode check where one
 * applies. The communication members build AsStructure* descriptors from the main module's
 * hardware configuration, pick an AsSeriesBusinessLogic variant from the CPU type, and run
 * Download, Scan and Upload through it. Scan and Upload work in two phases: they read everything
 * from the controller first, then hand back an implementResult delegate that rebuilds the
 * project's racks from the captured data only when the caller invokes it. Nested strategy classes
 * keep the differences between As524cVariant CPUs and the other CPUs out of that rebuild code.
 * UpdateModuleLayout compares configured rack data with data read from the connection and writes a
 * ModuleState onto each module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.IndustrialInternetOfThings;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AhSeries;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Communication.IfdSeries;
using SolsaVel.DeviceRule.OperationInterface;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using As00ScmFEN02 = SolsaVel.Network.DeviceBase.As00ScmFEN02;
using SolsaVel.Network.ProjectConverter;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using BuildingBlock = SolsaVel.ProjectFile.V0008.BuildingBlock;

namespace SolsaVel.Network.Operator
{
    /// <summary>
    /// AS TAB Interface
    /// </summary>
    /// <remarks>
    /// Delegate request from TAB to NodeInfo.
    /// </remarks>
    public class NodeOperatorAS : NodeOperator, IHwCommunication
    {
        #region Fields

        /// <summary>
        /// Typed view of the node that the base class also holds; every delegating member and
        /// communication helper below reads it. The public constructor fills it with an as-cast, so
        /// it holds null when the shell passed in is some other NodeInfoShell type.
        /// </summary>
        protected readonly NodeInfo_AS _nodeInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Create NodeInfoAS by factory method.
        /// </summary>
        /// <param name="nodeInfo">NodeInfo</param>
        /// <param name="messageBoxService">Window service.</param>
        public NodeOperatorAS(NodeInfoShell nodeInfo, IMessageBoxService messageBoxService)
            : base(nodeInfo, messageBoxService)
        {
            // An as-cast, not a hard cast: a shell of the wrong type gives no exception here, only
            // a null field.
            _nodeInfo = nodeInfo as NodeInfo_AS;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeInfo">AS driver information.</param>
        /// <param name="messageBoxService">Window service.</param>
        internal NodeOperatorAS(NodeInfo_AS nodeInfo, IMessageBoxService messageBoxService) :
            base(nodeInfo, messageBoxService)
        {
            // The internal constructor already receives the typed node, so no cast is needed.
            _nodeInfo = nodeInfo;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update the module states by the connection information.
        /// </summary>
        /// <param name="mainModuleBase">Main module base.</param>
        /// <param name="configAsSeriesInfo">Configured information.</param>
        /// <param name="connectionAsSeriesInfo">Information read from the connection.</param>
        public void UpdateModuleLayout(ModuleBase mainModuleBase, AsSeriesInfo configAsSeriesInfo, AsSeriesInfo connectionAsSeriesInfo)
        {
            //更新MPU狀況
            switch (connectionAsSeriesInfo.AsSystemData.CPUModuleStatus)
            {
                // The CPU state comes from the connection data only. STOP with ErrorInfo 0 gives
                // NormalStop and STOP with any non-zero ErrorInfo gives ErrorStop. RUN follows the
                // same split into NormalRun and RunWithError. Any other ModuleStatus value leaves
                // the main module's ModuleState as it was, because the switch has no default.
                case ModuleStatus.STOP:
                    if (connectionAsSeriesInfo.AsSystemData.ErrorInfo == 0) //No Error Ignore
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NormalStop;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ErrorStop;
                    }
                    break;
                case ModuleStatus.RUN:
                    if (connectionAsSeriesInfo.AsSystemData.ErrorInfo == 0) //No Error Ignore
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NormalRun;
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.RunWithError;
                    }
                    break;
            }

            //更新各模組狀況
            foreach (AsSeriesRackInfo rack in connectionAsSeriesInfo.RackInfoList)
            {
                // Only connected racks whose BID also appears in the configured data are examined.
                // A rack present on the hardware but absent from the configuration is skipped in
                // this first pass, so its modules are never added to the project.
                if (configAsSeriesInfo.RackInfoList.Any((x) => x.BID == rack.BID))
                {
                    foreach (AsSeriesSlotInfo slot in rack.SlotInfoList)
                    {
                        // Looks up the project module at the same BID and SID. A null result means
                        // the hardware reports a module in a slot the project leaves empty.
                        ModuleBase moduleBase = GetModuleByLocation(rack.BID, slot.SID);
                        if (moduleBase == null) //連線時模組不存在
                        {
                            // The slot's numeric ModuleId is formatted as four upper-case hex
                            // digits to form the machine-code key, for example 0x1A2B gives
                            // "1A2B". That key is resolved to a device id under the "AS" series,
                            // the same conversion Scan and Upload use.
                            long id = DiaReader.GetDiaDeviceIdByMachineCode(slot.AsSlotConfigData.ModuleId.ToString("X4"), "AS");
                            // Finds the project rack whose BID equals the connected rack's BID. If
                            // none matches, FirstOrDefault yields Guid.Empty, and that value is
                            // what gets passed on.
                            Guid rackId = GetAllRackId().FirstOrDefault((x) => GetBidByRackId(x).ReturnValue == rack.BID);
                            // forceInstall is true so installation rules do not stop the
                            // discovered module from being added. On success the new module is
                            // marked NoninstallableExist, a state that every later branch of this
                            // method refuses to overwrite, except the default case of the
                            // error-code switch.
                            MyResult<Guid> insertModuleResult = AddModuleToTail(rackId, (int)id, true);
                            if (insertModuleResult.Result)
                            {
                                ModuleBase newModulebase = GetModuleBase(rackId, insertModuleResult.ReturnValue);
                                newModulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NoninstallableExist;
                            }
                            else
                            {
                                // A failed insert only logs a warning; the loop carries on with
                                // the next slot.
                                Log.Write(Level.Warning, insertModuleResult.ErrorMessage);
                            }
                        }
                        else
                        {
                            // The project module's ModuleCode hex string is converted to UInt16
                            // and compared with the slot's ModuleId. Equal values mean the same
                            // module type is installed, so the slot's error code decides the
                            // state; otherwise the slot is treated as holding a different module.
                            if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16() == slot.AsSlotConfigData.ModuleId)
                            {
                                // NONE gives NormalExist, WARNING gives MismatchExist and ERROR
                                // gives ErrorExist. In these three cases, continue skips a module
                                // already marked NoninstallableExist and moves to the next slot,
                                // leaving its state untouched. Any other error code sets
                                // NormalExist without that check.
                                switch (slot.AsSlotConfigData.ModuleErrorCode)
                                {
                                    case ModuleErrorCode.NONE:
                                        if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.NoninstallableExist)
                                        {
                                            continue;
                                        }
                                        moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NormalExist;
                                        break;
                                    case ModuleErrorCode.WARNING:
                                        if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.NoninstallableExist)
                                        {
                                            continue;
                                        }
                                        moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.MismatchExist;
                                        break;
                                    case ModuleErrorCode.ERROR:
                                        if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.NoninstallableExist)
                                        {
                                            continue;
                                        }
                                        moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ErrorExist;
                                        break;
                                    default:
                                        moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NormalExist;
                                        break;
                                }
                            }
                            else
                            {
                                // A different module type in the slot marks the project module
                                // NotExist, unless it is a NoninstallableExist module added by the
                                // branch above.
                                if (moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.NoninstallableExist)
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NotExist;
                                }
                            }
                        }
                    }
                }
            }

            // Second pass, driven by the configuration, for configured modules that the first pass
            // never reaches because their rack or slot is missing from the connection data.
            // Example: the project has BID 2, SID 3, but the connection reports only BID 1, so
            // that module becomes NotExist.
            foreach (AsSeriesRackInfo rack in configAsSeriesInfo.RackInfoList)
            {
                foreach (AsSeriesSlotInfo slot in rack.SlotInfoList)
                {
                    ModuleBase moduleBase = GetModuleByLocation(rack.BID, slot.SID);
                    if (moduleBase != null)
                    {
                        // If the rack is missing from the connection, every configured module in
                        // it becomes NotExist (NoninstallableExist ones excepted).
                        AsSeriesRackInfo foundRack = connectionAsSeriesInfo.RackInfoList.FirstOrDefault((x) => x.BID == rack.BID);
                        if (foundRack == null)
                        {
                            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.NoninstallableExist)
                            {
                                moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NotExist;
                            }
                        }
                        else
                        {
                            // If the rack exists but this SID is not reported, the module gets the
                            // same NotExist treatment.
                            AsSeriesSlotInfo foundSlot = foundRack.SlotInfoList.FirstOrDefault((x) => x.SID == slot.SID);
                            if (foundSlot == null)
                            {
                                if (moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.NoninstallableExist)
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NotExist;
                                }
                            }
                            else
                            {
                                // Repeats the type comparison from the configured side. A module
                                // code that differs from the reported ModuleId gives NotExist,
                                // again keeping NoninstallableExist modules as they are.
                                if (moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16() != foundSlot.AsSlotConfigData.ModuleId &&
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState != ModuleState.NoninstallableExist)
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.NotExist;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the communication provider.
        /// </summary>
        /// <returns>AsSeries Business Logic (communication provider)</returns>
        public AsSeriesBusinessLogic GetAsSeriesBusinessLogic()
        {
            // Picks the business-logic variant from the main module's hardware-configuration type,
            // tested in the order As300, As200, As100, As524cVariant, As00ScmFEN02. The first
            // match wins, so a type matching more than one test gets the earlier variant. The
            // connector comes from this node's own ConnectorSetting, and a CPU of any other type
            // ends in InvalidOperationException.
            HardwareConfiguration hwConfig = GetMainModuleBase().FieldBus.HardwareConfiguration;
            IConnector connector = ConnectorSetting.GetConnector();
            if (hwConfig is SolsaVel.Network.DeviceBase.As300Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, connector);
            }
            if (hwConfig is SolsaVel.Network.DeviceBase.As200Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As200, connector);
            }
            if (hwConfig is SolsaVel.Network.DeviceBase.As100Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As100, connector);
            }
            if (hwConfig is As524cVariantCpuBase)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As524cVariant, connector);
            }
            if (hwConfig is As00ScmFEN02)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As00ScmFEN02, connector);
            }

            throw new InvalidOperationException("Not an AS Series PLC");
        }

        /// <summary>
        /// Same type-to-variant mapping as GetAsSeriesBusinessLogic, but the connector comes from
        /// _nodeInfo.MasterNodeConnectorSetting. Commands then travel over the master node's
        /// connection while the CPU type is still taken from this node's main module.
        /// </summary>
        public AsSeriesBusinessLogic GetMasterAsSeriesBusinessLogic()
        {
            HardwareConfiguration hwConfig = GetMainModuleBase().FieldBus.HardwareConfiguration;
            IConnector connector = _nodeInfo.MasterNodeConnectorSetting.GetConnector();
            if (hwConfig is SolsaVel.Network.DeviceBase.As300Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, connector);
            }
            if (hwConfig is SolsaVel.Network.DeviceBase.As200Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As200, connector);
            }
            if (hwConfig is SolsaVel.Network.DeviceBase.As100Series)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As100, connector);
            }
            if (hwConfig is As524cVariantCpuBase)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As524cVariant, connector);
            }
            if (hwConfig is As00ScmFEN02)
            {
                return AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As00ScmFEN02, connector);
            }

            throw new InvalidOperationException("Not an AS Series PLC");
        }

        /// <summary>
        /// Recall download data from NodeInfo. 
        /// Must called before beginning communication action.
        /// </summary>
        /// <returns>AsSeriesInfo instance.</returns>
        public AsSeriesInfo AsPacketHWCONFIGDownload()
        {
            // Pass-through to the node. Download casts its downloadData argument to AsSeriesInfo,
            // the type returned here.
            return _nodeInfo.AsPacketHWCONFIGDownload();
        }

        /// <summary>
        /// Recall RTU download data from NodeInfo. 
        /// Must called before beginning communication action.
        /// </summary>
        /// <returns>AsSeriesInfo instance.</returns>
        public AsSeriesInfo AsRtuPacketHWCONFIGDownload()
        {
            // RTU variant of the download data; built by the node in the same way and returned
            // unchanged.
            return _nodeInfo.AsRtuPacketHWCONFIGDownload();
        }

        /// <summary>
        /// Recall download data (for online mode) from NodeInfo. 
        /// Must called before beginning communication action.
        /// </summary>
        /// <returns>AsSeriesInfo instance.</returns>
        public AsSeriesInfo AsPacketHWCONFIGOnline()
        {
            // Online-mode variant of the download data, also produced entirely by the node.
            return _nodeInfo.AsPacketHWCONFIGOnline();
        }

        /// <summary>
        /// （For Norm）Get <see cref="AsStructureGetDeviceDataAndCheck" /> object.
        /// </summary>
        /// <param name="moduleBase">Module base object.</param>
        /// <returns>AsStructureGetDeviceDataAndCheck instance.</returns>
        public virtual AsStructureGetDeviceDataAndCheck GetAsStructureDeviceDataAndCheck(ModuleBase moduleBase)
        {
            // Fills the descriptor from the given module's hardware configuration: CPU code,
            // product name, current DDF version, module label name, the PLC label parameter
            // number, that parameter's DDF definition and its current value. Both lookups use
            // FirstOrDefault, so either argument is null when no entry carries that number.
            // Download builds this descriptor from the main module.
            return new AsStructureGetDeviceDataAndCheck(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                                                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                                                        moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                                                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                                                        moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                                                        moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault((x) => x.Id == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                                                        moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()));
        }

        /// <summary>
        /// （For Norm）Get <see cref="AsStructureScan"/> object.
        /// </summary>
        /// <param name="moduleBase">Module base object.</param>
        /// <returns>AsStructureScan instance.</returns>
        public virtual AsStructureScan GetAsStructureScan(ModuleBase moduleBase)
        {
            HardwareConfiguration moduleBaseHwconfig = moduleBase.FieldBus.HardwareConfiguration;

            // Carries the same seven leading values as GetAsStructureDeviceDataAndCheck, plus the
            // function-card box type and all function cards of every physical port, flattened into
            // one list by SelectMany. The as-cast to IFunctionCardBehavior is dereferenced at
            // once, so the configuration must implement that interface. Scan uses this descriptor
            // for both the rack scan and the IIoT file upload.
            return new AsStructureScan(moduleBaseHwconfig.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                                                   moduleBaseHwconfig.ProductInfo.Name,
                                                   moduleBaseHwconfig.CurrentDdfVersion,
                                                   moduleBaseHwconfig.ProductInfo.GetModuleLabelName(),
                                                   moduleBaseHwconfig.ParameterBehavior.GetPLCLabelParamN(),
                                                   moduleBaseHwconfig.DdfInfo.Parameter.ParameterList.FirstOrDefault((x) => x.Id == moduleBaseHwconfig.ParameterBehavior.GetPLCLabelParamN()),
                                                   moduleBaseHwconfig.ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == moduleBaseHwconfig.ParameterBehavior.GetPLCLabelParamN()),
                                                   (moduleBaseHwconfig as IFunctionCardBehavior).FunctionCardBox.Type,
                                                   moduleBaseHwconfig.GetPhysicalPorts().SelectMany((x) => x.FunctionCardList).ToList());
        }

        /// <summary>
        /// （For Norm）Get <see cref="AsStructureUpload" /> object.
        /// </summary>
        /// <param name="moduleBase">Module base object.</param>
        /// <returns>AsStructureUpload instance.</returns>
        public AsStructureUpload GetAsStructureUpload(ModuleBase moduleBase)
        {
            // Upload descriptor: the same seven leading values, plus the parameter read/write
            // list, the data-exchange list and the full parameter value list. During Upload, a
            // callback replaces these last three lists with those of a cloned configuration whose
            // DDF version matches the controller.
            return new AsStructureUpload(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                                                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                                                        moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                                                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleLabelName(),
                                                        moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN(),
                                                        moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList.FirstOrDefault((x) => x.Id == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                                                        moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.GetPLCLabelParamN()),
                                                        moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList,
                                                        moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.DataExchangeList,
                                                        moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList);
        }

        /// <summary>
        /// Get the AsStructureModuleStatus Object.
        /// </summary>
        /// <param name="moduleBase">The ModuleBase Object.</param>
        /// <returns>The AsStructureModuleStatus Object.</returns>
        public AsStructureModuleStatus GetAsStructureModuleStatus(ModuleBase moduleBase)
        {
            // Data types and word counts come from the module's input and output device ranges.
            // WordCountFillSize is cast to UInt16, so values above 65535 would wrap.
            DataType asInputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
            DataType asOutputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
            UInt16 asInputRegisterCount = (UInt16)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
            UInt16 asOutputRegisterCount = (UInt16)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
            // The device type depends on the product's device type and the ModuleCode parsed as
            // hex, for example "0A10" becomes 2576. UInt16.Parse throws FormatException if
            // ModuleCode is not valid hex text.
            DeviceType deviceType = DdfMappingTable.GetDeviceType(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, UInt16.Parse(moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber));
            // Start addresses are computed for that device type in word units, so input and output
            // are both expressed as register addresses.
            UInt32 asInputStartAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.GetRegisterAddress(deviceType, DataUnit.Word);
            UInt32 asOutputStartAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.GetRegisterAddress(deviceType, DataUnit.Word);
            return new AsStructureModuleStatus(asInputDataType, asInputStartAddress, asInputRegisterCount, asOutputDataType, asOutputStartAddress, asOutputRegisterCount);
        }

        /// <summary>
        /// Check if the parameter should import from current converting pj file or not.
        /// </summary>
        /// <param name="ddfParam">Ddf parameter</param>
        /// <param name="cpuChanged">Whether cpu model changed or not</param>
        /// <returns>The result should import or not.</returns>
        public bool ShouldParamImportedFromAsSeriesProject(IDdfParameterValue ddfParam, bool cpuChanged)
        {
            // The decision rests entirely with the node; cpuChanged is forwarded unchanged.
            return _nodeInfo.ShouldParamImportedFromAsSeriesProject(ddfParam, cpuChanged);
        }

        /// <summary>
        /// Copy device. (for right key menu, toolbar and ctrl +c)
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <param name="moduleId">ModuleId</param>
        /// <param name="functionCardPhysicalPortId">FunctionCardPhysicalPortId</param>
        /// <returns>Result</returns>
        public MyResult CopyDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            // In online mode copy is refused with a bare failure result that carries no message.
            // Otherwise a port id selects a function-card slot copy, and no port id selects a
            // whole-module copy through the base class's CopyCutModule with isCut false.
            if (IsOnlineMode())
            {
                return new MyResult() { Result = false };
            }
            if (functionCardPhysicalPortId.HasValue)
            {
                return CopyCutFunctionCardSlot(false, rackId, moduleId, functionCardPhysicalPortId);
            }
            return CopyCutModule(false, rackId, moduleId, null);
        }

        /// <summary>
        /// Cut device. (for right key menu, toolbar and ctrl +x)
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <param name="moduleId">ModuleId</param>
        /// <param name="functionCardPhysicalPortId">FunctionCardPhysicalPortId</param>
        /// <returns>Result</returns>
        public MyResult CutDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            // Same dispatch as CopyDevice, with isCut true, so the source is marked as cut instead
            // of copied.
            if (IsOnlineMode())
            {
                return new MyResult() { Result = false };
            }
            if (functionCardPhysicalPortId.HasValue)
            {
                return CopyCutFunctionCardSlot(true, rackId, moduleId, functionCardPhysicalPortId);
            }
            return CopyCutModule(true, rackId, moduleId, null);
        }

        /// <summary>
        /// Paste device. (for right key menu, toolbar and ctrl +v)
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <param name="moduleId">ModuleId</param>
        /// <param name="functionCardPhysicalPortId">Physical port ID</param>
        /// <param name="direction">Direction</param>
        /// <param name="forReal">ForReal</param>
        /// <returns>Result</returns>
        public MyResult<BuildingBlock> PasteDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, AppendDirection direction, bool forReal)
        {
            // Online mode refuses paste. A port id routes to slot paste, which ignores direction.
            // Without one, module paste receives both direction and forReal; forReal false only
            // tests the paste.
            if (IsOnlineMode())
            {
                return new MyResult<BuildingBlock>() { Result = false };
            }
            if (functionCardPhysicalPortId.HasValue)
            {
                return PasteFunctionCardSlot(rackId, moduleId, functionCardPhysicalPortId, forReal);
            }
            return PasteModule(rackId, moduleId, direction, forReal);
        }

        /// <summary>
        /// Delete device. (for right key menu, toolbar)
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <param name="moduleId">ModuleId</param>
        /// <param name="functionCardPhysicalPortId">Physical port ID</param>
        /// <returns>Result</returns>
        public MyResult DeleteDevice(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            // Dispatches only on whether a physical port id is given: slot deletion when it is,
            // module deletion when it is not.
            if (functionCardPhysicalPortId.HasValue)
            {
                return DeleteFunctionCardSlot(rackId, moduleId, functionCardPhysicalPortId);
            }
            return DeleteModule(rackId, moduleId);
        }

        /// <summary>
        /// Replace module.
        /// </summary>
        /// <remarks>The method is only for right key event. (it will decide whether append or insert)</remarks>
        /// <param name="buildingBlock">Building Block</param>
        /// <param name="deviceId">Device ID</param>
        /// <param name="forReal">For Real</param>
        /// <returns>Result</returns>
        public MyResult<Guid> ReplaceModule(BuildingBlock buildingBlock, Int32 deviceId, Boolean forReal)
        {
            // A replacement is done as delete-then-reinsert at the same position. If inserting the
            // new device fails, the original ModuleInfo object is put back and its saved Id and
            // SyncId are restored. With forReal false, a successful insert is only a trial: the
            // new module is deleted again and the original restored, so the result only tells
            // whether the replacement would work.
            ModuleInfo currModule = _nodeInfo.GetModuleInfo(buildingBlock.RackId,buildingBlock.ModuleId);
            //主機不可被替換
            if (currModule.IsMainModule)
            {
                // The main module cannot be replaced; the failure carries no message.
                return new MyResult<Guid>() { Result = false };
            }
            // Saved before deletion because putting currModule back goes through the node's add
            // and insert methods, and these saved values are written back onto it after every such
            // re-add.
            int syncId = currModule.SyncId.Value;
            Guid newId = currModule.Id;
            //移出目標
            MyResult resultOfDeleteModule = DeleteModule(buildingBlock.RackId, buildingBlock.ModuleId);
            if (!resultOfDeleteModule.Result)
            {
                return new MyResult<Guid>() { Result = false, ErrorMessage = resultOfDeleteModule.ErrorMessage };
            }

            // The left neighbour is read from currModule after deletion and decides where the
            // module goes back: none means it was first in the rack, so it is appended at the
            // front; otherwise it is inserted after that neighbour.
            ModuleInfo leftModule = currModule.Left;
            //在最前加入
            if (leftModule == null)
            {
                MyResult<Guid> resultOfAppendModule = AppendModule(buildingBlock.RackId, deviceId, AppendDirection.Front, false);
                if (!resultOfAppendModule.Result)
                {
                    // Front insertion of the new device failed, so the original module object is
                    // appended back at the front. Only the returned id from that re-add is kept;
                    // the result flag still reports the failure.
                    resultOfAppendModule.ReturnValue = AppendModule(buildingBlock.RackId, currModule, AppendDirection.Front, false).ReturnValue;
                    currModule.Id = newId;
                    currModule.SyncId.Value = syncId;
                }
                // Trial run that succeeded: the inserted module is removed and the original is
                // re-appended, leaving the rack as it was before the call.
                if (!forReal && resultOfAppendModule.Result)
                {
                    resultOfDeleteModule = DeleteModule(buildingBlock.RackId, resultOfAppendModule.ReturnValue);
                    resultOfAppendModule.ReturnValue = AppendModule(buildingBlock.RackId, currModule, AppendDirection.Front, false).ReturnValue;
                    currModule.Id = newId;
                    currModule.SyncId.Value = syncId;
                }
                return resultOfAppendModule;
            }
            // The neighbour's building block provides the rack and module ids that
            // InsertAfterModule expects.
            BuildingBlock buildingBlockLeftModule = GetBuildingBlockByModuleBase(leftModule.Modulebase);
            MyResult<Guid> resultOfInsertAfterModule = InsertAfterModule(buildingBlockLeftModule.RackId, buildingBlockLeftModule.ModuleId, deviceId);
            if (!resultOfInsertAfterModule.Result)
            {
                // The insert-after failed, so the original ModuleInfo is reinserted after the same
                // neighbour. The returned flag keeps the failure.
                resultOfInsertAfterModule.ReturnValue = InsertAfterModule(buildingBlockLeftModule.RackId, buildingBlockLeftModule.ModuleId, currModule).ReturnValue;
                currModule.Id = newId;
                currModule.SyncId.Value = syncId;
            }
            else if (!forReal && resultOfInsertAfterModule.Result)
            {
                // Trial run that succeeded: the new module is deleted and the original reinserted
                // after its old neighbour.
                resultOfDeleteModule = DeleteModule(buildingBlock.RackId, resultOfInsertAfterModule.ReturnValue);
                resultOfInsertAfterModule.ReturnValue = InsertAfterModule(buildingBlockLeftModule.RackId, buildingBlockLeftModule.ModuleId, currModule).ReturnValue;
                currModule.Id = newId;
                currModule.SyncId.Value = syncId;
            }
            // Only a real, successful insert-after clears the copy/cut source. The front-append
            // branch returns before reaching this line.
            if (resultOfInsertAfterModule.Result && forReal)
            {
                GetCopyCutSource().Clear();
            }
            return resultOfInsertAfterModule;
        }

        /// <summary>
        /// Get next or previous Building block.
        /// </summary>
        /// <param name="moduleBase">The moduleBase</param>
        /// <param name="direction">Direction</param>
        /// <returns>Building block</returns>
        /// <remarks>Sometimes get right building block is impossible. But it's necessary.</remarks>
        public BuildingBlock GetNextBuildingBlockByModuleBase(ModuleBase moduleBase, AppendDirection direction)
        {
            // Searches every rack's module list for this exact instance by reference and takes its
            // right neighbour for Tail or its left neighbour for Front. If the module is not
            // found, has no neighbour on that side, or direction is neither value, the
            // BuildingBlock comes back with default ids. PasteModule compares its target id
            // against ModuleId of this result.
            var result = new BuildingBlock();
            foreach (Guid rackId in _nodeInfo.GetAllRackId())
            {
                foreach (ModuleInfo current in _nodeInfo.GetRackInfoByRackId(rackId).GetModuleInfoList())
                {
                    if (current.Modulebase == moduleBase)
                    {
                        if (direction == AppendDirection.Tail)
                        {
                            if (current.Right != null)
                            {
                                result.NodeId = _nodeInfo.Id;
                                result.RackId = rackId;
                                result.ModuleId = current.Right.Id;
                            }
                        }
                        else if (direction == AppendDirection.Front)
                        {
                            if (current.Left != null)
                            {
                                result.NodeId = _nodeInfo.Id;
                                result.RackId = rackId;
                                result.ModuleId = current.Left.Id;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the main module base of rackId
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <returns>Main module base</returns>
        public ModuleBase GetRackMainModuleBase(Guid rackId)
        {
            // Pass-through; the node decides which module counts as a rack's main module.
            return _nodeInfo.GetRackMainModuleBase(rackId);
        }

        /// <summary>
        /// Remove a rack.
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <returns>If success or not.</returns>
        public bool RemoveRack(Guid rackId)
        {
            // The boolean from the node is returned as is; this class does no extra cleanup.
            return _nodeInfo.RemoveRackInfo(rackId);
        }

        /// <summary>
        /// Get module by append direction.
        /// </summary>
        /// <param name="rackId">Rack ID</param>
        /// <param name="direction">Append direction</param>
        /// <returns>module base</returns>
        public IEnumerable<ModuleBase> GetModuleBaseListByDirection(Guid rackId, AppendDirection direction)
        {
            // The direction decides the order in which the node lists the rack's modules.
            return _nodeInfo.GetModuleBaseListByDirection(rackId, direction);
        }

        /// <summary>
        /// Get module by append direction.
        /// </summary>
        /// <param name="rackId">Rack ID</param>
        /// <param name="direction">Append direction</param>
        /// <returns>module info</returns>
        public IEnumerable<ModuleInfo> GetModuleInfoListByDirection(Guid rackId, AppendDirection direction)
        {
            // ModuleInfo counterpart of GetModuleBaseListByDirection, with the same order.
            return _nodeInfo.GetModuleInfoListByDirection(rackId, direction);
        }

        /// <summary>
        /// 取得是否允許加入尾部
        /// </summary>
        /// <param name="rackId">指定機架編號</param>
        /// <param name="deviceId">指定Device編號</param>
        /// <returns>Result</returns>
        public MyResult CanAddModuleToTailForShowAvailable(Guid rackId, Int32 deviceId)
        {
            // Used to show which devices can be offered; the rule is asked with the direction
            // fixed to Tail. The Front counterpart below differs only in the direction passed.
            return _nodeInfo.DeviceOperationRule.CheckAppendModule(_nodeInfo, rackId, deviceId, AppendDirection.Tail);
        }

        /// <summary>
        /// 取得是否允許加入前端
        /// </summary>
        /// <param name="rackId">指定機架編號</param>
        /// <param name="deviceId">指定Device編號</param>
        /// <returns>Result</returns>
        public MyResult CanAddModuleToFrontForShowAvailable(Guid rackId, Int32 deviceId)
        {
            return _nodeInfo.DeviceOperationRule.CheckAppendModule(_nodeInfo, rackId, deviceId, AppendDirection.Front);
        }

        /// <summary>
        /// 取得是否允許加入跨機架尾部
        /// </summary>
        /// <returns>Result</returns>
        public MyResult CanAddModuleToTailForShowAvailable(Guid dstRackId, Guid srcRackId, ModuleBase srcModulebase)
        {
            // A move inside the same rack bypasses the rule object. It is allowed at the tail only
            // when the module's install restriction Position is Right, and otherwise fails with an
            // empty message. Moves to another rack go to the rule's cross-rack check with Tail as
            // the direction.
            if (dstRackId == srcRackId)
            {
                if (srcModulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.Position == ModulePosition.Right)
                {
                    return MyResult.OK();
                }
                return MyResult.Failure(string.Empty);
            }
            else
            {
                return _nodeInfo.DeviceOperationRule.CheckMoveModuleCrossRackEvent(_nodeInfo,
                                                                               new CheckMoveModuleCrossRackEventArgs()
                                                                               {
                                                                                   DstRackId = dstRackId,
                                                                                   ModuleBase = srcModulebase,
                                                                                   AppendDirection = AppendDirection.Tail
                                                                               });
            }
        }

        /// <summary>
        /// 取得是否允許加入跨機架前端
        /// </summary>
        /// <returns>Result</returns>
        public MyResult CanAddModuleToFrontForShowAvailable(Guid dstRackId, Guid srcRackId, ModuleBase srcModulebase)
        {
            // Mirror of the tail check: within the same rack, only modules restricted to the Left
            // position may be placed at the front. Cross-rack moves are checked with Front.
            if (dstRackId == srcRackId)
            {
                if (srcModulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.Position == ModulePosition.Left)
                {
                    return MyResult.OK();
                }
                return MyResult.Failure(string.Empty);
            }
            else
            {
                return _nodeInfo.DeviceOperationRule.CheckMoveModuleCrossRackEvent(_nodeInfo,
                                                                               new CheckMoveModuleCrossRackEventArgs()
                                                                               {
                                                                                   DstRackId = dstRackId,
                                                                                   ModuleBase = srcModulebase,
                                                                                   AppendDirection = AppendDirection.Front
                                                                               });
            }
        }

        /// <summary>
        /// ADD MODULE TO LAST
        /// </summary>
        /// <param name="rackId">ID OF RACK </param>
        /// <param name="deviceId">ID OF DEVICE</param>
        /// <param name="forceInstall">Force to append or not.</param>
        /// <returns>Result</returns>
        public virtual MyResult<Guid> AddModuleToTail(Guid rackId, Int32 deviceId, Boolean forceInstall)
        {
            // Virtual, so subclasses can change how modules are appended. UpdateModuleLayout, Scan
            // and Upload all append through here with forceInstall true. The node receives an
            // empty string as its fourth argument.
            return _nodeInfo.AddModuleToTail(rackId, deviceId, forceInstall, string.Empty);
        }

        /// <summary>
        /// ADD MODULE THE FRONTMOST
        /// </summary>
        /// <param name="rackId">ID OF RACK </param>
        /// <param name="deviceId">ID OF DEVICE</param>
        /// <param name="forceInstall">Force to append or not.</param>
        /// <returns>Result</returns>
        public virtual MyResult<Guid> AddModuleToFront(Guid rackId, Int32 deviceId, Boolean forceInstall)
        {
            // Virtual front insertion. Scan and Upload use it to put a rack's power module before
            // the slot modules.
            return _nodeInfo.AddModuleToFront(rackId, deviceId, forceInstall);
        }

        /// <summary>
        /// INSERT SAME TYPE MODULE
        /// </summary>
        /// <param name="rackId">ID OF RACK </param>
        /// <param name="moduleId">ID OF MODULE</param>
        /// <param name="direction">ADD DIRECTION</param>
        /// <returns>Result</returns>
        public MyResult<Guid> InsertSameModule(Guid rackId, Guid moduleId, AppendDirection direction)
        {
            // The node creates a module of the same type beside moduleId on the side given by
            // direction.
            return _nodeInfo.InsertSameModule(rackId, moduleId, direction);
        }

        /// <summary>
        /// To check if append module in the certain direction
        /// </summary>
        /// <param name="rackId">Rack ID</param>
        /// <param name="direction">Append direction</param>
        /// <returns>Result</returns>
        public MyResult CanAppendModuleForPreAddModule(Guid rackId, AppendDirection direction)
        {
            // Lets the rule say whether any module could go on that side of the rack before a
            // device is chosen.
            return _nodeInfo.DeviceOperationRule.CheckAppendModuleForPreAddModule(_nodeInfo, rackId, direction);
        }

        /// <summary>
        /// ADD MODULE
        /// </summary>
        /// <param name="rackId">ID OF RACK </param>
        /// <param name="deviceId">ID OF DEVICE</param>
        /// <param name="direction">ADD DIRECTION</param>
        /// <param name="forceInstall">Force to append or not.</param>
        /// <returns>Result</returns>
        public MyResult<Guid> AppendModule(Guid rackId, Int32 deviceId, AppendDirection direction, Boolean forceInstall)
        {
            // Any direction other than Tail is treated as Front.
            if (direction == AppendDirection.Tail)
            {
                return AddModuleToTail(rackId, deviceId, forceInstall);
            }
            return AddModuleToFront(rackId, deviceId, forceInstall);
        }

        /// <summary>
        /// 插入模組
        /// </summary>
        /// <param name="rackId">ID OF RACK</param>
        /// <param name="moduleId">ID OF MODULE</param>
        /// <param name="deviceId">ID OF DEVICE</param>
        /// <returns>Result</returns>
        public MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, Int32 deviceId)
        {
            // Inserts a new device after moduleId. ReplaceModule calls this with the left
            // neighbour's id to rebuild the same position.
            return _nodeInfo.InsertAfterModule(rackId, moduleId, deviceId);
        }

        /// <summary>
        /// 插入模組
        /// </summary>
        /// <param name="rackId">ID OF RACK</param>
        /// <param name="moduleId">ID OF MODULE</param>
        /// <param name="deviceId">ID OF DEVICE</param>
        /// <returns>Result</returns>
        public MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, Int32 deviceId)
        {
            // Inserts a new device before moduleId; the node handles placement and rule checks.
            return _nodeInfo.InsertBeforeModule(rackId, moduleId, deviceId);
        }

        /// <summary>
        /// To move module.
        /// </summary>
        /// <param name="srcRackId">Source rack id</param>
        /// <param name="srcModuleId">Source module id</param>
        /// <param name="dstRackId">Destination rack id</param>
        /// <param name="dstModuleId">Destination module id</param>
        /// <param name="direction">Direction</param>
        /// <param name="forReal">For real or not.</param>
        /// <returns>Result</returns>
        public MyResult MoveModule(Guid srcRackId, Guid srcModuleId, Guid dstRackId, Guid dstModuleId, AppendDirection direction, bool forReal)
        {
            // forReal is passed on, so the node can either check or perform the move.
            return _nodeInfo.MoveModule(srcRackId, srcModuleId, dstRackId, dstModuleId, direction, forReal);
        }

        /// <summary>
        /// To check if the rack info is virtual.
        /// </summary>
        /// <param name="rackId">Rack id</param>
        /// <returns>Virtual rack notify.</returns>
        public IVirtualRackNotify GetVirtualRackNotify(Guid rackId)
        {
            // Returns null both when the rack is unknown and when its rack info does not implement
            // IVirtualRackNotify.
            IRackInfo rackInfo = GetRackInfo(rackId);
            return rackInfo == null ? null : rackInfo as IVirtualRackNotify;
        }

        /// <summary>
        /// 取得下一個群組的Master
        /// </summary>
        /// <param name="rackId">RackId</param>
        /// <returns>The next group master</returns>
        public ModuleBase GetNextGroupMaster(Guid rackId)
        {
            // The node decides which module after this rack acts as the next group master.
            return _nodeInfo.GetNextGroupMaster(rackId);
        }

        public bool CheckCanAppendRtuCount(uint rackCount, out string errorMessage)
        {
            // The rule also fills errorMessage; this wrapper only turns its verdict into a bool.
            if (_nodeInfo.DeviceOperationRule.CheckSetRtu(_nodeInfo, rackCount, out errorMessage) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replace function card slot.
        /// </summary>
        /// <param name="rackId">Rack id</param>
        /// <param name="moduleId">Module id</param>
        /// <param name="functionCardPhysicalPortId">Function card physical port id</param>
        /// <param name="type">Function card slot type</param>
        /// <param name="forReal">For real or not</param>
        /// <returns>Result</returns>
        public bool ReplaceFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, FunctionCardSlotType type, bool forReal)
        {
            // An unknown module gives false. With forReal true the slot is really set through
            // AddFunctionCardSlot; with false, SupportFunctionCardSlot only tests whether the type
            // fits that port. The hard cast throws InvalidCastException if the configuration does
            // not implement IFunctionCardBehavior.
            SolsaVel.Network.DeviceBase.ModuleInfo moduleInfo = _nodeInfo.GetModuleInfo(rackId, moduleId);
            if (moduleInfo == null)
            {
                return false;
            }
            if (forReal)
            {
                return ((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).AddFunctionCardSlot(functionCardPhysicalPortId, type);
            }
            return ((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).SupportFunctionCardSlot(functionCardPhysicalPortId, type);
        }

        /// <summary>
        /// Replace function card box.
        /// </summary>
        /// <param name="rackId">Rack id</param>
        /// <param name="moduleId">Module id</param>
        /// <param name="type">Function card box type</param>
        /// <remarks>The method only set the right data.</remarks>
        public void ReplaceFunctionCardBox(Guid rackId, Guid moduleId, FunctionCardBoxType type)
        {
            // An unknown module is ignored silently. Otherwise the box type changes through the
            // configuration's IFunctionCardBehavior, using the same hard cast as
            // ReplaceFunctionCardSlot.
            SolsaVel.Network.DeviceBase.ModuleInfo moduleInfo = _nodeInfo.GetModuleInfo(rackId, moduleId);
            if (moduleInfo == null)
            {
                return;
            }
            ((IFunctionCardBehavior)moduleInfo.Modulebase.FieldBus.HardwareConfiguration).ChangeBoxType(type);
        }

        /// <summary>
        /// To get the project virtual rack list
        /// </summary>
        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            // The node builds the list; it is returned without copying here.
            return _nodeInfo.GetProjectVirtualRackInfoList();
        }

        public TemporaryFile GetTemporaryFile()
        {
            // Download uses this same TemporaryFile for its stop-PLC flag and access code.
            return _nodeInfo.TemporaryFile;
        }

        public override bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
        {
            // Module tags use the pattern "{DetailModuleType}_AS_{bid}_{sid}". For example, a type
            // printing as T at BID 1, SID 3 gives "T_AS_1_3". StationIO tags are set only for
            // As04Sil modules: each IO-Link device with process data gets the same pattern with
            // its port id appended, for example "T_AS_1_3_2". Any other tag type throws
            // NotImplementedException.
            switch (tagType)
            {
                case TagType.Module:
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        int bid, sid;
                        this.GetModuleLocation(moduleBase, out bid, out sid);
                        var baseModule = moduleBase.FieldBus.HardwareConfiguration;
                        var name = string.Format("{0}_AS_{1}_{2}", baseModule.ProductInfo.DetailModuleType, bid, sid);
                        // skipAlreadyExist and the node's AutoCorrectTagName setting are passed
                        // through, so the tag behaviour decides whether an existing name is kept
                        // or corrected.
                        baseModule.TagBehavior.SetDefaultName(name, skipAlreadyExist, this._nodeInfo.AutoCorrectTagName);
                    }
                    break;
                case TagType.StationIO:
                    foreach (var moduleBase in GetAllModuleBaseList())
                    {
                        var baseModule = moduleBase.FieldBus.HardwareConfiguration;
                        int bid, sid;
                        this.GetModuleLocation(moduleBase, out bid, out sid);
                        if (baseModule is As04Sil)
                        {
                            var module = (As04Sil)baseModule;
                            var devices = module.IoLinkMaster.DeviceList;
                            foreach (var device in devices)
                            {
                                // Only devices implementing IIOLinkDeviceProcessData get a name.
                                // The following cast to ITagBehavior requires those devices to
                                // implement that interface as well.
                                if (device is IIOLinkDeviceProcessData)
                                {
                                    var deviceProcessData = (IIOLinkDeviceProcessData)device;
                                    var name2 = string.Format("{0}_AS_{1}_{2}_{3}", baseModule.ProductInfo.DetailModuleType, bid,
                                        sid, device.PortId);
                                    ((ITagBehavior)deviceProcessData).SetDefaultName(name2, skipAlreadyExist,
                                        this._nodeInfo.AutoCorrectTagName);
                                }
                            }
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException();
            }
            return true;
        }

        protected virtual MyResult CopyCutFunctionCardSlot(bool isCut, Guid rackId, Guid moduleId, int? functionCardPhysicalPortId)
        {
            // The node marks or copies the slot; the bool is wrapped into a MyResult with no error
            // message.
            bool result = _nodeInfo.CopyFunctionCardSlot(isCut, rackId, moduleId, functionCardPhysicalPortId);
            return new MyResult() { Result = result };
        }

        protected virtual MyResult<BuildingBlock> PasteModule(Guid rackId, Guid moduleId, AppendDirection direction, bool forReal, int? slotIndex = null)
        {
            // Only a module element can be pasted here. A missing source, a missing element, or an
            // element that carries a function-card port id fails with an empty message.
            var copyCutSource = GetCopyCutSource();
            if (copyCutSource == null || copyCutSource.Element == null ||
               copyCutSource.Element.FunctionCardPhysicalPortId.HasValue)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            var sourceModuleBase = GetModuleBase(copyCutSource.Element.RackId, copyCutSource.Element.ModuleId);
            // Undoes a pending cut: resets the source module's state to its default, clears IsCut
            // on all its function-card slots and empties the copy/cut source. It is called only
            // after the null check below, when a cut module would be pasted onto its own position
            // for real.
            void ClearState()
            {
                sourceModuleBase.FieldBus.HardwareConfiguration.ModuleState = default(ModuleState);
                (sourceModuleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                    .FunctionCardBox.FunctionCardSlotList
                    .ForEach(y => { y.IsCut = false; });
                copyCutSource.Clear();
            }
            if (sourceModuleBase == null)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            // Remote-device modules follow a wider rule for what counts as pasting onto the
            // source's own position.
            bool isRtu = sourceModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.Remote_Device;
            // Pasting a cut module where it already is gives no change. A trial run then reports
            // success with the source's own block; a real run undoes the cut and returns
            // PasteCutModuleFail.
            if (copyCutSource.IsCut)//剪下的貼上
            {
                if (isRtu && direction == AppendDirection.Front)
                {
                    // For a remote device pasted to the front, the target may be the source itself
                    // or the module right of it, since putting it before its right neighbour
                    // leaves it where it is. Example: with order A, S, B, pasting cut S in front
                    // of B is treated as a no-op.
                    var buildingBlockByNextModuleBase = GetNextBuildingBlockByModuleBase(sourceModuleBase, AppendDirection.Tail);
                    if (moduleId == copyCutSource.Element.ModuleId || moduleId == buildingBlockByNextModuleBase.ModuleId)
                    {
                        if (forReal)
                        {
                            ClearState();
                            return MyResult<BuildingBlock>.Failure(Message.PasteCutModuleFail);
                        }
                        return MyResult<BuildingBlock>.OK(
                            new BuildingBlock()
                            {
                                NodeId = copyCutSource.Element.NodeId,
                                RackId = copyCutSource.Element.RackId,
                                ModuleId = copyCutSource.Element.ModuleId
                            });
                    }
                }
                else if (!isRtu && moduleId == copyCutSource.Element.ModuleId)
                {

                    if (forReal)
                    {
                        ClearState();
                        return MyResult<BuildingBlock>.Failure(Message.PasteCutModuleFail);
                    }
                    return MyResult<BuildingBlock>.OK(
                        new BuildingBlock()
                        {
                            NodeId = copyCutSource.Element.NodeId,
                            RackId = copyCutSource.Element.RackId,
                            ModuleId = copyCutSource.Element.ModuleId
                        });
                }
                // Any other cut paste: a trial run asks the rule's CheckPasteCutModule, and a real
                // run lets the node move the module.
                if (!forReal)
                {
                    return _nodeInfo.DeviceOperationRule.CheckPasteCutModule(_nodeInfo, rackId, moduleId, direction);
                }
                return _nodeInfo.PasteCutModule(rackId, moduleId, direction);
            }
            // A copy paste leaves the source untouched; the node handles both trial and real runs.
            return _nodeInfo.PasteCopyModule(rackId, moduleId, direction, forReal);
        }

        protected virtual MyResult<BuildingBlock> PasteFunctionCardSlot(Guid rackId, Guid moduleId, int? functionCardPhysicalPortId, bool forReal)
        {
            BuildingBlock newBuildingBlock = null;
            CopyCutSource copyPaste = GetCopyCutSource();
            // Slot paste needs a source that holds a slot type other than None and an element with
            // a physical port id; anything else fails with an empty message.
            if (copyPaste == null || copyPaste.FunctionCardSlotType == FunctionCardSlotType.None ||
                copyPaste.Element == null || copyPaste.Element.FunctionCardPhysicalPortId == null)
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            ModuleBase sourceModuleBase = GetModuleBase(copyPaste.Element.RackId, copyPaste.Element.ModuleId);
            // Fails if the source module no longer exists, or if it is a group master that is not
            // the main module.
            if (sourceModuleBase == null || (!sourceModuleBase.IsMainModule && sourceModuleBase.IsGroupMaster))
            {
                return MyResult<BuildingBlock>.Failure(string.Empty);
            }
            // A real paste onto the very same slot of the same node cancels the cut marking and
            // returns PasteCutModuleFail. A trial onto the same slot goes on to the normal support
            // check.
            if (copyPaste.Element.NodeId == _nodeInfo.Id && copyPaste.Element.RackId == rackId && copyPaste.Element.ModuleId == moduleId &&
                copyPaste.Element.FunctionCardPhysicalPortId == functionCardPhysicalPortId && forReal)
            {
                sourceModuleBase.FieldBus.HardwareConfiguration.ModuleState = default(ModuleState);
                (sourceModuleBase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.ForEach((x) => { x.IsCut = false; });
                return MyResult<BuildingBlock>.Failure(Message.PasteCutModuleFail);
            }
            // Puts the copied slot type into the target port. The trial run stops right after and
            // reports only whether the target supports it.
            bool result = ReplaceFunctionCardSlot(rackId, moduleId, functionCardPhysicalPortId, copyPaste.FunctionCardSlotType, forReal);
            if (!forReal)
            {
                return new MyResult<BuildingBlock>() { Result = result };
            }
            // On failure the returned block points at the source slot; on success it points at the
            // target slot.
            if (!result)
            {
                newBuildingBlock = new BuildingBlock()
                {
                    NodeId = copyPaste.Element.NodeId,
                    RackId = copyPaste.Element.RackId,
                    ModuleId = copyPaste.Element.ModuleId,
                    FunctionCardPhysicalPortId = copyPaste.Element.FunctionCardPhysicalPortId
                };
            }
            else
            {
                newBuildingBlock = new BuildingBlock()
                {
                    NodeId = _nodeInfo.Id,
                    RackId = rackId,
                    ModuleId = moduleId,
                    FunctionCardPhysicalPortId = functionCardPhysicalPortId
                };
            }
            // A successful cut empties the source port by setting it to None. forReal is true at
            // this point because the trial run has already returned.
            if (result && copyPaste.IsCut)
            {
                ReplaceFunctionCardSlot(copyPaste.Element.RackId, copyPaste.Element.ModuleId, copyPaste.Element.FunctionCardPhysicalPortId, FunctionCardSlotType.None, forReal);
            }
            // The source module is fetched again after the target changed, and its state and the
            // moved slot's IsCut mark are cleared, whether or not the paste succeeded.
            ModuleBase sourceModuleBase2 = GetModuleBase(copyPaste.Element.RackId, copyPaste.Element.ModuleId);
            var sourceSlot = (sourceModuleBase2.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault((x) => x.PhysicalPortId == copyPaste.Element.FunctionCardPhysicalPortId);
            sourceModuleBase2.FieldBus.HardwareConfiguration.ModuleState = default(ModuleState);
            sourceSlot.IsCut = false;
            // Only a cut clears the source. A copy source stays available, so the same slot can be
            // pasted again.
            if (copyPaste.IsCut)
            {
                copyPaste.Clear();
            }
            return new MyResult<BuildingBlock>() { Result = result, ReturnValue = newBuildingBlock };
        }

        /// <summary>
        /// ADD MODULE TO LAST
        /// </summary>
        /// <param name="rackId">ID OF RACK </param>
        /// <param name="moduleInfo">ModuleInfo</param>
        /// <param name="forceInstall">Force to append or not.</param>
        /// <returns>Result</returns>
        private MyResult<Guid> AddModuleToTail(Guid rackId, ModuleInfo moduleInfo, Boolean forceInstall)
        {
            // The private ModuleInfo overloads re-add an existing module object instead of
            // creating one from a device id. ReplaceModule uses them to restore the module it
            // removed.
            return _nodeInfo.AddModuleToTail(rackId, moduleInfo, forceInstall);
        }

        /// <summary>
        /// ADD MODULE THE FRONTMOST
        /// </summary>
        /// <param name="rackId">ID OF RACK </param>
        /// <param name="moduleInfo">ModuleInfo</param>
        /// <param name="forceInstall">Force to append or not.</param>
        /// <returns>Result</returns>
        private MyResult<Guid> AddModuleToFront(Guid rackId, ModuleInfo moduleInfo, Boolean forceInstall)
        {
            // Front counterpart of the ModuleInfo tail overload; it also forwards straight to the
            // node.
            return _nodeInfo.AddModuleToFront(rackId, moduleInfo, forceInstall);
        }

        /// <summary>
        /// ADD MODULE
        /// </summary>
        /// <param name="rackId">ID OF RACK </param>
        /// <param name="moduleInfo">ModuleInfo</param>
        /// <param name="direction">ADD DIRECTION</param>
        /// <param name="forceInstall">Force to append or not.</param>
        /// <returns>Result</returns>
        private MyResult<Guid> AppendModule(Guid rackId, ModuleInfo moduleInfo, AppendDirection direction, Boolean forceInstall)
        {
            // As in the public overload, every direction other than Tail goes to the front.
            if (direction == AppendDirection.Tail)
            {
                return AddModuleToTail(rackId, moduleInfo, forceInstall);
            }
            return AddModuleToFront(rackId, moduleInfo, forceInstall);
        }

        /// <summary>
        /// 插入模組
        /// </summary>
        /// <param name="rackId">ID OF RACK</param>
        /// <param name="moduleId">ID OF MODULE</param>
        /// <param name="moduleInfo">ModuleInfo</param>
        /// <returns>Result</returns>
        private MyResult<Guid> InsertAfterModule(Guid rackId, Guid moduleId, ModuleInfo moduleInfo)
        {
            // Inserts the existing ModuleInfo after moduleId. ReplaceModule uses this when the
            // replaced module had a left neighbour.
            return _nodeInfo.InsertAfterModule(rackId, moduleId, moduleInfo);
        }

        /// <summary>
        /// 插入模組
        /// </summary>
        /// <param name="rackId">ID OF RACK</param>
        /// <param name="moduleId">ID OF MODULE</param>
        /// <param name="moduleInfo">ModuleInfo</param>
        /// <returns>Result</returns>
        private MyResult<Guid> InsertBeforeModule(Guid rackId, Guid moduleId, ModuleInfo moduleInfo)
        {
            // Inserts the existing ModuleInfo before moduleId through the node.
            return _nodeInfo.InsertBeforeModule(rackId, moduleId, moduleInfo);
        }

        /// <summary>
        /// 取得Device管理者
        /// </summary>
        /// <returns>IHwCommunication</returns>
        public IHwCommunication GetHwCommunication()
        {
            // The operator itself implements IHwCommunication, so it returns itself.
            return this;
        }

        public virtual MyResult Scan(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion, bool setDefaultParameter)
        {
            // Set first, so every early failure leaves the caller with a null delegate. Only the
            // path that reaches the end assigns the rebuild function.
            implementResult = null;

            short slaveID = (short)this.ConnectorSetting.SlaveID;
            ModuleBase mainModuleBase = GetMainModuleBase();
            AsStructureScan asStructureScan = this.GetAsStructureScan(mainModuleBase);
            AsSeriesBusinessLogic asSeriesBusinessLogic = this.GetAsSeriesBusinessLogic();
            // Reads the controller's rack and slot layout into asSeriesScanInfo. A failure returns
            // the business logic's LastErrorMessage before anything in the project changes.
            bool result = asSeriesBusinessLogic.Scan(slaveID, asStructureScan, progressNotify, out var asSeriesScanInfo, isTaskCanceled, compareControllerFwAndDdfVersion);
            if (!result)
            {
                return MyResult.Failure(asSeriesBusinessLogic.LastErrorMessage);
            }

            bool isNeedToImplementIiot = false;
            String iiotPassword = String.Empty;
            IiotFileInfo iiotFileInfo = null;
            // The IIoT file step runs only when the business logic is the As300 variant.
            Communication.AsSeries.As300Series as300Series = asSeriesBusinessLogic as Communication.AsSeries.As300Series;
            if (as300Series != null)
            {
                // Looks among the descriptor's function cards for the one whose CardNo equals the
                // card-2 type reported for the CPU slot. It returns true only when that card's
                // ModuleID, read as hex, equals one fixed value. No card, or a null card list,
                // gives false.
                bool isIIotConnect()
                {
                    IFunctionCard functionCard = asStructureScan.FunctionCardList?.FirstOrDefault((x) => x.CardNo == asSeriesScanInfo.CpuSlotInfo.FunctionCard2Type);
                    if (functionCard == null)
                    {
                        return false;
                    }
                    return functionCard.ModuleID.ConvertHexStringToInt32() == 0x0200010A;
                }
                if (isIIotConnect())
                {
                    GetModuleLocation(mainModuleBase, out int nodeId, out int rackId);

                    String name;
                    UInt32 parameterChecksum;
                    byte[] zipData = null;
                    // Name, password and checksum come from the project's FFTP01 card if there is
                    // one, otherwise from the configuration's IIoT object, otherwise from the
                    // fixed name "AS-FFTP01" with checksum 0 and an empty password. Only the card
                    // path also supplies the FTP/MQTT log zip, and only when building it succeeds.
                    AsFFTP01 fftp = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
                    IIndustrialInternetOfThings moduleIiot = mainModuleBase.FieldBus.HardwareConfiguration.GetIndustrialInternetOfThings();
                    if (fftp != null)
                    {
                        iiotPassword = fftp.Password;
                        name = fftp.ToString();
                        parameterChecksum = fftp.CalculateChecksum();
                        MyResult<(String featureLogPath, byte[] featureLog)> result2 = IndustrialInternetOfThingsFactory.GetFtpMqttLogZip(fftp);
                        if (result2.Result)
                        {
                            zipData = result2.ReturnValue.featureLog;
                        }
                    }
                    else if (moduleIiot != null)
                    {
                        iiotPassword = moduleIiot.Password;
                        name = moduleIiot.ToString();
                        parameterChecksum = moduleIiot.CalculateChecksum();
                    }
                    else
                    {
                        name = "AS-FFTP01";
                        parameterChecksum = 0u;
                    }
                    // The file info is addressed by the slave id, the first value from
                    // GetModuleLocation, and the fixed SID of function card 2.
                    iiotFileInfo = new IiotFileInfo(slaveID, nodeId, Communication.AsSeries.As300Series.FUNCTION_CARD_2_SID)
                    {
                        Name = name,
                        Checksum = parameterChecksum
                    };
                    // The first delegate prompts for the password, pre-filled with the current
                    // one. OK stores the new value in the captured local, so later prompts and the
                    // rebuild see it; Cancel returns false. The second delegate supplies the
                    // current password.
                    iiotFileInfo.SetupLoginPasswordEventHandler(() =>
                    {
                        if (MyPasswordRequest.ShowDialogAskPassword(iiotFileInfo.Name + " " + Message.PasswordRequired, iiotPassword, out string newPassword) == DialogResult.OK)
                        {
                            iiotPassword = newPassword;
                            return true;
                        }
                        return false;
                    }, () => iiotPassword);
                    // Two entries are requested: the IoT archive, carrying the local zip if one
                    // was built, and the OPC UA archive, carrying no data.
                    iiotFileInfo.AddFileInfo(FileInfoType.Iot, IndustrialInternetOfThingsFactory.UPLOAD_IOT_ZIP_PATH, zipData);
                    iiotFileInfo.AddFileInfo(FileInfoType.OpcuaNow, IndustrialInternetOfThingsFactory.UPLOAD_OPCUA_NOW_ZIP_PATH, null);

                    // Passed by ref, so the upload may replace the object. The rebuild later reads
                    // FileInfoList from whatever this variable then holds.
                    MyResult uploadResult = as300Series.AsFFTP01FileUpload(asStructureScan, progressNotify, isTaskCanceled, ref iiotFileInfo);
                    if (!uploadResult.Result)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(uploadResult.ErrorMessage)
                            .AppendLine()
                            .AppendFormat(Common.Communication.Language.ScanFailConfirm, iiotFileInfo.Name);
                        // A failed file upload does not end the scan on its own. The user chooses:
                        // No aborts the whole scan with the upload error; Yes carries on without
                        // applying IIoT data.
                        if (MyRestrictMessageBox.ShowDialog(sb.ToString(), Language.Common.Confirm,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            result = false;
                            return MyResult.Failure(uploadResult.ErrorMessage);
                        }
                    }
                    else
                    {
                        isNeedToImplementIiot = true;
                    }
                }
            }

            // Every scanned slot whose module id supports IO-Link gets a ScanMasterInfo, with one
            // port entry for each channel index from 0 up to the sensor count minus one. For
            // example, a count of 4 creates ports 0, 1, 2, 3. The count is cast to byte.
            List<ScanMasterInfo> iolinkMasterList = new List<ScanMasterInfo>();
            foreach (AsSeriesRackInfo rack in asSeriesScanInfo.RackInfoList)
            {
                foreach (AsSeriesSlotInfo slot in rack.SlotInfoList)
                {
                    if (DiaReader.IsSupportIOLinkFromFile(slot.AsSlotConfigData.ModuleId.ToString("X4")))
                    {
                        byte maxChannelCount = (byte)DiaReader.GetIOLinkSensorCountFromFile(slot.AsSlotConfigData.ModuleId.ToString("X4"));
                        ScanMasterInfo scanMasterInfo = new ScanMasterInfo(rack.BID, slot.SID, slaveID, maxChannelCount);
                        for (int i = 0; i < maxChannelCount; i++)
                        {
                            ScanPortInfo scanPortInfo = new ScanPortInfo((byte)i);
                            scanMasterInfo.ScanPortInfoList.Add(scanPortInfo);
                        }
                        iolinkMasterList.Add(scanMasterInfo);
                    }
                }
            }

            bool isNeedToImplementIoLink = false;
            // The IO-Link scan runs only when such masters exist and the user agrees. Declining
            // skips IO-Link in the rebuild; a failed scan aborts with its error.
            if (iolinkMasterList.Any())
            {
                if (MyRestrictMessageBox.ShowDialog(Common.Communication.Language.IOLinkScanConfirm, Language.Common.Confirm,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    MyResult ioLinkResult = asSeriesBusinessLogic.IOLinkScan(ref iolinkMasterList, progressNotify, isTaskCanceled);
                    if (!ioLinkResult.Result)
                    {
                        result = false;
                        return MyResult.Failure(ioLinkResult.ErrorMessage);
                    }
                    isNeedToImplementIoLink = true;
                }
            }

            // The rebuild is deferred: Scan returns OK first, and this delegate changes the
            // project only when the caller invokes it. It captures asSeriesScanInfo, the IIoT data
            // and the IO-Link list. On a failed step it clears all modules and returns false.
            implementResult = () =>
            {
                if (!result)
                {
                    return true;
                }
                // Existing modules are removed, then the CPU-family strategy applies the CPU's DDF
                // version, function cards and RTU settings before any rack is rebuilt.
                ClearAllModule(false);
                ScanResultImplementStrategy strategy = ScanResultImplementStrategy.GetStrategy(mainModuleBase);
                strategy.SetCpuDdfVersion(mainModuleBase, asSeriesScanInfo);
                strategy.SetCpuFunctionCard(this, mainModuleBase, asSeriesScanInfo);
                strategy.SetCpuRtuParameters(mainModuleBase, asSeriesScanInfo);
                // Change notifications are held while the racks are rebuilt. The finally block
                // resumes them even when a step returns false or throws.
                GlobalMyEventHandlerNotify.SuspendNotify();
                try
                {
                    // Remote parameters are reset when new ones are set, except on As524cVariant
                    // CPUs.
                    bool shouldResetRemoteParameters = !(GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase);
                    for (int indexRack = 0; indexRack < asSeriesScanInfo.RackInfoList.Count; indexRack++)
                    {
                        int deviceId = 0;
                        // Racks whose BID has no project rack are skipped, and so are racks that
                        // reported no slots.
                        Guid rackId = GetRackIdByBid(asSeriesScanInfo.RackInfoList[indexRack].BID);
                        if (rackId == default(Guid))
                        {
                            continue;
                        }

                        if (!asSeriesScanInfo.RackInfoList[indexRack].SlotInfoList.Any())
                        {
                            continue; //空機架不加入模組
                        }

                        //Rack電源模組
                        if (asSeriesScanInfo.RackInfoList[indexRack].PowerModuleId != 0)
                        {
                            // A non-zero power module id is turned into a device id and forced in
                            // at the front before the slot modules. If that fails, all modules are
                            // cleared and the rebuild returns false.
                            ushort machineNo = (ushort)asSeriesScanInfo.RackInfoList[indexRack].PowerModuleId;
                            deviceId = DiaReader.GetDiaDeviceIdByMachineCode(machineNo.ToString("X4"), "AS");
                            MyResult<Guid> resultOfAddPowerModule = AddModuleToFront(rackId, deviceId, true);
                            if (!resultOfAddPowerModule.Result)
                            {
                                ClearAllModule(true);
                                Log.Write(Level.Error, resultOfAddPowerModule.ErrorMessage);
                                return false;
                            }
                        }
                        for (int indexModule = 0; indexModule < asSeriesScanInfo.RackInfoList[indexRack].SlotInfoList.Count; indexModule++)
                        {
                            AsSeriesSlotInfo slot = asSeriesScanInfo.RackInfoList[indexRack].SlotInfoList[indexModule];
                            // Null slots and slots reporting ModuleId 0 are skipped.
                            if (slot == null || slot.AsSlotConfigData.ModuleId == 0)
                            {
                                continue; //空slot不加入模組
                            }
                            int moduleValue = slot.AsSlotConfigData.ModuleId;
                            // The slot's DDF version string comes from the last three bytes of its
                            // version field. Both the version choice and the firmware check below
                            // use it.
                            string moduleDdfVersion = DataConvert.GetDdfVersionFromLast3Bytes(slot.AsSlotConfigData.Version);
                            // On a rack with BID above 1, SID 0 describes the rack's head module.
                            // That module is taken from GetRackMainModuleBase and updated in place
                            // instead of being added.
                            if (asSeriesScanInfo.RackInfoList[indexRack].BID > 1 && asSeriesScanInfo.RackInfoList[indexRack].SlotInfoList[indexModule].SID == 0)
                            {
                                ModuleBase remoteMainModuleBase = GetRackMainModuleBase(rackId);
                                // Moves the module to the DDF version that best fits the firmware.
                                // If the firmware is still older than that version, a warning is
                                // logged and stored on the module.
                                remoteMainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(moduleDdfVersion);
                                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(remoteMainModuleBase, moduleDdfVersion))
                                {
                                    GetModuleLocation(remoteMainModuleBase, out _, out int sid);
                                    SetModuleDdfVersionWarningText(GetRackName(rackId), sid.ToString(), remoteMainModuleBase, moduleDdfVersion);
                                }

                                // Parameters are applied only when the slot carries config data
                                // and the caller did not ask for default parameters. With firmware
                                // older than the DDF version, a warning is shown and the
                                // parameters are skipped.
                                if (slot.ConfigData.Any() == false || setDefaultParameter)
                                {
                                    continue; //未設定參數略過
                                }
                                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(remoteMainModuleBase, moduleDdfVersion))
                                {
                                    GetModuleLocation(remoteMainModuleBase, out _, out int sid);
                                    ShowModuleParameterNotScannedWarning(GetRackName(rackId), sid.ToString(), remoteMainModuleBase, moduleDdfVersion);
                                    continue;
                                }
                                MyResult resultOfSetModuleParameter1 = remoteMainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Scan, slot.ConfigData, shouldResetRemoteParameters);
                                if (!resultOfSetModuleParameter1.Result)
                                {
                                    ClearAllModule(true);
                                    Log.Write(Level.Error, resultOfSetModuleParameter1.ErrorMessage);
                                    return false;
                                }
                                continue;
                            }
                            // Every other slot becomes a new module forced in at the tail, so
                            // project order follows scan order.
                            string key = moduleValue.ToString("X4");
                            deviceId = DiaReader.GetDiaDeviceIdByMachineCode(key, "AS");
                            MyResult<Guid> resultOfAddModule = AddModuleToTail(rackId, deviceId, true);
                            if (!resultOfAddModule.Result)
                            {
                                ClearAllModule(true);
                                Log.Write(Level.Error, resultOfAddModule.ErrorMessage);
                                return false;
                            }
                            // An unknown device is still added; only a warning with rack name, SID
                            // and machine-code key is logged.
                            if (DiaReader.IsDdfUnknownDevice(deviceId))
                            {
                                Log.Write(Level.Warning, string.Format(Message.UnknownDeviceInfo, GetRackName(rackId), slot.SID, key));
                            }

                            ModuleBase moduleBase = GetModuleBase(rackId, resultOfAddModule.ReturnValue);
                            // Same version fitting and warning as for the remote head module,
                            // applied to the newly added module.
                            moduleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(moduleDdfVersion);
                            if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(moduleBase, moduleDdfVersion))
                            {
                                GetModuleLocation(moduleBase, out _, out int sid);
                                SetModuleDdfVersionWarningText(GetRackName(rackId), sid.ToString(), moduleBase, moduleDdfVersion);
                            }

                            // Function cards are set only inside this branch. A module skipped by
                            // the firmware-age continue gets neither parameters nor function
                            // cards.
                            if (slot.ConfigData.Any())
                            {
                                //設定參數
                                if (!setDefaultParameter)
                                {
                                    if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(moduleBase, moduleDdfVersion))
                                    {
                                        GetModuleLocation(moduleBase, out _, out int sid);
                                        ShowModuleParameterNotScannedWarning(GetRackName(rackId), sid.ToString(), moduleBase, moduleDdfVersion);
                                        continue;
                                    }
                                    MyResult resultOfSetModuleParameter = moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.Scan, slot.ConfigData, shouldResetRemoteParameters);
                                    if (!resultOfSetModuleParameter.Result)
                                    {
                                        ClearAllModule(true);
                                        Log.Write(Level.Error, resultOfSetModuleParameter.ErrorMessage);
                                        return false;
                                    }
                                }

                                if (slot.IsSupportFunctionCard)
                                {
                                    // Card slot 0 and slot 1 take the two card types the
                                    // controller reported for this slot.
                                    SetFunctionCard(rackId, resultOfAddModule.ReturnValue, FunctionCardBoxSlot.Slot0, slot.FunctionCard1Type);
                                    SetFunctionCard(rackId, resultOfAddModule.ReturnValue, FunctionCardBoxSlot.Slot1, slot.FunctionCard2Type);
                                }
                            }
                        }
                    }
                    // The configuration is compiled after all racks are built and before the IIoT
                    // and IO-Link steps, which look modules up by location.
                    _nodeInfo.CompileHardwareConfiguration();
                    if (isNeedToImplementIiot)
                    {
                        byte[] featureLogData = null;
                        byte[] extendIpData = null;

                        // The IoT entry supplies the feature log, and Opcua or OpcuaNow entries
                        // supply the extended data. If several entries share a type, the last one
                        // wins.
                        foreach (IiotFileInfo.FileInfo info in iiotFileInfo.FileInfoList)
                        {
                            switch (info.Type)
                            {
                                case FileInfoType.Iot:
                                    featureLogData = info.Data;
                                    break;
                                case FileInfoType.Opcua:
                                case FileInfoType.OpcuaNow:
                                    extendIpData = info.Data;
                                    break;
                            }
                        }
                        AsFFTP01 fftp = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
                        // The password, which the dialog may have changed, is written to the
                        // project's FFTP01 card before the downloaded data is applied to it.
                        fftp.Password = iiotPassword;
                        IndustrialInternetOfThingsFactory.SetParameter( fftp, featureLogData, extendIpData);
                    }
                    if (isNeedToImplementIoLink)
                    {
                        foreach (ScanMasterInfo scanMasterInfo in iolinkMasterList)
                        {
                            // Each master is found again by BID and SID in the rebuilt project,
                            // and every scanned port becomes an IO-Link device on it.
                            IIoLinkInfo iIoLinkInfo = GetModuleByLocation(scanMasterInfo.BID, scanMasterInfo.SID).FieldBus.HardwareConfiguration as IIoLinkInfo;
                            IOLinkMaster iolinkMaster = iIoLinkInfo.IoLinkMaster;
                            foreach (ScanPortInfo port in scanMasterInfo.ScanPortInfoList)
                            {
                                IOLinkDeviceBase iolinkDevice = IOLinkFactory.GetIOLinkDeviceBaseByScanPortInfo(port);
                                iolinkMaster.AddIOLinkDevice(iolinkDevice);
                                // Unknown devices are kept but logged. Rack index 0 uses the
                                // main-rack message; any other index uses the RTU message, which
                                // includes that index.
                                if (iolinkDevice is IOLinkDeviceIsUnknown unknownDevice)
                                {
                                    Guid rackId = GetRackIdByBid(scanMasterInfo.BID);
                                    int rackNo = GetRackIndexByRackId(rackId);
                                    if (rackNo == 0)
                                    {
                                        Log.Write(Level.Warning, string.Format(Message.MainPortNotMappingIoddFile, scanMasterInfo.SID, unknownDevice.PortId,
                                            unknownDevice.ProductId, unknownDevice.Version,unknownDevice.VendorId, unknownDevice.DeviceId));
                                    }
                                    else
                                    {
                                        Log.Write(Level.Warning, string.Format(Message.RTUPortNotMappingIoddFile, rackNo, scanMasterInfo.SID, unknownDevice.PortId,
                                            unknownDevice.ProductId, unknownDevice.Version, unknownDevice.VendorId, unknownDevice.DeviceId));
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                }
                return true;
            };

            // Returns success before the rebuild happens; the caller must invoke implementResult
            // to apply the scan.
            return MyResult.OK();
        }

        /// <summary>
        /// Isolates the CPU-specific part of the scan rebuild. As524cVariant CPUs get a strategy
        /// whose steps do nothing, and every other CPU gets the As300-style one.
        /// </summary>
        private abstract class ScanResultImplementStrategy
        {
            /// <summary>
            /// Chosen from the main module's hardware-configuration type, the same test Upload's
            /// strategy factory uses.
            /// </summary>
            public static ScanResultImplementStrategy GetStrategy(ModuleBase moduleBase)
            {
                if (moduleBase.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                {
                    return new AS524cVariantScanResultImplementStrategy();
                }
                return new AS300VariantScanResultImplementStrategy();
            }

            /// <summary>
            /// Applies the CPU's own DDF version from the scanned system data.
            /// </summary>
            internal abstract void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);

            /// <summary>
            /// Receives the operator so it can use its function-card helpers.
            /// </summary>
            internal abstract void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase,
                AsSeriesInfo asSeriesScanInfo);

            /// <summary>
            /// Writes working mode and remote-module count onto the CPU's RTU behaviour.
            /// </summary>
            internal abstract void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo);
        }

        /// <summary>
        /// Used for every CPU that is not an As524cVariant.
        /// </summary>
        private sealed class AS300VariantScanResultImplementStrategy : ScanResultImplementStrategy
        {
            /// <summary>
            /// Reads the DDF version from the last two bytes of CPUModuleVer, moves the CPU to the
            /// best-fitting version, and logs a CPU-group warning if the firmware is older.
            /// </summary>
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                // 批次設置批次掃描的結果
                string mpudv = DataConvert.GetDdfVersionFromLast2Bytes(asSeriesScanInfo.AsSystemData.CPUModuleVer);
                mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(mpudv);
                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(mainModuleBase, mpudv))
                {
                    SetModuleDdfVersionWarningText(Message.CpuGroup, UserInterface.ModuleCpu, mainModuleBase, mpudv);
                }
            }

            /// <summary>
            /// First resets the down slot and function-card slot 1 to None, then sets card slots 0
            /// and 1 from the two types the controller reported for the CPU slot.
            /// </summary>
            internal override void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase,
                AsSeriesInfo asSeriesScanInfo)
            {
                BuildingBlock mainBuildBlock = op.GetBuildingBlockByModuleBase(mainModuleBase);
                IFunctionCardBox functionCardBox = op.GetFunctionCardBox(mainBuildBlock.RackId, mainBuildBlock.ModuleId);
                op.AddFunctionCardSlot(mainBuildBlock.RackId, mainBuildBlock.ModuleId, functionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.DownSlot), FunctionCardSlotType.None);
                op.AddFunctionCardSlot(mainBuildBlock.RackId, mainBuildBlock.ModuleId, functionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardSlot1), FunctionCardSlotType.None);
                op.SetFunctionCard(mainBuildBlock.RackId, mainBuildBlock.ModuleId, FunctionCardBoxSlot.Slot0, asSeriesScanInfo.CpuSlotInfo.FunctionCard1Type);
                op.SetFunctionCard(mainBuildBlock.RackId, mainBuildBlock.ModuleId, FunctionCardBoxSlot.Slot1, asSeriesScanInfo.CpuSlotInfo.FunctionCard2Type);
            }

            /// <summary>
            /// The working mode comes from FcopmMode. The remote count is the highest BID minus
            /// one: for example, BIDs 1, 2 and 4 give 3. Max throws on an empty rack list.
            /// </summary>
            internal override void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
                mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetWorkingModeParameterNo((int)asSeriesScanInfo.CpuSlotInfo.FcopmMode);
                mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount((int)asSeriesScanInfo.CpuSlotInfo.FcopmMode, (int)asSeriesScanInfo.RackInfoList.Max((x) => x.BID) - 1);
            }
        }

        /// <summary>
        /// Used for As524cVariant CPUs: all three steps do nothing, so the scanned CPU data leaves
        /// the main module unchanged.
        /// </summary>
        private sealed class AS524cVariantScanResultImplementStrategy : ScanResultImplementStrategy
        {
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
            }

            internal override void SetCpuFunctionCard(NodeOperatorAS op, ModuleBase mainModuleBase,
                AsSeriesInfo asSeriesScanInfo)
            {
            }

            internal override void SetCpuRtuParameters(ModuleBase mainModuleBase, AsSeriesInfo asSeriesScanInfo)
            {
            }
        }

        /// <summary>
        /// Upload strategy for every CPU that is not an As524cVariant.
        /// </summary>
        private sealed class AS300VariantUploadResultImplementStrategy : UploadResultImplementStrategy
        {
            /// <summary>
            /// Returns a clone moved to the DDF version given by the last two bytes of
            /// CPUModuleVer. Upload reads parameter and data-exchange lists from it, while the
            /// project's own configuration stays untouched.
            /// </summary>
            internal override HardwareConfiguration GetHwConfigWithDiffCpuDdfVersion(ModuleBase mainModuleBase,
                AsSystemData systemData)
            {
                HardwareConfiguration hwConfig = mainModuleBase.FieldBus.HardwareConfiguration.Clone();
                var moduleDdfVersion = DataConvert.GetDdfVersionFromLast2Bytes(systemData.CPUModuleVer);
                hwConfig.ChangeToMostCompatibleDdfVersion(moduleDdfVersion);
                return hwConfig;
            }

            /// <summary>
            /// Same version fitting and warning as the scan strategy, applied to the uploaded
            /// system data.
            /// </summary>
            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesUploadInfo)
            {
                //批次設置manual scan的結果
                var mpudv = DataConvert.GetDdfVersionFromLast2Bytes(asSeriesUploadInfo.AsSystemData.CPUModuleVer);
                mainModuleBase.FieldBus.HardwareConfiguration.ChangeToMostCompatibleDdfVersion(mpudv);
                if (!IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(mainModuleBase, mpudv))
                {
                    SetModuleDdfVersionWarningText(Message.CpuGroup, UserInterface.ModuleCpu, mainModuleBase, mpudv);
                }
            }

            /// <summary>
            /// Uses ChangeDdfVersion with the exact uploaded version, not the best-fitting one.
            /// </summary>
            internal override void SetModuleDdfVersion(ModuleBase moduleBase, string moduleDdfVersion)
            {
                moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(moduleDdfVersion);
            }

            /// <summary>
            /// Reads the working-mode parameter's current value as hex from the CPU's value list,
            /// then sets the remote-module count to rack count minus one; for example, 3 uploaded
            /// racks give 2. The scan strategy uses the highest BID instead.
            /// </summary>
            internal override void SetMpuCanPortWorkingMode(ModuleBase cpuModuleBase, AsSeriesInfo asSeriesInfo)
            {
                int workingModeParameterNo = cpuModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                int workingModeValue = cpuModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
                        .FirstOrDefault((x) => x.Param_N == workingModeParameterNo).Value.ConvertHexStringToInt32();
                cpuModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(workingModeValue, asSeriesInfo.RackInfoList.Count - 1);
            }

            /// <summary>
            /// The parameter's begin address is formatted as hex without padding, for example 4096
            /// gives "1000", and the CPU sets the value by address.
            /// </summary>
            internal override void SetMpuParameter(ModuleBase cpuModuleBase, ParameterInfo parameter, string data)
            {
                ((IAsCpuParameter)cpuModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAddress(parameter.BeginAddr.ToString("X"), data, null);
            }
        }

        /// <summary>
        /// Upload strategy for As524cVariant CPUs.
        /// </summary>
        private sealed class AS524cVariantUploadResultImplementStrategy : UploadResultImplementStrategy
        {
            internal override HardwareConfiguration GetHwConfigWithDiffCpuDdfVersion(ModuleBase mainModuleBase,
                AsSystemData systemData)
            {
                // Returns an unchanged clone; the CPU's DDF version is not adjusted for these
                // CPUs.
                return mainModuleBase.FieldBus.HardwareConfiguration.Clone();
            }

            internal override void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesUploadInfo)
            {
            }

            /// <summary>
            /// An uploaded version of "00.00.00" switches the module to the newest DDF version and
            /// logs that; any other value is applied exactly.
            /// </summary>
            internal override void SetModuleDdfVersion(ModuleBase moduleBase, string moduleDdfVersion)
            {
                if (moduleDdfVersion == "00.00.00")
                {
                    moduleBase.FieldBus.HardwareConfiguration.ChangeToLatestDdfVersion();
                    Log.Write(Level.Info, "Upload data said the DDF version is " + moduleDdfVersion + ", change to latest version instead.");
                    return;
                }
                moduleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(moduleDdfVersion);
            }

            /// <summary>
            /// The CAN port working mode is not set for these CPUs.
            /// </summary>
            internal override void SetMpuCanPortWorkingMode(ModuleBase cpuModuleBase, AsSeriesInfo asSeriesInfo)
            {
            }

            /// <summary>
            /// Sets the parameter by area code, formatted as "0x" plus four hex digits; for example
            /// 18 gives "0x0012".
            /// </summary>
            internal override void SetMpuParameter(ModuleBase cpuModuleBase, ParameterInfo parameter, string data)
            {
                String areaCode = "0x" + parameter.AreaCode.ToString("X4");
                ((IAhCpuParameter)cpuModuleBase.FieldBus.HardwareConfiguration).SetCpuParameterByAreaCode(areaCode, data);
            }
        }

        /// <summary>
        /// Upload counterpart of ScanResultImplementStrategy, with extra steps for module DDF
        /// version, CAN working mode and single CPU parameters.
        /// </summary>
        private abstract class UploadResultImplementStrategy
        {
            public static UploadResultImplementStrategy GetStrategy(ModuleBase moduleBase)
            {
                if (moduleBase.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                {
                    return new AS524cVariantUploadResultImplementStrategy();
                }
                return new AS300VariantUploadResultImplementStrategy();
            }

            internal abstract HardwareConfiguration GetHwConfigWithDiffCpuDdfVersion(ModuleBase mainModuleBase,
                AsSystemData systemData);

            internal abstract void SetCpuDdfVersion(ModuleBase mainModuleBase, AsSeriesInfo asSeriesUploadInfo);

            internal abstract void SetModuleDdfVersion(ModuleBase moduleBase, string moduleDdfVersion);

            internal abstract void SetMpuCanPortWorkingMode(ModuleBase cpuModuleBase, AsSeriesInfo asSeriesInfo);

            internal abstract void SetMpuParameter(ModuleBase cpuModuleBase, ParameterInfo parameterInfo, String data);
        }

        /// <summary>
        /// Runs an optional pre-step, the hardware download and an optional post-step. The first
        /// failure returns LastErrorMessage. The TemporaryFile's IsStopPlc flag is reset before the
        /// pre-step and handed to both pre and post steps, together with its access code.
        /// downloadData is as-cast, so any object that is not an AsSeriesInfo arrives as null.
        /// </summary>
        public virtual MyResult Download(Action<int> progressNotify, object downloadData, ReferenceBool isTaskCanceled, bool compareFirmwareAndDdfVersion, bool isNeedPreDownload, bool isNeedPostDownload)
        {
            short slaveID = (short)ConnectorSetting.SlaveID;
            var asSeriesInfo = downloadData as AsSeriesInfo;
            var mainModuleBase = GetMainModuleBase();
            var asStructureGetDeviceDataAndCheck = GetAsStructureDeviceDataAndCheck(mainModuleBase);
            var asSeriesBusinessLogic = GetAsSeriesBusinessLogic();
            var temporaryFile = _nodeInfo.TemporaryFile;

            //Pre Action
            if (isNeedPreDownload)
            {
                temporaryFile.IsStopPlc.Value = false;
                if (!asSeriesBusinessLogic.PreHwDownload(slaveID, asStructureGetDeviceDataAndCheck, asSeriesInfo, progressNotify, isTaskCanceled, temporaryFile.IsStopPlc, temporaryFile.AccessCode,
                    mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion))
                {
                    return MyResult.Failure(asSeriesBusinessLogic.LastErrorMessage);
                }
            }

            //Download Action
            if (!asSeriesBusinessLogic.HwDownload(slaveID, asStructureGetDeviceDataAndCheck, asSeriesInfo, temporaryFile.AccessCode, progressNotify, isTaskCanceled))
            {
                return MyResult.Failure(asSeriesBusinessLogic.LastErrorMessage);
            }

            //Post Action
            if (isNeedPostDownload)
            {
                if (!asSeriesBusinessLogic.PostHwDownload(slaveID, temporaryFile.IsStopPlc, temporaryFile.AccessCode))
                {
                    return MyResult.Failure(asSeriesBusinessLogic.LastErrorMessage);
                }
            }

            // Reports 100 percent only after every requested stage succeeded.
            if (progressNotify != null)
            {
                progressNotify(100);
            }

            return MyResult.OK();
        }

        public virtual MyResult Upload(Action<int> progressNotify, out Func<bool> implementResult, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            implementResult = null;

            AsSeriesBusinessLogic asSeriesBusinessLogic = GetAsSeriesBusinessLogic();
            short slaveID = (short)ConnectorSetting.SlaveID;
            var mainModuleBase = GetMainModuleBase();
            var asStructureGetDeviceDataAndCheck = GetAsStructureUpload(mainModuleBase);
            // The callback fires once the controller's system data is read. It swaps the
            // descriptor's parameter, data-exchange and value lists for those of a strategy-built
            // clone whose DDF version matches the controller's CPU.
            Boolean result = asSeriesBusinessLogic.Upload(slaveID, asStructureGetDeviceDataAndCheck, progressNotify, out AsSeriesInfo asSeriesUploadInfo, isTaskCanceled,
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion,
                (systemData, structureUpload) =>
                {
                    var hwConfig = UploadResultImplementStrategy.GetStrategy(mainModuleBase)
                        .GetHwConfigWithDiffCpuDdfVersion(mainModuleBase, systemData);
                    structureUpload.ParamRWList = hwConfig.DdfInfo.UserDefine.PLC.ParamRWList;
                    structureUpload.DataExchangeList = hwConfig.DdfInfo.UserDefine.PLC.DataExchangeList;
                    structureUpload.DdfParameterValueList = hwConfig.ParameterBehavior.DdfParameterValueList;
                });

            if (!result)
            {
                return MyResult.Failure(asSeriesBusinessLogic.LastErrorMessage);
            }

            bool isNeedToImplementIiot = false;
            String iiotPassword = String.Empty;
            IiotFileInfo iiotFileInfo = null;
            Communication.AsSeries.As300Series as300Series = asSeriesBusinessLogic as Communication.AsSeries.As300Series;
            if (as300Series != null)
            {
                // Unlike Scan, this reads card 2's detection mode and manual card choice from the
                // uploaded CPU parameters. It is true only for Manual mode with FC_AS_FFTP01
                // chosen. A configuration that is not an As300Series, or a parameter that cannot
                // be read, gives false.
                bool isIIotConnect()
                {
                    SolsaVel.Network.DeviceBase.As300Series cpu = mainModuleBase.FieldBus.HardwareConfiguration as SolsaVel.Network.DeviceBase.As300Series;
                    if (cpu == null)
                    {
                        return false;
                    }

                    CardDetectMode cardDetectMode = default(CardDetectMode);
                    if (!((As300VariantCpuBase)cpu).GetCpuParameterCard2_DetectionMode(asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList, out cardDetectMode))
                    {
                        return false;
                    }

                    FunctionCardSlotType card = default(FunctionCardSlotType);
                    if (!((As300VariantCpuBase)cpu).GetCpuParameterCard2_ManualSelectCard(asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList, out card))
                    {
                        return false;
                    }

                    return cardDetectMode == CardDetectMode.Manual && card == FunctionCardSlotType.FC_AS_FFTP01;
                }
                if (isIIotConnect())
                {
                    GetModuleLocation(mainModuleBase, out int nodeId, out int rackId);
                    // The file upload needs a scan-style descriptor because it carries the
                    // function-card list.
                    AsStructureScan asStructureScan = GetAsStructureScan(mainModuleBase);

                    String name;
                    UInt32 parameterChecksum;
                    byte[] zipData = null;
                    AsFFTP01 fftp = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
                    IIndustrialInternetOfThings moduleIiot = mainModuleBase.FieldBus.HardwareConfiguration.GetIndustrialInternetOfThings();
                    // Same source order as in Scan: the project's FFTP01 card, then the IIoT
                    // object, then the fixed name with checksum 0.
                    if (fftp != null)
                    {
                        iiotPassword = fftp.Password;
                        name = fftp.ToString();
                        parameterChecksum = fftp.CalculateChecksum();
                        MyResult<(String ftpPathName, Byte[] ftpData)> result2 = IndustrialInternetOfThingsFactory.GetFtpMqttLogZip(fftp);
                        if (result2.Result)
                        {
                            zipData = result2.ReturnValue.ftpData;
                        }
                    }
                    else if (moduleIiot != null)
                    {
                        iiotPassword = moduleIiot.Password;
                        name = moduleIiot.ToString();
                        parameterChecksum = moduleIiot.CalculateChecksum();
                    }
                    else
                    {
                        name = "AS-FFTP01";
                        parameterChecksum = 0u;
                    }
                    iiotFileInfo = new IiotFileInfo(slaveID, nodeId, Communication.AsSeries.As300Series.FUNCTION_CARD_2_SID)
                    {
                        Name = name,
                        Checksum = parameterChecksum
                    };
                    iiotFileInfo.SetupLoginPasswordEventHandler(() =>
                    {
                        if (MyPasswordRequest.ShowDialogAskPassword(iiotFileInfo.Name + " " + Message.PasswordRequired, iiotPassword, out string newPassword) == DialogResult.OK)
                        {
                            iiotPassword = newPassword;
                            return true;
                        }
                        return false;
                    }, () => iiotPassword);
                    iiotFileInfo.AddFileInfo(FileInfoType.Iot, IndustrialInternetOfThingsFactory.UPLOAD_IOT_ZIP_PATH, zipData);
                    iiotFileInfo.AddFileInfo(FileInfoType.OpcuaNow, IndustrialInternetOfThingsFactory.UPLOAD_OPCUA_NOW_ZIP_PATH, null);

                    // As in Scan, a failed file upload lets the user abort with No or continue
                    // without IIoT data with Yes.
                    MyResult uploadResult = as300Series.AsFFTP01FileUpload(asStructureScan, progressNotify, isTaskCanceled, ref iiotFileInfo);
                    if (!uploadResult.Result)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(uploadResult.ErrorMessage)
                            .AppendLine()
                            .AppendFormat(Common.Communication.Language.UploadFailConfirm, iiotFileInfo.Name);
                        if (MyRestrictMessageBox.ShowDialog(sb.ToString(), Language.Common.Confirm,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            result = false;
                            return MyResult.Failure(uploadResult.ErrorMessage);
                        }
                    }
                    else
                    {
                        isNeedToImplementIiot = true;
                    }
                }
            }

            // One upload master per IO-Link-capable slot, created without port entries.
            // IOLinkUpload fills each master through ref, and any failure aborts the upload.
            List<UploadMasterInfo> ioLinkUploadMasterList = new List<UploadMasterInfo>();
            foreach (AsSeriesRackInfo rack in asSeriesUploadInfo.RackInfoList)
            {
                foreach (AsSeriesSlotInfo slot in rack.SlotInfoList)
                {
                    if (DiaReader.IsSupportIOLinkFromFile(slot.AsSlotConfigData.ModuleId.ToString("X4")))
                    {
                        byte maxChannelCount = (byte)DiaReader.GetIOLinkSensorCountFromFile(slot.AsSlotConfigData.ModuleId.ToString("X4"));
                        UploadMasterInfo uploadMasterInfo = new UploadMasterInfo(rack.BID, slot.SID, slaveID, maxChannelCount);
                        ioLinkUploadMasterList.Add(uploadMasterInfo);
                    }
                }
            }
            if (ioLinkUploadMasterList.Any())
            {
                for (int i = 0; i < ioLinkUploadMasterList.Count; i++)
                {
                    UploadMasterInfo uploadMasterInfo = ioLinkUploadMasterList[i];
                    MyResult uploadResult =
                        asSeriesBusinessLogic.IOLinkUpload(asStructureGetDeviceDataAndCheck, ref uploadMasterInfo,
                            progressNotify, isTaskCanceled);
                    if (!uploadResult.Result)
                    {
                        result = false;
                        return MyResult.Failure(uploadResult.ErrorMessage);
                    }
                }
            }

            // Each parameter's 16-bit words are joined as four-digit hex, for example the words
            // 0x0001 and 0x00FF give "000100FF". The string goes to the strategy, which writes it
            // by address or by area code.
            void ImplementMpu(List<ParameterInfo> parameterInfoList)
            {
                UploadResultImplementStrategy mpuStrategy = UploadResultImplementStrategy.GetStrategy(mainModuleBase);
                foreach (ParameterInfo parameterInfo in parameterInfoList)
                {
                    string data = string.Empty;
                    foreach (ushort value in parameterInfo.DataList)
                    {
                        data += value.ToString("X4");
                    }
                    mpuStrategy.SetMpuParameter(mainModuleBase, parameterInfo, data);
                }
            }

            // Deferred rebuild, invoked by the caller after Upload returns OK. It replaces all
            // modules with the uploaded layout, parameters, enable flags, IO-Link devices, tags
            // and IIoT data.
            implementResult = () =>
            {
                if (!result)
                {
                    return true;
                }
                ClearAllModule(true);

                //Step 8-14. Set the parameter of CPU
                UploadResultImplementStrategy strategy = UploadResultImplementStrategy.GetStrategy(mainModuleBase);
                strategy.SetCpuDdfVersion(mainModuleBase, asSeriesUploadInfo);
                var mainBuildBlock = GetBuildingBlockByModuleBase(mainModuleBase);
                var functionCardBox = GetFunctionCardBox(mainBuildBlock.RackId, mainBuildBlock.ModuleId);
                // Resets CPU function-card slot 1 and the down slot to None, then applies the CPU
                // parameters, the data-exchange table and the working mode, in that order.
                AddFunctionCardSlot(mainBuildBlock.RackId, mainBuildBlock.ModuleId, functionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardSlot1), FunctionCardSlotType.None);
                AddFunctionCardSlot(mainBuildBlock.RackId, mainBuildBlock.ModuleId, functionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.DownSlot), FunctionCardSlotType.None);
                ImplementMpu(asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList);
                mainModuleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(asSeriesUploadInfo.CpuSlotInfo.DataExchangeList);
                strategy.SetMpuCanPortWorkingMode(mainModuleBase, asSeriesUploadInfo);

                try
                {
                    // Suspended inside the try, so the finally resumes notifications on every exit
                    // from the rebuild.
                    GlobalMyEventHandlerNotify.SuspendNotify();

                    bool shouldResetRemoteParameters =
                        !(GetMainModuleBase().FieldBus.HardwareConfiguration is As524cVariantCpuBase);

                    //Setp 15. Save the slot information of all racks.
                    Int32 moduleEnableCount = 0;
                    for (int indexRack = 0; indexRack < asSeriesUploadInfo.RackInfoList.Count; indexRack++)
                    {
                        int deviceId = 0;
                        Guid rackId = GetRackIdByBid(asSeriesUploadInfo.RackInfoList[indexRack].BID);
                        if (rackId == default(Guid))
                        {
                            continue;
                        }

                        if (!asSeriesUploadInfo.RackInfoList[indexRack].SlotInfoList.Any())
                        {
                            continue;
                        }

                        //Rack電源模組
                        if (asSeriesUploadInfo.RackInfoList[indexRack].PowerModuleId != 0)
                        {
                            // As in Scan, a non-zero power module id is forced in at the front,
                            // and failure clears everything and returns false.
                            ushort machineNo = asSeriesUploadInfo.RackInfoList[indexRack].PowerModuleId;
                            deviceId = DiaReader.GetDiaDeviceIdByMachineCode(machineNo.ToString("X4"), "AS");
                            MyResult<Guid> resultOfAddPowerModule = AddModuleToFront(rackId, deviceId, true);
                            if (!resultOfAddPowerModule.Result)
                            {
                                ClearAllModule(true);
                                Log.Write(Level.Error, resultOfAddPowerModule.ErrorMessage);
                                return false;
                            }
                        }
                        for (int indexModule = 0;
                            indexModule < asSeriesUploadInfo.RackInfoList[indexRack].SlotInfoList.Count;
                            indexModule++)
                        {
                            AsSeriesSlotInfo slot = asSeriesUploadInfo.RackInfoList[indexRack].SlotInfoList[indexModule];
                            if (slot != null)
                            {
                                // Unlike Scan, ModuleId 0 is not skipped here: a warning is logged
                                // and the slot is still processed.
                                if (slot.AsSlotConfigData.ModuleId == 0)
                                {
                                    Log.Write(Level.Warning, Message.UnknownDeviceType);
                                }

                                var moduleDdfVersion = DataConvert.GetDdfVersionFromLast3Bytes(slot.AsSlotConfigData.Version);

                                // A remote rack's head module (BID above 1, SID 0) takes its
                                // device range from the slot even when no config data arrived.
                                // Only with config data does it get the exact DDF version and
                                // parameters.
                                if (asSeriesUploadInfo.RackInfoList[indexRack].BID > 1 &&
                                    asSeriesUploadInfo.RackInfoList[indexRack].SlotInfoList[indexModule].SID == 0)
                                {
                                    ModuleBase remoteMainModuleBase = GetRackMainModuleBase(rackId);
                                    remoteMainModuleBase.SetDeviceRange(slot.AsSlotConfigData);
                                    if (!slot.ConfigData.Any())
                                    {
                                        continue; //未設定參數略過
                                    }
                                    remoteMainModuleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(moduleDdfVersion);
                                    MyResult resultOfSetModuleParameter1 = remoteMainModuleBase.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(
                                            CommunicationAction.Upload, slot.ConfigData, shouldResetRemoteParameters);
                                    if (!resultOfSetModuleParameter1.Result)
                                    {
                                        ClearAllModule(true);
                                        Log.Write(Level.Error, resultOfSetModuleParameter1.ErrorMessage);
                                        return false;
                                    }
                                    continue;
                                }
                                int moduleValue = slot.AsSlotConfigData.ModuleId;
                                string key = moduleValue.ToString("X4");
                                // The machine-code key and device lookup work as in Scan; the
                                // module is forced in at the tail.
                                deviceId = DiaReader.GetDiaDeviceIdByMachineCode(key, "AS");
                                MyResult<Guid> resultOfAddModule = AddModuleToTail(rackId, deviceId, true);
                                if (!resultOfAddModule.Result)
                                {
                                    ClearAllModule(true);
                                    Log.Write(Level.Error, resultOfAddModule.ErrorMessage);
                                    return false;
                                }
                                if (DiaReader.IsDdfUnknownDevice(deviceId))
                                {
                                    Log.Write(Level.Warning, string.Format(Message.UnknownDeviceInfo, GetRackName(rackId), slot.SID,
                                        key));
                                }
                                ModuleBase moduleBase2 = GetModuleBase(rackId, resultOfAddModule.ReturnValue);
                                // The strategy decides how the uploaded DDF version is applied
                                // before the parameters are set.
                                strategy.SetModuleDdfVersion(moduleBase2, moduleDdfVersion);
                                moduleBase2.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(
                                    CommunicationAction.Upload, slot.ConfigData, shouldResetRemoteParameters);
                                //Set ModuleEnable.
                                moduleBase2.SetDeviceRange(slot.AsSlotConfigData);
                                // The data-exchange table is written only for modules whose DDF
                                // declares support for it.
                                if (moduleBase2.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange)
                                {
                                    moduleBase2.FieldBus.HardwareConfiguration.DataExchangeBehavior.SetDataExchangeTable(slot.DataExchangeList);
                                }
                                // Enable flags are copied only when the CPU configuration
                                // implements IModuleEnable, and the power-on I/O allocation mode
                                // decides which modules take an entry.
                                IModuleEnable mpu = mainModuleBase.FieldBus.HardwareConfiguration as IModuleEnable;
                                if (mpu != null)
                                {
                                    if (mpu.GetIoAllocationSettingWhenPowerOnMode() ==
                                        IoAllocationSettingWhenPowerOnMode.UseConfigurationEnable)
                                    {
                                        if (asSeriesUploadInfo.RackInfoList[indexRack].BID == 1)
                                        {
                                            moduleBase2.FieldBus.HardwareConfiguration.ProductInfo.Enabled = asSeriesUploadInfo.ModuleEnable
                                                .ModuleConfigurationEnable[moduleEnableCount];
                                            moduleEnableCount++;
                                        }
                                    }
                                    else if (mpu.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.UseEnableAsParameter)
                                    {
                                        moduleBase2.FieldBus.HardwareConfiguration.ProductInfo.Enabled = asSeriesUploadInfo.ModuleEnable.ModuleConfigurationEnable[moduleEnableCount];
                                        moduleEnableCount++;
                                    }
                                }
                            }
                        }

                        //設置Virtual rack的DeviceRange
                        VirtualRack virtualRack = GetRackInfo(rackId) as VirtualRack;
                        // For racks that are not the main module's group, the virtual rack's D
                        // start address comes from the group master's DInStartNo. X and Y come
                        // from the first module whose input is of type X or whose output is of
                        // type Y; with no such module the value is left unchanged.
                        if (!virtualRack.IsMainModuleGroup())
                        {
                            virtualRack.DeviceRangeStartAddressTypeD = (uint)virtualRack.GetGroupMasterModuleInfo().Modulebase.GetAsDeviceRange().DInStartNo;

                            var moduleBaseList = virtualRack.GetModuleBaseList();

                            DeviceRange bitInputRange = moduleBaseList
                                .Select((x) => x.FieldBus.HardwareConfiguration.Register.DeviceRange)
                                .FirstOrDefault((x) => x.Input.DataType == DataType.X);
                            if (bitInputRange != null)
                            {
                                virtualRack.DeviceRangeStartAddressTypeX = bitInputRange.Input.StartValue;
                            }

                            DeviceRange bitOutputRange = moduleBaseList
                                .Select((x) => x.FieldBus.HardwareConfiguration.Register.DeviceRange)
                                .FirstOrDefault((x) => x.Output.DataType == DataType.Y);
                            if (bitOutputRange != null)
                            {
                                virtualRack.DeviceRangeStartAddressTypeY = bitOutputRange.Output.StartValue;
                            }
                        }

                    }
                    // Compiled once before IO-Link devices and tags are applied, and again after
                    // them.
                    _nodeInfo.CompileHardwareConfiguration();

                    foreach (UploadMasterInfo uploadMasterInfo in ioLinkUploadMasterList)
                    {
                        // Masters are found again by BID and SID; each uploaded port's device
                        // setting becomes an IO-Link device on that master.
                        IOLinkMaster iolinkMaster = (GetModuleByLocation(uploadMasterInfo.BID, uploadMasterInfo.SID).FieldBus.HardwareConfiguration as IIoLinkInfo).IoLinkMaster;
                        foreach (UploadPortInfo port in uploadMasterInfo.UploadPortInfoList)
                        {
                            IOLinkDeviceBase iolinkDevice = IOLinkFactory.GetIOLinkDeviceBaseByUploadDeviceSetting(port.DeviceSetting);
                            iolinkMaster.AddIOLinkDevice(iolinkDevice);
                            if (iolinkDevice is IOLinkDeviceIsUnknown unknownDevice)
                            {
                                Guid rackId = GetRackIdByBid(uploadMasterInfo.BID);
                                int rackNo = GetRackIndexByRackId(rackId);
                                if (rackNo == 0)
                                {
                                    Log.Write(Level.Warning, string.Format(Message.MainPortNotMappingIoddFile, uploadMasterInfo.SID, unknownDevice.PortIndex,
                                            unknownDevice.ProductId, unknownDevice.Version, unknownDevice.VendorId, unknownDevice.DeviceId));
                                }
                                else
                                {
                                    Log.Write(Level.Warning, string.Format(Message.RTUPortNotMappingIoddFile, rackNo, uploadMasterInfo.SID, unknownDevice.PortIndex,
                                            unknownDevice.ProductId, unknownDevice.Version, unknownDevice.VendorId, unknownDevice.DeviceId));
                                }
                            }
                        }
                    }

                    // Tags are taken from the upload only when CPUModuleVer is at least
                    // PLC_SUPPORT_TAG_FW_VERSION. A failure clears all modules and ends the
                    // rebuild with false.
                    if (asSeriesUploadInfo.AsSystemData.CPUModuleVer >= AsSeriesBusinessLogic.PLC_SUPPORT_TAG_FW_VERSION)
                    {
                        if (!_nodeInfo.ImplementAllNodeUploadTagInfo(asSeriesUploadInfo.TagRawData).Result)
                        {
                            _nodeInfo.ClearAllModule(true);
                            Log.Write(Level.Error, Message.ImplementTagResult);
                            return false;
                        }
                    }

                    _nodeInfo.CompileHardwareConfiguration();

                    if (isNeedToImplementIiot)
                    {
                        byte[] featureLogData = null;
                        byte[] extendIpData = null;

                        // The IIoT data is applied as in Scan: the IoT entry gives the feature
                        // log, OPC UA entries give the extended data, and the current password is
                        // written to the card.
                        foreach (IiotFileInfo.FileInfo info in iiotFileInfo.FileInfoList)
                        {
                            switch (info.Type)
                            {
                                case FileInfoType.Iot:
                                    featureLogData = info.Data;
                                    break;
                                case FileInfoType.Opcua:
                                case FileInfoType.OpcuaNow:
                                    extendIpData = info.Data;
                                    break;
                            }
                        }
                        AsFFTP01 fftp = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;
                        fftp.Password = iiotPassword;
                        IndustrialInternetOfThingsFactory.SetParameter(fftp, featureLogData, extendIpData);
                    }
                }
                finally
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                }
                return true;
            };

            // Reports 100 percent when the read phase ends, before implementResult has applied
            // anything.
            if (progressNotify != null)
            {
                progressNotify(100);
            }

            return MyResult.OK();
        }

        public virtual bool CleanAllModuleForceOnOffRestriction()
        {
            // A single business-logic call for this node's slave id; its bool result is returned
            // unchanged.
            AsSeriesBusinessLogic asSeriesBL = GetAsSeriesBusinessLogic();
            var slaveID = (Int16)ConnectorSetting.SlaveID;
            return asSeriesBL.SetModuleStatusAllCancel(slaveID);
        }

        protected static Boolean IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(ModuleBase moduleBase, String firmwareVersion)
        {
            // Both strings must contain a two-digit, dot, two-digit, dot, two-digit pattern. The
            // regex is not anchored, so longer strings that contain it also pass. A string without
            // it counts as older, so the method returns false.
            if (Regex.IsMatch(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}") == false ||
                Regex.IsMatch(firmwareVersion, @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}") == false)
            {
                return false;
            }
            // A plain string comparison gives the right order because each field has two digits.
            // Example: "01.10.00" against "01.09.99" differs first at '1' versus '0', so the
            // firmware counts as newer and the result is true.
            return String.Compare(firmwareVersion, moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion) >= 0;
        }

        /// <summary>
        /// The SID label is replaced by the CPU, Remote or Power label for main, group-master and
        /// power modules. The warning is logged as "(rack, Module：sid) product: reason", and the
        /// reason is also stored in ProductInfo.Comment.
        /// </summary>
        protected static void SetModuleDdfVersionWarningText(string rackName, string sid, ModuleBase moduleBase, string firmwareVersion)
        {
            if (moduleBase.IsMainModule)
            {
                sid = UserInterface.ModuleCpu;
            }
            else if (moduleBase.IsGroupMaster)
            {
                sid = UserInterface.Remote;
            }
            else if (moduleBase.FieldBus?.HardwareConfiguration?.ProductInfo.DetailModuleType == DetailModuleType.PowerModule)
            {
                sid = UserInterface.Power;
            }
            string productName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            string reason = string.Format(Message.LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion, firmwareVersion);
            productName = "(" + rackName + ", " + UserInterface.Module + "：" + sid + ") " + productName;
            Log.Write(Level.Warning, productName + ": " + reason);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = reason;
        }

        /// <summary>
        /// Builds the same location label as SetModuleDdfVersionWarningText, but the message names
        /// both the firmware version and the current DDF version. It only logs and leaves
        /// ProductInfo.Comment untouched.
        /// </summary>
        protected static void ShowModuleParameterNotScannedWarning(string rackName, string sid, ModuleBase moduleBase, string firmwareVersion)
        {
            if (moduleBase.IsMainModule)
            {
                sid = UserInterface.ModuleCpu;
            }
            else if (moduleBase.IsGroupMaster)
            {
                sid = UserInterface.Remote;
            }
            else if (moduleBase.FieldBus?.HardwareConfiguration?.ProductInfo.DetailModuleType == DetailModuleType.PowerModule)
            {
                sid = UserInterface.Power;
            }
            var hardwareConfigVer = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
            string productName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
            string reason = string.Format(Message.ModuleParameterNotScannedBecauseFirmwareIsTooOld, firmwareVersion, hardwareConfigVer);
            productName = "(" + rackName + ", " + UserInterface.Module + "：" + sid + ") " + productName;
            Log.Write(Level.Warning, productName + ": " + reason);
        }

        #endregion
    }
}
