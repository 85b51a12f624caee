/*
 * Turns the text of a LOCAL_VAR element into Variable objects and adds them to a POU. Each child
 * element's value is split into lines, loses its first and last line, and goes to one of two line
 * parsers. One parser reads fixed six-line records. The other scans brace-delimited blocks made of
 * a declaration line and a (* *) comment. Declarations are split on separators into name, type,
 * initial value, address and scope fields; the scope is looked up in varClassEnumMapping and the
 * type is resolved by the injected VarTypeParser. The out overload also collects variables whose
 * names fail ValidationNameHelper or, when one is set, the KeyWordManager check.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(LocalVarParser))]
    public class LocalVarParser
    {
        /// <summary>
        /// Resolves a declaration's type text to a BaseType; supplied by the importing constructor.
        /// </summary>
        VarTypeParser varTypeParser;

        /// <summary>
        /// Maps the scope token that ends a declaration to its VarScope; {VAR_RETAIN} maps to plain
        /// VAR, and the parsers add the RETAIN qualifier separately. A token not listed here throws
        /// KeyNotFoundException wherever the indexer is used without a ContainsKey check.
        /// </summary>
        private readonly Dictionary<String, VarScope> varClassEnumMapping = new Dictionary<String, VarScope>() 
        {
            {"{VAR}",          VarScope.VAR    },
            {"{VAR_INPUT}",    VarScope.VAR_INPUT    },
            {"{VAR_OUTPUT}",   VarScope.VAR_OUTPUT   },
            {"{VAR_IN_OUT}",   VarScope.VAR_IN_OUT   },
            {"{VAR_RETAIN}",   VarScope.VAR    }
        };

        [ImportingConstructor]
        public LocalVarParser(VarTypeParser varTypeParser)
        {
            this.varTypeParser = varTypeParser;
        }

        /// <summary>
        /// Optional; when null, the validating parser skips the keyword check and relies on
        /// ValidationNameHelper alone. POUParser sets this through its own KeyWordManager property.
        /// </summary>
        public KeyWordManager KeyWordManager
        {
            get;
            set;
        }

        /// <summary>
        /// Non-validating overload: each element's lines go to the six-line record parser, and no
        /// invalid-name list is built.
        /// </summary>
        public void ParsingLocalVars(XElement localVarsElement, POU pou)
        {
            foreach (XElement element in localVarsElement.Elements())
            {
                // Any() on a string is true for at least one character, so empty elements are
                // skipped; a value with no line break yields one piece, and the second RemoveAt
                // then throws ArgumentOutOfRangeException.
                if (element.Value.Any())
                {
					List<string> varList = element.Value.Split('\n').ToList();
					// Drops the pieces before the first and after the last line break; e.g.
					// "\nA\nB\n" splits into "", A, B, "" and leaves A, B.
					varList.RemoveAt(0);
					varList.RemoveAt(varList.Count - 1);
					ParsingLocalVar(varList, pou);
                }
            }
        }

        /// <summary>
        /// Validating overload used by POUParser; invalidLocalVarList is always assigned a new
        /// list, which stays empty when every name passes.
        /// </summary>
        public void ParsingLocalVars(XElement localVarsElement, POU pou, out List<Variable> invalidLocalVarList)
        {
            invalidLocalVarList = new List<Variable>();

            foreach (XElement element in localVarsElement.Elements())
            {
                if (element.Value.Any())
                {
                    List<string> varList = element.Value.Split('\n').ToList();
                    varList.RemoveAt(0);
                    varList.RemoveAt(varList.Count - 1);
                    ParsingLocalVar(varList, pou, invalidLocalVarList);
                }
            }
        }
        
        private void ParsingLocalVar(List<string> varList, POU pou)
        {
            // Records are six lines long: line j+1 holds the declaration and line j+3 the comment,
            // and the other lines are not read. A trailing partial record makes ElementAt throw.
            for (int j = 0; j < varList.Count; j += 6)
            {
                string[] split = { ":", "=", "[@", "@]", "\n" };

                // Splitting "N:T:=I[@A@]S" gives N, T, "", I, A, S: the ':' and '=' of ":=" are
                // separate separators, so index 2 is the empty piece between them and the fields
                // sit at 0, 1, 3, 4 and 5.
                List<string> argSet = RemoveTailBlank(varList.ElementAt(j + 1).Split(split, StringSplitOptions.None)).ToList();

                string type = argSet.ElementAt(1);

                string name = argSet.ElementAt(0);

                string varScope = argSet.ElementAt(5);

                Variable var = new Variable(name, varTypeParser.GetVarType(type), varClassEnumMapping[varScope]);
                if (varScope == "{VAR_RETAIN}")
                {
                    var.VariableQualifiers.Add(VarQualifier.RETAIN);
                }
                // The address is stored as written, without the normalisation or CR/PR/TR
                // filtering done by the block parser.
                var.Address = argSet.ElementAt(4);
                string initialValue = argSet.ElementAt(3);
                // Empty text or "N/A" leaves InitialValue unset.
                if (!String.IsNullOrEmpty(initialValue) && initialValue != "N/A")
                {
                    var.InitialValue = Tag.Parser.InitialValueParser.SetInitialValue(initialValue);
                }
                var.Comment = varList.ElementAt(j + 3);

                pou.AddVariable(var);
            }
        }

        /// <summary>
        /// Scans blocks of a "{" line, the declaration line, a "(*" line, comment lines, "*)", then
        /// "}". Each pass finds those four markers from i onward, parses at most one block and
        /// moves i past its closing brace.
        /// </summary>
        private void ParsingLocalVar(List<string> varList, POU pou, List<Variable> invalidLocalVarList)
        {
            int i = 0;
            while (i < varList.Count)
            {
                int leftCurly = varList.IndexOf("{", i);
                int rightCurly = varList.IndexOf("}", i);
                int leftComment = varList.IndexOf("(*", i);
                int rightComment = varList.IndexOf("*)", i);

                string S = string.Empty;
                // IndexOf returns -1 when a token is missing, so this check depends on every
                // block being well formed.
                if (leftComment - leftCurly == 2)
                {
                    // Only exactly one line between "{" and "(*" counts as the declaration;
                    // otherwise S stays empty and the block is skipped.
                    S = varList[leftCurly + 1];
                }
                if (!string.IsNullOrWhiteSpace(S))
                {
                    string[] split = { ":", "=", "[@", "@]", "\n" };
                    List<string> argSet = RemoveTailBlank(S.Split(split, StringSplitOptions.None)).ToList();

                    string initial = argSet.ElementAt(1);
                    string name = argSet.ElementAt(0);
                    string category = argSet.ElementAt(5);

                    BaseType datatype = varTypeParser.GetVarType(initial);

                    Variable var = null;
                    // A known scope at index 5 means the compact split lined up; otherwise the
                    // declaration is split again with space-padded separators below.
                    if (varClassEnumMapping.ContainsKey(category))
                    {
                        var = new Variable(name, datatype, varClassEnumMapping[category]);
                        if (category == "{VAR_RETAIN}")
                        {
                            var.VariableQualifiers.Add(VarQualifier.RETAIN);
                        }
                        // Addresses containing CR, PR, TR or HCR are cleared rather than
                        // normalised, so those variables end with an empty Address.
                        if (argSet.ElementAt(4).Contains("CR") || argSet.ElementAt(4).Contains("PR") || argSet.ElementAt(4).Contains("TR") || argSet.ElementAt(4).Contains("HCR"))
                        {
                            var.Address = String.Empty;
                        }
                        else
                        {
                            var.Address = AddressUtility.GetNormalizedAddress(argSet.ElementAt(4));
                        }

                        string initialValue = argSet.ElementAt(3);
                        initialValue = initialValue.GetIECStringLiteral();
                        if (datatype is StringType && !String.IsNullOrEmpty(initialValue) && initialValue != "N/A")    // Issue: #0129417, String Type 的 initialValue 發生轉換，加上外層的 Double Quote
                        {
                            initialValue = "\"" + initialValue + "\"";
                        }
                        // Turns a decimal comma into a dot for REAL values, e.g. 1,5 into 1.5,
                        // before the text is parsed.
                        initialValue = ConvertEuropeRealInitialValue2Iec(datatype, initialValue);
                        if (!String.IsNullOrEmpty(initialValue) && initialValue != "N/A")
                        {
                            var.InitialValue = Tag.Parser.InitialValueParser.SetInitialValue(initialValue);
                        }
                    }
                    else
                    {
                        // Space-padded separators keep a bare ':' or '=' inside a field; ":=" is
                        // matched as one separator, so there is no empty field and the initial
                        // value, address and scope move to indexes 2, 3 and 4. The scope is
                        // indexed directly, so an unknown one throws KeyNotFoundException.
                        string[] split2 = { " : ", " := ", "[@", "@]", "\n" };
                        argSet = RemoveTailBlank(S.Split(split2, StringSplitOptions.None)).ToList();

                        initial = argSet.ElementAt(1);
                        name = argSet.ElementAt(0);
                        category = argSet.ElementAt(4);

                        datatype = varTypeParser.GetVarType(initial);

                        var = new Variable(name, datatype, varClassEnumMapping[category]);
                        if (category == "{VAR_RETAIN}")
                        {
                            var.VariableQualifiers.Add(VarQualifier.RETAIN);
                        }
                        if (argSet.ElementAt(3).Contains("CR") || argSet.ElementAt(3).Contains("PR") || argSet.ElementAt(3).Contains("TR") || argSet.ElementAt(3).Contains("HCR"))
                        {
                            var.Address = String.Empty;
                        }
                        else
                        {
                            var.Address = AddressUtility.GetNormalizedAddress(argSet.ElementAt(3));
                        }

                        string initialValue = argSet.ElementAt(2);
                        initialValue = initialValue.GetIECStringLiteral();
                        if (datatype is StringType && !String.IsNullOrEmpty(initialValue) && initialValue != "N/A")    // Issue: #0129417, String Type 的 initialValue 發生轉換，加上外層的 Double Quote
                        {
                            initialValue = "\"" + initialValue + "\"";
                        }
                        initialValue = ConvertEuropeRealInitialValue2Iec(datatype, initialValue);
                        if (!String.IsNullOrEmpty(initialValue) && initialValue != "N/A")
                        {
                            var.InitialValue = Tag.Parser.InitialValueParser.SetInitialValue(initialValue);
                        }
                    }

                    string comment = string.Empty;
                    // Joins the lines strictly between "(*" and "*)" with no separator, so comment
                    // lines A and B become AB; adjacent markers give an empty comment.
                    for (int j = 1; j < rightComment - leftComment; j++)
                    {
                        comment += varList[leftComment + j];
                    }
                    var.Comment = comment;

                    // Added before validation, so an invalid variable ends up both in the POU and
                    // in invalidLocalVarList.
                    pou.AddVariable(var);

                    #region Issue 0128521: 背景下載 ISP 的專案，會因為變數名稱不合法，造成下載 ISP 出錯
                    // The keyword check runs only when ValidationNameHelper reports no error and a
                    // KeyWordManager is set, so each variable enters the invalid list at most
                    // once.
                    if (!string.IsNullOrEmpty(ValidationNameHelper.GetNameError(name)))
                    {
                        invalidLocalVarList.Add(var);
                    }
                    else if (KeyWordManager != null && !KeyWordManager.IsValidObjectName(name))
                    {
                        invalidLocalVarList.Add(var);
                    }
                    #endregion
                }
                // Jumps past the current closing brace; if none is left, rightCurly is -1 and the
                // loop ends.
                i = rightCurly < 0 ? varList.Count : rightCurly + 1;
            }
        }

        /// <summary>
        /// Trims both ends of each piece, lazily; callers materialise the result with ToList.
        /// </summary>
        private IEnumerable<string> RemoveTailBlank(string[] strs)
        {
            foreach (var item in strs)
            {
                yield return item.Trim();
            }
        }

        /// <summary>
        /// Replaces every comma with a dot only for REAL types, and only when the dotted text
        /// passes IsIecFloatingPoint; e.g. "3,14" becomes "3.14", while a value whose dotted form
        /// is rejected is returned unchanged.
        /// </summary>
        private string ConvertEuropeRealInitialValue2Iec(BaseType dataType, string initialValue)
        {
            if (dataType is ElementaryType &&
                (dataType as ElementaryType).DataType == ElementaryDataType.REAL &&
                (!string.IsNullOrWhiteSpace(initialValue)) &&
                initialValue.Contains(",") && Utility.Conversion.Utilities.IsIecFloatingPoint(initialValue.Replace(",", ".")))
            {
                initialValue = initialValue.Replace(",", ".");
            }

            return initialValue;
        }
    }
}
