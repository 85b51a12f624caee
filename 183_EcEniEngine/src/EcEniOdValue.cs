/*
 * Holds an object-dictionary value as raw bytes together with its data type, and reads those bytes
 * back as typed values. Each typed property interprets RawValue in BitConverter's byte order. The
 * 16-, 32- and 64-bit integer readers first pass through RawIntegerConvert, which widens or cuts
 * the bytes to the target size and extends the sign for signed reads. Value picks the reader that
 * matches Type, and ToString shows its result. Writers either set RawValue directly to the exact
 * width of the type, or use SetInt/SetUint, which store the low bytes of a number in a buffer of
 * the requested length.
 */
using System;
using System.Text;

namespace EcEniEngine
{
    public class EcEniOdValue
    {
        public byte[] RawValue { get; set; }
        public EcEniOdDataType Type { get; set; }

        /// <summary>
        /// Any nonzero first byte reads as true, and a null or empty buffer reads as false. The
        /// setter reuses an existing one-byte buffer and replaces a buffer of any other size with a
        /// new one.
        /// </summary>
        public bool BooleanValue
        {
            get
            {
                if (RawValue == null || RawValue.Length == 0)
                    return false;
                return RawValue[0] != 0;
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];
                RawValue[0] = value ? (byte)1 : (byte)0;
            }
        }

        /// <summary>
        /// Decodes all bytes as ASCII, so trailing zero bytes stay in the text, and a null buffer
        /// reads as an empty string. The setter rejects a null value through the assertion and
        /// leaves RawValue unchanged.
        /// </summary>
        public string AsciiStringValue
        {
            get
            {
                if (RawValue == null)
                    return "";

                var e = new ASCIIEncoding();
                return e.GetString(RawValue);
            }
            set
            {
                if (DraneZa.Logger.InternalError.Assert(value != null, "AsciiStringValue: value is null")) return;
                var e = new ASCIIEncoding();
                RawValue = e.GetBytes(value);
            }
        }

        /// <summary>
        /// Uses UnicodeEncoding's default of UTF-16 little-endian, two bytes per character;
        /// GetBytes writes no byte order mark.
        /// </summary>
        public string UnicodeStringValue
        {
            get
            {
                if (RawValue == null)
                    return "";

                var e = new UnicodeEncoding();
                return e.GetString(RawValue);
            }
            set
            {
                if (DraneZa.Logger.InternalError.Assert(value != null, "UnicodeStringValue: value is null")) return;
                var e = new UnicodeEncoding();
                RawValue = e.GetBytes(value);
            }
        }

        public float Real32Value
        {
            get
            {
                // The buffer must be exactly 4 bytes; any other size, including a 2-byte or 8-byte
                // buffer, reads as NaN instead of being converted.
                if (RawValue == null || RawValue.Length != 4)
                    return Single.NaN;

                return BitConverter.ToSingle(RawValue, 0);
            }
            set
            {
                RawValue = BitConverter.GetBytes(value);
            }
        }

        public double Real64Value
        {
            get
            {
                // Exactly 8 bytes are required here; any other size reads as NaN.
                if (RawValue == null || RawValue.Length != 8)
                    return Double.NaN;

                return BitConverter.ToDouble(RawValue, 0);
            }
            set
            {
                RawValue = BitConverter.GetBytes(value);
            }
        }

