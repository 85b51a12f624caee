/*
 * Describes the SS2/EC3-8K Modbus slave type. SetSlaveDeviceModbusAddress fills a nine-range read
 * table and an eight-range write table. Its X, Y, M, D, S, T and C numbers, and the order of both
 * lists, match DVP_ES2_EX2_SA2_SX2_Series one for one. The identity properties are what make it a
 * distinct entry, so edits to one table should be weighed against the other.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class DVP_SS2_EC38K_Series : ISlaveDevice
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
                // The runtime class name is used as the key, so it reads DVP_SS2_EC38K_Series even
                // though the manager's property for this instance is named DVP_SS2_EC3_8K_Series.
                return this.GetType().Name;
            }
        }

        public string DisplayName
        {
            get
            {
                // The label "SS2/EC3-8K" fills the shared DVP template, the same way as in the
                // other DVP classes.
                return string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE"),"SS2/EC3-8K");
            }
        }

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            // Besides the label and key, this value is what separates the class from the ES2 class
            // with identical tables.
            get { return RemoteDevTypeCode.DVP_SS2_EC38K; }
        }



        #endregion

        public void SetSlaveDeviceModbusAddress()
        {
            // Fresh lists on each call mean earlier callers keep their old lists after a rebuild.
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();
            
            // X and Y are octal-numbered, 0x100 (256) points each, at 0x400 and 0x500, so Y begins
            // where X ends.
            RegisterUnit xTable = RegisterUnit.NewRegisterUnit("X", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.OCTAL, false, 0x0000, 0x400, 0x100, false);
            RegisterUnit yTable = RegisterUnit.NewRegisterUnit("Y", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.OCTAL, false, 0x0000, 0x500, 0x100, false);
            // M0 to M1535 map from 0x0800, then M1536 to M4095 from 0xB000. The second segment
            // starts at DeviceStart 0x600, exactly the first AddressLength.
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
            // D is 4096 words from 0x1000, then 904 (0x0388) more from 0x9000 starting at D4096,
            // so D tops out at D4999.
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
            // S covers 1024 bits from 0x0000, and T covers 256 from 0x600, just below M's first
            // segment at 0x0800.
            RegisterUnit sTable = RegisterUnit.NewRegisterUnit("S", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x400, false);
            RegisterUnit tTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x600, 0x100, false);
            RegisterUnit twTable = RegisterUnit.NewRegisterUnit("T", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0x600, 0x100, false);
            // C is 256 entries from 0xE00, listed as bits here and as words on the next line with
            // the same numbers.
            RegisterUnit cTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xE00, 0x100, false);
            RegisterUnit cwTable = RegisterUnit.NewRegisterUnit("C", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xE00, 0x100, false);

            readRemoteRegTable.Add(xTable);
            readRemoteRegTable.Add(yTable);
            readRemoteRegTable.Add(mTable);
            readRemoteRegTable.Add(dTable);
            readRemoteRegTable.Add(sTable);
            readRemoteRegTable.Add(tTable);
            readRemoteRegTable.Add(twTable);
            readRemoteRegTable.Add(cTable);
            readRemoteRegTable.Add(cwTable);

            // The write table is the read table without X.
            writeRemoteRegTable.Add(yTable);
            writeRemoteRegTable.Add(mTable);
            writeRemoteRegTable.Add(dTable);
            writeRemoteRegTable.Add(sTable);
            writeRemoteRegTable.Add(tTable);
            writeRemoteRegTable.Add(twTable);
            writeRemoteRegTable.Add(cTable);
            writeRemoteRegTable.Add(cwTable);

            // Both properties are set together, so neither is left holding a list from a different
            // call.
            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }
       
        
    }

    
}
