/*
 * Interprets parsed EDS device descriptions. It reads connection entries and decodes the bit
 * fields of their trigger/transport and connection-parameter words into project-file enums. It
 * also works out quantities and parameter defaults, and converts config values between decimals
 * and byte arrays by CIP data type. EPATH strings are space-separated hex tokens:
 * GetLogicSegmentValue walks them to get a value or Param range for the nth logical segment of a
 * type, and GetLogicSegmentTagCommunicationData rebuilds them with Param references replaced.
 * Database and parsing work is forwarded to EdsDbOperator and EdsParser, and a static dictionary
 * keyed by path caches parsed EDS info between AddCache and ClearCache.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Parser.EDS;
using SolsaVel.DescriptionFile.RepositoryOperator;
using SolsaVel.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Manager
{
    public static class EdsReader
    {
        /// <summary>
        /// These forwarders add no checks of their own, so their results and any exceptions come
        /// straight from EdsDbOperator or EdsParser.
        /// </summary>
        public static bool CheckFileExistedByEdsUnique(IEdsDevice edsDevice) => EdsDbOperator.CheckFileIsAlreadyExists(edsDevice);

        public static bool CheckFileIsFactoryDefaultByEdsUnique(IEdsDevice edsDevice) => EdsDbOperator.IsFactoryDefaultEds(edsDevice);

        public static void CopyFileToAttachFolder(string attachFolder, List<IEdsDevice> edsDeviceList) => EdsDbOperator.CopyFileToAttachFolder(attachFolder, edsDeviceList);

        public static int ImportEdsAndGetEdsDeviceId(string folderName, IEdsInfo edsInfo, bool isLock) => EdsDbOperator.ImportEdsAndGetEdsDeviceId(folderName, edsInfo, isLock);

        public static MyResult<IEdsInfo> GetEdsInfo(string edsfilePath) => EdsParser.GetEdsInfo(edsfilePath);

        public static IReadOnlyList<string> GetEdsVersionList(ushort vendCode, ushort prodType, ushort prodCode) => EdsDbOperator.GetEdsVersionList(vendCode, prodType, prodCode);

        /// <summary>
        /// Builds the major-revision value sent at download. The low bits carry MajRev, and bit
        /// 0x80 marks that only the major revision must match. For example, MajRev 3 gives 0x83
        /// (131) under MajorOnly and 0x03 under BothNonZero.
        /// </summary>
        public static ushort GetMajorDownloadValue(IEdsInfo edsInfo, ProjectFile.V0008.EdsCompareRule edsCompareRule)
        {
            ushort result = 0;
            ProjectFile.V0008.EdsCompareRule rule = edsCompareRule;
            // An unset rule is treated as BothNonZero, so it still sends the plain major revision.
            if (rule == ProjectFile.V0008.EdsCompareRule.None)
            {
                // EDS檔的 Default 是檢查 Major Revision and Minor Revision
                rule = ProjectFile.V0008.EdsCompareRule.BothNonZero;
            }
            // The revision is read before the switch, so the rule only decides whether the 0x80
            // flag is OR-ed in.
            result = Convert.ToUInt16(edsInfo.Device.MajRev);
            switch (rule)
            {
                case ProjectFile.V0008.EdsCompareRule.MajorOnly:
                    return (ushort)(0x80 | result);
                case ProjectFile.V0008.EdsCompareRule.BothNonZero:
                    return (ushort)(0x00 | result);
                // Rules other than MajorOnly and BothNonZero, after the None mapping, yield 0
                // instead of the revision.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the first connection whose path accepts all three instances. The first
        /// ConnectionPoint segment is compared with o2tInst, the second ConnectionPoint segment
        /// with t2oInst, and the first MemberID segment with cfgInst. Each instance must lie within
        /// its min..max; a literal segment has min equal to max, so it must match exactly. Returns
        /// null when no connection matches.
        /// </summary>
        public static IConnectionNBase GetConnectionFromInst(IEdsInfo edsInfo, ushort o2tInst, ushort t2oInst, ushort cfgInst)
        {
            // Tag connections are included, so an entry with a symbolic path is tested as well.
            foreach (IConnectionN masterConn in GetAllConnection(edsInfo, true))
            {
                var paramList = new List<IParamNBase>();
                // Without a Params section the list stays empty, and any Param reference in a path
                // then fails its lookup in GetSpecificByte.
                if (edsInfo.Params != null)
                {
                    paramList = edsInfo.Params.ParameterList;
                }
                // The last argument picks the occurrence: 1 is the first ConnectionPoint segment
                // in the path and 2 the second, each counted separately per logical type.
                var o2tInstValue = GetLogicSegmentValue(masterConn.Path, LogicalType.ConnectionPoint, paramList, 1);
                var t2oInstValue = GetLogicSegmentValue(masterConn.Path, LogicalType.ConnectionPoint, paramList, 2);
                var cfgInstValue = GetLogicSegmentValue(masterConn.Path, LogicalType.MemberID, paramList, 1);
                bool t2oInstResult = false;
                if (t2oInstValue.ReturnValue.min <= t2oInst && t2oInst <= t2oInstValue.ReturnValue.max)
                {
                    t2oInstResult = true;
                }
                bool o2tInstResult = false;
                if (o2tInstValue.ReturnValue.min <= o2tInst && o2tInst <= o2tInstValue.ReturnValue.max)
                {
                    o2tInstResult = true;
                }
                // A path with no MemberID segment imposes no config constraint, so any cfgInst is
                // accepted through the else branch.
                bool cfgInstResult = false;
                if (cfgInstValue.Result)
                {
                    if (cfgInstValue.ReturnValue.min <= cfgInst && cfgInst <= cfgInstValue.ReturnValue.max)
                    {
                        cfgInstResult = true;
                    }
                }
                else
                {
                    cfgInstResult = true;
                }
                // All three tests must pass, and the earliest connection in EDS order wins.
                if (t2oInstResult && o2tInstResult && cfgInstResult)
                {
                    return masterConn;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a parameter's default into a number used as a size or quantity. Numeric types
        /// convert their default directly, EPATH counts the bytes of its hex text, and other types
        /// use the text length. For example, an EPATH default "20 04 24 01" becomes "20042401",
        /// which is 4 bytes. Any exception, such as a null default on the non-numeric paths, falls
        /// to the catch and yields 0.
        /// </summary>
        public static decimal GetParamDefaultValue(IParamNBase param)
        {
            decimal defaultValue;
            try
            {
                if (IsNumericDataType(param.DataType))
                {
                    defaultValue = Convert.ToDecimal(param.DefaultValue);
                }
                else if (param.DataType == DataType.EPATH)
                {
                    var szBytes = param.DefaultValue.ToString();
                    if (string.IsNullOrWhiteSpace(szBytes))
                    {
                        defaultValue = 0;
                    }
                    else
                    {
                        // Spaces are removed so the hex conversion sees one continuous run of
                        // digit pairs.
                        szBytes = szBytes.Replace(" ", string.Empty);
                        defaultValue = szBytes.ConvertHexStringToBytes().Length;
                    }
                }
                else
                {
                    var szBytes = param.DefaultValue.ToString();
                    if (string.IsNullOrWhiteSpace(szBytes))
                    {
                        defaultValue = 0;
                    }
                    else
                    {
                        // Length counts characters, so a default of "ABC" gives 3.
                        defaultValue = szBytes.Length;
                    }
                }
            }
            catch
            {
                defaultValue = 0;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the segment type from the top three bits of the first token. For example, "20"
        /// is 0x20, and 0x20 &gt;&gt; 5 = 1. A null or blank path throws ArgumentException.
        /// </summary>
        public static SegmentType GetSegmentType(string epath)
        {
            if (string.IsNullOrWhiteSpace(epath)) { throw new ArgumentException(); }

            return (SegmentType)(epath.Split(' ').ToList().FirstOrDefault().ConvertHexStringToBytes().FirstOrDefault() >> 5);
        }

        /// <summary>
        /// Finds the specificMatchNumber-th logical segment of the given type in a space-separated
        /// hex EPATH and returns its value as (default, min, max). A literal value gives the same
        /// number three times. A Param or ProxyParam reference gives that parameter's default,
        /// minimum and maximum. The result is a failure for a blank path, a non-hex token, an
        /// unaccepted size code, or when no segment matches.
        /// </summary>
        public static MyResult<(uint pirDefaultValue, uint min, uint max)> GetLogicSegmentValue(string epath, LogicalType logicalType, List<IParamNBase> paramList, int specificMatchNumber = 1)
        {
            if (string.IsNullOrWhiteSpace(epath)) { return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure("EAPTH is empty!"); }

            var matchNumber = 0;
            // Each token is one byte written as a hex pair, except where a Param or ProxyParam
            // name is written in place of the value bytes.
            var epathValue = epath.Split(' ').ToList();
            for (int i = 0; i < epathValue.Count; i++)
            {
                var item = epathValue[i];
                // Tokens for which IsEpathModular is true are skipped without counting or failing.
                if (item.IsEpathModular()) { continue; }
                byte firstBytes;
                try
                {
                    // Only the first byte of each token is examined, and the catch turns a
                    // conversion exception into a failure result.
                    firstBytes = item.ConvertHexStringToBytes().FirstOrDefault();
                }
                catch
                {
                    return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure("Format incorrect!");
                }

                if (firstBytes.IsLogicalSegment())
                {
                    // The size code tells how the value is laid out. Size 1 is read from the next
                    // token. Size 2 is read as a pad token followed by two bytes. Any other
                    // accepted size is read as a pad token followed by four bytes.
                    var myResultLogicValueSize = firstBytes.GetLogicalValueByteSize();
                    if (!myResultLogicValueSize.Result) { return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure("Format incorrect!"); }
                    var logicValueByteSize = myResultLogicValueSize.ReturnValue;

                    // The match compares bits 7..2 with 8 + logicalType: a top-three-bit pattern
                    // of 001 gives the 8, and the next three bits hold the type. For example,
                    // token 0x2C gives 0x2C >> 2 = 11, which matches the LogicalType whose value
                    // is 3.
                    if (firstBytes >> 2 == 8 + (int)logicalType)
                    {
                        matchNumber++;
                        // Earlier occurrences are counted but passed over, and i is advanced by
                        // the value byte size before the for loop's own increment.
                        if (matchNumber != specificMatchNumber)
                        {
                            i += logicValueByteSize;
                            continue;
                        }

                        // 獲取規格書定義的 pir 值
                        if (logicValueByteSize == 1)
                        {
                            // A Param or ProxyParam token here is looked up in the parameter list,
                            // which gives a full range instead of a single value.
                            var myResultParam = IsContainsParam(epathValue[i + 1]);
                            var myResultProxyParam = IsContainsProxyParam(epathValue[i + 1]);
                            if (myResultParam.Result || myResultProxyParam.Result)
                            {
                                return GetSpecificByte(epathValue[i + 1], paramList);
                            }
                            else
                            {
                                // A literal one-byte value is parsed as hex, so "96" gives 150,
                                // returned as default, min and max.
                                var currentValue = Convert.ToUInt32(epathValue[i + 1], 16);
                                return MyResult<(uint pirDefaultValue, uint min, uint max)>.OK((currentValue, currentValue, currentValue));
                            }
                        }
                        else if (logicValueByteSize == 2)
                        {
                            var myResultParam = IsContainsParam(epathValue[i + 2]);
                            var myResultProxyParam = IsContainsProxyParam(epathValue[i + 2]);
                            if (myResultParam.Result || myResultProxyParam.Result)
                            {
                                return GetSpecificByte(epathValue[i + 2], paramList);
                            }
                            else
                            {
                                // Two-byte values are little-endian: after the pad, tokens "34"
                                // and "12" give 0x34 + (0x12 << 8) = 0x1234 = 4660.
                                var firstByte = Convert.ToUInt32(epathValue[i + 2], 16);
                                var secondByte = Convert.ToUInt32(epathValue[i + 3], 16);
                                var currentValue = firstByte + (secondByte << 8);
                                return MyResult<(uint pirDefaultValue, uint min, uint max)>.OK((currentValue, currentValue, currentValue));
                            }
                        }
                        else
                        {
                            var myResultParam = IsContainsParam(epathValue[i + 2]);
                            var myResultProxyParam = IsContainsProxyParam(epathValue[i + 2]);
                            if (myResultParam.Result || myResultProxyParam.Result)
                            {
                                return GetSpecificByte(epathValue[i + 2], paramList);
                            }
                            else
                            {
                                var firstByte = Convert.ToUInt32(epathValue[i + 2], 16);
                                var secondByte = Convert.ToUInt32(epathValue[i + 3], 16);
                                var thirdByte = Convert.ToUInt32(epathValue[i + 4], 16);
                                var fourthByte = Convert.ToUInt32(epathValue[i + 5], 16);
                                // Four bytes combine the same way, least significant first: "01"
                                // "00" "00" "00" gives 1, and "00" "00" "01" "00" gives 65536.
                                var currentValue = firstByte + (secondByte << 8) + (thirdByte << 16) + (fourthByte << 24);
                                return MyResult<(uint pirDefaultValue, uint min, uint max)>.OK((currentValue, currentValue, currentValue));
                            }
                        }
                    }
                    // 實際設備 I/O 長度檢查用，可能出現的 Param{n} 不做替換
                    i += logicValueByteSize;
                }
            }
            // Reached when the path holds fewer than specificMatchNumber segments of the type, or
            // none at all.
            return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure("Can't not find match logical type!");
        }

        /// <summary>
        /// Rebuilds the EPATH as one hex string with the spaces removed and returns the encoded
        /// bytes of that text. Each Param or ProxyParam reference is replaced by a number. That
        /// number is the matching entry in paramsValueSettingList when one exists for the segment's
        /// logical type and occurrence count; otherwise it is the parameter's default. A supplied
        /// value outside the parameter's min..max fails, with a message naming the type, occurrence
        /// and range. Literal segments and non-logical tokens are copied as they are.
        /// </summary>
        public static MyResult<byte[]> GetLogicSegmentTagCommunicationData(string epath, List<(LogicalType logicalType, int specificMatchNumber, decimal newValue)> paramsValueSettingList, List<IParamNBase> paramList)
        {
            if (string.IsNullOrWhiteSpace(epath)) { return MyResult<byte[]>.Failure("EAPTH is empty!"); }

            var epathValue = epath.Split(' ').ToList();
            var resultCollection = new StringBuilder();
            // Counts the segments of each logical type seen so far, so a setting (type, n) applies
            // only to the nth segment of that type. The count is raised before the lookup, so
            // numbering starts at 1.
            var accumulateTable = new Dictionary<LogicalType, int>
            {
                [LogicalType.MemberID] = 0,
                [LogicalType.ClassID] = 0,
                [LogicalType.AttributeID] = 0,
                [LogicalType.ServiceID] = 0,
                [LogicalType.Special] = 0,
                [LogicalType.ConnectionPoint] = 0,
            };
            for (int i = 0; i < epathValue.Count; i++)
            {
                var item = epathValue[i];
                // Unlike GetLogicSegmentValue, a modular token fails the whole conversion here
                // instead of being skipped.
                if (item.IsEpathModular())
                {
                    return MyResult<byte[]>.Failure("Format incorrect!");
                }
                byte firstBytes;
                try
                {
                    firstBytes = item.ConvertHexStringToBytes().FirstOrDefault();
                }
                catch
                {
                    return MyResult<byte[]>.Failure("Format incorrect!");
                }

                if (firstBytes.IsLogicalSegment())
                {
                    var myResultLogicalType = firstBytes.GetLogicalType();
                    // A logical byte whose type cannot be decoded is copied, and the tokens after
                    // it are handled on later iterations like any other token.
                    if (!myResultLogicalType.Result)
                    {
                        resultCollection.Append(item);
                        continue;
                    }

                    accumulateTable[myResultLogicalType.ReturnValue] += 1;
                    resultCollection.Append(item);
                    var myResultLogicValueSize = firstBytes.GetLogicalValueByteSize();
                    if (!myResultLogicValueSize.Result) { return MyResult<byte[]>.Failure("Format incorrect!"); }
                    var logicValueByteSize = myResultLogicValueSize.ReturnValue;

                    if (logicValueByteSize == 1)
                    {
                        var myResultParam = IsContainsParam(epathValue[i + 1]);
                        var myResultProxyParam = IsContainsProxyParam(epathValue[i + 1]);
                        if (myResultParam.Result || myResultProxyParam.Result)
                        {
                            // 實際設備通訊物件 Tag 名稱，透過替換 Param{n} 得出
                            if (paramList.HasItem() is false)
                            {
                                return MyResult<byte[]>.Failure("沒有對應的 Params 可以參照");
                            }

                            // Exists returns null when no settings list is given, and the "is
                            // true" test below treats that null like false, so the default is
                            // used.
                            var hasNewValue = paramsValueSettingList?.Exists(x => x.logicalType == myResultLogicalType.ReturnValue && x.specificMatchNumber == accumulateTable[myResultLogicalType.ReturnValue]);
                            // GetSpecificByte fails for a missing or non-numeric parameter, and
                            // its message is passed through unchanged.
                            var myResult = GetSpecificByte(epathValue[i + 1], paramList);
                            if (!myResult.Result)
                            {
                                return MyResult<byte[]>.Failure(myResult.ErrorMessage);
                            }
                            var currentValue = (uint)0;
                            if (hasNewValue is true)
                            {
                                var result = paramsValueSettingList.FirstOrDefault(x => x.logicalType == myResultLogicalType.ReturnValue && x.specificMatchNumber == accumulateTable[myResultLogicalType.ReturnValue]);
                                // The decimal newValue is checked against the uint bounds before
                                // it is cast. For example, with a range of 1..10 a value of 12
                                // fails and 5 is written.
                                if (result.newValue <= myResult.ReturnValue.max && result.newValue >= myResult.ReturnValue.min)
                                {
                                    currentValue = (uint)result.newValue;
                                }
                                else
                                {
                                    return MyResult<byte[]>.Failure($"logicalType: {result.logicalType}, specificMatchNumber: {result.specificMatchNumber}, newValue: {result.newValue} \n範圍不符合上下限({myResult.ReturnValue.min} - {myResult.ReturnValue.max})");
                                }
                            }
                            else
                            {
                                // With no matching setting, the parameter default is written
                                // without a range check.
                                currentValue = myResult.ReturnValue.pirDefaultValue;
                            }
                            // X2 gives two uppercase hex digits for values up to 0xFF. A larger
                            // value such as 0x1F4 formats as "1F4" and fails the length check.
                            var replaceValue = currentValue.ToString("X2");
                            if (replaceValue.Count() != 2) { return MyResult<byte[]>.Failure("Format incorrect!"); }
                            resultCollection.Append(replaceValue);
                        }
                        else
                        {
                            // A literal byte is copied, and the i += 1 below skips past it.
                            resultCollection.Append(epathValue[i + 1]);
                        }
                        i += 1;
                    }
                    else if (logicValueByteSize == 2)
                    {
                        var myResultParam = IsContainsParam(epathValue[i + 2]);
                        var myResultProxyParam = IsContainsProxyParam(epathValue[i + 2]);
                        if (myResultParam.Result || myResultProxyParam.Result)
                        {
                            // The pad token is kept in front of the substituted value.
                            resultCollection.Append(epathValue[i + 1]);
                            // 實際設備通訊物件 Tag 名稱，透過替換 Param{n} 得出
                            if (paramList.HasItem() is false)
                            {
                                return MyResult<byte[]>.Failure("沒有對應的 Params 可以參照");
                            }

                            var hasNewValue = paramsValueSettingList?.Exists(x => x.logicalType == myResultLogicalType.ReturnValue && x.specificMatchNumber == accumulateTable[myResultLogicalType.ReturnValue]);
                            var myResult = GetSpecificByte(epathValue[i + 2], paramList);
                            if (!myResult.Result)
                            {
                                return MyResult<byte[]>.Failure(myResult.ErrorMessage);
                            }
                            var currentValue = (uint)0;
                            if (hasNewValue is true)
                            {
                                var result = paramsValueSettingList.FirstOrDefault(x => x.logicalType == myResultLogicalType.ReturnValue && x.specificMatchNumber == accumulateTable[myResultLogicalType.ReturnValue]);
                                if (result.newValue <= myResult.ReturnValue.max && result.newValue >= myResult.ReturnValue.min)
                                {
                                    currentValue = (uint)result.newValue;
                                }
                                else
                                {
                                    return MyResult<byte[]>.Failure($"logicalType: {result.logicalType}, specificMatchNumber: {result.specificMatchNumber}, newValue: {result.newValue} \n範圍不符合上下限({myResult.ReturnValue.min} - {myResult.ReturnValue.max})");
                                }
                            }
                            else
                            {
                                currentValue = myResult.ReturnValue.pirDefaultValue;
                            }
                            // X4 gives exactly four hex digits for values up to 0xFFFF, and larger
                            // values fail. ByteSwap then reverses the pair order, as the note
                            // below says, so the low byte comes first.
                            var replaceValue = currentValue.ToString("X4");
                            if (replaceValue.Count() != 4) { return MyResult<byte[]>.Failure("Format incorrect!"); }
                            // 放的時候反轉(EIP)
                            resultCollection.Append(replaceValue.ByteSwap());
                            // Consumes the pad token and the single Param token.
                            i += 2;
                        }
                        else
                        {
                            // A literal two-byte segment copies the pad, low and high bytes and
                            // consumes all three tokens.
                            resultCollection.Append(epathValue[i + 1]);
                            resultCollection.Append(epathValue[i + 2]);
                            resultCollection.Append(epathValue[i + 3]);
                            i += 3;
                        }
                    }
                    else
                    {
                        var myResultParam = IsContainsParam(epathValue[i + 2]);
                        var myResultProxyParam = IsContainsProxyParam(epathValue[i + 2]);
                        if (myResultParam.Result || myResultProxyParam.Result)
                        {
                            resultCollection.Append(epathValue[i + 1]);
                            // 實際設備通訊物件 Tag 名稱，透過替換 Param{n} 得出
                            if (paramList.HasItem() is false)
                            {
                                return MyResult<byte[]>.Failure("沒有對應的 Params 可以參照");
                            }

                            var hasNewValue = paramsValueSettingList?.Exists(x => x.logicalType == myResultLogicalType.ReturnValue && x.specificMatchNumber == accumulateTable[myResultLogicalType.ReturnValue]);
                            var myResult = GetSpecificByte(epathValue[i + 2], paramList);
                            if (!myResult.Result)
                            {
                                return MyResult<byte[]>.Failure(myResult.ErrorMessage);
                            }
                            var currentValue = (uint)0;
                            if (hasNewValue is true)
                            {
                                var result = paramsValueSettingList.FirstOrDefault(x => x.logicalType == myResultLogicalType.ReturnValue && x.specificMatchNumber == accumulateTable[myResultLogicalType.ReturnValue]);
                                if (result.newValue <= myResult.ReturnValue.max && result.newValue >= myResult.ReturnValue.min)
                                {
                                    currentValue = (uint)result.newValue;
                                }
                                else
                                {
                                    return MyResult<byte[]>.Failure($"logicalType: {result.logicalType}, specificMatchNumber: {result.specificMatchNumber}, newValue: {result.newValue} \n範圍不符合上下限({myResult.ReturnValue.min} - {myResult.ReturnValue.max})");
                                }
                            }
                            else
                            {
                                currentValue = myResult.ReturnValue.pirDefaultValue;
                            }
                            // Eight hex digits hold any uint, so this length check always passes.
                            // The value is then byte-reversed through ReverseBytes, as the note
                            // below says.
                            var replaceValue = currentValue.ToString("X8");
                            if (replaceValue.Count() != 8) { return MyResult<byte[]>.Failure("Format incorrect!"); }
                            // 放的時候反轉(EIP)
                            var replaceValueReverseTemp = uint.Parse(replaceValue, NumberStyles.HexNumber).ReverseBytes().ToString("X8").ToUpperInvariant();
                            resultCollection.Append(replaceValueReverseTemp);
                            // Consumes the pad and the Param token, while a literal four-byte
                            // segment in the else branch consumes five tokens.
                            i += 2;
                        }
                        else
                        {
                            resultCollection.Append(epathValue[i + 1]);
                            resultCollection.Append(epathValue[i + 2]);
                            resultCollection.Append(epathValue[i + 3]);
                            resultCollection.Append(epathValue[i + 4]);
                            resultCollection.Append(epathValue[i + 5]);
                            i += 5;
                        }
                    }
                }
                else
                {
                    // Tokens that are not logical segments are copied unchanged.
                    resultCollection.Append(item);
                }
            }
            // The result holds the characters of the hex text, not packed binary. "2004" becomes
            // four bytes for '2', '0', '0' and '4' under an ASCII-compatible Encoding.Default.
            return MyResult<byte[]>.OK(Encoding.Default.GetBytes(resultCollection.ToString()));
        }

        /// <summary>
        /// Reads bit 24 of TriggerAndTransport, where 1 marks a listen-only connection. GetOwner
        /// reads bits 24..27 and also maps the value 1 to ListenOnly.
        /// </summary>
        public static bool IsConnectionListenOnly(IConnectionNBase connection) => connection.TriggerAndTransport.GetBitRangeValue(24, 24) == 1;

        /// <summary>
        /// Follows the size and format cases of GetQuantity. The quantity is editable (false) only
        /// when the size comes from a Param, or when there is no size field and the format is a
        /// Param or an Assem. Hex formats, fixed sizes and unrecognised values are read-only.
        /// </summary>
        public static bool IsQuantityReadOnly(ConnectionManager_ConnectionN_Size sizeField, object size, ConnectionManager_ConnectionN_Format formatField, object format)
        {
            switch (sizeField)
            {
                case ConnectionManager_ConnectionN_Size.None:
                    {
                        switch (formatField)
                        {
                            case ConnectionManager_ConnectionN_Format.Hex:
                                return true;
                            case ConnectionManager_ConnectionN_Format.Param:
                            case ConnectionManager_ConnectionN_Format.Assem:
                                return false;
                            default:
                                return true;
                        }
                    }
                case ConnectionManager_ConnectionN_Size.Param:
                    return false;
                case ConnectionManager_ConnectionN_Size.Fixed:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// A connection counts as a tag connection when IsEpathSymbolAnsi accepts its path.
        /// </summary>
        public static bool IsTagConnection(IConnectionNBase connection) => connection.Path.IsEpathSymbolAnsi();

        /// <summary>
        /// Parameter backup is offered only when the vendor code and product type match the values
        /// checked below and the product code is in SupportParameterBackup.
        /// </summary>
        public static bool IsSupportParameterBackup(IEdsInfo edsInfo)
        {
            if (edsInfo.Device.VendCode != 0x031F)
            {
                return false;
            }
            else if (edsInfo.Device.ProdType != 0x0C)
            {
                return false;
            }
            else if (SupportParameterBackup.Contains(edsInfo.Device.ProdCode))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps bits 0..15 of TriggerAndTransport to a connection class: 0x1, 0x2, 0x4 and 0x8 give
        /// Class0 to Class3. Any other value, including 0 or several set bits such as 0x3, falls
        /// back to Class1.
        /// </summary>
        public static int GetClasses(IConnectionNBase connection)
        {
            int transportType = connection.TriggerAndTransport.GetBitRangeValue(0, 15);
            switch (transportType)
            {
                case 0x1:
                    {
                        return (int)ConnectionClassType.Class0;
                    }
                case 0x2:
                    {
                        return (int)ConnectionClassType.Class1;
                    }
                case 0x4:
                    {
                        return (int)ConnectionClassType.Class2;
                    }
                case 0x8:
                    {
                        return (int)ConnectionClassType.Class3;
                    }
                default:
                    {
                        return (int)ConnectionClassType.Class1;
                    }
            }
        }

        /// <summary>
        /// Returns bit 31 of TriggerAndTransport as 0 or 1.
        /// </summary>
        public static int GetDirection(IConnectionNBase connection) => connection.TriggerAndTransport.GetBitRangeValue(31, 31);

        /// <summary>
        /// MaxCIPConnections takes precedence over MaxIOConnections, and with neither set the
        /// result is 0. Capacity itself is read without a null check, so the EDS must carry a
        /// capacity section.
        /// </summary>
        public static int GetMaxConnection(IEdsInfo edsInfo)
        {
            if (edsInfo.Capacity.MaxCIPConnections.HasValue)
            {
                return edsInfo.Capacity.MaxCIPConnections.Value;
            }
            else if (edsInfo.Capacity.MaxIOConnections.HasValue)
            {
                return edsInfo.Capacity.MaxIOConnections.Value;
            }
            return 0;
        }

        /// <summary>
        /// Maps bits 24..27 of TriggerAndTransport to an owner code: 1 is listen-only, 2 is
        /// non-original owner, and 4 or 8 is exclusive owner. Zero or combined bits such as 0x5
        /// fall back to listen-only.
        /// </summary>
        public static ushort GetOwner(IConnectionNBase connection)
        {
            ushort result = 0;
            switch (connection.TriggerAndTransport.GetBitRangeValue(24, 27))
            {
                case 0x1:
                    result = (ushort)ProjectFile.V0008.Owner.ListenOnly;
                    break;
                case 0x2:
                    result = (ushort)ProjectFile.V0008.Owner.TheNonOriginalOwner;
                    break;
                case 0x4:
                    result = (ushort)ProjectFile.V0008.Owner.ExclusiveOwner;
                    break;
                case 0x8:
                    result = (ushort)ProjectFile.V0008.Owner.ExclusiveOwner;
                    break;
                default:
                    result = (ushort)ProjectFile.V0008.Owner.ListenOnly;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Works out a connection's data size from its size and format fields. A Param size or
        /// Param format uses the parameter's default through GetParamDefaultValue and hands the
        /// parameter back in paramN. A fixed size converts the size object. An Assem format uses
        /// its declared size, or else the summed member bits divided by 8. Hex formats and
        /// unrecognised fields give 0 and leave paramN null.
        /// </summary>
        public static decimal GetQuantity(ConnectionManager_ConnectionN_Size sizeField, object size, ConnectionManager_ConnectionN_Format formatField, object format, out IParamN paramN)
        {
            paramN = null;
            decimal result = 0;
            switch (sizeField)
            {
                case ConnectionManager_ConnectionN_Size.None:
                    {
                        switch (formatField)
                        {
                            case ConnectionManager_ConnectionN_Format.Hex:
                                result = 0;
                                break;
                            case ConnectionManager_ConnectionN_Format.Param:
                                // Here format must be an IParamN, otherwise the cast throws
                                // InvalidCastException.
                                paramN = (IParamN)format;
                                result = GetParamDefaultValue(paramN);
                                break;
                            case ConnectionManager_ConnectionN_Format.Assem:
                                IAssemNBase assem = (IAssemNBase)format;
                                var assemSize = assem.Size;
                                decimal assemMemberSize = 0;
                                // Member bits are summed: an explicit Size counts as bits, and a
                                // Param reference counts DataSize bytes times 8. For example, a
                                // 16-bit member and a 4-byte Param give 16 + 32 = 48 bits, which
                                // is 6.
                                foreach (var member in assem.MemberList)
                                {
                                    // Bit-length優先，若沒有則使用Param決定
                                    if (member.Size.HasValue)
                                    {
                                        if (member.Size.HasValue)
                                        {
                                            assemMemberSize += Convert.ToDecimal((uint)member.Size.Value);
                                            continue;
                                        }
                                    }
                                    if (member.ReferenceField == Assembly_Assem_MemberReference.Param)
                                    {
                                        var param = member.Reference as IParamN;
                                        assemMemberSize += param.DataSize * 8;
                                    }
                                }
                                // The assembly's declared Size wins, and the summed members are
                                // only a fallback.
                                if (assemSize.HasValue)
                                {
                                    result = assemSize.Value;
                                }
                                else
                                {
                                    // Decimal division keeps fractions, so 12 member bits give 1.5
                                    // instead of being rounded.
                                    result = assemMemberSize / 8;
                                }
                                break;
                        }
                        break;
                    }
                case ConnectionManager_ConnectionN_Size.Param:
                    paramN = (IParamN)size;
                    result = GetParamDefaultValue(paramN);
                    break;
                case ConnectionManager_ConnectionN_Size.Fixed:
                    // Convert.ToDecimal accepts any convertible size object, so an integer 32
                    // gives 32.
                    result = Convert.ToDecimal(size);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Output rows read the O-&gt;T run/idle field from bits 8..10 of ConnectionParameters.
        /// Every other row type reads the T-&gt;O field from bits 12..14.
        /// </summary>
        public static int GetRunIdle(ProjectFile.V0008.DataExchangeInfoRowTypeOptions rowType, IConnectionNBase connection)
        {
            if (rowType == ProjectFile.V0008.DataExchangeInfoRowTypeOptions.Output)
            {
                return connection.ConnectionParameters.GetBitRangeValue(8, 10); // O2T
            }
            else
            {
                return connection.ConnectionParameters.GetBitRangeValue(12, 14); // T2O
            }
        }

        /// <summary>
        /// Decodes bits 21..22 of ConnectionParameters: 1 allows multicast only, 2 allows
        /// point-to-point only, and 3 or 0 allow both. When both are allowed, multicast is listed
        /// first.
        /// </summary>
        public static IList<ProjectFile.V0008.Multicast> GetSupportMulticast(IConnectionNBase connection)
        {
            var result = new List<ProjectFile.V0008.Multicast>();
            switch (connection.ConnectionParameters.GetBitRangeValue(21, 22))
            {
                case 0x1:
                    result.Add(ProjectFile.V0008.Multicast.MulticastOnly);
                    break;
                case 0x2:
                    result.Add(ProjectFile.V0008.Multicast.PointToPointOnly);
                    break;
                case 0x3:
                    result.Add(ProjectFile.V0008.Multicast.MulticastOnly);
                    result.Add(ProjectFile.V0008.Multicast.PointToPointOnly);
                    break;
                default:
                    result.Add(ProjectFile.V0008.Multicast.MulticastOnly);
                    result.Add(ProjectFile.V0008.Multicast.PointToPointOnly);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Bits 16, 17 and 18 of TriggerAndTransport each add one trigger mode independently, so
        /// the list holds zero to three entries.
        /// </summary>
        public static IList<ProjectFile.V0008.TriggerMode> GetSupportTrigger(IConnectionNBase connection)
        {
            var result = new List<ProjectFile.V0008.TriggerMode>();
            if (connection.TriggerAndTransport.GetBitRangeValue(16, 16) == 1)
            {
                result.Add(ProjectFile.V0008.TriggerMode.CyclicTransfer);
            }
            if (connection.TriggerAndTransport.GetBitRangeValue(17, 17) == 1)
            {
                result.Add(ProjectFile.V0008.TriggerMode.ChangeBaseTheDataTransmission);
            }
            if (connection.TriggerAndTransport.GetBitRangeValue(18, 18) == 1)
            {
                result.Add(ProjectFile.V0008.TriggerMode.StateChange);
            }
            return result;
        }

        /// <summary>
        /// Converts a trigger mode to its download code 0, 1 or 2. A mode not listed here yields 0,
        /// the same code as CyclicTransfer.
        /// </summary>
        public static ushort GetTriggerModeDownloadValue(ProjectFile.V0008.TriggerMode triggerMode)
        {
            ushort result = 0;
            switch (triggerMode)
            {
                case ProjectFile.V0008.TriggerMode.CyclicTransfer:
                    result = 0;
                    break;
                case ProjectFile.V0008.TriggerMode.ChangeBaseTheDataTransmission:
                    result = 1;
                    break;
                case ProjectFile.V0008.TriggerMode.StateChange:
                    result = 2;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Lists the EDS connections, dropping an entry only when all seven of its fields equal the
        /// fixed values tested below; a difference in any one field keeps it. With
        /// includeTagConnection false, connections with symbolic paths are also left out. A missing
        /// ConnectionManager gives an empty list.
        /// </summary>
        public static List<IConnectionN> GetAllConnection(IEdsInfo edsInfo, bool includeTagConnection = true)
        {
            var result = new List<IConnectionN>();
            if (edsInfo.ConnectionManager == null)
            {
                return result;
            }
            // 必須全部空白
            foreach (var temp in edsInfo.ConnectionManager.ConnectionList)
            {
                // The path must equal the exact string, spacing included, for the entry to be
                // dropped.
                if (!(temp.TriggerAndTransport == 0x0 && temp.ConnectionParameters == 0x110000 && temp.Path == "20 01 24 01" && temp.OtoTRPIField == ConnectionManager_ConnectionN_RPI.Fixed && temp.OtoTFormatField == ConnectionManager_ConnectionN_Format.Hex && temp.TtoORPIField == ConnectionManager_ConnectionN_RPI.Fixed && temp.TtoOFormatField == ConnectionManager_ConnectionN_Format.Hex))
                {
                    if (includeTagConnection)
                    {
                        result.Add(temp);
                    }
                    else
                    {
                        if (!IsTagConnection(temp))
                        {
                            result.Add(temp);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the Number of the first tag connection in EDS order, or null when there is none.
        /// </summary>
        public static uint? GetTagConnection(IEdsInfo edsInfo)
        {
            uint? result = null;
            foreach (var temp in GetAllConnection(edsInfo))
            {
                if (IsTagConnection(temp))
                {
                    result = temp.Number;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the same search as GetTagConnection but returns the connection itself, or null.
        /// </summary>
        public static IConnectionNBase GetTagConnectionBase(IEdsInfo edsInfo)
        {
            IConnectionNBase result = null;
            foreach (var temp in GetAllConnection(edsInfo))
            {
                if (IsTagConnection(temp))
                {
                    result = temp;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns 0 for any input.
        /// </summary>
        public static int GetPortNumber(IEdsInfo edsInfo)
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 for any input.
        /// </summary>
        public static int GetPortUsed(IConnectionNBase connection)
        {
            return 0;
        }

        /// <summary>
        /// GetParamDefaultValue uses this to decide whether a default converts straight to decimal.
        /// </summary>
        public static bool IsNumericDataType(DataType dataType)
        {
            return EdsConvert.IsNumericDataType(dataType);
        }

        /// <summary>
        /// Decodes a config value from bytes according to its data type, using BitConverter in the
        /// machine's byte order (little-endian on common hosts). Each case reads from offset 0, so
        /// extra bytes are ignored. For example, UINT with {0x34, 0x12} gives 4660. An array too
        /// short for the width, an empty array in the First cases, or an unlisted type throws; the
        /// error is logged at Info with the bytes and 0 is returned.
        /// </summary>
        public static decimal GetConfigValueByByteArray(DataType dataType, byte[] dataArray)
        {
            try
            {
                switch (dataType)
                {
                    // Types without a value size decode to 0 without reading the array.
                    case DataType.ABREV_STRUCT_OF:
                        // 沒有 valueSize
                        return 0;
                    case DataType.BOOL:
                    case DataType.BITS:
                    case DataType.WORD_BIT_STRING:
                    case DataType.BYTE_BIT_STRING:
                    case DataType.STRINGI:
                    case DataType.UDINT:
                    case DataType.PACKED_EPATH:
                        return BitConverter.ToUInt32(dataArray, 0);
                    case DataType.EPATH:
                        return BitConverter.ToUInt32(dataArray, 0);
                    case DataType.SINT:
                    case DataType.BYTE:
                        return dataArray.First();
                    case DataType.NET_TIME_EPOCH:
                        // 沒有 valueSize
                        return 0;
                    case DataType.USINT:
                    case DataType.BOOL_ARRAY:
                        return dataArray.First();
                    case DataType.I_SINT:
                    case DataType.BOOL_ARRAY_ARRAY:
                        // The byte is reinterpreted as signed, so 0xFF gives -1.
                        return Array.ConvertAll(dataArray, b => unchecked((sbyte)b)).First();
                    case DataType.INT:
                    case DataType.WORD:
                        return BitConverter.ToInt16(dataArray, 0);
                    case DataType.I_INT:
                    case DataType.WORD_ARRAY:
                        return BitConverter.ToInt32(dataArray, 0);
                    case DataType.DINT:
                    case DataType.DWORD:
                        return BitConverter.ToInt32(dataArray, 0);
                    case DataType.I_DINT:
                    case DataType.DWORD_ARRAY:
                        return BitConverter.ToInt32(dataArray, 0);
                    case DataType.SSINT:
                    case DataType.SYNCH_IS_USINT:
                        return dataArray.First();
                    case DataType.UINT:
                        return BitConverter.ToUInt16(dataArray, 0);
                    case DataType.UDINT_2:
                    case DataType.DWORD_ARRAY_2:
                        return BitConverter.ToUInt32(dataArray, 0);
                    case DataType.ULINT:
                    case DataType.DATE_AND_TIME:
                        return BitConverter.ToUInt64(dataArray, 0);
                    case DataType.REAL:
                    case DataType.T_REAL:
                        {
                            // The float is converted to decimal through its string form, and
                            // TryParse leaves 0 when parsing fails, for example for NaN.
                            decimal.TryParse(BitConverter.ToSingle(dataArray, 0).ToString(), out decimal result);
                            return result;
                        }
                    case DataType.LREAL:
                    case DataType.LWORD_BIT_STRING:
                        {
                            decimal.TryParse(BitConverter.ToDouble(dataArray, 0).ToString(), out decimal result);
                            return result;
                        }
                    case DataType.I_USINT:
                        return BitConverter.ToInt32(dataArray, 0);
                    case DataType.UINT_BCD:
                    case DataType.UINT_BCD_2:
                        return BitConverter.ToUInt16(dataArray, 0);
                    case DataType.UDINT_BCD:
                    case DataType.BOOL_ARRAY_16:
                        return BitConverter.ToUInt16(dataArray, 0);
                    case DataType.LUDINT_BCD:
                    case DataType.BOOL_ARRAY_32:
                        // 沒有 valueSize
                        return 0;
                    case DataType.I_UINT:
                        return BitConverter.ToUInt16(dataArray, 0);
                    case DataType.TIME:
                    case DataType.TIME_2:
                        return BitConverter.ToInt64(dataArray, 0);
                    case DataType.UTIME:
                    case DataType.UTIME_2:
                        return BitConverter.ToInt16(dataArray, 0);
                    case DataType.WORD_2:
                    case DataType.BYTE_ARRAY_2:
                        return dataArray.First();
                    case DataType.USINT_2:
                    case DataType.TRIPPOINT_SELECT:
                        return BitConverter.ToUInt16(dataArray, 0);
                    case DataType.UDINT_3:
                    case DataType.TYPE_SELECT:
                        return BitConverter.ToUInt32(dataArray, 0);
                    case DataType.ULINT_2:
                    case DataType.T_ULINT:
                        return BitConverter.ToUInt64(dataArray, 0);
                    case DataType.DINT_2:
                    case DataType.CURVE_NO:
                        return BitConverter.ToInt32(dataArray, 0);
                    default:
                        throw new ArgumentException();
                }
            }
            catch (Exception)
            {
                // The bytes are logged as decimal numbers, each followed by a space, so {1, 255}
                // logs "1 255 ".
                var dataTemp = string.Empty;
                foreach (var b in dataArray)
                {
                    dataTemp += b.ToString() + " ";
                }
                Common.Logger.Log.Write(Define.Enum.Level.Info, "Fail to convert data type: " + dataType.ToString() + " value: " + dataTemp);
                return 0;
            }
        }

        /// <summary>
        /// Encodes a decimal as config bytes for the data type, using BitConverter in machine byte
        /// order. For example, UINT 4660 gives {0x34, 0x12}. Convert.To* rounds fractions to the
        /// nearest integer with halves going to the even one, so BYTE 2.5 gives 2. An out-of-range
        /// value such as UINT 70000 overflows; that, or an unlisted type, is logged and yields an
        /// empty array. Types without a value size also return empty arrays.
        /// </summary>
        public static byte[] GetConfigDataByDataType(DataType dataType, decimal value)
        {
            try
            {
                switch (dataType)
                {
                    case DataType.ABREV_STRUCT_OF:
                        // 沒有 valueSize
                        return new byte[]
                        {
                        };

                    case DataType.BOOL:
                    case DataType.BITS:
                    case DataType.WORD_BIT_STRING:
                    case DataType.BYTE_BIT_STRING:
                    case DataType.STRINGI:
                    case DataType.UDINT:
                    case DataType.PACKED_EPATH:
                        return BitConverter.GetBytes(Convert.ToUInt32(value));
                    case DataType.EPATH:
                        return BitConverter.GetBytes(Convert.ToUInt32(value));
                    case DataType.SINT:
                    case DataType.BYTE:
                        {
                            var result = Convert.ToByte(value);
                            return new byte[]
                            {
                                    result
                            };
                        }
                    case DataType.NET_TIME_EPOCH:
                        // 沒有 valueSize
                        return new byte[]
                        {
                        };
                    case DataType.USINT:
                    case DataType.BOOL_ARRAY:
                        {
                            var result = Convert.ToByte(value);
                            return new byte[]
                            {
                                    result
                            };
                        }
                    case DataType.I_SINT:
                    case DataType.BOOL_ARRAY_ARRAY:
                        // The value is converted to sbyte and then reinterpreted as a byte, so -1
                        // becomes 0xFF.
                        return new byte[] { unchecked((byte)Convert.ToSByte(value)) };
                    case DataType.INT:
                    case DataType.WORD:
                        return BitConverter.GetBytes(Convert.ToInt16(value));
                    case DataType.I_INT:
                    case DataType.WORD_ARRAY:
                        return BitConverter.GetBytes(Convert.ToInt32(value));
                    case DataType.DINT:
                    case DataType.DWORD:
                        return BitConverter.GetBytes(Convert.ToInt32(value));
                    case DataType.I_DINT:
                    case DataType.DWORD_ARRAY:
                        return BitConverter.GetBytes(Convert.ToInt32(value));
                    case DataType.SSINT:
                    case DataType.SYNCH_IS_USINT:
                        {
                            var result = Convert.ToByte(value);
                            return new byte[]
                            {
                                    result
                            };
                        }
                    case DataType.UINT:
                        return BitConverter.GetBytes(Convert.ToUInt16(value));
                    case DataType.UDINT_2:
                    case DataType.DWORD_ARRAY_2:
                        return BitConverter.GetBytes(Convert.ToUInt32(value));
                    case DataType.ULINT:
                    case DataType.DATE_AND_TIME:
                        return BitConverter.GetBytes(Convert.ToUInt64(value));
                    case DataType.REAL:
                    case DataType.T_REAL:
                        // The float cast cannot overflow, since every decimal fits the float
                        // range, but precision drops to single.
                        return BitConverter.GetBytes((float)value);
                    case DataType.LREAL:
                    case DataType.LWORD_BIT_STRING:
                        return BitConverter.GetBytes(Convert.ToDouble(value));
                    case DataType.I_USINT:
                        return BitConverter.GetBytes(Convert.ToInt32(value));
                    case DataType.UINT_BCD:
                    case DataType.UINT_BCD_2:
                        return BitConverter.GetBytes(Convert.ToUInt16(value));
                    case DataType.UDINT_BCD:
                    case DataType.BOOL_ARRAY_16:
                        return BitConverter.GetBytes(Convert.ToUInt16(value));
                    case DataType.LUDINT_BCD:
                    case DataType.BOOL_ARRAY_32:
                        // 沒有 valueSize
                        return new byte[]
                        {
                        };
                    case DataType.I_UINT:
                        return BitConverter.GetBytes(Convert.ToUInt16(value));
                    case DataType.TIME:
                    case DataType.TIME_2:
                        return BitConverter.GetBytes(Convert.ToInt64(value));
                    case DataType.UTIME:
                    case DataType.UTIME_2:
                        return BitConverter.GetBytes(Convert.ToInt16(value));
                    case DataType.WORD_2:
                    case DataType.BYTE_ARRAY_2:
                        {
                            var result = Convert.ToByte(value);
                            return new byte[]
                            {
                                    result
                            };
                        }
                    case DataType.USINT_2:
                    case DataType.TRIPPOINT_SELECT:
                        return BitConverter.GetBytes(Convert.ToUInt16(value));
                    case DataType.UDINT_3:
                    case DataType.TYPE_SELECT:
                        return BitConverter.GetBytes(Convert.ToUInt32(value));
                    case DataType.ULINT_2:
                    case DataType.T_ULINT:
                        return BitConverter.GetBytes(Convert.ToUInt64(value));
                    case DataType.DINT_2:
                    case DataType.CURVE_NO:
                        return BitConverter.GetBytes(Convert.ToInt32(value));
                    default:
                        throw new ArgumentException();
                }
            }
            catch
            {
                Common.Logger.Log.Write(Define.Enum.Level.Info, "Fail to convert data type: " + dataType.ToString() + " value: " + value.ToString());
                return new byte[]
                {
                };
            }
        }

        #region 操作民俗檔案

        /// <summary>
        /// The members in this region forward to EdsDbOperator or work on the cache of parsed files
        /// keyed by path, with no logic beyond that.
        /// </summary>
        internal static MyResult<int> GetEdsDeviceIdByEdsDevice(IEdsDevice edsDevice) => EdsDbOperator.GetEdsDeviceIdByEdsDevice(edsDevice);

        internal static MyResult<int> GetEdsDeviceIdByEdsUnique(Common.Interface.DescriptionFile.IEds edsDeviceInDdf) => EdsDbOperator.GetEdsDeviceIdByEdsUnique(edsDeviceInDdf);

        internal static int GetEdsDeviceIdByIdentity(ushort vendCode, ushort prodType, ushort prodCode, byte majRev) => EdsDbOperator.GetEdsDeviceIdByIdentity(vendCode, prodType, prodCode, majRev);

        internal static int GetEdsDeviceIdByIdentity(ushort vendCode, ushort prodType, ushort prodCode, byte majRev, byte minRev) => EdsDbOperator.GetEdsDeviceIdByIdentity(vendCode, prodType, prodCode, majRev, minRev);

        internal static string GetEdsFileFullPath(int edsDeviceId) => EdsDbOperator.GetEdsFilePath(edsDeviceId);

        internal static string GetDeviceName(int edsDeviceId) => EdsDbOperator.GetEdsProductName(edsDeviceId);

        internal static string GetDeviceDescription(int edsDeviceId) => EdsDbOperator.GetDeviceDescription(edsDeviceId);

        internal static System.Drawing.Image GetProductIcon(int edsDeviceId) => EdsDbOperator.GetProductIcon(edsDeviceId);

        internal static List<EipNetworkViewProductInfo> GetEipProductList() => EdsDbOperator.GetEipProductList();

        /// <summary>
        /// Throws KeyNotFoundException when the path was never added, so check ExistsCache first.
        /// </summary>
        internal static IEdsInfo GetInfoFromCache(string edsFilePath) => _cacheEdsInfoMap[edsFilePath];

        internal static bool ExistsCache(string edsFilePath) => _cacheEdsInfoMap.ContainsKey(edsFilePath);

        internal static void ClearCache() => _cacheEdsInfoMap.Clear();

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the path is already cached. ClearCache
        /// empties the whole map.
        /// </summary>
        internal static void AddCache(string edsFilePath, IEdsInfo edsInfo) => _cacheEdsInfoMap.Add(edsFilePath, edsInfo);

        internal static void RemoveEdsRow(int edsDeviceID) => EdsDbOperator.RemoveRow(edsDeviceID);

        internal static void ResetAll() => EdsDbOperator.ResetAll();

        /// <summary>
        /// Matches a token that begins with Param and digits, with an optional leading bracket, so
        /// "Param12" or "[Param12]" gives 12. "ProxyParam3" does not match because the pattern is
        /// anchored at the start. The failure result carries an empty message.
        /// </summary>
        private static MyResult<uint> IsContainsParam(string value)
        {
            var match = Regex.Match(value, @"^\[?Param([\d]+)\]?");
            if (match.Success && match.Groups.Count == 2)
            {
                return MyResult<uint>.OK(uint.Parse(match.Groups[1].Value));
            }
            return MyResult<uint>.Failure(string.Empty);
        }

        /// <summary>
        /// Makes the same check for ProxyParam tokens, so "[ProxyParam5]" gives 5.
        /// </summary>
        private static MyResult<uint> IsContainsProxyParam(string value)
        {
            var match = Regex.Match(value, @"^\[?ProxyParam([\d]+)\]?");
            if (match.Success && match.Groups.Count == 2)
            {
                return MyResult<uint>.OK(uint.Parse(match.Groups[1].Value));
            }
            return MyResult<uint>.Failure(string.Empty);
        }

        /// <summary>
        /// Turns one value token into (default, min, max). A Param token looks up a ParamN with
        /// that Number, a ProxyParam token looks up a ProxyParamN, and any other token is parsed as
        /// hex with all three values equal. A lookup fails when the parameter is missing or not
        /// numeric. Convert.ToUInt32 throws on negative or too-large values, and that exception is
        /// not caught here.
        /// </summary>
        private static MyResult<(uint pirDefaultValue, uint min, uint max)> GetSpecificByte(string specificvalue, List<IParamNBase> paramList)
        {
            var myResultParam = IsContainsParam(specificvalue);
            var myResultProxyParam = IsContainsProxyParam(specificvalue);
            // Param 和 ProxyParam 挑一個有效解析的
            if (myResultParam.Result)
            {
                // The type check keeps Param1 from resolving to ProxyParam1 when both carry the
                // same number.
                var param = paramList.FirstOrDefault(x => x is ParamN && x.Number == myResultParam.ReturnValue);
                if (param is null) { return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure($"Can't find Param{myResultParam.ReturnValue}"); }
                if (!param.DataType.IsNumericDataType()) { return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure($"Can't convert data type: {param.DataType}"); }
                return MyResult<(uint pirDefaultValue, uint min, uint max)>.OK((Convert.ToUInt32(param.DefaultValue), Convert.ToUInt32(param.MinimumValue), Convert.ToUInt32(param.MaximumValue)));
            }
            else if (myResultProxyParam.Result)
            {
                var proxyParam = paramList.FirstOrDefault(x => x is ProxyParamN && x.Number == myResultProxyParam.ReturnValue);
                if (proxyParam is null) { return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure($"Can't find ProxyParam{myResultProxyParam.ReturnValue}"); }
                if (!proxyParam.DataType.IsNumericDataType()) { return MyResult<(uint pirDefaultValue, uint min, uint max)>.Failure($"Can't convert data type: {proxyParam.DataType}"); }
                return MyResult<(uint pirDefaultValue, uint min, uint max)>.OK((Convert.ToUInt32(proxyParam.DefaultValue), Convert.ToUInt32(proxyParam.MinimumValue), Convert.ToUInt32(proxyParam.MaximumValue)));
            }
            else
            {
                // A hex token such as "1F" gives 31 for the default, min and max.
                var currentValue = Convert.ToUInt32(specificvalue, 16);
                return MyResult<(uint pirDefaultValue, uint min, uint max)>.OK((currentValue, currentValue, currentValue));
            }
        }

        /// <summary>
        /// Product codes that IsSupportParameterBackup checks once the vendor code and product type
        /// match.
        /// </summary>
        private static readonly List<ushort> SupportParameterBackup = new List<ushort>()
        {
            // :“DH20A-310”、DH20A-610-2C”、“DH20A-710-2C”、DH20A-710-3C”
            516, 17156, 17696, 17700
        };
        /// <summary>
        /// Parsed EDS info keyed by file path. The field is static, so every caller shares it until
        /// ClearCache.
        /// </summary>
        private static Dictionary<string, IEdsInfo> _cacheEdsInfoMap = new Dictionary<string, IEdsInfo>();
        #endregion
    }
}
