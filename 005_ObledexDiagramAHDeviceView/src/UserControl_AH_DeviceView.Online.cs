/*
 * Handles the online side of the AH device view: marking where a module or rack can be placed
 * while offline, going online by comparing the configured hardware with the connected controller,
 * going back offline, and sending RUN or STOP to a focused module. Online validates the
 * communication setting and calls OnlineModule, which may offer a hardware download and then
 * starts a background OnlineCompare. OnlineCompare calls back into updateUI and is passed the
 * shared _isOnlineCancelled flag, which Offline sets. A continuation on the UI thread then deletes
 * modules and racks marked Redundant, resets the remaining states and sets the UI state to
 * Offline. The wait form is opened and closed at several points along this path, and diagram
 * changes from background code go through diagramControl.Invoke.
 */
using DevExpress.XtraDiagram;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AhSeries;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using MoreLinq;
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Network.DeviceBase.Module;
using DevExpress.Diagram.Core;
using DevExpress.Utils.About;
using Obledex.Diagram.Base.DeviceView;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using DevExpress.Diagram.Core.Native;
using SolsaVel.DescriptionFile.Manager;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        /// <summary>
        /// Does nothing unless the view is offline; the list of highlighted items built by
        /// GetAndShowAvailableSlots is discarded here.
        /// </summary>
        public void ShowAvailableSlots(int deviceId, string deviceName)
        {
            if (UiState != UiState.Offline)
            {
                return;
            }

            GetAndShowAvailableSlots(deviceId, deviceName);
        }

        /// <summary>
        /// Returns an empty list, with no highlight left, when deviceId is -1, the device has no
        /// description file, or deviceName is blank. Names containing "AHBP" yield a pre-add rack
        /// placeholder per existing rack; any other name yields every empty slot in racks that
        /// accept the device. Every collected item gets the selected-border colour and is raised to
        /// the front.
        /// </summary>
        public List<DiagramItem> GetAndShowAvailableSlots(int deviceId, string deviceName)
        {
            List<DiagramItem> availableSlots = new List<DiagramItem>();
            // Clearing comes before the early returns, so a rejected request still removes the
            // previous highlight.
            ClearAvailableSlots();

            if (deviceId == -1)
            {
                return availableSlots;
            }

            if (DiaReader.HasDdf(deviceId) == false)
            {
                return availableSlots;
            }

            #region 找出 slot list
            diagramControl.SelectItem(diagramControl.RootItem());

            if (string.IsNullOrWhiteSpace(deviceName))
            {
                return availableSlots;
            }

            if (!deviceName.Contains("AHBP"))
            {
                // Module placement: each rack is checked once, and a rack that refuses the device
                // contributes none of its slots.
                foreach (DiagramContainer_EntityRack diagramRack in diagramControl.Items.OfType<DiagramContainer_EntityRack>())
                {
                    // .Result blocks on the task until the rack check has finished.
                    if (_nodeOperator.CanAddModuleToRackForShowAvailable(diagramRack.RackId, deviceId).Result == false)
                    {
                        continue;
                    }

                    foreach (DiagramContainer_Slot diagramSlot in diagramRack.GetSlots())
                    {
                        // Slots already holding a module are skipped, so only empty slots are
                        // offered.
                        if (diagramSlot.GetModule() is not null)
                        {
                            continue;
                        }

                        availableSlots.Add(diagramSlot);

                    }
                }
            }
            else
            {
                // Rack placement: break ends the whole scan, so once either check refuses, no
                // further rack placeholders are offered.
                foreach (DiagramContainer_EntityRack dcRack in diagramControl.Items.OfType<DiagramContainer_EntityRack>())
                {
                    if (_nodeOperator.CanAddRack() == false)
                    {
                        break;
                    }

                    if (_nodeOperator.CanAddRackIntallRestriction(deviceId, DetailModuleType.AHBP_01) == false)
                    {
                        break;
                    }

                    availableSlots.Add(dcRack.GetPreAddEntityRack());
                }
            }

            #endregion

            foreach (DiagramItem item in availableSlots)
            {
                // A null entry is skipped for colouring but stays in the returned list and is
                // still passed to BringItemsToFront.
                if (item is not null)
                {
                    item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                }
            }

            // Raising the items keeps the highlighted borders above any overlapping diagram items.
            diagramControl.BringItemsToFront(availableSlots);
            return availableSlots;
        }

        /// <summary>
        /// An invalid communication setting is logged and the setting dialog is requested before
        /// any wait form appears. Inside the try, each exit closes the wait form through the
        /// finally block. After OnlineModule succeeds, the operator and UI are switched to online,
        /// the first master rack lets its redundant rack be selected, and parameters are locked.
        /// The main module is focused last, after the wait form has closed.
        /// </summary>
        public override bool Online()
        {
            (bool isValid, string errorMessage) = _nodeOperator.ConnectorSetting.IsSettingValid();
            if (isValid == false)
            {
                Log.Write(Level.Warning, Message.InvalidCommunicationSetting);
                RaiseNotify_OpenCommunicationSetting();
                return false;
            }

            MySplashScreenManager.ShowForm(Message.WaitOnline);
            // Overwritten by the out parameter before use; the initial value only satisfies
            // definite assignment.
            bool isNeedToDownload = true;

            try
            {
                // False aborts before anything is sent to the device; the out value decides
                // whether OnlineModule asks to download.
                if (IsNeedToDownloadBeforeOnline(out isNeedToDownload) == false)
                {
                    return false;
                }

                // OnlineModule returns false when the user declines the download, in which case it
                // has already called Offline, or when the download fails.
                if (OnlineModule(isNeedToDownload) == false)
                {
                    return false;
                }

                _nodeOperator.SetOnlineMode(true);
                SetUiState(UiState.Online, true);
                Redraw(true);
                // First() throws if the diagram holds no master rack container.
                diagramControl.Items.OfType<DiagramContainer_MasterEntityRack>().First().SetSelectableToRedundantRack(true);
                // A failed lock returns false after the view has already been switched to online;
                // only a warning is logged.
                if (_nodeOperator.LockParameter()==false)
                {
                    Log.Write(Level.Warning,"Cannot lock parameter for current node");
                    return false;
                }
            }
            finally
            {
                MySplashScreenManager.CloseForm();
            }

            Guid mainModuleBaseId=_nodeOperator.GetMainModuleBase().Id;
            FocusModule(mainModuleBaseId);

            return true;
        }

        /// <summary>
        /// The work runs through diagramControl.Invoke, which blocks until it has run on the
        /// control's thread, so the call from the background OnlineCompare task reaches the UI
        /// safely. Setting _isOnlineCancelled gives the running OnlineCompare the flag it was
        /// passed. Any exception, including one from Invoke, is discarded.
        /// </summary>
        public override void Offline()
        {
            try
            {
                this.diagramControl.Invoke(new Action(() =>
                {
                    _nodeOperator.SetOnlineMode(false);
                    Redraw(true);
                    diagramControl.Items.OfType<DiagramContainer_MasterEntityRack>().First().SetSelectableToRedundantRack(false);
                    _isOnlineCancelled.Value = true;
                    _nodeOperator.UnlockParameter();
                }
                ));
            }
            catch { }
        }

        /// <summary>
        /// Returns the item as a slot container, or null when the item is null or of another type.
        /// </summary>
        DiagramContainer_Slot GetDcSlot(DiagramItem item)
        {
            if (item != null)
            {
                if (item is DiagramContainer_Slot)
                {
                    return item as DiagramContainer_Slot;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the item as an AH module container, or null when the item is null or of another
        /// type.
        /// </summary>
        DiagramContainer_Module_Ah GetDcModule(DiagramItem item)
        {
            if (item != null)
            {
                if (item is DiagramContainer_Module_Ah)
                {
                    return item as DiagramContainer_Module_Ah;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the offline hardware configuration and the connection details, optionally
        /// downloads the configuration, and then starts the comparison on a background task. It
        /// returns true as soon as that task is scheduled, so comparison failures are handled only
        /// inside the task and its continuation. It returns false only when the user declines the
        /// download or the download fails.
        /// </summary>
        private bool OnlineModule(bool isNeedToDownload)
        {
            _ = CurrentFocus.NodeId;

            #region 取得Offline Config
            // This configuration supplies the IOTableCode sent to OnlineCompare and the baseline
            // that UpdateModuleLayout compares the connected info against.
            AhSeriesInfo configAhSeriesInfo = _nodeOperator.AhPacketHWCONFIGDownload();
            #endregion

            var mainModuleBase = _nodeOperator.GetMainModuleBase();
            var ahSeries = _nodeOperator.GetAhSeriesBusinessLogic();
            short slaveID = (short)_nodeOperator.ConnectorSetting.SlaveID;
            bool isRedundantMode = false;
            bool isWriteLogByFirmwareTooOldMessage = false;

            // Hardware that does not implement IRedundant is treated as non-redundant for the rest
            // of this method.
            if (mainModuleBase.FieldBus.HardwareConfiguration is IRedundant redundant)
            {
                isRedundantMode = redundant.IsRedundant;
            }

            #region 是否要下載HWCONFIG

            // Both flags are captured by updateUI: the first makes the wait form close only on the
            // first callback, and the second keeps the connected side for the Standby label used
            // during cleanup.
            bool isFirstTimeToUpdateUI = true;
            bool isConnectedMaster = true;

            // The wait form is closed before the question so the dialog is not covered by it. Yes
            // downloads the configuration; No takes the view offline and returns false.
            if (isNeedToDownload)
            {
                MySplashScreenManager.CloseForm();

                if (MyRestrictMessageBox.ShowDialog(Message.OnlineNoMatchAskDownload, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    MySplashScreenManager.ShowForm(Message.DownloadingHWconfiguration);
                    MyResult result = HWDownload();
                    if (result.Result == false)
                    {
                        MySplashScreenManager.CloseForm();
                        Log.Write(Level.Error, result.ErrorMessage);
                        return false;
                    }
                }
                else
                {
                    this.Offline();
                    return false;
                }

                MySplashScreenManager.ShowForm(string.Empty);
            }
            #endregion

            MySplashScreenManager.ShowForm(Message.WaitReadModuleLayout);

            #region 讀模組Layout（主體）
            // Called by OnlineCompare with each connected-controller snapshot, from the background
            // task's thread. The layout update runs on the UI thread between BeginUpdate and
            // EndUpdate, so the diagram redraws once per callback.
            Action<AhSeriesInfo> updateUI = (connectedAhSeriesInfo) =>
            {
                this.diagramControl.Invoke(new Action(() =>
                {
                    diagramControl.BeginUpdate();

                    try
                    {
                        _nodeOperator.UpdateModuleLayout(mainModuleBase, configAhSeriesInfo, connectedAhSeriesInfo);

                        bool isAH51 = MapAhSeries.IAh521dnp(connectedAhSeriesInfo.AhSystemData.CPUModuleNo);
                        bool isAh5x1 = MapAhSeries.IsAh5x1(connectedAhSeriesInfo.AhSystemData.CPUModuleNo);
                        // The firmware warning is logged at most once per OnlineModule call. It
                        // applies only when IsAh5x1 is true, IAh521dnp is false, and CPUModuleVer
                        // is below the EN or RS2 threshold shown.
                        if (!isAH51 && isAh5x1 && !isWriteLogByFirmwareTooOldMessage)
                        {
                            bool filwareCheckAh5x1En = MapAhSeries.IsAh5x1EN(connectedAhSeriesInfo.AhSystemData.CPUModuleNo) &&
                                                       connectedAhSeriesInfo.AhSystemData.CPUModuleVer < 8208;

                            bool filwareCheckAh5x1Rs2232 = MapAhSeries.IsAh5x1RS2(connectedAhSeriesInfo.AhSystemData.CPUModuleNo) &&
                                                           connectedAhSeriesInfo.AhSystemData.CPUModuleVer < 4144;
                            if (filwareCheckAh5x1En || filwareCheckAh5x1Rs2232)
                            {
                                // The required version text is chosen by variant, and the
                                // connected version is converted from the last two bytes of
                                // CPUModuleVer for the same message.
                                var filwareVersionAhseriesInfoMapping = MapAhSeries.IsAh5x1EN(connectedAhSeriesInfo.AhSystemData.CPUModuleNo) ? "02.01.00" : "01.03.00";
                                var filwareVersionConnected = DataConvert.GetDdfVersionFromLast2Bytes(connectedAhSeriesInfo.AhSystemData.CPUModuleVer);
                                var message = string.Format(Message.FwTooOldCannotGetLowPortStatus, filwareVersionAhseriesInfoMapping, filwareVersionConnected);
                                Log.Write(Level.Warning, message);

                                isWriteLogByFirmwareTooOldMessage = true;
                            }
                        }
                    }
                    finally
                    {
                        diagramControl.EndUpdate();
                    }
                }));

                // These assignments run outside Invoke, on the thread that called updateUI, and
                // copy the connected-master and fiber-cable flags into the hardware configuration.
                if (isRedundantMode)
                {
                    (mainModuleBase.FieldBus.HardwareConfiguration as IRedundant).IsConnectedMaster = connectedAhSeriesInfo.IsConnectedMaster;
                    isConnectedMaster = connectedAhSeriesInfo.IsConnectedMaster;
                    (mainModuleBase.FieldBus.HardwareConfiguration as IRedundant).IsConnectedFiberOpticCable = connectedAhSeriesInfo.IsFiberConnected;
                }

                #region 主體硬體描述設定
                // Any sub version is appended after this, for example a sub version of 3 produces
                // text ending in " sub 3".
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion = DataConvert.GetDdfVersionFromLast2Bytes(connectedAhSeriesInfo.AhSystemData.CPUModuleVer);

                bool isAH50 = MapAhSeries.IsAh5x0EN(connectedAhSeriesInfo.AhSystemData.CPUModuleNo);
                bool isAH51 = MapAhSeries.IsAh5x1EN(connectedAhSeriesInfo.AhSystemData.CPUModuleNo);
                bool isAH560 = MapAhSeries.IsAh560(connectedAhSeriesInfo.AhSystemData.CPUModuleNo);
                bool isAhEmc = MapAhSeries.IsAhEmc(connectedAhSeriesInfo.AhSystemData.CPUModuleNo);

                // Only these four CPU kinds take their MAC address from CpuMac; every other kind,
                // and a null CpuMac, shows the dash placeholder.
                if (isAH50 || isAH51 || isAH560 || isAhEmc)
                {

                    if (connectedAhSeriesInfo.CpuMac != null)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.MacAddress = connectedAhSeriesInfo.CpuMac.ByteArrayToHexString().ConvertHexStringToMacAddress();
                    }
                    else
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.MacAddress = "-- : -- : -- : -- : -- : --";
                    }

                    if (connectedAhSeriesInfo.CpuFirmwareSubVersion != null)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion += " sub " + connectedAhSeriesInfo.CpuFirmwareSubVersion;
                    }
                }
                else
                {
                    mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.MacAddress = "-- : -- : -- : -- : -- : --";
                }

                // The hardware version is always the placeholder, since no connected value is read
                // for it here.
                mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.HardwareVersion = "-- . -- . -- . --";

                // In redundant mode, each main module in the second main rack gets placeholder
                // firmware, hardware and MAC text.
                if (isRedundantMode)
                {
                    Guid secondMainRackId = _nodeOperator.GetRedundantRackId();
                    EntityRack secondMainRackInfo = _nodeOperator.GetRackInfo(secondMainRackId) as EntityRack;

                    foreach (ModuleBase module in secondMainRackInfo.GetModuleBaseList())
                    {
                        if (module.IsMainModule)
                        {
                            module.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion = "-- . -- . --";
                            module.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.HardwareVersion = "-- . -- . -- . --";
                            module.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.MacAddress = "-- : -- : -- : -- : -- : --";
                        }
                    }
                }
                #endregion

                //暫時解法(收過狀態時先把UI內容顯示出來)
                SetUiState(UiState.Online, true);

                // Later callbacks leave the wait form alone, because it was closed on the first
                // one.
                if (isFirstTimeToUpdateUI)
                {
                    MySplashScreenManager.CloseForm();
                    isFirstTimeToUpdateUI = false;
                }
            };
            #endregion


            // The continuation is scheduled on the synchronization context captured here, so the
            // cleanup runs on the UI thread whether OnlineCompare succeeds, returns false or
            // throws. A false result takes the view offline and logs the business logic's last
            // error.
            Task previousTask = Task.Run(() =>
            {
                if (ahSeries.OnlineCompare(slaveID, configAhSeriesInfo.IOTableCode, isRedundantMode, updateUI, _isOnlineCancelled) == false)
                {
                    this.Offline();
                    Log.Write(Level.Error, ahSeries.LastErrorMessage);
                }
            }).ContinueWith((x) =>
            {
                try
                {
                    #region 多的刪除
                    // Modules still marked Redundant are deleted from their rack; all other
                    // modules are reset to Identical. The logged rack number is one-based, so rack
                    // index 0 logs as Rack:1.
                    foreach (Guid rackId in _nodeOperator.GetAllRackId())
                    {
                        foreach (ModuleBase moduleBase in _nodeOperator.GetAllModuleBasesInRack(rackId))
                        {
                            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Redundant)
                            {
                                int rackNo = _nodeOperator.GetRackIndexByRackId(rackId) + 1;
                                // The slot index is nullable and is passed to DeleteDevice as it
                                // is.
                                int? slotIndex = _nodeOperator.GetSlotIndex(rackId, moduleBase.Id);

                                this.diagramControl.Invoke(new Action(() =>
                                {
                                    if (_nodeOperator.DeleteDevice(rackId, slotIndex).Result == false)
                                    {
                                        Log.Write(Level.Warning, Message.FailRecoveryOfflineSetting + "/r/nRack:" + rackNo + " SlotIndex: " + slotIndex);
                                    }
                                }));
                            }
                            else
                            {
                                this.diagramControl.Invoke(new Action(() =>
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Identical;
                                }));
                            }
                        }

                        // Racks marked Redundant are removed; other racks are reset to Identical,
                        // with both low-port states Unset.
                        EntityRack rackInfo = _nodeOperator.GetRackInfo(rackId) as EntityRack;

                        if (rackInfo.RackState == RackState.Redundant)
                        {
                            this.diagramControl.Invoke(new Action(() =>
                            {
                                if (_nodeOperator.RemoveRack(rackId) == false)
                                {
                                    Log.Write(Level.Warning, Message.FailRecoveryOfflineSetting + "/r/nRackId:" + rackId);
                                }
                            }));
                        }
                        else
                        {
                            this.diagramControl.Invoke(new Action(() =>
                            {
                                rackInfo.RackState = RackState.Identical;
                                rackInfo.MainLowPortState = LowPortState.Unset;
                                rackInfo.BackupLowPortState = LowPortState.Unset;
                            }));
                        }
                    }

                    // The second main rack gets its own pass. Its Redundant modules are deleted
                    // only when a slot index is found, and the rack itself is always reset rather
                    // than removed.
                    if (isRedundantMode)
                    {
                        Guid secondMainRackId = _nodeOperator.GetRedundantRackId();
                        EntityRack secondMainRackInfo = _nodeOperator.GetRackInfo(secondMainRackId) as EntityRack;

                        foreach (ModuleBase moduleBase in secondMainRackInfo.GetModuleBaseList())
                        {
                            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Redundant)
                            {
                                int? slotIndex = secondMainRackInfo.GetSlotIndex(moduleBase.Id);

                                if (slotIndex != null)
                                {
                                    this.diagramControl.Invoke(new Action(() =>
                                    {
                                        string rackIndex = string.Empty;
                                        if (isRedundantMode)
                                        {
                                            // Because isRedundantMode is true in this block, the
                                            // log label is "1" when the master was connected and
                                            // "Standby" otherwise.
                                            rackIndex = isConnectedMaster ? "1" : "Standby";
                                        }
                                        else
                                        {
                                            rackIndex = "1";
                                        }

                                        if (_nodeOperator.DeleteDevice(secondMainRackId, slotIndex).Result == false)
                                        {
                                            Log.Write(Level.Warning, Message.FailRecoveryOfflineSetting + "/r/nRack:" + rackIndex + " SlotIndex: " + slotIndex);
                                        }
                                    }));
                                }
                            }
                            else
                            {
                                this.diagramControl.Invoke(new Action(() =>
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.Identical;
                                }));
                            }
                        }

                        this.diagramControl.Invoke(new Action(() =>
                        {
                            secondMainRackInfo.RackState = RackState.Identical;
                            secondMainRackInfo.MainLowPortState = LowPortState.Unset;
                            secondMainRackInfo.BackupLowPortState = LowPortState.Unset;
                        }));
                    }

                    // The UI returns to Offline once the cleanup finishes. An exception in the
                    // cleanup skips this, and the wait form is still closed in the finally block.
                    SetUiState(UiState.Offline, true);
                    #endregion
                }
                catch
                {
                }
                finally
                {
                    MySplashScreenManager.CloseForm(); 
                }
            }
            , TaskScheduler.FromCurrentSynchronizationContext());

            //無論成功失敗都完成commit
            return true;
        }

        #region RUN/STOP
        /// <summary>
        /// The module is resolved from the focus's rack and module IDs, which requires
        /// _nodeOperator to be a NodeOperator; otherwise the cast throws. A main module keeps rack
        /// and slot 0, while others take their location from GetModuleLocation. EMC hardware uses
        /// the EMC-specific command. On failure the error is logged and shown, naming the module in
        /// parentheses.
        /// </summary>
        private bool RunOperationStatus(BuildingBlock currentFocus)
        {
            short slaveID = (short)_nodeOperator.ConnectorSetting.SlaveID;
            AhSeries ahSeries = _nodeOperator.GetAhSeriesBusinessLogic();
            ModuleBase module = ((NodeOperator)_nodeOperator).GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            int rackNo = 0;
            int slotNo = 0;

            bool result = false;

            if (module.IsMainModule == false)
            {
                _nodeOperator.GetModuleLocation(module, out rackNo, out slotNo);
            }


            if (module.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                result = ahSeries.SetAhEmcModuleOperationStatus(slaveID, OperationStatus.RUN, rackNo, slotNo, false);
            }
            else
            {
                result = ahSeries.SetOperationStatus(slaveID, OperationStatus.RUN, rackNo, slotNo, false);
            }

            if (result == false)
            {
                var failMessage = module.IsMainModule ? Message.SetCpuRunFail : Message.SetRunFail;
                failMessage += " (" + module.FieldBus.HardwareConfiguration.ProductInfo.Name + ")";
                Log.Write(Level.Error, failMessage);

                MyRestrictMessageBox.ShowDialog(failMessage, Common.Error, MessageBoxButtons.OK,
                                                MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            return result;
        }

        /// <summary>
        /// Mirrors RunOperationStatus with STOP and the stop failure messages, including the same
        /// location rule and EMC branch.
        /// </summary>
        private bool StopOperationStatus(BuildingBlock currentFocus)
        {
            short slaveID = (short)_nodeOperator.ConnectorSetting.SlaveID;
            AhSeries ahSeries = _nodeOperator.GetAhSeriesBusinessLogic();
            ModuleBase module = ((NodeOperator)_nodeOperator).GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            int rackNo = 0;
            int slotNo = 0;

            bool result = false;

            if (module.IsMainModule == false)
            {
                _nodeOperator.GetModuleLocation(module, out rackNo, out slotNo);
            }

            if (module.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                result = ahSeries.SetAhEmcModuleOperationStatus(slaveID, OperationStatus.STOP, rackNo, slotNo, false);
            }
            else
            {
                result = ahSeries.SetOperationStatus(slaveID, OperationStatus.STOP, rackNo, slotNo, false);
            }

            if (result == false)
            {
                // The CPU-specific message is used for the main module; the module's product name
                // is then appended, giving text of the form "message (name)".
                var failMessage = module.IsMainModule ? Message.SetCpuStopFail : Message.SetStopFail;
                failMessage += " (" + module.FieldBus.HardwareConfiguration.ProductInfo.Name + ")";
                Log.Write(Level.Error, failMessage);

                MyRestrictMessageBox.ShowDialog(failMessage, Common.Error, MessageBoxButtons.OK,
                                                MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            return result;
        }
        #endregion
    }
}
