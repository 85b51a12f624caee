/*
 * Holds a fixed catalogue of what variable definitions may use on this device: the base types
 * allowed in each editing context (general, EIP, OPC UA, SFC, C, variable sections, arrays, DUTs),
 * the allowed scopes and qualifiers, the retain-capable types and registers, plus constant
 * capability flags and numeric limits. Field initializers build the lists that contain only
 * elementary types, and the constructor builds every list that holds an ArrayType, all of them
 * sharing one dimension list. Most getters hand out the stored collection itself, so a caller that
 * edits a returned collection changes what later callers of the same instance see. The retain
 * register list, the string length range and the pre-upload sheet list are built fresh on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Plc.Devices.AS.Options
{
    /// <summary>
    /// The Guid attribute gives this class a fixed Type.GUID instead of one the runtime generates,
    /// so the value must stay unchanged for anything that identifies the type by it.
    /// </summary>
    [System.Runtime.InteropServices.Guid("4D15F106-BF57-49BE-82EE-A109FD8D375E")]
    public class As200VarOptionManager : IVariableOptionManager, IVariableOption
    {
        #region Member Var

        /// <summary>
        /// Read only through EipTagCountLimit; nothing in this class assigns it after
        /// initialization, so every instance reports 16.
        /// </summary>
        private int m_eipTagCountLimit = 16;
        /// <summary>
        /// The one Dimension the constructor puts into dimensionList, so each array prototype built
        /// there refers to this same Dimension object.
        /// </summary>
        private Dimension dimensionOne = new Dimension(0, 0);
        /// <summary>
        /// Starts empty and receives dimensionOne as the constructor's first step; that same list
        /// instance is then passed to every ArrayType the constructor creates.
        /// </summary>
        private List<Dimension> dimensionList = new List<Dimension>();

        private ObservableCollection<BaseType> emptyTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Returned by GetFuncVarScopeList, so functions are offered no scopes at all; it is a
        /// shared instance, so anything added through that getter shows up for every later caller.
        /// </summary>
        private ObservableCollection<VarScope> emptyScopeList = new ObservableCollection<VarScope>();

        /// <summary>
        /// This field and the next four, like the three variable-section lists further down, start
        /// empty and are replaced in the constructor, because their ArrayType entries need
        /// dimensionList and a C# field initializer cannot read another instance field.
        /// </summary>
        private ObservableCollection<BaseType> baseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> eipBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> opcuaBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> sfcBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> cBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Array element types for C code: the same four elementary types that cBaseTypeList
        /// offers, without WORD, DWORD or any motion type.
        /// </summary>
        private ObservableCollection<BaseType> cArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.REAL)
        };
        private ObservableCollection<BaseType> varBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> varInputOutputBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> varInOutBaseTypeList = new ObservableCollection<BaseType>();
        /// <summary>
        /// Program arrays may hold the motion references MC_AXIS_REF and MC_CAM_REF, which
        /// fbArrayBaseTypeList, eipArrayBaseTypeList and opcuaArrayBaseTypeList leave out.
        /// </summary>
        private ObservableCollection<BaseType> progArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.WORD),
             new ElementaryType(ElementaryDataType.DWORD),
             new ElementaryType(ElementaryDataType.REAL),
             new ElementaryType(ElementaryDataType.MC_AXIS_REF),
             new ElementaryType(ElementaryDataType.MC_CAM_REF)
        };
        private ObservableCollection<BaseType> fbArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.WORD),
             new ElementaryType(ElementaryDataType.DWORD),
             new ElementaryType(ElementaryDataType.REAL)
        };
        /// <summary>
        /// Never filled, so GetFuncArrayBaseTypeList yields an empty collection and functions get
        /// no array element types.
        /// </summary>
        private ObservableCollection<BaseType> funcArrayBaseTypeList = new ObservableCollection<BaseType>();
        private ObservableCollection<BaseType> globalArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.WORD),
             new ElementaryType(ElementaryDataType.DWORD),
             new ElementaryType(ElementaryDataType.REAL),
             new ElementaryType(ElementaryDataType.MC_AXIS_REF),
             new ElementaryType(ElementaryDataType.MC_CAM_REF)
        };
        private ObservableCollection<BaseType> eipArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.WORD),
             new ElementaryType(ElementaryDataType.DWORD),
             new ElementaryType(ElementaryDataType.REAL)
        };
        private ObservableCollection<BaseType> opcuaArrayBaseTypeList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.WORD),
             new ElementaryType(ElementaryDataType.DWORD),
             new ElementaryType(ElementaryDataType.REAL)
        };
        /// <summary>
        /// DUT members may use MC_CAM_ID, which no other list here contains, but not STRING, arrays
        /// or the other motion references.
        /// </summary>
        private ObservableCollection<BaseType> dutBaseTypeList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.WORD),
             new ElementaryType(ElementaryDataType.DWORD),
             new ElementaryType(ElementaryDataType.REAL),
             new ElementaryType(ElementaryDataType.MC_CAM_ID)
        };
        /// <summary>
        /// Function blocks are the only context offered more than VAR: all four scopes appear here,
        /// while the global and program lists hold VAR alone.
        /// </summary>
        private ObservableCollection<VarScope> fbVarScopeList = new ObservableCollection<VarScope>()
        {
             VarScope.VAR,
             VarScope.VAR_INPUT,
             VarScope.VAR_IN_OUT,
             VarScope.VAR_OUTPUT
        };
        private ObservableCollection<VarScope> globalVarScopeList = new ObservableCollection<VarScope>()
        {
             VarScope.VAR
        };
        private ObservableCollection<VarScope> programVarScopeList = new ObservableCollection<VarScope>()
        {
             VarScope.VAR
        };
        /// <summary>
        /// Programs and globals each allow only VarQualifier.None, while the function block and
        /// function qualifier lists below stay empty.
        /// </summary>
        private ObservableCollection<VarQualifier> programVarQualifierList = new ObservableCollection<VarQualifier>()
        {
             VarQualifier.None
        };
        private ObservableCollection<VarQualifier> fbVarQualifierList = new ObservableCollection<VarQualifier>();
        private ObservableCollection<VarQualifier> funcVarQualifierList = new ObservableCollection<VarQualifier>();
        private ObservableCollection<VarQualifier> globalVarQualifierList = new ObservableCollection<VarQualifier>()
        {
             VarQualifier.None
        };
        /// <summary>
        /// Types that may be retained: the six elementary types plus STRING, with no arrays and no
        /// motion types; exposed through GetRatainTypeSupportList.
        /// </summary>
        private ObservableCollection<BaseType> retainTypeSupportList = new ObservableCollection<BaseType>()
        {
             new ElementaryType(ElementaryDataType.BOOL),
             new ElementaryType(ElementaryDataType.INT),
             new ElementaryType(ElementaryDataType.DINT),
             new ElementaryType(ElementaryDataType.WORD),
             new ElementaryType(ElementaryDataType.DWORD),
             new ElementaryType(ElementaryDataType.REAL),
             new StringType()
        };
        /// <summary>
        /// Never filled, so GetFuncBaseTypeList returns an empty collection.
        /// </summary>
        private ObservableCollection<BaseType> funcBaseTypeList = new ObservableCollection<BaseType>();

        #endregion

        #region constructor

        /// <summary>
        /// Builds every list whose entries include an ArrayType; the order matters, since
        /// dimensionList has to hold dimensionOne before the first ArrayType receives it.
        /// </summary>
        public As200VarOptionManager()
        {
            // Without this call each ArrayType below would receive an empty dimension list.
            dimensionList.Add(dimensionOne);

            // General variable types: the six elementary types, STRING, an array with BOOL
            // elements over the shared single dimension, and the two motion references.
            baseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.BOOL),
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.WORD),
                 new ElementaryType(ElementaryDataType.DWORD),
                 new ElementaryType(ElementaryDataType.REAL),
                 new StringType(),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)),
                 new ElementaryType(ElementaryDataType.MC_AXIS_REF),
                 new ElementaryType(ElementaryDataType.MC_CAM_REF)
            };

            // EIP and OPC UA get identical contents but separate collections, so editing one does
            // not change the other; both drop BOOL, STRING and the motion references while still
            // offering the array entry.
            eipBaseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.WORD),
                 new ElementaryType(ElementaryDataType.DWORD),
                 new ElementaryType(ElementaryDataType.REAL),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            opcuaBaseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.WORD),
                 new ElementaryType(ElementaryDataType.DWORD),
                 new ElementaryType(ElementaryDataType.REAL),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // Same entries as baseTypeList in the same order, plus DerivedType("STEP") at the end,
            // which only SFC offers.
            sfcBaseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.BOOL),
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.WORD),
                 new ElementaryType(ElementaryDataType.DWORD),
                 new ElementaryType(ElementaryDataType.REAL),
                 new StringType(),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)),
                 new ElementaryType(ElementaryDataType.MC_AXIS_REF),
                 new ElementaryType(ElementaryDataType.MC_CAM_REF),
                 new DerivedType("STEP")
            };

            // C types: BOOL, INT, DINT, REAL and the array entry, matching cArrayBaseTypeList plus
            // the array itself.
            cBaseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.BOOL),
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.REAL),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // VAR and input/output sections share the same eight entries: baseTypeList minus the
            // two motion references.
            varBaseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.BOOL),
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.WORD),
                 new ElementaryType(ElementaryDataType.DWORD),
                 new ElementaryType(ElementaryDataType.REAL),
                 new StringType(),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };
            varInputOutputBaseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.BOOL),
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.WORD),
                 new ElementaryType(ElementaryDataType.DWORD),
                 new ElementaryType(ElementaryDataType.REAL),
                 new StringType(),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL))
            };

            // In-out variables extend the varBaseTypeList entries with four motion parameter-set
            // types; IsVarInOutBaseTypeExist checks against this list, so these four count only
            // there.
            varInOutBaseTypeList = new ObservableCollection<BaseType>()
            {
                 new ElementaryType(ElementaryDataType.BOOL),
                 new ElementaryType(ElementaryDataType.INT),
                 new ElementaryType(ElementaryDataType.DINT),
                 new ElementaryType(ElementaryDataType.WORD),
                 new ElementaryType(ElementaryDataType.DWORD),
                 new ElementaryType(ElementaryDataType.REAL),
                 new StringType(),
                 new ArrayType(dimensionList, new ElementaryType(ElementaryDataType.BOOL)),
                 new ElementaryType(ElementaryDataType.MC_GEAR_IN_PARA_SET),
                 new ElementaryType(ElementaryDataType.MC_GEARPOSPARASET),
                 new ElementaryType(ElementaryDataType.MC_REFERENCE_PARA),
                 new ElementaryType(ElementaryDataType.MC_REFERENCING_SET)
            };
        }

        #endregion

        #region IVariableOptionManager 成員

        /// <summary>
        /// Returns the stored collection rather than a copy, so any change made through it persists
        /// for the lifetime of this instance.
        /// </summary>
        public ObservableCollection<BaseType> GetBaseTypeList
        {
            get
            {
                return baseTypeList;
            }
        }

        /// <summary>
        /// GetEipBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> GetEipBaseTypeList
        {
            get
            {
                return eipBaseTypeList;
            }
        }

        /// <summary>
        /// GetOpcuaBaseTypeList
        /// </summary>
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
        /// Always the empty funcBaseTypeList, since nothing fills it.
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

        public ObservableCollection<BaseType> GetProgArrayBaseTypeList
        {
            get
            {
                return progArrayBaseTypeList;
            }
        }

        /// <summary>
        /// GetFbArrayBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> GetFbArrayBaseTypeList
        {
            get
            {
                return fbArrayBaseTypeList;
            }
        }

        /// <summary>
        /// GetFuncArrayBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> GetFuncArrayBaseTypeList
        {
            // Always empty, because funcArrayBaseTypeList is never filled.
            get
            {
                return funcArrayBaseTypeList;
            }
        }

        /// <summary>
        /// GetGlobalArrayBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> GetGlobalArrayBaseTypeList
        {
            get
            {
                return globalArrayBaseTypeList;
            }
        }

        /// <summary>
        /// GetEipArrayBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> GetEipArrayBaseTypeList
        {
            get
            {
                return eipArrayBaseTypeList;
            }
        }

        /// <summary>
        /// GetOpcuaArrayBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> GetOpcuaArrayBaseTypeList
        {
            get
            {
                return opcuaArrayBaseTypeList;
            }
        }

        /// <summary>
        /// GetDutBaseTypeList
        /// </summary>
        public ObservableCollection<BaseType> GetDutBaseTypeList
        {
            get
            {
                return dutBaseTypeList;
            }
        }

        /// <summary>
        /// GetFbVarScopeList
        /// </summary>
        public ObservableCollection<VarScope> GetFbVarScopeList
        {
            get
            {
                return fbVarScopeList;
            }
        }

        /// <summary>
        /// GetFuncVarScopeList
        /// </summary>
        public ObservableCollection<VarScope> GetFuncVarScopeList
        {
            // Hands out emptyScopeList, not a function-specific list, so functions are offered no
            // scopes.
            get
            {
                return emptyScopeList;
            }
        }

        /// <summary>
        /// GetGlobalVarScopeList
        /// </summary>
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

        /// <summary>
        /// GetGlobalVarQualifierList
        /// </summary>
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
        /// A new collection on every read, so a caller that adds or removes registers does not
        /// change what the next caller gets; the three entries are the registers allowed for
        /// retain.
        /// </summary>
        public ObservableCollection<string> GetRetainRegisterSupportList
        {
            get
            {
                return new ObservableCollection<string>
                {
                    "D", "M", "C"
                };
            }
        }

        public ObservableCollection<BaseType> GetCBaseTypeList
        {
            get
            {
                return cBaseTypeList;
            }
        }

        public ObservableCollection<BaseType> GetCArrayBaseTypeList
        {
            get
            {
                return cArrayBaseTypeList;
            }
        }

        /// <summary>
        /// The flags from here down are fixed constants that do not depend on any instance state.
        /// </summary>
        public bool IsIspAddress
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Agrees with the constructor, where every array prototype receives a dimension list that
        /// holds just one Dimension.
        /// </summary>
        public bool IsArrayOnlyForDimensionOne
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds a fresh Range on each read with bounds 1 and 255, so a caller that edits
        /// LowerBound or UpperBound does not affect later reads.
        /// </summary>
        public Range GetStringTypeLengthRange
        {
            get
            {
                return new Range() { LowerBound = 1, UpperBound = 255 };
            }
        }

        public bool CanKeyInAddressInFb
        {
            get
            {
                return false;
            }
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

        /// <summary>
        /// False here, while CanAutoAllocateAddress below is true: duplicate addresses cannot be
        /// typed in, and addresses are assigned automatically.
        /// </summary>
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

        /// <summary>
        /// Arrays of function blocks are refused while arrays of DUTs are allowed; the allowed
        /// elementary element types for each context come from the array lists above.
        /// </summary>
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

        /// <summary>
        /// Delegates to VariableChecker.IsVarBaseTypeExist with varInOutBaseTypeList, so the result
        /// follows that list's twelve entries; for example MC_REFERENCE_PARA is in it but in none
        /// of the other variable-section lists.
        /// </summary>
        public bool IsVarInOutBaseTypeExist(ElementaryDataType type)
        {
            return Programming.Checker.Tag.VariableChecker.IsVarBaseTypeExist(varInOutBaseTypeList, type);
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

        /// <summary>
        /// A new list on each read holding only ConstantGlobal, so callers may change the returned
        /// list without affecting later reads.
        /// </summary>
        public List<GlobalVarSheetType> PreUploadRemoveGlobalVarSheetTypeList
        {
            get { return new List<GlobalVarSheetType>() { GlobalVarSheetType.ConstantGlobal }; }
        }

        #endregion

        #region IVariableOption 成員

        /// <summary>
        /// Reports the field value, 16, since nothing here changes m_eipTagCountLimit.
        /// </summary>
        public int EipTagCountLimit
        {
            get { return m_eipTagCountLimit; }
        }

        /// <summary>
        /// Both text limits are fixed: comments may run to 1000 characters and tool tips to 4096.
        /// </summary>
        public int CommentMaxLength
        {
            get { return 1000; }
        }

        public int ToolTipMaxLength
        {
            get { return 4096; }
        }

        /// <summary>
        /// Reads a field declared just below; field initializers run at construction no matter
        /// where they are written, so this returns 1000.
        /// </summary>
        public int OpcuaTagCountLimit
        {
            get { return m_opcuaTagCountLimit; }
        }

        /// <summary>
        /// Backs OpcuaTagCountLimit; like the EIP limit it is never reassigned after
        /// initialization.
        /// </summary>
        int m_opcuaTagCountLimit = 1000;

        #endregion
    }
}
