/*
 * Maps device series to their register maps and converts between Modbus wire addresses and the
 * integer.decimal addresses a device shows. A dictionary built once in the type initializer ties
 * each DeviceType to a DeviceRegistersInfo, whose RegistersInfo gives, per RegisterType, the
 * register class, data type and inclusive address intervals. GetRegister and GetSeparateAddress go
 * from a wire address to the device form, and GetTotalAddress goes back; both find the containing
 * interval and scale by that interval's decimal count. Device-type codes are translated between
 * enum, decimal string and an 8-byte form, and the slave's register map picks the Modbus function
 * code for a read or write row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    public static partial class DdfMappingTable
    {

        /// <summary>
        /// Filled once by the static constructor and never changed by the code shown. Indexing it
        /// with a DeviceType that has no entry, such as DeviceType.Empty, throws
        /// KeyNotFoundException, so callers that may see such types check HasSeries first.
        /// </summary>
        public static IDictionary<DeviceType, DeviceRegistersInfo> DevicesRegisterInfo { get; }

        static DdfMappingTable()
        {
            // Several AH device types point at the same map object, so a lookup by any of them
            // gives the same registers, intervals and function-code rules.
            DevicesRegisterInfo = new Dictionary<DeviceType, DeviceRegistersInfo>
            {
                {DeviceType.Standard_ModbusTCP, DeviceRegistersInfoModbus.Info_Standard_ModbusTCP},

                {DeviceType.AS_Series, DeviceRegistersInfoGeneral.Info_AS_Series},
                {DeviceType.AH_Series, DeviceRegistersInfoGeneral.Info_AH_General_Series},
                // The AH5x0 CPUs, as GetDeviceType names them, read the AH map.
                {DeviceType.AHCPU5x0, DeviceRegistersInfoGeneral.Info_AH_General_Series},
                // The other AH CPUs, as their configuration's DeviceType names them, and the AH CPU families a connection's remote takes.
                {DeviceType.AH500, DeviceRegistersInfoGeneral.Info_AH_General_Series},
                {DeviceType.AHCPU5x1, DeviceRegistersInfoGeneral.Info_AH_General_Series},
                {DeviceType.AHCPU560, DeviceRegistersInfoGeneral.Info_AH_General_Series},

                {DeviceType.DVP_EH3_SV2_SE, DeviceRegistersInfoDvpSeries.Info_DVP_EH3_SV2_SE},
                {DeviceType.DVP_ES2_EX2, DeviceRegistersInfoDvpSeries.Info_DVP_ES2_EX2_SA2_SX2},
                {DeviceType.DVP_ES3_Series, DeviceRegistersInfoDvpSeries.Info_DVP_ES3_Series},

                {DeviceType.DVP_MC_Series, DeviceRegistersInfoDvpMcSeries.Info_DVP_MC_Series},
            };
        }

        /// <summary>
        /// Turns a register class into a data unit (Register to Word, Coil to Bit) and defers to
        /// the DataUnit overload, which returns RegisterType.Unknown when the series is absent or
        /// nothing matches.
        /// </summary>
        public static RegisterType GetRegisterType(DeviceType deviceType, RegisterClass register, DataType dataType)
        {
            switch (register)
            {
                case RegisterClass.Register:
                    return GetRegisterType(deviceType, DataUnit.Word, dataType);
                case RegisterClass.Coil:
                    return GetRegisterType(deviceType, DataUnit.Bit, dataType);
            }
            // Any other RegisterClass value ends here; the exception message is the parameter
            // name.
            throw new ArgumentException(nameof(register));
        }

        /// <summary>
        /// Throws KeyNotFoundException rather than returning false when deviceType is not in the
        /// dictionary; callers that guard with HasSeries avoid this.
        /// </summary>
        public static bool HasRegisterTypeUnderSeries(DeviceType deviceType, RegisterType registerType) => DevicesRegisterInfo[deviceType].RegistersInfo.Keys.Any(x => x == registerType);

        public static bool HasSeries(DeviceType deviceType) => DevicesRegisterInfo.ContainsKey(deviceType);

        #region 关于DeviceTypeCode及RegisterType之字符串描述及Byte[]之间的转换

        /// <summary>
        /// Inverse of GetRemoteDeviceTypeByDeviceTypeCode for the seven listed series. Empty gives
        /// "0", and any other type throws, including the AH CPU types that share the AH map in
        /// DevicesRegisterInfo.
        /// </summary>
        public static string GetDeviceTypeCodeByRemoteDeviceType(DeviceType remoteDeviceType)
        {
            switch (remoteDeviceType)
            {
                case DeviceType.AH_Series:
                    return "281474976771822";
                case DeviceType.AS_Series:
                    return "281475010265089";
                case DeviceType.DVP_EH3_SV2_SE:
                    return "281474993491989";
                case DeviceType.DVP_ES2_EX2:
                    return "281474993491978";
                case DeviceType.Standard_ModbusTCP:
                    return "71776121351897087";
                case DeviceType.DVP_MC_Series:
                    return "72057594054705200";
                case DeviceType.DVP_ES3_Series:
                    return "281475010277377";
                case DeviceType.Empty:
                    return "0";
                default:
                    throw new ArgumentException("Unknown DeviceType");
            }
        }

        /// <summary>
        /// The series of a CPU by its code, which is the device type code of its series.
        /// </summary>
        public static DeviceType GetDeviceTypeByCpuCode(string cpuCode) => GetRemoteDeviceTypeByDeviceTypeCode(cpuCode);

        /// <summary>
        /// Unlike the forward mapping, this never throws: "0", null and any unlisted string all
        /// give DeviceType.Empty.
        /// </summary>
        public static DeviceType GetRemoteDeviceTypeByDeviceTypeCode(string deviceTypeCode)
        {
            switch (deviceTypeCode)
            {
                case "281474976771822":
                    return DeviceType.AH_Series;
                case "281475010265089":
                    return DeviceType.AS_Series;
                case "281474993491989":
                    return DeviceType.DVP_EH3_SV2_SE;
                case "281474993491978":
                    return DeviceType.DVP_ES2_EX2;
                case "71776121351897087":
                    return DeviceType.Standard_ModbusTCP;
                case "72057594054705200":
                    return DeviceType.DVP_MC_Series;
                case "281475010277377":
                    return DeviceType.DVP_ES3_Series;

                default:
                    return DeviceType.Empty;
            }
        }

        /// <summary>
        /// Reads the first eight bytes with BitConverter, so the byte order is that of the running
        /// machine, then formats the Int64 as an invariant decimal string and looks it up. An array
        /// shorter than eight bytes throws, and an unmatched value gives DeviceType.Empty.
        /// </summary>
        public static DeviceType GetRemoteDeviceTypeEnumByByteArray(byte[] remoteDeviceTypeArray)
        {
            var t = BitConverter.ToInt64(remoteDeviceTypeArray, 0).ToString(CultureInfo.InvariantCulture);
            return GetRemoteDeviceTypeByDeviceTypeCode(t);
        }

        /// <summary>
        /// Returns a fresh eight-byte array for each listed series; any other type, Empty included,
        /// gets an empty array, which GetRemoteDeviceTypeEnumByByteArray cannot read.
        /// </summary>
        public static byte[] GetRemoteDeviceTypeByteArrayByEnum(DeviceType remoteDeviceTypeArray)
        {
            switch (remoteDeviceTypeArray)
            {
                case DeviceType.Standard_ModbusTCP:
                    return new byte[] { 255, 255, 136, 136, 0, 0, 255, 0 };
                case DeviceType.DVP_ES2_EX2:
                    return new byte[] { 10, 16, 0, 1, 0, 0, 1, 0 };
                case DeviceType.DVP_EH3_SV2_SE:
                    return new byte[] { 21, 16, 0, 1, 0, 0, 1, 0 };
                case DeviceType.AH_Series:
                    return new byte[] { 238, 238, 0, 0, 0, 0, 1, 0 };
                case DeviceType.AS_Series:
                    return new byte[] { 1, 0, 0, 2, 0, 0, 1, 0 };
                case DeviceType.DVP_MC_Series:
                    return new byte[] { 48, 0, 0, 1, 0, 0, 0, 1 };
                case DeviceType.DVP_ES3_Series:
                    return new byte[] { 1, 48, 0, 2, 0, 0, 1, 0 };
                default:
                    return new byte[] { };
            }
        }

        #endregion

        #region 关于modbus地址相关转换问题

        /// <summary>
        /// Looks through the register types of the given class in dictionary order and stops at the
        /// first whose intervals hold the address, so overlapping ranges resolve to the earliest
        /// entry. Returns null when no interval holds it; an unmapped device throws, and so does a
        /// class with no register types, both via GetMapAddressRange.
        /// </summary>
        public static RegisterTypeAddress GetRegister(DeviceType deviceType, RegisterClass register, uint address)
        {
            RegisterTypeAddress resultRegisterInfo = null;
            AddressInterval interval = null;

            var filterByRegisterClass = GetMapAddressRange(deviceType, register);
            foreach (var item in filterByRegisterClass)
            {
                interval = item.Value.Intervals.FirstOrDefault(x => x.Max.ModbusAddress >= address && x.Min.ModbusAddress <= address);
                if (interval != null)
                {
                    uint addressInteger;
                    uint addressDecimalPoint;
                    // The out values are filled from the same interval search; the bool result is
                    // ignored because the interval was just found.
                    GetSeparateAddress(deviceType, item.Key, address, out addressInteger, out addressDecimalPoint);

                    // The decimal part is always below Max.Decimal + 1, which is at most 256, so
                    // Convert.ToByte cannot overflow here.
                    var mapedValue = new AddressInfo(address, addressInteger, Convert.ToByte(addressDecimalPoint));

                    resultRegisterInfo = new RegisterTypeAddress(deviceType, item.Value, mapedValue, interval);

                    break;
                }
            }
            return resultRegisterInfo;
        }

        /// <summary>
        /// Throws ArgumentException when the map lacks the register type, and returns false with
        /// both outputs 0 when the address lies in none of its intervals.
        /// </summary>
        public static bool GetSeparateAddress(DeviceType deviceType, RegisterType registerType, uint modbusAddress, out uint addressInteger, out uint addressDecimalPoint)
        {
            if (!HasRegisterTypeUnderSeries(deviceType, registerType))
            {
                throw new ArgumentException();
            }

            addressInteger = 0;
            addressDecimalPoint = 0;
            var interval = DevicesRegisterInfo[deviceType].RegistersInfo[registerType].Intervals.FirstOrDefault(x => x.Max.ModbusAddress >= modbusAddress && x.Min.ModbusAddress <= modbusAddress);
            if (interval == null)
            {
                return false;
            }

            // Each integer step is taken to hold Max.Decimal + 1 sub-addresses. Example: Min
            // (Modbus 100, 0.0), Max Decimal 15, address 120: decUnit 16, totalStart 0, total 20,
            // giving integer 1 and decimal 4. With Max.Decimal 0, decUnit is 1 and the decimal
            // part is always 0.
            var decUnit = interval.Max.Decimal + 1;
            // Offsets by the interval's own starting position, so an interval starting at 3.2 with
            // decUnit 8 has totalStart 26 and its first Modbus address maps back to 3.2.
            var totalStart = decUnit * interval.Min.Integer + interval.Min.Decimal;
            var total = (int)(modbusAddress - interval.Min.ModbusAddress + totalStart);

            addressInteger = (uint)(total / decUnit);
            addressDecimalPoint = (uint)(total % decUnit);
            return true;
        }

        /// <summary>
        /// Reverse of GetSeparateAddress: throws when the map lacks the register type, and returns
        /// false with modbusAddress 0 when no interval holds the pair.
        /// </summary>
        public static bool GetTotalAddress(DeviceType deviceType, RegisterType registerType, uint addressInteger, uint addressDecimalPoint, out uint modbusAddress)
        {
            if (!HasRegisterTypeUnderSeries(deviceType, registerType))
            {
                throw new ArgumentException();
            }

            modbusAddress = 0;
            var regInfo = DevicesRegisterInfo[deviceType].RegistersInfo[registerType];
            var hasDecimalPoint = regInfo.SupportsDecimalNumber;

            // The bounds are compared field by field, so the decimal must lie within
            // Min.Decimal..Max.Decimal whatever the integer part is, and the first matching
            // interval wins.
            var interval = regInfo.Intervals.FirstOrDefault(x => x.Max.Integer >= addressInteger && x.Min.Integer <= addressInteger && x.Max.Decimal >= addressDecimalPoint && x.Min.Decimal <= addressDecimalPoint);
            if (interval == null)
            {
                return false;
            }

            modbusAddress = GetAddressByIntegerAndDecimal(addressInteger, addressDecimalPoint, interval, hasDecimalPoint);
            return true;
        }

        /// <summary>
        /// Inverts the scaling of GetSeparateAddress on the same interval. Example: Min (Modbus
        /// 100, 0.0), Max Decimal 15, integer 1, decimal 4: 100 + (16 + 4) - 0 = 120.
        /// </summary>
        private static uint GetAddressByIntegerAndDecimal(uint addressInteger, uint addressDecimalPoint, AddressInterval interval, bool supportDecimal)
        {
            var decUnit = interval.Max.Decimal + 1;

            var totalStart = decUnit * interval.Min.Integer + interval.Min.Decimal;


            return (uint)(interval.Min.ModbusAddress + (addressInteger * decUnit + addressDecimalPoint) - totalStart);
        }

        //----------------------------------辅助函数

        public static IEnumerable<KeyValuePair<RegisterType, RegisterInfo>> GetMapAddressRange(DeviceType deviceType, RegisterClass register)
        {
            // Throws KeyNotFoundException for an unmapped device. The result is a lazy query, so
            // each enumeration filters the map again.
            var filterByRegisterClass = DevicesRegisterInfo[deviceType].RegistersInfo.Where(x => x.Value.RegisterClass == register);
            // Where never returns null, so only the empty case matters; it throws when the device
            // defines no register type of this class.
            if (filterByRegisterClass == null || filterByRegisterClass.Count() < 1)
            {
                throw new ArgumentException();
            }
            return filterByRegisterClass;
        }

        /// <summary>
        /// Packs two flags into 0 to 3: bit 1 set when the read type is Six_Digit, bit 0 when the
        /// write type is. Example: read Six_Digit, write any other type gives 2; both Six_Digit
        /// gives 3.
        /// </summary>
        public static byte GetAddressTypeByRemoteDeviceType(RegisterType readRegisterType, RegisterType writeRegisterType)
        {
            var cond0 = readRegisterType != RegisterType.Six_Digit;
            var cond1 = writeRegisterType != RegisterType.Six_Digit;
            var cond2 = readRegisterType == RegisterType.Six_Digit;
            var cond3 = writeRegisterType == RegisterType.Six_Digit;
            if (cond0 && cond1) return 0;
            if (cond0 && cond3) return 1;
            if (cond2 && cond1) return 2;
            if (cond2 && cond3) return 3;

            return 0;
        }
        #endregion

        #region 关于Functioncode的取得问题

        #region GetRegisterType


        /// <summary>
        /// 尽量使用上面的接口
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="dataUnit"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static RegisterType GetRegisterType(DeviceType deviceType, DataUnit dataUnit, DataType dataType)
        {
            // Guards the dictionary indexer below, so an unmapped device gives Unknown instead of
            // throwing.
            if (!HasSeries(deviceType))
            {
                return RegisterType.Unknown;
            }


            // Matches on the unit that the register info reports for function code 1 together with
            // the data type; when several types match, the first in dictionary order is returned.
            var registerTypes = DevicesRegisterInfo[deviceType].RegistersInfo.Where(x => x.Value.GetDataUnitByFunctionCode(1) == dataUnit && x.Value.DataType == dataType).Select(x => x.Key);
            if (registerTypes == null || registerTypes.Count() < 1)
            {
                return RegisterType.Unknown;
            }
            return registerTypes.First();
        }
        #endregion



        /// <summary>
        /// Throws when the slave's map lacks the register type; otherwise the slave's
        /// DeviceRegistersInfo decides the code, with the master type passed through.
        /// </summary>
        public static ushort GetFunctionCode(bool supportsSyncReadWrite, DeviceType masterDeviceType, DeviceType slaveDeviceType, RegisterType remoteRegisterType, DataExchangeInfoRowTypeOptions rowType, uint modbusAddress, uint remoteAddressInteger, uint quantity)
        {
            if (!HasRegisterTypeUnderSeries(slaveDeviceType, remoteRegisterType))
            {
                throw new ArgumentException();
            }

            return (DevicesRegisterInfo[slaveDeviceType].GetFunctionCodeSendToSlave(masterDeviceType, supportsSyncReadWrite, remoteRegisterType, rowType, modbusAddress, remoteAddressInteger, quantity));
        }
        #endregion



        /// <summary>
        /// Function code 0x17 (read/write multiple registers) reads and writes in one request.
        /// </summary>
        public static bool IsSyncReadWriteFunctionCode(ushort functionCode) => functionCode == 0x17;

        /// <summary>
        /// The register map that a CPU with this machine code uses: an AH5x0 CPU has the map of
        /// the AH 5x0 CPUs, every other device the map of its series.
        /// </summary>
        public static DeviceType GetDeviceType(DeviceType deviceType, ushort machineCode) => machineCode.IsAh5x0() ? DeviceType.AHCPU5x0 : deviceType;

        /// <summary>
        /// GetSeparateAddress for the local registers of an AH5x0 CPU; a map that lacks the
        /// register type gives false.
        /// </summary>
        public static bool GetSeparateAddressForAh5x0(DeviceType deviceType, RegisterType registerType, uint modbusAddress, out uint addressInteger, out uint addressDecimalPoint)
        {
            addressInteger = 0;
            addressDecimalPoint = 0;
            // HasSeries is tested first so that HasRegisterTypeUnderSeries does not hit the
            // dictionary indexer with an unmapped type; after both pass, GetSeparateAddress cannot
            // throw on its own check.
            if (!HasSeries(deviceType) || !HasRegisterTypeUnderSeries(deviceType, registerType))
            {
                return false;
            }
            return GetSeparateAddress(deviceType, registerType, modbusAddress, out addressInteger, out addressDecimalPoint);
        }
    }

    /// <summary>
    /// An inclusive range: callers test Min &lt;= address &lt;= Max on ModbusAddress, or on Integer
    /// and Decimal separately.
    /// </summary>
    public class AddressInterval
    {
        public AddressInfo Min { get; }

        public AddressInfo Max { get; }

        public AddressInterval(AddressInfo from, AddressInfo to)
        {
            Min = from;
            Max = to;
        }
    }


    public sealed class Quantity
    {
        /// <summary>
        /// A shared instance whose minimum and maximum are both 0.
        /// </summary>
        public static readonly Quantity NotForDataExchange = new Quantity(0, 0);

        public uint Max { get; }
        public uint Min { get; }


        public Quantity(uint minQuantity, uint maxQuantity)
        {
            Min = minQuantity;
            Max = maxQuantity;
        }
    }


    public sealed class AddressInfo
    {
        /// <summary>
        /// 用于Modbus中的读写指令中实际操作的地址位置
        /// </summary>
        public uint ModbusAddress { get; }

        /// <summary>
        /// 相对于实际为象征性区分的地址
        /// </summary>
        public uint Integer { get; }

        /// <summary>
        /// A byte, so an interval's Max.Decimal + 1 is at most 256 sub-addresses per integer step.
        /// </summary>
        public byte Decimal
        {
            get;
        }

        public AddressInfo(uint address, uint integer, byte dec)
        {
            ModbusAddress = address;
            Integer = integer;
            Decimal = dec;
        }
    }
    // RegisterType>RegInfo>AddrInfo>SeparateAddr

    public sealed class RegisterTypeAddress
    {
        public RegisterInfo RegisterInfo { get; }
        public DeviceType DeviceType { get; }

        public AddressInfo Value { get; }

        public AddressInterval MatchInterval { get; }
        
        public RegisterTypeAddress(DeviceType deviceType, RegisterInfo registerInfo, AddressInfo valueInfo, AddressInterval matchInterval)
        {
            DeviceType = deviceType;
            RegisterInfo = registerInfo;
            Value = valueInfo;
            MatchInterval = matchInterval;
        }

        /// <summary>
        /// Tests the address against every interval of the register info, not just MatchInterval.
        /// </summary>
        public bool IsValueInRange()
        {
            return this.RegisterInfo.Intervals.Any(item => Value.ModbusAddress >= item.Min.ModbusAddress && Value.ModbusAddress <= item.Max.ModbusAddress);
        }

        /// <summary>
        /// Gives the display name of the register type by default, or its abbreviation when
        /// hasDescription is false.
        /// </summary>
        public string GetRegisterType(bool hasDescription = true) => hasDescription ? this.RegisterInfo.Type.GetDisplayName() : RegisterInfo.RegisterNameAbbr;

        public string GetShowAddress() => this.RegisterInfo.GetDeviceAddressDescription(Value.Integer, Value.Decimal, 0);
    }






    /// <summary>
    /// One device's register map; each concrete series supplies the RegistersInfo dictionary, and
    /// the two virtual methods work from it.
    /// </summary>
    public abstract class DeviceRegistersInfo
    {
        public DeviceType DeviceType { get; }
        public IReadOnlyDictionary<RegisterType, RegisterInfo> RegistersInfo { get; }

        public DeviceRegistersInfo(DeviceType deviceType, IReadOnlyDictionary<RegisterType, RegisterInfo> registersInfo)
        {
            DeviceType = deviceType;
            RegistersInfo = registersInfo;
        }

        /// <summary>
        /// Sorts the function code into Coil or Register, then returns the first register type of
        /// that class whose intervals hold the address. Throws for an unlisted code, for a class
        /// with no register types, or for an address outside all intervals.
        /// </summary>
        public virtual RegisterType GetRegisterType(ushort functionCode, uint address, ushort addrType, bool isRead)
        {
            RegisterClass registerClass;
            switch (functionCode)
            {
                case 0x0001:
                case 0x0002:
                case 0x000F:
                case 0x4001:
                case 0x4003:
                case 0x400E:
                    registerClass = RegisterClass.Coil;
                    break;

                case 0x0003:
                case 0x0004:
                case 0x0010:
                case 0x0017:
                case 0x4002:
                case 0x4004:
                case 0x400D:
                    registerClass = RegisterClass.Register;
                    break;
                default:
                    throw new ArgumentException();
            }

            var rangeDefinitions = RegistersInfo.Where(x => x.Value.RegisterClass == registerClass);
            if (rangeDefinitions == null || rangeDefinitions.Count() < 1)
            {
                throw new ArgumentException();
            }

            foreach (var item in rangeDefinitions)
            {
                var left = item.Value.Intervals.FirstOrDefault(x => x.Max.ModbusAddress >= address && x.Min.ModbusAddress <= address);
                if (left != null)
                {
                    return item.Key;
                }
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Picks the Modbus function code for one exchange row. A read uses 0x17 when sync is on,
        /// 0x04 or 0x02 for types the master cannot write, and otherwise 0x03 or 0x01 by class. Any
        /// row type other than Read takes the write path: 0x17 when sync is on, otherwise 0x10 or
        /// 0x0F.
        /// </summary>
        public virtual ushort GetFunctionCodeSendToSlave(DeviceType masterDeviceType, bool isSyncReadWrite, RegisterType remoteRegisterType,
            DataExchangeInfoRowTypeOptions rowType, uint modbusAddress, uint remoteAddressInteger, uint quantity)
        {
            // Fails early with the parameter name, so the indexer below always finds the entry.
            if (!RegistersInfo.ContainsKey(remoteRegisterType))
            {
                throw new ArgumentException(nameof(remoteRegisterType));
            }

            var baseQuantity = 0;

            var checkOne = DeviceType == DeviceType.AH_Series;
            var checkD = DeviceType == DeviceType.DVP_MC_Series;
            var useSyncRWNotSupportAnd = baseQuantity != 0 && ((checkOne || checkD) || quantity > 1600);

            var registerInfo = RegistersInfo[remoteRegisterType];
            var registerClass = registerInfo.RegisterClass;

            switch (rowType)
            {
                case DataExchangeInfoRowTypeOptions.Read:
                    //ReadType

                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Coil && isSyncReadWrite))
                    {
                        return 0x400E;
                    }
                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Coil && !isSyncReadWrite))
                    {
                        return 0x4001;
                    }


                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Register && isSyncReadWrite))
                    {
                        return 0x400D;
                    }
                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Register && !isSyncReadWrite))
                    {
                        return 0x4002;
                    }


                    // Function code 0x17 covers both reading and writing, so with sync on the
                    // register class no longer matters.
                    if (isSyncReadWrite)
                    {
                        return 0x0017;
                    }

                    // A type the master cannot write is read with the input codes: read input
                    // registers (0x04) or read discrete inputs (0x02).
                    if (!registerInfo.CanBeWrittenByMaster)
                    {
                        if (registerClass == RegisterClass.Register)
                        {
                            return 0x0004;
                        }
                        if (registerClass == RegisterClass.Coil)
                        {
                            return 0x0002;
                        }
                        throw new ArgumentException("Unknown RegisterClass " + registerClass);
                    }
                    else
                    {
                        // The class is found through the map's entries of each class; since the
                        // type is known to be in the map, only a class other than Register or Coil
                        // reaches the throw.
                        if (GetMapAddressRange(RegisterClass.Register).Any(x => x.Key == remoteRegisterType))
                        {
                            return 0x0003;
                        }
                        if (GetMapAddressRange(RegisterClass.Coil).Any(x => x.Key == remoteRegisterType))
                        {
                            return 0x0001;
                        }
                        throw new ArgumentException(nameof(remoteRegisterType));
                    }

                case DataExchangeInfoRowTypeOptions.Write:
                default:

                    //WriteType

                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Coil && isSyncReadWrite))
                    {
                        return 0x400E;
                    }
                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Coil && !isSyncReadWrite))
                    {
                        return 0x4003;
                    }


                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Register && isSyncReadWrite))
                    {
                        return 0x400D;
                    }
                    if (useSyncRWNotSupportAnd && (registerClass == RegisterClass.Register && !isSyncReadWrite))
                    {
                        return 0x4004;
                    }

                    if (isSyncReadWrite)
                    {
                        return 0x0017;
                    }

                    // The write path has no read-only case: every Register type gets write
                    // multiple registers (0x10) and every Coil type gets write multiple coils
                    // (0x0F).
                    if (GetMapAddressRange(RegisterClass.Register).Any(x => x.Key == remoteRegisterType))
                    {
                        return 0x0010;
                    }
                    if (GetMapAddressRange(RegisterClass.Coil).Any(x => x.Key == remoteRegisterType))
                    {
                        return 0x000F;
                    }
                    throw new ArgumentException(nameof(remoteRegisterType));
            }

        }

        /// <summary>
        /// Instance form of the static filter in DdfMappingTable, but this one returns an empty
        /// sequence instead of throwing when no type has the class.
        /// </summary>
        public IEnumerable<KeyValuePair<RegisterType, RegisterInfo>> GetMapAddressRange(RegisterClass register)
        {
            return RegistersInfo.Where(x => x.Value.RegisterClass == register);
        }

    }
}
