// Moved verbatim out of PlcParameterSetting.UploadFromIOModuleData.cs and kept out of the build (123_PelreLin.csproj): a third version of
// the parameter upload with the parameters of UploadFromDeviceAsync (PlcParameterSetting.Upload.cs), called by nothing, written
// against another product's classes (DevicePC, PLCCpuModule, ParameterManagerLauncher, DiaLogger, ...) that stand nowhere.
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
    public partial class PlcParameterSetting
    {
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
