using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// Makes the table manager of a Modbus network from its fieldbus type, master port and structure
    /// version, and gives the grid its rows as table data.
    /// </summary>
    public class ModbusTableViewFactory
    {
        private readonly DataExNetworkInfo dataExNetworkInfo;

        public ModbusTableViewFactory(DataExNetworkInfo dataExNetworkInfo, string masterComment)
        {
            this.dataExNetworkInfo = dataExNetworkInfo;
            MasterComment = masterComment;
        }

        public string MasterComment { get; }

        public FieldbusType FieldbusType { get; private set; }

        public string PortId { get; private set; }

        public bool IsStructureVersion2 { get; private set; }

        /// <summary>The fields new rows and the table are made from.</summary>
        public void CreateFields()
        {
            FieldbusType = dataExNetworkInfo?.FieldbusType ?? FieldbusType.ModbusTcp;
            PortId = (dataExNetworkInfo?.MasterPortId ?? 0).ToString();
            IsStructureVersion2 = FieldbusType == FieldbusType.ModbusTcp && dataExNetworkInfo?.DataExchStructVersion == ModbusTcpTable_V2.DataExchangeStructureVersion;
        }

        public IModbusTableManager CreateDataExchangeTable()
        {
            if (IsStructureVersion2)
                return new ModbusTcpTable_V2();
            return new ModbusTcpTable(FieldbusType == FieldbusType.Modbus ? FieldbusType.Modbus : FieldbusType.ModbusTcp);
        }

        /// <summary>The grid row as table data (null for anything else).</summary>
        public ICommonData GetListRowData(object selectedRowData) => selectedRowData as ICommonData;
    }
}
