/*
 * Resolves variable names to compiler-assigned addresses and types for the Corner target, and
 * remembers those results so that later address-to-type queries can be answered. The name-based
 * lookups first qualify a local variable with the worksheet or global alias it came from. They
 * then require a compiled project and ask Corner.ActualAddressHelper for the actual address, the
 * AH address and the type name. Each full lookup that succeeds stores a Variable under its AH
 * address in a dictionary shared under a lock. TryGetDataTypeFromAddress and
 * TryGetIecAddressToAhAddressInLocalAndGlobalScope read that dictionary, so they know only
 * addresses whose variables were looked up earlier. Compiler must be set before any method that
 * checks IsCompiled is called.
 */
using PelreLin.DranoVel.CornerProgramming.Compilation;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.CornerProgramming.Project
{
    public class CornerVarAddressManager : VarAddressManager
    {

        #region Members
        private AddressManager addressManager;
        private ProgrammingProject programmingProject;
        /// <summary>
        /// Its IsCompiled flag gates each method here that queries the actual-address helper; while
        /// it is false, those lookups return false.
        /// </summary>
        public CornerCompilationManager Compiler { get; set; }
        /// <summary>
        /// Keyed by AH address exactly as the helper returns it. Each value holds the qualified
        /// variable name, its type, and the actual address without upper-casing. Every access goes
        /// through a lock on this instance.
        /// </summary>
        private Dictionary<string, Variable> mapAddressVariable = new Dictionary<string, Variable>();
        #endregion Members

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="programmingProject"></param>
        public CornerVarAddressManager(ProgrammingProject programmingProject, AddressManager addressManager) : base(programmingProject)
        {
            this.programmingProject = programmingProject;
            this.addressManager = addressManager;
        }

        /// <summary>
        /// Try get variable name by isa address
        /// </summary>
        /// <param name="localVarWorkSheet"></param>
        /// <param name="address"></param>
        /// <param name="varName"></param>
        /// <returns></returns>
        public override bool TryGetGraphicLangTryGetVarConverter(LocalVarWorkSheet varWorkSheet, string address, out string varName)
        {
            //現階段不需要
            varName = string.Empty;
            // Reverse lookup is not supported for Corner: every call reports failure with an empty
            // name.
            return false;
        }

        /// <summary>
        /// Try Get Iec address and var type by var Name
        /// </summary>
        /// <param name="scopeVarWorkSheet"></param>
        /// <param name="varName"></param>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <param name="IsEditorMode"></param>
        /// <returns></returns>
        public override bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, bool IsEditorMode = false)
        {
            BaseType baseType = null;

            string tempAddress = string.Empty;

            //先判斷是否為GlobalVarWorkSheet中的變數
            address = null;
            // The overload with a type output does the compiler-backed lookup and records the
            // address mapping; the type it finds is dropped here, and its address is already
            // upper-case.
            bool findResult = TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, out tempAddress, out baseType);
            if (findResult)
            {
                address = tempAddress;
            }
            else
            {
                // Only reached when the compiler lookup failed; an empty name cannot be parsed, so
                // the method stops with an empty address.
                if (string.IsNullOrEmpty(varName))
                {
                    address = string.Empty;
                    baseType = null;
                    return false;
                }

                #region 其餘支援的資料類型
                string tempAddressOfOneLayerVar = string.Empty;
                // Fallback: the name is parsed into a token and resolved one layer deep against
                // the local worksheet, with IsEditorMode passed through; the result is upper-cased
                // so both paths return the same case.
                VarTokenInfo variableInfo = VarTokenParser.GetVariableInfo(varName);
                findResult = TryGetOneLayerVarAddressWithLocalVarWorkSheet(localVarWorkSheet, variableInfo, out tempAddressOfOneLayerVar, out baseType, IsEditorMode);
                address = tempAddressOfOneLayerVar.ToUpper();
                #endregion 其餘支援的資料類型
            }

            return findResult;

        }

        /// <summary>
        /// Splits a dotted path such as "Main.x.y" into a source part (FB instance path, worksheet,
        /// POU or global FB instance) and a variable part. Example: if "Main" is a POU and neither
        /// "x" nor "y" is a source, the source is "Main" and the variable part is "x.y", which is
        /// then looked up in Main's worksheet.
        /// </summary>
        public bool TryGetVarAddressWithSourceAndVarName(string sourceAndVarName, out string address)
        {
            bool findResult = false;
            string tempAddress = string.Empty;

            var strList = sourceAndVarName.Split('.');

            string concatSourceName = string.Empty;
            string concatVarName = string.Empty;
            foreach (var sourceAndvarName in strList)
            {
                FbInstance fbInstance = null;
                // The candidate instance path joins the source collected so far and this segment
                // with a dot, so a segment that continues a known FB instance path is moved into
                // the source.
                if (ProgrammingProject.FbInstanceManager.TryGetFbInstanceByPath(concatSourceName + "." + sourceAndvarName, out fbInstance))
                {
                    concatSourceName = concatSourceName + "." + sourceAndvarName;
                }
                else if (ProgrammingProject.GlobalVarManager.IsVarWorkSheetExist(sourceAndvarName))
                {
                    // Worksheet and POU names are appended to the source without a separator.
                    concatSourceName = concatSourceName + sourceAndvarName;
                }
                else if (ProgrammingProject.PouManager.IsPouExist(sourceAndvarName))
                {
                    concatSourceName = concatSourceName + sourceAndvarName;
                }
                else if (ProgrammingProject.GlobalVarManager.TryGetVariableByName(sourceAndvarName, out Variable globalVar))
                {
                    if (ProgrammingProject.PouManager.IsPouExist(globalVar.DataType.ToString()))
                    {
                        if (concatSourceName == string.Empty)
                        {
                            concatSourceName = concatSourceName + sourceAndvarName;

                        }
                        else
                        {
                            concatSourceName = concatSourceName + "." + sourceAndvarName;

                        }
                    }
                    else
                    {
                        if (concatVarName == string.Empty)
                        {
                            concatVarName = concatVarName + sourceAndvarName;

                        }
                        else
                        {
                            concatVarName = concatVarName + "." + sourceAndvarName;

                        }
                    }

                }
                else
                {
                    // A segment matching nothing in the project is treated as part of the variable
                    // name and joined with dots.
                    if (concatVarName == string.Empty)
                    {
                        concatVarName = concatVarName + sourceAndvarName;

                    }
                    else
                    {
                        concatVarName = concatVarName + "." + sourceAndvarName;

                    }

                }


            }

            // Only the first segment decides the scope. If it names a POU of any kind, the
            // variable part is resolved in that POU's worksheet; otherwise the whole input is
            // tried as a global worksheet name followed by a variable.
            POU pOU = FindPOUByName(ProgrammingProject.PouManager, strList.First());

            if (pOU != null)
            {
                // Calls the base implementation directly, so the compiler-backed override and its
                // mapping cache are not used on this path.
                findResult = base.TryGetVarAddressInLocalAndGlobalScope(pOU.GetVarWorkSheet() as LocalVarWorkSheet, concatVarName, out tempAddress);
            }
            else
            {
                //尋找Global Table的數值
                VarWorkSheet VarWorkSheet = null;

                string filterString = string.Empty;

                if (IsGlobalTableVariable(sourceAndVarName, out VarWorkSheet, out filterString))
                {
                    // filterString is the input with the global worksheet name removed. For
                    // example, "GVL.a.b" gives "a.b".
                    findResult = base.TryGetVarAddressInLocalAndGlobalScope(VarWorkSheet as LocalVarWorkSheet, filterString, out tempAddress);
                }
            }

            address = tempAddress.ToUpper();

            return findResult;
        }

        /// <summary>
        /// Try Get Iec address and var type by var Name
        /// </summary>
        /// <param name="scopeVarWorkSheet"></param>
        /// <param name="varName"></param>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <param name="IsEditorMode"></param>
        /// <returns></returns>
        public override bool TryGetVarAddressInLocalAndGlobalScopeBothMethod(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode = false)
        {
            // Only forwards to the overload below; both names give the same result and record the
            // same mapping.
            return TryGetVarAddressInLocalAndGlobalScope(localVarWorkSheet, varName, out address, out type, IsEditorMode);
        }
        /// <summary>
        /// Try Get Iec address and var type by var Name
        /// </summary>
        /// <param name="scopeVarWorkSheet"></param>
        /// <param name="varName"></param>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <param name="IsEditorMode"></param>
        /// <returns></returns>
        public override bool TryGetVarAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode = false)
        {
            address = "";
            type = null;

            if (string.IsNullOrEmpty(varName))
            {
                address = string.Empty;
                type = null;
                return false;
            }

            string iecAddress = string.Empty;
            string ahAddress = string.Empty;


            #region

            string typeName = string.Empty;

            // Qualifies a local name before asking the compiler. The first layer's base name is
            // looked up in the local worksheet. If its OldVarWorkSheetName is "Main" (not a global
            // worksheet), "x" becomes "Main.x". If it is "GVL.inst" with GVL global, "x" becomes
            // "inst.x". If it is exactly a global worksheet name, the name is kept as is.
            if (localVarWorkSheet != null)
            {
                Variable variable;

                var variableInfo = VarTokenParser.GetLayerVariableInfo(varName).LayerVariables[0];

                if (ProgrammingProject.TryGetVarInLocalVarWorkSheet(localVarWorkSheet, variableInfo.BaseName, out variable))
                {
                    string aliasName = string.Empty; ;
                    VarWorkSheet varWorkSheet = null;

                    if (IsGlobalTableVariable(variable.OldVarWorkSheetName, out varWorkSheet, out aliasName))
                    {
                        if (aliasName != string.Empty)
                        {
                            varName = aliasName + "." + varName;
                        }
                    }
                    else
                    {
                        varName = variable.OldVarWorkSheetName + "." + varName;
                    }
                }
            }

            // Qualification runs first, but no helper is queried until the project is compiled;
            // here address is still empty and type null.
            if (!Compiler.IsCompiled)
            {
                return false;
            }

            // Three lookups must all succeed: the actual address by name, the AH address for that
            // actual address, and the type name by name.
            if (!Corner.ActualAddressHelper.TryGetActualAddressByVariableName(varName, out iecAddress))
            {
                return false;
            }
            if (!Corner.ActualAddressHelper.TryGetAhAddressByActualAddress(iecAddress, out ahAddress))
            {
                return false;
            }

            if (!Corner.ActualAddressHelper.TryGetTypeNameByVariableName(varName, out typeName))
            {
                return false;
            }

            // Address is assigned before the type checks below, so a false result from this point
            // on can still leave it filled.
            address = iecAddress.ToUpper();

            // The type name must parse as a variable-table type; if it fails, type may be left
            // unset.
            if (!programmingProject.ProgrammingFactory.VarTypeParser.TryGetVariableTableType(typeName, out type))
            {
                return false;
            }

            // A type name that is a POU (an FB instance) is reported as not found and is not
            // recorded, even though address and type are already set.
            if (programmingProject.IsPouExist(typeName))
            {
                return false;
            }

            // Records the qualified name with the addresses as returned by the helper, before any
            // upper-casing, so the AH key matches later helper results.
            AddAddressVariableMappingData(varName, type, iecAddress, ahAddress);
            #endregion

            return true;
        }

        /// <summary>
        /// Splits off the text before the first dot and compares it case-sensitively with each
        /// global worksheet name. "GVL.a.b" gives true, the GVL sheet and "a.b"; "GVL" gives true
        /// and ""; "Other.a" gives false, a null sheet and the input unchanged.
        /// </summary>
        private bool IsGlobalTableVariable(string VarWorkSheetName, out VarWorkSheet GlobalWorkSheet, out string filterString)
        {
            bool findResult = false;


            string varWorkSheetNameWithoutGlobalName = string.Empty;


            string filterStringWithoutGlobalName = VarWorkSheetName;

            VarWorkSheet globalWorkSheet = null;
            if (VarWorkSheetName.Contains("."))
            {
                varWorkSheetNameWithoutGlobalName = VarWorkSheetName.Split('.').First();
            }
            else
            {
                varWorkSheetNameWithoutGlobalName = VarWorkSheetName;
            }

            foreach (GlobalVarWorkSheet globalVarWS in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                if (globalVarWS.Name.Equals(varWorkSheetNameWithoutGlobalName))
                {
                    findResult = true;
                    globalWorkSheet = globalVarWS;
                    if (VarWorkSheetName.Contains("."))
                    {
                        filterStringWithoutGlobalName = filterStringWithoutGlobalName.Replace(varWorkSheetNameWithoutGlobalName + ".", "");
                    }
                    else
                    {
                        filterStringWithoutGlobalName = filterStringWithoutGlobalName.Replace(varWorkSheetNameWithoutGlobalName, "");

                    }
                }
            }

            filterString = filterStringWithoutGlobalName;
            GlobalWorkSheet = globalWorkSheet;

            return findResult;

        }

        /// <summary>
        /// Try Get Var Type form IsAddress
        /// </summary>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool TryGetDataTypeFromAddress(string address, out BaseType type)
        {
            bool result = false;
            string tempAHAddress = null;
            if (address.Contains('%') && Corner.ActualAddressHelper.TryGetAhAddressByActualAddress(address, out tempAHAddress))
            {
                address = tempAHAddress;
            }
            result = TryGetDataTypeFromAhAddress(address, out type);
            if (!result)
            {
                result = TryGetDataTypeFromIecAddress(address, out type);
            }
            return result;
        }

        /// <summary>
        /// Converts an actual address to its AH address through the helper once the project is
        /// compiled; the mapping cache is not read or updated.
        /// </summary>
        public bool TryGeyCornerAddress(string tempIecAddress, out string tempAHAddress)
        {
            tempAHAddress = null;

            if (!Compiler.IsCompiled)
            {
                return false;
            }

            if (!Corner.ActualAddressHelper.TryGetAhAddressByActualAddress(tempIecAddress, out tempAHAddress))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Add an address type mapping to dictionary
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="type"></param>
        /// <param name="iecAddress"></param>
        /// <param name="ahAddress"></param>
        private void AddAddressVariableMappingData(string varName, BaseType type, string iecAddress, string ahAddress)
        {
            // The Variable is always given global scope, whatever its source. Only monitorable
            // types are stored, and a repeated AH address replaces the earlier entry, so the
            // latest lookup wins.
            lock (mapAddressVariable)
            {
                Variable var = new Variable(varName, type, VarScope.VAR_GLOBAL);
                var.Address = iecAddress;
                if (IsMonitorItem(type))
                {
                    if (mapAddressVariable.ContainsKey(ahAddress))
                    {
                        mapAddressVariable.Remove(ahAddress);
                    }
                    mapAddressVariable.Add(ahAddress, var);
                }
            }
        }

        /// <summary>
        /// Check Corner type
        /// </summary>
        /// <param name="baseType"></param>
        /// <returns></returns>
        private bool IsMonitorItem(BaseType baseType)
        {
            bool result = true;
            if (baseType is StructType)
            {
                var structBody = (baseType as StructType)?.StructBody;
                result = false;
            }

            if (baseType is UnionType)
            {
                var unionBody = (baseType as UnionType)?.UnionBody;
                result = false;
            }

            if (baseType is DerivedType)
            {
                if (!ProgrammingProject.IsEnumDefined(baseType.ToString()))
                {
                    result = false;
                }
            }

            if (baseType is ArrayType)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Try Get Var Type from address
        /// </summary>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool TryGetDataTypeFromAhAddress(string AhAddress, out BaseType type)
        {
            // Exact key match on the AH address.
            lock (mapAddressVariable)
            {
                bool result = false;
                type = null;
                if (mapAddressVariable.ContainsKey(AhAddress))
                {
                    result = true;
                    type = mapAddressVariable[AhAddress].DataType;
                }
                return result;
            }
        }

        /// <summary>
        /// Try Get Var Type from address
        /// </summary>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool TryGetDataTypeFromIecAddress(string address, out BaseType type)
        {
            // Linear scan of the cached values comparing the stored actual address with ordinal,
            // case-sensitive equality; the first match in dictionary order supplies the type.
            lock (mapAddressVariable)
            {
                bool result = false;
                type = null;
                var findWay = mapAddressVariable.Where(x => x.Value.Address == address);
                if (findWay != null && findWay.Count() > 0)
                {
                    result = true;
                    type = findWay.FirstOrDefault().Value.DataType;
                }
                return result;
            }
        }

        /// <summary>
        /// Clear address type dictionary
        /// </summary>
        private void ClearAddressVariableMappingData()
        {
            // After clearing, type-by-address queries fail until names are looked up again.
            lock (mapAddressVariable)
            {
                mapAddressVariable.Clear();
            }
        }

        /// <summary>
        /// Try Get Var Type form address
        /// </summary>
        /// <param name="address"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public override bool TryGetVarToIecAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type)
        {
            // Unlike the overload above, the name is used as given with no worksheet
            // qualification, the local worksheet is not read, and nothing is cached. Only
            // elementary type names yield a type.
            bool result = false;
            address = string.Empty;
            type = null;
            string iecAddress = string.Empty;
            string ahAddress = string.Empty;
            string typeName = string.Empty;
            if (!Compiler.IsCompiled || !Corner.ActualAddressHelper.TryGetActualAddressByVariableName(varName, out iecAddress) ||
              !Corner.ActualAddressHelper.TryGetTypeNameByVariableName(varName, out typeName))
            {
                result = false;
            }
            else
            {
                result = true;
                address = iecAddress.ToUpper();
                ElementaryDataType ElementaryDataType;
                // If the type name is not an ElementaryDataType, TryParse leaves the enum's
                // default value and the result reports failure.
                result = Enum.TryParse(typeName, out ElementaryDataType);
                // Type and address are set even when parsing fails, so callers must check the
                // return value.
                type = new ElementaryType(ElementaryDataType);
            }

            return result;
        }

        /// <summary>
        /// The local worksheet is not used. The result is true whenever the AH address is found,
        /// even if no type is cached for it.
        /// </summary>
        public override bool TryGetIecAddressToAhAddressInLocalAndGlobalScope(LocalVarWorkSheet localVarWorkSheet, string IecAddress, out string address, out BaseType type)
        {
            bool result = true;
            address = string.Empty;
            type = null;
            string ahAddress = string.Empty;
            if (!Compiler.IsCompiled || !Corner.ActualAddressHelper.TryGetAhAddressByActualAddress(IecAddress, out ahAddress))
            {
                result = false;
            }
            else
            {
                address = ahAddress.ToUpper();
                // The type is the one recorded for this address when its variable was looked up;
                // an address whose variable was not looked up yet gives no type.
                TryGetDataTypeFromAhAddress(ahAddress, out type);
            }

            return result;
        }

        /// <summary>
        /// The local worksheet is searched first, with editor-mode trimming. The global search uses
        /// the name exactly as passed, because the trimming is only local to TryGetVariableByName.
        /// </summary>
        public override bool TryGetVarInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable, bool IsEditorMode = false)
        {
            if (localVarWorkSheet != null)
            {
                if (TryGetVariableByName(localVarWorkSheet, varName, out variable, IsEditorMode))
                {
                    return true;
                }
            }

            if (ProgrammingProject.GlobalVarManager.TryGetVariableByName(varName, out variable))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// In editor mode the name is cut to its base: "arr[3].x" becomes "arr" with IsArrayType
        /// true, and "s.x" becomes "s" with it false.
        /// </summary>
        private bool TryGetVariableByName(VarWorkSheet varWorkSheet, string varName, out Variable variable, bool IsEditorMode = false)
        {
            bool IsArrayType = false;
            if (IsEditorMode)
            {
                if (varName.Contains('['))
                {
                    varName = varName.Split('[').First();
                    IsArrayType = true;
                }

                if (varName.Contains('.'))
                {
                    varName = varName.Split('.').First();

                }
            }

            foreach (Variable var in varWorkSheet.VariableWorkSheet)
            {
                // In editor mode a name match also needs matching array-ness. For example, "x[0]"
                // does not match a non-array x.
                if (varName.EqualsIgnoreCase(var.Name) && CheckDataTypeMatch(var.DataType, IsArrayType, IsEditorMode))
                {
                    variable = var;
                    return true;
                }

                string addressNum = string.Empty;
                bool IsFlocatMatch = false;
                // Also treats the requested name as an address and accepts an array variable whose
                // element address range contains it; the index outputs are not used here.
                if (var.DataType is ArrayType && AddressInArray(var.DataType as ArrayType, var.Address, varName, out addressNum, out IsFlocatMatch))
                {
                    variable = var;
                    return true;
                }
                // Lets an array variable match by bare name even when the editor-mode type check
                // above rejected it, for example "arr" with no index.
                if (varName.EqualsIgnoreCase(var.Name) && var.DataType is ArrayType)
                {
                    variable = var;
                    return true;
                }
            }

            variable = null;
            return false;

        }

        /// <summary>
        /// 檢查是否為陣列型態
        /// </summary>
        /// <param name="type"></param>
        /// <param name="IsArrayType"></param>
        /// <param name="varName"></param>
        /// <returns></returns>
        private bool CheckDataTypeMatch(BaseType type, bool IsArrayType, bool IsEditorMode = false)
        {
            if (IsEditorMode)
            {
                if (type is ArrayType & IsArrayType)
                {
                    return true;
                }

                if (!(type is ArrayType) && !IsArrayType)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both strings must pass address-format validation. The element addresses are then built
        /// from the array's start address, its element count and the size unit of its element type.
        /// The index is returned as text, or "-1" when the address is not in the range.
        /// </summary>
        private bool AddressInArray(ArrayType arratType, string initAddress, string address, out string addressNum, out bool IsFlocatMatch)
        {
            string resultAddressNum = string.Empty;
            bool IsArrayMatch = false;
            IsFlocatMatch = false;

            Addressing addressing;
            Addressing tmpAddressing;
            if (addressManager.ValidateAddressFormat(initAddress, out addressing) && addressManager.ValidateAddressFormat(address, out tmpAddressing))
            {
                var addsig = addressing.GetRangeAddress(arratType.GetArrayCount(), GetAddressMapping(arratType.BaseType));

                // An address with a dot is first matched by the part before the first dot. If that
                // fails, the full text is tried, and a hit through the full text sets
                // IsFlocatMatch.
                if (address.Contains('.'))
                {
                    resultAddressNum = GetArrayIndexOf(addsig, address.Split('.').First()).ToString();
                }
                else
                {
                    resultAddressNum = GetArrayIndexOf(addsig, address).ToString();
                }


                if (resultAddressNum == "-1")
                {
                    resultAddressNum = GetArrayIndexOf(addsig, address).ToString();
                    if (resultAddressNum != "-1")
                    {
                        IsFlocatMatch = true;
                    }
                }

                if (resultAddressNum != "-1")
                {
                    IsArrayMatch = true;
                }

            }

            addressNum = resultAddressNum;
            return IsArrayMatch;
        }

        /// <summary>
        /// Searches the POU kinds in a fixed order (any POU, then FB, program and function) and
        /// returns the first found, or null.
        /// </summary>
        private POU FindPOUByName(PouManager pouManager, string pouName)
        {
            POU pOU = null;
            pouManager.TryGetPouByName(pouName, out pOU);
            if (pOU == null)
            {
                pouManager.TryGetFbPouByName(pouName, out pOU);
            }
            if (pOU == null)
            {
                pouManager.TryGetProgramPouByName(pouName, out pOU);
            }

            if (pOU == null)
            {
                pouManager.TryGetFuncPouByName(pouName, out pOU);
            }
            return pOU;
        }

        /// <summary>
        /// The element type must be an ElementaryType for its DataType to be read. BOOL maps to X,
        /// INT to W, DINT to D, and every other elementary type falls back to X.
        /// </summary>
        private SizeUnit GetAddressMapping(BaseType baseType)
        {
            SizeUnit result = SizeUnit.X;

            switch ((baseType as ElementaryType).DataType)
            {
                case ElementaryDataType.BOOL:
                    {
                        result = SizeUnit.X;
                    }
                    break;
                case ElementaryDataType.INT:
                    {
                        result = SizeUnit.W;
                    }
                    break;
                case ElementaryDataType.DINT:
                    {
                        result = SizeUnit.D;
                    }
                    break;
                default:
                    {
                        result = SizeUnit.X;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the zero-based position using default ordinal string equality, or -1 when the
        /// value is absent. For example, the third element gives 2.
        /// </summary>
        private int GetArrayIndexOf(IEnumerable<string> source, string value)
        {
            int ret = 0;
            EqualityComparer<string> comparer = EqualityComparer<string>.Default;
            foreach (string element in source)
            {
                if (comparer.Equals(element, value)) return ret;
                ret++;
            }
            return -1;
        }

        #region Not use yet
        /// <summary>
        /// Always reports no variable for the given address.
        /// </summary>
        public override bool TryGetVarInLocalAndGlobalByAddress(LocalVarWorkSheet localVarWorkSheet, string address, out Variable variable)
        {
            variable = null;
            return false;
        }
        #endregion Not use yet

        /// <summary>Corner addresses are given by the compiler per variable, so an address is not shifted by a type size.</summary>
        protected override string GetAddressShiftTypeSize(string baseAddress, string workSheetName, BaseType type)
        {
            return baseAddress;
        }

        /// <summary>
        /// A null address returns false at once. Otherwise global worksheets are scanned in list
        /// order, and the first variable whose Address equals the input, ignoring case, is
        /// returned.
        /// </summary>
        public override bool TryGetVariableByAddress(GlobalVarManager globalVarManager, string address, object AddressManager, out Variable variable)
        {
            variable = null;
            if (address == null)
            {
                return false;
            }
            foreach (GlobalVarWorkSheet workSheet in globalVarManager.GlobalVarWorkSheetList)
            {
                variable = workSheet.VariableWorkSheet.FirstOrDefault(v => string.Equals(v.Address, address, StringComparison.OrdinalIgnoreCase));
                if (variable != null)
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetTypeSizeInWords(BaseType type)
        {
            // A new sizer is built on each call, so the result always reflects the project's
            // current DUT and POU definitions.
            return new CornerVarTypeSizer(programmingProject).GetTypeSizeInWords(type);
        }
        #endregion Methods

    }
}
