// Stand-in for the TEConcept IO-Link/IODD library: the IODD data types with their raw value
// (big-endian, as IO-Link sends it) and their formatted value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TEConcept.IOLink.IODD.Types;
using Type = TEConcept.IOLink.IODD.Types.Type;

namespace TEConcept.IOLink.IODD.Datatypes
{
    public class ValueRange_t
    {
        public string LowerValue { get; internal set; }
        public string UpperValue { get; internal set; }
    }

    /// <summary>
    /// A named value of a data type, as the file lists it.
    /// </summary>
    public class SingleValue_t
    {
        public string Value { get; internal set; }
        public Text_t Name { get; internal set; }
    }

    public abstract class Datatype_t
    {
        public ushort BitLength { get; internal set; }

        public List<SingleValue_t> SingleValues { get; } = new List<SingleValue_t>();

        internal List<ValueRange_t> ValueRanges { get; } = new List<ValueRange_t>();

        public abstract Type TypeInfo { get; }

        public List<ValueRange_t> GetValueRanges() => ValueRanges;

        /// <summary>
        /// The length in bytes.
        /// </summary>
        public int GetLength() => (BitLength + 7) / 8;

        public abstract byte[] GetRawValue();

        public abstract void SetRawValue(byte[] data, ReceivedValueType receivedValueType);

        public abstract string GetFormattedValue();

        public abstract bool TrySetFormattedValue(string value, out string errorMessage);
    }

    /// <summary>
    /// A whole number, kept as a 64-bit value and sent in BitLength bits.
    /// </summary>
    public abstract class NumberDatatype_t : Datatype_t
    {
        protected long Value { get; set; }

        public abstract long MinValue { get; }

        public abstract long MaxValue { get; }

        public override byte[] GetRawValue()
        {
            var bytes = new byte[GetLength()];
            var value = (ulong)Value;
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                bytes[i] = (byte)value;
                value >>= 8;
            }
            return bytes;
        }

        public override void SetRawValue(byte[] data, ReceivedValueType receivedValueType)
        {
            ulong value = 0;
            foreach (var b in data.Skip(Math.Max(0, data.Length - GetLength())))
            {
                value = (value << 8) | b;
            }
            Value = ToSigned(value);
        }

        protected virtual long ToSigned(ulong value) => (long)value;

        public override string GetFormattedValue() => Value.ToString(CultureInfo.InvariantCulture);

        public override bool TrySetFormattedValue(string value, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) || number < MinValue || number > MaxValue)
            {
                errorMessage = $"{value} is not a number from {MinValue} to {MaxValue}.";
                return false;
            }
            Value = number;
            return true;
        }
    }

    public class Boolean_t : NumberDatatype_t
    {
        public Boolean_t()
        {
            BitLength = 1;
        }

        public override Type TypeInfo => Type.BooleanT;

        public override long MinValue => 0;

        public override long MaxValue => 1;
    }

    public class UInteger_t : NumberDatatype_t
    {
        public override Type TypeInfo => Type.UIntegerT;

        public override long MinValue => 0;

        public override long MaxValue => BitLength >= 63 ? long.MaxValue : (1L << BitLength) - 1;
    }

    public class Integer_t : NumberDatatype_t
    {
        public override Type TypeInfo => Type.IntegerT;

        public override long MinValue => BitLength >= 64 ? long.MinValue : -(1L << (BitLength - 1));

        public override long MaxValue => BitLength >= 64 ? long.MaxValue : (1L << (BitLength - 1)) - 1;

        protected override long ToSigned(ulong value)
        {
            if (BitLength < 64 && (value & (1UL << (BitLength - 1))) != 0)
            {
                return (long)value - (1L << BitLength);
            }
            return (long)value;
        }
    }

    /// <summary>
    /// A record of items, each at its bit offset within the record.
    /// </summary>
    public class Record_t : Datatype_t
    {
        public List<RecordItem_t> Items { get; } = new List<RecordItem_t>();

        public override Type TypeInfo => Type.RecordT;

        public override byte[] GetRawValue()
        {
            var bytes = new byte[GetLength()];
            foreach (var item in Items)
            {
                var raw = item.Datatype.GetRawValue();
                ulong value = 0;
                foreach (var b in raw)
                {
                    value = (value << 8) | b;
                }
                for (int bit = 0; bit < item.GetBitLength(); bit++)
                {
                    if ((value & (1UL << bit)) != 0)
                    {
                        var position = item.BitOffset + bit;
                        bytes[bytes.Length - 1 - position / 8] |= (byte)(1 << (position % 8));
                    }
                }
            }
            return bytes;
        }

        public override void SetRawValue(byte[] data, ReceivedValueType receivedValueType)
        {
            foreach (var item in Items)
            {
                ulong value = 0;
                for (int bit = 0; bit < item.GetBitLength(); bit++)
                {
                    var position = item.BitOffset + bit;
                    var index = data.Length - 1 - position / 8;
                    if (index >= 0 && (data[index] & (1 << (position % 8))) != 0)
                    {
                        value |= 1UL << bit;
                    }
                }
                var raw = BitConverter.GetBytes(value).Reverse().ToArray();
                item.Datatype.SetRawValue(raw, receivedValueType);
            }
        }

        public override string GetFormattedValue() => string.Join(", ", Items.Select(x => x.Datatype.GetFormattedValue()));

        public override bool TrySetFormattedValue(string value, out string errorMessage)
        {
            errorMessage = "A record is set through its items.";
            return false;
        }
    }
}
