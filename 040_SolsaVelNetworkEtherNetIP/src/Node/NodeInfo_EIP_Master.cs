/*
 * Wraps a NodeInfoBase as the EtherNet/IP master node. On construction, each module with a
 * physical port that supports EtherNet/IP has its EtherNet/IP field bus loaded and is added to the
 * communication module list; modules without such a port are skipped. The node name is read from
 * the main module's field bus.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.Network.EtherNetIP.Node
{
    public class NodeInfo_EIP_Master : NodeInfo_EIP_Base
    {
        #region 建構
        public NodeInfo_EIP_Master(NodeInfoBase nodeInfoBase) : base(nodeInfoBase.Id)
        {
            NodeInfoBase = nodeInfoBase;
            InitModuleBaseList();
        }

        #endregion
        public NodeInfoBase NodeInfoBase { get; }
        public override string NodeName => NodeInfoBase.GetMainModuleBase().FieldBus.GetDeviceName(ProtocolType.EtherNetIp);
        public ConnectorSetting ConnectorSetting => NodeInfoBase.ConnectorSetting;
        /// <summary>
        /// Rebuilt on every read and includes every module, including those without an EtherNet/IP
        /// port that were left out of the communication list.
        /// </summary>
        public override IReadOnlyList<ModuleBase> AllModuleBaseList => NodeInfoBase.GetAllModuleInfoList().Select(x => x.Modulebase).ToList();
        private void InitModuleBaseList()
        {
            var allModuleInfoList = NodeInfoBase.GetAllModuleInfoList();
            foreach (var moduleInfo in allModuleInfoList)
            {
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration.GetPhysicalPorts().Any(x => x.SupportProtocolList.Any(y => y.ProtocolType == ProtocolType.EtherNetIp)))
                {
                    // A module with a capable port whose field bus fails to load stops
                    // construction with an exception saying the master's module lacks an EDS.
                    if (moduleInfo.LoadFieldBus(ProtocolType.EtherNetIp))
                    {
                        CommunicationModuleBaseList.Add(moduleInfo.Modulebase);
                    }
                    else
                    {
                        throw new NotImplementedException("主站的模組:" + moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name + "缺少EDS");
                    }
                }
            }
        }
    }
}
