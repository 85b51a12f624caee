/*
 * Supplies, as one shared MEF export, the fixed variable-editing options for the Quamevik product:
 * which base types, access scopes and qualifiers each kind of variable sheet may offer, plus
 * constant flags and limits such as the 32 EIP tag cap, the 1000 OPC UA tag cap, the
 * 1000-character comment limit and the 4096-character tooltip limit. Almost every list is a
 * private ObservableCollection built by a field initializer and handed out by reference through a
 * matching Get property, so every consumer of the shared instance reads the same collection
 * objects. The constructor runs after those initializers and completes the one list that depends
 * on another instance field, the VarInOut list, which is the only list here holding an array type.
 * The only method, IsVarInOutBaseTypeExist, checks a type against that constructor-built list
 * through VariableChecker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;


namespace PelreLin.DranoVel.Quamevik.Function.Programming.Options
{
    /// <summary>
    /// 變數設定選項的類別
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(QuamevikVarOptionManager))]
    public class QuamevikVarOptionManager : IVariableOptionManager, IVariableOption
    {
        #region Property
        /// <summary>
        /// EIP IO Tag計數上限
        /// </summary>
        public int EipTagCountLimit { get; } = 32;

        /// <summary>
        /// OPC UA Tag計數上限
        /// </summary>
        public int OpcuaTagCountLimit { get; } = 1000;

        /// <summary>
        /// 變數的基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetBaseTypeList
        {
            // Returns the field itself rather than a copy, so an entry added or removed through
            // this reference changes the list that every other caller of the shared instance sees.
            // It holds 24 entries: the elementary types from BOOL through TIME, one StringType
            // built with the default length of 80, then T_DWORD, T_INT, T_REAL and TIMER.
            get { return baseTypeList; }
        }

        /// <summary>
        /// 變數的Eip基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetEipBaseTypeList
        {
            // Holds the same 24 type kinds as the base list, in the same order, but each entry is
            // a separate object created for this list, so the two lists share no element instances
            // and can be changed independently.
            get { return eipBaseTypeList; }
        }

        /// <summary>
        /// 變數的Opcua基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetOpcuaBaseTypeList
        {
            // The backing list is created with an empty initializer and nothing in this class adds
            // to it, so this always yields an empty collection; any caller building a type choice
            // from it has nothing to offer.
            get { return opcuaBaseTypeList; }
        }

        /// <summary>
        /// 變數的SFC基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetSfcBaseTypeList
        {
            // Like the OPC UA list, the SFC list starts empty and no code in this class fills it,
            // so reads return a collection with zero entries, always the same instance.
            get { return sfcBaseTypeList; }
        }

        /// <summary>
        /// 變數的Function基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetFuncBaseTypeList
        {
            // Returns the Function type list, another independent copy of the 24-entry set:
            // elementary types, the 80-length StringType and the four T_ and TIMER types.
            get { return funcBaseTypeList; }
        }

        /// <summary>
        /// 變數的基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetVarBaseTypeList
        {
            // The backing list matches the base list entry for entry, 24 in all; its trailing
            // comma after TIMER adds no element.
            get { return varBaseTypeList; }
        }

        /// <summary>
        /// 變數的基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetVarInputOutputBaseTypeList
        {
            // The largest type list here, 33 entries: the common 24 followed by WSTRING, STIME,
            // TOD, LTIME, LTOD, DT, LDT, PULSE and FPULSE. WSTRING is added as a plain
            // ElementaryType, while STRING appears only as the StringType carrying the default
            // length of 80.
            get { return varInputOutputBaseTypeList; }
        }

        /// <summary>
        /// 變數的基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetVarInOutBaseTypeList
        {
            // The collection returned is the one assigned in the constructor, not the empty one
            // from the field initializer, because the constructor body runs before any property
            // can be read. It has 25 entries: the common 24 plus a BOOL array over one dimension.
            get { return varInOutBaseTypeList; }
        }

        /// <summary>
        /// 變數的陣列型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetProgArrayBaseTypeList
        {
            // Program array element types: the same 24 entries as the base list. No ArrayType
            // appears among them, so this list offers no array as an element of another array.
            get { return progArrayBaseTypeList; }
        }

        /// <summary>
        /// 變數的陣列型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetFbArrayBaseTypeList
        {
            // Function Block array element types, the same 24-entry set held in its own
            // collection, so changing it leaves the program and global array lists untouched.
            get { return fbArrayBaseTypeList; }
        }		

        /// <summary>
        /// 變數的陣列型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetFuncArrayBaseTypeList
        {
            // Function array element types: an independent 24-entry copy of the common set, ending
            // with TIMER.
            get { return funcArrayBaseTypeList; }
        }

        /// <summary>
        /// 變數的陣列型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetGlobalArrayBaseTypeList
        {
            // Global array element types: again the common 24 entries in a separate collection
            // instance.
            get { return globalArrayBaseTypeList; }
        }

        /// <summary>
        /// 變數的Eip陣列型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetEipArrayBaseTypeList
        {
            // EIP array element types: the common 24 entries, the same set as the EIP base type
            // list but built as separate objects.
            get { return eipArrayBaseTypeList; }
        }

        /// <summary>
        /// 變數的Opcua陣列型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList
        {
            // Like the OPC UA base list, the OPC UA array list is initialised empty and never
            // filled here, so reads always return zero entries.
            get { return opcuaArrayBaseTypeList; }
        }

        /// <summary>
        /// 變數的DUT型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetDutBaseTypeList
        {
            // Structure member types: the common 24 entries. This lines up with HasDut and
            // ArraySupportDut both returning true, which report that the product has structures.
            get { return dutBaseTypeList; }
        }

        /// <summary>
        /// C 程式的基本型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetCBaseTypeList
        {
            // The C base type list is created with the parameterless constructor and never filled
            // in this class, so it stays empty for the life of the instance.
            get { return cBaseTypeList; }
        }

        /// <summary>
        /// 變數的陣列型態列表
        /// </summary>
        public ObservableCollection<BaseType> GetCArrayBaseTypeList
        {
            // Like the C base list, this is constructed empty and nothing here adds to it.
            get { return cArrayBaseTypeList; }
        }


        /// <summary>
        /// 取得FunctionBlock變數的屬性列表
        /// </summary>
        public ObservableCollection<VarScope> GetFbVarScopeList
        {
            // Five scopes in this order: RW, RO, OWNER, VAR_IN_OUT, Local. The collection keeps
            // that declaration order, so any list built from it sees them in the same sequence.
            get { return fbVarScopeList; }
        }

        /// <summary>
        /// 取得Function變數的存取屬性列表
        /// </summary>
        public ObservableCollection<VarScope> GetFuncVarScopeList
        {
            // Holds the same five scopes as the Function Block list but as its own collection, so
            // an edit through one property does not show up through the other.
            get { return funcVarScopeList; }
        }

        /// <summary>
        /// 取得全局變數存取屬性清單
        /// </summary>
        public ObservableCollection<VarScope> GetGlobalVarScopeList
        {
            // Global variables get a single scope, RW; unlike the program and block lists there is
            // no Local entry.
            get { return globalVarScopeList; }
        }

        /// <summary>
        /// 取得局部變數的存取屬性清單
        /// </summary>
        public ObservableCollection<VarScope> GetProgVarScopeList
        {
            // The property name is shortened to Prog while the field is programVarScopeList. It
            // holds two scopes, RW and Local.
            get { return programVarScopeList; }
        }

        /// <summary>
        /// 取得程序的變數變質列表
        /// </summary>
        public ObservableCollection<VarQualifier> GetProgVarQualifierList
        {
            // Program variables may take NON_RETAIN or CONSTANT, the same two qualifiers as global
            // variables, held in a separate collection.
            get { return programVarQualifierList; }
        }

        /// <summary>
        /// 取得函數變數的訪問屬性列表
        /// </summary>
        /// <returns>返回FUNCTION變數的訪問屬性列表</returns>
        public ObservableCollection<VarQualifier> GetFbVarQualifierList
        {
            // Function Block variables get only CONSTANT; NON_RETAIN, offered for program and
            // global variables, is not in this list.
            get { return fbVarQualifierList; }
        }

        /// <summary>
        /// 返回功能變數的訪問屬性列表
        /// </summary>
        public ObservableCollection<VarQualifier> GetFuncVarQualifierList
        {
            // Same single CONSTANT entry as the Function Block qualifier list, in an independent
            // collection.
            get { return funcVarQualifierList; }
        }

        /// <summary>
        /// 取得新增的訪問屬性清單
        /// </summary>
        public ObservableCollection<VarQualifier> GetGlobalVarQualifierList
        {
            // Global variables may take NON_RETAIN or CONSTANT, in that order.
            get { return globalVarQualifierList; }
        }

        /// <summary>
        /// 登錄類型無法選擇的清單。
        /// </summary>
        public ObservableCollection<BaseType> GetRatainTypeSupportList 
        {
            // Returns retainTypeSupportList, which is declared with an empty brace initializer and
            // never filled in this class, so the result always has zero entries.
            get { return retainTypeSupportList; }
        }

        /// <summary>
        /// 返回一個登錄暫存器
        /// </summary>
        public ObservableCollection<string> GetRetainRegisterSupportList
        {
            // Builds a new empty collection on every read, so anything a caller adds is lost on
            // the next read and two reads never return the same object; a comparison by reference
            // between them is always false.
            get { return new ObservableCollection<string>(); }
        }

        /// <summary>
        /// 是否為 ISP 產品 
        /// </summary>
        public bool IsIspAddress
        {
            // A constant true that depends on no field or project state, so it reads the same for
            // every project loaded into the shared instance.
            get { return true; }
        }

        /// <summary>
        /// 陣列是否只有一維
        /// </summary>
        public bool IsArrayOnlyForDimensionOne
        {
            // Constant false. The one array type this class builds, in the VarInOut list, happens
            // to use a single dimension, but this flag only reports a value and places no limit on
            // dimensions itself.
            get { return false; }
        }

        /// <summary>
        /// 取得作為字串型態的長度範圍
        /// </summary>
        public Range GetStringTypeLengthRange
        {
            // Each read creates a new Range, so a caller that changes LowerBound or UpperBound on
            // the returned object does not affect the next read.
            get
            {
                // The default string length of 80 used for every StringType in these lists falls
                // inside this 1 to 128 span.
                return new Range() {LowerBound = 1, UpperBound = 128};
            }
        }

        /// <summary>
        /// Function Block 地址是否可以輸入
        /// </summary>
        public bool CanKeyInAddressInFb
        {
            // Constant false, so for Function Blocks this option reports that addresses cannot be
            // typed in.
            get { return false; }
        }

        /// <summary>
        /// 產品是否有結構
        /// </summary>
        public bool HasDut
        {
            // Constant true; consistent with the populated 24-entry structure type list returned
            // by GetDutBaseTypeList.
            get { return true; }
        }

        /// <summary>
        /// Function Block 變數類型是否支援 FunctionBlock
        /// </summary>
        public bool SupportFbTypeInFb
        {
            // Constant true. The Function Block type lists here contain only elementary and string
            // types; this flag is a separate report and is not derived from those lists.
            get { return true; }
        }

        /// <summary>
        /// 在VarInput分頁是否可輸入初始值
        /// </summary>
        public bool CanKeyInInitialValueInVarInput
        {
            // Constant true, reporting that an initial value may be entered for variables on the
            // VarInput sheet.
            get { return true; }
        }

        /// <summary>
		/// 是否允許重複輸入位址
		/// </summary>
		public bool CanKeyInDuplicateAddress
        {
            // Constant true, reporting that the same address may be entered for more than one
            // variable.
            get { return true; }
        }

        /// <summary>
        /// 是否可以自動輸入位址
        /// </summary>
        public bool CanAutoAddVarNextAddress
        {
            // Constant false, paired with CanAutoAllocateAddress below, which is also false:
            // neither automatic next-address entry nor automatic allocation is reported as
            // available.
            get { return false; }
        }

        /// <summary>
		/// 是否允許自動分配變數位址
		/// </summary>
        public bool CanAutoAllocateAddress
        {
            // Constant false, matching CanAutoAddVarNextAddress above.
            get { return false; }
        }

        /// <summary>
        /// 是否數列可包含並被指派為FUNCTION BLOCK 變數
        /// </summary>
        public bool ArraySupportFb
        {
            // Constant true. None of the array element lists in this class holds a Function Block
            // type; the value is returned as is and not computed from them.
            get { return true; }
        }

        /// <summary>
        /// 否數列可包含並可參考結構
        /// </summary>
        public bool ArraySupportDut
        {
            // Constant true, alongside HasDut, which is also true.
            get { return true; }
        }

        /// <summary>
        /// 資料型別參考何時可行
        /// </summary>
        public bool CanDataTypeSupportRefTo
        {
            // Constant true, with no dependence on the data type being asked about, since the
            // property takes no argument.
            get { return true; }
        }
        #endregion


        #region IsVarInOutBaseTypeExist
        /// <summary>
        /// 滿足varInOut列表中是否存在某種type的Elementary Type的變數基本類型
        /// </summary>
        /// <param name="type">待判斷的變數基本類型</param>
        /// <returns>如果存在則返回true，否則返回false</returns>
        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
        {
            // Passes varInOutBaseTypeList, the 25-entry list built in the constructor, so the
            // result reflects that list and not the larger VarInput/VarOutput list. For example
            // WSTRING is in the 33-entry VarInput/VarOutput list but not in this one; how the
            // comparison is made, including against the BOOL array entry, is left to
            // VariableChecker.
            return VariableChecker.IsVarBaseTypeExist(varInOutBaseTypeList, type);
        }

        #endregion
        /// <summary>
		/// 是否產生LIB NODE 在FB TAB
		/// </summary>
        public bool CanLibNsNodesGenInFbTab
        {
            // Constant true, reporting that library nodes are generated in the Function Block tab.
            get { return true; }
        }

        /// <summary>
        /// 確認目前產品能不能在 Function Block tab 編輯變數註解
        /// </summary>
        public bool CanSupportVarSubCmt
        {
            // Constant false, reporting that variable sub-comments cannot be edited in the
            // Function Block tab.
            get { return false; }
        }

        /// <summary>
		/// 是否可擴張Function Block和Structure的變數
		/// </summary>
        public bool CanExpandVarMember
        {
            // Constant false, so Function Block and structure variables are reported as not
            // expandable into their members.
            get { return false; }
        }

        /// <summary>
        /// 檢查 GlobalVar 中是否有重複 0 開頭的 as 名稱
        /// </summary>
        public bool NeedCheckDupZerosAsName
        {
            // Constant false, so the duplicate check on zero-prefixed as-names in GlobalVar is
            // reported as not needed.
            get { return false; }
        }

        /// <summary>
        /// PLC 上傳時要清除的地址分配清單
        /// </summary>
        public List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList
        {
            // Builds a new empty List on every read, so the set of sheet types to clear before
            // upload is always empty and anything a caller adds to the returned list is discarded.
            get { return new List<GlobalVarSheetType>(); }
        }

        /// <summary>
        /// TEXT 註解最大文字長度
        /// </summary>
        public int CommentMaxLength { get; } = 1000;

        /// <summary>
        /// ToolTip 文字長度限制
        /// </summary>
        public int ToolTipMaxLength { get; } = 4096;

        #region Fields

        /// <summary>
        /// String 預設長度
        /// </summary>
        private static int stringDefaltLength = 80;


        /// <summary>
        /// 一維的維度
        /// </summary>
        private Dimension dimensionOne = new Dimension(0, 0);

        /// <summary>
        /// 陣列的長度
        /// </summary>
        private List<Dimension> dimensionList = new List<Dimension>();

        /// <summary>
        /// 空的型別列表
        /// </summary>
        private ObservableCollection<BaseType> emptyTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// 預設功能聯能使用型別列表
        /// </summary>
        private ObservableCollection<BaseType> baseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength), //預設字串長度
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER)
        };

        /// <summary>
        /// EIP能用的型別列表
        /// </summary>
        private ObservableCollection<BaseType> eipBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength), //預設字串長度
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER)
        };

        /// <summary>
        /// OPCUA能用的型別列表
        /// </summary>
        private ObservableCollection<BaseType> opcuaBaseTypeList = new ObservableCollection<BaseType>() {
        };

        /// <summary>
        /// SFC能用的型別列表
        /// </summary>
        private ObservableCollection<BaseType> sfcBaseTypeList = new ObservableCollection<BaseType>() {
        };

        /// <summary>
        /// INTERFACEのBaseType一覧
        /// </summary>
        private ObservableCollection<BaseType> varBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
			new StringType(stringDefaltLength), //預設字串長度
			new ElementaryType(ElementaryDataType.T_DWORD),
			new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER),
        };

        /// <summary>
        /// C 程式的基本型態列表
        /// </summary>
        private ObservableCollection<BaseType> cBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// C 程式的陣列型態列表
        /// </summary>
        private ObservableCollection<BaseType> cArrayBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// 變數輸入的 Base Type 列表
        /// </summary>
        private ObservableCollection<BaseType> varInputOutputBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
			new StringType(stringDefaltLength), //預設字串長度
			new ElementaryType(ElementaryDataType.T_DWORD),
			new ElementaryType(ElementaryDataType.T_INT),
			new ElementaryType(ElementaryDataType.T_REAL),
			new ElementaryType(ElementaryDataType.TIMER),
            new ElementaryType(ElementaryDataType.WSTRING),
            new ElementaryType(ElementaryDataType.STIME),
            new ElementaryType(ElementaryDataType.TOD),
            new ElementaryType(ElementaryDataType.LTIME),
            new ElementaryType(ElementaryDataType.LTOD),
            new ElementaryType(ElementaryDataType.DT),
            new ElementaryType(ElementaryDataType.LDT),
            new ElementaryType(ElementaryDataType.PULSE),
            new ElementaryType(ElementaryDataType.FPULSE),
		};

        /// <summary>
        /// VarInOut的基本類型列表
        /// </summary>
        private ObservableCollection<BaseType> varInOutBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// 要支援登錄的資料型別
        /// </summary>
        private ObservableCollection<BaseType> retainTypeSupportList = new ObservableCollection<BaseType>()
        {
        };

        /// <summary>
        /// 陣列能用的變數
        /// </summary>
        private ObservableCollection<BaseType> progArrayBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength),
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER),
        };

        /// <summary>
        /// 陣列能用的變數的Fb清單
        /// </summary>
        private ObservableCollection<BaseType> fbArrayBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength),
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER),
        };

        /// <summary>
        /// 陣列能用的變數的Function清單
        /// </summary>
        private ObservableCollection<BaseType> funcArrayBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength),
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER),
        };

        /// <summary>
        /// 陣列能用的變數的全域清單
        /// </summary>
        private ObservableCollection<BaseType> globalArrayBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength),
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER),
        };


        /// <summary>
        /// 陣列能用的變數的Eip清單
        /// </summary>
        private ObservableCollection<BaseType> eipArrayBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength),
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER),
        };

        /// <summary>
        /// 陣列能用的變數的Opcua清單
        /// </summary>
        private ObservableCollection<BaseType> opcuaArrayBaseTypeList = new ObservableCollection<BaseType>() {
        };
        
        /// <summary>
        /// DUT 能夠排列的變數類型。
        /// </summary>
        private ObservableCollection<BaseType> dutBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
			new StringType(stringDefaltLength), //預設字串長度
			new ElementaryType(ElementaryDataType.T_DWORD),
			new ElementaryType(ElementaryDataType.T_INT),
			new ElementaryType(ElementaryDataType.T_REAL),
			new ElementaryType(ElementaryDataType.TIMER),
        };

        /// <summary>
        /// Function能用的型別列表
        /// </summary>
        private ObservableCollection<BaseType> funcBaseTypeList = new ObservableCollection<BaseType>() {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.BYTE),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.UINT64),
            new ElementaryType(ElementaryDataType.ULINT),
            new ElementaryType(ElementaryDataType.INT16),
            new ElementaryType(ElementaryDataType.UINT16),
            new ElementaryType(ElementaryDataType.INT32),
            new ElementaryType(ElementaryDataType.UINT32),
            new ElementaryType(ElementaryDataType.INT64),
            new ElementaryType(ElementaryDataType.LINT),
            new ElementaryType(ElementaryDataType.SINT),
            new ElementaryType(ElementaryDataType.USINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType(stringDefaltLength), //預設字串長度
            new ElementaryType(ElementaryDataType.T_DWORD),
            new ElementaryType(ElementaryDataType.T_INT),
            new ElementaryType(ElementaryDataType.T_REAL),
            new ElementaryType(ElementaryDataType.TIMER),
        };

        /// <summary>
        /// 全球變數的存取屬性清單
        /// </summary>
        private ObservableCollection<VarScope> globalVarScopeList = new ObservableCollection<VarScope>() { VarScope.RW };


        /// <summary>
        /// 全球變數的變數限定符號列表
        /// </summary>
        private ObservableCollection<VarQualifier> globalVarQualifierList = new ObservableCollection<VarQualifier>()
            {VarQualifier.NON_RETAIN, VarQualifier.CONSTANT};

        /// <summary>
        /// 局部變數的存取屬性清單
        /// </summary>
        private ObservableCollection<VarScope> programVarScopeList = new ObservableCollection<VarScope>()
            { VarScope.RW, VarScope.Local };

        /// <summary>
        /// 局部變數的變數限定符號列表
        /// </summary>
        private ObservableCollection<VarQualifier> programVarQualifierList = new ObservableCollection<VarQualifier>()
            {VarQualifier.NON_RETAIN, VarQualifier.CONSTANT};

        /// <summary>
        /// 函數變數的訪問屬性列表
        /// </summary>
        private ObservableCollection<VarScope> fbVarScopeList = new ObservableCollection<VarScope>() { VarScope.RW, 
            VarScope.RO, VarScope.OWNER, VarScope.VAR_IN_OUT, VarScope.Local };

        /// <summary>
        /// 函數變數的訪問屬性列表
        /// </summary>
        private ObservableCollection<VarQualifier> fbVarQualifierList = new ObservableCollection<VarQualifier>()
            {VarQualifier.CONSTANT};

        /// <summary>
        /// 功能變數的訪問屬性列表
        /// </summary>
        private ObservableCollection<VarScope> funcVarScopeList = new ObservableCollection<VarScope>() { VarScope.RW, 
            VarScope.RO, VarScope.OWNER, VarScope.VAR_IN_OUT, VarScope.Local };

        /// <summary>
        /// 功能變數的訪問屬性列表
        /// </summary>
        private ObservableCollection<VarQualifier> funcVarQualifierList = new ObservableCollection<VarQualifier>()
            {VarQualifier.CONSTANT};
        #endregion

        #region Constructor
        /// <summary>
        /// 建構子
        /// </summary>
        public QuamevikVarOptionManager()
        {
            // Field initializers have already created both dimensionOne and dimensionList, so this
            // adds the single Dimension(0, 0) before the list is passed to the ArrayType below.
            // Each instance has its own dimensionList, so the constructor adds exactly one entry
            // per instance.
            dimensionList.Add(dimensionOne);

            // Built here rather than in a field initializer because the ArrayType needs the
            // instance field dimensionList, and C# does not let a field initializer read another
            // instance field. This replaces the empty initializer collection with 25 entries: the
            // common 24 and a BOOL array over the one dimension added above.
            varInOutBaseTypeList = new ObservableCollection<BaseType>() {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.BYTE),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.UINT64),
                new ElementaryType(ElementaryDataType.ULINT),
                new ElementaryType(ElementaryDataType.INT16),
                new ElementaryType(ElementaryDataType.UINT16),
                new ElementaryType(ElementaryDataType.INT32),
                new ElementaryType(ElementaryDataType.UINT32),
                new ElementaryType(ElementaryDataType.INT64),
                new ElementaryType(ElementaryDataType.LINT),
                new ElementaryType(ElementaryDataType.SINT),
                new ElementaryType(ElementaryDataType.USINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.TIME),
                new StringType(stringDefaltLength), //預設字串長度
                new ElementaryType(ElementaryDataType.T_DWORD),
                new ElementaryType(ElementaryDataType.T_INT),
                new ElementaryType(ElementaryDataType.T_REAL),
                new ElementaryType(ElementaryDataType.TIMER),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)),
            };
        }
        #endregion
	}
}
