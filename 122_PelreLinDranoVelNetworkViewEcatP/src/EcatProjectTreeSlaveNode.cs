/*
 * A tree node for the master or one slave of an EtherCAT network, adding a slave id to the network
 * node. In edit mode it builds a context menu whose items carry a BarButtonActionType as their
 * tag. A click turns that tag into BarButtonEventArgs holding the station id, the network id and
 * this slave's id, then raises Notify_BarButtonClick, which by default lands in BarButtonClick.
 * That method acts on the network or on the active EtherCAT view. Each action is guarded, so
 * master-only entries do nothing on slaves and slave entries do nothing on the master.
 */
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraBars;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Station;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    public class EcatProjectTreeSlaveNode : EcatProjectTreeNetworkNode
    {
        public EcatProjectTreeSlaveNode(Func<IDiagramControlManager> diagramControlManager, Guid parentId, string text, StationBase station, Guid networkId, int networkUiId, Guid slaveId)
            : base(diagramControlManager, parentId, text, station, networkId, networkUiId)
        {
            SlaveId = slaveId;
        }

        public override EcatNodeType EcatNodeType => EcatNodeType.NodeFolder;

        public override Guid SlaveId { get; }

        /// <summary>
        /// Follows port A of this slave to the node it connects to and reports whether that node's
        /// port A is MII; it is false only when the slave can't be resolved.
        /// </summary>
        public bool IsRootSlave
        {
            get
            {
                if (SlaveInfo == null)
                {
                    return false;
                }

                return SlaveInfo.PortA.ConnectTo.Node.PortA.IsMII;
            }
        }

        /// <summary>
        /// Resolves Network again on each read and compares the master's id with this node's
        /// SlaveId.
        /// </summary>
        private bool IsMasterNode => Network.MasterNode.Id == this.SlaveId;
        
        /// <summary>
        /// Insert Device is added with its own handler rather than a tag, so this handler builds
        /// the Insert_Device args directly.
        /// </summary>
        protected void InsertDevice_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_BarButtonClick?.Invoke(new BarButtonEventArgs(this.Station.Id, NetworkId, SlaveId, BarButtonActionType.Insert_Device)); 
        }

        protected void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            var item = e.Item;

            if (item == null)
            {
                return;
            }

            var tag = item.Tag;

            BarButtonActionType barButtonActionType;

            // Items whose tag is missing or is not a BarButtonActionType are ignored.
            if (tag is BarButtonActionType == false)
            {
                return;
            }

            barButtonActionType = (BarButtonActionType)item.Tag;

            this.Notify_BarButtonClick?.Invoke(new BarButtonEventArgs(this.Station.Id, NetworkId, SlaveId, barButtonActionType));
        }

        /// <summary>
        /// Adds a tagged item routed to BarButtonItem_ItemClick; the tag is boxed so it can pass
        /// through the object-typed helper. A shortcut such as Keys.C | Keys.Control becomes Ctrl+C
        /// on the item. The created item is returned so callers can adjust it, as the menu builder
        /// does with Paste's Enabled flag.
        /// </summary>
        protected BarButtonItem AddButtonItemToPopupMenu_Ecat(string caption, BarButtonActionType tag, Keys? shortCutKeys = null, bool beginGroup = false)
        {
            var createButtonItem = AddButtonItemToPopupMenuWithTag(caption, BarButtonItem_ItemClick, (object)tag, beginGroup);

            if(shortCutKeys != null)
            {
                createButtonItem.ItemShortcut = new BarShortcut(shortCutKeys.Value);
            }

            return createButtonItem;
        }

        /// <summary>
        /// Creates a tagged item without adding it to the popup menu, for callers that place it
        /// inside an EtherCAT submenu.
        /// </summary>
        protected BarButtonItem CreateBarButtonItemWithTag_Ecat(string caption, BarButtonActionType tag)
        {
            return CreateBarButtonItemWithTag(caption, BarButtonItem_ItemClick, tag);
        }

        /// <summary>
        /// e.NodeId is the slave id this node put into the args. The guards follow the menu: the
        /// master gets hardware configuration and the master tabs, while slaves get copy, paste,
        /// delete and the slave tabs. Any action the switch doesn't list, such as Remove_Network or
        /// the group actions, is ignored.
        /// </summary>
        protected override void BarButtonClick(BarButtonEventArgs e)
        {
            var ecatView = GetEcatView();

            switch (e.BarButtonActionType)
            {
                case BarButtonActionType.Insert_Device:
                    ecatView.InsertDevice();
                    break;

                case BarButtonActionType.Delete:
                    // Delete, Copy and Paste do nothing for the master node.
                    if(IsMasterNode)
                    {
                        break;
                    }

                    // Removes this slave from the resolved network; nothing happens if the network
                    // can't be found.
                    this.Network?.RemoveSlave(e.NodeId, true);
                    break;

                case BarButtonActionType.Copy:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    this.Network?.CopyNode(e.NodeId, true);
                    break;

                case BarButtonActionType.Paste:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    // Pasting goes through the active view rather than through the network model.
                    ecatView.Paste(true);
                    break;

                case BarButtonActionType.HardwareConfiguration:
                    if (!IsMasterNode)
                    {
                        break;
                    }

                    // Only the node id is set; the other two ids stay empty for the device view.
                    var viewArgs = new ShowDeviceViewEventArgs(e.NodeId, Guid.Empty, Guid.Empty);
                    
                    // Requests the device view on the hardware configuration tab; both the factory
                    // and its result are null-checked before the call.
                    DiagramControlManager?.Invoke()?.ShowDeviceView(viewArgs, true, EditAreaInnerTab.HardwareConfiguration);

                    break;

                case BarButtonActionType.EditArea_Master_General:
                    if (!IsMasterNode)
                    {
                        break;
                    }
                    
                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.MasterGeneral);

                    break;

                case BarButtonActionType.EditArea_Master_IOMapping:
                    if (!IsMasterNode)
                    {
                        break;
                    }

                    // The IO mapping action opens the output side of the master IO mapping tab.
                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.MasterIOMapping_Output);

                    break;

                case BarButtonActionType.EditArea_Master_AdvancedOption:
                    if (!IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.MasterAdvancedOption);

                    break;

                case BarButtonActionType.EditArea_Master_Parameter:
                    if (!IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.MasterParameter);

                    break;

                // Get General Tab View
                case BarButtonActionType.EditArea_Slave_General:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlaveGeneral);

                    break;

                // Get Modules Tab View
                case BarButtonActionType.EditArea_Slave_Modules:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlaveModules);

                    break;

                // Get PDO Mapping Tab View
                case BarButtonActionType.EditArea_Slave_PdoMapping:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlavesPdoMapping);

                    break;

                // Get IO Mapping Tab View
                case BarButtonActionType.EditArea_Slave_IOMapping:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    // As for the master, IO mapping opens on the output tab.
                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlaveIOMapping_Output);

                    break;

                // Get Advanced Option Tab View
                case BarButtonActionType.EditArea_Slave_AdvancedOption:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlaveAdvancedOption);

                    break;

                // Get Distributed Clocks Tab View
                case BarButtonActionType.EditArea_Slave_DistributedClocks:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlaveDistributedClocks);

                    break;

                // Get Init Commands Tab View
                case BarButtonActionType.EditArea_Slave_InitCommands:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlaveInitCommands);

                    break;

                // Get Parameter Tab View
                case BarButtonActionType.EditArea_Slave_Parameter:
                    if (IsMasterNode)
                    {
                        break;
                    }

                    ecatView?.OpenFocusTab(e.NodeId, EditAreaInnerTab.SlavePara);
                    
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the shared link collection on each call. Outside edit mode the menu is empty,
        /// and Insert Device always comes first. The master gets hardware configuration plus an
        /// EtherCAT submenu and stops there.
        /// </summary>
        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            _barItemLinks.Clear();

            if (uiState != UiState.Edit)
            {
                return _barItemLinks;
            }

            base.AddButtonItemToPopupMenu(UserInterface.Popup_InsertDevice, InsertDevice_ItemClick, beginGroup: false);

            if (IsMasterNode)
            {
                AddButtonItemToPopupMenu_Ecat(UserInterface.Popup_HardwareConfiguration, BarButtonActionType.HardwareConfiguration, null, beginGroup: true);

                // The master submenu lists General, IO Mapping, Advanced Option and Parameter,
                // each tagged with its EditArea_Master action.
                var barSubItem_Master = new BarSubItem(barManager, "EtherCAT");

                var master_button_General = CreateBarButtonItemWithTag_Ecat(UserInterface.General, BarButtonActionType.EditArea_Master_General);
                barSubItem_Master.AddItem(master_button_General);

                var master_button_IOMapping = CreateBarButtonItemWithTag_Ecat(UserInterface.IOMapping, BarButtonActionType.EditArea_Master_IOMapping);
                barSubItem_Master.AddItem(master_button_IOMapping);

                var master_button_AdvancedOption = CreateBarButtonItemWithTag_Ecat(UserInterface.AdvancedOption, BarButtonActionType.EditArea_Master_AdvancedOption);
                barSubItem_Master.AddItem(master_button_AdvancedOption);

                var master_button_Parameter = CreateBarButtonItemWithTag_Ecat(UserInterface.Parameter, BarButtonActionType.EditArea_Master_Parameter);
                barSubItem_Master.AddItem(master_button_Parameter);

                _barItemLinks.Add(barSubItem_Master);

                return _barItemLinks;
            }

            // Looks the slave up among the network's nodes and keeps it only if it is a device
            // node; otherwise the menu keeps just Insert Device.
            var slaveInfo = Network.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id == this.SlaveId) as NodeInfo_ECAT_DeviceBase;

            if (slaveInfo == null)
            {
                return _barItemLinks;
            }

            // The slave submenu always lists General, PDO Mapping, IO Mapping, Advanced Option,
            // Init Commands and Parameter, plus the conditional entries below.
            var barSubItem_Slave = new BarSubItem(barManager, "EtherCAT");

            var button_General = CreateBarButtonItemWithTag_Ecat(UserInterface.General, BarButtonActionType.EditArea_Slave_General);
            barSubItem_Slave.AddItem(button_General);

            // Modules appears only for slaves that have slot information.
            if (slaveInfo.HasSlotsInfo)
            {
                var button_Module = CreateBarButtonItemWithTag_Ecat(UserInterface.Module, BarButtonActionType.EditArea_Slave_Modules);
                barSubItem_Slave.AddItem(button_Module);
            }

            var button_PdoMapping = CreateBarButtonItemWithTag_Ecat(UserInterface.PdoMapping, BarButtonActionType.EditArea_Slave_PdoMapping);
            barSubItem_Slave.AddItem(button_PdoMapping);

            var button_IOMapping = CreateBarButtonItemWithTag_Ecat(UserInterface.IOMapping, BarButtonActionType.EditArea_Slave_IOMapping);
            barSubItem_Slave.AddItem(button_IOMapping);

            var button_AdvancedOption = CreateBarButtonItemWithTag_Ecat(UserInterface.AdvancedOption, BarButtonActionType.EditArea_Slave_AdvancedOption);
            barSubItem_Slave.AddItem(button_AdvancedOption);

            // Distributed Clocks appears only when the slave supports distributed clocks.
            if (slaveInfo.DistributedClock.IsSupportDistributedClock)
            {
                var button_DistributedClocks = CreateBarButtonItemWithTag_Ecat(UserInterface.DistributedClocks, BarButtonActionType.EditArea_Slave_DistributedClocks);
                barSubItem_Slave.AddItem(button_DistributedClocks);
            }

            var button_InitCommands = CreateBarButtonItemWithTag_Ecat("Init Commands", BarButtonActionType.EditArea_Slave_InitCommands);
            barSubItem_Slave.AddItem(button_InitCommands);

            var button_Parameter = CreateBarButtonItemWithTag_Ecat(UserInterface.Parameter, BarButtonActionType.EditArea_Slave_Parameter);
            barSubItem_Slave.AddItem(button_Parameter);

            // The submenu starts a new group, so a separator is drawn after Insert Device.
            _barItemLinks.Add(barSubItem_Slave, beginGroup: true);

            // Sub devices stop here, so they get no copy, paste or delete entries.
            if (slaveInfo is NodeInfo_ECAT_SubDevice)
            {
                return _barItemLinks;
            }


            AddButtonItemToPopupMenu_Ecat(UserInterface.Popup_Copy, BarButtonActionType.Copy, Keys.C | Keys.Control, beginGroup: true);

            var barButtonItem_Paste = AddButtonItemToPopupMenu_Ecat(UserInterface.Popup_Paste, BarButtonActionType.Paste, Keys.V | Keys.Control, beginGroup: false);

            AddButtonItemToPopupMenu_Ecat(UserInterface.Popup_Delete, BarButtonActionType.Delete, Keys.Delete, beginGroup: false);

            // The physics type the network reports for copy/cut port A, compared with this slave's
            // ports below.
            PhysicsType copyCutNodePortAPhysics = Network.GetCopyCutPhysicsTypePortA();

            // Paste stays visible but is enabled only if some non-input port has a physics type
            // that includes the copy/cut physics type. For example, a slave whose only output port
            // doesn't include it shows Paste disabled.
            barButtonItem_Paste.Enabled = slaveInfo.Ports.Any(x => { return (x.Input == false && EsiExtension.Includes(x.PhysicsType, copyCutNodePortAPhysics)); });

            return _barItemLinks;
        }

        /// <summary>
        /// Shows the network view with this slave selected and no slot, keeping the current tab.
        /// </summary>
        protected override void NotifyNodeSelected()
        {
            DiagramControlManager?.Invoke().ShowNetworkView(new Obledex.Diagram.Shared.ShowNetworkViewEventArgs(NetworkId, SlaveId, Guid.Empty), isNeedToSwitchTab: false, innerTab: EditAreaInnerTab.SlotsNetworkView);
        }
    }
}
