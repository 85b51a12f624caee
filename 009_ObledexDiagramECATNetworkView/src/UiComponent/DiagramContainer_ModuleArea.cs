/*
 * Draws one EtherCAT node as a horizontal row of module shapes. The row starts with a main module
 * showing the station address, or the device name for a master, and devices with slot info add one
 * module per slot. The constructor builds the list, hooks the node's property and slot-collection
 * events, and draws once. The event handlers relabel the main module, toggle its hot-connect group
 * shape and add or remove slot modules, and Dispose unhooks them. Alignment places modules left to
 * right by ModuleIndex and sizes the container to fit. It runs again after each slot change.
 */
using SolsaVel.Network.EtherCAT;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI.Appearance;
using System.ComponentModel;
using SolsaVel.Common.Utility;
using System.Collections.Specialized;


namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramContainer_ModuleArea : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Starting size only; Alignment replaces Width and Height once modules are placed.
        /// </summary>
        private static readonly int HEIGHT = 80;
        private static readonly int WIDTH = 290;

        /// <summary>
        /// Holds the main module first, then one module per slot, and drives layout, neighbour
        /// lookups and change handling; Items holds what is actually drawn.
        /// </summary>
        private List<DiagramContainer_Module> _moduleList;
        private NodeInfo_ECAT_Base _nodeInfo;

        /// <summary>
        /// Passing false for isNeedRegisterRtuCollectionChanged skips the slot-collection
        /// subscription, so later slot adds, removes or replaces no longer change this area.
        /// </summary>
        public DiagramContainer_ModuleArea(NodeInfo_ECAT_Base nodeInfo, bool isNeedRegisterRtuCollectionChanged = true)
        {
            // Initial runs first so the fixed flags and starting size are in place before any
            // module is built.
            this.Initial();
            this._nodeInfo = nodeInfo;
            this.NodeId = this._nodeInfo.Id;
            _moduleList = new List<DiagramContainer_Module>();

            NodeInfo_ECAT_DeviceBase device = _nodeInfo as NodeInfo_ECAT_DeviceBase;
            if (device != null)
            {
                string stationAddress = string.Empty;
                // A sub-device gets a second line naming its sub number, e.g. address 1001 with
                // DeviceNo 2 gives "1001\n(Sub2)"; other devices show the bare address.
                if (device is NodeInfo_ECAT_SubDevice subDevice) stationAddress = string.Format("{0}\n(Sub{1})", device.Information.StationAddress.ToString(), subDevice.DeviceNo);
                else stationAddress = device.Information.StationAddress.ToString();

                if (device.HasSlotsInfo)
                {
                    // The trailing true argument is passed only for devices with slot info; the
                    // other device branches and the master branch leave it out.
                    DiagramContainer_MainModule deviceModule = new DiagramContainer_MainModule(stationAddress, device.Id, Guid.NewGuid(), true);
                    if (device.Group != null) deviceModule.SetUpHotConnectGroupShape(device.Group.IsGroupMaster);
                    this._moduleList.Add(deviceModule);

                    // The handler only follows later changes; the slots already present are turned
                    // into modules by the loop below.
                    if (isNeedRegisterRtuCollectionChanged)
                    {
                        device.Slots.SlotHasModuleList.CollectionChanged += RTUModuleList_CollectionChanged;
                    }

                    for (int i = 0; i < device.Slots.SlotHasModuleList.Count; i++)
                    {
                        SlotInfo slotInfo = device.Slots.SlotHasModuleList[i];
                        // Each label is "M" plus the slot index padded to three digits, e.g. index
                        // 7 gives "M007"; the slot Id becomes the ModuleId that the remove and
                        // replace handlers match on.
                        this._moduleList.Add(new DiagramContainer_Module("M" + slotInfo.Index.ToString("d3"), device.Id, slotInfo.Id, false, slotInfo.Module, slotInfo.Index));
                    }
                }
                else if(device is NodeInfo_ECAT_SubDevice)
                {
                    DiagramContainer_MainModule deviceModule = new DiagramContainer_MainModule(stationAddress, this.NodeId, Guid.NewGuid());
                    if (device.Group != null) deviceModule.SetUpHotConnectGroupShape(device.Group.IsGroupMaster);
                    this._moduleList.Add(deviceModule);
                }
                else
                {
                    DiagramContainer_MainModule deviceModule = new DiagramContainer_MainModule(stationAddress, this.NodeId, Guid.NewGuid());
                    if (device.Group != null) deviceModule.SetUpHotConnectGroupShape(device.Group.IsGroupMaster);
                    this._moduleList.Add(deviceModule);
                }

                // Every device type hooks both events, whatever branch built its main module;
                // Dispose removes them again.
                device.Information.PropertyChanged += SlaveNodeInfoInformation_PropertyChanged;
                device.PropertyChanged += DeviceNode_PropertyChanged;
            }
            else
            {
                NodeInfo_ECAT_Master master = _nodeInfo as NodeInfo_ECAT_Master;
                if (master != null)
                {
                    // A master has a single main module labelled with its device name, and it only
                    // listens for its own property changes.
                    this._moduleList.Add(new DiagramContainer_MainModule(master.DeviceName, this.NodeId, Guid.NewGuid(), isMaster: true));
                    master.PropertyChanged += MasterNodeInfo_PropertyChanged;
                }
            }

            // Nothing is drawn until Redraw moves the built list into Items and lays it out.
            this.Redraw();
        }

        public Guid NodeId { get; }

        // 取得第一個模組的寬度
        public float GetFirstModuleWidth()
        {
            // Returns the width of the first entry in list order.
            return this._moduleList.FirstOrDefault().Width;
        }

        public void Redraw()
        {
            // Adds every module in the list to the drawn Items, then Alignment gives them
            // positions and sizes the container.
            this.Items.AddRange(_moduleList.ToArray());
            this.Alignment();
        }

        public void ChangeSkin()
        {
            // Passes the skin change on to each child item that supports it.
            foreach(ISkinChangeable skinChange in this.Items.OfType<ISkinChangeable>())
            {
                skinChange.ChangeSkin();
            }
        }

        // 取得下一個模組
        public DiagramShape GetNextIndexModule(uint currentModuleIndex)
        {
            // Finds the module with the given ModuleIndex and returns the shape of the one after
            // it in list order. It returns null when no module has that index or the match is
            // last. For example, with modules at indexes 1 and 2 in that order, index 1 returns
            // the index-2 module's shape.
            DiagramContainer_Module findModule = this._moduleList.FirstOrDefault(x => x.ModuleIndex == currentModuleIndex);
            if (findModule == null) return null;
            int currentModuleIndexToList = this._moduleList.IndexOf(findModule);
            if (currentModuleIndexToList == this._moduleList.Count - 1) return null;
            return this._moduleList[currentModuleIndexToList + 1].GetDiagramShape();
        }

        // 取得前一個模組
        public DiagramShape GetPreviousIndexModule(uint currentModuleIndex)
        {
            // Mirrors the next-module lookup: returns the preceding module's shape, or null when
            // the index is not found or the match is first in the list.
            DiagramContainer_Module findModule = this._moduleList.FirstOrDefault(x => x.ModuleIndex == currentModuleIndex);
            if (findModule == null) return null;
            int currentModuleIndexToList = this._moduleList.IndexOf(findModule);
            if (currentModuleIndexToList == 0) return null;
            return this._moduleList[currentModuleIndexToList - 1].GetDiagramShape();
        }

        // XtraDiagram Dispose
        protected override void Dispose(bool disposing)
        {
            // Removes the handlers the constructor attached so the node info objects stop
            // referencing and calling into this container, then hands over to the base disposal.
            if (_nodeInfo != null)
            {
                NodeInfo_ECAT_DeviceBase device = _nodeInfo as NodeInfo_ECAT_DeviceBase;
                if (device != null)
                {
                    device.Information.PropertyChanged -= SlaveNodeInfoInformation_PropertyChanged;

                    if (device.HasSlotsInfo)
                    {
                        device.Slots.SlotHasModuleList.CollectionChanged -= RTUModuleList_CollectionChanged;
                    }
                    device.PropertyChanged -= DeviceNode_PropertyChanged;
                }
                else
                {
                    NodeInfo_ECAT_Master master = _nodeInfo as NodeInfo_ECAT_Master;
                    if (master != null)
                    {
                        master.PropertyChanged -= MasterNodeInfo_PropertyChanged;
                    }
                }
            }
            base.Dispose(disposing);
        }

        // 當模組資料改變
        private void RTUModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps _moduleList and Items in step with the device's slot collection. Actions other
            // than Add, Remove and Replace change nothing, but Alignment still runs afterwards.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Each new slot becomes a module, and sorting after every add keeps the
                        // list in ModuleIndex order, which the neighbour lookups follow.
                        foreach (SlotInfo rtuSlotInfo in e.NewItems)
                        {
                            DiagramContainer_Module diagramContainer_Module = new DiagramContainer_Module("M" + rtuSlotInfo.Index.ToString("d3"), this._nodeInfo.Id, rtuSlotInfo.Id, false, rtuSlotInfo.Module, rtuSlotInfo.Index);
                            this._moduleList.Add(diagramContainer_Module);
                            this._moduleList.Sort((x, y) => x.ModuleIndex.CompareTo(y.ModuleIndex));
                            this.Items.Add(diagramContainer_Module);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (SlotInfo rtuSlotInfo in e.OldItems)
                        {
                            // Modules are matched to slots by slot Id, not by index, so a slot
                            // keeps its module even if its index changes.
                            DiagramContainer_Module diagramContainer_Module = this._moduleList.FirstOrDefault(x => x.ModuleId == rtuSlotInfo.Id);
                            this.Items.Remove(diagramContainer_Module);
                            this._moduleList.Remove(diagramContainer_Module);
                        }
                        // After removal the parent item becomes the only selection.
                        this.GetDiagram().SelectItem(this.ParentItem, DevExpress.Diagram.Core.ModifySelectionMode.ReplaceSelection);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    {
                        // A replace first removes the modules of the old slots, then builds, sorts
                        // in and selects a module for each new slot. Each selection replaces the
                        // previous one, so the last new module ends up selected.
                        foreach (SlotInfo rtuSlotInfo in e.OldItems)
                        {
                            DiagramContainer_Module diagramContainer_Module = this._moduleList.FirstOrDefault(x => x.ModuleId == rtuSlotInfo.Id);
                            this.Items.Remove(diagramContainer_Module);
                            this._moduleList.Remove(diagramContainer_Module);
                        }

                        foreach (SlotInfo rtuSlotInfo in e.NewItems)
                        {
                            DiagramContainer_Module diagramContainer_Module = new DiagramContainer_Module("M" + rtuSlotInfo.Index.ToString("d3"), this._nodeInfo.Id, rtuSlotInfo.Id, false, rtuSlotInfo.Module, rtuSlotInfo.Index);
                            this._moduleList.Add(diagramContainer_Module);
                            this._moduleList.Sort((x, y) => x.ModuleIndex.CompareTo(y.ModuleIndex));
                            this.Items.Add(diagramContainer_Module);
                            this.GetDiagram().SelectItem(diagramContainer_Module.GetDiagramShape(), DevExpress.Diagram.Core.ModifySelectionMode.ReplaceSelection);
                        }
                    }
                    break;
            }
            // Relayout runs after every change so X positions and the container width match the
            // current module set.
            this.Alignment();
        }

        // Alignment DiagramItems
        private void Alignment()
        {
            float totalWidth = 0;

            // Layout follows ModuleIndex order on a sorted copy, independent of the list's own
            // order.
            List<DiagramContainer_Module> orderDiagrams = this._moduleList.OrderBy(x => x.ModuleIndex).ToList();

            for (int i = 0; i < orderDiagrams.Count; i++)
            {
                // Each X builds on the previous module's X and Width, already set in this loop.
                // For example, widths 100, 60 and 60 with PADDING_SIZE P give X = 0, 100+3P and
                // 160+6P.
                orderDiagrams[i].Y = 0;
                if (i == 0)
                {
                    orderDiagrams[i].X = 0;
                    totalWidth += orderDiagrams[i].Width;
                }
                else
                {
                    orderDiagrams[i].X = orderDiagrams[i - 1].X + orderDiagrams[i - 1].Width + DiagramParameters.PADDING_SIZE * 3;
                    totalWidth += orderDiagrams[i].Width + DiagramParameters.PADDING_SIZE * 3;
                }
            }

            // Continuing the example, totalWidth is 220+6P and the container width becomes 220+7P;
            // the height is the first list entry's height plus P.
            this.Width = totalWidth + DiagramParameters.PADDING_SIZE;
            this.Height = this._moduleList.First().Height + DiagramParameters.PADDING_SIZE;
        }

        private void DeviceNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to "Group" on a device sender. A null group removes the main module's
            // hot-connect shape; otherwise the shape is set up with the group's master flag.
            if (!(sender is NodeInfo_ECAT_DeviceBase nodeInfo)) return;
            if (e.PropertyName == "Group")
            {
                DiagramContainer_MainModule diagramContainer_MainModule = this._moduleList.OfType<DiagramContainer_MainModule>().FirstOrDefault();
                if (nodeInfo.Group == null)
                {
                    diagramContainer_MainModule.RemoveHotConnectGroupShape();
                }
                else
                {
                    diagramContainer_MainModule.SetUpHotConnectGroupShape(nodeInfo.Group.IsGroupMaster);
                }
            }
        }

        // 當Node裡面的Information的資料改變時
        private void SlaveNodeInfoInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On a "StationAddress" change, relabels the main module found in Items, using the
            // same sub-device format as the constructor.
            NodeInfo_ECAT_DeviceBase device = _nodeInfo as NodeInfo_ECAT_DeviceBase;
            if (device != null &&
                e.PropertyName == "StationAddress"
                )
            {
                DiagramContainer_MainModule diagramContainer_MainModule = this.Items.OfType<DiagramContainer_MainModule>().FirstOrDefault();
                if (device is NodeInfo_ECAT_SubDevice subDevice)
                    diagramContainer_MainModule.SetModuleStationAddress(string.Format("{0}\n(Sub{1})", device.Information.StationAddress.ToString(), subDevice.DeviceNo));
                else
                    diagramContainer_MainModule.SetModuleStationAddress(device.Information.StationAddress.ToString());
            }
        }

        // 當master node部分資訊 改變時
        private void MasterNodeInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On a "DeviceName" change of the master, relabels the main module with the new name.
            NodeInfo_ECAT_Master master = _nodeInfo as NodeInfo_ECAT_Master;
            if (master != null &&
                e.PropertyName == "DeviceName")
            {
                DiagramContainer_MainModule diagramContainer_MainModule = this.Items.OfType<DiagramContainer_MainModule>().FirstOrDefault();
                diagramContainer_MainModule.SetModuleStationAddress(master.DeviceName);
            }
        }

        // 初始設定
        private new void Initial()
        {
            // Fixes the container in place: it cannot be moved, resized, edited, deleted or
            // selected, while its modules stay selectable. The `new` modifier hides the base
            // Initial, so the constructor calls this one.
            this.Padding = new Padding(0);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = false;
            ItemsCanSelect = true;
            this.CanDelete = false;

            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            // 禁止連線
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            // With no connection points and both attach flags off, connectors cannot start or end
            // on this container.
            this.ConnectionPoints = null;

            // Modules may draw past the container's bounds.
            ClipItemsToBounds = false;
        }
    }
}
