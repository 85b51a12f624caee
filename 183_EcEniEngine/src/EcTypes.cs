/*
 * Shared enums and interfaces for the ENI engine. They cover transition and state kinds,
 * init-command interfaces, process-data command types, and object dictionary data types and access
 * values for SoE and CoE. They also hold the SoE element flags, opcodes and attribute bit layout
 * that EcSoeIdnDataBlock uses to pack and unpack IDN data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;


namespace EcEniEngine
{
    internal enum EcTransitionType:int
    {
        EUndef,
        EIp,
        EPs,
        EPi,
        ESp,
        ESo,
        ESi,
        EOs,
        EOp,
        EOi,
        EIb,
        EBi,
        EIi,
        EPp,
        ESs,
    }

    internal enum EcStateType : int
    {
        EInit,
        EPreop,
        ESafeop,
        EOp,
        EUnknown
    }




    /// <summary>
    /// Exposes an init command's transitions, raw data and comment; DisplayName and Type are
    /// read-only.
    /// </summary>
    internal interface IEcInfoInitCommand
    {
        List<EcTransitionType> Transition { get; set; }
        string DisplayName { get; }
        byte[] Data { get; set; }
        string Comment { get; set; }
        string Type { get; }
    }

    internal enum EcRequiresType : int
    {
        EUndefined,
        EFrame,
        ECycle
    }

    internal enum EcProcessDataCommandType : int
	{
        ENone,
        ELrw,
        ELwr,
        ELrd,
        EFpwr,
        EFprd
	}


    internal enum EcInfoProfileId : int
    {
        ENoProfile,
        ECia402,
        EMdp5001
    }

    /// <summary>
    /// Values are set explicitly and are not contiguous, so members cannot be derived by counting
    /// from the first.
    /// </summary>
    internal enum EcStandardIdn : UInt16
    {
        ENcCycleTime = 1, // IDN_NC_CYCLE_TIME
        ECommCycleTime = 2,
        ETelegramType = 15, // IDN_CURR_TELEGR_TYPE
        EAt = 16, // IDN_AT
        EMdt = 24, // IDN_MDT
        EMasterControlWord = 134, // IDN_MASTER_CONTROL
        EDriveStatusWord = 135 // IDN_DRIVE_ST
    }

    public enum EcEniSoeOdDataType : int
    {
        EUnknown,
        ENoEntry,
        EBoolean,
        EBit,
        EByte,
        EWord,
        EDword,
        EBit1,
        EBit2,
        EBit3,
        EBit4,
        EBit5,
        EBit6,
        EBit7,
        EBit8,
        EBitArr8,
        EBitArr16,
        EBitArr32,
        EInteger8,
        EInteger16,
        EInteger24,
        EInteger32,
        EInteger40,
        EInteger48,
        EInteger56,
        EInteger64,
        EUnsigned8,
        EUnsigned16,
        EUnsigned24,
        EUnsigned32,
        EUnsigned40,
        EUnsigned48,
        EUnsigned56,
        EUnsigned64,
        EReal32,
        EReal64,
        EVisibleString,
        EOctetString,
        EUnicodeString,
        EArrayOfInteger16,
        EArrayOfInteger8,
        EArrayOfInteger32,
        EArrayOfUnsigned32,
    }

    public enum EcEniSoeOdAccessFlags : int
    {
        ENoAccess,
        EReadOnly,
        EWriteOnly,
        EReadWrite
    }

    public enum EcEniSoeOdEthercatState : int
    {
        EPreop,
        ESafeop,
        EOp
    }

    /// <summary>
    /// Matches EcEniSoeOdDataType except that ETimeOfDay and ETimeDifference sit before
    /// EUnsigned64, so from EUnsigned64 onward an int cast between the two enums lands on different
    /// names.
    /// </summary>
    public enum EcEniCoeOdDataType : int
    {
        EUnknown,
        ENoEntry,
        EBoolean,
        EBit,
        EByte,
        EWord,
        EDword,
        EBit1,
        EBit2,
        EBit3,
        EBit4,
        EBit5,
        EBit6,
        EBit7,
        EBit8,
        EBitArr8,
        EBitArr16,
        EBitArr32,
        EInteger8,
        EInteger16,
        EInteger24,
        EInteger32,
        EInteger40,
        EInteger48,
        EInteger56,
        EInteger64,
        EUnsigned8,
        EUnsigned16,
        EUnsigned24,
        EUnsigned32,
        EUnsigned40,
        EUnsigned48,
        EUnsigned56,
        ETimeOfDay,
        ETimeDifference,
        EUnsigned64,
        EReal32,
        EReal64,
        EVisibleString,
        EOctetString,
        EUnicodeString,
        EArrayOfInteger16,
        EArrayOfInteger8,
        EArrayOfInteger32,
        EArrayOfUnsigned32,
    }

    public enum EcEniCoeOdAccessFlags : int
    {
        ENoAccess,
        EReadOnly,
        EWriteOnly,
        EReadWrite
    }

    public enum EcEniCoeOdEthercatState : int
    {
        EPreop,
        ESafeop,
        EOp
    }

    internal interface IEcDependencyInitCommand
	{
        IEcInfoInitCommand GetInformation();
	}

    /// <summary>
    /// One bit per element in a byte; the bits from EName to EValue rise in the same order the
    /// elements appear in the buffer, and EcSoeIdnDataBlock does not handle EDataState or
    /// EDefaultValue.
    /// </summary>
    [Flags]
    internal enum EcSoeElementFlags : byte
    {
        EDataState = 0x01,
        EName = 0x02,
        EAttribute = 0x04,
        EUnit = 0x08,
        EMin = 0x10,
        EMax = 0x20,
        EValue = 0x40,
        EDefaultValue = 0x80
    }

    /// <summary>
    /// Numbering starts at 1, so the values run from 1 to 4.
    /// </summary>
    internal enum EcSoeOpCode : byte
    {
        EReadReq = 1,
        EReadRsp,
        EWriteReq,
        EWriteRsp
    }

    /// <summary>
    /// Values 0 to 7 fill exactly the 3-bit EDataEncoding field at bits 16 to 18; the fixed
    /// encodings take 2, 4 and 8 bytes in order.
    /// </summary>
    internal enum EcSoeAttrDataEncoding : byte
    {
        EUnknown = 0,
        E16BitFix, // word
        E32BitFix, // dword
        E64BitFix, // lword
        E8BitVar,
        E16BitVar,
        E32BitVar,
        E64BitVar,
    }

    /// <summary>
    /// EUnknown is declared first but set to 7, while EBin starts at 0, so EFloat is 6 and every
    /// member fits the 3-bit field at bits 20 to 22.
    /// </summary>
    internal enum EcSoeAttrDisplayFormat : byte
    {
        EUnknown = 7,
        EBin = 0,
        EUintDec,
        EIntDec,
        EUintHex,
        EString,
        EIdn,
        EFloat
    }

    /// <summary>
    /// Bit layout of the 32-bit attribute word: bits 0 to 15 hold the factor, then 3 bits of
    /// encoding, 1 procedure bit, 3 bits of format, 4 bits of decimal point and three write-protect
    /// bits; no member covers bit 31.
    /// </summary>
    [Flags]
    internal enum EcSoeAttributeMask : UInt32
    {
        EConversionFactor = 0x0000FFFF,
        EDataEncoding = 0x00070000,
        EProcedureCommand = 0x00080000,
        EDataTypeAndDisplayFormat = 0x00700000,
        EDecimalPoint = 0x0F000000,
        EWriteProtectCp2 = 0x10000000,
        EWriteProtectCp3 = 0x20000000,
        EWriteProtectCp4 = 0x40000000
    }
}
