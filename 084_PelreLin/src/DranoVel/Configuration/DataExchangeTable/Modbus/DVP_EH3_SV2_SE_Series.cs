/*
 * Describes the EH3/SV2/SE Modbus slave type, which has only four ranges: X, Y, M and D. X and Y
 * are entered in octal, while M and D are decimal. M and D are each split into two AddressInfo
 * segments with separate memory starts. Only X is missing from the write table.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class DVP_EH3_SV2_SE_Series : ISlaveDevice
    {
        #region Public Property
        public ProductClassCode SlaveProductClass
        {
            get
            {
                return ProductClassCode.DVP_SERIES;
            }
        }

        public string KeyID
        {
            get
            {
                // The key is the runtime class name, so renaming the class changes the KeyID.
                return this.GetType().Name;
            }
        }

        public string DisplayName
        {
            get
            {
                return string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE"),"EH3/SV2/SE");
            }
        }

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            // This type code, the display label and the longer D range are what distinguish this
            // class from the ES2 and SS2 classes, which share its X, Y and M numbers.
            get { return RemoteDevTypeCode.DVP_EH3_SV2_SE; }
        }
        #endregion

        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();

            // X and Y hold 0x100 (256) points each, starting at 0x400 and 0x500. Since 0x400 +
            // 0x100 = 0x500, the two ranges sit back to back.
            RegisterUnit xTable = RegisterUnit.NewRegisterUnit("X", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.OCTAL, false, 0x0000, 0x400, 0x100, false);
            RegisterUnit yTable = RegisterUnit.NewRegisterUnit("Y", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.OCTAL, false, 0x0000, 0x500, 0x100, false);
            // M0 to M1535 (0x600 points) map from 0x0800. M1536 onward, 0xA00 (2560) more points,
            // map from 0xB000. M therefore runs to M4095, 4096 points in total. The second
            // DeviceStart equals the first AddressLength, so numbering has no gap.
            RegisterUnit mTable = RegisterUnit.NewRegisterUnit("M", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false,
                          new List<RegisterUnit.AddressInfo>()
                          {
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x0,
                                 HexMemoryStart = 0x0800,
                                 AddressLength = 0x0600
                             },
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x0600,
                                 HexMemoryStart = 0xB000,
                                 AddressLength = 0xA00
                             }
                          }, false);
            // D is 0x1000 (4096) words from 0x1000, then 0x1EE0 (7904) words from 0x9000 starting
            // at D4096. That makes D0 to D11999 addressable, 12000 words in all.
            RegisterUnit dTable = RegisterUnit.NewRegisterUnit("D", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false,
                          new List<RegisterUnit.AddressInfo>()
                          {
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x0,
                                 HexMemoryStart = 0x1000,
                                 AddressLength = 0x1000
                             },
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x1000,
                                 HexMemoryStart = 0x9000,
                                 AddressLength = 0x1EE0
                             }
                          }, false);

            readRemoteRegTable.Add(xTable);
            readRemoteRegTable.Add(yTable);
            readRemoteRegTable.Add(mTable);
            readRemoteRegTable.Add(dTable);

            // Writes cover Y, M and D; X appears only in the read table.
            writeRemoteRegTable.Add(yTable);
            writeRemoteRegTable.Add(mTable);
            writeRemoteRegTable.Add(dTable);

            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }
    }
}
