/*
 * Supplies fixed variable-editing options for one device family. These options are the data types,
 * array element types, scopes and qualifiers offered for each kind of variable list, along with
 * constant limits and feature flags. The class is registered as a single shared MEF export, so
 * every importer in a container reaches the same instance and the same collection objects. Lists
 * set by field initializers contain no ArrayType. The constructor first puts one Dimension into
 * dimensionList and then builds the lists that end with a BOOL array template over that list.
 * Nearly every member is a read-only property that returns a stored collection or a constant, and
 * a few of them build a new object on each call.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.Plc.Devices.AS.Options
{
    /// <summary>
    /// The Shared creation policy makes the container hand out one instance, so the collections
    /// returned below are shared by every importer, and adding to or removing from one changes what
    /// all callers see.
    /// </summary>
    [Export(typeof(AsVarOptionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AsVarOptionManager : IVariableOptionManager, IVariableOption
    {
        /// <summary>
        /// Both arguments are 0. This object is the single entry placed in dimensionList, so it is
        /// the only dimension that any ArrayType template in this class carries.
        /// </summary>
        private Dimension dimensionOne = new Dimension(0, 0);
        /// <summary>
        /// Receives exactly one entry in the constructor before any ArrayType is created. Every
        /// array template is handed this same list instance, which agrees with
        /// IsArrayOnlyForDimensionOne returning true.
        /// </summary>
        private List<Dimension> dimensionList = new List<Dimension>();
        private ObservableCollection<BaseType> emptyTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<VarScope> emptyScopeList = new ObservableCollection<VarScope>();
        /// <summary>
        /// The constructor assigns a populated collection to this field and to each of the seven
        /// that follow it. Readers therefore see the constructor's contents, never these initial
        /// empty objects.
        /// </summary>
        private ObservableCollection<BaseType> baseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> eipBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> opcuaBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> sfcBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> cBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> varBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> varInputOutputBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> varInOutBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// Eight elementary types, the same ones as globalArrayBaseTypeList. This list is returned
        /// by GetProgArrayBaseTypeList.
        /// </summary>
        private ObservableCollection<BaseType> progArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.TOD)
        };

        /// <summary>
        /// Six entries: the program list without TIME and TOD. The eip and opcua array lists hold
        /// the same six types.
        /// </summary>
        private ObservableCollection<BaseType> fbArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.STRING)
        };

        /// <summary>
        /// Left empty, and GetFuncArrayBaseTypeList returns it unchanged, so that getter yields
        /// zero element types.
        /// </summary>
        private ObservableCollection<BaseType> funcArrayBaseTypeList = new ObservableCollection<BaseType>();

        private ObservableCollection<BaseType> globalArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.TOD)
        };

        private ObservableCollection<BaseType> eipArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.STRING)
        };

        private ObservableCollection<BaseType> opcuaArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.STRING)
        };

        /// <summary>
        /// The only list in the class that offers WORD. It also has no TIME, TOD or StringType
        /// entry.
        /// </summary>
        private ObservableCollection<BaseType> dutBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.STRING),
            new ElementaryType(ElementaryDataType.WORD)
        };

        /// <summary>
        /// Four entries: the same elementary types as cBaseTypeList, without that list's array
        /// template.
        /// </summary>
        private ObservableCollection<BaseType> cArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.STRING)
        };

        /// <summary>
        /// Four scopes for FB variables. The global and program lists below offer only VAR, and
        /// GetFuncVarScopeList returns emptyScopeList instead of a list of its own.
        /// </summary>
        private ObservableCollection<VarScope> fbVarScopeList = new ObservableCollection<VarScope>
        {
            VarScope.VAR,
            VarScope.VAR_INPUT,
            VarScope.VAR_IN_OUT,
            VarScope.VAR_OUTPUT
        };

        private ObservableCollection<VarScope> globalVarScopeList = new ObservableCollection<VarScope> { VarScope.VAR };

        private ObservableCollection<VarScope> programVarScopeList = new ObservableCollection<VarScope> { VarScope.VAR };

        private ObservableCollection<VarQualifier> programVarQualifierList = new ObservableCollection<VarQualifier> { VarQualifier.None };

        /// <summary>
        /// Both this list and funcVarQualifierList are left empty. Program and global variables
        /// offer only VarQualifier.None.
        /// </summary>
        private ObservableCollection<VarQualifier> fbVarQualifierList = new ObservableCollection<VarQualifier>();

        private ObservableCollection<VarQualifier> funcVarQualifierList = new ObservableCollection<VarQualifier>();

        private ObservableCollection<VarQualifier> globalVarQualifierList = new ObservableCollection<VarQualifier> { VarQualifier.None };

        /// <summary>
        /// Holds both the elementary STRING and a StringType instance, as baseTypeList does. TIME
        /// and TOD are not among these entries.
        /// </summary>
        private ObservableCollection<BaseType> retainTypeSupportList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.LREAL),
            new ElementaryType(ElementaryDataType.STRING),
            new StringType()
        };

        /// <summary>
        /// Empty, and GetFuncBaseTypeList returns it unchanged.
        /// </summary>
        private ObservableCollection<BaseType> funcBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// Get-only auto-properties with no setter, so the values 32 here and 1000 for
        /// OpcuaTagCountLimit are fixed once the object exists.
        /// </summary>
        public int EipTagCountLimit { get; } = 32;

        public int OpcuaTagCountLimit { get; } = 1000;

        public AsVarOptionManager()
        {
            // Must run before the collection initializers below. Each ArrayType entry is given
            // dimensionList, which would still be empty at that moment if this line came later.
            dimensionList.Add(dimensionOne);

            // The broadest general list, with ten entries. It and sfcBaseTypeList are the only
            // lists built here that offer TIME and TOD, and like every list built in this
            // constructor it ends with the BOOL array template.
            baseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.TOD),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

            // Unlike opcuaBaseTypeList, this list leaves out scalar BOOL, although BOOL still
            // appears as the element type of its array entry.
            eipBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.STRING),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

            opcuaBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.STRING),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

            // The same entries as baseTypeList plus a DerivedType named STEP, placed just before
            // the array template, for eleven entries.
            sfcBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.TOD),
                new DerivedType("STEP"),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

            // Limited to BOOL, INT, DINT and STRING plus the array template, matching the four
            // elementary types in cArrayBaseTypeList.
            cBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.STRING),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

            // Same contents as varInputOutputBaseTypeList, eight entries each. They are separate
            // collection objects, so editing one leaves the other unchanged.
            varBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

            varInputOutputBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

            // The only list in the class containing REFERENCE_TO, LTIME, LTOD and LDT.
            // IsVarInOutBaseTypeExist checks against this list.
            varInOutBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.LREAL),
                new ElementaryType(ElementaryDataType.STRING),
                new StringType(),
                new ElementaryType(ElementaryDataType.REFERENCE_TO),
                new ElementaryType(ElementaryDataType.LTIME),
                new ElementaryType(ElementaryDataType.LTOD),
                new ElementaryType(ElementaryDataType.LDT),
                new ArrayType(dimensionList,new ElementaryType(ElementaryDataType.BOOL))
            };

        }
        /// <summary>
        /// Like the other list getters, it returns the stored collection itself rather than a copy,
        /// so every call gets the same object back.
        /// </summary>
        public ObservableCollection<BaseType> GetBaseTypeList
        {
            get { return baseTypeList; }
        }

        public ObservableCollection<BaseType> GetEipBaseTypeList
        {
            get { return eipBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetOpcuaBaseTypeList
        {
            get { return opcuaBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetSfcBaseTypeList
        {
            get { return sfcBaseTypeList; }
        }       

        public ObservableCollection<BaseType> GetFuncBaseTypeList
        {
            get { return funcBaseTypeList; }
        }       

        public ObservableCollection<BaseType> GetVarBaseTypeList
        {
            get { return varBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetVarInputOutputBaseTypeList
        {
            get { return varInputOutputBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetVarInOutBaseTypeList
        {
            get { return varInOutBaseTypeList; }
        }
        public ObservableCollection<BaseType> GetProgArrayBaseTypeList
        {
            get { return progArrayBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetFbArrayBaseTypeList
        {
            get { return fbArrayBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetFuncArrayBaseTypeList
        {
            get { return funcArrayBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetGlobalArrayBaseTypeList
        {
            get { return globalArrayBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetEipArrayBaseTypeList
        {
            get { return eipArrayBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList
        {
            get { return opcuaArrayBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetDutBaseTypeList
        {
            get { return dutBaseTypeList; }
        }
        public ObservableCollection<VarScope> GetFbVarScopeList
        {
            get { return fbVarScopeList; }
        }

        /// <summary>
        /// Returns the shared emptyScopeList, so function variables are offered no scope. Anything
        /// added to that collection through this getter would also show up on later calls.
        /// </summary>
        public ObservableCollection<VarScope> GetFuncVarScopeList
        {
            get { return emptyScopeList; }
        }

        public ObservableCollection<VarScope> GetGlobalVarScopeList
        {
            // A single VAR entry, the same content as the program scope list but a distinct
            // object.
            get { return globalVarScopeList; }
        }

        public ObservableCollection<VarScope> GetProgVarScopeList
        {
            get { return programVarScopeList; }
        }

        public ObservableCollection<VarQualifier> GetProgVarQualifierList
        {
            get { return programVarQualifierList; }
        }

        public ObservableCollection<VarQualifier> GetFbVarQualifierList
        {
            get { return fbVarQualifierList; }
        }

        public ObservableCollection<VarQualifier> GetFuncVarQualifierList
        {
            get { return funcVarQualifierList; }
        }

        public ObservableCollection<VarQualifier> GetGlobalVarQualifierList
        {
            get { return globalVarQualifierList; }
        }

        /// <summary>
        /// Returned by reference, so edits made by a caller persist in retainTypeSupportList.
        /// </summary>
        public ObservableCollection<BaseType> GetRatainTypeSupportList
        {
            get { return retainTypeSupportList; }
        }

        public ObservableCollection<string> GetRetainRegisterSupportList
        {
            // Builds a new three-entry collection on every call. Callers get distinct objects, and
            // changes to one result never reach later calls.
            get { return new ObservableCollection<string> { "D", "M", "C" }; }
        }

        public ObservableCollection<BaseType> GetCBaseTypeList
        {
            get { return cBaseTypeList; }
        }

        public ObservableCollection<BaseType> GetCArrayBaseTypeList
        {
            get { return cArrayBaseTypeList; }
        }

        public bool IsIspAddress
        {
            // From here to the end, most properties return constant values that read no field, so
            // they do not depend on the lists above.
            get { return true; }
        }

        public bool IsArrayOnlyForDimensionOne
        {
            get
            {
                // Consistent with the single Dimension in dimensionList that every array template
                // is built over.
                return true;
            }
        }

        public Range GetStringTypeLengthRange
        {
            // Creates a new Range on each call with LowerBound 1 and UpperBound 255.
            get { return new Range() { LowerBound = 1, UpperBound = 255 }; }
        }

        public bool CanKeyInAddressInFb
        {
            get { return false; }
        }

        public bool HasDut
        {
            get { return true; }
        }

        public bool SupportFbTypeInFb
        {
            get { return true; }
        }

        public bool CanKeyInInitialValueInVarInput
        {
            get { return true; }
        }

        public bool CanKeyInDuplicateAddress
        {
            get { return false; }
        }

        public bool CanAutoAddVarNextAddress
        {
            get { return false; }
        }

        public bool CanAutoAllocateAddress
        {
            get { return true; }
        }

        public bool ArraySupportFb
        {
            get { return false; }
        }

        public bool ArraySupportDut
        {
            get { return true; }
        }

        public bool CanDataTypeSupportRefTo
        {
            get { return false; }
        }

        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
        {
            // Delegates to VariableChecker.IsVarBaseTypeExist with varInOutBaseTypeList, so the
            // answer depends only on that list's entries. A query for LTIME, for example, is
            // answered against the one list here that contains LTIME.
            return VariableChecker.IsVarBaseTypeExist(varInOutBaseTypeList, type);
        }

        public bool CanLibNsNodesGenInFbTab
        {
            get { return false; }
        }
        public bool CanSupportVarSubCmt
        {
            get { return true; }
        }
        public bool CanExpandVarMember
        {
            get { return true; }
        }

        public bool NeedCheckDupZerosAsName
        {
            get { return true; }
        }

        public List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList
        {
            // Returns a new single-entry list naming GlobalVarSheetType.AS on every call, so a
            // caller may change the result without affecting later calls.
            get { return new List<GlobalVarSheetType>() { GlobalVarSheetType.AS }; }
        }

        public int CommentMaxLength
        {
            // Fixed at 1000, while ToolTipMaxLength below is fixed at 4096.
            get { return 1000; }
        }

        public int ToolTipMaxLength
        {
            get { return 4096; }
        }
    }

}
