/*
 * Holds shared state and behavior for a partial, abstract text-editor view model: symbol
 * insertion, auto-completion, bookmarks, function-block invocation, online mode, editor commands,
 * folding, and the project managers it reads from. In the add-symbol flow, a dialog is opened over
 * an AddSymbolView. When its view model raises Confirmed, the new function-block variable becomes
 * a call template such as Timer1(IN := ? , Q => ?); that replaces the current editor selection.
 * Auto-completion runs from the text area's TextEntering and TextEntered handlers, which open a
 * CompletionWindow and track it through IsCompletionWindowShow. Derived classes supply the bound
 * POU or data type and the document synchronization through the abstract members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.FindReplace;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.TextEditor.OnLine;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;

using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;
// using ICSharpCode.AvalonEdit.Utils;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorViewModel : DeviceDocumentPanelViewModel, ITextAddSymbol, ITextAutoComplete,
        ITextBookmarkable, ITextInvokeFbInstance, ITextOnLine, IDebugable, IDebugFunction,
        IOnlineEditFunction, ITextCommandRerouter, ICommandRerouter, ITextErrorHandle, ITextFindReplace, IFindReplace, ITextFoldable,
        ITextZoomable
    {
        /// <summary>
        /// Snapshot taken only once, as a deep copy of the dialog's variable, the first time
        /// SetDefaultAddSymbolParameters runs; later calls keep that first copy.
        /// </summary>
        protected Variable initVariable;
        protected AddSymbolView addSymbolView;
        /// <summary>
        /// Most recently created dialog window; the attach and detach helpers reach the dialog's
        /// view model through its CustomContent, so it must be assigned before either helper runs.
        /// </summary>
        protected PopupWindowView addSymbolWindow;
        protected ICommand addSymbolCommand;
        #region AddSymbol Function

        #region AddSymbol Properties

        public ICommand AddSymbolCommand
        {
            // Created on first read and then cached; CanAddSymbolExecute supplies the enabled
            // test.
            get { return addSymbolCommand ?? (addSymbolCommand = DelegateCommandFactory.Create(new Action(this.AddSymbolExecute), new Func<bool>(this.CanAddSymbolExecute))); }
        }

        /// <summary>
        /// Plain auto-property with no change notification; its only use here is as one of the
        /// three conditions in CanAddSymbolExecute.
        /// </summary>
        public bool AddSymbolEnabled { get; set; }

        /// <summary>
        /// The getter is protected, so outside code can assign the view but not read it back;
        /// assigning the same reference again does nothing.
        /// </summary>
        public virtual AddSymbolView AddSymbolView
        {
            protected get
            {
                return this.addSymbolView;
            }
            set
            {
                if (this.addSymbolView != value)
                {
                    this.addSymbolView = value;
                }
            }
        }
        #endregion AddSymbol Properties

        #region AddSymbol Functions
        /// <summary>
        /// Prefills the dialog with varName and shows it modally, so the call returns only after
        /// the dialog closes. This path attaches no Confirmed or Cancel handlers of its own.
        /// </summary>
        protected virtual void AddSymbolExecute(string varName)
        {
            SetDefaultAddSymbolParameters(addSymbolView, varName);
             addSymbolWindow = AddSymbolViewFactory.CreateDXWindow(this.addSymbolView, LocalVarWorkSheet);
            addSymbolWindow.ShowDialog();

        }

        /// <summary>
        /// The DataContext must be an AddSymbolViewModel, because the result of the as-cast is used
        /// without a null check.
        /// </summary>
        protected virtual void SetDefaultAddSymbolParameters(AddSymbolView addSymbolView, string varName)
        {
            AddSymbolViewModel viewModel = addSymbolView.DataContext as AddSymbolViewModel;

            if (initVariable == null)
            {
                initVariable = viewModel.VariableModel.Variable.DeepCopy();
            }
            // Runs before the object and name are assigned, so the two assignments below are the
            // last writes to those values.
            viewModel.InitialDefaultValue();
            viewModel.SelectedObject = viewModel.GetPOU.Name;
            viewModel.VariableModel.Variable.Name = varName;
        }

        /// <summary>
        /// Command target. The text that GetTextbyTwowardUntilStopChar returns for the caret offset
        /// becomes the proposed variable name.
        /// </summary>
        protected void AddSymbolExecute()
        {

            string varName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset);
            this.AddSymbolExecute(varName);

        }

        protected bool CanAddSymbolExecute()
        {
            // Enabled only when the editor is writable, not in online edit mode, and
            // AddSymbolEnabled is set.
            return (!IsReadOnly)
                && (!IsOnlineEditMode) && AddSymbolEnabled;
        }

        /// <summary>
        /// 實作加入系統符號
        /// </summary>
        public void AddSymbolExecute(object FbOrDut)
        {
            // Any argument that is neither a POU nor a DataType is ignored without a dialog. For a
            // POU, the variable name comes from GetVaildSubObjNameWithoutDuplicate with the prefix
            // "FB" and the type is the POU's name. For a DataType only the type name is taken, and
            // the variable name keeps its initial literal.
            if (FbOrDut is POU || FbOrDut is DataType)
            {

                string typeName = "";
                string variableName = "?????";

                if (FbOrDut is POU)
                {

                    variableName = (FbOrDut as POU).GetVaildSubObjNameWithoutDuplicate("FB");
                    typeName = (FbOrDut as POU)?.Name;
                }
                else if (FbOrDut is DataType)
                {
                   
                    typeName = (FbOrDut as DataType)?.Name;
                }

                // A new window is built on every call from the same addSymbolView. It replaces
                // addSymbolWindow, which the attach and detach helpers read later.
                this.addSymbolWindow = AddSymbolViewFactory.CreateDXWindow(this.addSymbolView, LocalVarWorkSheet);
                AddSymbolViewModel viewModel = ((addSymbolWindow.CustomContent as AddSymbolView)).DataContext as AddSymbolViewModel;
                // The reset comes first so that the Name and Type set next are not overwritten.
                viewModel.InitialDefaultValue();
                viewModel.VariableModel.Name = variableName;
                viewModel.VariableModel.Type = typeName;

                // Handlers must be attached before ShowDialog, because it blocks until the dialog
                // closes. Confirmed or Cancel then detaches them, so repeated calls do not stack
                // handlers on the same view model.
                this.AddSymbolView_AttachEvent();
                addSymbolWindow.ShowDialog();
            }
        }

        private void AddSymbolViewModel_Confirmed(object sender, ItemChangedEventArgs e)
        {
            // Detaching first keeps a later dialog from firing this handler again. A NewItem that
            // is not a Variable becomes null, which PrintFbLayoutToTextEditorView ignores.
            this.AddSymbolView_DetachEvent();


            var fbInstanceVar = e.NewItem as Variable;
            this.PrintFbLayoutToTextEditorView(fbInstanceVar);
        }

        /// <summary>
        /// Writes the variable name followed by its function-block call template over the current
        /// selection; with an empty selection the text is inserted at SelectionStart. Example:
        /// Timer1 of an FB type with input IN and output Q gives "Timer1(IN := ? , Q =&gt; ?);". If
        /// no FB POU matches the type, only "Timer1" is written.
        /// </summary>
        public void PrintFbLayoutToTextEditorView(Variable fbVar)
        {
            if (fbVar != null)
            {
                // Null when the variable's DataType is not a DerivedType; that null is then passed
                // to GetFbPouByName as the name to match.
                string fbName = (fbVar?.DataType as DerivedType)?.Name;
                var editorView = this.TextEditorView;
                IEnumerable<Variable> variables;
                var stringBuilder = new StringBuilder(fbVar.Name);
                var pou = this.GetFbPouByName(fbName);


                // An existing but empty variable list still returns true, so the template is "();"
                // and the text becomes, for example, "Timer1();".
                if (this.TryGetFbVariables(pou, out variables))
                {
                    stringBuilder.Append(this.GetFbPouStringTemplate(variables));
                }

                editorView.Document.Replace(editorView.SelectionStart, editorView.SelectionLength, stringBuilder.ToString());
            }

        }

        /// <summary>
        /// Sets the out value to null before any check, so callers never read a stale value on a
        /// false result.
        /// </summary>
        protected bool TryGetFbVariables(POU fbPou, out IEnumerable<Variable> variables)
        {
            variables = null;
            if (fbPou != null)
            {
                // The method returns true only when the POU exists and its variable list is not
                // null; a POU with no interface yields false.
                variables = fbPou.PouInterface?.GetVarWorkSheet().VariableWorkSheet;
                return variables != null;
            }

            return false;
        }

        /// <summary>
        /// Builds the argument list as "(" + items + ");". Inputs and in-outs get " := ?", outputs
        /// get " =&gt; ?", and " , " separates the items. With no qualifying variables the result
        /// is "();".
        /// </summary>
        protected string GetFbPouStringTemplate(IEnumerable<Variable> variables)
        {
            var templateVariables = this.ReOrderFbVariables(variables);
            var sb = new StringBuilder();
            sb.Append("(");

            foreach (var item in templateVariables)
            {
                // The separator is written before every item except the one equal to the first, so
                // the list has no leading comma.
                if (!item.Equals(templateVariables.First()))
                {
                    sb.Append(" , ");
                }

                sb.Append(item.Name);

                // Outputs use =>, the Structured Text form for binding an output parameter in a
                // call; every other kept scope uses :=.
                if (item.VariableClass == VarScope.Output)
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
        /// Keeps only InputVar, InOutVar and Output scopes and drops the rest. Inputs and in-outs
        /// stay mixed in their original order, followed by the outputs. Example: [A Output, B
        /// Input, C other, D InOut] gives [B, D, A].
        /// </summary>
        protected IEnumerable<Variable> ReOrderFbVariables(IEnumerable<Variable> variables)
        {
            List<Variable> templateVariables = new List<Variable>();
            templateVariables.AddRange(variables.Where(x => x.VariableClass == VarScope.InputVar || x.VariableClass == VarScope.InOutVar));
            templateVariables.AddRange(variables.Where(x => x.VariableClass == VarScope.Output));

            return templateVariables;
        }

        /// <summary>
        /// Returns true for any non-null POU, even one without an interface; in that case all three
        /// out lists are null despite the true result.
        /// </summary>
        protected bool TryGetFbInputAndOutputVariables(POU fbPou, out IEnumerable<Variable> inputVars, out IEnumerable<Variable> outputVars, out IEnumerable<Variable> inoutVars)
        {
            inputVars = outputVars = inoutVars = null;
            if (fbPou != null)
            {
                VarWorkSheet varWorksheet = fbPou.PouInterface?.GetVarWorkSheet();
                inputVars = varWorksheet?.GetInputVariables();
                outputVars = varWorksheet?.GetOutputVariables();
                inoutVars = varWorksheet?.GetInOutVariables();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Orders the items inputs, then in-outs, then outputs. All three lists must be non-null
        /// because each is enumerated directly. Example: inputs [IN], in-outs [], outputs [Q, ET]
        /// gives "(IN := ? , Q =&gt; ? , ET =&gt; ?);".
        /// </summary>
        protected string GetFbPouStringTemplate(IEnumerable<Variable> inputVars, IEnumerable<Variable> outputVars, IEnumerable<Variable> inoutVars)
        {
            var sb = new StringBuilder();
            sb.Append("(");

            foreach (var item in inputVars)
            {
                sb.Append(item.Name);
                sb.Append(" := ");
                sb.Append("?");

                // The separator test compares against the last element of the list, so each list
                // ends without a trailing comma; the comma between lists is added only when items
                // stand on both sides of it.
                if (!item.Equals(inputVars.Last()))
                {
                    sb.Append(" , ");
                }
            }

            if (inputVars.Any() && inoutVars.Any())
            {
                sb.Append(" , ");
            }

            foreach (var item in inoutVars)
            {
                sb.Append(item.Name);
                sb.Append(" := ");
                sb.Append("?");

                if (!item.Equals(inoutVars.Last()))
                {
                    sb.Append(" , ");
                }
            }

            // Inputs or in-outs count as the left side here, so an empty in-out list still puts
            // one separator between the inputs and the outputs.
            if ((inputVars.Any() || inoutVars.Any()) && outputVars.Any())
            {
                sb.Append(" , ");
            }

            foreach (var item in outputVars)
            {
                sb.Append(item.Name);
                sb.Append(" => ");
                sb.Append("?");

                if (!item.Equals(outputVars.Last()))
                {
                    sb.Append(" , ");
                }
            }

            sb.Append(");");
            return sb.ToString();
        }

        /// <summary>
        /// A cancelled dialog only unhooks the handlers; nothing is written to the document.
        /// </summary>
        private void AddSymbolViewModel_Cancel(object sender, EventArgs e)
        {
            this.AddSymbolView_DetachEvent();
        }

        private void AddSymbolView_AttachEvent()
        {
            // Throws if addSymbolWindow is null or its content is not an AddSymbolView with an
            // AddSymbolViewModel DataContext.
            AddSymbolViewModel viewModel = (addSymbolWindow.CustomContent as AddSymbolView).DataContext as AddSymbolViewModel;
            viewModel.Confirmed += AddSymbolViewModel_Confirmed;
            viewModel.Cancel += AddSymbolViewModel_Cancel;
        }

        private void AddSymbolView_DetachEvent()
        {
            // Reads the view model again through the current addSymbolWindow, so that field must
            // still refer to the window whose handlers were attached.
            AddSymbolViewModel viewModel = (this.addSymbolWindow.CustomContent as AddSymbolView).DataContext as AddSymbolViewModel;
            viewModel.Confirmed -= AddSymbolViewModel_Confirmed;
            viewModel.Cancel -= AddSymbolViewModel_Cancel;
        }

        /// <summary>
        /// Returns null when there is no POU manager or FB list. Otherwise returns the first FB POU
        /// whose name matches exactly under ordinal, case-sensitive comparison.
        /// </summary>
        internal POU GetFbPouByName(string name)
        {
            PouManager manager = this.pouManager;
            if (manager == null)
            {
                return null;
            }

            var pouList = manager.GetFbPouList();
            if (pouList == null)
            {
                return null;
            }

            return pouList.FirstOrDefault(x => string.Equals(x.Name, name));
        }

        /// <summary>
        /// Performs the same lookup over the DataTypeList of the DutManager held in bv. It returns
        /// null when either bv or the list is missing.
        /// </summary>
        internal DataType GetDutByName(string name)
        {
            DutManager manager = this.bv;
            if (manager == null)
            {
                return null;
            }

            var dutList = manager.DataTypeList;
            if (dutList == null)
            {
                return null;
            }

            return dutList.FirstOrDefault(x => string.Equals(x.Name, name));
        }

        #endregion AddSymbol Functions

        #endregion AddSymbol Function


        #region AutoComplete Function

        #region AutoComplete Member Variable

        /// <summary>
        /// Backing field for IsCompletionWindowShow. Both text handlers return early while it is
        /// true, so they do not open a second list while one is shown.
        /// </summary>
        protected bool isCompletionWindowShow;
        protected FuntionTipWindow tipWindow;
        protected CompletionFilterOption completionFilterOption;
        protected FilterButtonVisibility filterButtonVisibility;
        protected IntelliSenseFunction intelliSenseFunction;
        protected LibraryFunction libraryFunction;
        /// <summary>
        /// Filled lazily by the FixedCompletionData getter.
        /// </summary>
        protected IList<ICompletionData> fixedCompletionData;
        /// <summary>
        /// Holds the result of TryAddApiToKeywordsHighlightingRule; while it is false, the next
        /// non-null LibraryFunction assignment tries again.
        /// </summary>
        protected bool isApiColorLoaded;
        /// <summary>
        /// Reset to null by the Closed handler each time a completion window closes.
        /// </summary>
        protected CompletionWindow completionWindow;
        protected System.Windows.Window parentWindow;

        #endregion AutoComplete Member Variable

        #region AutoComplete Properties

        /// <summary>
        /// Raised with the new value, and only when the value actually changes.
        /// </summary>
        public event Action<bool> IsCompletionWindowSHowEvent;
        public virtual bool IsCompletionWindowShow
        {
            get { return isCompletionWindowShow; }
            set
            {
                if (value != isCompletionWindowShow)
                {
                    isCompletionWindowShow = value;
                    this.IsCompletionWindowSHowEvent?.Invoke(isCompletionWindowShow);
                }
            }
        }
        /// <summary>
        /// Created on first read with all seven flags true. The word-start list uses it, while the
        /// member list after a dot passes all seven as false.
        /// </summary>
        public virtual FilterButtonVisibility FilterButtonVisibility
        {
            get
            {
                if (this.filterButtonVisibility == null)
                {
                    this.filterButtonVisibility = new FilterButtonVisibility(true, true, true, true, true, true, true);
                }
                return this.filterButtonVisibility;
            }
        }
        public virtual CompletionFilterOption CompletionFilterOption
        {
            get
            {
                if (this.completionFilterOption == null)
                {
                    this.completionFilterOption = new CompletionFilterOption();
                }
                return this.completionFilterOption;
            }
        }

        /// <summary>
        /// Moves the LocationChanged subscription to the new window, so moving the owner closes any
        /// open completion list.
        /// </summary>
        public System.Windows.Window ParentWindow
        {
            get { return this.parentWindow; }
            set
            {
                if (this.parentWindow != null && !this.parentWindow.Equals(value))
                {
                    this.parentWindow.LocationChanged -= this.ParentWindow_LocationChanged;
                }

                this.parentWindow = value;

                if (this.parentWindow != null)
                {
                    this.parentWindow.LocationChanged += this.ParentWindow_LocationChanged;
                }
            }
        }

        protected virtual void ParentWindow_LocationChanged(object sender, EventArgs e)
        {
            // Closing raises the window's Closed handler, which clears completionWindow and resets
            // IsCompletionWindowShow.
            this.completionWindow?.Close();
        }

        public IntelliSenseFunction IntelliSenseFunction
        {
            get
            {
                return intelliSenseFunction;
            }
            set
            {
                intelliSenseFunction = value;
            }
        }
        /// <summary>
        /// A non-null assignment tries to add library API names to the keyword rules of the "Struct
        /// Text" highlighting definition. Once that succeeds, later assignments skip it.
        /// </summary>
        public LibraryFunction LibraryFunction
        {
            get
            {
                return libraryFunction;
            }
            set
            {
                this.libraryFunction = value;
                if ((!isApiColorLoaded) && (libraryFunction != null))
                {
                    var highlighting = HighlightingManager.Instance.GetDefinition("Struct Text");
                    this.isApiColorLoaded = this.TryAddApiToKeywordsHighlightingRule(ref highlighting);
                }
            }
        }

        /// <summary>
        /// Created once on first read and passed to InitialFixedCompletionData, which adds nothing
        /// in this class; derived classes can override it to supply entries.
        /// </summary>
        public IList<ICompletionData> FixedCompletionData
        {
            get
            {
                if (this.fixedCompletionData == null)
                {
                    this.fixedCompletionData = new List<ICompletionData>();
                    this.InitialFixedCompletionData(this.fixedCompletionData);
                }
                return this.fixedCompletionData;
            }
        }

        #endregion


        #region AutoComplete Functions
        /// <summary>
        /// Opens the general completion list at the start of a word. All of these must hold: the
        /// autocomplete option is on, no list is open, the editor is writable, the selection is not
        /// rectangular, the previous character is a boundary, the typed character can start a name,
        /// and the position is not inside a comment.
        /// </summary>
        protected virtual void TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            //5567 資料自動完成 Start
            if (!VariableTableSettingOption.Instance().IsVariableTableAutocomplete)
            {
                return;
            }

            if (this.IsCompletionWindowShow)
            {
                return;
            }

            if (e != null)
            {
                var textArea = sender as TextArea;
                if (!TextEditorView.IsReadOnly && !(textArea.Selection is RectangleSelection))
                {
                    string previousChar = null;
                    // With a selection that does not start at offset 0, the character before the
                    // selection is tested and the caret moves to the selection start. Otherwise
                    // the character before the caret is tested. At offset 0 previousChar stays
                    // null, which counts as a boundary.
                    if ((textArea?.Selection?.SurroundingSegment != null) && (textArea.Selection.SurroundingSegment.Offset != 0))
                    {
                        previousChar = textArea.Document.GetText(textArea.Selection.SurroundingSegment.Offset - 1, 1);
                        this.Caret.Offset = textArea.Selection.SurroundingSegment.Offset;
                    }
                    else if (this.CurrentOffset != 0)
                    {
                        previousChar = textArea.Document.GetText(this.CurrentOffset - 1, 1);
                    }

                    // 檢查前一字元是" "(space)；是的話才會繼續測試【5906】
                    if ((previousChar == null) || Regex.Match(previousChar, @"[\s|\W]").Success)
                    {
                        // Only the first character of the entered text is tested, by its character
                        // code.
                        int c = e.Text[0];
                        // a~z || A~Z || "_" || "$"
                        if (((c >= 65) && (c <= 90))
                            || ((c >= 97) && (c <= 122))
                            || ((c == 95) || (c == 36)))
                        {
                            if (!this.IsComment(this.TextEditorView, this.CurrentOffset, e.Text))
                            {
                                // The new window is owned by ParentWindow. A "(No Items)"
                                // placeholder is added only when NoItemsData is still empty.
                                completionWindow = new CompletionWindow(textArea, this.FilterButtonVisibility, this.CompletionFilterOption)
                                { Owner = this.parentWindow };
                                IList<ICompletionData> list = completionWindow.CompletionList.CompletionData;
                                if (completionWindow.CompletionList.NoItemsData.Count == 0)
                                {
                                    completionWindow.CompletionList.NoItemsData.Add(new CompletionData("(No Items)", "", CompletionDataType.Normal));
                                }

                                this.AddCompletionData(list);
                                completionWindow.Show();
                                this.IsCompletionWindowShow = true;
                                // This handler clears the field and the flag, so the next
                                // qualifying keystroke can open a new list.
                                completionWindow.Closed += delegate
                                {
                                    completionWindow = null;
                                    this.IsCompletionWindowShow = false;
                                };
                            }
                        }
                    }
                }
            }
            //5567 資料自動完成 End
        }

        /// <summary>
        /// Runs after the text is inserted. A dot after a name opens the member list, and a newline
        /// calls AutoCodeSnippet.
        /// </summary>
        protected virtual void TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            if (this.IsCompletionWindowShow)
            {
                return;
            }

            if (e != null)
            {
                var textArea = sender as TextArea;
                if (TextEditorView.IsReadOnly || (textArea.Selection is RectangleSelection))
                {
                    return;
                }

                // At offset 0 there is no character before the caret to inspect.
                if (this.CurrentOffset <= 0)
                {
                    return;
                }

                // 確認該區域不為註解
                if (this.IsComment(this.TextEditorView, this.CurrentOffset - 1, 1))
                {
                    return;
                }

                if (VariableTableSettingOption.Instance().IsVariableTableAutocomplete)
                {
                    if (e.Text[0] == '.')
                    {
                        // The text gathered around the caret must match IecNamePattern before the
                        // member list opens; this window hides all filter buttons.
                        string text = textArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset);
                        if (Regex.Match(text, IecNamePattern).Success)
                        {
                            completionWindow = new CompletionWindow(textArea, new FilterButtonVisibility(false, false, false, false, false, false, false), this.CompletionFilterOption)
                            { Owner = this.parentWindow };
                            IList<ICompletionData> list = completionWindow.CompletionList.CompletionData;
                            if (completionWindow.CompletionList.NoItemsData.Count == 0)
                            {
                                completionWindow.CompletionList.NoItemsData.Add(new CompletionData("(No Items)", "", CompletionDataType.Normal));
                            }

                                // If the gathered text ends in a comma, the comma is dropped
                                // before the text is passed to AddMemberCompletionData.
                                if (text.Substring(text.Length - 1, 1) == ",")
                                {
                                    text = text.Substring(0, text.Length - 1);
                                }

                            this.AddMemberCompletionData(list, text);
                            completionWindow.CompletionList.IsShowNoItems(list);
                            completionWindow.Show();
                            this.IsCompletionWindowShow = true;
                            completionWindow.Closed += delegate
                            {
                                completionWindow = null;
                                this.IsCompletionWindowShow = false;
                            };
                        }
                    }
                }

                // Runs whether or not the member list was opened above; any newline in the entered
                // text triggers it.
                if (e.Text.LastIndexOf("\n") > -1)
                {
                    this.AutoCodeSnippet(textArea);
                }
            }
        }

        /// <summary>
        /// Returns false in this class; derived classes can override it to insert snippets.
        /// </summary>
        protected virtual bool AutoCodeSnippet(TextArea textArea)
        {
            return false;
        }

        protected virtual void InitialFixedCompletionData(IList<ICompletionData> data)
        {
        }

        /// <summary>
        /// Clears the target list first. When FixedCompletionData has entries, they are copied into
        /// a new list and handed to ReOrderComplationDataByText together with data by reference.
        /// With no fixed entries, data is left empty.
        /// </summary>
        protected virtual void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                data.Clear();
                List<ICompletionData> pouList = new List<ICompletionData>();
                if (this.FixedCompletionData?.Count > 0)
                {
                    foreach (var item in this.FixedCompletionData)
                    {
                        pouList.Add(item);
                    }

                    this.ReOrderComplationDataByText(pouList, ref data);
                }
            }
        }
        #endregion AutoComplete Funtions

        #endregion AutoComplete Function

        #region Bookmark Function

        #region Bookmark Member Variable

        protected int lineCount;
        protected bool isRecycleBookmarks;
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

        #endregion Bookmark Member Variable

        #region Programming Project

        protected ProgrammingProject programmingProject;

        #endregion Programming Project

        #endregion BookMark Function

        #region InvokeFb Function

        #region Invoke Fb Function Property

        /// <summary>
        /// These are public delegate fields, not events, so any holder of this view model can
        /// replace or invoke them.
        /// </summary>
        public Action<ProgramLocation> InvokeFbPouViewEvent;
        public Action<FbInstance, ProgramLocation> InvokeFbInstanceViewEvent;
        #endregion Invoke Fb Function Property

        #region Invoke Fb Function Member Variable

        protected int lineNumber;

        protected List<StToken> fbInstanceTokens;

        protected ICommand invokeFbInstanceCommand;

        #endregion Invoke Fb Function Member Variable

        #endregion InvokeFb Function

        #region OnLine Function

        #region OnLine Property

        /// <summary>
        /// Pack URI of the Programming images folder in the PelreLin.DranoVel.PI assembly's
        /// resources.
        /// </summary>
        protected const string programmingDir = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/";

        private OnlineEditStartCommand onlineEditStartCommand;

        protected ONLINE_MODE onLineStatus;
        protected TextBoxElementGenerator onlineTextBoxGenerator;
        protected DeviceInfoObject deviceInfoObject;
        protected Action onlineAction;
        #endregion OnLine Property

        #region OnLine Function
        protected bool isUiUpdating;

        #endregion OnLine Function

        #endregion OnLine Function

        #region OtherCommand Function

        #region OtherCommand Property

        protected ICommand redoCommand;
        protected ICommand undoCommand;
        protected ICommand lineCommentCmd;
        protected ICommand areaCommentCmd;
        protected ICommand mouseWheelCmd;
        protected ICommand zoomInCmd;
        protected ICommand zoomOutCmd;
        protected ICommand highlightMatchedStringsCmd;
        protected ICommand invokeHelpCmd;
        protected ObservableCollection<ICommandModel> offlineContextMenu;
        protected ObservableCollection<ICommandModel> onlineMonitorContextMenu;
        protected ObservableCollection<ICommandModel> onlineDebugContextMenu;
        protected ObservableCollection<ICommandModel> onlineEditContextMenu;

        #endregion OtherCommand Property

        #region OtherCommand Member Variable

        private ICommand insertAssignCmd;
        private ICommand insertIfCmd;
        private ICommand insertRepeatCmd;
        private ICommand insertWhileCmd;
        private ICommand insertForCmd;
        private ICommand insertCaseCmd;

        #endregion OtherCommand Member Variable

        #endregion OtherCommand Function

        #region TextFoldable Function

        #region TextFoldable Member Variable

        protected ITextMarkerService textMarkerService;

        //防呆
        protected bool isFoundEnd;

        protected FoldingManager foldingManager;

        protected Thread foldingThread;

        protected AbstractDiaFoldingStrategy foldingStrategy;

        #endregion TextFoldable Member Variable

        #endregion TextFoldable Function

        #region Generic Property

        protected ProjectNotifyCenter projectNotifyCenter;

        protected GlobalVarManager globalVarManager;

        /// <summary>
        /// Read by GetFbPouByName; when it is null, that lookup returns null.
        /// </summary>
        protected PouManager pouManager;
        /// <summary>
        /// Read by GetDutByName; when it is null, that lookup returns null.
        /// </summary>
        protected DutManager bv;

        #endregion Generic Property

        protected int startOffset;
        protected int endOffset;
        protected string currentFileName;
        protected object pouOrDut;
        protected FindReplaceMgr searchManager;
        protected object contentId;

        protected abstract void AddErrorItems();
        /// <summary>
        /// Derived classes decide how the bound POU or data type is stored and exposed; the
        /// pouOrDut field is available for that.
        /// </summary>
        public abstract object PouOrDut { get; set; }

        public abstract string ContentName { get; }

        /// <summary>
        /// Derived classes implement OnPouToDoc as public and OnDocToPou as protected, so only the
        /// first can be called from outside the class hierarchy.
        /// </summary>
        public abstract void OnPouToDoc();

        protected abstract void OnDocToPou();

        protected abstract void PouOrDut_DetachEvents();
    }
}
