/*
 * Handles the toolbar, debug and online-edit commands sent to the ladder canvas, answers the focus
 * and read-only questions used by common edit commands, and attaches or detaches event handlers on
 * the shared active editors and overlay shapes. Editor and overlay handlers are attached in
 * BindingEditingMode and removed in UnBindingEditingMode. iBindingEditingCount makes the attach
 * run once until the detach resets it. BindingCanvasGraphicalModelEvent registers this canvas as
 * GraphicCanvasData.EventObject so the model can call back into the IGraphicEventObject methods at
 * the end. Most of those callbacks pass straight through to the canvas's own events, or return a
 * default when nothing is subscribed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using DevExpress.Mvvm.Native;
using PelreLin.DranoVel.UIFramework.Mvvm;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using System.Windows.Ink;
using DevExpress.Diagram.Core;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.Project.UI.Module;
using ICSharpCode.AvalonEdit;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using System.Xaml;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        /// <summary>
        /// Inserts an empty parallel block above the current focus point. The hit type depends on
        /// whether anything on the canvas currently has focus.
        /// </summary>
        public void OnToolbarEmptyBlockParallelAbove()
        {
            // Moves keyboard focus onto the canvas so later key presses reach it rather than the
            // toolbar.
            Keyboard.Focus(this);

            // Insertion is refused on a transition output: an error message is shown and nothing
            // is inserted or hidden.
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            // Left is the fallback used when no shape, line, default line or area selection is
            // visible.
            HIT_TYPE hitTypeToInsert = HIT_TYPE.Left;

            // When any of these is visible, the hit type comes from ActiveShape.ObjectType with
            // the up direction. This holds even when the visible element is a line or an area
            // selection rather than the shape.
            if (ActiveShape.Visibility == System.Windows.Visibility.Visible || ActiveLine.Visibility == System.Windows.Visibility.Visible || ActiveDefaultLine.Visibility == System.Windows.Visibility.Visible
                || IsShowActiveAreaSelection())
                hitTypeToInsert = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.IDIR_UP);

            BlockInfo blockInfo = new BlockInfo(false, false);
            InsertBlock(blockInfo, hitTypeToInsert, INSTRUCTION_TYPE.BLOCK_FUN, 0);

            // Open editors and the area selection are closed only after the insert, so the focus
            // state read above is still in place when the insertion point is chosen.
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// This handler, and each handler below it through DownloadOnlineEditContent except the
        /// breakpoint toggle, only focuses the canvas and closes open editors and the area
        /// selection.
        /// </summary>
        public void OnToolbarWizard()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnToolbarPrevError()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnToolbarNextError()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnToolbarEdit()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugStart()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugStop()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Toggles a breakpoint on the focused block. ActiveShape.NetworkID is used both to find
        /// the network's index and to fetch its data. If the network or the block can't be found,
        /// block stays null and nothing is toggled.
        /// </summary>
        public void OnDebugSetUnsetBreakpoint()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
            long blockUUID = ActiveShape.NetworkID;
            // The index is kept separately because ProgramLocation takes the network's position,
            // not its UUID.
            int networkIndex = GraphicCanvasData.FindNetworkIndexByID(blockUUID);
            var networkData = GraphicCanvasData.FindNetworkByUUID(blockUUID) as NetworkCanvasData;
            var block = networkData?.FindBlockByUUID(ActiveShape.ID) as BlockCanvasData;

            if (block != null)
            {
                // The location carries the network index and the block's CompilerRefGuid. For
                // inline SDL blocks, InlineBlockSequence is also set from InlineBlockIndex so the
                // location points inside the inline block.
                var location = new ProgramLocation(String.Empty, null, networkIndex, block.CompilerRefGuid);
                if (block.ObjectType == OBJECT_TYPE.ObjSCInlineSdl)
                    location.InlineBlockSequence = block.InlineBlockIndex;

                // The block and its location are both handed to ToggleBreakPoint, which decides
                // whether to set or clear.
                ToggleBreakPoint(block, location);
            }
        }
        public void OnDebugNextBreakpoint()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugStepOver()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugTraceInto()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugStepOut()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugGoToCurrentStep()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugClearBreakpoint()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugContinueRun()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugStopContinueRun()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnDebugBreakpointCondition()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnlineEditStart()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnlineEditStop()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void DownloadOnlineEditContent()
        {
            Keyboard.Focus(this);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Delegates the classification to GraphicCanvasData.
        /// </summary>
        public bool IsBasicLadderBlock(OBJECT_TYPE objType)
        {
            return GraphicCanvasData.IsBasicLadderBlock(objType);
        }

        /// <summary>
        /// Delegates to GraphicCanvasData.IsOutLinkBlockHandler.
        /// </summary>
        public bool IsOutLinkBlock(OBJECT_TYPE objType)
        {
            bool isOutLink = GraphicCanvasData.IsOutLinkBlockHandler(objType);
            return isOutLink;
        }

        #region ICommonEdit interface
        /// <summary>
        /// True only when the canvas has networks but CurrentNetworkIndex does not resolve to a
        /// NetworkCanvasData. An empty canvas (NetworkCount 0) always reports false, even though no
        /// network can be found.
        /// </summary>
        public bool IsNoFocusOnNetwork()
        {
            var network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            bool isNoFocus = GraphicCanvasData.NetworkCount != 0 && network == null;
            return isNoFocus;
        }

        /// <summary>
        /// Focus counts as network-only when no editor is open and neither a focus shape nor a
        /// focus line is shown.
        /// </summary>
        public bool IsFocusOnNetworkOnly()
        {
            bool isFocusOnNetwork = !(IsOnActiveEditorMode() || IsShowActiveFocusShape() || IsShowActiveFocusLine());
            return isFocusOnNetwork;
        }

        public bool IsFocusedBlockLineOnly()
        {
            // Compares ActiveLine's visibility with this canvas's own Visibility property, not
            // with the Visible constant.
            bool isFocusOnLineOnly = (ActiveLine.Visibility == Visibility);
            return isFocusOnLineOnly;
        }

        /// <summary>
        /// False unless the current network exists, a focus shape is shown, and ActiveShape.ID
        /// resolves to a BlockBase in that network. In that case the network decides whether the
        /// block sits in a branch inlink.
        /// </summary>
        public bool IsFocusedBlockInBranchInlink()
        {
            bool isInBranchInlink = false;

            var network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            if (network != null && IsShowActiveFocusShape())
            {
                var addressBlock = network.FindBlockByUUID(ActiveShape.ID) as BlockBase;
                if (addressBlock != null)
                    isInBranchInlink = network.IsBlockInBranchInlink(addressBlock);
            }

            return isInBranchInlink;
        }

        /// <summary>
        /// Same guards as above. The network checks the tail position using both the shape's ID and
        /// its object type.
        /// </summary>
        public bool IsFocusOnNetworkTailBlock()
        {
            bool isFocusOnNetwork = false;
            var network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            if (network != null && IsShowActiveFocusShape())
            {
                isFocusOnNetwork = network.IsFocusOnTailBlock(ActiveShape.ID, ActiveShape.ObjectType);
            }
            return isFocusOnNetwork;
        }

        public bool IsFocusOnActiveShape()
        {
            return IsShowActiveFocusShape();
        }

        /// <summary>
        /// True when any one of the symbol, comment, online value or inline editors is shown.
        /// </summary>
        public bool IsOnActiveEditorMode()
        {
            bool isActiveEditorMode = false;
            if (IsShowActiveEditor() || IsShowActiveCmntEditor() || IsShowActiveOnlineValueEditor() || IsShowActiveInlineEditor())
            {
                isActiveEditorMode = true;
            }
            return isActiveEditorMode;
        }

        /// <summary>
        /// Editing is allowed in NORMAL mode, or in ONLINEEDIT mode when this canvas has been made
        /// the online-edit target through SetOnlineEditable. Every other combination is read-only,
        /// including ONLINEEDIT on a canvas that is not the target.
        /// </summary>
        public bool IsReadOnlyMode()
        {
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.NORMAL)
                return false;

            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT && isOnlineEditTarget)
                return false;

            return true;
        }

        public bool IsOnlineEditTarget
        {
            get { return isOnlineEditTarget; }
        }

        /// <summary>
        /// Only stores the flag. IsReadOnlyMode reads it on its next call, and nothing is refreshed
        /// here.
        /// </summary>
        public void SetOnlineEditable(bool value)
        {
            isOnlineEditTarget = value;
        }
        #endregion

        #region BindingActiveEditor
        /// <summary>
        /// Attaches drop, key, focus, validation and text-change handlers to the symbol, box,
        /// inline ST and comment editors. It is called from BindingEditingMode, and
        /// UnBindingActiveEditor removes the same set.
        /// </summary>
        private void BindingActiveEditor()
        {
            ObjSymbolEditor activeEditor = ActiveEditor;
            activeEditor.PreviewDrop += new DragEventHandler(ObjHitDropHandler);
            activeEditor.PreviewKeyUp += new KeyEventHandler(CheckNextOperationsHandler);
            activeEditor.PreviewKeyDown += new KeyEventHandler(CheckContentHandler);
            activeEditor.LostFocus += new RoutedEventHandler(ContentEditorLostFocusHandler);
            activeEditor.Validate += DataTypeValueValidateHandler;

            ObjBoxEditor activeBoxEditor = ActiveBoxEditor;
            activeBoxEditor.PreviewKeyDown += new KeyEventHandler(CheckContentHandler);
            activeBoxEditor.LostFocus += new RoutedEventHandler(ContentEditorLostFocusHandler);
            activeBoxEditor.TextChanged += new TextChangedEventHandler(ContentEditorTextChangedHandler);

            // The inline editor is wired only when InlineSTView currently holds an STView.
            if (InlineSTView is STView activeInlineEditor)
            {
                activeInlineEditor.PreviewKeyDown += new KeyEventHandler(CheckContentHandler);
                activeInlineEditor.LostFocus += new RoutedEventHandler(InlineEditorLostFocusHandler);

                // The mouse handlers are removed before being added, so repeated binding leaves
                // exactly one subscription of each. Removing a handler that was never added has no
                // effect.
                activeInlineEditor.MouseLeftButtonDown -= InlineST_MouseLeftButtonDown;
                activeInlineEditor.MouseMove -= InlineST_MouseMove;
                
                activeInlineEditor.MouseLeftButtonDown += InlineST_MouseLeftButtonDown; 
                activeInlineEditor.MouseMove += InlineST_MouseMove;
            }

            // The comment editor has its own key and lost-focus handlers, but it shares
            // ContentEditorTextChangedHandler with the box editor through EditValueChanged.
            ObjCommonEditor activeCmntEditor = ActiveCmntEditor;
            activeCmntEditor.PreviewKeyDown += new KeyEventHandler(CheckCommentOperationsHandler);
            activeCmntEditor.LostFocus += new RoutedEventHandler(CmntEditorLostFocusHandler);
            activeCmntEditor.IsVisibleChanged += new DependencyPropertyChangedEventHandler(ContentEditorVisibilityChangedEventHandler);
            activeCmntEditor.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(ContentEditorTextChangedHandler);
        }

        /// <summary>
        /// Supplies the decimal-place setting stored in GraphicCanvasData.
        /// </summary>
        private int OnGetNumberOfDecimalPlaceHandler()
        {
            return GraphicCanvasData.DecimalPlace;
        }
        #endregion

        #region BindingEditingMode / UnBindingEditingMode
        /// <summary>
        /// iBindingEditingCount acts as a guard. Binding happens only when it is 0, and it is
        /// raised to 1 first, so repeated calls add no duplicate handlers until
        /// UnBindingEditingMode resets it.
        /// </summary>
        private void BindingEditingMode()
        {
            if (iBindingEditingCount == 0)
            {
                ++iBindingEditingCount;
                BindingActiveEditor();
                ActiveEditorInstructionWizard.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnFindInstruction);
                // On the active shape, left-click focuses the canvas, right-click opens the
                // shape's actions, and mouse movement drives pin tooltips.
                UIElement activeNodeItemShape = ActiveShape;
                activeNodeItemShape.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(FocusCanvasHandler);
                activeNodeItemShape.PreviewMouseRightButtonDown += new MouseButtonEventHandler(OnHitActiveShapeActionHandler);
                activeNodeItemShape.PreviewMouseMove += new MouseEventHandler(ActiveShape_PreviewMouseMove);

                // ActiveLine carries the vertical-line dragging events: start, stop, connect,
                // allowed hover rectangle and hiding the dragging arrows.
                ObjActiveShape activeLineShape = ActiveLine;
                activeLineShape.OnConnectVerticalLineEvent += new ConnectVerticalLineHandler(OnConnectVerticalLineHandler);
                activeLineShape.OnHideAllDraggingArrowEvent += new HideAllDraggingArrowHandler(OnHideAllDraggingArrowHandler);
                activeLineShape.PreviewMouseRightButtonDown += new MouseButtonEventHandler(OnHitActiveLineActionHandler);

                activeLineShape.OnStartVerticalLineEvent += new StartVerticalLineHandler(OnStartVerticalLineHandler);
                activeLineShape.OnStopVerticalLineEvent += new EventHandler(OnStopVerticalLineHandler);
                activeLineShape.OnShowAllowedHoverRectByVerticalLineEvent += new EventHandler(OnShowAllowedDraggingRectByVerticalLineHanlder);

                // Cast to UIElement so the preview mouse events can be attached.
                UIElement activeAreaSelection = (UIElement)ActiveAreaSelectionShape;
                activeAreaSelection.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnAreaSelectionUnSelectingHandler);
                activeAreaSelection.PreviewMouseRightButtonDown += new MouseButtonEventHandler(OnHitActiveAreaSelectionActionHandler);

                // Only the ActiveVerticalLines getter is run here; its result is discarded.
                _ = ActiveVerticalLines;
            }
        }

        /// <summary>
        /// Finds the block behind the active shape, then the first part that is an ObjBlock whose
        /// HighlightArea contains the mouse position. The position is taken relative to the shape.
        /// Nothing happens if the network or block is missing or no area is hit. Otherwise the
        /// network shows the pin tooltip for that part.
        /// </summary>
        private void ActiveShape_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            NetworkCanvasData curNetData = GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData;
            BlockBase curBlockData = curNetData?.FindBlockByUUID(activeShape.ID) as BlockBase;
            if (curBlockData != null)
            {
                var mousePos = e.GetPosition(activeShape);
                ObjectBase hitPinObject = curBlockData.BlockParts.OfType<ObjectBase>().FirstOrDefault(x => x is ObjBlock && x.HighlightArea.Contains(mousePos));
                if (hitPinObject != null)
                {
                    curNetData.OnPopupPinsTooltip(hitPinObject, e);
                }
            }
        }

        /// <summary>
        /// Reverses BindingActiveEditor. Each -= with a new delegate matches the handler added
        /// earlier, because delegates compare equal by target and method.
        /// </summary>
        private void UnBindingActiveEditor()
        {
            ObjSymbolEditor activeEditor = ActiveEditor;
            activeEditor.PreviewDrop -= new DragEventHandler(ObjHitDropHandler);
            activeEditor.PreviewKeyUp -= new KeyEventHandler(CheckNextOperationsHandler);
            activeEditor.PreviewKeyDown -= new KeyEventHandler(CheckContentHandler);
            activeEditor.LostFocus -= new RoutedEventHandler(ContentEditorLostFocusHandler);
            activeEditor.Validate -= DataTypeValueValidateHandler;

            // Also detaches VarInstance_PropertyChanged from the editor's current VarInstance when
            // there is one, so the editor's variable stops notifying this canvas.
            if (activeEditor.VarInstance != null)
            {
                activeEditor.VarInstance.PropertyChanged -= VarInstance_PropertyChanged;
            }

            ObjBoxEditor activeBoxEditor = ActiveBoxEditor;
            activeBoxEditor.PreviewKeyDown -= new KeyEventHandler(CheckContentHandler);
            activeBoxEditor.LostFocus -= new RoutedEventHandler(ContentEditorLostFocusHandler);
            activeBoxEditor.TextChanged -= new TextChangedEventHandler(ContentEditorTextChangedHandler);

            if (InlineSTView is STView activeInlineEditor)
            {
                activeInlineEditor.PreviewKeyDown -= new KeyEventHandler(CheckContentHandler);
                activeInlineEditor.LostFocus -= new RoutedEventHandler(InlineEditorLostFocusHandler);

                // In ONLINE_MONITOR mode the inline ST mouse handlers stay attached. The
                // remove-then-add in BindingActiveEditor keeps them from doubling on the next
                // bind.
                if (OnlineMode != ProgrammingDef.ONLINE_MODE.ONLINE_MONITOR)
                {
                    activeInlineEditor.MouseLeftButtonDown -= InlineST_MouseLeftButtonDown;
                    activeInlineEditor.MouseMove -= InlineST_MouseMove;
                }
            }

            ObjCommonEditor activeCmntEditor = ActiveCmntEditor;
            activeCmntEditor.PreviewKeyDown -= new KeyEventHandler(CheckCommentOperationsHandler);
            activeCmntEditor.LostFocus -= new RoutedEventHandler(CmntEditorLostFocusHandler);
            activeCmntEditor.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(ContentEditorVisibilityChangedEventHandler);
            activeCmntEditor.EditValueChanged -= new DevExpress.Xpf.Editors.EditValueChangedEventHandler(ContentEditorTextChangedHandler);
        }

        /// <summary>
        /// Runs only when a binding is active, and resets the guard to 0 so BindingEditingMode can
        /// attach again. It detaches the same editor, shape, line and area-selection handlers that
        /// binding added.
        /// </summary>
        private void UnBindingEditingMode()
        {
            if (iBindingEditingCount > 0)
            {
                iBindingEditingCount = 0;
                UnBindingActiveEditor();
                ActiveEditorInstructionWizard.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnFindInstruction);
                UIElement activeNodeItemShape = ActiveShape;
                activeNodeItemShape.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(FocusCanvasHandler);
                activeNodeItemShape.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(OnHitActiveShapeActionHandler);
                activeNodeItemShape.PreviewMouseMove -= new MouseEventHandler(ActiveShape_PreviewMouseMove);

                ObjActiveShape activeLineShape = ActiveLine;
                activeLineShape.OnConnectVerticalLineEvent -= new ConnectVerticalLineHandler(OnConnectVerticalLineHandler);
                activeLineShape.OnHideAllDraggingArrowEvent -= new HideAllDraggingArrowHandler(OnHideAllDraggingArrowHandler);
                activeLineShape.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(OnHitActiveLineActionHandler);

                activeLineShape.OnStartVerticalLineEvent -= new StartVerticalLineHandler(OnStartVerticalLineHandler);
                activeLineShape.OnStopVerticalLineEvent -= new EventHandler(OnStopVerticalLineHandler);
                activeLineShape.OnShowAllowedHoverRectByVerticalLineEvent -= new EventHandler(OnShowAllowedDraggingRectByVerticalLineHanlder);

                UIElement activeAreaSelection = (UIElement)ActiveAreaSelectionShape;
                activeAreaSelection.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnAreaSelectionUnSelectingHandler);
                activeAreaSelection.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(OnHitActiveAreaSelectionActionHandler);
            }
        }
        #endregion

        #region Implementation function about GraphicCanvasData
        /// <summary>
        /// Sets this canvas as the model's EventObject so the model's callbacks reach the
        /// IGraphicEventObject methods below. It also passes on ProjectEventObject. When that
        /// object exists, it receives the model's SymbolMode.
        /// </summary>
        private void BindingCanvasGraphicalModelEvent()
        {
            GraphicCanvasData.EventObject = this;
            GraphicCanvasData.ProjectEventObject = ProjectEventObject;
            if (GraphicCanvasData.ProjectEventObject != null)
            {
                GraphicCanvasData.ProjectEventObject.SetSymbolMode(GraphicCanvasData.SymbolMode);
            }
        }

        /// <summary>
        /// Only clears IsOpenEditing. EventObject and ProjectEventObject stay set on the model. A
        /// null GraphicCanvasData is skipped.
        /// </summary>
        private void UnBindingCanvasGraphicalModelEvent()
        {                   
            if (GraphicCanvasData != null)
            {
                GraphicCanvasData.IsOpenEditing = false;
            }
        }
        #endregion

        #region IGraphicEventObject interface
        /// <summary>
        /// Width is the larger of RealBoundary.X and the background boundary's X. Height is
        /// RealBoundary.Y unchanged. Example: real (800, 600) with background (1000, 900) gives
        /// (1000, 600).
        /// </summary>
        public Point GetGraphicRealBoundary()
        {
            Point backgroundBoundary = GraphicCanvasData.MaxBackgroundBoundary();
            Point graphicRealBoundary = new Point(GraphicCanvasData.RealBoundary.X, GraphicCanvasData.RealBoundary.Y);
            if (graphicRealBoundary.X < backgroundBoundary.X)
            {
                graphicRealBoundary.X = backgroundBoundary.X;
            }
            return graphicRealBoundary;
        }

        /// <summary>
        /// Copies the size into CanvasWidth and CanvasHeight, writing each one only when it differs
        /// from the current value.
        /// </summary>
        public void OnGraphicalSizeChangedHandler(Size size, Point graphicRealBoundary)
        {
            int ignoreUIChangedNotificationCount = 0;
            if (CanvasWidth != size.Width)
            {
                CanvasWidth = size.Width;
            }
            if (CanvasHeight != size.Height)
            {
                CanvasHeight = size.Height;
            }
            if (ignoreUIChangedNotificationCount != 0)
            {
                if (OnIgnoreUIChangedNotificationEvent != null)
                    OnIgnoreUIChangedNotificationEvent();
            }
        }

        /// <summary>
        /// Asks the subscriber whether this content is a POU member, and answers false when nobody
        /// is subscribed.
        /// </summary>
        public bool OnIsPouMemberHandler()
        {
            return OnIsPouMemberEvent != null ? OnIsPouMemberEvent() : false;
        }

        /// <summary>
        /// A forced change sets IsProjectModified at once, whatever the readiness or mode.
        /// Otherwise the parameterless overload applies its readiness and mode rules.
        /// </summary>
        public void OnContentModifiedByOperationHandler(bool isForceModified)
        {
            if (isForceModified)
            {
                LDWorkSheet.IsProjectModified = true;
            }
            else
            {
                OnContentModifiedByOperationHandler();
            }
        }

        /// <summary>
        /// The project is marked modified only after initialization, and only in NORMAL or
        /// ONLINEEDIT mode, so edits in other modes leave the flag alone. In ONLINEEDIT the visible
        /// device list is refreshed even before initialization is ready.
        /// </summary>
        public void OnContentModifiedByOperationHandler()
        {
            if (IsInitializationReady)
            {
                if (OnlineMode == ProgrammingDef.ONLINE_MODE.NORMAL 
                    || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT)
                {
                    LDWorkSheet.IsProjectModified = true;
                }
            }
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT)
            {
                OnUpdateVisibleDeviceListHandler();
            }
        }

        public void OnContentLoadingHandler()
        {
            if (!IsInitializationReady)
            {
                bool isLoadContentOnly = IsLoadContentOnly;
            }
        }

        /// <summary>
        /// Raises OnContentChangedEvent unless the canvas is only loading content, so a pure load
        /// does not report changes.
        /// </summary>
        public void OnContentChangedHandler()
        {
            if (!IsLoadContentOnly)
            {
                if (OnContentChangedEvent != null)
                    OnContentChangedEvent();
            }
        }

        /// <summary>
        /// The ref values go to the subscriber, which may overwrite them. With no subscriber they
        /// come back unchanged and the result is false.
        /// </summary>
        public bool OnGetViewportHorizontalInfoHandler(ref double viewContentHorizontalOffset, ref double viewportWidth, ref double zoomValue)
        {
            bool isSucceed = false;
            if (OnGetViewportHorizontalInfoEvent != null)
            {
                isSucceed = OnGetViewportHorizontalInfoEvent(ref viewContentHorizontalOffset, ref viewportWidth, ref zoomValue);
            }
            return isSucceed;
        }

        /// <summary>
        /// Forwards the branch deletion to the subscriber, if any. isRemoveCloseBranchOnly is
        /// passed through unchanged.
        /// </summary>
        public void OnDeleteNetworkBranchHandler(long networkID, long blockID, bool isRemoveCloseBranchOnly)
        {
            if (OnDeleteNetworkBranchEvent != null)
                OnDeleteNetworkBranchEvent(networkID, blockID, isRemoveCloseBranchOnly);
        }

        public void OnDeleteNetworkBranchChildBlocksHandler(long networkID, long blockID)
        {
            if (OnDeleteNetworkBranchChildBlocksEvent != null)
                OnDeleteNetworkBranchChildBlocksEvent(networkID, blockID);
        }

        /// <summary>
        /// Forwards the scroll request with the network index and target rectangle to the
        /// subscriber, if any.
        /// </summary>
        public void OnScrollToNetworkHandler(int networkIndex, double horizentalPos, double verticalPos, double width, double height)
        {
            if (OnScrollToNetworkEvent != null)
                OnScrollToNetworkEvent(networkIndex, horizentalPos, verticalPos, width, height);
        }

        /// <summary>
        /// "LibraryItem" is the drag-data format shared by this check, the format getter and the
        /// data getter below.
        /// </summary>
        public bool OnIsDragDropLibraryDataHandler(DragEventArgs e)
        {
            bool isDragLibraryData = e.Data.GetDataPresent("LibraryItem");
            return isDragLibraryData;
        }

        public string OnGetDragDropLibraryDataFormatHandler()
        {
            return "LibraryItem";
        }

        /// <summary>
        /// Records whether the current drag is over an arrow in IsDragDropHitOnArrow.
        /// </summary>
        public void OnHitOnArrowHandler(bool isHit)
        {
            IsDragDropHitOnArrow = isHit;
        }

        /// <summary>
        /// Toolbar commands dragged as "ProgrammingCommand" are refused on rect arrows when their
        /// insert direction is up or down. Any other data, or null args, is allowed. Example: a
        /// button whose name maps to IDIR_UP returns false.
        /// </summary>
        public bool OnIsAllowHitOnRectArrowHandler(DragEventArgs e)
        {
            bool isAllow = true;
            if (e != null && e.Data.GetDataPresent("ProgrammingCommand"))
            {
                // The dragged data is read as a BarButtonItem, and its name selects the insert
                // direction through GetToolButtonInsertDirection.
                string buttonItemName = (e.Data.GetData("ProgrammingCommand") as DevExpress.Xpf.Bars.BarButtonItem).BarItemName.ToString();
                INSERT_DIRECTION insertPosition = GetToolButtonInsertDirection(buttonItemName);
                if (insertPosition == INSERT_DIRECTION.IDIR_UP || insertPosition == INSERT_DIRECTION.IDIR_DOWN)
                {
                    isAllow = false;
                }
            }
            return isAllow;
        }

        public bool OnIsAllowHitOnDirectionArrowHandler(DragEventArgs e)
        {
            // ## ALL Is allow ##
            return true;
        }

        public object OnGetDragDropLibraryDataHandler(DragEventArgs e)
        {
            return e.Data.GetData("LibraryItem");
        }

        /// <summary>
        /// Forwards the dropped toolbox item, hit type and target block to the subscriber, if any.
        /// </summary>
        public void OnDragDropInsertInstructionHandler(UIFramework.Modules.ToolBox.ToolBoxItem item, HIT_TYPE hitType, long targetBlockID = 0)
        {
            if (OnDragDropInsertInstructionEvent != null)
                OnDragDropInsertInstructionEvent(item, hitType, targetBlockID);
        }

        public void OnDragDropInsertCommandHandler(string CommandName, HIT_TYPE hitType, long targetBlockID = 0)
        {
            if (OnDragDropInsertCommandEvent != null)
                OnDragDropInsertCommandEvent(CommandName, hitType, targetBlockID);
        }

        /// <summary>
        /// Library POU items that carry a Series are checked against the device's product type and
        /// series. On a mismatch a warning is shown and the drop is not forwarded. Other item
        /// types, or a null Series, skip the check and are forwarded.
        /// </summary>
        public void OnDragDropInsertLibraryFBHandler(object pouItem, HIT_TYPE hitType, long targetBlockID = 0)
        {
            // Check the series of function blocks
            string series = (pouItem as ProgrammingSyvoNiaPouItem)?.Series ?? (pouItem as ProgrammingUserDefinedLibraryPouItem)?.Series;
            if (series != null
                && !DeviceOption.libraryCompatiableCheck(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries, series))
            {
                var lManager = UIFrameworkManager.LanguageManager;
                OnInvalidDragDropNotification();
                return;
            }
            if (OnDragDropInsertLibraryFBEvent != null)
                OnDragDropInsertLibraryFBEvent(pouItem, hitType, targetBlockID);
        }

        /// <summary>
        /// Shows a localized warning with an OK button and an exclamation icon.
        /// </summary>
        public void OnInvalidDragDropNotification()
        {
            var lManager = UIFrameworkManager.LanguageManager;
            UIFramework.Modules.MessageBox.MessageBoxService.Show(lManager.GetString("PRG_NotAllowDrop"),
                                                               lManager.GetString("EPT_DialogBoxWarning"),
                                                               null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Asks the subscriber whether this content is a function block definition, and answers
        /// false when nobody is subscribed.
        /// </summary>
        public bool OnIsFbDefHandler()
        {
            return OnIsFbDefEvent != null ? OnIsFbDefEvent() : false;
        }

        public void OnDragDropInsertFBHandler(string FBName, HIT_TYPE hitType, long targetBlockID = 0)
        {
            if (OnDragDropInsertFBEvent != null)
                OnDragDropInsertFBEvent(FBName, hitType, targetBlockID);
        }

        /// <summary>
        /// Passes the guid to the subscriber, and answers false when nobody is subscribed.
        /// </summary>
        public bool IsMethodExistHandler(object guid)
        {
            return OnIsMethodExistEvent != null ? OnIsMethodExistEvent(guid) : false;
        }

        #endregion
    }
}
