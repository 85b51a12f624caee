/*
 * Describes the ES2/EX2/SA2/SX2 Modbus slave type. SetSlaveDeviceModbusAddress builds nine ranges
 * for X, Y, M, D, S, T and C, with T and C each listed once as bits and once as words. Every
 * number and both list orders are identical to DVP_SS2_EC38K_Series. Only KeyID, DisplayName and
 * RemoteDeviceTypeCode tell the two apart, so a change to one table usually has to be checked
 * against the other.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class DVP_ES2_EX2_SA2_SX2_Series : ISlaveDevice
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
                return this.GetType().Name;
            }
        }

        public string DisplayName
        {
            get
            {
                // The "ES2/EX2/SA2/SX2" label fills the shared DVP template. A template without
                // {0} would show no series name at all.
                return string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE"),"ES2/EX2/SA2/SX2");
            }
        }

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            // This code separates the class from the SS2/EC3-8K class, whose register tables match
            // it exactly.
            get { return RemoteDevTypeCode.DVP_ES2_EX2_SA2_SX2; }
        }
        #endregion

        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();

            // X and Y are octal-numbered, 256 points each, and lie back to back at 0x400 and
            // 0x500.
            RegisterUnit xTable = RegisterUnit.NewRegisterUnit("X", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.OCTAL, false, 0x0000, 0x400, 0x100, false);
            RegisterUnit yTable = RegisterUnit.NewRegisterUnit("Y", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.OCTAL, false, 0x0000, 0x500, 0x100, false);
            // M0 to M1535 map from 0x0800, and M1536 to M4095 (0x0A00 more points) map from
            // 0xB000.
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
                                 AddressLength = 0x0A00
                             }
                          }, false);
            // D is 4096 words from 0x1000, then only 0x0388 (904) words from 0x9000 starting at
            // D4096. The highest D is therefore D4999, 5000 in all, against D11999 in the
            // EH3/SV2/SE class.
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
                                 AddressLength = 0x0388
                             }
                          }, false);
            // Bit memory starts trace without overlap: S 0x0000–0x03FF, X 0x0400–0x04FF, Y
            // 0x0500–0x05FF, T 0x0600–0x06FF, M's first segment 0x0800–0x0DFF, and C
            // 0x0E00–0x0EFF.
            RegisterUnit sTable = RegisterUnit.NewRegisterUnit("S", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x400, false);
            RegisterUnit tTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x600, 0x100, false);
            // The WORD views of T and C reuse their BIT ranges' starts, 0x600 and 0x0E00, with 256
            // entries each.
            RegisterUnit twTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0x600, 0x100, false);
            RegisterUnit cTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x0E00, 0x100, false);
            RegisterUnit cwTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0x0E00, 0x100, false);

            readRemoteRegTable.Add(xTable);
            readRemoteRegTable.Add(yTable);
            readRemoteRegTable.Add(mTable);
            readRemoteRegTable.Add(dTable);
            readRemoteRegTable.Add(sTable);
            readRemoteRegTable.Add(tTable);
            readRemoteRegTable.Add(twTable);
            readRemoteRegTable.Add(cTable);
            readRemoteRegTable.Add(cwTable);

            // Writes take every range except X, in read-list order.
            writeRemoteRegTable.Add(yTable);
            writeRemoteRegTable.Add(mTable);
            writeRemoteRegTable.Add(dTable);
            writeRemoteRegTable.Add(sTable);
            writeRemoteRegTable.Add(tTable);
            writeRemoteRegTable.Add(twTable);
            writeRemoteRegTable.Add(cTable);
            writeRemoteRegTable.Add(cwTable);

            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }

    }

    
}
