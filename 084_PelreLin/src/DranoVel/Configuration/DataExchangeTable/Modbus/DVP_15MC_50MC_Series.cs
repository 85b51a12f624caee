/*
 * Describes the 15MC/50MC Modbus slave type. Its register names carry a percent prefix, such as
 * %IX or %MW, instead of a single letter. Identity properties return fixed values, and
 * SetSlaveDeviceModbusAddress fills the read and write tables. Every range here ends with the
 * extra arguments true, 0 and 7, which the single-letter DVP tables do not pass.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    public class DVP_15MC_50MC_Series : ISlaveDevice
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
                // GetType().Name returns the runtime class name, so a subclass would report its
                // own name rather than this one.
                return this.GetType().Name;
            }
        }

        public string DisplayName
        {
            get
            {
                // The template key is shared with the other DVP classes; only the inserted
                // "15MC/50MC" label differs.
                return string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE"),"15MC/50MC");
            }
        }

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode
        {
            get { return RemoteDevTypeCode.DVP_MC_SERIES; }
        }
        #endregion

        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTable = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTable = new List<RegisterUnit>();

            // Bit ranges here are 0x80 (128) long and word ranges 0x40 (64). %IX starts at 0x6000
            // and %IW at 0x8000, while %QX and %QW both start at 0xA000.
            RegisterUnit xTable = RegisterUnit.NewRegisterUnit("%IX", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, true, 0x0000, 0x6000, 0x80, true, 0, 7);
            RegisterUnit yTable = RegisterUnit.NewRegisterUnit("%QX", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, true, 0x0000, 0xA000, 0x80, true, 0, 7);
            RegisterUnit xwTable = RegisterUnit.NewRegisterUnit("%IW", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0x8000, 0x40, true, 0, 7);
            RegisterUnit ywTable = RegisterUnit.NewRegisterUnit("%QW", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xA000, 0x40, true, 0, 7);
            // %MX is the widest single range: 0x20000 (131072) bits from 0x10000000.
            RegisterUnit mTable = RegisterUnit.NewRegisterUnit("%MX", PelreLin.DranoVel.Product.DDF.Parser.Type.BIT, InputBase.DECIMAL, true, 0x0000, 0x10000000, 0x20000, true, 0, 7);
            // The list of AddressInfo segments takes the place of the single start, memory start
            // and length numbers. Words 0 to 0x7FFF map from 0x0, and words 0x8000 to 0xFFFF map
            // from 0x20008000, for 0x10000 (65536) words in all. The second DeviceStart equals the
            // first DeviceStart plus AddressLength, so the device numbers run without a gap.
            RegisterUnit mwTable = RegisterUnit.NewRegisterUnit("%MW", PelreLin.DranoVel.Product.DDF.Parser.Type.WORD, InputBase.DECIMAL, false,
                          new List<RegisterUnit.AddressInfo>()
                          {
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x0,
                                 HexMemoryStart = 0x0,
                                 AddressLength = 0x8000
                             },
                             new RegisterUnit.AddressInfo(null)
                             {
                                 DeviceStart = 0x8000,
                                 HexMemoryStart = 0x20008000,
                                 AddressLength = 0x8000
                             }
                          }, true, 0, 7);

            readRemoteRegTable.Add(xTable);
            readRemoteRegTable.Add(yTable);
            readRemoteRegTable.Add(xwTable);
            readRemoteRegTable.Add(ywTable);
            readRemoteRegTable.Add(mTable);
            readRemoteRegTable.Add(mwTable);

            // The write table drops %IX and %IW and keeps the other four ranges in read-list
            // order.
            writeRemoteRegTable.Add(yTable);
            writeRemoteRegTable.Add(ywTable);
            writeRemoteRegTable.Add(mTable);
            writeRemoteRegTable.Add(mwTable);

            ReadRemoteRegTableList = readRemoteRegTable;
            WriteRemoteRegTableList = writeRemoteRegTable;
        }
    }
}
