/*
 * Common base for the EtherCAT project tree nodes. The constructor routes the inherited
 * node-selected callback to the abstract NotifyNodeSelected, and points the public
 * Notify_BarButtonClick delegate at the abstract BarButtonClick, so a subclass only overrides
 * those two to react. Each subclass supplies network, slave and slot ids. The Network, SlaveInfo
 * and SlotInfo properties resolve these ids against the station on every read: first the network
 * by id, then the slave or master within it, then the slot within a device slave. Each returns
 * null as soon as an id is empty or a lookup fails.
 */
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager;
using SolsaVel.ProjectTreeManager.Core.Properties;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Station;
using SlotInfo = PelreLin.DranoVel.Network.EtherCAT.SlotInfo;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    public abstract class EcatProjectTreeNodeBase : StationProjectTreeCustomNodeBase
    {
        /// <summary>
        /// Public so that menu handlers in subclasses raise actions through it; the constructor
        /// sets it to call BarButtonClick on this same node.
        /// </summary>
        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        public abstract EcatNodeType EcatNodeType { get; }

        public abstract Guid NetworkId { get; }

        public abstract Guid SlaveId { get; }

        public abstract Guid SlotId { get; }

        /// <summary>
        /// NetworkFolder and SlotsFolder nodes get the network icon, and NodeFolder and Module
        /// nodes get the device icon, each in its dark or light form to match the current skin.
        /// SingleNetworkFolder falls to the default case and gets no image. Network icons are
        /// converted with ToBitmap, while device icons are returned directly.
        /// </summary>
        public override Image StateImage
        {
            get
            {
                switch (this.EcatNodeType)
                {
                    case EcatNodeType.NetworkFolder:
                    case EcatNodeType.SlotsFolder:
                        return EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark
                            ? Resources.NWC_Network_dark_128x128.ToBitmap()
                            : Resources.NWC_Network_light_128x128.ToBitmap();
                    case EcatNodeType.NodeFolder:
                    case EcatNodeType.Module:
                        return EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark
                            ? Resources.BOP_Device_dark_128x128
                            : Resources.BOP_Device_light_128x128;
                    default:
                        return null;
                }
            }
        }

        public StationBase Station { get; }

        public PelreLin.DranoVel.Network.EtherCAT.Network Network
        {
            get
            {
                if (this.NetworkId == Guid.Empty)
                {
                    return null;
                }

                var network = this.Station.Networks.FirstOrDefault(x => x.Id == this.NetworkId);

                if(network == null)
                {
                    return null;
                }

                // A station network that is not an EtherCAT network yields null, the same as a
                // missing one.
                var ecatNetwork = network as PelreLin.DranoVel.Network.EtherCAT.Network;

                if (ecatNetwork == null)
                {
                    return null;
                }

                return ecatNetwork;
            }
        }

        public NodeInfo_ECAT_Base SlaveInfo
        {
            get
            {
                if (Network == null)
                {
                    return null;
                }

                if (this.SlaveId == Guid.Empty)
                {
                    return null;
                }

                // The master node is checked before the slave list, so a slave id equal to the
                // master's id returns the master.
                if (Network.MasterNode.Id == this.SlaveId)
                {
                    return Network.MasterNode;
                }

                var findSlaveInfo = Network.Slaves.FirstOrDefault(x => x.Id == this.SlaveId);

                if(findSlaveInfo == null)
                {
                    return null;
                }

                return findSlaveInfo;
            }
        }

        public SlotInfo SlotInfo
        {
            get
            {
                if(this.SlaveInfo == null)
                {
                    return null;
                }

                // Only device nodes carry slots; any other node type gives null.
                var nodeInfoDevice = this.SlaveInfo as NodeInfo_ECAT_DeviceBase;

                if(nodeInfoDevice == null)
                {
                    return null;
                }

                if(this.SlotId == Guid.Empty)
                {
                    return null;
                }

                var slotInfo = nodeInfoDevice.Slots.SlotInfoList.FirstOrDefault(x => x.Id == this.SlotId);

                if(slotInfo == null)
                {
                    return null;
                }

                return slotInfo;
            }
        }

        protected Func<IDiagramControlManager> DiagramControlManager { get; }

        /// <summary>
        /// Null when the manager factory is null or when the active view is not an EtherCAT network
        /// view.
        /// </summary>
        protected UserControl_ECAT_NetworkView GetEcatView()
        {
            var view = DiagramControlManager?.Invoke().GetActiveDiagramView();

            return view as UserControl_ECAT_NetworkView;
        }

        protected abstract void NotifyNodeSelected();

        protected abstract void BarButtonClick(BarButtonEventArgs e);

        /// <summary>
        /// station must be non-null, since its Id is passed to the base constructor.
        /// </summary>
        public EcatProjectTreeNodeBase(Func<IDiagramControlManager> diagramControlManager, Guid parentId, string text, StationBase station) : base(parentId, text, station.Id)
        {
            this.Station = station;
            this.DiagramControlManager = diagramControlManager;

            base.Notify_NodeSelected = () =>
            {
                this.NotifyNodeSelected();
            };

            this.Notify_BarButtonClick = (BarButtonEventArgs args) =>
            {
                BarButtonClick(args);
            };
        }
    }
}
