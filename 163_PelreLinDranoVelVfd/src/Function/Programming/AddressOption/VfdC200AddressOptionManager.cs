/*
 * Supplies the address layout of one drive model to the IAddressOptionManager consumers as eight
 * AddressInfo records: X, Y, M, T, C, N, D and P. Building the object fills a case-insensitive
 * dictionary keyed by each record's Location, then snapshots its values into a list. Both
 * collections are returned as the stored instances, not copies. The dictionary is the source the
 * list is rebuilt from, so the list lags behind any later change to the dictionary until
 * InitAddressInfoList runs again. The other members are constant answers and one settable flag.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using System;
using System.Collections.Generic;
using System.Linq;

using static PelreLin.DranoVel.Programming.Address.AddressInfo;

namespace PelreLin.DranoVel.Vfd.Function.Programming.AddressOption
{
    /// <summary>
    /// 變頻器C200機種的Address管理器
    /// </summary>
    public class VfdC200AddressOptionManager : IAddressOptionManager
    {
        /// <summary>
        /// 建構子，初始化記憶體規格
        /// </summary>
        public VfdC200AddressOptionManager()
        {
            // InitialAddressInfo has to run first, since InitAddressInfoList copies whatever the
            // dictionary holds at that moment; reversed, the list would stay empty. Field
            // initializers run before this body, so the dictionary is already allocated.
            InitialAddressInfo();
            InitAddressInfoList();
        }

        #region IAddressOptionManager

        /// <summary>
        /// 記憶體規格定義
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 記憶體規格集合
        /// </summary>
        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        /// <summary>
        /// 記憶體規格的定義
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary
        {
            // Hands out the dictionary itself, not a copy. Callers can add, remove or replace
            // records through it, and those changes do not reach AddressInfoList on their own.
            // Keys compare without case, so "m" and "M" reach the same record.
            get
            {
                return this.addressDictionary;
            }
        }

        /// <summary>
        /// 記憶體規格集合
        /// </summary>
        public List<AddressInfo> AddressInfoList
        {
            get
            {
                // Returns whichever list InitAddressInfoList assigned last. A caller holding the
                // earlier list keeps the old contents after a rebuild, because the field is
                // replaced rather than refilled.
                return this.addressInfoList;
            }
        }

        /// <summary>
        /// true，如果可以暫存主機註解匯出/匯入（IP5）
        /// </summary>
        public bool CanRegCmtImpExport
        {
            // Always false for this model, independent of any instance state.
            get { return false; }
        }

        /// <summary>
        /// true: 為C70的機種，有控制EIP TAG 內的特定TAG的使用，
        /// false:為其他會使用到的機種(ex M Module)。
        /// null: 其他無使用到的機型
        /// </summary>
        public bool? HasEIP_TAG_XYWEnable
        {
            // Always null here, so neither the true branch nor the false branch of a caller
            // applies.
            get { return null; }
        }

        /// <summary>
        /// 初始化記憶體格式資訊
        /// </summary>
        public void InitialAddressInfo()
        {
            // X has 16 ranges of eight numbers, 0 to 7, 10 to 17 and so on up to 170 to 177, which
            // is 128 addresses. Numbers ending in 8 or 9, and 80 to 99, belong to no range: X7 and
            // X10 are valid, X8 is not. X is settable, triggerable and commentable but not
            // editable or forceable, and it is not marked as referenced in the EIP table.
            AddressInfo xAddress = new AddressInfo()
            {
                Location = "X",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                         LowerBound = 0,
                         UpperBound = 7,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=10,
                        UpperBound=17,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 20,
                        UpperBound = 27,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=30,
                        UpperBound=37,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 40,
                        UpperBound = 47,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 50,
                        UpperBound = 57,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 60,
                        UpperBound = 67,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 70,
                        UpperBound = 77,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 100,
                        UpperBound = 107,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound =110,
                        UpperBound =117,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound =120 ,
                        UpperBound = 127,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 130,
                        UpperBound = 137,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 140,
                        UpperBound = 147,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 150,
                        UpperBound = 157,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 160,
                        UpperBound =167,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 170,
                        UpperBound = 177,
                    }
                },
                CanDot = false,
                DotRangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        // The dot range 0 to 15 holds sixteen positions and is stored alongside
                        // CanDot set to false.
                        LowerBound = 0,
                        UpperBound = 15,
                    }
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
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false,
            };

            // Y is a separate record with the same ranges, dot range and flags as X. Nothing links
            // the two, so a change to one does not reach the other.
            AddressInfo yAddress = new AddressInfo()
            {
                Location = "Y",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                         LowerBound = 0,
                         UpperBound = 7,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=10,
                        UpperBound=17,
                    },
                   new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 20,
                        UpperBound = 27,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                         LowerBound=30,
                        UpperBound=37,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 40,
                        UpperBound = 47,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 50,
                        UpperBound = 57,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                         LowerBound = 60,
                        UpperBound = 67,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 70,
                        UpperBound = 77,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 100,
                        UpperBound = 107,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=110,
                        UpperBound=117,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=120 ,
                        UpperBound=127,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=130,
                        UpperBound=137,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=140,
                        UpperBound=147,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=150,
                        UpperBound=157,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=160,
                        UpperBound=167,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=170,
                        UpperBound=177,
                    }
                },
                CanDot = false,
                DotRangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 0,
                        UpperBound = 15,
                    }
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
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false,
            };

            // M keeps its ordinary block at 0 to 799 and a block flagged IsSpecialRegister at 1000
            // to 1079, 800 and 80 addresses. It is editable, has no dot range, and is marked as
            // referenced in the EIP table.
            AddressInfo mAddress = new AddressInfo()
            {
                Location = "M",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        // M850 and M1080 both fall outside every range. The single bank range, 0
                        // to 799, matches the ordinary block and gives the special block none.
                        LowerBound=0,
                        UpperBound=799,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=1000,
                        UpperBound=1079,
                        IsSpecialRegister = true,
                    },
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(
                    new List<BankRange>()
                {
                    new BankRange(0, 799),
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
                IsReferenceAddressInEipTable = true,
            };

            // D is word-sized with two ranges: 0 to 399 ordinary and 1000 to 1199 flagged
            // IsSpecialRegister, 400 and 200 addresses, with 400 to 999 in neither. Its one bank
            // range, 0 to 399, matches the ordinary block only.
            AddressInfo dAddress = new AddressInfo()
            {
                Location = "D",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                         LowerBound = 0,
                         UpperBound = 399,
                    },
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                       LowerBound = 1000,
                        UpperBound = 1199,
                        IsSpecialRegister = true,
                    }
                },
                CanDot = false,
                DotRangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        // As with X and Y, a dot range of sixteen positions, 0 to 15, is set while
                        // CanDot is false.
                        LowerBound = 0,
                        UpperBound = 15,
                    }
                },
                BankRangeCollection = new BankRangeCollection(
                    new List<BankRange>()
                {
                    new BankRange(0, 399),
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
                SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.W,
                IsReferenceAddressInEipTable = true,
            };

            // The key is taken from Location, so this record is found under "N" regardless of the
            // variable name. N has eight word-sized addresses, 0 to 7. Only UsageAvailable is
            // switched on; editing, user access, variable-table editing, monitoring and variable
            // reference are off, and no comment flags or bank range are given.
            AddressInfo tnAddress = new AddressInfo()
            {
                Location = "N",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=0,
                        UpperBound=7,
                    }
                },
                CanDot = false,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.W,
                IsReferenceAddressInEipTable = false,
            };

            // Found under "P": 256 word-sized addresses, 0 to 255, with the same flags turned off
            // as N. UsageAvailable is not assigned here, so it keeps the value AddressInfo starts
            // with.
            AddressInfo tdAddress = new AddressInfo()
            {
                Location = "P",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound = 0,
                        UpperBound = 255,
                    }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit.W,
                IsReferenceAddressInEipTable = false,
            };

            // T covers 160 entries, 0 to 159, and its bank range spans exactly the same numbers.
            // It is editable, settable, triggerable and commentable, and is not marked as
            // referenced in the EIP table.
            AddressInfo tAddress = new AddressInfo()
            {
                Location = "T",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        LowerBound=0,
                        UpperBound=159,
                    }
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(new List<BankRange>()
                {
                      new BankRange(0, 159),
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
                SizeUnit = SizeUnit.Unknown,
                IsReferenceAddressInEipTable = false,
            };

            // C carries the same flag set as T, with one bank range equal to its one range, so
            // only Location and the upper bound tell the two apart.
            AddressInfo cAddress = new AddressInfo()
            {
                Location = "C",
                RangeCollection = new List<PelreLin.DranoVel.Programming.Address.Range>()
                {
                    new PelreLin.DranoVel.Programming.Address.Range()
                    {
                        // There are 80 counters, 0 to 79. The size unit is SizeUnit.Unknown, the
                        // same as for T.
                        LowerBound = 0,
                        UpperBound = 79,
                    }
                },
                CanDot = false,
                BankRangeCollection = new BankRangeCollection(
                    new List<BankRange>()
                {
                    new BankRange(0,79),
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
                SizeUnit = SizeUnit.Unknown,
                IsReferenceAddressInEipTable = false,
            };

           

            // Add throws ArgumentException for a key already in the dictionary. A second call to
            // InitialAddressInfo on the same instance therefore stops at this first X entry, and
            // no later record is added. Since keys ignore case, "x" counts as a duplicate too.
            this.addressDictionary.Add(xAddress.Location, xAddress);
            this.addressDictionary.Add(yAddress.Location, yAddress);
            this.addressDictionary.Add(mAddress.Location, mAddress);
            this.addressDictionary.Add(tAddress.Location, tAddress);
            this.addressDictionary.Add(cAddress.Location, cAddress);
            this.addressDictionary.Add(tnAddress.Location, tnAddress);
            this.addressDictionary.Add(dAddress.Location, dAddress);
            this.addressDictionary.Add(tdAddress.Location, tdAddress);

        }

        /// <summary>
        ///  初始化記憶體集合
        /// </summary>
        public void InitAddressInfoList()
        {
            // Creates a fresh list of the dictionary's current values. The AddressInfo objects are
            // shared, so flag edits show through both collections, but added or removed records
            // show only in the dictionary until this is called again.
            this.addressInfoList = this.addressDictionary.Values.ToList();
        }

        /// <summary>
        /// 是否為IEC記憶體格式
        /// </summary>
        public bool IsIecAddress
        {
            // Auto-property that defaults to false; nothing in this class uses it.
            get;
            set;
        }

        #endregion
    }
}
