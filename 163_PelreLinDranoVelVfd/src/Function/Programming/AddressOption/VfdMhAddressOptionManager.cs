/*
 * Builds the address table for X, Y, M, D, N, P, T and C, using the same structure as the E-series
 * manager but wider ranges. X and Y are split into sixteen separate ranges, and M runs 0–799 with
 * special registers 1000–1279. D has two special-register ranges and three bank ranges. The
 * constructor fills a case-insensitive dictionary keyed by location letter and then snapshots its
 * values into a list, and the IAddressOptionManager properties return both. Because the list is a
 * copy taken at construction, any later change to the dictionary is not reflected in it unless
 * InitAddressInfoList runs again.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Vfd;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;


namespace PelreLin.DranoVel.Vfd.Function.Programming.AddressOption
{
    /// <summary>
    /// The interface members behave exactly as in VfdESeriesAddressOptionManager; only the ranges,
    /// bank ranges and special-register entries in InitialAddressInfo differ.
    /// </summary>
    public class VfdMhAddressOptionManager : IAddressOptionManager
    {
        /// <summary>
        /// With the OrdinalIgnoreCase comparer, "x" and "X" are the same key, so callers may look
        /// locations up in either case.
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stays empty until InitAddressInfoList replaces it; it is never appended to.
        /// </summary>
        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        public VfdMhAddressOptionManager()
        {
            // Must precede InitAddressInfoList, which reads the dictionary; in the reverse order
            // the list would be empty.
            this.InitialAddressInfo();
            this.InitAddressInfoList();
        }

        /// <summary>
        /// Hands out the internal dictionary itself, so callers that modify it change this
        /// manager's table while AddressInfoList keeps the old entries.
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary
        {
            get
            {
                return addressDictionary;
            }
        }

        public List<AddressInfo> AddressInfoList
        {
            get
            {
                return addressInfoList;
            }
        }

        /// <summary>
        /// An auto-property defaulting to false; no code in this class reads or sets it.
        /// </summary>
        public bool IsIecAddress
        {
            get;
            set;
        }

        /// <summary>
        /// A constant false that does not depend on any address entry.
        /// </summary>
        public bool CanRegCmtImpExport
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always null, so neither a true nor a false answer is reported here.
        /// </summary>
        public bool? HasEIP_TAG_XYWEnable
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Not repeatable: a second call re-Adds the eight existing keys and the dictionary throws
        /// ArgumentException. Properties an entry leaves unset fall back to AddressInfo's defaults.
        /// </summary>
        public void InitialAddressInfo()
        {
            // The ranges go up in steps of ten: 0–7, 10–17 through 70–77, then 100–107 through
            // 170–177. Each range holds eight numbers, so X covers 128 in all, while 8, 9, 78–99
            // and anything above 177 match no range.
            AddressInfo aiX = new AddressInfo()
            {
                Location = "X",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 7 }, new Range() { LowerBound = 10, UpperBound = 17 }, new Range() { LowerBound = 20, UpperBound = 27 }, new Range() { LowerBound = 30, UpperBound = 37 }, new Range() { LowerBound = 40, UpperBound = 47 }, new Range() { LowerBound = 50, UpperBound = 57 }, new Range() { LowerBound = 60, UpperBound = 67 }, new Range() { LowerBound = 70, UpperBound = 77 }, new Range() { LowerBound = 100, UpperBound = 107 }, new Range() { LowerBound = 110, UpperBound = 117 }, new Range() { LowerBound = 120, UpperBound = 127 }, new Range() { LowerBound = 130, UpperBound = 137 }, new Range() { LowerBound = 140, UpperBound = 147 }, new Range() { LowerBound = 150, UpperBound = 157 }, new Range() { LowerBound = 160, UpperBound = 167 }, new Range() { LowerBound = 170, UpperBound = 177 } },
                CanDot = false,
                DotRangeCollection = new List<Range>() { new Range() { LowerBound = 0, UpperBound = 15 } },
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };

            //Y: 0-77 and 100-177
            AddressInfo aiY = new AddressInfo()
            {
                Location = "Y",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 7 }, new Range() { LowerBound = 10, UpperBound = 17 }, new Range() { LowerBound = 20, UpperBound = 27 }, new Range() { LowerBound = 30, UpperBound = 37 }, new Range() { LowerBound = 40, UpperBound = 47 }, new Range() { LowerBound = 50, UpperBound = 57 }, new Range() { LowerBound = 60, UpperBound = 67 }, new Range() { LowerBound = 70, UpperBound = 77 }, new Range() { LowerBound = 100, UpperBound = 107 }, new Range() { LowerBound = 110, UpperBound = 117 }, new Range() { LowerBound = 120, UpperBound = 127 }, new Range() { LowerBound = 130, UpperBound = 137 }, new Range() { LowerBound = 140, UpperBound = 147 }, new Range() { LowerBound = 150, UpperBound = 157 }, new Range() { LowerBound = 160, UpperBound = 167 }, new Range() { LowerBound = 170, UpperBound = 177 } },
                CanDot = false,
                DotRangeCollection = new List<Range>() { new Range() { LowerBound = 0, UpperBound = 15 } },
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };

            //M: 0-799  and special: 1000-1279
            AddressInfo aiM = new AddressInfo()
            {
                Location = "M",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 799 }, new Range() { LowerBound = 1000, UpperBound = 1279, IsSpecialRegister = true } },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange> { new BankRange(0, 799) }),
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = true
            };

            // The ordinary range is 0–399, and the special-register ranges are 1000–1619 and
            // 2000–2399. Besides 0–399, the bank ranges include 1070–1099, built with the
            // four-argument BankRange constructor with 1090 and 1099 as the extra arguments, and
            // 2000–2399, which lies inside the second special range.
            AddressInfo aiD = new AddressInfo()
            {
                Location = "D",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 399 }, new Range() { LowerBound = 1000, UpperBound = 1619, IsSpecialRegister = true }, new Range() { LowerBound = 2000, UpperBound = 2399, IsSpecialRegister = true }  },
                CanDot = false,
                DotRangeCollection = new List<Range>() { new Range() { LowerBound = 0, UpperBound = 15 } },
                BankRangeCollection = new BankRangeCollection(new List<BankRange> { new BankRange(0, 399) ,new BankRange(1070,1099, 1090, 1099), new BankRange(2000,2399) }),
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = true
            };

            // Configured exactly as N is in the E-series manager: range 0–7, not user-visible, not
            // monitorable, but UsageAvailable.
            AddressInfo aiN = new AddressInfo()
            {
                Location = "N",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 7 } },
                CanDot = false,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // P spans 256 numbers, 0–255, but like N it is not user-visible, not editable in the
            // variable table and not monitorable.
            AddressInfo aiP = new AddressInfo()
            {
                Location = "P",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 255 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // T allows 0–159, and its single bank range covers the same span; it is not referenced
            // in the EIP table.
            AddressInfo aiT = new AddressInfo()
            {
                Location = "T",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 159 } },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange> { new BankRange(0, 159) }),
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.D,
                IsReferenceAddressInEipTable = false
            };

            // C has only the ordinary range 0–79, with no special-register entry, and its bank
            // range matches it exactly.
            AddressInfo aiC = new AddressInfo()
            {
                Location = "C",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 79 } },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange> { new BankRange(0, 79) }),
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.D,
                IsReferenceAddressInEipTable = false
            };

            // The eight Location letters are distinct, so these Adds cannot collide on a fresh
            // instance.
            addressDictionary.Add(aiX.Location, aiX);
            addressDictionary.Add(aiY.Location, aiY);
            addressDictionary.Add(aiM.Location, aiM);
            addressDictionary.Add(aiT.Location, aiT);
            addressDictionary.Add(aiC.Location, aiC);
            addressDictionary.Add(aiN.Location, aiN);
            addressDictionary.Add(aiD.Location, aiD);
            addressDictionary.Add(aiP.Location, aiP);
        }

        /// <summary>
        /// Replaces the list with a fresh List of the dictionary's values, so a reference a caller
        /// took earlier still holds the previous snapshot.
        /// </summary>
        public void InitAddressInfoList()
        {
            this.addressInfoList = this.addressDictionary.Values.ToList();
        }
    }
}
