/*
 * Builds the byte image of an EIP tag configuration: a 32-byte header followed by one 64-byte
 * record per consumed variable and then one per produced variable. GenerateEipCodeDataBuf sets the
 * order: InitialHeader sizes a fresh buffer and computes offsets, AllocateTagByte fills each
 * record at the shared startPt cursor, and AllocateHeader writes the header last so that its
 * checksum covers the finished records. Multi-byte numbers are written big-endian, except the
 * checksum, which is copied in native byte order. The parse fields devType, devIndex, bitIndex,
 * dataTypeID and arrayLen are scratch state that is reset for each record and read straight after
 * parsing.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Eip
{
    using PelreLin.DranoVel.Communication.CommProcessUtility;
    using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;

    public class TagData
    {
        /// <summary>
        /// Holds the output array and its length; CodeData is replaced with a fresh zeroed array on
        /// every build.
        /// </summary>
        private TagDataBuf codeDataBuf = new TagDataBuf();
        /// <summary>
        /// Supplies the byte size written into each record's data-size field.
        /// </summary>
        private ITagTypeSizer tagTypeSizer;
        /// <summary>
        /// Carries the counts, sizes and offsets computed by InitialHeader, which AllocateHeader
        /// then serializes.
        /// </summary>
        private TagFormat tagFormat = new TagFormat();
        /// <summary>
        /// Per-record parse results: AddressParser sets the three address fields, DataTypeParser
        /// sets the type ID and array length, and the Allocate methods read them right after.
        /// </summary>
        private int devType;
        private int devIndex;
        private int bitIndex;
        private int dataTypeID;
        private int arrayLen;
        /// <summary>
        /// Write cursor for the current 64-byte record. It starts just past the 32-byte header and
        /// is set back there at the start of each build.
        /// </summary>
        private int startPt = 32;

        public TagData(ITagTypeSizer tagTypeSizer)
        {
            this.tagTypeSizer = tagTypeSizer;
        }

        /// <summary>
        /// Null until the first build with non-null lists; each build replaces the array rather
        /// than reusing it.
        /// </summary>
        public byte[] CodeData
        {
            get
            {
                return this.codeDataBuf.CodeData;
            }
        }

        /// <summary>
        /// Example: 2 consumed and 1 produced variables give a 32 + 128 + 64 = 224-byte buffer,
        /// with consumed records at 32 and 96 and the produced record at 160.
        /// </summary>
        public void GenerateEipCodeDataBuf(ObservableCollection<Variable> consumedVarList, ObservableCollection<Variable> producedVarList)
        {
            // If either list is null the call does nothing, and CodeData keeps whatever the
            // previous build left.
            if (producedVarList == null || consumedVarList == null)
            {
                return;
            }

            this.InitialHeader(consumedVarList, producedVarList);
            // Resetting the cursor to 32 makes a repeated call start at the first record instead
            // of past the end of the last build.
            this.startPt = this.tagFormat.ConsumedDataBufBegAddr;

            this.AllocateTagByte(consumedVarList, this.startPt);
            // Produced records continue from where the consumed loop left the cursor, which is
            // exactly ProducedDataBufBegAddr.
            this.AllocateTagByte(producedVarList, this.startPt);

            // The header goes last because its checksum is taken over bytes 8 onward, which
            // include every record.
            this.AllocateHeader();
        }

        private void InitialHeader(ObservableCollection<Variable> consumedVarList, ObservableCollection<Variable> producedVarList)
        {
            this.tagFormat.ConsumedNum = consumedVarList.Count;
            this.tagFormat.ConsumedDataBufSize = this.tagFormat.ConsumedNum * 64; // Tag_Format: 64 bytes
            this.tagFormat.ConsumedDataBufBegAddr = 32; // header: 32 bytes

            this.tagFormat.ProducedNum = producedVarList.Count;
            this.tagFormat.ProducedDataBufSize = this.tagFormat.ProducedNum * 64; // Tag_Format: 64 bytes
            // Produced records start right after the consumed ones; with 3 consumed tags this is
            // 32 + 192 = 224.
            this.tagFormat.ProducedDataBufBegAddr = this.tagFormat.ConsumedDataBufBegAddr + this.tagFormat.ConsumedDataBufSize;

            this.codeDataBuf.CodeLen = this.tagFormat.ProducedDataBufBegAddr + this.tagFormat.ProducedDataBufSize;
            // A new array starts zeroed, so header bytes 24 to 31 and every record byte not
            // written below stay 0.
            this.codeDataBuf.CodeData = new byte[this.codeDataBuf.CodeLen];
        }

        /// <summary>
        /// Header layout: bytes 0 to 3 ID, 4 to 7 checksum, 8 to 9 consumed count, 10 to 11
        /// consumed size, 12 to 15 consumed start, 16 to 17 produced count, 18 to 19 produced size,
        /// 20 to 23 produced start; the checksum call must stay last.
        /// </summary>
        private void AllocateHeader()
        {
            this.AllocateTagId();
            this.AllocateConsumedNum();
            this.AllocateConsumedDataBufSize();
            this.AllocateConsumedDataBufBegAddr();
            this.AllocateProducedNum();
            this.AllocateProducedDataBufSize();
            this.AllocateProducedDataBufBegAddr();
            this.AllocateCheckSum();
        }

        private void AllocateTagId()
        {
            this.codeDataBuf.CodeData[0] = (byte)'T';
            this.codeDataBuf.CodeData[1] = (byte)'A';
            this.codeDataBuf.CodeData[2] = (byte)'G';
            this.codeDataBuf.CodeData[3] = (byte)'1';
        }

        private void AllocateConsumedNum()
        {
            // Counts are stored in two bytes; Convert.ToUInt16 throws OverflowException for values
            // above 65535.
            byte[] temp = BitConverter.GetBytes(Convert.ToUInt16(this.tagFormat.ConsumedNum));
            // On little-endian machines the bytes are reversed so the buffer always holds
            // big-endian order; both branches copy to the same offset.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 8, temp.Length);
            }
            else
            {
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 8, temp.Length);
            }
        }

        private void AllocateConsumedDataBufSize()
        {
            // A size above 65535, which means more than 1023 consumed tags at 64 bytes each, makes
            // Convert.ToUInt16 throw OverflowException.
            byte[] temp = BitConverter.GetBytes(Convert.ToUInt16(this.tagFormat.ConsumedDataBufSize));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 10, temp.Length);
            }
            else
            {
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 10, temp.Length);
            }
        }

        private void AllocateConsumedDataBufBegAddr()
        {
            // The start address is a full 4-byte int, unlike the 2-byte count and size, so it
            // fills bytes 12 to 15.
            byte[] temp = BitConverter.GetBytes(this.tagFormat.ConsumedDataBufBegAddr);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 12, temp.Length);
            }
            else
            {
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 12, temp.Length);
            }
        }

        private void AllocateProducedNum()
        {
            byte[] temp = BitConverter.GetBytes(Convert.ToUInt16(this.tagFormat.ProducedNum));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 16, temp.Length);
            }
            else
            {
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 16, temp.Length);
            }
        }

        private void AllocateProducedDataBufSize()
        {
            // Same 16-bit limit as the consumed size: 1024 produced tags would give 65536 and
            // throw.
            byte[] temp = BitConverter.GetBytes(Convert.ToUInt16(this.tagFormat.ProducedDataBufSize));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 18, temp.Length);
            }
            else
            {
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 18, temp.Length);
            }
        }

        private void AllocateProducedDataBufBegAddr()
        {
            // Fills bytes 20 to 23; for example, 2 consumed tags give 32 + 128 = 160, stored as 00
            // 00 00 A0.
            byte[] temp = BitConverter.GetBytes(this.tagFormat.ProducedDataBufBegAddr);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 20, temp.Length);
            }
            else
            {
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, 20, temp.Length);
            }
        }

        /// <summary>
        /// The checksum covers everything from byte 8 to the end, so the ID and the checksum slot
        /// itself are excluded.
        /// </summary>
        private void AllocateCheckSum()
        {
            byte[] temp = new byte[this.codeDataBuf.CodeLen - 8];

            Array.Copy(this.codeDataBuf.CodeData, 8, temp, 0, this.codeDataBuf.CodeLen - 8);

            this.tagFormat.DataCheckSum = CommProcessUtilies.NewCheckSum(ref temp, (this.codeDataBuf.CodeLen - 8), 4, true);

            byte[] tempCheckSum = BitConverter.GetBytes(this.tagFormat.DataCheckSum);
            // BitConverter gives the checksum in native byte order and it is not reversed, unlike
            // every other header field.
            Array.Copy(tempCheckSum, 0, this.codeDataBuf.CodeData, 4, tempCheckSum.Length);
        }

        /// <summary>
        /// Writes one record per variable in collection order, advancing the shared cursor by 64
        /// after each one.
        /// </summary>
        private void AllocateTagByte(ObservableCollection<Variable> varWorkSheetList, int startPt)
        {
            for (int i = 0; i < varWorkSheetList.Count(); i++)
            {
                // Every field of a record is written relative to startPt, so the cursor may move
                // only after the whole record is written.
                this.AllocateTagByte(varWorkSheetList[i]);

                // EIP Tag Configuration: 64 bytes for each tag
                this.startPt += 64;
            }
        }

        /// <summary>
        /// Record layout relative to startPt: 0 to 40 name, 42 to 43 data size, 44 to 47 device
        /// index, 48 to 49 device type, 50 to 51 data type, 52 to 53 array length, 58 to 59 bit
        /// number.
        /// </summary>
        private void AllocateTagByte(Variable var)
        {
            this.AllocateTagName(var);
            this.AllocateDataSize(var);
            this.AllocateAddress(var);
            this.AllocateDataType(var);
        }

        /// <summary>
        /// Name bytes are copied from the record start in the system ANSI code page, with no
        /// terminator. A name longer than 41 bytes is cut to fit the name field.
        /// </summary>
        private void AllocateTagName(Variable var)
        {
            // Variable Name
            byte[] temp = Encoding.Default.GetBytes(var.Name);
            // Bytes past the copied length, including offset 41, keep the zero value of the fresh
            // buffer.
            Array.Copy(temp, 0, this.codeDataBuf.CodeData, this.startPt, Math.Min(temp.Length, 41));
        }

        /// <summary>
        /// Only the low 16 bits of the type size are kept.
        /// </summary>
        private void AllocateDataSize(Variable var)
        {
            // Data Size
            byte[] temp = BitConverter.GetBytes(this.tagTypeSizer.GetTypeSizeInBytes(var.DataType));

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                // After reversal the int is big-endian, so indexes 2 and 3 hold its low 16 bits; a
                // size of 4 gives 00 00 00 04 and writes 00 04 at offset 42.
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 42, 2);
            }
            else
            {
                // On a big-endian machine the native order already matches, so the same slice is
                // taken.
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 42, 2);
            }
        }

        /// <summary>
        /// The scratch fields are reset first so a record never inherits the previous variable's
        /// values; X addresses rely on this to keep device type 0.
        /// </summary>
        private void AllocateAddress(Variable var)
        {
            this.devType = 0;
            this.devIndex = 0;
            this.bitIndex = 0;

            // AddressParser stores its results in devType, devIndex and bitIndex, and the three
            // calls below then write those fields.
            this.AddressParser(var.Address, this.devType, this.devIndex, this.bitIndex);

            this.AllocateDeviceType(this.devType);
            this.AllocateDeviceIndex(this.devIndex);
            this.AllocateDeviceBitIndex(this.bitIndex);
        }

        private void AllocateDeviceType(int devType)
        {
            byte[] temp = BitConverter.GetBytes(devType);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                // Keeps the low 16 bits, so the unknown-prefix value -1 is written as FF FF.
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 48, 2);
            }
            else
            {
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 48, 2);
            }
        }

        private void AllocateDeviceIndex(int devIndex)
        {
            byte[] temp = BitConverter.GetBytes(devIndex);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                // The device index is written as all 4 bytes, big-endian, at offsets 44 to 47; an
                // index of 100 gives 00 00 00 64.
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, this.startPt + 44, temp.Length);
            }
            else
            {
                Array.Copy(temp, 0, this.codeDataBuf.CodeData, this.startPt + 44, temp.Length);
            }
        }

        private void AllocateDeviceBitIndex(int bitIndex)
        {
            byte[] temp = BitConverter.GetBytes(bitIndex);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                // Only the low 16 bits of the bit number go to offsets 58 and 59.
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 58, 2);
            }
            else
            {
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 58, 2);
            }
        }

        /// <summary>
        /// Both fields are reset so that a non-array type writes array length 0 and an unmapped
        /// type writes type ID 0.
        /// </summary>
        private void AllocateDataType(Variable var)
        {
            this.dataTypeID = 0;
            this.arrayLen = 0;

            this.DataTypeParser(var.DataType);

            this.AllocateDataType(this.dataTypeID);
            this.AllocateArrayElement(this.arrayLen);
        }

        /// <summary>
        /// Writes the low 16 bits of the ID big-endian at offset 50; for example, 196 becomes 00
        /// C4.
        /// </summary>
        private void AllocateDataType(int dataTypeID)
        {
            byte[] temp = BitConverter.GetBytes(dataTypeID);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 50, 2);
            }
            else
            {
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 50, 2);
            }
        }

        /// <summary>
        /// Non-array types leave 0 here; an array of 10 elements writes 00 0A at offset 52.
        /// </summary>
        private void AllocateArrayElement(int arrayLen)
        {
            byte[] temp = BitConverter.GetBytes(arrayLen);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 52, 2);
            }
            else
            {
                Array.Copy(temp, 2, this.codeDataBuf.CodeData, this.startPt + 52, 2);
            }
        }

        /// <summary>
        /// Chooses a device type code, index and bit number from the address prefix. For example,
        /// "Y10.3" gives type 1, index 10 and bit 3, and "D200" gives type 5, index 200 and bit 0.
        /// </summary>
        private void AddressParser(string addr, int devType, int devIndex, int bitIndex)
        {
            if (addr.StartsWith("DX") || addr.StartsWith("DY"))
            {
                // DX and DY lose their leading D and are then handled as X or Y, so "DX5" parses
                // like "X5".
                addr = addr.Substring(1, addr.Length - 1);
            }

            // An empty address makes Substring throw ArgumentOutOfRangeException here, and a
            // non-numeric remainder makes int.Parse throw FormatException.
            if (addr.Substring(0, 1) == "X")
            {
                if (addr.Contains("."))
                {
                    int bitPt = addr.IndexOf('.');

                    // The index is the text between the prefix letter and the dot, and the bit
                    // number is everything after the dot; "X12.7" gives 12 and 7.
                    this.devIndex = int.Parse(addr.Substring(1, bitPt - 1));
                    this.bitIndex = int.Parse(addr.Substring(bitPt + 1, (addr.Length - (bitPt + 1))));
                }
                else
                {
                    this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else if (addr.Substring(0, 1) == "Y")
            {
                this.devType = 1;

                if (addr.Contains("."))
                {
                    int bitPt = addr.IndexOf('.');

                    this.devIndex = int.Parse(addr.Substring(1, bitPt - 1));
                    this.bitIndex = int.Parse(addr.Substring(bitPt + 1, (addr.Length - (bitPt + 1))));
                }
                else
                {
                    this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else if (addr.Substring(0, 1) == "M")
            {
                // Prefixes that have no dotted form set bit number 0 and parse the whole remainder
                // as the index.
                this.devType = 2;

                this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 2) == "SM")
            {
                // The two-letter SM and SR prefixes are tested before the single S, so "SM8" is
                // not read as S with the unparsable index "M8".
                this.devType = 3;

                this.devIndex = int.Parse(addr.Substring(2, addr.Length - 2));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 2) == "SR")
            {
                this.devType = 4;

                this.devIndex = int.Parse(addr.Substring(2, addr.Length - 2));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "D")
            {
                // Only D addresses other than DX and DY reach this branch, because those two were
                // rewritten above.
                this.devType = 5;

                if (addr.Contains("."))
                {
                    int bitPt = addr.IndexOf('.');

                    this.devIndex = int.Parse(addr.Substring(1, bitPt - 1));
                    this.bitIndex = int.Parse(addr.Substring(bitPt + 1, (addr.Length - (bitPt + 1))));
                }
                else
                {
                    this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else if (addr.Substring(0, 1) == "L")
            {
                this.devType = 7;

                this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "S")
            {
                this.devType = 8;

                this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "T")
            {
                this.devType = 9;

                this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "C")
            {
                this.devType = 11;

                this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.StartsWith("HC"))
            {
                // Two-letter prefix; "HC3" gives type 13 and index 3.
                this.devType = 13;

                this.devIndex = int.Parse(addr.Substring(2, addr.Length - 2));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "E")
            {
                this.devType = 15;

                this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                this.bitIndex = 0;
            }
            else if (addr.Substring(0, 1) == "W")
            {
                this.devType = 17;

                if (addr.Contains("."))
                {
                    int bitPt = addr.IndexOf('.');

                    this.devIndex = int.Parse(addr.Substring(1, bitPt - 1));
                    this.bitIndex = int.Parse(addr.Substring(bitPt + 1, (addr.Length - (bitPt + 1))));
                }
                else
                {
                    this.devIndex = int.Parse(addr.Substring(1, addr.Length - 1));
                    this.bitIndex = 0;
                }
            }
            else
            {
                // Any other prefix gives type -1, which is written as FF FF, with index and bit
                // number 0.
                this.devType = -1;
                this.devIndex = 0;
                this.bitIndex = 0;
            }
        }

        /// <summary>
        /// Maps the variable's type to a numeric ID, unwrapping arrays to their element type.
        /// </summary>
        private void DataTypeParser(BaseType dataType)
        {
            if (dataType is ElementaryType)
            {
                ElementaryType elementaryType = dataType as ElementaryType;

                // Elementary types other than these six leave dataTypeID at the 0 set by the
                // caller.
                if (elementaryType.DataType == ElementaryDataType.BOOL)
                {
                    this.dataTypeID = 193;
                }
                else if (elementaryType.DataType == ElementaryDataType.INT)
                {
                    this.dataTypeID = 195;
                }
                else if (elementaryType.DataType == ElementaryDataType.DINT)
                {
                    this.dataTypeID = 196;
                }
                else if (elementaryType.DataType == ElementaryDataType.REAL)
                {
                    this.dataTypeID = 202;
                }
                else if (elementaryType.DataType == ElementaryDataType.WORD)
                {
                    this.dataTypeID = 210;
                }
                else if (elementaryType.DataType == ElementaryDataType.DWORD)
                {
                    this.dataTypeID = 211;
                }
            }
            else if (dataType is ArrayType)
            {
                ArrayType arrayType = dataType as ArrayType;

                // The count is stored before recursing, so for an array of arrays the inner count
                // overwrites the outer one.
                this.arrayLen = arrayType.GetArrayCount();

                this.DataTypeParser(arrayType.BaseType);
            }
            else
            {
                // Types that are neither elementary nor arrays get ID 0.
                this.dataTypeID = 0;
            }
        }
    }
}
