/*
 * Routes mouse and drag-and-drop input on the ladder canvas into area selection, element dragging,
 * inline editor resizing and drop filtering. A left-button press records the cursor origin and
 * then picks a path. If the clicked shape's ID is a network, it starts an area selection.
 * Otherwise it prepares a drag of ElementBeingDragged or, when there is nothing to drag, hides the
 * editors. Mouse moves then grow the selection, shift the dragged element's Canvas offsets
 * relative to the press, or resize InlineSTView. Mouse-up ends the drag, finishes or hides the
 * selection, and dispatches network focus and right-click actions through the handler delegates.
 * The press writes isAreaDragInProgress, isElementDragInProgress, origCursorLocation and the
 * original offsets, and later moves read them, so a press must come before any move it drives.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Programming.UI.Module;
using System.Windows.Threading;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Utility;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region CST Related

        /// <summary>
        /// Focus to particular network
        /// </summary>
        /// <param name="networkID">Network UUID</param>            
        private void SetDefaultSelectedNetworkByUUID(long networkID)
        {
            // Selection state is held by GraphicCanvasData, so this wrapper only forwards the
            // network UUID.
            GraphicCanvasData.SetDefaultSelectedNetworkByUUID(networkID);
        }

        private void SetDefaultSelectedNetworkByIndex(Int32 networkIndex)
        {
            // Same forwarding as the UUID version, but the network is chosen by its position
            // index.
            GraphicCanvasData.SetDefaultSelectedNetworkByIndex(networkIndex);
        }

        /// <summary>
        /// Clear all undo record
        /// </summary>
        public void UndoRedoManagerClear()
        {
            // The null-conditional call makes clearing a no-op while UndoableActionManager is
            // still unassigned.
            UndoableActionManager?.Clear();
        }
        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Gets or sets the value indicating whether dragging is allowed
        /// in this canvas.
        /// </summary>
        public bool AllowDragging
        {
            // Backed by AllowDraggingProperty. When this is false, ElementBeingDragged reads as
            // null and discards any value assigned to it.
            get { return (bool)GetValue(AllowDraggingProperty); }
            set { SetValue(AllowDraggingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value indicating whether dragging outside the 
        /// bounds of this canvas is allowed.
        /// </summary>
        public bool AllowDragOutOfView
        {
            // OnPreviewMouseMove reads this flag. When it is false, new offsets are clamped so the
            // dragged element's rectangle stays within ActualWidth and ActualHeight.
            get { return (bool)GetValue(AllowDragOutOfViewProperty); }
            set { SetValue(AllowDragOutOfViewProperty, value); }
        }

        /// <summary>
        /// Brings the given element into the top of all UIElements in this
        /// element's canvas.
        /// </summary>
        /// <param name="element">UIElement to be brought to the top of the Z-order</param>
        public void BringToFront(UIElement element)
        {
            // Passes true to UpdateZOrder to move the element to the front; SendToBack passes
            // false for the same call.
            UpdateZOrder(element, true);
        }

        /// <summary>
        /// Sends the given element at the end of all UIElements in this
        /// element's canvas.
        /// </summary>
        /// <param name="element">UIElement to be sent to the bottom of the Z-order</param>
        public void SendToBack(UIElement element)
        {
            UpdateZOrder(element, false);
        }

        /// <summary>
        /// Gets/sets the UIElement this canvas needs to drag 
        /// </summary>
        public UIElement ElementBeingDragged
        {
            get
            {
                // Returns null whenever dragging is disabled, even if the field still holds an
                // element. Callers such as OnPreviewMouseMove therefore treat disabled dragging
                // exactly like no drag.
                if (!AllowDragging) return null;

                return elementBeingDragged;
            }
            protected set
            {
                // The previous element gives up mouse capture before being replaced. This also
                // happens when null is assigned on mouse-up, so capture is not left on an element
                // that is no longer dragged.
                if (elementBeingDragged != null)
                    elementBeingDragged.ReleaseMouseCapture();

                // Only a value that GetCanBeDragged accepts is stored while dragging is allowed.
                // Every other case leaves the field null.
                if (!AllowDragging)
                    elementBeingDragged = null;
                else if (GetCanBeDragged(value))
                {
                    elementBeingDragged = value;
                    // Capturing the mouse keeps move and button-up events coming to the element
                    // even when a fast drag takes the cursor outside its bounds.
                    elementBeingDragged.CaptureMouse();
                }
                else
                    elementBeingDragged = null;
            }
        }

        /// <summary>
        /// Walks up the visual tree to return the first UIElement Child
        /// of this canvas, otherwise null.
        /// </summary>
        /// <param name="depObj">depObj</param>
        public UIElement FindCanvasChild(DependencyObject depObj)
        {
            // Starts at the hit object and climbs toward the root, returning the first ancestor
            // that sits directly in this canvas's Children. For example, a click on a nested
            // visual inside a shape returns that shape.
            while (depObj != null)
            {
                UIElement element = depObj as UIElement;

                if (element != null && Children.Contains(element))
                    return element;

                // VisualTreeHelper.GetParent accepts only Visual or Visual3D objects. Anything
                // else, such as a content element, is walked through its logical parent instead.
                if ((depObj is Visual) || (depObj is System.Windows.Media.Media3D.Visual3D))
                    depObj = VisualTreeHelper.GetParent(depObj);
                else
                    depObj = LogicalTreeHelper.GetParent(depObj);
            }
            // Reached when the walk passes the root without meeting a direct child, for instance
            // when the click landed on the canvas background itself.
            return null;
        }

        #region Vertical Line Method

        public void OnScrollToRelativeVerticalOffset(double relativeVerticalOffset)
        {
            // Dispatcher.Invoke runs the event on the application's UI thread and blocks the
            // caller until every subscriber has run. The relative offset is passed through
            // unchanged.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (OnScrollToRelativeVerticalOffsetEvent != null)
                {
                    OnScrollToRelativeVerticalOffsetEvent(relativeVerticalOffset);
                }
            });
        }

        #endregion
        #endregion

        #region Override Methods

        /// <summary>
        /// On Preview Drag Over
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnPreviewDragOver(System.Windows.DragEventArgs e)
        {
            base.OnPreviewDragOver(e);

            // Vertical line handler
            if (ActiveVerticalLines.IsWaitConnectingLine())
            {
                // The position is read now, during this drag-over event, and captured by value for
                // the queued refresh. Send priority puts the refresh ahead of other pending
                // dispatcher work.
                Point location = e.GetPosition(this);
                Application.Current.Dispatcher.BeginInvoke(
                  System.Windows.Threading.DispatcherPriority.Send,
                  new Action(() =>
                  RefreshVerticalLine(location)
              ));
            }
        }
        /// <summary>
        /// On Preview Drop
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnPreviewDrop(System.Windows.DragEventArgs e)
        {
            base.OnPreviewDrop(e);

            // Vertical line handler
            ActiveVerticalLines.Initialization();
        }

        private void RefreshVerticalLine(Point location)
        {
            ActiveVerticalLines.RefreshLine(location);
        }

        /// <summary>
        /// On Preview Mouse Left Button Down
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Both progress flags are reset on every press, so neither an area drag nor an element
            // drag from an earlier gesture can carry into this one.
            base.OnPreviewMouseLeftButtonDown(e);
            // Reset Flag
            isAreaDragInProgress = false;
            isElementDragInProgress = false;

            // This press position is the reference point for every cursor delta computed in
            // OnPreviewMouseMove until the next press.
            origCursorLocation = e.GetPosition(this);

            // A press that does not land on a Shape child of the canvas stops here with both flags
            // false. Later moves then neither drag the element nor extend a selection through
            // those flags.
            Shape shape = FindCanvasChild(e.Source as DependencyObject) as Shape;
            if (shape == null)
                return;

            // Check If Change Focus
            var focusElement = Keyboard.FocusedElement;
            // When the DevExpress BarManager holds keyboard focus, focus is moved back to the
            // canvas so keyboard input after the click reaches the editor.
            if (focusElement?.GetType().Equals(typeof(DevExpress.Xpf.Bars.BarManager)) ?? false)
            {
                Keyboard.Focus(this);
            }

            IObject clickedObj = shape as IObject;

            long uuid = clickedObj.ID;
            // The clicked ID and object are recorded before branching, so both the network and
            // non-network paths leave the same last-clicked object behind.
            ActiveEditor.PreSymbolID = clickedObj.ID;
            // Record Focus Object
            FocusTempObj = clickedObj;

            // Area Selection
            if (((GraphicProgBase)GraphicCanvasModel()).IsNetwork(uuid))
            {
                // A shape whose ID the model recognises as a network starts an area selection,
                // never an element drag.
                isAreaDragInProgress = true;
                isElementDragInProgress = false;

                HideActiveAreaSelection();

                // Double Click - Router
                if (e.ClickCount == 2 && clickedObj.ObjectType != OBJECT_TYPE.NETWORK_COIL && clickedObj.ObjectType != OBJECT_TYPE.NETWORK_STATEMENT) 
                {
                    // A double-click on a network part other than the coil and statement areas
                    // raises OnKeyinInstructionEvent with 0 and LEFT_CLICK, and does not start a
                    // selection.
                    OnKeyinInstructionEvent?.Invoke(0, HIT_TYPE.LEFT_CLICK, null);
                    return;
                }

                Point startPoint = e.GetPosition(this);
                // StartAreaSelection gets the network UUID and the press point. SelectingArea in
                // OnPreviewMouseMove extends the selection from there.
                StartAreaSelection(uuid, startPoint);
            }
            else
            {
                GraphicCanvasData.NetworkMiss();

                // With no draggable element, the press counts as a click on empty space. The
                // current network's active shape, the active editors and the inline editor are
                // hidden, and CurrentObjInlineTextID is reset to 0.
                if (ElementBeingDragged == null)
                {
                    var nw = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
                    if(nw != null)
                    {
                        nw.IsShowActiveShape = false;
                    }

                    SetActiveEditorFlag(null, false);
                    HideActiveEditors();

                    if (InlineSTView != null)
                    {
                        (InlineSTView.DataContext as STViewModel).InlineSTFindNext = false;
                        InlineSTView.Visibility = Visibility.Hidden;
                        CurrentObjInlineTextID = 0;
                    }

                    return;
                }

                // Both sides of each axis are read. ResolveOffset returns the offset to work from
                // and sets the out flags that OnPreviewMouseMove uses to decide between Left and
                // Right, and between Top and Bottom.
                double Left = Canvas.GetLeft(ElementBeingDragged);
                double Right = Canvas.GetRight(ElementBeingDragged);

                double Top = Canvas.GetTop(ElementBeingDragged);
                double Bottom = Canvas.GetBottom(ElementBeingDragged);

                origHorizOffset = ResolveOffset(Left, Right, out modifyLeftOffset);
                origVertOffset = ResolveOffset(Top, Bottom, out modifyTopOffset);

                // Marking the press handled keeps it from reaching the child shape's own
                // mouse-down handling once an element drag begins.
                e.Handled = true;

                isAreaDragInProgress = false;
                isElementDragInProgress = true;
            }
        }

        /// <summary>
        /// On Preview Mouse Move
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnPreviewMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            Point curLocation = e.GetPosition(this);
            
            // An active area selection is checked first, so it takes priority over an element drag
            // on the same move.
            if(IsSelectingArea(curLocation, e))
            {
                SelectingArea(curLocation);
            }
            else if (ElementBeingDragged != null && isElementDragInProgress)
            {
                // Calculate new offsets
                double newHorizOffset;
                // The offset follows the cursor delta measured from the press. Example:
                // origHorizOffset 50, press X 100, current X 130. A Left-anchored element gets 80;
                // a Right-anchored one gets 20, because a larger right offset moves the element
                // left.
                if (modifyLeftOffset)
                    newHorizOffset = origHorizOffset + (curLocation.X - origCursorLocation.X);
                else
                    newHorizOffset = origHorizOffset - (curLocation.X - origCursorLocation.X);

                double newVertOffset;
                if (modifyTopOffset)
                    newVertOffset = origVertOffset + (curLocation.Y - origCursorLocation.Y);
                else
                    newVertOffset = origVertOffset - (curLocation.Y - origCursorLocation.Y);

                // If need to keep the UIElemnt in bound
                if (!AllowDragOutOfView)
                {
                    // Keep track of the dragged UIElement size
                    Rect rect = CalculateDragElementRect(
                                        newHorizOffset, newVertOffset);

                    // Check if getting out of the Canvas 
                    bool leftExceed = rect.Left < 0;
                    // Horizontal clamp. Example: ActualWidth 400 and a 60-wide rectangle at left
                    // 360, so its right edge is 420 and exceeds the width. A Left-anchored element
                    // is pinned to 340; a Right-anchored one to 0. If both edges exceed, the left
                    // check wins.
                    bool rightExceed = rect.Right > this.ActualWidth;

                    if (leftExceed)
                        newHorizOffset = modifyLeftOffset ? 0 : this.ActualWidth - rect.Width;
                    else if (rightExceed)
                        newHorizOffset = modifyLeftOffset ? this.ActualWidth - rect.Width : 0;

                    // Check if getting out of the Canvas 
                    bool topExceed = rect.Top < 0;
                    // The vertical clamp uses the same rules with Top, Bottom and ActualHeight.
                    bool bottomExceed = rect.Bottom > this.ActualHeight;

                    if (topExceed)
                        newVertOffset = modifyTopOffset ? 0 : this.ActualHeight - rect.Height;
                    else if (bottomExceed)
                        newVertOffset = modifyTopOffset ? this.ActualHeight - rect.Height : 0;
                }

                // Set new offsets
                if (modifyLeftOffset)
                    Canvas.SetLeft(ElementBeingDragged, newHorizOffset);
                else
                    Canvas.SetRight(ElementBeingDragged, newHorizOffset);

                // Only the side recorded at press time is written. The attached property for the
                // opposite side keeps its previous value.
                if (modifyTopOffset)
                    Canvas.SetTop(ElementBeingDragged, newVertOffset);
                else
                    Canvas.SetBottom(ElementBeingDragged, newVertOffset);
            }

            // Resizing runs only while InlineSTResizable is set and the left button is held. Every
            // other move takes the else branch, which resets the canvas cursor to Arrow.
            if (InlineSTResizable && e.LeftButton == MouseButtonState.Pressed)
            {
                // Deltas are measured from startPoint, which moves only when a size change is
                // accepted. Movement that would go below the minimum therefore keeps accumulating
                // until the cursor comes back past it.
                var x = curLocation.X - this.startPoint.X;
                var y = curLocation.Y - this.startPoint.Y;

                // "WE" resizes the width, "NS" the height and "NWSE" both. Any other moveType
                // changes nothing.
                if (this.moveType.Equals("WE"))
                {
                    this.Cursor = Cursors.SizeWE;
                    // The width must stay above 200 and the height above 80. Example: width 210
                    // with x of -15 would give 195, so the change is skipped and startPoint.X
                    // stays where it was.
                    if (InlineSTView.Width + x > 200)
                    {
                        InlineSTView.Width += x;
                        this.startPoint.X = curLocation.X;
                    }
                }
                else if (this.moveType.Equals("NS"))
                {
                    this.Cursor = Cursors.SizeNS;
                    if (InlineSTView.Height + y > 80)
                    {
                        InlineSTView.Height += y;
                        this.startPoint.Y = curLocation.Y;
                    }
                }
                else if (this.moveType.Equals("NWSE"))
                {
                    this.Cursor = Cursors.SizeNWSE;
                    if (InlineSTView.Width + x > 200)
                    {
                        InlineSTView.Width += x;
                        this.startPoint.X = curLocation.X;
                    }
                    if (InlineSTView.Height + y > 80)
                    {
                        InlineSTView.Height += y;
                        this.startPoint.Y = curLocation.Y;
                    }
                }
            }
            else
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Leaving the canvas with the button already released ends resize mode and stores the
            // final size in BlockSize's TEMP_ACTIVE_INLINE_ST_EDITOR_SIZE. Leaving while the
            // button is still pressed keeps resizing active.
            if (InlineSTResizable && e.LeftButton != MouseButtonState.Pressed)
            {
                InlineSTResizable = false;
                Size editorSize = new Size(InlineSTView.Width, InlineSTView.Height);
                BlockSize.Instance().TEMP_ACTIVE_INLINE_ST_EDITOR_SIZE = editorSize;
            }
        }

        /// <summary>
        /// On Preview Mouse Left Button Up
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnPreviewMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (InlineSTResizable)
            {
                // On left release, the current inline editor size is stored before resize mode is
                // switched off. This matches the save done in OnMouseLeave.
                Size editorSize = new Size(InlineSTView.Width, InlineSTView.Height);
                BlockSize.Instance().TEMP_ACTIVE_INLINE_ST_EDITOR_SIZE = editorSize;
                InlineSTResizable = false;
            }
        }

        /// <summary>
        /// On Preview Mouse Right Button Down
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnPreviewMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);

            #region Area Selection
            // On right-button press, only shapes whose type is NETWORK_BODY are acted on here. Any
            // other shape is left to OnPreviewMouseUp.
            Shape shape = FindCanvasChild(e.Source as DependencyObject) as Shape;
            if (shape == null)
                return;


            IObject clickedObj = shape as IObject;
            long uuid = clickedObj.ID;

            // Network
            if(((GraphicProgBase)GraphicCanvasModel()).IsNetwork(uuid))
            {
                if (clickedObj.ObjectType == OBJECT_TYPE.NETWORK_BODY)
                {
                    HideActiveAreaSelection();

                    // When the network is already in the multi-network selection, only the
                    // right-click action is raised, so that selection survives. Otherwise the
                    // network is selected through NetworkOperations and focused on its default
                    // line.
                    if (e.ChangedButton == MouseButton.Right && GraphicCanvasData.IsMultiSelectNetworksContainsNetwork(clickedObj.ID))
                    {
                        OnHitObjectActionHandler(clickedObj.ID, clickedObj.ID, HIT_TYPE.RIGHT_CLICK,
                            clickedObj.ObjectType, 0, "");
                    }
                    else
                    {
                        if (e.ChangedButton == MouseButton.Right)
                        {
                            OnHitObjectActionHandler(clickedObj.ID, clickedObj.ID, HIT_TYPE.RIGHT_CLICK,
                                clickedObj.ObjectType, 0, "");
                        }

                        NetworkOperations(clickedObj, true, true);

                        OnFocusOnNetworkDefaultLine();
                    }

                    // The hit network info is refreshed on both paths.
                    UpdateHitNetworkInfo(clickedObj);
                }
            }
            #endregion
        }

        protected override void OnPreviewMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // A pending double-click insertion request swallows this mouse-up. The flag is
            // cleared, the event is marked handled, and none of the selection or drag logic runs.
            if (isInlineSTMouseDoubleClickInsertionRequested)
            {
                //To fix CPGPDS-2229 items Exceptions while inserting another item inside inline ST editor while reposition of inline ST. This is not supported, we should be ignoring this mouse click.
                isInlineSTMouseDoubleClickInsertionRequested = false;
                e.Handled = true;

                return;
            }

            base.OnPreviewMouseUp(e);

            // Assigning null releases mouse capture through the setter and ends any element drag
            // before the release is interpreted.
            ElementBeingDragged = null;
            Shape shape = FindCanvasChild(e.Source as DependencyObject) as Shape;


            // IsGotoPosition is one-shot and is cleared on the first mouse-up. Unless that click
            // hit a network body, the rest of the handler is skipped.
            if (IsGotoPosition)
            {
                IsGotoPosition = false;
                if (!(shape is IObject) || ((shape as IObject).ObjectType != OBJECT_TYPE.NETWORK_BODY))
                {
                    return;
                }
            }

            Point curLocation = e.GetPosition(this);

            // The uuid stays 0 unless an area selection is being finished below.
            long uuid = 0;

            // Click on the shape does not belong to a network
            if (shape == null)
            {
                // A click straight on a LadderCanvasVM hides that canvas's active editors and
                // inline editor and resets its CurrentObjInlineTextID.
                if (e.Source is LadderCanvasVM)
                {
                    SetActiveEditorFlag(null, false);
                    HideActiveEditors();

                    if ((e.Source as LadderCanvasVM).InlineSTView != null)
                    {
                        ((e.Source as LadderCanvasVM).InlineSTView.DataContext as STViewModel).InlineSTFindNext = false;
                        (e.Source as LadderCanvasVM).InlineSTView.Visibility = Visibility.Hidden;
                        (e.Source as LadderCanvasVM).CurrentObjInlineTextID = 0;
                    }
                }

                // A left release during an area selection finishes the selection inside the
                // current network.
                if (e.ChangedButton == MouseButton.Left && IsSelectingArea())
                {
                    uuid = GraphicCanvasData.CurrentNetworkID;
                    StopAreaSelection(uuid, curLocation);
                }
                else
                {
                    // Click on the shape does not belong to a network
                    if (e.ChangedButton != MouseButton.Left || !IsSelectedArea())
                    {
                        HideActiveAreaSelection();

                        if (!(e.Source is TextEditor.View.STView))
                        {
                            if (InlineSTView != null)
                            {
                                (InlineSTView.DataContext as STViewModel).InlineSTFindNext = false;
                                InlineSTView.Visibility = Visibility.Hidden;
                                CurrentObjInlineTextID = 0;
                            }

                            if (e.ChangedButton == MouseButton.Right)
                            {
                                // A right click on empty space also empties operationsContextMenu.
                                this.operationsContextMenu.Clear();
                            }
                        }
                    }
                }

                return;
            }
            else
            {
                IObject clickedObj = shape as IObject;

                if (e.ChangedButton == MouseButton.Left && IsSelectingArea())
                {
                    // When finishing a selection over an ObjActiveShape, the clicked object
                    // becomes its network's comment background object, so the network branch below
                    // runs with that object. A network body supplies its own ID as the uuid
                    // instead.
                    uuid = (clickedObj is ObjActiveShape) ? (clickedObj as ObjActiveShape).NetworkID : 0 ;
                    if(uuid != 0)
                    {
                        clickedObj = (GraphicCanvasData.FindNetworkByUUID(uuid) as NetworkCanvasData).FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_COMMENT);
                    }
                    else
                    {
                        if (clickedObj is ObjNetworkBody)
                        {
                            uuid = clickedObj.ID;
                        }
                    }
                }

                // Both progress flags are cleared before the shape-specific dispatch.
                isAreaDragInProgress = false;
                isElementDragInProgress = false;

                if (((GraphicProgBase)GraphicCanvasModel()).IsNetwork(clickedObj.ID))
                {
                    DeviceInfoObject.BreakPointCollection.IsDebugInlineST = false;
                    
                    if (   clickedObj.ObjectType == OBJECT_TYPE.NETWORK_BODY
                        || clickedObj.ObjectType == OBJECT_TYPE.OBJ_NETWORK_COMMENT)
                    {
                        // A visible active editor is synchronised through
                        // SyncActiveEditorValueToText before the network selection can change.
                        UIElement ui = OnGetActiveEditorHandler();
                        if (ui.Visibility == Visibility.Visible)
                            SyncActiveEditorValueToText(ui, false, true);

                        if (e.ChangedButton == MouseButton.Right && GraphicCanvasData.IsMultiSelectNetworksContainsNetwork(clickedObj.ID))
                        {
                            OnHitObjectActionHandler(clickedObj.ID, clickedObj.ID, HIT_TYPE.RIGHT_CLICK,
                               clickedObj.ObjectType, 0, "");
                        }
                        else
                        {
                            // Ctrl or Shift on either side marks a multi-network click. In that
                            // case the focus lines are hidden instead of moving focus to the
                            // default line.
                            bool isHighlightMultipleNetworkFlag =
                                 Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)
                              || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

                            // Focus moves to the default line only when NetworkOperations reports
                            // true and no multi-select modifier is held.
                            if (NetworkOperations(clickedObj, true, true) && !isHighlightMultipleNetworkFlag)
                            {
                                OnFocusOnNetworkDefaultLine(true);
                            }

                            if(isHighlightMultipleNetworkFlag)
                            {
                                HideActiveFocusLines();
                            }

                            if (e.ChangedButton == MouseButton.Right)
                            {
                                OnHitObjectActionHandler(clickedObj.ID, clickedObj.ID, HIT_TYPE.RIGHT_CLICK,
                                    clickedObj.ObjectType, 0, "");
                            }
                        }

                        UpdateHitNetworkInfo(clickedObj);

                        if (e.ChangedButton == MouseButton.Left)
                        { 
                            if (IsSelectingArea())
                            {
                                // The uuid here is the one set during selection handling above,
                                // and it may still be 0.
                                StopAreaSelection(uuid, curLocation);
                            }
                            else
                            {
                                // Click on the shape does not belong to a network
                                if (!IsSelectedArea())
                                {
                                    HideActiveAreaSelection();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other network parts hide the area selection and go through
                        // NetworkOperations, with no right-click dispatch.
                        HideActiveAreaSelection();

                        NetworkOperations(clickedObj, true, true);
                    }
                }
                else
                {
                    if (e.ChangedButton == MouseButton.Right)
                    {
                        var ac = ActiveShape;
                        // For a non-network shape, a right click with a visible, editable
                        // ActiveShape raises an action only for edge contacts and NET_POSITIVE or
                        // NET_NEGATIVE with an INT64 hit value type. That action uses the active
                        // shape's hit type for horizontal insertion, its condition and its symbol
                        // name.
                        if (ac.Visibility == Visibility.Visible)
                        {
                            #region Method Operation
                            // Switch handler
                            if ((!ac.IsReadOnly) && Utilities.GetHitValueType(clickedObj.ObjectType) == VALUE_TYPE.INT64)
                            {
                                if (clickedObj.ObjectType == OBJECT_TYPE.NO_EDGE_CONTACT || clickedObj.ObjectType == OBJECT_TYPE.NC_EDGE_CONTACT || clickedObj.ObjectType == OBJECT_TYPE.NET_POSITIVE || clickedObj.ObjectType == OBJECT_TYPE.NET_NEGATIVE)
                                {
                                    var symbolName = GraphicCanvasData.FindSymbolNameByUUID(ac.NetworkID, ac.ID);

                                    OnHitObjectActionHandler(ac.NetworkID, ac.ID, Utilities.GetHitType(ac.ObjectType, INSERT_DIRECTION.SYMBOL_HORIZONTAL),
                                        clickedObj.ObjectType, ac.Condition, symbolName);
                                }
                            }
                            #endregion
                        }
                        else if (ActiveAreaSelectionShape.Visibility != Visibility.Visible && !IsOnActiveVerticalLineMode())
                        {
                            // Otherwise the generic right-click action is raised, but only when no
                            // area selection is visible and vertical-line mode is off.
                            OnHitObjectActionHandler(clickedObj.ID, clickedObj.ID, HIT_TYPE.RIGHT_CLICK,
                               clickedObj.ObjectType, 0, "");
                        }
                    }
                    // Click on the shape does not belong to a network
                    else if (e.ChangedButton == MouseButton.Left)
                    {
                        // A left release on a non-network shape finishes the selection in the
                        // current network, or hides the selection if none is in progress.
                        uuid = GraphicCanvasData.CurrentNetworkID;

                        if (IsSelectingArea())
                        {
                            Point currentPoint = e.GetPosition(this);
                            StopAreaSelection(uuid, currentPoint);
                        }
                        else
                        {
                            HideActiveAreaSelection();
                        }
                    }
                }
            }

            // Every path that reached a shape ends here: the toolbar enable-state event gets
            // false, then the editing notification is raised. The empty-space path has already
            // returned.
            if (OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent != null)
            {
                OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent(false);
            }

            if (OnCanvasEditingNotificationEvent != null)
            {
                OnCanvasEditingNotificationEvent();
            }
        }

        protected override void OnPreviewDragEnter(System.Windows.DragEventArgs e)
        {
            // The effect starts as None. Each refusal below also sets Handled, which stops the
            // event at this canvas.
            e.Effects = DragDropEffects.None;

            #region Forward Connect
            // In ON_BREAK, PROJECT_TRANSFER and AUTO_CONNECT modes, toolbox items, POU tree
            // records, library items and programming commands are refused. Any other payload goes
            // straight to the base handler without showing arrows.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ON_BREAK ||
                OnlineMode == ProgrammingDef.ONLINE_MODE.PROJECT_TRANSFER ||
                OnlineMode == ProgrammingDef.ONLINE_MODE.AUTO_CONNECT)
            {
                if (e.Data.GetDataPresent("ToolBoxItem")
                    || e.Data.GetDataPresent(typeof(DevExpress.Xpf.Core.RecordDragDropData))
                    || e.Data.GetDataPresent("LibraryItem")
                    || e.Data.GetDataPresent("ProgrammingCommand"))
                {
                    e.Effects = System.Windows.DragDropEffects.None;
                    e.Handled = true;

                    return;
                }
                else
                {
                    base.OnPreviewDragEnter(e);
                    return;
                }
            } 
            #endregion

            // Read-only mode refuses every payload.
            if (IsReadOnlyMode())
            {
                e.Effects = System.Windows.DragDropEffects.None;
                e.Handled = true;

                return;
            }

            if (OnIsTransitionHandler())
            {
                // When OnIsTransitionHandler is true, a toolbox item is accepted only if
                // OnTryGetCompareInstructionByInstructionNameHandler returns a non-empty name for
                // it. POU records and library items are always refused in this mode.
                if (e.Data.GetDataPresent("ToolBoxItem"))
                {
                    ProgrammingToolboxItem toolboxItem = (e.Data.GetData("ToolBoxItem") as ToolBoxItem) as ProgrammingToolboxItem;
                    ProgrammingApi apiData = (toolboxItem != null) ? toolboxItem.APIData : null;
                    string instructionName = (apiData != null) ? apiData.Name : string.Empty;
                    if(OnTryGetCompareInstructionByInstructionNameHandler(instructionName) == string.Empty)
                    {
                        e.Effects = System.Windows.DragDropEffects.None;
                        e.Handled = true;

                        return;
                    }
                }
                else if (e.Data.GetDataPresent(typeof(DevExpress.Xpf.Core.RecordDragDropData))// FB Pou
                   || e.Data.GetDataPresent("LibraryItem")) // function / function block)
                {
                    e.Effects = System.Windows.DragDropEffects.None;
                    e.Handled = true;

                    return;
                }
            }
            else //isNotTransition
            {
                // 检查PouTreeView来的参数值是否正确
                if(e.Data.GetDataPresent(typeof(DevExpress.Xpf.Core.RecordDragDropData)))
                {
                    // A POU record must hold at least one record. Its first entry must be a
                    // TreeNodeItem naming either an existing POU that is a function block or
                    // function, or an existing method. A record list that is empty is refused, and
                    // a null record passes through.
                    DevExpress.Xpf.Core.RecordDragDropData record = (DevExpress.Xpf.Core.RecordDragDropData)e.Data.GetData(typeof(DevExpress.Xpf.Core.RecordDragDropData));
                    if (record != null)
                    {
                        if(record.Records != null && record.Records.Count() > 0 )
                        {
                            TreeNodeItem data = record.Records[0] as TreeNodeItem;
                            if (!(( data != null && OnIsPouExistHandler(data.ContentId)
                                                    && (OnTryGetFbPouByNameHandler(data.DisplayName)
                                                        || OnTryGetFunctionPouByNameHandler(data.DisplayName)))
                             || (data != null && OnIsMethodExistHandler(data.ContentId))))
                            {
                                e.Effects = System.Windows.DragDropEffects.None;
                                e.Handled = true;

                                return;
                            }
                        }
                        else
                        {
                            e.Effects = System.Windows.DragDropEffects.None;
                            e.Handled = true;

                            return;
                        }
                    }
                }
                else if(e.Data.GetDataPresent("MoveBlockCommand"))
                {
                    if (e.Data.GetData("MoveBlockCommand") is ObjectBase)
                    {
                        ObjectBase ob = e.Data.GetData("MoveBlockCommand") as ObjectBase;
                        if (ob!=null)
                        {
                            // A moved block whose CheckID differs from the value returned by
                            // OnGetCheckIDHandler is refused.
                            if (ob.CheckID!= OnGetCheckIDHandler())
                            {
                                e.Effects = System.Windows.DragDropEffects.None;
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
            }

            // Once filtering is done, the payload type chooses which allowed-drop arrows to show.
            // Each branch first clears any area selection through
            // OnAreaSelectionUnSelectingHandler.
            bool isUsedLibrary = e.Data.GetDataPresent("LibraryItem");
            bool isFbOrFunction = e.Data.GetDataPresent(typeof(DevExpress.Xpf.Core.RecordDragDropData));

            // Toolbar drag
            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                OnAreaSelectionUnSelectingHandler(null, null);

                ProgrammingToolboxItem toolboxItem = (e.Data.GetData("ToolBoxItem") as ToolBoxItem) as ProgrammingToolboxItem;
                ProgrammingApi apiData = (toolboxItem != null) ? toolboxItem.APIData : null;
                string instructionName = (apiData != null) ? apiData.Name : string.Empty;

                // A toolbox instruction with no compare mapping shows the arrows for
                // NO_EDGE_CONTACT. One with a mapping shows the arrows for NC_EDGE_CONTACT.
                if (OnTryGetCompareInstructionByInstructionNameHandler(instructionName) == string.Empty)
                {
                    OnShowAllowedDraggingArrowHandler(0, OBJECT_TYPE.NO_EDGE_CONTACT);
                }
                else
                {
                    OnShowAllowedDraggingArrowHandler(0, OBJECT_TYPE.NC_EDGE_CONTACT);
                }
            }
            else if(isFbOrFunction || isUsedLibrary)
            {
                OnAreaSelectionUnSelectingHandler(null, null);
                // A function, function block or library item is refused when the mode is not
                // IN_OFFLINE_MODE and OnIsOnlineHandler reports true. Otherwise the NET_POSITIVE
                // arrows are shown.
                if(OnlineMode != ProgrammingDef.ONLINE_MODE.IN_OFFLINE_MODE)
                {
                    if(OnIsOnlineHandler())
                    {
                        e.Effects = System.Windows.DragDropEffects.None;
                        e.Handled = true;

                        return;
                    }
                }

                if(OnlineMode == ProgrammingDef.ONLINE_MODE.IN_OFFLINE_MODE || !OnIsOnlineHandler())
                {
                    OnShowAllowedDraggingArrowHandler(0, OBJECT_TYPE.NET_POSITIVE);
                }
            }
            else if (e.Data.GetDataPresent("ProgrammingCommand"))
            {
                OnAreaSelectionUnSelectingHandler(null, null);

                // A programming command's bar item name is mapped to an object type through
                // Utilities.GetObjectType, and that type selects the arrows.
                string id = (e.Data.GetData("ProgrammingCommand") as DevExpress.Xpf.Bars.BarButtonItem).BarItemName.ToString();

                OnShowAllowedDraggingArrowHandler(0, Utilities.GetObjectType(id));
            }
            // 拖动功能块的支持
            else if(e.Data.GetDataPresent("MoveBlockCommand")) // 拖动功能块的支持
            {
                try
                {
                    string str = "MoveBlockCommand";   
                    var ops = e.Data.GetData(str);
                    // If the payload is not an IObject, the as-cast gives null and reading
                    // ObjectType throws. The catch then refuses the drop.
                    OnShowAllowedDraggingArrowHandler(0, (ops as IObject).ObjectType);
                }
                catch(Exception)
                {
                    e.Effects = System.Windows.DragDropEffects.None;
                    e.Handled = true;

                    return;
                }
            }
            // Accepted payloads reach the base handler with Effects still None as set at the
            // start.
            base.OnPreviewDragEnter(e);
        }


        protected override void OnPreviewDragLeave(System.Windows.DragEventArgs e)
        {
            // The format is read before calling base. The arrow hit state is reset on every leave,
            // but vertical-line drags keep their arrows while all other drags hide them.
            bool isVl = e.Data.GetDataPresent("VerticalLineCommand");
            base.OnPreviewDragLeave(e);
            OnHitOnArrowHandler(false);
            if (!isVl)
            {
                OnHideAllDraggingArrowHandler(null, null, false);
            }
        }

        /// <summary>
        /// Focus on the position of the active line according to the 
        /// position of the selected vertical line
        /// </summary>
        /// <param name="isUserOperation"></param>
        public void OnFocusOnNetworkDefaultLine(bool isUserOperation = false)
        {
            // Resets ActiveLine.HitType, then focuses the default line only when the current
            // network is a NetworkCanvasData that is currently shown. The first argument is fixed
            // to true and isUserOperation is passed through.
            ActiveLine.HitType = HIT_TYPE.HT_NONE;

            if (GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) 
                        is NetworkCanvasData nw && nw.IsShowNetwork)
            {
                nw.OnFocusOnDefaultInlinkLinePosition(true, isUserOperation);
            }
        }

        public void OnFocusOnNetworkDefaultLine(NetworkCanvasData nw)
        {
            // Takes the network directly, so it skips the current-index lookup and the
            // IsShowNetwork check, and always passes false for isUserOperation.
            ActiveLine.HitType = HIT_TYPE.HT_NONE;
            nw.OnFocusOnDefaultInlinkLinePosition(true, false);
        }

        #endregion

        #endregion
    }
}
