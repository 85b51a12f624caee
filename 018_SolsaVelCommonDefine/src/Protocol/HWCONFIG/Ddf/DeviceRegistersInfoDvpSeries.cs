/*
 * Defines the register maps for three groups of DVP controllers and exposes each one as a static
 * property. The static constructor builds one dictionary per group, keyed by RegisterType, and
 * passes it with a DeviceType to the constructor, which forwards both to DeviceRegistersInfo. Each
 * entry carries the register class, the data type, the unit, the allowed transfer quantity, read
 * and write flags and a list of address intervals. X and Y use
 * RegisterInfoOctalAddressRepresentation, while every other entry uses plain RegisterInfo. C# runs
 * the static constructor before the first access to any of the three properties, so all three maps
 * are filled together.
 */
using System.Collections.Generic;

using SolsaVel.Define.Enum;


namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// Protocol Registers Definition for standard DVP series
    /// </summary>
    /// <remarks>
    /// Define based on:
    ///     DVP_Series_Modbus_RTU_Detail_table_ac1725076Ed03_20191122_090810.pdf.
    ///     and
    ///     20211217_Checklist_for_Protocol_v101_2021_1012.xlsx.
    ///
    /// Refer to doc chap C: Address Table of DVP-PLC Devices. 
    /// </remarks>
    internal class DeviceRegistersInfoDvpSeries : DeviceRegistersInfo
    {
        /// <summary>
        /// The first two tables hold the same four types, X, Y, M and D, and their entries match
        /// except for the upper end of D. All four allow 0x0000 to 0x0064 (0 to 100) per transfer,
        /// and only X is read-only. In an interval the second AddressInfo argument keeps counting
        /// across a gap in the first argument. For M, 0x0800–0x0DFF pairs with 0x0000–0x05FF (1536
        /// bits), and 0xB000–0xB9FF goes on from 0x0600 up to 0x0FFF, so M totals 0x1000 = 4096
        /// bits.
        /// </summary>
        static DeviceRegistersInfoDvpSeries()
        {
            // Registers: DVP_EH3, SV2, SE

            Dictionary<RegisterType, RegisterInfo> registersInfo_DVP_EH3_SV2_SE = new Dictionary<RegisterType, RegisterInfo>
            {
                {
                    RegisterType.X,
                    new RegisterInfoOctalAddressRepresentation(
                        RegisterType.X,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.X,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: false,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0400, 0x00, 0), to: new AddressInfo(0x04FF, 0xFF, 0))
                        })
                },
                {
                    RegisterType.Y,
                    new RegisterInfoOctalAddressRepresentation(
                        RegisterType.Y,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.Y,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0500, 0x00, 0), to: new AddressInfo(0x05FF, 0xFF, 0))
                        })
                },
                {
                    RegisterType.M,
                    new RegisterInfo(
                        RegisterType.M,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.M,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0800, 0x0000, 0), to: new AddressInfo(0x0DFF, 0x05FF, 0)),
                            new AddressInterval(from: new AddressInfo(0xB000, 0x0600, 0), to: new AddressInfo(0xB9FF, 0x0FFF, 0))
                        })
                },
                {
                    RegisterType.D,
                    new RegisterInfo(
                        RegisterType.D,
                        regClass: RegisterClass.Register,
                        dataType: DataType.D,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x1000, 0x0000, 0), to: new AddressInfo(0x1FFF, 0x0FFF, 0)),
                            new AddressInterval(from: new AddressInfo(0x9000, 0x1000, 0), to: new AddressInfo(0xAEDF, 0x2EDF, 0))
                        })
                }
            };

            // Stored under DeviceType.DVP_EH3_SV2_SE. In this table D spans 0x1000–0x1FFF (4096
            // words) and then 0x9000–0xAEDF (0x1EDF + 1 = 7904 words). Its second AddressInfo
            // argument runs on from 0x1000 to 0x2EDF, so D totals 12000 words. X covers
            // 0x0400–0x04FF and Y covers 0x0500–0x05FF, 256 addresses each. Any change to a shared
            // entry here has to be made in the second table as well, because the two dictionaries
            // are built separately.
            Info_DVP_EH3_SV2_SE = new DeviceRegistersInfoDvpSeries(DeviceType.DVP_EH3_SV2_SE,
                                                                   registersInfo_DVP_EH3_SV2_SE);

            // Registers: DVP_ES2, EX2, SA2, SX2

            Dictionary<RegisterType, RegisterInfo> registersInfo_DVP_ES2_EX2_SA2_SX2 = new Dictionary<RegisterType, RegisterInfo>
            {
                {
                    RegisterType.X,
                    new RegisterInfoOctalAddressRepresentation(
                        RegisterType.X,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.X,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: false,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0400, 0x00, 0), to: new AddressInfo(0x04FF, 0xFF, 0))
                        })
                },
                {
                    RegisterType.Y,
                    new RegisterInfoOctalAddressRepresentation(
                        RegisterType.Y,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.Y,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0500, 0x00, 0), to: new AddressInfo(0x05FF, 0xFF, 0))
                        })
                },
                {
                    RegisterType.M,
                    new RegisterInfo(
                        RegisterType.M,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.M,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0800, 0x0000, 0), to: new AddressInfo(0x0DFF, 0x05FF, 0)),
                            new AddressInterval(from: new AddressInfo(0xB000, 0x0600, 0), to: new AddressInfo(0xB9FF, 0x0FFF, 0))
                        })
                },
                {
                    RegisterType.D,
                    new RegisterInfo(
                        RegisterType.D,
                        regClass: RegisterClass.Register,
                        dataType: DataType.D,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(0x0000, 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x1000, 0x0000, 0), to: new AddressInfo(0x1FFF, 0x0FFF, 0)),
                            new AddressInterval(from: new AddressInfo(0x9000, 0x1000, 0), to: new AddressInfo(0xA70F, 0x270F, 0))
                        })
                }
            };

            // Stored under DeviceType.DVP_ES2_EX2, although the table name also lists SA2 and SX2.
            // The table matches the EH3_SV2_SE one except that the second D interval stops at
            // 0xA70F. That gives 0x170F + 1 = 5904 words after the 4096 in 0x1000–0x1FFF, and the
            // second argument ends at 0x270F = 9999. The two dictionaries and their RegisterInfo
            // objects are created separately, so editing one table leaves the other unchanged.
            Info_DVP_ES2_EX2_SA2_SX2 = new DeviceRegistersInfoDvpSeries(DeviceType.DVP_ES2_EX2,
                                                                        registersInfo_DVP_ES2_EX2_SA2_SX2);

            // Registers: DVP_ES3
            Dictionary<RegisterType, RegisterInfo> registersInfos_DVP_ES3 = new Dictionary<RegisterType, RegisterInfo>
            {
                {
                    RegisterType.X,
                    new RegisterInfoOctalAddressRepresentation(
                        RegisterType.X,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.X,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: true,
                        isWritable: false,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x6000, 0x00, 0), to: new AddressInfo(0x60FF, 0xFF, 0))
                        })
                },
                {
                    RegisterType.Y,
                    new RegisterInfoOctalAddressRepresentation(
                        RegisterType.Y,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.Y,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xA000, 0x00, 0), to: new AddressInfo(0xA0FF, 0xFF, 0))
                        })
                },
                {
                    RegisterType.M_Coil,
                    new RegisterInfo(
                        RegisterType.M_Coil,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.M,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0000, 0x0000, 0), to: new AddressInfo(0x1FFF, 0x1FFF, 0))
                        })
                },
                {
                    RegisterType.SM_Coil,
                    new RegisterInfo(
                        RegisterType.SM_Coil,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.SM,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: false,
                        isWritable: false,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x4000, 0x0000, 0), to: new AddressInfo(0x4FFF, 0x0FFF, 0))
                        })
                },
                {
                    RegisterType.SR_Register,
                    new RegisterInfo(
                        RegisterType.SR_Register,
                        regClass: RegisterClass.Register,
                        dataType: DataType.SR,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0064),
                        isReadable: false,
                        isWritable: false,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xC000, 0x0000, 0), to: new AddressInfo(0xC7FF, 0x07FF, 0))
                        })
                },
                {
                    RegisterType.D_Register,
                    new RegisterInfo(
                        RegisterType.D_Register,
                        regClass: RegisterClass.Register,
                        dataType: DataType.D,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x0000, 0x0000, 0), to: new AddressInfo(0x752F, 0x752F, 0))
                        })
                },
                {
                    RegisterType.S_Coil,
                    new RegisterInfo(
                        RegisterType.S_Coil,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.S,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0x5000, 0x0000, 0), to: new AddressInfo(0x57FF, 0x07FF, 0))
                        })
                },
                {
                    RegisterType.T_Coil,
                    new RegisterInfo(
                        RegisterType.T_Coil,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.T,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xE000, 0x0000, 0), to: new AddressInfo(0xE1FF, 0x01FF, 0))
                        })
                },
                {
                    RegisterType.T_Register,
                    new RegisterInfo(
                        RegisterType.T_Register,
                        regClass: RegisterClass.Register,
                        dataType: DataType.T,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xE000, 0x0000, 0), to: new AddressInfo(0xE1FF, 0x01FF, 0))
                        })
                },
                {
                    RegisterType.C_Coil,
                    new RegisterInfo(
                        RegisterType.C_Coil,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.C,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xF000, 0x0000, 0), to: new AddressInfo(0xF1FF, 0x01FF, 0))
                        })
                },
                {
                    RegisterType.C_Register,
                    new RegisterInfo(
                        RegisterType.C_Register,
                        regClass: RegisterClass.Register,
                        dataType: DataType.C,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0064),
                        isReadable: true,
                        isWritable: true,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xF000, 0x0000, 0), to: new AddressInfo(0xF1FF, 0x01FF, 0))
                        })
                },
                {
                    RegisterType.HC_Coil,
                    new RegisterInfo(
                        RegisterType.HC_Coil,
                        regClass: RegisterClass.Coil,
                        dataType: DataType.HC,
                        unit: DataUnit.Bit,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0100),
                        isReadable: false,
                        isWritable: false,
                        addressIntervals: new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xFC00, 0x0000, 0), to: new AddressInfo(0xFCFF, 0x00FF, 0))
                        })
                },
                {
                    RegisterType.HC_Register,
                    new RegisterInfo(
                        RegisterType.HC_Register,
                        regClass: RegisterClass.Register,
                        dataType: DataType.HC,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: new Quantity(minQuantity: 0x0000, maxQuantity: 0x0032),
                        isReadable: false,
                        isWritable: false,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xFC00, 0x0000, 0), to: new AddressInfo(0xFCFF, 0x00FF, 0))
                        })
                },
                {
                    RegisterType.E_Register,
                    new RegisterInfo(
                        RegisterType.E_Register,
                        regClass: RegisterClass.Register,
                        dataType: DataType.E,
                        unit: DataUnit.Word,
                        dataExchangeQuantity: Quantity.NotForDataExchange,
                        isReadable: false,
                        isWritable: false,
                        new List<AddressInterval>
                        {
                            new AddressInterval(from: new AddressInfo(0xFE00, 0x0000, 0), to: new AddressInfo(0xFE09, 0x0009, 0))
                        })
                }
            };

            // The ES3 table is stored under DeviceType.DVP_ES3_Series, although the property
            // is named Info_DVP_ES3_Series. In this table the bit areas allow 0x0100 (256) per
            // transfer and most word areas allow 0x0064 (100), while
            // HC_Register allows 0x0032 (50). SM, SR, HC_Coil, HC_Register and E are marked
            // neither readable nor writable. E additionally uses Quantity.NotForDataExchange and
            // spans only 0xFE00–0xFE09, which is 10 words. Several coil and register pairs share
            // the same address range and differ only in RegisterType, class and unit: T at
            // 0xE000–0xE1FF (512), C at 0xF000–0xF1FF and HC at 0xFC00–0xFCFF (256). M_Coil and
            // D_Register both start at 0x0000, with D covering 0x752F + 1 = 30000 words. X and Y
            // keep the octal representation but move to 0x6000 and 0xA000.
            Info_DVP_ES3_Series = new DeviceRegistersInfoDvpSeries(DeviceType.DVP_ES3_Series,
                                                                   registersInfos_DVP_ES3);
        }

        /// <summary>
        /// Forwards the device type and the map to DeviceRegistersInfo without adding state. The
        /// static constructor calls it once for each of the three groups.
        /// </summary>
        public DeviceRegistersInfoDvpSeries(DeviceType deviceType,
                                            IReadOnlyDictionary<RegisterType, RegisterInfo> registersInfo)
            : base(deviceType, registersInfo) { }

        /// <summary>
        /// Shared map for DeviceType.DVP_EH3_SV2_SE, and it is set only by the static constructor.
        /// Of the first two tables it has the larger D area, at 12000 words.
        /// </summary>
        public static DeviceRegistersInfoDvpSeries Info_DVP_EH3_SV2_SE { get; }

        /// <summary>
        /// Shared map for DeviceType.DVP_ES2_EX2, which has 10000 D words. It is set only
        /// by the static constructor.
        /// </summary>
        public static DeviceRegistersInfoDvpSeries Info_DVP_ES2_EX2_SA2_SX2 { get; }

        /// <summary>
        /// Shared map for DeviceType.DVP_ES3_Series, even though the name mentions only ES3.
        /// It is set only by the static constructor.
        /// </summary>
        public static DeviceRegistersInfoDvpSeries Info_DVP_ES3_Series { get; }
    }
}
