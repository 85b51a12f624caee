/*
 * Supplies the variable-table editor with the fixed sets of data types, variable scopes,
 * qualifiers and yes/no feature switches allowed for this controller model. The class is exported
 * through MEF as one shared instance, and every ObservableCollection getter except the
 * retain-register one returns the same stored field object on every call, so a change a caller
 * makes to a returned list is seen by every other importer. Most lists are filled by field
 * initializers; the constructor then replaces the general, VAR and VAR input/output lists. Once
 * construction is done, the members can be read in any order.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.VariableTable;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Tag.Type;


namespace PelreLin.DranoVel.Plc.Devices.DVP_15MC.Options
{
    // 註冊變數表視窗的OptionManager
    [Export(typeof(Dvp_15MCVarOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Dvp_15MCVarOptionManager : IVariableOptionManager, IVariableOption
    {
        #region Type list初始化
        /// <summary>
        /// The only dimension put into dimensionList, so the BOOL array entry in the general type
        /// list is built with exactly one dimension. Its two constructor arguments are passed to
        /// Dimension as they stand.
        /// </summary>
        private Dimension dimensionOne = new Dimension(0, 0);
        /// <summary>
        /// Filled once by the constructor with dimensionOne and then handed to the ArrayType in
        /// baseTypeList. It holds one element from construction on, because nothing else in this
        /// class touches it.
        /// </summary>
        private List<Dimension> dimensionList = new List<Dimension>();

        private ObservableCollection<BaseType> emptyTypeList = new ObservableCollection<BaseType>() { };
        /// <summary>
        /// Despite its name, this list holds two scopes, Default and VAR_INPUT. It is the list that
        /// GetFuncVarScopeList returns, so function variables can be declared with either scope.
        /// </summary>
        private ObservableCollection<VarScope> emptyScopeList = new ObservableCollection<VarScope>() { VarScope.Default, VarScope.VAR_INPUT };
        /// <summary>
        /// This empty collection is a placeholder. The constructor replaces it with a new
        /// collection of 21 types, so readers never see it empty once the object exists.
        /// </summary>
        private ObservableCollection<BaseType> baseTypeList = new ObservableCollection<BaseType>() { };
        /// <summary>
        /// The EIP, OPCUA, SFC and C base-type lists start empty, and no code in this class adds to
        /// them. Their getters therefore report no types.
        /// </summary>
        private ObservableCollection<BaseType> eipBaseTypeList = new ObservableCollection<BaseType>() { };
        private ObservableCollection<BaseType> opcuaBaseTypeList = new ObservableCollection<BaseType>() { };
        private ObservableCollection<BaseType> sfcBaseTypeList = new ObservableCollection<BaseType>() { };
        private ObservableCollection<BaseType> cBaseTypeList = new ObservableCollection<BaseType>() { };
        private ObservableCollection<BaseType> cArrayBaseTypeList = new ObservableCollection<BaseType>() { };
        /// <summary>
        /// Field initializers run before the constructor body in C#, so this empty collection and
        /// the input/output one below are replaced during construction with the 20-entry lists
        /// built there.
        /// </summary>
        private ObservableCollection<BaseType> varBaseTypeList = new ObservableCollection<BaseType>() { };
        private ObservableCollection<BaseType> varInputOutputBaseTypeList = new ObservableCollection<BaseType>() { };
        /// <summary>
        /// Stays empty because nothing in this class adds to it. IsVarInOutBaseTypeExist passes
        /// this list to VariableChecker, so any type check for VAR_IN_OUT is made against an empty
        /// list.
        /// </summary>
        private ObservableCollection<BaseType> varInOutBaseTypeList = new ObservableCollection<BaseType>() { };

        /// <summary>
        /// Element types offered for arrays declared in a program: BIT followed by the same 20
        /// types as the VAR list (BOOL through DT, including StringType), 21 entries in all. The
        /// FB, function and global array lists below have the same content but are separate
        /// collections with their own instances, so editing one leaves the others unchanged.
        /// </summary>
        private ObservableCollection<BaseType> progArrayBaseTypeList = new ObservableCollection<BaseType>()
        { 
            new ElementaryType(ElementaryDataType.BIT),
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
            new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), 
            new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
            new StringType(), new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT)
        };
        /// <summary>
        /// Same 21 element types as the program array list, kept as its own collection for function
        /// block arrays.
        /// </summary>
        private ObservableCollection<BaseType> fbArrayBaseTypeList = new ObservableCollection<BaseType>()
        { 
            new ElementaryType(ElementaryDataType.BIT),
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
            new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), 
            new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
            new StringType(), new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT)
        };
        /// <summary>
        /// Same 21 element types as the program array list, kept as its own collection for function
        /// arrays.
        /// </summary>
        private ObservableCollection<BaseType> funcArrayBaseTypeList = new ObservableCollection<BaseType>()
        { 
            new ElementaryType(ElementaryDataType.BIT),
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
            new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), 
            new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
            new StringType(), new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT)
        };
        /// <summary>
        /// Same 21 element types as the program array list, kept as its own collection for
        /// global-variable arrays.
        /// </summary>
        private ObservableCollection<BaseType> globalArrayBaseTypeList = new ObservableCollection<BaseType>()
        { 
            new ElementaryType(ElementaryDataType.BIT),
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
            new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), 
            new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
            new StringType(), new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT)
        };
        /// <summary>
        /// Array element types for EIP are cut down to six: BOOL, INT, DINT, UINT, UDINT and REAL.
        /// There is no BIT, string, 64-bit or time type in this list.
        /// </summary>
        private ObservableCollection<BaseType> eipArrayBaseTypeList = new ObservableCollection<BaseType>()
        { 
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), new ElementaryType(ElementaryDataType.REAL)
        };
        /// <summary>
        /// Same six element types as the EIP array list, held as a separate collection for OPCUA
        /// arrays.
        /// </summary>
        private ObservableCollection<BaseType> opcuaArrayBaseTypeList = new ObservableCollection<BaseType>()
        { 
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), new ElementaryType(ElementaryDataType.REAL)
        };
        /// <summary>
        /// Member types offered inside a DUT. It is the VAR list without StringType and with
        /// ElementaryDataType.Reference added at the end, giving 20 entries. It has no BIT and no
        /// array entry.
        /// </summary>
        private ObservableCollection<BaseType> dutBaseTypeList = new ObservableCollection<BaseType>()
        { 
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
            new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), 
            new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT), new ElementaryType(ElementaryDataType.Reference)
        };

        /// <summary>
        /// FB and program variables may take Default, VAR_INPUT or VAR_OUTPUT scope. Global
        /// variables get Default only. The four qualifier lists each hold just VarQualifier.Normal,
        /// so no other qualifier is offered anywhere.
        /// </summary>
        private ObservableCollection<VarScope> fbVarScopeList = new ObservableCollection<VarScope>() { VarScope.Default, VarScope.VAR_INPUT, VarScope.VAR_OUTPUT };
        private ObservableCollection<VarScope> globalVarScopeList = new ObservableCollection<VarScope>() { VarScope.Default };
        private ObservableCollection<VarScope> programVarScopeList = new ObservableCollection<VarScope>() { VarScope.Default, VarScope.VAR_INPUT, VarScope.VAR_OUTPUT };
        private ObservableCollection<VarQualifier> programVarQualifierList = new ObservableCollection<VarQualifier>() { VarQualifier.Normal };
        private ObservableCollection<VarQualifier> fbVarQualifierList = new ObservableCollection<VarQualifier>() { VarQualifier.Normal };
        private ObservableCollection<VarQualifier> funcVarQualifierList = new ObservableCollection<VarQualifier>() { VarQualifier.Normal };
        private ObservableCollection<VarQualifier> globalVarQualifierList = new ObservableCollection<VarQualifier>() { VarQualifier.Normal };
        // Retain的支援選項
        private ObservableCollection<BaseType> retainTypeSupportList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), new ElementaryType(ElementaryDataType.UINT), 
            new ElementaryType(ElementaryDataType.UDINT), new ElementaryType(ElementaryDataType.REAL), new StringType()
        };
        /// <summary>
        /// Stays empty, so GetFuncBaseTypeList returns a collection with no types in it.
        /// </summary>
        private ObservableCollection<BaseType> funcBaseTypeList = new ObservableCollection<BaseType>();

        #endregion

        // Eip tag數量上限
        public int EipTagCountLimit { get; } = 32;
        // Opcua tag數量上限
        public int OpcuaTagCountLimit { get; } = 1000;

        /// <summary>
        /// By the time this body runs, every field initializer has already built its collection.
        /// The body then adds the array dimension and replaces three of the type lists with new
        /// collections.
        /// </summary>
        public Dvp_15MCVarOptionManager()
        {
            // The dimension must be added before baseTypeList is built, because the ArrayType in
            // that list is constructed with dimensionList. Doing it in this order means the
            // ArrayType receives a list that already holds dimensionOne.
            dimensionList.Add(dimensionOne);
            // General type list with 21 entries: the 20 types BOOL through DT (including
            // StringType) plus one ArrayType of BOOL over dimensionList. It is the only list in
            // this class that contains an array type.
            baseTypeList = new ObservableCollection<BaseType>()
            { 
                new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
                new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
                new StringType(), new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
                new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT), new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // Same 20 types as baseTypeList but with no array entry and no BIT.
            varBaseTypeList = new ObservableCollection<BaseType>()
            { 
                new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
                new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT), 
                new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
                new StringType(), new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
                new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT)
            };

            // Identical content to varBaseTypeList, but built as a separate collection with its
            // own instances, so the two lists can be changed independently.
            varInputOutputBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL), new ElementaryType(ElementaryDataType.SINT), new ElementaryType(ElementaryDataType.INT), new ElementaryType(ElementaryDataType.DINT), 
                new ElementaryType(ElementaryDataType.LINT), new ElementaryType(ElementaryDataType.USINT), new ElementaryType(ElementaryDataType.UINT), new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.ULINT), new ElementaryType(ElementaryDataType.BYTE), new ElementaryType(ElementaryDataType.WORD), new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD), new ElementaryType(ElementaryDataType.REAL), new ElementaryType(ElementaryDataType.LREAL),
                new StringType(), new ElementaryType(ElementaryDataType.TIME), new ElementaryType(ElementaryDataType.DATE),
                new ElementaryType(ElementaryDataType.TOD), new ElementaryType(ElementaryDataType.DT)
            };
        }

        #region IVariableOptionManager 成員

        /// <summary>
        /// 取得BaseType清單
        /// </summary>
        public ObservableCollection<BaseType> GetBaseTypeList
        {
            get
            {
                // Returns the collection that the constructor assigned, not the empty one from the
                // field initializer. Every call returns the same object.
                return baseTypeList;
            }
        }
        /// <summary>
        /// 取得EIP BaseType清單
        /// </summary>
        public ObservableCollection<BaseType> GetEipBaseTypeList
        {
            get
            {
                return eipBaseTypeList;
            }
        }
        /// <summary>
        /// 取得OPCUA BaseType清單
        /// </summary>
        public ObservableCollection<BaseType> GetOpcuaBaseTypeList
        {
            get
            {
                return opcuaBaseTypeList;
            }
        }
        /// <summary>
        /// 取得SFC BaseType清單
        /// </summary>
        public ObservableCollection<BaseType> GetSfcBaseTypeList
        {
            get
            {
                return sfcBaseTypeList;
            }
        }
        /// <summary>
        /// 取得Func BaseType清單
        /// </summary>
        public ObservableCollection<BaseType> GetFuncBaseTypeList
        {
            get
            {
                // Returns funcBaseTypeList, which stays empty, so function variables are offered
                // no base types from this list.
                return funcBaseTypeList;
            }
        }
        /// <summary>
        /// 取得Var使用的BaseType資訊，因為Var不含EIP DataType所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetVarBaseTypeList
        {
            get
            {
                return varBaseTypeList;
            }
        }
        /// <summary>
        /// 取得Var_IN_OUT使用的BaseType資訊，因為Var不含EIP DataType所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetVarInputOutputBaseTypeList
        {
            get
            {
                // Returns the 20-entry list built in the constructor. This is not the empty
                // varInOutBaseTypeList that GetVarInOutBaseTypeList returns.
                return varInputOutputBaseTypeList;
            }
        }
        /// <summary>
        /// 取得Var_IN_OU T使用的BaseType資訊，new 不支援ref_to和bool，所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetVarInOutBaseTypeList
        {
            get
            {
                // Returns the field that stays empty in this class, so callers get an empty
                // collection.
                return varInOutBaseTypeList;
            }
        }
        /// <summary>
        /// 取得Program Array使用的BaseType資訊，new 支援SFC DataType，所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetProgArrayBaseTypeList
        {
            get
            {
                return progArrayBaseTypeList;
            }
        }
        /// <summary>
        /// 取得Fb Array使用的BaseType資訊，new 支援SFC DataType，所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetFbArrayBaseTypeList
        {
            get
            {
                return fbArrayBaseTypeList;
            }
        }
        /// <summary>
        /// 取得Func Array使用的BaseType資訊，new 支援SFC DataType，所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetFuncArrayBaseTypeList
        {
            get
            {
                return funcArrayBaseTypeList;
            }
        }
        /// <summary>
        /// 取得GV Array使用的BaseType資訊，new 支援SFC DataType，所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetGlobalArrayBaseTypeList
        {
            get
            {
                return globalArrayBaseTypeList;
            }
        }
        /// <summary>
        /// EIP Array使用的BaseType資訊，因為EIP Array只允許部分支援，所以需要另外指定
        /// </summary>
        public ObservableCollection<BaseType> GetEipArrayBaseTypeList
        {
            get
            {
                return eipArrayBaseTypeList;
            }
        }
        /// <summary>
        /// OPCUA Array使用的BaseType資訊，因為SFC暫時不開放OPCUA Array支援，所以需要另外指定
        /// </summary>
        public ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList
        {
            get
            {
                // Returns the six-type list. It is the same content as the EIP array list but a
                // different object, so the two cannot affect each other.
                return opcuaArrayBaseTypeList;
            }
        }
        /// <summary>
        /// 取得DUT使用的BaseType資訊，因為dut需要使用reference，所以區分出來
        /// </summary>
        public ObservableCollection<BaseType> GetDutBaseTypeList
        {
            get
            {
                // The only list here that contains ElementaryDataType.Reference.
                return dutBaseTypeList;
            }
        }
        /// <summary>
        /// FB特有的
        /// </summary>
        public ObservableCollection<VarScope> GetFbVarScopeList
        {
            get
            {
                return fbVarScopeList;
            }
        }
        /// <summary>
        /// 取得FUNC的VarScope清單
        /// </summary>
        public ObservableCollection<VarScope> GetFuncVarScopeList
        {
            get
            {
                // Returns emptyScopeList, which holds Default and VAR_INPUT. So despite the
                // field's name, the function scope list is not empty.
                return emptyScopeList;
            }
        }
        /// <summary>
        /// 取得Global的VarScope清單
        /// </summary>
        public ObservableCollection<VarScope> GetGlobalVarScopeList
        {
            get
            {
                // Returns a list with Default only, so the VAR_INPUT and VAR_OUTPUT scopes are not
                // offered for global variables.
                return globalVarScopeList;
            }
        }
        /// <summary>
        /// SFC/PD760都會有的
        /// </summary>
        public ObservableCollection<VarScope> GetProgVarScopeList
        {
            get
            {
                return programVarScopeList;
            }
        }
        /// <summary>
        /// 取得PROGRAM的VarQualifier清單
        /// </summary>
        public ObservableCollection<VarQualifier> GetProgVarQualifierList
        {
            get
            {
                // Program, FB, function and global qualifier getters each return their own
                // one-entry list holding only VarQualifier.Normal.
                return programVarQualifierList;
            }
        }
        /// <summary>
        /// 取得FB的VarQualifier清單
        /// </summary>
        public ObservableCollection<VarQualifier> GetFbVarQualifierList
        {
            get
            {
                return fbVarQualifierList;
            }
        }
        /// <summary>
        /// 取得Func的VarQualifier清單
        /// </summary>
        public ObservableCollection<VarQualifier> GetFuncVarQualifierList
        {
            get
            {
                return funcVarQualifierList;
            }
        }
        /// <summary>
        /// 取得Global的VarQualifier清單
        /// </summary>
        public ObservableCollection<VarQualifier> GetGlobalVarQualifierList
        {
            get
            {
                return globalVarQualifierList;
            }
        }
        /// <summary>
        /// 取得Retain支援的type
        /// </summary>
        public ObservableCollection<BaseType> GetRatainTypeSupportList
        {
            get
            {
                // Returns seven types: BOOL, INT, DINT, UINT, UDINT, REAL and StringType. Types
                // such as SINT, LINT, LREAL, TIME or BIT are not in it.
                return retainTypeSupportList;
            }
        }
        /// <summary>
        /// 取得Retain支援的reg
        /// </summary>
        public ObservableCollection<string> GetRetainRegisterSupportList
        {
            get
            {
                // A fresh empty collection is made on each call, unlike the other list getters.
                // Anything a caller adds to it is lost on the next call and never reaches other
                // callers.
                ObservableCollection<string> list = new ObservableCollection<string>();
                return list;
            }
        }
        /// <summary>
        /// 取得C BaseType清單
        /// </summary>
        public ObservableCollection<BaseType> GetCBaseTypeList
        {
            get
            {
                return cBaseTypeList;
            }
        }
        /// <summary>
        /// 取得C 陣列的BaseType清單
        /// </summary>
        public ObservableCollection<BaseType> GetCArrayBaseTypeList
        {
            get
            {
                return cArrayBaseTypeList;
            }
        }
        /// <summary>
        /// 工控機暫時不支援Address功能，所以要在變數表中隱藏，因為工控機的Runtime無法支援 CoDeSys IsAccessAble 方法
        /// </summary>
        public bool IsIspAddress
        {
            get
            {
                // Always false, so this device reports that it lacks the ISP address feature.
                return false;
            }
        }
        /// <summary>
        /// 因為SFC不支援多維度陣列，所以要在陣列Dimension對話盒中鎖死只能1D陣列
        /// </summary>
        public bool IsArrayOnlyForDimensionOne
        {
            // Returns false, so the dimension dialog is not limited to one dimension for this
            // device. The general list's array entry still has one dimension, from dimensionOne.
            get { return false; }
        }
        /// <summary>
        /// 指限定String Type Length的範圍，因為Q/LS/TP都不支援Length
        /// </summary>
        public Range GetStringTypeLengthRange
        {
            get
            {
                // A new Range is built on each call with LowerBound and UpperBound both set to 1.
                // Because it is a new object every time, a caller that changes the returned Range
                // does not affect later calls.
                return new Range() { LowerBound = 1, UpperBound = 1 };
            }
        }
        /// <summary>
        /// Q/LS/TP不支援於FB內key In Address
        /// </summary>
        public bool CanKeyInAddressInFb
        {
            get
            {
                // Returns false, so typing an address for a variable inside an FB is not allowed
                // on this device.
                return false;
            }
        }
        /// <summary>
        /// Q/LS/TP不支援DUT
        /// </summary>
        public bool HasDut
        {
            get
            {
                // Returns true for this device, even though the comment above mentions the other
                // families that lack DUT support. dutBaseTypeList supplies the member types that
                // DUTs may use here.
                return true;
            }
        }
        public bool SupportFbTypeInFb
        {
            get
            {
                // Returns true, so FB-typed variables may be declared inside a function block on
                // this device.
                return true;
            }
        }
        /// <summary>
        /// Q/LS/TP可在VAR INPUT中輸入InitialValue
        /// </summary>
        public bool CanKeyInInitialValueInVarInput
        {
            get
            {
                // Returns true, so an initial value may be entered for VAR_INPUT variables.
                return true;
            }
        }
        /// <summary>
        /// 是否允許輸入重複地址，SFC不允許重複地址在Address輸入欄位
        /// </summary>
        public bool CanKeyInDuplicateAddress
        {
            get
            {
                // Returns false, so an address already used by another variable is not accepted in
                // the address field.
                return false;
            }
        }
        /// <summary>
        /// 是否允許變數location自動順延，SFC不允許，LS/TP允許
        /// </summary>
        public bool CanAutoAddVarNextAddress
        { get { return false; } }
        /// <summary>
        /// 變數是否允許自動分配成%MB2.0的型式，SFC支援
        /// </summary>
        public bool CanAutoAllocateAddress
        { get { return false; } }
        /// <summary>
        /// 陣列是否允許支援FB型式，Q/LS/TP/SFC不支援陣列中包含FB
        /// </summary>
        public bool ArraySupportFb
        {
            get
            {
                // Returns false, so FB types are not offered as array elements. This matches the
                // array element lists above, which hold only elementary and string types.
                return false;
            }
        }

        /// <summary>
        /// 陣列是否允許支援Dut型式，SFC不支援陣列中包含Dut
        /// </summary>
        public bool ArraySupportDut
        {
            get
            {
                // Returns false, so DUT types are not offered as array elements. The array element
                // lists above hold no DUT entries.
                return false;
            }
        }

        /// <summary>
        /// 陣列是否允許支援Reference，LS/TP/Q支援
        /// </summary>
        public bool CanDataTypeSupportRefTo
        { get { return false; } }

        /// <summary>
        /// 判斷型別是否存在於VAR_IN_OUT使用的BaseType清單中
        /// </summary>
        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
        {
            // The check runs against varInOutBaseTypeList, which this class never fills, so the
            // result depends entirely on how VariableChecker.IsVarBaseTypeExist treats an empty
            // list. The richer 20-entry list from GetVarInputOutputBaseTypeList is not used here.
            return VariableChecker.IsVarBaseTypeExist(varInOutBaseTypeList, type);
        }

        /// <summary>
        /// 程式庫開發時連結ListNodeMonitor元件，監視器呼叫程式庫ListNode對應子節點
        /// </summary>
        public bool CanLibNsNodesGenInFbTab { get { return false; } }

        /// <summary>
        /// SFC支援Variable註解程式於專案文件中
        /// </summary>
        public bool CanSupportVarSubCmt { get { return false; } }

        /// <summary>
        /// SFC支援Variable展開
        /// </summary>
        public bool CanExpandVarMember { get { return false; } }

        /// <summary>
        /// LS與SFC的位置表特性不一致，所以要分開設定
        /// </summary>
        public bool NeedCheckDupZerosAsName { get { return true; } }

        /// <summary>
        /// Variable國別特性不同，需要在Upload時要先清除一些global項目
        /// </summary>
        public List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList
        { get { return new List<GlobalVarSheetType>() { }; } }

        /// <summary>
        /// 取得Column的備註可允許上限
        /// </summary>
        public int CommentMaxLength { get { return 1000; } }

        /// <summary>
        /// 取得Column的提示可允許上限
        /// </summary>
        public int ToolTipMaxLength { get { return 4096; } }

        #endregion
    }
}
