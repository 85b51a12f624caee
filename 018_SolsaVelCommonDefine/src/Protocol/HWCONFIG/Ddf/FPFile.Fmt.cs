/*
 * Builds fixed register tables for three controller families and publishes each as a static,
 * get-only instance. The static constructor fills one dictionary per family, keyed by register
 * type. Each RegisterInfo entry carries a register class, data type, unit, a Quantity, two flags
 * and one or more address intervals. The constructor then wraps the dictionary through the public
 * constructor, which hands everything to DeviceRegistersInfo. The runtime runs the static
 * constructor once, before the first access to any Info_ property, so callers never see a partly
 * filled table.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    #region internal class DeviceRegistersInfoGeneral : DeviceRegistersInfo
    /// <summary>
    /// Adds no behaviour beyond its base: it holds only the three prebuilt tables and a
    /// pass-through constructor. To support another family, add another brace block in the static
    /// constructor and a matching get-only static property.
    /// </summary>
    internal class DeviceRegistersInfoGeneral : DeviceRegistersInfo
    {
        /// <summary>
        /// Each family sits in its own brace block, so the locals ty and re can be declared again
        /// by the same names. Entries are stored with the indexer, so listing a register type twice
        /// keeps the last entry instead of throwing as Dictionary.Add would. If any constructor
        /// called here throws, the type fails to initialise and later uses of the class raise
        /// TypeInitializationException.
        /// </summary>
        static DeviceRegistersInfoGeneral()
        {
            #region 1.1 AS SERIES
            {
                var ty = SolsaVel.Define.Enum.DeviceType.AS_Series;
                var re = new Dictionary<SolsaVel.Define.Enum.RegisterType, RegisterInfo>();
                // The start and end AddressInfo values work out by simple arithmetic. The first
                // values run from 0x6000 to 0x63FF, which is 1024 positions. That equals 0x40
                // second values (0 to 0x3F) times 16 third values (0 to 15). X_Coil and the other
                // AS bit entries use 0x0100 (256) as the Quantity's second argument.
                re[SolsaVel.Define.Enum.RegisterType.X_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.X_Coil, Enum.RegisterClass.Coil, Enum.DataType.X, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), true, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x6000, 0x000, 0), new AddressInfo(0x63FF, 0x03F, 15)) });
                // Covers the same 64 second values, 0 to 0x3F, as X_Coil above, but the third
                // value stays 0 at both ends. The word entries here mostly use 0x0064 (100) as the
                // Quantity's second argument.
                re[SolsaVel.Define.Enum.RegisterType.X_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.X_Register, Enum.RegisterClass.Register, Enum.DataType.X, Enum.DataUnit.Word, new Quantity(0x0000, 0x0064), true, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x8000, 0x0000, 0), new AddressInfo(0x803F, 0x003F, 0)) });
                // Y_Coil and Y_Register below both start at first value 0xA000. They are separate
                // dictionary keys, so the shared start causes no clash in this table.
                re[SolsaVel.Define.Enum.RegisterType.Y_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.Y_Coil, Enum.RegisterClass.Coil, Enum.DataType.Y, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xA000, 0x0000, 0), new AddressInfo(0xA3FF, 0x003F, 15)) });
                re[SolsaVel.Define.Enum.RegisterType.Y_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.Y_Register, Enum.RegisterClass.Register, Enum.DataType.Y, Enum.DataUnit.Word, new Quantity(0x0000, 0x0064), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xA000, 0x0000, 0), new AddressInfo(0xA03F, 0x003F, 0)) });
                // Starts at first value 0x0000, as D_Register does further down. Lookup is by
                // register type, so the two do not collide.
                re[SolsaVel.Define.Enum.RegisterType.M_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.M_Coil, Enum.RegisterClass.Coil, Enum.DataType.M, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x0000, 0x0000, 0), new AddressInfo(0x1FFF, 0x1FFF, 0)) });
                // SM_Coil and SR_Register pass false for both flags in this family. The AH table
                // passes true, true for the same types, so flags cannot be assumed equal across
                // families.
                re[SolsaVel.Define.Enum.RegisterType.SM_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.SM_Coil, Enum.RegisterClass.Coil, Enum.DataType.SM, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), false, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x4000, 0x0000, 0), new AddressInfo(0x4FFF, 0x0FFF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.SR_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.SR_Register, Enum.RegisterClass.Register, Enum.DataType.SR, Enum.DataUnit.Word, new Quantity(0x0000, 0x0064), false, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xC000, 0x0000, 0), new AddressInfo(0xC7FF, 0x07FF, 0)) });
                // The first and second values stay equal across the whole interval, 0x0000 to
                // 0x752F. No base offset is added here.
                re[SolsaVel.Define.Enum.RegisterType.D_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.D_Register, Enum.RegisterClass.Register, Enum.DataType.D, Enum.DataUnit.Word, new Quantity(0x0000, 0x0064), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x0000, 0x0000, 0), new AddressInfo(0x752F, 0x752F, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.S_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.S_Coil, Enum.RegisterClass.Coil, Enum.DataType.S, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x5000, 0x0000, 0), new AddressInfo(0x57FF, 0x07FF, 0)) });
                // T_Coil and T_Register carry identical intervals (0xE000 to 0xE1FF, second values
                // 0 to 0x1FF). C_Coil and C_Register likewise share 0xF000 to 0xF1FF.
                re[SolsaVel.Define.Enum.RegisterType.T_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.T_Coil, Enum.RegisterClass.Coil, Enum.DataType.T, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xE000, 0x0000, 0), new AddressInfo(0xE1FF, 0x01FF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.T_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.T_Register, Enum.RegisterClass.Register, Enum.DataType.T, Enum.DataUnit.Word, new Quantity(0x0000, 0x0064), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xE000, 0x0000, 0), new AddressInfo(0xE1FF, 0x01FF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.C_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.C_Coil, Enum.RegisterClass.Coil, Enum.DataType.C, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xF000, 0x0000, 0), new AddressInfo(0xF1FF, 0x01FF, 0)) });
                // C_Register uses 0x0100 (256) as the Quantity's second argument. The other AS
                // word entries use 0x0064 (100).
                re[SolsaVel.Define.Enum.RegisterType.C_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.C_Register, Enum.RegisterClass.Register, Enum.DataType.C, Enum.DataUnit.Word, new Quantity(0x0000, 0x0100), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xF000, 0x0000, 0), new AddressInfo(0xF1FF, 0x01FF, 0)) });
                // The HC pair appears only in the AS table. HC_Register's Quantity uses 0x0032
                // (50).
                re[SolsaVel.Define.Enum.RegisterType.HC_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.HC_Coil, Enum.RegisterClass.Coil, Enum.DataType.HC, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0100), false, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xFC00, 0x0000, 0), new AddressInfo(0xFCFF, 0x00FF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.HC_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.HC_Register, Enum.RegisterClass.Register, Enum.DataType.HC, Enum.DataUnit.Word, new Quantity(0x0000, 0x0032), false, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xFC00, 0x0000, 0), new AddressInfo(0xFCFF, 0x00FF, 0)) });
                // The only entry that takes Quantity.NotForDataExchange instead of a numeric pair.
                // Its interval covers ten second values, 0 to 9.
                re[SolsaVel.Define.Enum.RegisterType.E_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.E_Register, Enum.RegisterClass.Register, Enum.DataType.E, Enum.DataUnit.Word, Quantity.NotForDataExchange, false, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xFE00, 0x0000, 0), new AddressInfo(0xFE09, 0x0009, 0)) });
                // A get-only static auto-property can be assigned only inside this static
                // constructor.
                Info_AS_Series = new DeviceRegistersInfoGeneral(ty, re);
            }
            #endregion
            #region 1.2  AH General Series
            {
                var ty = SolsaVel.Define.Enum.DeviceType.AH_Series;
                var re = new Dictionary<SolsaVel.Define.Enum.RegisterType, RegisterInfo>();
                // The first interval spans 0x6000 to 0x9FFF, which is 16384 positions, or 0x400
                // second values times 16 third values. The second interval picks up at second
                // value 0x0400, right after the first ends at 0x03FF, and runs to 0x0FFF. Its
                // first values use underscore-separated literals wider than 16 bits; 0xA000_A000
                // also exceeds int.MaxValue.
                re[SolsaVel.Define.Enum.RegisterType.X_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.X_Coil, Enum.RegisterClass.Coil, Enum.DataType.X, Enum.DataUnit.Bit, new Quantity(0x0000, 0x1900), true, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x6000, 0x0000, 0), new AddressInfo(0x9FFF, 0x03FF, 15)), new AddressInterval(new AddressInfo(0xA000_A000, 0x0400, 0), new AddressInfo(0xA001_5FFF, 0x0FFF, 15)) });
                re[SolsaVel.Define.Enum.RegisterType.X_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.X_Register, Enum.RegisterClass.Register, Enum.DataType.X, Enum.DataUnit.Word, new Quantity(0x0000, 0x0080), true, false, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x8000, 0x0000, 0), new AddressInfo(0x83FF, 0x03FF, 0)), new AddressInterval(new AddressInfo(0xA100_8400, 0x0400, 0), new AddressInfo(0xA100_8FFF, 0x0FFF, 0)) });
                // Follows the same layout as X_Coil. The first interval is 0xA000 to 0xDFFF (0x400
                // second values times 16), then second values continue from 0x0400 to 0x0FFF in a
                // wider range. The Quantity's second argument is 0x0800 (2048).
                re[SolsaVel.Define.Enum.RegisterType.Y_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.Y_Coil, Enum.RegisterClass.Coil, Enum.DataType.Y, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0800), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xA000, 0x0000, 0), new AddressInfo(0xDFFF, 0x03FF, 15)), new AddressInterval(new AddressInfo(0xB000_E000, 0x0400, 0), new AddressInfo(0xB001_9FFF, 0x0FFF, 15)) });
                re[SolsaVel.Define.Enum.RegisterType.Y_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.Y_Register, Enum.RegisterClass.Register, Enum.DataType.Y, Enum.DataUnit.Word, new Quantity(0x0000, 0x0080), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xA000, 0x0000, 0), new AddressInfo(0xA3FF, 0x03FF, 0)), new AddressInterval(new AddressInfo(0xB100_A400, 0x0400, 0), new AddressInfo(0xB100_AFFF, 0x0FFF, 0)) });
                // M_Coil and X_Coil use 0x1900 (6400) as the Quantity's second argument. The other
                // AH bit entries use 0x0800 (2048).
                re[SolsaVel.Define.Enum.RegisterType.M_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.M_Coil, Enum.RegisterClass.Coil, Enum.DataType.M, Enum.DataUnit.Bit, new Quantity(0x0000, 0x1900), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x0000, 0x0000, 0), new AddressInfo(0x1FFF, 0x1FFF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.SM_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.SM_Coil, Enum.RegisterClass.Coil, Enum.DataType.SM, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0800), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x4000, 0x0000, 0), new AddressInfo(0x4FFF, 0x0FFF, 0)) });
                // The AH word entries other than X, Y and E registers use 0x0190 (400) as the
                // Quantity's second argument.
                re[SolsaVel.Define.Enum.RegisterType.SR_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.SR_Register, Enum.RegisterClass.Register, Enum.DataType.SR, Enum.DataUnit.Word, new Quantity(0x0000, 0x0190), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xC000, 0x0000, 0), new AddressInfo(0xCFFF, 0x0FFF, 0)) });
                // The second values run 0 to 0x7FFF in the first interval and then 0x8000 to
                // 0x3FFFF in the second. So the second AddressInfo parameter must also accept
                // values above 16 bits.
                re[SolsaVel.Define.Enum.RegisterType.D_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.D_Register, Enum.RegisterClass.Register, Enum.DataType.D, Enum.DataUnit.Word, new Quantity(0x0000, 0x0190), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x0000, 0x0000, 0), new AddressInfo(0x7FFF, 0x7FFF, 0)), new AddressInterval(new AddressInfo(0x2000_8000, 0x8000, 0), new AddressInfo(0x2003_FFFF, 0x3FFFF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.S_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.S_Coil, Enum.RegisterClass.Coil, Enum.DataType.S, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0800), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x5000, 0x0000, 0), new AddressInfo(0x57FF, 0x07FF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.T_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.T_Coil, Enum.RegisterClass.Coil, Enum.DataType.T, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0800), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xE000, 0x0000, 0), new AddressInfo(0xE7FF, 0x07FF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.T_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.T_Register, Enum.RegisterClass.Register, Enum.DataType.T, Enum.DataUnit.Word, new Quantity(0x0000, 0x0190), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xE000, 0x0000, 0), new AddressInfo(0xE7FF, 0x07FF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.C_Coil] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.C_Coil, Enum.RegisterClass.Coil, Enum.DataType.C, Enum.DataUnit.Bit, new Quantity(0x0000, 0x0800), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xF000, 0x0000, 0), new AddressInfo(0xF7FF, 0x07FF, 0)) });
                re[SolsaVel.Define.Enum.RegisterType.C_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.C_Register, Enum.RegisterClass.Register, Enum.DataType.C, Enum.DataUnit.Word, new Quantity(0x0000, 0x0190), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xF000, 0x0000, 0), new AddressInfo(0xF7FF, 0x07FF, 0)) });
                // Unlike the AS table, E_Register here has a numeric Quantity of 0x0020 (32) and
                // true flags. Its interval covers 32 second values, 0 to 0x1F.
                re[SolsaVel.Define.Enum.RegisterType.E_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.E_Register, Enum.RegisterClass.Register, Enum.DataType.E, Enum.DataUnit.Word, new Quantity(0x0000, 0x0020), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0xFE00, 0x0000, 0), new AddressInfo(0xFE1F, 0x001F, 0)) });
                Info_AH_General_Series = new DeviceRegistersInfoGeneral(ty, re);
            }
            #endregion
            #region 1.3 IFD SERIES
            {
                // The IFD table holds a single entry, D_Register. Every other register type is
                // absent from it.
                var ty = SolsaVel.Define.Enum.DeviceType.IFD_Series;
                var re = new Dictionary<SolsaVel.Define.Enum.RegisterType, RegisterInfo>();
                // The first value is 0x1000 plus the second value. For example, second value 0x3E8
                // (1000) gives first value 0x13E8.
                re[SolsaVel.Define.Enum.RegisterType.D_Register] = new RegisterInfo(SolsaVel.Define.Enum.RegisterType.D_Register, Enum.RegisterClass.Register, Enum.DataType.D, Enum.DataUnit.Word, new Quantity(0x0000, 0x0064), true, true, new List<AddressInterval>() { new AddressInterval(new AddressInfo(0x1000, 0x0000, 0), new AddressInfo(0x13E8, 0x03E8, 0)) });
                Info_IFD_Series = new DeviceRegistersInfoGeneral(ty, re);
            }
            #endregion
        }
        #region constructor - public DeviceRegistersInfoGeneral(SolsaVel.Define.Enum.DeviceType deviceType, IReadOnlyDictionary<RegisterType, RegisterInfo> registersInfo)
        /// <summary>
        /// Public so that callers can build tables for other device types. It passes both arguments
        /// straight to the base and does no checks of its own on null or empty input.
        /// </summary>
        public DeviceRegistersInfoGeneral(SolsaVel.Define.Enum.DeviceType deviceType, IReadOnlyDictionary<SolsaVel.Define.Enum.RegisterType, RegisterInfo> registersInfo) : base(deviceType, registersInfo) { }
        #endregion
        #region property
        /// <summary>
        /// All three properties return the same instance on every access, shared by all callers.
        /// Each is set exactly once, in the static constructor.
        /// </summary>
        public static DeviceRegistersInfoGeneral Info_AS_Series { get; }
        public static DeviceRegistersInfoGeneral Info_AH_General_Series { get; }
        public static DeviceRegistersInfoGeneral Info_IFD_Series { get; }
        #endregion
    }
    #endregion
}