        public byte Uint8Value
        {
            get
            {
                // An empty buffer reads as 255, and a longer buffer yields only its first byte.
                if (RawValue == null || RawValue.Length < 1)
                    return byte.MaxValue;
                return RawValue[0];
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];
                RawValue[0] = value;
            }
        }

        public UInt16 Uint16Value
        {
            get
            {
                // Missing data reads as UInt16.MaxValue. A one-byte buffer {0xFE} is zero-padded
                // to FE 00 and reads as 254.
                byte[] buf = RawIntegerConvert(2, false);
                return buf == null ? UInt16.MaxValue : BitConverter.ToUInt16(buf, 0);
            }
        }

        public UInt32 Uint32Value
        {
            get
            {
                byte[] buf = RawIntegerConvert(4, false);
                return buf == null ? UInt32.MaxValue : BitConverter.ToUInt32(buf, 0);
            }
        }

        public UInt64 Uint64Value
        {
            get
            {
                byte[] buf = RawIntegerConvert(8, false);
                return buf == null ? UInt64.MaxValue : BitConverter.ToUInt64(buf, 0);
            }
        }

        public sbyte Int8Value
        {
            get
            {
                // An empty buffer reads as 127. The byte's bits are reinterpreted, so 0xFE reads
                // as -2.
                if (RawValue == null || RawValue.Length < 1)
                    return sbyte.MaxValue;

                return unchecked((sbyte)RawValue[0]);
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                    RawValue = new byte[1];
                RawValue[0] = unchecked((byte)value);
            }
        }

        public Int16 Int16Value
        {
            get
            {
                // Sign-extended: a one-byte buffer {0xFE} becomes FE FF and reads as -2. Missing
                // data reads as -1.
                byte[] buf = RawIntegerConvert(2, true);
                return buf == null ? (Int16)(-1) : BitConverter.ToInt16(buf, 0);
            }
        }

        public Int32 Int32Value
        {
            get
            {
                byte[] buf = RawIntegerConvert(4, true);
                return buf == null ? -1 : BitConverter.ToInt32(buf, 0);
            }
        }

        public Int64 Int64Value
        {
            get
            {
                byte[] buf = RawIntegerConvert(8, true);
                return buf == null ? -1 : BitConverter.ToInt64(buf, 0);
            }
        }

        /// <summary>
        /// Chooses a reader from Type. Sizes without their own reader go to the next wider one:
        /// EInteger24 and EUnsigned24 read as 32-bit, the 40-, 48- and 56-bit types as 64-bit, and
        /// the time types as unsigned 64-bit. Bit fields of up to 8 bits read as a byte, and 9 to
        /// 16 bits as a 16-bit word. Octet strings, arrays and any other type fall to the default
        /// and return the raw byte array itself.
        /// </summary>
        public object Value
        {
            get
            {
                switch (Type)
                {
                    case EcEniOdDataType.EInteger8:
                        return Int8Value;

                    case EcEniOdDataType.EInteger16:
                        return Int16Value;

                    // A 3-byte EInteger24 value {0x00,0x00,0x80} has the top bit of its last byte
                    // set. It is therefore padded with FF to 00 00 80 FF and reads as a negative
                    // Int32.
                    case EcEniOdDataType.EInteger24:
                    case EcEniOdDataType.EInteger32:
                        return Int32Value;

                    case EcEniOdDataType.EInteger40:
                    case EcEniOdDataType.EInteger48:
                    case EcEniOdDataType.EInteger56:
                    case EcEniOdDataType.EInteger64:
                        return Int64Value;

                    case EcEniOdDataType.EUnsigned8:
                        return Uint8Value;

                    case EcEniOdDataType.EUnsigned16:
                        return Uint16Value;

                    case EcEniOdDataType.EUnsigned24:
                    case EcEniOdDataType.EUnsigned32:
                        return Uint32Value;

                    case EcEniOdDataType.EUnsigned40:
                    case EcEniOdDataType.EUnsigned48:
                    case EcEniOdDataType.EUnsigned56:
                    case EcEniOdDataType.ETimeOfDay:
                    case EcEniOdDataType.ETimeDifference:
                    case EcEniOdDataType.EUnsigned64:
                        return Uint64Value;

                    case EcEniOdDataType.EReal32:
                        return Real32Value;

                    case EcEniOdDataType.EReal64:
                        return Real64Value;

                    case EcEniOdDataType.EVisibleString:
                        return AsciiStringValue;

                    case EcEniOdDataType.EUnicodeString:
                        return UnicodeStringValue;

                    case EcEniOdDataType.EBoolean:
                    case EcEniOdDataType.EBit:
                        return BooleanValue;

                    case EcEniOdDataType.EByte:
                        return Uint8Value;

                    case EcEniOdDataType.EWord:
                    case EcEniOdDataType.EBit9:
                    case EcEniOdDataType.EBit10:
                    case EcEniOdDataType.EBit11:
                    case EcEniOdDataType.EBit12:
                    case EcEniOdDataType.EBit13:
                    case EcEniOdDataType.EBit14:
                    case EcEniOdDataType.EBit15:
                    case EcEniOdDataType.EBit16:
                    case EcEniOdDataType.EBitArr16:
                        return Uint16Value;

                    case EcEniOdDataType.EDword:
                    case EcEniOdDataType.EBitArr32:
                        return Uint32Value;

                    case EcEniOdDataType.EBit1:
                    case EcEniOdDataType.EBit2:
                    case EcEniOdDataType.EBit3:
                    case EcEniOdDataType.EBit4:
                    case EcEniOdDataType.EBit5:
                    case EcEniOdDataType.EBit6:
                    case EcEniOdDataType.EBit7:
                    case EcEniOdDataType.EBit8:
                    case EcEniOdDataType.EBitArr8:
                        return Uint8Value;

                    default:
                        return RawValue;
                }
            }
        }

        public override string ToString()
        {
            // Value is null only when the default branch returns a null RawValue, and that case
            // produces an empty string.
            return Value == null ? "" : Value.ToString();
        }

        /// <summary>
        /// Builds a buffer of newIntLen bytes from RawValue: shorter data is padded, and longer
        /// data keeps only its first newIntLen bytes. Padding is 0x00, or 0xFF for signed reads
        /// when the top bit of the last stored byte is set. Returns null for a null or empty
        /// buffer, or for a length above 8.
        /// </summary>
        private byte[] RawIntegerConvert(uint newIntLen, bool signedInt)
        {
            if (RawValue == null || RawValue.Length < 1 || newIntLen > 8) return null;

            var newData = new byte[newIntLen];
            if (signedInt)
            {
                if ((RawValue[RawValue.Length - 1] & 0x80) != 0)
                {
                    // The source type is signed and sign bit is set. The extended bytes need to be padded with FFs
                    for (int i = 0; i < newIntLen; ++i)
                    {
                        newData[i] = 0xFF;
                    }
                }
            }
            // The buffer is filled with FF before copying, so FF remains only in the bytes the
            // copy does not reach, which produces the sign extension.
            Buffer.BlockCopy(RawValue, 0, newData, 0, Math.Min(RawValue.Length, (int)newIntLen));
            return newData;
        }

        /// <summary>
        /// Stores the first newIntLen bytes of buf as the new RawValue, padding with zeros when buf
        /// is shorter. Lengths of 0 or above 8 return false and keep the old RawValue.
        /// </summary>
        private bool RawIntegerConvert(byte[] buf, uint newIntLen)
        {
            if (buf == null || buf.Length < 1 || buf.Length > 8 || newIntLen < 1 || newIntLen > 8) return false;
            RawValue = new byte[newIntLen];
            Buffer.BlockCopy(buf, 0, RawValue, 0, Math.Min(buf.Length, (int)newIntLen));
            return true;
        }

        /// <summary>
        /// Keeps the low byteLen bytes, so on a little-endian machine SetUint(0x123456, 3) stores
        /// 56 34 12.
        /// </summary>
        public bool SetUint(UInt64 uintVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetUint(UInt32 uintVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetInt(Int64 intVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes(intVal), byteLen);
        }

        /// <summary>
        /// Widening to Int64 first gives the source buffer its sign bytes, so SetInt(-1, 8) stores
        /// eight FF bytes instead of four FF bytes followed by zeros.
        /// </summary>
        public bool SetInt(Int32 intVal, uint byteLen)
        {
            return RawIntegerConvert(BitConverter.GetBytes((Int64)intVal), byteLen);
        }
    }
}
