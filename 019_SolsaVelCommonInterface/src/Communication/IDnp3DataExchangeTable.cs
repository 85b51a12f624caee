using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// The interface for DNP3 Data exchange table.
    /// </summary>
    public interface IDnp3DataExchangeTable : IDataExchangeTable
    {
        /// <summary>
        /// Maximum number of data exchange connections.
        /// </summary>
        uint MaxConnections { get; }

        /// <summary>
        /// Maximum ConnectionID
        /// </summary>
        uint MaxSessionNumber { get; }

        /// <summary>
        /// Maximum remote node number. (Each quantity is 16-bit)
        /// </summary>
        uint MaxRemoteNodeNumber { get; }

        /// <summary>
        /// Maximum remote node quantity. (Each quantity is 16-bit)
        /// </summary>
        uint MaxRemoteNodeQuantity { get; }

        /// <summary>
        /// Maximum local start address. (Each address is 16-bit)
        /// </summary>
        uint MaxLocalStartAddress { get; }

        /// <summary>
        /// Data exchange rows.
        /// </summary>
        BindingListEx<IDnp3DataExchangeInfo> Rows { get; }

        /// <summary>
        /// The data exchange mode. Mixed or separated.
        /// </summary>
        DataExchangeMode DataExchangeMode { get; set; }

        /// <summary>
        /// Add a new data exchange info.
        /// </summary>
        /// <param name="newEnabledState">True if the new data exchange is enabled; otherwise, false.</param>
        /// <returns>Returns new data exchange info.</returns>
        IDnp3DataExchangeInfo AddNewRow(bool newEnabledState);

        /// <summary>
        /// Add data exchange info.
        /// </summary>
        /// <param name="isEnabled">True if data exchange is enabled; otherwise, false.</param>
        /// <param name="remoteSessionNumber">Session number to use.</param>
        /// <param name="localDeviceType">Type of local device to use.</param>
        /// <param name="localStartAddress">Local start address for data exchange.</param>
        /// <param name="remoteDataType">Remote data type for data exchange.</param>
        /// <param name="remoteDataFormat">Remote data format for data exchange.</param>
        /// <param name="remoteNodeNumber">Remote node number for data exchange.</param>
        /// <param name="remoteNodeQuantity">Remote node quantity for data exchange.</param>
        /// <returns>Returns new data exchange info.</returns>
        IDnp3DataExchangeInfo AddNewRowWithDnp3RegisterType(
            bool isEnabled,
            ushort remoteSessionNumber,
            Dnp3RegisterType localDeviceType,
            uint localStartAddress,
            Dnp3.RemoteDataType remoteDataType,
            Dnp3.RemoteDataFormat remoteDataFormat,
            uint remoteNodeNumber,
            ushort remoteNodeQuantity);

        /// <summary>
        /// Same as the DNP3 overload, but takes the general register enum for the local device.
        /// </summary>
        IDnp3DataExchangeInfo AddNewRowWithDefineRegisterType(
            bool isEnabled,
            ushort remoteSessionNumber,
            Define.Enum.RegisterType localDeviceType,
            uint localStartAddress,
            Dnp3.RemoteDataType remoteDataType,
            Dnp3.RemoteDataFormat remoteDataFormat,
            uint remoteNodeNumber,
            ushort remoteNodeQuantity);

        /// <summary>
        /// Duplicate data exchange info.
        /// </summary>
        /// <param name="oldConnectionId">Source data exchange info id to duplicate from.</param>
        /// <returns>Returns new data exchange info.</returns>
        IDnp3DataExchangeInfo DuplicateRow(int oldConnectionId, bool? newEnabledState);

        /// <summary>
        /// Gets data point length.
        /// </summary>
        /// <param name="info">Data exchange info settings.</param>
        /// <returns>Length of data points. If zero, error has occured.</returns>
        uint GetDataPointLength(IDnp3DataExchangeInfo info);

        (MyResult ResultInfo, List<(string ModuleName, string DataType, string Range)> RangeList) CheckRemoteDeviceRangeLegal(IDnp3DataExchangeInfo info);

        /// <summary>
        /// Checks every row at once, not just one.
        /// </summary>
        MyResult CheckAllRemoteDeviceRangeLegal();

		/// <summary>
		/// 確認本機裝置類型是否和<paramref name="info"/>所設定的格式相容
		/// </summary>
		MyResult CheckLocalAddressLegal(IDnp3DataExchangeInfo info);

		/// <summary>
		/// 確認本機裝置類型是否和<paramref name="info"/>所設定的格式相容
		/// </summary>
		MyResult CheckLocalAddressLegal(Define.Protocol.HWCONFIG.Ddf.RegisterInfo registerInfo, IDnp3DataExchangeInfo info);

        /// <summary>
        /// Remove data exchange info from the table.
        /// </summary>
        /// <param name="id">Data exchange info id to remove.</param>
        /// <returns>True if succeed; otherwise, false.</returns>
        bool RemoveRow(int id);

        /// <summary>
        /// Clear all data exchange info.
        /// </summary>
        void ClearAll();

        /// <summary>
        /// Register ranges offered to the user when choosing addresses.
        /// </summary>
        IEnumerable<Common.Interface.DescriptionFile.IDeviceRangeInformation> GetDeviceRangeInformation();
    }
}
