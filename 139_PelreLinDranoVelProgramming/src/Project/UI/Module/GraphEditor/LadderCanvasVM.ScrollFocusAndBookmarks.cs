/*
 * Handles scrolling, Z-order, bookmark, focus and contact-insertion commands for the ladder
 * canvas, and works out where a dragged element should go. Almost all of this work is handed to
 * GraphicCanvasData. These members mostly read and change state shared with the rest of the class:
 * GraphicCanvasData.CurrentNetworkIndex, ActiveShape, ActiveLine and the active editors. Results
 * go back to listeners through OnUpdateNetworksEvent, OnUpdateNetworkHeadStateEvent and
 * OnScrollToNetworkEvent. Some focus and scroll steps are queued on the dispatcher so that they
 * run after the current input has been handled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, 
        IFindReplace
    {
        #region Private Canvas Offset

        /// <summary>
        /// Turns drag offsets into a rectangle in canvas coordinates. The modifyLeftOffset and
        /// modifyTopOffset fields decide whether each offset is measured from the left/top edge or
        /// from the right/bottom edge. Example: ActualWidth 800, element width 100, horizontal
        /// offset 50 measured from the right gives newLeft = 800 - 50 - 100 = 650.
        /// </summary>
        private Rect CalculateDragElementRect(double newHorizOffset, double newVertOffset)
        {
            // Callers may only use this while a drag is in progress; otherwise it throws.
            if (null == this.ElementBeingDragged)
            {
                throw new InvalidOperationException("ElementBeingDragged is null.");
            }
            // RenderSize is used both for the right/bottom conversion and as the size of the
            // result, so the returned rectangle always matches the element's rendered size.
            Size elementSize = this.ElementBeingDragged.RenderSize;
            double newLeft = 0, newTop = 0;
            if (modifyLeftOffset)
            {
                // Element is being dragged from its left side.
                newLeft = newHorizOffset;
            }
            else
            {
                // Element is being dragged from its right side.
                newLeft = this.ActualWidth - newHorizOffset - elementSize.Width;
            }
            if (modifyTopOffset)
            {
                // Element is being dragged from its top side.
                newTop = newVertOffset;
            }
            else
            {
                // Element is being dragged from its bottom side.
                newTop = this.ActualHeight - newVertOffset - elementSize.Height;
            }
            return new Rect(new Point(newLeft, newTop), elementSize);
        }

        /// <summary>
        /// Determines which side of the dragged element should be modified.
        /// </summary>
        /// <param name="side1">Return the Side1</param>
        /// <param name="side2">Return the Side2</param>
        private static double ResolveOffset(double side1, double side2, out bool useSide1)
        {
            // If side1 is NaN, then use side2.
            useSide1 = true;
            double result;
            // NaN marks a side with no value. The result is side1 if it has one. Otherwise it is
            // side2, with useSide1 set to false. If both are NaN the result is 0 and useSide1
            // stays true. Example: side1 NaN, side2 20 returns 20 with useSide1 false.
            if (double.IsNaN(side1))
            {
                if (double.IsNaN(side2))
                {
                    // Neither side has a value, so use 0.
                    result = 0;
                }
                else
                {
                    result = side2;
                    useSide1 = false;
                }
            }
            else
            {
                result = side1;
            }
            return result;
        }

        #region UpdateZOrder
        /// <summary>
        /// Moves one child to the top or bottom of the Z order and shifts the others so the range
        /// stays packed. Example: three visible children at 0, 1 and 2, and the one at 0 is brought
        /// to the front. minZ becomes 2 and adjustment -1, so the moved child gets 2 and the
        /// children at 1 and 2 drop to 0 and 1.
        /// </summary>
        public void UpdateZOrder(UIElement element, bool bringToFront)
        {
            // Preconditions: the element must be non-null and a direct child of this canvas;
            // otherwise an argument exception is thrown.
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }
            if (!this.Children.Contains(element))
            {
                throw new ArgumentException("Must be a child element of the Canvas.", "element");
            }


            // Determine what the bounds of the Z order are for this Canvas.
            int minZ = -1;
            // When bringing to front, minZ ends as the number of visible UIElement children minus
            // one, which is the highest index. When sending to back it is 0.
            if (bringToFront)
            {
                foreach (object obj in this.Children)
                {
                    if (obj is UIElement elementToCheck)
                    {
                        // Collapsed children are not counted, so the top index only reflects
                        // visible elements.
                        if (elementToCheck.Visibility == Visibility.Collapsed) continue;
                        minZ++;
                    }
                }
            }
            else
            {
                minZ = 0;
            }
            // Bringing to front normally gives -1, so the children above the old slot move down
            // one. Sending to back gives +1, so the children below move up one.
            int adjustment = (minZ == 0) ? 1 : -1;

            // Get the index of the given element's original location.
            int initialIndex = Panel.GetZIndex(element);

            // Loop over the Canvas's elements, adjusting their Z-order.
            foreach (UIElement child in this.Children)
            {
                if (child == element)
                {
                    // Move this element all the way to the top or bottom.
                    Panel.SetZIndex(element, minZ);
                }
                else
                {
                    // Adjust the Z-order of all the other UIElements
                    // that were originally between their current
                    // position and the position of the element being moved.
                    int zIndex = Panel.GetZIndex(child);
                    // Only children on the far side of the element's original index are shifted.
                    // Children on the other side keep their Z index.
                    if ((bringToFront && initialIndex < zIndex) ||
                        (!bringToFront && zIndex < initialIndex))
                    {
                        Panel.SetZIndex(child, zIndex + adjustment);
                    }
                }
            }
        }
        #endregion

        #endregion

 
        /// <summary>
        /// Reports the hit object's ID to GraphicCanvasData, using 0 when there is no object. It
        /// then clears the inline-text target and hides the editors, the active shape and the
        /// active line, leaving only the network-level focus visible.
        /// </summary>
        private void UpdateHitNetworkInfo(IObject obj)
        {
            long blockUUID = obj != null ? obj.ID : 0;
            GraphicCanvasData.NetworkHit(blockUUID);

            CurrentObjInlineTextID = 0;
            HideActiveEditors();
            ActiveShape.Visibility = Visibility.Hidden;
            ActiveLine.Visibility = Visibility.Hidden;
        }

        #region ScrollChanged
        /// <summary>
        /// The viewport range comes in zoomed pixels and is divided by ZoomValue to get canvas
        /// units, e.g. startY 400 at zoom 2 becomes 200. GetCorrespondNetworkSections fills start
        /// and end with the range of network indices that covers it.
        /// </summary>
        public void ScrollChanged(double startY, double endY)
        {
            int start = 0;
            int end = 0;
            startY = startY / ZoomValue;
            endY = endY / ZoomValue;
            if (GraphicCanvasData.GetCorrespondNetworkSections(startY, endY, ref start, ref end))
            {
                // Content is only loaded and refreshed when someone listens. Loading runs before
                // the data refresh, and listeners are told last, so they see networks that are
                // already loaded.
                if(OnUpdateNetworksEvent != null)
                {
                    LoadContent(start, end);
                    GraphicCanvasData.RefreshNetworksData(start, end);
                    OnUpdateNetworksEvent(start, end);
                }
            }
        }

        /// <summary>
        /// Called when [update networks].
        /// </summary>
        /// <param name="startNetworkIndex">The start.</param>
        /// <param name="endNetworkIndex">The end.</param>
        private void OnUpdateNetworks(int startNetworkIndex, int endNetworkIndex)
        {
            // Only forwards to listeners; with no subscriber nothing happens.
            if(OnUpdateNetworksEvent != null)
            {
                OnUpdateNetworksEvent(startNetworkIndex, endNetworkIndex);
            }
        }
        #endregion
        public bool IsNetworkExist()
        {
            if(GraphicCanvasData.NetworkCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when there is exactly one network and that network reports empty content. With
        /// zero networks it returns false.
        /// </summary>
        public bool IsEmptyContent()
        {
            if (GraphicCanvasData.NetworkCount == 1)
            {
                NetworkCanvasData nw = GraphicCanvasData.FindNetworkByIndex(0) as NetworkCanvasData;
                if (nw.IsEmptyContent())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks at the currently selected network. If no network exists at CurrentNetworkIndex,
        /// the cast gives null and the result is false.
        /// </summary>
        public bool IsEmptyContentOnCurrentNetwork()
        {
            NetworkCanvasData nw = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            if (nw != null && nw.IsEmptyContent())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Differs from IsEmptyContent by checking the current network instead of index 0, and by
        /// tolerating a null lookup.
        /// </summary>
        public bool IsOnlyHasDefaultNetworkWithEmptyContent()
        {
            if (GraphicCanvasData.NetworkCount == 1)
            {
                NetworkCanvasData nw = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
                if (nw != null && nw.IsEmptyContent())
                {
                    return true;
                }
            }
            return false;
        }

        public int CurrentNetworkIndex()
        {
            return GraphicCanvasData.CurrentNetworkIndex;
        }

        /// <summary>
        /// Resolves the ID of the current network and delegates to the ID overload.
        /// </summary>
        public bool OnToggleBookmark()
        {
            long networkID = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
            return OnToggleBookmark(networkID);
        }

        /// <summary>
        /// ToggleBookmark returns its result and fills networkUUID through the ref argument. The
        /// head-state event gets both values before any removal runs. A nonzero networkUUID then
        /// leads to RemoveBookmark for the same network ID.
        /// </summary>
        public bool OnToggleBookmark(long networkID)
        {
            long networkUUID = 0;
            bool result = GraphicCanvasData.ToggleBookmark(networkID, ref networkUUID);

            if (OnUpdateNetworkHeadStateEvent != null) OnUpdateNetworkHeadStateEvent(networkID, networkUUID);
            if (networkUUID != 0)
            {
                GraphicCanvasData.RemoveBookmark(networkID);
            }

            return result;
        }

        public bool IsShowBookmarks()
        {
            return GraphicCanvasData.IsShowBookmarks();
        }

        /// <summary>
        /// Flips bookmark visibility based on the current state in GraphicCanvasData.
        /// </summary>
        public void OnShowHideBookmarks()
        {
            if (GraphicCanvasData.IsShowBookmarks())
            {
                this.GraphicCanvasData.HideBookmarks();
            }
            else
            {
                this.GraphicCanvasData.ShowBookmarks();
            }
        }

        /// <summary>
        /// Enables the bookmark on the current network. The head-state event is raised with 0 as
        /// its second value.
        /// </summary>
        public void OnEnableBookmark()
        {
            long networkID = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
            GraphicCanvasData.EnableBookmark(networkID);
            if (OnUpdateNetworkHeadStateEvent != null) OnUpdateNetworkHeadStateEvent(networkID, 0);
        }

        /// <summary>
        /// A networkID of 0 means the current network. Any other value is looked up with
        /// FindNetworkByUUID, and the bookmark of the found network's ID is disabled. The event
        /// still carries the value that was passed in. An unknown UUID changes nothing and raises
        /// no event.
        /// </summary>
        public void OnDisableBookmark(long networkID = 0)
        {
            long network = networkID;
            if (networkID == 0)
            {
                network = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
                long result = GraphicCanvasData.DisableBookmark(network);
                if (OnUpdateNetworkHeadStateEvent != null) OnUpdateNetworkHeadStateEvent(network, result);
            }
            else
            {
                INetwork nw = GraphicCanvasData.FindNetworkByUUID(networkID);
                if (nw != null)
                {
                    long result = GraphicCanvasData.DisableBookmark(nw.ID);
                    if (OnUpdateNetworkHeadStateEvent != null) OnUpdateNetworkHeadStateEvent(network, result);
                }
            }

        }

        public bool OnMoveToBookmark(int networkNumber)
        {
            // networkNumber is 1-based, so the valid range is 1..NetworkCount. For example, 3 maps
            // to index 2. Out-of-range numbers return false without scrolling.
            if (networkNumber <= 0 || networkNumber > GraphicCanvasData.NetworkCount)
            {
                return false;
            }

            INetwork network = GraphicCanvasData.FindNetworkByIndex(networkNumber - 1);
            NetworkCanvasData nw = network as NetworkCanvasData;
            // Scrolls right away to the network's bounds. BookmarkGotoPosition later queues a
            // second scroll, after focus has moved.
            if (OnScrollToNetworkEvent != null) OnScrollToNetworkEvent(networkNumber - 1, nw.X, nw.Y, nw.Width, nw.Height);
            // Runs network operations on the head object of the target network before focus moves
            // to its background.
            IObject obj = (network as NetworkCanvasData).FindBackgroundObject(OBJECT_TYPE.OT_NETWORK_HEAD);
            NetworkOperations(obj, false, false);
            BookmarkGotoPosition(network);

            return true;
        }

        public void OnClearAllBookmark()
        {
            GraphicCanvasData.ClearAllBookmarks();
        }
        #region Focus

        public void OnFocus()
        {
            this.Focus();
        }

        /// <summary>
        /// Steps focus out one level. An area selection is hidden and focus goes to the block of
        /// ActiveShape. Otherwise, if focus is not already on the network alone, a focused shape, a
        /// focused line or an open online value or boolean editor all collapse to whole-network
        /// focus. In other states nothing changes.
        /// </summary>
        public void OnExitFocus()
        {
            if (IsShowActiveAreaSelection())
            {
                HideActiveAreaSelection();
                OnFocusOnNetworkBlock(ActiveShape.ID, false);
            }
            else
            {
                if (!IsFocusOnNetworkOnly())
                {
                    if (IsShowActiveFocusShape())
                    {
                        OnFocusOnNetwork();
                    }
                    else if (IsShowActiveFocusLine())
                    {
                        OnFocusOnNetwork();
                    }else if (IsShowActiveOnlineValueEditor()|| IsShowActiveOnlineBooleanEditor())
                    {
                        OnFocusOnNetwork();
                    }
                }
            }
        }

        /// <summary>
        /// Queued with BeginInvoke so it runs after the current call stack finishes. It then
        /// focuses the network and its default line, and scrolls using the index looked up from the
        /// network's ID.
        /// </summary>
        private void BookmarkGotoPosition(INetwork network)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                OnFocusOnNetwork(network as NetworkCanvasData);
                int networkIndex = GraphicCanvasData.FindNetworkIndexByID(network.ID);
                OnFocusOnNetworkDefaultLine(false);
                OnScrollToNetworkHandler(networkIndex, (network as NetworkCanvasData).X, (network as NetworkCanvasData).Y, (network as NetworkCanvasData).Width, (network as NetworkCanvasData).Height);
            }));
        }

        /// <summary>
        /// With no network given, this uses the current network if CurrentNetworkIndex is in range,
        /// otherwise the first network. The network's background object is selected and becomes the
        /// hit object. Focus lines are hidden even when no network is found.
        /// </summary>
        void OnFocusOnNetwork(NetworkCanvasData nw = null)
        {
            if (nw == null)
            {
                if (GraphicCanvasData.CurrentNetworkIndex >= 0 && GraphicCanvasData.CurrentNetworkIndex < GraphicCanvasData.NetworkCount)
                {
                    nw = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
                }
                else
                {
                    nw = GraphicCanvasData.FindNetworkByIndex(0) as NetworkCanvasData;
                }
            }

            if (nw != null)
            {
                IObject obj = nw.FindBackgroundObject(OBJECT_TYPE.OT_NETWORK_BACKGROUND);
                NetworkOperations(obj, true, false);
                UpdateHitNetworkInfo(obj);
            }
            HideActiveFocusLines();
        }

        /// <summary>
        /// If the previous network has no blocks or is folded, the network itself is focused and
        /// scrolled into view. Otherwise the network focuses its own last bottom-right block. When
        /// there is no previous network, nothing happens.
        /// </summary>
        void OnFocusOnPreviousNetworkLastBottomRightBlock()
        {
            long networkID = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
            INetwork network = GraphicCanvasData.FindPreviousNetworkByUUID(networkID);
            if (network != null)
            {
                NetworkCanvasData nw = network as NetworkCanvasData;
                if (nw.BlockObjs().Count == 0 || nw.IsFoldingIn())
                {
                    OnFocusOnNetwork(nw);
                    int networkIndex = GraphicCanvasData.FindNetworkIndexByID(nw.ID);
                    OnScrollToNetworkHandler(networkIndex, nw.X, nw.Y, nw.Width, nw.Height);
                }
                else
                {
                    nw.OnFocusOnLastBottomRightBlock();
                }
            }
        }

        /// <summary>
        /// Same shape as the previous-network case. For an empty or folded next network, keyboard
        /// focus and network focus are applied again at Background priority, which runs after
        /// pending layout and render work.
        /// </summary>
        void OnFocusOnNextNetworkLastTopRightBlock()
        {
            long networkID = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
            INetwork network = GraphicCanvasData.FindNextNetworkByUUID(networkID);
            if (network != null)
            {
                var nw = network as NetworkCanvasData;
                if (nw.BlockObjs().Count == 0 || nw.IsFoldingIn())
                {
                    OnFocusOnNetwork(nw);
                    int networkIndex = GraphicCanvasData.FindNetworkIndexByID(nw.ID);
                    OnScrollToNetworkHandler(networkIndex, nw.X, nw.Y, nw.Width, nw.Height);
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        Keyboard.Focus(this);
                        OnFocusOnNetwork(nw);
                    }));
                    return;
                }
                // Block focus is skipped when the next network sits at index 0.
                if (GraphicCanvasData.FindNetworkIndexByID(nw.ID) != 0)
                {
                    nw.OnFocusOnLastBottomTopBlock();
                }
            }
        }

        /// <summary>
        /// Handles Up and Down arrows when focus is on a whole network; other keys are ignored. Up
        /// moves to the previous network. Down moves to the next one only when its index is above
        /// 0.
        /// </summary>
        void OnFocusOnNetwork(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    {
                        long networkID = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
                        INetwork network = GraphicCanvasData.FindPreviousNetworkByUUID(networkID);
                        if (network != null)
                        {
                            NetworkCanvasData nw = network as NetworkCanvasData;
                            OnFocusOnNetwork(nw);
                            int networkIndex = GraphicCanvasData.FindNetworkIndexByID(nw.ID);
                            OnFocusOnNetworkDefaultLine(false);
                            OnScrollToNetworkHandler(networkIndex, nw.X, nw.Y, nw.Width, nw.Height);
                        }
                        break;
                    }
                case Key.Down:
                    {
                        long networkID = GraphicCanvasData.FindNetworkIDByIndex(GraphicCanvasData.CurrentNetworkIndex);
                        INetwork network = GraphicCanvasData.FindNextNetworkByUUID(networkID);
                        if (network != null)
                        {
                            var nw = network as NetworkCanvasData;
                            var networkIndex = GraphicCanvasData.FindNetworkIndexByID(nw.ID);
                            if (networkIndex > 0)
                            {
                                OnFocusOnNetwork(nw);
                                OnFocusOnNetworkDefaultLine(false);
                                OnScrollToNetworkHandler(networkIndex, nw.X, nw.Y, nw.Width, nw.Height);
                            }
                        }
                        break;
                    }
            }
        }

        #endregion

        #region Create Vertical Line

        /// <summary>
        /// Records the press position in canvas coordinates as the first point of the vertical line
        /// being drawn.
        /// </summary>
        public void OnStartVerticalLineHandler(object sender, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);
            ActiveVerticalLines.AddFirstPoint(point);
        }

        public void OnStopVerticalLineHandler(object sender, EventArgs e)
        {
            // Hiding is deferred at Render priority, so the line is removed after pending
            // higher-priority dispatcher work instead of inside the event handler.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                HideActiveVerticalLine();
            }));
        }
        #endregion
        #region Contacts

        /// <summary>
        /// All six contact commands follow the same steps. Take keyboard focus. Refuse a converging
        /// insert at a transition output, showing the error message and changing nothing. Insert a
        /// series switch of this method's contact type. Finally hide the editors and the area
        /// selection.
        /// </summary>
        public void OnContactA(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING_A)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            InsertSeriesSwitch(CONTACT_TYPE.ST_OPEN, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Same steps as OnContactA, inserting CONTACT_TYPE.ST_CLOSE.
        /// </summary>
        public void OnContactB(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING_A)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            InsertSeriesSwitch(CONTACT_TYPE.ST_CLOSE, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Same steps as OnContactA, inserting CONTACT_TYPE.ST_ASCEND.
        /// </summary>
        public void OnContactP(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING_A)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            InsertSeriesSwitch(CONTACT_TYPE.ST_ASCEND, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Same steps as OnContactA, inserting CONTACT_TYPE.ST_DESCEND.
        /// </summary>
        public void OnContactN(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING_A)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            InsertSeriesSwitch(CONTACT_TYPE.ST_DESCEND, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnContactInverseP(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING_A)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            // InverseP maps to CONTACT_TYPE.ST_ASCEND_NOT.
            InsertSeriesSwitch(CONTACT_TYPE.ST_ASCEND_NOT, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        public void OnContactInverseN(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.ID_CONVERGING_A)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            // InverseN maps to CONTACT_TYPE.ST_DESCEND_NOT.
            InsertSeriesSwitch(CONTACT_TYPE.ST_DESCEND_NOT, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// True only when GraphicCanvasData reports the focused shape or line at a transition
        /// output. With neither focused, the result is false.
        /// </summary>
        private bool IsOnTransitionOutput()
        {
            bool isOutput = false;
            if (IsShowActiveFocusShape())
            {
                // For a shape, it must be a transition, and OnIsTransitionEvent must exist and
                // return true; a missing handler gives false.
                if (ActiveShape?.ObjectType == OBJECT_TYPE.OT_TRANSITION && OnIsTransitionEvent != null && OnIsTransitionEvent())
                {
                    isOutput = GraphicCanvasData.IsOnTransitionOutput(ActiveShape.NetworkID, ActiveShape.ID);
                }
            }
            else if (IsShowActiveFocusLine())
            {
                // For a line, only a transition-bottom hit type is checked.
                if (ActiveLine?.HitType == HIT_TYPE.HT_TRANSITION_BOTTOM)
                {
                    isOutput = GraphicCanvasData.IsOnTransitionOutput(ActiveShape.NetworkID, ActiveShape.ID);
                }
            }
            return isOutput;
        }
        #endregion
        #region Object Events
        /// <summary>
        /// network is a 0-based index. The block Guid is turned into the long ID used by the
        /// network's lookups. The network is unfolded first, so its parts exist on the canvas
        /// before it is selected and focused.
        /// </summary>
        public void GotoNetworkNoOutputLine(int network, Guid blockId)
        {
            var nw = this.GraphicCanvasData.FindNetworkByIndex(network) as NetworkCanvasData;
            if (nw.IsFoldingIn())
            {
                nw.TriggerFoldingOut(nw.FoldingOutHeight);
            }
            this.GraphicCanvasData.SelectNetworkByIndex(network);
            this.OnFocusOnNetwork();
            var id = Utilities.GuidToLong(blockId);
            BlockBase blockBase = nw.FindBlockByUUID(id) as BlockBase;
            ObjectBase tmpObj = null;
            if (blockBase != null)
            {
                // For a plain block, the default line at the left output is preferred, and the
                // right output is the fallback.
                tmpObj = blockBase.BlockParts.Where(x => x.ObjectType == OBJECT_TYPE.OT_DEFAULT_LINE && x.HitType == HIT_TYPE.HT_LEFT_OUTPUT).FirstOrDefault();
                if (tmpObj == null)
                {
                    tmpObj = blockBase.BlockParts.Where(x => x.ObjectType == OBJECT_TYPE.OT_DEFAULT_LINE && x.HitType == HIT_TYPE.HT_RIGHT_OUTPUT).FirstOrDefault();
                }
            }
            else
            {
                // If the ID is not a block, it is tried as a branch block, using its left-upper
                // default line. blockBase is set so that the scroll below uses the branch's
                // bounds.
                BlockBranchData branchBlock = nw.FindBranchBlockByUUID(id) as BlockBranchData;
                if (branchBlock != null)
                {
                    tmpObj = branchBlock.BranchParts.Where(x => x.ObjectType == OBJECT_TYPE.OT_DEFAULT_LINE && x.HitType == HIT_TYPE.HT_LEFT_UPPER).FirstOrDefault();
                    blockBase = branchBlock;
                }
            }
            // A matching line becomes the active line. Otherwise focus falls back to the network's
            // default line.
            if (tmpObj != null)
            {
                nw.SyncObjectToActiveLine(tmpObj, true);
            }
            else
            {
                this.OnFocusOnNetworkDefaultLine(true);
            }
            // Scrolls to the block's bounds when a block was found; otherwise to the active
            // default line.
            if (blockBase != null)
            {
                this.GraphicCanvasData.OnScrollToNetworkHandler(network, blockBase.X, blockBase.Y, blockBase.Width, blockBase.Height);
            }
            else
            {
                this.GraphicCanvasData.OnScrollToNetworkHandler(network, ActiveDefaultLine.X, ActiveDefaultLine.Y, ActiveDefaultLine.Width, ActiveDefaultLine.Height);
            }
            // Signals a content change after the unfold, selection and focus changes.
            this.OnContentChangedHandler();
        }
        #endregion

    }
}
