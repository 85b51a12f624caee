/*
 * Builds the address-area table for the AS device: one AddressInfo per area code, each with its
 * index ranges, dot ranges, element size and flags for comments, editing, forcing, triggering,
 * monitoring and listing in the EIP, OPC UA and C reference tables. The constructor fills the
 * case-insensitive dictionary first and then copies its values into a list, so both views hold the
 * same AddressInfo objects. Three entries point at another through AliasAddressInfo (DX to X, DY
 * to Y, ST to T), and two range lists are each shared by several entries. Whether X and Y are
 * listed in the EIP table depends on a firmware test option that is read once and cached. SizeUnit
 * here is the alias imported from the DIAStudio address namespace.
 */
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Utility.Function;

namespace PelreLin.DranoVel.Plc.Devices.AS.Options
{
    /// <summary>
    /// AS Address Option Manager
    /// </summary>
    public class AsAddressOptionManager : IAddressOptionManager
    {
        /// <summary>
        /// IsIecAddress
        /// </summary>
        public bool IsIecAddress { get; set; }
        /// <summary>
        /// Cache behind HasEIP_TAG_XYWEnable; null means the option has not been read yet, so the
        /// first read of the property fills it.
        /// </summary>
        private bool? hasEIP_TAG_XYWEnable;

        /// <summary>
        /// AddressDictionary
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary
        {
            // Returns the live dictionary, keyed by Location and case-insensitive, so callers that
            // add or remove entries change this manager's state; AddressInfoList does not see such
            // changes until InitAddressInfoList runs again.
            get { return this.addressDictionary; }
        }

        /// <summary>
        /// AddressInfoList
        /// </summary>
        public List<AddressInfo> AddressInfoList
        {
            // Returns whatever list InitAddressInfoList last assigned; because that method
            // replaces the field rather than refilling it, a reference taken before a later call
            // keeps the older list.
            get { return this.addressInfoList; }
        }

        /// <summary>
        /// 可否支援註解匯入匯出
        /// </summary>
        public bool CanRegCmtImpExport
        {
            // Fixed to true for this device; nothing in this class changes it.
            get { return true; }
        }

        /// <summary>
        /// 是否打開EIP_TAG_XYW的設定
        /// </summary>
        public bool? HasEIP_TAG_XYWEnable
        {
            get
            {
                // The ?? returns the cached value if it is non-null; otherwise it calls
                // FileUtility.HasFwTestOptionEnable with the option name, stores the result in the
                // field and returns it, so a non-null result is fetched only once per instance.
                // InitialAddressInfo reads this while building X and Y during construction, so the
                // option must already be in its final state then; changing it later does not alter
                // entries already built.
                return hasEIP_TAG_XYWEnable ?? (hasEIP_TAG_XYWEnable = FileUtility.HasFwTestOptionEnable("EIP_TAG_XYW"));
            }
        }

