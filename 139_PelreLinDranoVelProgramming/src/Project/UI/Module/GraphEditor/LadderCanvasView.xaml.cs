/*
 * Hosts the ladder diagram canvas inside a scroll viewer and keeps only the network and block
 * elements near the visible area on the canvas. Create builds the view, uses the XAML canvas as a
 * LadderCanvasVM data context, and subscribes view handlers to its events;
 * UnBindingCanvasViewEvent detaches them again. OnUpdateNetworks clears the canvas, unbinds the
 * elements it tracked through EventFactory, then re-adds and binds only those inside the area from
 * GetScrollDisplayArea, recording them in two lists. Scroll changes are collected by a 100 ms
 * System.Timers.Timer that hands the latest snapshot back to the dispatcher. Zoom is clamped to
 * 0.5–4.0 and applied as a ScaleTransform with the vertical offset rescaled. Drops are screened by
 * online mode and read-only state before reaching the view model's insert handlers.
 */
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PelreLin.DranoVel.Programming.UI.Module;
using LOG = PelreLin.DranoVel.IO;
using ProjectType = PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// LadderCanvasView.xaml 的互動邏輯
    /// </summary>
    public partial class LadderCanvasView : UserControl, IDisposable
    {
        #region Parameter

        /// <summary>
        /// Lower zoom bound. ZoomChange and GetNextZoomOutValue clamp to it, so repeated zoom-out
        /// stops at 0.5.
        /// </summary>
        public double MinZoom
        {
            get { return 0.5; }
        }

        /// <summary>
        /// Upper zoom bound. ZoomChange and GetNextZoomInValue clamp to it, so repeated zoom-in
        /// stops at 4.0.
        /// </summary>
        public double MaxZoom
        {
            get { return 4.0; }
        }

        /// <summary>
        /// Step added or subtracted per zoom-in or zoom-out before rounding to one decimal, so 1.0
        /// goes to 1.1 and back to 1.0.
        /// </summary>
        public double ZoomInterval
        {
            get { return 0.1; }
        }

        UIElement elementForContextMenu;
        /// <summary>
        /// Toolbar button under the mouse when the left button last went down, recorded together
        /// with startDragPoint by ToolBarControl_PreviewMouseLeftButtonDown.
        /// </summary>
        BarButtonItem draggedItem;

        /// <summary>
        /// Mouse left button down start position
        /// </summary>
        Point startDragPoint;

        /// <summary>
        /// One-shot flag. OnIgnoreUIChangedNotification sets it, and the next timer-driven scroll
        /// update clears it and returns without telling the view model about the scroll.
        /// </summary>
        Boolean IsIgnoreUIUpdateOnce = false;
        #endregion

        #region  Scroll Timer
        /// <summary>
        /// Created on the first scroll change, disabled again inside its own Elapsed handler, and
        /// disposed and set to null by _Scroll_Timer_disable; a later scroll creates a new one.
        /// </summary>
        private System.Timers.Timer scroll_timer = null;
        /// <summary>
        /// Every ScrollChanged call overwrites these two snapshots, so when the timer fires it acts
        /// only on the most recent scroll event of a burst.
        /// </summary>
        private ScrollViewer snapshot_ScrollViewer;
        private ScrollChangedEventArgs snapshot_ScrollChangedEventArgs;
        /// <summary>
        /// Timer interval in milliseconds between the first scroll change and the canvas update it
        /// triggers.
        /// </summary>
        private static readonly int SCROLL_CHANGE_TIMER_DEALY_VALUE = 100;
        #endregion

        #region Command for event handle

        public int ScrollerTriggerCounter = 0;

        /// <summary>
        /// Create the canvas view for the ladder worksheet
        /// </summary>
        /// <param name="ldWorkSheet"></param>
        /// <param name="isFunctionBlock"></param>
        /// <returns></returns>
        public static LadderCanvasView Create(LDWorkSheet ldWorkSheet, bool isFunctionBlock)
        {
            // Factory for a fully wired view. The caller gets a view whose canvas already holds
            // the worksheet's graphic model.
            var view = new LadderCanvasView();
            // The data context is the ladderCanvas element itself; the cast on the next lines
            // relies on that element being a LadderCanvasVM.
            view.DataContext = view.ladderCanvas;
            view.AllowDrop = true;
            var ViewModel = view.DataContext as LadderCanvasVM;
            // Events are bound before LDWorkSheet and the graphic model are assigned, so any event
            // raised while the model is set already reaches this view.
            BindingCanvasViewEvent(ViewModel, view);
            ViewModel.LDWorkSheet = ldWorkSheet;
            ViewModel.SetGraphicCanvasModel(ldWorkSheet.GraphicCanvasData);
            return view;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Leaving the control gives the view model a chance to end an area selection in
            // progress, since mouse moves outside the view no longer arrive here.
            base.OnMouseLeave(e);
            var viewModel = this.DataContext as LadderCanvasVM;
            viewModel.PrecheckStopAreaSelection();
        }

        /// <summary>
        /// Attached to SizeChanged by BindingCanvasViewEvent and detached by
        /// UnBindingCanvasViewEvent.
        /// </summary>
        public void SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            CheckScrollBarVisibility();
        }

        /// <summary>
        /// Has an empty body, so the calls to it from the size, content and scroll handlers have no
        /// effect.
        /// </summary>
        private void CheckScrollBarVisibility()
        {
        }

        /// <summary>
        /// Wires the view-model events to dest's handlers. SizeChanged is always attached; every
        /// other handler is attached only when the view model's matching count property reads zero,
        /// so nothing is attached for an event whose count is non-zero.
        /// </summary>
        public static void BindingCanvasViewEvent(LadderCanvasVM src, LadderCanvasView dest)
        {
            dest.SizeChanged += dest.SizeChangedHandler;

            if (src.UpdateNetworkHeadStateCount == 0)
                src.OnUpdateNetworkHeadStateEvent += dest.OnUpdateNetworkHeadState;

            if (src.UpdateNetworkCount == 0)
                src.OnUpdateNetworkEvent += dest.OnUpdateNetwork;

            if (src.UpdateInlineViewCoordinateEventCount == 0)
                src.OnUpdateInlineViewCoordinateEvent += dest.OnUpdateInlineViewCoordinate;

            if (src.UpdateCommBackgroundItemsCount == 0)
                src.OnUpdateCommBackgroundItemsEvent += dest.OnUpdateCommBackgroundItems;

            if (src.DeleteNetworkContentEventCount == 0)
                src.OnDeleteNetworkContentEvent += dest.OnDeleteNetworkContent;

            if (src.UpdateNetworksCount == 0)
                src.OnUpdateNetworksEvent += dest.OnUpdateNetworks;

            if (src.DeleteNetworkBranchCount == 0)
                src.OnDeleteNetworkBranchEvent += dest.OnDeleteNetworkBranch;

            if (src.DeleteNetworkBranchChildBlocksEventCount == 0)
                src.OnDeleteNetworkBranchChildBlocksEvent += dest.OnDeleteNetworkBranchChildBlocks;

            if(src.DeleteNetworksCount==0)
                src.OnDeleteNetworksEvent += dest.OnDeleteNetworks;

            if (src.DeleteNetworkBlockCount == 0)
                src.OnDeleteNetworkBlockEvent += dest.OnDeleteNetworkBlock;

            if (src.ScrollToNetworkCount == 0)
                src.OnScrollToNetworkEvent += dest.OnScrollToNetwork;

            if (src.ContentChangedCount == 0)
                src.OnContentChangedEvent += dest.OnContentChanged;

            if (src.ScrollToRelativeVerticalOffsetCount == 0)
                src.OnScrollToRelativeVerticalOffsetEvent += dest.ScrollToRelativeVerticalOffset;

            if (src.IsOnGetViewportHorizontalInfoEventCount == 0)
                src.OnGetViewportHorizontalInfoEvent += dest.OnGetViewportHorizontalInfo;

            if (src.IgnoreUIChangedNotificationEventCount == 0)
                src.OnIgnoreUIChangedNotificationEvent += dest.OnIgnoreUIChangedNotification;

            // The theme handler is static, so this subscription is not tied to dest.
            if (src.ThemeChangedCount == 0)
                src.OnThemeChangedEvent += OnThemeChangedEventHandler;

            if (src.PopupContextMenuEventCount == 0)
                src.OnPopupContextMenuEvent += dest.PopupContextMenu;

            if (src.ShowAllowedDraggingArrowCount == 0)
                src.OnShowAllowedDraggingArrowEvent += dest.ShowAllowedDraggingArrow;

            if (src.HideAllDraggingArrowCount == 0)
                src.OnHideAllDraggingArrowEvent += dest.HideAllDraggingArrow;

            if (src.GetScrollDisplayAreaEventCount == 0)
                src.OnGetScrollDisplayAreaEvent += dest.GetScrollDisplayArea;

            if (src.UpdateVisibleDeviceListEventCount == 0)
                src.OnUpdateVisibleDeviceListEvent += dest.RefreshMonitorListHandler;

            if (src.RemoveCommForegroundItemsEventCount == 0)
                src.OnRemoveCommForegroundItemsEvent += dest.RemoveCommForegroundItemsHandler;

            if (src.AppendCommForegroundItemsEventCount == 0)
                src.OnAppendCommForegroundItemsEvent += dest.AppendCommForegroundItemsHandler;


        }
        /// <summary>
        /// Removes from the canvas each of the view model's foreground objects that is currently a
        /// child of it; objects not on the canvas are passed over.
        /// </summary>
        private void RemoveCommForegroundItemsHandler()
        {
            foreach (var child in (this.DataContext as LadderCanvasVM).ForegroundObjs())
            {
                if (ladderCanvas.Children.Contains(child))
                {
                    ladderCanvas.Children.Remove(child);
                }
            }
        }

        /// <summary>
        /// Adds each foreground object not yet on the canvas. The Contains check matters because
        /// WPF throws when an element that already has a visual parent is added again.
        /// </summary>
        private void AppendCommForegroundItemsHandler()
        {
            foreach (var child in (this.DataContext as LadderCanvasVM).ForegroundObjs())
            {
                if (!ladderCanvas.Children.Contains(child))
                {
                    ladderCanvas.Children.Add(child);
                    // Only the three inline editor types get explicit Canvas.Left and Canvas.Top
                    // here. Every foreground object must implement IObject, or reading ObjectType
                    // throws.
                    if ((child as IObject).ObjectType == OBJECT_TYPE.OBJ_ST_EDITOR||
                        (child as IObject).ObjectType == OBJECT_TYPE.OBJ_ST_COMMENT_EDITOR ||
                        (child as IObject).ObjectType == OBJECT_TYPE.OBJ_ST_CHECKIN_OUTBOX_EDITOR)
                    {
                        OnUpdateInlineViewCoordinate(child);
                    }
                }
            }
        }
        /// <summary>
        /// Detaches every handler that BindingCanvasViewEvent may have attached. Unlike binding,
        /// each removal here is unconditional and does not look at the count properties.
        /// </summary>
        public void UnBindingCanvasViewEvent(LadderCanvasVM src, LadderCanvasView dest)
        {
            dest.SizeChanged -= dest.SizeChangedHandler;

            src.OnUpdateNetworkHeadStateEvent -= dest.OnUpdateNetworkHeadState;

            src.OnUpdateNetworkEvent -= dest.OnUpdateNetwork;

            src.OnUpdateInlineViewCoordinateEvent -= dest.OnUpdateInlineViewCoordinate;

            src.OnUpdateCommBackgroundItemsEvent -= dest.OnUpdateCommBackgroundItems;

            src.OnDeleteNetworkContentEvent -= dest.OnDeleteNetworkContent;

            src.OnUpdateNetworksEvent -= dest.OnUpdateNetworks;

            src.OnDeleteNetworkBranchEvent -= dest.OnDeleteNetworkBranch;

            src.OnDeleteNetworkBranchChildBlocksEvent -= dest.OnDeleteNetworkBranchChildBlocks;

            src.OnDeleteNetworksEvent-= dest.OnDeleteNetworks;

            src.OnDeleteNetworkBlockEvent -= dest.OnDeleteNetworkBlock;

            src.OnScrollToNetworkEvent -= dest.OnScrollToNetwork;

            src.OnContentChangedEvent -= dest.OnContentChanged;

            src.OnScrollToRelativeVerticalOffsetEvent -= dest.ScrollToRelativeVerticalOffset;

            src.OnGetViewportHorizontalInfoEvent -= dest.OnGetViewportHorizontalInfo;

            src.OnIgnoreUIChangedNotificationEvent -= dest.OnIgnoreUIChangedNotification;

            src.OnThemeChangedEvent -= OnThemeChangedEventHandler;

            src.OnPopupContextMenuEvent -= dest.PopupContextMenu;

            src.OnShowAllowedDraggingArrowEvent -= dest.ShowAllowedDraggingArrow;

            src.OnHideAllDraggingArrowEvent -= dest.HideAllDraggingArrow;

            src.OnGetScrollDisplayAreaEvent -= dest.GetScrollDisplayArea;

            src.OnUpdateVisibleDeviceListEvent -= dest.RefreshMonitorListHandler;

            src.OnRemoveCommForegroundItemsEvent -= dest.RemoveCommForegroundItemsHandler;

            src.OnAppendCommForegroundItemsEvent-= dest.AppendCommForegroundItemsHandler;
        }
        /// <summary>
        /// Static handler with an empty body; attaching it to the theme event therefore has no
        /// visible effect.
        /// </summary>
        public static void OnThemeChangedEventHandler(string theme)
        {

        }

        /// <summary>
        /// Network-level elements (backgrounds and heads) that this view added to the canvas and
        /// bound through EventFactory. DeleteNetworkCanvasChildren unbinds them and empties the
        /// list.
        /// </summary>
        private List<UIElement> CanvasUINetworkElementQueue = new List<UIElement>();

        /// <summary>
        /// Block-level elements this view added and bound; DeleteBlockCanvasChildren unbinds them
        /// and empties the list.
        /// </summary>
        private List<UIElement> CanvasUIBlockElementQueue = new List<UIElement>();

        /// <summary>
        /// Binds and unbinds per-element event handling against the graphic model and the element's
        /// network; the add and delete helpers keep its bindings paired with the two element lists.
        /// </summary>
        private EventFactory EventFactory = new EventFactory();

        #endregion Command for event handle
        public LadderCanvasView()
        {
            // The flag is static and is set before InitializeComponent, so it affects the whole
            // process and not just this view.
            ElementRegistrator.GlobalSkipUniquenessCheck = true;
            this.InitializeComponent();
        }
        ~LadderCanvasView()
        {
        }
        /// <summary>
        /// Only stops the timer. The timer object stays, and the next scroll change turns it back
        /// on through _Scroll_Timer_enable.
        /// </summary>
        public void StopScroll_Timer()
        {
            scroll_timer?.Stop();
        }

        bool _isDisposed;

        /// <summary>
        /// Order matters: the scroll timer is torn down first so no further timer-driven update is
        /// scheduled, then the canvas is emptied, and finally every tracked network and block
        /// element is unbound and both lists are cleared.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
            _Scroll_Timer_disable();
            ladderCanvas.Children.Clear();

            // The graphic model the tracked elements were bound against, needed by EventFactory to
            // unbind them.
            var gmodel = this.ladderCanvas.GraphicCanvasModel();

            DeleteNetworkCanvasChildren(ref ladderCanvas, ref CanvasUINetworkElementQueue, gmodel);
            DeleteBlockCanvasChildren(ref ladderCanvas, ref CanvasUIBlockElementQueue, gmodel);
        }

        public void OnClosed()
        {

        }

        /// <summary>
        /// Calls EventFactory.DisposeNetworkElement for each background or head element in the
        /// list, using that element's own parent network, then empties the list. Every element must
        /// implement IObject, and those three types must also implement IObjectParent.
        /// </summary>
        private void DisposeNetworkCanvasChildren(ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph)
        {

            foreach (var child in canvasUIElements)
            {
                var obj = (child as IObject);
                switch (obj.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_NETWORK_BACKGROUND_YELLOW:
                    case OBJECT_TYPE.OBJ_NETWORK_BACKGROUND_GREEN:
                    case OBJECT_TYPE.OBJ_NETWORK_HEAD:
                        var nw = (obj as IObjectParent).ParentNetwork as NetworkCanvasData;
                        EventFactory.DisposeNetworkElement(graph, nw, obj);
                        break;
                }
            }

            canvasUIElements.Clear();
        }

        /// <summary>
        /// Block counterpart of the network dispose. nw carries over between iterations and is set
        /// only by the connector-like types listed below, so block elements seen before the first
        /// of those are skipped and later ones use the most recent network found.
        /// </summary>
        private void DisposeBlockCanvasChildren(ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph)
        {
            var count = canvasUIElements.Count();

            INetwork nw = null;

            foreach (var child in canvasUIElements)
            {
                var obj = (child as IObject);
                if (obj.ObjectType == OBJECT_TYPE.OBJ_CONNECTION
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_PARALLEL_BUTTOM
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_PARALLEL_TOP
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_SHUNT_TOP
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_SHUNT_BOTTOM
                   || obj.ObjectType == OBJECT_TYPE.OBJ_NC_LEFT_RIGHT_CONNECTOR
                   || obj.ObjectType == OBJECT_TYPE.OBJ_SC_LEFT_RIGHT_CNNECTOR
                   || obj.ObjectType == OBJECT_TYPE.OBJ_BR_CONNECTOR
                   || obj.ObjectType == OBJECT_TYPE.OBJ_BR_END
                   || obj.ObjectType == OBJECT_TYPE.OBJ_BR_START
                   || obj.ObjectType == OBJECT_TYPE.OBJ_SPACE_ENTITY)
                    nw = (obj as IObjectParent).ParentNetwork;

                // While nw is still null no element is disposed, whatever its type.
                if (nw!=null)
                {
                    switch (obj.ObjectType)
                    {
                        case OBJECT_TYPE.OBJ_CONTACT:
                        case OBJECT_TYPE.OBJ_RUNG_CONTACT:
                        case OBJECT_TYPE.OBJ_RUNG_NC:
                        case OBJECT_TYPE.OBJ_RUNG_NO:
                        case OBJECT_TYPE.OBJ_RUNG_COIL:
                        case OBJECT_TYPE.OBJ_RUNG_OCOIL:
                        case OBJECT_TYPE.OBJ_LD_SHUNT_BOTTOM:
                        case OBJECT_TYPE.OBJ_LD_SHUNT_TOP:
                        case OBJECT_TYPE.OBJ_LD_PARALLEL_TOP:
                        case OBJECT_TYPE.OBJ_LD_PARALLEL_BUTTOM:
                        case OBJECT_TYPE.OBJ_LD_INSTRUCTION_BLOCK:
                        case OBJECT_TYPE.OBJ_LD_FB_BLOCK:
                        case OBJECT_TYPE.OBJ_RUNG_NC_IFCON:
                        case OBJECT_TYPE.OBJ_RUNG_NO_IFCON:
                        case OBJECT_TYPE.OBJ_RUNG_COIL_IFCON:
                        case OBJECT_TYPE.OBJ_RUNG_OCOIL_IFCON:
                        case OBJECT_TYPE.OBJ_BR_PARALLEL:
                        case OBJECT_TYPE.OBJ_BR_SHUNT:
                        case OBJECT_TYPE.OBJ_NC_LEFT_RIGHT_CONNECTOR:
                        case OBJECT_TYPE.OBJ_SC_LEFT_RIGHT_CNNECTOR:
                        case OBJECT_TYPE.OBJ_BR_CONNECTOR:
                        case OBJECT_TYPE.OBJ_BR_END:
                        case OBJECT_TYPE.OBJ_BR_START:
                        case OBJECT_TYPE.OBJ_SPACE_ENTITY:
                        EventFactory.DisposeBlockElement( graph, nw as NetworkCanvasData, obj);
                        break;
                        // Types outside the list, such as OBJ_CONNECTION, only update nw and are
                        // never disposed.
                        default:
                            continue;
                    }
                }
            }
            canvasUIElements.Clear();
        }

        #region public method
        /// <summary>
        /// Refresh all visible instructions within the scroll display area.
        /// </summary>
        public void RefreshVisibleObjects()
        {
            // Computing the display area also stores it on the layout calculator before the view
            // model uses it.
            var area = GetScrollDisplayArea();
            (this.DataContext as LadderCanvasVM).RefreshVisibleObjects(area);
        }

        /// <summary>
        /// Same display-area step as RefreshVisibleObjects, but it refreshes the address comments
        /// instead.
        /// </summary>
        public void RefreshAddressComments()
        {
            var area = GetScrollDisplayArea();
            (this.DataContext as LadderCanvasVM).RefreshAddressComments(area);
        }

        /// <summary>
        /// Show allowed dragging arrow.
        /// </summary>
        /// <param name="commandType">the type of command.</param>
        /// <param name="direction">the horizental insert direction. (-1:left; 1:right; 0:put)</param>
        public void ShowAllowedDraggingArrow(OBJECT_TYPE commandType, INSERT_DIRECTION direction = 0)
        {
            // Object ID 0 is passed, so the arrows are chosen only by the command type and the
            // insert direction.
            var area = GetScrollDisplayArea();
            (this.DataContext as LadderCanvasVM).ShowAllowedDraggingArrow(area, commandType, 0, direction);
        }


        /// <summary>
        /// Overload for a specific current object; the insert direction keeps the view model's
        /// default.
        /// </summary>
        public void ShowAllowedDraggingArrow(long currObjID, OBJECT_TYPE commandType)
        {
            var area = GetScrollDisplayArea();
            (this.DataContext as LadderCanvasVM).ShowAllowedDraggingArrow(area, commandType, currObjID);
        }

        /// <summary>
        /// Direct cast, so a data context that is not a LadderCanvasVM throws here instead of
        /// yielding null.
        /// </summary>
        public void ShowAllowedDraggingRectByVerticalLine()
        {
            ((LadderCanvasVM)this.DataContext).ShowAllowedDraggingRectByVerticalLine();
        }

        /// <summary>
        /// Event-handler shaped overload bound to OnHideAllDraggingArrowEvent. Besides hiding the
        /// arrows it also hides the canvas's active vertical line.
        /// </summary>
        public void HideAllDraggingArrow(object sender, EventArgs e, bool isDraggingLeave = false)
        {
            HideAllDraggingArrow(isDraggingLeave);
            ladderCanvas.HideActiveVerticalLine();

        }
        /// <summary>
        /// Hides the dragging arrows inside the current display area; isLeaveDragging is passed
        /// through unchanged to the view model.
        /// </summary>
        public void HideAllDraggingArrow(bool isLeaveDragging = false)
        {
            var area = GetScrollDisplayArea();
            (this.DataContext as LadderCanvasVM).HideAllDraggingArrow(area, isLeaveDragging);

        }

        /// <summary>
        /// show the popup at the parent canvas.
        /// </summary>
        /// <param name="edtArea">the editor area on the canvas.</param>
        /// <param name="control">the popup control.</param>
        public void ShowIntellisensePopup(Rect edtArea, Control control)
        {
            // A null control is ignored. The popup is placed by its Margin, not by Canvas.Left or
            // Canvas.Top, and is added only if it is not already a child.
            if (control != null)
            {
                control.Margin = GetIntelliSenseLocation(edtArea, control);

                if (!ladderCanvas.Children.Contains(control))
                {
                    ladderCanvas.Children.Add(control);
                }
                control.Visibility = Visibility.Visible;
                // Z-index 1 puts the popup above canvas children left at the default of 0.
                Canvas.SetZIndex(control, 1);
            }
        }

        /// <summary>
        /// Places the popup under the editor, one third of the way across it, and shifts it to stay
        /// within the scroll extent. Example: editor (300, 100, 90×20), control 200×150, extent
        /// 400×200: x = 330, overflow 130 gives x = 200; y = 120 overflows, so y = 100 − 150 = −50.
        /// </summary>
        private Thickness GetIntelliSenseLocation(System.Windows.Rect edtArea, Control control)
        {
            var x = edtArea.X + edtArea.Width / 3.0;
            var y = edtArea.Y + edtArea.Height;

            var width = CanvasScroll.ExtentWidth;
            var height = CanvasScroll.ExtentHeight;

            // Shifts left by exactly the overflow so the right edge meets the extent. An unset
            // Width is NaN, which makes this comparison false, so no shift happens.
            if (x + control.Width > width)
            {
                x = x - ((x + control.Width) - width);
            }

            // Instead of clamping, the popup flips to sit directly above the editor, which can
            // give a negative y near the top of the canvas.
            if (y + control.Height > height)
            {
                y = edtArea.Y - control.Height;
            }

            return new Thickness(x, y, 0, 0);
        }

        /// <summary>
        /// hide the popup at the parent canvas.
        /// </summary>
        /// <param name="control">the popup control.</param>
        public void HideIntellisensePopup(Control control)
        {
            if (control != null)
            {
                control.Visibility = Visibility.Collapsed;
                if (ladderCanvas.Children.Contains(control))
                {
                    ladderCanvas.Children.Remove(control);
                }

            }
        }

        /// <summary>
        /// Captures the current offsets now and restores them later at Input priority, undoing any
        /// scroll moves made in between. It runs only when zoom − 1.0 is below 0.01: at 0.5 or 1.0
        /// it restores, at 1.1 it does nothing.
        /// </summary>
        public void AsyncScrollToCurrectOffset()
        {
            var objScroll = CanvasScroll;
            var currentVerticaloffset = objScroll.VerticalOffset;
            var currentHorizontalOffset = objScroll.HorizontalOffset;
            if (((this.DataContext as LadderCanvasVM).ZoomValue - 1.0) < 0.01) 
            { Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                objScroll.ScrollToVerticalOffset(currentVerticaloffset);
                objScroll.ScrollToHorizontalOffset(currentHorizontalOffset);
            }));
            }
        }

        /// <summary>
        /// Clamps first, so ZoomChange(10) applies 4.0 and ZoomChange(0.1) applies 0.5.
        /// </summary>
        public void ZoomChange(double zoom)
        {
            if (zoom < this.MinZoom)
            {
                zoom = this.MinZoom;
            }

            if (zoom > this.MaxZoom)
            {
                zoom = this.MaxZoom;
            }


            var viewModel = this.DataContext as LadderCanvasVM;
            var oldZoom = viewModel.ZoomValue;

            // The new value is stored before the no-change check, so even a change of 0.001 or
            // less is kept, although the steps after the check are skipped.
            viewModel.ZoomValue = zoom;

            if (Math.Abs(oldZoom - zoom) <= 0.001)
            {
                return;
            }

            viewModel.InvalidateMeasure();

            var objScroll = CanvasScroll;
            // Scales the vertical offset by the zoom ratio so the same content stays near the top;
            // offset 300 at zoom 1.0 becomes 450 at 1.5. The horizontal offset is left as it is.
            Double scrollOffset = objScroll.VerticalOffset / oldZoom * zoom;

            viewModel.RenderTransform = new ScaleTransform(zoom, zoom);

            objScroll.ScrollToVerticalOffset(scrollOffset);
        }

        /// <summary>
        /// Popup the context menu
        /// </summary>
        /// <param name="mode"></param>
        public void PopupContextMenu(PlacementMode mode)
        {
            // With RelativePoint the menu opens at the active shape minus the scroll offsets and
            // is shown at once. Any other mode only resets the offsets to zero and does not show
            // the menu.
            ContextMenuItem.Placement = mode;
            if (mode == PlacementMode.RelativePoint)
            {
                ContextMenuItem.HorizontalOffset = (this.DataContext as LadderCanvasVM).ActiveShape.X - this.CanvasScroll.HorizontalOffset;
                ContextMenuItem.VerticalOffset = (this.DataContext as LadderCanvasVM).ActiveShape.Y - this.CanvasScroll.VerticalOffset;
                ContextMenuItem?.ShowPopup(this);
            }
            else
            {
                ContextMenuItem.HorizontalOffset = 0;
                ContextMenuItem.VerticalOffset = 0;
            }
        }

        /// <summary>
        /// Handle the main canvas content changed.
        /// </summary>
        public void OnContentChanged()
        {
            // Reports the visible vertical range only after layout has given the viewer a height,
            // so a view that has not been measured yet sends nothing.
            var objScroll = this.CanvasScroll;
            if (objScroll.ActualHeight > 0)
                (this.DataContext as LadderCanvasVM).ScrollChanged(objScroll.ContentVerticalOffset, objScroll.ContentVerticalOffset + objScroll.ActualHeight);

            CheckScrollBarVisibility();
        }

        /// <summary>
        /// Scroll to the relative vertical offset.
        /// </summary>
        /// <param name="relativeVerticalOffset"></param>
        public void ScrollToRelativeVerticalOffset(double relativeVerticalOffset)
        {
            var objScroll = this.CanvasScroll;
            // Zero is a special request: scroll to the end, then a queued action sleeps 200 ms on
            // the UI thread and scrolls back to the top. Any other value moves relative to the
            // current offset.
            if (relativeVerticalOffset == 0)
            {
                objScroll.ScrollToEnd();

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    System.Threading.Thread.Sleep(200);
                
                    objScroll.ScrollToHome();
                }));
            }
            else
            {
                objScroll.ScrollToVerticalOffset(objScroll.VerticalOffset + relativeVerticalOffset);
            }
        }

        /// <summary>
        /// Handle the request to get the viewport horizontal info.
        /// </summary>
        /// <param name="viewContentHorizontalOffset"></param>
        /// <param name="viewportWidth"></param>
        /// <param name="zoomValue"></param>
        /// <returns></returns>
        public Boolean OnGetViewportHorizontalInfo(ref double viewContentHorizontalOffset, ref double viewportWidth, ref double zoomValue)
        {
            // Fills the ref arguments from the current zoom and scroll viewer and returns true on
            // every call, so GetViewportHorizontalInfo always computes its rectangle.
            Boolean isRtn = true;

            var viewModel = this.DataContext as LadderCanvasVM;
            zoomValue = viewModel.ZoomValue;

            var objScroll = this.CanvasScroll;
            viewContentHorizontalOffset = objScroll.ContentHorizontalOffset;
            viewportWidth = objScroll.ViewportWidth;

            return isRtn;
        }

        public void OnUpdateNetworkHeadState(long ID, long deletedObjID)
        {
        }

        public void OnDeleteNetworkBranch(long ID, long branchID, bool isRemoveCloseBranchOnly)
        {
           
        }

        public void OnDeleteNetworkBranchChildBlocks(long ID, long branchID)
        {
           
        }
        /// <summary>
        /// Calls the empty OnDeleteNetwork for each ID and returns true, including for an empty
        /// list.
        /// </summary>
        public bool OnDeleteNetworks(List<long> NetworksID)
        {
            foreach (var item in NetworksID)
            {
                OnDeleteNetwork(item);
            }
            return true;
        }

        public void OnDeleteNetwork(long NetworkID)
        {
        }

        /// <summary>
        /// Removes every ShapeBase child whose ID matches blockID. ToList takes a copy first so
        /// removing items does not disturb the enumeration. The element stays in
        /// CanvasUIBlockElementQueue, so the next rebuild still unbinds it.
        /// </summary>
        public void OnDeleteNetworkBlock(long ID, long blockID)
        {
             
            var viewModel = this.DataContext as LadderCanvasVM;

            
            foreach (var ch in viewModel.Children.OfType<IObject>().Where(x => x.ID == blockID && x is ShapeBase).ToList())
            {
                viewModel.Children.Remove(ch as UIElement);
            }
        }

        /// <summary>
        /// Handle the Networks updating.
        /// </summary>
        public void OnUpdateNetwork(long ID)
        {
        }

        public void OnDeleteNetworkContent(long ID)
        { 
            
        }

        /// <summary>
        /// Because OnGetViewportHorizontalInfo always returns true, Rect.Empty is returned only if
        /// that changes; otherwise the layout calculator turns offset, width and zoom into the
        /// rectangle.
        /// </summary>
        public Rect GetViewportHorizontalInfo()
        {
            Rect area = Rect.Empty;

            double viewContentHorizontalOffset = 0, viewportWidth = 0, zoomValue = 0;

            if (OnGetViewportHorizontalInfo(ref viewContentHorizontalOffset, ref viewportWidth, ref zoomValue))
            {
                area = LadderLayoutCalculator.CalculateViewportHorizontalInfo(viewContentHorizontalOffset, viewportWidth, zoomValue);
            }

            return area;
        }

        /// <summary>
        /// Returns true only when the element was newly added to the canvas and was not yet
        /// tracked; only then is it bound. An element that is already tracked but missing from the
        /// canvas is re-added without a second binding, and the method returns false.
        /// </summary>
        private bool AddNetworkCanvasChildren(ref LadderCanvasVM canvas, ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph, NetworkCanvasData nw, UIElement item)
        {
            var plus = false;

            if (!canvas.Children.Contains(item))
            {
                canvas.Children.Add(item);
                if (!canvasUIElements.Contains(item))
                {
                    canvasUIElements.Add(item);
                    plus = true;
                }
            }

            if (plus)
            {
                var obj = (item as IObject);
                switch (obj.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_NETWORK_BACKGROUND_YELLOW:
                    case OBJECT_TYPE.OBJ_NETWORK_BACKGROUND_GREEN:
                    case OBJECT_TYPE.OBJ_NETWORK_HEAD:

                        // The nw argument is overwritten with the element's own parent network, so
                        // background and head elements are always bound against their own network.
                        nw = (obj as IObjectParent).ParentNetwork as NetworkCanvasData;
                        EventFactory.BindingNetworkElement(graph, nw, obj);
                        break;
                }
            }
            return plus;
        }

        /// <summary>
        /// Unbinds each tracked background or head element from its own network and empties the
        /// list. Removing the elements from the canvas is left to the caller; OnUpdateNetworks and
        /// Dispose clear the children first.
        /// </summary>
        private void DeleteNetworkCanvasChildren(ref LadderCanvasVM canvas, ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph)
        {

            foreach (var child in canvasUIElements)
            {
                var obj = (child as IObject);
                switch (obj.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_NETWORK_BACKGROUND_YELLOW:
                    case OBJECT_TYPE.OBJ_NETWORK_BACKGROUND_GREEN:
                    case OBJECT_TYPE.OBJ_NETWORK_HEAD:
                        var nw = (obj as IObjectParent).ParentNetwork as NetworkCanvasData;
                        EventFactory.UnBindingNetworkElement(graph, nw, obj);
                        break;
                }
            }
            canvasUIElements.Clear();
        }

        /// <summary>
        /// Adds a block element only if it lies vertically near the visible range, and binds it on
        /// first add. areaY and areaYend are unzoomed canvas units; the window reaches 100 above
        /// and 150 below them.
        /// </summary>
        private bool AddBlockCanvasChildren(ref LadderCanvasVM canvas, ref List<UIElement> canvasUIElements,
            GraphicProgCanvasData graph, NetworkCanvasData nw, UIElement item, double areaY, double areaYend)
        {
            var plus = false;
            var BoundaryObj = (item as IObject);
            var itemBoundary = (item as IBoundary);
            var itemYend = itemBoundary.Y + itemBoundary.Height;

            

            // Connector-like types need only overlap the window. Example: window 400..1050; an
            // item spanning 1000..1060 passes here, but as a contact it would fail the stricter
            // rule below.
            if (BoundaryObj.ObjectType == OBJECT_TYPE.OBJ_CONNECTION
                || BoundaryObj.ObjectType == OBJECT_TYPE.OBJ_BR_PARALLEL
                || BoundaryObj.ObjectType == OBJECT_TYPE.OBJ_SC_LEFT_RIGHT_CNNECTOR
                || BoundaryObj.ObjectType == OBJECT_TYPE.OBJ_BR_CONNECTOR
                || BoundaryObj.ObjectType == OBJECT_TYPE.OBJ_BR_END
                || BoundaryObj.ObjectType == OBJECT_TYPE.OBJ_BR_START)
            {
                if (!((areaY - 100) > itemYend || areaYend + 150 < itemBoundary.Y))
                {
                    if (!canvas.Children.Contains(item))
                    {
                        canvas.Children.Add(item);
                        if (!canvasUIElements.Contains(item))
                        {
                            canvasUIElements.Add(item);
                        }
                        // Unlike the network helper, plus is true whenever the element was newly
                        // put on the canvas, even if it was already tracked.
                        plus = true;
                    }
                }
            }
            else
            {
                // Other elements must lie strictly inside the window, so an item starting exactly
                // at areaY − 100 is left out.
                if (itemBoundary.Y > areaY - 100 && itemYend < areaYend + 150)
                {
                    if (!canvas.Children.Contains(item))
                    {
                        canvas.Children.Add(item);

                        if (!canvasUIElements.Contains(item))
                        {
                            canvasUIElements.Add(item);
                        }

                        plus = true;
                    }
                }
            }

            // OBJ_CONNECTION is added to the canvas but is not in this list, so it is never bound.
            if (plus)
            {
            
                var obj = (item as IObject);
                switch (obj.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_CONTACT:
                    case OBJECT_TYPE.OBJ_RUNG_CONTACT:
                    case OBJECT_TYPE.OBJ_RUNG_NC:
                    case OBJECT_TYPE.OBJ_RUNG_NO:
                    case OBJECT_TYPE.OBJ_RUNG_COIL:
                    case OBJECT_TYPE.OBJ_RUNG_OCOIL:
                    case OBJECT_TYPE.OBJ_LD_SHUNT_BOTTOM:
                    case OBJECT_TYPE.OBJ_LD_SHUNT_TOP:
                    case OBJECT_TYPE.OBJ_LD_PARALLEL_TOP:
                    case OBJECT_TYPE.OBJ_LD_PARALLEL_BUTTOM:
                    case OBJECT_TYPE.OBJ_LD_INSTRUCTION_BLOCK:
                    case OBJECT_TYPE.OBJ_LD_FB_BLOCK:
                    case OBJECT_TYPE.OBJ_RUNG_NC_IFCON:
                    case OBJECT_TYPE.OBJ_RUNG_NO_IFCON:
                    case OBJECT_TYPE.OBJ_RUNG_COIL_IFCON:
                    case OBJECT_TYPE.OBJ_RUNG_OCOIL_IFCON:
                    case OBJECT_TYPE.OBJ_BR_PARALLEL:
                    case OBJECT_TYPE.OBJ_BR_SHUNT:
                    case OBJECT_TYPE.OBJ_NC_LEFT_RIGHT_CONNECTOR:
                    case OBJECT_TYPE.OBJ_SC_LEFT_RIGHT_CNNECTOR:
                    case OBJECT_TYPE.OBJ_BR_CONNECTOR:
                    case OBJECT_TYPE.OBJ_BR_END:
                    case OBJECT_TYPE.OBJ_BR_START:
                    case OBJECT_TYPE.OBJ_SPACE_ENTITY:
                        EventFactory.BindingBlockElement(graph, nw, obj);
                        break;
                }
            }

            return plus;
        }

        private void DeleteBlockCanvasChildren(ref LadderCanvasVM canvas, ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph)
        {

            // Unbinds tracked block elements and empties the list; the caller has already cleared
            // the canvas children.
            var count = canvasUIElements.Count();

            // nw carries across iterations. Each item that reports a parent network sets it, so
            // it is unbound against its own network; an item without one uses the last network
            // found.
            INetwork nw = null;

            foreach (var child in canvasUIElements)
            {
                var obj = (child as IObject);

                if (obj.ObjectType == OBJECT_TYPE.OBJ_CONNECTION
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_PARALLEL_BUTTOM
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_PARALLEL_TOP
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_SHUNT_TOP
                   || obj.ObjectType == OBJECT_TYPE.OBJ_LD_SHUNT_BOTTOM
                   || obj.ObjectType == OBJECT_TYPE.OBJ_NC_LEFT_RIGHT_CONNECTOR
                   || obj.ObjectType == OBJECT_TYPE.OBJ_SC_LEFT_RIGHT_CNNECTOR
                   || obj.ObjectType == OBJECT_TYPE.OBJ_BR_CONNECTOR
                   || obj.ObjectType == OBJECT_TYPE.OBJ_BR_END
                   || obj.ObjectType == OBJECT_TYPE.OBJ_BR_START
                   || obj.ObjectType == OBJECT_TYPE.OBJ_SPACE_ENTITY)
                    nw = (obj as IObjectParent).ParentNetwork;

                // Any element that has a parent network replaces nw here, so only elements without
                // one fall back to the network found earlier.
                if ((obj as IObjectParent)?.ParentNetwork != null)
                    nw = (obj as IObjectParent).ParentNetwork;

                if (nw != null)
                {
                    switch (obj.ObjectType)
                    {
                        case OBJECT_TYPE.OBJ_CONTACT:
                        case OBJECT_TYPE.OBJ_RUNG_CONTACT:
                        case OBJECT_TYPE.OBJ_RUNG_NC:
                        case OBJECT_TYPE.OBJ_RUNG_NO:
                        case OBJECT_TYPE.OBJ_RUNG_COIL:
                        case OBJECT_TYPE.OBJ_RUNG_OCOIL:
                        case OBJECT_TYPE.OBJ_LD_SHUNT_BOTTOM:
                        case OBJECT_TYPE.OBJ_LD_SHUNT_TOP:
                        case OBJECT_TYPE.OBJ_LD_PARALLEL_TOP:
                        case OBJECT_TYPE.OBJ_LD_PARALLEL_BUTTOM:
                        case OBJECT_TYPE.OBJ_LD_INSTRUCTION_BLOCK:
                        case OBJECT_TYPE.OBJ_LD_FB_BLOCK:
                        case OBJECT_TYPE.OBJ_RUNG_NC_IFCON:
                        case OBJECT_TYPE.OBJ_RUNG_NO_IFCON:
                        case OBJECT_TYPE.OBJ_RUNG_COIL_IFCON:
                        case OBJECT_TYPE.OBJ_RUNG_OCOIL_IFCON:
                        case OBJECT_TYPE.OBJ_BR_PARALLEL:
                        case OBJECT_TYPE.OBJ_BR_SHUNT:
                        case OBJECT_TYPE.OBJ_NC_LEFT_RIGHT_CONNECTOR:
                        case OBJECT_TYPE.OBJ_SC_LEFT_RIGHT_CNNECTOR:
                        case OBJECT_TYPE.OBJ_BR_CONNECTOR:
                        case OBJECT_TYPE.OBJ_BR_END:
                        case OBJECT_TYPE.OBJ_BR_START:
                        case OBJECT_TYPE.OBJ_SPACE_ENTITY:
                            // OBJ_CONNECTION can set nw but is not in this list, so it is never
                            // unbound.
                            EventFactory.UnBindingBlockElement(graph, nw as NetworkCanvasData, obj);
                            break;
                        default:
                            continue;
                    }
                }
            }
            canvasUIElements.Clear();
        }

        /// <summary>
        /// Handle the Networks updating.
        /// </summary>
        public void OnUpdateNetworks(int startIndex, int endIndex)
        {

            // Rebuilds the canvas for networks startIndex..endIndex (inclusive). The canvas is
            // cleared, the old elements are unbound, and then the network and block elements
            // inside the display area are added and bound again, followed by the background and
            // foreground objects.
            try
            {
                // Until the shared layout has been calculated, nothing on the canvas is touched.
                if (GraphicProgCommon.Instance().IsLayoutCalculated==false) { return; }
                var canvas = this.DataContext as LadderCanvasVM;
                var graph = canvas.GraphicCanvasModel();

                //element init
                canvas.Children.Clear();

                // Unbinding runs after the canvas is cleared and before any element is re-added,
                // so bindings never pile up across rebuilds.
                DeleteNetworkCanvasChildren(ref canvas, ref CanvasUINetworkElementQueue, graph);
                DeleteBlockCanvasChildren(ref canvas, ref CanvasUIBlockElementQueue, graph);


                var temp = canvas.Children.Count;

                var idx = 0;
                var element_count = 0;
                var networks = (canvas.GraphicCanvasModel()).networks;

                // Computed once for the whole rebuild; this call also stores the area on the
                // layout calculator.
                System.Windows.Rect area = GetScrollDisplayArea();
                ScrollViewer objScroll = this.CanvasScroll;

                // idx counts every network, including the skipped ones, so with startIndex 2 and
                // endIndex 4 only the third to fifth networks are laid out.
                foreach (var network in networks)
                {
                    var nw = network as NetworkCanvasData;
                    //佈局start
                    if (idx >= startIndex && idx <= endIndex)
                    {
                        // Only background objects the network reports for the display area are
                        // offered to the canvas.
                        foreach (var item in nw.BackgroundUIObjs(area))
                        {
                            if (AddNetworkCanvasChildren(ref canvas, ref CanvasUINetworkElementQueue, graph, nw, item))
                                element_count++;
                        }

                        // Visible vertical range in unzoomed units: offset 600, viewport height
                        // 400 and zoom 2 give areaY 300 and areaYend 500.
                        var areaYend = (objScroll.ContentVerticalOffset + objScroll.ViewportHeight) / canvas.ZoomValue;
                        var areaY = (objScroll.ContentVerticalOffset) / canvas.ZoomValue;
                        foreach (var item in nw.BlockUIItems(area))
                        {
                          
                            if (AddBlockCanvasChildren(ref canvas, ref CanvasUIBlockElementQueue, graph, nw, item, areaY, areaYend))
                                element_count++;
                        }

                        // After the last network in range, background objects are removed and
                        // re-added so they sit at the end of Children and draw above earlier
                        // children with the same Z-index. If endIndex lies past the last network,
                        // this step never runs.
                        if (idx == endIndex)
                        {
                            foreach (var childUI in canvas.BackgroundObjs())
                            {
                                if (ladderCanvas.Children.Contains(childUI))
                                {
                                    ladderCanvas.Children.Remove(childUI);
                                }
                                ladderCanvas.Children.Add(childUI);
                                childUI.InvalidateVisual();
                            }

                            canvas.RefreshFocusElementsArea(area);
                        }
                    }
                    idx++;
                }

                //ForegroundElement display
                foreach (var childUI in canvas.ForegroundObjs())
                {
                    // Foreground objects are likewise moved to the end of Children so they draw
                    // above the network content.
                    if (ladderCanvas.Children.Contains(childUI))
                    {
                        ladderCanvas.Children.Remove(childUI);
                    }
                    // An inline text view that is not visible is skipped while
                    // NeedToAddInlineStToView is false, so it stays off the canvas after the
                    // removal above.
                    if(childUI is TextEditor.View.STView)
                    {
                        if(childUI.Visibility != System.Windows.Visibility.Visible && (canvas).NeedToAddInlineStToView == false) { continue; }
                        // Clears ContentPresenter.ContentProperty on the view's current logical
                        // parent to detach it, because WPF refuses to add an element that already
                        // has a parent.
                        var st = (childUI as TextEditor.View.STView).Parent;
                        if (st != null)
                        {
                            st.SetValue(ContentPresenter.ContentProperty, null);
                        }
                    }
                    ladderCanvas.Children.Add(childUI);
                    if ((childUI as IObject).ObjectType == OBJECT_TYPE.OBJ_ST_EDITOR ||
                        (childUI as IObject).ObjectType == OBJECT_TYPE.OBJ_ST_COMMENT_EDITOR||
                        (childUI as IObject).ObjectType == OBJECT_TYPE.OBJ_ST_CHECKIN_OUTBOX_EDITOR)
                    {
                        OnUpdateInlineViewCoordinate(childUI as UIElement);
                    }
                }


                
                // Forces a synchronous layout pass so the new children are measured and arranged
                // before the method returns.
                this.UpdateLayout();
            }
            catch (Exception pppp)
            {
                throw pppp;
            }
        }

        /// <summary>
        /// Writes a debug log entry with both thread IDs when called from a thread other than the
        /// application dispatcher's.
        /// </summary>
        private static void LogIfDIffThread()
        {
            if (System.Threading.Thread.CurrentThread.ManagedThreadId != Application.Current.Dispatcher.Thread.ManagedThreadId)
            {
                LOG.LogService.Debug($"Diff thread, mainThreadId:{Application.Current.Dispatcher.Thread.ManagedThreadId} currentThreadId:{System.Threading.Thread.CurrentThread.ManagedThreadId}");
            }
        }

        /// <summary>
        /// Set by LogIfChildrenDuplicated to the last element found already on the canvas.
        /// </summary>
        public IObject LogUIElementObj { get; set; }

        /// <summary>
        /// Logs the ID and type of the item when it is already a child of the canvas; the item must
        /// implement IObject.
        /// </summary>
        private void LogIfChildrenDuplicated(UIElement item)
        {
            if (ladderCanvas.Children.Contains(item))
            {
                LogUIElementObj = item as IObject;
                LOG.LogService.Debug($"ElementObj({LogUIElementObj.ID}) ObjType:{LogUIElementObj.ObjectType} existed");
            }
        }

        /// <summary>
        /// Places the element at its IBoundary X and Y; the element must implement IBoundary. The
        /// coordinates are used as given, without applying the zoom.
        /// </summary>
        public void OnUpdateInlineViewCoordinate(UIElement elem)
        {
            var itemBoundary = (elem as IBoundary);
            Canvas.SetLeft(elem, itemBoundary.X);
            Canvas.SetTop(elem, itemBoundary.Y);
        }

        /// <summary>
        /// Scroll to the indicated network.
        /// </summary>
        /// <param name="networkIndex">the index of network to scroll to.</param>
        public void OnScrollToNetwork(int networkIndex, double horizentalPos, double verticalPos, double width, double height)
        {

            // Queued at Render priority so the viewport sizes are current when the scroll target
            // is worked out. Positions and sizes come in unzoomed units and are multiplied by
            // ZoomValue.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                var objScroll = this.CanvasScroll;
                var viewModel = this.DataContext as LadderCanvasVM;
                var isScrolled = false;

                // Skipped only when both viewport dimensions are zero or less.
                if (objScroll.ViewportHeight <= 0 && objScroll.ViewportWidth <= 0)
                {
                    return;
                }

                double currentScrollVerticalOffset = 0;

                var destBlockHeight = height * viewModel.ZoomValue;

                var dstIsExceedOffset = 20 * viewModel.ZoomValue;

                var upOffset= 30 * viewModel.ZoomValue;

                var dstTop = (verticalPos * viewModel.ZoomValue);

                var objScrollBottom = objScroll.ContentVerticalOffset + objScroll.ViewportHeight;

                var objScrollTop = objScroll.ContentVerticalOffset;

                // Target too low: scroll so its bottom sits 20×zoom above the viewport bottom.
                // Example at zoom 1: top 900, height 60, offset 500, viewport 400: 980 > 900,
                // delta 60, new offset 580. A target taller than the viewport is instead aligned
                // 20 above its top.
                if (dstTop + destBlockHeight + dstIsExceedOffset > objScrollBottom)
                {
                    var deltaScrollVerticalOffset = dstTop + destBlockHeight - objScrollBottom;

                    if (destBlockHeight > objScroll.ViewportHeight)
                    {
                        currentScrollVerticalOffset = dstTop - dstIsExceedOffset;

                    }
                    else
                    {
                        currentScrollVerticalOffset = objScrollTop + deltaScrollVerticalOffset + dstIsExceedOffset;
                    }

                    objScroll.ScrollToVerticalOffset(currentScrollVerticalOffset);
                    isScrolled = true;

                }
                else if (dstTop - upOffset < objScrollTop)
                {
                    // Target too high: its top is placed 30×zoom below the viewport top, never
                    // scrolling above 0.
                    currentScrollVerticalOffset = dstTop - upOffset <= 0 ? 0 : dstTop - upOffset;
                    objScroll.ScrollToVerticalOffset(currentScrollVerticalOffset);
                    isScrolled = true;
                }


                var currentScrollHorizentalOffset = 0.0;


                var dstIsExceedHorzentalOffset = 100 * viewModel.ZoomValue;

                var destBlockHorzentalOffset = horizentalPos * viewModel.ZoomValue;

                // Horizontally only the X position is used, with a 100×zoom margin: past the right
                // edge it scrolls so that X sits the margin inside; left of the margin it scrolls
                // to X minus the margin, floored at 0.
                if (destBlockHorzentalOffset + dstIsExceedHorzentalOffset > (objScroll.ContentHorizontalOffset + objScroll.ViewportWidth))
                {
                    currentScrollHorizentalOffset = destBlockHorzentalOffset - objScroll.ViewportWidth + dstIsExceedHorzentalOffset;
                    objScroll.ScrollToHorizontalOffset(currentScrollHorizentalOffset);
                    isScrolled = true;
                }
                else if (destBlockHorzentalOffset - dstIsExceedHorzentalOffset < (objScroll.ContentHorizontalOffset))
                {
                    currentScrollHorizentalOffset = destBlockHorzentalOffset - dstIsExceedHorzentalOffset <= 0 ? 0 : destBlockHorzentalOffset - dstIsExceedHorzentalOffset;
                    objScroll.ScrollToHorizontalOffset(currentScrollHorizentalOffset);
                    isScrolled = true;

                }

                // A layout update is forced only if an offset actually changed.
                if (isScrolled == true)
                {
                    objScroll.UpdateLayout();
                }
            }));
        }

        /// <summary>
        /// Get the position of the mouse in the windows.
        /// </summary>
        /// <returns></returns>
        public Point GetPosition(double offsetX = 0, double offsetY = 0)
        {
            // Converts the point (offsetX, offsetY) of this control to screen coordinates and then
            // from device pixels to device-independent units. The control must be connected to a
            // presentation source, since FromVisual returns null otherwise.
            Point pointToScreen = this.PointToScreen(new Point(offsetX, offsetY));
            Point pointToDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(pointToScreen);

            var size = GetScreensSize();

            // A coordinate beyond the summed screen size falls back to the raw offset given.
            if (pointToDevice.X > size.Width)
            {
                pointToDevice.X = offsetX;
            }
            if (pointToDevice.Y > size.Height)
            {
                pointToDevice.Y = offsetY;
            }
            return pointToDevice;
        }

        /// <summary>
        /// Adds the working-area widths and heights of all screens, so two 1920×1040 screens side
        /// by side give 3840×2080. The primary screen is used only if AllScreens is null.
        /// </summary>
        private System.Drawing.Size GetScreensSize()
        {
            System.Drawing.Size size = new System.Drawing.Size();
            if (System.Windows.Forms.Screen.AllScreens != null)
            {
                foreach (System.Windows.Forms.Screen Itemscreen in System.Windows.Forms.Screen.AllScreens)
                {
                    size.Width += Itemscreen.WorkingArea.Width;
                    size.Height += Itemscreen.WorkingArea.Height;
                }
            }
            else
            {
                size.Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
                size.Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            }
            return size;
        }

        /// <summary>
        /// Get the best posotion for the dialog location.
        /// </summary>
        /// <param name="dialogWidth"></param>
        /// <param name="dialogHeight"></param>
        /// <returns></returns>
        public Point GetBestPosOffset(double dialogWidth, double dialogHeight)
        {
            // A zero size falls back to 720×210. The dialog goes below the active editor, two
            // editor heights down from its top. If 1.5 times the width would pass the primary
            // screen's right edge less a scrollbar width, X becomes the viewport width minus 1.5
            // times the width. If twice the height would pass the bottom, the
            // dialog moves up by twice its height. Without a view model it returns (0, 0).
            Point pos = new Point();
            if (dialogWidth == 0)
                dialogWidth = 720;

            if (dialogHeight == 0)
                dialogHeight = 210;

            var viewModel = this.DataContext as LadderCanvasVM;

            if (viewModel != null)
            {
                var objScroll = this.CanvasScroll;

                var editor = viewModel.ActiveEditor;

                // Active editor position in viewport coordinates: unzoomed X times zoom minus the
                // scroll offset, so X 200 at zoom 1.5 with offset 100 gives 200. ActiveEditor must
                // not be null.
                var posX = editor.X * viewModel.ZoomValue - objScroll.ContentHorizontalOffset;
                var posY = (editor.Y + editor.Height * 2) * viewModel.ZoomValue - objScroll.ContentVerticalOffset;
                // Screen position of this control's top-left corner, added to the offsets for the
                // screen-edge checks.
                Point point = GetPosition(0, 0);

                if (point.X + posX + dialogWidth * 1.5 < (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Right - BlockSize.SCROLLBAR_WIDTH))
                {
                    pos.X = posX;
                }
                else
                {
                    pos.X = objScroll.ViewportWidth - dialogWidth * 1.5;
                }

                if (point.Y + posY + dialogHeight * 2 < (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Bottom - BlockSize.SCROLLBAR_WIDTH))
                {
                    pos.Y = posY;
                }
                else
                {
                    pos.Y = posY - dialogHeight * 2;
                }
            
            }

            return pos;
        }

        /// <summary>
        /// Visible rectangle in unzoomed canvas units: X from the horizontal offset to offset +
        /// viewport width, Y from the vertical offset to offset + viewport height +
        /// HIT_SELECTION_HEIGHT_BASE. Example at zoom 2 with offsets (200, 400) and viewport
        /// 800×600: X 100..500, Y 200..500 plus the margin.
        /// </summary>
        private Rect GetScrollDisplayArea()
        {
            var objScroll = this.CanvasScroll;
            var viewModel = this.DataContext as LadderCanvasVM;
            var area1X = (objScroll.ContentVerticalOffset + objScroll.ViewportHeight) / viewModel.ZoomValue;
            var area0X = objScroll.ContentVerticalOffset / viewModel.ZoomValue;
            var area1Y = (objScroll.ContentHorizontalOffset + objScroll.ViewportWidth) / viewModel.ZoomValue;
            var area0Y = objScroll.ContentHorizontalOffset / viewModel.ZoomValue;
            var p0 = new Point(area0Y, area0X);
            var p1 = new Point(area1Y, area1X + BlockSize.HIT_SELECTION_HEIGHT_BASE);

            Rect area = new Rect(p0, p1);
            // Side effect: every call overwrites the layout calculator's DisplayArea, so any
            // method that asks for the area also updates that shared value. ZoomValue must be
            // non-zero.
            viewModel.GraphicLayoutCalculator().DisplayArea = area;

            return area;
        }

        private void ToolBarControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            draggedItem = sender as BarButtonItem;
            startDragPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Returns the value it requested; ZoomChange clamps again and stores it.
        /// </summary>
        public double ZoomIn()
        {
            var newZoomValue = GetNextZoomInValue();
            ZoomChange(newZoomValue);
            return newZoomValue;
        }

        private double GetNextZoomInValue()
        {
            var viewModel = this.DataContext as LadderCanvasVM;
            var newZoomValue = viewModel.ZoomValue;
            // Rounding to one decimal keeps values on the 0.1 grid even from an off-grid zoom:
            // 1.23 gives 1.3, and 4.0 gives 4.1, which is then clamped to 4.0.
            newZoomValue = Math.Round((viewModel.ZoomValue + this.ZoomInterval), 1, MidpointRounding.AwayFromZero);
            
            if (newZoomValue > this.MaxZoom)
            {
                newZoomValue = this.MaxZoom;
            }

            return newZoomValue;
        }

        public double ZoomOut()
        {
            var newZoomValue = GetNextZoomOutValue();
            ZoomChange(newZoomValue);
            return newZoomValue;
        }

        private double GetNextZoomOutValue()
        {
            var viewModel = this.DataContext as LadderCanvasVM;
            var newZoomValue = viewModel.ZoomValue;
            // 1.27 gives 1.2, and 0.5 gives 0.4, which is then clamped to 0.5.
            newZoomValue = Math.Round((viewModel.ZoomValue - this.ZoomInterval), 1, MidpointRounding.AwayFromZero);

            if (newZoomValue < this.MinZoom)
            {
                newZoomValue = this.MinZoom;
            }

            return newZoomValue;
        }

        /// <summary>
        /// Reports the visible range like the public overload but without the ActualHeight &gt; 0
        /// check.
        /// </summary>
        private void OnContentChanged(double zoomOffset)
        {

            var objScroll = this.CanvasScroll;

            (this.DataContext as LadderCanvasVM).ScrollChanged(objScroll.ContentVerticalOffset, objScroll.ContentVerticalOffset + objScroll.ActualHeight);

        }


        public void OnUpdateCommBackgroundItems(long networkID)
        {

        }

        

        #endregion public method

        #region Events

        /// <summary>
        /// zoom compoent for in/out
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ladderCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // An open box editor takes the wheel first. In that branch e.Handled is left as it is,
            // and zooming never happens.
            var viewModel = this.DataContext as LadderCanvasVM;
            if (viewModel.IsShowActiveBoxEditor())
            {
                viewModel.ActiveBoxEditor_MouseWheel(e);
                    return;
            }


            // Ctrl+wheel zooms by one step, up for a positive delta and down otherwise. Marking
            // the event handled stops the scroll viewer from also scrolling; without Ctrl the
            // wheel is left to the scroll viewer.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                e.Handled = true;
                var finalZoom  = 0.0;
                if (e.Delta > 0)
                {
                    finalZoom = GetNextZoomInValue();
                }
                else
                {
                    finalZoom = GetNextZoomOutValue();
                }

                ZoomChange(finalZoom);
            }


        }

        private void CanvasScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The viewer snapshot is taken on every call, but the arguments are kept, and the
            // timer started, only for events raised by the viewer itself and not bubbled up from a
            // nested element.
            snapshot_ScrollViewer = sender as ScrollViewer;
            if (e.Source.Equals(sender))
            {
                snapshot_ScrollChangedEventArgs = e;
                e.Handled = true;
                // Re-enabling a System.Timers.Timer that is already running does not restart its
                // interval, so during continuous scrolling updates arrive about every 100 ms, each
                // using the latest snapshot.
                _Scroll_Timer_enable();
            }
        }

        /// <summary>
        /// Runs on the dispatcher from the timer. It first consumes the one-shot ignore flag, and
        /// then drops snapshots whose extent height no longer matches the viewer, meaning the
        /// content size changed after the event.
        /// </summary>
        private void UpdateCanvasViewByScrollViewer(ScrollViewer objScroll, ScrollChangedEventArgs e)
        {
            if (IsIgnoreUIUpdateOnce == true)
            {
                IsIgnoreUIUpdateOnce = false;
                return;
            }
            if (e.ExtentHeight != objScroll.ExtentHeight)
            { return; }
            var viewModel = this.DataContext as LadderCanvasVM;

            // Uses the offsets captured in the snapshot rather than the viewer's current ones, for
            // both the visible range and the monitor rectangle.
            viewModel.ScrollChanged(e.VerticalOffset, e.VerticalOffset + objScroll.ViewportHeight);
            CheckScrollBarVisibility();
            viewModel.UpdateMonitorList(e.HorizontalOffset, e.VerticalOffset, e.HorizontalOffset + objScroll.ActualWidth, e.VerticalOffset + objScroll.ActualHeight);
        }

        /// <summary>
        /// Bound to the view model's ignore notification; it makes only the next scroll update a
        /// no-op.
        /// </summary>
        private void OnIgnoreUIChangedNotification()
        {
            IsIgnoreUIUpdateOnce = true;
        }



        /// <summary>
        /// Passes the current scroll offsets and those offsets plus the viewer's actual size as the
        /// rectangle for the monitor list.
        /// </summary>
        public void RefreshMonitorListHandler()
        {
            var objScroll = this.CanvasScroll;

            (this.DataContext as LadderCanvasVM).RefreshMonitorList(objScroll.ContentHorizontalOffset, objScroll.ContentVerticalOffset,
                objScroll.ContentHorizontalOffset + objScroll.ActualWidth, objScroll.ContentVerticalOffset + objScroll.ActualHeight);
        }

        /// <summary>
        /// Like RefreshMonitorListHandler, but the third and fourth arguments are the fixed values
        /// 1000 and 400 rather than being derived from the offsets.
        /// </summary>
        public void RefreshFirstMonitorListHandler()
        {
            var objScroll = this.CanvasScroll;

            (this.DataContext as LadderCanvasVM).RefreshMonitorList(objScroll.ContentHorizontalOffset, objScroll.ContentVerticalOffset, 1000, 400);

        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            var viewModel = this.DataContext as LadderCanvasVM;

            // In the three edited online modes, tool box, tree-record and library drops are
            // refused, a ProgrammingCommand is marked Copy without being inserted here, and
            // anything else goes to the base class. Every case returns without reaching the code
            // below.
            if (viewModel.OnlineMode == ProgrammingDef.ONLINE_MODE.OBJECT_EDITED
                || viewModel.OnlineMode == ProgrammingDef.ONLINE_MODE.FORCE_EDITED
                || viewModel.OnlineMode == ProgrammingDef.ONLINE_MODE.CONNECTION_EDITED)
            {
                if (e.Data.GetDataPresent("ToolBoxItem") || e.Data.GetDataPresent(typeof(RecordDragDropData)) || e.Data.GetDataPresent("LibraryItem"))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
                else if (e.Data.GetDataPresent("ProgrammingCommand"))
                {
                    e.Effects = DragDropEffects.Copy;
                    e.Handled = true;
                }
                else
                {
                    base.OnPreviewDrop(e);
                }

                return;
            }

            // Read-only mode refuses every drop before any arrows are hidden.
            if (viewModel.IsReadOnlyMode())
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            // The dragging arrows are hidden before the drop is processed, passing true as the
            // leave flag.
            HideAllDraggingArrow(true);

            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                // Bypass the drag-drop from box-editor inner component
                if (viewModel.IsDragDropHitOnArrow)
                {
                    // A hit on an arrow goes to the base class, leaving the drop to the box
                    // editor's inner component.
                    base.OnPreviewDrop(e);
                }
                else
                {
                    try
                    {
                        ToolBoxItem commmand = e.Data.GetData("ToolBoxItem") as ToolBoxItem;
                        var progItem = commmand as Programming.Library.ToolboxManager.ProgrammingToolboxItem;
                        if (progItem != null)
                        {
                            var data = progItem.APIData;
                        }
                        // The handler receives the tool box item even if the cast left it null.
                        // Any exception here is turned into an invalid-drop notification and the
                        // drop is refused.
                        viewModel.OnDragDropInsertInstructionHandler(commmand, HIT_TYPE.HIT_ARROW, 0);
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                    catch (Exception hhhh)
                    {
                        viewModel.OnInvalidDragDropNotification();
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                }
            }
            else if (e.Data.GetDataPresent(typeof(RecordDragDropData)))
            {
                // Bypass the drag-drop from box-editor inner component
                if (viewModel.IsDragDropHitOnArrow)
                {
                    base.OnPreviewDrop(e);
                }
                else
                {
                    // Only the first record is used, and it must be a TreeNodeItem.
                    RecordDragDropData data = (RecordDragDropData)e.Data.GetData(typeof(RecordDragDropData));

                    if (data != null && data.Records != null && data.Records.Count() > 0)
                    {
                        // With an existing POU, a method is inserted by ContentId and anything
                        // else as a function block by EditName. A method with no POU is inserted
                        // by ContentId. Anything else is refused.
                        TreeNodeItem tn = (data.Records as object[])[0] as TreeNodeItem;
                        if (tn != null && viewModel.OnIsPouExistHandler(tn.ContentId))
                        {
                            if (tn != null && viewModel.OnIsMethodExistHandler(tn.ContentId))
                            {
                                viewModel.OnDragDropInsertMethodHandler(tn.ContentId, HIT_TYPE.HIT_ARROW, 0);
                            }
                            else
                            {
                                viewModel.OnDragDropInsertFBHandler(tn.EditName, HIT_TYPE.HIT_ARROW, 0);//modified for bug 17596
                            }
                            e.Effects = DragDropEffects.Copy;
                            e.Handled = true;
                        }
                        else if (tn != null && viewModel.OnIsMethodExistHandler(tn.ContentId))
                        {
                            viewModel.OnDragDropInsertMethodHandler(tn.ContentId, HIT_TYPE.HIT_ARROW, 0);
                            e.Effects = DragDropEffects.Copy;
                            e.Handled = true;
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                            e.Handled = true;
                        }
                    }

                    // Whatever branch ran above, the drop ends with effect None and is marked
                    // handled, including when the data or records are null or empty.
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
            else if (e.Data.GetDataPresent("LibraryItem"))
            {
                // Bypass the drag-drop from box-editor inner component
                if (viewModel.IsDragDropHitOnArrow)
                {
                    base.OnPreviewDrop(e);
                }
                else
                {
                    // Library items are accepted only offline, or in monitor mode while not
                    // online; otherwise the view model is notified and the event is left
                    // unhandled.
                    if (viewModel.OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_OFFLINE ||
                        (viewModel.OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR && !viewModel.OnIsOnlineHandler()))
                    {
                        try
                        {
                            object item = e.Data.GetData("LibraryItem");
                            ProjectType.POU pou;

                            // The POU is read from either of the two library item types; if
                            // neither gives one, the method notifies and returns with the event
                            // unhandled.
                            pou = (item as Programming.Library.LibraryManager.ProgrammingSyvoNiaPouItem)?.Pou;
                            if (pou == null)
                            {
                                pou = (item as Programming.Library.LibraryManager.ProgrammingUserDefinedLibraryPouItem)?.Pou;
                            }
                            if (pou == null)
                            {
                                viewModel.OnInvalidInputNotificationHandler("");
                                return;
                            }
                            if (pou.PouType == ProjectType.PouType.FUNCTION_BLOCK)
                            {
                                viewModel.OnDragDropInsertLibraryFBHandler(item, HIT_TYPE.HIT_ARROW, 0);
                            }
                            else if (pou.PouType == ProjectType.PouType.METHOD)
                            {
                                ProjectType.Method method = null;
                                // Qualified name of the method: "Owner.Method" without a
                                // namespace, or "Namespace.Owner.Method" with one. If the lookup
                                // fails, nothing is inserted, yet the drop is still marked
                                // handled.
                                var fbPouName = string.IsNullOrWhiteSpace(pou.MethodOwner.NameSpace) ? $"{pou.MethodOwner.Name}.{pou.Name}" : $"{pou.MethodOwner.NameSpace}.{pou.MethodOwner.Name}.{pou.Name}";
                                if (viewModel.ProjectEventObject.TryGetFbPouByNameinLibrary(fbPouName, out method))
                                {
                                    viewModel.OnDragDropInsertMethodHandler(method, HIT_TYPE.HIT_ARROW, 0);
                                }
                            }

                            e.Effects = DragDropEffects.None;
                            e.Handled = true;
                        }
                        catch (Exception ppp)
                        {
                            viewModel.OnInvalidDragDropNotification();
                            e.Effects = DragDropEffects.None;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        viewModel.OnInvalidInputNotificationHandler("");
                        return;
                    }
                }
            }
            else if (e.Data.GetDataPresent("ProgrammingCommand"))
            {
                // Bypass the drag-drop from box-editor inner component
                if (viewModel.IsDragDropHitOnArrow)
                {
                    base.OnPreviewDrop(e);
                }
                else
                {
                    try
                    {
                        // A missing or differently typed item makes BarItemName throw, which ends
                        // in an invalid-drop notification. When the focus is not only on a
                        // network, nothing is inserted and the event stays unhandled.
                        var barItem = e.Data.GetData("ProgrammingCommand") as BarButtonItem;
                        string command = barItem.BarItemName.ToString();
                        if (viewModel.IsFocusOnNetworkOnly())
                        {
                            viewModel.OnDragDropInsertCommandHandler(command, HIT_TYPE.HIT_NETWORK_AREA, 0);
                            e.Effects = DragDropEffects.None;
                            e.Handled = true;
                        }
                    }
                    catch (Exception ppp)
                    {
                        viewModel.OnInvalidDragDropNotification();
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                }
            }
            else
            {
                // Data of any other format is left entirely to the base class.
                base.OnPreviewDrop(e);
            }
        }

        #endregion Events

        #region Scroll Timer


        /// <summary>
        /// Creates the timer on first use with the 100 ms interval and attaches the Elapsed handler
        /// once; later calls only turn it back on.
        /// </summary>
        private void _Scroll_Timer_enable()
        {
            if (scroll_timer == null)
            {
                scroll_timer = new System.Timers.Timer();
                scroll_timer.Elapsed += ElapsedEventHandler;
                scroll_timer.Interval = SCROLL_CHANGE_TIMER_DEALY_VALUE;
            }

            scroll_timer.Enabled = true;
        }


        /// <summary>
        /// Detaches the handler and disposes the timer, so a tick that has not started yet cannot
        /// run the handler. A null field means there is nothing to release.
        /// </summary>
        private void _Scroll_Timer_disable()
        {
            if (scroll_timer != null)
            {
                scroll_timer.Enabled = false;
                scroll_timer.Elapsed -= ElapsedEventHandler;
                scroll_timer.Dispose();
                scroll_timer = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, because no synchronizing object is set. Disabling the
        /// timer first means each enable gives exactly one update.
        /// </summary>
        private void ElapsedEventHandler(object sender, System.Timers.ElapsedEventArgs e)
        {

            scroll_timer.Enabled = false;

            // The update is marshalled to the UI thread at Background priority, after input and
            // rendering work. Any exception it throws is caught and discarded.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                try
                {
                    UpdateCanvasViewByScrollViewer(snapshot_ScrollViewer, snapshot_ScrollChangedEventArgs);
                }
                catch (Exception)
                {
                }
            }));
        }


        #endregion



    }
}
