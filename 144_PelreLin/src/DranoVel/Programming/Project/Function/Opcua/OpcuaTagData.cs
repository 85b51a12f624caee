/*
 * Turns a list of tag variables into a byte image: a 32-byte header followed by one 64-byte record
 * per variable, with multi-byte fields mostly written big-endian. GenerateOpcuaCodeDataBuf
 * computes the sizes and allocates a zero-filled buffer. It then writes the records in list order
 * and fills the header last, because the header's CRC-32 covers every byte from offset 8 to the
 * end, records included. Each record writer writes at the shared startPt offset, which the loop
 * moves 64 bytes per variable. The address and data-type parsers pass their results to the writers
 * through instance fields that are reset for each record, so these steps must run in the order
 * shown.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.Function.Opcua
{
    /// <summary>
    /// One instance can be reused: each build replaces the buffer array and rewinds startPt, but
    /// the scratch fields make concurrent builds on one instance interfere.
    /// </summary>
    public class OpcuaTagData
    {
        /// <summary>
        /// Byte offsets of the header fields; TAGDATA_END (32) is both the header length and the
        /// offset of the first record.
        /// </summary>
        public enum Header
        {
            TAGDATA_ID        = 0, // 4 bytes
            TAGDATA_CHK       = 4, // 4 bytes
            TAGDATA_NUM       = 8, // 2 bytes
            TAGDATA_BUF_SIZE  = 10, // 2 bytes
            TAGDATA_BUF_ADDR  = 12, // 4 bytes
            TAGDATA_RESERVE   = 16, // 16 bytes
            TAGDATA_END       = 32
        };

        // 64 bytes
        public enum DATA
        {
            /// <summary>
            /// The name field spans bytes 0 to 40, the 41 bytes before TAG_RESERVE.
            /// </summary>
            TAG_NAME          = 0,
            TAG_RESERVE       = 41, // 1 bytes
            DATA_SIZE         = 42, // 2 bytes
            DEV_INDEX         = 44, // 4 bytes
            DEV_TYPE          = 48, // 2 bytes
            DATA_TYPE         = 50, // 2 bytes
            /// <summary>
            /// Bytes 54 to 57, between ARY_ELEMENT and BIT_INDEX, are never written and keep the
            /// zero from allocation, as do both reserve fields.
            /// </summary>
            ARY_ELEMENT       = 52, // 2 bytes
            BIT_INDEX         = 58, // 2 bytes
            TAG_RESERVE1      = 60, // 4 bytes
            TAG_END           = 64
        };

        /// <summary>
        /// Native CRC-32 over the first num_bytes of input_str; the library is loaded on the first
        /// call, and a missing CrcLib.dll throws DllNotFoundException at that point.
        /// </summary>
        [DllImport("CrcLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint Gen_crc_32(byte[] input_str, int num_bytes);

        /// <summary>
        /// Supplies the byte size written into each record's DATA_SIZE field.
        /// </summary>
        private ITagTypeSizer tagTypeSizer;
        /// <summary>
        /// Owns the output image; InitialHeader gives it a new array on every build.
        /// </summary>
        private OpcuaTagDataBuf codeDataBuf = new OpcuaTagDataBuf();
        /// <summary>
        /// Header values computed in InitialHeader and later serialized by AllocateHeader.
        /// </summary>
        private OpcuaTagFormat tagFormat = new OpcuaTagFormat();
        /// <summary>
        /// Per-record scratch values: AddressParser sets devType, devIndex and bitIndex,
        /// DataTypeParser sets dataTypeID and arrayLen, and the allocate methods zero them first so
        /// one variable never inherits another's values.
        /// </summary>
        private int devType;
        private int devIndex;
        private int bitIndex;
        private int dataTypeID;
        private int arrayLen;
        /// <summary>
        /// Write offset of the current record; it starts right after the header and is set back
        /// there at the start of each build.
        /// </summary>
        private int startPt = (int)Header.TAGDATA_END;


        public OpcuaTagData(ITagTypeSizer tagTypeSizer)
        {
            this.tagTypeSizer = tagTypeSizer;
        }

        /// <summary>
        /// Null until a build runs with a non-null list, otherwise the image from the most recent
        /// build.
        /// </summary>
        public byte[] CodeData
        {
            get { return codeDataBuf.CodeData; }
        }

        public void GenerateOpcuaCodeDataBuf(ObservableCollection<Variable> opcuaVarList)
        {
            // A null list leaves the previous image, if any, untouched.
            if (opcuaVarList == null) return;

            // Runs first because the buffer length and the record area both depend on the variable
            // count.
            InitialHeader(opcuaVarList);
            // Rewinds the write offset to the first record so a repeated build does not start
            // where the previous one ended.
            startPt = tagFormat.ConsumedDataBufBegAddr;
            AllocateTagByte(opcuaVarList, startPt);
            // Must follow the records, since the checksum is computed over the bytes they occupy.
            AllocateHeader();
        }

        private void InitialHeader(ObservableCollection<Variable> opcuaVarList)
        {
            tagFormat.ConsumedNum = opcuaVarList.Count;
            // Example: three variables give a 3 × 64 = 192-byte record area, so records start at
            // 32, 96 and 160.
            tagFormat.ConsumedDataBufSize = tagFormat.ConsumedNum * (int)DATA.TAG_END;
            tagFormat.ConsumedDataBufBegAddr = (int)Header.TAGDATA_END;

            // CodeLen is 32 + 64 × count, 224 in the example; the new array is zero-filled, which
            // gives every unwritten and padding byte its zero value.
            codeDataBuf.CodeLen = tagFormat.ConsumedDataBufBegAddr + tagFormat.ConsumedDataBufSize;
            codeDataBuf.CodeData = new byte[codeDataBuf.CodeLen];
        }

        private void AllocateHeader()
        {
            // The checksum goes last because it reads the count, size and address bytes written
            // just before it.
            AllocateTagId();
            AllocateConsumedNum();
            AllocateConsumedDataBufSize();
            AllocateConsumedDataBufBegAddr();
            AllocateCrc32Checksum();
        }

        private void AllocateTagId()
        {
            codeDataBuf.CodeData[(int)Header.TAGDATA_ID + 0] = (byte)'T';
            codeDataBuf.CodeData[(int)Header.TAGDATA_ID + 1] = (byte)'A';
            codeDataBuf.CodeData[(int)Header.TAGDATA_ID + 2] = (byte)'G';
            codeDataBuf.CodeData[(int)Header.TAGDATA_ID + 3] = (byte)'2';
        }

        private void AllocateConsumedNum()
        {
            // Convert.ToUInt16 throws OverflowException above 65535 variables; on a little-endian
            // host the two bytes are reversed so the count is stored high byte first, the order a
            // big-endian host produces already.
            byte[] tmp = BitConverter.GetBytes(Convert.ToUInt16(tagFormat.ConsumedNum));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 0, codeDataBuf.CodeData, (int)Header.TAGDATA_NUM, tmp.Length);
            }
            else
            {
                Array.Copy(tmp, 0, codeDataBuf.CodeData, (int)Header.TAGDATA_NUM, tmp.Length);
            }
        }

        private void AllocateConsumedDataBufSize()
        {
            // Also stored in 16 bits, so 1024 or more variables (1024 × 64 = 65536) make
            // Convert.ToUInt16 throw, leaving CodeData with its records written but an incomplete
            // header.
            byte[] tmp = BitConverter.GetBytes(Convert.ToUInt16(tagFormat.ConsumedDataBufSize));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 0, codeDataBuf.CodeData, (int)Header.TAGDATA_BUF_SIZE, tmp.Length);
            }
            else
            {
                Array.Copy(tmp, 0, codeDataBuf.CodeData, (int)Header.TAGDATA_BUF_SIZE, tmp.Length);
            }
        }

        private void AllocateConsumedDataBufBegAddr()
        {
            // All four bytes of the int are written big-endian; the value 32 is stored as 00 00 00
            // 20.
            byte[] tmp = BitConverter.GetBytes(tagFormat.ConsumedDataBufBegAddr);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 0, codeDataBuf.CodeData, (int)Header.TAGDATA_BUF_ADDR, tmp.Length);
            }
            else
            {
                Array.Copy(tmp, 0, codeDataBuf.CodeData, (int)Header.TAGDATA_BUF_ADDR, tmp.Length);
            }
        }

        private void AllocateCrc32Checksum()
        {
            // Covers bytes 8 to CodeLen - 1, so the ID and the checksum field itself are left out
            // and the checksum does not depend on its own value; a 224-byte buffer gives 216 bytes
            // here.
            byte[] crcBuf = new byte[codeDataBuf.CodeLen - (int)Header.TAGDATA_NUM];
            Array.Copy(codeDataBuf.CodeData, (int)Header.TAGDATA_NUM, crcBuf, 0, codeDataBuf.CodeLen - (int)Header.TAGDATA_NUM);

            tagFormat.DataCheckSum = Gen_crc_32(crcBuf, crcBuf.Length);

            // Unlike the other header fields, the checksum is copied in host byte order with no
            // reversal.
            byte[] tmp = BitConverter.GetBytes(tagFormat.DataCheckSum);
            Array.Copy(tmp, 0, codeDataBuf.CodeData, (int)Header.TAGDATA_CHK, tmp.Length);
        }

        private void AllocateTagByte(System.Collections.ObjectModel.ObservableCollection<PelreLin.DranoVel.Tag.Variable> varWorkSheetList, int startPt)
        {
            // startPt already points at the first record; each pass writes one record and then
            // moves startPt 64 bytes on, so records follow list order with no gaps.
            for (int i = 0; i < varWorkSheetList.Count(); i++)
            {
                AllocateTagByte(varWorkSheetList[i]);
                this.startPt = this.startPt + (int)DATA.TAG_END;
            }
        }

        private void AllocateTagByte(Variable var)
        {
            // Each writer fills its own fixed fields relative to startPt, so their relative order
            // does not change the output.
            AllocateTagName(var);
            AllocateDataSize(var);
            AllocateAddress(var);
            AllocateDataType(var);
        }

        private void AllocateTagName(Variable var)
        {
            // A name longer than 41 bytes in the default code page is cut to fit the name field.
            byte[] tmp = Encoding.Default.GetBytes(var.Name);
            // A shorter name is followed by zero bytes left from allocation, which is the only
            // terminator; a null name makes GetBytes throw ArgumentNullException.
            Array.Copy(tmp, 0, codeDataBuf.CodeData, startPt + (int)DATA.TAG_NAME, Math.Min(tmp.Length, (int)DATA.TAG_RESERVE - (int)DATA.TAG_NAME));
        }

        private void AllocateDataSize(Variable var)
        {
            // Bytes 2 and 3 of the big-endian form are taken, which for a four-byte value is its
            // low 16 bits; higher bits are dropped.
            byte[] tmp = BitConverter.GetBytes(tagTypeSizer.GetSpecialTagSupportTypeByteSizeOPCUA(var.DataType));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.DATA_SIZE, 2);
            }
            else
            {
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.DATA_SIZE, 2);
            }
        }

        private void AllocateAddress(Variable var)
        {
            devType = 0;
            devIndex = 0;
            bitIndex = 0;

            // AddressParser assigns its results to the instance fields through this., and the next
            // three calls read those fields, which is why they are zeroed just above.
            AddressParser(var.Address, devType, devIndex, bitIndex);
            AllocateDeviceType(devType);
            AllocateDeviceIndex(devIndex);
            AllocateDeviceBitIndex(bitIndex);
        }

        private void AllocateDeviceType(int devType)
        {
            // Only the low 16 bits are kept, big-endian, so the unknown-prefix value -1 is stored
            // as FF FF.
            byte[] tmp = BitConverter.GetBytes(devType);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.DEV_TYPE, 2);
            }
            else
            {
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.DEV_TYPE, 2);
            }
        }

        private void AllocateDeviceIndex(int devIndex)
        {
            // The device index is the one record field stored as a full four-byte big-endian int,
            // for example 100 becomes 00 00 00 64.
            byte[] tmp = BitConverter.GetBytes(devIndex);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 0, codeDataBuf.CodeData, startPt + (int)DATA.DEV_INDEX, tmp.Length);
            }
            else
            {
                Array.Copy(tmp, 0, codeDataBuf.CodeData, startPt + (int)DATA.DEV_INDEX, tmp.Length);
            }
        }

        private void AllocateDeviceBitIndex(int bitIndex)
        {
            // Low 16 bits, big-endian: bit 3 is stored as 00 03.
            byte[] tmp = BitConverter.GetBytes(bitIndex);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.BIT_INDEX, 2);
            }
            else
            {
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.BIT_INDEX, 2);
            }
        }

        private void AllocateDataType(Variable var)
        {
            // Reset per record so an unsupported type leaves 0 and a non-array leaves an element
            // count of 0.
            dataTypeID = 0;
            arrayLen = 0;

            DataTypeParser(var.DataType);
            AllocateDataType(dataTypeID);
            AllocateArrayElement(arrayLen);
        }

        private void AllocateDataType(int dataTypeID)
        {
            // Same low-16-bit big-endian encoding; DINT's 196 is stored as 00 C4.
            byte[] tmp = BitConverter.GetBytes(dataTypeID);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.DATA_TYPE, 2);
            }
            else
            {
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.DATA_TYPE, 2);
            }
        }

        private void AllocateArrayElement(int arrayLen)
        {
            // An element count above 65535 loses its upper bits here.
            byte[] tmp = BitConverter.GetBytes(arrayLen);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(tmp);
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.ARY_ELEMENT, 2);
            }
            else
            {
                Array.Copy(tmp, 2, codeDataBuf.CodeData, startPt + (int)DATA.ARY_ELEMENT, 2);
            }
        }

        private void AddressParser(string addr, int devType, int devIndex, int bitIndex)
        {
            // A leading D before X or Y is removed so DX and DY addresses parse as X and Y; DX5
            // becomes X5, giving devType 0 and devIndex 5.
            if (addr.StartsWith("DX") || addr.StartsWith("DY"))
            {
                addr = addr.Substring(1, addr.Length - 1);
            }

            // Prefixes are tested in this order, so the two-letter SM and SR tests must stay ahead
            // of the single S test; an empty address throws ArgumentOutOfRangeException here, and
            // a null one has already thrown NullReferenceException at StartsWith.
            if (addr.Substring(0, 1) == "X")
            {
                // X Device
                this.devType = 0;
                if (addr.Contains("."))
                {
                    // has bitIndex
                    int pointPos = addr.IndexOf('.');
                    // Example: X10.3 gives pointPos 3, devIndex 10 from the digits between prefix
                    // and dot, and bitIndex 3 from the digits after it; non-numeric parts make
                    // Int32.Parse throw FormatException.
                    this.devIndex = Int32.Parse(addr.Substring(1, pointPos - 1));
                    this.bitIndex = Int32.Parse(addr.Substring(pointPos + 1, addr.Length - (pointPos + 1)));
                }
                else
                {
                    this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else if (addr.Substring(0, 1) == "Y")
            {
                // Y device
                this.devType = 1;
                if (addr.Contains("."))
                {
                    int pointPos = addr.IndexOf('.');
                    this.devIndex = Int32.Parse(addr.Substring(1, pointPos - 1));
                    this.bitIndex = Int32.Parse(addr.Substring(pointPos + 1, addr.Length - (pointPos + 1)));
                }
                else
                {
                    this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else if (addr.Substring(0, 1) == "M")
            {
                // M device
                this.devType = 2;
                // M, SM, SR, L, S, T, C, HC and E addresses take no bit part, so an address such
                // as M1.2 passes "1.2" to Int32.Parse and throws FormatException.
                this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 2) == "SM")
            {
                // SM device
                this.devType = 3;
                // Example: SM12 gives devType 3 and devIndex 12.
                this.devIndex = Int32.Parse(addr.Substring(2, addr.Length - 2));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 2) == "SR")
            {
                // SR device
                this.devType = 4;
                this.devIndex = Int32.Parse(addr.Substring(2, addr.Length - 2));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "D")
            {
                // D device
                this.devType = 5;
                // Example: D100.4 gives devType 5, devIndex 100 and bitIndex 4; DX and DY
                // addresses never reach this branch because their D was stripped above.
                if (addr.Contains("."))
                {
                    // has bitIndex
                    int pointPos = addr.IndexOf('.');
                    this.devIndex = Int32.Parse(addr.Substring(1, pointPos - 1));
                    this.bitIndex = Int32.Parse(addr.Substring(pointPos + 1, addr.Length - (pointPos + 1)));
                }
                else
                {
                    this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else if (addr.Substring(0, 1) == "L")
            {
                // L device
                this.devType = 7;
                this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "S")
            {
                // S device
                this.devType = 8;
                this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "T")
            {
                // T device
                this.devType = 9;
                this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "C")
            {
                // C device
                this.devType = 11;
                this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 2) == "HC")
            {
                // HC device
                this.devType = 13;
                this.devIndex = Int32.Parse(addr.Substring(2, addr.Length - 2));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "E")
            {
                // E device
                this.devType = 15;
                this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "W")
            {
                // W device
                this.devType = 17;
                if (addr.Contains("."))
                {
                    // has bitIndex
                    int pointPos = addr.IndexOf('.');
                    this.devIndex = Int32.Parse(addr.Substring(1, pointPos - 1));
                    this.bitIndex = Int32.Parse(addr.Substring(pointPos + 1, addr.Length - (pointPos + 1)));
                }
                else
                {
                    this.devIndex = Int32.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else
            {
                // An unrecognised prefix still yields a record, with devType -1 and a zero index
                // and bit.
                this.devType = -1;
                this.devIndex = 0;
                this.bitIndex = 0;
            }
        }

        private void DataTypeParser(BaseType dataType)
        {
            // Results go to the dataTypeID and arrayLen fields, which AllocateDataType zeroes
            // before the call.
            if (dataType is ElementaryType)
            {
                ElementaryType elementaryType = dataType as ElementaryType;
                switch (elementaryType.DataType)
                {
                    case ElementaryDataType.BOOL:
                        dataTypeID = 193;
                        break;
                    case ElementaryDataType.INT:
                        dataTypeID = 195;
                        break;
                    case ElementaryDataType.DINT:
                        dataTypeID = 196;
                        break;
                    case ElementaryDataType.UINT:
                        dataTypeID = 202;
                        break;
                    case ElementaryDataType.REAL:
                        dataTypeID = 210;
                        break;
                    case ElementaryDataType.LREAL:
                        dataTypeID = 211;
                        break;
                    // Elementary types not listed above keep dataTypeID 0.
                    default:
                        break;
                }
            }
            else if (dataType is ArrayType)
            {
                ArrayType arrayType = dataType as ArrayType;
                // The element type decides dataTypeID: an array of 10 REAL gives arrayLen 10 and
                // dataTypeID 210; if the element type is itself an array, the inner call
                // overwrites arrayLen with the inner count.
                arrayLen = arrayType.GetArrayCount();
                DataTypeParser(arrayType.BaseType);
            }
            else
            {
                // not support type
                dataTypeID = 0;
            }
        }
    }
}
