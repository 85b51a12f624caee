/*
 * Resolves variable names written as text, such as dotted member paths, array indexes, numeric bit
 * suffixes and enum members, to an address string and a BaseType. A name is resolved either
 * against a named source (a program POU, an FB instance path or a global sheet) or against a local
 * variable sheet plus the globals. Public entry points parse the name with VarTokenParser and send
 * names without a dot to the one-layer resolvers and dotted names to the multi-layer resolvers.
 * The multi-layer resolvers try derived-type members, bit access and enum values, and on the
 * local-sheet path also program POU and FB members, in a fixed order. Array element, struct member
 * and bit addresses come from virtual hooks that fail in this base class, so derived classes
 * supply them along with the abstract lookups. Two dictionaries cache earlier results by key
 * string, and only the Clean methods empty them, so stale entries survive project changes until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    /// <summary>
    /// Abstract base whose virtual hooks (array member, struct member, FB member, bit address, IEC
    /// conversions) all return false with an empty address and null type here. Unless a derived
    /// class overrides them, any name that needs an element, member or bit offset fails to resolve.
    /// The abstract members supply variable lookup by name or address, element shifting and type
    /// sizes.
    /// </summary>
    public abstract class VarAddressManager
    {
        /// <summary>
        /// 快取變數位址 在.AddCatche_TryGetVarAddressInLocalAndGlobalScope   cache的是 TryGetVarAddressInLocalAndGlobalScope 函數的結果
        /// </summary>
        private Dictionary<string, CacheItem> DicTryGetVarAddressInLocalAndGlobalScope;

        /// <summary>
        /// 快取變數位址 在 .AddCatche_TryGetVarAddressAndTypeWithSourceAndVarName   cache的是 TryGetVarAddressAndTypeWithSourceAndVarName 函數的結果
        /// </summary>
        private Dictionary<string, CacheItem> DicTryGetVarAddressAndTypeWithSourceAndVarName;

        /// <summary>
        /// VarTypeManager 物件
        /// </summary>
        private VarTypeManager varTypeManager;

        /// <summary>
        /// VarTokenParser 物件
        /// </summary>
        protected VarTokenParser VarTokenParser { get; private set; } = new VarTokenParser();

        /// <summary>
        /// Builds the helper objects and both caches once. The caches start empty, and the Add and
        /// Get methods use them without a null check, so they depend on this constructor having
        /// run.
        /// </summary>
        public VarAddressManager(ProgrammingProject programmingProject)
        {
            ProgrammingProject = programmingProject;
            // The VarTypeManager is built from the same project and handles the type and
            // array-index pass-through methods below. It shares no cache with this class.
            varTypeManager = new VarTypeManager(programmingProject);

            // Both caches use the default case-sensitive string comparer, so keys that differ only
            // in letter case are stored as separate entries.
            DicTryGetVarAddressAndTypeWithSourceAndVarName = new Dictionary<string, CacheItem>();
            DicTryGetVarAddressInLocalAndGlobalScope = new Dictionary<string, CacheItem>();
        }

        /// <summary>
        /// The project that every lookup queries for POUs, FB instances, global sheets and DUTs. It
        /// is set only in the constructor.
        /// </summary>
        protected ProgrammingProject ProgrammingProject { get; private set; }

        #region external function

        /// <summary>
        /// 取得 變數型態 by 變數名稱 In 區域 And 全域
        /// </summary>
        /// <param name="localVarWorkSheet">區域變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="type">變數型態</param>
        /// <returns>成功或失敗</returns>
        public bool TryGetVarTypeInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out BaseType type)
        {
            // Pure delegation to VarTypeManager. Neither cache is consulted or filled here.
            return varTypeManager.TryGetVarTypeInLocalAndGlobalScope(localVarWorkSheet, varName, out type);
        }

        public string ReplayEnumStringInArrayIdx(ProgrammingProject programmingProject, string varName)
        {
            // Uses the project passed as an argument, not the ProgrammingProject property, so a
            // caller can hand in a different project.
            return varTypeManager.ReplayEnumStringInArrayIdx(programmingProject, varName);
        }

        public bool TryPreProcessArrayIndex(LocalVarWorkSheet localVarWorkSheet, string varName, out string afterVarName)
        {
            // Delegation to VarTypeManager. afterVarName is whatever that helper produces, and the
            // boolean is its success flag.
            return varTypeManager.TryPreProcessArrayIndex(localVarWorkSheet, varName, out afterVarName);
        }

        /// <summary>
        /// Lists the address of every element of a one-variable array, in order, in upper case. The
        /// list starts at the variable's own address, and each later element is found by shifting
        /// the previous address by one element size through the derived GetAddressShiftTypeSize. A
        /// variable without an address, or one whose type is not ArrayType, yields an empty list
        /// rather than null.
        /// </summary>
        public IEnumerable<string> GetAllArrayVarMemberAddress(Variable arrayVariable)
        {
            List<string> addresses = new List<string>();

            if (!string.IsNullOrEmpty(arrayVariable.Address) && arrayVariable.DataType is ArrayType)
            {
                ArrayType arrayType = arrayVariable.DataType as ArrayType;
                // The element count comes from the array type itself, not from the variable. For a
                // three-element array the loop below runs twice, giving the base address plus two
                // shifted ones.
                int count = arrayType.GetArrayCount();
                string address = arrayVariable.Address;

                // The base address is the first element, so it is added before any shifting.
                addresses.Add(address.ToUpper());

                // The loop stops when count reaches 1, so it adds exactly count−1 further
                // addresses after the base one.
                while (count != 1)
                {
                    // Each shift starts from the previous result, so offsets accumulate element by
                    // element. The worksheet name and element type are passed so the derived class
                    // can choose the step size.
                    address = GetAddressShiftTypeSize(address, arrayVariable.VarWorkSheetName, arrayType.BaseType);
                    addresses.Add(address.ToUpper());

                    count--;
                }
            }

            return addresses;
        }

        /// <summary>
        /// 取得 變數位址 by 來源 & 變數名稱
        /// </summary>
        /// <param name="source">來源</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <returns>成功或失敗</returns>
        public bool TryGetVarAddressWithSource(string source, string varName, out string address, out BaseType type)
        {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(varName))
            {
                address = string.Empty;
                type = null;
                return false;
            }

            string resultAddress = string.Empty;

            // Any dot sends the name down the multi-layer path. This covers struct members
            // ("s.m"), bit access ("w.3") and enum members ("Color.Red") alike, and the
            // multi-layer resolver tells them apart.
            if (varName.Contains("."))
            {
                LayerVarTokenInfo layerVariableInfo = VarTokenParser.GetLayerVariableInfo(varName);
                bool result = TryGetMultiLayerVarAddressWithSource(source, layerVariableInfo, out resultAddress, out type);
                address = resultAddress.ToUpper();
                return result;
            }
            else
            {
                // Without a dot the name can still carry an index, as in "arr[2]"; the one-layer
                // resolver handles that case.
                VarTokenInfo varInfo = VarTokenParser.GetVariableInfo(varName);
                bool result = TryGetOneLayerVarAddressWithSource(source, varInfo, out resultAddress, out type);
                address = resultAddress.ToUpper();
                return result;
            }
        }

        /// <summary>
        /// 取得 變數位址 by 來源 & 變數名稱
        /// </summary>
        /// <param name="source">來源</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <returns>成功或失敗</returns>
        public bool TryGetVarAddressWithSource(string source, string varName, out string address)
        {
            string resultAddress = string.Empty;
            // Overload that drops the type. Upper-casing a second time leaves the result
            // unchanged.
            bool result = TryGetVarAddressWithSource(source, varName, out resultAddress, out BaseType type);
            address = resultAddress.ToUpper();
            return result;
        }

        /// <summary>
        /// [20211217] 新增同函數不同參數時發生不論推算正確與否,結果都唯一化問題(例如要求使用加密時發生錯誤，但是只有第一次會跳出錯誤,之後就不會跳了)
        /// </summary>
        /// <param name="localVarWorkSheet"></param>
        /// <param name="varName"></param>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <param name="IsEditorMode"></param>
        public void AddCatche_TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, string address, BaseType type, bool IsEditorMode, bool result)
        {
            // The key joins sheet name, variable name and editor flag with '@', for example
            // "Main@Counter@False". The same name therefore caches separately per sheet and per
            // mode. The sheet must not be null, because its Name is read.
            string key = localVarWorkSheet.Name + "@" + varName + "@" + IsEditorMode.ToString();
            // Dictionary.Add throws on a duplicate key, so a caller must check
            // GetCache_TryGetVarAddressInLocalAndGlobalScope first. Storing the result flag lets a
            // failed lookup be cached and replayed as a failure instead of being repeated.
            DicTryGetVarAddressInLocalAndGlobalScope.Add(key, new CacheItem(address, type, result));
        }

        public void CleanCatche_TryGetVarAddressInLocalAndGlobalScope()
        {
            // Removes all entries. Nothing in this class removes single entries, so this is the
            // only way to drop stale results for this cache.
            DicTryGetVarAddressInLocalAndGlobalScope?.Clear();
        }

        /// <summary>
        /// The return value says only whether the key was cached. The success of the original
        /// lookup comes back separately in result. On a miss, address is "", type is null and
        /// result is false.
        /// </summary>
        public bool GetCache_TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode, out bool result)
        {
            // Must build the key exactly like AddCatche_TryGetVarAddressInLocalAndGlobalScope, or
            // hits will never occur.
            string key = localVarWorkSheet.Name + "@" + varName + "@" + IsEditorMode.ToString();
            address = "";
            type = null;
            result = false;
            if (DicTryGetVarAddressInLocalAndGlobalScope.ContainsKey(key))
            {
                var cacheItem = DicTryGetVarAddressInLocalAndGlobalScope[key];
                address = cacheItem.address;
                type = cacheItem.type;
                result = cacheItem.result;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The key is the raw combined "source.var" string as given, so "Main.x" and "main.x" are
        /// cached independently. A duplicate key makes Dictionary.Add throw.
        /// </summary>
        public void AddCatche_TryGetVarAddressAndTypeWithSourceAndVarName(string sourceAndVarName, string address, BaseType type, bool result)
        {
            string key = sourceAndVarName;
            DicTryGetVarAddressAndTypeWithSourceAndVarName.Add(key, new CacheItem(address, type, result));
        }

        public void CleanCatche_TryGetVarAddressAndTypeWithSourceAndVarName()
        {
            DicTryGetVarAddressAndTypeWithSourceAndVarName?.Clear();
        }

        /// <summary>
        /// As with the other cache, the return value means a cache hit, and result carries the
        /// cached success flag of the lookup.
        /// </summary>
        public bool GetCatche_TryGetVarAddressAndTypeWithSourceAndVarName(string sourceAndVarName, out string address, out BaseType type, out bool result)
        {
            address = "";
            type = null;
            result = false;
            string key = sourceAndVarName;
            if (DicTryGetVarAddressAndTypeWithSourceAndVarName.ContainsKey(key))
            {
                var cacheItem = DicTryGetVarAddressAndTypeWithSourceAndVarName[key];
                address = cacheItem.address;
                type = cacheItem.type;
                result = cacheItem.result;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears both caches together. Call it whenever variables, addresses or POUs change, since
        /// cached results, including failures, otherwise stay in place.
        /// </summary>
        public void CleanVarAddrCache()
        {
            CleanCatche_TryGetVarAddressAndTypeWithSourceAndVarName();
            CleanCatche_TryGetVarAddressInLocalAndGlobalScope();
        }

        /// <summary>
        /// 取得 變數位址 by 來源跟變數名稱連成的單一字串
        /// </summary>
        /// <param name="sourceAndVarName"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool TryGetVarAddressAndTypeWithSourceAndVarName(string sourceAndVarName, out string address, out BaseType type)
        {
            if (GetCatche_TryGetVarAddressAndTypeWithSourceAndVarName(sourceAndVarName, out string cacheAddress, out BaseType cacheType, out bool cacheResult))
            {
                address = cacheAddress;
                type = cacheType;
                return cacheResult;
            }

            string result = string.Empty;
            // Segments are split on every dot. Array indexes stay attached to their segment, as in
            // "arr[2]".
            string[] strs = sourceAndVarName.Split('.');
            string resultFbInstanceName = string.Empty; // fb內部變數
            string resultGlobalOrProgramVarName = string.Empty; // global /Program對的變數
            // Once the first segment is handled this flag is true, so a global sheet name or POU
            // name is only accepted as the source when it is the very first segment.
            bool haveSources = false; // 前兩步迴圈如果找到改為ture, 確保只有第一層可以為global和program對

            // 解析source & resultFbInstanceName & varName
            foreach (string strRaw in strs)
            {
                // str drops any index so it can be used for plain name lookups in the global
                // sheets. strRaw keeps the index for building paths and names.
                string str = strRaw.Split('[').FirstOrDefault();

                // The candidate FB path is the source built so far plus "." plus the segment. For
                // "Main.fb1.x", "Main" becomes the source at the POU check; then "Main.fb1", if
                // registered as an FB instance path, extends it, and "x" falls through to the
                // variable name.
                if (ProgrammingProject.FbInstanceManager.TryGetFbInstanceByPath(resultFbInstanceName + "." + strRaw, out FbInstance allFbInstanceList))
                {
                    resultFbInstanceName += "." + strRaw;
                }
                else if (ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(strRaw) && haveSources == false)
                {
                    // A global sheet name as the first segment becomes the source, so "G.x"
                    // resolves "x" within sheet G.
                    resultFbInstanceName += strRaw;
                }
                else if (ProgrammingProject.PouManager.IsPouExist(strRaw) && haveSources == false)
                {
                    resultFbInstanceName += strRaw;
                }
                else if (string.IsNullOrWhiteSpace(resultFbInstanceName) && ProgrammingProject.GlobalVarManager.TryGetVariableByName(str, out Variable variable))
                {
                    if (string.IsNullOrWhiteSpace(resultFbInstanceName))
                    {
                        // Sheets are scanned in list order, and the first sheet holding the name
                        // supplies the source name.
                        foreach (GlobalVarWorkSheet var in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                        {
                            if (var.TryGetVariableByName(str, out Variable haveVariable))
                            {
                                resultFbInstanceName = var.Name;
                                break;
                            }
                        }
                    }
                    // A global whose type name matches a POU is treated as an FB instance and
                    // joins the source path. For sheet "G" holding "fbA" this gives source
                    // "G.fbA", and later segments become the variable name.
                    if (ProgrammingProject.PouManager.IsPouExist(variable.DataType.ToString()))
                    {
                        if (resultFbInstanceName == string.Empty)
                        {
                            resultFbInstanceName += strRaw;
                        }
                        else
                        {
                            resultFbInstanceName += "." + strRaw;
                        }
                    }
                    else
                    {
                        // A global of any other type starts the variable name, and later segments
                        // are appended to it as members.
                        if (resultGlobalOrProgramVarName == string.Empty)
                        {
                            resultGlobalOrProgramVarName += strRaw;
                        }
                        else
                        {
                            resultGlobalOrProgramVarName += "." + strRaw;
                        }
                    }
                }
                else
                {
                    // Segments matching none of the source forms become part of the variable name,
                    // joined by dots. For example "s" then "m" gives "s.m".
                    if (resultGlobalOrProgramVarName == string.Empty)
                    {
                        resultGlobalOrProgramVarName += strRaw;
                    }
                    else
                    {
                        resultGlobalOrProgramVarName += "." + strRaw;
                    }
                }

                haveSources = true;
            }

            // If no source was recognised, resultFbInstanceName is empty and
            // TryGetVarAddressWithSource fails straight away. A name that is neither sheet-, POU-
            // or FB-prefixed nor a global therefore fails.
            bool isSuccess = TryGetVarAddressWithSource(resultFbInstanceName, resultGlobalOrProgramVarName, out result, out type);
            address = result.ToUpper();
            // Failures are cached too, under the unmodified input string. The cache check at the
            // top prevents a duplicate Add for the same string.
            AddCatche_TryGetVarAddressAndTypeWithSourceAndVarName(sourceAndVarName, address, type, isSuccess);
            return isSuccess;
        }

        /// <summary>
        /// 取得 變數位址 by 來源跟變數名稱連成的單一字串
        /// </summary>
        /// <param name="sourceAndVarName"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool TryGetVarAddressWithSourceAndVarName(string sourceAndVarName, out string address)
        {
            // Overload that drops the type. It shares the same cache as the full method.
            bool isSuccess = TryGetVarAddressAndTypeWithSourceAndVarName(sourceAndVarName, out address, out BaseType type);
            return isSuccess;
        }

        /// <summary>
        /// 取得 變數位址 & 變數型態 By 本身程式 or.global
        /// </summary>
        /// <param name="localVarWorkSheet">區域變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <param name="type">型態</param>
        /// <returns>成功或失敗</returns>
        public virtual bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode = false)
        {
            if (string.IsNullOrEmpty(varName))
            {
                address = string.Empty;
                type = null;
                return false;
            }

            string resultAddress = string.Empty;

            if (varName.Contains("."))
            {
                LayerVarTokenInfo layerVariableInfo = VarTokenParser.GetLayerVariableInfo(varName);
                // With four arguments this binds to the private multi-layer overload, which ends
                // with the bit step that has no editor flag.
                bool result = TryGetMultiLayerVarAddressWithLocalVarWorkSheet(localVarWorkSheet, layerVariableInfo, out resultAddress, out type);
                address = resultAddress.ToUpper();
                return result;
            }
            else
            {
                VarTokenInfo varInfo = VarTokenParser.GetVariableInfo(varName);
                // With four arguments this binds to the one-layer overload that looks names up
                // through ProgrammingProject.TryGetVarInLocalAndGlobal, not the abstract
                // TryGetVarInLocalAndGlobal.
                bool result = TryGetOneLayerVarAddressWithLocalVarWorkSheet(localVarWorkSheet, varInfo, out resultAddress, out type);
                address = resultAddress.ToUpper();
                return result;
            }
        }

        /// <summary>
        /// 取得 變數位址 & 變數型態 By 本身程式 or.global
        /// </summary>
        /// <param name="localVarWorkSheet">區域變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <param name="type">型態</param>
        /// <returns>成功或失敗</returns>
        public virtual bool TryGetVarToIecAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type)
        {
            bool result = false;
            address = string.Empty;
            type = null;

            return result;
        }

        /// <summary>
        /// 取得 變數位址 & 變數型態 By 本身程式 or.global 給 unit test使用
        /// </summary>
        /// <param name="localVarWorkSheet">區域變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <param name="type">型態</param>
        /// <returns>成功或失敗</returns>
        public virtual bool TryGetIecAddressToAhAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type)
        {
            bool result = false;
            address = string.Empty;
            type = null;

            return result;
        }

        /// <summary>
        /// 取得 變數位址 By 本身程式 or.global
        /// </summary>
        /// <param name="localVarWorkSheet">區域變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <returns>成功或失敗</returns>
        public bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address)
        {
            string resultAddress = string.Empty;
            // Always resolves in non-editor mode and drops the type.
            bool result = TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, out resultAddress, out BaseType type, false);
            address = resultAddress.ToUpper();
            return result;
        }

        /// <summary>
        /// Turns a source name into a local sheet and then resolves within that sheet plus the
        /// globals. A program POU name is tried first, then an FB instance path. If neither
        /// matches, the sheet stays null and is passed on unchanged. TryGetVarAddressInGlobal
        /// reaches this path by passing an empty source.
        /// </summary>
        public bool TryGetVarAddressInLocalAndGlobalScope(string localSource, string varName, out string address, out BaseType type)
        {
            LocalVarWorkSheet localVarWorkSheet = null;

            if (this.ProgrammingProject.PouManager.TryGetProgramPouByName(localSource, out POU program))
            {
                // The "as" cast leaves the sheet null when the POU's sheet is not a
                // LocalVarWorkSheet.
                localVarWorkSheet = program.GetVarWorkSheet() as LocalVarWorkSheet;
            }
            else if (this.ProgrammingProject.FbInstanceManager.TryGetFbInstanceByPath(localSource, out PelreLin.DranoVel.Programming.Project.Instance.FbInstance fbInstance))
            {
                // An FB instance carries its own local sheet, so members are resolved per instance
                // path rather than per FB type.
                localVarWorkSheet = fbInstance.LocalVarWorkSheet;
            }

            string resultAddress = string.Empty;
            bool result = TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, out resultAddress, out type, false);
            address = resultAddress.ToUpper();
            return result;
        }

        public bool TryGetVarAddressInLocalAndGlobalScope(string localSource, string varName, out string address)
        {
            string resultAddress = string.Empty;
            bool result = TryGetVarAddressInLocalAndGlobalScope(localSource, varName, out resultAddress, out BaseType type);
            address = resultAddress.ToUpper();
            return result;
        }

        public bool TryGetVarAddressInGlobal(string varName, out string address)
        {
            string resultAddress = string.Empty;
            // An empty source matches neither a program nor an FB instance, so the lookup runs
            // with a null local sheet.
            bool result = TryGetVarAddressInLocalAndGlobalScope(string.Empty, varName, out resultAddress);
            address = resultAddress.ToUpper();
            return result;
        }

        public bool TryGetRegisterUsageAddress(string sourceName, string varName, out string address)
        {
            BaseType type = null;
            // Overload that discards the type.
            return TryGetRegisterUsageAddressAndType(sourceName, varName, out address, out type);
        }

        /// <summary>
        /// Resolves a name for register usage. A name that is already a valid user-typed address is
        /// returned as is. Otherwise the name is qualified with the source when the source's POU or
        /// FB declares it, and resolved through the combined-string resolver. Success also requires
        /// the resolved address to pass the same validity check. On failure, address and dataType
        /// may still hold the resolved values, so only the return value tells success.
        /// </summary>
        public bool TryGetRegisterUsageAddressAndType(string sourceName, string varName, out string address, out BaseType dataType)
        {
            dataType = null;
            address = string.Empty;

            if (!string.IsNullOrWhiteSpace(varName))
            {
                // Normalisation runs before both validity checks, so they see the normalised text.
                varName = NormalizeUtility.NormalizeIspAddress(varName);

                // The "== true" comparison treats a missing project or AddressManager as "not a
                // valid address" instead of throwing.
                if (this.ProgrammingProject?.AddressManager?.IsValidUserKeyinVarAddressInCode(varName) == true)
                {
                    address = varName;
                    return true;
                }

                //先向上抓POU級的Var
                bool isFroundInPou = false;
                string wholeNmae = "";

                if (!string.IsNullOrWhiteSpace(sourceName))
                {
                    //ISP (Pou)FBInstant
                    POU pou = null;
                    PelreLin.DranoVel.Programming.Project.Instance.FbInstance fbInstance = null;
                    //確保變數名稱單純(ExpNew(_/%UW0/MB30/%MW2)@E,ExpNew(_/%UW0/MB31/%MW4)
                    string pureVarName = varName.Split('.', '[', ']', '@').Where(x => !string.IsNullOrWhiteSpace(x)).FirstOrDefault();

                    // Any POU by that name is tried before an FB instance path; this uses the
                    // project's general POU lookup, not the program-only one.
                    if (this.ProgrammingProject?.TryGetPouByName(sourceName, out pou) == true)
                    {
                        isFroundInPou = pou.TryGetVariableByName(pureVarName, out Variable arg1);
                    }
                    else if (this.ProgrammingProject?.FbInstanceManager?.TryGetFbInstanceByPath(sourceName, out fbInstance) == true)
                    {
                        // The variable is looked up on the FB's POU definition, so the check is
                        // about declarations, not about the instance's values.
                        isFroundInPou = fbInstance.FbPou.TryGetVariableByName(pureVarName, out Variable arg2);
                    }
                }

                // For source "Main" declaring "cnt", the name becomes "Main.cnt". Otherwise the
                // bare name is left for the combined-string resolver to find as a global or a
                // sheet-prefixed name.
                if (isFroundInPou)
                {
                    wholeNmae = sourceName + "." + varName;
                }
                else
                {
                    wholeNmae = varName;
                }

                //確保不帶@E或@M這類的字
                if (wholeNmae.Contains("@"))
                {
                    // Cuts at the first '@', so "Main.x@E" becomes "Main.x". Suffixes of this form
                    // are not part of any source or variable path.
                    wholeNmae = wholeNmae.Substring(0, wholeNmae.IndexOf("@"));
                }

                // Resolution goes through the cached combined-string path, so repeated calls for
                // the same qualified name reuse earlier results until the cache is cleared.
                if (this.TryGetVarAddressAndTypeWithSourceAndVarName(wholeNmae, out address, out dataType) &&
                    this.ProgrammingProject?.AddressManager?.IsValidUserKeyinVarAddressInCode(address) == true)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion external function

        #region Private Method

        /// <summary>
        /// Treats a two- or three-layer name as "DUT.member" or "A.B.member". The DUT is looked up
        /// by the name before the last dot, and the member's numeric value is returned as text in
        /// the address slot. For "Color.Red" with Red = 2 the result is "2" with type UINT. Any
        /// indexed layer, any other layer count, a missing DUT, a non-enum DUT or an unknown member
        /// fails.
        /// </summary>
        protected virtual bool TryGetEnumValue(LayerVarTokenInfo enumMember, out string value, out BaseType type)
        {
            string dut;
            string member;

            if (enumMember.IsTwoLayer())
            {
                if (enumMember.LayerVariables[0].IsArray() || enumMember.LayerVariables[1].IsArray())
                {
                    value = string.Empty;
                    type = null;
                    return false;
                }

                dut = enumMember.LayerVariables[0].BaseName;
                member = enumMember.LayerVariables[1].BaseName;
            }
            else if (enumMember.IsThreeLayer())
            {
                if (enumMember.LayerVariables[0].IsArray() || enumMember.LayerVariables[1].IsArray() || enumMember.LayerVariables[2].IsArray())
                {
                    value = string.Empty;
                    type = null;
                    return false;
                }

                // In the three-layer form the first two layers are joined back into one DUT name,
                // so the DUT lookup must accept a dotted name.
                dut = enumMember.LayerVariables[0].BaseName + "." + enumMember.LayerVariables[1].BaseName;
                member = enumMember.LayerVariables[2].BaseName;
            }
            else
            {
                value = string.Empty;
                type = null;
                return false;
            }

            if (this.ProgrammingProject.TryGetDut(dut, out DataType dutDataType))
            {
                BaseType baseType = dutDataType.BaseType;

                if (baseType is EnumType enumType && enumType.TryGetEnumValueByName(member, out EnumValue arg))
                {
                    // A member without an explicit value yields "0", because GetValueOrDefault
                    // turns null into zero. The type is always reported as UINT, whatever the
                    // enum's underlying type.
                    value = arg.ItemValue.GetValueOrDefault().ToString();
                    type = new ElementaryType(ElementaryDataType.UINT);
                    return true;
                }
            }

            value = string.Empty;
            type = null;
            return false;
        }

        /// <summary>
        /// Placeholder hook: returns false, an empty address and a null type unless a derived class
        /// overrides it. Every indexed access in this class depends on an override.
        /// </summary>
        protected virtual bool TryGetArrayMemeberAddress(ArrayType arrayType, VarTokenInfo variableInfo, string baseAddress, string workSheetName, out string address, out BaseType type)
        {
            address = string.Empty;
            type = null;
            return false;
        }

        /// <summary>
        /// 取得 變數所有型態 & 位置
        /// </summary>
        private bool TryGetMultiLayerVarAddressWithSource(string source, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type)
        {
            type = null;
            if (layerVariableInfo.LayerCount == 0)
            {
                address = string.Empty;
                return false;
            }

            string baseAddress = string.Empty;
            VarTokenInfo variableInfo = layerVariableInfo.LayerVariables[0];
            string currentType = string.Empty;
            // If any layer is flagged with dynamic indexes the lookup fails before any project
            // query, since no fixed address can be produced.
            if (layerVariableInfo.IsHavingDynamicIndexsInLayers())
            {
                address = string.Empty;
                return false;
            }

            // Failing here is final: a first layer that is a derived-type variable, or an indexed
            // derived-type array, never falls through to bit or enum handling.
            if (TryGetDerivedTypeVarsDutTypeAndBaseAddressInSource(source, variableInfo, out currentType, out baseAddress))
            {
                if (TryGetVarMemberAddress(currentType, layerVariableInfo, baseAddress, out address, out type))
                {
                    return true;
                }
                else
                {
                    address = string.Empty;
                    return false;
                }
            }

            // The bit step only succeeds for exactly two layers with an integer second layer, such
            // as "w.3".
            if (TryGetVarAddressWithBit(source, layerVariableInfo, out address, out type))
            {
                return true;
            }

            // The bit step resets address on failure but can leave type set when the first layer
            // resolved to something. Enum lookup is tried only when type is still null, so a real
            // variable name is not taken for an enum type.
            if (string.IsNullOrWhiteSpace(address) && type == null)
            {
                if (TryGetEnumValue(layerVariableInfo, out address, out type))
                {
                    return true;
                }
                else
                {
                    address = string.Empty;
                    return false;
                }
            }
            else
            {
                address = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// One-layer lookup with a source. An indexed name needs a constant index and a variable of
        /// ArrayType, and the element address then comes from the TryGetArrayMemeberAddress hook. A
        /// plain name returns the variable's own address and type.
        /// </summary>
        private bool TryGetOneLayerVarAddressWithSource(string source, VarTokenInfo varInfo, out string address, out BaseType type)
        {
            if (varInfo.IsArray())
            {
                if (!varInfo.IsHavingDynamicIndexs() &&
                    this.ProgrammingProject.TryGetVarWithSource(source, varInfo.BaseName, out Variable argVariable) &&
                    argVariable.DataType is ArrayType arrayType)
                {
                    return TryGetArrayMemeberAddress(arrayType, varInfo, argVariable.Address, argVariable.VarWorkSheetName, out address, out type);
                }
                else
                {
                    address = string.Empty;
                    type = null;
                    return false;
                }
            }
            else
            {
                // Returns the stored address without upper-casing; the public callers upper-case
                // it.
                return TryGetVarAddressByOnlyVarNameWithSource(source, varInfo.BaseName, out address, out type);
            }
        }

        /// <summary>
        /// Finds the DUT by the derived type name and passes its BaseType, the whole layer list and
        /// the base address to TryGetMemberAddress. An unknown DUT fails with an empty address and
        /// null type.
        /// </summary>
        protected virtual bool TryGetVarMemberAddress(string derivedTypeName, LayerVarTokenInfo layerVarInfo, string baseAddress, out string address, out BaseType type)
        {
            if (this.ProgrammingProject.TryGetDut(derivedTypeName, out DataType dut))
            {
                if (TryGetMemberAddress(dut.BaseType, layerVarInfo, baseAddress, out address, out type))
                {
                    return true;
                }
                else
                {
                    address = string.Empty;
                    type = null;
                    return false;
                }
            }
            else
            {
                address = string.Empty;
                type = null;
                return false;
            }
        }

        /// <summary>
        /// Placeholder hook: member offsets are computed only by a derived override, so struct
        /// member access fails in the base class.
        /// </summary>
        protected virtual bool TryGetMemberAddress(BaseType firstLayerType, LayerVarTokenInfo layerVarInfo, string baseAddress, out string address, out BaseType type)
        {
            address = "";
            type = null;
            return false;
        }

        /// <summary>
        /// Direct lookup by source and name. On success the variable's address and data type are
        /// returned unchanged.
        /// </summary>
        protected virtual bool TryGetVarAddressByOnlyVarNameWithSource(string source, string varName, out string address, out BaseType type)
        {
            if (this.ProgrammingProject.TryGetVarWithSource(source, varName, out Variable argVariable))
            {
                address = argVariable.Address;
                type = argVariable.DataType;
                return true;
            }
            else
            {
                address = string.Empty;
                type = null;
                return false;
            }
        }

        /// <summary>
        /// Checks whether the first layer is a derived-type variable in the source and yields its
        /// type name and base address. A plain derived variable must be written without an index.
        /// An array must be indexed and have a derived element type, in which case the element
        /// address comes from TryGetArrayMemeberAddress. An index on a non-array, or an array
        /// without an index, fails. currentType can stay filled when the array element address
        /// fails.
        /// </summary>
        protected bool TryGetDerivedTypeVarsDutTypeAndBaseAddressInSource(string source, VarTokenInfo variableInfo, out string currentType, out string address)
        {
            currentType = string.Empty;
            address = string.Empty;
            if (this.ProgrammingProject.TryGetVarWithSource(source, variableInfo.BaseName, out Variable variable))
            {
                if (variable.DataType is DerivedType derivedType && !variableInfo.IsArray())
                {
                    currentType = derivedType.Name;
                    address = variable.Address;
                    return true;
                }
                else if (variable.DataType is ArrayType arrayType && variableInfo.IsArray())
                {
                    if (arrayType.BaseType is DerivedType matchedType)
                    {
                        // The element type name is set before the element address is known, so on
                        // failure currentType may be non-empty while the method returns false.
                        currentType = matchedType.Name;
                        if (TryGetArrayMemeberAddress(arrayType, variableInfo, variable.Address, variable.VarWorkSheetName, out address, out BaseType temp))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same rules as the source-based version above, but the variable is looked up in the local
        /// sheet and then the globals.
        /// </summary>
        protected bool TryGetDerivedTypeVarsDutTypeAndBaseAddressInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, VarTokenInfo variableInfo, out string currentType, out string address)
        {
            currentType = string.Empty;
            address = string.Empty;
            if (this.ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, variableInfo.BaseName, out Variable variable))
            {
                if (variable.DataType is DerivedType derivedType && !variableInfo.IsArray())
                {
                    currentType = derivedType.Name;
                    address = variable.Address;
                    return true;
                }
                else if (variable.DataType is ArrayType arrayType && variableInfo.IsArray())
                {
                    if (arrayType.BaseType is DerivedType matchedType)
                    {
                        currentType = matchedType.Name;
                        if (TryGetArrayMemeberAddress(arrayType, variableInfo, variable.Address, variable.VarWorkSheetName, out address, out BaseType temp))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Placeholder hook for FB-typed member access: returns false unless a derived class
        /// overrides it.
        /// </summary>
        protected virtual bool TryGetFbTypeVarMemberAddress(LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type)
        {
            address = string.Empty;
            type = null;
            return false;
        }

        /// <summary>
        /// Placeholder hook that turns a base address plus bit number into a bit address. In the
        /// base class it fails, which sends TryGetVarAddressWithBit to its fallbacks.
        /// </summary>
        protected virtual bool TryGetAddressWithExtraBitValue(string address, int bitValue, BaseType type, out string result)
        {
            result = string.Empty;
            return false;
        }

        /// <summary>
        /// Handles "name.N" bit access, where N parses as an integer, for exactly two layers. The
        /// first layer is re-parsed from its original text so any index is kept. If it resolves and
        /// the hook produces a bit address, the result is that address with type BOOL. If it
        /// resolves to an empty address, the method succeeds with an empty address and BOOL. Every
        /// failing path ends with an empty address, but type may keep a value.
        /// </summary>
        protected bool TryGetVarAddressWithBit(string source, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type, bool isEditorMode = false)
        {
            type = null;
            if (layerVariableInfo.LayerCount == 2 && !layerVariableInfo.LayerVariables[1].IsArray() && int.TryParse(layerVariableInfo.LayerVariables[1].BaseName, out int bitValue))
            {
                VarTokenInfo varInfo = VarTokenParser.GetVariableInfo(layerVariableInfo.LayerVariables[0].OriginalName);
                if (TryGetOneLayerVarAddressWithSource(source, varInfo, out address, out type))
                {
                    if (TryGetAddressWithExtraBitValue(address, bitValue, type, out string bitAddress))
                    {
                        address = bitAddress;
                        type = new ElementaryType(ElementaryDataType.BOOL);
                        return true;
                    }
                    else if (string.IsNullOrWhiteSpace(address))
                    {
                        type = new ElementaryType(ElementaryDataType.BOOL);
                        return true;
                    }
                }
                else
                {
                    // When the base lookup fails but a hook still reported a type with no address,
                    // the type is narrowed to BOOL if N fits the type's width: 0–7 for SINT, USINT
                    // and BYTE; 0–15 for INT, UINT and WORD; 0–31 for the DINT group; 0–63 for the
                    // LINT group. The method still returns false, but its caller then sees a
                    // non-null type and skips the enum attempt.
                    if (string.IsNullOrWhiteSpace(address) && type != null)
                    {
                        if (type is ElementaryType elementaryType)
                        {
                            switch (elementaryType.DataType)
                            {
                                case ElementaryDataType.SINT:
                                case ElementaryDataType.USINT:
                                case ElementaryDataType.BYTE:
                                    // [ 20200623 ] 真正解法應是把dut item的資料型態一起帶回來，因為有些是回bool型態有些回byte型態，這邊先暫時限縮
                                    if (bitValue >= 0 && bitValue <= 7)
                                    {
                                        type = new ElementaryType(ElementaryDataType.BOOL);
                                    }

                                    break;

                                case ElementaryDataType.INT:
                                case ElementaryDataType.UINT:
                                case ElementaryDataType.WORD:
                                    if (bitValue >= 0 && bitValue <= 15)
                                    {
                                        type = new ElementaryType(ElementaryDataType.BOOL);
                                    }

                                    break;

                                case ElementaryDataType.DINT:
                                case ElementaryDataType.UDINT:
                                case ElementaryDataType.DWORD:
                                    if (bitValue >= 0 && bitValue <= 31)
                                    {
                                        type = new ElementaryType(ElementaryDataType.BOOL);
                                    }

                                    break;

                                case ElementaryDataType.LINT:
                                case ElementaryDataType.ULINT:
                                case ElementaryDataType.LWORD:
                                    if (bitValue >= 0 && bitValue <= 63)
                                    {
                                        type = new ElementaryType(ElementaryDataType.BOOL);
                                    }

                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            // Failing paths all reach this point. The address is cleared, but type is left as set
            // above, and TryGetMultiLayerVarAddressWithSource relies on that type.
            address = string.Empty;
            return false;
        }

        /// <summary>
        /// If the first layer names a program POU, that layer is removed and the rest is resolved
        /// with the POU as source. "Main.cnt" becomes source "Main" with "cnt", and "Main.s.m" goes
        /// to the multi-layer source path. An indexed first layer, or one that is not a program
        /// name, fails.
        /// </summary>
        private bool TryGetProgramPouVarAddress(LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type)
        {
            //移除第一層ProgramPouName
            if (layerVariableInfo.LayerCount == 0)
            {
                address = string.Empty;
                type = null;
                return false;
            }

            if (layerVariableInfo.LayerVariables[0].IsArray())
            {
                address = string.Empty;
                type = null;
                return false;
            }
            if (this.ProgrammingProject.PouManager.TryGetProgramPouByName(layerVariableInfo.LayerVariables[0].BaseName, out POU pou))
            {
                // RemoveAt changes the caller's layer list. Any step run after this one, such as
                // the FB member step, sees the layers without the POU name. A lone POU name leaves
                // zero layers, which the multi-layer resolver rejects.
                layerVariableInfo.LayerVariables.RemoveAt(0);
                if (layerVariableInfo.LayerCount == 1)
                {
                    return TryGetOneLayerVarAddressWithSource(pou.Name, layerVariableInfo.LayerVariables[0], out address, out type);
                }
                else
                {
                    return TryGetMultiLayerVarAddressWithSource(pou.Name, layerVariableInfo, out address, out type);
                }
            }
            else
            {
                address = string.Empty;
                type = null;
                return false;
            }
        }

        /// <summary>
        /// Placeholder overload without an editor flag. The four-argument call in the private
        /// multi-layer resolver binds here, not to the optional-parameter overload below.
        /// </summary>
        protected virtual bool TryGetVarAddressWithBit(LocalVarWorkSheet localVarWorkSheet, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type)
        {
            type = null;
            address = string.Empty;
            return false;
        }

        /// <summary>
        /// Placeholder overload with the editor flag. The protected multi-layer resolver calls it
        /// with five arguments.
        /// </summary>
        protected virtual bool TryGetVarAddressWithBit(LocalVarWorkSheet localVarWorkSheet, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type, bool isEditorMode = false)
        {
            type = null;
            address = string.Empty;
            return false;
        }

        /// <summary>
        /// Resolves a dotted name for a local sheet while passing the editor flag to the bit step.
        /// The order is derived-type members, where failure is final, then bit access, enum value,
        /// program POU path and FB member. Unlike the source-based path, the enum is tried
        /// regardless of what the bit step left in type.
        /// </summary>
        protected bool TryGetMultiLayerVarAddressWithLocalVarWorkSheet(LocalVarWorkSheet localVarWorkSheet, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type, bool IsEditorMode = false)
        {
            if (layerVariableInfo.LayerCount == 0)
            {
                address = string.Empty;
                type = null;
                return false;
            }
            string baseAddress = string.Empty;
            VarTokenInfo variableInfo = layerVariableInfo.LayerVariables[0];
            string currentType = string.Empty;
            if (layerVariableInfo.IsHavingDynamicIndexsInLayers())
            {
                address = string.Empty;
                type = null;
                return false;
            }

            if (TryGetDerivedTypeVarsDutTypeAndBaseAddressInLocalAndGlobal(localVarWorkSheet, variableInfo, out currentType, out baseAddress))
            {
                if (TryGetVarMemberAddress(currentType, layerVariableInfo, baseAddress, out address, out type))
                {
                    return true;
                }
                else
                {
                    address = string.Empty;
                    return false;
                }
            }
            if (TryGetVarAddressWithBit(localVarWorkSheet, layerVariableInfo, out address, out type, IsEditorMode))
            {
                return true;
            }
            if (TryGetEnumValue(layerVariableInfo, out address, out type))
            {
                return true;
            }
            // Runs after the enum step, so "Main.x" first has a chance to match a DUT named Main.
            // This call can strip the first layer from layerVariableInfo before the FB step runs.
            if (TryGetProgramPouVarAddress(layerVariableInfo, out address, out type))
            {
                return true;
            }
            if (TryGetFbTypeVarMemberAddress(layerVariableInfo, out address, out type))
            {
                return true;
            }

            address = string.Empty;
            type = null;
            return false;
        }

        /// <summary>
        /// 取得 變數所有型態 & 位置
        /// </summary>
        private bool TryGetMultiLayerVarAddressWithLocalVarWorkSheet(LocalVarWorkSheet localVarWorkSheet, LayerVarTokenInfo layerVariableInfo, out string address, out BaseType type)
        {
            if (layerVariableInfo.LayerCount == 0)
            {
                address = string.Empty;
                type = null;
                return false;
            }

            string baseAddress = string.Empty;
            VarTokenInfo variableInfo = layerVariableInfo.LayerVariables[0];
            string currentType = string.Empty;
            if (layerVariableInfo.IsHavingDynamicIndexsInLayers())
            {
                address = string.Empty;
                type = null;
                return false;
            }

            if (TryGetDerivedTypeVarsDutTypeAndBaseAddressInLocalAndGlobal(localVarWorkSheet, variableInfo, out currentType, out baseAddress))
            {
                if (TryGetVarMemberAddress(currentType, layerVariableInfo, baseAddress, out address, out type))
                {
                    return true;
                }
                else
                {
                    address = string.Empty;
                    return false;
                }
            }
            if (TryGetVarAddressWithBit(localVarWorkSheet, layerVariableInfo, out address, out type))
            {
                return true;
            }
            if (TryGetEnumValue(layerVariableInfo, out address, out type))
            {
                return true;
            }
            if (TryGetProgramPouVarAddress(layerVariableInfo, out address, out type))
            {
                return true;
            }
            if (TryGetFbTypeVarMemberAddress(layerVariableInfo, out address, out type))
            {
                return true;
            }

            address = string.Empty;
            type = null;
            return false;
        }

        /// <summary>
        /// 取得 所有型態和位置 TryGetVarInLocalAndGlobalScope
        /// </summary>
        /// <param name="localVarWorkSheet"></param>
        /// <param name="varInfo"></param>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected bool TryGetOneLayerVarAddressWithLocalVarWorkSheet(LocalVarWorkSheet localVarWorkSheet, VarTokenInfo varInfo, out string address, out BaseType type, bool IsEditorMode = false)
        {
            if (varInfo.IsArray())
            {
                if (!varInfo.IsHavingDynamicIndexs())
                {
                    string varName = (IsEditorMode == true) ? varInfo.OriginalName : varInfo.BaseName;

                    //[20220224][新增時使用編輯 Watch 表看不到 ] 原先的功能僅判斷完整編號,但如果客戶有撈取的想法就還是會有老問題
                    if (this.TryGetVarInLocalAndGlobal(localVarWorkSheet, varName, out Variable variable, IsEditorMode))
                    {
                        // An array variable gets its element address from the
                        // TryGetArrayMemeberAddress hook.
                        if (variable.DataType is ArrayType arrayType)
                        {
                            return TryGetArrayMemeberAddress(arrayType, varInfo, variable.Address, variable.VarWorkSheetName, out address, out type);
                        }
                        else if (this.ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varName, out variable))
                        {
                            if (variable.DataType is ArrayType arrayTypeRaw)
                            {
                                address = string.Empty;
                                type = null;
                                return false;
                            }

                            address = variable.Address;
                            type = variable.DataType;
                            return true;
                        }

                        address = string.Empty;
                        type = null;
                        return false;
                    }
                }
                address = string.Empty;
                type = null;
                return false;
            }

            // A name without an index resolves through the derived lookup to the variable's own
            // address and type.
            if (this.TryGetVarInLocalAndGlobal(localVarWorkSheet, varInfo.BaseName, out Variable variable2, IsEditorMode))
            {
                address = variable2.Address;
                type = variable2.DataType;
                return true;
            }

            address = string.Empty;
            type = null;
            return false;
        }

        /// <summary>
        /// Non-editor one-layer lookup through ProgrammingProject.TryGetVarInLocalAndGlobal. An
        /// indexed name needs constant indexes. An array variable defers to the element hook, and a
        /// non-array found by the second lookup returns its own address and type.
        /// </summary>
        protected bool TryGetOneLayerVarAddressWithLocalVarWorkSheet(LocalVarWorkSheet localVarWorkSheet, VarTokenInfo varInfo, out string address, out BaseType type)
        {
            if (varInfo.IsArray())
            {
                // The base name without the index is used, so "arr[2]" looks up "arr".
                if (!varInfo.IsHavingDynamicIndexs() && this.ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varInfo.BaseName, out Variable argVariable))
                {
                    if (argVariable.DataType is ArrayType arrayType)
                    {
                        return TryGetArrayMemeberAddress(arrayType, varInfo, argVariable.Address, argVariable.VarWorkSheetName, out address, out type);
                    }
                    else if (this.ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varInfo.BaseName, out Variable arg1))
                    {
                        if (arg1.DataType is ArrayType arrayType1)
                        {
                            address = string.Empty;
                            type = null;
                            return false;
                        }

                        address = arg1.Address;
                        type = arg1.DataType;
                        return true;
                    }
                    else
                    {
                        address = string.Empty;
                        type = null;
                        return false;
                    }
                }

                address = string.Empty;
                type = null;
                return false;
            }

            // Plain names resolve to the variable's stored address and type without upper-casing;
            // the public wrappers do that.
            if (this.ProgrammingProject.TryGetVarInLocalAndGlobal(localVarWorkSheet, varInfo.BaseName, out Variable arg2))
            {
                address = arg2.Address;
                type = arg2.DataType;
                return true;
            }

            address = string.Empty;
            type = null;
            return false;
        }

        #endregion Private Method

        #region Abstract

        /// <summary>
        /// 取得 位置 & 變數表 & 轉換到變數名稱
        /// </summary>
        /// <param name="localVarWorkSheet">變數表</param>
        /// <param name="address">位置</param>
        /// <param name="variable">變數</param>
        /// <returns>成功或失敗</returns>
        public abstract bool TryGetVarInLocalAndGlobalByAddress(LocalVarWorkSheet localVarWorkSheet, string address, out Variable variable);

        /// <summary>
        /// 取得 變數名稱 by 變數表 & 入口變數名稱
        /// </summary>
        /// <param name="localVarWorkSheet">變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="variable">變數</param>
        /// <returns>成功或失敗</returns>
        public abstract bool TryGetVarInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable, bool IsEditorMode = false);

        /// <summary>
        /// 取得 變數位址 By 本身程式 or global
        /// </summary>
        /// <param name="localVarWorkSheet">區域變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <returns>成功或失敗</returns>
        public abstract bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, bool IsEditorMode = false);

        /// <summary>
        /// 取得 變數位址 By 本身程式 or global
        /// </summary>
        /// <param name="localVarWorkSheet">區域變數表</param>
        /// <param name="varName">變數名稱</param>
        /// <param name="address">變數位址</param>
        /// <param name="type">型態</param>
        /// <returns>成功或失敗</returns>
        public abstract bool TryGetVarAddressInLocalAndGlobalScopeBothMethod(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode = false);

        /// <summary>
        /// [20220120] : 為了把方法改成通用模式GetAddressShiftTypeSize -> VarAddressManager
        /// </summary>
        /// <param name="baseAddress"></param>
        /// <param name="workSheetName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected abstract string GetAddressShiftTypeSize(string baseAddress, string workSheetName, BaseType type);

        public abstract bool TryGetGraphicLangTryGetVarConverter(LocalVarWorkSheet varWorkSheet, string address, out string varName);

        /// <summary>
        /// The address manager is taken as a plain object, so the derived implementation decides
        /// how to use it.
        /// </summary>
        public abstract bool TryGetVariableByAddress(GlobalVarManager globalVarManager, string address, object AddressManager, out Variable variable);

        /// <summary>
        /// The word size of a type is supplied only by the derived class; this class never calls it
        /// directly.
        /// </summary>
        public abstract int GetTypeSizeInWords(BaseType type);

        #endregion Abstract

        #region Tool

        /// <summary>
        /// [20210114]新增(來自於IspProject.GlobalVarManager.TryGetVariableByName())
        /// </summary>
        /// <param name="name"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        public bool GlobalVarManagerTryGetVariableByName(string name, out Variable variable)
        {
            //[20211119] 分布式發現token型態有差異
            if (name.Contains('['))
            {
                name = name.Split('[').First();
            }

            if (name.Contains('.'))
            {
                name = name.Split('.').First();
            }

            //移除 E
            if (name.Contains("@E"))
            {
                name = name.Substring(0, name.IndexOf("@E"));
            }

            if (this.ProgrammingProject.GlobalVarManager.TryGetVariableByName(name, out variable))
            {
                return true;
            }
            else
            {
                // Fallback when no global has that name: every global sheet is scanned for a
                // variable whose address equals the text, ignoring case, and the first match in
                // sheet order is returned.
                foreach (var localVarWorkSheet in this.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                {
                    foreach (var _variable in localVarWorkSheet.VariableWorkSheet)
                    {
                        if (_variable.Address.EqualsIgnoreCase(name))
                        {
                            variable = _variable;
                            return true;
                        }
                    }
                }
                // variable is null whenever the method returns false.
                variable = null;
                return false;
            }
        }

        #endregion Tool
    }
}
