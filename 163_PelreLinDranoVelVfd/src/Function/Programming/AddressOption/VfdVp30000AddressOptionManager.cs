/*
 * Defines the address areas of the VP30000 device for the programming tools. Each area is an
 * AddressInfo keyed by a location letter: X, Y, M, D, N, P, T and C. Each entry holds its valid
 * ranges, optional bank and dot ranges, a size unit and flags that enable or disable comments,
 * editing, monitoring and on/off control. The constructor fills the dictionary and then copies its
 * values into the list, so both expose the same eight AddressInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;

namespace PelreLin.DranoVel.Vfd.Function.Programming.AddressOption
{
    public class VfdVp30000AddressOptionManager : IAddressOptionManager
    {
        /// <summary>
        /// Keys are compared with OrdinalIgnoreCase, so "x" and "X" find the same entry.
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stays empty until InitAddressInfoList replaces it with a snapshot of the dictionary
        /// values.
        /// </summary>
        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        /// <summary>
        /// The order matters: reversing these two calls would leave the list empty.
        /// </summary>
        public VfdVp30000AddressOptionManager()
        {
            InitialAddressInfo();
            InitAddressInfoList();
        }

        #region IAddressOptionManager Members

        /// <summary>
        /// Returns the live dictionary; entries added to it later do not appear in AddressInfoList.
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary
        {
            get
            {
                return this.addressDictionary;
            }
        }

        public List<AddressInfo> AddressInfoList
        {
            get
            {
                return this.addressInfoList;
            }
        }

        /// <summary>
        /// Register comment import and export is always reported as unavailable for this device.
        /// </summary>
        public bool CanRegCmtImpExport 
        { get { return false; } }

        /// <summary>
        /// Returns null instead of true or false for this device.
        /// </summary>
        public bool? HasEIP_TAG_XYWEnable { get { return null; } }

        public void InitialAddressInfo()
        {
            // X has 16 ranges of 8 addresses, 128 in total. 8, 9 and 80 to 99 are not covered, so
            // X17 is valid and X18 is not. A dot range 0–15 is defined even though CanDot is
            // false.
            AddressInfo addressInfoX = new AddressInfo()
            {
                Location = "X",
                RangeCollection = new List<Range>
                    {
                        new Range{LowerBound = 0, UpperBound = 7}, 
                        new Range{LowerBound = 10, UpperBound = 17}, 
                        new Range{LowerBound = 20, UpperBound = 27}, 
                        new Range{LowerBound = 30, UpperBound = 37}, 
                        new Range{LowerBound = 40, UpperBound = 47}, 
                        new Range{LowerBound = 50, UpperBound = 57}, 
                        new Range{LowerBound = 60, UpperBound = 67}, 
                        new Range{LowerBound = 70, UpperBound = 77}, 
                        new Range{LowerBound = 100, UpperBound =107}, 
                        new Range{LowerBound = 110, UpperBound = 117}, 
                        new Range{LowerBound = 120, UpperBound =127}, 
                        new Range{LowerBound = 130, UpperBound =137}, 
                        new Range{LowerBound = 140, UpperBound =147}, 
                        new Range{LowerBound = 150, UpperBound =157}, 
                        new Range{LowerBound = 160, UpperBound =167}, 
                        new Range{LowerBound = 170, UpperBound =177}
                    },
                CanDot = false,
                DotRangeCollection = new List<Range> 
                    { 
                        new Range{LowerBound = 0, UpperBound = 15} 
                    },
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
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = false
            };

            // Y repeats X's ranges and flags exactly; only the location letter differs.
            AddressInfo addressInfoY = new AddressInfo()
            {
                Location = "Y",
                RangeCollection = new List<Range>
                    {
                        new Range{LowerBound = 0, UpperBound = 7}, 
                        new Range{LowerBound = 10, UpperBound = 17}, 
                        new Range{LowerBound = 20, UpperBound = 27}, 
                        new Range{LowerBound = 30, UpperBound = 37}, 
                        new Range{LowerBound = 40, UpperBound = 47}, 
                        new Range{LowerBound = 50, UpperBound = 57}, 
                        new Range{LowerBound = 60, UpperBound = 67}, 
                        new Range{LowerBound = 70, UpperBound = 77}, 
                        new Range{LowerBound = 100, UpperBound =107}, 
                        new Range{LowerBound = 110, UpperBound = 117}, 
                        new Range{LowerBound = 120, UpperBound =127}, 
                        new Range{LowerBound = 130, UpperBound =137}, 
                        new Range{LowerBound = 140, UpperBound =147}, 
                        new Range{LowerBound = 150, UpperBound =157}, 
                        new Range{LowerBound = 160, UpperBound =167}, 
                        new Range{LowerBound = 170, UpperBound =177}
                    },
                CanDot = false,
                DotRangeCollection = new List<Range> 
                    { 
                        new Range{LowerBound = 0, UpperBound = 15} 
                    },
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
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = false
            };

            // M has 0–999 as normal addresses and 1000–1359 flagged IsSpecialRegister. Its bank
            // range covers only 0–999. Unlike X and Y, editing is enabled, and CanForceOnAndOff
            // keeps the AddressInfo default.
            AddressInfo addressInfoM = new AddressInfo()
            {
                Location = "M",
                RangeCollection = new List<Range>
                    {
                        new Range{LowerBound = 0, UpperBound = 999},
                        new Range{LowerBound = 1000, UpperBound = 1359, IsSpecialRegister = true}
                    },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>() { new BankRange(0, 999) }),
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = true
            };


            #region VP30000UL
            // D leaves gaps at 500–999, 1620–1999 and 2800–2999. Of the special range 1000–1619,
            // only 1070–1099 appears in the bank ranges, through the four-argument BankRange. D is
            // word-sized and, like M, is marked as a reference address in the EIP table.
            AddressInfo addressInfoD = new AddressInfo()
            {
                Location = "D",
                RangeCollection = new List<Range>
                    {
                        new Range{LowerBound = 0, UpperBound = 499}, 
                        new Range{LowerBound = 1000, UpperBound = 1619, IsSpecialRegister = true},
                        new Range{LowerBound = 2000, UpperBound = 2799, IsSpecialRegister = true},
                        new Range{LowerBound = 3000, UpperBound = 3999},
                    },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>() { new BankRange(0, 499),
                    new BankRange(1070, 1099, 1090, 1099),
                    new BankRange(2000, 2799), new BankRange(3000, 3999)}),
                DotRangeCollection = new List<Range> 
                    { 
                        new Range{LowerBound = 0, UpperBound = 15} 
                    },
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
        #endregion

            // N covers 0–7 and is not monitorable. Comment flags are not set, so they keep the
            // AddressInfo defaults.
            AddressInfo addressInfoN = new AddressInfo()
            {
                Location = "N",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 7 } },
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

            #region VP30000UL
            // P covers 0–255. Unlike N, UsageAvailable is not set here.
            AddressInfo addressInfoP = new AddressInfo()
            {
                Location = "P",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 255 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // T covers 0–159 with one matching bank range and SizeUnit.D. C below follows the same
            // pattern for 0–79.
            AddressInfo addressInfoT = new AddressInfo()
            {
                Location = "T",
                RangeCollection = new List<Range>
                    {
                        new Range{LowerBound = 0, UpperBound = 159}
                    },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>() { new BankRange(0, 159) }),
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

            AddressInfo addressInfoC = new AddressInfo()
            {
                Location = "C",
                RangeCollection = new List<Range>
                    {
                        new Range{LowerBound = 0, UpperBound = 79}
                    },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>() { new BankRange(0, 79) }),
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
            #endregion
            // Dictionary.Add throws ArgumentException on a duplicate key, so calling
            // InitialAddressInfo a second time on the same instance fails at the first Add.
            addressDictionary.Add(addressInfoX.Location, addressInfoX);
            addressDictionary.Add(addressInfoY.Location, addressInfoY);
            addressDictionary.Add(addressInfoM.Location, addressInfoM);
            addressDictionary.Add(addressInfoT.Location, addressInfoT);
            addressDictionary.Add(addressInfoC.Location, addressInfoC);
            addressDictionary.Add(addressInfoN.Location, addressInfoN);
            addressDictionary.Add(addressInfoD.Location, addressInfoD);
            addressDictionary.Add(addressInfoP.Location, addressInfoP);
        }

        public void InitAddressInfoList()
        {
            // Builds a new list on each call, so entries added to the dictionary afterwards stay
            // out of it until this is called again.
            addressInfoList = addressDictionary.Values.ToList();
        }
        #endregion

        /// <summary>
        /// A plain auto-property that nothing in this class sets, so it stays false unless a caller
        /// assigns it.
        /// </summary>
        public bool IsIecAddress { get; set; }
    }
}
