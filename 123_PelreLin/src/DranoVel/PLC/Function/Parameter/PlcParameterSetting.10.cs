using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PelreLin.DranoVel.Plc.Function.Parameter;


namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        #region Variable

        /// <summary>
        /// Decodes one block of parameter memory into the given parameters in order, advancing a
        /// byte cursor by each type's width.
        /// </summary>
        private static async Task ReadParametersFromDevice(ASCommProcessMgr processManager, byte bid, byte sid, int address, int wordCount, IList<PlcParameter> parameters, bool isUpdateBufferValue, PLCModuleBase device)
        {
            // The data is consumed in the same order as parameters; the parameters' sizes must add
            // up to what wordCount delivers, or the indexing will run past the end of the array.
            var data = processManager.ReadIOModuleData(bid, sid, PlcAreaCode.Parameter, address, wordCount);
            var index = 0;
            foreach (var parameter in parameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.Bit:
                        if (parameter.Size == 1)
                        {
                            // A one-byte Bit value sits in the low byte of a 16-bit word, so the
                            // high byte is skipped and a whole word is consumed.
                            parameter.Value = data[index + 1];
                            index += 2;
                        }
                        else
                        {
                            switch (parameter.FieldType)
                            {
                                case FieldType.String:
                                    // Size counts bytes, so a UTF-16 string of Size bytes holds
                                    // Size/2 characters.
                                    parameter.ValueText = Encoding.Unicode.GetString(data, index, parameter.Size).TrimEnd('\0');
                                    break;
                                case FieldType.IP:
                                case FieldType.ENCODE:
                                case FieldType.SUBNETMASK:
                                case FieldType.ENCRYPT_STRING:
                                    // These fields hold Base64 text in ASCII; trailing NULs are
                                    // trimmed before decoding, because padding would make
                                    // FromBase64String throw.
                                    parameter.ValueText = Encoding.ASCII.GetString(Convert.FromBase64String(Encoding.ASCII.GetString(data, index, parameter.Size).TrimEnd('\0')));
                                    break;
                                default:
                                    parameter.ValueText = Encoding.ASCII.GetString(data, index, parameter.Size).TrimEnd('\0');
                                    break;
                            }

                            // Text parameters advance by their byte size and skip the shared
                            // buffer and option handling below.
                            index += parameter.Size;
                            if (false == isUpdateBufferValue)
                                continue;

                            parameter.BufferValueText = parameter.ValueText;
                            continue;
                        }
                        break;
                    case ParameterType.Int16:
                        parameter.Value = ((short)(data[index] << 8 | data[index + 1]));
                        index += 2;
                        break;
                    case ParameterType.UInt16:
                        parameter.Value = ((ushort)(data[index] << 8 | data[index + 1]));
                        index += 2;
                        break;
                    case ParameterType.Int32:
                        // Words arrive byte-high-first but the low word comes first: bytes
                        // [0x34,0x56,0x12,0x00] give 0x00123456.
                        parameter.Value = ((int)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]));
                        index += 4;
                        break;
                    case ParameterType.UInt32:
                        switch (parameter.FieldType)
                        {
                            case FieldType.DOTBASED:
                            case FieldType.MAC:
                            case FieldType.REFNUM:
                            case FieldType.IPV4:
                            case FieldType.GATEWAY:
                            case FieldType.DNS:
                            case FieldType.VERSION:
                            case FieldType.Date:
                                // These field types read the four bytes straight in order, with no
                                // word swap, so byte 0 ends up as the most significant byte.
                                parameter.Value = ((uint)(data[index + 0] << 24 | data[index + 1] << 16 | data[index + 2] << 8 | data[index + 3]));
                                break;
                            default:
                                // Other UInt32 values use the same swapped word order as Int32.
                                parameter.Value = ((uint)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]));
                                break;
                        }
                        index += 4;

                        break;
                    case ParameterType.Float:
                        // The float bits are rebuilt in the same word order as Int32 and then
                        // reinterpreted as a float, not converted numerically.
                        var valueF = ((int)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]));
                        parameter.Value = BitConverter.ToSingle(BitConverter.GetBytes(valueF), 0);
                        index += 4;
                        break;
                    case ParameterType.Double:
                        // The high and low 32-bit halves are each assembled word-swapped like
                        // Int32, then joined; the low half is cast to uint first so its sign bit
                        // is not spread into the high half before the OR.
                        var valueD = ((long)(data[index + 6] << 24 | data[index + 7] << 16 | data[index + 4] << 8 | data[index + 5]) << 32) | (uint)(data[index + 2] << 24 | data[index + 3] << 16 | data[index + 0] << 8 | data[index + 1]);
                        parameter.Value = BitConverter.Int64BitsToDouble(valueD);
                        index += 8;
                        break;
                    default:
                        // An unknown parameter type stops the whole read, because its width is
                        // unknown and every later offset would be wrong.
                        throw new NotSupportedException();
                }

                if (isUpdateBufferValue)
                    await Application.Current.Dispatcher.InvokeAsync(() => Convert.ToDouble(parameter.Value));

                // Option parameters hold packed bits, which are split out into their child bit
                // parameters after the parent value is set.
                if (parameter.FieldType == FieldType.MOTIONPARAMEOPTION)
                {
                    device.ParameterSetting.GetAllUploadBitParamFromParentParamData_DeviceValue(parameter);

                    if (isUpdateBufferValue)
                        device.ParameterSetting.GetAllUploadBitParamFromParentParamData(parameter);
                }
            }
        }

        #endregion Variable

        #region Public Function

        internal async protected Task UploadToModuleDevice(ModuleSettingManager moduleSettingManager, bool? isLabelDifferentStillExecute, bool isUploadModule, CancellationToken cancellationToken, HWModuleManager hwModuleManager)
        {
            UpdateHWSetting(hwModuleManager);

            var launcher = new ParameterManagerLauncher((parameters) =>
            {
                parameters.Value1 = false;
                parameters.Value2 = cancellationToken;
            });

            await moduleSettingManager.LoadToPlc(new List<DeviceOpParameter>() { new DevicePCOpParameter() { Device = DevicePC.CurrentDevice, AllowNonDevice = false, TriggerEventWhenFileException = false, AllowChangeProtocol = false }, new DeviceScreenOpParameter() { Device = (DevicePC.CurrentDevice as PLCCpuModule).ScreenDevice, AllowNonDevice = false } }, launcher, isLabelDifferentStillExecute ?? false);

            // A copy is iterated so the item list may change during the awaits that follow.
            var uploadItems = new List<UploadItem>(this.UploadItems);
            foreach (var paramUploadItem in uploadItems)
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    paramUploadItem.ProgressStatus = ProgressStatus.None;
                    paramUploadItem.ResultStatus = ResultStatus.None;
                    paramUploadItem.SetStatus(UploadStatus.ReadyForUpload);
                });

                // Items that have a matching parameter are marked as executing; all the others
                // stay in the waiting state.
                if (this.parameterDict.Any(x => x.Key.Name == paramUploadItem.Name))
                {
                    paramUploadItem.ProgressStatus = ProgressStatus.Running;
                    paramUploadItem.ResultStatus = ResultStatus.Success;
                    paramUploadItem.SetStatus(UploadStatus.Uploading);
                }
            }

            // Automatic allocation stays off while modules are read, so the rack is not rearranged
            // before the layout has been rebuilt.
            moduleSettingManager.VirtualRackList.AllowAutoAllocate = false;

            IList<PhysicalModule> physicalModules = new List<PhysicalModule>();

            var fwVersion = hwModuleManager.CommHelper?.QueryFWVersion()?.ToString() ?? string.Empty;

            // Left-side modules are treated as unsupported when the firmware version begins with
            // "1."; if the version is empty, they are treated as supported.
            bool isLeftModuleSupported = !Regex.IsMatch(fwVersion, "^1\\.[0-9]?\\.[0-9]?");

            if (isLeftModuleSupported)
            {
                // get physical modules
                for (byte i = 0; i < ((IPlcControllerModule)device).MaximuxModuleNumber; i++)
                {
                    // Slot indexes run from 0 to MaximuxModuleNumber - 1; each slot is queried
                    // once before any retry.
                    physicalModules.Add(hwModuleManager.CommHelper.GetModuleInformationList(-3, i));
                }

                //retry once if there are physical modules module id = 0xFFFF
                var moduleIdNotFound = physicalModules.Where(x => x.ConfigData.moduleID == 0xFFFF || x.ConfigData.moduleID == 0x5020);


                //retry twice if there are physical modules still can't get module id 
                if (moduleIdNotFound.Any())
                {
                    // This query is lazy, so it reflects the list as it stands when it is
                    // enumerated.
                    var lostModuleSlotNumbers = moduleIdNotFound.Select(x => x.SlotNo.ToString());

                    DiaLogger.Debug($"V2506A and V2506B model telling: got module id 0xFFFF, retry module configure upload.\tslots={string.Join(",", lostModuleSlotNumbers)}");

                    var childCommPack = (DevicePC.CurrentDevice as PLCCpuModule)?.CurCommunicationConnection as ChildCommPack;
                    // Timeout counting is paused while the slots that gave no answer are asked
                    // again, so the extra requests and the delay do not count as communication
                    // timeouts.
                    childCommPack?.CommMgr?.DisableTimeoutCounting();
                    await Task.Delay(500);
                    foreach (var slotNo in lostModuleSlotNumbers)
                    {
                        var rePhysicalModule = hwModuleManager.CommHelper.GetModuleInformationList(-3, Convert.ToByte(slotNo));
                        // The old entry for a slot is replaced, so each slot keeps exactly one
                        // entry.
                        physicalModules.Remove(physicalModules.First(x => x.SlotNo.ToString() == slotNo));
                        physicalModules.Add(rePhysicalModule);
                    }

                    childCommPack?.CommMgr?.EnableTimeoutCounting();

                    moduleIdNotFound = physicalModules.Where(x => x.ConfigData.moduleID == 0xFFFF || x.ConfigData.moduleID == 0x5020);

                    if (moduleIdNotFound.Any())
                    {
                        lostModuleSlotNumbers = moduleIdNotFound.Select(x => x.SlotNo.ToString());

                        DiaLogger.Debug($"V2506A and V2506B model telling: got module id 0xFFFF, retry module configure upload.\tslots={string.Join(",", lostModuleSlotNumbers)}");

                        await Task.Delay(1000);

                        foreach (var slotNo in lostModuleSlotNumbers)
                        {
                            var rePhysicalModule = hwModuleManager.CommHelper.GetModuleInformationList(-3, Convert.ToByte(slotNo));
                            physicalModules.Remove(physicalModules.First(x => x.SlotNo.ToString() == slotNo));
                            physicalModules.Add(rePhysicalModule);
                        }

                        childCommPack?.CommMgr?.EnableTimeoutCounting();
                    }

                    hwModuleManager.FrmHardwareConfigNotifyEventHandler($"{StringResources.FrmHardwareConfigNotifyDialog_RetryUploadRackConfig}", true);
                    // Slots that are still unresolved after both retries are dropped and do not
                    // appear in the rebuilt rack.
                    physicalModules = physicalModules.Where(x => x.ConfigData.moduleID != 0xFFFF && x.ConfigData.moduleID != 0x5020).ToList();
                }

                foreach (PhysicalModule item in physicalModules)
                {
                    DiaLogger.Info($"ModuleID: [{string.Format("0x{0:X4}", item.ConfigData.moduleID)}], model is: [{item.moduleModel}]");
                    
                    if (!string.IsNullOrEmpty(item.moduleName))
                        DiaLogger.Info($"ModuleName: [{item.moduleName}]");
                }
                // set main device
                moduleSettingManager.VirtualRackList.MainRack.LoadDataHandler?.Invoke(moduleSettingManager.VirtualRackList.MainRack, false);
                // Grab module css data
                for (int i = 1; i < physicalModules.Count; i++)
                {
                    physicalModules[i].cssInfo = "CPU";
                    hwModuleManager.CommHelper.GetModuleCss(physicalModules[i]);
                }

                var rackLoader = new Action(() =>
                {
                    moduleSettingManager.VirtualRackList.AllowAutoAllocate = true;

                    // set left modules
                    var leftVirtualRack = new VirtualRack(((VirtualRackBase)moduleSettingManager.VirtualRackList.MainRack).MainDeviceModule.ModuleName, moduleSettingManager.VirtualRackList.CanConfigPowerModule, isLeftModuleSupported);
                    var mainModule = ((VirtualRackBase)leftVirtualRack).ModuleLists.FirstOrDefault(x => x.ModuleType == HWProductFunction.MainModule);
                    ((VirtualRackBase)leftVirtualRack).SetDeviceModel(mainModule, ((VirtualRackBase)moduleSettingManager.VirtualRackList.MainRack).MainDeviceModule.SelectedDeviceModel);
                    var emptyCount = 0;
                    // Counts the trailing dummy slots, so right-side modules are inserted just
                    // before them.
                    for (var index = ((VirtualRackBase)leftVirtualRack).ModuleLists.Count - 1; index >= 0; index--)
                    {
                        if (!((VirtualRackBase)leftVirtualRack).ModuleLists[index].IsDummyModule)
                            break;
                        emptyCount++;
                    }
                    // Slots below 9 are placed on the right in slot order; slots 9 and above are
                    // left modules.
                    foreach (var physicalModule in physicalModules.Where(x => x.SlotNo < 9).OrderBy(x => x.SlotNo))
                    {
                        var @module = AddModuleManager.CreateModuleByModuleID(string.Format("0x{0:X4}", physicalModule.ConfigData.moduleID));
                        // Module IDs that are not recognised are skipped rather than stopping the
                        // upload.
                        if (@module == null)
                            continue;

                        ((VirtualRackBase)leftVirtualRack).AddModuleBySlotIndex(module, ((VirtualRackBase)leftVirtualRack).ModuleLists.Count - emptyCount);
                    }

                    if (isLeftModuleSupported)
                    {
                        emptyCount = 0;
                        // Counts the leading dummy slots; every left module goes in at that same
                        // index.
                        for (var index = 0; index < ((VirtualRackBase)leftVirtualRack).ModuleLists.Count; index++)
                        {
                            if (!((VirtualRackBase)leftVirtualRack).ModuleLists[index].IsDummyModule)
                                break;
                            emptyCount++;
                        }
                        foreach (var physicalModule in physicalModules.Where(x => x.SlotNo >= 9).OrderBy(x => x.SlotNo))
                        {
                            var @module = AddModuleManager.CreateModuleByModuleID(string.Format("0x{0:X4}", physicalModule.ConfigData.moduleID));
                            if (@module == null)
                                continue;

                            ((VirtualRackBase)leftVirtualRack).AddModuleBySlotIndex(module, emptyCount);
                        }
                    }

                    ((VirtualRackBase)moduleSettingManager.VirtualRackList.MainRack).LoadCfgRack(leftVirtualRack);

                    moduleSettingManager.VirtualRackList.AllowAutoAllocate = true;
                });

                // reload rack in UI thread
                if (Application.Current.Dispatcher.CheckAccess())
                    rackLoader();
                else
                    await Application.Current.Dispatcher.InvokeAsync(rackLoader).Task;
            }

            // upload paramters
            await this.UploadToModuleDeviceAsync(cancellationToken);

            // Every item is marked as done and successful once the parameter upload returns,
            // whether or not it was executing.
            foreach (var paramUploadItem in uploadItems)
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    paramUploadItem.ProgressStatus = ProgressStatus.Completed;
                    paramUploadItem.ResultStatus = ResultStatus.Success;
                    paramUploadItem.SetStatus(UploadStatus.Success);
                });
            }
        }

        #endregion Public Function
    }
}
