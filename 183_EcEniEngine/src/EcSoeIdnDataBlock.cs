/*
 * Converts one SoE IDN data block between its properties and a little-endian byte buffer. A flags
 * byte records which elements the buffer holds. EncodeInternal writes name, a packed 32-bit
 * attribute word, unit, min, max and value in that fixed order and sets one flag for each element
 * it writes. DecodeInternal reads the same order, driven by the flags. The min, max and value
 * layouts depend on AttrDataEncoding, so the attribute must be known before those values are read
 * or written. The public wrappers turn any exception into a false result.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace EcEniEngine
{
    /// <summary>
    /// Holds the elements of a single IDN; a null Name, Unit or raw value means that element is
    /// left out when encoding.
    /// </summary>
    internal class EcSoeIdnDataBlock
    {
        public UInt16 Idn { get; set; } // parameter containing position in edit list, do not use in serialized data record

        //// Name
        public string Name { get; set; }

        //// Attribute fields
        public UInt16 AttrConversionFactor { get; set; }
        /// <summary>
        /// Selects the byte layout used by MinRawValue, MaxRawValue and RawValue, and only its low
        /// 3 bits are kept when packed into the attribute word.
        /// </summary>
        public EcSoeAttrDataEncoding AttrDataEncoding { get; set; }
        public bool AttrProcedureCommand { get; set; }
        /// <summary>
        /// Packed into 3 bits (bits 20 to 22), so only values 0 to 7 survive a round trip.
        /// </summary>
        public EcSoeAttrDisplayFormat AttrDisplayFormat { get; set; }
        /// <summary>
        /// Packed into 4 bits (bits 24 to 27), so the range 0 to 15 round-trips and higher bits are
        /// dropped.
        /// </summary>
        public byte AttrDecimalPoint { get; set; }
        /// <summary>
        /// Only the three write-protect bits of this mask are encoded or decoded; any other bits
        /// set here are discarded.
        /// </summary>
        public EcSoeAttributeMask AttrAccessFlags { get; set; }
        
        //// Unit
        public string Unit { get; set; }

        //// Min-,max- and current value
        public byte[] MinRawValue { get; set; }
        /// <summary>
        /// A fixed encoding needs exactly 2, 4 or 8 bytes here; a variable encoding may hold up to
        /// the maxDataLen passed to EncodeToRaw.
        /// </summary>
        public byte[] MaxRawValue { get; set; }
        public byte[] RawValue { get; set; }

        /// <summary>
        /// The flags tell which elements are present in buf, and idn is stored as given, not read
        /// from the buffer; a read past the end throws inside and comes back as false.
        /// </summary>
        public bool DecodeFromRaw(EcSoeElementFlags elementFlags, UInt16 idn, byte[] buf)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(buf)))
                {
                    return DecodeInternal(reader, idn, elementFlags);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The out values are zeroed first so they are defined on every path; buf and idn are
        /// filled only when encoding succeeds, and maxDataLen limits only the variable-length raw
        /// values.
        /// </summary>
        public bool EncodeToRaw(out EcSoeElementFlags elementFlags, out UInt16 idn, out byte[] buf, UInt16 maxDataLen)
        {
            idn = 0;
            buf = null;
            elementFlags = 0;

            try
            {
                using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
                {
                    bool retVal = EncodeInternal(writer, out elementFlags, maxDataLen);
                    if (retVal)
                    {
                        buf = ((MemoryStream)writer.BaseStream).ToArray();
                        idn = this.Idn;
                    }

                    return retVal;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each byte becomes one character, so the string length equals the number of bytes
        /// actually read.
        /// </summary>
        private string ReadAsciiString(BinaryReader reader, int charCnt)
        {
            byte[] buf = reader.ReadBytes(charCnt);
            return new ASCIIEncoding().GetString(buf);
        }

        /// <summary>
        /// Layout is a UInt16 actual length, a UInt16 maximum length that is read and ignored, then
        /// the ASCII bytes; a length above maxLen yields null.
        /// </summary>
        private string DecodeText(BinaryReader reader, int maxLen)
        {
            UInt16 charCnt = reader.ReadUInt16();
            UInt16 dummy = reader.ReadUInt16();

            if (charCnt > maxLen)
            {
                return null;
            }

            return ReadAsciiString(reader, charCnt);
        }

        /// <summary>
        /// Writes the mirror of DecodeText's layout, with maxLen stored as the second word; for
        /// example, "Speed" with maxLen 60 gives 05 00 3C 00 followed by 5 bytes.
        /// </summary>
        private bool EncodeText(BinaryWriter writer, string text, UInt16 maxLen)
        {
            if (text.Length > maxLen)
            {
                return false;
            }

            writer.Write((UInt16)text.Length);
            writer.Write(maxLen);
            writer.Write(new ASCIIEncoding().GetBytes(text));

            return true;
        }

        /// <summary>
        /// Fixed encodings read 2, 4 or 8 bytes with no header; variable encodings read a length
        /// word, skip the stored maximum, then read that many bytes; EUnknown reads nothing and
        /// returns null.
        /// </summary>
        private byte[] ReadRaw(BinaryReader reader, EcSoeAttrDataEncoding dataEncoding)
        {
            switch (dataEncoding)
            {
                case EcSoeAttrDataEncoding.E16BitFix:
                    return reader.ReadBytes(2);
                case EcSoeAttrDataEncoding.E32BitFix:
                    return reader.ReadBytes(4);
                case EcSoeAttrDataEncoding.E64BitFix:
                    return reader.ReadBytes(8);
                case EcSoeAttrDataEncoding.E8BitVar:
                case EcSoeAttrDataEncoding.E16BitVar:
                case EcSoeAttrDataEncoding.E32BitVar:
                case EcSoeAttrDataEncoding.E64BitVar:
                    UInt16 len = reader.ReadUInt16();
                    reader.ReadUInt16(); // skip max value len
                    return reader.ReadBytes(len);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fixed encodings fail unless the array has exactly the matching size; variable ones fail
        /// above maxLen; EUnknown writes nothing yet still reports success.
        /// </summary>
        private bool WriteRaw(BinaryWriter writer, byte[] buf, UInt16 maxLen, EcSoeAttrDataEncoding dataEncoding)
        {
            switch (dataEncoding)
            {
                case EcSoeAttrDataEncoding.E16BitFix:
                    if (buf.Length != 2)
                    {
                        return false;
                    }
                    writer.Write(buf, 0, 2);
                    break;
                case EcSoeAttrDataEncoding.E32BitFix:
                    if (buf.Length != 4)
                    {
                        return false;
                    }
                    writer.Write(buf, 0, 4);
                    break;
                case EcSoeAttrDataEncoding.E64BitFix:
                    if (buf.Length != 8)
                    {
                        return false;
                    }
                    writer.Write(buf, 0, 8);
                    break;
                case EcSoeAttrDataEncoding.E8BitVar:
                case EcSoeAttrDataEncoding.E16BitVar:
                case EcSoeAttrDataEncoding.E32BitVar:
                case EcSoeAttrDataEncoding.E64BitVar:
                    if (buf.Length > maxLen)
                    {
                        return false;
                    }

                    writer.Write((UInt16)buf.Length);
                    writer.Write(maxLen);
                    writer.Write(buf);
                    break;
            }

            return true;
        }

        /// <summary>
        /// The attribute word is always written and flagged, while the other elements are written
        /// only when non-null; the write order must match the read order in DecodeInternal.
        /// </summary>
        private bool EncodeInternal(BinaryWriter writer, out EcSoeElementFlags elementFlags, UInt16 maxDataLen)
        {
            elementFlags = 0;

            //// Encode NAME

            if (Name != null)
            {
                if (!EncodeText(writer, Name, 60))
                {
                    return false;
                }
                elementFlags |= EcSoeElementFlags.EName;
            }

            //// Encode ATTRIBUTE

            UInt32 attrData = 0;

            // Example: factor 1, E32BitFix (2), EUintDec (1), decimal point 3 and EWriteProtectCp3
            // give 0x00000001 | 0x00020000 | 0x00100000 | 0x03000000 | 0x20000000 = 0x23120001.
            attrData |= AttrConversionFactor & (UInt32)EcSoeAttributeMask.EConversionFactor;
            attrData |= ((UInt32)AttrDataEncoding << 16) & (UInt32)EcSoeAttributeMask.EDataEncoding; 
            attrData |= AttrProcedureCommand ? (UInt32)EcSoeAttributeMask.EProcedureCommand : 0;
            attrData |= ((UInt32)AttrDisplayFormat << 20) & (UInt32)EcSoeAttributeMask.EDataTypeAndDisplayFormat;
            attrData |= ((UInt32)AttrDecimalPoint << 24) & (UInt32)EcSoeAttributeMask.EDecimalPoint;
            attrData |= (UInt32)AttrAccessFlags & (UInt32)( EcSoeAttributeMask.EWriteProtectCp2 | EcSoeAttributeMask.EWriteProtectCp3 | EcSoeAttributeMask.EWriteProtectCp4);

            writer.Write(attrData);
            elementFlags |= EcSoeElementFlags.EAttribute;

            //// Encode unit
            if (Unit != null)
            {
                if (!EncodeText(writer, Unit, 12))
                {
                    return false;
                }
                elementFlags |= EcSoeElementFlags.EUnit;
            }

            //// Encode min value
            if (MinRawValue != null)
            {
                if (!WriteRaw(writer, MinRawValue, maxDataLen, this.AttrDataEncoding))
                {
                    return false;
                }
                elementFlags |= EcSoeElementFlags.EMin;
            }

            //// Encode max value
            if (MaxRawValue != null)
            {
                if (!WriteRaw(writer, MaxRawValue, maxDataLen, this.AttrDataEncoding))
                {
                    return false;
                }
                elementFlags |= EcSoeElementFlags.EMax;
            }

            //// Encode current value
            if (RawValue != null)
            {
                if (!WriteRaw(writer, RawValue, maxDataLen, this.AttrDataEncoding))
                {
                    return false;
                }
                elementFlags |= EcSoeElementFlags.EValue;
            }

            return true;
        }

        /// <summary>
        /// Name, Unit and the attribute fields keep their earlier values when their flags are
        /// absent, but the three raw values are reset to null.
        /// </summary>
        private bool DecodeInternal(BinaryReader reader, UInt16 idn, EcSoeElementFlags elementFlags)
        {
            //// Idn
            Idn = idn;

            //// Decode NAME
            if ((elementFlags & EcSoeElementFlags.EName) != 0)
            {
                Name = DecodeText(reader, 60);
            }

            //// Decode ATTRIBUTE
            if ((elementFlags & EcSoeElementFlags.EAttribute) != 0)
            {
                // If EAttribute is not flagged, AttrDataEncoding keeps its prior value and still
                // decides how the raw values below are read; the fields are split out by reversing
                // the shifts and masks used in EncodeInternal.
                EcSoeAttributeMask attrData = (EcSoeAttributeMask)reader.ReadUInt32();

                AttrConversionFactor = (UInt16)((UInt32)attrData & (UInt32)EcSoeAttributeMask.EConversionFactor);
                AttrDataEncoding = (EcSoeAttrDataEncoding)(byte)(((UInt32)attrData & (UInt32)EcSoeAttributeMask.EDataEncoding) >> 16);
                AttrProcedureCommand = (attrData & EcSoeAttributeMask.EProcedureCommand) != 0;
                AttrDisplayFormat = (EcSoeAttrDisplayFormat)(byte)(((UInt32)attrData & (UInt32)EcSoeAttributeMask.EDataTypeAndDisplayFormat) >> 20);
                AttrDecimalPoint = (byte)(((UInt32)attrData & (UInt32)EcSoeAttributeMask.EDecimalPoint) >> 24);
                AttrAccessFlags = attrData & (EcSoeAttributeMask.EWriteProtectCp2 | EcSoeAttributeMask.EWriteProtectCp3 | EcSoeAttributeMask.EWriteProtectCp4);
            }

            //// Decode unit
            if ((elementFlags & EcSoeElementFlags.EUnit) != 0)
            {
                Unit = DecodeText(reader, 12);
            }

            //// Decode min value
            MinRawValue = (elementFlags & EcSoeElementFlags.EMin) != 0 ? ReadRaw(reader, this.AttrDataEncoding) : null;

            //// Decode max value
            MaxRawValue = (elementFlags & EcSoeElementFlags.EMax) != 0 ? ReadRaw(reader, this.AttrDataEncoding) : null;

            //// Decode current value
            RawValue = (elementFlags & EcSoeElementFlags.EValue) != 0 ? ReadRaw(reader, this.AttrDataEncoding) : null;

            return true;
        }
    }
}
