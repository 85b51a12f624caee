/*
 * Describes the register areas of a standard Modbus TCP device and converts between register types
 * and Modbus function codes. The static constructor builds the one shared instance,
 * Info_Standard_ModbusTCP, from a fixed table of nine register types. GetRegisterType maps an
 * incoming function code and address-type flag to one of those types, and
 * GetFunctionCodeSendToSlave goes the other way when a master exchanges data with a remote device.
 * Hex types name a function-code area directly, while Six_Digit carries the area in the leading
 * digit of a six-digit address, so both methods handle it separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    internal class DeviceRegistersInfoModbus : DeviceRegistersInfo
    {
        /// <summary>
        /// The read types (coils, discrete inputs, holding and input registers) are readable only,
        /// the write types writable only, and Six_Digit both ways, since its area comes from the
        /// address. Single coil and single register allow a quantity of 0 to 1, the rest 0 to 100.
        /// Every hex entry uses the same address interval; only Six_Digit has its own.
        /// </summary>
        static DeviceRegistersInfoModbus()
        {
            var registers = new Dictionary<RegisterType, RegisterInfo>
            {
                //         registerType                           registerClass        dataType                  dataUnit          quantity        MasterCanReadSlave   MasterCanWriteSlave         
                {RegisterType.Coil_Hex,                         new RegisterInfoModbusHex(RegisterType.Coil_Hex,                        RegisterClass.Coil,                        DataType.NONE,                                  DataUnit.Bit,                         new Quantity(0, 100),   true,                false,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) },
                {RegisterType.Input_Coil_Hex,                   new RegisterInfoModbusHex(RegisterType.Input_Coil_Hex,                  RegisterClass.Coil,                        DataType.NONE,                                  DataUnit.Bit,                         new Quantity(0, 100),   true,                false,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) },
                {RegisterType.Holding_Register_Hex,             new RegisterInfoModbusHex(RegisterType.Holding_Register_Hex,            RegisterClass.Register,                    DataType.NONE,                                  DataUnit.Word,                        new Quantity(0, 100),   true,                false,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) }, 
                {RegisterType.Input_Register_Hex,               new RegisterInfoModbusHex(RegisterType.Input_Register_Hex,              RegisterClass.Register,                    DataType.NONE,                                  DataUnit.Word,                        new Quantity(0, 100),   true,                false,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) },  
                {RegisterType.Multiple_Coil_Hex,                new RegisterInfoModbusHex(RegisterType.Multiple_Coil_Hex,               RegisterClass.Coil,                        DataType.NONE,                                  DataUnit.Bit,                         new Quantity(0, 100),   false,                true,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) },
                {RegisterType.Multiple_Register_Hex,            new RegisterInfoModbusHex(RegisterType.Multiple_Register_Hex,           RegisterClass.Register,                    DataType.NONE,                                  DataUnit.Word,                        new Quantity(0, 100),   false,                true,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) }, 
                {RegisterType.Single_Coil_Hex,                  new RegisterInfoModbusHex(RegisterType.Single_Coil_Hex,                 RegisterClass.Coil,                        DataType.NONE,                                  DataUnit.Bit,                         new Quantity(0, 1),     false,                true,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) }, 
                {RegisterType.Single_Register_Hex,              new RegisterInfoModbusHex(RegisterType.Single_Register_Hex,             RegisterClass.Register,                    DataType.NONE,                                  DataUnit.Word,                        new Quantity(0, 1),     false,                true,  new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 0, 0), new AddressInfo(65535, 65535, 0))}) }, 
                {RegisterType.Six_Digit,                        new RegisterInfoModbus6Digit(RegisterType.Six_Digit,                    RegisterClass.Register,                    DataType.NONE,                                  DataUnit.BitOrWord,                   new Quantity(0, 100),   true,                true,   new List<AddressInterval>{new AddressInterval(new AddressInfo(0, 1, 0), new AddressInfo(65535, 65536, 0))}) }, 
            };
            // Runs once, before the class is first used, so the instance is ready whenever the
            // static property is read.
            Info_Standard_ModbusTCP = new DeviceRegistersInfoModbus(DeviceType.Standard_ModbusTCP, registers);
        }

        public DeviceRegistersInfoModbus(DeviceType deviceType, IReadOnlyDictionary<RegisterType, RegisterInfo> registersInfo) : base(deviceType, registersInfo)
        {
        }

        public static DeviceRegistersInfoModbus Info_Standard_ModbusTCP { get; }

        /// <summary>
        /// The address-type flag takes precedence over the function code: for reads 2 or 3 give
        /// Six_Digit, for writes 1 or 3, so 3 means six-digit addressing in both directions.
        /// Otherwise the standard Modbus codes pick a hex type: 0x01 coils, 0x02 discrete inputs,
        /// 0x03 holding registers, 0x04 input registers, 0x05 and 0x06 single writes, 0x0F and 0x10
        /// multiple writes.
        /// </summary>
        public override RegisterType GetRegisterType(ushort functionCode, uint address, ushort addrType, bool isRead)
        {
            if (isRead && (addrType == 2 || addrType == 3))
            {
                return RegisterType.Six_Digit;
            }
            if (!isRead && (addrType == 1 || addrType == 3))
            {
                return RegisterType.Six_Digit;
            }
            switch (functionCode)
            {
                case 0x01: return RegisterType.Coil_Hex;
                case 0x0F: return RegisterType.Multiple_Coil_Hex;
                case 0x02: return RegisterType.Input_Coil_Hex;
                case 0x03: return RegisterType.Holding_Register_Hex;
                case 0x10: return RegisterType.Multiple_Register_Hex;
                case 0x04: return RegisterType.Input_Register_Hex;
                // 0x17 reads and writes in one request, so the direction picks the
                // holding-register type for reads and the multiple-register type for writes.
                case 0x17: return isRead ? RegisterType.Holding_Register_Hex : RegisterType.Multiple_Register_Hex;
                case 0x05: return RegisterType.Single_Coil_Hex;
                case 0x06: return RegisterType.Single_Register_Hex;
                // Any other code throws an ArgumentException that carries no message.
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// Picks the function code a master sends for a remote register type. A synchronised
        /// read-write always gets 23, which is 0x17, whatever the register type or row type.
        /// </summary>
        public override ushort GetFunctionCodeSendToSlave(DeviceType masterDeviceType, bool isSyncReadWrite, RegisterType remoteRegisterType, DataExchangeInfoRowTypeOptions rowType, uint modbusAddress, uint remoteAddressInteger, uint quantity)
        {
            if (isSyncReadWrite)
            {
                var remoteRegisterClass = RegistersInfo[remoteRegisterType].RegisterClass;

                return 23;
            }
            else
            {
                // Read rows accept only the four readable hex types and Six_Digit; any other type
                // throws.
                if (rowType == DataExchangeInfoRowTypeOptions.Read)
                {
                    if (remoteRegisterType == RegisterType.Coil_Hex)
                        return 0x01;
                    else if (remoteRegisterType == RegisterType.Input_Coil_Hex)
                        return 0x02;
                    else if (remoteRegisterType == RegisterType.Holding_Register_Hex)
                        return 0x03;
                    else if (remoteRegisterType == RegisterType.Input_Register_Hex)
                        return 0x04;
                    else if (remoteRegisterType == RegisterType.Six_Digit)
                    {
                        // The address is zero-padded to six digits before its first digit is read.
                        // So 400001 gives '4' and 0x03, while 40001 becomes 040001, gives '0' and
                        // reads coils with 0x01. Digits 1 and 3 give 0x02 and 0x04; 2 and 5 to 9
                        // throw.
                        char firstDigit = remoteAddressInteger.ToString().PadLeft(6, '0').First();
                        if (firstDigit.Equals('0'))
                            return 0x01;
                        else if (firstDigit.Equals('1'))
                            return 0x02;
                        else if (firstDigit.Equals('3'))
                            return 0x04;
                        else if (firstDigit.Equals('4'))
                            return 0x03;
                        else
                            throw new ArgumentException("Unknown primary table");
                    }
                    else
                        throw new ArgumentException("remoteRegisterType");
                }
                else
                {
                    // Write rows accept the four write hex types and Six_Digit; any other type
                    // throws.
                    if (remoteRegisterType == RegisterType.Multiple_Coil_Hex)
                        return 0x0F;
                    else if (remoteRegisterType == RegisterType.Multiple_Register_Hex)
                        return 0x10;
                    else if (remoteRegisterType == RegisterType.Single_Coil_Hex)
                        return 0x05;
                    else if (remoteRegisterType == RegisterType.Single_Register_Hex)
                        return 0x06;
                    else if (remoteRegisterType == RegisterType.Six_Digit)
                    {
                        // Only the 0 and 4 areas can be written, giving 0x0F and 0x10. Discrete
                        // inputs (1) and input registers (3) are read-only in Modbus, so those
                        // digits and any others throw.
                        char firstDigit = remoteAddressInteger.ToString().PadLeft(6, '0').First();
                        if (firstDigit.Equals('0'))
                            return 0x0F;
                        else if (firstDigit.Equals('4'))
                            return 0x10;
                        else
                            throw new ArgumentException("Unknown primary table");
                    }
                    else
                        throw new ArgumentException("remoteRegisterType");
                }
            }
        }
    }
}
