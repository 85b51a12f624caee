/*
 * Builds a fixed, case-insensitive table of eight address areas (X, Y, M, D, N, P, T and C) with
 * their number ranges and option flags, and exposes it through the IAddressOptionManager members.
 * The constructor fills the dictionary in InitialAddressInfo and then copies its values into the
 * list in InitAddressInfoList. That order matters because the list is only a snapshot of the
 * dictionary. The dictionary and list are handed out without copying, so every caller works on the
 * same AddressInfo instances. The two capability properties return constants, and IsIecAddress
 * only stores whatever a caller assigns.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Programming.AddressOption
{
    public class VfdMsAddressOptionManager : IAddressOptionManager
    {
        #region Fields
        /// <summary>
        /// Get All Address and Options
        /// </summary>
        Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Empty until InitAddressInfoList assigns a new list built from the dictionary; it is
        /// replaced each time rather than cleared and refilled.
        /// </summary>
        List<AddressInfo> addressInfoList = new List<AddressInfo>();
        #endregion

        #region Constructors
        /// <summary>
        /// Fills the dictionary before copying it; with the calls reversed, AddressInfoList would
        /// stay an empty list.
        /// </summary>
        public VfdMsAddressOptionManager()
        {
            this.InitialAddressInfo();
            this.InitAddressInfoList();
        }
        #endregion

        #region Methods
        #region public Method
        /// <summary>
        /// Returns the live dictionary, keyed by Location with OrdinalIgnoreCase, so "m" and "M"
        /// find the same entry; edits made through it are not copied into AddressInfoList
        /// automatically.
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary
        {
            get { return this.addressDictionary; }
        }

        /// <summary>
        /// Returns the list last built by InitAddressInfoList; its items are the very objects
        /// stored in the dictionary, so option changes on an item are visible from both sides.
        /// </summary>
        public List<AddressInfo> AddressInfoList
        {
            get { return this.addressInfoList; }
        }

        /// <summary>
        /// Always false for this manager.
        /// </summary>
        public bool CanRegCmtImpExport
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always null rather than true or false, so readers of this nullable value must handle the
        /// no-value case.
        /// </summary>
        public bool? HasEIP_TAG_XYWEnable
        {
            get { return null; }
        }

        /// <summary>
        /// Initial all address' option
        /// </summary>
        public void InitialAddressInfo()
        {
            #region Create AddressInfo and Set Option
            #region x
            // Sixteen ranges of eight, leaving out any number containing the digit 8 or 9: 0–7
            // through 70–77, then 100–107 through 170–177. So X27 and X170 are valid, while X28,
            // X78 and X178 are not; the total is 16 × 8 = 128 numbers.
            AddressInfo addressInfo_X = new AddressInfo()
            {
                Location = "X",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 7},
                    new Range(){LowerBound = 10, UpperBound = 17},
                    new Range(){LowerBound = 20, UpperBound = 27},
                    new Range(){LowerBound = 30, UpperBound = 37},
                    new Range(){LowerBound = 40, UpperBound = 47},
                    new Range(){LowerBound = 50, UpperBound = 57},
                    new Range(){LowerBound = 60, UpperBound = 67},
                    new Range(){LowerBound = 70, UpperBound = 77},
                    new Range(){LowerBound = 100, UpperBound = 107},
                    new Range(){LowerBound = 110, UpperBound = 117},
                    new Range(){LowerBound = 120, UpperBound = 127},
                    new Range(){LowerBound = 130, UpperBound = 137},
                    new Range(){LowerBound = 140, UpperBound = 147},
                    new Range(){LowerBound = 150, UpperBound = 157},
                    new Range(){LowerBound = 160, UpperBound = 167},
                    new Range(){LowerBound = 170, UpperBound = 177}
                },
                CanDot = false,
                DotRangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 15},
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
                SizeUnit = SizeUnit.None,
                IsReferenceAddressInEipTable = false
            };
            #endregion

            #region y
            // Same ranges and flags as X, defined as a separate object; editing one definition
            // does not change the other.
            AddressInfo addressInfo_Y = new AddressInfo()
            {
                Location = "Y",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 7},
                    new Range(){LowerBound = 10, UpperBound = 17},
                    new Range(){LowerBound = 20, UpperBound = 27},
                    new Range(){LowerBound = 30, UpperBound = 37},
                    new Range(){LowerBound = 40, UpperBound = 47},
                    new Range(){LowerBound = 50, UpperBound = 57},
                    new Range(){LowerBound = 60, UpperBound = 67},
                    new Range(){LowerBound = 70, UpperBound = 77},
                    new Range(){LowerBound = 100, UpperBound = 107},
                    new Range(){LowerBound = 110, UpperBound = 117},
                    new Range(){LowerBound = 120, UpperBound = 127},
                    new Range(){LowerBound = 130, UpperBound = 137},
                    new Range(){LowerBound = 140, UpperBound = 147},
                    new Range(){LowerBound = 150, UpperBound = 157},
                    new Range(){LowerBound = 160, UpperBound = 167},
                    new Range(){LowerBound = 170, UpperBound = 177}
                },
                CanDot = false,
                DotRangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 15},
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
                SizeUnit = SizeUnit.None,
                IsReferenceAddressInEipTable = false
            };
            #endregion

            #region M
            // Ordinary numbers 0–799 (800 entries) and special numbers 1000–1279 (280 entries)
            // flagged IsSpecialRegister; 800–999 belongs to neither range. Only the ordinary part
            // is given as a bank range. CanForceOnAndOff is left unset, so it takes the
            // AddressInfo default.
            AddressInfo addressInfo_M = new AddressInfo()
            {
                Location = "M",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 799},
                    new Range(){LowerBound = 1000, UpperBound = 1279, IsSpecialRegister = true},
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>()
                                                            {
                                                                new BankRange(0, 799)
                                                            }),

                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.None,
                IsReferenceAddressInEipTable = true
            };
            #endregion

            #region D
            // Ordinary numbers 0–199 (200 entries) and special numbers 1000–1619 (620 entries), so
            // 200–999 lies in neither range. The bank range matches the ordinary part only, and
            // SizeUnit is W rather than the None used by X, Y and M.
            AddressInfo addressInfo_D = new AddressInfo()
            {
                Location = "D",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 199},
                    new Range(){ LowerBound = 1000, UpperBound = 1619, IsSpecialRegister = true},
                },
                CanDot = false,
                DotRangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 15},
                },
                BankRangeCollection = new BankRangeCollection(new List<BankRange>()
                                                            {
                                                                new BankRange(0, 199)
                                                            }),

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

            #region N
            // One range 0–7; user access, variable-table editing, monitoring and variable
            // reference are all off, and the comment and trigger flags are not set, so they keep
            // the AddressInfo defaults.
            AddressInfo addressInfo_N = new AddressInfo()
            {
                Location = "N",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 7}
                },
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
            #endregion

            #region P
            // One range of 256 numbers, 0–255, switched off in the same ways as N; UsageAvailable
            // is left unset here, so it takes the AddressInfo default instead of true.
            AddressInfo addressInfo_P = new AddressInfo()
            {
                Location = "P",
                RangeCollection = new List<Range>()
                {
                    new Range() {LowerBound = 0, UpperBound = 255}
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };
            #endregion

            #region T
            // Numbers 0–79 (80 entries), with a bank range over the whole span and SizeUnit X,
            // which only C shares.
            AddressInfo addressInfo_T = new AddressInfo()
            {
                Location = "T",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 79 },
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>()
                                                            {
                                                                new BankRange(0, 79)
                                                            }),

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
                IsReferenceAddressInEipTable = false
            };
            #endregion

            #region C
            // Numbers 0–47 (48 entries) with a bank range over the same span; every other flag
            // matches T.
            AddressInfo addressInfo_C = new AddressInfo()
            {
                Location = "C",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 47},
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>()
                                                            {
                                                                new BankRange(0, 47)
                                                            }),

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
                IsReferenceAddressInEipTable = false
            };
            #endregion

            #endregion

            #region Add to AddressDictionary
            // Add throws ArgumentException on a key already present under the case-insensitive
            // comparer, so a second call to the public InitialAddressInfo on the same instance
            // fails at X and leaves the existing table unchanged.
            addressDictionary.Add(addressInfo_X.Location, addressInfo_X);
            addressDictionary.Add(addressInfo_Y.Location, addressInfo_Y);
            addressDictionary.Add(addressInfo_M.Location, addressInfo_M);
            addressDictionary.Add(addressInfo_T.Location, addressInfo_T);
            addressDictionary.Add(addressInfo_C.Location, addressInfo_C);
            addressDictionary.Add(addressInfo_N.Location, addressInfo_N);
            addressDictionary.Add(addressInfo_D.Location, addressInfo_D);
            addressDictionary.Add(addressInfo_P.Location, addressInfo_P);
            #endregion
        }

        /// <summary>
        /// Builds a fresh list from the dictionary's values at the time of the call; calling it
        /// again picks up dictionary changes, but lists obtained earlier keep their old contents.
        /// </summary>
        public void InitAddressInfoList()
        {
            addressInfoList = addressDictionary.Values.ToList();
        }

        /// <summary>
        /// Auto-property that starts as false; no code in this class reads or assigns it.
        /// </summary>
        public bool IsIecAddress { get; set; }
        #endregion
        #endregion
    }
}
