/*
 * Describes the generic Modbus slave type, which the manager stores as UnknownDevice. Identity
 * properties are fixed: no product class, a localized name without a format argument, and the
 * UNKNOWN_DEVICE type code. SetSlaveDeviceModbusAddress fills both tables from
 * StandardRegisterTable.
 */
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class StandardModbusDevice : ISlaveDevice
    {
        #region Public Property
        public ProductClassCode SlaveProductClass
        {
            get
            {
                return ProductClassCode.NON_SPECIFIC_PRODUCT_CLASS;
            }
        }

        public string KeyID
        {
            get
            {
                // nameof gives the fixed key "StandardModbusDevice", which survives subclassing
                // but not a rename of the class.
                return nameof(StandardModbusDevice);
            }
        }

        public string DisplayName
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_STANDARD_MODBUS_DEVICE");
            }
        }

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            get { return RemoteDevTypeCode.UNKNOWN_DEVICE; }
        }
        #endregion

        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();

            StandardRegisterTable standardRegisterTable = new StandardRegisterTable();
            // Empty lists go in by ref, and whatever the call leaves in them, or puts in their
            // place, becomes the stored tables.
            standardRegisterTable.GetSlaveStandardRegisterUnitList(ref readRemoteRegTable, ref writeRemoteRegTable);

            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }

    }
}
