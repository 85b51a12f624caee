/*
 * Takes one node's device view online and back, and handles the editing commands of that view.
 * Going online can first download the hardware and IO-Link configuration. It then starts a
 * background comparison that sends layout results to the diagram through a callback. The first
 * result also reads firmware, hardware, serial and function card versions for each module. When
 * the comparison ends, module states are restored and the UI returns to offline. The cancel flag
 * `_isOnlineCancelled` is the only link between OfflineModule and this running work. The rest of
 * the file sets ribbon button visibility, opens add-device dialogs and places new rack and module
 * containers.
 */
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraDiagram;
using MoreLinq;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : Obledex.Diagram.Base.DeviceView.DeviceViewBase, SolsaVel.Common.Utility.ISkinChangeable
    {
        #region Online

        /// <summary>
        /// Returns false only when the user declines the download or a download step fails.
        /// Otherwise it starts the background comparison and returns true at once, so true means
        /// the online session was started, not that the comparison succeeded.
        /// </summary>
        private bool OnlineModule(bool isNeedToDownload)
        {
            // The node id is read once, so the update callback and the background task both use
            // the node that had focus when going online, even if focus moves later.
            var nodeId = CurrentFocus.NodeId;

            // asConfig is fixed for the whole session. It is passed to UpdateModuleLayout on every
            // update, and its IOTableCode is passed to OnlineCompare.
            SolsaVel.Common.Communication.Protocol.AS.AsSeriesInfo asConfig = _nodeOperatorAS.AsPacketHWCONFIGDownload();

            var rootModule = _nodeOperatorAS.GetMainModuleBase();

            var slaveId = (short)_nodeOperatorAS.ConnectorSetting.SlaveID;

            if (isNeedToDownload)
            {
                // The splash is closed before the question. It is reopened with a download message
                // only if the user answers Yes. Answering No returns false without going online.
                MySplashScreenManager.CloseForm();

                if (MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.OnlineNoMatchAskDownload,
                                                    SolsaVel.Language.Common.Confirm,
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question,
                                                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    MySplashScreenManager.ShowForm(SolsaVel.Language.Message.DownloadingHWconfiguration, string.Empty);

                    // A failed hardware download closes the splash, logs the error and returns
                    // false, so the IO-Link step and the online comparison never start.
                    var result = HWDownloadByOnline();
                    if (!result.Result)
                    {
                        MySplashScreenManager.CloseForm();
                        SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Error, result.ErrorMessage);
                        return false;
                    }
                    else
                    {
                        // The IO-Link check runs only after the hardware download succeeds. Its
                        // ReturnValue is what IoLinkDownload receives, and a failure there also
                        // aborts going online.
                        var ioLinkRightResult = IsNeedToDownLoadIoLink();
                        if (ioLinkRightResult.Result)
                        {
                            MySplashScreenManager.ShowForm(SolsaVel.Language.Message.DownloadingIOLinkConfiguration, string.Empty);
                            var ioLinkResult = IoLinkDownload(ioLinkRightResult.ReturnValue);
                            if (!ioLinkResult.Result)
                            {
                                MySplashScreenManager.CloseForm();
                                SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Error, ioLinkResult.ErrorMessage);
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }

                // After both downloads succeed, the splash switches to the wait message and
                // execution joins the path that needed no download.
                MySplashScreenManager.ShowForm(SolsaVel.Language.Message.WaitOnline, string.Empty);
            }

            // Only hardware configurations that implement IModuleEnable are checked. Mode0 or
            // Mode1 shows a warning, but going online still continues.
            if (rootModule.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.IModuleEnable ime)
            {
                if (ime.GetIoAllocationSettingWhenPowerOnMode() == SolsaVel.Define.Enum.IoAllocationSettingWhenPowerOnMode.Mode0
                    || ime.GetIoAllocationSettingWhenPowerOnMode() == SolsaVel.Define.Enum.IoAllocationSettingWhenPowerOnMode.Mode1)
                {
                    MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.OnlineWhenManualFlags,
                                                    SolsaVel.Language.Common.Confirm,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Warning,
                                                    MessageBoxDefaultButton.Button1);
                }
            }

            // The slave id is read again after the optional download, and this value is the one
            // the callback and the background task capture.
            slaveId = (short)_nodeOperatorAS.ConnectorSetting.SlaveID;

            // This rack list is captured for the first version pass. The completion step later
            // asks GetAllRackId again.
            var rackIdList = _nodeOperatorAS.GetAllRackId();

            // The callback captures this flag. Every use of it runs inside diagramControl.Invoke,
            // so it is only read and written on the UI thread.
            var isFirstTime = true;

            MySplashScreenManager.ShowForm(SolsaVel.Language.Message.WaitReadModuleLayout, string.Empty);

            // OnlineCompare calls this callback with each AsSeriesInfo it produces. Invoke runs
            // the body on the UI thread and blocks the calling thread until the body has finished.
            var updateUI = new Action<SolsaVel.Common.Communication.Protocol.AS.AsSeriesInfo>(info =>
            {
                diagramControl.Invoke(new Action(() =>
                {
                    // Once OfflineModule has set the flag, any later update is dropped before
                    // BeginUpdate, so the diagram is left untouched and BeginUpdate/EndUpdate stay
                    // paired.
                    if (_isOnlineCancelled.Value)
                    {
                        return;
                    }

                    diagramControl.BeginUpdate();

                    // Each update merges the latest info into the same root module and start-time
                    // configuration.
                    _nodeOperatorAS.UpdateModuleLayout(rootModule, asConfig, info);

                    if (isFirstTime) // 只有第一次收到返回才需要進下面的事情
                    {
                        MySplashScreenManager.ShowForm(SolsaVel.Language.Message.WaitReadFirmwareVersion, string.Empty);

                        // The version reads use their own business-logic instance, separate from
                        // the _asSeries instance that the background comparison uses.
                        var asSeries = GetAsSeriesBusinessLogic(nodeId);

                        FocusModule(rootModule.Id);
                        foreach (var rackId in rackIdList)
                        {
                            var allModuleInRack = _nodeOperatorAS.GetAllModuleBasesInRack(rackId);
                            foreach (var moduleBase in allModuleInRack)
                            {
                                // Modules in the Appended or Deleted state are skipped completely,
                                // so they get no device query and no placeholder reset.
                                if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == SolsaVel.Define.Enum.ModuleState.Appended
                                    || moduleBase.FieldBus.HardwareConfiguration.ModuleState == SolsaVel.Define.Enum.ModuleState.Deleted)
                                {
                                    continue;
                                }

                                // The slot in the rack and the sub-slot in the module address
                                // every query below for this module.
                                _nodeOperatorAS.GetModuleLocation(moduleBase, out var slotIdInRack, out var subSlotIdInModule);
                                // Placeholders are written first, so any version that a later read
                                // fails to fill shows the placeholder instead of a stale value
                                // from an earlier session.
                                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion = "-- . -- . -- . --";
                                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.Slot1Version = "-- . -- . -- . --";
                                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.Slot2Version = "-- . -- . -- . --";

                                // A main module reads its version from system data, unless it is
                                // an As00ScmFEN02. An As00ScmFEN02 main module and every other
                                // module read per-module information instead.
                                if (moduleBase.IsMainModule && !(moduleBase.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.As00ScmFEN02))
                                {
                                    // If system data cannot be read, the error is logged and the
                                    // loop moves to the next module. This module's function card
                                    // query is skipped too.
                                    if (!asSeries.GetSystemData(slaveId, out AsSystemData system))
                                    {
                                        SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Error, asSeries.LastErrorMessage);
                                        continue;
                                    }

                                    // As524cVariantCpuBase main modules take their version from
                                    // the BCD field through the four-byte converter. Other main
                                    // modules use CPUModuleVer through the two-byte converter.
                                    if (moduleBase.FieldBus.HardwareConfiguration is As524cVariantCpuBase)
                                    {
                                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion = SolsaVel.Common.Utility.DataConvert.GetDdfVersionFromLast4Bytes(system.CPUModuleVerBcd);
                                    }
                                    else
                                    {
                                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion = SolsaVel.Common.Utility.DataConvert.GetDdfVersionFromLast2Bytes(system.CPUModuleVer);
                                    }
                                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.HardwareVersion = "-- . -- . -- . --";
                                }
                                else
                                {
                                    // As00FFTP01 modules are skipped after the placeholder reset,
                                    // so they get no module or function card query of their own.
                                    if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.As00FFTP01)
                                    {
                                        continue;
                                    }

                                    // A failed module read logs the error and skips the rest of
                                    // this module, including its function card query.
                                    if (!asSeries.GetModuleInformation(slaveId, slotIdInRack, subSlotIdInModule, out var version))
                                    {
                                        SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Error, asSeries.LastErrorMessage);
                                        continue;
                                    }

                                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion = version.FirmwareVersion;
                                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.HardwareVersion = version.HardwareVersion;
                                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.SerialNumber = version.SerialNumber;
                                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.MacAddress = version.MacAddress;
                                }

                                // A false return leaves both slot versions at their placeholders.
                                if (asSeries.GetFunctionCardInfo(slaveId, slotIdInRack, subSlotIdInModule, out AsStructureScanFunctionCard infoGroup))
                                {
                                    // The host card's versions are reset to placeholders before
                                    // the slot loop. After that, only a matching slot can
                                    // overwrite them.
                                    AsFFTP01 functionCardHost = moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;

                                    if (functionCardHost != null)
                                    {
                                        functionCardHost.ProductInfo.ModuleVersionInfo.FirmwareVersion = "-- . -- . -- . --";
                                        functionCardHost.ProductInfo.ModuleVersionInfo.HardwareVersion = "-- . -- . -- . --";
                                    }

                                    // The loop stops at whichever is smaller: the number of
                                    // configured slots or the CardSlotAmount the device reports.
                                    // For example, two configured slots and a reported amount of 1
                                    // check index 0 only.
                                    for (int i = 0; i < moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList.Count(); i++)
                                    {
                                        if (i >= infoGroup.CardSlotAmount)
                                        {
                                            break;
                                        }

                                        // Slots are sorted by PhysicalPortId, so index i pairs the
                                        // i-th configured slot in port order with the i-th card
                                        // entry the device returned.
                                        FunctionCardSlotType currentSlotType = moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList.OrderBy(x => x.PhysicalPortId).ElementAt(i).Type;

                                        try
                                        {
                                            // The product code is formatted as 0x plus four
                                            // uppercase hex digits (26 becomes "0x001A") and
                                            // mapped to a slot type. Any exception here is caught
                                            // below and logged with the code, and the loop then
                                            // continues with the next slot.
                                            FunctionCardSlotType get = SolsaVel.Common.Utility.Extension.EnumExtension.GetEnumValueFromProductCode<FunctionCardSlotType>($"0x{infoGroup.AsStructureScanFunctionCardInfoList.ElementAt(i).ProductCode:X4}");

                                            // A version is written only when the device's card
                                            // type matches the configured slot type and its
                                            // firmware version is nonzero. Otherwise that slot
                                            // keeps its placeholder.
                                            if (currentSlotType == get && infoGroup.AsStructureScanFunctionCardInfoList.ElementAt(i).FirmwareVersion > 0)
                                            {
                                                // With more than one slot, index 0 fills
                                                // Slot1Version and later indexes fill Slot2Version.
                                                // A box with a single slot writes its only card to
                                                // Slot2Version, because the count check fails.
                                                if (moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.FunctionCardSlotList.Count() != 1 && i == 0)
                                                {
                                                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.Slot1Version = DataConvert.GetFunctionCardVersionFromUshort(infoGroup.AsStructureScanFunctionCardInfoList.ElementAt(i).FirmwareVersion);
                                                }
                                                else
                                                {
                                                    moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.Slot2Version = DataConvert.GetFunctionCardVersionFromUshort(infoGroup.AsStructureScanFunctionCardInfoList.ElementAt(i).FirmwareVersion);
                                                }

                                                if (functionCardHost != null)
                                                {
                                                    // The host's firmware version is copied from
                                                    // Slot2Version as it stands after this write. When
                                                    // the match just filled Slot1Version, the host gets
                                                    // whatever Slot2Version already holds.
                                                    functionCardHost.ProductInfo.ModuleVersionInfo.FirmwareVersion = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.Slot2Version;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Fatal, "尚未支援的功能卡產品代碼：0x" + infoGroup.AsStructureScanFunctionCardInfoList.ElementAt(i).ProductCode.ToString("X4"));
                                        }
                                    }
                                }
                            }
                        }

                        // This closes the firmware-version splash that was opened for the first
                        // pass.
                        MySplashScreenManager.CloseForm();
                    }

                    // Later updates only merge the layout and skip the whole version pass.
                    isFirstTime = false;

                    diagramControl.EndUpdate();
                }));
            });

            // The comparison runs on a thread-pool thread, so the UI stays free to process the
            // Invoke calls from updateUI. A false return goes offline and logs the last error.
            _onlineTask = Task.Run(() =>
            {
                _asSeries = GetAsSeriesBusinessLogic(nodeId);

                if (!_asSeries.OnlineCompare(slaveId, asConfig.IOTableCode, updateUI, _isOnlineCancelled))
                {
                    Offline();
                    SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Error, _asSeries.LastErrorMessage);
                }
            }).ContinueWith(x =>
            {
                // The continuation uses the synchronization context captured at this point, so
                // OnlineModule must be called on the UI thread. By default ContinueWith runs this
                // block whether the task completed or faulted.
                try
                {
                    // This restores the project after the session. Modules in the Deleted state
                    // are removed, and every other module, including Appended ones, is set back to
                    // Normal.
                    foreach (var rackId in _nodeOperatorAS.GetAllRackId())
                    {
                        foreach (var moduleBase in _nodeOperatorAS.GetAllModuleBasesInRack(rackId))
                        {
                            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == SolsaVel.Define.Enum.ModuleState.Deleted)
                            {
                                diagramControl.Invoke(new Action(() =>
                                {
                                    // The delete result is waited on synchronously. A failure is
                                    // only logged as a warning, and the loop continues with the
                                    // next module.
                                    if (!_nodeOperatorAS.DeleteDevice(rackId, moduleBase.Id, null).Result) // RecoveryOffline
                                    {
                                        SolsaVel.Common.Logger.Log.Write(SolsaVel.Define.Enum.Level.Warn, $"{SolsaVel.Language.Message.FailRecoveryOfflineSetting}\r\nRackId:{rackId}\r\nModuleId: {moduleBase.Id}");
                                    }
                                }));
                            }
                            else
                            {
                                diagramControl.Invoke(new Action(() =>
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.ModuleState = SolsaVel.Define.Enum.ModuleState.Normal;
                                }));
                            }
                        }
                    }

                    // Any exception in the restore steps is swallowed. The finally block still
                    // closes the splash.
                    SetUiState(UiState.Offline, true);
                }
                catch
                { }
                finally
                {
                    MySplashScreenManager.CloseForm();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            return true;
        }

        /// <summary>
        /// Setting the flag only stops the update callback from touching the diagram and is handed
        /// to OnlineCompare. The continuation in OnlineModule does the actual cleanup.
        /// </summary>
        private void OfflineModule()
        {
            _isOnlineCancelled.Value = true;
        }

        #endregion Online

        #region EditMode

        /// <summary>
        /// A module without a hardware configuration returns at once and leaves every button as it
        /// was. Run and Stop appear only for the main module of the master node while online.
        /// </summary>
        private void ShowHardwareConfiguration(bool isOnlineMode, ModuleBase moduleBase)
        {
            var hardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
            if (hardwareConfiguration == null)
            {
                return;
            }

            var isMasterRack = _nodeOperatorAS.Node.IsMasterNode() && moduleBase.IsMainModule;
            barButtonItemRun.Visibility = (isMasterRack && isOnlineMode) ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            barButtonItemStop.Visibility = (isMasterRack && isOnlineMode) ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

            barButtonItemIOLink.Visibility = hardwareConfiguration.SupportInfo.IsSupportIOLink ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

            var isSupportEditArea = hardwareConfiguration.SupportInfo.IsSupportEditArea;
            barSubItemHardwareConfiguration.Visibility = isSupportEditArea
                                                       ? DevExpress.XtraBars.BarItemVisibility.Always
                                                       : DevExpress.XtraBars.BarItemVisibility.Never;

            // When the edit area is unsupported, the whole submenu is hidden and the buttons
            // inside it are not updated here.
            if (!isSupportEditArea)
            {
                return;
            }

            // isSupportEditArea is always true at this point, so General is always shown.
            barButtonItemGeneral.Visibility = isSupportEditArea ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            barButtonItemDataExchange.Visibility = hardwareConfiguration.SupportInfo.IsSupportDataExchange ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            // Diagnosis needs both online mode and module support, so offline it is always hidden.
            if (isOnlineMode)
            {
                barButtonItemDiagnosis.Visibility = hardwareConfiguration.SupportInfo.IsSupportDiagnosis ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            }
            else
            {
                barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }

            // The ASFFTP01 button appears only when the module's function card box type is
            // BuiltIn.
            var showAsFFTP01 = moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type == FunctionCardBoxType.BuiltIn;
            barButtonItemASFFTP01.Visibility = isSupportEditArea && showAsFFTP01 ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
        }

        #endregion EditMode

        /// <summary>
        /// Each ribbon click handler opens the matching tab of the edit area for the focused item.
        /// </summary>
        private void BarButtonItemIOLink_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.IOLink);
        }

        private void BarButtonItemGeneral_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.General);
        }

        private void BarButtonItemDataExchange_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.DataExchange);
        }

        private void BarButtonItemDiagnosis_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.Diagnosis);
        }

        private void BarButtonItemASFFTP01_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.ASFFTP01);
        }

        #region RightClickAddDevice

        /// <summary>
        /// Function cards cannot be added while online, so the request is ignored.
        /// </summary>
        private void AddFunctionCardByRackInfoFocus(BuildingBlock focusElement)
        {
            if (_nodeOperatorAS.IsOnlineMode())
            { return; }

            AddByMouseDoubleClickOnFunctionCardSlotDiagram(focusElement);
        }

        /// <summary>
        /// The dialog calls the callback with the chosen product. Two-slot card names go into the
        /// box, and all other names go into the slot. The callback returns false in both cases.
        /// </summary>
        private void AddByMouseDoubleClickOnFunctionCardSlotDiagram(BuildingBlock block)
        {
            var currentForm = new Form_AddDevice(new Forms.Form_AddDevice_ViewControllerAS(_nodeInfoShell, block,
                                                                                           Obledex.Diagram.Base.DeviceView.ProductType.FunctionCardSlotModule,
                                                                                           _userControl_ProductList.ProdList.ToList(),
                                                                                           selectedNode =>
                                                                                           {
                                                                                               var moduleName = selectedNode.Text;

                                                                                               if (FunctionCardMap.IsTwoSlotFunctionCard(moduleName))
                                                                                               {
                                                                                                   AddToFunctionCardBox(block, moduleName);
                                                                                               }
                                                                                               else
                                                                                               {
                                                                                                   AddToFunctionCardSlot(block, moduleName);
                                                                                                   SolsaVel.Common.CustomUI.MySplashScreenManager.CloseForm();
                                                                                               }

                                                                                               return false;
                                                                                           }));

            // When the dialog has no module to offer, it is never shown.
            if (!currentForm.HasAnyModuleInList)
            {
                return;
            }

            currentForm.ShowDialog();
        }

        /// <summary>
        /// The callback adds the chosen module next to the block and returns true only when the
        /// direction is Right.
        /// </summary>
        private void AddByMouseDoubleClickOnPreAddDiagram(BuildingBlock block, AppendDirection direction)
        {
            var currentForm = new Form_AddDevice(new Forms.Form_AddDevice_ViewControllerAS(_nodeInfoShell, block,
                                                                                            Obledex.Diagram.Base.DeviceView.ProductType.PrimaryModule,
                                                                                            _userControl_ProductList.ProdList.ToList(),
                                                                                            selectedNode =>
                                                                                            {
                                                                                                AddModuleOnPreAddDiagram(block, direction, selectedNode.DeviceId);
                                                                                                return direction == AppendDirection.Right;
                                                                                            },
                                                                                            direction));

            if (!currentForm.HasAnyModuleInList)
            {
                return;
            }

            currentForm.ShowDialog();

            // Focus goes back to the diagram after the modal dialog closes.
            diagramControl.Focus();
        }

        /// <summary>
        /// The chosen product's Text is added to the function card box, and the callback always
        /// returns false.
        /// </summary>
        private void AddByMouseDoubleClickOnFunctionCardBoxDiagram(BuildingBlock block)
        {
            var currentForm = new Form_AddDevice(new Forms.Form_AddDevice_ViewControllerAS(_nodeInfoShell, block,
                                                                                            Obledex.Diagram.Base.DeviceView.ProductType.FunctionCardBoxModule,
                                                                                            _userControl_ProductList.ProdList.ToList(),
                                                                                            selectedNode =>
                                                                                            {
                                                                                                AddToFunctionCardBox(block, selectedNode.Text);
                                                                                                return false;
                                                                                            }));

            if (!currentForm.HasAnyModuleInList)
            {
                return;
            }

            currentForm.ShowDialog();
        }

        #endregion RightClickAddDevice

        /// <summary>
        /// The first rack keeps the default position of the container. Each later rack is placed
        /// under the rack with the largest Y and shifted by RackHorizonOffset. For example, a rack
        /// at Y 100 with Height 250 puts the new rack at Y 350.
        /// </summary>
        private DiagramContainer_VirtualRack AddGroup(Guid nodeId, Guid rackId)
        {
            var newRack = new DiagramContainer_VirtualRack(_nodeInfoShell, nodeId, rackId, ShowInfo, false);

            if (diagramControl.Items.OfType<DiagramContainer_VirtualRack>().Any())
            {
                newRack.Y = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().MaxBy(r => r.Y).First().Y + diagramControl.Items.OfType<DiagramContainer_VirtualRack>().MaxBy(r => r.Y).First().Height;
                newRack.X += RackHorizonOffset;
            }

            diagramControl.Items.Add(newRack);

            // The final position is stored with the node operator, so the saved layout matches the
            // diagram.
            _nodeOperatorAS.UpdateRackPosition(rackId, newRack.X, newRack.Y);

            return newRack;
        }

        /// <summary>
        /// The new module is added to the rack container that matches both node and rack ids. It is
        /// then selected, its events are subscribed, and the slot highlights are cleared.
        /// </summary>
        private DiagramContainer_Module_As AppendModule(Guid nodeId, Guid rackId, Guid moduleId, AppendDirection direction)
        {
            var newModule = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().Where(x => x.NodeId == nodeId && x.RackId == rackId).FirstOrDefault().AppendModule(moduleId, direction);

            diagramControl.SelectItem(newModule);
            SubscribeModuleEvent(nodeId, rackId, moduleId);
            ClearAvailableSlots();
            return newModule;
        }
    }
}
