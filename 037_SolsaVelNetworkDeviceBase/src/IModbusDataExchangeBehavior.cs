/*
 * Manages the Modbus data exchange tables of a device. Each table is found by a table id, and each
 * connection within a table by a connection id. Callers can list the tables and their menus, load
 * or replace a table, add or duplicate a connection, and check settings through methods that
 * return a MyResult.
 */
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System.Collections.Generic;
using HWCONFIG_Protocol = SolsaVel.Network.DeviceBase.Protocols.HWCONFIG;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 資料交握。
    /// </summary>
    public interface IModbusDataExchangeBehavior
    {
        IReadOnlyList<IDdfDataExchange> ModbusDataExchangeList { get; }

        IReadOnlyList<IDataExchangeMenu> GetDataExchangeMenu();

        string GetDataExchangeTableLocalizedName(int tableId);

        void SetDataExchangeTable(IEnumerable<object> dataExchangeTable);

        IDdfDataExchange ReplaceDataExchangeTable(int tableId, HwExInfo hwExInfo);

        IDdfDataExchangeInfo AddModbusDataExchangeInfo(
            int tableId,
            int connectionId,
            DeviceType slaveDeviceType,
            DeviceType masterDeviceType);

        IDdfDataExchangeInfo DuplicateModbusDataExchange(int tableId, int oldConnectionId, int newConnectionId);

        /// <summary>
        /// Takes the candidate setting apart from the table and connection it targets, so it can be
        /// checked before it is stored.
        /// </summary>
        MyResult IsNewSettingValid(int tableId, int connectionId, IDdfDataExchangeInfo newSetting);

        MyResult IsDataExchangeTableSettingValid(int tableId);

        MyResult CanDataExchangeTableSlaveIdDiffer(int tableId);
    }
}
