/*
 * Defines value holders for ESI object entries. ArrayItemInfo stores a default, a minimum and a
 * maximum as strings, together with a base type name. ObjectBase describes one object entry by
 * index, sub-index, name, type name and bit size. It hands range checks and conversions between
 * display text and communication bytes to its Info object. Each conversion from input text runs
 * the range check first, and type facts it lacks come from EsiReader.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using System;
using System.Linq;
using ValueType = SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// All values are kept as text; Type is fixed at construction, while the bounds and default may
    /// be changed later through their setters.
    /// </summary>
    public class ArrayItemInfo : IObjectInfo
    {
        private string _defaultValue = string.Empty;
        private string _minValue = string.Empty;
        private string _maxValue = string.Empty;

        public ArrayItemInfo(string defaultValue, string minValue, string maxValue, string baseType)
        {
            DefaultValue = defaultValue;
            MinValue = minValue;
            MaxValue = maxValue;
            Type = baseType;
        }

        public string Type { get; }

        public string MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
            }
        }

        public string MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
            }
        }
        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
            }
        }

        /// <summary>
        /// Lets callers write var (def, min, max) = item; the base type is not part of the result.
        /// </summary>
        public void Deconstruct(out string defaultValue, out string minValue, out string maxValue)
        {
            defaultValue = DefaultValue;
            minValue = MinValue;
            maxValue = MaxValue;
        }
    }

    public class ObjectBase
    {
        /// <summary>
        /// New entries start with no PDO mapping and read-write access until a caller sets
        /// otherwise.
        /// </summary>
        public ObjectBase()
        {
            PdoMapping = PdoMappingType.None;
            FlagAccess = AccessType.RW;
        }

        public uint Index { get; set; }

        public uint SubIndex { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public int BitSize { get; set; }

        public PdoMappingType PdoMapping { get; set; }

        public AccessType FlagAccess { get; set; }

        /// <summary>
        /// Every value method below calls through Info, so it must be set before any of them, or
        /// Clone, is used.
        /// </summary>
        public ObjectBaseInfo Info { get; set; }

        /// <summary>
        /// Copies the plain fields and obtains Info through its own Clone rather than sharing the
        /// same reference.
        /// </summary>
        public ObjectBase Clone()
        {
            return new ObjectBase
            {
                Index = this.Index,
                SubIndex = this.SubIndex,
                Name = this.Name,
                Type = this.Type,
                BitSize = this.BitSize,
                PdoMapping = this.PdoMapping,
                FlagAccess = this.FlagAccess,
                Info = this.Info.Clone(),
            };
        }

        public MyResult CheckArrayValueInRange(uint arrayIndex, string inputValue)
        {
            return Info.CheckArrayValueInRange(arrayIndex, inputValue);
        }

        public MyResult CheckValueInRange(string inputValue)
        {
            return Info.CheckValueInRange(Type, inputValue, BitSize);
        }

        /// <summary>
        /// A failed range check returns at once with its message; only input that passes reaches
        /// the display conversion.
        /// </summary>
        public MyResult<string> GetArrayDisplayValue(uint arrayIndex, string inputValue, ValueType valueType = ValueType.Hex)
        {
            var rangeCheck = CheckArrayValueInRange(arrayIndex, inputValue);
            if (!rangeCheck.Result)
            {
                return MyResult<string>.Failure(rangeCheck.ErrorMessage);
            }

            return Info.GetArrayDisplayValue(arrayIndex, inputValue, BitSize, valueType);
        }

        public MyResult<string> GetDisplayValue(string inputValue, ValueType valueType = ValueType.Hex)
        {
            var rangeCheck = CheckValueInRange(inputValue);
            if (!rangeCheck.Result)
            {
                return MyResult<string>.Failure(rangeCheck.ErrorMessage);
            }

            return Info.GetDisplayValue(inputValue, Type, BitSize, valueType);
        }

        public MyResult<byte[]> GetCommunicationValue(string inputValue, bool isLittleEndian)
        {
            var rangeCheck = CheckValueInRange(inputValue);
            if (!rangeCheck.Result)
            {
                return MyResult<byte[]>.Failure(rangeCheck.ErrorMessage);
            }

            return Info.GetCommunicationValue(inputValue, Type, isLittleEndian);
        }

        /// <summary>
        /// Gets the bytes in little-endian order, then fits them to 8: shorter arrays are
        /// zero-padded at the end and longer ones are cut to their first 8. For example, the bytes
        /// 34 12 become 34 12 00 00 00 00 00 00 and are read as 0x1234.
        /// </summary>
        public MyResult<ulong> GetCommunicationValue(string inputValue)
        {
            var rangeCheck = CheckValueInRange(inputValue);
            if (!rangeCheck.Result)
            {
                return MyResult<ulong>.Failure(rangeCheck.ErrorMessage);
            }

            var value = Info.GetCommunicationValue(inputValue, Type, true);
            if (!value)
            {
                return MyResult<ulong>.Failure(value.ErrorMessage);
            }

            try
            {
                byte[] fixSizeData;

                if (value.ReturnValue.Length < 8)
                {
                    fixSizeData = value.ReturnValue.ToArray();
                    Array.Resize(ref fixSizeData, 8);
                }
                else if (value.ReturnValue.Length > 8)
                {
                    fixSizeData = value.ReturnValue.Take(8).ToArray();
                }
                else
                {
                    fixSizeData = value.ReturnValue.ToArray();
                }

                // ToUInt64 reads in host order, so on a big-endian host the little-endian buffer
                // is reversed first; types whose name contains STRING are left as they are.
                if (!BitConverter.IsLittleEndian && !Type.Contains("STRING"))
                {
                    fixSizeData = fixSizeData.Reverse().ToArray();
                }

                var converted = BitConverter.ToUInt64(fixSizeData, 0);

                return MyResult<ulong>.OK(converted);
            }
            catch (Exception ex)
            {
                return MyResult<ulong>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// Entries with array index data ask Info; all others decide from the type name alone.
        /// </summary>
        public bool IsValueType()
        {
            if (Info.ArrayIndexInfo.Any())
            {
                return Info.IsValueType();
            }

            return EsiReader.IsValueType(Type);
        }

        public string GetArrayDefaultValue(uint arrayIndex, ValueType valueType = ValueType.Hex)
        {
            // Array elements use Info.ArrayBaseType, not this entry's Type.
            return Info.GetArrayDefaultValue(arrayIndex, Info.ArrayBaseType, valueType);
        }

        public string GetDefaultValue()
        {
            return Info.GetDefaultValue(Type);
        }

        public MyResult<ushort> GetCommunicationDataType()
        {
            return EsiReader.GetEsiBaseDataTypeIndex(Type);
        }

        public MyResult<string> GetValueByCommunicationValue(byte[] data, bool isLittleEndian, ValueType valueType = ValueType.Hex)
        {
            return Info.GetValueByCommunicationValue(data, Type, BitSize, isLittleEndian, valueType);
        }

        /// <summary>
        /// GetBytes yields bytes in host order, so the host's endianness is passed as the flag to
        /// keep the two consistent.
        /// </summary>
        public MyResult<string> GetValueByCommunicationValue(ulong data, ValueType valueType = ValueType.Hex)
        {
            return Info.GetValueByCommunicationValue(BitConverter.GetBytes(data), Type, BitSize, BitConverter.IsLittleEndian, valueType);
        }
    }
}
