/*
 * Creates variables (symbols) for function-block pins and variable graphics in the CFC diagram,
 * and manages bookmarks for this document. Symbols come from two paths. The prefix dialog leads to
 * AutoAddVariablesToVarWorkSheetOnBlock, which builds names through OnCheckAutoGenSymbolHandler
 * and writes them into pins without asking. PopupAddSymbolWindowAfterKeyinInstruction instead
 * checks each expression with CanAddNewSymbol and opens an add-symbol dialog per candidate. Both
 * paths use the shared addSymbolView, the current POU's variable worksheet and the Controller, and
 * wrap their edits in one undo group when the undo list allows it. Bookmark methods toggle a
 * block's bookmark through the Controller and mirror it in the tree node held by the lazily
 * created bookmark parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.CodeCompletion;
using Caliburn.Micro;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Project.Type;
using SolsaVel.Programming.CFC.GraphicObject;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using Obledex.GraphicEngine.CFC;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using SolsaVel.Programming.CFC.Command;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.VariableTable;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using Communication = PelreLin.DranoVel.Communication;
using ProgrammingModel = PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    public partial class CFCEditViewModel : PelreLin.DranoVel.Programming.UI.Utility.Layout.DeviceDocumentPanelViewModel, PelreLin.DranoVel.Programming.UI.Utility.Command.IDebugFunction,
                                    PelreLin.DranoVel.Programming.UI.Utility.Module.IDebugable, PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace,
                                    PelreLin.DranoVel.UIFramework.Modules.SearchResults.IBatchReplaceRegister, PelreLin.DranoVel.Communication.MonitorAdaptor.IObserver,
                                    PelreLin.DranoVel.Programming.UI.Utility.Command.IOnlineEditFunction, PelreLin.DranoVel.Programming.UI.Utility.Module.ISetRegisterable,
                                    PelreLin.DranoVel.UIFramework.Modules.ToolBox.IToolBoxFunction, PelreLin.DranoVel.UIFramework.Modules.ToolBox.IApiToolBoxFunction,
                                    PelreLin.DranoVel.Programming.Library.LibraryManager.ILibraryFunction, PelreLin.DranoVel.UIFramework.Modules.ToolBox.IShowToolBox,
                                    PelreLin.DranoVel.UIFramework.Commands.ICommandRerouter, PelreLin.DranoVel.Programming.UI.Utility.Layout.IPouEditor,
                                    PelreLin.DranoVel.Programming.UI.Utility.Layout.IVarEditor, IDisposable, PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindAllReference
    {
        #region Members

        #region IBookMarkParent Member

        /// <summary>
        /// Cached bookmark tree item for this document, created on first read of BookMarkParent.
        /// The ?. calls in the navigation methods below act only once this field has been set.
        /// </summary>
        protected IBookMarkItem bookmarkParent;

        #endregion

        #region IDebugFunction Members

        private bool isContinueRun;

        #endregion

        #region IntelliSense Members

        private IntelliSenseFunction intelliSenseFunction;
        private List<ISearchLogic<ICompletionData>> searchLogics;
        /// <summary>
        /// Used by CanAddNewSymbol to reject text that the search logic already knows as a member
        /// string.
        /// </summary>
        private IspGraphicLanguageSearchLogic defaultSearchLogic;
        private ApiBlockNameSearchLogic apiBlockNameSearchLogic;

        #endregion

        #region UI Update Members

        private bool isUiUpdating;

        #endregion

        #region ISetRegister Member

        private SetRegisterWrappedModel setRegisterWrappedModel;

        #endregion

        #region Online Edit Members

        protected bool isOnline;

        #endregion

        #region Command members

        private CfcUiCommandManager componentCommandMgr;
        private ICommand expandVarTableCmd;


        private bool _isKeyinInstructionDialogExist;

        #region Command: Operator

        private ObservableCollection<ICommandModel> _operatorMenuCommands;
        private string _currentOperatorName;
        private ImageSource _operatorGlyphIcon;

        #endregion Command: Operator

        #region Print Function

        protected ICommand _printPreviewCommand;
        protected ICommand _printCommand;

        private CfcGraphicViewContainer cfcContainer;

        #endregion

        #endregion

        #region  Script Generation

        /// <summary>
        /// Add-symbol view shared by every symbol path: its DataContext view model is the form that
        /// OnCheckAutoGenSymbolHandler fills for each generated variable, and the view is handed to
        /// the factory for each add-symbol dialog.
        /// </summary>
        PelreLin.DranoVel.VariableTable.AddSymbolView addSymbolView;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// POU being edited. It supplies the variable worksheet that new symbols go into, its POU
        /// type steers CheckDataTypeBaseOnPou, and it builds default FB instance names.
        /// </summary>
        POU curPou;
        /// <summary>
        /// Used in CanAddNewSymbol to look up existing local and global variables by name.
        /// </summary>
        private ProgrammingProject programmingProject;
        private ProgrammingProjectFileReader projectReader;
        /// <summary>
        /// Its IsOnlineEditMode flag stops both add-symbol dialogs and makes CanAddNewSymbol return
        /// false.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        #endregion

        #region Events

        #region Address

        private AddressManager addressManager;
        private AddressCommentManager addressCommentManager;
        private VarSubCmtManager varSubCmtManager;

        #endregion

        private Action _OnDisposedEvent;

        private Action<POU> _GoToPouDefinitionEvent;

        private FbInstance fbInstance;

        private Action<FbInstance, ProgramLocation> _InvokeFbInstanceViewEvent;

        public Action<GlobalVarWorkSheet, string> _GoToGlobalVariableTableEvent;

        public Action<POU, string> _GoToLocalVariableTableEvent;

        private VarAddressManager varAddressManager;
        private VarNameChecker varNameChecker;
        private PelreLin.DranoVel.Programming.Library.Function.LibraryFunction libraryFunction;

        private VariableHelper variableHelper;

        private IVariableOptionManager variableOptionManager;

        private bool _isDoubleClick;

        private bool isFirstViewLoaded = false;
        private object preservefocusView = null;

        private Action<IFindReplaceInfo> _FindAllReferenceEvent;

        #endregion

        /// <summary>
        /// Returns the normalized form only when the address manager accepts it as a valid address;
        /// otherwise the original text comes back unchanged, so a plain symbol name is not
        /// rewritten.
        /// </summary>
        internal string GetNormalizeRegisterDeviceName(string text)
        {
            string normalizeString = NormalizeUtility.NormalizeIspAddress(text);
            return addressManager.IsValidAddress(normalizeString) ? normalizeString : text;
        }

        /// <summary>
        /// Shows a modal, non-resizable prefix dialog centred on the main window. Both OK and
        /// Cancel detach the name checker and keyword manager from the dialog's view model and
        /// close the window. OK then also runs AutoAddVariablesToVarWorkSheetOnBlock with the
        /// entered prefix. The handlers run in subscription order, so the window closes before the
        /// variables are added.
        /// </summary>
        internal void OnPopupVariablePrefixView()
        {
            var prefixView = new PelreLin.DranoVel.Programming.UI.Utility.Module.General.PrefixView();

            PopupWindowView pwv = new PopupWindowView();
            pwv.Title = UIFrameworkManager.LanguageManager.GetString(nameof(PelreLin.DranoVel.Programming.CFCDevelopEditorLanguage.BOP_INPUT_WORDS_BY_PREFIX));
            pwv.Content = prefixView;
            pwv.SizeToContent = SizeToContent.WidthAndHeight;
            pwv.Owner = Application.Current.MainWindow;
            pwv.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            pwv.ShowIcon = false;
            pwv.ResizeMode = ResizeMode.NoResize;

            var vm = prefixView.DataContext as PelreLin.DranoVel.Programming.UI.Utility.Module.General.PrefixViewModel;
            vm.VarNameChecker = VarNameChecker;
            vm.KeyWordManager = keyWordManager;

            vm.OkClick += (s) =>
            {
                vm.VarNameChecker = null;
                vm.KeyWordManager = null;
                pwv.Close();
            };

            vm.OkClick += (prefix) =>
            {
                AutoAddVariablesToVarWorkSheetOnBlock(prefix);
            };

            vm.CancelClick += (e, s) =>
            {
                vm.VarNameChecker = null;
                vm.KeyWordManager = null;
                pwv.Close();
            };

            prefixView.DataContext = vm;
            pwv.ShowDialog();
        }

        /// <summary>
        /// For every selected function-block graphic, gives each input and output pin a generated
        /// variable. An unconnected pin gets a new variable element through
        /// AutoAddVariablesAtEmptyPin. A connected variable that still carries the default
        /// expression is renamed. Pins already named by the user are left alone, and nothing
        /// happens when the worksheet can't be edited.
        /// </summary>
        internal void AutoAddVariablesToVarWorkSheetOnBlock(string prefix)
        {
            if (!Controller.CanEdit)
                return;

            // Grouping lets one undo revert the whole batch; the same IsAllowedToAddUndo check
            // guards the matching StopUndoGroup at the end, so opening and closing stay paired.
            if (Controller.WorkSheet.UndoList.IsAllowedToAddUndo)
                Controller.WorkSheet.UndoList.StartUndoGroup();

            //for Block
            foreach (CAVFBGraphic blockGraphic in CfcContainer.GraphicControl.Designer.Document.SelectedElements.OfType<CAVFBGraphic>().ToList())
            {
                if (blockGraphic.Block != null)
                {
                    Block block = blockGraphic.Block;
                    if (block != null)
                    {
                        //for Block's input Variable
                        foreach (var pinVar in block.InputVariables)
                        {
                            //Pin has no connection and is normal situation
                            if (pinVar.ConnectionList.Count == 0)
                            {
                                // Unconnected pin: a null result (no add-symbol view or view
                                // model, or a pin without types) leaves the pin as it is.
                                Variable variable = OnCheckAutoGenSymbolHandler(block, prefix, pinVar);
                                if (variable != null)
                                    Controller.AutoAddVariablesAtEmptyPin(pinVar, variable.Name);
                                continue;
                            }

                            //Pin has connection, but haven't rename yet
                            foreach (var pinInVar in pinVar.ConnectionList)
                            {
                                // Only InVariable connections are renamed; connections of any
                                // other kind are skipped.
                                var varObj = pinInVar as InVariable;
                                if (varObj != null)
                                {
                                    // A default expression marks a variable that was placed but
                                    // never named, so only those receive a generated name.
                                    if (IsDefaultVariableString(varObj.Expression))
                                    {
                                        // The name and type are generated from the block pin
                                        // rather than from the connected element, so they follow
                                        // the pin's formal parameter and its first listed type.
                                        Variable variable = OnCheckAutoGenSymbolHandler(block, prefix, pinVar);

                                        if (variable != null)
                                            Controller.ModifyGraphicExpression(varObj, variable.Name);
                                    }
                                }
                            }
                        }

                        //for Block's output Variable
                        foreach (var pinVar in block.OutputVariables)
                        {
                            //Pin has no connection and is normal situation
                            if (pinVar.ConnectionList.Count == 0)
                            {
                                Variable variable = OnCheckAutoGenSymbolHandler(block, prefix, pinVar);

                                if (variable != null)
                                    Controller.AutoAddVariablesAtEmptyPin(pinVar, variable.Name);
                                continue;
                            }

                            //Pin has connection, but haven't rename yet
                            foreach (var pinOutVar in pinVar.ConnectionList)
                            {
                                // Same handling as for inputs, but only OutVariable connections
                                // are renamed.
                                var varObj = (pinOutVar as OutVariable);
                                if (varObj != null)
                                {
                                    if (IsDefaultVariableString(varObj.Expression))
                                    {
                                        Variable variable = OnCheckAutoGenSymbolHandler(block, prefix, pinVar);

                                        if (variable != null)
                                            Controller.ModifyGraphicExpression(varObj, variable.Name);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Closes the group opened above under the same condition.
            if (Controller.WorkSheet.UndoList.IsAllowedToAddUndo)
                Controller.WorkSheet.UndoList.StopUndoGroup();
        }

        internal bool IsDefaultVariableString(string varString)
        {
            return VariableExpressionDefaultStr.IsDefaultVariableString(varString);
        }

        #region Symbol Management function

        /// <summary>
        /// Works on the single selected element after an instruction has been keyed in. For a block
        /// it offers the instance name first, then the first connected variable of each input and
        /// output pin. For a lone variable graphic it offers that graphic's expression. Each
        /// candidate that passes CanAddNewSymbol opens its own add-symbol dialog, so several
        /// dialogs can appear one after another.
        /// </summary>
        private void PopupAddSymbolWindowAfterKeyinInstruction()
        {
            if (!Controller.CanEdit)
                return;

            // The finally closes the undo group on every exit, including the returns inside the
            // try.
            try
            {
                if (Controller.WorkSheet.UndoList.IsAllowedToAddUndo)
                    Controller.WorkSheet.UndoList.StartUndoGroup();

                var selectedElement = CfcContainer.GraphicControl.Designer.SelectedElement;
                if (selectedElement is CAVFBGraphic blockGraphic && blockGraphic.Block != null)
                {
                    Block block = blockGraphic.Block;
                    if (block != null)
                    {
                        //FB instance name
                        if(block.IsEnableInstanceName)
                        {
                            if (IsDefaultVariableString(block.InstanceName))
                                return;

                            if (CanAddNewSymbol(block.InstanceName))
                                PopupAddSymbolWindowForFbInstance(blockGraphic.Block, block.InstanceName);
                        }

                        //for Block's input Variable
                        foreach (var pinVar in block.InputVariables)
                        {
                            //Pin has connection and variable has set
                            if (pinVar.ConnectionList != null && pinVar.ConnectionList.Count > 0)
                            {
                                // Only the first connection of each pin is examined, and only when
                                // it is an InVariable.
                                if (!(pinVar.ConnectionList.FirstOrDefault() is InVariable varObj))
                                    continue;

                                if (IsDefaultVariableString(varObj.Expression))
                                    break;

                                if (CanAddNewSymbol(varObj.Expression))
                                {
                                    // The pin's first listed type becomes the suggested type. A
                                    // pin without types passes null, and
                                    // PopupAddSymbolWindowForVariable then opens no dialog.
                                    BaseType bt = pinVar.TypeList.FirstOrDefault();
                                    PopupAddSymbolWindowForVariable(varObj, varObj.Expression, bt?.ToString());
                                }
                            }
                        }

                        //for Block's output Variable
                        foreach (var pinVar in block.OutputVariables)
                        {
                            //Pin has connection and variable has set
                            if (pinVar.ConnectionList != null && pinVar.ConnectionList.Count > 0)
                            {
                                if (!(pinVar.ConnectionList.FirstOrDefault() is OutVariable varObj))
                                    continue;

                                if (IsDefaultVariableString(varObj.Expression))
                                    return;

                                if (CanAddNewSymbol(varObj.Expression))
                                {
                                    BaseType bt = pinVar.TypeList.FirstOrDefault();
                                    PopupAddSymbolWindowForVariable(varObj, varObj.Expression, bt?.ToString());
                                }
                            }
                        }
                    }
                }
                else if (selectedElement is CAVVariableGraphic varGraphic)
                {
                    //for Variable
                    if (varGraphic.GraphObject is IPinBase graphObj)
                    {
                        if (graphObj is IGraphObjWithMonitoringRect graph)
                        {
                            // BOOL is the fallback for an unconnected variable. When connected,
                            // the type comes from the first type of the first connected pin; if
                            // that is null, the dialog is suppressed.
                            string typeName = ElementaryDataType.BOOL.ToString();
                            var bt = graphObj.ConnectionList.FirstOrDefault();
                            if (bt != null)
                                typeName = bt.TypeList.FirstOrDefault()?.ToString();

                            if (CanAddNewSymbol(graph.Expression))
                                PopupAddSymbolWindowForVariable(graphObj, graph.Expression, typeName);
                        }
                    }
                }
            }
            finally
            {
                if (Controller.WorkSheet.UndoList.IsAllowedToAddUndo)
                    Controller.WorkSheet.UndoList.StopUndoGroup();
            }
        }

        /// <summary>
        /// Opens the add-symbol dialog prefilled as a VAR of the block's type with the given
        /// instance name; confirming renames the block's instance to the confirmed variable's name.
        /// An empty name is replaced by a unique name that the POU derives from "FB". Nothing opens
        /// in online edit mode.
        /// </summary>
        private void PopupAddSymbolWindowForFbInstance(Block block, string instanceName = "")
        {
            if (deviceInfoObject.IsOnlineEditMode)
                return;

            ItemChangedEventHandler itemChangedEventHandler = (s, e) =>
            {
                Variable var = e.Item as Variable;
                Controller.RenameSelectedFbInstanceName(block, var.Name);
            };

            PelreLin.DranoVel.UIFramework.Modules.WindowView.PopupWindowView pwv = PelreLin.DranoVel.VariableTable.AddSymbolViewFactory.CreateDXWindow(addSymbolView,
                curPou.GetVarWorkSheet());
            var vm = (pwv.CustomContent as PelreLin.DranoVel.VariableTable.AddSymbolView).DataContext as PelreLin.DranoVel.VariableTable.AddSymbolViewModel;

            try
            {
                if (string.IsNullOrEmpty(instanceName))
                {
                    instanceName = curPou.GetVaildSubObjNameWithoutDuplicate("FB");
                }

                // Defaults are applied first so that the type, scope and name set afterwards take
                // precedence.
                vm.InitialDefaultValue();
                vm.VariableModel.Type = block.TypeName;
                vm.VariableModel.Variable.VariableClass = VarScope.VAR;
                vm.VariableModel.Name = instanceName;
                vm.Confirmed += itemChangedEventHandler;

                if (pwv == null)
                    return;

                pwv.ShowDialog();
            }
            finally
            {
                // Detaching in finally runs on every exit, so the view model keeps no handler
                // referring to this block once the dialog is gone.
                vm.Confirmed -= itemChangedEventHandler;
            }
        }

        /// <summary>
        /// Opens the add-symbol dialog for a variable element; confirming renames the element to
        /// the new variable's name. A missing type or online edit mode opens nothing. An elementary
        /// type name is passed through CheckDataTypeBaseOnPou together with the type name of the
        /// connected block, which may change both the type and the scope (vsNew) shown in the
        /// dialog. Other type names are used as given.
        /// </summary>
        private void PopupAddSymbolWindowForVariable(IPinBase myVar, string expression, string typeName)
        {
            if (string.IsNullOrEmpty(typeName) || deviceInfoObject.IsOnlineEditMode)
                return;

            ItemChangedEventHandler itemChangedEventHandler = (s, e) =>
            {
                Variable var = e.Item as Variable;
                Controller.RenameSelectedVariable(myVar, var.Name);
            };

            //暫時保留typeName變更是由於此變數連接到其他Function Block
            VarScope vsNew = VarScope.VAR;
            ElementaryDataType edt;
            // TryParse ignores case, so "int" and "INT" both yield an ElementaryType for the
            // check; a name that is not an ElementaryDataType member skips the check and keeps
            // scope VAR.
            if (Enum.TryParse(typeName, true, out edt))//find typeName(String) if it is BaseType
            {
                string blockTypeName = string.Empty;
                // Only the first connection is examined, and its type name is used only if its
                // parent is a Block; otherwise an empty block type name is passed.
                if (myVar.ConnectionList.Count > 0)
                {
                    var conVariable = myVar.ConnectionList.FirstOrDefault();
                    if (conVariable != null)
                    {
                        if (conVariable.Parent is Block block)
                        {
                            blockTypeName = block.TypeName;
                        }
                    }
                }

                BaseType bt = new ElementaryType(edt);
                typeName = CheckDataTypeBaseOnPou(curPou.PouType == PouType.FUNCTION_BLOCK, blockTypeName, bt, ref vsNew).ToString();
            }

            PopupWindowView pwv = PelreLin.DranoVel.VariableTable.AddSymbolViewFactory.CreateDXWindow(addSymbolView, curPou.GetVarWorkSheet());
            var vm = (pwv.CustomContent as PelreLin.DranoVel.VariableTable.AddSymbolView).DataContext as PelreLin.DranoVel.VariableTable.AddSymbolViewModel;

            try
            {
                vm.InitialDefaultValue();
                vm.VariableModel.Type = typeName;
                vm.VariableModel.Variable.VariableClass = vsNew;
                vm.VariableModel.Name = expression;
                vm.Confirmed += itemChangedEventHandler;

                if (pwv == null)
                    return;

                pwv.ShowDialog();
            }
            finally
            {
                vm.Confirmed -= itemChangedEventHandler;
            }
        }

        /// <summary>
        /// Builds a variable for a block pin without a dialog, using the shared add-symbol view
        /// model as a scratch form. It resets the form, sets name, scope and type, adds a deep copy
        /// as a local variable and returns that copy. It returns null, adding nothing, when the
        /// view or its view model is missing, when block or pin is null, or when the pin has no
        /// types.
        /// </summary>
        private Variable OnCheckAutoGenSymbolHandler(Block block, string prefixStr, BlockVariable pinVar)
        {
            if (addSymbolView == null)
                return null;

            var viewModel = addSymbolView.DataContext as PelreLin.DranoVel.VariableTable.AddSymbolViewModel;
            if (viewModel == null || block == null || pinVar == null)
                return null;

            Variable convertVar = null;

            string blockTypeName = block.TypeName;
            List<BaseType> listPinDataType = pinVar.TypeList.ToList();

            viewModel.InitialDefaultValue();

            if(block.IsEnableInstanceName)
            {
                // With an instance name the base is prefix_FormalParameter, falling back to
                // InstanceName_FormalParameter. For example, instance "FB1" and pin "IN" give
                // "FB1_IN" with no prefix and "Mix_IN" with prefix "Mix". An empty non-duplicate
                // result keeps the name that the reset applied.
                prefixStr = string.IsNullOrEmpty(prefixStr) ? block.InstanceName + "_" + pinVar.FormalParameter : prefixStr + "_" + pinVar.FormalParameter;
                string nonDuplicateName = viewModel.GetAutoGenVarNameForFB(prefixStr);
                if (!string.IsNullOrEmpty(nonDuplicateName))
                    viewModel.VariableModel.Variable.Name = nonDuplicateName;
            }
            else
            {
                //for variable without reference to any fb instance(e.g 1+V000=Count)
                prefixStr = !string.IsNullOrEmpty(prefixStr) ? prefixStr : ProgrammingModel.GraphicProgCommon.DEFAULT_SYMBOL_PREFIX;
                // Blocks without an instance name use the given prefix, or the common default
                // symbol prefix when it is empty, and the view model derives the default name from
                // it.
                viewModel.VariableModel.Variable.Name = viewModel.GetDefaultVarName(prefixStr);
            }
            
            if (listPinDataType != null && listPinDataType.Count > 0)
            {
                VarScope vs = VarScope.VAR;

                // Only the pin's first type is used; whether the POU is a function block, and the
                // block type, can change both the returned type and the scope written into vs.
                BaseType bDataType = CheckDataTypeBaseOnPou(curPou.PouType == PouType.FUNCTION_BLOCK, blockTypeName, listPinDataType[0], ref vs);

                viewModel.VariableModel.Variable.VariableClass = vs;
                viewModel.VariableModel.Variable.DataType = bDataType?.DeepCopy();
                if (viewModel.VariableModel.Variable.DataType is PelreLin.DranoVel.Tag.Type.StringType stringType)
                {
                    if (stringType.Length == 0)
                        stringType.Length = 1;
                }

                // The same copy is both stored as a local variable and returned, so the name the
                // caller writes into the pin matches the stored variable.
                convertVar = viewModel.VariableModel.Variable.DeepCopy();
                viewModel.AddLocalVariable(convertVar);
            }

            return convertVar;
        }

        /// <summary>
        /// Decides whether text may become a new symbol. It is false in online edit mode, when the
        /// search logic already knows the string, when the name check reports an error, when the
        /// text exceeds 256 characters, when the keyword manager rejects it, when it is empty, or
        /// when a local or global variable of that name exists.
        /// </summary>
        private bool CanAddNewSymbol(string text)
        {
            if (deviceInfoObject.IsOnlineEditMode)
                return false;

            if (defaultSearchLogic.IsMemberStringExisted(text))
                return false;

            // The comparison uses MAX_CHAR_LIMITATION - 1, giving a 256-character limit: a
            // 256-character name passes and a 257-character name is rejected.
            int MAX_CHAR_LIMITATION = 256 + 1; //for add filter.
            if (ValidationNameHelper.GetNameError(text) != null || (text.Length > MAX_CHAR_LIMITATION - 1) || !keyWordManager.IsValidObjectName(text) || string.IsNullOrEmpty(text))
                return false;

            Variable var;
            // Lookup covers the current POU's local worksheet and the project's globals, so a name
            // declared in either one blocks the dialog.
            if (programmingProject.TryGetVarInLocalAndGlobal(curPou.GetVarWorkSheet() as LocalVarWorkSheet, text, out var))
                return false;

            return true;
        }
        #endregion


        #region IBookMarkParent Member

        /// <summary>
        /// On first read, fetches this document's item from the IoC bookmark manager by display
        /// name and content id and subscribes ClearAllDocBookmarks to its clear-in-document event;
        /// later reads return the cached item. The setter only replaces the field and subscribes
        /// nothing.
        /// </summary>
        public IBookMarkItem BookMarkParent
        {
            get
            {
                if (bookmarkParent == null)
                {
                    IBookMarkManager bookMarkManager = IoC.Get<IBookMarkManager>();
                    bookmarkParent = bookMarkManager.GetItem(DisplayName, ContentId);

                    bookmarkParent.ClearAllInDocEvent += ClearAllDocBookmarks;
                }

                return bookmarkParent;
            }

            set
            {
                bookmarkParent = value;
            }
        }

        #endregion

        #region Bookmark Function
        /// <summary>
        /// Toggles the bookmark on the selected block through the Controller. Only when the toggle
        /// succeeds does the block's new IsBookmark state decide whether its tree node is added,
        /// with clicks routed to OnBookMarkClick, or removed, after which button states are
        /// refreshed.
        /// </summary>
        public void SetResetBookmark()
        {
            CAVFBGraphic fbElement;
            if (Controller.SetResetBookmark(out fbElement))
            {
                if (fbElement.IsBookmark)
                {
                    AddBookmarkTreeNode(fbElement, OnBookMarkClick);
                }
                else
                {
                    RemoveBookmarkTreeNode(fbElement);
                }

                Controller.UpdateButtonStatus();
            }
        }

        /// <summary>
        /// These two read the field, not the property, so they do nothing until BookMarkParent has
        /// been read or set.
        /// </summary>
        public void OnPreviousBookmark()
        {
            bookmarkParent?.GetPrevious();
        }

        public void OnNextBookmark()
        {
            bookmarkParent?.GetNext();
        }

        /// <summary>
        /// The in-document variants move through this diagram's bookmarks via the Controller rather
        /// than through the bookmark tree.
        /// </summary>
        public void OnNextInDoc()
        {
            Controller?.NextBookmark();
        }

        public void OnPreviousInDoc()
        {
            Controller?.PreviousBookmark();
        }

        /// <summary>
        /// Button states are refreshed even when no bookmark parent exists yet.
        /// </summary>
        public void OnClearAllInDocBookmarks()
        {
            bookmarkParent?.ClearAllInDoc();
            Controller.UpdateButtonStatus();
        }

        /// <summary>
        /// Uses the property, so calling it creates and subscribes the bookmark parent if it does
        /// not exist yet.
        /// </summary>
        public void OnClearAllBookmarks()
        {
            BookMarkParent?.ClearAll();
        }

        /// <summary>
        /// Removes the handler added by BookMarkParent's getter; it needs bookmarkParent to be
        /// non-null, which holds once the property has been read.
        /// </summary>
        private void UnRegisterBookMarkEvents()
        {
            bookmarkParent.ClearAllInDocEvent -= ClearAllDocBookmarks;
        }
        #endregion
    }
}
