/*
 * Code-behind for the ladder program view: it creates its own LadderViewModel, sets it as
 * DataContext and routes keyboard input between the variable table and the ladder editor. On load
 * it collapses the variable table if asked, moves to the initial bookmark once, and on the first
 * load only restores breakpoints, online state, focus and default position. Preview key-down picks
 * one action per key in a fixed priority order. The IsDefaultKeyHandle and isAllowKeyInInstruction
 * flags carry state from a key-down to the matching key-up.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Model;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Bars;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// LadderView.xaml 的交互逻辑
    /// </summary>
    public partial class LadderView : System.Windows.Controls.UserControl
    {
        #region Private member variables
        /// <summary>
        /// Set from the constructor argument; when true, the variable table and splitter rows are
        /// given zero height on load.
        /// </summary>
        private bool isHideLocalVariableView = false;
        private bool isInitialized = false;
        private bool isVariableTableExpanded = false;
        /// <summary>
        /// Becomes true near the end of the first Loaded pass and is the value the view model reads
        /// through OnIsFirstViewLoadedEvent.
        /// </summary>
        private bool isFirstViewLoaded = false;
        /// <summary>
        /// Cleared while a Ctrl key is down so Ctrl combinations aren't typed into an instruction;
        /// releasing Ctrl sets it again.
        /// </summary>
        private bool isAllowKeyInInstruction = true;
        #endregion

        #region Constructor
        public LadderView(bool IsHideLocalVariableView = false)
        {
            InitializeComponent();
            var ladderViewModel = new LadderViewModel();
            // Each handler is added only when the view model reports none registered yet, so it is
            // not attached twice.
            if (ladderViewModel.IsExpandedChangedEventCount == 0)
            {
                //Register isVariableTableExpanded changed event.
                ladderViewModel.IsExpandedChangedEvent += SetVariableTableExpanded;
            }
            if (ladderViewModel.IsFirstViewLoadedEventCount == 0)
            {
                ladderViewModel.OnIsFirstViewLoadedEvent += IsFirstViewLoadedHandler;
            }
            this.DataContext = ladderViewModel;
            this.isHideLocalVariableView = IsHideLocalVariableView;
            //Register Instruction wizard shortcut key event: Alt + I.
            this.InputBindings.Add(new KeyBinding(ladderViewModel.InstructionWizardCommand, new KeyGesture(Key.I, ModifierKeys.Alt)));
        }
        #endregion

        #region Handle OnIsFirstViewLoadedEvent event.
        /// <summary>
        /// Handle OnIsFirstViewLoadedEvent event.
        /// </summary>
        private bool IsFirstViewLoadedHandler()
        {
            return isFirstViewLoaded;
        }
        #endregion

        #region Handle LadderView loaded event.
        /// <summary>
        /// Process with LadderView load activity.
        /// </summary>
        /// <param name="sender">Event owner sender.</param>
        /// <param name="e">RoutedEventArgs.</param>
        private void LadderView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.isHideLocalVariableView)
            {
                this.GridVariableTable.Height = new GridLength(0d);
                this.GridSplitter.Height = new GridLength(0d);
            }
            //Trigger program editor view moving to initial bookmark.
            if (this.isInitialized == false && !(this.DataContext as LadderViewModel).IsRunGotoposition)
            {
                this.isInitialized = true;
                this.MoveToInitialBookmark();
            }

            if (this.isFirstViewLoaded == false)
            {
                var viewModel = this.DataContext as LadderViewModel;
                viewModel?.ReloadBreakPoint();
                viewModel?.UpdateOnlineStatus(true);
                // Goes online right away when the device info already reports an online device.
                if (viewModel.DeviceInfoObject != null && viewModel.DeviceInfoObject.IsOnline)
                {
                    viewModel.GoOnline();
                }

                viewModel?.InitFoucs();
                // Attach some events when opening program from motion.
                if (viewModel.CanVariableTableShow)
                {
                    viewModel.AttachEventsAfterViewLoaded();
                }
                // Set before GotoDefaultPosition, so anything querying IsFirstViewLoadedHandler
                // during that call already sees true.
                this.isFirstViewLoaded = true;
                viewModel.GotoDefaultPosition();
            }
        }
        #endregion

        #region Move to initial bookmark on diagram.
        /// <summary>
        /// When network object create, move to initial bookmark.
        /// </summary>
        private void MoveToInitialBookmark()
        {
            (this.DataContext as LadderViewModel)?.OnMoveToInitialNetwork();
        }
        #endregion

        #region Property is default key process.
        /// <summary>
        /// Property is default key process.
        /// </summary>
        private bool IsDefaultKeyHandle
        {
            get;
            set;
        }
        #endregion

        public void TriggerKeyEnterOnZoomEditor()
        {
            var viewModel = this.DataContext as LadderViewModel;
            // The zoom editor position is read before focus moves to the canvas, then used to
            // refocus the zoom editor at that spot.
            var position = viewModel.GetZoomEditorPosition();
            viewModel.FocusOnCanvas();
            viewModel.FocusOnZoomEditor(position);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            var viewModel = this.DataContext as LadderViewModel;
            // In the variable table only Ctrl+Shift+S is intercepted and sent to the ladder
            // tool-button handler; every other key keeps default handling.
            if (viewModel.FocusView == viewModel.VariableTableView)
            {
                if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) &&
                    (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    if (e.Key == Key.S)
                    {
                        viewModel.OnExecuteLadderToolButtonKey(e);
                        e.Handled = true;
                        return;
                    }
                }
                base.OnPreviewKeyDown(e);
            }
            else if (viewModel.FocusView == viewModel.LadderEditorView)
            {
                long networkId;
                HIT_TYPE hitType;
                long objectId;
                KeyConverter keyConverter = new KeyConverter();
                // The network, hit type and object found here are used only by the contact/coil
                // shortcut branch further down.
                var isFindCurrentBlock = viewModel.TryFindCurrentBlockInfo(out networkId, out hitType, out objectId);
                // Walks from LadderEditorView's DataContext down to the canvas view's
                // LadderCanvasVM; the result is null if any step is missing or of another type.
                var canvasVM = ((((this.DataContext as LadderViewModel).LadderEditorView as System.Windows.Controls.UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as System.Windows.Controls.UserControl)?.DataContext as LadderCanvasVM;
                // Branch order sets priority: split-button focus, toolbar editing, Insert, Escape
                // on a visible inline ST view and an open function-block inline ST editor all come
                // before the editor's own key handling.
                if (viewModel.SubFocusView is BarSplitButtonItem)
                {
                    base.OnPreviewKeyDown(e);
                } // When focused on ToolButton, keep default action.
                else if (viewModel.IsOnToolbarEditor())
                {
                    //Default action.
                    base.OnPreviewKeyDown(e);
                    IsDefaultKeyHandle = true;
                }
                else if (e.Key == Key.Insert)
                {
                    viewModel.ToggleProgrammingEditMode();
                    e.Handled = true;
                    return;
                }
                else if(e.Key == Key.Escape && viewModel.InlineSTView != null && (viewModel.InlineSTView as PelreLin.DranoVel.Programming.TextEditor.View.STView).Visibility == System.Windows.Visibility.Visible)
                {
                    canvasVM.HideActiveInlineEditor();
                }
                //function block
                else if (viewModel.IsOnActiveEditorMode() && canvasVM!=null && canvasVM.ActiveShape.ObjectType == OBJECT_TYPE.FUNCTIONBLOCK && canvasVM.InlineSTView?.Visibility == System.Windows.Visibility.Visible)
                {
                    //Default action.
                    base.OnPreviewKeyDown(e);
                    IsDefaultKeyHandle = true;
                }
                else
                {
                    // In active-edit or read-only mode, this block handles every key except F1 and
                    // returns. The other exception is direction keys in read-only mode, which fall
                    // through to the navigation branches below.
                    if (viewModel.IsOnActiveEditorMode() || viewModel.IsReadOnlyMode())
                    {
                        if (e.Key != Key.F1)
                        {
                            if ((!viewModel.IsDirectionKey(e)) || !viewModel.IsReadOnlyMode())
                            {
                                //try open st edit for function block
                                if (e.Key == Key.Return && canvasVM != null && canvasVM.ActiveShape.ObjectType == OBJECT_TYPE.FUNCTIONBLOCK && canvasVM.InlineSTView.Visibility == System.Windows.Visibility.Hidden)
                                {
                                    //Process ladder arrow key.
                                    viewModel.OnExecuteLadderDirectionKey(e);
                                    e.Handled = true;
                                    return;
                                }
                                //if key Alt + '+'
                                if ((Keyboard.IsKeyDown(Key.LeftAlt)
                                    || Keyboard.IsKeyDown(Key.RightAlt))
                                    && (Keyboard.IsKeyDown(Key.OemPlus) || Keyboard.IsKeyDown(Key.Add)))
                                {
                                    viewModel.OnBoolStatusChangeAtContact(true);
                                    return;
                                }
                                //if key Alt + '-'
                                if ((Keyboard.IsKeyDown(Key.LeftAlt)
                                     || Keyboard.IsKeyDown(Key.RightAlt))
                                    && (Keyboard.IsKeyDown(Key.OemMinus) || Keyboard.IsKeyDown(Key.Subtract)))
                                {
                                    viewModel.OnBoolStatusChangeAtContact(false);
                                    return;
                                }
                                //Default action.
                                base.OnPreviewKeyDown(e);
                                IsDefaultKeyHandle = true;
                                return;
                            }
                        }
                    }


                    // F1 is marked handled only when PopupHelp returns true, Space opens the quick
                    // menu, and other common hot keys get default handling.
                    if (viewModel.IsCommonHotKey(e))
                    {
                        if (e.Key == Key.F1)
                        {
                            if (viewModel.PopupHelp())
                                e.Handled = true;
                        }
                        else if (e.Key == Key.Space)
                        {
                            viewModel.PopupQuickMenu();
                            e.Handled = true;
                        }
                        else
                        {
                            base.OnPreviewKeyDown(e);
                            IsDefaultKeyHandle = true;
                        }
                    }
                    else if (viewModel.IsLadderToolButtonKey(e))
                    {
                        //Process ladder command button shortcut key action.
                        viewModel.OnExecuteLadderToolButtonKey(e);
                        e.Handled = true;
                    }
                    else if (viewModel.IsDirectionKey(e))
                    {
                        //Process ladder arrow key.
                        viewModel.OnExecuteLadderDirectionKey(e);
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Return || e.Key == Key.Tab)
                    {
                        //Process ladder arrow key.
                        viewModel.OnExecuteLadderDirectionKey(e);
                        e.Handled = true;
                    }
                    else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                    {
                        //We should not allow pressing ctrl key to insert instrusction.
                        this.isAllowKeyInInstruction = false;
                        return;
                    }
                    else if (CheckMatchContactOrCoilShortcuts(isFindCurrentBlock, canvasVM, hitType, keyConverter, e))
                    {
                        viewModel.ChangeContactOrCoilType(networkId, objectId, hitType, keyConverter, e);
                        e.Handled = true;
                    }
                    else if (this.isAllowKeyInInstruction && Utilities.IsValidInstructionKey(e))
                    {
                        // It is may lead to crash by opening monitor after typing.
                        if ((this.DataContext as LadderViewModel)?.IsLibraryMode == false)
                        {
                            this.OnKeyInInstruction(viewModel, e);
                        }
                        e.Handled = true;
                    }
                    else
                    {
                        //Default action.
                        base.OnPreviewKeyDown(e);
                        IsDefaultKeyHandle = true;
                    }
                }
            }
        }

        ///
        /// Key in to instruction
        /// 
        private void OnKeyInInstruction(LadderViewModel vm, KeyEventArgs e)
        {
            // Falls back to the last block when no current block is found; whatever the two
            // lookups leave in these variables is passed to KeyinInstruction.
            long outNetworkId = 0;
            HIT_TYPE outHitType = HIT_TYPE.HT_NONE;

            if (false == vm.FindCurrentBlockInfo(ref outNetworkId, ref outHitType))
            {
                vm.FindLastBlockInfo(ref outNetworkId, ref outHitType);
            }

            vm.KeyinInstruction(outNetworkId, outHitType, e);
        }

        /// <summary>
        /// Handle LadderView PreviewKeyUp event.
        /// </summary>
        /// <param name="e">KeyEventArgs.</param>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            LadderViewModel viewModel = this.DataContext as LadderViewModel;
            if (viewModel.FocusView == viewModel.VariableTableView)
            {
                base.OnPreviewKeyUp(e);
            }
            else if (viewModel.FocusView == viewModel.LadderEditorView)
            {
                // Releasing either Ctrl key re-enables typing an instruction.
                if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                {
                    //Release Ctrl key to allow pressing instrusction.
                    this.isAllowKeyInInstruction = true;
                }

                // A key-up whose key-down went to the base handler is passed to the base key-up,
                // and the flag is reset for the next key.
                if (this.IsDefaultKeyHandle)
                {
                    //Default action.
                    base.OnPreviewKeyUp(e);
                    this.IsDefaultKeyHandle = false;
                    return;
                }

                // Instruction keys were handled on key-down, so their key-up goes straight to the
                // base handler.
                if (Utilities.IsValidInstructionKey(e))
                {
                    base.OnPreviewKeyUp(e);
                    return;
                }


                //Default action.
                base.OnPreviewKeyDown(e);
                this.IsDefaultKeyHandle = true;
            }
        }

        #region Handle variable table GridSplitter event
        /// <summary>
        /// Handle hide/show variable table expander event.
        /// </summary>
        /// <param name="sender">Event owner sender.</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void GridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region Set variable table expanded property value.
        /// <summary>
        /// Set variable table expanded property value.
        /// </summary>
        /// <param name="value">Variable table expanded value.</param>
        private void SetVariableTableExpanded(bool value)
        {
            this.isVariableTableExpanded = value;
            this.OnExpandedChanged();
        }
        #endregion

        #region Process ladder editor view height when variable table expand changed.
        /// <summary>
        /// Process ladder editor view height when variable table expand changed.
        /// </summary>
        private void OnExpandedChanged()
        {
            // Expanded splits the star space 26% to the variable table and 74% to the ladder;
            // collapsed gives the table zero pixels and the ladder row all of it.
            if (this.isVariableTableExpanded)
            {
                this.GridVariableTable.Height = new GridLength(0.26, GridUnitType.Star);
                this.LdRowDefinition.Height = new GridLength(0.74, GridUnitType.Star);
            }
            else
            {
                this.GridVariableTable.Height = new GridLength(0d);
                this.LdRowDefinition.Height = new GridLength(1d, GridUnitType.Star);
            }
        }
        #endregion

        #region Check is match contact or coil shortcuts.
        /// <summary>
        /// Check is match contact or coil shortcuts.
        /// </summary>
        /// <param name="findCurrentBlock">Find current block.</param>
        /// <param name="canvasVM">LadderCanvasVM.</param>
        /// <param name="hitType">HIT_TYPE.</param>
        /// <param name="keyConverter">KeyConverter.</param>
        /// <param name="keyEventArgs">KeyEventArgs.</param>
        /// <returns>Is should change contact or coil shortcuts.</returns>
        private bool CheckMatchContactOrCoilShortcuts(bool findCurrentBlock, LadderCanvasVM canvasVM, HIT_TYPE hitType, KeyConverter keyConverter, KeyEventArgs keyEventArgs)
        {
            // Because && binds tighter than ||, the coil case (S or R with no modifiers) doesn't
            // depend on findCurrentBlock or the active area selection. The contact case (P, N or
            // slash with no modifiers) needs a found block and no active area selection. Example:
            // hit type HIT_COIL with key R and no modifiers returns true even when no current
            // block was found.
            var noModifierKeys = keyEventArgs.KeyboardDevice.Modifiers == ModifierKeys.None;
            // canvasVM is dereferenced only when findCurrentBlock is true, because && stops at the
            // first false operand.
            if (findCurrentBlock && canvasVM.IsShowActiveAreaSelection() == false && (hitType == HIT_TYPE.CONTACT && (keyEventArgs.Key == Key.P
                            || keyEventArgs.Key == Key.N || LadderViewModel.IsInputKeySlash(keyConverter, keyEventArgs))) && noModifierKeys ||
                            (hitType == HIT_TYPE.HIT_COIL && (keyEventArgs.Key == Key.S || keyEventArgs.Key == Key.R)) && noModifierKeys)
                return true;

            return false;
        }
        #endregion
    }
}
