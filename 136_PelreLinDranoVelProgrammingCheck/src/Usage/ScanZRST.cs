/*
 * Expands range-style instructions in address usage data so that each address inside a range is
 * recorded, not only the instruction's operands. ScanAddressUsingInfoData walks one POU's usage
 * list and recognises ZRST/ZRSTP, '/' or 'D/', BMOV/DBMOV and BK/DBK keys. From neighbouring
 * operand entries in the same object block it takes a start address and an end address or count,
 * and turns them into bounds through AddressManager. InterpolationData picks word or bit stepping
 * by size unit, and getData builds one usage entry per address in between. New entries are
 * buffered and appended after the scan, then a final pass strips invalid range addresses and empty
 * entries.
 */
#region Using Directives

using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
#endregion

namespace PelreLin.DranoVel.Programming.Checker.Usage
{
    public class ScanZRST : ScanUsingInfoChecker
    {
        private ProgrammingProject programmingProject;
        private PelreLin.DranoVel.Programming.Project.Type.POU pou;
        /// <summary>
        /// Both arguments may be left null; operands are then never resolved as variables, so only
        /// literal addresses produce bounds.
        /// </summary>
        public ScanZRST(ProgrammingProject ProgrammingProject = null, PelreLin.DranoVel.Programming.Project.Type.POU Pou = null)
        {
            programmingProject = ProgrammingProject;
            pou = Pou;
        }
        #region Private Methods

