/*
 * Describes a Modbus slave device whose display name covers the ES2, EX2, SA2 and SX2 models plus
 * a VFD entry. It reports fixed product and remote type codes and builds its register tables on
 * demand. SetSlaveDeviceModbusAddress must run before the two list properties are used, because
 * they start out null.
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

    public class DVP_ES2_EX2_SA2_SX2_Series : ISlaveDevice
    {
        public ProductClassCode SlaveProductClass => ProductClassCode.DVP_SERIES;

        /// <summary>
        /// GetType().Name returns the runtime class name, so a derived class gets its own key.
        /// </summary>
        public String KeyID => this.GetType().Name;

        public String DisplayName => string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE"), "ES2/EX2/SA2/SX2") + " & VFD " + UIFrameworkManager.LanguageManager.GetString("COM_BUILD_IN_PLC");

        public List<RegisterUnit> ReadRemoteRegTableList { get; set; }
        public List<RegisterUnit> WriteRemoteRegTableList { get; set; }

        public RemoteDevTypeCode RemoteDeviceTypeCode => RemoteDevTypeCode.DVP_ES2_EX2_SA2_SX2;

        public DVP_ES2_EX2_SA2_SX2_Series()
        {
        }

        public void SetSlaveDeviceModbusAddress()
        {
            List<RegisterUnit> readRemoteRegTableList = new List<RegisterUnit>();
            List<RegisterUnit> writeRemoteRegTableList = new List<RegisterUnit>();

            // X and Y take octal input and 0x100, or 256, devices each.
            RegisterUnit x0 = RegisterUnit.NewRegisterUnit("X", Type.BIT, InputBase.OCTAL, false, 0x0000, 0x400, 0x100);
            RegisterUnit y0 = RegisterUnit.NewRegisterUnit("Y", Type.BIT, InputBase.OCTAL, false, 0x0000, 0x500, 0x100);
            // M's second segment starts at device 0x0600, right where the first ends, and 0x600
            // plus 0xA00 gives 0x1000 devices numbered without a gap.
            RegisterUnit m0 = RegisterUnit.NewRegisterUnit("M", Type.BIT, InputBase.DECIMAL, false, new List<RegisterUnit.AddressInfo> {
                new RegisterUnit.AddressInfo(null){
                    DeviceStart = 0x0000,
                    HexMemoryStart = 0x800,
                    AddressLength = 0x600,
                },
                new RegisterUnit.AddressInfo(null) {
                    DeviceStart = 0x0600,
                    HexMemoryStart = 0xB000,
                    AddressLength = 0xA00
                }
            });
            // D likewise continues at 0x1000: 0x1000 plus 0x1710 is 0x2710, which is 10000
            // devices.
            RegisterUnit d0 = RegisterUnit.NewRegisterUnit("D", Type.WORD, InputBase.DECIMAL, false, new List<RegisterUnit.AddressInfo> {
                new RegisterUnit.AddressInfo(null){
                    DeviceStart = 0x0000,
                    HexMemoryStart = 0x1000,
                    AddressLength = 0x1000,
                },
                new RegisterUnit.AddressInfo(null) {
                    DeviceStart = 0x1000,
                    HexMemoryStart = 0x9000,
                    AddressLength = 0x1710
                }
            });

            readRemoteRegTableList.Add(x0);
            readRemoteRegTableList.Add(y0);
            readRemoteRegTableList.Add(m0);
            readRemoteRegTableList.Add(d0);

            // Only Y, M and D are added for writing; X appears only in the read list.
            writeRemoteRegTableList.Add(y0);
            writeRemoteRegTableList.Add(m0);
            writeRemoteRegTableList.Add(d0);

            ReadRemoteRegTableList = readRemoteRegTableList;
            WriteRemoteRegTableList = writeRemoteRegTableList;
        }
    }
}
