/*
 * Abstract view-model state and shared actions for a structured-text editor panel. It holds the
 * command, bookmark, folding, IntelliSense and online-mode fields used by the rest of the partial
 * class, and it carries out the add-symbol and navigation actions. Navigation reads the identifier
 * at the caret and looks it up in the local worksheet, then the global worksheets, or in the
 * register-usage addresses, and raises an event or opens a view for what it finds. Adding a symbol
 * for a function block, method or data type opens a modal dialog and attaches its Confirmed and
 * Cancel handlers before showing it. On confirm, a call template built from the POU's interface
 * variables replaces the editor selection. The name lookups return null when programmingProject is
 * null.
 */
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.FindReplace;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.TextEditor.OnLine;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;

using DocumentLine = ICSharpCode.AvalonEdit.Document.DocumentLine;
using ErrorMessage = PelreLin.DranoVel.Programming.Utility.Error.ErrorMessage;
using ScrollBar = System.Windows.Controls.Primitives.ScrollBar;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM
        : DeviceDocumentPanelViewModel
        , IFindReplace
        , IDebugFunction
        , IOnlineEditFunction
    {
        #region member
        /// <summary>
        /// Snapshot of the dialog's variable, taken the first time SetDefaultAddSymbolParameters
        /// runs and before InitialDefaultValue resets it. Later calls keep the first snapshot
        /// because of the null check.
        /// </summary>
        protected Variable initVariable;
        protected AddSymbolView addSymbolView;
        protected PopupWindowView addSymbolWindow;
        protected ICommand addSymbolCommand;
        /// <summary>
        /// Set by AddSymbolExecute(object) before the dialog opens. AddSymbolViewModel_Confirmed
        /// reads it to choose the method-call template over the function-block template.
        /// </summary>
        bool addSymbolForMethod;
        /// <summary>
        /// The METHOD POU the dialog was opened for. Its owner FB gives the new variable's name and
        /// type, and this method gives the name and parameters written after "fbVar.".
        /// </summary>
        POU addSymbolTempMethod;

        protected int lineCount;
        protected bool isRecycleBookmarks;// 是否回收過來的書籤

        protected IBookMarkItem bookmarkParent;
        protected IBookMarkItem selecteditem;
        protected ICommand addBookmarkCmd;
        protected ICommand nextBookmarkCmd;
        protected ICommand previousBookmarkCmd;
        protected ICommand nextInDocBookmarkCmd;
        protected ICommand previousInDocBookmarkCmd;
        protected ICommand clearAllInDocBookmarksCmd;
        protected ICommand clearAllBookmarksCmd;
        protected ICommand showBookmarkCmd;
        
        protected int lineNumber;//註解行數
        protected AreaCommentType areaCommentType;

        protected ICommand redoCommand;
        protected ICommand undoCommand;
        protected ICommand lineCommentCmd;
        protected ICommand areaCommentCmd;
        protected ICommand mouseWheelCmd;
        protected ICommand zoomInCmd;
        protected ICommand zoomOutCmd;
        protected ICommand highlightMatchedStringsCmd;
        protected ICommand invokeHelpCmd;
        protected ICommand invokeInstructionWizardCmd;

        protected ObservableCollection<ICommandModel> offlineContextMenu;
        protected ObservableCollection<ICommandModel> onlineMonitorContextMenu;
        protected ObservableCollection<ICommandModel> onlineDebugContextMenu;
        protected ObservableCollection<ICommandModel> onlineEditContextMenu;
        protected ObservableCollection<ICommandModel> readOnlyContextMenu;

        ICommand insertAssignCmd;

        ICommand insertIfCmd;
        ICommand insertRepeatCmd;
        ICommand insertWhileCmd;
        ICommand insertForCmd;
        ICommand insertCaseCmd;
        protected ICommand _programmingEditModeCommand;
        protected ITextMarkerService textMarkerService;
                
        public bool isFoundEnd;
        #region Folding
        protected FoldingManager foldingManager;
        protected Thread foldingThread;
        protected AbstractDiaFoldingStrategy foldingStrategy;

        #endregion

        #region IntelliSense
        protected bool isCompletionWindowShow;
        protected FuntionTipWindow tipWindow;
        protected CompletionFilterOption completionFilterOption;
        protected FilterButtonVisibility filterButtonVisibility;
        protected IntelliSenseFunction intelliSenseFunction;
        protected LibraryFunction libraryFunction;
        protected IList<ICompletionData> fixedCompletionData;
        protected bool isApiColorLoaded;
        protected CompletionWindow completionWindow;
        protected Window parentWindow;
        protected ICommand showIntelliSenseCmd;

        #endregion

        protected bool isCannotDragDropMsgBoxShow;

        protected List<StToken> fbInstanceTokens;

        protected ICommand invokeFbInstanceCommand;

        public Action<ProgramLocation> InvokeFbPouViewEvent;
        public Action<FbInstance, ProgramLocation> InvokeFbInstanceViewEvent;

        protected const string programmingDir = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/";

        OnlineEditStartCommand onlineEditStartCommand;

        protected ONLINE_MODE onLineStatus;
        protected OnlineTextBoxElementGenerator onlineTextBoxGenerator;
        protected WriteRegTextBoxElementGenerator writeRegTextBoxGenerator;
        protected DeviceInfoObject deviceInfoObject;

        protected Action onlineAction;
        protected bool isUiUpdating;
        #endregion

        #region command
        protected ICommand _printPreviewCommand;
        protected ICommand _printCommand;

        #endregion

        #region Debug

        #region Properties
        /// <summary>
        /// Plain auto-properties, each returned unchanged by its matching Can...Execute method.
        /// Setting them raises no notification from this class.
        /// </summary>
        public bool AddSymbolEnabled { get; set; }
        public bool GoToVariableTableEnabled { get; set; }
        public bool GoToRegisterUsageEnabled { get; set; }
        public bool GoToDefinitionEnabled { get; set; }
        public bool CrossReferenceEnabled { get; set; }
        public bool AddVarToMonitorTableEnabled { get; set; }
        public bool AddVarToDataTracerEnabled { get; set; }
        public bool AddVarToDataLoggerEnabled { get; set; }
        public bool InvokeHelpEnabled { get; set; }
        #endregion

        #endregion
        #region Online Edit

        protected bool isViewLoaded;

        #endregion
        protected ProgrammingProject programmingProject;
        protected VarSearchFunction varSearchFunction;
        protected VarNameChecker varNameChecker;
        protected ProjectNotifyCenter projectNotifyCenter;
        protected GlobalVarManager globalVarManager;
        protected PouManager pouManager;
        protected DutManager dutManager;

        #region document editor

        //selection 起始offset
        protected int startOffset;
        //selection 結束offset
        protected int endOffset;

        protected double defaultFontSize;
        protected double fontSize;

        // Indent size
        protected int defaultIndentSize;
        protected int indentSize;



        protected string currentFileName;

        protected object pouOrDut;

        protected FindReplaceMgr searchManager;
        protected object contentId;


        protected IHighlighter documentHighlighter;
        #endregion

        #region property
        public abstract object PouOrDut { get; set; }

        public abstract string ContentName { get; }
        #endregion

        #region Layout View


        /// <summary>
        /// Created on first access and cached, so every binding shares one command.
        /// CanAddSymbolExecute decides whether it can run.
        /// </summary>
        public ICommand AddSymbolCommand
        {
            get { return addSymbolCommand ?? (addSymbolCommand = DelegateCommandFactory.Create(AddSymbolExecute, CanAddSymbolExecute)); }
        }

        /// <summary>
        /// The getter is protected while the setter is public. The view is handed in from outside
        /// and only read by this class and its subclasses.
        /// </summary>
        public virtual AddSymbolView AddSymbolView
        {
            protected get
            {
                return addSymbolView;
            }
            set
            {
                if (addSymbolView != value)
                {
                    addSymbolView = value;
                }
            }
        }

        /// <summary>
        /// Fills the dialog with defaults and the proposed name, then shows it modally for
        /// LocalVarWorkSheet. No Confirmed or Cancel handler is attached on this path, unlike
        /// AddSymbolExecute(object).
        /// </summary>
        protected virtual void AddSymbolExecute(string varName, string datatype = "")
        {
            SetDefaultAddSymbolParameters(addSymbolView, varName, datatype);

            addSymbolWindow = AddSymbolViewFactory.CreateDXWindow(addSymbolView, LocalVarWorkSheet);
            addSymbolWindow.ShowDialog();
        }

        /// <summary>
        /// InitialDefaultValue runs after the one-time snapshot, so initVariable keeps the state
        /// from before the first reset. The data type is replaced with a DerivedType only when
        /// FbType is non-empty; otherwise the reset value stays.
        /// </summary>
        protected virtual void SetDefaultAddSymbolParameters(AddSymbolView addSymbolView, string varName, string FbType = "")
        {
            AddSymbolViewModel addSymbolVM = (addSymbolView.DataContext as AddSymbolViewModel);

            if (initVariable == null)
            {
                initVariable = addSymbolVM.VariableModel.Variable.DeepCopy();
            }
            addSymbolVM.InitialDefaultValue();

            addSymbolVM.SelectedObject = addSymbolVM.GetPOU.Name;
            
            Variable var = addSymbolVM.VariableModel.Variable;
            var.Name = varName;
            if (!String.IsNullOrEmpty(FbType))
            {
                var.DataType = new DerivedType(FbType);
            }
            
        }

        protected void AddSymbolExecute()
        {
            // The text around the caret, bounded by singleVariableSplitChars, becomes the proposed
            // variable name.
            string varName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, TextEditorVM.singleVariableSplitChars);
            AddSymbolExecute(varName);
        }

        /// <summary>
        /// All three conditions must hold: the editor is writable, online edit mode is off, and the
        /// feature flag is on.
        /// </summary>
        protected bool CanAddSymbolExecute()
        {
            return !IsReadOnly && !IsOnlineEditMode && AddSymbolEnabled;
        }
        /// <summary>
        /// Looks in the local worksheet first and the global worksheets second. If the name is in
        /// neither, nothing happens.
        /// </summary>
        protected virtual void GoToVariableTableExecute()
        {
            Variable variable;
            string varName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, TextEditorVM.singleVariableSplitChars);

            if (TryGetVarInLocalWorksheet(varName, out variable))
            {
                // SFC elements do not use the embedded table, so the owning POU and name are
                // passed to listeners instead.
                if (IsSfcElement)
                {
                    GoToLocalVariableTableEvent?.Invoke(pouOrDut as POU, varName);
                }
                else if ((pouOrDut as POU)?.PouType == PouType.DataBlock)
                {
                    POU dbPou = null;
                    // The "== true" turns the null a missing project yields into "not found". The
                    // data block POU is found by the local worksheet's name, not by pouOrDut.
                    if (programmingProject?.TryGetPouByName(LocalVarWorkSheet.Name, out dbPou) == true)
                    {
                        GoToLocalVariableTableEvent?.Invoke(dbPou, varName);
                    }
                }
                else if (((VariableTableView?.DataContext as VariableTableViewModel)?.TrySetCurrentRowByVarName(varName) ?? false))
                {
                    FocusView = VariableTableView;
                }
            }
            else if (TryGetVarInGlobalWorksheet(varName, out variable))
            {
                GlobalVarWorkSheet globalWorkSheet;
                // A global variable can live in any of several worksheets. The one named by the
                // variable's VarWorkSheetName is opened.
                if (globalVarManager.TryGetVarWorkSheetByName(variable.VarWorkSheetName, out globalWorkSheet))
                {
                    GoToGlobalVariableTableEvent?.Invoke(globalWorkSheet, varName);
                }
            }
        }

        protected virtual void GoToRegisterUsageExecute()
        {
            string registerUsageAddress = string.Empty;
            // Uses sequentialVariableSplitChars rather than the single-variable set, so the
            // address key is cut at different characters than a variable name.
            string addressKey = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, TextEditorVM.sequentialVariableSplitChars);
            // The "== true" makes a null VarAddressManager count as a failed lookup. The view
            // opens only when a usage address comes back.
            if (VarAddressManager?.TryGetRegisterUsageAddress(string.Empty, addressKey, out registerUsageAddress)==true)
            {
                AddressManager.OpenRegisterUsageView(registerUsageAddress);
            }
        }

        protected bool CanGoToVariableTableExecute()
        {
            return GoToVariableTableEnabled;
        }

        protected bool CanGoToRegisterUsageExecute()
        {
            return GoToRegisterUsageEnabled;
        }

        public event Action<GlobalVarWorkSheet, String> GoToGlobalVariableTableEvent;
        public event Action<POU, String> GoToLocalVariableTableEvent;
        protected virtual void GoToDefinitionExecute()
        {
        }

        protected virtual bool CanGoToDefinitionExecute()
        {
            return GoToDefinitionEnabled;
        }

        protected virtual void CrossReferenceExecute()
        {
        }

        protected virtual bool CanCrossReferenceExecute()
        {
            return CrossReferenceEnabled;
        }

        /// <summary>
        /// C# lets only the declaring class invoke an event, so subclasses raise
        /// GoToGlobalVariableTableEvent through this method.
        /// </summary>
        protected void OnRaiseGoToGlobalVariableTableEvent(GlobalVarWorkSheet globalVarWorkSheet, String varName)
        {
            GoToGlobalVariableTableEvent?.Invoke(globalVarWorkSheet, varName);
        }

        #endregion

        #region DataTracer/Monitor

        protected virtual void AddVarToMonitorTableExecute()
        {

        }

        protected virtual bool CanAddVarToMonitorTableExecute()
        {
            return AddVarToMonitorTableEnabled;
        }

        protected virtual void AddVarToDataTracerExecute()
        {

        }

        protected virtual bool CanAddVarToDataTracerExecute()
        {
            return AddVarToDataTracerEnabled;
        }

        protected virtual void AddVarToDataLoggerExecute()
        {

        }

        protected virtual bool CanAddVarToDataLoggerExecute()
        {
            return AddVarToDataLoggerEnabled;
        }
        #endregion

        #region Add symbol
        /// <summary>
        /// Any argument that is neither a POU nor a DataType is ignored. For a METHOD, the dialog
        /// is filled from the owning FB, and the method is kept for the confirm handler.
        /// </summary>
        public void AddSymbolExecute(object FbOrDut)
        {
            // Only the POU branch uses this device check. Data types get their namespace prefix
            // whether or not the device supports namespaces.
            bool supportNameSpace = DeviceOption.IsSupportNameSpace(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries);

            if (FbOrDut is POU || FbOrDut is DataType)
            {
                addSymbolForMethod = false;
                string type = "";
                // Stays as this placeholder for data types. Only FB POUs get a generated name.
                string varName = "?????";

                if (FbOrDut is POU)
                {
                    POU fbPou = FbOrDut as POU;

                    if(fbPou.PouType == PouType.METHOD)
                    {
                        addSymbolForMethod = true;
                        addSymbolTempMethod = fbPou;
                        fbPou = fbPou.MethodOwner;
                    }
                    
                    // Asks the FB for a free sub-object name based on "FB", so the proposal does
                    // not clash with an existing one.
                    varName = fbPou.GetVaildSubObjNameWithoutDuplicate("FB");

                    // With NameSpace "Lib" and Name "Motor" this gives "Lib.Motor" when the device
                    // supports namespaces, and "Motor" when it does not or when NameSpace is
                    // blank.
                    type = supportNameSpace &&  
                        !string.IsNullOrWhiteSpace(fbPou.NameSpace) ? fbPou.NameSpace + "." + fbPou.Name : fbPou.Name;
                }
                else if (FbOrDut is DataType)
                {
                    DataType dataType = FbOrDut as DataType;
                    type = string.IsNullOrWhiteSpace(dataType.NameSpace) ? dataType.Name : dataType.NameSpace + "." + dataType.Name;
                }

                addSymbolWindow = AddSymbolViewFactory.CreateDXWindow(addSymbolView, LocalVarWorkSheet);
                // The view model is reached through the new window's content, the same path the
                // attach and detach helpers use.
                AddSymbolViewModel vm = ((addSymbolWindow.CustomContent as AddSymbolView).DataContext as AddSymbolViewModel);
                vm.InitialDefaultValue();
                vm.VariableModel.Name = varName;
                vm.VariableModel.Type = type;

                // Handlers go on before ShowDialog, because the modal call returns only after the
                // dialog has closed.
                AddSymbolView_AttachEvent();
                addSymbolWindow.ShowDialog();
            }
        }

        void AddSymbolViewModel_Confirmed(object sender, ItemChangedEventArgs e)
        {
            // Detaching first means each dialog opening produces at most one insertion, even if
            // the view model is reused.
            AddSymbolView_DetachEvent();
            // The confirmed item may not be a Variable. The print methods then receive null and
            // insert nothing.
            Variable fbVar = e.Item as Variable;

            // addSymbolForMethod is set by AddSymbolExecute(object) and is not cleared here. It is
            // reset each time AddSymbolExecute(object) opens the dialog.
            if (addSymbolForMethod)
            {
                PrintMethodLayoutToTextEditorView(addSymbolTempMethod, fbVar);
            }
            else
            {
                PrintFbLayoutToTextEditorView(fbVar);
            }
        }

        /// <summary>
        /// Inserts the variable name followed by an argument list for its FB type. Inputs A and B
        /// with output Q on instance Fb1 give "Fb1(A := ? , B := ? , Q =&gt; ?);". If the type has
        /// no POU or no interface, only the name is written.
        /// </summary>
        public void PrintFbLayoutToTextEditorView(Variable fbVar)
        {
            if (fbVar != null)
            {
                // The type is null unless the variable's DataType is a DerivedType, so the FB
                // lookup below goes by that name.
                var type = (fbVar?.DataType as DerivedType)?.Name;

                ICSharpCode.AvalonEdit.TextEditor editor = TextEditorView;
                IEnumerable<Variable> vars;
                StringBuilder sb = new StringBuilder(fbVar.Name);

                POU fbPou = GetFbPouByName(type);
                if (TryGetFbVariables(fbPou, out vars))
                {
                    sb.Append(GetFbPouStringTemplate(vars));
                }

                // Replace over the selection overwrites any selected text. With no selection, the
                // text is inserted at the caret.
                editor.Document.Replace(editor.SelectionStart, editor.SelectionLength, sb.ToString());
            }
        }

        /// <summary>
        /// Writes the function name, with its namespace when one is set, followed by the same style
        /// of argument list, in place of the selection.
        /// </summary>
        public void PrintFcLayoutToTextEditorView(POU fcPou)
        {
            if (fcPou != null)
            {
                ICSharpCode.AvalonEdit.TextEditor editor = TextEditorView;
                IEnumerable<Variable> vars;
                StringBuilder sb = new StringBuilder(string.IsNullOrWhiteSpace(fcPou.NameSpace) ? fcPou.Name : fcPou.NameSpace + "." + fcPou.Name);

                if (TryGetFbVariables(fcPou, out vars))
                {
                    sb.Append(GetFcPouStringTemplate(vars));
                }

                editor.Document.Replace(editor.SelectionStart, editor.SelectionLength, sb.ToString());
            }
        }

        /// <summary>
        /// Writes "instance.method" followed by the method's argument list. Instance Fb1 and method
        /// Start give "Fb1.Start(...);". Nothing is written unless both the method and the variable
        /// are given.
        /// </summary>
        public void PrintMethodLayoutToTextEditorView(POU method, Variable fbVar)
        {
            if (method != null && fbVar!=null)
            {
                ICSharpCode.AvalonEdit.TextEditor editor = TextEditorView;
                
                IEnumerable<Variable> vars;
                StringBuilder sb = new StringBuilder(fbVar.Name + "." + method.Name);

                if (TryGetVariablesInPou(method, out vars))
                {
                    sb.Append(GetFcPouStringTemplate(vars));
                }

                editor.Document.Replace(editor.SelectionStart, editor.SelectionLength, sb.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the POU has an interface and its worksheet list is non-null. The
        /// list itself may be empty.
        /// </summary>
        protected bool TryGetVariablesInPou(POU fbPou, out IEnumerable<Variable> variables)
        {
            variables = null;

            if (fbPou != null)
            {
                variables = fbPou.PouInterface?.GetVarWorkSheet().VariableWorkSheet;

                return variables != null;
            }

            return false;
        }

        /// <summary>
        /// Same lookup as TryGetVariablesInPou. The out value is every variable on the interface
        /// worksheet, filtered later by ReOrderFbVariables.
        /// </summary>
        protected bool TryGetFbVariables(POU fbPou, out IEnumerable<Variable> variables)
        {
            variables = null;

            if (fbPou != null)
            {
                variables = fbPou.PouInterface?.GetVarWorkSheet().VariableWorkSheet;

                return variables != null;
            }

            return false;
        }        

        /// <summary>
        /// Lists inputs before outputs. Outputs use "=&gt;", and everything else uses ":=", each
        /// with "?" as the value to fill in. More than four entries switch to one entry per line,
        /// each starting with a newline and a tab. Five entries A to E give "(\n\tA := ? , \n\tB :=
        /// ? ... , \n\tE := ?);", with the closing ");" on the last entry's line.
        /// </summary>
        protected string GetFbPouStringTemplate(IEnumerable<Variable> variables)
        {
            IEnumerable<Variable> newVariables = ReOrderFbVariables(variables);

            bool isMutiLineOption = newVariables != null && newVariables.Count() > 4 ? true : false;

            StringBuilder sb = new StringBuilder();
            sb.Append("(");

            foreach (Variable v in newVariables)
            {
                // An entry is told apart from the first by Equals, so the separator goes before
                // every entry but the first.
                if (!v.Equals(newVariables.First()))
                {
                    sb.Append(" , ");
                    if(isMutiLineOption)
                    {
                        sb.Append("\n\t");
                    }
                }

                if (v.Equals(newVariables.First()) & isMutiLineOption)
                {
                    sb.Append("\n\t");
                }

                sb.Append(v.Name);

                if (v.VariableClass == VarScope.VAR_OUTPUT)
                {
                    sb.Append(" => ");
                }
                else
                {
                    sb.Append(" := ");
                }
                sb.Append("?");
            }
            sb.Append(");");

            return sb.ToString();
        }

        /// <summary>
        /// Builds exactly the same text as the one-list GetFbPouStringTemplate for the same input.
        /// Both treat function and method calls alike.
        /// </summary>
        protected string GetFcPouStringTemplate(IEnumerable<Variable> variables)
        {
            IEnumerable<Variable> newVariables = ReOrderFbVariables(variables);

            bool isMutiLineOption = newVariables != null && newVariables.Count() > 4 ? true : false;

            StringBuilder sb = new StringBuilder();
            sb.Append("(");

            foreach (Variable v in newVariables)
            {
                if (!v.Equals(newVariables.First()))
                {
                    sb.Append(" , ");
                    if (isMutiLineOption)
                    {
                        sb.Append("\n\t");
                    }
                }

                if (v.Equals(newVariables.First()) & isMutiLineOption)
                {
                    sb.Append("\n\t");
                }

                sb.Append(v.Name);

                if (v.VariableClass == VarScope.VAR_OUTPUT)
                {
                    sb.Append(" => ");
                }
                else
                {
                    sb.Append(" := ");
                }
                sb.Append("?");
            }
            sb.Append(");");
            return sb.ToString();
        }

        /// <summary>
        /// Keeps only what TextEditorUtility reports as inputs, then as outputs, in that order.
        /// Anything in neither list is left out of the template.
        /// </summary>
        protected IEnumerable<Variable> ReOrderFbVariables(IEnumerable<Variable> variables)
        {
            List<Variable> newVariables = new List<Variable>();

            newVariables.AddRange(TextEditorUtility.GetInputVariables(variables));           
            newVariables.AddRange(TextEditorUtility.GetOutputVariables(variables));

            return newVariables;
        }

        /// <summary>
        /// Returns true whenever fbPou is non-null, even if it has no interface. In that case all
        /// three lists stay null, so callers must check them before use.
        /// </summary>
        protected bool TryGetFbInputAndOutputVariables(POU fbPou, out IEnumerable<Variable> inputVars, out IEnumerable<Variable> outputVars, out IEnumerable<Variable> inoutVars)
        {
            IEnumerable<Variable> variables;
            inoutVars = null;

            variables = inputVars = outputVars = null;

            if (fbPou != null)
            {
                VarWorkSheet varWorkSheet = fbPou.PouInterface?.GetVarWorkSheet();
                inputVars = varWorkSheet?.GetInputVariables();
                outputVars = varWorkSheet?.GetOutputVariables();
                inoutVars = varWorkSheet?.GetInOutVariables();
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes inputs, then in-outs, then outputs, joined with " , ". In-outs use ":=" and
        /// outputs use "=&gt;". The separator between groups is added only when entries stand on
        /// both sides of it.
        /// </summary>
        protected string GetFbPouStringTemplate(IEnumerable<Variable> inputVars, IEnumerable<Variable> outputVars, IEnumerable<Variable> inoutVars)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(");

            // The lists must not be null, since foreach and Any fail on null. An empty list just
            // adds no entries.
            foreach (Variable v in inputVars)
            {
                sb.Append(v.Name);
                sb.Append(" := ");
                sb.Append("?");

                // Comparing with Last() leaves out the separator after each group's final entry.
                // The group separators below then join the groups.
                if (!v.Equals(inputVars.Last()))
                {
                    sb.Append(" , ");
                }
            }

            // Inputs A, in-out X and output Q trace to "(A := ? , X := ? , Q => ?);". With no
            // inputs the text starts directly at X.
            if (inputVars.Any() && inoutVars.Any())
            {
                sb.Append(" , ");
            }

            foreach (Variable v in inoutVars)
            {
                sb.Append(v.Name);
                sb.Append(" := ");
                sb.Append("?");

                if (!v.Equals(inoutVars.Last()))
                {
                    sb.Append(" , ");
                }
            }

            if ((inputVars.Any() || inoutVars.Any()) && outputVars.Any())
            {
                sb.Append(" , ");
            }

            foreach (Variable v in outputVars)
            {
                sb.Append(v.Name);
                sb.Append(" => ");
                sb.Append("?");

                if (!v.Equals(outputVars.Last()))
                {
                    sb.Append(" , ");
                }
            }

            sb.Append(");");

            return sb.ToString();
        }

        /// <summary>
        /// Cancel only unhooks the handlers. No text is written.
        /// </summary>
        private void AddSymbolViewModel_Cancel(object sender, EventArgs e)
        {
            AddSymbolView_DetachEvent();
        }

        /// <summary>
        /// Attach and detach both reach the view model through the current addSymbolWindow. That
        /// field must still refer to the same window when detach runs, or the handlers stay
        /// attached to the first view model.
        /// </summary>
        private void AddSymbolView_AttachEvent()
        {
            AddSymbolViewModel vm = ((addSymbolWindow.CustomContent as AddSymbolView).DataContext as AddSymbolViewModel);
            vm.Confirmed += AddSymbolViewModel_Confirmed;
            vm.Cancel += AddSymbolViewModel_Cancel;
        }

        private void AddSymbolView_DetachEvent()
        {
            AddSymbolViewModel vm = ((addSymbolWindow.CustomContent as AddSymbolView).DataContext as AddSymbolViewModel);

            vm.Confirmed -= AddSymbolViewModel_Confirmed;
            vm.Cancel -= AddSymbolViewModel_Cancel;
        }
        #endregion

        /// <summary>
        /// Looks up any POU by name without checking its type. It returns null when the project is
        /// missing or has no POU by that name.
        /// </summary>
        internal POU GetFbPouByName(string name)
        {
            POU outPOU = null;
            programmingProject?.TryGetPouByName(name, out outPOU);
            return outPOU;
        }

        /// <summary>
        /// Returns null when the project is missing or the data type is not found.
        /// </summary>
        internal DataType GetDutByName(string name)
        {
            DataType outDut = null;
            programmingProject?.TryGetDut(name, out outDut);
            return outDut;
        }
        
        /// <summary>
        /// Returns false when pouManager is null, through "?? false".
        /// </summary>
        internal bool IsPouExisted(object guid)
        {
            POU pou;
            return pouManager?.TryGetPouByGlobalId(guid, out pou) ?? false;
        }

        internal bool IsFbPouExisted(object guid)
        {
            POU pou;
            return pouManager?.TryGetFbPouByGlobalId(guid, out pou) ?? false;
        }

        internal bool IsFunctionPouExisted(object guid, out POU functionPou)
        {
            functionPou = null;
            return pouManager?.TryGetFuncPouByGlobalId(guid, out functionPou) ?? false;
        }

        /// <summary>
        /// Scans the FB POUs in order and answers from the first one whose MethodManager knows the
        /// id. It returns false when no FB owns the method.
        /// </summary>
        internal bool IsMethodExisted(object guid, out Method method)
        {
            method = null;
            foreach (POU pou in pouManager?.GetFbPouList())
            {
                if (pou != null
                    && pou.MethodManager?.IsMethodExist(guid) == true)
                {
                    return pou.MethodManager.TryGetMethodByGlobalId(guid, out method);
                }
            }
            return false;
        }

        /// <summary>
        /// The text must be non-empty, because the last character is read before the loop.
        /// Char.IsNumber also accepts Unicode number characters other than 0-9.
        /// </summary>
        protected bool IsNumberString(string text)
        {
            bool bIsNum = true;
            bool bIsFisrtIndex = true;
            short shDotCnt = 0;
            char[] charArray = text.ToCharArray();

            // A trailing dot is rejected at once, so "1." is false while "1.5" passes the loop.
            if (charArray[charArray.Length - 1] == '.')
            {
                return false;
            }
            foreach (char c in charArray)
            {
                if (!Char.IsNumber(c))
                {
                    if (c == '.')
                    {
                        // A second dot makes the result false, so "1.2.3" is rejected. The loop
                        // still runs to the end, but the flag never goes back to true.
                        if (shDotCnt > 0)
                        {
                            bIsNum = false;
                        }
                        else
                        {
                            shDotCnt++;
                        }
                    }
                    else
                    {
                        // The first '+' or '-' met is let through and clears the flag. Any later
                        // sign, or any other character, makes the result false, so "-1.5" is true
                        // and "--1" is false.
                        if (bIsFisrtIndex)
                        {
                            if (c == '+' || c == '-')
                            {
                                bIsFisrtIndex = false;
                                continue;
                            }
                        }
                        bIsNum = false;
                    }
                }
            }

            return bIsNum;
        }

        /// <summary>
        /// Compares in upper case, so "true", "False" and "TRUE" all match. The text must not be
        /// null.
        /// </summary>
        protected bool IsBoolString(string text)
        {
            string upperText = text.ToUpper();
            if (upperText == "TRUE" || upperText == "FALSE")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Abstract members that each concrete editor must supply. The shared code here relies on
        /// them without knowing the document format.
        /// </summary>
        protected abstract void AddErrorItems(IEnumerable<ErrorMessage> errorList);
        public abstract void OnPouToDoc();
        protected abstract void OnDocToPou();
        protected abstract void PouOrDut_DetachEvents();
    }
}
