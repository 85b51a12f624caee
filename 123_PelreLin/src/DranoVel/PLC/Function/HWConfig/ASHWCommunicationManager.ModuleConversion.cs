/*
 * Converts between the module records exchanged with a controller (a PhysicalModule with its
 * ConfigData) and configured controller module objects, for the local rack and remote racks. On
 * the read side, a nonzero module ID and its version bytes become a product code and firmware
 * text. A module is built from the description data, then register ranges, slot index and
 * run/error indicators are copied onto it. On the write side, a configured module is turned back
 * into a PhysicalModule: its ID is parsed from the product code, its version is packed per
 * fieldbus, and its register and buffer starts are narrowed into ConfigData. A dictionary of
 * per-RTU connection counts is shared by four small helpers, and the last two methods handle the
 * online toggle and the wizard's connection check.
 */
using System;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;
using System.Linq;
using System.Net.Sockets;
using System.Globalization;
using System.Windows;
using System.Collections.ObjectModel;
using System.Xml.Linq;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.ProjectFile.Latest;
using RegisterType = PelreLin.DranoVel.Configuration.CommonModel.EnumData.RegisterType; // Latest also has one (log rows)
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.LCWizard.Interface;
using System.Windows.Controls;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Tag.Helper;
using Microsoft.Win32;

using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Programming;





using PelreLin.DranoVel.Tag;
using System.Xml.Serialization;

using DevExpress.Xpf.Diagram;

