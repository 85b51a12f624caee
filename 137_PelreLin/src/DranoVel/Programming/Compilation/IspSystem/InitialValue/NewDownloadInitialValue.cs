/*
 * Flattens a project's variables into two lists, retained and non-retained, then hands them to
 * InitialValueData and returns its CodeData byte array as the download's initial-value block.
 * Collection runs over global sheets, then active program POUs, then function-block instances,
 * sorting each variable by whether its class string contains "RETAIN". Struct, union, enum and
 * array variables are broken down recursively into leaf entries. Each leaf is named by a dotted
 * key of source name, variable name and member name, and carries the address that
 * VarAddressManager returns for that key. Leaves whose key has no address are dropped, and values
 * set on a struct variable override the member defaults from its type definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.Utils;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Security;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem.InitialValue
{
    /// <summary>
    /// Built with the project and its lookup services; while generating, it gathers its results in
    /// the two list fields below.
    /// </summary>
    public class NewDownloadInitialValue
    {
        /// <summary>
        /// Source of the global work sheets, the tasks with their program POUs, the function-block
        /// instances, and the struct, union and enum definitions looked up by type name.
        /// </summary>
        ProgrammingProject programmingProject;

        /// <summary>
        /// Passed on to InitialValueData; union expansion also requires it to be non-null, so with
        /// a null sizer every union variable yields no entries.
        /// </summary>
        ITagTypeSizer ispVarTypeSizer;

        /// <summary>
        /// Resolves a dotted key such as "Main.s.x" to an address string and a type; every lookup
        /// here goes through ?. with ?? false, so a null manager counts as "not found" for all
        /// keys.
        /// </summary>
        VarAddressManager varAddressManager;

        // 存放智能元件變數位址的Manager
        private CommProcessManager communicationProcessMgr;

        /// <summary>
        /// Leaf variables whose class string lacks "RETAIN", in collection order; passed as the
        /// first list to InitialValueData.
        /// </summary>
        List<Variable> varNonRetainList = new List<Variable>();

        /// <summary>
        /// Leaf variables whose class string contains "RETAIN", in collection order; passed as the
        /// second list.
        /// </summary>
        List<Variable> varRetainList = new List<Variable>();

        /// <summary>
        /// Only stores the references; nothing is checked here, and null services are tolerated
        /// later by the null-conditional calls rather than rejected.
        /// </summary>
        public NewDownloadInitialValue(ITagTypeSizer ispVarTypeSizer, ProgrammingProject programmingProject, CommProcessManager communicationProcessMgr, VarAddressManager varAddressManager)
        {
            this.ispVarTypeSizer = ispVarTypeSizer;
            this.programmingProject = programmingProject;
            this.communicationProcessMgr = communicationProcessMgr;
            this.varAddressManager = varAddressManager;
        }

        /// <summary>
        /// 產生ProgrammingProject的Download的InitialValue Byte Array。
        /// </summary>
        /// <returns>InitialValue Byte Array</returns>
        public byte[] GenerateDownloadInitialValueByteArray()
        {
            // Collection must come first, since the generation step reads both lists; the lists
            // are appended to, not replaced.
            AddVariableToRetainAndNonRetainList();

            // A fresh InitialValueData per call, given the same sizer, address manager and
            // communication manager this object was built with.
            InitialValueData initialValueData = new InitialValueData(ispVarTypeSizer, this.varAddressManager, this.communicationProcessMgr);

            // Non-retained entries are passed first and retained entries second.
            initialValueData.GenerateInitialValueCodeDataBuf(varNonRetainList, varRetainList);

            // CodeData is read only after generation has run on this instance.
            return initialValueData.CodeData;
        }

        /// <summary>
        /// 添加變數進NonRetain和Retain列表中。
        /// </summary>
        private void AddVariableToRetainAndNonRetainList()
        {
            // The order of these three calls fixes the order of entries in each list: globals
            // first, then program locals, then function-block instance locals.
            AddGlobalVariableToList();

            AddProgramVariableToList();

            AddFbInstanceVariableToList();
        }

        /// <summary>
        /// Walks every global work sheet except the four tag tables named below and sorts each
        /// variable into the retain or non-retain list, expanding structured and array types into
        /// leaf entries keyed under the sheet's name.
        /// </summary>
        private void AddGlobalVariableToList()
        {
            foreach (VarWorkSheet varWorkSheet in programmingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                // Sheets with these exact names (case-sensitive Equals) contribute nothing to the
                // initial-value data; any other sheet name, including one that differs only in
                // case, is processed.
                if (!varWorkSheet.Name.Equals("CANopen_Tag_Table"))
                {
                    if (!varWorkSheet.Name.Equals("EtherCAT_Tag_Table"))
                    {
                        // 增加EtherNetIP_Produced_Tag
                        if (!varWorkSheet.Name.Equals("EIP_Produced_Tag_Table"))
                        {
                            // 增加EtherNetIP_Consumed_Tag
                            if (!varWorkSheet.Name.Equals("EIP_Consumed_Tag_Table"))
                            {
                                // The sheet's name is the source name, so a struct global "s" with
                                // member "x" on a sheet named "G" is looked up under "G.s.x".
                                foreach (Variable variable in varWorkSheet.VariableWorkSheet)
                                {
                                    // A substring test on the displayed class string: any class
                                    // text containing "RETAIN" routes the variable to the retain
                                    // list.
                                    if (variable.ShowVarClassString.Contains("RETAIN"))
                                    {
                                        // DerivedType covers structs, unions and enums, which
                                        // become one entry per addressable leaf; a derived type
                                        // that is none of these three yields nothing.
                                        if (variable.DataType is DerivedType)
                                        {
                                            varRetainList.AddRange(GenerateDerivedTypeMembers(varWorkSheet.Name, variable));
                                        }
                                        else if (variable.DataType is ArrayType)
                                        {
                                            // Arrays expand element by element when the element
                                            // type is derived or another array; an array of any
                                            // other element type comes back as the single original
                                            // variable.
                                            varRetainList.AddRange(GenerateArrayTypeMembers(varWorkSheet.Name, variable));
                                        }
                                        else
                                        {
                                            // Other variables are added as they are, with their
                                            // own address and initial value, without any address
                                            // lookup.
                                            varRetainList.Add(variable);
                                        }
                                    }
                                    else
                                    {
                                        if (variable.DataType is DerivedType)
                                        {
                                            varNonRetainList.AddRange(GenerateDerivedTypeMembers(varWorkSheet.Name, variable));
                                        }
                                        else if (variable.DataType is ArrayType)
                                        {
                                            varNonRetainList.AddRange(GenerateArrayTypeMembers(varWorkSheet.Name, variable));
                                        }
                                        else
                                        {
                                            varNonRetainList.Add(variable);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same sorting and expansion as for globals, but over the program POUs the task manager
        /// returns, with the POU's name as the source name.
        /// </summary>
        private void AddProgramVariableToList()
        {
            foreach (POU pou in programmingProject.TaskManager.GetAllProgramPouInTask())
            {
                // Inactive POUs contribute no entries at all, retained or not.
                if (pou.Active)
                {
                    foreach (Variable variable in pou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                    {
                        if (variable.ShowVarClassString.Contains("RETAIN"))
                        {
                            if (variable.DataType is DerivedType)
                            {
                                // Keys take the form "PouName.variable.member", e.g. "Main.s.x"
                                // for member x of local struct s in POU Main.
                                varRetainList.AddRange(GenerateDerivedTypeMembers(pou.Name, variable));
                            }
                            else if (variable.DataType is ArrayType)
                            {
                                varRetainList.AddRange(GenerateArrayTypeMembers(pou.Name, variable));
                            }
                            else
                            {
                                varRetainList.Add(variable);
                            }
                        }
                        else
                        {
                            if (variable.DataType is DerivedType)
                            {
                                varNonRetainList.AddRange(GenerateDerivedTypeMembers(pou.Name, variable));
                            }
                            else if (variable.DataType is ArrayType)
                            {
                                varNonRetainList.AddRange(GenerateArrayTypeMembers(pou.Name, variable));
                            }
                            else
                            {
                                varNonRetainList.Add(variable);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加FB Instance中的變數到NonRetain和Retain列表中。
        /// </summary>
        private void AddFbInstanceVariableToList()
        {
            // Function-block instance locals are added one for one, with no struct, union, enum or
            // array expansion, so each goes in with whatever address and initial value it already
            // carries.
            foreach (FbInstance fbInstance in programmingProject.FbInstanceManager.FbInstanceList)
            {
                // The local sheet is cast to VarWorkSheet; an instance whose LocalVarWorkSheet has
                // some other runtime type throws InvalidCastException here.
                foreach (Variable variable in ((VarWorkSheet)fbInstance.LocalVarWorkSheet).VariableWorkSheet)
                {
                    if (variable.ShowVarClassString.Contains("RETAIN"))
                    {
                        this.varRetainList.Add(variable); //ADD VAR
                    }
                    else
                    {
                        this.varNonRetainList.Add(variable); //ADD VAR
                    }
                }
            }
        }

        /// <summary>
        /// 添加FB中的變數到NonRetain和Retain列表中。
        /// </summary>
        private void AddFbVariableToList()
        {
            foreach (POU pou in programmingProject.PouManager.GetFbPouList())
            {
                foreach (Variable variable in pou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (variable.ShowVarClassString.Contains("RETAIN"))
                    {
                        this.varRetainList.Add(variable); //ADD VAR
                    }
                    else
                    {
                        this.varNonRetainList.Add(variable); //ADD VAR
                    }
                }

            }
        }

        /// <summary>
        /// 添加FUNCTION中的變數到NonRetain和Retain列表中。
        /// </summary>
        private void AddFunctionVariableToList()
        {
            foreach (POU pou in programmingProject.PouManager.GetFunctionPouList())
            {
                foreach (Variable variable in pou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (variable.ShowVarClassString.Contains("RETAIN"))
                    {
                        this.varRetainList.Add(variable); //ADD VAR
                    }
                    else
                    {
                        this.varNonRetainList.Add(variable); //ADD VAR
                    }
                }
            }
        }

        /// <summary>
        /// 取得變數陣列成員列表。
        /// </summary>
        /// <param name="sourceName">產生陣列變數對應的地址，格式為：['source name'].['variable name']</param>
        /// <param name="variable">陣列變數</param>
        /// <returns>陣列成員變數列表</returns>
        private List<Variable> GenerateArrayTypeMembers(string sourceName, Variable variable)
        {
            // Returns the leaf entries for one array variable, or an empty list when the variable
            // is null or not an array.
            List<Variable> varList = new List<Variable>();

            if (variable?.DataType is ArrayType)
            {
                ArrayType arrType = variable.DataType as ArrayType;
                // One index string per element; each is appended directly to the variable name to
                // form the element's name and key.
                IEnumerable<string> indexList = LanguageEditorUtility.GetArrayIndexList(arrType);
                string varAddress = "";
                BaseType type = null;
                string addressKey = "";
                // Null when the array has no explicit initial value; elements then get no value
                // here, and the derived-type expansion falls back to its type-level defaults.
                ArrayValue arrValue = variable.InitialValue as ArrayValue;

                //20170714, ArrayType底下是DerivedType時
                //ex, Struct<Struct<integer , bool>, [0..10<integer>], [0..5,6..10<integer>],...>
                                
                if (arrType.BaseType is DerivedType)
                {
                    // Only elements whose key resolves to an address become entries; elements
                    // without one are skipped without error.
                    foreach (string index in indexList)
                    {
                        // With source "Main", array "arr" and index string i, the key is
                        // "Main.arr" followed directly by i.
                        addressKey = String.Join(".", sourceName, variable.Name + index);

                        if (varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out varAddress, out type) ?? false)
                        {
                            // The element is a new variable of the array's base type, named with
                            // its index, so the recursive expansion builds member keys like
                            // "Main.arr" + i + ".x".
                            Variable newVariable = new Variable(variable.Name + index, arrType.BaseType, VarScope.NONE)
                            { Address = varAddress };

                            // TryGetArrayValueIndex maps the index string to a position in
                            // ArrayValueList; an empty or missing list leaves the element without
                            // an initial value of its own.
                            if (arrValue?.ArrayValueList != null && arrValue.ArrayValueList.Count > 0 && arrType.TryGetArrayValueIndex(index, out int valueIndex))
                            {
                                var baseIV = arrValue.ArrayValueList.ElementAt(valueIndex);
                                if( baseIV != null)
                                {
                                    newVariable.InitialValue = baseIV.DeepCopy();
                                }                              
                            }
                            // Expands the element under the original source name, because the
                            // indexed element name already carries the array name.
                            varList.AddRange(GenerateDerivedTypeMembers(sourceName, newVariable));
                        }
                    }
                }
                else if (arrType.BaseType is ArrayType)
                {
                    // Nested arrays recurse element by element; the inner call appends its own
                    // index strings to the already indexed name, so keys grow as "Main.arr" + i +
                    // j.
                    foreach (string index in indexList)
                    {
                        addressKey = String.Join(".", sourceName, variable.Name + index);

                        if (varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out varAddress, out type) ?? false)
                        {
                            // The element gets no initial value here; if its own base type is
                            // elementary, the recursive call returns this element variable itself,
                            // carrying only the looked-up address.
                            Variable newVariable = new Variable(variable.Name + index, arrType.BaseType, VarScope.NONE)
                            { Address = varAddress }; //ADD VAR

                            varList.AddRange(GenerateArrayTypeMembers(sourceName, newVariable));
                        }
                    }
                }
                else
                {
                    // Arrays of an elementary element type are not split: the whole array variable
                    // is returned as one entry with its own address and initial value.
                    varList.Add(variable);
                }
            }

            return varList;
        }

        /// <summary>
        /// 遞迴方式取得Structure, Union and Enumerator變數的所有成員。
        /// </summary>
        /// <param name="sourceName">產生DerivedType變數對應的地址，格式為：['source name'].['variable name']</param>
        /// <param name="variable">DerivedType變數</param>
        /// <returns>DerivedType變數成員列表</returns>
        private List<Variable> GenerateDerivedTypeMembers(string sourceName, Variable variable)
        {
            // Dispatches on the kind of user type the name refers to, checking struct, then union,
            // then enum; a name defined as more than one kind is handled by the first match, and a
            // name matching none returns an empty list.
            List<Variable> varList = new List<Variable>();

            if (variable?.DataType is DerivedType)
            {
                string dataTypeName = (variable.DataType as DerivedType).Name;

                if (programmingProject?.IsStructDefined(dataTypeName) ?? false)
                {
                    varList.AddRange(GenerateStructMembers(sourceName, variable));
                }
                else if (programmingProject?.IsUnionDefined(dataTypeName) ?? false)
                {
                    varList.AddRange(GenerateUnionMembers(sourceName, variable));
                }
                else if (programmingProject?.IsEnumDefined(dataTypeName) ?? false)
                {
                    varList.AddRange(GenerateEnumMember(sourceName, variable));
                }
            }
            return varList;
        }

        /// <summary>
        /// 取得Structure成員列表。
        /// </summary>
        /// <param name="sourceName">產生Structure變數對應的地址，格式為：['source name'].['variable name']</param>
        /// <param name="variable">Structure變數</param>
        /// <returns>Structure成員列表</returns>
        private List<Variable> GenerateStructMembers(string sourceName, Variable variable)
        {
            // Emits one entry per struct member that has a declared initial value and recurses
            // into nested structs and arrays; the whole struct is skipped when no address can be
            // found for it.
            List<Variable> varList = new List<Variable>();

            string dataTypeName = (variable?.DataType as DerivedType)?.Name;

            DataType dataTypeObj = null;

            if (programmingProject?.IsStructDefined(dataTypeName) ?? false)
            {
                if (programmingProject?.TryGetDut(dataTypeName, out dataTypeObj) ?? false)
                {
                    StructType structType = dataTypeObj?.BaseType as StructType;

                    Variable member = null;

                    // An address already set on the variable, as on array elements, is used as is;
                    // otherwise it is looked up under "source.variable".
                    string varAddr = variable?.Address ?? string.Empty;
                    string memberVarAddr = "";
                    string addressKey;
                    BaseType type;


                    // The lookup's return value is not tested; varAddr holds whatever the out
                    // parameter received, and the next check decides.
                    if (string.IsNullOrWhiteSpace(varAddr))
                    {
                        addressKey = String.Join(".", sourceName, variable.Name);
                        varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out varAddr, out type);
                    }

                    // The struct's own address serves only as a gate: each member is addressed
                    // through its own key, never by an offset from the struct's address.
                    if (!string.IsNullOrWhiteSpace(varAddr) && structType != null)
                    {
                        // Holds the per-variable overrides of member values, matched by member
                        // name without regard to case.
                        StructValue structValue = variable.InitialValue as StructValue;

                        foreach (Variable memberVariable in structType.StructBody)
                        {
                            // Members declared without an initial value are left out entirely,
                            // together with everything nested under them.
                            if (memberVariable.InitialValue != null)
                            {
                                if (memberVariable.DataType is ElementaryType)
                                {
                                    // For source "Main", struct "s" and member "x" the key is
                                    // "Main.s.x", and the entry's name becomes that full key.
                                    addressKey = String.Join(".", sourceName, variable.Name, memberVariable.Name);

                                    if (varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out memberVarAddr, out type) ?? false)
                                    {
                                        // The name, address and override value are set on the
                                        // copy, not on the member variable held by the type
                                        // definition.
                                        member = memberVariable.DeepCopy();
                                        member.Name = addressKey;
                                        member.Address = memberVarAddr;
                                        if (structValue?.StructValueList?.Any() ?? false)
                                        {
                                            // The first override whose Member matches the member
                                            // name case-insensitively is used, so an override for
                                            // "X" applies to member "x"; a null MemberValue keeps
                                            // the declared default.
                                            StructMemberValue structValueMember = structValue.StructValueList.FirstOrDefault(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase));
                                            if (structValueMember?.MemberValue != null)
                                            {
                                                member.InitialValue = structValueMember.MemberValue;
                                            }
                                        }
                                        varList.Add(member);
                                    }
                                }
                                else if (memberVariable.DataType is ArrayType)
                                {
                                    ArrayType arrType = (ArrayType)memberVariable.DataType;

                                    // Arrays of an elementary type become one entry for the whole
                                    // member, keyed "source.variable.member" like a plain member.
                                    if (arrType.BaseType is ElementaryType)
                                    {
                                        addressKey = String.Join(".", sourceName, variable.Name, memberVariable.Name);

                                        if (varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out memberVarAddr, out type) ?? false)
                                        {
                                            member = memberVariable.DeepCopy();
                                            member.Name = addressKey;
                                            member.Address = memberVarAddr;
                                            if (structValue?.StructValueList?.Any() ?? false)
                                            {
                                                StructMemberValue structValueMember = structValue.StructValueList.FirstOrDefault(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase));
                                                if (structValueMember?.MemberValue != null)
                                                {
                                                    member.InitialValue = structValueMember.MemberValue;
                                                }
                                            }
                                            varList.Add(member);
                                        }
                                    }
                                    else
                                    {
                                        //Array of Struct
                                        addressKey = String.Join(".", sourceName, variable.Name);

                                        // The struct path becomes the source name for the array,
                                        // so element keys read "Main.s.arr" followed by the index
                                        // string; an override from the struct's value is applied
                                        // only when the element type names a defined enum.
                                        var variable2 = memberVariable;
                                        //2021-11-08. Modify:
                                        if ((programmingProject?.IsEnumDefined((arrType.BaseType).ToString()) ?? false) && structValue?.StructValueList != null)
                                        {
                                            if (structValue.StructValueList?.Any(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase)) ?? false)
                                            {
                                                // The copy receives the override, so the
                                                // definition's member keeps its own value.
                                                variable2 = memberVariable.DeepCopy();
                                                StructMemberValue structValueMember = structValue.StructValueList.FirstOrDefault(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase));
                                                if (structValueMember?.MemberValue != null)
                                                {
                                                    variable2.InitialValue = structValueMember.MemberValue;
                                                }
                                            }
                                        }
                                        // Array expansion receives the modified copy, or the
                                        // definition's member when no override applied.
                                        varList.AddRange(GenerateArrayTypeMembers(addressKey, variable2));
                                    }
                                }
                                else if (memberVariable.DataType is DerivedType)
                                {
                                    //20170714, 跟Struct當中存在Struct一樣, 增加遞回的方式去處理子Struct變數
                                    //ex, Struct<Struct<integer , bool>, [0..10<integer>], [0..5,6..10<integer>], ...>

                                    string subStructSourceName = string.Join(".", sourceName, variable.Name);

                                    // Nested members are keyed under "source.variable", so member
                                    // y of a nested struct inner inside s gives "Main.s.inner.y";
                                    // the same enum-only override rule as for arrays applies
                                    // before recursing.
                                    var variable2 = memberVariable;
                                    //2021-11-08 Modify:
                                    if ((programmingProject?.IsEnumDefined(memberVariable?.DataType?.ToString()) ?? false) && structValue?.StructValueList != null)
                                    {
                                        if (structValue.StructValueList?.Any(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase)) ?? false)
                                        {
                                            variable2 = memberVariable.DeepCopy();
                                            StructMemberValue structValueMember = structValue.StructValueList.FirstOrDefault(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase));
                                            if (structValueMember?.MemberValue != null)
                                            {
                                                variable2.InitialValue = structValueMember.MemberValue;
                                            }
                                        }
                                    }
                                    // Each recursion level adds one name segment, and the depth
                                    // follows the nesting of the type definitions.
                                    varList.AddRange(GenerateDerivedTypeMembers(subStructSourceName, variable2));
                                }
                            }
                        }
                    }
                }
            }

            return varList;
        }

        /// <summary>
        /// 取得Union成員列表。
        /// </summary>
        /// <param name="sourceName">產生Union變數對應的地址，格式為：['source name'].['variable name']</param>
        /// <param name="variable">Union變數</param>
        /// <returns>Union成員列表</returns>
        private List<Variable> GenerateUnionMembers(string sourceName, Variable variable)
        {
            // Follows the same pattern as struct expansion, but over the union's members; it also
            // requires a sizer, and reads the union's value as a StructValue.
            List<Variable> varList = new List<Variable>();

            string dataTypeName = (variable?.DataType as DerivedType)?.Name;

            DataType dataTypeObj = null;

            if (programmingProject?.IsUnionDefined(dataTypeName) ?? false)
            {
                // Without a sizer, no union entry is produced even when the type is defined.
                if ((programmingProject?.TryGetDut(dataTypeName, out dataTypeObj) ?? false) && this.ispVarTypeSizer != null)
                {
                    UnionType unionType = dataTypeObj?.BaseType as UnionType;

                    Variable member = null;

                    string varAddr = variable?.Address ?? string.Empty;
                    string memberVarAddr = "";
                    string addressKey;
                    BaseType type;

                    // Same address gate as for structs: the union needs either a preset address or
                    // one found under "source.variable".
                    if (string.IsNullOrWhiteSpace(varAddr))
                    {
                        addressKey = String.Join(".", sourceName, variable.Name);
                        varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out varAddr, out type);
                    }

                    if (!string.IsNullOrWhiteSpace(varAddr) && unionType != null)
                    {
                        StructValue unionValue = variable.InitialValue as StructValue;

                        // Each union member with a declared initial value gets its own key and
                        // address, e.g. "Main.u.a" and "Main.u.b" for members a and b.
                        foreach (Variable memberVariable in unionType.UnionBody)
                        {
                            if (memberVariable.InitialValue != null)
                            {
                                if (memberVariable.DataType is ElementaryType)
                                {
                                    addressKey = String.Join(".", sourceName, variable.Name, memberVariable.Name);

                                    if (varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out memberVarAddr, out type) ?? false)
                                    {
                                        member = memberVariable.DeepCopy();
                                        member.Name = addressKey;
                                        member.Address = memberVarAddr;
                                        // Overrides are matched by member name case-insensitively,
                                        // as for structs.
                                        if (unionValue?.StructValueList?.Any() ?? false)
                                        {
                                            StructMemberValue structValueMember = unionValue.StructValueList.FirstOrDefault(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase));
                                            if (structValueMember?.MemberValue != null)
                                            {
                                                member.InitialValue = structValueMember.MemberValue;
                                            }
                                        }
                                        varList.Add(member);
                                    }
                                }
                                else if (memberVariable.DataType is ArrayType)
                                {
                                    ArrayType arrType = (ArrayType)memberVariable.DataType;

                                    if (arrType.BaseType is ElementaryType)
                                    {
                                        addressKey = String.Join(".", sourceName, variable.Name, memberVariable.Name);

                                        if (varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out memberVarAddr, out type) ?? false)
                                        {
                                            member = memberVariable.DeepCopy();
                                            member.Name = addressKey;
                                            member.Address = memberVarAddr;
                                            if (unionValue?.StructValueList?.Any() ?? false)
                                            {
                                                StructMemberValue structValueMember = unionValue.StructValueList.FirstOrDefault(x => x.Member.Equals(memberVariable.Name, StringComparison.InvariantCultureIgnoreCase));
                                                if (structValueMember?.MemberValue != null)
                                                {
                                                    member.InitialValue = structValueMember.MemberValue;
                                                }
                                            }
                                            varList.Add(member);
                                        }
                                    }
                                    else
                                    {
                                        //Array of Struct
                                        addressKey = String.Join(".", sourceName, variable.Name);
                                        // Array members of a non-elementary element type are
                                        // expanded under "source.variable" with the member's
                                        // declared value; this path applies no override from the
                                        // union's value.
                                        varList.AddRange(GenerateArrayTypeMembers(addressKey, memberVariable));
                                    }
                                }
                                else if (memberVariable.DataType is DerivedType)
                                {
                                    //20170714, 跟Struct當中存在Struct一樣, 增加遞回的方式去處理子Struct變數
                                    //ex, Struct<Struct<integer , bool>, [0..10<integer>], [0..5,6..10<integer>], ...>

                                    string subStructSourceName = string.Join(".", sourceName, variable.Name);

                                    // Nested derived members recurse with the union path as the
                                    // source name, using the member as declared.
                                    varList.AddRange(GenerateDerivedTypeMembers(subStructSourceName, memberVariable));
                                }

                            }
                        }
                    }
                }
            }

            return varList;
        }

        /// <summary>
        /// 取得ENUM的Member。
        /// </summary>
        /// <param name="sourceName">產生ENUM變數對應的地址，格式為：['source name'].['variable name']</param>
        /// <param name="variable">ENUM變數</param>
        /// <returns>ENUM Member列表</returns>
        private List<Variable> GenerateEnumMember(string sourceName, Variable variable)
        {
            // Turns an enum variable into a single INT entry that holds the numeric item value of
            // its initial enumerator, or no initial value when no enumerator matches.
            List<Variable> varList = new List<Variable>();

            string dataTypeName = (variable?.DataType as DerivedType)?.Name;
            DataType dataTypeObj = null;

            if (programmingProject?.IsEnumDefined(dataTypeName) ?? false)
            {
                if (programmingProject?.TryGetDut(dataTypeName, out dataTypeObj) ?? false)
                {
                    string varAddr = "";
                    // Enums are not split into members; the single key "source.variable" covers
                    // the whole variable.
                    string addressKey = String.Join(".", sourceName, variable.Name);
                    BaseType type;

                    // A variable whose key has no address yields an empty list.
                    if (varAddressManager?.TryGetVarAddressAndTypeWithSourceAndVarName(addressKey, out varAddr, out type) ?? false)
                    {
                        EnumType enumType = dataTypeObj?.BaseType as EnumType;

                        // The entry carries the full key as its name and INT as its type,
                        // regardless of how the enum type is declared.
                        Variable newVar = new Variable(addressKey, new ElementaryType(ElementaryDataType.INT), VarScope.NONE);
                        newVar.Address = varAddr;

                        // Null when the initial value is absent or not a SimpleValue; the type's
                        // own initial value is used instead.
                        string enumValueString = (variable.InitialValue as SimpleValue)?.Value;

                        // When the enum has no enumerators, the entry is still added, but with no
                        // initial value.
                        if (enumType?.EnumBody?.Any() ?? false)
                        {
                            int? itemValue = null;

                            if (string.IsNullOrWhiteSpace(enumValueString))
                            {
                                // Fallback: the type's own initial value, taken as its ToString
                                // text, is matched against the enumerator names.
                                if ((enumType as BaseType)?.InitialValue != null)
                                {
                                    itemValue = enumType.EnumBody.FirstOrDefault(x => x.Name.Equals((enumType as BaseType)?.InitialValue?.ToString(), StringComparison.InvariantCultureIgnoreCase))?.ItemValue;
                                }
                            }
                            else
                            {
                                // Qualified values keep only the text after the last dot, so
                                // "Color.Red" becomes "Red", and "Red" stays "Red".
                                enumValueString = enumValueString.Split('.').LastOrDefault();
                                // If "Red" (in any case) is declared with ItemValue 2, itemValue
                                // becomes 2; an unknown name leaves it null.
                                itemValue = enumType.EnumBody.FirstOrDefault(x => x.Name.Equals(enumValueString, StringComparison.InvariantCultureIgnoreCase))?.ItemValue;

                            }
                            if (itemValue != null)
                            {
                                // The number is stored as text, e.g. "2".
                                newVar.InitialValue = new SimpleValue() { Value = itemValue.ToString() };
                            }
                        }
                        
                        // The entry is added even when no item value was found, so its address
                        // still appears in the list.
                        varList.Add(newVar); //ADD VAR
                    }
                }
            }


            return varList;
        }
    }
}
