/*
 * Builds the row of module shapes for one EtherCAT node in the network diagram and keeps it in
 * step with that node. The constructor picks a main module by node kind: a device with slot info,
 * a sub-device, another device, or a master. For a device with slot info it also adds one module
 * per filled slot, and for any device or master it subscribes to the node's change events. It then
 * calls Redraw, which puts the modules into Items and lays them out. Slot collection changes add,
 * remove or replace module shapes and re-run Alignment, property changes update the main module's
 * label or hot-connect group shape, and Dispose detaches the handlers by the same node-kind tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using DevExpress.XtraDiagram;
using PelreLin.DranoVel.Network.EtherCAT;
using Padding = System.Windows.Forms.Padding;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramContainer_ModuleArea
        : DiagramContainer, ISkinChangeable
    {
        #region Fields

        /// <summary>
        /// Holds the main module plus one module per slot; GetNextIndexModule and
        /// GetPreviousIndexModule step through it by list position, so its order is what defines a
        /// module's neighbours.
        /// </summary>
        private List<DiagramContainer_Module> _moduleList;
        private NodeInfo_ECAT_Base _nodeInfo;

        /// <summary>
        /// Starting size applied in Initial; Alignment overwrites Width and Height once modules are
        /// placed.
        /// </summary>
        private static readonly int HEIGHT = 80;

        private static readonly int WIDTH = 290;

        #endregion Fields



        #region Constructor

        /// <summary>
        /// Passing false for isNeedRegisterRtuCollectionChanged skips the slot CollectionChanged
        /// subscription, so the slot modules are built once here and do not follow later slot
        /// changes.
        /// </summary>
        public DiagramContainer_ModuleArea(NodeInfo_ECAT_Base nodeInfo, bool isNeedRegisterRtuCollectionChanged = true)
        {
            this.Initial();

            this._nodeInfo = nodeInfo;
            NodeId = this._nodeInfo.Id;

            this._moduleList = new List<DiagramContainer_Module>();

            if (this._nodeInfo is NodeInfo_ECAT_DeviceBase baseDevice)
            {
                // Sub-devices show the station address with the sub-device number on a second
                // line, e.g. address 1001 and DeviceNo 2 give "1001\n(Sub2)"; other devices show
                // the address alone.
                var address = string.Empty;
                if (baseDevice is NodeInfo_ECAT_SubDevice sub)
                {
                    address = $"{baseDevice.Information.StationAddress.ToString()}\n(Sub{sub.DeviceNo})";
                }
                else
                {
                    address = baseDevice.Information.StationAddress.ToString();
                }

                // Only devices with slot info get per-slot modules, and their main module passes
                // true as the fourth argument where the other device kinds pass false.
                if (baseDevice.HasSlotsInfo)
                {
                    var main = new DiagramContainer_MainModule(address, baseDevice.Id, Guid.NewGuid(), true, false, 9f);

                    // A device in a hot-connect group gets an extra shape on its main module, set
                    // up according to whether it is the group master.
                    if (baseDevice.Group != null)
                    {
                        main.SetUpHotConnectGroupShape(baseDevice.Group.IsGroupMaster);
                    }

                    this._moduleList.Add(main);
                    if (isNeedRegisterRtuCollectionChanged)
                    {
                        baseDevice.Slots.SlotHasModuleList.CollectionChanged += this.RTUModuleList_CollectionChanged;
                    }
                    for (int i = 0; i < baseDevice.Slots.SlotHasModuleList.Count; i++)
                    {
                        var item = baseDevice.Slots.SlotHasModuleList[i];
                        // Slot modules are labelled M plus the three-digit zero-padded slot index,
                        // e.g. index 7 gives "M007".
                        this._moduleList.Add(new DiagramContainer_Module("M" + item.Index.ToString("d3"), baseDevice.Id, item.Id, false, item.Module, item.Index));
                    }
                }
                else if (baseDevice is NodeInfo_ECAT_SubDevice)
                {
                    var main = new DiagramContainer_MainModule(address, this.NodeId, Guid.NewGuid(), false, false, 9f);

                    if (baseDevice.Group != null)
                    {
                        main.SetUpHotConnectGroupShape(baseDevice.Group.IsGroupMaster);
                    }

                    this._moduleList.Add(main);
                }
                else
                {
                    var main = new DiagramContainer_MainModule(address, this.NodeId, Guid.NewGuid(), false, false, 9f);

                    if (baseDevice.Group != null)
                    {
                        main.SetUpHotConnectGroupShape(baseDevice.Group.IsGroupMaster);
                    }

                    this._moduleList.Add(main);
                }

                // Both device handlers are attached for every device kind; Dispose removes them
                // with the same type test.
                baseDevice.Information.PropertyChanged += this.SlaveNodeInfoInformation_PropertyChanged;
                baseDevice.PropertyChanged += this.DeviceNode_PropertyChanged;
            }
            else if (this._nodeInfo is NodeInfo_ECAT_Master x)
            {
                // A master has only a main module, labelled with its device name, which
                // MasterNodeInfo_PropertyChanged keeps current.
                this._moduleList.Add(
                    new DiagramContainer_MainModule(x.DeviceName, this.NodeId, Guid.NewGuid(), isMaster: true, fontSize: 9f));
                x.PropertyChanged += this.MasterNodeInfo_PropertyChanged;
            }

            Redraw();

        }

        #endregion Constructor


        #region Properties

        public Guid NodeId { get; }

        #endregion Properties


        #region Public Methods

        /// <summary>
        /// Returns the width of whatever module is first in _moduleList, which after slot changes
        /// is in ModuleIndex order.
        /// </summary>
        public float GetFirstModuleWidth() => this._moduleList.FirstOrDefault().Width;

        /// <summary>
        /// Adds the whole module list to Items in one call, then computes positions and the
        /// container size.
        /// </summary>
        public void Redraw()
        {
            this.Items.AddRange(this._moduleList.ToArray());
            this.Alignment();
        }

        public void ChangeSkin()
        {
            foreach (ISkinChangeable item in this.Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }
        }

        /// <summary>
        /// Finds the module with the given ModuleIndex and returns the shape of the one after it in
        /// list order, or null when the index is not found or the module is last; e.g. modules
        /// M001, M002, M005 with index 2 return M005's shape.
        /// </summary>
        public DiagramShape GetNextIndexModule(uint currentModuleIndex)
        {
            var element = this._moduleList.FirstOrDefault(x => x.ModuleIndex == currentModuleIndex);
            if (element is null)
            {
                return null;
            }

            int index = _moduleList.IndexOf(element);
            if (index == _moduleList.Count - 1)
            {
                return null;
            }

            return _moduleList[index + 1].GetDiagramShape();
        }

        /// <summary>
        /// Works like GetNextIndexModule in the other direction, returning null when the index is
        /// not found or the module is already first.
        /// </summary>
        public DiagramShape GetPreviousIndexModule(uint currentModuleIndex)
        {
            var element = this._moduleList.FirstOrDefault(x => x.ModuleIndex == currentModuleIndex);
            if (element is null)
            {
                return null;
            }

            int index = this._moduleList.IndexOf(element);
            if (index == 0)
            {
                return null;
            }

            return this._moduleList[index - 1].GetDiagramShape();
        }

        #endregion Public Methods


        #region Protected and Private Methods

        /// <summary>
        /// Handlers are detached by node kind; the slot handler is removed whenever the device has
        /// slot info, and removing a handler that was never attached leaves the event unchanged.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._nodeInfo is not null)
            {
                if (this._nodeInfo is NodeInfo_ECAT_DeviceBase baseDevice)
                {
                    baseDevice.Information.PropertyChanged -= this.SlaveNodeInfoInformation_PropertyChanged;
                    if (baseDevice.HasSlotsInfo)
                    {
                        baseDevice.Slots.SlotHasModuleList.CollectionChanged -= this.RTUModuleList_CollectionChanged;
                    }
                    baseDevice.PropertyChanged -= this.DeviceNode_PropertyChanged;
                }
                else if (this._nodeInfo is NodeInfo_ECAT_Master x)
                {
                    x.PropertyChanged -= this.MasterNodeInfo_PropertyChanged;
                }
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Only Add, Remove and Replace change the module shapes; every action ends with Alignment
        /// recomputing positions and the container size.
        /// </summary>
        private void RTUModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (SlotInfo item in e.NewItems)
                    {
                        var module = new DiagramContainer_Module("M" + item.Index.ToString("d3"), this._nodeInfo.Id, item.Id, false, item.Module, item.Index);
                        this._moduleList.Add(module);
                        // Sorting after each insert keeps list position in ModuleIndex order,
                        // which the next and previous lookups rely on.
                        this._moduleList.Sort((x, y) => x.ModuleIndex.CompareTo(y.ModuleIndex));
                        this.Items.Add(module);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (SlotInfo rtuSlotInfo in e.OldItems.Cast<SlotInfo>())
                    {
                        // Modules are matched to removed slots by slot Id, not by slot index.
                        var module = this._moduleList.FirstOrDefault(x => x.ModuleId == rtuSlotInfo.Id);
                        _ = this.Items.Remove(module);
                        _ = this._moduleList.Remove(module);
                    }

                    // After a removal the diagram selection moves to this container's parent item.
                    this.GetDiagram().SelectItem(this.ParentItem);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    foreach (SlotInfo rtuSlotInfo in e.OldItems.Cast<SlotInfo>())
                    {
                        var module = this._moduleList.FirstOrDefault(x => x.ModuleId == rtuSlotInfo.Id);
                        _ = this.Items.Remove(module);
                        _ = this._moduleList.Remove(module);
                    }

                    foreach (SlotInfo item in e.NewItems.Cast<SlotInfo>())
                    {
                        var module = new DiagramContainer_Module("M" + item.Index.ToString("d3"), this._nodeInfo.Id, item.Id, false, item.Module, item.Index);
                        this._moduleList.Add(module);
                        this._moduleList.Sort((x, y) => x.ModuleIndex.CompareTo(y.ModuleIndex));
                        this.Items.Add(module);
                        // Each replacement module is selected in the diagram as it is added.
                        this.GetDiagram().SelectItem(module.GetDiagramShape());
                    }

                    break;
            }


            this.Alignment();
        }

        /// <summary>
        /// Places modules left to right in ModuleIndex order at Y 0, with a gap of three
        /// PADDING_SIZE between neighbours. If PADDING_SIZE were 2, widths 60, 40 and 40 would give
        /// X 0, 66 and 112, and a summed width of 60 + 46 + 46 = 152.
        /// </summary>
        private void Alignment()
        {
            float width = 0;
            var orderModuleList = this._moduleList.OrderBy(x => x.ModuleIndex).ToList();
            for (int i = 0; i < orderModuleList.Count; i++)
            {
                orderModuleList[i].Y = 0;
                if (i == 0)
                {
                    orderModuleList[i].X = 0;
                    width += orderModuleList[i].Width;
                }
                else
                {
                    orderModuleList[i].X = orderModuleList[i - 1].X + orderModuleList[i - 1].Width + 3 * DiagramParameters.PADDING_SIZE;
                    width += orderModuleList[i].Width + 3 * DiagramParameters.PADDING_SIZE;
                }
            }

            // With PADDING_SIZE 2, that total of 152 gives a Width of 154.
            this.Width = width + DiagramParameters.PADDING_SIZE; //DiagramParameters.PADDING_SIZE is margin
            // Height follows the first module in list order plus one PADDING_SIZE.
            this.Height = this._moduleList.First().Height + DiagramParameters.PADDING_SIZE;
        }

        /// <summary>
        /// Only Group changes are handled: a null group removes the hot-connect shape from the main
        /// module, otherwise the shape is set up for master or member.
        /// </summary>
        private void DeviceNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is NodeInfo_ECAT_DeviceBase deviceNodeInfo))
            {
                return;
            }

            if (e.PropertyName is "Group")
            {
                var mainModule = this._moduleList.OfType<DiagramContainer_MainModule>().FirstOrDefault();
                if (deviceNodeInfo.Group is null)
                {
                    mainModule.RemoveHotConnectGroupShape();
                }
                else
                {
                    mainModule.SetUpHotConnectGroupShape(deviceNodeInfo.Group.IsGroupMaster);
                }
            }
        }

        private void SlaveNodeInfoInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(this._nodeInfo is NodeInfo_ECAT_DeviceBase deviceNodeInfo))
            {
                return;
            }

            // Rebuilds the main module's label in the same format the constructor used, including
            // the sub-device suffix.
            if (e.PropertyName == "StationAddress")
            {
                var mainModule = this.Items.OfType<DiagramContainer_MainModule>().FirstOrDefault();
                if (deviceNodeInfo is NodeInfo_ECAT_SubDevice dev)
                {
                    mainModule.SetModuleStationAddress($"{deviceNodeInfo.Information.StationAddress.ToString()}\n(Sub{dev.DeviceNo})");
                }
                else
                {
                    mainModule.SetModuleStationAddress(deviceNodeInfo.Information.StationAddress.ToString());
                }
            }
        }

        private void MasterNodeInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(this._nodeInfo is NodeInfo_ECAT_Master masterNodeInfo))
            {
                return;
            }

            // Keeps the master's main-module label equal to its DeviceName.
            if (e.PropertyName == "DeviceName")
            {
                this.Items.OfType<DiagramContainer_MainModule>().FirstOrDefault()
                        .SetModuleStationAddress(masterNodeInfo.DeviceName);
            }
        }

        /// <summary>
        /// Makes the container fixed, borderless and unselectable itself while ItemsCanSelect stays
        /// true, so the module shapes inside can still be selected; zero padding lets the first
        /// module sit at X 0.
        /// </summary>
        private void Initial()
        {
            this.Padding = new Padding(0);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.ItemsCanSelect = true;
            this.CanDelete = false;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.ConnectionPoints = null;
            this.ClipItemsToBounds = false;
        }

        #endregion Protected and Private Methods
    }
}
