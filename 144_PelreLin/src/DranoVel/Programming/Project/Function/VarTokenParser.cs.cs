/*
 * Parses variable-access text such as "a[b.c,2].d" into a tree of dotted layers and indexes. A
 * LayerVarTokenInfo holds the dot-separated layers, and each layer is a VarTokenInfo with a base
 * name and one LayerVarTokenInfo per comma-separated index. GetLayerVariableInfo and
 * GetVariableInfo call each other, so index expressions are parsed to any depth.
 * GetValidVarListSplitByChar does the splitting on both '.' and ',' and rejoins pieces until their
 * square brackets balance, so separators inside brackets never split a token.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    /// <summary>
    /// One layer of an access path: for "a[i,2]", BaseName is "a", OriginalName keeps the whole
    /// text and Indexs holds the parsed "i" and "2".
    /// </summary>
    public class VarTokenInfo
    {
        public string BaseName { get; set; } = string.Empty;

        public string OriginalName { get; set; } = string.Empty;

        public List<LayerVarTokenInfo> Indexs { get; set; } = new List<LayerVarTokenInfo>();

        public VarTokenInfo()
        {
        }

        public bool IsArray()
        {
            return Indexs.Count > 0;
        }

        /// <summary>
        /// Succeeds only when every index is a single layer whose base name parses as an int and
        /// has no index of its own, so "a[1,2]" gives [1,2] while "a[i]" or "a[1.x]" gives false.
        /// On failure the out list may already hold the indexes read before the failing one.
        /// </summary>
        public bool TryGetIntIndexList(out List<int> intIndexList)
        {
            intIndexList = new List<int>();
            if (!IsArray())
            {
                return false;
            }

            foreach (LayerVarTokenInfo indexInfo in Indexs)
            {
                if (indexInfo.IsOneLayer())
                {
                    if (int.TryParse(indexInfo.LayerVariables[0].BaseName, out int index))
                    {
                        if (indexInfo.LayerVariables[0].IsArray())
                        {
                            return false;
                        }

                        intIndexList.Add(index);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns each index's base name as text, so "a[i,2]" gives ["i","2"], and a nested index
        /// such as "b[1]" contributes only "b". It fails at the first index with more than one
        /// layer, such as "s.x", and the names read before it stay in the list.
        /// </summary>
        public bool TryGetStrIndexList(out List<string> strIndexList)
        {
            strIndexList = new List<string>();
            if (!IsArray())
            {
                return false;
            }

            foreach (LayerVarTokenInfo indexInfo in Indexs)
            {
                if (indexInfo.IsOneLayer())
                {
                    strIndexList.Add(indexInfo.LayerVariables[0].BaseName);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when any index is not a plain integer literal: a multi-layer index, a non-numeric
        /// name, or a number that carries brackets of its own. A name with no indexes is not
        /// dynamic.
        /// </summary>
        public bool IsHavingDynamicIndexs()
        {
            if (!IsArray())
            {
                return false;
            }

            foreach (LayerVarTokenInfo indexInfo in Indexs)
            {
                if (indexInfo.IsOneLayer())
                {
                    if (int.TryParse(indexInfo.LayerVariables[0].BaseName, out _))
                    {
                        if (indexInfo.LayerVariables[0].IsArray())
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// The dot-separated layers of one path; "s.a[1].b" gives three layers. It also holds a single
    /// parsed index expression.
    /// </summary>
    public class LayerVarTokenInfo
    {
        public List<VarTokenInfo> LayerVariables { get; set; } = new List<VarTokenInfo>();

        public LayerVarTokenInfo()
        {
        }

        public bool IsOneLayer()
        {
            return LayerVariables.Count == 1;
        }

        public bool IsTwoLayer()
        {
            return LayerVariables.Count == 2;
        }

        public bool IsThreeLayer()
        {
            return LayerVariables.Count == 3;
        }

        public int LayerCount => LayerVariables.Count;

        /// <summary>
        /// True if any layer's own indexes are dynamic as judged by IsHavingDynamicIndexs; an empty
        /// list gives false.
        /// </summary>
        public bool IsHavingDynamicIndexsInLayers()
        {
            foreach (VarTokenInfo varInfo in LayerVariables)
            {
                if (varInfo.IsHavingDynamicIndexs())
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class VarTokenParser
    {
        /// <summary>
        /// Splits on dots outside brackets and parses each piece, so "a[b.c].d" becomes the layers
        /// "a[b.c]" and "d".
        /// </summary>
        public LayerVarTokenInfo GetLayerVariableInfo(string varName)
        {
            varName = varName.TrimAllSpace();
            LayerVarTokenInfo layerInfo = new LayerVarTokenInfo();

            foreach (string var in GetValidVarListSplitByChar(varName, '.'))
            {
                layerInfo.LayerVariables.Add(GetVariableInfo(var));
            }

            return layerInfo;
        }

        /// <summary>
        /// The base name is the text before the first '['. The indexes are the text between the
        /// first '[' and the last ']', split on commas outside brackets and parsed recursively as
        /// layer paths, so "a[x.y,2]" gives base "a" and two indexes, the first with layers "x" and
        /// "y".
        /// </summary>
        public VarTokenInfo GetVariableInfo(string varName)
        {
            varName = varName.TrimAllSpace();
            VarTokenInfo varInfo = new VarTokenInfo();
            varInfo.BaseName = varName;
            varInfo.OriginalName = varName;

            if (IsArrayVar(varName))
            {
                varInfo.BaseName = GetArrayVarBaseName(varName);
                varInfo.OriginalName = varName;
                foreach (string index in GetArrayVarIndexs(varName))
                {
                    varInfo.Indexs.Add(GetLayerVariableInfo(index));
                }
            }

            return varInfo;
        }

        private string GetStringInArrayVarBracket(string arrayString)
        {
            int startIndex = arrayString.IndexOf('[');
            int lastIndex = arrayString.LastIndexOf(']');
            var len = lastIndex - startIndex - 1;
            return arrayString.Substring(startIndex + 1, len);
        }

        private string GetArrayVarBaseName(string arrayString)
        {
            var endIndex = arrayString.IndexOf('[');
            return arrayString.Substring(0, endIndex);
        }
        private int GetLeftBracketCount(string input)
        {
            return input.Count(s => s == '[');
        }

        private int GetRightBracketCount(string input)
        {
            return input.Count(s => s == ']');
        }
        /// <summary>
        /// Also requires a final ']', so "a[1].b" is not an indexed name on its own and has to be
        /// split into layers first.
        /// </summary>
        public bool IsArrayVar(string varName)
        {
            if (IsArrayVarExisted(varName) && varName.Last() == ']')
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Looser than IsArrayVar: any text where the first '[' comes before the first ']' passes,
        /// so "a[1].b" qualifies.
        /// </summary>
        public  bool IsArrayVarExisted(string varName)
        {
            if (!string.IsNullOrEmpty(varName)
                && varName.Contains('[')
                && varName.Contains(']')
                && varName.IndexOf('[') < varName.IndexOf(']'))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits on the separator, then rejoins consecutive pieces, putting the separator back,
        /// until the running '[' and ']' counts match. On '.', "a[b.c].d" gives "a[b" (held as
        /// "a[b."), then "c]" balances it to "a[b.c]", and "d" stands alone. Pieces still
        /// unbalanced at the end are not added, and an empty string yields one empty entry.
        /// </summary>
        public List<string> GetValidVarListSplitByChar(string varString, char split)
        {
            List<string> ret = new List<string>();

            List<string> varList = varString.Split(split).ToList();
            int currentLeftBracketCount = 0, currentRightBracketCount = 0;
            string validVar = string.Empty;

            foreach (var var in varList)
            {
                currentLeftBracketCount += GetLeftBracketCount(var);
                currentRightBracketCount += GetRightBracketCount(var);

                if (currentLeftBracketCount == currentRightBracketCount)
                {
                    validVar += var;
                    ret.Add(validVar);

                    currentLeftBracketCount = 0;
                    currentRightBracketCount = 0;
                    validVar = string.Empty;

                }
                else
                {
                    if (validVar == string.Empty)
                    {
                        validVar = var + split;
                    }
                    else
                    {
                        validVar += var + split;
                    }
                }
            }

            return ret;
        }

        private List<string> GetArrayVarIndexs(string arrayString)
        {
            string arrayBracketString = GetStringInArrayVarBracket(arrayString);
            return GetValidVarListSplitByChar(arrayBracketString, ',');
        }
    }
}