        /// <summary>
        /// OrdinalIgnoreCase makes lookups such as "dx" or "Dx" find the DX entry; it also means
        /// two Locations differing only in case would collide on Add.
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(System.StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Starts empty and is replaced, not refilled, by InitAddressInfoList.
        /// </summary>
        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        /// <summary>
        /// 建構位址屬性物件
        /// </summary>
        public AsAddressOptionManager()
        {         
            // Must run first: InitAddressInfoList copies the dictionary's values, so swapping
            // these two calls would leave the list empty.
            this.InitialAddressInfo();
        
            // Takes the list snapshot only after every entry has been registered.
            this.InitAddressInfoList();        
        }

        /// <summary>
        /// 初始化所有AddressInfo
        /// </summary>
        public void InitialAddressInfo()
        {
            // One list object holding the single range 0..63, passed to X, DX, Y and DY so all
            // four get the same bounds; with their dot range 0..15 this gives 64 × 16 = 1024
            // indexed bit positions per area. To give one of these areas different bounds, pass it
            // its own list rather than editing this one.
            List<Range> addressRange1024 = new List<Range> { new Range { LowerBound = 0, UpperBound = 63 } };
            // Range 0..511, passed to both T and ST; neither has dot access, so each of the 512
            // indexes is one element.
            List<Range> addressRange8192 = new List<Range> { new Range { LowerBound = 0, UpperBound = 511 } };

            // X is word-sized with bits reachable by dot index 0..15 and is fully user-facing,
            // with comments, set, force and trigger. Its EIP-table flag comes from
            // HasEIP_TAG_XYWEnable, where GetValueOrDefault turns a null option into false. It is
            // declared before DX because DX's initializer references this object.
            var XAddressInfo = new AddressInfo
            {
                Location = "X",
                RangeCollection = addressRange1024,
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = HasEIP_TAG_XYWEnable.GetValueOrDefault(),
                IsReferenceAddressInOpcuaTable = true
            };

            // DX points at X through AliasAddressInfo and keeps X's range and dot range, but turns
            // off comments, forcing and variable reference and is never listed in the EIP table.
            var DXAddressInfo = new AddressInfo
            {
                Location = "DX",
                RangeCollection = addressRange1024,
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                CommentAvailable = false,
                EditAvailable = false,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false, //強制開(ON)與強制關(OFF)等需求在此不開放
                CanTrigger = true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
                AliasAddressInfo = XAddressInfo
            };

            // Y matches X flag for flag, including the option-dependent EIP flag; it is declared
            // before DY for the same reason X precedes DX.
            var YAddressInfo = new AddressInfo
            {
                Location = "Y",
                RangeCollection = addressRange1024,
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = HasEIP_TAG_XYWEnable.GetValueOrDefault(),
                IsReferenceAddressInOpcuaTable = true
            };

            // DY relates to Y exactly as DX relates to X, with the same flags switched off.
            var DYAddressInfo = new AddressInfo
            {
                Location = "DY",
                RangeCollection = addressRange1024,
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                CommentAvailable = false,
                EditAvailable = false,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false, //強制開(ON)與強制關(OFF)等需求在此不開放
                CanTrigger = true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
                AliasAddressInfo = YAddressInfo
            };

            // M is bit-sized (SizeUnit.X) with 8192 indexes 0..8191 and no dot access; together
            // with D it is always listed in the EIP table, and it is one of the four areas (X, Y,
            // M, D) flagged for the OPC UA table.
            AddressInfo MAddressInfo = new AddressInfo
            {
                Location = "M",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 8191 } },
                CanDot = false,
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
                IsReferenceAddressInOpcuaTable = true
            };

