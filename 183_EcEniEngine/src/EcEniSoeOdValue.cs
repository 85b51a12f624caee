/*
 * Holds the raw bytes of one SoE object dictionary value together with its SoE data type, and
 * reads or writes them as typed values. The typed getters reinterpret RawValue on each access.
 * Integers are copied from byte 0 upward into a buffer of the requested size by RawIntegerConvert
 * and read with BitConverter, and signed reads sign-extend from the top bit of the last stored
 * byte. Value picks the getter matching Type and returns the raw bytes for types it does not list.
 * Wrong-length or missing data gives a fixed fallback such as NaN, -1 or MaxValue instead of an
 * exception.
 */
using System;
using System.Linq;
using DraneZa;

namespace EcEniEngine {
    /// <summary>
    /// Representing the current value of a SoE OD element
    /// </summary>
    public class EcEniSoeOdValue {
        /// <summary>
        /// raw data storage
        /// </summary>
        public byte[] RawValue { get; set; }


        /// <summary>
        /// SoE specific datatype description (SoE spec table 15. index 08)
        /// </summary>
        public EcEniSoeOdDataType Type {get; set;}


        #region Special Interpretations of the values

        /// <summary>
        /// Interprets the value as boolean
        /// </summary>
        public bool BooleanValue {
            // Any nonzero first byte reads as true; extra bytes are ignored, and null or empty
            // data reads as false.
            get {
                if (null == RawValue || RawValue.Length == 0) {
                    return false;
                } else {
                    return RawValue[0] != 0 ? true : false;
                }
            }
            set {
                // An existing one-byte array is written in place, so any other holder of that same
                // array sees the change; any other length is replaced by a new one-byte array.
                if (null == RawValue || RawValue.Length != 1) {
                    RawValue = new byte[1];
                }
                RawValue[0] = (value == true) ? (byte)1 : (byte)0;
            }
        }

        /// <summary>
        /// Decodes every byte as ASCII, including trailing zero bytes, which ConvertMasterString in
        /// EcEniSoeOdObject cuts off; bytes above 0x7F come back as '?'.
        /// </summary>
        public string AsciiStringValue {
            get {
                if (null == RawValue) {
                    return "";
                }

                var converter = new System.Text.ASCIIEncoding();
                return converter.GetString(RawValue);
            }
            set {
                // A null string is rejected through the assert and RawValue is left unchanged;
                // characters outside ASCII are encoded as '?'.
                if (Logger.InternalError.Assert(null != value, 
                    "AsciiStringValue: value is null")) 
                    return;
                var converter = new System.Text.ASCIIEncoding();
                RawValue = converter.GetBytes(value);
            }
        }

        /// <summary>
        /// Stores UTF-16 in little-endian order, two bytes per character, so "AB" becomes 41 00 42
        /// 00; a null RawValue reads as empty.
        /// </summary>
        public string UnicodeStringValue {
            get {
                if (null == RawValue) {
                    return "";
                }

                var converter = new System.Text.UnicodeEncoding();
                return converter.GetString(RawValue);
            }
            set {
                if (Logger.InternalError.Assert(null != value,
                    "UnicodeStringValue: value is null")) 
                    return;
                System.Text.UnicodeEncoding converter = new System.Text.UnicodeEncoding();
                RawValue = converter.GetBytes(value);
            }
        }
        
        
        public float Real32Value {
            get {
                // Only an exactly four-byte value is interpreted, which is the length
                // ProcessSimpleDataType produces for an EReal32 default; anything else reads as
                // NaN.
                if (null == RawValue || RawValue.Length != 4) {
                    return float.NaN;
                }

                return BitConverter.ToSingle(RawValue, 0);
            }
            set {
                // Always replaces RawValue with a new array, four bytes here and eight for
                // Real64Value.
                RawValue = BitConverter.GetBytes(value);
            }
        }

        public double Real64Value {
            get {
                if (null == RawValue || RawValue.Length != 8) {
                    return Double.NaN;
                }

                return BitConverter.ToDouble(RawValue, 0);
            }
            set {
                RawValue = BitConverter.GetBytes(value);
            }
        }


        public byte Uint8Value {
            get {
                // Reads only the first byte; empty or null data yields 255, which cannot be told
                // apart from a stored 0xFF.
                return RawValue != null && RawValue.Length >= 1 ? RawValue[0] : byte.MaxValue;
            }
            set {
                if (null == RawValue || RawValue.Length != 1) {
                    RawValue = new byte[1];
                }
                RawValue[0] = value;
            }
        }
        

