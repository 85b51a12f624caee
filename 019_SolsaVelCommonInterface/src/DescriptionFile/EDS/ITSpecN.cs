namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface ITSpecN
    {
        uint Number { get; }

        /// <summary>
        /// 0 表示 Rx，1 表示 Tx，其它數字則不被解讀
        /// </summary>
        Capacity_TSpecN_TxRx TxRx { get; }

        ushort ConnSize { get; }

        /// <summary>
        /// Packets per second that the spec allows at this connection size.
        /// </summary>
        uint PacketsPerSecond { get; }
    }
}
