using DataExchangeMode = SolsaVel.Define.Enum.DataExchangeMode;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 資料交握，提供 DDF Modbus 功能。
    /// </summary>
    public interface IDdfDataExchange
    {
        /// <summary>
        /// Identifies the table; this value is the tableId taken by IModbusDataExchangeBehavior
        /// methods.
        /// </summary>
        int Id { get; }

        string Name { get; }

        /// <summary>
        /// Protocol used by every connection in this table.
        /// </summary>
        ProtocolType ProtocolType { get; }

        /// <summary>
        /// Each entry is one connection in the table.
        /// </summary>
        BindingListEx<IDdfDataExchangeInfo> DdfDataExchangeInfoList { get; }

        /// <summary>
        /// Gets or sets the data exchange mode.
        /// MODBUS TCP 支援此功能。
        /// </summary>
        DataExchangeMode DataExchangeMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether auto scan first time.
        /// MODBUS TCP 支援此功能。
        /// </summary>
        bool AutoScanFirstTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether update cycle apply to all.
        /// MODBUS TCP 支援此功能。
        /// </summary>
        bool UpdateCycleApplyToAll { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether connection timeout apply to all.
        /// </summary>
        bool ConnectionTimeoutApplyToAll { get; set; }

        /// <summary>
        /// Appends a new connection to DdfDataExchangeInfoList and returns it.
        /// </summary>
        IDdfDataExchangeInfo AddNewDdfDataExchangeInfoList();
        /// <summary>
        /// Copies the connection with oldConnectionId into a new one that has newConnectionId.
        /// </summary>
        IDdfDataExchangeInfo CloneDdfDataExchangeInfo(int oldConnectionId, int newConnectionId);
    }
}
