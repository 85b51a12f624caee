using DeviceType = SolsaVel.Define.Enum.DeviceType;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.ProjectFile.V0008;
using System.ComponentModel;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// One connection in a data exchange table, holding its rows and its link settings.
    /// </summary>
    public interface IDdfDataExchangeInfo : IDataExchangeItem
    {
        /// <summary>
        /// Each row maps one local address range to one remote address range.
        /// </summary>
        BindingList<IDdfDataExchangeInfoRow> Rows { get; }

        /// <summary>
        /// Gets or sets the update cycle.
        /// </summary>
        uint UpdateCycle { get; set; }

        /// <summary>
        /// Gets or sets the connection timeout.
        /// </summary>
        uint ConnectionTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether read write
        /// synchronization is IsSupportReadWriteSynchronization.
        /// </summary>
        bool IsSupportReadWriteSynchronization { get; set; }

        /// <summary>
        /// Remote station or slave address used by this connection.
        /// </summary>
        uint SlaveAddress { get; set; }

        /// <summary>
        /// Remote IP address used by this connection.
        /// </summary>
        string IpAddress { get; set; }

        /// <summary>
        /// 該設備另一端的設備類型。
        /// </summary>
        DeviceType RemoteDeviceType { get; set; }

        /// <summary>
        /// Used when table cells are merged for this connection.
        /// </summary>
        int IdCellMerge { get; set; }

        /// <summary>
        /// Adds the new row.
        /// </summary>
        /// <returns> The new row. </returns>
        IDdfDataExchangeInfoRow AddNewRow();
    }
}
