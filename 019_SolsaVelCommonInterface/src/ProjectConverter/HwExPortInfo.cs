/*
 * Describes one exchange port: its index, protocol, mode, auto-scan flag, a count and its blocks.
 */
using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    public sealed class HwExPortInfo
    {
        public HwExPortInfo()
        {
            // Created here so HwEx can add loaded blocks to it directly without a null check.
            this.BlockList = new List<HwExBlockInfo>();
        }

        public ushort Index { get; set; }

        public ProtocolType ProtocolType { get; set; }

        public DataExchangeMode Mode { get; set; }

        public bool IsAutoScan { get; set; }

        /// <summary>
        /// The number of connections the port holds.
        /// </summary>
        public int Count { get; set; }

        public List<HwExBlockInfo> BlockList { get; set; }
    }
}
