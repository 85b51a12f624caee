using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// Row data of a Modbus data exchange entry: the slave station, the standard Modbus register
    /// kind of each direction, the function codes the firmware block carries, and the cycle and
    /// timeout of the exchange. A remote register may be shown with its hex address appended
    /// ("100 (0x0064)"); every parse strips that suffix first.
    /// </summary>
    public class ModbusData : CommonData
    {
        // Modbus function codes.
        public const ushort ReadCoils = 0x01, ReadDiscreteInputs = 0x02, ReadHoldingRegisters = 0x03, ReadInputRegisters = 0x04,
            WriteSingleCoil = 0x05, WriteSingleRegister = 0x06, WriteMultipleCoils = 0x0F, WriteMultipleRegisters = 0x10,
            ReadWriteMultipleRegisters = 0x17;

        // AddrType of the firmware block: remote addresses by function code, or as 6-digit numbers.
        public const int AddressTypeFunctionCode = 0, AddressTypeSixDigit = 1;

        private const string HexPrefix = " (0x";

        public ModbusData()
        {
            StandardModbusRegReadType = StandardModbus.MODBUS_Register_Hex;
            StandardModbusRegWriteType = StandardModbus.MODBUS_Register_Hex;
        }

        public uint StationAddress
        {
            get { return GetProperty(() => StationAddress); }
            set { SetProperty(() => StationAddress, value); }
        }

        public bool IsSyncReadWrite
        {
            get { return GetProperty(() => IsSyncReadWrite); }
            set { SetProperty(() => IsSyncReadWrite, value); }
        }

        /// <summary>Exchange interval in ms, as decimal text.</summary>
        public string UpdateCycle
        {
            get { return GetProperty(() => UpdateCycle); }
            set { SetProperty(() => UpdateCycle, value); }
        }

        /// <summary>Connection timeout in ms, as decimal text.</summary>
        public string ConnectionTimeout
        {
            get { return GetProperty(() => ConnectionTimeout); }
            set { SetProperty(() => ConnectionTimeout, value); }
        }

        public StandardModbus StandardModbusRegReadType
        {
            get { return GetProperty(() => StandardModbusRegReadType); }
            set { SetProperty(() => StandardModbusRegReadType, value); }
        }

        public StandardModbus StandardModbusRegWriteType
        {
            get { return GetProperty(() => StandardModbusRegWriteType); }
            set { SetProperty(() => StandardModbusRegWriteType, value); }
        }

        /// <summary>Whether the table shows the start mode column for this row (rows of Modbus RTU do).</summary>
        public virtual Visibility IsShowStartMode => Visibility.Visible;

        /// <summary>Hex address of the remote registers, as the grid shows it beside the text.</summary>
        public string ReadRemoteRegHex
        {
            get { return GetProperty(() => ReadRemoteRegHex); }
            set { SetProperty(() => ReadRemoteRegHex, value); }
        }

        public string WriteRemoteRegHex
        {
            get { return GetProperty(() => WriteRemoteRegHex); }
            set { SetProperty(() => WriteRemoteRegHex, value); }
        }

        /// <summary>Whether the property dialog applies this row's cycle, or timeout, to every row of the table.</summary>
        public bool IsCycleSetToAll
        {
            get { return GetProperty(() => IsCycleSetToAll); }
            set { SetProperty(() => IsCycleSetToAll, value); }
        }

        public bool IsTimeoutSetToAll
        {
            get { return GetProperty(() => IsTimeoutSetToAll); }
            set { SetProperty(() => IsTimeoutSetToAll, value); }
        }

        /// <summary>Raised to have the table set the cycle (ms) of every row.</summary>
        public event Action<uint> CycleSetToAllEvent;

        /// <summary>Raised to have the table set the timeout of every row.</summary>
        public event Action<string> TimeoutSetToAllEvent;

        public void OnCycleSetToAllEvent(uint newCycle) => CycleSetToAllEvent?.Invoke(newCycle);

        public void OnTimeoutSetToAllEvent(string newTimeout) => TimeoutSetToAllEvent?.Invoke(newTimeout);

        /// <summary>The slave device type picked for the row (null for a device given by product code).</summary>
        public ISlaveDevice SlaveDevice { get; set; }

        public void SetDefaultConfig(IDeviceDescription deviceDescription, MasterDevInfo masterDevInfo)
        {
            DeviceDescription = deviceDescription;
            base.SetDefaultConfig(masterDevInfo);
            SetReadRegDefaultConfig();
            SetWriteRegDefaultConfig();
            SetReadWriteLengthValueRange(RWAttribute.Read, GetSelectedReadDataType(), StandardModbusRegReadType);
            SetReadWriteLengthValueRange(RWAttribute.Write, GetSelectedWriteDataType(), StandardModbusRegWriteType);
        }

        public override bool IsValidSWStruct()
        {
            string errMsg = null;
            string readLocalReg = ReadLocalReg, writeLocalReg = WriteLocalReg, readRemoteReg = ReadRemoteReg, writeRemoteReg = WriteRemoteReg;
            return CheckStationAddressTextFormat(StationAddress.ToString(), ref errMsg)
                && CheckReadLengthTextFormat(ReadLength.ToString(), ref errMsg)
                && CheckWriteLengthTextFormat(WriteLength.ToString(), ref errMsg)
                && CheckMasterTextFormat(RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref readLocalReg, ref errMsg)
                && CheckMasterTextFormat(RegisterTables.WriteLocalRegTableList, RWAttribute.Write, ref writeLocalReg, ref errMsg)
                && CheckSlaveTextFormat(RegisterTables.ReadRemoteRegTableList, RWAttribute.Read, ref readRemoteReg, ref errMsg)
                && CheckSlaveTextFormat(RegisterTables.WriteRemoteRegTableList, RWAttribute.Write, ref writeRemoteReg, ref errMsg)
                && CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Read, ReadRemoteReg, ReadLength.ToString(), StandardModbusRegReadType, ref errMsg, false)
                && CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Write, WriteRemoteReg, WriteLength.ToString(), StandardModbusRegWriteType, ref errMsg, false);
        }

        #region Register parsing

        /// <summary>Local (master) registers: a bit selection is looked up in the word tables.</summary>
        public bool ParsingMasterRegisterNameAndAddress(string register, Type dataType, List<RegisterUnit> regTblList, out RegisterUnit registerUnit, out string registerAddress)
        {
            return ParsingPLCRegisterNameAndAddress(register, dataType == Type.BIT ? Type.WORD : dataType, regTblList ?? new List<RegisterUnit>(), out registerUnit, out registerAddress);
        }

        /// <summary>
        /// Remote (slave) registers: a standard Modbus kind takes the unit named after the kind and
        /// the text as its address; a device register ("D100") goes through the PLC tables.
        /// </summary>
        public bool ParsingSlaveRegisterNameAndAddress(string register, Type dataType, List<RegisterUnit> regTblList, StandardModbus standardModbus, out RegisterUnit registerUnit, out string registerAddress)
        {
            string text = RemoveHexTextFormatConverter(register);
            regTblList = regTblList ?? new List<RegisterUnit>();
            if (standardModbus != StandardModbus.INVAILD && regTblList.Exists(u => u.DeviceName == standardModbus.ToString()))
            {
                registerUnit = regTblList.Find(u => u.DeviceName == standardModbus.ToString() && u.Type == dataType)
                    ?? regTblList.Find(u => u.DeviceName == standardModbus.ToString());
                registerAddress = text ?? string.Empty;
                return !string.IsNullOrEmpty(text);
            }
            return ParsingPLCRegisterNameAndAddress(text, dataType, regTblList, out registerUnit, out registerAddress);
        }

        /// <summary>Firmware remote address back to register text and standard kind.</summary>
        public void ParsingSlaveStandardModbus(RWAttribute rw, uint address, byte addressType, ushort funcCode, out string registerAddress, out StandardModbus standardModbus)
        {
            if (addressType == AddressTypeSixDigit)
            {
                standardModbus = StandardModbus.MODBUS_6_Digit;
                registerAddress = address.ToString("D6");
                return;
            }
            registerAddress = address.ToString();
            switch (funcCode)
            {
                case ReadCoils: case WriteMultipleCoils: standardModbus = StandardModbus.MODBUS_Coil_Hex; break;
                case ReadDiscreteInputs: standardModbus = StandardModbus.MODBUS_Input_Coil_Hex; break;
                case ReadHoldingRegisters: case WriteMultipleRegisters: case ReadWriteMultipleRegisters: standardModbus = StandardModbus.MODBUS_Register_Hex; break;
                case ReadInputRegisters: standardModbus = StandardModbus.MODBUS_Input_Register_Hex; break;
                case WriteSingleCoil: standardModbus = StandardModbus.MODBUS_Single_Coil_Hex; break;
                case WriteSingleRegister: standardModbus = StandardModbus.MODBUS_Single_Register_Hex; break;
                default: standardModbus = rw == RWAttribute.Read ? StandardModbusRegReadType : StandardModbusRegWriteType; break;
            }
        }

        public bool ParsingIsSyncReadWrite(ushort readFuncCode) => readFuncCode == ReadWriteMultipleRegisters;

        public Type ParsingReadDataTypeByReadFunCode(ushort readFuncCode)
            => readFuncCode == ReadCoils || readFuncCode == ReadDiscreteInputs ? Type.BIT : Type.WORD;

        public Type ParsingWriteDataTypeByWriteFunCode(ushort writeFuncCode)
            => writeFuncCode == WriteSingleCoil || writeFuncCode == WriteMultipleCoils ? Type.BIT : Type.WORD;

        /// <summary>6-digit addressing when either remote unit is the 6-digit table.</summary>
        public int GetAddressType(RegisterUnit slaveReadRegUnit, RegisterUnit slaveWriteRegUnit)
        {
            string sixDigit = StandardModbus.MODBUS_6_Digit.ToString();
            return slaveReadRegUnit?.DeviceName == sixDigit || slaveWriteRegUnit?.DeviceName == sixDigit ? AddressTypeSixDigit : AddressTypeFunctionCode;
        }

        /// <summary>Read function code; 0 when nothing is read. A 6-digit address names its kind by its first digit (0 coil, 1 input, 3 input register, 4 holding register).</summary>
        public ushort GetReadFuncCode(bool isSyncReadWrite, int length, string masterProductName, RegisterUnit masterReadRegUnit, RegisterUnit slaveReadRegUnit, string readRemoteReg)
        {
            if (length <= 0) return 0;
            if (isSyncReadWrite) return ReadWriteMultipleRegisters;
            switch (StandardModbusRegReadType)
            {
                case StandardModbus.MODBUS_Coil_Hex: return ReadCoils;
                case StandardModbus.MODBUS_Input_Coil_Hex: return ReadDiscreteInputs;
                case StandardModbus.MODBUS_Register_Hex: return ReadHoldingRegisters;
                case StandardModbus.MODBUS_Input_Register_Hex: return ReadInputRegisters;
                case StandardModbus.MODBUS_6_Digit:
                    switch (SixDigitKind(readRemoteReg))
                    {
                        case '0': return ReadCoils;
                        case '1': return ReadDiscreteInputs;
                        case '3': return ReadInputRegisters;
                        default: return ReadHoldingRegisters;
                    }
            }
            return slaveReadRegUnit != null && slaveReadRegUnit.Type == Type.BIT ? ReadCoils : ReadHoldingRegisters;
        }

        /// <summary>Write function code; 0 when nothing is written.</summary>
        public ushort GetWriteFuncCode(bool isSyncReadWrite, int length, string masterProductName, RegisterUnit slaveWriteRegUnit, string writeRemoteReg)
        {
            if (length <= 0) return 0;
            if (isSyncReadWrite) return ReadWriteMultipleRegisters;
            switch (StandardModbusRegWriteType)
            {
                case StandardModbus.MODBUS_Coil_Hex: return WriteMultipleCoils;
                case StandardModbus.MODBUS_Register_Hex: return WriteMultipleRegisters;
                case StandardModbus.MODBUS_Single_Coil_Hex: return WriteSingleCoil;
                case StandardModbus.MODBUS_Single_Register_Hex: return WriteSingleRegister;
                case StandardModbus.MODBUS_6_Digit: return SixDigitKind(writeRemoteReg) == '0' ? WriteMultipleCoils : WriteMultipleRegisters;
            }
            return slaveWriteRegUnit != null && slaveWriteRegUnit.Type == Type.BIT ? WriteMultipleCoils : WriteMultipleRegisters;
        }

        private char SixDigitKind(string register)
        {
            string text = RemoveHexTextFormatConverter(register) ?? string.Empty;
            return text.Length == 6 ? text[0] : '4';
        }

        #endregion

        #region Hex text format

        /// <summary>Strips the " (0x....)" suffix a remote register may carry.</summary>
        public string RemoveHexTextFormatConverter(string value)
        {
            if (value == null) return null;
            int index = value.IndexOf(HexPrefix, StringComparison.Ordinal);
            return index < 0 ? value.Trim() : value.Substring(0, index).Trim();
        }

        /// <summary>Register text with its hex address appended (a plain decimal address of a function-code kind only).</summary>
        public bool GetHexTextFormatConverter(RWAttribute rw, string value, ref string newValue)
        {
            string text = RemoveHexTextFormatConverter(value);
            StandardModbus kind = rw == RWAttribute.Read ? StandardModbusRegReadType : StandardModbusRegWriteType;
            newValue = text;
            if (kind == StandardModbus.INVAILD || kind == StandardModbus.MODBUS_6_Digit || !uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out uint address))
            {
                return false;
            }
            newValue = text + HexPrefix + address.ToString("X4") + ")";
            return true;
        }

        /// <summary>Shows the hex address of the text; with isUpdate the register itself takes the formatted text.</summary>
        public void ToHexTextFormatConverter(RWAttribute rw, string value, bool isUpdate)
        {
            string newValue = null;
            bool hasHex = GetHexTextFormatConverter(rw, value, ref newValue);
            string hex = hasHex ? newValue.Substring(newValue.IndexOf(HexPrefix, StringComparison.Ordinal) + 2).TrimEnd(')') : string.Empty;
            if (rw == RWAttribute.Read)
            {
                ReadRemoteRegHex = hex;
                if (isUpdate) ReadRemoteReg = newValue;
            }
            else
            {
                WriteRemoteRegHex = hex;
                if (isUpdate) WriteRemoteReg = newValue;
            }
        }

        #endregion

        #region Checks

        public bool CheckStationAddressTextFormat(string curValue, ref string errorContent)
        {
            // Modbus slave stations are 1 to 247.
            if (uint.TryParse(curValue, NumberStyles.None, CultureInfo.InvariantCulture, out uint station) && station >= 1 && station <= 247)
            {
                return true;
            }
            errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_STATION_ADDRESS_IS_INVALID");
            return false;
        }

        public bool CheckSlaveTextFormat(object source, RWAttribute rw, ref string register, ref string errContent)
        {
            var registerTableList = source as List<RegisterUnit> ?? new List<RegisterUnit>();
            StandardModbus kind = rw == RWAttribute.Read ? StandardModbusRegReadType : StandardModbusRegWriteType;
            string text = RemoveHexTextFormatConverter(register);
            if (kind != StandardModbus.INVAILD && registerTableList.Exists(u => u.DeviceName == kind.ToString()))
            {
                bool isCorrect;
                if (kind == StandardModbus.MODBUS_6_Digit)
                {
                    string kinds = rw == RWAttribute.Read ? "0134" : "04";
                    isCorrect = text != null && text.Length == 6 && uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out uint _) && kinds.IndexOf(text[0]) >= 0;
                }
                else
                {
                    isCorrect = uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out uint address) && address <= ushort.MaxValue;
                }
                if (!isCorrect)
                {
                    errContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_NO_MATCHED_ITEM");
                    return false;
                }
                register = text;
                return true;
            }
            string plcText = text;
            bool ok = CheckPLCDeviceTextFormat(registerTableList, ref plcText, rw == RWAttribute.Read ? GetSelectedReadDataType() : GetSelectedWriteDataType(), ref errContent);
            if (ok) register = plcText;
            return ok;
        }

        public override bool CheckReadLengthTextFormat(string curValue, ref string errorContent)
            => CheckLength(curValue, ReadLengthValueRange, ref errorContent);

        public override bool CheckWriteLengthTextFormat(string curValue, ref string errorContent)
            => CheckLength(curValue, WriteLengthValueRange, ref errorContent);

        private static bool CheckLength(string curValue, ValueRange range, ref string errorContent)
        {
            if (uint.TryParse(curValue, NumberStyles.None, CultureInfo.InvariantCulture, out uint length)
                && (range == null || (length >= range.LowerBound && length <= range.UpperBound)))
            {
                return true;
            }
            errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_LENGTH_OUT_OF_RANGE") + (range == null ? string.Empty : " " + range.ShowValueRangeStyle1());
            return false;
        }

        /// <summary>The last register of the transfer (address + length - 1) must lie in the 16-bit address space.</summary>
        public override bool CheckSlaveAddressAndLengthOutOfRange(RWAttribute rwAttribute, string remoteReg, string curLength, StandardModbus standardModbusRegType, ref string errorContent, bool displayErrorMsg = true)
        {
            string text = RemoveHexTextFormatConverter(remoteReg);
            if (standardModbusRegType == StandardModbus.INVAILD || !uint.TryParse(curLength, out uint length))
            {
                return true;
            }
            if (!uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out uint address))
            {
                // Device registers are checked against their table by the text checks.
                return true;
            }
            if (standardModbusRegType == StandardModbus.MODBUS_6_Digit)
            {
                // 6-digit addresses count from 1 within their kind: 400001 is holding register 0.
                address = address % 100000 - 1;
            }
            if (length == 0 || address + length - 1 <= ushort.MaxValue)
            {
                return true;
            }
            errorContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_ADDRESS_OUT_OF_RANGE");
            return false;
        }

        /// <summary>
        /// Quantity limits of the Modbus requests: read 2000 bits or 125 registers, write 1968 bits
        /// or 123 registers, a single write 1. 0 means the direction is not used.
        /// </summary>
        public void SetReadWriteLengthValueRange(RWAttribute rw, Type dataType, StandardModbus standardModbus)
        {
            bool isBit = dataType == Type.BIT || standardModbus == StandardModbus.MODBUS_Coil_Hex || standardModbus == StandardModbus.MODBUS_Input_Coil_Hex
                || standardModbus == StandardModbus.MODBUS_Single_Coil_Hex;
            uint upper;
            if (standardModbus == StandardModbus.MODBUS_Single_Coil_Hex || standardModbus == StandardModbus.MODBUS_Single_Register_Hex)
            {
                upper = 1;
            }
            else if (rw == RWAttribute.Read)
            {
                upper = isBit ? 2000u : 125u;
            }
            else
            {
                upper = isBit ? 1968u : 123u;
            }
            if (rw == RWAttribute.Read)
            {
                ReadLengthValueRange = new ValueRange(0, upper);
                ReadLengthTitle = ReadLengthValueRange.ShowValueRangeStyle1();
                if (ReadLength > upper) ReadLength = upper;
            }
            else
            {
                WriteLengthValueRange = new ValueRange(0, upper);
                WriteLengthTitle = WriteLengthValueRange.ShowValueRangeStyle1();
                if (WriteLength > upper) WriteLength = upper;
            }
        }

        #endregion
    }
}