        /// <summary>
        /// 分析UsingInfoListDic這個LD或是ST或是FBD的UsingInfoList
        /// </summary>
        /// <param name="CodeLanguage"></param>
        /// <param name="UsingInfoListDic"></param>
        /// <param name="pouGuid"></param>
        /// <param name="AddressManager"></param>
        public void ScanAddressUsingInfoData(ProgrammingLanguage CodeLanguage, Dictionary<Guid, List<AddressUsingInfo>> UsingInfoListDic, Guid pouGuid, AddressManager AddressManager)
        {
            // Only the list stored under pouGuid is processed. Entries are added to and removed
            // from that list, but the dictionary itself is never modified while it is being
            // enumerated.
            foreach (KeyValuePair<Guid, List<AddressUsingInfo>> item in UsingInfoListDic)
            {
                if (item.Key == pouGuid)
                {
                    //IM1的方式有BUG會有最後一個的UsingInfo是複製倒數第二個的情況發生 所以過濾重複的狀態
                    List<AddressUsingInfo> Buffer = new List<AddressUsingInfo>();


                    #region 加入Range自行定義的Function的處理方式在這

                    // Generated entries go to Buffer rather than item.Value, so this loop's index
                    // arithmetic and neighbour lookups only ever see the original entries.
                    for (int index = 0; index < item.Value.Count; index++)
                    {
                        // An entry without an instruction key is neither expanded here nor
                        // filtered in the pass below.
                        if (!string.IsNullOrEmpty(item.Value[index].UsingObjectKey))
                        {
                            // ZRST/ZRSTP: this entry is the start operand and the next entry is
                            // the end operand.
                            if (item.Value[index].UsingObjectKey.EqualsIgnoreCase("ZRST") || item.Value[index].UsingObjectKey.EqualsIgnoreCase("ZRSTP"))
                            {
                                // The end operand must exist and belong to the same object block
                                // (same ObjBlockGuid).
                                if (AddressManager != null && index + 1 < item.Value.Count && item.Value[index].ObjBlockGuid == item.Value[index + 1].ObjBlockGuid)
                                {
                                    // Both operands must begin with the same letters, ignoring
                                    // case. For example, 'M10' and 'M20' both give 'M' and pass,
                                    // while 'M10' and 'D20' differ and the pair is skipped.
                                    string alphabetsPart1 = ExtractAlphabeticPart(item.Value[index].AllRangeString);
                                    string alphabetsPart2 = ExtractAlphabeticPart(item.Value[index + 1].AllRangeString);

                                    if (string.Equals(alphabetsPart1, alphabetsPart2, StringComparison.OrdinalIgnoreCase))
                                    {
                                        Addressing UpBound = null;
                                        Addressing LowerBound = null;
                                        List<string> list = item.Value[index].RangeList;

                                        var upboundExist = false;
                                        var lowerboundExist = false;
                                        // The start operand is parsed into LowerBound and the end
                                        // operand, below, into UpBound. The two Exist flags record
                                        // only that each parse succeeded. A name that resolves to
                                        // a variable contributes the variable's address; otherwise
                                        // the text itself must be a valid address.
                                        if (this.TryGetVarInLocalAndGlobalByAddress(list[0], out Variable variable))
                                        {
                                            if (AddressManager.IsValidAddress(variable.Address))
                                            {
                                                upboundExist = AddressManager.ValidateAddressFormat(variable.Address, out LowerBound);
                                            }
                                        }
                                        else if (AddressManager.IsValidAddress(list[0]))
                                        {
                                            upboundExist = AddressManager.ValidateAddressFormat(list[0], out LowerBound);
                                        }
                                        if (this.TryGetVarInLocalAndGlobalByAddress(item.Value[index + 1].RangeList[0], out variable))
                                        {
                                            if (AddressManager.IsValidAddress(variable.Address))
                                            {
                                                lowerboundExist = AddressManager.ValidateAddressFormat(variable.Address, out UpBound);
                                            }
                                        }
                                        else if (AddressManager.IsValidAddress(item.Value[index + 1].RangeList[0]))
                                        {
                                            lowerboundExist = AddressManager.ValidateAddressFormat(item.Value[index + 1].RangeList[0], out UpBound);
                                        }
                                        if (upboundExist && lowerboundExist)
                                        {
                                            // UpBound.Location becomes the address prefix of every
                                            // generated address. index++ skips the end operand so
                                            // it is not examined again as an entry of its own.
                                            this.InterpolationData(CodeLanguage, item.Value, Buffer, item.Value[index], UpBound.Location, UpBound, LowerBound);
                                            index++;
                                        }
                                    }
                                }
                            }
                            else if (item.Value[index].UsingObjectKey.StartsWith("/") || item.Value[index].UsingObjectKey.StartsWith("D/"))
                            {
                                // '/' and 'D/' require the two preceding entries to be in the same
                                // object block.
                                if (AddressManager != null && index - 2 >= 0 && item.Value[index].ObjBlockGuid == item.Value[index - 1].ObjBlockGuid && item.Value[index].ObjBlockGuid == item.Value[index - 2].ObjBlockGuid)
                                {
                                    bool Up = false, Lower = false;
                                    Addressing UpBound = null, LowerBound = null;
                                    // Bounds come from this entry with a length of 2.
                                    // GetUpBoundAndLowerBound doubles this to 4 for 'D/', because
                                    // that key starts with 'D'.
                                    GetUpBoundAndLowerBound(item.Value[index], 2, AddressManager, ref Up, ref Lower, ref UpBound, ref LowerBound);
                                    if (Up && Lower)
                                    {
                                        this.InterpolationData(CodeLanguage, item.Value, Buffer, item.Value[index], UpBound.Location, UpBound, LowerBound);
                                    }
                                }

                            }
                            else if (item.Value[index].UsingObjectKey.StartsWith("BMOV") || item.Value[index].UsingObjectKey.StartsWith("DBMOV"))
                            {
                                // BMOV/DBMOV with two preceding entries in the block: the previous
                                // entry's AllRangeString is the count, and this entry holds the
                                // start address.
                                if (AddressManager != null && index - 2 >= 0 && item.Value[index].ObjBlockGuid == item.Value[index - 1].ObjBlockGuid && item.Value[index].ObjBlockGuid == item.Value[index - 2].ObjBlockGuid)
                                {
                                    int count;
                                    // Only a count that parses as a positive integer is used;
                                    // anything else generates no entries.
                                    if (int.TryParse(item.Value[index - 1].AllRangeString, out count) && count > 0)
                                    {
                                        // A count above 256 is cut to 256 (for example, 300
                                        // becomes 256), which caps the span of one instruction
                                        // before any 'D' doubling.
                                        if (count > 256)
                                        {
                                            count = 256;///永遠都不會爆掉256的範圍
                                        }
                                        bool Up = false, Lower = false;
                                        Addressing UpBound = null, LowerBound = null;
                                        GetUpBoundAndLowerBound(item.Value[index], count, AddressManager, ref Up, ref Lower, ref UpBound, ref LowerBound);
                                        if (Up && Lower)
                                        {
                                            this.InterpolationData(CodeLanguage, item.Value, Buffer, item.Value[index], UpBound.Location, UpBound, LowerBound);
                                        }
                                    }
                                }
                                else if (AddressManager != null && index - 1 >= 0 && item.Value[index].ObjBlockGuid == item.Value[index - 1].ObjBlockGuid)
                                {
                                    // With only one preceding entry in the block, the roles swap.
                                    // This entry's AllRangeString is the count and the previous
                                    // entry holds the start address, while generated entries still
                                    // copy this entry's details.
                                    int count;
                                    if (int.TryParse(item.Value[index].AllRangeString, out count) && count > 0)
                                    {
                                        if (count > 256)
                                        {
                                            count = 256;///永遠都不會爆掉256的範圍
                                        }
                                        bool Up = false, Lower = false;
                                        Addressing UpBound = null, LowerBound = null;
                                        GetUpBoundAndLowerBound(item.Value[index - 1], count, AddressManager, ref Up, ref Lower, ref UpBound, ref LowerBound);
                                        if (Up && Lower)
                                        {
                                            this.InterpolationData(CodeLanguage, item.Value, Buffer, item.Value[index], UpBound.Location, UpBound, LowerBound);
                                        }
                                    }
                                }

                            }
                            else if (item.Value[index].UsingObjectKey.StartsWith("BK") || item.Value[index].UsingObjectKey.StartsWith("DBK"))
                            {
                                // BK/DBK with three preceding entries in the same block: the
                                // previous entry gives the count and this entry gives the start
                                // address.
                                if (AddressManager != null && index - 3 >= 0 && item.Value[index].ObjBlockGuid == item.Value[index - 1].ObjBlockGuid && item.Value[index].ObjBlockGuid == item.Value[index - 2].ObjBlockGuid && item.Value[index].ObjBlockGuid == item.Value[index - 3].ObjBlockGuid)
                                {

                                    int count;
                                    if (int.TryParse(item.Value[index - 1].AllRangeString, out count) && count > 0)
                                    {
                                        if (count > 256)
                                        {
                                            count = 256;///永遠都不會爆掉256的範圍
                                        }
                                        bool Up = false, Lower = false;
                                        Addressing UpBound = null, LowerBound = null;
                                        if (item.Value[index].UsingObjectName.Contains("/"))
                                        {
                                            // An instruction name containing '/' doubles the
                                            // count, and GetUpBoundAndLowerBound doubles it again
                                            // for a 'D' key. For example, DBK with '/' and a count
                                            // of 3 spans 12.
                                            count = count * 2;
                                        }
                                        GetUpBoundAndLowerBound(item.Value[index], count, AddressManager, ref Up, ref Lower, ref UpBound, ref LowerBound);
                                        if (Up && Lower)
                                        {
                                            this.InterpolationData(CodeLanguage, item.Value, Buffer, item.Value[index], UpBound.Location, UpBound, LowerBound);
                                        }
                                    }
                                }
                                else if (AddressManager != null && index - 2 >= 0 && item.Value[index].ObjBlockGuid == item.Value[index - 1].ObjBlockGuid && item.Value[index].ObjBlockGuid == item.Value[index - 2].ObjBlockGuid)//Copy X0 D100 5 也是一行BK指令的型態
                                {
                                    int count;
                                    // In the three-operand form, this entry's AllRangeString is
                                    // the count.
                                    if (int.TryParse(item.Value[index].AllRangeString, out count) && count > 0)
                                    {
                                        if (count > 256)
                                        {
                                            count = 256;///永遠都不會爆掉256的範圍
                                        }
                                        // Each of the two preceding entries is treated as a start
                                        // address with the same count, so each gets its own
                                        // interpolated block.
                                        for (int i = 1; i <= 2; i++)
                                        {
                                            bool Up = false, Lower = false;
                                            Addressing UpBound = null, LowerBound = null;
                                            GetUpBoundAndLowerBound(item.Value[index - i], count, AddressManager, ref Up, ref Lower, ref UpBound, ref LowerBound);
                                            if (Up && Lower)
                                            {
                                                this.InterpolationData(CodeLanguage, item.Value, Buffer, item.Value[index], UpBound.Location, UpBound, LowerBound);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion


                    // Appending only now keeps generated entries out of the instruction scan but
                    // includes them in the validity pass below.
                    item.Value.AddRange(Buffer);

                    //移除掉無效的地址
                    for (int index = 0; index < item.Value.Count; index++)
                    {
                        if (!string.IsNullOrEmpty(item.Value[index].UsingObjectKey))
                        {
                            {
                                // Only these key families are filtered; ZRST and ZRSTP entries,
                                // including generated ones, keep their range addresses.
                                if (AddressManager != null && (item.Value[index].UsingObjectKey.StartsWith("/") || item.Value[index].UsingObjectKey.StartsWith("D/") || item.Value[index].UsingObjectKey.StartsWith("BMOV") || item.Value[index].UsingObjectKey.StartsWith("DBMOV") || item.Value[index].UsingObjectKey.StartsWith("BK") || item.Value[index].UsingObjectKey.StartsWith("DBK")))
                                {
                                    for (int index2 = 0; index2 < item.Value[index].RangeList.Count; index2++)
                                    {
                                        if (!AddressManager.IsValidAddress(item.Value[index].RangeList[index2]))
                                        {
                                            item.Value[index].RangeList.RemoveAt(index2);
                                            // Stepping index2 back after RemoveAt makes the next
                                            // iteration visit the element that shifted into this
                                            // slot.
                                            index2--;
                                        }
                                    }
                                    if (item.Value[index].RangeList.Count == 0)
                                    {
                                        item.Value.RemoveAt(index);
                                        // An entry left with no addresses is dropped, and index
                                        // steps back for the same reason.
                                        index--;
                                    }
                                }
                            }

                        }

                    }

                }
            }
        }
        /// <summary>
        /// Two entries count as the same when LocationString, AllRangeString, ParentGuid,
        /// UsingItemGuid and UsingObjectKey all match by ordinal equality. The loop continues after
        /// a match, but the result stays true.
        /// </summary>
        private bool IsExistItem(List<AddressUsingInfo> source, AddressUsingInfo item)
        {
            bool ret = false;
            for (int index2 = 0; index2 < source.Count; index2++)
            {
                if (source[index2].LocationString == item.LocationString && source[index2].AllRangeString == item.AllRangeString && source[index2].ParentGuid == item.ParentGuid && source[index2].UsingItemGuid == item.UsingItemGuid && source[index2].UsingObjectKey == item.UsingObjectKey)
                    ret = true;

            }
            return ret;
        }
        /// <summary>
        /// 在一段連續的指令中插補不連續的部分
        /// </summary>
        /// <param name="Source">回傳的完整資料</param>
        /// <param name="RangeList">指令中的Range清單</param>
        /// <param name="UpBound">上限</param>
        /// <param name="LowerBound">下限</param>
        private void InterpolationData(ProgrammingLanguage CodeLanguage, List<AddressUsingInfo> Source, List<string> RangeList, AddressInfo UpBound, AddressInfo LowerBound)
        {

        }
        /// <summary>
        /// 在一段連續的指令中插補不連續的部分(字型態封裝版)
        /// </summary>
        /// <param name="Source">回傳的完整資料</param>
        /// <param name="RangeList">指令中的Range清單</param>
        /// <param name="Type">位置數值型態</param>
        /// <param name="UpBound">上限</param>
        /// <param name="LowerBound">下限</param>
        private void InterpolationData(ProgrammingLanguage CodeLanguage, List<AddressUsingInfo> Source, List<string> RangeList, string Type, int UpBound, int LowerBound)
        {

        }

        /// <summary>
        /// 在一段連續的指令中插補不連續的部分(VIP 使用的封裝層)
        /// </summary>
        /// <param name="Source">回傳的完整資料</param>
        /// <param name="Buffer">需要VIP補足的範圍</param>
        /// <param name="source">來源資訊(for copy information)</param> 
        /// <param name="addressType">來源地位置</param>
        /// <param name="UpBound">上限</param>
        /// <param name="LowerBound">下限</param>
        private void InterpolationData(ProgrammingLanguage CodeLanguage, List<AddressUsingInfo> Source, List<AddressUsingInfo> Buffer, AddressUsingInfo source, string addressType, Addressing UpBound, Addressing LowerBound, bool IsPositionError = false)
        {
            //VIP                              D100/   E11  E12
            //VIP                                BK  REGI  X0...A20    反向
            //VIP                                   MOV   D100... K0
            if (UpBound.SizeUnit == SizeUnit.W && LowerBound.SizeUnit == SizeUnit.W)
            {
                // Word and double-word bounds both step whole words through GetWordRange. A pair
                // whose size units differ matches no branch and adds nothing.
                GetWordRange(CodeLanguage, Source, Buffer, source, addressType, UpBound, LowerBound, IsPositionError);

            }
            else if (UpBound.SizeUnit == SizeUnit.D && LowerBound.SizeUnit == SizeUnit.D)
            {
                GetWordRange(CodeLanguage, Source, Buffer, source, addressType, UpBound, LowerBound, IsPositionError);
            }
            else if (UpBound.SizeUnit == SizeUnit.D && LowerBound.SizeUnit == SizeUnit.D)
            {
                GetWordRange(CodeLanguage, Source, Buffer, source, addressType, UpBound, LowerBound, IsPositionError);
            }
            else if (UpBound.SizeUnit == SizeUnit.X && LowerBound.SizeUnit == SizeUnit.X)
            {
                #region 字型態解析
                // For X-size bounds, an empty DecimalPlaceValue on both means whole-word
                // addresses. Otherwise GetBitRange parses a bit part from each bound.
                if (UpBound.DecimalPlaceValue == string.Empty && LowerBound.DecimalPlaceValue == string.Empty)
                {
                    GetWordRange(CodeLanguage, Source, Buffer, source, addressType, UpBound, LowerBound, IsPositionError);
                }
                else
                {
                    GetBitRange(CodeLanguage, Source, Buffer, source, addressType, UpBound, LowerBound, IsPositionError);
                }
                #endregion
            }
        }
        /// <summary>
        /// VIP 插補 Word範圍內資料
        /// </summary>
        /// <param name="CodeLanguage"></param>
        /// <param name="Source"></param>
        /// <param name="Buffer"></param>
        /// <param name="source"></param>
        /// <param name="addressType"></param>
        /// <param name="UpBound"></param>
        /// <param name="LowerBound"></param>
        /// <param name="IsPositionError"></param>
        private void GetWordRange(ProgrammingLanguage CodeLanguage, List<AddressUsingInfo> Source, List<AddressUsingInfo> Buffer, AddressUsingInfo source, string addressType, Addressing UpBound, Addressing LowerBound, bool IsPositionError = false)
        {
            // Both bounds are excluded: Length values 100 and 105 produce addressType followed by
            // 101, 102, 103 and 104. Entries already in Source or Buffer are skipped, as is a null
            // from getData for an unsupported language.
            for (int index = int.Parse(LowerBound.Length) + 1; index < int.Parse(UpBound.Length); index++)
            {
                AddressUsingInfo data = getData(CodeLanguage, source, addressType + index.ToString());
                if (data != null && IsExistItem(Source, data) == false && IsExistItem(Buffer, data) == false)
                    Buffer.Add(data);
            }
        }

        /// <summary>
        /// VIP 插補 Bit範圍內資料
        /// </summary>
        /// <param name="CodeLanguage"></param>
        /// <param name="Source"></param>
        /// <param name="Buffer"></param>
        /// <param name="source"></param>
        /// <param name="addressType"></param>
        /// <param name="UpBound"></param>
        /// <param name="LowerBound"></param>
        /// <param name="IsPositionError"></param>
        private void GetBitRange(ProgrammingLanguage CodeLanguage, List<AddressUsingInfo> Source, List<AddressUsingInfo> Buffer, AddressUsingInfo source, string addressType, Addressing UpBound, Addressing LowerBound, bool IsPositionError = false)
        {
            // Bits run from 0 to 15 within a word. Stepping starts one bit after the lower bound
            // and stops before the upper one; for example, lower 10.14 and upper 11.2 yield 10.15,
            // 11.0 and 11.1.
            int UpL = int.Parse(UpBound.Length); int UpPlaceValue = int.Parse(UpBound.DecimalPlaceValue);
            int LowerL = int.Parse(LowerBound.Length); int LowerPlaceValue = int.Parse(LowerBound.DecimalPlaceValue);
            int StartLength = LowerL;
            int StartIndex = LowerPlaceValue + 1;
            // A start just past bit 15 rolls over to bit 0 of the next word, so a lower bound of
            // 10.15 begins at 11.0.
            if (StartIndex == 16)
            {
                StartIndex = 0;
                StartLength++;
            }
            while (true)
            {
                // An end at or before the start stops the loop before any entry is added; for
                // example, lower 11.5 and upper 11.5 start at 11.6 and break at once.
                if (StartLength == UpL && StartIndex >= UpPlaceValue)
                    break;
                else if (StartLength > UpL)
                    break;

                // Addresses are formatted as prefix, word number, a dot and bit number.
                AddressUsingInfo data = getData(CodeLanguage, source, addressType + StartLength.ToString() + '.' + StartIndex.ToString());
                if (data != null && IsExistItem(Source, data) == false && IsExistItem(Buffer, data) == false)
                    Buffer.Add(data);

                StartIndex++;
                if (StartIndex == 16)
                {
                    StartIndex = 0;
                    StartLength++;
                }
            }
        }
        /// <summary>
        /// 包裝出UsingInfo的資料
        /// </summary>
        /// <param name="source">來源資料</param>
        /// <param name="address">地位置展開資料</param>
        /// <returns>展開後的資料</returns>
        private AddressUsingInfo getData(ProgrammingLanguage CodeLanguage, AddressUsingInfo source, string address, bool IsPositionError = false)
        {
            // Every branch copies ParentGuid, Line and UsingObjectKey from the source, uses the
            // source's ObjBlockGuid as UsingItemGuid, holds the single expanded address and is
            // marked as a Range usage with StartLocation 0. Languages other than these four, STL
            // among them, return null, and callers skip the entry.
            switch (CodeLanguage)
            {
                case ProgrammingLanguage.LD:
                    {
                        //LD語言則先所有資料繼承於來源 如果局部來源 將回拆會所有符號 並只留下展開的address (VIP應使用到我們LD模型的特徵)
                        AddressUsingInfo data = new AddressUsingInfo();
                        data.ParentGuid = source.ParentGuid;
                        data.Line = source.Line;
                        data.UsingItemGuid = source.ObjBlockGuid;///Object Block Guid有意義的
                        data.UsingObjectKey = source.UsingObjectKey;
                        data.RangeList = new List<string>() { address };
                        data.Category = UsageCategory.Range;
                        data.Location = new ProgramLocation(source.Location.SourceName, source.Location.MemberName, data.Line, data.UsingItemGuid);
                        data.Location.StartLocation = 0;
                        // LD entries get a fixed LocationShowingKey, whereas FBD, ST and SFC
                        // entries copy the source's key.
                        data.Location.LocationShowingKey = "PRG_LD_Network";
                        return data;
                    }
                case ProgrammingLanguage.FBD:
                    {
                        AddressUsingInfo data = new AddressUsingInfo();
                        data.ParentGuid = source.ParentGuid;
                        data.Line = source.Line;
                        data.UsingItemGuid = source.ObjBlockGuid;
                        data.UsingObjectKey = source.UsingObjectKey;
                        data.RangeList = new List<string>() { address };
                        data.Category = UsageCategory.Range;
                        data.Location = new ProgramLocation(source.Location.SourceName, source.Location.MemberName, data.Line, data.UsingItemGuid);
                        data.Location.StartLocation = 0;
                        data.Location.LocationShowingKey = source.Location.LocationShowingKey;
                        return data;
                    }
                case ProgrammingLanguage.ST:
                    {
                        AddressUsingInfo data = new AddressUsingInfo();
                        data.ParentGuid = source.ParentGuid;
                        data.Line = source.Line;
                        data.UsingItemGuid = source.ObjBlockGuid;
                        data.UsingObjectKey = source.UsingObjectKey;
                        data.RangeList = new List<string>() { address };
                        data.Category = UsageCategory.Range;
                        data.Location = new ProgramLocation(source.Location.SourceName, source.Location.MemberName, data.Line, data.UsingItemGuid);

                        data.Location.StartLocation = 0;
                        data.Location.LocationShowingKey = source.Location.LocationShowingKey;
                        return data;
                    }
                case ProgrammingLanguage.SFC:
                    {
                        AddressUsingInfo data = new AddressUsingInfo();
                        data.ParentGuid = source.ParentGuid;
                        data.Line = source.Line;
                        data.UsingItemGuid = source.ObjBlockGuid;
                        data.UsingObjectKey = source.UsingObjectKey;
                        data.RangeList = new List<string>() { address };
                        data.Category = UsageCategory.Range;
                        data.Location = new ProgramLocation(source.Location.SourceName, source.Location.MemberName, data.Line, data.UsingItemGuid);

                        data.Location.StartLocation = 0;
                        data.Location.LocationShowingKey = source.Location.LocationShowingKey;
                        return data;
                    }
            }
            return null;
        }

        /// <summary>
        /// 将在区域变量或中区域变量中找地址中的变量
        /// </summary>
        /// <param name="varName">变量名</param>
        /// <param name="address">地址</param>
        /// <returns>找到并且mapping返回true,否则返回false</returns>
        private bool TryGetVarInLocalAndGlobalByAddress(string varName, out Variable address)
        {
            Variable mapAddress = null;
            var isSuccess = false;

            if (this.programmingProject != null && this.pou != null)
            {
                // The variable is looked up through the project by the POU's name. Without both a
                // project and a POU, the method returns false and a null variable.
                isSuccess = this.programmingProject.TryGetVarWithSource(this.pou.Name, varName, out mapAddress);
            }
            address = mapAddress;
            return isSuccess;

        }
        /// <summary>
        /// Up and LowerBound describe the start address; Lower and UpBound describe the end. The
        /// end is computed only for a literal address: when list[0] resolves to a variable, only
        /// the start is parsed, Lower stays false, and callers skip interpolation.
        /// </summary>
        private void GetUpBoundAndLowerBound(AddressUsingInfo source, int length, AddressManager AddressManager, ref bool Up, ref bool Lower, ref Addressing UpBound, ref Addressing LowerBound)
        {
            #region Copy D0 8, Copy D100 D200 K20....

            // This applies to every key beginning with 'D' ('D/', 'DBMOV', 'DBK'); for example,
            // DBMOV with a count of 5 spans 10.
            if (source.UsingObjectKey.StartsWith("D"))
                //因為D的佔存器會佔兩個W範圍 所以加倍範圍
                length = length * 2;
            List<string> list = source.RangeList;
            Variable variable = null;
            if (this.TryGetVarInLocalAndGlobalByAddress(list[0], out variable))
            {
                if (AddressManager.IsValidAddress(variable.Address))
                {
                    Up = AddressManager.ValidateAddressFormat(variable.Address, out LowerBound);
                }
            }
            else if (AddressManager.IsValidAddress(list[0]))
            {
                Up = AddressManager.ValidateAddressFormat(list[0], out LowerBound);
                {
                    // The parsed start's OriginalString is split into its leading letters and the
                    // remaining digits, and the end address is built by adding length to the
                    // numeric part.
                    string lowerOriginalString = LowerBound.OriginalString;
                    int index = 0;
                    while (index < lowerOriginalString.Length && char.IsLetter(lowerOriginalString[index])) index++;

                    string alphaPart = lowerOriginalString.Substring(0, index);
                    string numericPart = lowerOriginalString.Substring(index);
                    int IndexOfDot = 0;
                    int UpBoundWordLength;
                    int UpBoundBitLength;
                    int bigNumber;
                    int index3;
                    if (numericPart.Contains("."))//Length is not Word
                    {
                        IndexOfDot = numericPart.IndexOf('.');
                        UpBoundWordLength = int.Parse(numericPart.Substring(0, IndexOfDot));
                        UpBoundBitLength = int.Parse(numericPart.Substring(IndexOfDot + 1));
                        // In bit form, the bit offset carries into the word number. For example,
                        // start 'M10.14' with length 4 gives word 10 + 18/16 = 11 and bit 18 % 16
                        // = 2, so the end is 'M11.2'.
                        bigNumber = (UpBoundWordLength + (UpBoundBitLength + length) / 16);
                        index3 = (UpBoundBitLength + length) % 16;

                        Lower = AddressManager.ValidateAddressFormat(alphaPart + bigNumber.ToString() + '.' + index3.ToString(), out UpBound);
                    }
                    else//Length is Word
                    {
                        UpBoundWordLength = int.Parse(numericPart);
                        // In word form, the length is added to the word number; for example,
                        // 'D100' with length 2 gives the end 'D102'.
                        UpBoundWordLength = UpBoundWordLength + length;
                        Lower = AddressManager.ValidateAddressFormat(alphaPart + UpBoundWordLength.ToString(), out UpBound);

                    }


                }
            }
            #endregion
        }
        private string ExtractAlphabeticPart(string register)
        {
            // Returns the leading ASCII letters; for example, 'D100' gives 'D', and a string
            // starting with a digit gives an empty string.
            Match match = Regex.Match(register, "^[A-Za-z]+");

            if (!match.Success)
            {
                return string.Empty;
            }

            return match.Value;
        }

        #endregion
    }
}
