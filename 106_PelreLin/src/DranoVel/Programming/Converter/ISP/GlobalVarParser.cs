/*
 * Turns the plain-text body of a global-variable XML element into Variable objects, and records in
 * InvalidGlobalVarList each parsed variable whose name fails validation. The text is read as lines
 * grouped into 8-line records: offset 1 holds the scope keyword, offset 2 the name, offset 3 a
 * semicolon-separated address;type;initial-value entry and offset 5 the comment. ParsingGlobalVars
 * returns one flat list. ParsingGlobalVarsList first merges multi-line comments and splits the
 * lines into named tables, then hands each table to the same record reader. Both paths build every
 * variable through ParsingGlobalVar, so KeyWordManager must be set before either is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(GlobalVarParser))]
    public class GlobalVarParser
    {
        private VarTypeParser varTypeParser;
        
        public List<Variable> InvalidGlobalVarList
        {
            get
            {
                return this.invalidGlobalVarList;
            }
        }

        /// <summary>
        /// Shared by every parse on this instance and never cleared here, so invalid variables from
        /// successive calls accumulate.
        /// </summary>
        private List<Variable> invalidGlobalVarList;

        /// <summary>
        /// The constructor does not set this, so it must be assigned before parsing.
        /// ParsingGlobalVar calls it for each name that passes the ValidationNameHelper check.
        /// </summary>
        public KeyWordManager KeyWordManager { get; set; }

        /// <summary>
        /// MEF picks this constructor and supplies the VarTypeParser used to resolve each
        /// variable's type name.
        /// </summary>
        [ImportingConstructor]
        public GlobalVarParser(VarTypeParser varTypeParser)
        {
            this.varTypeParser = varTypeParser;
            this.invalidGlobalVarList = new List<Variable>();
        }

        public List<Variable> ParsingGlobalVars(XElement globalVarsElement)
        {
            List<Variable> globalVariables = new List<Variable>();
            // Empty element text yields an empty list without any splitting.
            if (globalVarsElement.Value.Any())
            {
                List<string> strs = globalVarsElement.Value.Split('\n').ToList<string>();
                if (strs.Count >= 2)
                {
                    // The first and last lines are dropped before records are read; with fewer
                    // than two lines nothing is removed.
                    strs.RemoveAt(0);
                    strs.RemoveAt(strs.Count - 1);
                }
                // Each pass reads one 8-line record at offsets 1, 2, 3 and 5 from i.
                for (int i = 0; i < strs.Count; i += 8)
                {
                    string str = strs.ElementAt<string>(i + 2);
                    string strs1 = strs.ElementAt<string>(i + 3);
                    string str1 = strs.ElementAt<string>(i + 5);
                    string str2 = strs.ElementAt<string>(i + 1);
                    bool flag = false;
                    // Only a record whose scope line is exactly VAR_RETAIN produces a variable
                    // with the RETAIN qualifier.
                    if ((str2 == "VAR_RETAIN" ? true : str2 == "VAR_RETAIN"))
                    {
                        flag = true;
                    }
                    // An entry without a ';' has no type part and is skipped, so "A;INT" is parsed
                    // while "A" is not.
                    if (strs1.Split(';').ToList<string>().Count > 1)
                    {
                        globalVariables.Add(this.ParsingGlobalVar(str, strs1, str1, flag));
                    }
                }
            }
            return globalVariables;
        }

        /// <summary>
        /// Returns one variable list per table named by a TableName= or Tbl_Name= line, or a single
        /// "GlobalVar" list when no such line exists.
        /// </summary>
        public IDictionary<string, List<Variable>> ParsingGlobalVarsList(XElement globalVarsElement)
        {
            Dictionary<string, List<string>> strs = new Dictionary<string, List<string>>();
            IDictionary<string, List<Variable>> keyValuePairs = new Dictionary<string, List<Variable>>();
            if (globalVarsElement.Value.Any())
            {
                List<string> strs1 = new List<string>();
                List<string> list = (
                    from x in globalVarsElement.Value.Split('\n')
                    select x).ToList();
                List<string> strs2 = new List<string>();
                // flag is true between a "(*" line and its "*)" line, and the lines in between are
                // gathered in strs2.
                bool flag = false;
                foreach (string item in list)
                {
                    if (item == "(*")
                    {
                        flag = true;
                        strs1.Add("(*");
                    }
                    else if (item != "*)")
                    {
                        if (!flag)
                        {
                            strs1.Add(item);
                        }
                        else
                        {
                            strs2.Add(item);
                        }
                    }
                    else
                    {
                        // The gathered comment lines are rejoined with "\r\n" into one entry, so
                        // "(*", the text and "*)" take three entries in strs1 however many lines
                        // the comment had, and the record offsets stay fixed.
                        flag = false;
                        string str = "";
                        for (int i = 0; i < strs2.Count; i++)
                        {
                            if (i == 0)
                            {
                                str += strs2[i];
                            }
                            else
                            {
                                str = string.Concat(new string[] { str, "\r\n", strs2[i] });
                            }
                        }
                        strs1.Add(str);
                        strs1.Add("*)");
                        strs2.Clear();
                    }
                }
                if (strs1.Count >= 2)
                {
                    strs1.RemoveAt(0);
                    strs1.RemoveAt(strs1.Count - 1);
                }
                List<string> strs3 = null;
                for (int j = 0; j < strs1.Count; j++)
                {
                    // A line naming a table starts a new group; any other line is appended to the
                    // current group.
                    if ((strs1[j].Contains("TableName=") ? false : !strs1[j].Contains("Tbl_Name=")))
                    {
                        if (strs3 == null)
                        {
                            strs3 = new List<string>();
                        }
                        strs3.Add(strs1[j]);
                    }
                    else
                    {
                        // The table name is the line with its quotes and marker removed, so
                        // TableName="Motors" becomes Motors.
                        string str1 = strs1[j].Replace("\"", "").Replace("TableName=", "");
                        string str2 = str1.Replace("\"", "").Replace("Tbl_Name=", "");
                        if (!strs.ContainsKey(str2))
                        {
                            strs3 = new List<string>();
                            strs.Add(str2, strs3);
                        }
                    }
                }
                // Lines gathered before any table line are kept, under "GlobalVar", only when no
                // table was found; otherwise that first list is discarded.
                if ((strs3 == null || strs3.Count <= 0 ? false : strs.Count == 0))
                {
                    strs.Add("GlobalVar", strs3);
                }
                foreach (KeyValuePair<string, List<string>> str3 in strs)
                {
                    keyValuePairs.Add(this.GetVariableList(str3));
                }
            }
            return keyValuePairs;
        }

        /// <summary>
        /// Reads the 8-line records of one table the same way ParsingGlobalVars does, and keeps the
        /// table name as the key.
        /// </summary>
        private KeyValuePair<string, List<Variable>> GetVariableList(KeyValuePair<string, List<string>> item)
        {
            List<Variable> variables = new List<Variable>();
            KeyValuePair<string, List<Variable>> keyValuePair = new KeyValuePair<string, List<Variable>>(item.Key, variables);
            for (int i = 0; i < item.Value.Count; i += 8)
            {
                // This stops when offset 5 falls past the end, so a short final block is
                // skipped.
                if (i + 5 >= item.Value.Count)
                {
                    break;
                }
                string str = item.Value.ElementAt<string>(i + 2);
                string strs = item.Value.ElementAt<string>(i + 3);
                string str1 = item.Value.ElementAt<string>(i + 5);
                string str2 = item.Value.ElementAt<string>(i + 1);
                bool flag = false;
                if ((str2 == "VAR_RETAIN" ? true : str2 == "VAR_RETAIN"))
                {
                    flag = true;
                }
                if (strs.Split(';').ToList<string>().Count > 1)
                {
                    variables.Add(this.ParsingGlobalVar(str, strs, str1, flag));
                }
            }
            return keyValuePair;
        }

        /// <summary>
        /// Builds a global variable from the split entry: part 0 is the address, part 1 the type
        /// name, and an optional part 2 the initial value. For "A;INT;5" the type comes from
        /// varTypeParser with "INT" and the initial value from "5".
        /// </summary>
        private Variable ParsingGlobalVar(string name, string varContent, string comment, bool isRetained)
        {
            List<string> strs = varContent.Split(';').ToList<string>();
            string str = strs.ElementAt<string>(1);
            BaseType varType = this.varTypeParser.GetVarType(str);
            Variable variable = new Variable(name, varType, VarScope.VAR_GLOBAL);
            if (isRetained)
            {
                variable.VariableQualifiers.Add(VarQualifier.RETAIN);
            }
            // Addresses containing CR, PR or TR (HCR included) are stored as empty instead of
            // being normalized.
            if ((strs.ElementAt<string>(0).Contains("CR") || strs.ElementAt<string>(0).Contains("PR") || strs.ElementAt<string>(0).Contains("TR") ? true : strs.ElementAt<string>(0).Contains("HCR")))
            {
                variable.Address = string.Empty;
            }
            else
            {
                variable.Address = AddressUtility.GetNormalizedAddress(strs.ElementAt<string>(0));
            }
            if (strs.Count<string>() > 2)
            {
                string str1 = strs.ElementAt<string>(2);
                str1 = StringExtension.GetIECStringLiteral(str1);
                // After literal conversion, string initial values are wrapped in double quotes so
                // SetInitialValue receives a quoted literal.
                if (varType is StringType)
                {
                    str1 = string.Concat("\"", str1, "\"");
                }
                str1 = this.ConvertEuropeRealInitialValue2Iec(varType, str1);
                variable.InitialValue = InitialValueParser.SetInitialValue(str1);
            }
            variable.Comment = comment;
            // The variable is still returned when a name check fails; it is only added to
            // InvalidGlobalVarList as well. The keyword check runs only when GetNameError returns
            // null or empty.
            if (!string.IsNullOrEmpty(ValidationNameHelper.GetNameError(name, 10000)))
            {
                this.invalidGlobalVarList.Add(variable);
            }
            else if (!this.KeyWordManager.IsValidObjectName(name))
            {
                this.invalidGlobalVarList.Add(variable);
            }
            return variable;
        }

        /// <summary>
        /// Rewrites a decimal comma to a dot only for REAL types, and only when the dotted form is
        /// a valid IEC floating-point literal. So "1,5" becomes "1.5", while other types and values
        /// pass through unchanged.
        /// </summary>
        private string ConvertEuropeRealInitialValue2Iec(BaseType dataType, string initialValue)
        {
            ElementaryType elementaryType = dataType as ElementaryType;
            bool isReal = elementaryType != null && elementaryType.DataType == ElementaryDataType.REAL;
            if (isReal && !string.IsNullOrWhiteSpace(initialValue) && initialValue.Contains(",") && Utilities.IsIecFloatingPoint(initialValue.Replace(",", ".")))
            {
                initialValue = initialValue.Replace(",", ".");
            }
            return initialValue;
        }

    }
}
