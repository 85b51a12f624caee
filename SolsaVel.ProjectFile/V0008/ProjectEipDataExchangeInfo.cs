using System;
using System.Collections.Generic;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// One EtherNet/IP data exchange (connection) of a scanner port as the project file keeps it.
    /// </summary>
    public class ProjectEipDataExchangeInfo
    {
        public Guid Id { get; set; }

        public Guid ParentId { get; set; }

        public bool UseIecAliasName { get; set; }

        public bool IsEnabled { get; set; }

        public EdsCompareRule EdsCompareRule { get; set; }

        public uint SelectConnection { get; set; }

        public BuildingBlock BuildingBlock { get; set; }

        public string AdapterName { get; set; }

        public string AdapterUserDefineName { get; set; }

        public uint AdapterIpAddress { get; set; }

        public decimal ConfigInstance { get; set; }

        public decimal InputInstance { get; set; }

        public decimal OutputInstance { get; set; }

        public decimal Rpi { get; set; }

        public decimal ConfigSize { get; set; }

        public Multicast Multicast { get; set; }

        public Timeout Timeout { get; set; }

        public TriggerMode TriggerMode { get; set; }

        public PortSegementEnable PortSegementEnable { get; set; }

        public int PortNumber { get; set; }

        public int LinkAddress { get; set; }

        public DataExchangeRemoteRowType RemoteRowType { get; set; }

        public List<decimal> ConfigDataList { get; set; } = new List<decimal>();

        public List<ProjectEipDataExchangeInfoRow> Rows { get; set; } = new List<ProjectEipDataExchangeInfoRow>();
    }

    /// <summary>
    /// The input or output row of a data exchange as the project file keeps it.
    /// </summary>
    public class ProjectEipDataExchangeInfoRow
    {
        public DataExchangeInfoRowTypeOptions RowType { get; set; }

        public EthernetIPLocalAddressType LocalStartAddressType { get; set; }

        public uint LocalStartAddressInteger { get; set; }

        public decimal Quantity { get; set; }

        public TransferFormat TransferFormat { get; set; }

        public string UserDefineTagName { get; set; }
    }
}
