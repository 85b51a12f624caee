/*
 * EtherCAT node data that adds a cycle time in microseconds to NodeBase.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    [Serializable()]
    public class NodeECAT : NodeBase
    {
        /// <summary>
        /// 新的循環時間
        /// </summary>
        public uint CycleTimeUs { get; set; }

        public NodeECAT()
            : base()
        {
        }
    }
}
