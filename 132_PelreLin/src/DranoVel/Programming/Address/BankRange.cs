/*
 * Describes numbered address banks as inclusive integer ranges. A BankRange pairs the range usable
 * for reads with the one usable for writes. BankRangeCollection keeps a list of them and, given
 * the transfer direction, returns one side as Range objects or as display text. Range computes its
 * size and checks whether a number or numeric text falls inside its bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Address
{
    public class BankRange
    {
        public Range ReadRange { get; }
        public Range WriteRange { get; }

        public BankRange(int readBeg, int readEnd, int writeBeg, int writeEnd)
        {
            ReadRange = new Range() { LowerBound = readBeg, UpperBound = readEnd };
            WriteRange = new Range() { LowerBound = writeBeg, UpperBound = writeEnd };
        }

        /// <summary>
        /// Read and write sides get separate Range objects with the same bounds, so changing the
        /// bounds or flags of one leaves the other as it was.
        /// </summary>
        public BankRange(int beg, int end)
        {
            ReadRange = new Range() { LowerBound = beg, UpperBound = end };
            WriteRange = new Range() { LowerBound = beg, UpperBound = end };
        }
    }

    public class BankRangeCollection
    {
        List<BankRange> items = new List<BankRange>();
        public List<BankRange> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        /// <summary>
        /// The entries are copied into this collection's own list, so later adds to source don't
        /// show here, though the BankRange objects themselves are shared.
        /// </summary>
        public BankRangeCollection(List<BankRange> source)
        {
            items.AddRange(source);
        }
        public List<Range> GetRangeCollection(bool isReadTransfer)
        {
            List<Range> result = new List<Range>();
            if (isReadTransfer == false)
            {
                return items.Select(x => x.WriteRange).ToList();
            }
            else
            {
                return items.Select(x => x.ReadRange).ToList();
            }
        }
        /// <summary>
        /// Each bank gives one line, with a newline between lines but none at the end; for location
        /// "D" and banks 0–99 and 200–299 the text is "D0 ~ D99\nD200 ~ D299". With no banks the
        /// result is an empty string.
        /// </summary>
        public string GetBoundText(bool isReadTransfer, string location)
        {
            string result = string.Empty;
            for (int i = 0; i < items.Count; i++)
            {
                Range range = isReadTransfer ? items[i].ReadRange : items[i].WriteRange;
                string lowerResult = location + range.LowerBound.ToString();
                string upperResult = location + range.UpperBound.ToString();
                string cut = i < items.Count - 1 ? "\n" : string.Empty;
                result += lowerResult + " ~ " + upperResult + cut;
            }
            return result;
        }

    }

    public class Range
    {
        public Range()
        {
        }
        public int UpperBound
        {
            get; set;
        }

        public int LowerBound
        {
            get; set;
        }

        /// <summary>
        /// Both bounds count, so 0 to 99 gives 100; an upper bound below the lower one gives 0
        /// rather than a negative size.
        /// </summary>
        public int Count
        {
            get
            {
                if (UpperBound < LowerBound)
                    return 0;
                return UpperBound - LowerBound + 1;
            }
        }

        public bool IsRetained
        {
            get;
            set;
        }

        public bool IsAllocatable
        {
            get;
            set;
        }

        public bool IsSpecialRegister
        {
            get;
            set;
        }

        /// <summary>
        /// Inclusive at both ends.
        /// </summary>
        public bool IsWithinRange(int number)
        {
            if (number < this.LowerBound)
                return false;

            if (number > this.UpperBound)
                return false;

            return true;
        }
        /// <summary>
        /// Text longer than nine characters is rejected before parsing, even when it has leading
        /// zeros; null, non-numeric or overflowing text lands in the catch and gives false.
        /// </summary>
        public bool IsWithinRange(string number)
        {
            try
            {
                if (number.Length > 9)
                    return false;

                int num = Convert.ToInt32(number);
                if (num < this.LowerBound)
                    return false;

                if (num > this.UpperBound)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Accepts only text that parses to a bit position from 0 to 15.
        /// </summary>
        public bool DecimalPlaceValueIsWithinRange(string bit)
        {
            try
            {
                int num = Convert.ToInt32(bit);
                if (num < 0)
                    return false;

                if (num > 15)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public void AppendXml(XElement source)
        {
        }

        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Every field is a value type, so the member-wise copy is fully independent of this one.
        /// </summary>
        public Range DeepCopy()
        {
            return (Range)this.MemberwiseClone();
        }
    }
}
