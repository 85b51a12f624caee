/*
 * Keeps the state of the ladder editor's insert-block toolbar button and forwards each insertion
 * request to the ladder canvas view model. The tooltip text is also the record of the last chosen
 * insertion mode, and the icon is changed to match it. Commands wrap the handlers. The insertion
 * handlers update the tooltip and icon, unless the call comes from a drag-drop, and then call the
 * LadderCanvasVM, which is looked up again on every use. OnToolbarBlockOption, IsInsertUnderAbove
 * and GetInsertDirection all read the remembered mode back by comparing the tooltip with rebuilt
 * localized strings, so the text each handler stores must match those comparisons exactly.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Model;
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    /// <summary>
    /// Exposes the block-insertion commands, the enabled and visible flags, and the remembered
    /// insertion mode through IBlockFunction.
    /// </summary>
    public class LadderEditorVMBlockFunction : UIViewModelBase, IBlockFunction
    {
        /// <summary>
        /// Called on every read of LadderCanvasVM; its result must be a LadderCanvasView whose
        /// DataContext is the canvas view model.
        /// </summary>
        Func<object> getLadderCanvasView;
        /// <summary>
        /// Called again on every read of OnlineMode, so the current status is never cached here.
        /// </summary>
        Func<ONLINE_MODE> getOnlineStatus;

        ICommand _blockOptionCommand;
        ICommand _toolbarBlockCommand;
        ICommand _toolbarEmptyBlockCommand;
        ICommand _toolbarFindBlockCommand;
        ICommand _toolbarEmptyBlockEnEnoCommand;
        ICommand _toolbarEmptyBlockParallelUnderCommand;
        ICommand _toolbarEmptyBlockParallelAboveCommand;
        /// <summary>
        /// Holds the remembered insertion mode as display text. Its first value matches the
        /// empty-block branch of OnToolbarBlockOption, so the first replay inserts a plain empty
        /// block.
        /// </summary>
        object tootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertEmptyBlock") + " " + LadderEditorKeyGesture.InsertBlockOptionString;
        /// <summary>
        /// The handlers assign this field directly, which bypasses the IconInsertBlock setter, so
        /// they raise the change notification for it themselves.
        /// </summary>
        ImageSource iconInsertBlock = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertEmptyBlock.ico"));

        public LadderEditorVMBlockFunction(Func<object> getLadderCanvasView,
            Func<ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
        }

        /// <summary>
        /// Block 操作
        /// </summary>
        public ICommand BlockOptionCommand
        {
            get
            {
                // Created on the first read and reused afterwards, so bindings always receive the
                // same command instance.
                return _blockOptionCommand ??
                    (_blockOptionCommand = DelegateCommandFactory.Create(OnToolbarBlockOption, true));
            }
        }

        public ICommand ToolbarBlockCommand
        {
            get
            {
                return _toolbarBlockCommand ??
                    (_toolbarBlockCommand = DelegateCommandFactory.Create(OnToolbarBlock, true));
            }
        }

        public ICommand ToolbarEmptyBlockCommand
        {
            get
            {
                return _toolbarEmptyBlockCommand ??
                    (_toolbarEmptyBlockCommand = DelegateCommandFactory.Create(OnToolbarEmptyBlock, true));
            }
        }

        public ICommand ToolbarFindBlockCommand
        {
            get
            {
                return _toolbarFindBlockCommand ??
                    (_toolbarFindBlockCommand = DelegateCommandFactory.Create(OnToolbarFindBlock, true));
            }
        }

        /// <summary>
        /// Calls the parameterless overload, which inserts at HIT_TYPE.GRID with no target block.
        /// </summary>
        public ICommand ToolbarEmptyBlockEnEnoCommand
        {
            get
            {
                return _toolbarEmptyBlockEnEnoCommand ??
                    (_toolbarEmptyBlockEnEnoCommand = DelegateCommandFactory.Create(OnToolbarEmptyBlockWithEnENO, true));
            }
        }

        public ICommand ToolbarEmptyBlockParallelUnderCommand
        {
            get
            {
                return _toolbarEmptyBlockParallelUnderCommand ??
                    (_toolbarEmptyBlockParallelUnderCommand = DelegateCommandFactory.Create(OnToolbarEmptyBlockParallelUnder, true));
            }
        }

        public ICommand ToolbarEmptyBlockParallelAboveCommand
        {
            get
            {
                return _toolbarEmptyBlockParallelAboveCommand ??
                    (_toolbarEmptyBlockParallelAboveCommand = DelegateCommandFactory.Create(OnToolbarEmptyBlockParallelAbove, true));
            }
        }

        /// <summary>
        /// The setter raises a change notification, and the handlers raise it once more after they
        /// call the canvas.
        /// </summary>
        public object TootipInsertBlock
        {
            get
            {
                return tootipInsertBlock;
            }

            set
            {
                tootipInsertBlock = value;
                RaisePropertyChanged("TootipInsertBlock");
            }
        }

        /// <summary>
        /// The value is kept in the base class property store through GetProperty and SetProperty,
        /// which also raise the change notifications.
        /// </summary>
        public bool BlockOperationVisible
        {
            get { return GetProperty(() => BlockOperationVisible); }
            set { SetProperty(() => BlockOperationVisible, value); }
        }

        public bool InstructionWizardOperationVisible
        {
            get { return GetProperty(() => InstructionWizardOperationVisible); }
            set { SetProperty(() => InstructionWizardOperationVisible, value); }
        }

        public bool BlockOperationEnabled
        {
            get { return GetProperty(() => BlockOperationEnabled); }
            set { SetProperty(() => BlockOperationEnabled, value); }
        }

        public bool InstructionWizardOperationEnabled
        {
            get { return GetProperty(() => InstructionWizardOperationEnabled); }
            set { SetProperty(() => InstructionWizardOperationEnabled, value); }
        }

        public bool BlockParallelEnabled
        {
            get { return GetProperty(() => BlockParallelEnabled); }
            set { SetProperty(() => BlockParallelEnabled, value); }
        }

        public ImageSource IconInsertBlock
        {
            get { return iconInsertBlock; }
            set
            {
                iconInsertBlock = value;
                RaisePropertyChanged("IconInsertBlock");
            }
        }

        /// <summary>
        /// Each reference calls the delegate, so the condition in OnToolbarBlockOption can query
        /// the status up to three times.
        /// </summary>
        private ONLINE_MODE OnlineMode
        {
            get { return getOnlineStatus(); }
        }

        private LadderCanvasVM LadderCanvasVM
        {
            // If the view is not a LadderCanvasView, `as` yields null and reading DataContext
            // throws. A DataContext of another type yields null instead, and the callers that do
            // not use `?.` would then throw.
            get { return (getLadderCanvasView() as LadderCanvasView).DataContext as LadderCanvasVM; }
        }

        public bool IsFocusOnNetworkOnly()
        {
            return LadderCanvasVM.IsFocusOnNetworkOnly();
        }
        #region Block操作 --> InsertBlock

        /// <summary>
        /// Entry point for the toolbar's insert button. It replays the remembered mode at the grid
        /// position unless editing is blocked.
        /// </summary>
        public void OnToolbarBlockOption()
        {
            Boolean isReadOnlyMode = LadderCanvasVM?.IsReadOnlyMode() ?? false;

            // In online, break or monitor mode, or when the canvas reports read-only, the block
            // operation is disabled and nothing is inserted.
            if (
                OnlineMode == ONLINE_MODE.ONLINE
                || OnlineMode == ONLINE_MODE.BREAK
                || OnlineMode == ONLINE_MODE.MODE_MONITOR
                || isReadOnlyMode
                )
            {
                BlockOperationEnabled = false;
                BlockOperationEnabled = false;
                return;
            }

            OnToolbarBlockOption(HIT_TYPE.GRID);
        }

        /// <summary>
        /// Replays the remembered insertion mode at the given hit location. targetBlockID 0 is the
        /// default used by the toolbar path.
        /// </summary>
        public void OnToolbarBlockOption(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            bool isEmptyBlockEnEno = false;
            INSERT_DIRECTION insertPosition = Model.Utilities.GetDirection(hitType, true);

            // This flag becomes true only for a drag-drop whose direction is parallel under or
            // above. It is then passed as the isDragDrop argument, so the empty-block and
            // inline-ST handlers keep the current tooltip and icon. For example, dropping with
            // PARALLEL_UNDER leaves the tooltip unchanged, while a DOWN_BELOW drop resets it.
            if (isDragDrop)
            {
                if (insertPosition == INSERT_DIRECTION.PARALLEL_UNDER || insertPosition == INSERT_DIRECTION.PARALLEL_ABOVE)
                {
                    isEmptyBlockEnEno = isDragDrop;
                }
            }

            // The branches are tested in order. Each one rebuilds a localized string plus the
            // gesture suffix and compares it with the stored tooltip, so the suffix used here must
            // match the one the handler stored.
            if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertEmptyBlock") + " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                OnToolbarEmptyBlock(hitType, targetBlockID, isEmptyBlockEnEno);
            }
            else if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertST") + " " + LadderEditorKeyGesture.InsertInlineSTOptionString)
            {
                OnToolbarInlineBlock(hitType, targetBlockID, isEmptyBlockEnEno);
            }
            else if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertEmptyBlockEN") + " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                // The drag-drop flag is not passed on here or in the find branch, so both always
                // reset the tooltip and icon.
                OnToolbarEmptyBlockWithEnENO(hitType, targetBlockID);
            }
            else if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_API_EDITOR_BASIC") + " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                OnToolbarFindBlock(hitType, targetBlockID);
            }
            else if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionUnder") +
                                                    " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                // The parallel branches ignore hitType and targetBlockID, because those handlers
                // act on the canvas's current selection. The inline-ST parallel tooltips end with
                // the ST gesture suffix and so are not matched here. They fall through to the else
                // branch.
                OnToolbarEmptyBlockParallelUnder();
            }
            else if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionAbove") +
                                                    " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                OnToolbarEmptyBlockParallelAbove();
            }
            else
            {
                // Any unmatched tooltip, including the inline-ST parallel ones, ends up here.
                // isDragDrop then defaults to false, so the tooltip is reset to the empty-block
                // text.
                OnToolbarEmptyBlock(hitType, targetBlockID);
            }
        }

        /// <summary>
        /// True only when the remembered mode is one of the two parallel block insertions that end
        /// with the block gesture suffix. The inline-ST parallel variants return false.
        /// </summary>
        public bool IsInsertUnderAbove()
        {
            bool isInsertParallelUnderAbove = false;
            if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionUnder") +
                                                   " " + LadderEditorKeyGesture.InsertBlockOptionString
                || TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionAbove") +
                                                " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                isInsertParallelUnderAbove = true;
            }

            return isInsertParallelUnderAbove;
        }

        /// <summary>
        /// Converts the remembered mode into an insert direction. Empty block, block with EN/ENO
        /// and find all give DOWN_BELOW.
        /// </summary>
        public INSERT_DIRECTION GetInsertDirection()
        {
            INSERT_DIRECTION insertDirection = default(INSERT_DIRECTION);
            if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertEmptyBlock") + " " + LadderEditorKeyGesture.InsertBlockOptionString
                || TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertEmptyBlockEN") + " " + LadderEditorKeyGesture.InsertBlockOptionString
                || TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_API_EDITOR_BASIC") + " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                insertDirection = INSERT_DIRECTION.DOWN_BELOW;
            }
            else if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionUnder") +
                                                    " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                insertDirection = INSERT_DIRECTION.PARALLEL_UNDER;
            }
            else if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionAbove") +
                                                   " " + LadderEditorKeyGesture.InsertBlockOptionString)
            {
                insertDirection = INSERT_DIRECTION.PARALLEL_ABOVE;
            }

            // When no branch matches, for example after an inline-ST insertion, the enum's default
            // value is returned.
            return insertDirection;
        }

        void OnToolbarBlock()
        {
            OnToolbarBlock(HIT_TYPE.GRID);
        }

        void OnToolbarBlock(HIT_TYPE hitType)
        {
        }

        public void OnToolbarEmptyBlock()
        {
            OnToolbarEmptyBlock(HIT_TYPE.GRID);
        }

        /// <summary>
        /// Inserts an empty block without EN/ENO. On a drag-drop call, the remembered mode and icon
        /// are left as they were.
        /// </summary>
        public void OnToolbarEmptyBlock(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (isDragDrop == false)
            {
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertEmptyBlock") + " " + LadderEditorKeyGesture.InsertBlockOptionString;
                iconInsertBlock = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertEmptyBlock.ico"));
            }

            // The false argument selects a block without EN/ENO. The EN/ENO variant passes true to
            // the same method.
            LadderCanvasVM.OnInsertBlock(false, hitType, targetBlockID);
            RaisePropertyChanged("TootipInsertBlock");
            // Needed because the icon field was assigned directly above. Without it, bindings
            // would keep showing the old icon.
            RaisePropertyChanged("IconInsertBlock");
        }

        /// <summary>
        /// Inserts an inline ST block, using the alias from the programming settings singleton.
        /// </summary>
        public void OnToolbarInlineBlock(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            // When the ST tool is not available on the canvas, the method returns before the
            // tooltip and icon change, so the previous mode stays remembered.
            if (LadderCanvasVM.OnIsToolExisted(LDToolPattern.TP_SRCTOOLDAT_ST) == false)
            {
                return;
            }

            if (isDragDrop == false)
            {
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertST") + " " + LadderEditorKeyGesture.InsertInlineSTOptionString;
                iconInsertBlock = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertST.ico"));
            }
            LadderCanvasVM.OnInsertInlineST(ProgrammingSettingOption.Instance().InlineBlockAlias, hitType, targetBlockID);
            RaisePropertyChanged("TootipInsertBlock");
            RaisePropertyChanged("IconInsertBlock");
        }

        public void OnToolbarFindBlock()
        {
            OnToolbarFindBlock(HIT_TYPE.GRID);
        }

        /// <summary>
        /// Opens the instruction finder at the given location and remembers it as the current mode
        /// unless called from a drag-drop.
        /// </summary>
        public void OnToolbarFindBlock(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (isDragDrop == false)
            {
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_API_EDITOR_BASIC") + " " + LadderEditorKeyGesture.InsertBlockOptionString;
                iconInsertBlock = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FindBlock.ico"));
            }

            LadderCanvasVM.OnFindInstruction(hitType, targetBlockID);
            RaisePropertyChanged("TootipInsertBlock");
            RaisePropertyChanged("IconInsertBlock");
        }

        void OnToolbarEmptyBlockWithEnENO()
        {
            OnToolbarEmptyBlockWithEnENO(HIT_TYPE.GRID);
        }

        /// <summary>
        /// Same flow as the empty-block handler, except that the canvas is asked for a block with
        /// EN/ENO.
        /// </summary>
        public void OnToolbarEmptyBlockWithEnENO(HIT_TYPE hitType, long targetBlockID = 0, bool isDragDrop = false)
        {
            if (isDragDrop == false)
            {
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertEmptyBlockEN") + " " + LadderEditorKeyGesture.InsertBlockOptionString;
                iconInsertBlock = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertEmptyBlockEN.ico"));
            }

            LadderCanvasVM.OnInsertBlock(true, hitType, targetBlockID);
            RaisePropertyChanged("TootipInsertBlock");
            RaisePropertyChanged("IconInsertBlock");
        }

        /// <summary>
        /// Inserts a parallel branch under the current selection. It returns without any change
        /// while vertical-line mode is active, or when focus is only on the network and no active
        /// area selection is shown.
        /// </summary>
        void OnToolbarEmptyBlockParallelUnder()
        {
            if (LadderCanvasVM.IsOnActiveVerticalLineMode())
            {
                return;
            }

            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection())
            {
                return;
            }

            // The icon is set only after both guards pass, so a rejected call leaves the icon, the
            // tooltip and the canvas untouched.
            iconInsertBlock = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelInstructionUnder.ico"));

            // When the remembered mode belongs to the inline-ST family, which all end with the ST
            // gesture suffix, the ST variant is kept. For example, after an inline-ST insertion
            // the tooltip becomes the parallel-under text with the ST suffix and the inline-ST
            // parallel insertion runs. Any other mode switches to the block variant with the block
            // suffix.
            if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertST") +
                                                " " + LadderEditorKeyGesture.InsertInlineSTOptionString
                 || TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionUnder") +
                                                    " " + LadderEditorKeyGesture.InsertInlineSTOptionString
                 || TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionAbove") +
                                                    " " + LadderEditorKeyGesture.InsertInlineSTOptionString)
            {
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionUnder") +
                                            " " + LadderEditorKeyGesture.InsertInlineSTOptionString;
                LadderCanvasVM.OnToolbarInlineSTParallelUnder();
            }
            else
            {
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionUnder") + " " + LadderEditorKeyGesture.InsertBlockOptionString;
                LadderCanvasVM.OnToolbarEmptyBlockParallelUnder();
            }
            RaisePropertyChanged("TootipInsertBlock");
            RaisePropertyChanged("IconInsertBlock");
        }

        /// <summary>
        /// Mirror of the parallel-under handler for a branch above the selection, with the same
        /// guards and the same choice between the ST and block variants.
        /// </summary>
        void OnToolbarEmptyBlockParallelAbove()
        {
            if (LadderCanvasVM.IsOnActiveVerticalLineMode())
            {
                return;
            }

            if (IsFocusOnNetworkOnly() && !LadderCanvasVM.IsShowActiveAreaSelection())
            {
                return;
            }

            iconInsertBlock = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelInstructionAbove.ico"));

            // Tests the same three ST-suffixed texts as the parallel-under handler, so switching
            // between above and under keeps an inline-ST mode.
            if (TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertST") +
                                                " " + LadderEditorKeyGesture.InsertInlineSTOptionString
                || TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionUnder") +
                                                   " " + LadderEditorKeyGesture.InsertInlineSTOptionString
                || TootipInsertBlock.ToString() == UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionAbove") +
                                                " " + LadderEditorKeyGesture.InsertInlineSTOptionString)
            {
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionAbove") +
                                            " " + LadderEditorKeyGesture.InsertInlineSTOptionString;
                LadderCanvasVM.OnToolbarInlineSTParallelAbove();
            }
            else
            {
                // The block suffix stored here is what OnToolbarBlockOption, IsInsertUnderAbove
                // and GetInsertDirection match to recognize the parallel-above mode.
                TootipInsertBlock = UIFrameworkManager.LanguageManager.GetString("PRG_InsertParallelInstructionAbove") + " " + LadderEditorKeyGesture.InsertBlockOptionString;
                LadderCanvasVM.OnToolbarEmptyBlockParallelAbove();
            }
            RaisePropertyChanged("TootipInsertBlock");
            RaisePropertyChanged("IconInsertBlock");
        }
        #endregion
    }
}
