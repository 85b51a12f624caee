/*
 * Provides this device's fixed catalogue of data types, variable scopes, qualifiers, limits and
 * yes/no switches for the variable-editing code, through the IVariableOptionManager and
 * IVariableOption members. Every collection is built once per instance. Most are built in field
 * initialisers. The constructor first puts a single Dimension(0, 0) into dimensionList and then
 * rebuilds five type lists whose array entry takes that list. Nearly all properties return the
 * stored collection itself rather than a copy, so anything a caller adds or removes shows up for
 * every later reader of the same instance. Only GetRetainRegisterSupportList,
 * PreUploadRemoveGlobalVarSheetTypeList and GetStringTypeLengthRange build a new object on each
 * read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.Plc.Devices.AH_EMC.Options
{
    /// <summary>
    /// With CreationPolicy.Shared, a MEF container creates one instance and hands it to every
    /// import of this type. Changes made through the returned collections are therefore seen across
    /// the whole container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(Ah_10EMCVarOptionManager))]
    public class Ah_10EMCVarOptionManager : IVariableOptionManager, IVariableOption
    {
        /// <summary>
        /// The one dimension value placed in dimensionList. It is passed by that list to every
        /// ArrayType built in the constructor.
        /// </summary>
        private Dimension dimensionOne = new Dimension(0, 0);
        /// <summary>
        /// Starts empty and gets its single entry in the constructor before any ArrayType receives
        /// it. All five ArrayType entries are given this same list object.
        /// </summary>
        private List<Dimension> dimensionList = new List<Dimension>();

        private ObservableCollection<BaseType> emptyTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Stays empty and is what GetFuncVarScopeList returns, so functions are offered no scopes
        /// at all.
        /// </summary>
        private ObservableCollection<VarScope> emptyScopeList = new ObservableCollection<VarScope>();

        /// <summary>
        /// The empty collection from this initialiser is replaced in the constructor, so callers
        /// only ever see the constructor's list.
        /// </summary>
        private ObservableCollection<BaseType> baseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Never filled anywhere in this class, so GetEipBaseTypeList always returns an empty
        /// collection. The same holds for opcuaBaseTypeList below.
        /// </summary>
        private ObservableCollection<BaseType> eipBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> opcuaBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Replaced in the constructor like baseTypeList.
        /// </summary>
        private ObservableCollection<BaseType> sfcBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// This list and cArrayBaseTypeList are never filled here, so both C-language type queries
        /// return empty collections.
        /// </summary>
        private ObservableCollection<BaseType> cBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> cArrayBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// This and the two in/out lists below are rebuilt in the constructor, because their
        /// ArrayType entry needs dimensionList to be filled first.
        /// </summary>
        private ObservableCollection<BaseType> varBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> varInputOutputBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> varInOutBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// Holds eleven element types. It has the same members, in the same order, as
        /// globalArrayBaseTypeList. It differs from fbArrayBaseTypeList only by also allowing ANY
        /// and ANY_ARRAY.
        /// </summary>
        private ObservableCollection<BaseType> progArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.EF),
            new ElementaryType(ElementaryDataType.EFTYPE),
            new ElementaryType(ElementaryDataType.ANY),
            new ElementaryType(ElementaryDataType.ANY_ARRAY),
        };

        /// <summary>
        /// The program array element list without ANY and ANY_ARRAY, so function-block arrays
        /// cannot use the generic types.
        /// </summary>
        private ObservableCollection<BaseType> fbArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.EF),
            new ElementaryType(ElementaryDataType.EFTYPE),
        };

        /// <summary>
        /// Left empty, so GetFuncArrayBaseTypeList offers no element types for function arrays.
        /// </summary>
        private ObservableCollection<BaseType> funcArrayBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// Kept as its own collection even though its contents match progArrayBaseTypeList. Editing
        /// one list does not change the other.
        /// </summary>
        private ObservableCollection<BaseType> globalArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.EF),
            new ElementaryType(ElementaryDataType.EFTYPE),
            new ElementaryType(ElementaryDataType.ANY),
            new ElementaryType(ElementaryDataType.ANY_ARRAY),
        };

        /// <summary>
        /// A narrower set than the program list: it has no WORD, STRING, EF, ANY or ANY_ARRAY.
        /// opcuaArrayBaseTypeList below holds the same six types as a separate collection.
        /// </summary>
        private ObservableCollection<BaseType> eipArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.EFTYPE),
        };

        /// <summary>
        /// Same six types as eipArrayBaseTypeList, held as a separate object.
        /// </summary>
        private ObservableCollection<BaseType> opcuaArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.EFTYPE),
        };

        /// <summary>
        /// The only list here that includes EnumEFTYPE. It has no ANY, ANY_ARRAY, StringType or
        /// ArrayType entry.
        /// </summary>
        private ObservableCollection<BaseType> dutBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.EF),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.EFTYPE),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.EnumEFTYPE),
        };

        /// <summary>
        /// Function blocks get four scopes. Program and global variables get only VarTable, and
        /// functions get none (emptyScopeList).
        /// </summary>
        private ObservableCollection<VarScope> fbVarScopeList = new ObservableCollection<VarScope>
        {
            VarScope.VarTable,
            VarScope.VAR_INPUT,
            VarScope.VAR_OUTPUT,
            VarScope.VAR_IN_OUT
        };

        /// <summary>
        /// Get实例变量Global变量
        /// </summary>
        private ObservableCollection<VarScope> globalVarScopeList = new ObservableCollection<VarScope>
        {
            VarScope.VarTable
        };

        /// <summary>
        /// Get主要变量
        /// </summary>
        private ObservableCollection<VarScope> programVarScopeList = new ObservableCollection<VarScope>
        {
            VarScope.VarTable,
        };

        /// <summary>
        /// Get主要变量
        /// </summary>
        private ObservableCollection<VarQualifier> programVarQualifierList = new ObservableCollection<VarQualifier>
        {
            VarQualifier.None,
        };

        /// <summary>
        /// 取得功能区块变量修饰词
        /// </summary>
        private ObservableCollection<VarQualifier> fbVarQualifierList = new ObservableCollection<VarQualifier> { };

        /// <summary>
        /// 取得函数变量修饰词
        /// </summary>
        private ObservableCollection<VarQualifier> funcVarQualifierList = new ObservableCollection<VarQualifier> { };

        /// <summary>
        /// 取得实例变量(Global变量)
        /// </summary>
        private ObservableCollection<VarQualifier> globalVarQualifierList = new ObservableCollection<VarQualifier>
        {
            VarQualifier.None,
        };

        /// <summary>
        /// Uses the StringType object rather than ElementaryType(STRING), and leaves out WORD and
        /// EF. A list built on ElementaryType(STRING) is therefore not the same as this one.
        /// </summary>
        private ObservableCollection<BaseType> retainTypeSupportList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.UINT),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.EFTYPE),
            new StringType()
        };

        private ObservableCollection<BaseType> funcBaseTypeList = new ObservableCollection<BaseType>(); // Func not support struct, keep this attribute for multi device (L, AH)

        /// <summary>
        /// Get-only auto-properties, so these two limits are fixed at 32 and 1000 for the life of
        /// the instance.
        /// </summary>
        public int EipTagCountLimit { get; } = 32;
        public int OpcuaTagCountLimit { get; } = 1000;
        /// <summary>
        /// Field initialisers have already run when this body starts, so dimensionList exists and
        /// is empty here.
        /// </summary>
        public Ah_10EMCVarOptionManager()
        {
            // Must come before the list rebuilds below. Each ArrayType is created with
            // dimensionList and so receives it already holding the one Dimension(0, 0).
            dimensionList.Add(dimensionOne);
            // Thirteen entries: the elementary types, both ElementaryType(STRING) and StringType,
            // the generic ANY and ANY_ARRAY, and one ArrayType with BOOL elements over
            // dimensionList.
            baseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.EF),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.EFTYPE),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ElementaryType(ElementaryDataType.ANY),
                new ElementaryType(ElementaryDataType.ANY_ARRAY),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)) 
            };

            // Same as baseTypeList with LWORD added just before the array entry. This is the only
            // list in this class that contains LWORD.
            sfcBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.EF),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.EFTYPE),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ElementaryType(ElementaryDataType.ANY),
                new ElementaryType(ElementaryDataType.ANY_ARRAY),
                new ElementaryType(ElementaryDataType.LWORD),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)) 
            };

            // baseTypeList without ANY and ANY_ARRAY. It keeps both string forms and the BOOL
            // array entry.
            varBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.EF),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.EFTYPE),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)) 
            };

            // varBaseTypeList without the StringType entry. Only ElementaryType(STRING) remains
            // for input/output variables.
            varInputOutputBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.EF),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.EFTYPE),
                new ElementaryType(ElementaryDataType.STRING),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)) 
            };

            // Extends the input/output list with DINT, UDINT, LINT and ULINT. Those four appear in
            // no other list here, which is why IsVarInOutBaseTypeExist checks this list
            // specifically.
            varInOutBaseTypeList = new ObservableCollection<BaseType>()
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.UINT),
                new ElementaryType(ElementaryDataType.EF),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.EFTYPE),
                new ElementaryType(ElementaryDataType.STRING),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.UDINT),
                new ElementaryType(ElementaryDataType.LINT),
                new ElementaryType(ElementaryDataType.ULINT),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)) 
            };
        }

        /// <summary>
        /// 基本数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetBaseTypeList
        {
            // Returns the shared instance itself. A caller that adds a type here changes what
            // every other caller sees.
            get { return baseTypeList; }
        }

        /// <summary>
        /// EIP基本数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetEipBaseTypeList
        {
            // Always an empty collection, because eipBaseTypeList is never filled.
            get { return eipBaseTypeList; }
        }

        /// <summary>
        /// OPCUA基本数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetOpcuaBaseTypeList
        {
            get { return opcuaBaseTypeList; }
        }

        /// <summary>
        /// SFC基本数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetSfcBaseTypeList
        {
            get { return sfcBaseTypeList; }
        }

        /// <summary>
        /// 函数输入/输出基本可支持数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetFuncBaseTypeList
        {
            // Always an empty collection; see the comment on funcBaseTypeList.
            get { return funcBaseTypeList; }
        }

        /// <summary>
        /// 变量基本数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetVarBaseTypeList
        {
            get { return varBaseTypeList; }
        }

        /// <summary>
        /// 变量InputOutput基本数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetVarInputOutputBaseTypeList
        {
            get { return varInputOutputBaseTypeList; }
        }

        /// <summary>
        /// 变量InOut基本数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetVarInOutBaseTypeList
        {
            get { return varInOutBaseTypeList; }
        }

        /// <summary>
        /// 主要变量数组元素类型
        /// </summary>
        public ObservableCollection<BaseType> GetProgArrayBaseTypeList
        {
            get { return progArrayBaseTypeList; }
        }

        /// <summary>
        /// 功能区块数组元素类型
        /// </summary>
        public ObservableCollection<BaseType> GetFbArrayBaseTypeList
        {
            get { return fbArrayBaseTypeList; }
        }

        /// <summary>
        /// 函数数组元素类型
        /// </summary>
        public ObservableCollection<BaseType> GetFuncArrayBaseTypeList
        {
            get { return funcArrayBaseTypeList; }
        }

        /// <summary>
        /// Global变量数组元素类型
        /// </summary>
        public ObservableCollection<BaseType> GetGlobalArrayBaseTypeList
        {
            get { return globalArrayBaseTypeList; }
        }

        /// <summary>
        /// EIP变量数组元素类型
        /// </summary>
        public ObservableCollection<BaseType> GetEipArrayBaseTypeList
        {
            get { return eipArrayBaseTypeList; }
        }

        /// <summary>
        /// OPCUA变量数组元素类型
        /// </summary>
        public ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList
        {
            get { return opcuaArrayBaseTypeList; }
        }

        /// <summary>
        /// 用户自定义数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetDutBaseTypeList
        {
            get { return dutBaseTypeList; }
        }

        /// <summary>
        /// Get功能区块变量的作用域
        /// </summary>
        public ObservableCollection<VarScope> GetFbVarScopeList
        {
            get { return fbVarScopeList; }
        }

        /// <summary>
        /// Get函数变量的作用域
        /// </summary>
        public ObservableCollection<VarScope> GetFuncVarScopeList
        {
            // Returns emptyScopeList rather than a function-specific field, so the function scope
            // query always yields an empty collection.
            get { return emptyScopeList; }
        }

        /// <summary>
        /// Get实例变量(Global变量)的作用域
        /// </summary>
        public ObservableCollection<VarScope> GetGlobalVarScopeList
        {
            get { return globalVarScopeList; }
        }

        /// <summary>
        /// Get主要变量的作用域
        /// </summary>
        public ObservableCollection<VarScope> GetProgVarScopeList
        {
            get { return programVarScopeList; }
        }

        /// <summary>
        /// 取得主要变量修饰词
        /// </summary>
        public ObservableCollection<VarQualifier> GetProgVarQualifierList
        {
            get { return programVarQualifierList; }
        }

        /// <summary>
        /// 取得功能区块变量修饰词
        /// </summary>
        public ObservableCollection<VarQualifier> GetFbVarQualifierList
        {
            // Both the function-block and function qualifier lists are empty. Program and global
            // variables offer only VarQualifier.None.
            get { return fbVarQualifierList; }
        }

        /// <summary>
        /// 取得函数变量修饰词
        /// </summary>
        public ObservableCollection<VarQualifier> GetFuncVarQualifierList
        {
            get { return funcVarQualifierList; }
        }

        /// <summary>
        /// 取得实例变量(Global变量)修饰词
        /// </summary>
        public ObservableCollection<VarQualifier> GetGlobalVarQualifierList
        {
            get { return globalVarQualifierList; }
        }

        /// <summary>
        /// Returns retainTypeSupportList, the seven-entry list that uses StringType for strings.
        /// </summary>
        public ObservableCollection<BaseType> GetRatainTypeSupportList
        {
            get { return retainTypeSupportList; }
        }

        /// <summary>
        /// 取得實例變量(Global變量)中支持Retain的寄存器列表
        /// </summary>
        public ObservableCollection<string> GetRetainRegisterSupportList
        {
            // Builds a fresh, empty collection on every read. Items added to the result are lost
            // and never reach the next caller.
            get { return new ObservableCollection<string>(); }
        }

        /// <summary>
        /// C语言的一般数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetCBaseTypeList
        {
            get { return cBaseTypeList; }
        }

        /// <summary>
        /// C语言的阵列数据类型
        /// </summary>
        public ObservableCollection<BaseType> GetCArrayBaseTypeList
        {
            get { return cArrayBaseTypeList; }
        }

        /// <summary>
        /// This property, and the yes/no properties below, return constants. The answers cannot
        /// change while the program runs.
        /// </summary>
        public bool IsIspAddress
        {
            get { return true; }
        }

        /// <summary>
        /// Matches how every ArrayType in this class is built: over dimensionList, which holds
        /// exactly one Dimension.
        /// </summary>
        public bool IsArrayOnlyForDimensionOne
        {
            get { return true; }
        }

        /// <summary>
        /// 取得字符串数据类型的长度范围
        /// </summary>
        public Range GetStringTypeLengthRange
        {
            // A new Range on each read with both bounds set to 1. The only length inside this
            // range is 1.
            get { return new Range() { LowerBound = 1, UpperBound = 1 }; }
        }

        /// <summary>
        /// 指出功能区块中可否输入地址
        /// </summary>
        public bool CanKeyInAddressInFb
        {
            get { return false; }
        }

        /// <summary>
        /// 支持Dut是否有定义
        /// </summary>
        public bool HasDut
        {
            get { return true; }
        }

        /// <summary>
        /// 指出变量类型中是否支持引用FB类型的数据
        /// </summary>
        public bool SupportFbTypeInFb
        {
            get { return true; }
        }

        /// <summary>
        /// 指出功能区块输入变量能否输入初始值
        /// </summary>
        public bool CanKeyInInitialValueInVarInput
        {
            get { return true; }
        }

        /// <summary>
        /// 指出同地址变量可否重复
        /// </summary>
        public bool CanKeyInDuplicateAddress
        {
            // Returns false, and CanAutoAddVarNextAddress and CanAutoAllocateAddress below also
            // return false.
            get { return false; }
        }

        /// <summary>
        /// 指出输入新变量时地址是否自动增加
        /// </summary>
        public bool CanAutoAddVarNextAddress
        {
            get { return false; }
        }

        /// <summary>
        /// 指出是否自动分配地址
        /// </summary>
        public bool CanAutoAllocateAddress
        {
            get { return false; }
        }

        /// <summary>
        /// 指出阵列变量是否支持FB
        /// </summary>
        public bool ArraySupportFb
        {
            get { return false; }
        }

        /// <summary>
        /// 指出阵列变量是否支持DUT
        /// </summary>
        public bool ArraySupportDut
        {
            get { return false; }
        }

        /// <summary>
        /// 指出从变量类型选择器带出的数据类型中是否可以直接设定为引用
        /// </summary>
        public bool CanDataTypeSupportRefTo
        {
            get { return false; }
        }

        /// <summary>
        /// The answer depends only on varInOutBaseTypeList. For example, DINT is in that list but
        /// not in varBaseTypeList or baseTypeList, so this query can report it while those lists do
        /// not contain it.
        /// </summary>
        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
        {
            // The comparison of type against the list's entries is done by
            // VariableChecker.IsVarBaseTypeExist. This method only chooses which list to pass in.
            return VariableChecker.IsVarBaseTypeExist(varInOutBaseTypeList, type);
        }

        /// <summary>
        /// 指出选择项目类型时是否可以输入新功能区块
        /// </summary>
        public bool CanLibNsNodesGenInFbTab
        {
            get { return false; }
        }

        /// <summary>
        /// 指出变量是否可输入子批注
        /// </summary>
        public bool CanSupportVarSubCmt
        {
            get { return false; }
        }

        /// <summary>
        /// 指出变量是否可展开成员
        /// </summary>
        public bool CanExpandVarMember
        {
            get { return false; }
        }

        /// <summary>
        /// 指出须以名称值检查0值重复与否
        /// </summary>
        public bool NeedCheckDupZerosAsName
        {
            get { return true; }
        }

        /// <summary>
        /// 需要在上传前移除属性值
        /// </summary>
        public List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList
        {
            // A new empty list on each read, so nothing is removed before upload, and changes to
            // the result have no effect.
            get { return new List<GlobalVarSheetType>(); }
        }

        /// <summary>
        /// 取得批注最大长度限制
        /// </summary>
        public int CommentMaxLength
        {
            // Fixed at 1000.
            get { return 1000; }
        }

        /// <summary>
        /// 取得工具提示批注最大长度限制
        /// </summary>
        public int ToolTipMaxLength
        {
            // Fixed at 4096, well above CommentMaxLength's 1000.
            get { return 4096; }
        }
    }
}
