/*
 * Works out the declared type of a variable-access expression from a project's local and global
 * variables, DUTs and program POUs, and rewrites array indexes inside such expressions. Each entry
 * point first runs the text through automataEnumReplace, which turns "Enum.Item" tokens inside
 * brackets into numbers, and then parses it with VarTokenParser. A dotted path is tried, in order,
 * as a derived-type variable with a member chain, then as an enum item, then as a program POU
 * whose remaining path is resolved in that POU's worksheet. TryPreProcessArrayIndex reuses this
 * type lookup to normalise indexes against the array dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    public class VarTypeManager
    {
        /// <summary>
        /// The parser holds no state, so one instance serves every call, including those made by
        /// the nested automaton.
        /// </summary>
        protected VarTokenParser VarTokenParser { get; private set; } = new VarTokenParser();

        public VarTypeManager(ProgrammingProject programmingProject)
        {
            this.ProgrammingProject = programmingProject;
        }

        protected ProgrammingProject ProgrammingProject { get; private set; }

        /// <summary>
        /// Replace the enum string which is in array
        /// Exmaple: m_strOrg = "a[b[enum1.b1],enum2.c1]enum1.d1[c1[enum1.e1]]";
        /// m_strResult = "a[b[1],2]enum1.d1[c1[7]]";
        /// </summary>
        public class automataEnumReplace
        {
            /// <summary>
            /// E_NORMAL copies characters straight to the output; E_PARSING collects them in
            /// m_strToParse until a ',' or ']' sends them through GetEnum.
            /// </summary>
            private enum STATUS { E_NORMAL, E_PARSING }

            private STATUS currentStatus; 
            private string m_strOrg;
            /// <summary>
            /// m_strResult is the output built so far; m_strToParse is the pending token.
            /// </summary>
            private string m_strResult;
            private string m_strToParse;
            private ProgrammingProject m_programmingProject;
            private VarTokenParser m_varTokenParser;

            public automataEnumReplace(ProgrammingProject programmingProject, VarTokenParser varTokenParser)
            {
                m_programmingProject = programmingProject;
                m_varTokenParser = varTokenParser;
                Reset();
            }

            /// <summary>
            /// Called again at the start of every parse, so one instance can be reused.
            /// </summary>
            private void Reset()
            {
                m_strResult = m_strToParse = "";
                currentStatus = STATUS.E_NORMAL;
            }

            /// <summary>
            /// Replaces the token only when it splits into exactly two parts on dots outside
            /// brackets, the first part names an enum the project defines, and the second exactly
            /// matches an item name. The result is that item's ItemValue as text. Any other token,
            /// such as "2" or "s.x.y", is returned after TrimAllSpace.
            /// </summary>
            private string GetEnum(string toParse)
            {
                DataType dataType = null;
                toParse = toParse.TrimAllSpace();

                List<string> varList = m_varTokenParser.GetValidVarListSplitByChar(toParse, '.');
                if (varList.Count == 2)
                {
                    bool isEnum = m_programmingProject?.IsEnumDefined(varList[0]) ?? false;
                    if (isEnum)
                    {
                        if (m_programmingProject.TryGetDut(varList[0], out dataType))
                        {
                            foreach (var item in (dataType.BaseType as EnumType).EnumBody)
                            {
                                if (item.Name == varList[1])
                                {
                                    return item.ItemValue.ToString();
                                }
                            }

                            return toParse;
                        }
                    }
                    else
                    {
                        return toParse;
                    }
                }

                return toParse;
            }

            /// <summary>
            /// The characters '[', ',' and ']' are handled in either state. '[' moves the pending
            /// text to the output unreplaced. ',' and ']' output the replaced token and then the
            /// character. Any ']' returns to E_NORMAL, so text after an inner closing bracket is
            /// copied as is until the next ','. Tracing "a[b[E.x]]": "a[" is copied, then "b[" is
            /// moved unreplaced, then "E.x" becomes the value of item x, and both brackets close.
            /// </summary>
            private void StateChange(char ch)
            {
                if (ch == '[')
                {
                    m_strResult += m_strToParse + ch.ToString();
                    m_strToParse = "";
                    currentStatus = STATUS.E_PARSING;
                }
                else if (ch == ',')
                {
                    m_strResult += GetEnum(m_strToParse);
                    m_strToParse = "";
                    m_strResult += ch.ToString();
                    currentStatus = STATUS.E_PARSING;
                }
                else if (ch == ']')
                {
                    m_strResult += GetEnum(m_strToParse);
                    m_strToParse = "";
                    m_strResult += ch.ToString();
                    currentStatus = STATUS.E_NORMAL;
                }
                else if (currentStatus == STATUS.E_NORMAL)
                {
                    m_strResult += ch.ToString();
                }
                else if (currentStatus == STATUS.E_PARSING)
                {
                    m_strToParse += ch.ToString();
                }
            }

            /// <summary>
            /// Text still pending when the input ends, as in an unterminated "a[E.x", is not part
            /// of the result.
            /// </summary>
            public string parseToReplaceArrayIdxEnumToInt(string orgStr)
            {
                m_strOrg = orgStr;
                Reset();
                string element = m_strOrg;
                for (int i = 0; i < element.Length; i++)
                {
                    char ch = element[i];
                    StateChange(ch);
                }
                return m_strResult;
            }
        }

        /// <summary>
        /// Text without a '[' before a ']' is returned unchanged. Otherwise a new automaton is
        /// built for each call, using the passed project rather than ProgrammingProject.
        /// </summary>
        public string ReplayEnumStringInArrayIdx(ProgrammingProject programmingProject , string varName)
        {
            if (!VarTokenParser.IsArrayVarExisted(varName))
            {
                return varName;
            }

            automataEnumReplace automataEnumReplace = new automataEnumReplace(programmingProject, VarTokenParser);
            return automataEnumReplace.parseToReplaceArrayIdxEnumToInt(varName);

        }

        /// <summary>
        /// Null or empty names fail at once. After enum replacement, any '.' in the text, even one
        /// only inside brackets, sends the name down the multi-layer path. Otherwise the name is
        /// resolved as one variable, indexed or not.
        /// </summary>
        public bool TryGetVarTypeInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out BaseType type)
        {
            if (string.IsNullOrEmpty(varName))
            {
                type = null;
                return false;
            }

            varName = ReplayEnumStringInArrayIdx(ProgrammingProject, varName);

            if (varName.Contains("."))
            {
                LayerVarTokenInfo layerVarInfo = VarTokenParser.GetLayerVariableInfo(varName);

                return TryGetMultiLayerVarTypeWithLocalVarWorkSheet(localVarWorkSheet, layerVarInfo, out type);
            }
            else
            {
                VarTokenInfo varInfo = VarTokenParser.GetVariableInfo(varName);
                return TryGetOneLayerVarTypeWithLocalVarWorkSheet(localVarWorkSheet, varInfo, out type);
            }
        }

        /// <summary>
        /// If the first layer is a derived-type variable but its member chain fails, false is
        /// returned without trying the enum or program lookups. A first-layer variable of any other
        /// type falls through to them.
        /// </summary>
        private bool TryGetMultiLayerVarTypeWithLocalVarWorkSheet(LocalVarWorkSheet localVarWorkSheet, LayerVarTokenInfo layerVariableInfo, out BaseType type)
        {
            if (layerVariableInfo.LayerCount == 0)
            {
                type = null;
                return false;
            }

            VarTokenInfo firstLayerVarInfo = layerVariableInfo.LayerVariables[0];
            string currentType = string.Empty;

            // 1. Local/global var
            if (TryGetDerivedTypeVarsDutTypeInLocalAndGlobal(localVarWorkSheet, firstLayerVarInfo, out currentType))
            {
                if (TryGetVarMemberType(currentType, layerVariableInfo, out type))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // 2. Look up enum
            if (TryGetEnumValue(layerVariableInfo, out type))
            {
                return true;
            }

            // 3. Look up program
            if (TryGetProgramPouVarType(layerVariableInfo, out type))
            {
                return true;
            }

            type = null;
            return false;
        }

        /// <summary>
        /// looking in local and global var table. The formatto support are as follow:
        /// 1. a => a.b, a.b.c, a[1].cd
        /// 2. a[0] => a[0].b, a[0].b.c, a[0][1].cd
        /// </summary>
        private bool TryGetDerivedTypeVarsDutTypeInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, VarTokenInfo variableInfo, out string currentType)
        {
            // Yields a DUT name in two cases only: an unindexed variable whose type is a
            // DerivedType, or an indexed ArrayType variable whose element type is a DerivedType.
            // An indexed non-array or an unindexed array gives false.
            currentType = string.Empty;
            if (ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, variableInfo.BaseName, out Variable tempVariable))
            {
                if (tempVariable.DataType is DerivedType && !variableInfo.IsArray())
                {
                    currentType = (tempVariable.DataType as DerivedType).Name;
                    return true;
                }

                if (tempVariable.DataType is ArrayType && variableInfo.IsArray())
                {
                    ArrayType arrayType = tempVariable.DataType as ArrayType;

                    if (arrayType.BaseType is DerivedType)
                    {
                        currentType = (arrayType.BaseType as DerivedType).Name;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Layer 0 has already been resolved by the caller to this DUT name, so only the later
        /// layers are walked, starting from the DUT's BaseType.
        /// </summary>
        private bool TryGetVarMemberType(string derivedTypeName, LayerVarTokenInfo layerVarInfo, out BaseType type)
        {
            if (ProgrammingProject.TryGetDut(derivedTypeName, out DataType firstLayerType))
            {
                if (TryGetMemberType(firstLayerType.BaseType, layerVarInfo, out type))
                {
                    return true;
                }
                else
                {
                    type = null;
                    return false;
                }
            }

            type = null;
            return false;
        }

        /// <summary>
        /// Each step replaces type with the member type of the next layer, so for "s.a.b" it looks
        /// up "a" in the type of s and then "b" in the type of a. With one layer the loop does not
        /// run and the DUT's base type itself is returned.
        /// </summary>
        private bool TryGetMemberType(BaseType firstLayerType, LayerVarTokenInfo layerVarInfo, out BaseType type)
        {
            type = firstLayerType;
            for (int i = 1; i < layerVarInfo.LayerCount; i++)
            {
                if (!TryGetVarMemberType(layerVarInfo.LayerVariables[i], type, out type))
                {
                    type = null;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Names are matched with EqualsIgnoreCase and the first match wins. An indexed member must
        /// be an ArrayType and yields its element type; an unindexed member yields its declared
        /// type, which may itself be an array.
        /// </summary>
        private bool TryGetUnionMemberType(UnionType unionType, VarTokenInfo unionMember, out BaseType type)
        {
            type = null;
            for (int i = 0; i < unionType.UnionBody.Count; i++)
            {
                if (unionType.UnionBody[i].Name.EqualsIgnoreCase(unionMember.BaseName))
                {
                    if (unionMember.IsArray() && unionType.UnionBody[i].DataType is ArrayType)
                    {
                        var arrType = unionType.UnionBody[i].DataType as ArrayType;
                        type = arrType.BaseType;
                        return true;
                    }
                    else if (unionMember.IsArray() && !(unionType.UnionBody[i].DataType is ArrayType))
                    {
                        return false;
                    }
                    else
                    {
                        type = unionType.UnionBody[i].DataType;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same matching rules as for unions, applied to StructBody.
        /// </summary>
        private bool TryGetStructMemberType(StructType structType, VarTokenInfo structMember, out BaseType type)
        {
            type = null;
            for (int i = 0; i < structType.StructBody.Count; i++)
            {
                if (structType.StructBody[i].Name.EqualsIgnoreCase(structMember.BaseName))
                {
                    if (structMember.IsArray() && structType.StructBody[i].DataType is ArrayType)
                    {
                        var arrType = structType.StructBody[i].DataType as ArrayType;
                        type = arrType.BaseType;
                        return true;
                    }
                    else if (structMember.IsArray() && !(structType.StructBody[i].DataType is ArrayType))
                    {
                        return false;
                    }
                    else
                    {
                        type = structType.StructBody[i].DataType;
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Accepts exactly two unindexed layers naming an enum DUT and one of its items, and
        /// reports the type as DINT rather than the enum type. The method is virtual, so a derived
        /// class can replace this rule.
        /// </summary>
        protected virtual bool TryGetEnumValue(LayerVarTokenInfo enumMember, out BaseType type)
        {
            if (!enumMember.IsTwoLayer())
            {
                type = null;
                return false;
            }

            if (enumMember.LayerVariables[0].IsArray() || enumMember.LayerVariables[1].IsArray())
            {
                type = null;
                return false;
            }

            if (ProgrammingProject.TryGetDut(enumMember.LayerVariables[0].BaseName, out DataType enumDUT))
            {
                BaseType baseType = enumDUT.BaseType;
                if (baseType is EnumType && (baseType as EnumType).TryGetEnumValueByName(enumMember.LayerVariables[1].BaseName, out EnumValue enumValue))
                {
                    type = new ElementaryType(ElementaryDataType.DINT);

                    return true;
                }
            }

            type = null;
            return false;
        }

        /// <summary>
        /// Dispatches on the containing type. Structs and unions are searched directly, a
        /// DerivedType is resolved through its DUT and retried, and an ArrayType hands on its
        /// element type, so a member may follow an unindexed array layer. A DerivedType with no
        /// DUT, or any other type, gives false.
        /// </summary>
        private bool TryGetVarMemberType(VarTokenInfo variableInfo, BaseType upperLayerType, out BaseType memberType)
        {
            memberType = null;
            if (upperLayerType is StructType)
            {
                StructType structType = upperLayerType as StructType;
                return TryGetStructMemberType(structType, variableInfo, out memberType);
            }
            else if (upperLayerType is UnionType)
            {
                UnionType unionType = upperLayerType as UnionType;
                return TryGetUnionMemberType(unionType, variableInfo, out memberType);
            }
            else if (upperLayerType is DerivedType)
            {
                string derivedTypeName = (upperLayerType as DerivedType).Name;
                if (ProgrammingProject.TryGetDut(derivedTypeName, out DataType tempDataType))
                {
                    return TryGetVarMemberType(variableInfo, tempDataType.BaseType, out memberType);
                }
                POU pou;
                ProgrammingProject.PouManager.TryGetProgramPouByName(derivedTypeName, out pou);
                return false;
            }
            else if (upperLayerType is ArrayType)
            {
                ArrayType arrType = upperLayerType as ArrayType;

                return TryGetVarMemberType(variableInfo, arrType.BaseType, out memberType);
            }

            return false;
        }

        /// <summary>
        /// The first layer must be an unindexed program POU name. That layer is then removed from
        /// the passed object itself, which changes the caller's LayerVarTokenInfo, and the rest of
        /// the path is resolved in the POU's worksheet. A path that names only the program leaves
        /// zero layers, and the multi-layer call returns false.
        /// </summary>
        private bool TryGetProgramPouVarType(LayerVarTokenInfo layerVariableInfo, out BaseType type)
        {
            if (layerVariableInfo.LayerCount == 0)
            {
                type = null;
                return false;
            }

            if (layerVariableInfo.LayerVariables[0].IsArray())
            {
                type = null;
                return false;
            }

            if (ProgrammingProject.PouManager.TryGetProgramPouByName(layerVariableInfo.LayerVariables[0].BaseName, out POU tempPou))
            {
                layerVariableInfo.LayerVariables.RemoveAt(0);

                if (layerVariableInfo.LayerCount == 1)
                {
                    return TryGetOneLayerVarTypeWithLocalVarWorkSheet(tempPou.GetVarWorkSheet() as LocalVarWorkSheet, layerVariableInfo.LayerVariables[0], out type);
                }
                else
                {
                    return TryGetMultiLayerVarTypeWithLocalVarWorkSheet(tempPou.GetVarWorkSheet() as LocalVarWorkSheet, layerVariableInfo, out type);
                }
            }

            type = null;
            return false;
        }

        /// <summary>
        /// An indexed name needs an ArrayType variable and yields its element type, without
        /// checking the index values. An unindexed name yields its declared type, so an array name
        /// returns the ArrayType itself, which GetStrIndexList relies on.
        /// </summary>
        private bool TryGetOneLayerVarTypeWithLocalVarWorkSheet(LocalVarWorkSheet localVarWorkSheet, VarTokenInfo varInfo, out BaseType type)
        {
            if (varInfo.IsArray())
            {
                if (ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varInfo.BaseName, out Variable var))
                {
                    if (var.DataType is ArrayType)
                    {
                        type = (var.DataType as ArrayType).BaseType;
                        return true;
                    }
                }

                type = null;
                return false;
            }

            if (ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varInfo.BaseName, out Variable tempVariable))
            {
                type = tempVariable.DataType;
                return true;
            }

            type = null;
            return false;
        }
        /// <summary>
        /// 將陣列index內的變數轉成Const值
        /// </summary>
        /// <param name="varName">變數</param>
        /// <param name="afterVarName">輸入變數靜態化後之變數名稱</param>
        /// <returns>輸入原始變數數，若為使用變數來做為陣列index者，則輸出以常數來替代，例如input:a.b[c,1] ,c = 2 => output:a.b[2,1] 其他輸入a.b[2,1], a則原封不動輸出</returns>
        public bool TryPreProcessArrayIndex(LocalVarWorkSheet localVarWorkSheet, string varName, out string afterVarName)
        {
            afterVarName = string.Empty;
            // When BitNum is present, it is appended again as a final dotted layer before parsing.
            if (VariableNameUtils.AnalysisVariableValidToken(varName, out VariableNameUtils variable))
            {
                string varToken = null;
                varName = variable.NameBody;

                if (!string.IsNullOrWhiteSpace(variable.BitNum))
                {
                    varName += "." + variable.BitNum;
                }

                varName = ReplayEnumStringInArrayIdx(ProgrammingProject, varName);
                // The root variable is the first layer's base name for a dotted path, or the base
                // name of a single indexed name. An unindexed single name leaves varToken null,
                // and the method returns false.
                if (varName.Contains("."))
                {
                    LayerVarTokenInfo layerVarInfo = VarTokenParser.GetLayerVariableInfo(varName);
                    if (layerVarInfo.LayerCount > 0)
                    {
                        varToken = layerVarInfo.LayerVariables[0].BaseName;
                    }
                }
                else
                {
                    var varInfo = VarTokenParser.GetVariableInfo(varName);
                    if (varInfo.IsArray())
                    {
                        varToken = varInfo.BaseName;
                    }
                }

                // afterVarName is set only when the root variable exists and the rebuilt name
                // differs from the input.
                if (varToken != null && ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varToken, out Variable var) && ReplaceArrayIndexWithConst(localVarWorkSheet, var, varName, out afterVarName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the name layer by layer. For each indexed layer it resolves the name built so
        /// far, without that layer's own indexes, so the resolved type is the array whose
        /// dimensions bound them. Example: for "a[i].b" with a declared ARRAY[1..5] of a struct,
        /// path "a" is an ArrayType and "i" becomes "1", then "b" is appended. Since "a[1].b"
        /// differs from the input, true is returned.
        /// </summary>
        private bool ReplaceArrayIndexWithConst(LocalVarWorkSheet localVarWorkSheet, Variable var, string varName, out string afterVarName)
        {
            afterVarName = string.Empty;
            List<VarTokenInfo> layerVarInfo = VarTokenParser.GetLayerVariableInfo(varName).LayerVariables;
            VarTokenInfo firstLayerVarInfo = layerVarInfo.First();
            string currentName = layerVarInfo.First().BaseName;
            string currentBaseName = string.Empty;
            foreach (var tempVarInfo in layerVarInfo)
            {
                // The first layer is already in currentName and is only checked for indexes; an
                // unindexed first layer is skipped.
                if (tempVarInfo == layerVarInfo.First())
                {
                    if (!firstLayerVarInfo.IsArray())
                    {
                        continue;
                    }

                    currentBaseName = string.Empty;
                }
                else
                {
                    currentBaseName = tempVarInfo.BaseName;
                    currentName += "." + currentBaseName;
                }

                if (GetStrIndexList(localVarWorkSheet, currentName, tempVarInfo, out List<string> strIndexList))
                {
                    if (tempVarInfo.IsArray())
                    {
                        currentName += "[" + string.Join(",", strIndexList) + "]";
                    }

                }
            }

            if (varName != currentName)
            {
                afterVarName = currentName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true whenever the path resolves to an ArrayType. When the index count equals the
        /// dimension count, an index that is not an integer, or fails IsWithinRange, is replaced by
        /// that dimension's Lower value, so with bounds 1..5 both "7" and "i" become "1". When the
        /// counts differ, the names from TryGetStrIndexList are kept unchanged.
        /// </summary>
        private bool GetStrIndexList(LocalVarWorkSheet localVarWorkSheet, string path, VarTokenInfo varInfo, out List<string> strIndexList)
        {
            strIndexList = null;
            if (varInfo.IsArray())
            {
                if (TryGetVarTypeInLocalAndGlobalScope(localVarWorkSheet, path, out BaseType type))
                {
                    ArrayType arrayType = type as ArrayType;
                    if (arrayType != null)
                    {
                        varInfo.TryGetStrIndexList(out strIndexList);
                        if (arrayType.DimensionList.Count() == strIndexList.Count())
                        {
                            for (int i = 0; i < arrayType.DimensionList.Count(); i++)
                            {
                                if (int.TryParse(strIndexList[i], out int index))
                                {
                                    if (!arrayType.DimensionList[i].IsWithinRange(index))
                                    {
                                        strIndexList[i] = arrayType.DimensionList[i].Lower.ToString();
                                    }
                                }
                                else
                                {
                                    strIndexList[i] = arrayType.DimensionList[i].Lower.ToString();
                                }
                            }
                        }

                        return true;
                    }
                }
            }
            return false;
        }
    }
}
