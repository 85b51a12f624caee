/*
 * An address value whose text is the location followed by its HierarchicalNumber entries joined by
 * dots. Its stepping logic runs a dot part from 0 to 15 and then carries into the number before
 * it. MoveToNextAddress and MoveToPrevAddress change this object, while GetRangeAddress works on a
 * copy and lists consecutive address strings.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;

namespace PelreLin.DranoVel.IspProgramming.Address
{
    /// <summary>
    /// 存放定址方式的類別, 表示成以.隔開的數字結構
    /// </summary>
    public class IspAddressing : Addressing
    {
        public IspAddressing(string originalString) : base(originalString)
        {
        }

        public IspAddressing(IspAddressing copy) : base(copy)
        {
        }

        public override string ToString()
        {
            // Group and Decoration are not written. E1_5, parsed as Location E with [5], prints
            // E5, and D with [100, 3] prints D100.3.
            string address = this.Location;

            for (int i = 0, j = this.HierarchicalNumber.Count; i < j; i++)
            {
                address += this.HierarchicalNumber[i].ToString();

                if (i != (j - 1))
                {
                    address += ".";
                }
            }

            return address;
        }

        public override IEnumerable<string> GetRangeAddress(int count, SizeUnit unit)
        {
            // A copy is stepped so this address stays unchanged. The start is always the first
            // entry, and a count of 1 or less returns only that entry.
            IspAddressing copyAddress = new IspAddressing(this);

            List<string> addressCollection = new List<string>();
            addressCollection.Add(copyAddress.ToString());

            // Example with unit X: D10.14 and count 4 give D10.14, D10.15, D11.0, D11.1.
            if (unit == SizeUnit.X && !string.IsNullOrEmpty(this.DecimalPlaceValue))
            {
                for (int i = 1; i < count; i++)
                {
                    if (copyAddress.DecimalPlaceValueNumber == (16 - 1))
                    {
                        copyAddress.DecimalPlaceValueNumber = 0;
                        copyAddress.LengthNumber += 1;
                    }
                    else
                    {
                        copyAddress.DecimalPlaceValueNumber += 1;
                    }

                    addressCollection.Add(copyAddress.ToString());
                }
            }
            else if (string.IsNullOrEmpty(this.DecimalPlaceValue) && (unit == SizeUnit.X))
            {
                for (int i = 1; i < count; i++)
                {
                    copyAddress.LengthNumber += 1;
                    addressCollection.Add(copyAddress.ToString());
                }
            }
            else if (string.IsNullOrEmpty(this.DecimalPlaceValue) && (unit == SizeUnit.W))
            {
                for (int i = 1; i < count; i++)
                {
                    copyAddress.LengthNumber += 1;
                    addressCollection.Add(copyAddress.ToString());
                }
            }
            else if (string.IsNullOrEmpty(this.DecimalPlaceValue) && (unit == SizeUnit.D))
            {
                // Unit D steps by two, so D100 with count 3 gives D100, D102, D104.
                for (int i = 1; i < count; i++)
                {
                    copyAddress.LengthNumber += 2;
                    addressCollection.Add(copyAddress.ToString());
                }
            }
            else
            {
                // Any other combination, including a dot address with a unit other than X, steps
                // the number by one.
                for (int i = 1; i < count; i++)
                {
                    copyAddress.LengthNumber += 1;
                    addressCollection.Add(copyAddress.ToString());
                }
            }

            return addressCollection;
        }

        /// <summary>
        /// No upper limit is checked here; callers bound the walk, as the search loops in
        /// IspAddressManager do.
        /// </summary>
        public override void MoveToNextAddress()
        {
            if (string.IsNullOrEmpty(this.DecimalPlaceValue))
            {
                this.LengthNumber += 1;
            }
            else if (this.DecimalPlaceValueNumber == (16 - 1))
            {
                this.DecimalPlaceValueNumber = 0;
                this.LengthNumber += 1;
            }
            else
            {
                this.DecimalPlaceValueNumber += 1;
            }
        }

        /// <summary>
        /// Stepping back from D11.0 gives D10.15. Without a dot part, LengthNumber drops by one,
        /// and nothing here stops at a lower limit.
        /// </summary>
        public override void MoveToPrevAddress()
        {
            if (string.IsNullOrEmpty(this.DecimalPlaceValue))
            {
                this.LengthNumber -= 1;
            }
            else if (this.DecimalPlaceValueNumber == 0)
            {
                this.DecimalPlaceValueNumber = (16 - 1);
                this.LengthNumber -= 1;
            }
            else
            {
                this.DecimalPlaceValueNumber -= 1;
            }
        }
    }
}
