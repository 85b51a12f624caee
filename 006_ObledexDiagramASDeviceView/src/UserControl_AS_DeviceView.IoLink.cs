/*
 * Handles the device diagram's mouse hit-testing, arrow-key movement between modules and racks,
 * and turning the selected diagram item into a focus building block. It also adds function card
 * boxes and slots, and builds and sends the IO-Link download data. Arrow-key handling is split in
 * two. Key down calls UnregisterSelectionChanged and moves the selection. Key up calls
 * RegisterSelectionChanged and processes the final selection once. For download,
 * IsNeedToDownLoadIoLink collects the IO-Link master modules, and IoLinkDownload turns each one
 * into a DownloadMasterInfo through GetDownloadInfo, GetDeviceSetting, GetProcessData and
 * GetCheckOnlineCondition, then sends them one at a time.
 */
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using ProcessData = SolsaVel.Common.Communication.Protocol.IO_Link.ProcessData;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraDiagram;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using AsSeries = SolsaVel.ProjectFile.V0008;
using Cursor = System.Windows.Forms.Cursor;
using DeviceProcessDataItem = SolsaVel.Network.DeviceBase.ProcessDataItem;
using IoLinkProcessDataItem = SolsaVel.Common.Communication.Protocol.IO_Link.ProcessDataItem;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        #region <Private Function>

        /// <summary>
        /// Finds the function card box container under the cursor. A direct hit on the container
        /// wins. Otherwise it uses the parent of a hit box image, and then the parent of a hit
        /// slot. It returns null when none of these match or when a parent is not a
        /// DiagramContainer_FunctionCardBox.
        /// </summary>
        private DiagramContainer_FunctionCardBox GetDcFunctionCardByPoint()
        {
            var dc = GetDcByPoint<DiagramContainer_FunctionCardBox>();
            var functionCardBox = GetDcByPoint<DiagramImage_FunctionCardBox>();

            if (dc == null && functionCardBox != null)
                dc = functionCardBox.ParentItem as DiagramContainer_FunctionCardBox;

            // The slot hit test runs even when a container was already found, but its result is
            // used only if dc is still null.
            var dcFunctionCardSlot = GetDcFunctionCardSlotByPoint();
            if (dc == null && dcFunctionCardSlot != null)
                dc = dcFunctionCardSlot.ParentItem as DiagramContainer_FunctionCardBox;

            return dc;
        }

        /// <summary>
        /// Converts the screen cursor position into the diagram control's client coordinates and
        /// hit-tests there. The 'as' cast gives null both when nothing is hit and when the hit item
        /// is of another type.
        /// </summary>
        private T GetDcByPoint<T>() where T : class
        {
            var clientPoint = diagramControl.PointToClient(Cursor.Position);
            return diagramControl.CalcHitItem(clientPoint) as T;
        }

        /// <summary>
        /// Left and Right go to FocusNextModule. Up and Down select an item in the rack above or
        /// below. Return on a pre-add placeholder adds a module, just as a double-click does. Any
        /// other key does nothing here.
        /// </summary>
        private void CustomOnKeyDown(KeyEventArgs e)
        {
            // PrimarySelection may be null. A null selection fails the 'is DiagramItem' tests, so
            // Up and Down return, while Left and Right pass the null on to FocusNextModule.
            var moduleDiagramContainer = diagramControl.PrimarySelection;
            if (e.KeyCode == Keys.Left)
            {
                UnregisterSelectionChanged();
                FocusNextModule(moduleDiagramContainer, AppendDirection.Left);
                return;
            }

            if (e.KeyCode == Keys.Right)
            {
                UnregisterSelectionChanged();
                FocusNextModule(moduleDiagramContainer, AppendDirection.Right);
                return;
            }

            if (e.KeyCode == Keys.Up)
            {
                DiagramContainer_VirtualRack virtualRack = null;
                // The rack is looked for two levels up, at the selected item's grandparent. If
                // that is not a DiagramContainer_VirtualRack, the key has no effect.
                if (moduleDiagramContainer is DiagramItem dcv)
                {
                    virtualRack = dcv.ParentItem.ParentItem as DiagramContainer_VirtualRack;
                }
                else return;


                if (virtualRack == null)
                    return;

                UnregisterSelectionChanged();

                var allRackId = _nodeOperatorAS.GetAllRackId().ToList();
                var rackIndex = _nodeOperatorAS.GetRackIndexByRackId(virtualRack.RackId);

                // Racks are ordered as GetAllRackId returns them, with index 0 at the top. For
                // example, rackIndex 2 selects in allRackId[1], and rackIndex 0 leaves the
                // selection unchanged.
                if (rackIndex - 1 >= 0)
                {
                    var upperRackId = allRackId[rackIndex - 1];
                    // MoreLinq's MinBy returns every item tied for the smallest horizontal
                    // distance, and FirstOrDefault keeps the first. For example, with the current
                    // item at X 300 and candidates at 100, 280 and 520, the distances are 200, 20
                    // and 220, so the item at 280 is chosen.
                    var nextModule =
                        diagramControl.Items
                        .OfType<DiagramContainer_VirtualRack>()
                        .FirstOrDefault(x => x.RackId == upperRackId)
                        .GetAllDiagramItemInModuleArea()
                        .MinBy(x => Math.Abs(x.DiagramPosition().X - moduleDiagramContainer.DiagramPosition().X))
                        .FirstOrDefault();

                    diagramControl.SelectItem(nextModule, ModifySelectionMode.ReplaceSelection);
                    return;
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                DiagramContainer_VirtualRack virtualRack = null;
                if (moduleDiagramContainer is DiagramItem dcv)
                {
                    virtualRack = dcv.ParentItem.ParentItem as DiagramContainer_VirtualRack;
                }
                else return;


                if (virtualRack == null)
                    return;

                var allRackId = _nodeOperatorAS.GetAllRackId().ToList();
                var rackIndex = _nodeOperatorAS.GetRackIndexByRackId(virtualRack.RackId);

                // A lower rack exists only when rackIndex + 1 is at most Count - 1. For example,
                // with 3 racks, rackIndex 1 moves to index 2, and rackIndex 2 does nothing.
                if (allRackId.Count - 1 >= rackIndex + 1)
                {
                    var lowerRackId = allRackId[rackIndex + 1];
                    var nextModule =
                        diagramControl.Items
                        .OfType<DiagramContainer_VirtualRack>()
                        .FirstOrDefault(x => x.RackId == lowerRackId)
                        .GetAllDiagramItemInModuleArea()
                        .MinBy(x => Math.Abs(x.DiagramPosition().X - moduleDiagramContainer.DiagramPosition().X))
                        .FirstOrDefault();

                    diagramControl.SelectItem(nextModule, ModifySelectionMode.ReplaceSelection);
                    return;
                }
            }
            else if (e.KeyCode == Keys.Return)
            {
                // The new module's position comes from the placeholder's Direction. Node and rack
                // ids come from the placeholder's grandparent rack.
                if (moduleDiagramContainer is DiagramImage_PreAddModule di)
                {
                    var virtualRack = di.ParentItem.ParentItem as DiagramContainer_VirtualRack;
                    var selectId = new AsSeries.BuildingBlock()
                    {
                        NodeId = virtualRack.NodeId,
                        RackId = virtualRack.RackId
                    };

                    AddByMouseDoubleClickOnPreAddDiagram(selectId, di.Direction);
                }
            }
        }

        /// <summary>
        /// Only the four arrow keys are handled. Selection handling is registered again, focus and
        /// rack info are set from the current primary selection, and the selection-changed handler
        /// then runs once, only if CanSelectionChanged allows it.
        /// </summary>
        private void CustomOnKeyUp(KeyEventArgs e)
        {
            var dc = diagramControl.PrimarySelection;
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                RegisterSelectionChanged();

                UpdateFocusByDiagramItem(dc);
                UpdateRackInfoFocus(CurrentFocus);
                if (CanSelectionChanged()) { DiagramControl_SelectionChanged(null, null); }
            }
        }

        /// <summary>
        /// Builds the focus block from whatever ids the item type carries. A rack gives node and
        /// rack ids. A module container or module image adds the module id. A function card slot or
        /// box adds the physical port id, and a port adds the port id as well. Any other item,
        /// including null, clears the focus.
        /// </summary>
        private void UpdateFocusByDiagramItem(DiagramItem item)
        {
            if (item is DiagramContainer_VirtualRack dc)
            {
                var nodeId = dc.NodeId;
                var rackId = dc.RackId;
                UpdateFocus(new AsSeries.BuildingBlock() { NodeId = nodeId, RackId = rackId });
            }
            else if (item is DiagramContainer_Module_As fd)
            {
                var nodeId = fd.NodeId;
                var rackId = fd.RackId;
                var moduleId = fd.ModuleId;
                UpdateFocus(new AsSeries.BuildingBlock() { NodeId = nodeId, RackId = rackId, ModuleId = moduleId });
            }
            else if (item is DiagramContainer_FunctionCardSlot fs)
            {
                // A slot takes node, rack and module ids from its CustomParentItem, and takes only
                // the physical port id from itself.
                var nodeId = fs.CustomParentItem.NodeId;
                var rackId = fs.CustomParentItem.RackId;
                var moduleId = fs.CustomParentItem.ModuleId;
                var functionCardPhysicalPortId = fs.FunctionCardPhysicalPortId;
                UpdateFocus(new AsSeries.BuildingBlock() { NodeId = nodeId, RackId = rackId, ModuleId = moduleId, FunctionCardPhysicalPortId = functionCardPhysicalPortId });
            }
            else if (item is DiagramContainer_FunctionCardBox fb)
            {
                var nodeId = fb.NodeId;
                var rackId = fb.RackId;
                var moduleId = fb.ModuleId;
                // The physical port id is set only when the box holds exactly one slot. With zero
                // or several slots it stays null, so the focus points at the box rather than at a
                // slot.
                int? functionCardPhysicalPortId = null;
                var moduleBase = _nodeOperatorAS.GetModuleBase(rackId, moduleId);
                var functionCardBox = _nodeOperatorAS.GetFunctionCardBox(rackId, moduleId);
                if (functionCardBox.FunctionCardSlotList.Count() == 1)
                {
                    functionCardPhysicalPortId = functionCardBox.FunctionCardSlotList.First().PhysicalPortId;
                }


                UpdateFocus(new AsSeries.BuildingBlock() { NodeId = nodeId, RackId = rackId, ModuleId = moduleId, FunctionCardPhysicalPortId = functionCardPhysicalPortId });
            }
            else if (item is DiagramShape_Port fp)
            {
                var nodeId = fp.NodeId;
                var rackId = fp.RackId;
                var moduleId = fp.ModuleId;
                var portId = fp.PortId;
                var functionCardPhysicalPortId = fp.FunctionCardPhysicalPortId;

                UpdateFocus(new AsSeries.BuildingBlock()
                {
                    NodeId = nodeId,
                    RackId = rackId,
                    ModuleId = moduleId,
                    PortId = portId,
                    FunctionCardPhysicalPortId = functionCardPhysicalPortId
                });
            }
            else if (item is DiagramImage_Module)
            {
                // A module image reads its ids from its parent. If that parent is not a
                // DiagramContainer_Module_As, the cast throws InvalidCastException.
                var nodeId = ((DiagramContainer_Module_As)item.ParentItem).NodeId;
                var rackId = ((DiagramContainer_Module_As)item.ParentItem).RackId;
                var moduleId = ((DiagramContainer_Module_As)item.ParentItem).ModuleId;

                UpdateFocus(new AsSeries.BuildingBlock() { NodeId = nodeId, RackId = rackId, ModuleId = moduleId });
            }
            else if (item is DiagramImage_PreAddModule dcp)
            {
                var nodeId = dcp.NodeId;
                var rackId = dcp.RackId;
                // A pre-add placeholder has no module of its own, so default(Guid) fills the
                // module id.
                var moduleId = default(Guid);
                UpdateFocus(new AsSeries.BuildingBlock() { NodeId = nodeId, RackId = rackId, ModuleId = moduleId });
            }
            else
            {
                UpdateFocus(null);
            }
        }

        /// <summary>
        /// Looks up the box type from the device name. TevDummy leaves the module untouched. Any
        /// other type replaces the box type of the module named by the block's rack and module ids,
        /// and keyboard focus then returns to the diagram.
        /// </summary>
        private void AddToFunctionCardBox(AsSeries.BuildingBlock block, string deviceName)
        {
            var functionCardBoxType = FunctionCardMap.GetBoxTypeFromDeviceName(deviceName);

            if (functionCardBoxType == FunctionCardBoxType.TevDummy)
                return;

            _nodeOperatorAS.ChangeFunctionCardBoxType(block.RackId, block.ModuleId, functionCardBoxType);

            diagramControl.Focus();
        }

        private void AddToFunctionCardSlot(AsSeries.BuildingBlock block, string deviceName)
        {
            var functionCardSlotType = GetFunctionCardSlotType(deviceName);
            var moduleBase = _nodeOperatorAS.GetModuleBase(block.RackId, block.ModuleId);

            // Ethernet slots on the main module first open Form_SetAsCpuCanPort. Cancelling that
            // dialog stops the slot from being added.
            if (functionCardSlotType == FunctionCardSlotType.Ethernet && moduleBase.IsMainModule)
            {
                var formSetAsCpuCanPort = new Form_SetAsCpuCanPort(_nodeInfoShell, block.NodeId, moduleBase, block.FunctionCardPhysicalPortId);
                if (formSetAsCpuCanPort.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }
            
            // When AddFunctionCardSlot returns false, the method returns without giving focus back
            // to the diagram.
            MySplashScreenManager.ShowForm("", "");
            if (!_nodeOperatorAS.AddFunctionCardSlot(block.RackId, block.ModuleId, block.FunctionCardPhysicalPortId, functionCardSlotType))
            {
                return;
            }

            diagramControl.Focus();
        }

        /// <summary>
        /// Builds one DownloadPortInfo per port index from 0 to PortCount - 1. Port i is paired
        /// with the i-th entry of DeviceList. A DeviceList shorter than PortCount makes the indexer
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        private DownloadMasterInfo GetDownloadInfo(int bid, int sid, int slaveId, IOLinkMaster iOLinkMaster)
        {
            var downloadMasterInfo = new DownloadMasterInfo(bid, sid, slaveId, (int)iOLinkMaster.PortCount);
            for (int i = 0; i < iOLinkMaster.PortCount; i++)
            {
                var downloadPortInfo = new DownloadPortInfo((byte)i);

                IOLinkDeviceBase iOLinkDeviceBase = iOLinkMaster.DeviceList.ToList()[i];
                downloadPortInfo.DeviceSetting = GetDeviceSetting(iOLinkDeviceBase);

                // Input and output process data are filled only for devices that implement
                // IIOLinkDeviceProcessData and have a non-empty list. Otherwise those properties
                // keep whatever DownloadPortInfo was given when it was built.
                if (iOLinkDeviceBase is IIOLinkDeviceProcessData processDataDevice)
                {
                    if (processDataDevice.Input.ProcessDataList.Any())
                    {
                        // The process data carries the device's own PortIndex, while the port info
                        // itself is keyed by the loop index i cast to a byte.
                        downloadPortInfo.ProcessDataInput = GetProcessData(iOLinkDeviceBase.PortIndex, processDataDevice.Input.ProcessDataList, DeviceRangeInOut.Input);
                    }

                    if (processDataDevice.Output.ProcessDataList.Any())
                    {
                        downloadPortInfo.ProcessDataOutput = GetProcessData(iOLinkDeviceBase.PortIndex, processDataDevice.Output.ProcessDataList, DeviceRangeInOut.Output);
                    }
                }

                downloadPortInfo.CheckOnlineCondition = GetCheckOnlineCondition(iOLinkDeviceBase);

                downloadMasterInfo.DownloadPortInfoList[i] = downloadPortInfo;
            }

            return downloadMasterInfo;
        }

        /// <summary>
        /// Copies port timing and mode, the process data byte ranges, the data storage flags chosen
        /// by port type, and the device identity. It throws InvalidOperationException for an
        /// unhandled port type or data storage mode, and for a device that is neither
        /// IOLinkDeviceIsKnown nor IOLinkDeviceIsUnknown.
        /// </summary>
        private DeviceSetting GetDeviceSetting(IOLinkDeviceBase iOLinkDeviceBase)
        {
            var deviceSetting = new DeviceSetting(iOLinkDeviceBase.PortIndex)
            {
                PortIndex = iOLinkDeviceBase.PortIndex,
                OperatingMode = (byte)iOLinkDeviceBase.OperatingMode,
                PortCycle = (byte)iOLinkDeviceBase.PortCycle,
                CycleTime = iOLinkDeviceBase.CycleTimeUs,
                ProductId = string.Empty
            };

            if (iOLinkDeviceBase is IIOLinkDeviceProcessData processData)
            {
                // Length and start come from the byte address range measured from the initial
                // address. The start is narrowed to a byte.
                deviceSetting.PDConfigInput.Length = (uint)processData.Input.AddressByteFromInitial.Length;
                deviceSetting.PDConfigInput.Position = (byte)processData.Input.AddressByteFromInitial.StartValue;

                deviceSetting.PDConfigOutput.Length = (uint)processData.Output.AddressByteFromInitial.Length;
                deviceSetting.PDConfigOutput.Position = (byte)processData.Output.AddressByteFromInitial.StartValue;
            }
            else
            {
                // Devices without process data get zero length and zero position for both
                // directions.
                deviceSetting.PDConfigInput.Length = 0;
                deviceSetting.PDConfigInput.Position = 0;
                deviceSetting.PDConfigOutput.Length = 0;
                deviceSetting.PDConfigOutput.Position = 0;
            }

            deviceSetting.InspectionLevel = (byte)iOLinkDeviceBase.InspectionLevel;
            deviceSetting.DiDoType = (byte)iOLinkDeviceBase.DIDOType;
            switch (iOLinkDeviceBase.PortType)
            {
                // ClassB turns all three data storage flags off. ClassA keeps the values
                // DeviceSetting was built with. ClassAWithDataStorage maps the device setting as
                // follows: Disable turns all three off, Upload_DownloadAuto turns all three on,
                // and UploadAfterPowerOn enables active state and download but not upload.
                case IoLinkPortType.ClassB:
                    deviceSetting.DataStorageActiveState = DeviceSetting.DataStorageActiveStates.Disable;
                    deviceSetting.DataStorageDownloadEnable = DeviceSetting.DataStorageDownloadEnables.Disable;
                    deviceSetting.DataStorageUploadEnable = DeviceSetting.DataStorageUploadEnables.Disable;
                    break;
                case IoLinkPortType.ClassA:
                    break;
                case IoLinkPortType.ClassAWithDataStorage:
                    {
                        switch (iOLinkDeviceBase.DataStorage)
                        {
                            case DataStorage.Disable:
                                deviceSetting.DataStorageActiveState = DeviceSetting.DataStorageActiveStates.Disable;
                                deviceSetting.DataStorageDownloadEnable = DeviceSetting.DataStorageDownloadEnables.Disable;
                                deviceSetting.DataStorageUploadEnable = DeviceSetting.DataStorageUploadEnables.Disable;
                                break;
                            case DataStorage.Upload_DownloadAuto:
                                deviceSetting.DataStorageActiveState = DeviceSetting.DataStorageActiveStates.Enable;
                                deviceSetting.DataStorageDownloadEnable = DeviceSetting.DataStorageDownloadEnables.Enable;
                                deviceSetting.DataStorageUploadEnable = DeviceSetting.DataStorageUploadEnables.Enable;
                                break;
                            case DataStorage.UploadAfterPowerOn:
                                deviceSetting.DataStorageActiveState = DeviceSetting.DataStorageActiveStates.Enable;
                                deviceSetting.DataStorageDownloadEnable = DeviceSetting.DataStorageDownloadEnables.Enable;
                                deviceSetting.DataStorageUploadEnable = DeviceSetting.DataStorageUploadEnables.Disable;
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                        break;
                    }
                default:
                    throw new InvalidOperationException();
            }

            if (iOLinkDeviceBase is IOLinkDeviceIsKnown iOLinkDeviceIsKnown)
            {
                deviceSetting.RevisionId = (byte)iOLinkDeviceIsKnown.Version;
                deviceSetting.VendorId = (ushort)iOLinkDeviceIsKnown.VendorId;
                deviceSetting.DeviceId = iOLinkDeviceIsKnown.DeviceId;
                deviceSetting.ProductId = iOLinkDeviceIsKnown.ProductId;
                // Only the first parameter marked as the process data condition is used. Its index
                // and subindex are copied, and its value is copied only if its text parses as a
                // byte. For example, "007" is stored as "7", while "300" or a null value leaves
                // ConditionValue unchanged.
                var processDataConditionParameter = iOLinkDeviceIsKnown.AllParameterList.FirstOrDefault(x => x.IsProcessDataConditionParameter);
                if (processDataConditionParameter != null)
                {
                    deviceSetting.PD_Index = processDataConditionParameter.Index;
                    deviceSetting.PD_SubIndex = (byte)processDataConditionParameter.Subindex;
                    if (byte.TryParse(processDataConditionParameter.Value?.ToString(), out byte conditionValue))
                    {
                        deviceSetting.ConditionValue = conditionValue.ToString();
                    }
                }
            }
            else if (iOLinkDeviceBase is IOLinkDeviceIsUnknown iOLinkDeviceIsUnknown)
            {
                // Unknown devices copy the same identity fields as known ones, but no condition
                // parameter is looked up for them.
                deviceSetting.RevisionId = (byte)iOLinkDeviceIsUnknown.Version;
                deviceSetting.VendorId = (ushort)iOLinkDeviceIsUnknown.VendorId;
                deviceSetting.DeviceId = iOLinkDeviceIsUnknown.DeviceId;
                deviceSetting.ProductId = iOLinkDeviceIsUnknown.ProductId;
            }
            else
            {
                throw new InvalidOperationException();
            }

            return deviceSetting;
        }

        /// <summary>
        /// Turns each device process data item into one IO-Link item. The IODD address comes from
        /// InitialAddress, the PLC address from SortAddress, and the bit length from BitLength, all
        /// narrowed to ushort. An empty list gives a ProcessData with no items, although
        /// GetDownloadInfo only calls this for non-empty lists.
        /// </summary>
        private ProcessData GetProcessData(byte portIndex, List<DeviceProcessDataItem> processDataList, DeviceRangeInOut deviceRangeInOut)
        {
            var processData = new ProcessData(deviceRangeInOut)
            {
                PortIndex = portIndex
            };

            foreach (var item in processDataList)
            {
                var processDataItem = new IoLinkProcessDataItem();
                processDataItem.IoddAddress.StartPosition = (ushort)item.InitialAddress.StartValue;
                processDataItem.IoddAddress.BitOffset = (ushort)item.InitialAddress.BitOffset;

                processDataItem.PlcAddress.StartPosition = (ushort)item.SortAddress.StartValue;
                processDataItem.PlcAddress.BitOffset = (ushort)item.SortAddress.BitOffset;

                processDataItem.BitLength = (ushort)item.BitLength;

                processData.ProcessDataItemList.Add(processDataItem);
            }

            return processData;
        }

        /// <summary>
        /// The checksum comes from the device and is cast to uint. Only known devices have Subindex
        /// set to 0 here. Other devices keep the value set by the CheckOnlineConditionInfo
        /// constructor.
        /// </summary>
        private CheckOnlineConditionInfo GetCheckOnlineCondition(IOLinkDeviceBase iOLinkDeviceBase)
        {
            var checkOnlineConditionInfo = new CheckOnlineConditionInfo(iOLinkDeviceBase.PortIndex)
            {
                Checksum = (uint)iOLinkDeviceBase.GetChecksum()
            };

            if (iOLinkDeviceBase is IOLinkDeviceIsKnown)
            {
                checkOnlineConditionInfo.Subindex = 0;
            }

            return checkOnlineConditionInfo;
        }

        /// <summary>
        /// Fails early with InvalidCommunicationSetting when IsSettingValid reports false.
        /// Otherwise it builds the online hardware configuration packet and downloads it through
        /// the node's hardware communication object. A fresh reset flag starting at false is
        /// passed, along with the main module's firmware and DDF version comparison setting.
        /// </summary>
        private MyResult HWDownloadByOnline()
        {
            ////檢查通訊設定 以免在執行 下載時才發現通訊設定有誤
            if (!_nodeOperatorAS.ConnectorSetting.IsSettingValid().Item1) { return new MyResult() { Result = false, ErrorMessage = SolsaVel.Language.Message.InvalidCommunicationSetting }; }

            ////Connection -> Hardware configuration -> Download
            var asSeriesInfo = _nodeOperatorAS.AsPacketHWCONFIGOnline();

            var moduleBase = _nodeOperatorAS.GetMainModuleBase();
            var hwCommunication = _nodeOperatorAS.GetHwCommunication();
            var reset = new ReferenceBool() { Value = false };
            return hwCommunication.Download(null, asSeriesInfo, reset, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion, true, true);
        }

        /// <summary>
        /// Gathers every module of every rack in the order GetAllRackId returns them. It keeps the
        /// modules whose hardware configuration implements IIoLinkInfo. Result is true with that
        /// list when at least one is found; otherwise Result is false and no list is set.
        /// </summary>
        private MyResult<List<ModuleBase>> IsNeedToDownLoadIoLink()
        {
            var allRackId = _nodeOperatorAS.GetAllRackId();
            var modules = new List<ModuleBase>();
            foreach (var rackId in allRackId)
            {
                modules.AddRange(_nodeOperatorAS.GetAllModuleBasesInRack(rackId));
            }

            var iOLinkMasterList = modules.Where(x => x.FieldBus.HardwareConfiguration is IIoLinkInfo).ToList();
            if (iOLinkMasterList.Any())
            {
                return new MyResult<List<ModuleBase>>() { Result = true, ReturnValue = iOLinkMasterList };
            }

            return new MyResult<List<ModuleBase>>() { Result = false };
        }

        /// <summary>
        /// Downloads the masters in list order and stops at the first failed download, returning
        /// that result, so later masters are not sent. An empty list returns success. A master
        /// whose SupportInfo lacks IO-Link support throws InvalidOperationException.
        /// </summary>
        private MyResult IoLinkDownload(List<ModuleBase> ioLinkMasterList)
        {
            // The connector's slave id is narrowed to short and later widened again as the slaveId
            // argument. One reset flag is shared by every master's download.
            short slaveAdr = (short)_nodeOperatorAS.ConnectorSetting.SlaveID;
            var reset = new ReferenceBool() { Value = false };
            foreach (var item in ioLinkMasterList)
            {
                // The business logic and device data check objects are fetched again for each
                // master, and the check is always built from the main module.
                var asSeriesBusinessLogic = _nodeOperatorAS.GetAsSeriesBusinessLogic();
                var asStructureDeviceDataAndCheck = _nodeOperatorAS.GetAsStructureDeviceDataAndCheck(_nodeOperatorAS.GetMainModuleBase());
                if (!item.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
                {
                    throw new InvalidOperationException();
                }

                IOLinkMaster iOLinkMaster = ((IIoLinkInfo)item.FieldBus.HardwareConfiguration).IoLinkMaster;
                // GetModuleLocation supplies the bid and sid written into this master's
                // DownloadMasterInfo.
                _nodeOperatorAS.GetModuleLocation(item, out int bid, out int sid);
                var downloadMasterInfo = GetDownloadInfo(bid, sid, slaveAdr, iOLinkMaster);
                var downloadResult = asSeriesBusinessLogic.IOLinkDownload(asStructureDeviceDataAndCheck, downloadMasterInfo, null, reset);
                if (!downloadResult.Result)
                {
                    return downloadResult;
                }
            }

            return new MyResult() { Result = true };
        }
        /// <summary>
        /// Clears the available slots first. When nothing is selected, it clears both the focus and
        /// the rack info focus and stops. Otherwise it sets the focus from the selected item,
        /// brings modules and placeholders to the front, and scrolls the selection into view unless
        /// the diagram root is selected.
        /// </summary>
        private void DiagramControl_SelectionChanged()
        {
            ClearAvailableSlots();
            var primarySelectItem = diagramControl.PrimarySelection;
            if (primarySelectItem == null)
            {
                UpdateFocus(null);
                UpdateRackInfoFocus(null);
                return;
            }

            UpdateFocusByDiagramItem(primarySelectItem);
            UpdateRackInfoFocus(CurrentFocus);

            if (primarySelectItem is DiagramContainer_Module_As || primarySelectItem is DiagramImage_PreAddModule)
            {
                diagramControl.BringItemsToFront(new[] { primarySelectItem });
            }

            if (primarySelectItem is DiagramImage_PreAddModule ||
                primarySelectItem is DiagramContainer_FunctionCardBox)
            {
                // For placeholders and function card boxes, UpdateFocus runs a second time, with a
                // new BuildingBlock built from CurrentFocus.
                UpdateFocus(new AsSeries.BuildingBlock(CurrentFocus));
            }

            if (!(primarySelectItem is DiagramRoot))
            {
                diagramControl.BringSelectionIntoView();
            }
        }
        #endregion
    }
}
