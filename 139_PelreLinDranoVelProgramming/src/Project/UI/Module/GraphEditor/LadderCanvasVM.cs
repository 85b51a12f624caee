/*
 * Hosts the ladder-diagram editing canvas. This part inserts inline ST blocks into networks,
 * forwards ST editing commands to the active inline ST editor, and positions and focuses that
 * editor when it opens in an online mode. It also turns mouse position near the editor's edges
 * into resize state and pushes width and character-count settings to the canvas model. Toolbar
 * handlers choose a HIT_TYPE and call OnInsertInlineST, which builds a BlockInfo for
 * InsertInlineBlock; that method resolves a network and target block and calls
 * GraphicCanvasData.InsertInlineBlockUseUndoRedo. Resize handling depends on call order:
 * InlineST_MouseMove sets the border flags that InlineST_MouseLeftButtonDown later reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using ICSharpCode.AvalonEdit;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        /// <summary>
        /// Set to true by InlineST_MouseDoubleClickInsertionRequested.
        /// </summary>
        private bool isInlineSTMouseDoubleClickInsertionRequested = false;
        /// <summary>
        /// Canvas position recorded by InlineST_MouseMove when the pointer, with no button pressed,
        /// is inside the resize band of the inline ST editor.
        /// </summary>
        private Point startPoint;
        /// <summary>
        /// True while the unpressed pointer is within the resize band of the editor's right or
        /// bottom edge. InlineST_MouseLeftButtonDown turns it into InlineSTResizable.
        /// </summary>
        private bool isBorder = false;
        /// <summary>
        /// Recomputed on every mouse move over the inline ST editor. It is true when the pointer X
        /// is within 10 units of the editor's right edge, on either side.
        /// </summary>
        private bool isNearRight = false;
        /// <summary>
        /// Same rule as isNearRight, applied to the pointer Y and the editor's bottom edge.
        /// </summary>
        private bool isNearBottom = false;
        /// <summary>
        /// Resize direction chosen on left button down: "NWSE", "WE" or "NS". If neither near flag
        /// is set, it keeps its previous value.
        /// </summary>
        private string moveType = "";
        ObservableCollection<ICommandModel> operationsContextMenu = null;
        private ICommandModel onlineDisplayFormatContextMenu = null;
        private LDWorkSheet ldWorkSheet = null;
        private GraphicModel GraphicData = null;
        /// <summary>
        /// Canvas model used for network lookup, undo-aware block insertion and the symbol and
        /// block size settings.
        /// </summary>
        private GraphicProgCanvasData GraphicCanvasData = null;
        private bool m_bDontScroll = false;
        int iBindingEditingCount = 0;
        int iBindingEditingShapeCount = 0;

        private bool isUserTrigger = false;
        private bool _addSymbolCanceled = false;   // during validation to check if user cancels

        private UndoableActionManager undoavleActionManager = null;
        /// <summary>
        /// 被進入焦點的物件
        /// </summary>
        IObject FocusTempObj;

        // Remember dragging state
        UIElement elementBeingDragged = null;

        // Remember starting point of the drag
        Point origCursorLocation;

        // Current horizontal/vertical shift
        double origHorizOffset = 0;
        double origVertOffset = 0;

        // determine whether left/top offsets should be updated
        bool modifyLeftOffset = false;
        bool modifyTopOffset = false;

        // AreaDragInProgress include Left & Top
        internal bool isAreaDragInProgress = false;
        internal bool isAreaDragInProgressValidation = false;
        internal bool isAreaPreselection = false;

        /// <summary>
        /// Indicates whether element pressed mouse LButtons and drag and drop.
        /// </summary>
        internal bool isElementDragInProgress = false;

        /// <summary>
        /// Is Cache Loading
        /// true有快取可以讀取，false沒有快取
        /// </summary>
        bool isCacheLoadingMode = false;

        // inlineSTView, canvasSize, the drag properties and the active editors and shapes are declared beside their accessors in LadderCanvasVM.ConstructionAndLoading.cs.

        public Func<ProgramLocation, bool> OnSetBreakPointHandler;
        public Func<ProgramLocation, bool> OnUnsetBreakPointHandler;



        private bool isOnlineEditTarget;

        private const string EMPTY_STR = " ";
        private string objType;


        private ClipboardType clipboardItem;

        /// <summary>
        /// Holds the inline text object passed in through SetCurrentObjInlineText.
        /// </summary>
        public ObjInlineText CurrentObjInlineText { get; set; }

        /// <summary>
        /// Set to the edited object's ID whenever UpdateActiveInlineEditorContent opens the inline
        /// ST editor.
        /// </summary>
        public long CurrentObjInlineTextID { get; set; }

        /// <summary>
        /// Adds the view to ForegroundItems at most once; a null view or one already present is
        /// ignored. It is sized from the shared BlockSize active inline ST editor size.
        /// </summary>
        public void InitializeInlineSTView(STView view)
        {

            if (view != null && !ForegroundItems.Contains(view))
            {
                view.Width = BlockSize.Instance().ACTIVE_INLINE_ST_EDITOR_SIZE.Width;
                view.Height = BlockSize.Instance().ACTIVE_INLINE_ST_EDITOR_SIZE.Height;
                // InitializeTools is queued at Loaded priority, so it runs after this method has
                // added the view to ForegroundItems, not during this call.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)delegate ()
                {
                    view.InitializeTools(65);
                });
                ForegroundItems.Add(view);
            }

        }

        // Event handler for General ST Toolbar Icons
        public void OnToolbarInlineST(HIT_TYPE hitType)
        {
            // Uses the configured inline block alias as the new block's initial text.
            OnInsertInlineST(ProgrammingSettingOption.Instance().InlineBlockAlias, hitType);
		}

		/// <summary>
		/// With the defaults, the block text is "EXECUTE", the hit type is unknown, and a
		/// targetBlockID of 0 lets InsertInlineBlock pick the target itself.
		/// </summary>
		public void OnInsertInlineST(string value = @"EXECUTE", HIT_TYPE hitType = HIT_TYPE.HT_UNKNOWN, long targetBlockID = 0)
		{
			// Deactivate previous active editor and redirect focus back to canvas whenever a toolbar button is clicked
			System.Windows.Input.Keyboard.Focus(this);

            // Vertical insertion (under or above) is refused when the selection is on a transition
            // output line. The method shows an error and inserts nothing.
            if (Utilities.GetDirection(hitType) == INSERT_DIRECTION.INSERT_UNDER || Utilities.GetDirection(hitType) == INSERT_DIRECTION.INSERT_POP)
            {
                //目前出線條不支援垂直插入
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge();
                    return;
                }
            }

            // The block text comes from value, and InsertInlineBlock then places the block as an
            // ST inline block.
            BlockInfo inlineBlock = new BlockInfo(true) { Value = value };
            InsertInlineBlock(inlineBlock, hitType, INLINE_BLOCK_TYPE.ST, targetBlockID);
            // Clears any open editors and the area selection, whether or not the insertion
            // succeeded.
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Alt + Down button
        /// </summary>
        public void OnToolbarInlineSTParallelUnder()
        {
            System.Windows.Input.Keyboard.Focus(this);
            //目前出線條不支援垂直插入
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge();
                return;
            }

            // With nothing selected, the insert falls back to a mouse hit type. If a shape, line,
            // default line or area selection is visible, the hit type comes from ActiveShape's
            // object type combined with INSERT_UNDER.
            HIT_TYPE hitPreType = HIT_TYPE.HIT_MOUSE;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible
                || ActiveDefaultLine.Visibility == Visibility.Visible
                || IsShowActiveAreaSelection())
            {
                hitPreType = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.INSERT_UNDER);
            }
			// OnInsertInlineST repeats the transition-output check and also hides the editors and
			// selection, so the two calls below run again after it returns.
			OnInsertInlineST(ProgrammingSettingOption.Instance().InlineBlockAlias, hitPreType);
			HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Same flow as OnToolbarInlineSTParallelUnder, except the hit type is built with
        /// INSERT_POP, which places the block above.
        /// </summary>
        public void OnToolbarInlineSTParallelAbove()
        {
            System.Windows.Input.Keyboard.Focus(this);
            //目前出線條不支援垂直插入
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge();
                return;
            }

            HIT_TYPE hitPreType = HIT_TYPE.HIT_MOUSE;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible
                || ActiveDefaultLine.Visibility == Visibility.Visible
                || IsShowActiveAreaSelection())
            {
                hitPreType = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.INSERT_POP);
			}
			OnInsertInlineST(ProgrammingSettingOption.Instance().InlineBlockAlias, hitPreType);
			HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Forwards to the inline ST view model only while the inline editor exists and is shown;
        /// otherwise the command does nothing. The other On* ST commands below follow the same
        /// rule.
        /// </summary>
        public void OnLineComment()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                ((InlineSTView.DataContext as STViewModel)).OnLineComment();
            }
        }

        public bool CanLineComment()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                _ = InlineSTView.DataContext as STViewModel;
            }
            return true;
        }

        public void OnAssign()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                ((InlineSTView.DataContext as STViewModel)).OnInsertAssign();
            }
        }

        public bool CanInsertAssign()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                _ = InlineSTView.DataContext as STViewModel;
            }
            return true;
        }

        public void OnIf()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                ((InlineSTView.DataContext as STViewModel)).OnInsertIf();
            }
        }

        public bool CanInsertIf()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                _ = InlineSTView.DataContext as STViewModel;
            }
            return true;
        }
        
        public void OnRepeat()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                ((InlineSTView.DataContext as STViewModel)).OnInsertRepeat();
            }
        }

        public bool CanInsertRepeat()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                _ = InlineSTView.DataContext as STViewModel;
            }
            return true;
        }

        public void OnWhile()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                ((InlineSTView.DataContext as STViewModel)).OnInsertWhile();
            }
        }

        public bool CanInsertWhile()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                _ = InlineSTView.DataContext as STViewModel;
            }
            return true;
        }

        public void OnFor()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                ((InlineSTView.DataContext as STViewModel)).OnInsertFor();
            }
        }

        public bool CanInsertFor()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                _ = InlineSTView.DataContext as STViewModel;
            }
            return true;
        }

        public void OnCase()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                ((InlineSTView.DataContext as STViewModel)).OnInsertCase();
            }
        }

        public bool CanInsertCase()
        {
            if (InlineSTView != null && IsShowActiveInlineEditor())
            {
                _ = InlineSTView.DataContext as STViewModel;
            }
            return true;
        }

		/// <summary>
		/// Returns true only when GraphicCanvasData.InsertInlineBlockUseUndoRedo returns a non-null
		/// result. The transition-output and missing-network cases return false before any editors
		/// are hidden.
		/// </summary>
		public bool InsertInlineBlock(BlockInfo inlineBlock, HIT_TYPE hitType, INLINE_BLOCK_TYPE instr = INLINE_BLOCK_TYPE.ST, long targetBlockID = 0)
		{
			bool isSuccessInsert = false;
			System.Windows.Input.Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType) == INSERT_DIRECTION.INSERT_UNDER || Utilities.GetDirection(hitType) == INSERT_DIRECTION.INSERT_POP)
            {
                //目前出線條不支援垂直插入
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge();
                    return isSuccessInsert;
                }
            }

            // Creates a network below if the program has none yet, so the selected-network lookup
            // that follows has something to find.
            if (((GraphicProgBase)GraphicCanvasModel()).IsNetworkExist() == false)
            {
                // Add a new network as a starting point if not exists
                this.AddNetwork(INSERT_DIRECTION.INSERT_UNDER);
            }

            // If no network is selected, the method returns false and leaves the editors and
            // selection visible.
            NetworkCanvasData activeNetworkCanvas = GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (activeNetworkCanvas == null)
            {
                return isSuccessInsert;
            }

            // Expand network before performing a toolbar operation
            // Must make sure current network is not folding-in!!
            if (activeNetworkCanvas.IsFoldingIn()) GraphicCanvasData.ToggleNetworkFolding(activeNetworkCanvas.ID);

            // When a focus shape is shown, the default position is to the right of that shape.
            HIT_TYPE insertAt = (IsShowActiveFocusShape()) ? Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.INSERT_RIGHT) : HIT_TYPE.HT_UNKNOWN;

            long targetBlockIndex = 0;
            // With an area selection, GetAreaSelectionInsertionInfo fills insertAt and
            // targetBlockIndex through its ref arguments and reports what kind of block the
            // selection allows.
            if (IsShowActiveAreaSelection())
            {

                BLOCK_TYPE areaSelectionInsertionType =
                    GetAreaSelectionInsertionInfo(GetCurrentAreaSelection(),
                        OBJECT_TYPE.LD_OJTP_OUTLINK, ref insertAt, ref targetBlockIndex);
                // An unknown selection type is rejected with an error. BLOCK_EMPTY inserts nothing
                // and the method reports false.
                if (areaSelectionInsertionType == BLOCK_TYPE.BLOCK_TYPE_UNKNOWN)
                {
                    HideActiveAreaSelection();
                    ShowInvalidErrorMessge();
                }
                else if (areaSelectionInsertionType != BLOCK_TYPE.BLOCK_EMPTY && GraphicCanvasData.InsertInlineBlockUseUndoRedo(activeNetworkCanvas, inlineBlock, targetBlockIndex, insertAt, instr) != null)
                {
                    isSuccessInsert = true;
                }
            }
            else
            {
                // An explicit hit type wins. Otherwise the network's last recorded hit type is
                // used.
                insertAt = hitType == HIT_TYPE.HT_UNKNOWN ? activeNetworkCanvas.HitObjType : hitType;
                //找targetBlock
                targetBlockIndex = (ActiveShape.Visibility == Visibility.Visible)
                ? ActiveShape.ID : activeNetworkCanvas.HitObjsID[activeNetworkCanvas.HitObjsID.Count - 1];
                // A non-zero targetBlockID overrides the chosen target. For example, 0 keeps the
                // index found above, while 42 forces block 42.
                targetBlockIndex = (0 == targetBlockID) ? targetBlockIndex : targetBlockID; 

                // For an out-link block, the inline block gets EN enabled and ENO disabled before
                // it is inserted.
                if (IsOutLinkBlock(OBJECT_TYPE.LD_OJTP_OUTLINK))
                {
                    inlineBlock.EN = true;
                    inlineBlock.ENO = false;
                }

                if (GraphicCanvasData.InsertInlineBlockUseUndoRedo(activeNetworkCanvas, inlineBlock, targetBlockIndex, insertAt, instr) != null)
                {
					isSuccessInsert = true;
				}
			}

            // Any call that reaches this point hides the editors and selection and raises
            // OnContentChangedEvent, whether the insertion succeeded or not.
            HideActiveEditors();
            HideActiveAreaSelection();
            OnContentChangedEvent?.Invoke();
			return isSuccessInsert;
        }


        /// <summary>
        /// STEditor.
        /// </summary>
        private void UpdateActiveInlineEditorContent(UserControl activeInlineEditor, long networkID, NetworkCanvasData.ActiveEditorParameter parameter, bool isFindNext)
        {
            Keyboard.Focus(this);

            //hide editors
            HideActiveAreaSelection();
            HideActiveEditors();
            // Active editor is only avaible in ONLINE and ONLINE EDIT mode
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT ||
                OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_CMD || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT_CMD)
            {
                // Only an STView with a non-null parameter is filled; any other editor stays
                // hidden.
                if (activeInlineEditor is STView && parameter != null)
                {
                    STView inlineSTView = activeInlineEditor as STView;
					
                    inlineSTView.NetworkID = networkID;
                    inlineSTView.ID = parameter.ObjID;

                    // Set text content (by text accord with it relevant modeltype.)
                    inlineSTView.ObjectType = parameter.ObjType;
                    inlineSTView.OffsetDisplayFormatDic = parameter.OffsetDisplayFormatDic;
                    // Text and OriginalText start out equal, which keeps the text as it was when
                    // the editor opened next to any edits made in it.
                    inlineSTView.Text = parameter.Text;
                    inlineSTView.OriginalText = parameter.Text;
                    inlineSTView.ReferenceName = parameter.ReferenceName;

                    // The editor is placed at the edit area's position, shifted one unit left.
                    inlineSTView.X = parameter.EdtArea.X - 1;
                    inlineSTView.Y = parameter.EdtArea.Y;
                    inlineSTView.VerticalContentAlignment = VerticalAlignment.Top;
                    inlineSTView.HorizontalContentAlignment = parameter.TextHAlignment;
                    inlineSTView.Visibility = Visibility.Visible;
                    // Records which object the open inline editor belongs to, so later calls can
                    // find it.
                    CurrentObjInlineTextID = parameter.ObjID;
                    OnUpdateToolButtonsEnableStateEvent?.Invoke();
                    OnUpdateInlineViewCoordinateEvent?.Invoke(inlineSTView);
                    // A normal open defers keyboard focus to the dispatcher. A find-next open
                    // instead selects or scrolls to the match through FocusOnActiveInlineEditor.
                    if (!isFindNext)
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate ()
                        {
                            inlineSTView.Focus();
                        });
                    else
                        FocusOnActiveInlineEditor(inlineSTView, parameter.TextLine, parameter.TextOffset, parameter.TextLength);

                    // ONLINE reads the cache normally. Any of the other three online modes reaches
                    // the else branch and uses ReadCacheCommandMode. Both reads are skipped if the
                    // editor's DataContext is not a SimulationPropertyModel.
                    if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE)
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate ()
                        {
                            //Only for Inline ST
                            (activeInlineEditor.DataContext as SimulationPropertyModel)?.ReadCache();
                        });
                    else //ONLINEEDIT
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate ()
                        {
                            //Only for Inline ST
                            (activeInlineEditor.DataContext as SimulationPropertyModel)?.ReadCacheCommandMode();

                        });
                }
            }
            isUserTrigger = isUserTrigger;

            OnCanvasEditingNotificationEvent?.Invoke();
        }

        /// <summary>
        /// Event handler for IsVisibleTextBox changed event.
        /// </summary>
        private void InlineSTView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var visible = inlineSTView.Visibility;
        }

        /// <summary>
        /// Mousedoubleclick editor.
        /// </summary>
        private void FocusOnActiveInlineEditor(object sender, int txtLine = 0, int txtOffset = 0, int txtLength = 0, long uuid = 0, long pinID = 0)
        {
            IActiveEditor activeEditor = sender as IActiveEditor;
            (sender as UIElement).Focus();
            IObject sourceObj = sender as IObject;
            IBoundary boundary = sender as IBoundary;
            if (sourceObj.ObjectType == OBJECT_TYPE.INLINE_ST_BLOCK)
            {
                if (txtLength == 0)
                {
                    (sender as IActiveEditor).ScrollToLine(txtLine);
                }
                else
                {
                    (sender as IActiveEditor).Select(txtOffset, txtLength);
                }
                OnScrollToNetworkHandler(GraphicCanvasData.FindNetworkIndexByID(activeEditor.NetworkID), boundary.X, boundary.Y, boundary.Width, boundary.Height);
            }
        }

        /// <summary>
        /// This event handler will update the source editor with the active editor's text content
        /// "LOSE_FOCUS" event will trigger when:
        /// 1. focus was lost after a "MOUSELINBUTTONDOWN">>"MOUSELINBUTTONUP" event outside the border
        /// 2. "LOSE_FOCUS" event seems will not trigger by "KEYDOWN" events
        /// </summary>
        private void InlineEditorLostFocusHandler(object sender, RoutedEventArgs e)
        {
            // Writes the editor's current value back to the source when focus leaves it.
            SyncActiveEditorValueToText(sender);
        }

        /// <summary>
        /// LadderCavas Get InLineObjText.
        /// </summary>
        public void SetCurrentObjInlineText(ObjInlineText currentObjInlineText)
        {
            CurrentObjInlineText = currentObjInlineText;
        }

        /// <summary>
        /// Only raises a flag; this method does not insert anything itself.
        /// </summary>
        public void InlineST_MouseDoubleClickInsertionRequested()
        {
            isInlineSTMouseDoubleClickInsertionRequested = true;
        }

        /// <summary>
        /// Fr resize.
        /// </summary>
        private void InlineST_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isNearRight && isNearBottom)
            {
                moveType = "NWSE";
            }
            else if (isNearRight)
            {
                moveType = "WE";
            }
            else if (isNearBottom)
            {
                moveType = "NS";
            }
            // Resizing is enabled only if the press starts inside the border band.
            if (isBorder)
            {
                InlineSTResizable = true;
            }
        }

        /// <summary>
        /// Updates the resize cursor when the mouse moves near the inline ST editor border.
        /// </summary>
        private void InlineST_MouseMove(object sender, MouseEventArgs e)
        {
            // Position is measured in the parent canvas, assumed to be the STView's parent, so it
            // can be compared directly with Canvas.GetLeft and GetTop.
            STView stView = (STView)sender;
            Canvas parent = (Canvas)stView.Parent;
            Point currentPosition = e.GetPosition(parent);
            double borderThickness = 10.0;

            // The band spans 10 units on each side of the edge. For example, with Left 100 and
            // Width 200, any X from 290 to 310 counts as near the right edge.
            isNearRight = (currentPosition.X >= Canvas.GetLeft(stView) + stView.Width - borderThickness && currentPosition.X <= Canvas.GetLeft(stView) + stView.Width + borderThickness);
            isNearBottom = (currentPosition.Y >= Canvas.GetTop(stView) + stView.Height - borderThickness && currentPosition.Y <= Canvas.GetTop(stView) + stView.Height + borderThickness);

            // Cursor and border state are updated only while no left button is pressed, so a drag
            // in progress does not change the chosen direction.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                // Near WE and WN/WS
                if (isNearRight && isNearBottom)
                {
                    parent.Cursor = Cursors.SizeNWSE;
                    startPoint = currentPosition;
                    isBorder = true;
                }
                else if (isNearRight)
                {
                    parent.Cursor = Cursors.SizeWE;
                    startPoint = currentPosition;
                    isBorder = true;
                }
                else if (isNearBottom)
                {
                    parent.Cursor = Cursors.SizeNS;
                    startPoint = currentPosition;
                    isBorder = true;
                }
                else
                {
                    isBorder = false;
                }
            }
            else
            {
                // While the button is held, isBorder is cleared; InlineST_MouseLeftButtonDown has
                // already read it at press time.
                isBorder = false;

            }
        }


        /// <summary>
        /// Does nothing when the width is unchanged. Otherwise it sets the shared BlockSize active
        /// editor width, keeping its height, then updates the model and raises
        /// OnContentChangedEvent.
        /// </summary>
        public void SetSymbolWidth(double width)
        {
            if (GraphicCanvasData.GetSymbolWidth() != width)
            {
                // set program window data
                BlockSize blockSize = BlockSize.Instance();
                // SetBlockWidth writes the same ACTIVE_EDITOR_SIZE, so whichever of the two
                // setters ran last decides the editor width.
                blockSize.ACTIVE_EDITOR_SIZE = new Size(width, blockSize.ACTIVE_EDITOR_SIZE.Height);

                // set model data
                GraphicCanvasData.SetSymbolWidth(width);

                OnContentChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Changes only the model value; unlike the width setters, it leaves BlockSize untouched.
        /// The event fires only when the count actually changes.
        /// </summary>
        public void SetOperandChars(int charsAmount)
        {
            if (GraphicCanvasData.GetOperandChars() != charsAmount)
            {

                GraphicCanvasData.SetOperandChars(charsAmount);
                OnContentChangedEvent?.Invoke();
            }
        }

        public void SetBlockWidth(double width)
        {
            if (GraphicCanvasData.GetBlockWidth() != width)
            {
                // set program window data
                BlockSize blockSize = BlockSize.Instance();
                blockSize.ACTIVE_EDITOR_SIZE = new Size(width, blockSize.ACTIVE_EDITOR_SIZE.Height);

                // set model data
                GraphicCanvasData.SetBlockWidth(width);

                OnContentChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Same pattern as SetOperandChars, applied to the block character count.
        /// </summary>
        public void SetBlockChars(int charsAmount)
        {
            if (GraphicCanvasData.GetBlockChars() != charsAmount)
            {
                GraphicCanvasData.SetBlockChars(charsAmount);
                OnContentChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Reads the ladder colour table from the settings singleton on every access; nothing is
        /// cached here.
        /// </summary>
        public Dictionary<int, System.Drawing.Color> Colors => ProgrammingSettingOption.Instance().LDColors;
    }
}
