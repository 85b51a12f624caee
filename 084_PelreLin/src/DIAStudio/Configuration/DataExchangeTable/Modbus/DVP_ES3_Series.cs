/*
 * Describes the ES3 model as a Modbus slave device. Fixed properties give its product class, key,
 * display name and remote type code. SetSlaveDeviceModbusAddress fills the read and write register
 * tables, which stay null until it is called.
 */
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus
{
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DIAStudio.UIFramework;
    using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

    public class DVP_ES3_Series : ISlaveDevice
    {
        public ProductClassCode SlaveProductClass => ProductClassCode.DVP_SERIES;

        public String KeyID => this.GetType().Name;

        public String DisplayName => string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE"), "ES3");

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode => RemoteDevTypeCode.ASDAM;

        public DVP_ES3_Series()
        {
        }

        /// <summary>
        /// Each call builds new lists and assigns both properties only after they are filled.
        /// </summary>
        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTableList = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTableList = new List<RegisterUnit>();

            // X and Y take octal input; each has 0x100, or 256, devices.
            RegisterUnit x0 = RegisterUnit.NewRegisterUnit("X", Type.BIT, InputBase.OCTAL, false, 0x0000, 0x6000, 0x100);
            RegisterUnit y0 = RegisterUnit.NewRegisterUnit("Y", Type.BIT, InputBase.OCTAL, false, 0x0000, 0xA000, 0x100);
            // Every unit here uses the three-number overload rather than a segment list; M spans
            // 0x2000 (8192) devices and D 0x7530 (30000).
            RegisterUnit m0 = RegisterUnit.NewRegisterUnit("M", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x2000);
            RegisterUnit d0 = RegisterUnit.NewRegisterUnit("D", Type.WORD, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x7530);
            RegisterUnit s = RegisterUnit.NewRegisterUnit("S", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x5000, 0x800);
            // T and C each get a bit unit and a word unit over the same memory start and 0x200
            // (512) devices.
            RegisterUnit t0 = RegisterUnit.NewRegisterUnit("T", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xE000, 0x200);
            RegisterUnit t1 = RegisterUnit.NewRegisterUnit("T", Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xE000, 0x200);
            RegisterUnit c0 = RegisterUnit.NewRegisterUnit("C", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xF000, 0x200);
            RegisterUnit c1 = RegisterUnit.NewRegisterUnit("C", Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xF000, 0x200);

            // All nine units go into the read list.
            readRemoteRegTableList.Add(x0);
            readRemoteRegTableList.Add(y0);
            readRemoteRegTableList.Add(m0);
            readRemoteRegTableList.Add(d0);
            readRemoteRegTableList.Add(s);
            readRemoteRegTableList.Add(t0);
            readRemoteRegTableList.Add(t1);
            readRemoteRegTableList.Add(c0);
            readRemoteRegTableList.Add(c1);

            // The write list drops only x0, keeping the other eight in the same order.
            writeRemoteRegTableList.Add(y0);
            writeRemoteRegTableList.Add(m0);
            writeRemoteRegTableList.Add(d0);
            writeRemoteRegTableList.Add(s);
            writeRemoteRegTableList.Add(t0);
            writeRemoteRegTableList.Add(t1);
            writeRemoteRegTableList.Add(c0);
            writeRemoteRegTableList.Add(c1);

            ReadRemoteRegTableList = readRemoteRegTableList;
            WriteRemoteRegTableList = writeRemoteRegTableList;
        }
    }
}
