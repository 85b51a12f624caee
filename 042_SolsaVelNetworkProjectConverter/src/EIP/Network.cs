/*
 * Holds the node, line and connection lists of a network, plus one shared Network object. Instance
 * creates that object on first use. Every call to the public parameterless constructor also makes
 * the new object the shared one, while TempInstance returns a fresh, unshared object on each call
 * whose Observers list stays null.
 */
using SolsaVel.Common.Interface.ProjectConverter.Eip;
using SolsaVel.Common.Utility;
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    internal class Network
    {
        #region Instance
        public List<INetwork_Observer> Observers;
        private static Network objInstance = null;

        public Network()
        {
            Nodes = new List<NodeInfo>();
            Lines = new List<LineInfo>();
            Connections = new List<ConnectionInfo>();
            // Replaces whatever Instance returned before, so constructing a second Network
            // directly changes the shared one.
            objInstance = this;
            Observers = new List<INetwork_Observer>();
        }
        public Network(bool tempInstance)
        {
            Nodes = new List<NodeInfo>();
            Lines = new List<LineInfo>();
            Connections = new List<ConnectionInfo>();
        }
        /// <summary>
        /// Lazily created on first read when no parameterless constructor has run yet.
        /// </summary>
        public static Network Instance
        {
            get
            {
                if (objInstance == null)
                {
                    objInstance = new Network();
                }
                return objInstance;
            }
        }
        public static Network TempInstance
        {
            get
            {
                // Uses the bool constructor, which neither registers itself as Instance nor
                // creates Observers.
                return new Network(true);
            }
        }
        #endregion

        #region Field
        public int _autoNodeId = -1;
        public int _autoLineId = -1;
        #endregion

        #region Property
        public List<NodeInfo> Nodes { get; set; }
        public List<LineInfo> Lines { get; set; }
        public List<ConnectionInfo> Connections { get; set; }
        #endregion

    }
}
