/*
 * Builds the fixed table of address areas for one device family: one AddressInfo per area name
 * such as X, D or HC. Each entry carries its number ranges, dot ranges for some areas, a size
 * unit, and flags saying whether the area may be commented, edited, set, forced, triggered,
 * monitored, declared as a Variable or referenced from the EIP and OPC UA tables. The constructor
 * fills a case-insensitive dictionary keyed by each entry's Location, then copies its values into
 * a list, so both views hold the same AddressInfo objects. The one outside input is a firmware
 * test-option check, read through a cached nullable property and fed into the X and Y entries.
 * Several entries share range lists or point at another entry as an alias, so the build order
 * inside InitialAddressInfo matters.
 */
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Utility.Function;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Plc.Devices.AS.Options
{
    /// <summary>
    /// Implements IAddressOptionManager with a table that is fixed once the constructor returns;
    /// nothing in the class adds or removes entries afterwards. Both collections are handed out as
    /// live, mutable objects rather than copies, so a caller that edits one changes what every
    /// other caller of this instance sees.
    /// </summary>
    public class Es3AddressOptionManager : IAddressOptionManager
    {
        /// <summary>
        /// Tri-state cache for the firmware option check, where null means not asked yet. It is
        /// filled on the first read of HasEIP_TAG_XYWEnable, which happens inside
        /// InitialAddressInfo while the X entry is built. Its value decides
        /// IsReferenceAddressInEipTable for X and Y only; DX and DY hard-code false.
        /// </summary>
        private bool? hasEIP_TAG_XYWEnable = null;
        /// <summary>
        /// OrdinalIgnoreCase makes lookups by area name case-blind, so "dx", "Dx" and "DX" all find
        /// the DX entry. It also means two Locations that differ only in case could not both be
        /// added.
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Starts empty and is replaced as a whole by InitAddressInfoList, not filled in place, so
        /// a reference a caller took earlier keeps pointing at the old list after a later call.
        /// </summary>
        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        /// <summary>
        /// The two calls must run in this order. InitAddressInfoList copies the dictionary's
        /// current values, so running it first would leave the list empty.
        /// </summary>
        public Es3AddressOptionManager()
        {
            // Fills addressDictionary through Dictionary.Add, so calling InitialAddressInfo a
            // second time on the same instance would throw ArgumentException at the first
            // duplicate key, "X".
            InitialAddressInfo();
            InitAddressInfoList();
        }

        /// <summary>
        /// Keyed by Location and compared without regard to case, as set up in the field
        /// initializer.
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary 
        {
            // Returns the field itself, so callers share and can change the one dictionary this
            // instance holds.
            get { return addressDictionary; }
        }

        /// <summary>
        /// Same AddressInfo objects as AddressDictionary, in a flat list for callers that walk
        /// every area.
        /// </summary>
        public List<AddressInfo> AddressInfoList
        {
            // Returns whatever list the last InitAddressInfoList call installed. Changing a flag
            // on an item through either view shows in the other, because the items are shared
            // references.
            get { return addressInfoList; }
        }

        public bool CanRegCmtImpExport
        {
            // Fixed answer for this device, with no state behind it: the getter always returns
            // true.
            get { return true; }
        }
        /// <summary>
        /// Lazily evaluates the EIP_TAG_XYW firmware test option and keeps the answer in
        /// hasEIP_TAG_XYWEnable.
        /// </summary>
        public bool? HasEIP_TAG_XYWEnable
        {
            // The ?? yields the cached value when one is set. Otherwise the assignment stores the
            // FileUtility result and yields it. If that result were null, nothing would stay
            // cached and the next read would call FileUtility again. Because the first read
            // happens during construction, the check normally runs once per instance.
            get { return hasEIP_TAG_XYWEnable ?? (hasEIP_TAG_XYWEnable = FileUtility.HasFwTestOptionEnable("EIP_TAG_XYW")); }
        }


        /// <summary>
        /// Builds every AddressInfo with a plain object initializer, so any property not listed
        /// keeps AddressInfo's own default, then registers each entry under its Location. Three
        /// dependencies run between entries. X, Y, DX and DY all use the one rangeCollection list
        /// object. T and ST both use dotRangeCollection as their RangeCollection. DX, DY and ST
        /// name X, Y and T as AliasAddressInfo, so those targets must be built earlier in the
        /// method. W is split at 5000 into two ranges that differ only in IsRetained, and U is
        /// split at 16384 into two ranges with identical flags.
        /// </summary>
        public void InitialAddressInfo()
        {
            // Shared range set for X, DX, Y and DY. Every lower bound here ends in 0 and every
            // upper bound ends in 7, so no bound ends in 8 or 9. This matches the
            // IsDeviceDisplayOct flag that all four of those entries set.
            List<Range> rangeCollection = new List<Range>();
            rangeCollection.Add(new Range { LowerBound = 0, UpperBound = 7 });
            rangeCollection.Add(new Range { LowerBound = 10, UpperBound = 17 });
            rangeCollection.Add(new Range { LowerBound = 20, UpperBound = 27 });
            rangeCollection.Add(new Range { LowerBound = 30, UpperBound = 37 });
            rangeCollection.Add(new Range { LowerBound = 40, UpperBound = 47 });
            rangeCollection.Add(new Range { LowerBound = 50, UpperBound = 57 });
            rangeCollection.Add(new Range { LowerBound = 60, UpperBound = 67 });
            rangeCollection.Add(new Range { LowerBound = 70, UpperBound = 77 });
            // The sequence jumps from 77 to 100, so numbers from 80 to 99 lie in no range of this
            // list.
            rangeCollection.Add(new Range { LowerBound = 100, UpperBound = 107 });
            rangeCollection.Add(new Range { LowerBound = 110, UpperBound = 117 });
            rangeCollection.Add(new Range { LowerBound = 120, UpperBound = 127 });
            rangeCollection.Add(new Range { LowerBound = 130, UpperBound = 137 });
            rangeCollection.Add(new Range { LowerBound = 140, UpperBound = 147 });
            rangeCollection.Add(new Range { LowerBound = 150, UpperBound = 157 });
            rangeCollection.Add(new Range { LowerBound = 160, UpperBound = 167 });
            rangeCollection.Add(new Range { LowerBound = 170, UpperBound = 177 });
            // Third block of eight ranges, 200 to 277, following the same pattern of bounds ending
            // in 0 and 7.
            rangeCollection.Add(new Range { LowerBound = 200, UpperBound = 207 });
            rangeCollection.Add(new Range { LowerBound = 210, UpperBound = 217 });
            rangeCollection.Add(new Range { LowerBound = 220, UpperBound = 227 });
            rangeCollection.Add(new Range { LowerBound = 230, UpperBound = 237 });
            rangeCollection.Add(new Range { LowerBound = 240, UpperBound = 247 });
            rangeCollection.Add(new Range { LowerBound = 250, UpperBound = 257 });
            rangeCollection.Add(new Range { LowerBound = 260, UpperBound = 267 });
            rangeCollection.Add(new Range { LowerBound = 270, UpperBound = 277 });
            // Last block, 300 to 377. With four blocks of eight ranges the list holds 32 ranges,
            // and 377 is the highest upper bound any of them reaches.
            rangeCollection.Add(new Range { LowerBound = 300, UpperBound = 307 });
            rangeCollection.Add(new Range { LowerBound = 310, UpperBound = 317 });
            rangeCollection.Add(new Range { LowerBound = 320, UpperBound = 327 });
            rangeCollection.Add(new Range { LowerBound = 330, UpperBound = 337 });
            rangeCollection.Add(new Range { LowerBound = 340, UpperBound = 347 });
            rangeCollection.Add(new Range { LowerBound = 350, UpperBound = 357 });
            rangeCollection.Add(new Range { LowerBound = 360, UpperBound = 367 });
            // Final range of the shared list. Appending to rangeCollection after this point would
            // widen X, DX, Y and DY together, since all four entries hold this same object.
            rangeCollection.Add(new Range { LowerBound = 370, UpperBound = 377 });
            // Used below as the main RangeCollection of T and ST, not as a dot range. Both entries
            // hold this one list object, so changing it changes both areas.
            List<Range> dotRangeCollection = new List<Range>();
            // A single range with bounds 0 and 511.
            dotRangeCollection.Add(new Range { LowerBound = 0, UpperBound = 511 });

            // 全域 X
            var XAddressInfo = new AddressInfo
            {
                Location = "X",
                RangeCollection = rangeCollection,
                CanDot = false,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                CommentAvailable = true,
                CanEditComment = true,  // 表頭的可不可以設定 Comment
                EditAvailable = false,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值
                CanSetOnAndOff = true,
                CanForceOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = (bool)HasEIP_TAG_XYWEnable,  // 是否要參照過去過去 EIP Table 的值
                IsReferenceAddressInOpcuaTable = true,
                IsDeviceDisplayOct = true, // 是否要用 8 進位表示
            };
            // 全域 DX
            var DXAddressInfo = new AddressInfo
            {
                Location = "DX",
                RangeCollection = rangeCollection,
                CanDot = false,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                CommentAvailable = false,  // 我們 comment 是設定在 main 的 XYM 上面
                EditAvailable = false,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false, // 我們整個 image read/write 只有吃 X，Y，DX，DY 故 force 的動作只有針對這兩個  .
                CanTrigger = true,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = false,  // 是否要參照過去過去 EIP Table 的值
                IsDeviceDisplayOct = true, // 是否要用 8 進位表示
                AliasAddressInfo = XAddressInfo,  // 輸出常用別名 on
            };
            // 全域 Y
            var YAddressInfo = new AddressInfo
            {
                Location = "Y",
                RangeCollection = rangeCollection,
                CanDot = false,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = false,  //由 輸出 功能來看
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值   
                CanSetOnAndOff = true,
                CanForceOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = (bool)HasEIP_TAG_XYWEnable,  // 是否要參照過去過去 EIP Table 的值
                IsReferenceAddressInOpcuaTable = true,
                IsDeviceDisplayOct = true, // 是否要用 8 進位表示
            };
            // 全域 DY
            var DYAddressInfo = new AddressInfo
            {
                Location = "DY",
                RangeCollection = rangeCollection,
                CanDot = false,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                CommentAvailable = false,  // 我們 comment 是設定在 main 的 XYM 上面
                EditAvailable = false,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false, // 我們整個 image read/write 只有吃 X，Y，DX，DY 故 force 的動作只有針對這兩個  .
                CanTrigger = true,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = false,  // 是否要參照過去過去 EIP Table 的值
                IsDeviceDisplayOct = true, // 是否要用 8 進位表示
                AliasAddressInfo = YAddressInfo,  // 輸出常用別名 on
            };
            // 全域 M
            var MAddressInfo = new AddressInfo
            {
                Location = "M",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 8191} }
                },
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值   
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = true,  // 是否要參照過去過去 EIP Table 的值
                IsReferenceAddressInOpcuaTable = true
            };
            // 全域 SM
            var SMAddressInfo = new AddressInfo
            {
                Location = "SM",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 4095} }
                },
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,  // 表頭的可不可以設定 Comment
                IsSystenDefaultComment = true,   // SM 系統變數的 Comment 有系統內建
                EditAvailable = false,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = false
            };
            // 全域 SR
            var SRAddressInfo = new AddressInfo
            {
                Location = "SR",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 2047} }
                },
                CanDot = true,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                CommentAvailable = true,
                CanEditComment = true,  // 表頭的可不可以設定 Comment
                IsSystenDefaultComment = true,   // SR 系統變數的 Comment 有系統內建
                CanTrigger = true,
                EditAvailable = false,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };
            // 全域 D
            var DAddressInfo = new AddressInfo
            {
                Location = "D",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 29999} }
                },
                CanDot = true,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                CommentAvailable = true,
                CanEditComment = true,  // 表頭的可不可以設定 Comment
                EditAvailable = true,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值
                CanSetOnAndOff = true,
                CanForceOnAndOff = false, // 因為 32 & 64bit 所使用 BypassFunctionID，force 功能會與其衝突，故針對 32 & 64bit 將 force 重新進行分配
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = true,  // 是否要參照過去過去 EIP Table 的值
                IsReferenceAddressInOpcuaTable = true,
                IsAllowDut = true, //更改D的property 是否是UDT 若為INT時，會將選取之UDT屬性的IsAllowDut屬性暫時設成False
                IsReferenceAddressInCTable = true
            };
            // 全域 W
            var WAddressInfo = new AddressInfo
            {
                Location = "W",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 4999 , IsRetained = true, IsAllocatable = true } }, // W 在 GP2~4 區域是 Retain 的
                    {new Range{ LowerBound = 5000, UpperBound = 29999 , IsRetained = false, IsAllocatable = true} }, // W 在 GP5~7 區域是 noRetain 的
                },
                CanDot = true,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false,
                CanTrigger = true,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,  // 是否要參照過去過去 EIP Table 的值
                AutoAssignAddress = true
            };
            // 全域 U
            var UAddressInfo = new AddressInfo
            {
                Location = "U",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 16383, IsRetained = false, IsAllocatable = true } }, // U 在 GP2~4 區域是 noRetain 的
                    {new Range{ LowerBound = 16384, UpperBound = 49151, IsRetained = false, IsAllocatable = true } }, // U 在 GP5~7 區域是 noRetain 的
                },
                CanDot = true,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false,
                CanTrigger = true,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,  // 是否要參照過去過去 EIP Table 的值
                AutoAssignAddress = true
            };
            // 全域 S
            var SAddressInfo = new AddressInfo
            {
                Location = "S",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 2047} }
                },
                CommentAvailable = true,  // 允許 127 bytes
                CanEditComment = true,
                CanDot = false,
                EditAvailable = false,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = false
            };
            // 全域 E
            var EAddressInfo = new AddressInfo
            {
                Location = "E",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 14} }
                },
                CommentAvailable = true,  // 允許 30 bytes
                CanEditComment = true,
                CanDot = false,
                EditAvailable = false,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };
            // 全域 TK
            var TKAddressInfo = new AddressInfo
            {
                Location = "TK",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 31} }
                },
                CanDot = false,
                EditAvailable = false, // 如果是 EnableChannelNo 的 TK 作為 Mapping Register 是 Disable (也不吃狀態表)，而 ChannelNo 的 TK 才開啟; 其餘使用不可編輯狀態表  (FW也不吃狀態表)
                UserAvailable = false,
                VarTableEditAvailable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.B,
                IsReferenceAddressInEipTable = false
            };
            // 全域 L
            var LAddressInfo = new AddressInfo
            {
                Location = "L",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 65535} }
                },
                CanDot = true,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };
            // 全域 AR
            var ARAddressInfo = new AddressInfo
            {
                Location = "AR",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 3999 , IsAllocatable = true} }
                },
                CanDot = true,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                CanSetOnAndOff = true,
                CanForceOnAndOff = false,
                CanTrigger = true,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false,  // 是否要參照過去過去 EIP Table 的值
                AutoAssignAddress = true
            };
            // 全域 V
            var VAddressInfo = new AddressInfo
            {
                Location = "V",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 32767 } }
                },
                CanDot = true,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false  // 是否要參照過去過去 EIP Table 的值
            };
            // 全域 P
            var PAddressInfo = new AddressInfo
            {
                Location = "P",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 4095} }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };
            // 全域 N
            var NAddressInfo = new AddressInfo
            {
                Location = "N",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 31} }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // 全域 FR
            var FRAddressInfo = new AddressInfo
            {
                Location = "FR",
                RangeCollection = new List<Range>
                {
                    {new Range{LowerBound = 0, UpperBound = 65535} }
                },
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,
                EditAvailable = true,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // 全域 I
            var IAddressInfo = new AddressInfo
            {
                Location = "I",
                RangeCollection = new List<Range>
                {
                    {new Range{LowerBound = 0, UpperBound = 1023} }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // 全域 PR
            var PRAddressInfo = new AddressInfo
            {
                Location = "PR",
                RangeCollection = new List<Range>
                {
                    {new Range{LowerBound = 0, UpperBound = 15} }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };

            // 全域 TR
            var TRAddressInfo = new AddressInfo
            {
                Location = "TR",
                RangeCollection = new List<Range>
                {
                    {new Range{LowerBound = 0, UpperBound = 7} }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };

            // 全域 CR
            var CRAddressInfo = new AddressInfo
            {
                Location = "CR",
                RangeCollection = new List<Range>
                {
                    {new Range{LowerBound = 0, UpperBound = 7} }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };
            // HCR and HC are the only entries with SizeUnit.D. HCR otherwise matches TR and CR
            // field for field: equal 0 to 7 range values, no dot access, and edit, user,
            // variable-table, Monitorable and variable-reference flags all false.
            var HCRAddressInfo = new AddressInfo
            {
                Location = "HCR",
                RangeCollection = new List<Range>
                {
                    {new Range{LowerBound = 0, UpperBound = 7} }
                },
                CanDot = false,
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                Monitorable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.D,
                IsReferenceAddressInEipTable = false
            };

            // TQ has range bounds 0 and 127 and allows dot access with the same 0 to 15 dot range
            // the word areas use. Its edit, user, variable-table and variable-reference flags are
            // all false, and Monitorable is left at AddressInfo's default.
            var TQAddressInfo = new AddressInfo
            {
                Location = "TQ",
                RangeCollection = new List<Range>
                {
                    {new Range{LowerBound = 0, UpperBound = 127} }
                },
                CanDot = true,
                DotRangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 15} }
                },
                EditAvailable = false,
                UserAvailable = false,
                VarTableEditAvailable = false,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.W,
                IsReferenceAddressInEipTable = false
            };
            // 全域 T
            var TAddressInfo = new AddressInfo
            {
                Location = "T",
                RangeCollection = dotRangeCollection,
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,  // 表頭的可不可以設定 Comment
                EditAvailable = true,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值   
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };
            // ST takes its RangeCollection from the same dotRangeCollection object as T and names
            // T as its alias, so T must already exist when this initializer runs. Unlike T, it
            // sets CommentAvailable, CanEditComment and VariableReferenceAddress to false.
            var STAddressInfo = new AddressInfo
            {
                Location = "ST",
                RangeCollection = dotRangeCollection,
                CanDot = false,
                CommentAvailable = false,  // 我們 comment 是設定在 main 的 ST 上面
                CanEditComment = false,
                EditAvailable = false,
                UserAvailable = true,
                VarTableEditAvailable = true,
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = false,  // 是否可為 Variable
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false,  // 是否要參照過去過去 EIP Table 的值
                AliasAddressInfo = TAddressInfo,  // 輸出常用別名 on
            };
            // 全域 C
            var CAddressInfo = new AddressInfo
            {
                Location = "C",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 511} }
                },
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,  // 表頭的可不可以設定 Comment
                EditAvailable = true,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable，不論任何 HC 與機種 都要可宣告
                SizeUnit = SizeUnit.X,
                IsReferenceAddressInEipTable = false
            };

            // 全域 HC
            var HCAddressInfo = new AddressInfo
            {
                Location = "HC",
                RangeCollection = new List<Range>
                {
                    {new Range{ LowerBound = 0, UpperBound = 255} }
                },
                CanDot = false,
                CommentAvailable = true,
                CanEditComment = true,  // 表頭的可不可以設定 Comment
                IsSystenDefaultComment = true,   // HC 系統變數的 Comment 有系統內建
                EditAvailable = true,
                UsageAvailable = true,  //  是否可以跳使用情形表
                UserAvailable = true,
                VarTableEditAvailable = true, // 是否可以修改變數表的值
                CanSetOnAndOff = true,
                CanTrigger = true,
                VariableReferenceAddress = true,  // 是否可為 Variable
                SizeUnit = SizeUnit.D,
                IsReferenceAddressInEipTable = false
            };

            // Registration order here differs from the creation order above. Each key is read from
            // the entry's Location, so editing a Location string also changes its dictionary key.
            // All 29 names must stay distinct under case-insensitive comparison, or construction
            // throws.
            addressDictionary.Add(XAddressInfo.Location, XAddressInfo);
            addressDictionary.Add(YAddressInfo.Location, YAddressInfo);
            addressDictionary.Add(DXAddressInfo.Location, DXAddressInfo);
            addressDictionary.Add(DYAddressInfo.Location, DYAddressInfo);
            addressDictionary.Add(MAddressInfo.Location, MAddressInfo);
            addressDictionary.Add(SMAddressInfo.Location, SMAddressInfo);
            addressDictionary.Add(SRAddressInfo.Location, SRAddressInfo);
            addressDictionary.Add(DAddressInfo.Location, DAddressInfo);
            addressDictionary.Add(WAddressInfo.Location, WAddressInfo);
            // P is added between W and U although it is built much later in the method; the
            // dictionary keys on name, not position.
            addressDictionary.Add(PAddressInfo.Location, PAddressInfo);
            addressDictionary.Add(UAddressInfo.Location, UAddressInfo);
            addressDictionary.Add(SAddressInfo.Location, SAddressInfo);
            addressDictionary.Add(TKAddressInfo.Location, TKAddressInfo);
            addressDictionary.Add(LAddressInfo.Location, LAddressInfo);
            addressDictionary.Add(ARAddressInfo.Location, ARAddressInfo);
            addressDictionary.Add(VAddressInfo.Location, VAddressInfo);
            // T is registered before ST, but the alias link from ST to T was fixed by object
            // reference when ST was created, so the order of these two Add calls does not affect
            // it.
            addressDictionary.Add(TAddressInfo.Location, TAddressInfo);
            addressDictionary.Add(STAddressInfo.Location, STAddressInfo);
            addressDictionary.Add(CAddressInfo.Location, CAddressInfo);
            addressDictionary.Add(HCAddressInfo.Location, HCAddressInfo);
            addressDictionary.Add(PRAddressInfo.Location, PRAddressInfo);
            addressDictionary.Add(TRAddressInfo.Location, TRAddressInfo);
            addressDictionary.Add(CRAddressInfo.Location, CRAddressInfo);
            addressDictionary.Add(HCRAddressInfo.Location, HCRAddressInfo);
            addressDictionary.Add(TQAddressInfo.Location, TQAddressInfo);
            addressDictionary.Add(EAddressInfo.Location, EAddressInfo);
            addressDictionary.Add(NAddressInfo.Location, NAddressInfo);
            addressDictionary.Add(FRAddressInfo.Location, FRAddressInfo);
            // After this Add the dictionary holds one entry for each of the 29 AddressInfo objects
            // built above. InitAddressInfoList must run after this point to see them all.
            addressDictionary.Add(IAddressInfo.Location, IAddressInfo);
        }

        /// <summary>
        /// Rebuilds addressInfoList from the dictionary as it stands at the moment of the call.
        /// </summary>
        public void InitAddressInfoList()
        {
            // ToList copies the references into a new list, not the AddressInfo objects, so list
            // and dictionary share entries. Later Add or Remove calls on the dictionary do not
            // reach this list until the method runs again.
            addressInfoList = addressDictionary.Values.ToList();
        }

        /// <summary>
        /// Plain settable flag with no effect inside this class. It starts false, and nothing here
        /// reads or writes it.
        /// </summary>
        public bool IsIecAddress { get; set; }
    }
}
