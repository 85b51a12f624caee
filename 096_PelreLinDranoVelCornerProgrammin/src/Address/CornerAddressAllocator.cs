/*
 * Hands out IEC-style memory addresses to variables and keeps track of which memory cells are
 * taken. Each Variable is turned into a MemoryAllocationInfo, which holds its location class (X,
 * B, W, D or L), its start number and its length in cells. A user-given address is marked as taken
 * as it stands. An empty address gets the first free run found by scanning from a per-class
 * offset, and the result is written back into the Variable. IecMemoryRecorder records the taken
 * cells in blocks that grow on demand, and Remove frees cells and moves the offsets of every class
 * back to the freed point.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

#endregion

namespace PelreLin.DranoVel.CornerProgramming.Address
{
    public class CornerAddressAllocator
    {
        /// <summary>
        /// Holds the next start index for each LocationPrefix, counted in that class's own units;
        /// the array is indexed by the enum value cast to int, so it assumes exactly five values
        /// numbered 0 to 4.
        /// </summary>
        private int[] lastOffsets = new int[5]; // LocationPrefix Size

        private IecMemoryRecorder recorder = new IecMemoryRecorder();

        /// <summary>
        /// Maps each added Variable to the allocation info that Remove needs; Dictionary.Add throws
        /// if the same Variable is added twice.
        /// </summary>
        private Dictionary<Variable, MemoryAllocationInfo> dictionary =
            new Dictionary<Variable, MemoryAllocationInfo>();

        /// <summary>
        /// Keeps the variables in the order they were added; ToList returns this same instance, not
        /// a copy.
        /// </summary>
        private List<Variable> list = new List<Variable>();

        /// <summary>
        /// Text placed between "%" and the class letter in every generated address, taken from the
        /// constructor argument.
        /// </summary>
        private string location = "";

        public CornerAddressAllocator(string locationPrefix)
        {
            location = locationPrefix;
        }
        public void Add(Variable var)
        {
            var info = MemoryAllocationInfo.Parse(var);
            int targetIndex = 0;

            // For an X variable, the user address is turned into a flat bit index, so %MX3.5 gives
            // 3*8+5 = 29, and cells 29 to 29+length-1 are marked as taken.
            if (!string.IsNullOrEmpty(var.Address))
            {
                // address in variable is define by user ex: %MD100
                // get the address from the variable directly.
                targetIndex = info.Location == LocationPrefix.X ? (info.Number << 3) + info.BitOffset : info.Number;
                for (int i = 0; i < info.LengthOfAryOrString; i++)
                {
                    recorder.Set(info.Location, targetIndex + i);
                }
            }
            else
            {
                // find next available pointer
                targetIndex = FindSufficientHole(info, this.lastOffsets[(int)info.Location]);

                // set memory recorder index use
                for (int i = 0; i < info.LengthOfAryOrString; i++)
                {
                    recorder.Set(info.Location, targetIndex + i);
                }

                // update memory allocation infomation
                if (info.Location == LocationPrefix.X)
                {
                    // Converts the flat bit index back into byte and bit, so index 29 gives Number
                    // 3 and BitOffset 5.
                    info.Number = targetIndex >> 3;
                    info.BitOffset = targetIndex % 8;
                }
                else
                {
                    info.Number = targetIndex;
                }


                // make an address and set to pointer        
                var.Address = ConvertToIecAddress(info);

                // update internal offset
                lastOffsets[(int)info.Location] = targetIndex + info.LengthOfAryOrString;
            }

            this.dictionary.Add(var, info);
            this.list.Add(var);
        }

        /// <summary>
        /// User-addressed variables are placed first so their cells are taken before any automatic
        /// search runs and cannot be given out a second time; the input sequence is enumerated
        /// twice.
        /// </summary>
        public void AddRange(IEnumerable<Variable> variables)
        {
            // escape the specific address and addess pointer existence
            var vars_withaddress = variables.Where((x) => !string.IsNullOrEmpty(x.Address));
            foreach (Variable v in vars_withaddress)
                this.Add(v);

            var vars_withoutaddress = variables.Where((x) => string.IsNullOrEmpty(x.Address));
            foreach (Variable v in vars_withoutaddress)
                this.Add(v);
        }

        public void Remove(Variable var)
        {
            if (this.dictionary.ContainsKey(var))
            {
                var info = this.dictionary[var];
                // Rebuilds the same flat index that Add used, so X is counted in bits and the
                // other classes in their own units.
                int blockIndex = info.Location == LocationPrefix.X ? (info.Number << 3) + info.BitOffset : info.Number;

                // reset recorder
                for (int i = 0; i < info.LengthOfAryOrString; i++)
                {
                    recorder.Reset(info.Location, blockIndex + i);
                }

                // reset internal offset
                foreach (
                    LocationPrefix location in
                        Enum.GetValues(typeof(LocationPrefix)).Cast<LocationPrefix>())
                {
                    // Scales the freed start index into each class's units using the ratio of the
                    // BitSize attributes, then lowers that class's offset if it is past this
                    // point. For example, if W has twice the bit size of B, word index 5 maps to
                    // byte index 10. The cast to int truncates, so a smaller class maps down to
                    // the containing cell of a larger one.
                    var index =
                        (int)
                            (blockIndex
                             * ((double)info.Location.BitSize()
                                / (double)location.BitSize()));
                    if (index < this.lastOffsets[(int)location])
                    {
                        this.lastOffsets[(int)location] = index;
                    }
                }

                this.dictionary.Remove(var);
                this.list.Remove(var);
            }
        }

        /// <summary>
        /// Resets all five offsets, all taken cells and both variable collections, which returns
        /// the allocator to its freshly built state.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < 5; i++)
            {
                this.lastOffsets[i] = 0;
            }

            this.recorder.Clear();
            this.list.Clear();
            this.dictionary.Clear();
        }

        public List<Variable> ToList()
        {
            return this.list;
        }

        /// <summary>
        /// Tests the window [index, index+length) and returns the first index whose window has no
        /// taken cell. When a taken cell is found at position i, the search jumps past it. For
        /// example, with length 3 at index 4 and cell 5 taken, i is 1 and the search goes on from
        /// 6. If the length is 0, the start offset is returned at once. The loop always ends,
        /// because Get grows the recorder with empty blocks beyond the used area.
        /// </summary>
        private int FindSufficientHole(MemoryAllocationInfo info, int startOffset)
        {
            var index = startOffset;
            while (true)
            {
                int lengthOfAvailable = 0;
                for (int i = 0; i < info.LengthOfAryOrString; i++)
                {
                    if (this.recorder.Get(info.Location, index + i))
                    {
                        lengthOfAvailable = i + 1;
                        break;
                    }
                }

                if (lengthOfAvailable == 0)
                {
                    return index;
                }

                index += lengthOfAvailable;
            }
        }

        /// <summary>
        /// Builds "%", then the location text, the class letter and Number, plus ".bit" for X only.
        /// With location "M", class X, Number 3 and BitOffset 5 this gives "%MX3.5".
        /// </summary>
        private string ConvertToIecAddress(MemoryAllocationInfo info)
        {
            string startMark = "%";
            string locationPrefix = "";
            string locationOffset = "";
            string bitOffset = "";

            switch (info.Location)
            {
                case LocationPrefix.X:
                    locationPrefix = "X";
                    bitOffset = $".{info.BitOffset}";
                    break;
                case LocationPrefix.B:
                    locationPrefix = "B";
                    break;
                case LocationPrefix.W:
                    locationPrefix = "W";
                    break;
                case LocationPrefix.D:
                    locationPrefix = "D";
                    break;
                case LocationPrefix.L:
                    locationPrefix = "L";
                    break;
            }

            locationOffset = info.Number.ToString();

            return $"{startMark}{location}{locationPrefix}{locationOffset}{bitOffset}";
        }
    }

    #region helper classes

    /// <summary>
    /// Describes one variable's placement: the location class, the start number, and, for X only,
    /// the bit within the byte. LengthOfAryOrString counts cells of that class and is 1 by default.
    /// </summary>
    public class MemoryAllocationInfo
    {
        public LocationPrefix Location { get; set; }

        public int BitOffset { get; set; }

        public int Number { get; set; }

        public int LengthOfAryOrString { get; set; } = 1;

        /// <summary>
        /// Works out the class and cell count from the data type. BOOL maps to X. A string takes
        /// its length plus one byte. Other elementary types go through GetLocationPrefix. An array
        /// recurses on its element type, which also handles nested arrays. Any other type throws
        /// NotSupportedException, so the true result is never false.
        /// </summary>
        private static bool TryParse(BaseType type, out LocationPrefix location, out int length)
        {
            length = 1;
            if (type is ElementaryType)
            {
                ElementaryType elementaryType = type as ElementaryType;
                if (elementaryType.DataType == ElementaryDataType.BOOL)
                {
                    location = LocationPrefix.X;
                }
                else if (type is StringType)
                {
                    location = LocationPrefix.B;
                    length = (type as StringType).Length + 1;
                }
                else
                {
                    location = GetLocationPrefix(elementaryType);
                }
            }
            else if (type is ArrayType)
            {
                ArrayType arrayType = type as ArrayType;
                LocationPrefix baseTypeLocationPrefix;
                int baseTypeLength;
                TryParse(arrayType.BaseType, out baseTypeLocationPrefix, out baseTypeLength);

                if (baseTypeLocationPrefix == LocationPrefix.X)
                {
                    location = LocationPrefix.B;
                    // BOOL arrays are packed into bytes and rounded up, so 10 elements become
                    // (10>>3)+1 = 2 bytes and 16 elements become exactly 2.
                    length = arrayType.GetArrayCount() % 8 == 0 ? arrayType.GetArrayCount() >> 3 : (arrayType.GetArrayCount() >> 3) + 1;
                }
                else
                {
                    location = baseTypeLocationPrefix;
                    // A non-BOOL array multiplies the element count by the element length, so an
                    // array of 4 strings of length 10 takes 4*11 = 44 bytes.
                    length = arrayType.GetArrayCount() * baseTypeLength;
                }
            }
            else
            {
                throw new NotSupportedException();
            }

            return true;
        }

        public static MemoryAllocationInfo Parse(Variable var)
        {
            var info = new MemoryAllocationInfo();
            LocationPrefix location;
            int length;
            TryParse(var.DataType, out location, out length);
            info.Location = location;
            info.LengthOfAryOrString = length;

            // A user address overrides the class found from the type, but the length from the type
            // is kept. For "%MX3.5" the lookbehind patterns give "X", "3" and "5". If the text has
            // no digits, int.Parse throws. An X address without ".bit" also throws, because the
            // bit group is then empty.
            if (!string.IsNullOrEmpty(var.Address))
            {
                // user define address
                string locationPrefix = Regex.Match(var.Address, "(?<=%[I|Q|M])[X|B|W|D|L]").Value;
                string offset =
                    Regex.Match(var.Address, @"(?<=%[I|Q|M][X|B|W|D|L]?)\d+").Value;
                string bitOffset =
                    Regex.Match(var.Address, @"(?<=%[I|Q|M][X|B|W|D|L]?\d+\.)([0-7])").Value;
                info.Number = int.Parse(offset);

                // If there is no class letter, as in "%M10", the class from the data type is kept
                // and BitOffset stays 0.
                switch (locationPrefix)
                {
                    case "X":
                        info.Location = LocationPrefix.X;
                        info.BitOffset = int.Parse(bitOffset);
                        break;
                    case "B":
                        info.Location = LocationPrefix.B;
                        break;
                    case "W":
                        info.Location = LocationPrefix.W;
                        break;
                    case "D":
                        info.Location = LocationPrefix.D;
                        break;
                    case "L":
                        info.Location = LocationPrefix.L;
                        break;
                }
            }

            return info;
        }

        /// <summary>
        /// Maps each elementary numeric type to the class that matches its width; any type not
        /// listed throws ArgumentOutOfRangeException.
        /// </summary>
        private static LocationPrefix GetLocationPrefix(ElementaryType elementaryType)
        {
            switch (elementaryType.DataType)
            {
                case ElementaryDataType.BOOL:
                    return LocationPrefix.X;
                case ElementaryDataType.SINT:
                case ElementaryDataType.USINT:
                case ElementaryDataType.BYTE:
                    return LocationPrefix.B;
                case ElementaryDataType.INT:
                case ElementaryDataType.UINT:
                case ElementaryDataType.WORD:
                    return LocationPrefix.W;
                case ElementaryDataType.DINT:
                case ElementaryDataType.UDINT:
                case ElementaryDataType.DWORD:
                case ElementaryDataType.REAL:
                    return LocationPrefix.D;
                case ElementaryDataType.LINT:
                case ElementaryDataType.LWORD:
                case ElementaryDataType.ULINT:
                case ElementaryDataType.LREAL:
                    return LocationPrefix.L;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public class BitSizeAttribute : Attribute
    {
        public int BitSize { get; private set; }

        public BitSizeAttribute(int bitSize)
        {
            this.BitSize = bitSize;
        }
    }

    public static class LocationPrefiexExtensions
    {
        /// <summary>
        /// Reads the BitSizeAttribute on the enum field through reflection and returns 0 if the
        /// field or attribute is missing; Remove divides by this value.
        /// </summary>
        public static int BitSize(this LocationPrefix location)
        {
            var field = location.GetType().GetField(location.ToString());
            if (field != null)
            {
                var attr = field.GetCustomAttributes(typeof(BitSizeAttribute), true).SingleOrDefault() as BitSizeAttribute;
                if (attr != null)
                {
                    return attr.BitSize;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Tracks taken cells in a list of blocks that is extended on Set, Reset and Get alike, so even
    /// a read or a reset of a far index allocates every block up to it.
    /// </summary>
    class IecMemoryRecorder
    {
        List<IecMemoryBlock> blocks = new List<IecMemoryBlock>();

        public void Set(LocationPrefix location, int index)
        {
            int blockIdx, blockSubIdx;
            ConvertToBlockIndex(location, index, out blockIdx, out blockSubIdx);
            this.IncreaseBlocksCapacityIfLacking(blockIdx);
            this.blocks[blockIdx].Set(location, blockSubIdx);
        }

        public void Reset(LocationPrefix location, int index)
        {
            int blockIdx, blockSubIdx;
            ConvertToBlockIndex(location, index, out blockIdx, out blockSubIdx);
            this.IncreaseBlocksCapacityIfLacking(blockIdx);
            this.blocks[blockIdx].Reset(location, blockSubIdx);
        }

        public bool Get(LocationPrefix location, int index)
        {
            int blockIdx, blockSubIdx;
            ConvertToBlockIndex(location, index, out blockIdx, out blockSubIdx);
            this.IncreaseBlocksCapacityIfLacking(blockIdx);
            return this.blocks[blockIdx].Get(location, blockSubIdx);
        }

        public void Clear()
        {
            this.blocks.Clear();
        }

        private void IncreaseBlocksCapacityIfLacking(int blockIndex)
        {
            if (this.blocks.Count <= blockIndex)
            {
                // Adds enough empty blocks to make blockIndex valid; for example, with a count of
                // 2 and index 4, three blocks are added.
                var count = blockIndex - this.blocks.Count + 1;
                for (var n = 0; n < count; n++)
                {
                    this.blocks.Add(new IecMemoryBlock());
                }
            }
        }

        /// <summary>
        /// Each block spans 64 X cells, 8 B cells, 4 W cells, 2 D cells or 1 L cell, so the index
        /// is split into block and sub-index by those widths. For example, W index 9 gives block 2,
        /// sub-index 1.
        /// </summary>
        private void ConvertToBlockIndex(LocationPrefix location, int index, out int blockIdx, out int blockSubIdx)
        {
            switch (location)
            {
                case LocationPrefix.X:
                    blockIdx = index >> 6;
                    blockSubIdx = index % 64;
                    break;
                case LocationPrefix.B:
                    blockIdx = index >> 3;
                    blockSubIdx = index % 8;
                    break;
                case LocationPrefix.W:
                    blockIdx = index >> 2;
                    blockSubIdx = index % 4;
                    break;
                case LocationPrefix.D:
                    blockIdx = index >> 1;
                    blockSubIdx = index % 2;
                    break;
                case LocationPrefix.L:
                    blockIdx = index;
                    blockSubIdx = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
    #endregion
