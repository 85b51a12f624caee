/*
 * Imports drive parameters from a CSV file that arrives as numbered rows of cell strings, and
 * writes device information to a spreadsheet sheet. CheckCsvVersion tests whether the second row
 * is wide enough. PreCheckCsvParamData compares the file's group and parameter counts with the
 * current built-in and customer groups, collecting each parameter's two value texts and on/off
 * flag by address and by name. ParseCsvToXml turns the rows into ParameterGroup and Param
 * elements, which ParseCsvXml turns back into the group list, the name-to-parameters map and the
 * customer groups before reloading the view model. In both parsers a row with '*' in cells 1 and 2
 * is a group header, and a row whose cell 1 splits on '-' into two parts is a parameter.
 */
using DevExpress.Export.Xl;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using DevExpress.Xpf.Grid.LookUp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public abstract partial class VfdParameterSettingBase : VfdNodeBase, IVfdParameterSetting
    {
        #region "CSV Method"
        /// <summary>
        /// Precheck import data from csv.
        /// </summary>
        /// <param name="groups">All parameter groups of current setting.</param>
        /// <param name="importFile">Data from csv file.</param>
        /// <param name="data">It's a reference output arguments, that used to store parameters with key as AddressIndex and value as string tuple.</param>
        /// <param name="cdata">It's a reference output arguments, that used to store parameters with key as group name and value as string tuple.</param>
        /// <returns>If pass the precheck, returns Normal, otherwise returns Abnormal.</returns>
        private PreCsvParamCheckResult PreCheckCsvParamData(VfdParameterGroup[] groups, IDictionary<int, IList<string>> importFile, out Dictionary<int, Dictionary<int, Tuple<string, string, bool>>> data, out Dictionary<string, Dictionary<string, Tuple<string, string, bool>>> cdata)
        {
            // Every early exit and every caught exception leaves the result as Error; only the
            // final count comparison can give Normal or Abnormal.
            PreCsvParamCheckResult result = PreCsvParamCheckResult.Error;
            // Both out dictionaries are created before any check, so callers never get null,
            // though after an exception they may hold the groups read so far.
            data = new Dictionary<int, Dictionary<int, Tuple<string, string, bool>>>();
            cdata = new Dictionary<string, Dictionary<string, Tuple<string, string, bool>>>();
            try
            {
                // An empty groups array passes this test; that case is settled by the count
                // comparison after the scan.
                if (importFile != null && importFile.Count > 0 && groups != null)
                {
                    {
                        // Maps a group's position in the file (0 for the first header) to the
                        // number of parameter rows read under it, for the comparison with the
                        // built-in groups after the scan.
                        Dictionary<int, int> groupCountDic = new Dictionary<int, int>();
                        // Starts at -1 so that the first header only opens a group; a group is
                        // closed and counted when the next header or the last row is reached.
                        int gcount = -1;
                        int pcount = 0;
                        // offsetAddress and rang take the two numbers of a parameter row's cell 1,
                        // so "12-34" gives 12 and 34; rang keys the row's values in kvDic,
                        // offsetAddress keys the whole group in data.
                        int offsetAddress = 0;
                        int rang = 0;
                        // Per-group values keyed by rang; set to null when a group closes and
                        // created again by the next parameter row.
                        Dictionary<int, Tuple<string, string, bool>> kvDic = new Dictionary<int, Tuple<string, string, bool>>();
                        Dictionary<string, Tuple<string, string, bool>> kvDic1 = new Dictionary<string, Tuple<string, string, bool>>(); //For parameter group name and value
                        // Set false when a quoted range cannot be read; the scan then stops and
                        // the count comparison reports Abnormal.
                        bool isRight = true;
                        // Stays empty until a row holds the decimal separator marker; a file
                        // without one is rejected as Error after the scan.
                        string decimalSeparator = string.Empty;
                        
                        string gKey = string.Empty;
                        // Rows are read by position through ElementAt, so their order is the
                        // enumeration order of importFile; the index is also needed to spot the
                        // last row.
                        for (var index = 0; index < importFile.Count; index++)
                        {
                            KeyValuePair<int, IList<string>> line = importFile.ElementAt(index);
                            String[] range = null;
                            // The list Contains needs a cell equal to the marker, while FindIndex
                            // then takes the first cell that merely contains it; the separator is
                            // read from the cell after it, and the word COMMA stands for the COMMA
                            // constant.
                            if (line.Value.Contains(DECIMALSEPARATOR))
                            {
                                int decimalSeparatorIndex = line.Value.ToList().FindIndex(s => s.Contains(DECIMALSEPARATOR));
                                if (line.Value.Count > decimalSeparatorIndex + 1)
                                {
                                    if (line.Value[decimalSeparatorIndex + 1] == "COMMA")
                                    {
                                        decimalSeparator = VfdParameterSettingBase.COMMA;
                                    }
                                    else
                                    {
                                        decimalSeparator = line.Value[decimalSeparatorIndex + 1];
                                    }
                                }
                            }

                            if (line.Value[1].ToCharArray().Contains("-".ToCharArray().FirstOrDefault()))
                            {
                                range = line.Value[1].Split("-".ToCharArray().FirstOrDefault());
                            }

                            // Only a range of exactly two parts makes a parameter row; headers and
                            // other rows go straight to the group boundary test.
                            if (range != null && range.Length == 2)
                            {
                                var ranges = line.Value[1].Split('-');
                                if (ranges.Length > 1)
                                {
                                    // A quoted range such as ="12"-"34" is split on quotes, and
                                    // the last piece of each half that parses as an int is kept,
                                    // here 12 and 34; a half without a quote refuses the row.
                                    if (ranges[0].Contains('"'))
                                    {
                                        string[] strFirst = ranges[0].Split('"');
                                        string[] strEnd = ranges[1].Split('"');
                                        if (strFirst.Length > 1 && strEnd.Length > 1)
                                        {
                                            for (int atIndex = 0; atIndex < strFirst.Length; atIndex++)
                                            {
                                                int offset = 0;
                                                if (int.TryParse(strFirst[atIndex], out offset))
                                                {
                                                    offsetAddress = offset;
                                                }
                                            }
                                            for (int atIndex = 0; atIndex < strEnd.Length; atIndex++)
                                            {
                                                int ran = 0;
                                                if (int.TryParse(strEnd[atIndex], out ran))
                                                {
                                                    rang = ran;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            isRight = false;
                                            result = PreCsvParamCheckResult.Error;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Unquoted halves go through int.Parse, so a non-numeric
                                        // half throws and the catch ends the precheck as Error.
                                        offsetAddress = int.Parse(ranges[0]);
                                        rang = int.Parse(ranges[1]);
                                    }
                                }
                                else
                                {
                                    isRight = false;
                                    result = PreCsvParamCheckResult.Error;
                                    break;
                                }

                                string v = string.Empty;
                                string mv = string.Empty;
                                bool isSplitByComma = false;
                                // With a comma separator a value such as 1,5 is split by the CSV
                                // into two cells, which makes the row longer than the file's
                                // second row; cells 5 and 6, and 7 and 8, are then joined with the
                                // current separator, so 1 and 5 become 1.5 under a period.
                                if (decimalSeparator != string.Empty && decimalSeparator == VfdParameterSettingBase.COMMA && importFile.Count > 1)
                                {
                                    if (line.Value.Count > importFile.ElementAt(1).Value.Count)
                                    {
                                        v = line.Value[5] + UIFrameworkManager.LanguageManager.CurrentDecimalSeparator + line.Value[6];
                                        mv = line.Value[7] + UIFrameworkManager.LanguageManager.CurrentDecimalSeparator + line.Value[8];
                                        isSplitByComma = true;
                                    }
                                }

                                if (!isSplitByComma)
                                {
                                    // Otherwise the file's separator is replaced by the current
                                    // culture separator in cells 5 and 6.
                                    if (decimalSeparator != UIFrameworkManager.LanguageManager.CurrentDecimalSeparator)
                                    {
                                        v = line.Value[5].Replace(decimalSeparator, UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                        mv = line.Value[6].Replace(decimalSeparator, UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                    }
                                    else
                                    {
                                        v = line.Value[5];
                                        mv = line.Value[6];
                                    }

                                    // Uses the class's Groups, not the groups argument, at the
                                    // current group and parameter position; when that parameter's
                                    // default text has a decimal part, v and mv are padded with
                                    // zeros to the same number of decimals. With default 1.00, 1.5
                                    // becomes 1.50 and 3 becomes 3.00; a value with more decimals
                                    // than the default is left unchanged.
                                    if (Groups != null && Groups.Length > gcount && Groups[gcount] != null && Groups[gcount].Parameters != null && Groups[gcount].Parameters.Length > pcount
                                        && Groups[gcount].Parameters[pcount] != null && Groups[gcount].Parameters[pcount].DefaultValueText.Contains(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator))
                                    {
                                        string[] tmpStr1 = v.Split(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator.ToArray().FirstOrDefault());
                                        string[] tmpStr2 = mv.Split(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator.ToArray().FirstOrDefault());
                                        string[] tmpStr3 = Groups[gcount].Parameters[pcount].DefaultValueText.Split(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator.ToArray().FirstOrDefault());
                                        if (tmpStr1.Length < 2 || (tmpStr1.Length > 1 && tmpStr1[1].Length != tmpStr3[1].Length))
                                        {
                                            int offset = 0;
                                            if (tmpStr1.Length > 1)
                                            {
                                                offset = tmpStr3[1].Length - tmpStr1[1].Length;
                                            }
                                            else
                                            {
                                                offset = tmpStr3[1].Length;
                                                v += UIFrameworkManager.LanguageManager.CurrentDecimalSeparator;
                                            }

                                            for (int i = 0; i < offset; i++)
                                            {
                                                v += "0";
                                            }
                                        }
                                        if (tmpStr2.Length < 2 || (tmpStr2.Length > 1 && tmpStr2[1].Length != tmpStr3[1].Length))
                                        {
                                            int offset = 0;
                                            if (tmpStr2.Length > 1)
                                            {
                                                offset = tmpStr3[1].Length - tmpStr2[1].Length;
                                            }
                                            else
                                            {
                                                offset = tmpStr3[1].Length;
                                                mv += UIFrameworkManager.LanguageManager.CurrentDecimalSeparator;
                                            }

                                            for (int i = 0; i < offset; i++)
                                            {
                                                mv += "0";
                                            }
                                        }
                                    }
                                }

                                // Only a cell 0 equal to O marks the parameter as on;
                                // ParseCsvToXml also accepts V anywhere in that cell.
                                bool offOn = false;
                                if (line.Value[0] == "O")
                                {
                                    offOn = true;
                                }
                                else
                                {
                                    offOn = false;
                                }

                                // The dictionaries are null after each group closes, so the first
                                // parameter row of the next group creates new ones while the
                                // closed group's dictionaries stay in data and cdata.
                                if (kvDic == null)
                                {
                                    kvDic = new Dictionary<int, Tuple<string, string, bool>>();
                                }

                                if (kvDic1 == null)
                                {
                                    kvDic1 = new Dictionary<string, Tuple<string, string, bool>>();
                                }

                                // Dictionary.Add throws on a repeated rang or a repeated cell 2
                                // within one group, which the catch turns into Error.
                                kvDic.Add(rang, Tuple.Create(v, mv, offOn));
                                string key = line.Value[2];

                                kvDic1.Add(key, Tuple.Create(v, mv, offOn));

                                ++pcount;
                            }

                            // A row with '*' in both cells 1 and 2 is a group header; the last row
                            // also closes the open group, after its own parameter, if any, has
                            // been counted above.
                            if ((line.Value[1].Contains("*") && line.Value[2].Contains("*")) || index == importFile.Count - 1)
                            {
                                if (gcount >= 0)
                                {
                                    // offsetAddress here is the range start of the latest
                                    // parameter row read; data keeps the first group stored under
                                    // a given value, and groups without parameters are left out of
                                    // data but still counted.
                                    if (pcount != 0 && !data.ContainsKey(offsetAddress))
                                    {
                                        data.Add(offsetAddress, kvDic);
                                    }
                                    // groupCountDic and cdata use Add, so a header name in cell 3
                                    // that repeats throws; a group without parameters is stored in
                                    // cdata with a null value.
                                    groupCountDic.Add(gcount, pcount);
                                    
                                    cdata.Add(gKey, kvDic1);
                                }
                                // The header's cell 3 names the group that the following rows
                                // fill; when the last row closes the group this value is set but
                                // not used.
                                gKey = line.Value[3];

                                ++gcount;
                                pcount = 0;
                                kvDic = null;
                                kvDic1 = null;
                            }
                        }

                        if (decimalSeparator == string.Empty)
                        {
                            return PreCsvParamCheckResult.Error;
                        }
                        // The file must hold one group per built-in group plus one per customer
                        // group; only built-in groups are compared parameter by parameter, group i
                        // against the i-th group in the file, so order matters. With no built-in
                        // groups the loop does not run and the result stays Error.
                        if (((groups.Length + customerParameterGroup.Count) == groupCountDic.Count) && isRight != false)
                        {
                            for (var index = 0; index < groups.Length; index++)
                            {
                                if (groups[index].Parameters.Length == groupCountDic[index])
                                {
                                    result = PreCsvParamCheckResult.Normal;
                                }
                                else
                                {
                                    result = PreCsvParamCheckResult.Abnormal;
                                    break;
                                }
                            }

                        }
                        else
                        {
                            result = PreCsvParamCheckResult.Abnormal;
                        }
                    }
                }
                else
                {
                    // An empty but non-null importFile is not logged, yet still gives Error.
                    if (importFile == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "importFile is null", null);
                    }
                    if (groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null", null);
                    }
                    result = PreCsvParamCheckResult.Error;
                }
            }
            catch (Exception ex)
            {
                // Reached by any parsing failure, such as an int.Parse error or a duplicate key.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                result = PreCsvParamCheckResult.Error;
            }

            return result;
        }

        /// <summary>
        /// Read csv file and store these parameter in a collection for parsing.
        /// </summary>
        /// <param name="importFile">The data come from csv.</param>
        /// <returns>Xml for configurations.</returns>
        private XElement ParseCsvToXml(IDictionary<int, IList<string>> importFile)
        {
            // The root element is returned in every case, so on empty input or an exception the
            // caller gets an empty or partly filled tree rather than null.
            XElement configurationsXml = new XElement(NODE_NAME);
            try
            {
                if (importFile != null && importFile.Count > 0)
                {
                    {
                        // count numbers the headers seen; groupXml is the open group, added to the
                        // root only when the next header arrives or after the loop.
                        int count = 0;
                        int offsetSize = 0;
                        XElement groupXml = null;
                        // Rows are taken in the enumeration order of importFile; the int keys are
                        // not read.
                        foreach (KeyValuePair<int, IList<string>> item in importFile)
                        {
                            String[] range = null;
                            string ony = string.Empty;
                            if (item.Value[1].ToCharArray().Contains("-".ToCharArray().FirstOrDefault()))
                            {
                                range = item.Value[1].Split("-".ToCharArray().FirstOrDefault());
                            }

                            // A header's cell 3 is cut at the first '-' and the rest joined again
                            // with '-': G-Motor-Ctrl gives Motor-Ctrl, G-Motor gives Motor, and a
                            // cell without '-' is used whole.
                            if (item.Value[1].Contains("*") && item.Value[2].Contains("*"))
                            {
                                offsetSize = 0;
                                var tt = item.Value[3].Split("-".ToCharArray().FirstOrDefault());
                                if (tt.Length == 2)
                                {
                                    ony = tt[1];
                                }
                                else if (tt.Length > 2)
                                {
                                    for (int ii = 1; ii < tt.Length; ii++)
                                    {
                                        if (ii == 1)
                                        {
                                            ony += tt[ii];
                                        }
                                        else
                                        {
                                            ony = ony + "-" + tt[ii];
                                        }
                                    }
                                }
                                else
                                {
                                    ony = item.Value[3];
                                }

                                // The Id is the part before the dot only when the name has exactly
                                // one dot, so 01.Motor gets Id 01 while Motor or 1.2.Motor get an
                                // empty Id, which ParseCsvXml reads as a customer group.
                                var nonys = ony.Split('.');
                                string stt;
                                if (nonys.Length == 2)
                                {
                                    stt = nonys[0];
                                }
                                else
                                {
                                    stt = ""; ;
                                }

                                // count is at least 1 here, so the test rests on groupXml: at the
                                // first header there is nothing to add yet.
                                ++count;
                                if (count != 0 && groupXml != null)
                                {
                                    configurationsXml.Add(groupXml);
                                }
                                groupXml = new XElement("ParameterGroup",
                                                            new XAttribute("Id", stt),
                                                            new XAttribute("Attribute", string.Empty),
                                                            new XAttribute("Name",ony));
                            }

                            // Parameter rows go into the group opened by the latest header; a
                            // parameter row before any header meets a null groupXml and throws
                            // into the catch.
                            if (range != null && range.Length == 2)
                            {
                                var offOn = item.Value[0];
                                bool isSelected = false;
                                // V or O anywhere in cell 0 marks the parameter as selected.
                                if (offOn.Contains("V") || offOn.Contains("O"))
                                {
                                    isSelected = true;
                                }

                                // The address keeps the text before the first H with a 0x prefix,
                                // so 0101H becomes 0x0101.
                                var addr = item.Value[2].Split('H');
                                string hexAddr = "0x" + addr[0];
                                // Equals signs and quotes are stripped, so ="Speed" becomes Speed.
                                string desc = item.Value[3].Replace("=", "").Replace("\"", "");

                                // A unit cell containing # is stored as an empty unit.
                                string unit = !item.Value[4].Contains("#") ? item.Value[4] : string.Empty;

                                var bufferVal = item.Value[5].Split('H');
                                string str = string.Empty;
                                // A buffer value in cell 5 holding H is written as 0x hex text
                                // from the part before the H, otherwise the cell is copied as it
                                // is.
                                if (item.Value[5].Contains("H"))
                                {
                                    str = "0x" + bufferVal[0];
                                }
                                else
                                {
                                    str = item.Value[5];
                                }

                                var defaultVal = item.Value[7].Split('H');
                                string str2 = string.Empty;
                                if (item.Value[6].Contains("H"))
                                {
                                    str2 = "0x" + defaultVal[0];
                                }
                                else
                                {
                                    str2 = item.Value[7];
                                }

                                var minVal = item.Value[8].Split('H');
                                string str3 = string.Empty;
                                if (item.Value[7].Contains("H"))
                                {
                                    str3 = "0x" + minVal[0];
                                }
                                else
                                {
                                    str3 = item.Value[8];
                                }

                                var maxVal = item.Value[9].Split('H');
                                string str4 = string.Empty;
                                if (item.Value[8].Contains("H"))
                                {
                                    str4 = "0x" + maxVal[0];
                                }
                                else
                                {
                                    str4 = item.Value[9];
                                }

                                // Cell 11 is parsed as a short and written as hex, so 26 becomes
                                // 0x1A and -1 becomes 0xFFFF; a non-numeric or out-of-range cell
                                // throws.
                                string attr = "0x" + short.Parse(item.Value[11]).ToString("X");

                                XElement xe = new XElement("Param",
                                    new XAttribute("IsSelectedParameter", isSelected),
                                    new XAttribute("Address", hexAddr),
                                    new XAttribute("Description", desc),
                                    new XAttribute("Unit", unit),
                                    new XAttribute("BufferValueText", str),
                                    new XAttribute("DefaultValueText", str2),
                                    new XAttribute("MinimumText", str3),
                                    new XAttribute("MaximumText", str4),
                                    new XAttribute("Attribute", attr));

                                groupXml.Add(xe);

                                ++offsetSize;
                            }
                        }
                        // Adds the last open group, which no later header closes.
                        if (count != 0 && groupXml != null)
                        {
                            configurationsXml.Add(groupXml);
                        }
                    }
                }
                else
                {
                    // Only a null input is logged, but an empty one also shows the
                    // inappropriate-file message in the error list.
                    if (importFile == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "importFile is null", null);
                    }
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.System);
                }
            }
            catch (Exception ex)
            {
                // Any parsing failure is logged and shown as an import error; groups already added
                // to the root are still returned.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Err_Caption_File_Imported"), string.Empty));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.System);
            }

            return configurationsXml;
        }

        /// <summary>
        /// Update groups and totalParameter.
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="totalParameter"></param>
        /// <param name="configuationsXml">The xmlConfigurations that come from csv you type in the same storage path as class.</param>
        private bool ParseCsvXml(List<VfdParameterGroup> groups, Dictionary<string, IParameterItem[]> totalParameter, XElement configuationsXml)
        {
            // Stays false unless at least one built-in group is built; an exception inside the
            // group loop comes after totalParameter has been cleared but before groups is
            // replaced.
            bool result = false;
            try
            {
                if (groups != null && totalParameter != null && configuationsXml != null)
                {
                    // Groups with a non-empty Id become VfdParameterGroup objects; the rest stay
                    // as XML and become customer groups after the built-in ones are stored.
                    List<VfdParameterGroup> buildInGroup = new List<VfdParameterGroup>();
                    List<XElement> customerGroup = new List<XElement>();
                    IEnumerable<XElement> xmlGroupNodes = configuationsXml?.Descendants("ParameterGroup");
                    Boolean isEqualConfigurations = true;
                    if (xmlGroupNodes != null && xmlGroupNodes.Count() > 0)
                    {
                        {
                            totalParameter.Clear(); 
                            foreach (XElement xmlParamGroup in xmlGroupNodes)
                            {
                                // Each group element needs an Id attribute; a missing one throws
                                // into the catch.
                                if (xmlParamGroup.Attribute("Id").Value != "")
                                {
                                    VfdParameterGroup paramGroup = new VfdParameterGroup(xmlParamGroup);
                                    int n = 0;
                                    string name = paramGroup.Name.Trim();
                                    // A trailing two-digit number is removed from the name. For
                                    // example, "Motor 01" becomes "Motor", unless another group
                                    // already has that name. A name shorter than two characters is
                                    // kept as it is.
                                    if (name.Length >= 2 && int.TryParse(name.Substring(name.Length - 2), out n)
                                        && !buildInGroup.Any(g => g.Name == name.Substring(0, name.Length - 2).Trim()))
                                    {
                                        name = name.Substring(0, name.Length - 2);
                                        paramGroup.Name = name.Trim();
                                    }

                                    buildInGroup.Add(paramGroup);

                                    // Removing the handler before adding it keeps a single
                                    // subscription even if it was attached before.
                                    paramGroup.OnDataChanged -= VfdParameterGroup_OnDataChanged;
                                    paramGroup.OnDataChanged += VfdParameterGroup_OnDataChanged;
                                }
                                else
                                {
                                    customerGroup.Add(xmlParamGroup);
                                }

                            }
                            // groups is replaced only after the whole XML has been read, so the
                            // list holds either the old set or the full new set of built-in
                            // groups.
                            groups.Clear();
                            totalParameter.Clear();
                            foreach (VfdParameterGroup group2 in buildInGroup)
                            {
                                groups.Add(group2);
                            }

                            // Success needs at least one built-in group; customer groups alone
                            // report the failed message and leave result false.
                            if (groups.Count() > 0)
                            {
                                foreach (VfdParameterGroup item in groups)
                                {
                                    // Group names are dictionary keys. The suffix is kept where
                                    // trimming it would repeat a name, so Add finds no duplicate.
                                    totalParameter.Add(item.Name, item.Parameters);
                                }
                                
                                if (!isEqualConfigurations)
                                {
                                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_MSG_DIFFERENT_PARAMETER_CONFIG");
                                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Warning, msg, string.Empty));
                                }
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_SUCCESSFULLY"), string.Empty));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.System);
                                result = true;
                            }
                            else
                            {
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_FAILED"), string.Empty));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.System);
                            }

                            // Each customer group is named from its Name attribute, filled by
                            // ParserCsv and stored in customerParameterGroup under pcg.Name;
                            // PreCheckCsvParamData counts these when it checks a file's group
                            // total.
                            foreach (XElement xcg in customerGroup)
                            {
                                XAttribute xn = xcg.Attribute("Name");
                                // A customer group without a Name attribute throws into the catch
                                // after the built-in groups are already stored.
                                ParameterCustomerGroup pcg = new ParameterCustomerGroup(this, xn.Value);
                                pcg.ParserCsv(xcg);
                                customerParameterGroup.Add(pcg.Name, pcg);
                                // CollectionChanged goes to the same handler as the built-in
                                // groups' OnDataChanged, so changes in either kind of group reach
                                // VfdParameterGroup_OnDataChanged.
                                pcg.CollectionChanged -= VfdParameterGroup_OnDataChanged;
                                pcg.CollectionChanged += VfdParameterGroup_OnDataChanged;
                            }
                        }
                    }
                    else
                    {
                        // Descendants returns an empty sequence rather than null, so XML with no
                        // ParameterGroup elements is not logged and result stays false.
                        if (xmlGroupNodes == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "xmlGroupNodes is null", null);
                        }
                    }
                }
                else
                {
                    if (groups == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null", null);
                    }
                    if (totalParameter == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "totalParameter is null", null);
                    }
                    if (configuationsXml == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "configuationsXml is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            // The view model is reloaded after every call, whether the import worked, failed or
            // threw; Dispatcher.Invoke waits for the reload to finish on the UI thread.
            if (_parameterSettingView != null)
            {
                VfdParameterSettingViewModel vm = _parameterSettingView.DataContext as VfdParameterSettingViewModel;
                if (vm != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        vm.ReloadParameterViewModel(this);
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// This method used to check csv version.
        /// </summary>
        /// <param name="importFile"></param>
        /// <returns></returns>
        private bool CheckCsvVersion(IDictionary<int, IList<string>> importFile)
        {
            // Only the second row is checked: it needs at least 12 cells, which covers cell 11
            // that ParseCsvToXml reads as the attribute; a null input or fewer than two rows gives
            // false.
            bool result = false;
            if (importFile != null && importFile.Count > 1)
            {
                if (importFile.ElementAt(1).Value.Count > 11)
                {
                    result = true;
                }
            }
            return result;
        }
        #endregion

        #region "Xls Method"

        /// <summary>
        /// 匯出裝置資訊至指定的XLS
        /// </summary>
        /// <param name="document"></param>
        /// <param name="deviceInfo"></param>
        private void ExportToXlsDeviceInfor(IXlDocument document, Dictionary<string, string> deviceInfo)
        {
            try
            {
                // An empty deviceInfo writes no sheet and logs nothing; only null arguments are
                // logged.
                if (document != null && deviceInfo != null && deviceInfo.Count > 0)
                {
                    // The sheet, each column, row and cell is disposed by its using block once
                    // filled.
                    using (IXlSheet worksheet = document.CreateSheet())
                    {
                        worksheet.Name = "Device Info";

                        int maxKeyCount = 0;
                        string tmpKey = string.Empty;
                        int maxValueCount = 0;
                        string tmpValue = string.Empty;
                        // tmpKey and tmpValue keep the longest key and value seen so far, so after
                        // the loop the counts are the longest lengths: keys Model, Firmware and SN
                        // give a key width of 8.
                        foreach (var item in deviceInfo)
                        {
                            maxKeyCount = Math.Max(tmpKey.Length, item.Key.Length);
                            if (maxKeyCount == item.Key.Length)
                            {
                                tmpKey = item.Key;
                            }
                            maxValueCount = Math.Max(tmpValue.Length, item.Value.Length);
                            if (maxValueCount == item.Value.Length)
                            {
                                tmpValue = item.Value;
                            }
                        }

                        // The first column is sized to the longest key and the second to the
                        // longest value, both in characters, before any row is written.
                        using (IXlColumn column = worksheet.CreateColumn())
                        {
                            column.WidthInCharacters = maxKeyCount;
                        }

                        using (IXlColumn column = worksheet.CreateColumn())
                        {
                            column.WidthInCharacters = maxValueCount;
                        }

                        // One row per entry, holding the key in the first cell and the value in
                        // the second; a null value throws into the catch.
                        foreach (var info in deviceInfo)
                        {
                            using (IXlRow row = worksheet.CreateRow())
                            {
                                using (IXlCell cell = row.CreateCell())
                                {
                                    cell.Value = info.Key;
                                }
                                using (IXlCell cell = row.CreateCell())
                                {
                                    cell.Value = info.Value;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (document == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "document is null", null);
                    }
                    if (deviceInfo == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "deviceInfo is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while writing is only logged; rows already written stay in the sheet.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        #endregion
    }
}
