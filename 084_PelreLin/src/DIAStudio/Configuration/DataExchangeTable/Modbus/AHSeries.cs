/*
 * Describes one Modbus slave device, an AH series controller, for the data exchange table.
 * Read-only properties give its product class, key, localized display name and remote device type
 * code. SetSlaveDeviceModbusAddress builds the register tables: it creates one RegisterUnit per
 * device name and data type, some with two address segments, and puts them into a read list and a
 * write list. It then publishes both lists through the two list properties, which stay null until
 * it has run, since the constructor sets nothing.
 */
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable.Modbus
{
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus;

    public class AHSeries : ISlaveDevice
    {
        public ProductClassCode SlaveProductClass => ProductClassCode.DVP_SERIES;

        /// <summary>
        /// nameof is fixed at compile time, so the key stays "AHSeries" even for a derived type,
        /// unlike GetType().Name.
        /// </summary>
        public String KeyID => nameof(AHSeries);

        /// <summary>
        /// Evaluated on every read: the localized format string gets "AH" as its argument.
        /// </summary>
        public String DisplayName => string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_SERIES_DEVICE"), "AH");

        /// <summary>
        /// Null until SetSlaveDeviceModbusAddress assigns it; each call replaces it with a new
        /// list.
        /// </summary>
        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode => RemoteDevTypeCode.AH_SERIES;

        public AHSeries()
        {
        }

        /// <summary>
        /// Builds fresh lists on every call and assigns them to the properties only after both are
        /// filled.
        /// </summary>
        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTableList = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTableList = new List<RegisterUnit>();

            // X bits use two segments, device numbers 0x0000 to 0x3FFF in the first and from
            // 0x4000 on in the second, whose length 0xC000 brings the total to 0x10000. x0 and y0
            // are the only units here built with true as the fourth argument.
            RegisterUnit x0 = RegisterUnit.NewRegisterUnit("X", Type.BIT, InputBase.DECIMAL, true, new List<RegisterUnit.AddressInfo> {
                new RegisterUnit.AddressInfo(null){
                    DeviceStart = 0x0000,
                    HexMemoryStart = 0x6000,
                    AddressLength = 0x4000
                },
                new RegisterUnit.AddressInfo(null) {
                    DeviceStart = 0x4000,
                    HexMemoryStart = 0xA000A000,
                    AddressLength = 0xC000
                }
            });
            // The word view of X is split at 0x0400, and 0x400 plus 0xC00 gives 0x1000 devices, a
            // sixteenth of the bit range.
            RegisterUnit x1 = RegisterUnit.NewRegisterUnit("X", Type.WORD, InputBase.DECIMAL, false, new List<RegisterUnit.AddressInfo> {
                new RegisterUnit.AddressInfo(null){
                    DeviceStart = 0x0000,
                    HexMemoryStart = 0x8000,
                    AddressLength = 0x0400
                },
                new RegisterUnit.AddressInfo(null) {
                    DeviceStart = 0x0400,
                    HexMemoryStart = 0xA1008400,
                    AddressLength = 0xC00
                }
            });
            // Y repeats the X bit layout with its own memory starts: 0x4000 plus 0xC000 devices.
            RegisterUnit y0 = RegisterUnit.NewRegisterUnit("Y", Type.BIT, InputBase.DECIMAL, true, new List<RegisterUnit.AddressInfo> {
                new RegisterUnit.AddressInfo(null){
                    DeviceStart = 0x0000,
                    HexMemoryStart = 0xA000,
                    AddressLength = 0x4000
                },
                new RegisterUnit.AddressInfo(null) {
                    DeviceStart = 0x4000,
                    HexMemoryStart = 0xB000E000,
                    AddressLength = 0xC000
                }
            });
            // Y words are split at 0x0400 like X words, again 0x1000 devices in total.
            RegisterUnit y1 = RegisterUnit.NewRegisterUnit("Y", Type.WORD, InputBase.DECIMAL, false, new List<RegisterUnit.AddressInfo> {
                new RegisterUnit.AddressInfo(null){
                    DeviceStart = 0x0000,
                    HexMemoryStart = 0xA000,
                    AddressLength = 0x0400
                },
                new RegisterUnit.AddressInfo(null) {
                    DeviceStart = 0x0400,
                    HexMemoryStart = 0xB100A400,
                    AddressLength = 0xC00
                }
            });
            // M, SM and SR use the overload that takes three numbers instead of a segment list.
            RegisterUnit m0 = RegisterUnit.NewRegisterUnit("M", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x0000, 0x2000);
            RegisterUnit sm0 = RegisterUnit.NewRegisterUnit("SM", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x4000, 0x1000);
            RegisterUnit sr0 = RegisterUnit.NewRegisterUnit("SR", Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xC000, 0x1000);
            // D is split at 0x8000. The second segment adds 0x8000, giving 0x10000 devices in
            // total, the full 16-bit device number range.
            RegisterUnit d0 = RegisterUnit.NewRegisterUnit("D", Type.WORD, InputBase.DECIMAL, false, new List<RegisterUnit.AddressInfo> {
                new RegisterUnit.AddressInfo(null){
                    DeviceStart = 0x0000,
                    HexMemoryStart = 0x0000,
                    AddressLength = 0x8000
                },
                new RegisterUnit.AddressInfo(null) {
                    DeviceStart = 0x8000,
                    HexMemoryStart = 0x20008000,
                    AddressLength = 0x8000
                }
            });
            RegisterUnit s = RegisterUnit.NewRegisterUnit("S", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0x5000, 0x800);
            // The timer bit and word units share the memory start 0xE000 and length 0x800, so both
            // views cover 2048 devices.
            RegisterUnit t0 = RegisterUnit.NewRegisterUnit("T", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xE000, 0x800);
            RegisterUnit t1 = RegisterUnit.NewRegisterUnit("T", Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xE000, 0x800);
            // C follows the same pattern as T, at 0xF000.
            RegisterUnit c0 = RegisterUnit.NewRegisterUnit("C", Type.BIT, InputBase.DECIMAL, false, 0x0000, 0xF000, 0x800);
            RegisterUnit c1 = RegisterUnit.NewRegisterUnit("C", Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xF000, 0x800);
            // E has 0x20, that is 32, devices.
            RegisterUnit e_1 = RegisterUnit.NewRegisterUnit("E", Type.WORD, InputBase.DECIMAL, false, 0x0000, 0xFE00, 0x20);

            // All 14 units go into the read list, in declaration order.
            readRemoteRegTableList.Add(x0);
            readRemoteRegTableList.Add(x1);
            readRemoteRegTableList.Add(y0);
            readRemoteRegTableList.Add(y1);
            readRemoteRegTableList.Add(m0);
            readRemoteRegTableList.Add(sm0);
            readRemoteRegTableList.Add(sr0);
            readRemoteRegTableList.Add(d0);
            readRemoteRegTableList.Add(s);
            readRemoteRegTableList.Add(t0);
            readRemoteRegTableList.Add(t1);
            readRemoteRegTableList.Add(c0);
            readRemoteRegTableList.Add(c1);
            readRemoteRegTableList.Add(e_1);

            // The write list holds every unit except x0 and x1, in the same order, so X appears
            // only in the read list.
            writeRemoteRegTableList.Add(y0);
            writeRemoteRegTableList.Add(y1);
            writeRemoteRegTableList.Add(m0);
            writeRemoteRegTableList.Add(sm0);
            writeRemoteRegTableList.Add(sr0);
            writeRemoteRegTableList.Add(d0);
            writeRemoteRegTableList.Add(s);
            writeRemoteRegTableList.Add(t0);
            writeRemoteRegTableList.Add(t1);
            writeRemoteRegTableList.Add(c0);
            writeRemoteRegTableList.Add(c1);
            writeRemoteRegTableList.Add(e_1);

            ReadRemoteRegTableList = readRemoteRegTableList;
            WriteRemoteRegTableList = writeRemoteRegTableList;
        }
    }
}
