/*
 * Turns mapping and user-define data for one mode into exchange items and device statuses, checks
 * parameter records, and loads a description file into an XML tree. The two list builders find the
 * mode's ID lists in the mapping data and look up each ID in the user-define input or output
 * definitions, parsing string fields into numbers. The check methods report problems as MyResult
 * failures, but a bad number inside a check can still throw. GetXElement reads the file, strips an
 * embedded count, Base64-decodes the rest and returns null if any step fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.DescriptionFile.Structure.DDF.UserDefine.Mapping;
using SolsaVel.DescriptionFile.Structure.DDF.UserDefine.XML;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        #region Private Field

        private static readonly string TAG_PRODUCT = "Product";
        private static readonly string TAG_PARAMETER = "Parameter";
        private static readonly string TAG_USERDEFINE = "UserDefine";

        /// <summary>
        /// Static, so one cache is shared by every caller of the class in the process rather than
        /// held per parse.
        /// </summary>
        private static Dictionary<string, Image> _imageCache = new();

        /// <summary>
        /// Static flag shared by all callers of the class, not kept per parse.
        /// </summary>
        private static bool _isLegacyDdf = false;

        private static bool _isForAmbd = false;
        #endregion

        /// <summary>
        /// Returns an empty list when the mode is missing from the user-define modes, has no
        /// mapping entry, or has a null ID list for the chosen direction. IDs are resolved in list
        /// order, and the first ID with no definition ends the loop: the items built so far are
        /// returned. For example, with IDs [3, 7, 9] and no definition for 7, only item 3 comes
        /// back.
        /// </summary>
        private static List<INormalExchangeItem> GetNormalExchangeList(
           long modeId,
           DeviceRangeInOut deviceRangeInOut,
           Mapping mappingData,
           UserDefineRelated relatedData)
        {
            var result = new List<INormalExchangeItem>();
            // Used only as a gate: the mode must exist in the user-define data even though nothing
            // else is read from it.
            var userDefineMode = relatedData.ModeList.FirstOrDefault(x => x.ItemId == modeId);

            if (userDefineMode == null)
                return result;

            var normalMapping = mappingData.NormalExchangeList.FirstOrDefault(x => x.ModeId == modeId);

            if (normalMapping == null)
                return result;

            List<uint> normalExchangeList = null;

            // Any value other than Input selects the output list.
            if (deviceRangeInOut == DeviceRangeInOut.Input)
                normalExchangeList = normalMapping.NormalExchangeInput;
            else
                normalExchangeList = normalMapping.NormalExchangeOutput;

            if (normalExchangeList == null)
                return result;

            foreach (uint id in normalExchangeList)
            {
                NormalExchangeItem normalExchangeRow;
                string dataUnit;
                string wordBegin;
                string length;

                if (deviceRangeInOut == DeviceRangeInOut.Input)
                {
                    var tempDefine = relatedData.NormalExchangeInputList.FirstOrDefault(x => x.ItemId == id);
                    if (tempDefine == null)
                        return result;

                    normalExchangeRow = new ()
                    {
                        ItemId = tempDefine.ItemId,
                        NameENG = tempDefine.Name,
                        NameCHS = tempDefine.NameCHS,
                        NameCHT = tempDefine.NameCHT
                    };
                    dataUnit = tempDefine.DataUnit;
                    wordBegin = tempDefine.WordBegin;
                    length = tempDefine.Length;
                }
                else
                {
                    var tempDefine = relatedData.NormalExchangeOutputList.FirstOrDefault(x => x.ItemId == id);

                    if (tempDefine == null)
                        return result;

                    normalExchangeRow = new()
                    {
                        ItemId = tempDefine.ItemId,
                        NameENG = tempDefine.Name,
                        NameCHS = tempDefine.NameCHS,
                        NameCHT = tempDefine.NameCHT
                    };
                    dataUnit = tempDefine.DataUnit;
                    wordBegin = tempDefine.WordBegin;
                    length = tempDefine.Length;
                }

                // Codes "0", "1" and "2" map to Bit, Byte and Word. Any other text, including
                // empty, throws and aborts the whole list rather than skipping the item.
                if (dataUnit.Equals("0"))
                    normalExchangeRow.DataUnit = DataUnit.Bit;
                else if (dataUnit.Equals("1"))
                    normalExchangeRow.DataUnit = DataUnit.Byte;
                else if (dataUnit.Equals("2"))
                    normalExchangeRow.DataUnit = DataUnit.Word;
                else
                    throw new NotImplementedException("Not support DataUnit");

                // Blank or non-numeric text leaves WordBegin at its default. For example, "12"
                // gives 12 and "abc" sets nothing.
                if (wordBegin != string.Empty)
                {
                    if (long.TryParse(wordBegin, out long num))
                        normalExchangeRow.WordBegin = num;
                }

                if (length != string.Empty)
                {
                    if (long.TryParse(length, out long num))
                        normalExchangeRow.Length = num;
                }

                result.Add(normalExchangeRow);
            }

            return result;
        }

        /// <summary>
        /// Builds one DeviceStatus per mapping row of the mode. Each row's input-exchange ID is
        /// resolved against the input definitions only. The item also carries BitBegin, and the
        /// row's own ItemId becomes the port index. Returns an empty list when the mode has no
        /// rows.
        /// </summary>
        private static List<IDeviceStatus> GetDeviceStatusList(long modeId, Mapping mappingData, UserDefineRelated relatedData)
        {
            var result = new List<IDeviceStatus>();

            var deviceStatusList = mappingData.DeviceStatusList.Where(x => x.ModeId == modeId);

            if (!deviceStatusList.Any())
                return result;

            foreach (var mappingRow in deviceStatusList)
            {
                var temp = relatedData.NormalExchangeInputList.FirstOrDefault(x => x.ItemId == mappingRow.NormalExchangedInputId);
                // A failed TryParse sets the out value to 0, so blank or bad fields become 0
                // instead of leaving the item out.
                long.TryParse(temp.BitBegin, out long num);
                long.TryParse(temp.WordBegin, out long num2);
                long.TryParse(temp.Length, out long num3);

                // Here the unit goes through the keyword-lookup extension, not the "0"/"1"/"2"
                // mapping used for normal exchange lists.
                var dataUnit = temp.DataUnit.GetEnumValueFromPrimaryKeyword<DataUnit>();

                var tempStatusRow = new NormalExchangeItem()
                {
                    ItemId = temp.ItemId,
                    DataUnit = dataUnit,
                    BitBegin = num,
                    WordBegin = num2,
                    Length = num3,
                    NameENG = temp.Name,
                    NameCHS = temp.NameCHS,
                    NameCHT = temp.NameCHT
                };

                var tempDeviceStatusRow = new DeviceStatus()
                {
                    PortIndex = (uint)mappingRow.ItemId,
                    NormalExchangeItem = tempStatusRow
                };

                result.Add(tempDeviceStatusRow);
            }

            return result;
        }
        /// <summary>
        /// Splits the parameter text into numbers and adds a tag for each one missing from the
        /// known parameters, gathering them into a single failure. For example, missing 5 and 12
        /// gives "[Param-5] [Param-12] could not be found." Each missing entry in the split list
        /// adds its own tag, so a repeated missing ID is listed more than once.
        /// </summary>
        private static MyResult CheckParameterExist(IEnumerable<IParameterInfo> parameterInfoList, string parameterString)
        {
            List<uint> paramList = parameterString.SplitParamNoToList();
            string message = string.Empty;

            foreach (uint parameter in paramList)
            {
                if (parameterInfoList.FirstOrDefault(x => x.Id == parameter) == null)
                    message += $"[Param-{parameter}] ";
            }

            if (!string.IsNullOrEmpty(message))
            {
                message += "could not be found.";
                return MyResult.Failure(message);
            }

            return MyResult.OK();
        }
        /// <summary>
        /// Strips every "0x"/"0X" from both bounds, parses them as hex for the declared type and
        /// fails only when max &lt; min. A "*" in either bound skips the check, and an unknown type
        /// passes. A parse error propagates as an exception. For s16 the hex is read as two's
        /// complement: Max "0xFFFF" becomes -1, and with Min "0x0000" (0) the check fails.
        /// </summary>
        private static MyResult IsParameterInRange(ParameterInfo parameterInfo)
        {
            var maxValue = parameterInfo.Max.Replace("0x", string.Empty);
            maxValue = maxValue.Replace("0X", string.Empty);
            if (maxValue.Contains("*"))
                return MyResult.OK();

            var minValue = parameterInfo.Min.Replace("0x", string.Empty);
            minValue = minValue.Replace("0X", string.Empty);
            if (minValue.Contains("*"))
                return MyResult.OK();

            switch (parameterInfo.Type)
            {
                case "s16":
                    var max16 = Int16.Parse(maxValue, NumberStyles.HexNumber);
                    var min16 = Int16.Parse(minValue, NumberStyles.HexNumber);
                    if (max16 < min16)
                        return MyResult.Failure($"Param-{parameterInfo.Id}, Maximum value is less than minimum value.");
                    break;
                case "u16":
                    var max16u = UInt16.Parse(maxValue, NumberStyles.HexNumber);
                    var min16u = UInt16.Parse(minValue, NumberStyles.HexNumber);
                    if (max16u < min16u)
                        return MyResult.Failure($"Param-{parameterInfo.Id}, Maximum value is less than minimum value.");
                    break;
                case "s32":
                    var max32 = Int32.Parse(maxValue, NumberStyles.HexNumber);
                    var min32 = Int32.Parse(minValue, NumberStyles.HexNumber);
                    if (max32 < min32)
                        return MyResult.Failure($"Param-{parameterInfo.Id}, Maximum value is less than minimum value.");
                    break;
                case "u32":
                    var max32u = UInt32.Parse(maxValue, NumberStyles.HexNumber);
                    var min32u = UInt32.Parse(minValue, NumberStyles.HexNumber);
                    if (max32u < min32u)
                        return MyResult.Failure($"Param-{parameterInfo.Id}, Maximum value is less than minimum value.");
                    break;
                case "fl32":
                    // Both bounds go through ConvertIEEE754HexStringToFloat and are compared as
                    // floats. The fl64 case does the same with doubles.
                    var maxFL = maxValue.ConvertIEEE754HexStringToFloat();
                    var minFL = minValue.ConvertIEEE754HexStringToFloat();
                    if (maxFL < minFL)
                        return MyResult.Failure($"Param-{parameterInfo.Id}, Maximum value is less than minimum value.");
                    break;
                case "fl64":
                    var maxDL = maxValue.ConvertIEEE754HexStringToDouble();
                    var minDL = minValue.ConvertIEEE754HexStringToDouble();
                    if (maxDL < minDL)
                        return MyResult.Failure($"Param-{parameterInfo.Id}, Maximum value is less than minimum value.");
                    break;
            }

            return MyResult.OK();
        }
        /// <summary>
        /// Applies only when Field is "23"; every other parameter passes at once. Each bit field's
        /// min and max are shifted to its bit offset and summed, and offsets grow by Size in
        /// BitParList order. Example: field A (Size 4, 1..9), then field B (Size 2, 0..3) gives min
        /// 1 and max 9 + (3 &lt;&lt; 4) = 57. A default of 0x40 (64) then fails as too big.
        /// </summary>
        private static MyResult CheckBitParDefaultValueIsValid(ParameterInfo ddfParameter)
        {
            if (ddfParameter.Field != "23")
                return MyResult.OK();

            var defaultValue = ddfParameter.Default.ConvertHexStringToInt32();
            int minValueSummary = 0;
            int maxValueSummary = 0;
            int startBit = 0;

            foreach (var bitPar in ddfParameter.BitParList)
            {
                if (bitPar.Field == (int)BitParField.Type)
                {
                    // If any combo item has a non-empty Index, the range is the smallest to
                    // largest parsed Index. Otherwise it is 0 to Count - 1. For example, three
                    // unindexed items add 2 << startBit to the max and nothing to the min.
                    var comboTable = ddfParameter.BitComboPar.ComboSets.FirstOrDefault(x => x.ComboSetId == bitPar.Id);

                    if (comboTable.Items.Any(x => x.Index != string.Empty))
                    {
                        var comboMin = comboTable.Items.Min(x => Int32.Parse(x.Index));
                        var comboMax = comboTable.Items.Max(x => Int32.Parse(x.Index));

                        minValueSummary += comboMin << startBit;
                        maxValueSummary += comboMax << startBit;
                    }
                    else
                    {
                        maxValueSummary += (comboTable.Items.Count - 1) << startBit;
                    }
                }
                else if (bitPar.Field == (int)BitParField.Separator)
                {
                    // A separator adds 1 to the max at its bit and nothing to the min.
                    maxValueSummary += 1 << startBit;
                }
                else
                {
                    minValueSummary += bitPar.Min.ConvertHexStringToInt32() << startBit;
                    maxValueSummary += bitPar.Max.ConvertHexStringToInt32() << startBit;
                }

                startBit += bitPar.Size;
            }

            if (defaultValue < minValueSummary && defaultValue > maxValueSummary)
                return MyResult.Failure($"default value less than calculate min value，and bigger than calculate max value");

            // The low bound is tested before the high bound, so only the first failing side is
            // reported.
            if (defaultValue < minValueSummary)
                return MyResult.Failure($"default value less than calculate min value");

            if (defaultValue > maxValueSummary)
                return MyResult.Failure($"default value bigger than calculate max value");

            return MyResult.OK();
        }
        /// <summary>
        /// Returns null when the file is missing, its version line is wrong, the embedded count
        /// does not match, Base64 or XML parsing fails, or the content is empty. When doDecoding is
        /// false, ReadFile throws into its own catch and returns empty text, so the result is null
        /// even for a readable file.
        /// </summary>
        static XElement GetXElement(string filePath, bool doDecoding)
        {
            string ReadFile()
            {
                string content = string.Empty;

                if (!File.Exists(filePath))
                    return content;

                try
                {
                    if (!doDecoding)
                        throw new InvalidOperationException();

                    string protectedXmlContent;

                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        // The first line is a version marker that must equal "0.6"; everything
                        // after it is the payload.
                        var ddfVerison = reader.ReadLine();
                        protectedXmlContent = reader.ReadToEnd();

                        if (ddfVerison != "0.6")
                        {
                            Log.Write(Level.Error, "File : " + Path.GetFileName(filePath) + " version is wrong.");
                            return string.Empty;
                        }
                        else
                        {
                            // The count is taken over the whole payload, including the embedded
                            // digits. Digits are not counted letters, so the count matches the
                            // payload without them. Its decimal text must sit at the index equal
                            // to the count. For example, a count of 5 expects "5" at index 5, and
                            // removing it leaves the Base64 body. A payload too short for
                            // Substring throws and ends in the catch.
                            int checkSum = GetCheckSum(protectedXmlContent);

                            string temp1 = protectedXmlContent.Substring(0, checkSum);
                            string temp2 = protectedXmlContent.Substring(checkSum, checkSum.ToString().Length);
                            string temp3 = protectedXmlContent.Substring(checkSum + checkSum.ToString().Length);

                            if (temp2 != checkSum.ToString())
                                return string.Empty;

                            protectedXmlContent = temp1 + temp3;
                        }
                    }

                    // The remaining text must be Base64 of UTF-8 text. Invalid Base64 throws
                    // FormatException, which the catch turns into empty text.
                    var buffer = Convert.FromBase64String(protectedXmlContent);
                    content = Encoding.UTF8.GetString(buffer);
                    return content;
                }
                catch
                {
                    return string.Empty;
                }
            }

            // Counts occurrences of three specific characters, one by one, across the given text.
            int GetCheckSum(string protectedXmlContent)
            {
                int checkSum = 0;

                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if (protectedXmlContent[i] == 'I' ||
                        protectedXmlContent[i] == 'a' ||
                        protectedXmlContent[i] == 'n')
                        checkSum++;
                }

                return checkSum;
            }

            // Empty text, whether from a failure or an empty payload, makes the method return null
            // before any XML parsing.
            string content = ReadFile();

            if (content.Equals(string.Empty))
                return null;

            // Malformed XML is swallowed and yields null, so callers cannot tell a parse error
            // from a missing file.
            try
            {
                var root = XElement.Parse(content);

                if (root == null)
                    return null;

                return root;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
