/*
 * Builds a fixed table that describes each address location, X, Y, M, D, N, P, T and C. For each
 * location it records the numeric ranges, which of those ranges are special registers, the bank
 * ranges, and the flags for commenting, editing, monitoring and forcing. The constructor fills a
 * case-insensitive dictionary keyed by the location letter, then copies the dictionary's values
 * into a list, and the IAddressOptionManager properties expose both. The list is a snapshot taken
 * after the dictionary is filled, so the two stay in step only while nothing changes the
 * dictionary afterwards.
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
    /// All ranges and flags are hard-coded here, so changing what a location accepts means editing
    /// InitialAddressInfo.
    /// </summary>
    public class VfdESeriesAddressOptionManager : IAddressOptionManager
    {
        /// <summary>
        /// OrdinalIgnoreCase means a lookup with "d" finds the "D" entry, and Add throws
        /// ArgumentException for a Location that is already present.
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Holds no entries until InitAddressInfoList replaces it with a new list.
        /// </summary>
        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        public VfdESeriesAddressOptionManager()
        {
            // This call must come first because InitAddressInfoList reads the dictionary; swapping
            // the two calls would leave AddressInfoList empty.
            this.InitialAddressInfo();
            this.InitAddressInfoList();
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that adds or removes entries
        /// changes this manager's table but not AddressInfoList.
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
        /// An auto-property that defaults to false; nothing in this class reads it.
        /// </summary>
        public bool IsIecAddress
        {
            get;
            set;
        }

        public bool CanRegCmtImpExport
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null rather than true or false, so callers get neither answer from this manager.
        /// </summary>
        public bool? HasEIP_TAG_XYWEnable
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Calling this again on a constructed instance Adds the same eight keys a second time and
        /// throws ArgumentException. Each entry sets only some AddressInfo properties; any property
        /// an entry omits, such as CanForceOnAndOff on M, keeps AddressInfo's own default.
        /// </summary>
        public void InitialAddressInfo()
        {
            // X uses the same two ranges as Y below, so 8 and 9 fall between the ranges and match
            // neither. EditAvailable is false here, unlike M and D.
            AddressInfo aiX = new AddressInfo()
            {
                Location = "X",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 7 }, new Range() { LowerBound = 10, UpperBound = 17 } },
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

            //Y: 0-7 and 10-17
            AddressInfo aiY = new AddressInfo()
            {
                Location = "Y",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 7 }, new Range() { LowerBound = 10, UpperBound = 17 } },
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

            //M: 0-159  and special: 1000-1031
            AddressInfo aiM = new AddressInfo()
            {
                Location = "M",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 159 }, new Range() { LowerBound = 1000, UpperBound = 1031, IsSpecialRegister = true } },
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
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = true
            };

            //D address: 0-29, and special: 1000-1044
            AddressInfo aiD = new AddressInfo()
            {
                Location = "D",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 29 }, new Range() { LowerBound = 1000, UpperBound = 1044, IsSpecialRegister = true } },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange> { new BankRange(0, 29) }),
                DotRangeCollection = new List<Range>() { new Range() { LowerBound = 0, UpperBound = 15 } },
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

            #region Not Supported

            // N has one range, 0–7, and sets neither CommentAvailable nor CanEditComment.
            // UserAvailable, VarTableEditAvailable and Monitorable are false, yet UsageAvailable
            // is still true.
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

            // Both bounds are 0, so P accepts only the number 0; unlike N, it leaves
            // UsageAvailable unset.
            AddressInfo aiP = new AddressInfo()
            {
                Location = "P",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 0 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // T has one ordinary range, 0–15, with a matching bank range, and shares SizeUnit.D
            // with C. Unlike M and D, it is not marked IsReferenceAddressInEipTable.
            AddressInfo aiT = new AddressInfo()
            {
                Location = "T",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 15 } },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange> { new BankRange(0, 15) }),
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

            // The second range has equal bounds, so it holds only 235, and it is flagged as a
            // special register. The bank range covers only the ordinary 0–7 part, the same split
            // used for M and D.
            AddressInfo aiC = new AddressInfo()
            {
                Location = "C",
                RangeCollection = new List<Range> { new Range() { LowerBound = 0, UpperBound = 7 }, new Range() { LowerBound = 235, UpperBound = 235, IsSpecialRegister = true } },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange> { new BankRange(0, 7) }),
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

            // All eight Location strings differ, so none of these Adds collide; the insertion
            // order differs from the declaration order above.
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
        /// Builds a new List from the dictionary's values instead of editing the old one. A list
        /// fetched earlier through AddressInfoList keeps its old contents, and later dictionary
        /// changes show up only after this is called again.
        /// </summary>
        public void InitAddressInfoList()
        {
            this.addressInfoList = this.addressDictionary.Values.ToList();
        }
    }
}
