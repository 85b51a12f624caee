/*
 * Wraps a node description as an operator that is also its own hardware-communication object, and
 * builds IfdSeries logic from the configured connector.
 */
namespace SolsaVel.Network.Operator
{
    using Communication.IfdSeries;
    using SolsaVel.Common.Utility;
    using SolsaVel.Network.Structure;

    public partial class NodeOperatorQUAMEVIK : NodeOperator, SolsaVel.Network.Structure.IHwCommunication
    {
        /// <summary>
        /// Null when the public constructor gets a shell of another type.
        /// </summary>
        readonly Structure.NodeInfo_QUAMEVIK _nodeInfo;
        /// <summary>
        /// If nodeInfo is not a NodeInfo_QUAMEVIK, the cast leaves _nodeInfo null while the base still
        /// receives the shell.
        /// </summary>
        public NodeOperatorQUAMEVIK(Structure.NodeInfoShell nodeInfo, IMessageBoxService messageBoxService) : base(nodeInfo, messageBoxService) => _nodeInfo = nodeInfo as Structure.NodeInfo_QUAMEVIK;

        /// <summary>
        /// Takes the typed node info, so no cast is needed and the field is set to it as is.
        /// </summary>
        internal NodeOperatorQUAMEVIK(Structure.NodeInfo_QUAMEVIK nodeInfo, Common.Utility.IMessageBoxService messageBoxService) : base(nodeInfo, messageBoxService) => _nodeInfo = nodeInfo;

        public Communication.IfdSeries.IfdSeries GetIfdSeriesBusinessLogic()
        {
            // Each call builds a new IfdSeries over the connector that ConnectorSetting provides.
            return new IfdSeries(this.ConnectorSetting.GetConnector());
        }

        public bool CleanAllModuleForceOnOffRestriction()
        {
            return true;
        }
        public IHwCommunication GetHwCommunication()
        {
            // The operator implements IHwCommunication itself, so it returns this same instance.
            return this;
        }
    }
}