using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.PositionPlanTable;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Security.UI;
using PelreLin.DranoVel.Plc.Function.HWConfig;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    internal partial class ASHWCommunicationManager : HWCommunicationManager
    {
        /// <summary>
        /// Builds a local-rack module from a read-back record: creation, optional register ranges,
        /// slot index, then run and error indicators, in that order; returns null if creation
        /// fails.
        /// </summary>
        private IControllerModuleBase ConvPhysicalModuleToModule(PhysicalModule srcModule)
        {
            // Null comes back for module ID 0 or when no module matches the product code and
            // firmware, and is returned at once so nothing else is set on it.
            IControllerModuleBase module = CreatePLCModuleByProductCodeFromProtocol(srcModule.ConfigData.moduleID, srcModule.ConfigData.version);
            if (module == null)
            {
                return module;
            }

            // Ranges are copied only when this flag is set; otherwise the module keeps whatever
            // ranges its creation gave it.
            if (IsNeedReadBackRegisterRangeInfo)
            {
                // Input side: D registers take the dIn start and length, X takes the x fields, and
                // the true argument marks the range as input. Unknown means the module has no
                // input range, and any other type is only logged.
                switch (module.RegInputType)
                {
                    case RegisterType.D:
                        module.SetRegisterInfo(srcModule.ConfigData.dInStartNo, srcModule.ConfigData.dInLength, true);
                        break;
                    case RegisterType.X:
                        module.SetRegisterInfo(srcModule.ConfigData.xStartNo, srcModule.ConfigData.xLength, true);
                        break;
                    case RegisterType.Unknown:
                        break;
                    default:
                        HWMsg.WriteToLog("HWConfig: input register type error of " + module.ModuleName + "Rack No:" + srcModule.RackNo.ToString() + " Slot No:" + srcModule.SlotNo.ToString() + " type :" + module.RegInputType.ToString(), null);
                        break;
                }

                // Output side mirrors the input switch: D uses dOut, Y uses the y fields, and
                // false marks the range as output.
                switch (module.RegOutputType)
                {
                    case RegisterType.Unknown:
                        break;
                    case RegisterType.D:
                        module.SetRegisterInfo(srcModule.ConfigData.dOutStartNo, srcModule.ConfigData.dOutLength, false);
                        break;
                    case RegisterType.Y:
                        module.SetRegisterInfo(srcModule.ConfigData.yStartNo, srcModule.ConfigData.yLength, false);
                        break;
                    default:
                        HWMsg.WriteToLog("HWConfig: output register type error of " + module.ModuleName + "Rack No:" + srcModule.RackNo.ToString() + " Slot No:" + srcModule.SlotNo.ToString() + " type :" + module.RegOutputType.ToString(), null);
                        break;
                }
            }

            // The slot number read back becomes the module's position index.
            module.Index = srcModule.SlotNo;

            // Only a CPU shows a run/stop icon. A status other than Run or Stop, or any non-CPU
            // module, hides it.
            if (module.ModuleType == HWProductFunction.CPU)
            {
                switch (srcModule.ConfigData.GetCurModuleStatus())
                {
                    case ModuleStatus.Run:
                        module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.RUN;
                        break;
                    case ModuleStatus.Stop:
                        module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.STOP;
                        break;
                    default:
                        module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.HIDE_ICON;
                        break;
                }
            }
            else
            {
                module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.HIDE_ICON;
            }

            // Normal and Error map directly; None and any unlisted code both hide the error icon.
            switch (srcModule.ConfigData.GetCurModuleErrorCode())
            {
                case ModuleErrorCode.Normal:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL;
                    break;
                case ModuleErrorCode.Error:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;
                    break;
                case ModuleErrorCode.None:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.HIDE_ICON;
                    break;
                default:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.HIDE_ICON;
                    break;
            }

            return module;
        }

        /// <summary>
        /// Builds a display-only record without creating a full module: name from the device
        /// description, slot, firmware text and error state.
        /// </summary>
        private ProtocolModule ConvPhysicalModuleToProtocolModule(PhysicalModule srcModule)
        {
            ProtocolModule protocolModule = new ProtocolModule();
            DeviceModel device;
            // The ID is formatted as four uppercase hex digits, e.g. 42 becomes "002A"; a ushort
            // never needs more than four. If no device matches, device stays null and ModuleName
            // becomes null.
            DdfManager.TryGetDeviceBySerialNumber(string.Format("{0,4:X4}", srcModule.ConfigData.moduleID), out device);

            protocolModule.ModuleName = device?.ProdType;
            protocolModule.SlotIdx = srcModule.SlotNo;
            protocolModule.FWVersion = ConvertModuleFWVersionFromProtocol(srcModule.ConfigData.version);
            // The run icon is always hidden for this record type.
            protocolModule.ModuleStatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.HIDE_ICON;

            // Unlike the module conversions, None and unlisted codes show a warning here instead
            // of hiding the icon.
            switch (srcModule.ConfigData.GetCurModuleErrorCode())
            {
                case ModuleErrorCode.Normal:
                    protocolModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL;
                    break;
                case ModuleErrorCode.Error:
                    protocolModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;
                    break;
                case ModuleErrorCode.None:
                    protocolModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.WARING;
                    break;
                default:
                    protocolModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.WARING;
                    break;
            }

            return protocolModule;
        }

        /// <summary>
        /// Same steps as ConvPhysicalModuleToModule, except creation receives the fieldbus type so
        /// EtherNet/IP version bytes are decoded by a separate routine.
        /// </summary>
        private IControllerModuleBase ConvRemoteRackPhysicalModuleToModule(PhysicalModule srcModule, FieldbusType fieldType)
        {
            IControllerModuleBase module = CreatePLCModuleByProductCodeFromProtocolOnRemoteRack(srcModule.ConfigData.moduleID, srcModule.ConfigData.version, fieldType);
            if (module == null)
            {
                return module;
            }

            if (IsNeedReadBackRegisterRangeInfo)
            {
                switch (module.RegInputType)
                {
                    case RegisterType.D:
                        module.SetRegisterInfo(srcModule.ConfigData.dInStartNo, srcModule.ConfigData.dInLength, true);
                        break;
                    case RegisterType.X:
                        module.SetRegisterInfo(srcModule.ConfigData.xStartNo, srcModule.ConfigData.xLength, true);
                        break;
                    case RegisterType.Unknown:
                        break;
                    default:
                        HWMsg.WriteToLog("HWConfig: input register type error of " + module.ModuleName + "Rack No:" + srcModule.RackNo.ToString() + " Slot No:" + srcModule.SlotNo.ToString() + " type :" + module.RegInputType.ToString(), null);
                        break;
                }

                switch (module.RegOutputType)
                {
                    case RegisterType.Unknown:
                        break;
                    case RegisterType.D:
                        module.SetRegisterInfo(srcModule.ConfigData.dOutStartNo, srcModule.ConfigData.dOutLength, false);
                        break;
                    case RegisterType.Y:
                        module.SetRegisterInfo(srcModule.ConfigData.yStartNo, srcModule.ConfigData.yLength, false);
                        break;
                    default:
                        HWMsg.WriteToLog("HWConfig: output register type error of " + module.ModuleName + "Rack No:" + srcModule.RackNo.ToString() + " Slot No:" + srcModule.SlotNo.ToString() + " type :" + module.RegOutputType.ToString(), null);
                        break;
                }
            }

            module.Index = srcModule.SlotNo;

            if (module.ModuleType == HWProductFunction.CPU)
            {
                switch (srcModule.ConfigData.GetCurModuleStatus())
                {
                    case ModuleStatus.Run:
                        module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.RUN;
                        break;
                    case ModuleStatus.Stop:
                        module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.STOP;
                        break;
                    default:
                        module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.HIDE_ICON;
                        break;
                }
            }
            else
            {
                module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.HIDE_ICON;
            }

            switch (srcModule.ConfigData.GetCurModuleErrorCode())
            {
                case ModuleErrorCode.Normal:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL;
                    break;
                case ModuleErrorCode.Error:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;
                    break;
                case ModuleErrorCode.None:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.HIDE_ICON;
                    break;
                default:
                    module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.HIDE_ICON;
                    break;
            }

            return module;
        }

        /// <summary>
        /// Reverse conversion for a remote rack: packs a configured module into a PhysicalModule
        /// for sending. A null source gives an empty record with fresh ConfigData and default rack
        /// and slot numbers.
        /// </summary>
        private PhysicalModule ConvRemoteRackPLCModuleToPhyModule(IControllerModuleBase srcModule, int rackNo, int slotNo, FieldbusType fieldbusType)
        {
            PhysicalModule phyModule = new PhysicalModule();
            ConfigData configData = new ConfigData();
            phyModule.ConfigData = configData;

            if (srcModule != null)
            {
                phyModule.RackNo = rackNo;
                phyModule.SlotNo = slotNo;
                phyModule.IsSupportFunctionCard = srcModule.IsSupportExtenCard;

                // Characters 10 to 13 of the product code hold the module ID in hex, after the
                // ten-character "0x00000200" prefix used on creation. For example,
                // "0x00000200012A" yields "012A", which is 298. A shorter code makes Substring
                // throw.
                ushort moduleId = ushort.Parse(srcModule.DDF.Product.ProdCode.Substring(10, 4), NumberStyles.HexNumber);
                phyModule.ConfigData.moduleID = moduleId;

                // EtherNet/IP packs the version into the last two bytes; other fieldbuses use the
                // last three.
                if (fieldbusType == FieldbusType.EtherNetIP)
                {
                    // Trace: "01.02.03" loses its dots to "010203", leading zeros to "10203", then
                    // its last digit to "1020". The result is major 0x10 and minor 0x20, giving
                    // {0,0,16,32}.
                    string version = srcModule.DDF.CurrentVersion.Replace(".", string.Empty).TrimStart('0');
                    // A version made only of zeros and dots ends up empty and is sent as four zero
                    // bytes.
                    if (string.IsNullOrEmpty(version))
                    {
                        phyModule.ConfigData.version = new byte[4];
                    }
                    else
                    {
                        // Drops the last digit. A single remaining digit leaves nothing, which
                        // also yields four zero bytes.
                        version = version.Substring(0, version.Length - 1).Trim();
                        if (string.IsNullOrEmpty(version))
                        {
                            phyModule.ConfigData.version = new byte[4];
                        }
                        else
                        {
                            // Exactly four digits are needed: longer text keeps its last four,
                            // shorter is left-padded with zeros, e.g. "12" becomes "0012", giving
                            // minor 0x12.
                            if (version.Length >= 4)
                            {
                                version = version.Substring(version.Length - 4);
                            }
                            else
                            {
                                version = version.PadLeft(4, '0');
                            }

                            // Each pair is parsed as hex, so any non-hex character makes
                            // byte.Parse throw.
                            byte majorVersion = byte.Parse(version.Substring(0, 2), NumberStyles.HexNumber);
                            byte minorVersion = byte.Parse(version.Substring(2, 2), NumberStyles.HexNumber);
                            phyModule.ConfigData.version = new byte[] { 0, 0, majorVersion, minorVersion };
                        }
                    }
                }
                else
                {
                    // Expects at least three dot-separated parts, each a hex byte. For example,
                    // "1.2.10" gives {0,1,2,16}; fewer parts throw when indexed.
                    string[] versionParts = srcModule.DDF.CurrentVersion.ToString().Split('.');
                    byte majorVersion = byte.Parse(versionParts[0], NumberStyles.HexNumber);
                    byte minorVersion = byte.Parse(versionParts[1], NumberStyles.HexNumber);
                    byte buildVersion = byte.Parse(versionParts[2], NumberStyles.HexNumber);
                    phyModule.ConfigData.version = new byte[] { 0, majorVersion, minorVersion, buildVersion };
                }

                // Every range is zeroed first, so only the register types the module actually uses
                // carry values and all others are sent as zero.
                phyModule.ConfigData.xStartNo = 0;
                phyModule.ConfigData.xLength = 0;
                phyModule.ConfigData.yStartNo = 0;
                phyModule.ConfigData.yLength = 0;
                phyModule.ConfigData.dInStartNo = 0;
                phyModule.ConfigData.dInLength = 0;
                phyModule.ConfigData.dOutStartNo = 0;
                phyModule.ConfigData.dOutLength = 0;
                phyModule.ConfigData.buffer1_D_StartNo = 0;
                phyModule.ConfigData.buffer2_D_StartNo = 0;

                // The casts narrow the values: D start to ushort, and X start plus both lengths to
                // byte. In the default unchecked context a larger value keeps only its low bits,
                // e.g. a length of 300 becomes 44.
                switch (srcModule.RegInputType)
                {
                    case RegisterType.D:
                        phyModule.ConfigData.dInStartNo = (ushort)srcModule.RegInputAddressStart;
                        phyModule.ConfigData.dInLength = (byte)srcModule.RegInputAddressLength;
                        break;
                    case RegisterType.X:
                        phyModule.ConfigData.xStartNo = (byte)srcModule.RegInputAddressStart;
                        phyModule.ConfigData.xLength = (byte)srcModule.RegInputAddressLength;
                        break;
                    case RegisterType.Unknown:
                        break;
                    default:
                        HWMsg.WriteToLog("HWConfig: input register type error of " + srcModule.ModuleName + "Rack No:" + rackNo.ToString() + " Slot No:" + slotNo.ToString() + " type :" + srcModule.RegInputType.ToString(), null);
                        break;
                }

                // Output ranges follow the same rules and narrowing as the input switch.
                switch (srcModule.RegOutputType)
                {
                    case RegisterType.D:
                        phyModule.ConfigData.dOutStartNo = (ushort)srcModule.RegOutputAddressStart;
                        phyModule.ConfigData.dOutLength = (byte)srcModule.RegOutputAddressLength;
                        break;
                    case RegisterType.Y:
                        phyModule.ConfigData.yStartNo = (byte)srcModule.RegOutputAddressStart;
                        phyModule.ConfigData.yLength = (byte)srcModule.RegOutputAddressLength;
                        break;
                    case RegisterType.Unknown:
                        break;
                    default:
                        HWMsg.WriteToLog("HWConfig: output register type error of " + srcModule.ModuleName + "Rack No:" + rackNo.ToString() + " Slot No:" + slotNo.ToString() + " type :" + srcModule.RegOutputType.ToString(), null);
                        break;
                }

                // For communication modules, the buffer starts come from function cards. With
                // extension-card support, the first two cards' input starts fill buffer1 and
                // buffer2. Without it, only the first card fills buffer1. The list must hold at
                // least as many entries as are indexed.
                if (srcModule.IsSupportExtenCard && srcModule.ModuleType == HWProductFunction.Communication)
                {
                    if (srcModule.FCCardBaseList[0] != null)
                    {
                        IFunctionCardBase firstCard = srcModule.FCCardBaseList[0];
                        phyModule.ConfigData.buffer1_D_StartNo = (ushort)firstCard.RegInputAddressStart;
                    }

                    if (srcModule.FCCardBaseList[1] != null)
                    {
                        IFunctionCardBase secondCard = srcModule.FCCardBaseList[1];
                        phyModule.ConfigData.buffer2_D_StartNo = (ushort)secondCard.RegInputAddressStart;
                    }
                }
                else if (srcModule.ModuleType == HWProductFunction.Communication && srcModule.FCCardBaseList[0] != null)
                {
                    IFunctionCardBase firstCard = srcModule.FCCardBaseList[0];
                    phyModule.ConfigData.buffer1_D_StartNo = (ushort)firstCard.RegInputAddressStart;
                }
            }

            return phyModule;
        }

        /// <summary>
        /// Makes one RTU group per real rack, skipping dummy racks. The index passed on is the
        /// rack's position in the full list, dummies included.
        /// </summary>
        private ObservableCollection<RTUGroup> ConvVirtualRemoteRackByFieldBusType(ObservableCollection<IVirtualRack> remoteRackInstance)
        {
            ObservableCollection<RTUGroup> rtuGroups = new ObservableCollection<RTUGroup>();
            int rackCount = remoteRackInstance.Count();
            for (int rackIndex = 0; rackIndex < rackCount; rackIndex++)
            {
                IVirtualRack rack = remoteRackInstance[rackIndex];
                if (!rack.IsDummyRack)
                {
                    RTUGroup rtuGroup = new RTUGroup();
                    rtuGroup.RTUModuleList = ConvVirtualRackToPhyModule(rack, rackIndex);
                    rtuGroups.Add(rtuGroup);
                }
            }

            return rtuGroups;
        }

        /// <summary>
        /// Shared by the local-rack path. ID 0 returns null without logging. Otherwise vendor
        /// "0001" and product code "0x00000200" plus four hex digits (e.g. 0x012A gives
        /// "0x00000200012A") select the module.
        /// </summary>
        private IControllerModuleBase CreatePLCModuleByProductCodeFromProtocol(ushort moduleID, byte[] protocolVersion)
        {
            if (moduleID == 0)
            {
                return null;
            }

            string vendorCode = "0001";
            string productCodePrefix = "0x00000200";
            string moduleCode = string.Format("{0,4:X4}", moduleID);
            string productCode = productCodePrefix + moduleCode;
            string fwVersion = ConvertModuleFWVersionFromProtocol(protocolVersion);

            IControllerModuleBase module = AddModuleManager.CreateModuleByDDFinfo(vendorCode, productCode, fwVersion);
            // A failed lookup is logged with all three keys and null is returned. On success the
            // firmware text used for the lookup is stamped onto the module.
            if (module == null)
            {
                HWMsg.WriteToLog("HWConfig: fail to ConvPhysicalModuleToModule, " + vendorCode + " " + productCode + " " + fwVersion, null);
            }
            else
            {
                module.FWVersion = fwVersion;
            }

            return module;
        }

        /// <summary>
        /// Same lookup as the local-rack creator, but the firmware text is decoded from the version
        /// bytes by a fieldbus-specific routine.
        /// </summary>
        private IControllerModuleBase CreatePLCModuleByProductCodeFromProtocolOnRemoteRack(ushort moduleID, byte[] protocolVersion, FieldbusType fieldbus)
        {
            if (moduleID == 0)
            {
                return null;
            }

            string vendorCode = "0001";
            string productCodePrefix = "0x00000200";
            string moduleCode = string.Format("{0,4:X4}", moduleID);
            string productCode = productCodePrefix + moduleCode;
            string fwVersion;
            if (fieldbus == FieldbusType.EtherNetIP)
            {
                fwVersion = ConvertModuleFWVersionFromProtocolEIPUpload(protocolVersion);
            }
            else
            {
                fwVersion = ConvertModuleFWVersionFromProtocol(protocolVersion);
            }

            IControllerModuleBase module = AddModuleManager.CreateModuleByDDFinfo(vendorCode, productCode, fwVersion);
            if (module == null)
            {
                HWMsg.WriteToLog("HWConfig: fail to ConvPhysicalModuleToModule, " + vendorCode + " " + productCode + " " + fwVersion, null);
            }
            else
            {
                module.FWVersion = fwVersion;
            }

            return module;
        }

        /// <summary>
        /// Reading the count for an unknown RTU registers it at 0. Registration is what later lets
        /// EIP_RTU_SetConnectionCount store a value, since that method only updates existing keys.
        /// </summary>
        private int EIP_RTU_GetConnectionCount(ASModule rtuModule)
        {
            int count = 0;
            if (DicEIP_RTU_ConnectionCount.ContainsKey(rtuModule))
            {
                count = DicEIP_RTU_ConnectionCount[rtuModule];
            }
            else
            {
                DicEIP_RTU_ConnectionCount.Add(rtuModule, count);
            }

            return count;
        }

        /// <summary>
        /// True only when the RTU is registered and its count is exactly 1; unregistered RTUs give
        /// false.
        /// </summary>
        private bool EIP_RTU_IsNeedToShowCOnnectionMsg(ASModule rtuModule)
        {
            bool isNeedToShow = false;
            if (DicEIP_RTU_ConnectionCount.ContainsKey(rtuModule) && DicEIP_RTU_ConnectionCount[rtuModule] == 1)
            {
                isNeedToShow = true;
            }

            return isNeedToShow;
        }

        /// <summary>
        /// Clears the dictionary when it exists. Counts then restart at 0 the next time each RTU is
        /// read.
        /// </summary>
        private void EIP_RTU_ResetCount()
        {
            DicEIP_RTU_ConnectionCount?.Clear();
        }

        /// <summary>
        /// Ignores RTUs never registered through EIP_RTU_GetConnectionCount, so a set without a
        /// prior get has no effect.
        /// </summary>
        private void EIP_RTU_SetConnectionCount(ASModule rtuModule, int count)
        {
            if (DicEIP_RTU_ConnectionCount.ContainsKey(rtuModule))
            {
                DicEIP_RTU_ConnectionCount[rtuModule] = count;
            }
        }

        /// <summary>
        /// 建立重新核對通訊/斷線事件
        /// </summary>
        private void Event_HW_Online(bool isGoOnLine, FieldbusType selectedRemoteNetworkView)
        {
            // The selected network is stored before the readiness check, so it is kept even when
            // the view is not ready and nothing else runs.
            _currentSelectRemoteNW = selectedRemoteNetworkView;
            if (!ModuleSettingManager.IsViewReadyForOnline())
            {
                return;
            }

            // Going online also requires that the fieldbus supports the operation and that
            // communication works. Going offline only needs the view to be ready.
            if (isGoOnLine)
            {
                if (IsSupportOperationByFieldbusType(selectedRemoteNetworkView) && IsCommunicationWork())
                {
                    HWOnline(true, selectedRemoteNetworkView);
                }
            }
            else
            {
                HWOnline(false, selectedRemoteNetworkView);
            }
        }

        /// <summary>
        /// 檢查通訊狀態成功後乎叫的方法
        /// </summary>
        /// <param name="lcCommDataInfo"></param>
        /// <returns></returns>
        private ILCCommDataInfo Event_LCWizard_ModuleCheckConnectionStatus(ILCCommDataInfo lcCommDataInfo)
        {
            // Builds a communication process manager from the wizard data, checks whether the
            // connected device matches, and writes the outcome back onto the same object it
            // returns.
            bool isControllerMatched = false;
            CommProcessManager commProcessMgr = null;
            string errorMsgForMacthFail = string.Empty;
            int communicationReceivedTimeoutValue;

            GetCommProcessMgr(lcCommDataInfo, out commProcessMgr, out communicationReceivedTimeoutValue);

            isControllerMatched = IsDeviceConnectedMatch(commProcessMgr, out errorMsgForMacthFail);

            // The match result sets both IsControllerMatched and IsSucsessful, and the message
            // text from the match check becomes CommMsg.
            lcCommDataInfo.IsControllerMatched = isControllerMatched;
            lcCommDataInfo.IsSucsessful = isControllerMatched;
            lcCommDataInfo.CommMsg = errorMsgForMacthFail;

            return lcCommDataInfo;
        }
    }
}
