/*
 * Builds a fixed table of eight address areas, keyed by the letters X, Y, M, D, N, P, T and C, and
 * serves it through the IAddressOptionManager members. Each area holds its valid number ranges and
 * its editing, monitoring and size options. The constructor first fills the case-insensitive
 * dictionary in InitialAddressInfo, then copies its values into the list in InitAddressInfoList.
 * The list is a snapshot, so that order is required. Both properties hand out the stored
 * collections themselves, so every caller shares the same AddressInfo objects, while the other
 * interface members return constants or, for IsIecAddress, only store what a caller sets.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Programming.AddressOption
{
    public class VfdMpdAddressOptionManager : IAddressOptionManager
    {
        #region Fields
        /// <summary>
        /// Get All Address and Options
        /// </summary>
        Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Starts empty and is replaced, not filled, by InitAddressInfoList; any reference taken
        /// before that call keeps pointing at the old empty list.
        /// </summary>
        List<AddressInfo> addressInfoList = new List<AddressInfo>();
        #endregion

        #region Constructors
        /// <summary>
        /// Runs the two setup steps in a fixed order: the list is copied from the dictionary, so
        /// swapping them would leave AddressInfoList empty.
        /// </summary>
        public VfdMpdAddressOptionManager()
        {
            this.InitialAddressInfo();
            this.InitAddressInfoList();
        }
        #endregion

        #region Methods
        #region public Method
        /// <summary>
        /// Returns the stored dictionary itself, not a copy; entries a caller adds or removes
        /// appear for every other user of this instance but reach AddressInfoList only after
        /// InitAddressInfoList runs again.
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary
        {
            get { return this.addressDictionary;  }
        }

        /// <summary>
        /// Returns the snapshot list made by InitAddressInfoList; its items are the same
        /// AddressInfo instances held in the dictionary, so changing an option on one item shows
        /// through both collections.
        /// </summary>
        public List<AddressInfo> AddressInfoList
        {
            get { return addressInfoList; }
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
        /// Always null, neither true nor false, so callers must handle the empty nullable case when
        /// reading it.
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
            // Sixteen ranges of eight numbers each, skipping every number with an 8 or 9 digit:
            // 0–7, 10–17 up to 70–77, then 100–107 up to 170–177. For example X17 and X100 fall in
            // a range, while X18, X80 and X99 fall in none; 16 × 8 gives 128 valid X numbers.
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
            // Holds the same ranges and options as X but is built as a separate object, so a
            // change to one of the two definitions is not carried over to the other.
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
            // Two ranges: ordinary numbers 0–799 (800 entries) and 1000–1359 (360 entries) marked
            // IsSpecialRegister, so numbers 800–999 fall in neither. The bank range covers only
            // the ordinary 0–799 part. CanForceOnAndOff is not set here, so it keeps whatever
            // default AddressInfo gives it.
            AddressInfo addressInfo_M = new AddressInfo()
            {
                Location = "M",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 799},
                    new Range(){LowerBound = 1000, UpperBound = 1359, IsSpecialRegister = true},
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
            // Ordinary numbers 0–999 and special ones 1000–1619 (620 entries), so unlike M there
            // is no gap between the two ranges; the bank range again matches only the ordinary
            // part. SizeUnit is W, where X, Y and M use None.
            AddressInfo addressInfo_D = new AddressInfo()
            {
                Location = "D",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 999},
                    new Range(){ LowerBound = 1000, UpperBound = 1619, IsSpecialRegister = true},
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>()
                                                            {
                                                                new BankRange(0, 999)
                                                            }),
                DotRangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 15},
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

            #region N
            // A single range 0–7 with user access, variable-table editing, monitoring and variable
            // reference all switched off; comment, set/reset and trigger options are left unset
            // and so take AddressInfo defaults.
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
            // One range of 256 numbers, 0–255, with the same access options switched off as N;
            // UsageAvailable is not set here, so it keeps the AddressInfo default instead of the
            // true given to N.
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
            // Numbers 0–159 (160 entries), with the bank range covering the whole of it; SizeUnit
            // X is shared only with C.
            AddressInfo addressInfo_T = new AddressInfo()
            {
                Location = "T",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 159 },
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>()
                                                            {
                                                                new BankRange(0, 159)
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
            // Numbers 0–79 (80 entries) with a matching bank range, otherwise set up like T.
            AddressInfo addressInfo_C = new AddressInfo()
            {
                Location = "C",
                RangeCollection = new List<Range>()
                {
                    new Range(){LowerBound = 0, UpperBound = 79},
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

            #endregion

            #region Add to AddressDictionary
            // Each Add throws ArgumentException if the key is already present under the
            // case-insensitive comparer, so calling the public InitialAddressInfo a second time on
            // the same instance fails at X instead of refreshing the table.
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
        /// Replaces the list with a new copy of the dictionary's current values; it can be called
        /// again after the dictionary is changed, but lists handed out earlier do not update.
        /// </summary>
        public void InitAddressInfoList()
        {
            addressInfoList = addressDictionary.Values.ToList();
        }


        /// <summary>
        /// Auto-property defaulting to false; nothing in this class reads or sets it.
        /// </summary>
        public bool IsIecAddress { get; set; }

        #endregion
        #endregion
    }
}
