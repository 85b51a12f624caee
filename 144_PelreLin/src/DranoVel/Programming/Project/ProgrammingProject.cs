using System;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Tag;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using PelreLin.DranoVel.Tag.Type;

using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Project
{
    /// <summary>
    /// Lookups try this project's managers first and fall back to libraries, whose entries expose
    /// their own ProgrammingProject through Project, so the same methods work one level down inside
    /// a library.
    /// </summary>
    public class ProgrammingProject : IXMLObject, IProjectHeader, IDisposable, IPouLibraryManager
    {
        /// <summary>
        /// Prefix that makes a qualified name refer to this project rather than a library. It is
        /// compared with == (case-sensitive), while library namespaces are compared ignoring case.
        /// It is empty until set.
        /// </summary>
        public string NameSpace { get; set; } = string.Empty;

        /// <summary>
        /// Protected, so derived project classes can reach it directly; Dispose(true) disposes it
        /// and sets it to null.
        /// </summary>
        protected PouManager pouManager;

        private InterfaceManager interfaceManager;

        private DutManager dutManager;

        private GlobalVarManager globalVarManager;

        private TaskManager taskManager;

        private ContentHeader contentHeader;

        private FileHeader fileHeader;

        /// <summary>
        /// May be null. IsDerivedTypeValid, IsNameSpaceExist and the XML builders check for that,
        /// but most qualified-name lookups go through LibraryManager without a check.
        /// </summary>
        private ProgrammingLibraryManager libraryManager;

        /// <summary>
        /// May be null; TryGetVarWithSource and GetXml check it before use.
        /// </summary>
        private FbInstanceManager fbInstanceManager;

        /// <summary>
        /// Disposed by Dispose(true), but only when the concrete factory implements IDisposable.
        /// </summary>
        private IProgrammingFactory programmingFactory;

        /// <summary>
        /// Set through the CLangResourceManager property, which moves the ProjectModified
        /// subscription along with the instance.
        /// </summary>
        private BaseProject.Type.CLangResourceManager cLangResourceManager;

        /// <summary>
        /// Sizes data types in words for the address-overlap checks; while it is null
        /// IsVarAddrDupInWorkSheet reports no overlap.
        /// </summary>
        private Function.TagConfiguration.ITagTypeSizer tagTypeSizer;

        /// <summary>
        /// Set at the end of the first Dispose call so every later call returns at once.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// The POU, DUT, global-variable, task and interface managers are dereferenced here, so
        /// they must not be null; fbInstanceManager may be null.
        /// </summary>
        public ProgrammingProject(PouManager pouManager,
            DutManager dutManager,
            GlobalVarManager globalVarManager,
            TaskManager taskManager,
            FbInstanceManager fbInstanceManager,
            InterfaceManager interfaceManager,
            IProgrammingFactory programmingFactory,
            ProgrammingLibraryManager libraryManager)
        {
            this.libraryManager = libraryManager;

            this.pouManager = pouManager;
            // Modifications from each manager are funnelled into ProjectModifiedEventHandler,
            // which re-raises them on this project's ProjectModified event.
            this.pouManager.ProjectModified += this.ProjectModifiedEventHandler;
            // One handler watches the program, FB and function POU lists, so a worksheet in any
            // POU kind gets its callbacks when its POU is added.
            this.pouManager.GetProgramPouList().CollectionChanged += this.PouCollectionChanged;
            this.pouManager.GetFbPouList().CollectionChanged += this.PouCollectionChanged;
            this.pouManager.GetFunctionPouList().CollectionChanged += this.PouCollectionChanged;

            this.dutManager = dutManager;
            this.dutManager.ProjectModified += this.ProjectModifiedEventHandler;

            this.globalVarManager = globalVarManager;
            this.globalVarManager.ProjectModified += this.ProjectModifiedEventHandler;

            this.taskManager = taskManager;
            this.taskManager.ProjectModified += this.ProjectModifiedEventHandler;

            this.fbInstanceManager = fbInstanceManager;

            this.interfaceManager = interfaceManager;
            this.interfaceManager.ProjectModified += this.ProjectModifiedEventHandler;

            this.programmingFactory = programmingFactory;

            // Gives the instance manager a back-reference to this project; a null manager is
            // simply skipped.
            if (this.fbInstanceManager != null)
            {
                fbInstanceManager.ProgrammingProject = this;
            };
            // Attached after PouCollectionChanged, so on a program-list change the task manager's
            // handler runs second. Dispose removes this subscription before disposing pouManager.
            this.pouManager.GetProgramPouList().CollectionChanged += this.taskManager.POUListCollectionChanged;
        }

        /// <summary>
        /// Finalizer path: Dispose(false) skips all managed cleanup and only marks the object
        /// disposed.
        /// </summary>
        ~ProgrammingProject()
        {
            this.Dispose(false);
        }

        #region Event
        /// <summary>
        /// Raised for changes reported by a subscribed manager, the current CLangResourceManager,
        /// or RaiseProjectNeedToReCompile. The original sender and arguments are passed through
        /// unchanged.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Lets the host answer whether an instruction name exists; LD worksheets reach it through
        /// IsInstructionExist.
        /// </summary>
        public event IsInstructionExistHandler OnIsInstructionExistEvent;

        /// <summary>
        /// Number of handlers attached to OnIsInstructionExistEvent, 0 when there are none.
        /// </summary>
        public int GraphicLangIsInstructionExistEventCount => this.OnIsInstructionExistEvent == null ? 0 : this.OnIsInstructionExistEvent.GetInvocationList().Length;
        #endregion

        #region Property

        public ProgrammingProjectType ProjectType { get; set; }

        public bool SupportOOP { get; set; }

        public ContentHeader ContentHeader
        {
            get => this.contentHeader;
            set => this.contentHeader = value;
        }

        public FileHeader FileHeader
        {
            get => this.fileHeader;
            set => this.fileHeader = value;
        }

        public InterfaceManager InterfaceManager
        {
            get => this.interfaceManager;
        }

        public PouManager PouManager
        {
            get => this.pouManager;
        }

        public DutManager DutManager
        {
            get => this.dutManager;
        }

        public GlobalVarManager GlobalVarManager
        {
            get => this.globalVarManager;
        }

        public ProgrammingLibraryManager LibraryManager
        {
            get => this.libraryManager;
        }

        public TaskManager TaskManager
        {
            get => this.taskManager;
        }

        public FbInstanceManager FbInstanceManager
        {
            get => this.fbInstanceManager;
        }

        public IProgrammingFactory ProgrammingFactory => this.programmingFactory;

        public BaseProject.Type.CLangResourceManager CLangResourceManager
        {
            get => this.cLangResourceManager;
            // Unsubscribes from the old instance before subscribing to the new one, so a replaced
            // manager no longer raises this project's event. Assigning the same instance changes
            // nothing, and null is accepted.
            set
            {
                if (this.cLangResourceManager != value)
                {
                    if (this.cLangResourceManager != null)
                    {
                        this.cLangResourceManager.ProjectModified -= this.ProjectModifiedEventHandler;
                    }
                    this.cLangResourceManager = value;
                    if (this.cLangResourceManager != null)
                    {
                        this.cLangResourceManager.ProjectModified += this.ProjectModifiedEventHandler;
                    }
                }
            }
        }

        public Function.TagConfiguration.ITagTypeSizer TagTypeSizer
        {
            get => this.tagTypeSizer;
            set => this.tagTypeSizer = value;
        }

        /// <summary>
        /// Address Manager
        /// </summary>
        public Address.AddressManager AddressManager { get; set; }

        /// <summary>
        /// Address Comment Manager
        /// </summary>
        public PelreLin.DIAStudio.Programming.Address.Comment.AddressCommentManager AddressCommentManager { get; set; }

        /// <summary>
        /// Variable SubComment Manager
        /// </summary>
        public Function.VarSubCmtManager VarSubCmtManager { get; set; }

        /// <summary>
        /// Variable Address Manager
        /// </summary>
        public Function.VarAddressManager VarAddressManager { get; set; }

        #endregion

        /// <summary>
        /// Keeps worksheets connected to project lookups as POUs enter or leave any of the three
        /// lists. Other actions, such as Replace, Reset or Move, match neither branch but still
        /// reach the refresh at the end.
        /// </summary>
        private void PouCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each new item is cast to POU, so a non-POU item in the list throws
                // InvalidCastException here.
                foreach (POU pou in e.NewItems)
                {
                    if (pou.CodeWorkSheet is LDWorkSheet)
                    {
                        // Each of the four LD callbacks is attached only while the worksheet has
                        // no handler for it, so re-adding an already wired POU does not subscribe
                        // twice. The callbacks resolve FB POUs, local or global variables, POUs by
                        // name, and instruction names.
                        if ((pou.CodeWorkSheet as LDWorkSheet).GraphicLangTryGetFbPouByNameCount == 0)
                        {
                            (pou.CodeWorkSheet as LDWorkSheet).OnGraphicLangTryGetFbPouByNameEvent += new LDWorkSheet.GraphicLangTryGetFbPouByNameHandler(TryGetFbPouByName);
                        }
                        if ((pou.CodeWorkSheet as LDWorkSheet).GraphicLangTryGetVarInLocalAndGlobalEventCount == 0)
                        {
                            (pou.CodeWorkSheet as LDWorkSheet).OnGraphicLangTryGetVarInLocalAndGlobalEvent += new LDWorkSheet.GraphicLangTryGetVarInLocalAndGlobalHandler(TryGetVarInLocalAndGlobal);
                        }
                        if ((pou.CodeWorkSheet as LDWorkSheet).GraphicLangTryGetPouByNameCount == 0)
                        {
                            (pou.CodeWorkSheet as LDWorkSheet).OnGraphicLangTryGetPouByNameEvent += new LDWorkSheet.GraphicLangTryGetPouByNameHandler(TryGetPouByName);
                        }
                        if ((pou.CodeWorkSheet as LDWorkSheet).GraphicLangIsInstructionExistEventCount == 0)
                        {
                            (pou.CodeWorkSheet as LDWorkSheet).OnIsInstructionExistEvent += new IsInstructionExistHandler(this.IsInstructionExist);
                        }
                    }
                    else if (pou.CodeWorkSheet is CFCWorkSheetEx)
                    {
                        CFCWorkSheetEx cfcWorkSheetEx = pou.CodeWorkSheet as CFCWorkSheetEx;
                        // CFC worksheets whose AppImpFuncObj is a CfcAppImpFuncObject ask
                        // CfcGetBlockInformation for a block's pins when a function block call is
                        // placed.
                        if (cfcWorkSheetEx.AppImpFuncObj is CfcAppImpFuncObject)
                        {
                            CfcAppImpFuncObject appImpFuncObject = cfcWorkSheetEx.AppImpFuncObj as CfcAppImpFuncObject;
                            appImpFuncObject.GetBlockInfoEvt += this.CfcGetBlockInformation;
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU pou in e.OldItems)
                {
                    // A removed POU no longer reports modifications to this project.
                    pou.ProjectModified -= this.ProjectModifiedEventHandler;

                    if (pou.CodeWorkSheet is CFCWorkSheetEx)
                    {
                        CFCWorkSheetEx cfcWorkSheetEx = pou.CodeWorkSheet as CFCWorkSheetEx;
                        if (cfcWorkSheetEx.AppImpFuncObj is CfcAppImpFuncObject)
                        {
                            CfcAppImpFuncObject appImpFuncObject = cfcWorkSheetEx.AppImpFuncObj as CfcAppImpFuncObject;
                            // The block lookup is detached first; after that the removed CFC
                            // worksheet is disposed.
                            appImpFuncObject.GetBlockInfoEvt -= this.CfcGetBlockInformation;
                        }
                        ((IDisposable)cfcWorkSheetEx).Dispose();
                    }
                }
            }
            // After any list change, every CFC worksheet in the program and FB lists recomputes
            // its function block status; function POUs are not visited.
            this.InformAllPouRefresh();
        }

        /// <summary>
        /// Visits only CFC worksheets, and only those in program and FB POUs.
        /// </summary>
        private void InformAllPouRefresh()
        {
            foreach (POU pou in this.pouManager.GetProgramPouList())
            {
                if (pou.CodeWorkSheet is CFCWorkSheetEx)
                {
                    CFCWorkSheetEx cfcWorkSheet = pou.CodeWorkSheet as CFCWorkSheetEx;
                    cfcWorkSheet.UpdateFbInform.UpdateAllFBStatus();
                }
            }
            foreach (POU pou in this.pouManager.GetFbPouList())
            {
                if (pou.CodeWorkSheet is CFCWorkSheetEx)
                {
                    CFCWorkSheetEx cfcWorkSheet = pou.CodeWorkSheet as CFCWorkSheetEx;
                    cfcWorkSheet.UpdateFbInform.UpdateAllFBStatus();
                }
            }
        }

        private bool IsInstructionExist(string instructionName)
        {
            // With no handlers the answer is false. With several handlers, invoking the multicast
            // delegate returns the last handler's result.
            bool result = this.OnIsInstructionExistEvent == null ? false : this.OnIsInstructionExistEvent.Invoke(instructionName);
            return result;
        }

        #region Method

        public void Dispose()
        {
            // SuppressFinalize follows the full cleanup, so the finalizer will not run it a second
            // time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, subscriptions are removed, then the POU and global-variable
        /// managers, the C resource manager and a disposable factory are disposed. The DUT and task
        /// managers are only detached and set to null. The interface, FB instance and library
        /// managers are left as they are. Calls to this class that need a cleared manager cannot be
        /// used after this.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.pouManager != null)
                {
                    // Removes the task manager's list handler that the constructor attached,
                    // before pouManager itself is disposed.
                    ObservableCollection<POU> pouList = this.pouManager.GetProgramPouList();
                    if (pouList != null && this.taskManager != null)
                    {
                        pouList.CollectionChanged -= this.taskManager.POUListCollectionChanged;
                    }
                    this.pouManager.ProjectModified -= this.ProjectModifiedEventHandler;
                    this.pouManager.Dispose();
                    this.pouManager = null;
                }

                if (this.dutManager != null)
                {
                    this.dutManager.ProjectModified -= this.ProjectModifiedEventHandler;
                    this.dutManager = null;
                }

                if (this.globalVarManager != null)
                {
                    this.globalVarManager.ProjectModified -= this.ProjectModifiedEventHandler;
                    this.globalVarManager.Dispose();
                    this.globalVarManager = null;
                }

                if (this.taskManager != null)
                {
                    this.taskManager.ProjectModified -= this.ProjectModifiedEventHandler;
                    this.taskManager = null;
                }

                if (this.cLangResourceManager != null)
                {
                    this.cLangResourceManager.ProjectModified -= this.ProjectModifiedEventHandler;
                    this.cLangResourceManager.Dispose();
                    this.cLangResourceManager = null;
                }

                if (this.programmingFactory != null)
                {
                    (this.programmingFactory as IDisposable)?.Dispose();
                }
            }

            this._isDisposed = true;
        }

        /// <summary>
        /// Describes the function block named blockName to a CFC worksheet, or returns null when no
        /// FB POU has that name. Example: an FB with inputs IN and PT and output Q yields a block
        /// with three pins in declaration order, each with one allowed type and a symbol-format
        /// default expression.
        /// </summary>
        public CfcBlockInfo CfcGetBlockInformation(string blockName)
        {
            POU pou;
            // Goes straight to PouManager rather than through this class's namespace-aware
            // TryGetFbPouByName.
            if (this.PouManager.TryGetFbPouByName(blockName, out pou))
            {
                // Every block supports EN, can show or hide it, and adds variables automatically;
                // EN starts shown when the POU's EnEno is set. A library-flagged POU gets an empty
                // comment instead of its own.
                CfcBlockInfo blockInfo = new CfcBlockInfo()
                {
                    BlockName = pou.Name,
                    IsCreateShownEn = pou.EnEno,
                    IsSupportEn = true,
                    CanEnSetVisible = true,
                    IsAutoAddVars = true,
                    Comment = pou.IsDeltaLib ? "" : pou.Comment,
                    VarExpDefaultFormat = VariableExpressionDefaultFormat.Symbol
                };
                if (pou.CodeLanguage != ProgrammingLanguage.CFC)
                {
                    // A function block not written in CFC gets the fixed instance name "???".
                    blockInfo.InstanceName = "???";
                }
                // Pins come from the POU's variable worksheet in declaration order. VAR_INPUT maps
                // to input, VAR_IN_OUT to in-out and VAR_OUTPUT to output; any other scope, such
                // as VAR or VAR_TEMP, is skipped by the continue below.
                foreach (Variable var in pou.GetVarWorkSheet().VariableWorkSheet)
                {
                    CfcPinInfo pinInfo = new CfcPinInfo();
                    pinInfo.Expression = VariableExpressionDefaultStr.GetExpression(blockInfo.VarExpDefaultFormat);
                    if (var.VariableClass.Equals(VarScope.VAR_INPUT))
                    {
                        pinInfo.PinAttr = CfcPinInfo.PinAttribute.Input;
                    }
                    else if (var.VariableClass.Equals(VarScope.VAR_IN_OUT))
                    {
                        pinInfo.PinAttr = CfcPinInfo.PinAttribute.Inout;
                        // An in-out pin whose type text is one of these four pointer names gets a
                        // number-format default expression instead of a symbol.
                        if (var.DataType.ToString().Equals("POINTER") || var.DataType.ToString().Equals("C_POINTER") ||
                            var.DataType.ToString().Equals("T_POINTER") || var.DataType.ToString().Equals("HC_POINTER"))
                        {
                            pinInfo.Expression = VariableExpressionDefaultStr.GetExpression(VariableExpressionDefaultFormat.Number);
                        }
                    }
                    else if (var.VariableClass.Equals(VarScope.VAR_OUTPUT))
                    {
                        pinInfo.PinAttr = CfcPinInfo.PinAttribute.Output;
                    }
                    else
                    {
                        continue;
                    }
                    pinInfo.FormalParameter = var.Name;
                    pinInfo.Comment = var.Comment;
                    // The pin accepts exactly the variable's declared type.
                    pinInfo.AddPinTypes(new List<BaseType>() { var.DataType });
                    blockInfo.AddPinInfo(pinInfo);
                }
                return blockInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns objectName plus "_n", with the smallest n from 1 whose result
        /// CheckIsObjectNameDuplicated does not report. Example: with "Timer_1" and "Timer_2"
        /// taken, "Timer" gives "Timer_3". The bare name is never returned, even when it is free.
        /// </summary>
        public string GetVaildNameWithoutDuplicate(string objectName)
        {
            int index = 1;
            while (this.CheckIsObjectNameDuplicated(objectName + "_" + index))
            {
                index++;
            }
            var strName = objectName + "_" + index;
            // If the suffixed name is over the identifier length limit, one character is cut from
            // the base and the whole search recurses. The number is then found afresh for the
            // shorter base, so the result may end in a different number. The loop stops as soon as
            // a recursive result fits.
            while (!Utility.StringPattern.IdentifierPattern.IsLengthUnderLimit(strName))
            {
                objectName = objectName.Remove(objectName.Length - 1);
                strName = GetVaildNameWithoutDuplicate(objectName);
            }
            return strName;
        }

        /// <summary>
        /// True when type names an FB POU or a DUT, either in this project or in a library.
        /// Example: with NameSpace "App", "App.Motor" is checked locally as "Motor", while
        /// "Lib.Motor" is checked in the library whose namespace is "Lib". Only the first two
        /// dot-separated parts are used; null or empty gives false.
        /// </summary>
        public bool IsDerivedTypeValid(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return false;
            }
            string NameSpace = string.Empty;
            string pouName = string.Empty;
            if (type.Contains("."))
            {
                string[] types = type.Split('.');
                NameSpace = types[0];
                pouName = types[1];
                // The own-namespace test is case-sensitive. A match clears the prefix, so the
                // local search below runs on the bare name.
                if (this.NameSpace == NameSpace)
                {
                    NameSpace = string.Empty;
                    type = pouName;
                }
            }

            if (string.IsNullOrEmpty(NameSpace))
            {
                // Local names are compared ignoring case, first against FB POUs and then against
                // DUTs.
                foreach (POU pou in this.pouManager.GetFbPouList())
                {
                    if (pou.Name.EqualsIgnoreCase(type))
                    {
                        return true;
                    }
                }

                foreach (DataType dataType in this.dutManager.DataTypeList)
                {
                    if (dataType.Name.EqualsIgnoreCase(type))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // The first library whose namespace matches ignoring case is searched, and only
                // its FB POUs and DUTs count, again ignoring case.
                if (this.libraryManager != null && this.libraryManager.ProgrammingLibraryList.Count() > 0)
                {
                    ProgrammingLibrary programmingLibrary = this.libraryManager.ProgrammingLibraryList.FirstOrDefault(
                        projectLib => projectLib.NameSpace.EqualsIgnoreCase(NameSpace));
                    if (programmingLibrary != null)
                    {
                        IEnumerable<string> libPOUNames = programmingLibrary.Project.PouManager.GetFbPouList().Select(x => x.Name);
                        IEnumerable<string> libDutNames = programmingLibrary.Project.DutManager.DataTypeList.Select(x => x.Name);
                        if (libPOUNames.Contains(pouName, StringComparer.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                        if (libDutNames.Contains(pouName, StringComparer.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A name is taken when it names a global variable worksheet, any POU or a DUT of this
        /// project; libraries are not consulted. An empty name, or a missing global-variable or POU
        /// manager, reports not taken.
        /// </summary>
        public bool CheckIsObjectNameDuplicated(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (this.globalVarManager == null || this.pouManager == null)
            {
                return false;
            }

            if (this.globalVarManager.IsVarWorkSheetExist(name))
            {
                return true;
            }

            if (this.pouManager.IsPouExist(name))
            {
                return true;
            }

            if (this.dutManager.IsDutExist(name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether address, sized by selfVariable's type, overlaps the address of another
        /// variable in a global worksheet or in a program POU's worksheet; FB and function POU
        /// worksheets are not scanned. Without selfVariable nothing can be sized, so the answer is
        /// false, as it is for an empty address.
        /// </summary>
        public bool CheckIsAddressUsedByAnyWorksheet(string address, Variable selfVariable = null)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            if (selfVariable == null || this.globalVarManager == null)
            {
                return false;
            }

            foreach (var item in this.globalVarManager.GlobalVarWorkSheetList)
            {
                if (this.IsVarAddrDupInWorkSheet(item, address, selfVariable))
                {
                    return true;
                }
            }

            foreach (POU pou in this.pouManager.GetProgramPouList())
            {
                if (this.IsVarAddrDupInWorkSheet(pou.GetVarWorkSheet(), address, selfVariable))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares address against each other variable of varWorkSheet that holds a valid
        /// user-entered tag address, skipping selfVariable by reference, and returns at the first
        /// overlap. selfVariable must be non-null because its type supplies the size of the checked
        /// range.
        /// </summary>
        public bool IsVarAddrDupInWorkSheet(VarWorkSheet varWorkSheet, string address, Variable selfVariable = null)
        {
            if (this.TagTypeSizer == null)
            {
                return false;
            }
            if (this.TagTypeSizer.ProgrammingProject == null)
            {
                // The sizer receives its project back-reference lazily, the first time it is used
                // here.
                this.TagTypeSizer.ProgrammingProject = this;
            }
            // If the checked address is not a valid user-entered tag address, it cannot overlap
            // anything, so the result is false.
            if (!this.AddressManager.IsValidUserKeyinVarAddressInTag(address, false))
            {
                return false;
            }
            foreach (var variable in varWorkSheet.VariableWorkSheet)
            {
                if (variable == selfVariable || !this.AddressManager.IsValidUserKeyinVarAddressInTag(variable.Address, false))
                {
                    continue;
                }
                int selfVarSize = this.TagTypeSizer.GetTypeSizeInWords(selfVariable.DataType);
                // selfArrayCount holds the size of the variable being compared against, not of
                // selfVariable. Both sizes are in words from TagTypeSizer.
                int selfArrayCount = this.TagTypeSizer.GetTypeSizeInWords(variable.DataType);
                // For BOOL arrays the element count replaces the word size, on either side of the
                // comparison.
                if (this.TagTypeSizer.IsBoolType(selfVariable.DataType) && selfVariable.DataType is ArrayType)
                {
                    selfVarSize = (selfVariable.DataType as ArrayType).GetArrayCount();
                }
                if (this.TagTypeSizer.IsBoolType(variable.DataType) && variable.DataType is ArrayType)
                {
                    selfArrayCount = (variable.DataType as ArrayType).GetArrayCount();
                }
                if (this.CheckDupAddrWithTypeSize(address, selfVarSize, variable.Address, selfArrayCount))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether two ranges, each given as a start address and a size, overlap. Both
        /// addresses must parse and name the same device location. Both must either have or lack a
        /// decimal (bit) part; a mixed pair never overlaps.
        /// </summary>
        private bool CheckDupAddrWithTypeSize(string address1, int varsize1, string address2, int varsize2)
        {
            Address.Addressing addressing1;
            if (!this.AddressManager.ValidateAddressFormatInTag(address1, out addressing1))
            {
                return false;
            }
            Address.Addressing addressing2;
            if (!this.AddressManager.ValidateAddressFormatInTag(address2, out addressing2))
            {
                return false;
            }
            string location1 = addressing1.Location;
            string location2 = addressing2.Location;
            // Only the first character is dropped, so "DX5" and "X5" compare as the same location
            // "X5".
            if (location1.StartsWith("DX") || location1.StartsWith("DY"))
            {
                location1 = location1.Substring(1, location1.Length - 1);
            }
            if (location2.StartsWith("DX") || location2.StartsWith("DY"))
            {
                location2 = location2.Substring(1, location2.Length - 1);
            }
            if (location1 != location2)
            {
                return false;
            }
            bool isDecimalEmpty1 = addressing1.DecimalPlaceValue == "";
            bool isDecimalEmpty2 = addressing2.DecimalPlaceValue == "";
            if (isDecimalEmpty1 ^ isDecimalEmpty2)
            {
                return false;
            }
            // Word addresses: the numeric part is parsed as decimal, or reparsed as octal for
            // devices displayed in octal (e.g. "17" becomes 15). A non-numeric part gives false.
            if (isDecimalEmpty1)
            {
                int len1;
                if (!int.TryParse(addressing1.Length, out len1))
                {
                    return false;
                }
                int len2;
                if (!int.TryParse(addressing2.Length, out len2))
                {
                    return false;
                }
                Address.AddressInfo info;
                if (this.AddressManager.TryGetAddressInfoInTag(address1, out info) && info.IsDeviceDisplayOct)
                {
                    len1 = Convert.ToInt32(addressing1.Length, 8);
                }
                if (this.AddressManager.TryGetAddressInfoInTag(address2, out info) && info.IsDeviceDisplayOct)
                {
                    len2 = Convert.ToInt32(addressing2.Length, 8);
                }
                // Despite their names, start1 and start2 are the exclusive ends of the two ranges.
                int start1 = len1 + varsize1;
                int start2 = len2 + varsize2;
                // Half-open ranges [start, start + size) overlap when each starts before the other
                // ends. Example: 100 with size 2 and 101 with size 1 give 100 < 102 and 101 < 102,
                // so they overlap. 102 with size 1 fails 102 < 102, so it does not.
                return len1 < start2 && len2 < start1;
            }
            else
            {
                // Bit addresses "word.bit" use 16 bits per word. The size is added to the bit
                // part, every 16 carries into the word part, and each position is rendered as a
                // float "word.bb" with two-digit bits so that plain float comparison orders them.
                // Example: 10.15 with size 2 gives bit 17, so word 11, bit 1, end 11.01. 11.00
                // with size 1 also ends at 11.01, and since 10.15 < 11.01 and 11.00 < 11.01 the
                // two overlap.
                int firstDec1 = 0;
                int second1 = 0;
                int third1 = 0;
                float start1 = 0f;
                float start2 = 0f;
                second1 = Convert.ToInt32(addressing1.HierarchicalNumber[1]) + varsize1;
                firstDec1 = Convert.ToInt32(addressing1.HierarchicalNumber[0]) + Convert.ToInt32(second1 / 16);
                third1 = (second1 % 16);
                // InvariantCulture keeps "." as the decimal separator whatever the machine's
                // locale.
                start1 = float.Parse(firstDec1.ToString() + "." + third1.ToString("D2"), CultureInfo.InvariantCulture);

                second1 = Convert.ToInt32(addressing2.HierarchicalNumber[1]) + varsize2;
                firstDec1 = Convert.ToInt32(addressing2.HierarchicalNumber[0]) + Convert.ToInt32(second1 / 16);
                third1 = (second1 % 16);
                start2 = float.Parse(firstDec1.ToString() + "." + third1.ToString("D2"), CultureInfo.InvariantCulture);

                // The start positions use the same "word.bb" form, without any carry.
                float start1No16 = float.Parse(addressing1.HierarchicalNumber[0].ToString() + "." + addressing1.HierarchicalNumber[1].ToString("D2"), CultureInfo.InvariantCulture);
                float end1No16 = start1;
                float start2No16 = float.Parse(addressing2.HierarchicalNumber[0].ToString() + "." + addressing2.HierarchicalNumber[1].ToString("D2"), CultureInfo.InvariantCulture);
                float end2No16 = start2;
                return start1No16 < end2No16 && start2No16 < end1No16;
            }
        }

        /// <summary>
        /// A dotted name must have exactly two parts and is looked up only in the first library
        /// whose namespace matches ignoring case; the project's own NameSpace gets no special
        /// treatment here. An undotted name goes to this project's DUT manager.
        /// </summary>
        public bool IsDutExist(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (name.Contains('.'))
            {
                string[] type = name.Split('.');
                if (type.Length == 2)
                {
                    ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                    x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                    if (programmingLibrary != null)
                    {
                        return programmingLibrary.Project.dutManager.IsDutExist(type[1]);
                    }
                }
                return false;
            }
            else
            {
                return this.dutManager.IsDutExist(name);
            }
        }

        /// <summary>
        /// Same routing as IsDutExist, using the library's TryGetPouByName, so a POU of any kind
        /// counts.
        /// </summary>
        public bool IsPouExist(string name)
        {
            POU pou;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (name.Contains('.'))
            {
                string[] type = name.Split('.');
                if (type.Length == 2)
                {
                    ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                    x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                    if (programmingLibrary != null)
                    {
                        if (programmingLibrary.Project.PouManager.TryGetPouByName(type[1], out pou))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                if (this.pouManager.TryGetPouByName(name, out pou))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// On failure dataType stays null. Routing is as in IsDutExist: a two-part name goes to a
        /// library, any other dotted name fails, and an undotted one goes to the local DUT manager.
        /// </summary>
        public bool TryGetDut(string typeName, out DataType dataType)
        {
            dataType = null;
            if (string.IsNullOrEmpty(typeName))
            {
                return false;
            }
            if (typeName?.Contains('.') == true)
            {
                string[] type = typeName.Split('.');
                if (type.Length == 2)
                {
                    ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                    x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                    if (programmingLibrary != null)
                    {
                        return programmingLibrary.Project.DutManager.TryGetDut(type[1], out dataType);
                    }
                }
                return false;
            }
            else
            {
                return this.DutManager.TryGetDut(typeName, out dataType);
            }
        }

        /// <summary>
        /// Search order: the given local worksheet, then the program POU whose name equals the
        /// worksheet's name, then the global variables. The global search also runs when
        /// localVarWorkSheet is null, and a local variable hides a global one with the same name.
        /// </summary>
        public bool TryGetVarInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable)
        {
            POU pou;

            if (localVarWorkSheet != null)
            {
                if (localVarWorkSheet.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }
                else if (this.pouManager.TryGetProgramPouByName(localVarWorkSheet.Name, out pou) && pou.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }
            }
            if (this.globalVarManager.TryGetVariableByName(varName, out variable))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same local search as TryGetVarInLocalAndGlobal without the global fallback; variable is
        /// reset to null on failure.
        /// </summary>
        public bool TryGetVarInLocalVarWorkSheet(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable)
        {
            POU pou;

            if (localVarWorkSheet != null)
            {
                if (localVarWorkSheet.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }
                else if (this.pouManager.TryGetProgramPouByName(localVarWorkSheet.Name, out pou) && pou.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }
            }
            variable = null;
            return false;

        }

        /// <summary>
        /// Searches only the global variable manager.
        /// </summary>
        public bool TryGetVarInGlobalVarWorkSheet(string varName, out Variable variable)
        {
            if (this.globalVarManager.TryGetVariableByName(varName, out variable))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// source picks exactly one place to search. If it names a global worksheet, the global
        /// variables are searched; otherwise an FB instance with that path, when an instance
        /// manager exists; otherwise a POU with that name. A branch that matches source but lacks
        /// the variable does not fall through to the next one.
        /// </summary>
        public bool TryGetVarWithSource(string source, string varName, out Variable variable)
        {
            POU pou;
            FbInstance fbInstance;
            if (this.globalVarManager.IsVarWorkSheetExist(source))
            {
                if (this.globalVarManager.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }
            }
            else if (this.fbInstanceManager != null && this.fbInstanceManager.TryGetFbInstanceByPath(source, out fbInstance))
            {
                if (fbInstance.LocalVarWorkSheet.TryGetVariableByName(varName, out variable))
                {
                    return true;
                }
            }
            else if (this.pouManager.TryGetPouByName(source, out pou) && pou.TryGetVariableByName(varName, out variable))
            {
                return true;
            }
            variable = null;
            return false;
        }

        /// <summary>
        /// Searches through VarSearchFunction, which searches FB variables only when
        /// canShowDerivedTypeVariable is set. A found variable is accepted when its type is an
        /// array, is not derived, or is an enum defined in the local DUT manager. Other derived
        /// types, such as structs or FB instances, are accepted only with the flag set. When such a
        /// variable is rejected, the out parameter still holds it even though the result is false.
        /// </summary>
        public bool TryGetVarByName(string varName, out Variable variable, bool canShowDerivedTypeVariable = false)
        {
            Function.VarSearchFunction searchFunction = new Function.VarSearchFunction(this);
            searchFunction.CanSearchFbVariable = canShowDerivedTypeVariable;

            if (searchFunction.TryGetVarByName(varName, out variable))
            {
                if (variable?.DataType is ArrayType)
                {
                    return true;
                }
                else if (variable?.DataType is DerivedType)
                {
                    var datatypeName = (variable.DataType as DerivedType).Name;
                    if (this.dutManager?.IsEnumDefined(datatypeName) == true)
                    {
                        return true;
                    }
                    else if (canShowDerivedTypeVariable)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                variable = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the last bracketed index list in varName against arrayVariable's dimensions.
        /// Example: "arr[3,5]" against dimensions [0..9, 0..4] fails because 5 is above 4. Missing
        /// brackets or a non-array type give false.
        /// </summary>
        protected bool CheckArrayIndex(string varName, Variable arrayVariable)
        {
            bool variableRangeCheck = true;
            if (arrayVariable.DataType is ArrayType)
            {
                ArrayType arrayType = arrayVariable.DataType as ArrayType;
                int startIndex = varName.LastIndexOf('[');
                int endIndex = varName.LastIndexOf(']');
                if (startIndex == -1 || endIndex == -1)
                {
                    return false;
                }
                // Indices are split on commas; the text is not trimmed before parsing.
                var indexStrs = varName.Substring(startIndex + 1, endIndex - startIndex - 1).Split(',');
                int index = 0;
                for (int i = 0; i < indexStrs.Count(); i++)
                {
                    // More indices than dimensions fails; fewer indices pass.
                    if (i >= arrayType.DimensionList.Count())
                    {
                        variableRangeCheck = false;
                        break;
                    }
                    // An index that does not parse as an integer, such as a variable name, is not
                    // range-checked and passes.
                    if (int.TryParse(indexStrs[i], out index))
                    {
                        if (index > arrayType.DimensionList[i].Upper || index < arrayType.DimensionList[i].Lower)
                        {
                            variableRangeCheck = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                variableRangeCheck = false;
            }

            return variableRangeCheck;
        }

        /// <summary>
        /// Routing with three cases: a prefix equal to NameSpace goes to the local DUT manager with
        /// the bare name, any other prefix goes to the matching library, and an undotted name goes
        /// to the local DUT manager. The DUT manager fills enumType by ref.
        /// </summary>
        public bool GetEnumDefined(string typeName, int enumValue, ref string enumType)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return false;
            }
            if (typeName.Contains('.'))
            {
                string[] type = typeName.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.dutManager.GetEnumDefined(type[1], enumValue, ref enumType);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.dutManager.GetEnumDefined(type[1], enumValue, ref enumType);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.dutManager.GetEnumDefined(typeName, enumValue, ref enumType);
            }
        }

        /// <summary>
        /// Checks whether enumType is a member of the enum typeName, using the same three-case
        /// routing as GetEnumDefined.
        /// </summary>
        public bool IsEnumDefined(string typeName, string enumType)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return false;
            }
            if (typeName.Contains('.'))
            {
                string[] type = typeName.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.dutManager.IsEnumDefined(type[1], enumType);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.dutManager.IsEnumDefined(type[1], enumType);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.dutManager.IsEnumDefined(typeName, enumType);
            }
        }

        /// <summary>
        /// Looks up the value of member enumType in enum typeName with the same routing; enumValue
        /// is written by ref by the DUT manager.
        /// </summary>
        public bool GetEnumValue(string typeName, string enumType, ref int enumValue)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return false;
            }
            if (typeName.Contains('.'))
            {
                string[] type = typeName.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.dutManager.GetEnumValue(type[1], enumType, ref enumValue);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.dutManager.GetEnumValue(type[1], enumType, ref enumValue);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.dutManager.GetEnumValue(typeName, enumType, ref enumValue);
            }
        }

        /// <summary>
        /// Checks whether enumType names an enum type, with the same routing. A name with more than
        /// one dot gives false.
        /// </summary>
        public bool IsEnumDefined(string enumType)
        {
            if (string.IsNullOrEmpty(enumType))
            {
                return false;
            }
            if (enumType.Contains('.'))
            {
                string[] type = enumType.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.dutManager.IsEnumDefined(type[1]);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.dutManager.IsEnumDefined(type[1]);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.dutManager.IsEnumDefined(enumType);
            }
        }

        /// <summary>
        /// Splits at the last dot into type and member and passes both to GetEnumValue. Example:
        /// "Lib.Color.Red" looks up member "Red" of "Lib.Color" in library Lib, and "Color.Red"
        /// looks up "Red" of the local "Color". Input without a dot gives false with enumValue 0.
        /// </summary>
        public bool TryGetEnumValue(string input, out int enumValue)
        {
            enumValue = 0;
            if (input.Contains("."))
            {
                int index = input.LastIndexOf(".");
                string name1 = input.Substring(0, index);
                string name2 = input.Substring(index + 1);
                return GetEnumValue(name1, name2, ref enumValue);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether structType names a struct, with the usual prefix routing.
        /// </summary>
        public bool IsStructDefined(string structType)
        {
            if (string.IsNullOrEmpty(structType))
            {
                return false;
            }
            if (structType.Contains('.'))
            {
                string[] type = structType.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.dutManager.IsStructDefined(type[1]);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.dutManager.IsStructDefined(type[1]);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.dutManager.IsStructDefined(structType);
            }
        }

        /// <summary>
        /// True when a library in Libraries has the namespace, compared ignoring case. The
        /// project's own NameSpace does not count.
        /// </summary>
        public bool IsNameSpaceExist(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            if (this.libraryManager != null
                && this.libraryManager.Libraries.Where(l => l.NameSpace.EqualsIgnoreCase(input)).Count() >= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches this project's POUs first and then each library in list order; the first match
        /// wins, and pou is null on failure.
        /// </summary>
        public bool TryGetPouByGlobalId(object globalId, out POU pou)
        {
            POU looupPou;
            if (this.pouManager.TryGetPouByGlobalId(globalId, out looupPou))
            {
                pou = looupPou;
                return true;
            }

            var libraryManager = this.LibraryManager?.ProgrammingLibraryList;
            if (libraryManager != null && libraryManager.Any())
            {
                foreach (ProgrammingLibrary library in libraryManager)
                {
                    if (library.Project.pouManager.TryGetPouByGlobalId(globalId, out looupPou))
                    {
                        pou = looupPou;
                        return true;
                    }
                }
            }
            pou = null;
            return false;
        }

        /// <summary>
        /// Tries program, FB, function and then C-resource POUs, in that order, and stops at the
        /// first hit. Only the FB step goes through this class's namespace-aware lookup.
        /// </summary>
        public bool TryGetPouByName(string name, out POU pou)
        {
            if (this.pouManager.TryGetProgramPouByName(name, out pou))
            {
                return true;
            }
            else if (this.TryGetFbPouByName(name, out pou))
            {
                return true;
            }
            else if (this.pouManager.TryGetFuncPouByName(name, out pou))
            {
                return true;
            }
            else if (this.pouManager.TryGetCResourcePouByName(name, out pou))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether unionType names a union, with the usual prefix routing.
        /// </summary>
        public bool IsUnionDefined(string unionType)
        {
            if (string.IsNullOrEmpty(unionType))
            {
                return false;
            }
            if (unionType.Contains('.'))
            {
                string[] type = unionType.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.dutManager.IsUnionDefined(type[1]);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.dutManager.IsUnionDefined(type[1]);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.dutManager.IsUnionDefined(unionType);
            }
        }

        /// <summary>
        /// Builds the compiler's project element: the content header without the file header, then
        /// the types (DUTs, then POUs), then one configuration/resource holding tasks and global
        /// variables. FB instances are not included. When needCompileLibrary is set and a library
        /// manager exists, each library's DUTs and FB POUs are added under qualified names.
        /// </summary>
        public XElement GetXmlForCompiler(bool needCompileLibrary = true)
        {
            var project = new XElement(PLCopenXMLTag.Project);
            var types = new XElement(PLCopenXMLTag.Types);
            if (this.contentHeader != null)
            {
                this.contentHeader.AppendXml(project);
            }
            this.dutManager.AppendCompileXml(types);
            this.pouManager.AppendCompileXml(types);
            project.Add(types);
            var instances = new XElement(PLCopenXMLTag.Instances);
            var configurations = new XElement(PLCopenXMLTag.Configurations);
            instances.Add(configurations);
            var configuration = new XElement(PLCopenXMLTag.Configuration);
            configurations.Add(configuration);
            var resource = new XElement(PLCopenXMLTag.Resource);
            configuration.Add(resource);
            this.taskManager.AppendCompileXml(resource);
            this.globalVarManager.AppendCompileXml(resource);
            project.Add(instances);
            if (null != this.libraryManager && needCompileLibrary)
            {
                foreach (ProgrammingLibrary processLibrary in this.libraryManager.Libraries)
                {
                    // A throwaway wrapper collects a library's elements so their names can be
                    // rewritten before they join the project's sections.
                    var dataTypesSection = new XElement("temp");
                    foreach (var dataType in processLibrary.Project.DutManager.DataTypeList)
                    {
                        dataType.AppendCompileXml(dataTypesSection);
                    }
                    foreach (var pous in dataTypesSection.Elements())
                    {
                        // Example: in library "Lib", the data type "Point" becomes "Lib.Point",
                        // matching the qualified form the other lookups resolve.
                        pous.Attribute(PLCopenXMLTag.Name).Value = processLibrary.NameSpace + "." + pous.Attribute(PLCopenXMLTag.Name).Value;
                    }
                    // Expects the DataTypes element, and at 1236 the POUs element, to already
                    // exist under types after the local AppendCompileXml calls.
                    types.Element(PLCopenXMLTag.DataTypes).Add(dataTypesSection.Elements());

                    var pousSection = new XElement("temp");
                    foreach (var pou in processLibrary.Project.PouManager.GetFbPouList())
                    {
                        pou.AppendCompileXml(pousSection);
                    }
                    foreach (var pous in pousSection.Elements())
                    {
                        pous.Attribute(PLCopenXMLTag.Name).Value = processLibrary.NameSpace + "." + pous.Attribute(PLCopenXMLTag.Name).Value;
                    }
                    types.Element(PLCopenXMLTag.POUs).Add(pousSection.Elements());
                }
            }

            return project;
        }

        /// <summary>
        /// True when type is a derived type naming an FB POU. A two-part dotted name is looked up
        /// only in the matching library; any other dotted name gives false; an undotted name goes
        /// to PouManager.IsFbDerivedType.
        /// </summary>
        public bool IsFbDerivedType(BaseType type)
        {
            if (type is DerivedType)
            {
                string typeName = (type as DerivedType).Name;
                if (string.IsNullOrEmpty(typeName))
                {
                    return false;
                }
                if (typeName.Contains('.'))
                {
                    string[] typeName1 = typeName.Split('.');
                    if (typeName1.Length == 2)
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(typeName1[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            POU pou;
                            return programmingLibrary.Project.pouManager.TryGetFbPouByName(typeName1[1], out pou);
                        }
                    }
                    return false;
                }
                else if (this.pouManager.IsFbDerivedType(type))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the input and output variable names of a POU found as an FB, then as a
        /// function, then as an FB method. In-out variables are listed with the inputs. IsEnEno is
        /// always true, and both arrays stay null when nothing matches.
        /// </summary>
        public void GetLibraryFormXml(string pouName, out bool IsEnEno, out string[] InputType, out string[] OutputType)
        {
            string[] directInputVariableNames = null;
            string[] directOutputVariableNames = null;
            POU pou = null;
            // The body is empty on purpose in effect: a successful call has already set pou
            // through the out parameter.
            if (this.TryGetFbPouByName(pouName, out pou) || this.TryGetFuncPouByName(pouName, out pou))
            {
            }
            else
            {
                Method method = null;
                if (this.TryGetFbMethodByName(pouName, out method))
                {
                    pou = method;
                }
            }
            if (pou != null)
            {
                VarWorkSheet varWorkSheet = pou.PouInterface.GetVarWorkSheet();
                IEnumerable<Variable> variableInput = varWorkSheet.VariableWorkSheet.Where(x => x.VariableClass == VarScope.VAR_INPUT || x.VariableClass == VarScope.VAR_IN_OUT);
                IEnumerable<Variable> variableOutput = varWorkSheet.VariableWorkSheet.Where(x => x.VariableClass == VarScope.VAR_OUTPUT);
                directInputVariableNames = new string[variableInput.Count()];
                directOutputVariableNames = new string[variableOutput.Count()];
                int i = 0;
                foreach (Variable var in variableInput)
                {
                    directInputVariableNames[i++] = var.Name;
                }
                i = 0;
                foreach (Variable var in variableOutput)
                {
                    directOutputVariableNames[i++] = var.Name;
                }
            }
            IsEnEno = true;
            InputType = directInputVariableNames;
            OutputType = directOutputVariableNames;
        }

        /// <summary>
        /// Resolves an FB POU with the usual prefix routing: own namespace to the local manager,
        /// another prefix to the matching library, no dot to the local manager. fbPou is null on
        /// failure.
        /// </summary>
        public virtual bool TryGetFbPouByName(string name, out POU fbPou)
        {
            fbPou = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (name.Contains('.'))
            {
                string[] type = name.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.pouManager.TryGetFbPouByName(type[1], out fbPou);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.pouManager.TryGetFbPouByName(type[1], out fbPou);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.pouManager.TryGetFbPouByName(name, out fbPou);
            }
        }

        /// <summary>
        /// "Fb.Method" finds the method in an FB of this project, and "Ns.Fb.Method" finds it in an
        /// FB of the matching library. Any other form gives false, as does an FB without a
        /// MethodManager.
        /// </summary>
        public virtual bool TryGetFbMethodByName(string name, out Method method)
        {
            method = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (name.Contains('.'))
            {
                string[] type = name.Split('.');
                if (type.Length == 2)
                {
                    POU fbPou = null;
                    if (this.pouManager.TryGetFbPouByName(type[0], out fbPou) && fbPou != null)
                    {
                        if (fbPou.MethodManager?.TryGetMethodByName(type[1], out method) == true)
                        {
                            return true;
                        }
                    }
                }
                else if (type.Length == 3)
                {
                    ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                    if (programmingLibrary != null)
                    {
                        POU fbPou = null;
                        if (programmingLibrary.Project.pouManager.TryGetFbPouByName(type[1], out fbPou) && fbPou != null)
                        {
                            if (fbPou.MethodManager?.TryGetMethodByName(type[2], out method) == true)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves a function POU with the same routing as TryGetFbPouByName; fcPou is null on
        /// failure.
        /// </summary>
        public bool TryGetFuncPouByName(string name, out POU fcPou)
        {
            fcPou = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (name.Contains('.'))
            {
                string[] type = name.Split('.');
                if (type.Length == 2)
                {
                    if (this.NameSpace == type[0])
                    {
                        return this.pouManager.TryGetFuncPouByName(type[1], out fcPou);
                    }
                    else
                    {
                        ProgrammingLibrary programmingLibrary = this.LibraryManager.ProgrammingLibraryList.Where(x =>
                        x.NameSpace.EqualsIgnoreCase(type[0])).FirstOrDefault();
                        if (programmingLibrary != null)
                        {
                            return programmingLibrary.Project.pouManager.TryGetFuncPouByName(type[1], out fcPou);
                        }
                    }
                }
                return false;
            }
            else
            {
                return this.pouManager.TryGetFuncPouByName(name, out fcPou);
            }
        }

        /// <summary>
        /// Structs, unions and arrays are not monitor types. Every other type, including enums, FB
        /// types and elementary types, is.
        /// </summary>
        public virtual bool IsMonitorType(BaseType type)
        {
            if (type is DerivedType)
            {
                string typeName = (type as DerivedType).Name;
                if (this.IsStructDefined(typeName))
                {
                    return false;
                }
                else if (this.IsUnionDefined(typeName))
                {
                    return false;
                }
            }
            else if (type is ArrayType)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the saved project element: file and content headers, then types, then the library
        /// manager's output, then instances. The instances hold one configuration/resource with
        /// tasks, global variables and, when present, FB instances. Because libraries are appended
        /// to project before instances is added, they come before it in the output.
        /// </summary>
        public XElement GetXml()
        {
            var project = new XElement(PLCopenXMLTag.Project);
            if (this.fileHeader != null)
            {
                this.fileHeader.AppendXml(project);
            }
            if (this.contentHeader != null)
            {
                this.contentHeader.AppendXml(project);
            }
            var types = new XElement(PLCopenXMLTag.Types);
            this.dutManager.AppendXml(types);
            this.pouManager.AppendXml(types);
            project.Add(types);
            var instances = new XElement(PLCopenXMLTag.Instances);
            var configurations = new XElement(PLCopenXMLTag.Configurations);
            instances.Add(configurations);
            var configuration = new XElement(PLCopenXMLTag.Configuration);
            configurations.Add(configuration);
            var resource = new XElement(PLCopenXMLTag.Resource);
            configuration.Add(resource);
            if (null != this.libraryManager)
            {
                this.libraryManager.AppendXml(project);
            }
            this.taskManager.AppendXml(resource);
            this.globalVarManager.AppendXml(resource);
            if (this.fbInstanceManager != null)
            {
                this.fbInstanceManager.AppendXml(resource);
            }
            project.Add(instances);

            return project;
        }

        /// <summary>
        /// Walks every element below xdoc, depth first. When an element's name is a key of
        /// objNames, the attribute named by the matching value is removed. Returns true if any
        /// attribute was removed anywhere. Keys are matched against XName.ToString(), so a
        /// namespaced element's key must be in "{namespace}local" form.
        /// </summary>
        public bool CheckAndRemoveGlobalID(Dictionary<string, string> objNames, XElement xdoc)
        {
            bool isDeleted = false;
            var testsTrs = from el in xdoc.Elements()
                           select el;
            string key = string.Empty;
            foreach (var dataRow in testsTrs)
            {
                key = dataRow.Name.ToString();
                if (objNames.ContainsKey(dataRow.Name.ToString()))
                    if (dataRow.Attributes() != null)
                        if (dataRow.Attribute(objNames[key]) != null)
                        {
                            dataRow.Attribute(objNames[key]).Remove();
                            isDeleted = true;
                        }
                // The recursive call comes before || so it always runs; with isDeleted first,
                // short-circuiting would skip whole subtrees once a removal had been found.
                isDeleted = this.CheckAndRemoveGlobalID(objNames, dataRow) || isDeleted;
            }
            return isDeleted;
        }

        /// <summary>
        /// Applies CheckAndRemoveGlobalID only inside the direct children of xdoc named
        /// certainSection; an empty section name gives false.
        /// </summary>
        public bool CheckAndRemoveXMLAttribute(Dictionary<string, string> objNames, XElement xdoc, string certainSection)
        {
            if (string.IsNullOrEmpty(certainSection))
            {
                return false;
            }
            bool isDeleted = false;
            foreach (var element in xdoc.Elements(certainSection))
            {
                isDeleted = this.CheckAndRemoveGlobalID(objNames, element) || isDeleted;
            }
            return isDeleted;
        }

        public void AppendXml(XElement source)
        {
            // Adds the output of GetXml to source as a child element.
            source.Add(this.GetXml());
        }

        public void ParseXml(XElement source)
        {
        }

        public void RaiseProjectNeedToReCompile(object sender)
        {
            // Reports a change that needs recompiling, with the given sender, through the same
            // path as manager notifications.
            this.ProjectModifiedEventHandler(sender, new ProjectModifiedEventArgs(true));
        }

        /// <summary>
        /// Relays the event unchanged with its original sender; nothing happens when no one is
        /// subscribed.
        /// </summary>
        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            bool needToReCompile = e.IsNeedToReCompile;
            this.ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Fills the find/replace look-at info with the names of pou's local variables and local FB
        /// instances that match the search pattern. Both lists are cleared first, so they are empty
        /// when the look-at mode is None or the POU has no local worksheet.
        /// </summary>
        public void UpdateLocalVarInfos(IFindReplaceInfo info, POU pou)
        {
            info.ProgrammingLookAtInfo.LocalVariableNames.Clear();
            info.ProgrammingLookAtInfo.LocalFbInstanceNames.Clear();
            // The pattern comes from the find/replace settings and is matched against variable
            // names only.
            var searchItem = StringMatch.GetRegEx(info);
            if (info.ProgrammingLookAtMode != ProgrammingLookAtMode.None)
            {
                var declaration = (pou.PouInterface?.GetVarWorkSheet() as Programming.Project.VariableWorkSheet.LocalVarWorkSheet)?.VariableWorkSheet;
                // A local variable counts as an FB instance when IsFbDerivedType accepts its type,
                // library FBs included; such names appear in both lists when they match.
                var fbList = declaration?.Where(x => IsFbDerivedType(x.DataType));

                if (declaration?.Any() == true)
                {
                    info.ProgrammingLookAtInfo.LocalVariableNames.AddRange(
                        declaration.Where(x => searchItem.Match(x.Name).Success).Select(x => x.Name));
                }
                if (fbList?.Any() == true)
                {
                    info.ProgrammingLookAtInfo.LocalFbInstanceNames.AddRange(
                        fbList.Where(x => searchItem.Match(x.Name).Success).Select(x => x.Name));
                }
            }
        }

        #region What the text editors' completion lists offer

        /// <summary>The project's data types (DUTs).</summary>
        public ObservableCollection<DataType> DataTypeList => DutManager?.DataTypeList;

        /// <summary>The function POUs not written in SFC.</summary>
        public IEnumerable<POU> FunctionPouList => PouManager?.GetFunctionPouList().Where(x => x.CodeLanguage != Utility.Language.ProgrammingLanguage.SFC);

        /// <summary>The function POUs written in SFC.</summary>
        public IEnumerable<POU> FunctionSfcPouList => PouManager?.GetFunctionPouList().Where(x => x.CodeLanguage == Utility.Language.ProgrammingLanguage.SFC);

        /// <summary>The methods of the function block POUs.</summary>
        public IEnumerable<POU> MethodPouList => PouManager?.GetFbPouList().SelectMany(x => (IEnumerable<POU>)x.MethodManager?.MethodList ?? Enumerable.Empty<POU>());

        /// <summary>
        /// The variables of the structure or function block type of the name: the structure's
        /// members, or the function block's interface variables (with its local ones only when
        /// withLocal is set).
        /// </summary>
        public bool TryGetVarsListByName(string typeName, out IEnumerable<Variable> variables, bool withLocal = false)
        {
            // Struct DUTs are tried before FB POUs, so a struct and an FB with the same name
            // resolve to the struct.
            variables = null;
            if (TryGetDut(typeName, out DataType dataType) && dataType.BaseType is StructType structType)
            {
                variables = structType.StructBody;
            }
            else if (TryGetFbPouByName(typeName, out POU fbPou))
            {
                // Without withLocal, VAR and VAR_TEMP variables are filtered out, leaving the
                // interface variables. The filter is lazy, so it runs over the worksheet as it is
                // when the sequence is enumerated.
                variables = fbPou.PouInterface?.GetVarWorkSheet()?.VariableWorkSheet
                    ?.Where(x => withLocal || x.VariableClass != VarScope.VAR && x.VariableClass != VarScope.VAR_TEMP);
            }

            // True whenever a struct or an FB with a variable worksheet was found, even if the
            // resulting sequence is empty.
            return variables != null;
        }

        /// <summary>The function block instance of the name.</summary>
        public bool TryGetFbInstanceByName(string name, out FbInstance fbInstance)
        {
            // Returns the first instance whose name matches exactly and case-sensitively; without
            // an instance manager or list the result is false.
            fbInstance = FbInstanceManager?.FbInstanceList?.FirstOrDefault(x => x.Name == name);
            return fbInstance != null;
        }

        #endregion

        #endregion
    }
}