        /// <summary>
        /// Only getters exist for 16 bit and wider; values of these sizes are written through
        /// SetUint and SetInt.
        /// </summary>
        public UInt16 Uint16Value {
            get {
                byte[] buf = RawIntegerConvert(2, false);
                // RawValue {0x34, 0x12} reads as 0x1234 on a little-endian host; a longer value
                // keeps only its first two bytes, and missing data yields 0xFFFF.
                return (buf != null) ? BitConverter.ToUInt16(buf, 0) : UInt16.MaxValue;
            }
        }

        public UInt32 Uint32Value {
            get {
                byte[] buf = RawIntegerConvert(4, false);
                return (buf != null) ? BitConverter.ToUInt32(buf, 0) : UInt32.MaxValue;
            }
        }

        public UInt64 Uint64Value {
            get {
                byte[] buf = RawIntegerConvert(8, false);
                return (buf != null) ? BitConverter.ToUInt64(buf, 0) : UInt64.MaxValue;
            }
        }

        public SByte Int8Value {
            get {
                // The byte is reinterpreted, so 0xFE reads as -2; missing data yields
                // SByte.MaxValue, 127.
                return RawValue != null && RawValue.Length >= 1 ? (SByte)RawValue[0] : SByte.MaxValue; 
            }
            set {
                if (null == RawValue || RawValue.Length != 1) {
                    RawValue = new byte[1];
                }
                RawValue[0] = (byte)value;
            }
        }

        public Int16 Int16Value {
            get {
                byte[] buf = RawIntegerConvert(2, true);
                return (buf != null) ? BitConverter.ToInt16(buf, 0) : (Int16)(-1);
            }
        }

        public Int32 Int32Value {
            get {
                byte[] buf = RawIntegerConvert(4, true);
                return (buf != null) ? BitConverter.ToInt32(buf, 0) : -1;
            }
        }

        public Int64 Int64Value {
            get {
                byte[] buf = RawIntegerConvert(8, true);
                return (buf != null) ? BitConverter.ToInt64(buf, 0) : -1L;
            }
        }

        /// <summary>
        /// Value of object in the appropriate type; GetType() returns System.Type
        /// because method return types have to be unique!
        /// </summary>
        public System.Object Value {
            get {
                // 24-bit types widen to 32 bits and 40 to 56-bit types to 64 bits through the
                // sign- or zero-extending converter; BIT1 to BIT8 and BITARR8 read only the first
                // byte.
                switch (Type) {
                    case EcEniSoeOdDataType.EInteger8:
                        return Int8Value;
                    case EcEniSoeOdDataType.EInteger16:
                        return Int16Value;
                    case EcEniSoeOdDataType.EInteger24: // special eniXML data-types
                    case EcEniSoeOdDataType.EInteger32:
                        return Int32Value;
                    case EcEniSoeOdDataType.EInteger40: // special eniXML data-types
                    case EcEniSoeOdDataType.EInteger48: // special eniXML data-types
                    case EcEniSoeOdDataType.EInteger56: // special eniXML data-types
                    case EcEniSoeOdDataType.EInteger64:
                        return Int64Value;
                    case EcEniSoeOdDataType.EUnsigned8:
                        return Uint8Value;
                    case EcEniSoeOdDataType.EUnsigned16:
                        return Uint16Value;
                    case EcEniSoeOdDataType.EUnsigned24: // special eniXML data-types
                    case EcEniSoeOdDataType.EUnsigned32:
                        return Uint32Value;
                    case EcEniSoeOdDataType.EUnsigned40: // special eniXML data-types
                    case EcEniSoeOdDataType.EUnsigned48: // special eniXML data-types
                    case EcEniSoeOdDataType.EUnsigned56: // special eniXML data-types
                    case EcEniSoeOdDataType.EUnsigned64:
                        return Uint64Value;
                    case EcEniSoeOdDataType.EReal32:
                        return Real32Value;
                    case EcEniSoeOdDataType.EReal64:
                        return Real64Value;
                    case EcEniSoeOdDataType.EVisibleString:
                        return AsciiStringValue;
                    case EcEniSoeOdDataType.EUnicodeString:
                        return UnicodeStringValue;
                    case EcEniSoeOdDataType.EBoolean:
                    case EcEniSoeOdDataType.EBit:
                        return BooleanValue;
                    case EcEniSoeOdDataType.EByte:
                        return Uint8Value;
                    case EcEniSoeOdDataType.EWord:
                    case EcEniSoeOdDataType.EBitArr16:
                        return Uint16Value;
                    case EcEniSoeOdDataType.EDword:
                    case EcEniSoeOdDataType.EBitArr32:
                        return Uint32Value;
                    case EcEniSoeOdDataType.EBit1: // special eniXML data-types
                    case EcEniSoeOdDataType.EBit2:
                    case EcEniSoeOdDataType.EBit3:
                    case EcEniSoeOdDataType.EBit4:
                    case EcEniSoeOdDataType.EBit5:
                    case EcEniSoeOdDataType.EBit6:
                    case EcEniSoeOdDataType.EBit7:
                    case EcEniSoeOdDataType.EBit8:
                    case EcEniSoeOdDataType.EBitArr8: // special eniXML data-types
                        return Uint8Value;

                    // Octet strings, the array types, EUnknown and ENoEntry return the byte array
                    // itself, not a copy.
                    default:
                        return RawValue;
                }
            }
        }

