/*
 * Resolves display comments for variable paths such as array elements and structure or
 * function-block members. It works mainly by parsing each variable's sub comment text, a nested
 * notation of name(...) groups, [...] element lists and N(...) repeat counts. The public lookup
 * validates the name and finds the root variable in local or global scope. It then walks the path
 * layers either to return the deepest level's comment or to join the comments of all levels. Both
 * walks first expand repeat counts with DistributeExpr, locate bracket pairs with
 * TryMatchingPairs, and fall back to DUT or function-block member comments when the text gives
 * nothing; single-level results are kept in a dictionary, and a monitor-list mode swaps in text
 * prepared earlier by SetVarSubCommentTemp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    /// <summary>
    /// Instances hold state across lookups: the result cache and the monitor-list text persist
    /// until cleared or overwritten.
    /// </summary>
    public class VarSubCmtManager
    {
        /// <summary>
        /// Maps "worksheet name.full path" to a resolved single-level comment; empty strings are
        /// stored too, so a path already known to have no comment answers false without re-parsing.
        /// </summary>
        private Dictionary<string, string> cache;
        /// <summary>
        /// Used both to rewrite enum text inside array indexes and to resolve the declared type of
        /// a path when computing an element position.
        /// </summary>
        private VarTypeManager varTypeManager;
        private AddressManager addressManager;
        /// <summary>
        /// When false, the public lookup returns false at once with an empty comment.
        /// </summary>
        private bool canSupportVarSubCmt;
        private DutManager dutManager;
        /// <summary>
        /// Expanded sub comment of the variable given to SetVarSubCommentTemp; read in place of
        /// each variable's own text only while isAddMonitorItem is true, so SetVarSubCommentTemp
        /// must run first or that lookup finds no usable text.
        /// </summary>
        private string varSubCommandPreProcessText;
        private bool isAddMonitorItem;

        /// <summary>
        /// Splits dotted paths into layer tokens; each layer carries a base name and any array
        /// index.
        /// </summary>
        protected VarTokenParser VarTokenParser { get; private set; } = new VarTokenParser();

        /// <summary>
        /// The address and DUT managers are read from the project once here; the cache starts empty
        /// and is only emptied again by CleanVarSubCmtCache.
        /// </summary>
        public VarSubCmtManager(ProgrammingProject programmingProject, bool canSupportVarSubCmt)
        {
            this.ProgrammingProject = programmingProject;
            varTypeManager = new VarTypeManager(programmingProject);
            this.canSupportVarSubCmt = canSupportVarSubCmt;
            addressManager = programmingProject.AddressManager;
            dutManager = programmingProject.DutManager;
            cache = new Dictionary<string, string>();
        }

        /// <summary>
        /// 緩存ProgrammingProject
        /// </summary>
        protected ProgrammingProject ProgrammingProject { get; private set; }

        /// <summary>
        /// 設置變數註解預處理文字
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public void SetVarSubCommentTemp(Variable variable)
        {
            // The text is expanded exactly as a normal lookup would expand it, with repeat counts
            // distributed; it is consumed only by the single-level walk, not when all levels are
            // requested.
            PreProccessSubComment(variable, out string subCommand);
            varSubCommandPreProcessText = subCommand;
        }

        /// <summary>
        /// 設置監視列表註解
        /// </summary>
        /// <param name="isAddMonitorItem"></param>
        public void SetIsAddMonitorItem(bool isAddMonitorItem)
        {
            // Affects only TryGetVarSubCmtByVarName and stays set until changed again.
            this.isAddMonitorItem = isAddMonitorItem;
        }

        /// <summary>
        /// 尋找變數註解 包含區域及全域
        /// </summary>
        /// <param name="localVarWorkSheet">LocalVariables</param>
        /// <param name="varName">變數名稱 需完整 如fb1.animation</param>
        /// <returns>isAllSubCmt=false 僅回傳該level註解; isAllSubCmt=true回傳所有level註解</returns>
        public bool TryGetVarSubCmtInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out string subCmt, bool onlyFindDutSubCmt = false, bool isAllSubCmt = false)
        {
            // Start empty so the early exits return no text.
            subCmt = string.Empty;

            if (canSupportVarSubCmt == false)
                return false;

            if (VariableNameUtils.AnalysisVariableValidToken(varName, out VariableNameUtils nameUtils))
            {
                string varPath = null;
                // A name that parses as a device address is not a variable, so no comment is
                // looked up.
                if (addressManager.IsValidAddress(nameUtils.VariableName)) //is Address, not Variable
                    return false;

                // Work on the name body only, after ReplayEnumStringInArrayIdx has rewritten enum
                // text inside indexes, so the cache key and the index parsing below see the
                // rewritten form.
                varName = nameUtils.NameBody;
                varName = varTypeManager.ReplayEnumStringInArrayIdx(ProgrammingProject, varName);

                // Dotted or indexed names resolve through their root name (fb1.x[2] starts at fb1,
                // arr[3] at arr); a plain name returns that variable's own Comment directly, even
                // an empty one, and is not cached.
                if (varName.Contains("."))
                {
                    LayerVarTokenInfo layerVarInfo = VarTokenParser.GetLayerVariableInfo(varName);

                    if (layerVarInfo.LayerCount > 0)
                        varPath = layerVarInfo.LayerVariables[0].BaseName;
                }
                else
                {
                    VarTokenInfo varTokenInfo = VarTokenParser.GetVariableInfo(varName);
                    if(varTokenInfo.IsArray())
                        varPath= varTokenInfo.BaseName;
                    else
                    {
                        if (ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varName, out Variable var))
                        {
                            subCmt = var.Comment;
                            return true;
                        }
                    }
                }
                
                if (varPath!=null && ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varPath, out Variable localOrGlobalVar))
                {
                    // Example: worksheet Main and path arr[3].a give the key Main.arr[3].a, the
                    // same format TryGetVarSubCmtByVarName uses when it stores results.
                    string cacheKey = $"{localOrGlobalVar.VarWorkSheetName}.{varName}";

                    // The all-levels result is never cached, so any single-level entry for this
                    // key is dropped; the cache check below then misses and the full walk runs.
                    if (isAllSubCmt)
                    {
                        RemoveVarSubCmtCache(cacheKey);
                    }

                    // DUT-only requests bypass the cache, because cached entries may come from sub
                    // comment text that those requests ignore.
                    if (!onlyFindDutSubCmt && GetVarSubCmtCache(cacheKey, out string subCommandCache))
                    {
                        subCmt = subCommandCache;
                        return subCmt != string.Empty;
                    }

                    if (!isAllSubCmt)
                    {
                        if (TryGetVarSubCmtByVarName(localVarWorkSheet, localOrGlobalVar, varName, out subCmt, onlyFindDutSubCmt))
                        {                            
                            return true;                            
                        }
                    }
                    else
                    {
                        if (TryGetAllSubCmtByVarName(localVarWorkSheet, localOrGlobalVar, varName, out subCmt, onlyFindDutSubCmt))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                return false;  // LDVarToken無效 回傳無註解
            }

            return false;
        }

        /// <summary>
        /// 緩存註解
        /// ex: kye= NA.LD1.SR001.Set.ID and val= USER_NUMBER(, key= NA.LD1.SR001.Set.ID[0] and val= 1
        /// </summary>
        /// <param name="key"></param>
        /// <param name="subCmt"></param>
        public void AddVarSubCmtCache(string key, string subCmt)
        {
            // Inserts or overwrites, so the cache keeps only the latest result for a path.
            if (!cache.ContainsKey(key))
            {
                cache?.Add(key, subCmt);
            }
            else
            {
                cache[key] = subCmt;
            }
        }

        /// <summary>
        /// delete all cache when open new project
        /// </summary>
        public void CleanVarSubCmtCache()
        {
            // Called when a new project is opened, since keys from the old project would otherwise
            // still answer lookups.
            cache?.Clear();
        }

        /// <summary>
        /// Get cache by key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="subCmt"></param>
        /// <returns></returns>
        public bool GetVarSubCmtCache(string key, out string subCmt)
        {
            subCmt = string.Empty;

            if (cache.ContainsKey(key))
            {
                subCmt = cache[key];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove cache by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool RemoveVarSubCmtCache(string key)
        {
            if (cache.ContainsKey(key))
            {
                cache.Remove(key);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves a member comment from a structure DUT: the second layer of varName names a
        /// member of dataTypeName, and with more layers the member's type (element type if it is an
        /// array) is searched recursively with the first segment dropped. Example: Var[0].c.d on
        /// Dut_Custom finds member c, whose derived type is then searched with c.d for member d.
        /// Names compare case-sensitively.
        /// </summary>
        private bool IsMatchStruct(string dataTypeName, string varName, ref string subCmt)
        {
            var layerVar = VarTokenParser.GetLayerVariableInfo(varName);
            var layerVars = layerVar.LayerVariables;
            // A bare variable names no member.
            if (layerVar.LayerCount == 1) return false;

            var memName = layerVars[1].BaseName;
            if (ProgrammingProject.TryGetDut(dataTypeName, out var dataType))
            {
                // Only structure DUTs are searched here; union members are checked by
                // FindDutSubCmt.
                if (!(dataType.BaseType is StructType structType))
                    return false;

                // With exactly two layers, the comment of the member named by the second layer is
                // the answer.
                if (layerVars.Count() == 2)
                {
                    foreach (var stBody in (dataType.BaseType as StructType).StructBody)
                    {
                        if (stBody.Name == memName)
                        {
                            subCmt = stBody.Comment;
                            return true;
                        }
                    }
                    return false;
                }

                if (layerVars.Count() > 2)
                {
                    //Dut_Custom Var[0].c.d   SubLevel=Var[0].c
                    foreach (var stBody in (dataType.BaseType as StructType).StructBody)
                    {
                        if (stBody.Name == memName)
                        {
                            // Array members are followed through their element type; only derived
                            // types can hold deeper members.
                            BaseType baseType = stBody.DataType;
                            if (stBody.DataType is ArrayType)
                                baseType = (stBody.DataType as ArrayType).BaseType;

                            if (baseType is DerivedType)
                            {
                                if (IsMatchStruct((baseType as DerivedType).Name,
                                    varName.Substring(varName.IndexOf('.') + 1), ref subCmt))
                                    return true;
                            }
                        }
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Joins level comments with one space while leaving empty or null parts unchanged.
        /// </summary>
        private string AddStringSpace(string str)
        {
            return !string.IsNullOrEmpty(str) ? " " + str : str;
        }

        /// <summary>
        /// Builds a comment for every level of varName by appending each layer's sub comment to the
        /// root's comment with a space, and narrows the working text to the matched group while
        /// descending. When nothing is found in the text, it falls back to function-block
        /// declarations and DUT members. It returns true when the joined result is non-empty after
        /// DeOpenCloseChar.
        /// </summary>
        private bool TryGetAllSubCmtByVarName(LocalVarWorkSheet localVarWorkSheet, Variable var, string varName, out string allCmt, bool onlyFindDutSubCmt = false)
        {
            // allCmt starts as the root's own comment, so a commented root makes the call succeed
            // even when no level adds text; unbalanced text returns false but leaves allCmt
            // holding that comment.
            allCmt = var.Comment;
            string subCmt = string.Empty;
            PreProccessSubComment(var, out string currSubCmt);
            if (!TryMatchingPairs(currSubCmt, out List<TokenPos> pairs) && !string.IsNullOrEmpty(currSubCmt))
                return false;

            // currPath tracks the path walked so far for type and DUT lookups; it begins at the
            // root base name, which IsVarInfoArray needs in order to see the declared array type.
            List<VarTokenInfo> layerVars = VarTokenParser.GetLayerVariableInfo(varName).LayerVariables;
            VarTokenInfo curVarInfo = layerVars.First();
            var currPath = layerVars.First().BaseName;
            string memName = string.Empty;
            foreach (var layerVar in layerVars)
            {
                // A non-array root adds nothing beyond the Comment already in allCmt; an indexed
                // root is processed with an empty member name.
                if (layerVar == layerVars.First())
                {
                    if (!curVarInfo.IsArray())
                        continue;
                    else
                        memName = string.Empty;
                }
                else
                {
                    memName = layerVar.BaseName;
                    currPath = $"{currPath}.{memName}";
                }

                // True for any indexed layer, even when no element position can be computed;
                // arrayIndex is then -1, and element selection finds nothing.
                if (IsVarInfoArray(localVarWorkSheet, currPath, layerVar, out int arrayIndex))
                {
                    // For the root, the expanded text itself is the element list: the
                    // arrayIndex-th top-level group is chosen, its label before '[' is appended,
                    // and the inside of that '[...]' becomes the text for deeper layers.
                    if (layerVar == layerVars.First() && layerVar.IsArray())
                    {
                        currPath = $"{layerVars.First().BaseName}[{arrayIndex}]";
                        var tempCurrSubCmt = currSubCmt;
                        
                        GetAllSubCmtArrayBrktText(layerVar, layerVars, arrayIndex, ref subCmt, ref tempCurrSubCmt);
                        
                        currSubCmt = tempCurrSubCmt;
                        // Re-derive pairs for the narrowed text, since later steps take end
                        // positions from this list by start index.
                        TryMatchingPairs(currSubCmt, out pairs);
                        allCmt = allCmt + AddStringSpace(subCmt);
                        subCmt = string.Empty;
                        continue;
                    }

                    // Find the group written memName(...) at the top level of the current text and
                    // continue with its inside.
                    if (TryExclMemBrktText(pairs, currSubCmt, memName, out string notMemNameBrktText))
                    {
                        string brktText = notMemNameBrktText;
                        if (TryMatchingPairs(brktText, out List<TokenPos> pairs2))
                        {
                            if (layerVar.IsArray())
                            {
                                // An indexed member whose group has no '[...]' list has no
                                // per-element text, so both the comment and the remaining text are
                                // dropped.
                                if (!pairs2.Any(x => x.OpenToken == '['))
                                {
                                    subCmt = string.Empty;
                                    brktText = string.Empty;
                                }
                            }

                            // Text before the first '[' is this level's label and the bracket's
                            // inside holds the next level's text; for example,
                            // name(Speed[(a),(b)]) gives Speed, then (a),(b).
                            if (TryExclSqrText(pairs2, brktText, out string cmtText, out string exclSqrText))
                            {
                                subCmt += cmtText;
                                brktText = exclSqrText;

                                // An empty label falls back to the DUT member comment.
                                if (string.IsNullOrEmpty(cmtText))
                                {
                                    subCmt += FindDutSubCmt(var, "", currPath, memName);
                                }

                                // Then pick the element's group from the bracket contents using
                                // the resolved index.
                                if (layerVar.IsArray())
                                    GetAllSubCmtArrayBrktText(layerVar, layerVars, arrayIndex, ref subCmt, ref brktText);
                            }
                            else if (layerVar == layerVars.Last())
                            {
                                // At the last layer, a group with no '[' is the comment itself.
                                subCmt = brktText;
                            }
                        }

                        ClearTokenPosList(ref pairs2);
                        currSubCmt = brktText;
                        TryMatchingPairs(currSubCmt, out pairs);
                    }
                    else
                    {
                        // No matching group: use the DUT comment and stop reading text for deeper
                        // layers.
                        if (string.IsNullOrEmpty(subCmt))
                        {
                            subCmt += FindDutSubCmt(var, "", currPath, memName);
                        }
                        currSubCmt = string.Empty;
                    }
                }
                else
                {
                    if (TryExclMemBrktText(pairs, currSubCmt, memName, out string exclMemNameBrktText))
                    {
                        string brktText = exclMemNameBrktText;
                        if (TryMatchingPairs(brktText, out List<TokenPos> pairs2))
                        {
                            // A group without any brackets is plain text and is taken as this
                            // level's comment.
                            if (pairs2.Count == 0)
                                subCmt = brktText;

                            if (TryExclSqrText(pairs2, brktText, out string cmtText, out string exclSqrText))
                            {
                                subCmt = cmtText;
                                brktText = exclSqrText;
                            }
                            else if (layerVar == layerVars.Last())
                            {
                                subCmt = brktText;
                            }
                        }

                        ClearTokenPosList(ref pairs2);
                        currSubCmt = brktText;
                        TryMatchingPairs(currSubCmt, out pairs);
                    }
                    else
                    {
                        // No text group for this member: look for the member's declaration in the
                        // function block type of its parent, first with the path qualified by the
                        // FB instance or worksheet name, then unqualified.
                        POU fbType = null;
                        Variable memVar = null;
                        //優先取得FB POU註解
                        string varWorkSheetName = string.Empty;
                        if (localVarWorkSheet != null)
                            varWorkSheetName = localVarWorkSheet.FbInstance != null 
                                ? localVarWorkSheet.FbInstance.Name 
                                : localVarWorkSheet.Name;

                        var currVarNameWithFBPouName = string.IsNullOrWhiteSpace(varWorkSheetName)
                                    ? currPath
                                    : $"{varWorkSheetName}.{currPath}";

                        if (ProgrammingProject?.TryGetVarByName(currVarNameWithFBPouName, out memVar, true) ?? false)
                        {
                            // Dropping the last segment gives the parent path (Main.fb1.x gives
                            // Main.fb1), whose data type names the FB POU searched for memName
                            // case-insensitively.
                            var lastIndexPath = currVarNameWithFBPouName.Substring(0, currVarNameWithFBPouName.LastIndexOf("."));
                            if (ProgrammingProject?.TryGetVarByName(lastIndexPath, out memVar, true) ?? false)
                            {
                                if (ProgrammingProject?.TryGetFbPouByName(memVar.DataType.ToString(), out fbType) ?? false)
                                {
                                    subCmt = fbType.GetVarWorkSheet()?.VariableWorkSheet?.FirstOrDefault(x => x.Name.Equals(memName, StringComparison.InvariantCultureIgnoreCase))?.Comment ?? string.Empty;
                                }
                            }
                        }
                        else if (ProgrammingProject?.TryGetVarByName(currPath, out memVar, true) ?? false)
                        {
                            var lastIndexPath = currPath.Substring(0, currPath.LastIndexOf("."));
                            if (ProgrammingProject?.TryGetVarByName(lastIndexPath, out memVar, true) ?? false)
                            {
                                if (ProgrammingProject?.TryGetFbPouByName(memVar.DataType.ToString(), out fbType) ?? false)
                                {
                                    subCmt = fbType.GetVarWorkSheet()?.VariableWorkSheet?.FirstOrDefault(x => x.Name.Equals(memName, StringComparison.InvariantCultureIgnoreCase))?.Comment ?? string.Empty;
                                }
                            }
                        }
                        else
                        {
                            subCmt = string.Empty;
                        }

                        // With the text cleared, deeper layers cannot match any group and rely on
                        // these declaration and DUT lookups.
                        currSubCmt = string.Empty;
                    }

                    // Applies only if nothing was found so far, because FindDutSubCmt returns a
                    // non-empty subCmt unchanged.
                    subCmt = FindDutSubCmt(var, subCmt, currPath, memName);
                }
                
                // Each level is appended even when empty, since AddStringSpace adds nothing then.
                allCmt = allCmt + AddStringSpace(subCmt);
                subCmt = string.Empty;
            }

            ClearTokenPosList(ref pairs);
            allCmt = allCmt.DeOpenCloseChar();
            return !string.IsNullOrEmpty(allCmt);
        }

        /// <summary>
        /// Fallback for one level: when subCmt is empty, looks up the root variable's type (its
        /// element type for arrays) as a DUT and takes the comment of the structure member along
        /// currPath or, failing that, of a union member named memName.
        /// </summary>
        private string FindDutSubCmt(Variable var, string subCmt, string currPath, string memName)
        {
            if (string.IsNullOrEmpty(subCmt))
            {
                BaseType baseType = var.DataType;
                if (var.DataType is ArrayType)
                    baseType = (var.DataType as ArrayType).BaseType;

                if (baseType is DerivedType)
                {
                    // IsMatchStruct fills subCmt itself; the empty block only keeps the union
                    // branch from running.
                    if (IsMatchStruct((baseType as DerivedType).Name, currPath, ref subCmt)) { }
                    else if (ProgrammingProject.TryGetDut((baseType as DerivedType).Name, out var dataType))
                    {
                        if (dataType.BaseType is UnionType)
                        {
                            foreach (var unionBody in (dataType.BaseType as UnionType).UnionBody)
                            {
                                if (unionBody.Name == memName)
                                {
                                    subCmt = unionBody.Comment;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return subCmt;
        }

        /// <summary>
        /// 尋找變數註解
        /// </summary>
        /// <param name="localVarWorkSheet">LocalVariables</param>
        /// <param name="var">GlobalVar or LocalVar</param>
        /// <param name="varName">Var full Name 需要完整 ex: fb1.animation</param>
        /// <returns></returns>
        private bool TryGetVarSubCmtByVarName(LocalVarWorkSheet localVarWorkSheet, Variable var, string varName, out string subCmt, bool onlyFindDutSubCmt = false)
        {
            // Last dot segment, such as animation in fb1.animation, used for the union fallback;
            // any index text stays attached.
            string memName = varName.Split('.').LastOrDefault();
            subCmt = string.Empty;
            string currSubCmt = string.Empty;
            // monitorList且有temp時直接統一用temp做預處理
            if (isAddMonitorItem)
            {
                currSubCmt = varSubCommandPreProcessText;
            }

            if (!isAddMonitorItem)
            {
                PreProccessSubComment(var, out currSubCmt);
            }

            // DUT-only requests and variables with an empty sub comment skip the text walk and go
            // straight to the DUT fallback.
            if (onlyFindDutSubCmt == false && currSubCmt != "")
            {
                // Unbalanced brackets end the lookup with no result and nothing cached, not even a
                // DUT fallback.
                if (!TryMatchingPairs(currSubCmt, out List<TokenPos> pairs))
                    return subCmt != string.Empty;

                List<VarTokenInfo> layerVars = VarTokenParser.GetLayerVariableInfo(varName).LayerVariables;
                VarTokenInfo curVarInfo = layerVars.First();
                memName = varName.Split('.').LastOrDefault();
                var currPath = layerVars.First().BaseName;
                string memBaseName = string.Empty;
                foreach (var layerVar in layerVars)
                {
                    // A level that found no group emptied both the text and subCmt, so no deeper
                    // level can match.
                    if (currSubCmt == string.Empty)
                        break;

                    if (layerVar == layerVars.First())
                    {
                        if (!curVarInfo.IsArray())
                            continue;
                        else
                            memBaseName = string.Empty;
                    }
                    else
                    {
                        memBaseName = layerVar.BaseName;
                        currPath = $"{currPath}.{memBaseName}";
                    }

                    if (IsVarInfoArray(localVarWorkSheet, currPath, layerVar, out int arrayIndex))
                    {
                        // Root element: choose the arrayIndex-th top-level group of the expanded
                        // list; on failure, GetArrayBrktText empties both subCmt and the text.
                        if (layerVar == layerVars.First() && layerVar.IsArray())
                        {
                            currPath = $"{layerVars.First().BaseName}[{arrayIndex}]";
                            var tempCurrSubCmt = currSubCmt;
                            GetArrayBrktText(layerVar, layerVars, arrayIndex, ref subCmt, ref tempCurrSubCmt);
                            currSubCmt = tempCurrSubCmt;
                            TryMatchingPairs(currSubCmt, out pairs);
                        }
                        else if (TryExclMemBrktText(pairs, currSubCmt, memBaseName, out string notMemNameBrktText))
                        {
                            string brktText = notMemNameBrktText;
                            if (TryMatchingPairs(brktText, out List<TokenPos> pairs2))
                            {
                                if (layerVar.IsArray())
                                {
                                    if (!pairs2.Any(x => x.OpenToken == '['))
                                    {
                                        subCmt = string.Empty;
                                        brktText = string.Empty;
                                    }
                                }

                                if (TryExclSqrText(pairs2, brktText, out string cmtText, out string exclSqrText))
                                {
                                    subCmt = cmtText;
                                    brktText = exclSqrText;

                                    if (layerVar.IsArray())
                                        GetArrayBrktText(layerVar, layerVars, arrayIndex, ref subCmt, ref brktText);
                                }
                                else if (layerVar == layerVars.Last())
                                {
                                    subCmt = brktText;
                                }
                            }

                            ClearTokenPosList(ref pairs2);
                            currSubCmt = brktText;
                            TryMatchingPairs(currSubCmt, out pairs);
                        }
                        else
                        {
                            // No group for this member means no text comment at this level, even
                            // if an outer level had one.
                            subCmt = string.Empty;
                            currSubCmt = string.Empty;
                        }
                    }
                    else
                    {
                        if (TryExclMemBrktText(pairs, currSubCmt, memBaseName, out string exclMemNameBrktText))
                        {
                            string brktText = exclMemNameBrktText;
                            if (TryMatchingPairs(brktText, out List<TokenPos> pairs2))
                            {
                                if (TryExclSqrText(pairs2, brktText, out string cmtText, out string exclSqrText))
                                {
                                    subCmt = cmtText;
                                    brktText = exclSqrText;
                                }
                                else if (layerVar == layerVars.Last())
                                {
                                    subCmt = brktText;
                                }
                            }

                            ClearTokenPosList(ref pairs2);
                            currSubCmt = brktText;
                            TryMatchingPairs(currSubCmt, out pairs);
                        }
                        else
                        {
                            subCmt = string.Empty;
                            currSubCmt = string.Empty;
                        }
                    }
                }
                ClearTokenPosList(ref pairs);
            }

            var cacheKey = $"{var.VarWorkSheetName}.{varName}";
            subCmt = subCmt.DeOpenCloseChar();
            var needCacheVarSubCmt = true;
            if (subCmt == "")
            {
                BaseType baseType = var.DataType;
                if (var.DataType is ArrayType)
                    baseType = (var.DataType as ArrayType).BaseType;

                if (baseType is DerivedType)
                {
                    // The struct match uses the full varName, so its second layer is the member
                    // name.
                    if (IsMatchStruct((baseType as DerivedType).Name, varName, ref subCmt))
                    {
                        needCacheVarSubCmt = false;
                    }
                    else if (memName != null && ProgrammingProject.TryGetDut((baseType as DerivedType).Name, out var dataType))
                    {
                        if (dataType.BaseType is UnionType)
                        {
                            foreach (var unionBody in (dataType.BaseType as UnionType).UnionBody)
                            {
                                if (unionBody.Name == memName)
                                {
                                    subCmt = unionBody.Comment;
                                    needCacheVarSubCmt = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Empty results are cached too; DUT-only calls never write the cache.
            if (!onlyFindDutSubCmt && needCacheVarSubCmt)
            {
                AddVarSubCmtCache(cacheKey, subCmt);
            }
            return subCmt != string.Empty;
        }

        /// <summary>
        /// Lists the parenthesis groups of expression that are not inside another parenthesis
        /// group, in order; square brackets are ignored when deciding nesting, so groups inside a
        /// [...] list still count as top level. Example: (a),(b[(c)]) gives (a) at 0..2 and
        /// (b[(c)]) at 4..11, while (c) at 7..9 is skipped. Returns false for unbalanced text or
        /// text without parentheses.
        /// </summary>
        private bool GetFirstLayerBrkt(string expression, out List<TokenPos> firstLayerBrkt)
        {
            firstLayerBrkt = new List<TokenPos>();
            if (TryMatchingPairs(expression, out List<TokenPos> pairs))
            {
                var parenPairs = pairs.Where(p => p.OpenToken == '(').ToList();

                //已經按照BgPos排序 所以只需要判斷解析位置大於緩存的起始位置就是最高層
                int edPos = -1;
                foreach (var brktPair in parenPairs)
                {
                    if (brktPair.BgPos > edPos)
                    {
                        firstLayerBrkt.Add(new TokenPos(brktPair.OpenToken, brktPair.BgPos, brktPair.EdPos));
                        edPos = brktPair.EdPos;
                    }
                }
            }
            ClearTokenPosList(ref pairs);
            return firstLayerBrkt.Any();
        }

        /// <summary>
        /// Returns the inside of the top-level group written memName(...), where memName starts the
        /// text or follows a comma, matched case-insensitively; in a(x),b(y[1,2]) the member b
        /// gives y[1,2]. An empty memName selects the first group that starts the text or follows a
        /// comma. pairs must come from the same str, since the group's end is looked up there by
        /// start position.
        /// </summary>
        private bool TryExclMemBrktText(List<TokenPos> pairs, string str, string memName, out string exclBrktStr)
        {
            //檢查主層結構記憶體名稱並返回對應的括號範圍 排除該範圍

            int bgPos = -1;
            int edPos = -1;

            if (GetFirstLayerBrkt(str, out List<TokenPos> firstLayerBrkt))
            {
                TryGetMemNamePos(str, memName, firstLayerBrkt, out bgPos);
            }

            ClearTokenPosList(ref firstLayerBrkt);

            edPos = pairs?.FirstOrDefault(x => x.BgPos == bgPos)?.EdPos ?? -1;

            if (bgPos != -1 && edPos != -1)
            {
                exclBrktStr = RtnSubTextExclPos(str, bgPos, edPos);
                return true;
            }
            exclBrktStr = string.Empty;
            return false;
        }

        /// <summary>
        /// Splits str at its first '[': the text before it is the label and the inside of the
        /// matching ']' is the rest, so Speed[(a),(b)] gives Speed and (a),(b). Fails when str has
        /// no '[' or pairs has no entry for it.
        /// </summary>
        private bool TryExclSqrText(List<TokenPos> pairs, string str, out string cmtText, out string exclSqrStr)
        {
            int bgPos = -1;
            int edPos = -1;

            if (str.IndexOf('[') != -1)
            {
                bgPos = str.IndexOf('[');
            }

            edPos = pairs?.FirstOrDefault(x => x.BgPos == bgPos)?.EdPos ?? -1;

            if (bgPos != -1 && edPos != -1)
            {
                cmtText = str.Substring(0, bgPos);
                exclSqrStr = RtnSubTextExclPos(str, bgPos, edPos);
                return true;
            }

            cmtText = string.Empty;
            exclSqrStr = string.Empty;
            return false;
        }

        /// <summary>
        /// Answers whether the layer token carries an index; count is the element position computed
        /// from the declared array type of path, or -1 when the type is not found, is not an array,
        /// or TryGetIntIndexList or TryGetIndexCount fails.
        /// </summary>
        private bool IsVarInfoArray(LocalVarWorkSheet localVarWorkSheet, string path, VarTokenInfo varInfo, out int count)
        {
            if (varInfo.IsArray())
            {
                if (varTypeManager.TryGetVarTypeInLocalAndGlobalScope(localVarWorkSheet, path, out var type))
                {
                    if (type is ArrayType && varInfo.TryGetIntIndexList(out var indexList))
                    {
                        if ((type as ArrayType).TryGetIndexCount(indexList, out count))
                        {
                            return true;
                        }
                        indexList?.Clear();
                        indexList = null;
                    }
                }
                count = -1;
                return true;
            }
            count = -1;
            return false;
        }

        /// <summary>
        /// 註解內容預處理 1.分配表達式 2.放入中括號
        /// </summary>
        private void PreProccessSubComment(Variable var, out string subComment)
        {
            // For an array variable, the text is wrapped in [ ] so that a repeat count at the very
            // start, such as 2(a), follows '[' and matches the DistributeExpr pattern.
            // DistributeExpr then repeats until a pass changes nothing, which expands nested
            // counts one level per pass.
            bool isVarArray = var.DataType is ArrayType;
            subComment = var.SubComment;

            if (isVarArray)
                AddSqrBrktsAroundText(ref subComment);

            //分配表達式 (註解內容需特殊處理)
            while (DistributeExpr(subComment, out subComment)) { }

            // Removes the wrapper added above, leaving the expanded list without outer brackets.
            if (isVarArray)
                RmvSqrBrktsAroundText(ref subComment);
        }

        /// <summary>
        /// 取得目標index的註解內容 內容需特殊處理 1.移除多餘括號 2.移除]以前的內容   Pre:(1,2)[(1,2),(3,4)] Return:1
        /// </summary>
        /// <returns></returns>
        private bool GetAllSubCmtArrayBrktText(VarTokenInfo layerVar, List<VarTokenInfo> layerVars, int index, ref string subCmt, ref string content)
        {
            var flag = false;
            if (GetFirstLayerBrkt(content, out List<TokenPos> firstLayerBrkt))
            {
                if (index != -1 && index < firstLayerBrkt.Count)
                {
                    var str = RtnSubTextExclPos(content, firstLayerBrkt[index].BgPos, firstLayerBrkt[index].EdPos);

                    if (TryMatchingPairs(str, out List<TokenPos> pairs))
                    {
                        if (TryExclSqrText(pairs, str, out string cmtText, out string exclSqrText))
                        {
                            subCmt += AddStringSpace(cmtText);
                            content = exclSqrText;
                        }
                        else if (layerVar == layerVars?.Last() || layerVar == layerVars?.First())
                        {
                            subCmt += AddStringSpace(str);
                        }
                        flag = true;
                    }
                    ClearTokenPosList(ref pairs);
                }
                ClearTokenPosList(ref firstLayerBrkt);
            }
            if (flag)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 取得目標index的註解內容 內容需特殊處理 1.移除多餘括號 2.移除]以前的內容   Pre:(1,2)[(1,2),(3,4)] Return:1
        /// </summary>
        /// <returns></returns>
        private bool GetArrayBrktText(VarTokenInfo layerVar, List<VarTokenInfo> layerVars, int index, ref string subCmt, ref string content)
        {
            var flag = false;
            if (GetFirstLayerBrkt(content, out List<TokenPos> firstLayerBrkt))
            {
                if (index != -1 && index < firstLayerBrkt.Count)
                {
                    var str = RtnSubTextExclPos(content, firstLayerBrkt[index].BgPos, firstLayerBrkt[index].EdPos);

                    if (TryMatchingPairs(str, out List<TokenPos> pairs))
                    {
                        if (TryExclSqrText(pairs, str, out string cmtText, out string exclSqrText))
                        {
                            subCmt = cmtText;
                            content = exclSqrText;
                        }
                        else if (layerVar == layerVars?.Last())
                        {
                            subCmt = str;
                        }

                        flag = true;
                    }
                    ClearTokenPosList(ref pairs);
                }
                ClearTokenPosList(ref firstLayerBrkt);
            }
            if (flag)
            {
                return true;
            }

            subCmt = string.Empty;
            content = string.Empty;

            return false;
        }

        /// <summary>
        /// Finds the first top-level group whose opening parenthesis is immediately preceded by
        /// memName (case-insensitive), with that name at the start of expr or right after a comma,
        /// and returns the parenthesis position. Whitespace is not skipped, so "b (" or ", b(" do
        /// not match.
        /// </summary>
        private bool TryGetMemNamePos(string expr, string memName, List<TokenPos> firstLayerBrkt, out int bgPos)
        {
            bgPos = -1;
            foreach (var p in firstLayerBrkt)
            {
                var length = memName.Length;
                var posStPos = p.BgPos - length;
                // Guards against a name longer than the text before the parenthesis.
                if (posStPos > -1 && posStPos < expr.Length)
                {
                    var testMemNameStr = expr.Substring(posStPos, length);
                    if (testMemNameStr.Equals(memName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (posStPos == 0)
                        {
                            bgPos = p.BgPos;
                            return true;
                        }
                        else if (posStPos > 0 && expr.Substring(posStPos - 1, 1) == ",")
                        {
                            bgPos = p.BgPos;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The caller's variable is null afterwards; callers rebuild pairs with TryMatchingPairs
        /// before using them again.
        /// </summary>
        private void ClearTokenPosList(ref List<TokenPos> pairs)
        {
            pairs?.Clear();
            pairs = null;
        }

        /// <summary>
        /// Performs one expansion pass of repeat counts: every N(...) group directly after '[' or
        /// ',' is replaced by N comma-separated copies of (...), so [2(a),b] becomes [(a),(a),b].
        /// Returns true when anything changed, so callers loop until it returns false.
        /// </summary>
        public bool DistributeExpr(string inStr, out string ouStr)
        {
            var isNeedDistribute = true;
            ouStr = inStr;

            // The match ends at the '(' whose closing partner is looked up in pairs; if the text
            // is unbalanced, pairs is null and nothing is expanded.
            Regex regex = new Regex(@"(\[|,)[0-9]+\(", RegexOptions.Compiled);
            var matchedCollection = regex.Matches(inStr);
            TryMatchingPairs(inStr, out List<TokenPos> pairs);

            List<DistributeData> distList = new List<DistributeData>();
            int coveredEnd = -1;
            if (matchedCollection.Count > 0)
            {
                foreach (Match match in matchedCollection)
                {
                    int matchedIndex = match.Index;
                    string matchedStr = match.Value;

                    int openIndex = -1;
                    int closeIndex = -1;
                    string actionStr = "";

                    openIndex = matchedIndex + matchedStr.Length - 1;
                    if (pairs?.FirstOrDefault(x => x.BgPos == openIndex) != null)
                    {
                        closeIndex = pairs.FirstOrDefault(x => x.BgPos == openIndex).EdPos;
                        actionStr = RtnSubTextInclPos(inStr, openIndex, closeIndex);

                        // coveredEnd skips matches inside a group already replaced in this pass,
                        // which keeps the recorded positions valid; those inner counts wait for
                        // the next pass. Counts that do not fit an int are ignored, and a count of
                        // 0 removes the group.
                        if (matchedIndex > coveredEnd && int.TryParse(RtnSubTextExclPos(inStr, matchedIndex, openIndex), out int dist))
                        {
                            coveredEnd = closeIndex;
                            string ouputStr = string.Join(",", Enumerable.Repeat(actionStr, dist));
                            // Position is just after the '[' or ',' and RemoveLength covers the
                            // count plus the whole group, e.g. 4 characters for 2(a) matched at
                            // index 0.
                            distList.Add(new DistributeData()
                            {
                                Value = ouputStr,
                                Position = matchedIndex + 1,
                                RemoveLength = closeIndex - matchedIndex
                            }
                            );
                        }
                    }
                }

                // Edits are applied left to right to the working copy, with offset shifting each
                // later position by the length change of earlier ones (+3 when 2(a) becomes
                // (a),(a)).
                int offset = 0;
                foreach (DistributeData pushItem in distList)
                {
                    ouStr = ouStr.Remove(pushItem.Position + offset, pushItem.RemoveLength);
                    ouStr = ouStr.Insert(pushItem.Position + offset, pushItem.Value);
                    offset += pushItem.Value.Length - pushItem.RemoveLength;
                }

                isNeedDistribute = distList.Count > 0;
            }
            else
            {
                isNeedDistribute = false;
            }

            return isNeedDistribute;
        }

        public void AddSqrBrktsAroundText(ref string text)
        {
            text = $"[{text}]";
        }

        public void RmvSqrBrktsAroundText(ref string text)
        {
            string remStr = text;
            // Only strips when something lies between the brackets, so [] is kept as is.
            if (text.Length > 2 && text.StartsWith("[") && text.EndsWith("]"))
            {
                remStr = text.Substring(1, text.Length - 2);
            }
            text = remStr;
        }

        //返回包含兩端端點的子字符串
        public string RtnSubTextInclPos(string text, int bgPos, int edPos)
        {
            // Example: for a(bc) with positions 1 and 4, this gives (bc).
            return text.Substring(bgPos, edPos - bgPos + 1);
        }

        //返回不包含兩端端點的子字符串
        public string RtnSubTextExclPos(string text, int bgPos, int edPos)
        {
            // Example: for a(bc) with positions 1 and 4, this gives bc; adjacent positions give an
            // empty string.
            return text.Substring(bgPos + 1, edPos - bgPos - 1);
        }

        /// <summary>
        /// Pairs every '(' and '[' with its closer using a stack and returns the pairs sorted by
        /// opening position, so a(b[1]) gives ( at 1..6 and [ at 3..5. Mixed closers such as (], a
        /// closer with nothing open, leftover openers, or null or empty text return false with
        /// pairs null. Text without brackets succeeds with an empty list.
        /// </summary>
        public bool TryMatchingPairs(string expression, out List<TokenPos> pairs)
        {
            pairs = new List<TokenPos>();
            Stack<TokenPos> stack = new Stack<TokenPos>();
            if (string.IsNullOrEmpty(expression))
            {
                pairs = null;
                return false;
            }

            for (int index = 0; index < expression.Length; index++)
            {
                char c = expression[index];
                TokenPos tkobj = null;

                if (c == '[' || c == '(')
                {
                    stack.Push(new TokenPos(c, index, -1));
                }
                else if (c == ']' || c == ')')
                {
                    if (!stack.Any())
                    {
                        pairs = null;
                        return false;
                    }
                    switch (c)
                    {
                        case ')':
                            tkobj = stack.Pop();
                            if (tkobj.OpenToken == '(')
                            {
                                tkobj.EdPos = index;
                                pairs.Add(tkobj);
                            }
                            else
                            {
                                pairs = null;
                                return false;
                            }
                            break;

                        case ']':
                            tkobj = stack.Pop();
                            if (tkobj.OpenToken == '[')
                            {
                                tkobj.EdPos = index;
                                pairs.Add(tkobj);
                            }
                            else
                            {
                                pairs = null;
                                return false;
                            }
                            break;
                    }
                }
            }

            if (!stack.Any())
            {
                pairs = pairs.OrderBy(o => o.BgPos).ToList();
                return true;
            }
            else
            {
                pairs = null;
                return false;
            }
        }

        /// <summary>
        /// One pending replacement from a DistributeExpr pass, with Position measured in the
        /// unedited string.
        /// </summary>
        private class DistributeData
        {
            public string Value { get; set; }
            public int Position { get; set; }
            public int RemoveLength { get; set; }
        }
    }
}
