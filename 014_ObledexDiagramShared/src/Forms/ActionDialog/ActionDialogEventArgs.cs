/*
 * Carries the node, network, communication action, protocol type and task tab that an action
 * dialog event refers to.
 */
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System;

namespace Obledex.Diagram.Shared.Forms.ActionDialog
{
    public class ActionDialogEventArgs
    {
        public Guid NodeId { get; set; }

        public Guid NetworkId { get; set; }

        public CommunicationAction BarAction { get; set; }
        public ProtocolType ProtocolType { get; set; }
        public ActionDialogTaskTab TaskTab { get; set; }
    }
}
