/*
 * Abstract base for EtherCAT field-bus nodes: it holds a Guid identity, a change-notifying
 * comment, an abstract user name, a name-check callback and up to four port slots plus a port
 * list, which derived classes fill in.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.Structure.Node;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT
{
    public abstract class NodeInfo_ECAT_Base : PropertyObservable, IFieldBusNode
    {
        public Func<Guid, string, MyResult> CheckSymbolLegal { get; set; }
        protected string _userDefinedName;
        public abstract string UserDefinedName { get; set; }
        public Guid Id { get; set; }
        protected NodeInfo_ECAT_Base(Guid id)
        {
            this.Id = id;
        }
        protected NodeInfo_ECAT_Base(NodeInfo_ECAT_Base nodeInfo_ECAT_Base)
        {
            // A copy gets a fresh Guid rather than the source's Id, and only Comment is carried
            // over.
            this.Id = Guid.NewGuid();
            Comment = nodeInfo_ECAT_Base.Comment;
        }
        private string _comment;
        public IReadOnlyList<PortEtherCAT> Ports { get; protected set; }
        public PortEtherCAT PortA { get; protected set; }
        public PortEtherCAT PortB { get; protected set; }
        public PortEtherCAT PortC { get; protected set; }
        public PortEtherCAT PortD { get; protected set; }
        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                // Notification fires on every set, even when the value is unchanged.
                OnPropertyChanged("Comment");
            }
        }
    }
}
