/*
 * Creates the communication-setting dialog and the action dialog, and hands them static methods as
 * delegates so they can read nodes, stations, networks and settings without referring to the
 * project model directly. Most of these delegates are thin pass-throughs to the Node, Station and
 * State members brought in by the using static import. The communication form also gets a node
 * list built from every master node, and a getter and setter for the default Ethernet adapter kept
 * in application settings. The action dialog gets a delegate bundle plus values copied from its
 * event arguments.
 */
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.CommunicationSetting;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;

using System;
using System.Collections.Generic;
using System.Drawing;

using static HWCONFIG.Project.UserProject;

namespace HWCONFIG.View
{
    static class GetForms
    {
        public static Form_CommunicationSetting GetForm_CommunicationSetting(Guid initNodeId)
        {
            return
                new Form_CommunicationSetting(
                    nodeId: initNodeId,
                    getNodesOnForm: GetNodesOnForm,
                    getConnectorSetting: GetNodeConnectorSetting,
                    getDefaultEthernetNetworkAdapter: GetDefaultEthernetNetworkAdapter,
                    setDefaultEthernetNetworkAdapter: SetDefaultEthernetNetworkAdapter)
                {
                    Icon = Icon.FromHandle(Properties.Resources.properties_32x32.GetHicon()),
                };
        }

        public static Form_ActionDialog GetForm_ActionDialog(bool isFromNetworkView, ActionDialogEventArgs args)
        {
            ActionDialogDelegates delegates = new ActionDialogDelegates()
            {
                MessageBoxService = MessageBoxService.Instance,

                GetNodeOperator = GetNodeOperator,
                GetNodeOperatorAS = GetNodeOperatorAS,
                GetNodeOperatorAH = GetNodeOperatorAH,
                GetNodeOperatorIFD = GetNodeOperatorIFD,

                GetNodeConnectorSetting = GetNodeConnectorSetting,
                GetHwCommunication = GetHwCommunication,

                GetNetwork = GetNetwork,
                CanChangeConnectionSetting = CanChangeConnectionSetting,

                GetNodeButtonRecipe = GetNodeButtonRecipe,
            };

            // The event argument values are passed by position, so their order must match the
            // Form_ActionDialog constructor.
            return new Form_ActionDialog(args.BarAction, args.NodeId, args.NetworkId, args.ProtocolType, args.TaskTab, delegates);
        }

        #region Delegates

        /// <summary>
        /// Produces one entry per master node, in the order Station.GetAllMasterNodeId returns
        /// them, each built by GetNodeButtonRecipe.
        /// </summary>
        private static IList<(Guid NodeId, string NodeName, string StationName)> GetNodesOnForm()
        {
            var nodeIds = Station.GetAllMasterNodeId();

            List<(Guid NodeId, string NodeName, string StationName)> result
                = new List<(Guid NodeId, string NodeName, string StationName)>(nodeIds.Count);

            foreach (Guid nodeId in nodeIds)
            {
                var nodeButtonRecipe = GetNodeButtonRecipe(nodeId);
                result.Add(nodeButtonRecipe);
            }
            return result;
        }

        private static (Guid NodeId, string NodeName, string StationName) GetNodeButtonRecipe(Guid nodeId)
        {
            // The operator is dereferenced without a null check, so the node id must resolve to an
            // existing node operator.
            var tempNodeOperator = Node.GetNodeOperator(nodeId);
            Guid stationId = Station.GetStationIdOfNode(nodeId);
            return (
                NodeId: nodeId,
                NodeName: tempNodeOperator.Node.NodeName,
                StationName: Station.GetStationName(stationId)
            );
        }

        private static IHwCommunication GetHwCommunication(Guid nodeId)
        {
            // The fully qualified name is needed because this private method has the same name as
            // the imported one; an unqualified call would bind to this method and recurse.
            return
                HWCONFIG.Project.UserProject.GetHwCommunication(
                    stationId: Station.GetStationIdOfNode(nodeId),
                    nodeId: nodeId
                );
        }

        private static NetworkBase GetNetwork(Guid networkId)
        {
            var network = Station.GetNetwork(networkId);
            // Throws when the network returned does not carry the requested id. The exception
            // message is only the parameter name.
            if (networkId != network.Id)
                throw new ArgumentException(nameof(networkId));
            return network;
        }

        private static NodeOperator GetNodeOperator(Guid nodeId)
        {
            return Node.GetNodeOperator(nodeId);
        }

        private static NodeOperatorAS GetNodeOperatorAS(Guid nodeId)
        {
            return Node.GetNodeOperatorAS(nodeId);
        }

        private static NodeOperatorAH GetNodeOperatorAH(Guid nodeId)
        {
            return Node.GetNodeOperatorAH(nodeId);
        }

        private static NodeOperatorIFD GetNodeOperatorIFD(Guid nodeId)
        {
            return Node.GetNodeOperatorIFD(nodeId);
        }

        private static ConnectorSetting GetNodeConnectorSetting(Guid nodeId)
        {
            var nodeOperator = Node.GetNodeOperator(nodeId);
            // Unlike GetNodeButtonRecipe, an unknown node gives null here instead of an exception.
            if (nodeOperator == null)
                return null;
            return nodeOperator.ConnectorSetting;
        }

        private static bool CanChangeConnectionSetting()
        {
            return State.CanChangeConnectionSetting;
        }

        private static string GetDefaultEthernetNetworkAdapter()
        {
            return Properties.Settings.Default.Adapter;
        }

        private static void SetDefaultEthernetNetworkAdapter(string name)
        {
            // Changes only the in-memory setting value; no Settings.Save call is made here.
            Properties.Settings.Default.Adapter = name;
        }

        #endregion Delegates
    }
}
