/*
 * Wraps one process data entry for display, tagging and raw byte exchange, in one of two modes
 * fixed at construction. An item is either backed by an IO-Link IODD model (process data, record
 * item or array item) or is a plain named DI/DO bit with no model. Both constructors create the
 * three addresses, then UpdateInformation fills name, data type, value and bit layout. Incoming
 * bytes go through SetRowData into the model and come back out as the formatted Value. RawData
 * produces outgoing bytes padded to an even count, and ValueRange, ComboboxInfo and
 * GetDeviceRangeString derive display text from the datatype or PlcAddress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.ProjectFile.V0008;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Models;
using TEConcept.IOLink.IODD.Types;
using Type = TEConcept.IOLink.IODD.Types.Type;
using TagType = SolsaVel.ProjectFile.V0008.TagType;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class ProcessDataItem : PropertyObservable, ITag
    {
        #region Field

        /// <summary>
        /// True only for the name-based constructor, in which case _abstractModelBase stays null;
        /// most members test this flag before touching the model.
        /// </summary>
        private readonly bool _isDiOrDoMode;
        private readonly AbstractModelBase_t _abstractModelBase;

        private string _value;
        private string _tagName;
        private string _tagComment;

        #endregion

        #region Constructor

        /// <summary>
        /// The model and range are stored before UpdateInformation runs, because it reads
        /// _abstractModelBase to fill Name, DataType, Value and the bit layout. Each item gets a
        /// fresh TagGuid, while TargetGuid and TagLocation keep their defaults.
        /// </summary>
        public ProcessDataItem(AbstractModelBase_t abstractModelBase, DeviceRangeInOut deviceRangeInOut)
        {
            _isDiOrDoMode = false;

            DeviceRangeInOut = deviceRangeInOut;
            _abstractModelBase = abstractModelBase;

            InitialAddress = new Address();
            SortAddress = new Address();
            PlcAddress = new Address();

            UpdateInformation();

            /* ITag */
            TagName = string.Empty;
            TagComment = string.Empty;
            TagAddress = string.Empty;
            TagDataType = string.Empty;
            TagLength = 0;

            TagGuid = Guid.NewGuid();
        }

        /// <summary>
        /// With no model, UpdateInformation takes its null branch: DataType "bit", an empty Value,
        /// BitLength 1 and BitOffset 0.
        /// </summary>
        public ProcessDataItem(string name, DeviceRangeInOut deviceRangeInOut)
        {
            _isDiOrDoMode = true;

            Name = name;
            DeviceRangeInOut = deviceRangeInOut;

            InitialAddress = new Address();
            SortAddress = new Address();
            PlcAddress = new Address();

            UpdateInformation();

            /* ITag */
            TagName = string.Empty;
            TagComment = string.Empty;
            TagAddress = string.Empty;
            TagDataType = string.Empty;
            TagLength = 0;

            TagGuid = Guid.NewGuid();
        }

        #endregion

        #region Property

        #region Normal

        public uint Id { get; set; }

        public string Name { get; private set; }

        public Address InitialAddress { get; private set; }

        public Address SortAddress { get; set; }

        public Address PlcAddress { get; set; }

        public string DataType { get; set; }

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the new text
        /// equals the old one. Only this class can assign it.
        /// </summary>
        public string Value
        {
            get { return _value; }
            private set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public int BitLength { get; private set; }

        public DeviceRangeInOut DeviceRangeInOut { get; }

        public ushort BitOffset { get; private set; }

        /// <summary>
        /// A DI/DO item has no selectable values, so it gets an empty list. Otherwise the model
        /// type decides: process data and array items give formatted single values, record items
        /// give GetSingleValues, and any other model type throws.
        /// </summary>
        public List<SingleValueModel_t> ComboboxInfo
        {
            get
            {
                if (_isDiOrDoMode)
                {
                    return new List<SingleValueModel_t>();
                }

                switch (_abstractModelBase)
                {
                    case ProcessDataModel_t processDataModel_T
                        when _abstractModelBase is ProcessDataModel_t processDataModel:
                        return processDataModel.GetFormattedSingleValues();

                    case ProcessRecordItemDataModel_t processRecordItemDataModel_T
                        when _abstractModelBase is ProcessRecordItemDataModel_t processRecordItemDataModel:
                        return processRecordItemDataModel.GetSingleValues();

                    case ProcessArrayItemDataModel_t processArrayItemDataModel_T
                        when _abstractModelBase is ProcessArrayItemDataModel_t processArrayItemDataModel:
                        return processArrayItemDataModel.GetFormattedSingleValues();
                }

                throw new NotImplementedException();
            }
        }

        public byte[] RawData
        {
            get
            {
                if (_isDiOrDoMode)
                {
                    // A DI/DO bit is sent as two bytes with the bit in the second one: "1" gives
                    // {0, 1}, and anything else gives {0, 0}.
                    return Value == "1" ? new byte[] {0, 1} : new byte[] {0, 0};
                }

                var result = (byte[]) null;

                switch (_abstractModelBase)
                {
                    case ProcessDataModel_t processDataModel_T
                        when _abstractModelBase is ProcessDataModel_t processDataModel:
                        result = processDataModel.GetDatatype().GetRawValue();
                        break;

                    case ProcessRecordItemDataModel_t processRecordItemDataModel_T
                        when _abstractModelBase is ProcessRecordItemDataModel_t processRecordItemDataModel:
                        result = processRecordItemDataModel.GetDatatype().GetRawValue();
                        break;

                    case ProcessArrayItemDataModel_t processArrayItemDataModel_T
                        when _abstractModelBase is ProcessArrayItemDataModel_t processArrayItemDataModel:
                        result = processArrayItemDataModel.GetDatatype().GetRawValue();
                        break;

                    default:
                        throw new NotImplementedException();
                }

                // Odd-length raw data gets a zero byte in front so the byte count is even. For
                // example, {a, b, c} becomes {0, a, b, c}. SetRowData drops this leading zero
                // again.
                if (result.Length % 2 != 0)
                {
                    var newArray = new byte[result.Length + 1];
                    result.CopyTo(newArray, 1);
                    newArray[0] = 0;
                    result = newArray;
                }

                return result;
            }
        }

        public string ValueRange
        {
            get
            {
                if (_isDiOrDoMode)
                {
                    return "0 - 1";
                }

                // A model that is not a parameter type has no datatype to read, so its range shows
                // "-".
                if (!(_abstractModelBase is AbstractParameterBase_t abstractParameterBase_T) ||
                    !(_abstractModelBase is AbstractParameterBase_t abstractParameterBase))
                {
                    return "-";
                }

                var datatype = (Datatype_t) null;

                switch (abstractParameterBase_T)
                {
                    case ProcessDataModel_t processDataModel_T
                        when _abstractModelBase is ProcessDataModel_t processDataModel:
                        datatype = processDataModel.GetDatatype();
                        break;

                    case ProcessRecordItemDataModel_t processRecordItemDataModel_T
                        when _abstractModelBase is ProcessRecordItemDataModel_t processRecordItemDataModel:
                        datatype = processRecordItemDataModel.GetDatatype();
                        break;

                    case ProcessArrayItemDataModel_t processArrayItemDataModel_T
                        when _abstractModelBase is ProcessArrayItemDataModel_t processArrayItemDataModel:
                        datatype = processArrayItemDataModel.GetDatatype();
                        break;

                    default:
                        throw new NotImplementedException();
                }

                // A range declared on the datatype wins, and only its first entry is shown as
                // "lower - upper". Otherwise integer types fall back to their full min-max span,
                // and other types show "-".
                if (datatype.GetValueRanges().Any())
                {
                    return $"{datatype.GetValueRanges()[0].LowerValue} - {datatype.GetValueRanges()[0].UpperValue}";
                }

                switch (datatype)
                {
                    case Integer_t integer_T when datatype is Integer_t integer:
                        return $"{integer.MinValue} - {integer.MaxValue}";

                    case UInteger_t uInteger_T when datatype is UInteger_t uInteger:
                        return $"{uInteger.MinValue} - {uInteger.MaxValue}";

                    default:
                        return "-";
                }
            }
        }

        #endregion

        #region ITag

        public TagType TagType => TagType.Variable;

        public string TagName
        {
            get { return _tagName; }
            set
            {
                _tagName = value;
                OnPropertyChanged(nameof(TagName));
            }
        }

        public string TagComment
        {
            get { return _tagComment; }
            set
            {
                _tagComment = value;
                OnPropertyChanged(nameof(TagComment));
            }
        }

        public string TagAddress { get; set; }

        public Guid TagGuid { get; set; }

        public Guid TargetGuid { get; set; }

        public string TagDataType { get; set; }

        public long TagLength { get; set; }

        /// <summary>
        /// A DI/DO item has no model, so its description is the trimmed text of DeviceRangeInOut;
        /// model items use the model's trimmed name.
        /// </summary>
        public string TagDescription
        {
            get
            {
                return _abstractModelBase == null
                    ? DeviceRangeInOut.ToString().Trim()
                    : _abstractModelBase.GetName().Trim();
            }
        }

        public string TagLocation { get; set; }

        #endregion

        #endregion

        #region Method

        #region Normal

        /// <summary>
        /// Writes received bytes into the item and refreshes Value. In DI/DO mode the bytes first
        /// pass through ByteArraySwap. Then BitArray index 0, the least significant bit of the
        /// first byte, decides "1" or "0".
        /// </summary>
        public void SetRowData(byte[] data)
        {
            if (_isDiOrDoMode)
            {
                data = data.ByteArraySwap();
                var temp = new BitArray(data);
                Value = temp[0] ? "1" : "0";
                return;
            }

            if (!(_abstractModelBase is AbstractParameterBase_t abstractParameterBase))
            {
                return;
            }

            var length = abstractParameterBase.GetDatatype().GetLength();
            var value = abstractParameterBase.GetFormattedValue();

            // Undoes the padding that RawData adds: for an odd datatype length, a leading zero
            // byte is dropped. For example, length 3 with {0, a, b, c} leaves {a, b, c}.
            if (length % 2 != 0 && data[0] == 0)
            {
                data = data.Skip(1).ToArray();
            }

            // Too few bytes leave the model and Value untouched without any error; bytes beyond
            // the length are cut off next.
            if (data.Length < length)
            {
                return;
            }

            data = data.Take(length).ToArray();

            // Each branch stores the bytes in the model's datatype as an index value. It then
            // reads Value back as the model's formatted text, so the displayed value is the
            // model's rendering of the stored bytes.
            switch (abstractParameterBase)
            {
                case ProcessDataModel_t processDataModel_T
                    when abstractParameterBase is ProcessDataModel_t processDataModel:
                    processDataModel.GetDatatype().SetRawValue(data, ReceivedValueType.Index);
                    Value = processDataModel.GetFormattedValue();
                    return;

                case ProcessRecordItemDataModel_t processRecordItemDataModel_T
                    when abstractParameterBase is ProcessRecordItemDataModel_t processRecordItemDataModel:
                    processRecordItemDataModel.GetDatatype().SetRawValue(data, ReceivedValueType.Index);
                    Value = processRecordItemDataModel.GetFormattedValue();
                    return;

                case ProcessArrayItemDataModel_t processArrayItemDataModel_T
                    when abstractParameterBase is ProcessArrayItemDataModel_t processArrayItemDataModel:
                    processArrayItemDataModel.GetDatatype().SetRawValue(data, ReceivedValueType.Index);
                    Value = processArrayItemDataModel.GetFormattedValue();
                    return;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Sets the value from text through the model's TrySetFormattedValue. On failure the error
        /// is logged and Value keeps its old text. A DI/DO item has a null model, which matches no
        /// case and throws.
        /// </summary>
        public void SetBooleanData(string data)
        {
            var errorMessage = string.Empty;

            switch (_abstractModelBase)
            {
                case ProcessDataModel_t processDataModel_T
                    when _abstractModelBase is ProcessDataModel_t processDataModel:
                    if (processDataModel.TrySetFormattedValue(data, out errorMessage))
                    {
                        Value = processDataModel.GetFormattedValue();
                    }
                    else
                    {
                        Log.Write(Level.Error, errorMessage);
                    }

                    return;

                case ProcessRecordItemDataModel_t processRecordItemDataModel_T
                    when _abstractModelBase is ProcessRecordItemDataModel_t processRecordItemDataModel:
                    if (processRecordItemDataModel.TrySetFormattedValue(data, out errorMessage))
                    {
                        Value = processRecordItemDataModel.GetFormattedValue();
                    }
                    else
                    {
                        Log.Write(Level.Error, errorMessage);
                    }

                    return;

                case ProcessArrayItemDataModel_t processArrayItemDataModel_T
                    when _abstractModelBase is ProcessArrayItemDataModel_t processArrayItemDataModel:
                    if (processArrayItemDataModel.TrySetFormattedValue(data, out errorMessage))
                    {
                        Value = processArrayItemDataModel.GetFormattedValue();
                    }
                    else
                    {
                        Log.Write(Level.Error, errorMessage);
                    }

                    return;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Shows "-" in place of a value; the model itself is not changed.
        /// </summary>
        public void SetEmptyValue()
        {
            Value = "-";
        }

        /// <summary>
        /// DI/DO items take the text as is, without validation. Model items validate through
        /// TrySetFormattedValue: on failure the model's error message is returned and Value stays
        /// unchanged. On success, Value is re-read as the model's formatted text rather than the
        /// raw input.
        /// </summary>
        public MyResult SetValue(string value)
        {
            if (_isDiOrDoMode)
            {
                Value = value;
                return new MyResult {Result = true};
            }

            if (!(_abstractModelBase is AbstractParameterBase_t abstractParameterBase))
            {
                    return new MyResult { Result = false , ErrorMessage = "Cannot set value" };;
            }

            if (!abstractParameterBase.TrySetFormattedValue(value, out var errorMessage))
            {
                return new MyResult {Result = false , ErrorMessage = errorMessage };
            }

            Value = abstractParameterBase.GetFormattedValue();

            return new MyResult {Result = true };
        }

        /// <summary>
        /// Formats the item's word and bit span from PlcAddress and throws when BitLength is 0. A
        /// single bit gives "D{start}.{bit}". Longer items count BitLength - 1 bits from bit 0 of
        /// the start word. For example, with start 100, bit offset 0 and BitLength 32, the end bit
        /// is 31, which is word offset 1, bit 15, giving "D100.0 - D101.15".
        /// </summary>
        public string GetDeviceRangeString()
        {
            var deviceRangeString = string.Empty;

            if (BitLength == 0)
            {
                throw new InvalidOperationException();
            }

            var startValue = PlcAddress.StartValue;
            var bitOffset = PlcAddress.BitOffset;

            var absoluteEndBit = BitLength;

            if (BitLength == 1)
            {
                deviceRangeString = $"D{startValue}.{bitOffset}";
            }
            else
            {
                if (absoluteEndBit != 0)
                {
                    absoluteEndBit--;
                }

                var addedWordOffset = absoluteEndBit / 16;
                var bitOffset2 = absoluteEndBit % 16;
                deviceRangeString = $"D{startValue}.{bitOffset} - D{startValue + addedWordOffset}.{bitOffset2}";
            }

            return deviceRangeString;
        }

        #endregion

        #region Private

        /// <summary>
        /// A null model means a DI/DO bit and gets the bit defaults. Record items supply name,
        /// type, value, Subindex as Id, bit length and bit offset. Process data supplies name,
        /// type, value and the BitLength of ProcessDataInOut, leaving Id and BitOffset at 0. Any
        /// other model reaches a throw, so such an item cannot be constructed.
        /// </summary>
        private void UpdateInformation()
        {
            if (_abstractModelBase == null)
            {
                DataType = "bit";
                Value = string.Empty;
                BitLength = 1;
                BitOffset = 0;
                return;
            }

            if (!(_abstractModelBase is AbstractParameterBase_t abstractParameterBase))
            {
                throw new NotImplementedException();
            }

            switch (abstractParameterBase)
            {
                case ProcessRecordItemDataModel_t processRecordItemDataModel_T
                    when _abstractModelBase is ProcessRecordItemDataModel_t processRecordItemDataModel:
                    Name = processRecordItemDataModel.GetName();
                    DataType = processRecordItemDataModel.GetTypeInfo().ToString();
                    Value = processRecordItemDataModel.GetValue();

                    Id = processRecordItemDataModel.RecordItem.Subindex;
                    BitLength = processRecordItemDataModel.RecordItem.GetBitLength();
                    BitOffset = processRecordItemDataModel.RecordItem.BitOffset;
                    break;

                case ProcessDataModel_t processDataModel when _abstractModelBase is ProcessDataModel_t:
                    Name = processDataModel.GetName();
                    DataType = processDataModel.GetTypeInfo().ToString();
                    Value = processDataModel.GetValue();
                    BitLength = processDataModel.ProcessDataInOut.BitLength;
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        #endregion

        #endregion
    }
}
