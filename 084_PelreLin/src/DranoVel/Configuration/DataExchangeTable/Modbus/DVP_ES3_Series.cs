/*
 * Describes the ES3/EX3/SA3/SX3/SC3 Modbus slave type. It has the same nine-range shape as the ES2
 * class, and T and C are again listed as both bits and words. Here X and Y are entered in decimal
 * with 512 points each, and M, D, T and C sit at other memory starts. Identity properties return
 * fixed values.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class DVP_ES3_Series : ISlaveDevice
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
                // Five model names go into the single format argument of the shared DVP template.
                return string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE"),"ES3/EX3/SA3/SX3/SC3");
            }
        }

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            // The type code is the only non-text value that separates this class's identity from
            // the other DVP classes.
            get { return RemoteDevTypeCode.DVP_ES3_SERIES; }
        }
        #endregion

        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();

            // X and Y use decimal numbering and hold 0x200 (512) points each. X occupies 0x400 to
            // 0x5FF, so Y, starting at 0x600, follows immediately.
            RegisterUnit xTable = RegisterUnit.NewRegisterUnit("X", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x400, 0x200, false);
            RegisterUnit yTable = RegisterUnit.NewRegisterUnit("Y", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x600, 0x200, false);
            // M0 to M3839 (0xF00 points) map from 0x1000, and M3840 to M6399 (0xA00 more points)
            // map from 0xB600. That gives 6400 points, and the second DeviceStart equals the first
            // length.
            RegisterUnit mTable = RegisterUnit.NewRegisterUnit("M", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false,
                          new List<RegisterUnit.AddressInfo>()
                          {
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x0,
                                 HexMemoryStart = 0x1000,
                                 AddressLength = 0xF00
                             },
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0xF00,
                                 HexMemoryStart = 0xB600,
                                 AddressLength = 0x0A00
                             }
                          }, false);
            // D is 0x1000 (4096) words from 0x2000, then 0x2000 (8192) words from 0x9000 starting
            // at D4096. D0 to D12287 are therefore addressable.
            RegisterUnit dTable = RegisterUnit.NewRegisterUnit("D", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false,
                          new List<RegisterUnit.AddressInfo>()
                          {
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x0,
                                 HexMemoryStart = 0x2000,
                                 AddressLength = 0x1000
                             },
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x1000,
                                 HexMemoryStart = 0x9000,
                                 AddressLength = 0x2000
                             }
                          }, false);
            // Bit memory starts trace without overlap: S 0x0000–0x03FF, X 0x0400–0x05FF, Y
            // 0x0600–0x07FF, T 0x0800–0x08FF, C 0x0F00–0x0FFF, and M's first segment from 0x1000.
            RegisterUnit sTable = RegisterUnit.NewRegisterUnit("S", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x400, false);
            RegisterUnit tTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x800, 0x100, false);
            // The T and C word views reuse the bit ranges' starts, 0x800 and 0xF00, with 256
            // entries each.
            RegisterUnit twTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0x800, 0x100, false);
            RegisterUnit cTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xF00, 0x100, false);
            RegisterUnit cwTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xF00, 0x100, false);

            readRemoteRegTable.Add(xTable);
            readRemoteRegTable.Add(yTable);
            readRemoteRegTable.Add(mTable);
            readRemoteRegTable.Add(dTable);
            readRemoteRegTable.Add(sTable);
            readRemoteRegTable.Add(tTable);
            readRemoteRegTable.Add(twTable);
            readRemoteRegTable.Add(cTable);
            readRemoteRegTable.Add(cwTable);

            // Writes take every range except X, keeping read-list order.
            writeRemoteRegTable.Add(yTable);
            writeRemoteRegTable.Add(mTable);
            writeRemoteRegTable.Add(dTable);
            writeRemoteRegTable.Add(sTable);
            writeRemoteRegTable.Add(tTable);
            writeRemoteRegTable.Add(twTable);
            writeRemoteRegTable.Add(cTable);
            writeRemoteRegTable.Add(cwTable);

            // Assigning both lists together replaces any tables left by an earlier call.
            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }
    }

   
}
