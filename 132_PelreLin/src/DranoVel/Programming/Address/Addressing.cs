/*
 * Holds one parsed address: the text it came from, its location, optional group, size unit,
 * Decoration and BitsAggregation. It also keeps a list of numbers in which index 0 is the word
 * number and index 1, when present, the bit within it. Length and DecimalPlaceValue expose those
 * numbers as text for AddressManager, which treats an empty DecimalPlaceValue as no bit. Derived
 * classes parse the text and provide range listing and address stepping.
 */
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Address
{
    public abstract class Addressing
    {
        private string originalString;

        public Addressing(string originalString)
        {
            this.originalString = originalString;
        }

        public Addressing(Addressing copy)
        {
            // Copies the text, location, size unit, group and every number, but not
            // BitsAggregation or Decoration, which stay null in the copy.
            this.originalString = copy.originalString;
            this.Location = copy.Location;
            this.SizeUnit = copy.SizeUnit;
            this.Group = copy.Group;
            foreach (long value in copy.HierarchicalNumber)
            {
                this.HierarchicalNumber.Add(value);
            }
        }

        public string OriginalString
        {
            get
            {
                return this.originalString;
            }
        }

        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the group
        /// </summary>
        public string Group { get; set; }

        public List<long> HierarchicalNumber { get; } = new List<long>();

        public long LengthNumber
        {
            get
            {
                // Returns 0 when no number has been stored; setting it writes index 0, adding it
                // when the list is empty.
                if (HierarchicalNumber.Count == 0)
                {
                    return 0;
                }
                else
                {
                    return HierarchicalNumber[0];
                }
            }

            protected set
            {
                if (HierarchicalNumber.Count == 0)
                {
                    HierarchicalNumber.Add(value);
                }
                else
                {
                    HierarchicalNumber[0] = value;
                }
            }
        }

        protected long? DecimalPlaceValueNumber
        {
            get
            {
                // Null unless at least two numbers exist. A null assigned is stored as 0. The
                // setter appends when the list has one number or fewer, so it must follow
                // LengthNumber, because on an empty list the value would land at index 0.
                if (HierarchicalNumber.Count <= 1)
                {
                    return null;
                }
                return HierarchicalNumber[1];
            }

            set
            {
                if (HierarchicalNumber.Count <= 1)
                {
                    HierarchicalNumber.Add(value ?? 0);
                }
                else
                {
                    HierarchicalNumber[1] = value ?? 0;
                }
            }
        }

        public string Length
        {
            get
            {
                return this.LengthNumber.ToString();
            }
        }

        public string DecimalPlaceValue
        {
            get
            {
                // Returns an empty string, not null, when there is no bit part.
                if (DecimalPlaceValueNumber != null)
                {
                    return DecimalPlaceValueNumber.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public SizeUnit SizeUnit { get; set; }

        public BitsAggregation BitsAggregation { get; set; }

        public Decoration Decoration { get; set; }

        /// <summary>
        /// Gets the range address.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="unit">The size unit.</param>
        /// <returns>
        /// The <see cref="IEnumerable{String}"/>.
        /// </returns>
        public abstract IEnumerable<string> GetRangeAddress(int count, SizeUnit unit);

        public abstract void MoveToNextAddress();

        public abstract void MoveToPrevAddress();
    }

    public class BitsAggregation
    {
        public int Size { get; set; }
    }
}
