/*
 * Supplies a fixed set of variable-editing options for one PLC family: which data types, array
 * element types, scopes and qualifiers each editing context may offer, plus yes/no flags and size
 * limits. Most lists are built once, either in a field initializer or in the constructor. Their
 * properties hand back those same collection objects by reference, so a caller that adds or
 * removes items changes what every later caller sees. IsVarInOutBaseTypeExist is the one query
 * beyond the getters, checking a type against the in/out list through VariableChecker. A few
 * properties build a new collection or range on every read.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Checker.Tag;

namespace PelreLin.DranoVel.Plc.Devices.DVP.Options
{
    /// <summary>
    /// With a Shared creation policy, a MEF container hands the same instance to every importer of
    /// this type, so all of them also share the collections below.
    /// </summary>
    [Export(typeof(DvpVarOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DvpVarOptionManager : IVariableOptionManager, IVariableOption
    {
        /// <summary>
        /// The single dimension behind every array entry built in the constructor. It is put into
        /// dimensionList there, and each ArrayType is passed that same list instance.
        /// </summary>
        Dimension dimensionOne = new Dimension(0, 0);
        List<Dimension> dimensionList = new List<Dimension>();

        ObservableCollection<BaseType> emptyTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Returned by GetFuncVarScopeList, so functions are offered no scope choices.
        /// </summary>
        ObservableCollection<VarScope> emptyScopeList = new ObservableCollection<VarScope>();
        /// <summary>
        /// These seven lists start empty here and are replaced in the constructor by filled
        /// collections. The empty instances created here are dropped and never handed out.
        /// </summary>
        ObservableCollection<BaseType> baseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> eipBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> opcuaBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> sfcBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> cBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> varBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> varInputOutputBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> varInOutBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Array element types for programs: the same eight as globalArrayBaseTypeList. The
        /// function-block, EIP and OPC UA array lists omit BCD and LREAL, which leaves six.
        /// </summary>
        ObservableCollection<BaseType> progArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.BCD),new ElementaryType(ElementaryDataType.LREAL),
        };
        ObservableCollection<BaseType> fbArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),new ElementaryType(ElementaryDataType.REAL),
        };
        /// <summary>
        /// Left empty, so function arrays get no element type choices. It matches funcBaseTypeList
        /// and the function qualifier list, which are also empty.
        /// </summary>
        ObservableCollection<BaseType> funcArrayBaseTypeList = new ObservableCollection<BaseType>() { };
        ObservableCollection<BaseType> globalArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.BCD),new ElementaryType(ElementaryDataType.LREAL),
        };
        ObservableCollection<BaseType> eipArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),new ElementaryType(ElementaryDataType.REAL),
        };
        ObservableCollection<BaseType> opcuaArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),new ElementaryType(ElementaryDataType.REAL),
        };
        /// <summary>
        /// The DUT list is the only one here that offers BIT_32. Unlike the program and variable
        /// lists, it offers no string type.
        /// </summary>
        ObservableCollection<BaseType> dutBaseTypeList = new ObservableCollection<BaseType>(){
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.BIT_32)
        };
        /// <summary>
        /// C arrays allow only four element types, the same four elementary types that
        /// cBaseTypeList offers.
        /// </summary>
        ObservableCollection<BaseType> cArrayBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.REAL)
        };

        /// <summary>
        /// Function blocks get all four scopes. Global and program variables are each limited to
        /// VAR_INPUT alone.
        /// </summary>
        ObservableCollection<VarScope> fbVarScopeList = new ObservableCollection<VarScope>()
        {
            VarScope.VAR_INPUT,VarScope.VAR_OUTPUT,VarScope.VAR_IN_OUT,VarScope.VAR
        };
        ObservableCollection<VarScope> globalVarScopeList = new ObservableCollection<VarScope>() { VarScope.VAR_INPUT };
        ObservableCollection<VarScope> programVarScopeList = new ObservableCollection<VarScope>() { VarScope.VAR_INPUT };
        ObservableCollection<VarQualifier> programVarQualifierList = new ObservableCollection<VarQualifier>() { VarQualifier.None };
        /// <summary>
        /// The function-block and function qualifier lists stay empty, while program and global
        /// variables offer only VarQualifier.None.
        /// </summary>
        ObservableCollection<VarQualifier> fbVarQualifierList = new ObservableCollection<VarQualifier>();
        ObservableCollection<VarQualifier> funcVarQualifierList = new ObservableCollection<VarQualifier>();
        ObservableCollection<VarQualifier> globalVarQualifierList = new ObservableCollection<VarQualifier>() { VarQualifier.None };
        /// <summary>
        /// Types that may be retained: the six elementary types shared by most lists here, plus
        /// string. It is exposed through GetRatainTypeSupportList.
        /// </summary>
        ObservableCollection<BaseType> retainTypeSupportList = new ObservableCollection<BaseType>(){
            new ElementaryType(ElementaryDataType.BOOL),new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UDINT),new ElementaryType(ElementaryDataType.REAL),
            new StringType()
        };
        ObservableCollection<BaseType> funcBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// Fixed caps of 32 EIP tags and 1000 OPC UA tags. As getter-only auto-properties, they
        /// cannot change after construction.
        /// </summary>
        public int EipTagCountLimit { get; } = 32;
        public int OpcuaTagCountLimit { get; } = 1000;

        public DvpVarOptionManager()
        {
            // This must run before the collections below are built, so that each ArrayType is
            // handed a dimension list that already holds its one dimension.
            dimensionList.Add(dimensionOne);
            // The general type list: nine elementary or string types plus a BOOL array, which
            // serves as the array entry in every constructor-built list.
            baseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.REAL),
                new StringType(),
                new ElementaryType(ElementaryDataType.BCD),
                new ElementaryType(ElementaryDataType.LREAL),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
            // The EIP list begins at INT and so offers no plain BOOL, yet it still offers the BOOL
            // array entry. It also has no string, BCD or LREAL.
            eipBaseTypeList = new ObservableCollection<BaseType>()
            {
                    new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
            // The OPC UA list is the general list without string, BCD and LREAL.
            opcuaBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
            // The SFC list matches the general list but adds a DerivedType named "STEP" just
            // before the array entry.
            sfcBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.REAL),
                new StringType(),
                new ElementaryType(ElementaryDataType.BCD),
                new ElementaryType(ElementaryDataType.LREAL),
                new DerivedType("STEP"),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
            // The C list has four elementary types plus the array entry, in line with
            // cArrayBaseTypeList.
            cBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
            // The variable list and the input/output list at the next assignment have the same
            // entries but are separate instances. Editing one through its getter leaves the other
            // unchanged.
            varBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.REAL),
                new StringType(),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
            varInputOutputBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.REAL),
                new StringType(),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
            // The in/out list is the only one that adds WORD and DWORD. IsVarInOutBaseTypeExist
            // checks against this list.
            varInOutBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.REAL),
                new StringType(),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };
        }

        /// <summary>
        /// Each getter returns its field directly, not a copy. Changes a caller makes to the
        /// returned collection persist in this shared instance.
        /// </summary>
        public ObservableCollection<BaseType> GetBaseTypeList { get { return baseTypeList; } }
        public ObservableCollection<BaseType> GetEipBaseTypeList { get { return eipBaseTypeList; } }
        public ObservableCollection<BaseType> GetOpcuaBaseTypeList { get { return opcuaBaseTypeList; } }
        public ObservableCollection<BaseType> GetSfcBaseTypeList { get { return sfcBaseTypeList; } }
        public ObservableCollection<BaseType> GetFuncBaseTypeList { get { return funcBaseTypeList; } }
        public ObservableCollection<BaseType> GetVarBaseTypeList { get { return varBaseTypeList; } }
        public ObservableCollection<BaseType> GetVarInputOutputBaseTypeList { get { return varInputOutputBaseTypeList; } }
        public ObservableCollection<BaseType> GetVarInOutBaseTypeList { get { return varInOutBaseTypeList; } }

        public ObservableCollection<BaseType> GetProgArrayBaseTypeList { get { return progArrayBaseTypeList; } }
        public ObservableCollection<BaseType> GetFbArrayBaseTypeList { get { return fbArrayBaseTypeList; } }
        public ObservableCollection<BaseType> GetFuncArrayBaseTypeList { get { return funcArrayBaseTypeList; } }
        public ObservableCollection<BaseType> GetGlobalArrayBaseTypeList { get { return globalArrayBaseTypeList; } }
        public ObservableCollection<BaseType> GetEipArrayBaseTypeList { get { return eipArrayBaseTypeList; } }
        public ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList { get { return opcuaArrayBaseTypeList; } }
        public ObservableCollection<BaseType> GetDutBaseTypeList { get { return dutBaseTypeList; } }

        public ObservableCollection<VarScope> GetFbVarScopeList { get { return fbVarScopeList; } }
        /// <summary>
        /// There is no separate function scope field; this returns the shared empty scope
        /// collection.
        /// </summary>
        public ObservableCollection<VarScope> GetFuncVarScopeList { get { return emptyScopeList; } }
        public ObservableCollection<VarScope> GetGlobalVarScopeList { get { return globalVarScopeList; } }
        public ObservableCollection<VarScope> GetProgVarScopeList { get { return programVarScopeList; } }
        public ObservableCollection<VarQualifier> GetProgVarQualifierList { get { return programVarQualifierList; } }
        public ObservableCollection<VarQualifier> GetFbVarQualifierList { get { return fbVarQualifierList; } }
        public ObservableCollection<VarQualifier> GetFuncVarQualifierList { get { return funcVarQualifierList; } }
        public ObservableCollection<VarQualifier> GetGlobalVarQualifierList { get { return globalVarQualifierList; } }
        /// <summary>
        /// Returns retainTypeSupportList, the string-inclusive retain list built in the field
        /// initializer.
        /// </summary>
        public ObservableCollection<BaseType> GetRatainTypeSupportList { get { return retainTypeSupportList; } }
        /// <summary>
        /// Unlike most getters, this builds a new collection on every read, holding the prefixes
        /// "D", "M" and "C". Changing the returned copy affects nothing here or in other callers.
        /// </summary>
        public ObservableCollection<string> GetRetainRegisterSupportList { get { return new ObservableCollection<string>() { "D", "M", "C" }; } }

        public ObservableCollection<BaseType> GetCBaseTypeList { get { return cBaseTypeList; } }
        public ObservableCollection<BaseType> GetCArrayBaseTypeList { get { return cArrayBaseTypeList; } }

        /// <summary>
        /// The flags from here down are constants. Each read returns the same value, and nothing in
        /// this class changes them.
        /// </summary>
        public bool IsIspAddress { get { return true; } }
        /// <summary>
        /// Returning true fits the constructor, where every array entry uses dimensionList, which
        /// holds only dimensionOne.
        /// </summary>
        public bool IsArrayOnlyForDimensionOne { get { return true; } }
        /// <summary>
        /// A new Range is created per read, allowing string lengths from 1 through 255 inclusive.
        /// </summary>
        public Range GetStringTypeLengthRange { get { return new Range { LowerBound = 1, UpperBound = 255 }; } }
        public bool CanKeyInAddressInFb { get { return false; } }
        public bool HasDut { get { return true; } }
        public bool SupportFbTypeInFb { get { return true; } }
        public bool CanKeyInInitialValueInVarInput { get { return true; } }
        /// <summary>
        /// Together with the flag below, this reports that addresses may not be entered twice and
        /// are not filled in automatically for the next variable. Automatic allocation is still
        /// reported as available two lines down.
        /// </summary>
        public bool CanKeyInDuplicateAddress { get { return false; } }
        public bool CanAutoAddVarNextAddress { get { return false; } }
        public bool CanAutoAllocateAddress { get { return true; } }
        /// <summary>
        /// Arrays are reported as unsupported for function blocks but supported for DUTs. This is
        /// consistent with dutBaseTypeList being a separate list of element types.
        /// </summary>
        public bool ArraySupportFb { get { return false; } }
        public bool ArraySupportDut { get { return true; } }
        public bool CanDataTypeSupportRefTo { get { return false; } }

        /// <summary>
        /// Delegates to VariableChecker.IsVarBaseTypeExist with the in/out list. The answer
        /// therefore follows whatever that list holds at call time, including changes a caller made
        /// through GetVarInOutBaseTypeList.
        /// </summary>
        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
        {
            return VariableChecker.IsVarBaseTypeExist(varInOutBaseTypeList, type);
        }
        public bool CanLibNsNodesGenInFbTab { get { return false; } }
        public bool CanSupportVarSubCmt { get { return true; } }
        public bool CanExpandVarMember { get { return true; } }
        public bool NeedCheckDupZerosAsName { get { return true; } }
        /// <summary>
        /// Builds a new list on each read, holding only GlobalVarSheetType.IO_TAG. Callers can
        /// alter the returned list without affecting later reads.
        /// </summary>
        public List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList { get { return new List<GlobalVarSheetType> { GlobalVarSheetType.IO_TAG }; } }
        /// <summary>
        /// Fixed length caps: 1000 for comments and 4096 for tooltips, the same on every read.
        /// </summary>
        public int CommentMaxLength { get { return 1000; } }
        public int ToolTipMaxLength { get { return 4096; } }
    }
}
