/*
 * Describes a Modbus slave device by product class, key and display name, and holds separate read
 * and write remote register lists alongside a remote device type code.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public interface ISlaveDevice
    {
        ProductClassCode SlaveProductClass { get; }

        string KeyID { get; }

        string DisplayName { get; }

        List<RegisterUnit> ReadRemoteRegTableList { get; set; }

        List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        RemoteDevTypeCode RemoteDeviceTypeCode { get; }

        void SetSlaveDeviceModbusAddress();
    }
}
