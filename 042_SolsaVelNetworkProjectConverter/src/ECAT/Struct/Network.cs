/*
 * Top-level container for a converted network: its nodes, the lines between them, master-to-slave
 * module connections, and a flag for all stations being disabled.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    public class Network
    {
        /// <summary>
        /// Both constructors start with three empty lists; IsDisableAllStation defaults to false.
        /// </summary>
        public Network()
        {
            this.Nodes = new List<NodeInfo>();
            this.Lines = new List<LineInfo>();
            Connections = new List<ConnectionInfo>();
        }
        public Network(bool tempInstance)
        {
            this.Nodes = new List<NodeInfo>();
            this.Lines = new List<LineInfo>();
            Connections = new List<ConnectionInfo>();
        }
        /// <summary>
        /// 網路下所有節點
        /// </summary>
        public List<NodeInfo> Nodes { get; set; }

        /// <summary>
        /// 網路下所有的連線
        /// </summary>
        public List<LineInfo> Lines { get; set; }

        /// <summary>
        /// 主站模組 Id 和從麵模組 Id 的對應關係清單
        /// </summary>
        public List<ConnectionInfo> Connections { get; set; }

        /// <summary>
        /// 全站模組是否全部被 Disable
        /// </summary>
        public bool IsDisableAllStation { get; set; }
    }
}
