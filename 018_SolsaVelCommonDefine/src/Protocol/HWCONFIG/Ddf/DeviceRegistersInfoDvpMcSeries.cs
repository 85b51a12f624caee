/*
 * Builds one shared register map for DeviceType.DVP_MC_Series and exposes it through a static
 * property. The static constructor fills a dictionary keyed by RegisterType. Each RegisterInfo in
 * it gives the register class, the data type, the unit, the allowed transfer quantity, read and
 * write flags and one or more address intervals. The constructor then hands the dictionary to the
 * DeviceRegistersInfo base constructor. C# runs a static constructor before the first access to a
 * static member, so code that reads Info_DVP_MC_Series gets the filled map.
 */
using System.Collections.Generic;

using SolsaVel.Define.Enum;


namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// Protocol Registers Definition for DVP-Multi-Motion Controller Series (MC Series)
    /// </summary>
    /// <remarks>
    /// Define base on doc:
    ///     EC_Series_Modbus_RTU_Detail_table(ac1734313Ed02_20191122_111147).pdf.
    ///     EC5_Series_Modbus_RTU_Detail_table(ac1734314Ed02_20191122_111112).pdf.
    ///
    /// Refer to doc chap 6.2: Register Addresses of DVP-M Series
    /// </remarks>
    internal class DeviceRegistersInfoDvpMcSeries : DeviceRegistersInfo
    {
        /// <summary>
        /// Builds six entries. Bit areas allow a quantity of 0x0000 to 0x0100 (0 to 256) per
        /// transfer, and word areas allow 0x0000 to 0x0064 (0 to 100). In every AddressInfo the
        /// third argument runs from 0 to 7 in the bit areas and stays 0 in the word areas. Input
        /// areas are readable but not writable, while output and memory areas are both readable and
        /// writable.
        /// </summary>
        static DeviceRegistersInfoDvpMcSeries()
        {
            // Some types reuse address values and are told apart only by their RegisterType key.
            // IEC_Output_Bit spans 0xA000–0xA3FF, and IEC_Output_Word starts at the same 0xA000
            // and ends at 0xA03F, so a lookup has to go by type, not by address alone. Each word
            // input and output area covers 0x003F + 1 = 64 addresses. IEC_Memory_Word has two
            // intervals whose second AddressInfo argument keeps counting across the gap,
            // 0x0000–0x7FFF and then 0x8000–0xFFFF, giving 0x10000 = 65536 words.
            Dictionary<RegisterType, RegisterInfo> registersInfo = new Dictionary<RegisterType, RegisterInfo>
            {
                {
                    RegisterType.IEC_Input_Bit,
                    new RegisterInfo(
                        RegisterType.IEC_Input_Bit,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.NONE,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0100),
                        isReadable: true,
                        isWritable: false,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x6000, 0x00, 0),
                                                to:   new AddressInfo(0x63FF, 0x7F, 7))
                        })
                },
                {
                    RegisterType.IEC_Output_Bit,
                    new RegisterInfo(
                        RegisterType.IEC_Output_Bit,
                        regClass: RegisterClass.Register,
                        dataType: DataType.NONE,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0100),
                        isReadable: true,
                        isWritable: true,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xA000, 0x00, 0),
                                                to:   new AddressInfo(0xA3FF, 0x7F, 7))
                        })
                },
                {
                    RegisterType.IEC_Input_Word,
                    new RegisterInfo(
                        RegisterType.IEC_Input_Word,
                        regClass: RegisterClass.Register,
                        dataType: DataType.NONE,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: false,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x8000, 0x00, 0),
                                                to:   new AddressInfo(0x803F, 0x3F, 0))
                        })
                },
                {
                    RegisterType.IEC_Output_Word,
                    new RegisterInfo(
                        RegisterType.IEC_Output_Word,
                        regClass: RegisterClass.Register,
                        dataType: DataType.NONE,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xA000, 0x00, 0),
                                                to:   new AddressInfo(0xA03F, 0x3F, 0))
                        })
                },
                {
                    RegisterType.IEC_Memory_Bit,
                    new RegisterInfo(
                        RegisterType.IEC_Memory_Bit,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.NONE,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0100),
                        isReadable: true,
                        isWritable: true,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x10000000, 0x00000, 0),
                                                to:   new AddressInfo(0x100FFFFF, 0x1FFFF, 7))
                        })
                },
                {
                    RegisterType.IEC_Memory_Word,
                    new RegisterInfo(
                        RegisterType.IEC_Memory_Word,
                        regClass: RegisterClass.Register,
                        dataType: DataType.NONE,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x00000000, 0x0000, 0),
                                                to:   new AddressInfo(0x00007FFF, 0x7FFF, 0)),
                            new AddressInterval(from: new AddressInfo(0x20008000, 0x8000, 0),
                                                to:   new AddressInfo(0x2000FFFF, 0xFFFF, 0))
                        })
                }
            };
            // The map is created once here and stored in a getter-only property, so every read of
            // the property returns this same instance.
            Info_DVP_MC_Series = new DeviceRegistersInfoDvpMcSeries(deviceType: DeviceType.DVP_MC_Series, registersInfo);
        }

        /// <summary>
        /// Passes the device type and the map straight to DeviceRegistersInfo and adds no state of
        /// its own, so a map for this series could also be built from another dictionary.
        /// </summary>
        public DeviceRegistersInfoDvpMcSeries(DeviceType deviceType,
                                                     IReadOnlyDictionary<RegisterType, RegisterInfo> registersInfo)
            : base(deviceType, registersInfo) { }

        /// <summary>
        /// Has no setter, so only the static constructor can assign it.
        /// </summary>
        public static DeviceRegistersInfoDvpMcSeries Info_DVP_MC_Series { get; }
    }
}
