/*
 * Hosts an AvalonEdit-based text editor whose DataContext is a CViewModel built from the given
 * KeyWordManager, and wires find shortcuts, view-model events, list navigation, zoom, validation
 * and drag-and-drop onto the editor. Toolbar buttons, project tree nodes and variables can be
 * dragged in: DragOver picks the drag effect and moves the caret under the mouse, then Drop
 * inserts text through the view model or shows a warning. The static draggedBarButton is shared
 * between the nested link control, which starts button drags, and DragOver, which clears it. The
 * DataContext must be set before the key bindings and weak events are attached because both read
 * ViewModel. Loaded runs its setup once, and Dispose removes the print subscriptions.
 */
using ICSharpCode.AvalonEdit;
using DevExpress.Xpf.Bars;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using System.Windows.Interactivity;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.UI.Utility;
using System.Windows.Media.Effects;

using System.Windows.Media.Effects;
using System.Windows.Documents.Serialization;
using System.IO.Packaging;
using System.Windows;
using PelreLin.DranoVel.Programming.TextEditor;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.VariableTable;
// using DevExpress.Data.ExpressionEditor;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Programming.TextEditor.View
{
    public partial class CView : UserControl, IDisposable
    {
        /// <summary>
        /// Format name used both when the link control builds its DataObject and when DragOver and
        /// Drop test for it, so source and target agree.
        /// </summary>
        private static string DATA_FORMATE = "BarButtonItem";
        /// <summary>
        /// Static, so it is shared by every CView: MouseDown sets it, and DragOver and MouseMove
        /// clear it; MouseMove runs the button's command only while it still holds the same button.
        /// </summary>
        private static BarButtonItem draggedBarButton = null;

        #region Properties

        /// <summary>
        /// Returns null if the DataContext has been replaced with something that is not a
        /// CViewModel.
        /// </summary>
        internal CViewModel ViewModel
        {
            get =>
                this.DataContext as CViewModel;
        }

        /// <summary>
        /// Set once in the constructor and passed on to the view model.
        /// </summary>
        internal KeyWordManager KeyWordManager { get; private set; }

        /// <summary>
        /// Reads through ViewModel, so the DataContext must still be a CViewModel when this is
        /// used.
        /// </summary>
        internal DeviceInfoObject DeviceInfoObject
        {
            get => ViewModel.DeviceInfoObject;
        }

        #endregion

        #region Data Fields

        private bool isVariableTableExpanded = true;

        #endregion

        #region Constructors

        public CView(KeyWordManager keywordManager)
        {
            InitializeComponent();

            KeyWordManager = keywordManager;
            // Must come before the bindings below, which read SearchManager through ViewModel.
            this.DataContext = new CViewModel(keywordManager);

            this.CommandBindings.Add(ViewModel.SearchManager.FindNextBinding);
            // Ctrl+F3 runs the immediate find and Shift+F3 finds backwards, next to FindNext from
            // the command binding.
            this.InputBindings.Add(new KeyBinding(ViewModel.SearchManager.ImmdeiateFindCommand, new KeyGesture(Key.F3, ModifierKeys.Control)));
            this.InputBindings.Add(new KeyBinding(ViewModel.SearchManager.FindPreviousCommand, new KeyGesture(Key.F3, ModifierKeys.Shift)));

            // Register custom setter for BarButtonItemLink
            BarItemLinkControlCreator.Default.RegisterObject(typeof(BarButtonItemLink), typeof(CustomBarButtonItemLinkControl),
                link => new CustomBarButtonItemLinkControl((BarButtonItemLink)link));
            // Work that needs the visual tree, such as finding the parent window, waits for
            // Loaded.
            this.Loaded += CView_Loaded;
            AttachWeakEvent_VM();
        }

        /// <summary>
        /// Runs once: it calls the view model's load step, records the parent window, subscribes to
        /// view-model events and then detaches itself.
        /// </summary>
        private void CView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.View_Loaded();
            UpdateParentWindow();

            // Lets the view model ask again for the hosting window after the view has moved.
            ViewModel.UpdateParentWindowEvent += UpdateParentWindow;
            ViewModel.PrintPreviewEvent += OnPrintPreview;
            ViewModel.PrintEvent += OnPrint;

            // Detaching keeps later Loaded events, such as after re-hosting, from subscribing the
            // handlers a second time.
            this.Loaded -= CView_Loaded;
        }

        /// <summary>
        /// Stores whatever FindParent returns for the enclosing Window; nothing is stored when the
        /// DataContext is not a CViewModel.
        /// </summary>
        private void UpdateParentWindow()
        {

            Window window = this.FindParent<Window>();
            if (ViewModel != null)
            {
                ViewModel.ParentWindow = window;
            }
        }
        #endregion

        #region weak event Handler
        /// <summary>
        /// Each view-model event is hooked through WeakEventHandler using add and remove delegates,
        /// with the view passed as listener; each callback acts on the Listener argument rather
        /// than capturing this.
        /// </summary>
        private void AttachWeakEvent_VM()
        {
            if (this.ViewModel != null)
            {
                WeakEventHandler.Register<CViewModel, CView>(this.ViewModel,
                                                            (source, eventHandler) => { source.OnTextEditorFocusEvent += eventHandler; },
                                                            (source, eventHandler) => { source.OnTextEditorFocusEvent -= eventHandler; },
                                                            this,
                                                            (Listener, sender, eventArgs) =>
                                                            {
                                                                Listener.OnTextEditorFocus();
                                                            });

                WeakEventHandler.Register<CViewModel, CView>(this.ViewModel,
                                                            (source, eventHandler) => { source.OnZoomToolbarEnabledEvent += eventHandler; },
                                                            (source, eventHandler) => { source.OnZoomToolbarEnabledEvent -= eventHandler; },
                                                            this,
                                                            (Listener, sender, eventArgs) =>
                                                            {
                                                                Listener.OnZoomToolbarEnabled();
                                                            });

                WeakEventHandler.Register<CViewModel, CView>(this.ViewModel,
                                                           (source, eventHandler) => { source.OnZoomToolbarDisabledEvent += eventHandler; },
                                                           (source, eventHandler) => { source.OnZoomToolbarDisabledEvent -= eventHandler; },
                                                           this,
                                                           (Listener, sender, eventArgs) =>
                                                           {
                                                               Listener.OnZoomToolbarDisabled();
                                                           });
            }
        }

        /// <summary>
        /// Focuses the host control first, then the inner AvalonEdit TextEditor when the host's
        /// Content is one.
        /// </summary>
        private void OnTextEditorFocus()
        {
            AvalonTextEditor.Focus();
            ICSharpCode.AvalonEdit.TextEditor textEditor = AvalonTextEditor.Content as ICSharpCode.AvalonEdit.TextEditor;
            if (textEditor != null)
            {
                textEditor.Focus();
            }
        }

        private void OnZoomToolbarEnabled()
        {
            ZoomToolbar.IsEnabled = true;
        }

        private void OnZoomToolbarDisabled()
        {
            ZoomToolbar.IsEnabled = false;
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// Breakpoint and bookmark lists share OnListSelected, so a mouse click on either jumps to
        /// the chosen line.
        /// </summary>
        private void OnBreakPointListSelect(object sender, MouseButtonEventArgs e)
        {
            this.OnListSelected(sender as ListView);
        }

        private void OnBookmarkListSelect(object sender, MouseButtonEventArgs e)
        {
            this.OnListSelected(sender as ListView);
        }

        /// <summary>
        /// A null list or empty selection does nothing; a selected item that is not a DocumentLine
        /// passes null to MoveCaretToLine.
        /// </summary>
        private void OnListSelected(ListView listView)
        {
            var selectedItem = listView?.SelectedItem;
            if (selectedItem != null)
            {
                ICSharpCode.AvalonEdit.Document.DocumentLine selectedLine = selectedItem as ICSharpCode.AvalonEdit.Document.DocumentLine;
                ViewModel.MoveCaretToLine(selectedLine);
            }
        }

        private void ZoomValue_Changed(object sender, TextChangedEventArgs e)
        {
            // Empty or non-integer text is ignored, so the font size changes only when the box
            // holds a whole number.
            if (!int.TryParse((sender as TextBox).Text.ToString(), out int parsedFontValue))
            {
                return;
            }
            // For example "14" sets FontSize to 14.0, while "14.5" or "" leave it unchanged.
            double changedFontValue = parsedFontValue;
            ViewModel.TextEditorView.FontSize = changedFontValue;
        }

        /// <summary>
        /// Starts from None and Handled, so any data not matched below shows the no-drop cursor; a
        /// read-only editor returns before any format is checked.
        /// </summary>
        private void AvalonTextEditor_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            if (this.DataContext is TextEditorVM)
            {
                TextEditorVM editorVM = this.DataContext as TextEditorVM;
                bool isEditorVMSender = (sender is TextEditorVM);
                // The ViewId comparison only applies when the sender is itself a TextEditorVM.
                if (editorVM.IsReadOnly || (isEditorVMSender && editorVM.ViewId != (sender as TextEditorVM)?.ViewId))
                {
                    return;
                }
            }

            // Toolbox, library, variable and toolbar-button data use Move; tree records further
            // down use Copy.
            if (e.Data.GetDataPresent("ToolBoxItem") || e.Data.GetDataPresent("LibraryItem") || e.Data.GetDataPresent("Variable") || e.Data.GetDataPresent(DATA_FORMATE))
            {
                // Moving the caret to the mouse position shows where the drop will insert, since
                // later inserts use the caret or selection.
                e.Effects = DragDropEffects.Move;
                (((this.DataContext as TextEditorVM).TextEditorView.TextArea.DefaultInputHandler.MouseSelection) as ICSharpCode.AvalonEdit.Editing.SelectionMouseHandler)?.SetCaretOffsetToMousePosition(e);
            }
            else if (e.Data.GetDataPresent(typeof(RecordDragDropData)))
            {
                e.Effects = DragDropEffects.Copy;
                (((this.DataContext as TextEditorVM).TextEditorView.TextArea.DefaultInputHandler.MouseSelection) as ICSharpCode.AvalonEdit.Editing.SelectionMouseHandler)?.SetCaretOffsetToMousePosition(e);
            }
            // Clearing here means a button dragged over the editor will not also run as a click in
            // MouseMove.
            draggedBarButton = null;
        }

        /// <summary>
        /// Each path sets isInserted when something was placed and isMsgBoxShown when a warning
        /// already appeared, so at most one warning is shown per drop.
        /// </summary>
        private void AvalonTextEditor_Drop(object sender, DragEventArgs e)
        {
            try
            {
                e.Handled = true;
                bool isInserted = false;
                bool isMsgBoxShown = false;
                if ((this.DataContext is TextEditorVM) && (this.DataContext as TextEditorVM).IsReadOnly)
                {
                    return;
                }
                // A dragged toolbar button is applied by running its command with a null
                // parameter, the same as a click.
                if (e.Data.GetDataPresent(DATA_FORMATE))
                {
                    BarButtonItem item = e.Data.GetData(DATA_FORMATE) as BarButtonItem;
                    if (item != null)
                    {
                        item.Command?.Execute(null);
                        isInserted = true;
                    }
                }

                else if (e.Data.GetDataPresent(typeof(RecordDragDropData)))
                {
                    var records = (e.Data.GetData(typeof(RecordDragDropData)) as RecordDragDropData)?.Records;
                    // Only a drag of exactly one record is handled; zero or several records fall
                    // through to the warning below.
                    if (records != null && records.Length == 1)
                    {
                        ITreeNodeItem projectTreeNode = records[0] as ITreeNodeItem;
                        string nodeName = projectTreeNode?.DisplayName;
                        if (projectTreeNode != null && !(string.IsNullOrWhiteSpace(nodeName)))
                        {
                            OnDropProjectTreeNode(ref isInserted, ref isMsgBoxShown, projectTreeNode, nodeName);
                        }
                        // A VariableModel record overwrites isInserted with the result of
                        // OnDropVariable, even if the tree-node step set it.
                        if (records[0] is VariableModel)
                        {
                            var variable = (records[0] as VariableModel)?.Variable;
                            isInserted = OnDropVariable(variable);
                        }
                        // Transitions get no warning here, since a blocked transition drop has
                        // already shown its own message.
                        if (!isInserted && !ViewModel.IsTransition)
                        {
                            ViewModel.PopupWarningMsgBox("PRG_NotAllowDrop");
                            isMsgBoxShown = true;
                        }
                    }
                }
                // Any other format, such as toolbox data, arrives here with isInserted still false
                // and gets the warning.
                if (!isInserted && !isMsgBoxShown)
                {
                    ViewModel.PopupWarningMsgBox("PRG_NotAllowDrop");
                }
                // Returns keyboard focus to the editor after the drop so the user can keep typing.
                FocusToTextEditorView();
            }
            catch (Exception)
            {
                ViewModel.PopupWarningMsgBox("PRG_NotAllowDrop");
                e.Handled = true;
            }
        }

        /// <summary>
        /// For a derived type, the drop counts only when a function-block POU with that type name
        /// exists, and its layout is printed. Any other type replaces the current selection with
        /// the variable name: with "abc" selected at offset 10, dropping "x" gives "x" at offset
        /// 10, and an empty selection inserts at the caret.
        /// </summary>
        private bool OnDropVariable(Variable variable)
        {
            bool isInserted = false;
            if (variable != null)
            {
                TextEditorVM vm = this.DataContext as TextEditorVM;
                if (variable.DataType is DerivedType)
                {
                    string derivedTypeName = (variable.DataType as DerivedType)?.Name;
                    if (vm?.GetFbPouByName(derivedTypeName) != null)
                    {
                        vm.PrintFbLayoutToTextEditorView(variable);
                        isInserted = true;
                    }
                }
                else
                {
                    var textEditor = (this.DataContext as TextEditorVM)?.TextEditorView;
                    textEditor?.Document.Replace(textEditor.SelectionStart, textEditor.SelectionLength, variable.Name);
                    isInserted = true;
                }
            }
            return isInserted;
        }

        /// <summary>
        /// Dropping the POU being edited onto itself is ignored. Offline, a function block becomes
        /// a variable of that block type and a function adds its call text. Online, only EDIT mode
        /// acts, and only function blocks, printed with a literal name. In a transition, either
        /// mode shows a warning instead.
        /// </summary>
        private void OnDropProjectTreeNode(ref bool canDrop, ref bool isMsgBoxShown, ITreeNodeItem projectTreeNode, string nodeName)
        {
            //this block includes the case of Drop offline function or FB to PRG and transition TB.
            TextEditorVM vm = this.DataContext as TextEditorVM;
            if (!vm.IsOnline)
            {
                // Comparison ignores case, so a node named "MAIN" matches a POU named "Main" and
                // is ignored.
                if (!(vm.PouOrDut as POU).Name.Equals(nodeName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    if (ViewModel.IsTransition)
                    {
                        ViewModel.PopupWarningMsgBox("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION");
                        isMsgBoxShown = true;
                        return;
                    }
                    POU pou = null;
                    if (projectTreeNode != null && vm.IsFbPouExisted(projectTreeNode.ContentId))
                    {
                        POU fbPou = vm?.GetFbPouByName(nodeName);
                        if (fbPou != null)
                        {
                            Variable variableOfFbPou = new Variable(fbPou.Name, new DerivedType(fbPou.Name), VarScope.VAR);
                            // The result of OnDropVariable is not checked, so canDrop is set even
                            // if no layout was printed.
                            OnDropVariable(variableOfFbPou);
                            canDrop = true;
                            return;
                        }
                    }
                    // Instruction or Function (Declare Function) can not drop to FB. 
                    else if (projectTreeNode != null && vm.IsFunctionPouExisted(projectTreeNode.ContentId, out pou))
                    {
                        // pou comes from the out parameter of IsFunctionPouExisted.
                        ViewModel.AddFunctionText(pou);
                        canDrop = true;
                        return;
                    }
                }
            }
            else if (vm.OnLineStatus == ONLINE_MODE.EDIT)//This block is for online.
            {
                if (!(vm.PouOrDut as POU).Name.Equals(nodeName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    if (ViewModel.IsTransition)
                    {
                        ViewModel.PopupWarningMsgBox("PRG_DONT_ALLOW_ADD_API_OR_FB_IN_TRANSITION");
                        isMsgBoxShown = true;
                        return;
                    }
                    if (projectTreeNode != null && vm.IsFbPouExisted(projectTreeNode.ContentId))
                    {
                        POU fbPou = vm?.GetFbPouByName(nodeName);
                        if (fbPou != null)
                        {
                            // Unlike offline, the layout is printed directly with a fixed literal
                            // name instead of going through OnDropVariable.
                            Variable variableOfFbPou = new Variable("?????", new DerivedType(fbPou.Name), VarScope.VAR);
                            vm.PrintFbLayoutToTextEditorView(variableOfFbPou);
                            canDrop = true;
                        }
                    }
                }
            }
        }
        #endregion EventHandler

        #region Utility
        /// <summary>
        /// After Drop Event has done, <br />
        /// Focus TextEditorView, make let user copy something
        /// </summary>
        private void FocusToTextEditorView()
        {
            ICSharpCode.AvalonEdit.TextEditor textEditor = AvalonTextEditor.Content as ICSharpCode.AvalonEdit.TextEditor;
            textEditor?.Focus();
        }

        /// <summary>
        /// Accepts whole numbers from 0 to 12; for example "5" passes, while "13", "-1" and "2.5"
        /// fail with the localized out-of-range text followed by "(0~12)".
        /// </summary>
        private void DecimalPlace_Validate(object sender, ValidationEventArgs e)
        {
            if (e.Value == null)
            {
                return;
            }

            string value = e.Value.ToString();
            if (!string.IsNullOrEmpty(e.Value.ToString()) && isDecimal(value))
            {
                // isDecimal accepts values such as "1.5". A fractional value is reported as out of
                // range.
                decimal count = decimal.Parse(value);
                if (count > 12 || count < 0 || count != decimal.Truncate(count))
                {
                    e.IsValid = false;
                    e.ErrorContent = $"{UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE")} (0~12)";
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Tests parsing by catching any exception from decimal.Parse, which uses the current
        /// culture; null or malformed text returns false.
        /// </summary>
        private bool isDecimal(string value)
        {
            try
            {
                decimal.Parse(value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Print Event Handle.
        void OnPrintPreview()
        {
        }
        void OnPrint()
        {
        }

        /// <summary>
        /// Removes only the print handlers that CView_Loaded added.
        /// </summary>
        public void Dispose()
        {
            ViewModel.PrintPreviewEvent -= OnPrintPreview;
            ViewModel.PrintEvent -= OnPrint;
        }
        #endregion

        /// <summary>
        /// Custom BarButtonItemLink because DevExpress default design does not allow
        /// BarButtonItem to be used for drag operations.
        /// </summary>
        class CustomBarButtonItemLinkControl : BarButtonItemLinkControl
        {
            /// <summary>
            /// Guards against attaching the drag handlers again when the control is loaded more
            /// than once.
            /// </summary>
            private bool isDragHandlerAttached;
            /// <summary>
            /// Built by the creator that the CView constructor registers, so every
            /// BarButtonItemLink gets this control.
            /// </summary>
            public CustomBarButtonItemLinkControl(BarButtonItemLink link) : base(link)
            {
                // Handlers are attached through WeakEventHandler wrappers rather than direct
                // method delegates.
                this.Loaded += new WeakEventHandler<RoutedEventArgs>(CustomBarButtonItemLinkControl_Loaded).Handler;
            }

            private void CustomBarButtonItemLinkControl_Loaded(object sender, RoutedEventArgs e)
            {
                // Buttons are made draggable only when they sit under a TextEditorVM DataContext.
                if (!isDragHandlerAttached && (sender as FrameworkElement)?.DataContext is TextEditorVM)
                {
                    isDragHandlerAttached = true;
                    this.PreviewMouseLeftButtonDown += new WeakEventHandler<MouseButtonEventArgs>(MouseDown_EventHandler).Handler;
                    this.MouseMove += new WeakEventHandler<MouseEventArgs>(MouseMove_EventHandler).Handler;
                }
            }

            /// <summary>
            /// If the drag ended without passing over the editor, the field still holds this button
            /// and its command runs once like a click; otherwise DragOver has cleared it and
            /// nothing runs.
            /// </summary>
            private void MouseMove_EventHandler(object sender, MouseEventArgs e)
            {
                base.OnMouseMove(e);
                var tempButton = (sender as CustomBarButtonItemLinkControl).ButtonItem;
                if (tempButton != null && tempButton == draggedBarButton)
                {
                    tempButton.Command?.Execute(null);
                }
                draggedBarButton = null;
            }

            private void MouseDown_EventHandler(object sender, MouseButtonEventArgs e)
            {
                var tempButton = (sender as CustomBarButtonItemLinkControl).ButtonItem;
                draggedBarButton = tempButton;
                DataObject dragData = new DataObject(DATA_FORMATE, draggedBarButton);
                // DragDrop.DoDragDrop blocks until the drag finishes, so DragOver and Drop run
                // before this returns.
                DragDrop.DoDragDrop(draggedBarButton, dragData, DragDropEffects.Move);
                // Marking the preview press handled stops it from reaching the button's normal
                // mouse-down handling.
                e.Handled = true;
            }
        }
    }
}
