/*
 * Defines the AS station type, which at construction attaches AS managers for the purchasing list,
 * communication, tags and data exchange, and builds its master node as NodeInfo_AS.
 * GetAllModuleBaseList collects modules from the master node first. It then adds those of every
 * RTU slave connected to the master in each EtherNet/IP network, treating each such slave's node
 * shell as NodeInfo_AS.
 */
using SolsaVel.Define.Enum;
using PelreLin.DIAStudio.Station;
using System;
using System.Collections.Generic;
using System.Linq;

using SolsaVel.Common.Utility;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using MoreLinq;

namespace PelreLin.DranoVel.Station
{
    public class Station_AS : StationBase
    {
        //---------------------------------------------建構式---------------------------------------------
        public Station_AS(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService, Func<Guid, bool, (string, string)> getStationDirectoryPath, BindingListEx<SolsaVel.IProjectTreeManager.ProjectTreeCustomNodeBase> projectList, Guid masterNodeIdFromFile)
            : base(stationId, masterDeviceId, messageBoxService, getStationDirectoryPath, masterNodeIdFromFile)
        {
            HWPurchasingListManager = new HWPurchasingListManager_AS(this);
            HWCommunicationManager = new HWCommunicationManager_AS(this);
            HWTagManager = new HWTagManager_AS(this);
            new DeviceOperationRuleManager(this);
            // Among the stations here, only AS creates a data exchange manager. As with the rule
            // manager, the instance is not stored, so it must attach itself through the station it
            // receives.
            new DataExchangeManager_AS(this);
        }

        //---------------------------------------------方法---------------------------------------------
        public IEnumerable<ModuleBase> GetAllModuleBaseList()
        {
            List<ModuleBase> allModuleBaseList = new List<ModuleBase>();
            // Master node modules go in first, so they lead the returned list.
            allModuleBaseList.AddRange(MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase));
            // Only EtherNet/IP networks are searched; networks of any other kind add no modules.
            foreach (var by in Networks.OfType<SolsaVel.Network.EtherNetIP.Network>())
            {
                by.GetConnectedToMasterNodeAsRtuSlaves().ForEach(x => allModuleBaseList.AddRange((x.NodeInfoShell as NodeInfo_AS).GetAllModuleInfoList().Select(y => y.Modulebase)));
            }
            // Nothing is removed or sorted, so with no EtherNet/IP networks the result holds just
            // the master node's modules.
            return allModuleBaseList;
        }

        protected override NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // The master flag is forced to true, and the null connector is cast to pick the
            // ConnectorSetting overload.
            return new NodeInfo_AS(newNodeId, deviceId, messageBoxService, true, hostDevice, (ConnectorSetting)null);
        }
    }
}