        public override string ToString() {
            // Null only when the default branch returns a null RawValue; a byte array prints as
            // its type name, System.Byte[].
            return (Value != null) ? Value.ToString() : "";
        }


        #endregion

        #region private members
        /// <summary>
        /// Constructor
        /// </summary>
        public EcEniSoeOdValue() {

        }

        /// <summary>
        /// Copies the first min(RawValue.Length, newIntLen) bytes into a buffer of newIntLen bytes,
        /// prefilled with 0xFF when a signed read finds the top bit of the last stored byte set.
        /// Example: {0xFE, 0xFF} read as four signed bytes becomes FE FF FF FF, which is -2 on a
        /// little-endian host; read unsigned it becomes FE FF 00 00, which is 65534.
        /// </summary>
        private Byte[] RawIntegerConvert(uint newIntLen, bool signedInt) {         

            // data missing or raw value too long, maximum length is 8 bytes
            if (null == RawValue || RawValue.Length < 1 || newIntLen > 8) {
                return null;
            }

            var buf = new byte[newIntLen];

            // sign handling based on scalar MSB
            if (signedInt && ((RawValue[RawValue.Length - 1] & 0x80) != 0)) {
                for (int i = 0; i < newIntLen; ++i) {
                    buf[i] = 0xFF;
                }
            }

            // copy original data into buffer
            Buffer.BlockCopy(RawValue, 0, buf, 0, Math.Min(RawValue.Length, (int)newIntLen));

            return buf;
        }

        /// <summary>
        /// Replaces RawValue with newIntLen bytes taken from the start of buf, zero-padding when
        /// buf is shorter; a length of 0 or above 8 returns false and keeps the old value.
        /// </summary>
        private bool RawIntegerConvert(byte[] buf, uint newIntLen) {
            if (null == buf || buf.Length < 1 || buf.Length > 8 || newIntLen < 1 || newIntLen > 8) {
                return false;
            }

            RawValue = new byte[newIntLen];
            Buffer.BlockCopy(buf, 0, RawValue, 0, Math.Min(buf.Length, (int)newIntLen));

            return true;
        }

        #endregion
        /// <summary>
        /// Here you can set all unsigned variables (only UDINT)
        /// </summary>
        /// <param name="uintVal">your value which is always of type int</param>
        /// <param name="byteLen">you can set the byte length so you can send your values smaller than a udint if you want</param>
        /// <returns>true if everything went fine, false if something went wrong</returns>
        public bool SetUint(UInt64 uintVal, uint byteLen) {
            // byteLen truncates from the top: SetUint(0x12345UL, 2) stores 45 23, which reads back
            // as 0x2345 on a little-endian host.
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetUint(UInt32 uintVal, uint byteLen) {
            // Only four source bytes exist here, so a byteLen above 4 pads with zeros.
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }
        public bool SetInt(Int64 intVal, uint byteLen) {
            return RawIntegerConvert(BitConverter.GetBytes(intVal), byteLen);
        }
        public bool SetInt(Int32 intVal, uint byteLen) {
            // Widening to Int64 first keeps the sign for lengths above 4: SetInt(-2, 8) stores FE
            // followed by seven FF bytes.
            return RawIntegerConvert(BitConverter.GetBytes((Int64)intVal), byteLen);
        }
    }
}