            // SM has 4096 bit-sized indexes 0..4095; its comments are editable but start from
            // system defaults via IsSystenDefaultComment, and EditAvailable is false.
            AddressInfo SMAddressInfo = new AddressInfo
            {
                Location = "SM",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 4095 } },
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,
                IsSystenDefaultComment = true,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false,
            };

            // SR is word-sized with 2048 indexes and dot access; unlike SM it does not set
            // CanSetOnAndOff, though it keeps triggering.
            AddressInfo SRAddressInfo = new AddressInfo
            {
                Location = "SR",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 2047 } },
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                CommentAvailable = true,
                CanEditComment = true,
                IsSystenDefaultComment = true,
                CanTrigger = true,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // D has 30000 word indexes 0..29999 with dot access and is the only area here that
            // sets IsAllowDut and IsReferenceAddressInCTable; it is listed in the EIP and OPC UA
            // tables, but forcing is off.
            AddressInfo DAddressInfo = new AddressInfo
            {
                Location = "D",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 29999 } },
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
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
                IsReferenceAddressInEipTable = true,
                IsReferenceAddressInOpcuaTable = true,

                IsAllowDut = true,
                IsReferenceAddressInCTable = true,
            };

            // W is split into two allocatable ranges: 0..4999 retained and 5000..29999 not
            // retained, together covering the same 30000 indexes as D. UserAvailable and
            // VarTableEditAvailable are false; W, U and AR are the only entries with
            // AutoAssignAddress set.
            AddressInfo wAddress = new AddressInfo
            {
                Location = "W",
                RangeCollection = new List<Range>
                {
                    new Range{LowerBound=0,UpperBound=4999, IsRetained=true ,IsAllocatable=true},
                    new Range{LowerBound=5000,UpperBound=29999,IsRetained=false,IsAllocatable=true}
                },
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                CanSetOnAndOff=true,
                CanForceOnAndOff=false,
                CanTrigger=true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
                AutoAssignAddress=true,
            };

            // U has two adjacent non-retained allocatable ranges, 0..16383 and 16384..49151, for
            // 16384 + 32768 = 49152 indexes in all; like W it is auto-assigned and not
            // user-available.
            AddressInfo uAddress = new AddressInfo
            {
                Location = "U",
                RangeCollection = new List<Range>
                {
                    new Range{LowerBound=0,UpperBound=16383,IsRetained=false,IsAllocatable=true},
                    new Range{LowerBound=16384,UpperBound=49151,IsRetained=false,IsAllocatable=true}
                },
                CanDot = true,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                CanSetOnAndOff=true,
                CanForceOnAndOff=false,
                CanTrigger=true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
                AutoAssignAddress = true,
            };

            // S has 2048 bit-sized indexes with editable comments and on/off setting, but
            // VariableReferenceAddress is false.
            AddressInfo sAddressInfo = new AddressInfo
            {
                Location = "S",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 2047 } },
                CommentAvailable = true,
                CanEditComment = true,
                CanDot = false,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };

            // E has only 15 word indexes, 0..14, with editable comments but no set, force or
            // trigger flags.
            AddressInfo EAddressInfo = new AddressInfo
            {
                Location = "E",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 14 } },
                CommentAvailable = true,
                CanEditComment = true,
                CanDot = false,
                EditAvailable = false,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // TK has 32 bit-sized indexes 0..31 and is hidden from the user and from the variable
            // table.
            AddressInfo TKAddressInfo = new AddressInfo
            {
                Location = "TK",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 31 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };

            // L spans 65536 word indexes with dot access but is hidden from the user and from the
            // variable table.
            AddressInfo LAddressInfo = new AddressInfo
            {
                Location = "L",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 65535 } },
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // AR is a single allocatable range 0..3999 with dot access, auto-assigned like W and
            // U, and gives no IsRetained value.
            AddressInfo arAddressInfo = new AddressInfo
            {
                Location = "AR",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 3999, IsAllocatable = true } },
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false,
                CanTrigger = true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
                AutoAssignAddress = true,
            };

            // V has 32768 word indexes 0..32767 with dot access and is hidden from the user.
            AddressInfo VAddressInfo = new AddressInfo
            {
                Location = "V",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 32767 } },
                CanDot = true,
                DotRangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // P is one of seven areas (P, N, I, PR, TR, CR, HCR) with Monitorable set to false; it
            // has 4096 word indexes.
            AddressInfo PAddressInfo = new AddressInfo
            {
                Location = "P",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 4095 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // N has 32 word indexes 0..31, is not monitorable and is hidden from the user.
            AddressInfo NAddressInfo = new AddressInfo
            {
                Location = "N",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 31 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // FR has 65536 word indexes and is user-editable with comments, but has no dot access
            // and is not a variable reference.
            AddressInfo FRAddressInfo = new AddressInfo
            {
                Location = "FR",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 65535 } },
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
            };

            AddressInfo IAddressInfo = new AddressInfo
            {
                Location = "I",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 1023 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
            };

            // PR has 16 word indexes 0..15 and is not monitorable.
            AddressInfo PRAddressInfo = new AddressInfo
            {
                Location = "PR",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 15 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,
            };

            // TR and CR use SizeUnit.BitString8 over 8 indexes 0..7, while HCR uses BitString32
            // over the same count; none of the three is monitorable.
            var TRAddressInfo = new AddressInfo
            {
                Location = "TR",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 7 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.BitString8,
                IsReferenceAddressInEipTable = false
            };

            // Same shape as TR, registered under Location CR.
            var CRAddressInfo = new AddressInfo
            {
                Location = "CR",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 7 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.BitString8,
                IsReferenceAddressInEipTable = false
            };

            // Like CR, but with BitString32 elements.
            var HCRAddressInfo = new AddressInfo
            {
                Location = "HCR",
                RangeCollection = new List<Range> { new Range { LowerBound = 0, UpperBound = 7 } },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.BitString32,
                IsReferenceAddressInEipTable = false
            };

            // T uses the shared 0..511 range with BitString8 elements; it is the alias target for
            // ST, so it has to be declared first.
            var TAddressInfo = new AddressInfo
            {
                Location = "T",
                RangeCollection = addressRange8192,
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.BitString8,
                IsReferenceAddressInEipTable = false,
            };

            // ST points at T through AliasAddressInfo, is given the same range list and size unit,
            // and drops comments, editing and variable reference.
            var STAddressInfo = new AddressInfo
            {
                Location = "ST",
                RangeCollection = addressRange8192,
                CanDot = false,
                CommentAvailable = false,
                CanEditComment = false,
                EditAvailable = false,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = false,
                SizeUnit = SizeUnit.BitString8,
                IsReferenceAddressInEipTable = false,
                AliasAddressInfo = TAddressInfo
            };

            // C gets its own 0..511 list instead of the one given to T and ST, so its bounds can
            // be changed without touching them.
            var CAddressInfo = new AddressInfo
            {
                Location = "C",
                RangeCollection = new List<Range>{new Range{LowerBound=0,UpperBound=511}},
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.BitString8,
                IsReferenceAddressInEipTable = false,
            };

            // HC has 256 indexes 0..255 of BitString32 and, like SM and SR, starts from
            // system-default comments.
            var HCAddressInfo = new AddressInfo
            {
                Location = "HC",
                RangeCollection = new List<Range>{new Range{LowerBound=0,UpperBound=255}},
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,
                IsSystenDefaultComment = true,
                EditAvailable = true,
                UsageAvailable = true,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,
                SizeUnit = SizeUnit.BitString32,
                IsReferenceAddressInEipTable = false
            };

            // Each entry is keyed by its Location. Dictionary.Add throws ArgumentException on an
            // existing key, compared case-insensitively here, so calling this public method a
            // second time on the same instance fails at this first Add. All 28 AddressInfo objects
            // built above are added, so a new area needs both its declaration and its own line
            // here. The Add order differs from the declaration order, and key lookups do not
            // depend on it.
            this.addressDictionary.Add(XAddressInfo.Location, XAddressInfo);
            this.addressDictionary.Add(YAddressInfo.Location, YAddressInfo);
            this.addressDictionary.Add(DXAddressInfo.Location, DXAddressInfo);
            this.addressDictionary.Add(DYAddressInfo.Location, DYAddressInfo);
            this.addressDictionary.Add(MAddressInfo.Location, MAddressInfo);
            this.addressDictionary.Add(SMAddressInfo.Location, SMAddressInfo);
            this.addressDictionary.Add(SRAddressInfo.Location, SRAddressInfo);
            this.addressDictionary.Add(DAddressInfo.Location, DAddressInfo);
            this.addressDictionary.Add(wAddress.Location, wAddress);
            this.addressDictionary.Add(PAddressInfo.Location, PAddressInfo);
            this.addressDictionary.Add(uAddress.Location, uAddress);
            this.addressDictionary.Add(sAddressInfo.Location, sAddressInfo);
            this.addressDictionary.Add(TKAddressInfo.Location, TKAddressInfo);
            this.addressDictionary.Add(LAddressInfo.Location, LAddressInfo);
            this.addressDictionary.Add(arAddressInfo.Location, arAddressInfo);
            this.addressDictionary.Add(VAddressInfo.Location, VAddressInfo);
            this.addressDictionary.Add(TAddressInfo.Location, TAddressInfo);
            this.addressDictionary.Add(STAddressInfo.Location, STAddressInfo);
            this.addressDictionary.Add(CAddressInfo.Location, CAddressInfo);
            this.addressDictionary.Add(HCAddressInfo.Location, HCAddressInfo);
            this.addressDictionary.Add(PRAddressInfo.Location, PRAddressInfo);
            this.addressDictionary.Add(TRAddressInfo.Location, TRAddressInfo);
            this.addressDictionary.Add(CRAddressInfo.Location, CRAddressInfo);
            this.addressDictionary.Add(HCRAddressInfo.Location, HCRAddressInfo);
            this.addressDictionary.Add(EAddressInfo.Location, EAddressInfo);
            this.addressDictionary.Add(NAddressInfo.Location, NAddressInfo);
            this.addressDictionary.Add(FRAddressInfo.Location, FRAddressInfo);
            this.addressDictionary.Add(IAddressInfo.Location, IAddressInfo);
        }

        /// <summary>
        /// 初始化AddressInfoList
        /// </summary>
        public void InitAddressInfoList()
        {
            // ToList builds a new list from the dictionary's current values, so both views hold
            // the same AddressInfo objects, but entries added to or removed from the dictionary
            // later are not reflected until this runs again. Called before InitialAddressInfo, it
            // yields an empty list.
            this.addressInfoList = this.addressDictionary.Values.ToList();
        }
    }
}
