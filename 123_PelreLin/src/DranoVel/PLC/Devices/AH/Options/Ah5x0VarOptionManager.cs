/*
 * Supplies fixed option data for variable editing: which data types, array element types, scopes
 * and qualifiers each declaration context accepts, plus constant capability flags and limits. The
 * constructor first puts one dimension into dimensionList. It then builds the type lists that
 * contain a one-dimension BOOL array; every other list and value comes from a field initializer or
 * a literal in a getter. Each list getter hands back its stored collection rather than a copy, so
 * with the shared export every importer reads, and could alter, the same instances. A few members
 * instead build a fresh object on every read.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.UI.Utility;

namespace PelreLin.DranoVel.Plc.Devices.AH.Options
{
    /// <summary>
    /// The shared creation policy makes the container give all importers one instance, so the
    /// collections below are held in common across them.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(Ah5x0VarOptionManager))]
    public class Ah5x0VarOptionManager : IVariableOptionManager, IVariableOption
    {
        /// <summary>
        /// The single dimension given to every array type built in the constructor;
        /// IsArrayOnlyForDimensionOne reporting true pairs with it.
        /// </summary>
        Dimension dimensionOne = new Dimension(0, 0);
        /// <summary>
        /// The constructor passes this list by reference to each ArrayType it builds, and fills it
        /// with dimensionOne before building any of them.
        /// </summary>
        List<Dimension> dimensionList = new List<Dimension>();

        private readonly ObservableCollection<BaseType> emptyTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Returned by GetFuncVarScopeList, so the function context gets no scope choices at all.
        /// </summary>
        private readonly ObservableCollection<VarScope> emptyScopeList = new ObservableCollection<VarScope>();

        /// <summary>
        /// This list and the sfc, var, input-output and in-out lists are replaced in the
        /// constructor; the empty collections made here are discarded before any getter can run.
        /// </summary>
        ObservableCollection<BaseType> baseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Nothing in this class adds to it, so GetEipBaseTypeList yields an empty collection; the
        /// same holds for the OpcUa, C, C array, function array and function type lists.
        /// </summary>
        ObservableCollection<BaseType> eipBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> opcuaBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> sfcBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> cBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> cArrayBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> varBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> varInputOutputBaseTypeList = new ObservableCollection<BaseType>();
        ObservableCollection<BaseType> varInOutBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Element types for arrays in programs: the twelve ElementaryType entries of baseTypeList,
        /// with no string or array type.
        /// </summary>
        ObservableCollection<BaseType> progArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.LDATE),
            new ElementaryType(ElementaryDataType.LTOD),
            new ElementaryType(ElementaryDataType.LDT)
        };
        /// <summary>
        /// Function-block array element types: the program list minus LDATE, LTOD and LDT, nine in
        /// all.
        /// </summary>
        ObservableCollection<BaseType> fbArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.DATE)
        };
        ObservableCollection<BaseType> funcArrayBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Same twelve types, in the same order, as progArrayBaseTypeList, but a separate
        /// collection, so changing one leaves the other as it is.
        /// </summary>
        ObservableCollection<BaseType> globalArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.LDATE),
            new ElementaryType(ElementaryDataType.LTOD),
            new ElementaryType(ElementaryDataType.LDT)
        };
        /// <summary>
        /// Six types: the function-block array list without REAL, LWORD and DATE;
        /// opcuaArrayBaseTypeList below holds the same six.
        /// </summary>
        ObservableCollection<BaseType> eipArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.TIME)
        };
        ObservableCollection<BaseType> opcuaArrayBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.TIME)
        };

        /// <summary>
        /// Returned by GetDutBaseTypeList; string is written here as ElementaryType(STRING), not as
        /// the StringType object the other lists use.
        /// </summary>
        ObservableCollection<BaseType> dutBaseTypeList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.REAL),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.LWORD),
            new ElementaryType(ElementaryDataType.TIME),
            new ElementaryType(ElementaryDataType.DATE),
            new ElementaryType(ElementaryDataType.STRING)
        };

        /// <summary>
        /// Function blocks are the only context offered input, output and in-out scopes besides
        /// Local.
        /// </summary>
        ObservableCollection<VarScope> fbVarScopeList = new ObservableCollection<VarScope>()
        {
            VarScope.Local,
            VarScope.VAR_INPUT,
            VarScope.VAR_OUTPUT,
            VarScope.VAR_IN_OUT
        };

        /// <summary>
        /// Globals and programs each get only Local, held in two separate collections.
        /// </summary>
        ObservableCollection<VarScope> globalVarScopeList = new ObservableCollection<VarScope>
        {
            VarScope.Local
        };

        ObservableCollection<VarScope> programVarScopeList = new ObservableCollection<VarScope>
        {
            VarScope.Local
        };

        /// <summary>
        /// Programs and globals allow only the None qualifier. The function-block and function
        /// qualifier lists below are empty, so those contexts offer no qualifier, not even None.
        /// </summary>
        ObservableCollection<VarQualifier> programVarQualifierList = new ObservableCollection<VarQualifier>
        {
           VarQualifier.None
        };
        ObservableCollection<VarQualifier> fbVarQualifierList = new ObservableCollection<VarQualifier>
        {
        };
        ObservableCollection<VarQualifier> funcVarQualifierList = new ObservableCollection<VarQualifier>
        {
        };
        ObservableCollection<VarQualifier> globalVarQualifierList = new ObservableCollection<VarQualifier>
        {
           VarQualifier.None
        };

        /// <summary>
        /// Types allowed for retained variables: the six entries of eipArrayBaseTypeList plus
        /// StringType.
        /// </summary>
        ObservableCollection<BaseType> retainTypeSupportList = new ObservableCollection<BaseType>
        {
            new ElementaryType(ElementaryDataType.BOOL),
            new ElementaryType(ElementaryDataType.INT),
            new ElementaryType(ElementaryDataType.DINT),
            new ElementaryType(ElementaryDataType.WORD),
            new ElementaryType(ElementaryDataType.DWORD),
            new ElementaryType(ElementaryDataType.TIME),
            new StringType()
        };

        ObservableCollection<BaseType> funcBaseTypeList = new ObservableCollection<BaseType>();

        /// <summary>
        /// Set by the initializer with no setter, so it stays 32 for the life of the instance; the
        /// OpcUa limit below works the same way with 1000.
        /// </summary>
        public int EipTagCountLimit { get; } = 32;

        public int OpcuaTagCountLimit { get; } = 1000;

        /// <summary>
        /// Field initializers have already run when this body starts, so the lists assigned here
        /// overwrite their empty defaults.
        /// </summary>
        public Ah5x0VarOptionManager()
        {
            // Must come before the lists below: each ArrayType receives dimensionList while it is
            // being built, so the dimension is already in place when it does.
            dimensionList.Add(dimensionOne);
            // The fullest list: twelve elementary types, StringType placed between DATE and LDATE,
            // and a BOOL array over dimensionList.
            baseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.DATE),
                new StringType(),
                new ElementaryType(ElementaryDataType.LDATE),
                new ElementaryType(ElementaryDataType.LTOD),
                new ElementaryType(ElementaryDataType.LDT),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // Built from its own new objects, so it shares no entries with baseTypeList, though
            // its contents match entry for entry.
            sfcBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.DATE),
                new StringType(),
                new ElementaryType(ElementaryDataType.LDATE),
                new ElementaryType(ElementaryDataType.LTOD),
                new ElementaryType(ElementaryDataType.LDT),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // Same as baseTypeList without LDATE, LTOD and LDT, keeping StringType and the BOOL
            // array.
            varBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.DATE),
                new StringType(),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // Same as varBaseTypeList without StringType: nine elementary types and the BOOL
            // array.
            varInputOutputBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.DATE),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // The only list holding WSTRING, REFERENCE_TO, REFERENCE_TO_CONSTANT and INTERFACE_,
            // all as ElementaryType entries. It has no StringType object and no LDATE, LTOD or
            // LDT.
            varInOutBaseTypeList = new ObservableCollection<BaseType>
            {
                new ElementaryType(ElementaryDataType.BOOL),
                new ElementaryType(ElementaryDataType.INT),
                new ElementaryType(ElementaryDataType.DINT),
                new ElementaryType(ElementaryDataType.REAL),
                new ElementaryType(ElementaryDataType.WORD),
                new ElementaryType(ElementaryDataType.DWORD),
                new ElementaryType(ElementaryDataType.LWORD),
                new ElementaryType(ElementaryDataType.TIME),
                new ElementaryType(ElementaryDataType.DATE),
                new ElementaryType(ElementaryDataType.WSTRING),
                new ElementaryType(ElementaryDataType.REFERENCE_TO),
                new ElementaryType(ElementaryDataType.REFERENCE_TO_CONSTANT),
                new ElementaryType(ElementaryDataType.INTERFACE_),
                new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };
        }

        /// <summary>
        /// Returns the stored collection itself, so items a caller adds or removes show up for
        /// every other caller of the shared instance; the other list getters behave the same way.
        /// </summary>
        public ObservableCollection<BaseType> GetBaseTypeList
        {
            get
            {
                return baseTypeList;
            }
        }

        /// <summary>
        /// Empty unless some caller adds to it, since nothing in this class does.
        /// </summary>
        public ObservableCollection<BaseType> GetEipBaseTypeList
        {
            get
            {
                return eipBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetOpcuaBaseTypeList
        {
            get
            {
                return opcuaBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetSfcBaseTypeList
        {
            get
            {
                return sfcBaseTypeList;
            }
        }

        /// <summary>
        /// Returns funcBaseTypeList, which this class leaves empty.
        /// </summary>
        public ObservableCollection<BaseType> GetFuncBaseTypeList
        {
            get
            {
                return funcBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetVarBaseTypeList
        {
            get
            {
                return varBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetVarInputOutputBaseTypeList
        {
            get
            {
                return varInputOutputBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetVarInOutBaseTypeList
        {
            get
            {
                return varInOutBaseTypeList;
            }
        }

        /// <summary>
        /// True when the in-out list built in the constructor holds the type.
        /// </summary>
        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
        {
            // Only varInOutBaseTypeList is passed to the checker, so editing that list in the
            // constructor is what changes the answer here.
            return PelreLin.DranoVel.Programming.Checker.Tag.VariableChecker.IsVarBaseTypeExist(varInOutBaseTypeList, type);
        }

        public ObservableCollection<BaseType> GetProgArrayBaseTypeList
        {
            get
            {
                return progArrayBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetFbArrayBaseTypeList
        {
            get
            {
                return fbArrayBaseTypeList;
            }
        }

        /// <summary>
        /// Returns funcArrayBaseTypeList, which this class leaves empty.
        /// </summary>
        public ObservableCollection<BaseType> GetFuncArrayBaseTypeList
        {
            get
            {
                return funcArrayBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetGlobalArrayBaseTypeList
        {
            get
            {
                return globalArrayBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetEipArrayBaseTypeList
        {
            get
            {
                return eipArrayBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList
        {
            get
            {
                return opcuaArrayBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetDutBaseTypeList
        {
            get
            {
                return dutBaseTypeList;
            }
        }

        public ObservableCollection<VarScope> GetFbVarScopeList
        {
            get
            {
                return fbVarScopeList;
            }
        }

        /// <summary>
        /// Unlike the other scope getters, it returns emptyScopeList rather than a list of its own.
        /// </summary>
        public ObservableCollection<VarScope> GetFuncVarScopeList
        {
            get
            {
                return this.emptyScopeList;
            }
        }

        public ObservableCollection<VarScope> GetGlobalVarScopeList
        {
            get
            {
                return globalVarScopeList;
            }
        }

        public ObservableCollection<VarScope> GetProgVarScopeList
        {
            get
            {
                return programVarScopeList;
            }
        }

        public ObservableCollection<VarQualifier> GetProgVarQualifierList
        {
            get
            {
                return programVarQualifierList;
            }
        }

        /// <summary>
        /// Both this and the function qualifier getter return empty collections.
        /// </summary>
        public ObservableCollection<VarQualifier> GetFbVarQualifierList
        {
            get
            {
                return fbVarQualifierList;
            }
        }

        public ObservableCollection<VarQualifier> GetFuncVarQualifierList
        {
            get
            {
                return funcVarQualifierList;
            }
        }

        public ObservableCollection<VarQualifier> GetGlobalVarQualifierList
        {
            get
            {
                return globalVarQualifierList;
            }
        }

        public ObservableCollection<BaseType> GetRatainTypeSupportList
        {
            get
            {
                return retainTypeSupportList;
            }
        }

        /// <summary>
        /// Builds a new, empty collection on each read, so nothing a caller adds to it persists,
        /// and no two reads return the same object.
        /// </summary>
        public ObservableCollection<string> GetRetainRegisterSupportList
        {
            get
            {
                return new ObservableCollection<string> { };
            }
        }

        /// <summary>
        /// Both C lists stay empty as far as this class is concerned.
        /// </summary>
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
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Every array type built here uses the single Dimension(0, 0), in line with this value.
        /// </summary>
        public bool IsArrayOnlyForDimensionOne
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both bounds are 1, so the range spans one value. A new Range is made on each read, so
        /// changing a returned one affects nothing else.
        /// </summary>
        public Range GetStringTypeLengthRange
        {
            get
            {
                return new Range()
                {
                    LowerBound = 1,
                    UpperBound = 1
                };
            }
        }

        /// <summary>
        /// The flags from here to the end are literals in getters; changing behaviour means editing
        /// the literal, since nothing is stored or computed.
        /// </summary>
        public bool CanKeyInAddressInFb
        {
            get
            {
                return false;
            }
        }

        public bool HasDut
        {
            get
            {
                return true;
            }
        }

        public bool SupportFbTypeInFb
        {
            get
            {
                return true;
            }
        }

        public bool CanKeyInInitialValueInVarInput
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Duplicate addresses, automatic next-address entry and automatic allocation are all
        /// refused by the three flags that start here.
        /// </summary>
        public bool CanKeyInDuplicateAddress
        {
            get
            {
                return false;
            }
        }

        public bool CanAutoAddVarNextAddress
        {
            get
            {
                return false;
            }
        }

        public bool CanAutoAllocateAddress
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Arrays of function blocks or of Dut types are refused, and the array element lists above
        /// hold only ElementaryType entries.
        /// </summary>
        public bool ArraySupportFb
        {
            get
            {
                return false;
            }
        }


        public bool ArraySupportDut
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports false even though varInOutBaseTypeList lists REFERENCE_TO and
        /// REFERENCE_TO_CONSTANT.
        /// </summary>
        public bool CanDataTypeSupportRefTo
        {
            get
            {
                return false;
            }
        }

        public bool CanLibNsNodesGenInFbTab
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Expression-bodied, so each read re-evaluates the literal; the same holds for the members
        /// below.
        /// </summary>
        public bool CanSupportVarSubCmt => false;

        public bool CanExpandVarMember => false;
        public bool NeedCheckDupZerosAsName => true;
        /// <summary>
        /// A new empty list on each read, so the list it reports is always empty and edits made to
        /// it are not kept.
        /// </summary>
        public List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList => new List<GlobalVarSheetType>();
        /// <summary>
        /// Fixed limits of 1000 for comments and 4096 for tooltips, as plain getters with no stored
        /// field behind them.
        /// </summary>
        public int CommentMaxLength { get => 1000; }
        public int ToolTipMaxLength { get => 4096; }
    }
}
