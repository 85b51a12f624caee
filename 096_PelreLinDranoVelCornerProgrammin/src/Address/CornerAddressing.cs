/*
 * Models an address written as "%", then the location, then the size unit, then dot-separated
 * hierarchical numbers, and steps it one position forward or backward. The copy constructor lets
 * GetRangeAddress work on a copy so the current instance is not changed. A two-part address treats
 * its second number as 0 to 7 and carries into the first number. Any other count of numbers
 * changes only the first.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using System.Collections.Generic;

namespace PelreLin.DranoVel.CornerProgramming.Address
{
    public class CornerAddressing : Addressing
    {
        public CornerAddressing(string originalString) : base(originalString)
        {
        }

        public CornerAddressing(CornerAddressing copy) : base(copy)
        {
        }

        public override string ToString()
        {
            // Numbers [2, 5] append as "2.5". A dot goes between numbers only, never after the
            // last one.
            string retString = "%" + this.Location + this.SizeUnit.ToString();
            int count = this.HierarchicalNumber.Count;
            for (int index = 0; index < count; index++)
            {
                retString += this.HierarchicalNumber[index].ToString();
                if (index != count - 1)
                {
                    retString += ".";
                }
            }
            return retString;
        }

        public override IEnumerable<string> GetRangeAddress(int count, SizeUnit unit)
        {
            // count and unit are not used, so the result always holds exactly one string: this
            // address.
            CornerAddressing currentAddress = new CornerAddressing(this);
            return new List<string> { currentAddress.ToString() };
        }

        public override void MoveToNextAddress()
        {
            if (this.HierarchicalNumber.Count == 2)
            {
                // Carry: [2, 7] becomes [3, 0].
                if (this.HierarchicalNumber[1] == 7)
                {
                    this.HierarchicalNumber[1] = 0;
                    this.HierarchicalNumber[0] += 1;
                }
                else
                {
                    this.HierarchicalNumber[1] += 1;
                }
            }
            else
            {
                this.HierarchicalNumber[0] += 1;
            }
        }

        public override void MoveToPrevAddress()
        {
            if (this.HierarchicalNumber.Count == 2)
            {
                // Borrow: [3, 0] becomes [2, 7].
                if (this.HierarchicalNumber[1] == 0)
                {
                    this.HierarchicalNumber[1] = 7;
                    this.HierarchicalNumber[0] -= 1;
                }
                else
                {
                    this.HierarchicalNumber[1] -= 1;
                }
            }
            else
            {
                this.HierarchicalNumber[0] -= 1;
            }
        }
    }
}
