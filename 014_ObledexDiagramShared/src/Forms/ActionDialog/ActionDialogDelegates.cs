/*
 * Bundles the callbacks the action dialog uses to reach its host: lookups by Guid for several
 * kinds of node operator, connector settings, hardware communication and networks, plus a message
 * box service.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using System;

namespace Obledex.Diagram.Shared.Forms.ActionDialog
{
    public class ActionDialogDelegates
    {
        public IMessageBoxService MessageBoxService { get; set; }
        public Func<Guid, NodeOperator> GetNodeOperator { get; set; }
        public Func<Guid, NodeOperatorAS> GetNodeOperatorAS { get; set; }
        public Func<Guid, NodeOperatorAH> GetNodeOperatorAH { get; set; }
        public Func<Guid, NodeOperatorIFD> GetNodeOperatorIFD { get; set; }
        public Func<Guid, ConnectorSetting> GetNodeConnectorSetting { get; set; }
        public Func<Guid, IHwCommunication> GetHwCommunication { get; set; }
        public Func<Guid, NetworkBase> GetNetwork { get; set; }
        /// <summary>
        /// Takes no argument, so the answer does not depend on which node the dialog shows.
        /// </summary>
        public Func<bool> CanChangeConnectionSetting { get; set; }
        public Func<Guid, (Guid accessPointId, string accessPointName, string accessPointDriver)> GetNodeButtonRecipe { get; set; }
    }
}
