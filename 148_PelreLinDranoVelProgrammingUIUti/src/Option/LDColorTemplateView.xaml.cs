/*
 * Shows a ladder-style graphic canvas inside a scroll viewer, and puts on screen only the networks
 * in a requested index range and the block elements near the visible viewport. Create uses the
 * canvas panel as its own view model, subscribes this view to that model's update, content and
 * theme events, then builds the model from the sample colours. OnUpdateNetworks is the redraw
 * path. It clears the canvas, unbinds everything recorded in the two element queues through the
 * shared EventFactory, and then adds and binds the elements again. Zoom is applied as a clamped
 * scale transform that keeps the top of the view on the same content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Module;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using DevExpress.Xpf.Bars;
using Point = System.Windows.Point;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using ColorPattern = PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// LDColorTemplate.xaml 的互動邏輯
    /// </summary>
    public partial class LDColorTemplateView : UserControl, IDisposable
    {
        #region 變數

        private BarButtonItem draggedItem = null;
        private Point startDragPoint;

        /// <summary>
        /// Every element this view adds and binds is recorded here, networks and blocks apart, so
        /// the next OnUpdateNetworks can unbind exactly those elements before it rebuilds.
        /// </summary>
        private List<UIElement> CanvasUINetworkElementQueue = new List<UIElement>();
        private List<UIElement> CanvasUIBlockElementQueue = new List<UIElement>();

        /// <summary>
        /// ZoomChange clamps to these bounds, so ZoomValue set through it stays between 0.5 and
        /// 4.0, which keeps the divisions by ZoomValue in GetScrollDisplayArea finite.
        /// </summary>
        public double MinZoom { get { return 0.5; } }
        public double MaxZoom { get { return 4.0; } }

        public double ZoomInterval { get { return 0.1; } }

        /// <summary>
        /// One instance does both binding and unbinding, so each element is unbound through the
        /// same factory that bound it.
        /// </summary>
        EventFactory EventFactory = new EventFactory();
        

        private bool IsIgnoreUIUpdateOnce = false;

        #endregion

        #region 自定義方法

        /// <summary>
        /// Order matters: DataContext must be set before the cast, and events are bound before
        /// model creation and Initialization, so any update or content events those calls raise
        /// already reach this view.
        /// </summary>
        public static LDColorTemplateView Create()
        {
            var view = new LDColorTemplateView();
            // ladderCanvas is both the panel that is drawn and the view model; the cast on the
            // next line gives null if it is not an LDColorTemplateVM.
            view.DataContext = view.ladderCanvas;
            var VM = view.DataContext as LDColorTemplateVM;
            BindingCanvasViewEvent(VM, view);
            VM.CreateGraphicCanvasModel(PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance().LDSampleColors);
            VM.Initialization(Guid.Empty, "", "", null);
            return view;
        }

        /// <summary>
        /// 每當滑鼠移出這個元件，滑鼠游標若在某個 Network 裡時，會判斷 : 該 Network 是不是只有 1 個 Stop 被選中；
        /// 如果是，則不取消這個這個被選中的 Stop，反之，則取消。
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            (DataContext as LDColorTemplateVM).PrecheckStopAreaSelection();
        }

        public static void BindingCanvasViewEvent(LDColorTemplateVM src, LDColorTemplateView dest)
        {
            // Each handler is attached only when the model reports a count of zero for that event,
            // so calling this again for the same model does not add a second subscription.
            if (src.UpdateNetworksCount == 0)
            {
                src.OnUpdateNetworksEvent += dest.OnUpdateNetworks;
            }
            if (src.ContentChangedCount == 0)
            {
                src.OnContentChangedEvent += dest.OnContentChanged;
            }
            if (src.ThemeChangedCount == 0)
            {
                src.OnThemeChangedEvent += OnThemeChangedEventHandler;
            }
        }
        /// <summary>
        /// Removing a delegate that was never added is a no-op in C#, so this is harmless after a
        /// partial bind.
        /// </summary>
        public void UnBindingCanvasViewEvent(LDColorTemplateVM src, LDColorTemplateView dest)
        {
            src.OnUpdateNetworksEvent -= dest.OnUpdateNetworks;
            src.OnContentChangedEvent -= dest.OnContentChanged;
            src.OnThemeChangedEvent -= OnThemeChangedEventHandler;
        }

        /// <summary>
        /// Static and empty, so a theme change has no effect on this view.
        /// </summary>
        public static void OnThemeChangedEventHandler(string theme)
        {
        }
        public LDColorTemplateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only clears the panel's children; it does not call UnBindingCanvasViewEvent or release
        /// the EventFactory bindings.
        /// </summary>
        public void Dispose()
        {
            ladderCanvas.Children.Clear();
            GC.Collect();
        }

        public void ZoomChange(double zoom)
        {
            // Out-of-range requests are clamped rather than rejected, e.g. 5.0 becomes 4.0 and 0.3
            // becomes 0.5.
            if (zoom < MinZoom)
                zoom = MinZoom;
            if (zoom > MaxZoom)
                zoom = MaxZoom;

            LDColorTemplateVM VM = DataContext as LDColorTemplateVM;
            double oldZoom = VM.ZoomValue;
            // The new value is stored before the no-change test, so a change of 0.001 or less is
            // kept on the model but leaves the transform and scroll position as they were.
            VM.ZoomValue = zoom;
            if (Math.Abs(oldZoom - zoom) <= 0.001)
                return;

            VM.InvalidateMeasure();
            ScrollViewer scroll = CanvasScroll;

            //使縮放後，上方卷軸位置不變
            double offsetTop = scroll.VerticalOffset / oldZoom * zoom;

            VM.RenderTransform = new ScaleTransform(zoom, zoom);
            scroll.ScrollToVerticalOffset(offsetTop);
        }
        /// <summary>
        /// Shows the allowed dragging arrow.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="direction">插入圖標的方向</param>
        public void ShowAllowedDraggingArrow(OBJECT_TYPE commandType, INSERT_DIRECTION direction = default(INSERT_DIRECTION))
        {
            // The area is in unzoomed canvas coordinates, the same space GetScrollDisplayArea
            // gives OnUpdateNetworks.
            Rect area = GetScrollDisplayArea();

            (DataContext as LDColorTemplateVM).ShowAllowedDraggingArrow(area, commandType, 0, direction);
        }

        public void OnContentChanged()
        {
            ScrollViewer scroll = CanvasScroll;
            // Nothing is reported until the scroll viewer has a height. The range passed is in
            // scroll (zoomed) coordinates, not divided by ZoomValue.
            if (scroll.ActualHeight > 0)
                (DataContext as LDColorTemplateVM).ScrollChanged(scroll.ContentVerticalOffset, scroll.ContentVerticalOffset + scroll.ActualHeight);
        }

        /// <summary>
        /// Returns true only when the item was newly put on the canvas and was not already queued;
        /// only then does a network, comment or bookmark definition get its events bound.
        /// </summary>
        private bool AddNetworkCanvasChildren(ref LDColorTemplateVM canvas, ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph, NetworkCanvasData nw, UIElement item)
        {
            bool result = false;
            if (canvas.Children.Contains(item) == false)
            {
                canvas.Children.Add(item);
                if (!canvasUIElements.Contains(item))
                {
                    canvasUIElements.Add(item);
                    result = true;
                }
            }
            if (result)
            {
                IObject go = item as IObject;
                switch (go.ObjectType)
                {
                    case OBJECT_TYPE.NETWORK_DEF:
                    case OBJECT_TYPE.COMMENT_DEF:
                    case OBJECT_TYPE.SBOOKMARK_DEF:
                        // The nw argument is replaced by the network the element reports as its
                        // parent, so binding uses that network, or null if it is not a
                        // NetworkCanvasData.
                        nw = (go as IObjectParent).ParentNetwork as NetworkCanvasData;
                        EventFactory.BindingNetworkElement(graph, nw, go);
                        break;
                    default:
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Only unbinds and empties the queue; removal from the canvas is left to the caller's
        /// Children.Clear. The foreach casts, so every queued element must implement IObject.
        /// </summary>
        private void DeleteNetworkCanvasChildren(ref LDColorTemplateVM canvas, ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph)
        {
            foreach (IObject io in canvasUIElements)
            {
                OBJECT_TYPE type = io.ObjectType;
                switch (type)
                {
                    case OBJECT_TYPE.NETWORK_DEF:
                    case OBJECT_TYPE.COMMENT_DEF:
                    case OBJECT_TYPE.SBOOKMARK_DEF:
                        NetworkCanvasData nw = (io as IObjectParent).ParentNetwork as NetworkCanvasData;
                        EventFactory.UnBindingNetworkElement(graph, nw, io);
                        break;
                    default:
                        break;
                }
            }

            canvasUIElements.Clear();
        }
        /// <summary>
        /// Culls by vertical position against a band widened 100 above and 150 below the viewport.
        /// With areaY 500 and areaYend 900 the band is 400 to 1050.
        /// </summary>
        private bool AddBlockCanvasChildren(ref LDColorTemplateVM canvas, ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph, NetworkCanvasData nw, UIElement item, double areaY, double areaYend)
        {
            bool result = false;
            IObject go = item as IObject;
            IBoundary boundary = item as IBoundary;
            double endY = boundary.Y + boundary.Height;
            // These kinds need only to overlap the band: an item at Y 380 with height 50 ends at
            // 430, so it is added, while other kinds would be skipped.
            if (go.ObjectType == OBJECT_TYPE.STO_STA_ROBOT
                || go.ObjectType == OBJECT_TYPE.COMMENT_STA
                || go.ObjectType == OBJECT_TYPE.STA_STA_PASSING_LADDER
                || go.ObjectType == OBJECT_TYPE.STA_STA_BRANCHING_LADDER
                || go.ObjectType == OBJECT_TYPE.STA_STA_BRANCHING_LADDER_ROBOT
                || go.ObjectType == OBJECT_TYPE.STA_STA_EXIT_LADDER)
            {//竊Gridを見落した部品ですか場合の処理
                if ((areaY - 100d) > endY
                    || (areaYend + 150d) < boundary.Y)
                {
                    return result;
                }
                else
                {
                    if (canvas.Children.Contains(item) == false)
                    {
                        canvas.Children.Add(item);
                        if (!canvasUIElements.Contains(item))
                        {
                            canvasUIElements.Add(item);
                        }
                        // Unlike the network path, true is returned whenever the item joins the
                        // canvas, even if it was already queued.
                        result = true;
                    }
                }
            }
            else
            {
                // Other kinds must lie fully inside the band, with strict comparisons: a top
                // exactly at areaY - 100 is excluded.
                if (boundary.Y > (areaY - 100d) &&
                    endY < (areaYend + 150d) && canvas.Children.Contains(item) == false)
                {
                    canvas.Children.Add(item);
                    if (!canvasUIElements.Contains(item))
                    {
                        canvasUIElements.Add(item);
                    }
                    result = true;
                }
            }

            if (result)
            {
                // STO_STA_ROBOT can be added by the overlap rule but is not in this list, so it
                // goes on the canvas without block events bound.
                OBJECT_TYPE type = go.ObjectType;

                switch (type)
                {
                    case OBJECT_TYPE.COMMENT_STA:
                    case OBJECT_TYPE.PARAS_STA:
                    case OBJECT_TYPE.RUNGNO_STA:
                    case OBJECT_TYPE.EQU_STA:
                    case OBJECT_TYPE.SPEC_FUNCBLOCK_STA:
                    case OBJECT_TYPE.CMD_STA:
                    case OBJECT_TYPE.VARI_STA:
                    case OBJECT_TYPE.STO_STA:
                    case OBJECT_TYPE.STA_STA_PASSING_LADDER:
                    case OBJECT_TYPE.STA_STA_BRANCHING_LADDER:
                    case OBJECT_TYPE.STA_STA_BRANCHING_LADDER_ROBOT:
                    case OBJECT_TYPE.STA_STA_EXIT_LADDER:
                    case OBJECT_TYPE.LADDER_END:
                    case OBJECT_TYPE.PARAS_AT_STA:
                    case OBJECT_TYPE.STO_AT_STA:
                    case OBJECT_TYPE.CMD_AT_STA:
                    case OBJECT_TYPE.EQU_AT_STA:
                    case OBJECT_TYPE.SPEC_FUNCBLOCK_AT_STA:
                    case OBJECT_TYPE.PARAS_VERTICAL_STA:
                    case OBJECT_TYPE.PARAS_VERTICAL_ITEM_STA:
                    case OBJECT_TYPE.LIB_EQU_STA:
                    case OBJECT_TYPE.RECURRING_EQU_STA:
                    case OBJECT_TYPE.PL_PASSING_LADDER_STA:
                    case OBJECT_TYPE.CHECKER_ISSUE_STA:
                        EventFactory.BindingBlockElement(graph, nw, go);
                        break;
                    default:
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Mirrors AddBlockCanvasChildren's binding list, so each bound block kind is unbound here;
        /// the canvas itself is cleared by the caller.
        /// </summary>
        private void DeleteBlockCanvasChildren(ref LDColorTemplateVM canvas, ref List<UIElement> canvasUIElements, GraphicProgCanvasData graph)
        {
            int cnt = canvasUIElements.Count();
            INetwork parentNetwork = null;
            // parentNetwork is read from each element that reports one, so it is unbound against
            // its own network; an element without one uses the last network found.
            foreach (IObject io in canvasUIElements)
            {
                parentNetwork = (io as IObjectParent)?.ParentNetwork ?? parentNetwork;
                if (io.ObjectType == OBJECT_TYPE.CMD_STA ||
                    io.ObjectType == OBJECT_TYPE.EQU_STA ||
                    io.ObjectType == OBJECT_TYPE.SPEC_FUNCBLOCK_STA ||
                    io.ObjectType == OBJECT_TYPE.PARAS_STA ||
                    io.ObjectType == OBJECT_TYPE.STO_STA ||
                    io.ObjectType == OBJECT_TYPE.STA_STA_PASSING_LADDER ||
                    io.ObjectType == OBJECT_TYPE.STA_STA_BRANCHING_LADDER ||
                    io.ObjectType == OBJECT_TYPE.STA_STA_BRANCHING_LADDER_ROBOT ||
                    io.ObjectType == OBJECT_TYPE.STA_STA_EXIT_LADDER ||
                    io.ObjectType == OBJECT_TYPE.LIB_EQU_STA ||io.ObjectType == OBJECT_TYPE.STO_STA_ROBOT)
                {
                    // For these kinds the element's own network is used even when it is null, so
                    // such an element skips unbinding instead of using the fallback, and the
                    // element after it has no fallback either.
                    parentNetwork = (io as IObjectParent).ParentNetwork;
                }
                if (parentNetwork != null)
                {
                    OBJECT_TYPE type = io.ObjectType;

                    switch (type)
                    {
                        case OBJECT_TYPE.COMMENT_STA:
                        case OBJECT_TYPE.PARAS_STA:
                        case OBJECT_TYPE.RUNGNO_STA:
                        case OBJECT_TYPE.EQU_STA:
                        case OBJECT_TYPE.SPEC_FUNCBLOCK_STA:
                        case OBJECT_TYPE.CMD_STA:
                        case OBJECT_TYPE.VARI_STA:
                        case OBJECT_TYPE.STO_STA:
                        case OBJECT_TYPE.STA_STA_PASSING_LADDER:
                        case OBJECT_TYPE.STA_STA_BRANCHING_LADDER:
                        case OBJECT_TYPE.STA_STA_BRANCHING_LADDER_ROBOT:
                        case OBJECT_TYPE.STA_STA_EXIT_LADDER:
                        case OBJECT_TYPE.LADDER_END:
                        case OBJECT_TYPE.PARAS_AT_STA:
                        case OBJECT_TYPE.STO_AT_STA:
                        case OBJECT_TYPE.CMD_AT_STA:
                        case OBJECT_TYPE.EQU_AT_STA:
                        case OBJECT_TYPE.SPEC_FUNCBLOCK_AT_STA:
                        case OBJECT_TYPE.PARAS_VERTICAL_STA:
                        case OBJECT_TYPE.PARAS_VERTICAL_ITEM_STA:
                        case OBJECT_TYPE.LIB_EQU_STA:
                        case OBJECT_TYPE.RECURRING_EQU_STA:
                        case OBJECT_TYPE.PL_PASSING_LADDER_STA:
                        case OBJECT_TYPE.CHECKER_ISSUE_STA:
                            EventFactory.UnBindingBlockElement(graph, parentNetwork as NetworkCanvasData, io);
                            break;
                        default:
                            break;
                    }
                    
                }
                
            }
            canvasUIElements.Clear();
        }
        
        /// <summary>
        /// Rebuilds the canvas for networks startIndex through endIndex, inclusive: e.g. 2 and 4
        /// give the third, fourth and fifth networks. Old bindings must be released before new ones
        /// are made, which the two Delete calls do after the clear.
        /// </summary>
        public void OnUpdateNetworks(int startIndex, int endIndex)
        {

                LDColorTemplateVM canvas = DataContext as LDColorTemplateVM;
                GraphicProgCanvasData graph = canvas.GraphicCanvasModel();

                // Emptying the canvas first means every Contains test in the add helpers starts
                // fresh and only catches items added earlier in this same pass.
                canvas.Children.Clear();

                DeleteNetworkCanvasChildren(ref canvas, ref CanvasUINetworkElementQueue, graph);
                DeleteBlockCanvasChildren(ref canvas, ref CanvasUIBlockElementQueue, graph);

                int childrenCount = canvas.Children.Count;
                int renderCount = 0;//存储渲染数量
                int networkIndex = 0;
                List<INetwork> nws = ((GraphicProgBase)canvas.GraphicCanvasModel()).networks;
                Rect area = GetScrollDisplayArea();
                ScrollViewer scroll = CanvasScroll;
                foreach (INetwork _nw in nws)
                {
                    NetworkCanvasData nw = _nw as NetworkCanvasData;

                    //將編輯區域以外的元件隱藏
                    if (networkIndex >= startIndex && networkIndex <= endIndex)
                    {
                        #region 添加Network元件和背景

                        // Networks outside the index range get no UI at all, though networkIndex
                        // still advances for them.
                        IEnumerable<UIElement> networkUIs = nw.BackgroundUIObjs(area);

                        foreach (UIElement _item in networkUIs)
                        {
                            if (AddNetworkCanvasChildren(ref canvas, ref CanvasUINetworkElementQueue, graph, nw, _item))
                            {
                                renderCount++;
                            }
                        }

                        #endregion

                        #region 添加Block

                        // Same unzoomed top and bottom as GetScrollDisplayArea, used for the block
                        // band test.
                        double areaYend = (scroll.ContentVerticalOffset + scroll.ViewportHeight) / canvas.ZoomValue;
                        double areaY = scroll.ContentVerticalOffset / canvas.ZoomValue;

                        IEnumerable<UIElement> blockUIItems = nw.BlockUIItems(area);


                        foreach (UIElement _item in blockUIItems)
                        {

                            if (AddBlockCanvasChildren(ref canvas, ref CanvasUIBlockElementQueue, graph, nw, _item, areaY, areaYend))
                            {
                                renderCount++;
                            }
                        }

                        #endregion

                        #region 添加 FlagtBackgroundObjs Lay backGround

                        // Background objects are moved to the end of the children once, after the
                        // last requested network. If no network sits at endIndex they are not
                        // added back after the clear.
                        if (networkIndex == endIndex)
                        {
                            foreach (UIElement _item in canvas.BackgroundObjs())
                            {
                                //添加在后，添加在堆栈顶部
                                if (ladderCanvas.Children.Contains(_item))
                                    ladderCanvas.Children.Remove(_item);
                                ladderCanvas.Children.Add(_item);

                                _item.InvalidateVisual();
                            }
                        }

                        #endregion
                    }

                    networkIndex++;
                }

                #region 添加 FlagtForegroundObjs 與GridLine需要在網路之上

                // Foreground objects and grid lines go in last, after every network and block, so
                // they draw above all of them.
                foreach (UIElement _item in canvas.ForegroundObjs())
                {
                    //添加在后，添加在堆栈顶部

                    if (ladderCanvas.Children.Contains(_item))
                        ladderCanvas.Children.Remove(_item);
                    ladderCanvas.Children.Add(_item);
                }

                #endregion
            
            // Forces a synchronous layout pass so the new children are measured and arranged
            // before this returns.
            UpdateLayout();
        }

        /// <summary>
        /// 取得産品編輯區域的坐標
        /// </summary>
        private Rect GetScrollDisplayArea()
        {


            ScrollViewer scroll = CanvasScroll;
            LDColorTemplateVM VM = DataContext as LDColorTemplateVM;

            // Converts the viewport to unzoomed canvas coordinates, e.g. offset 300, viewport
            // height 600 and zoom 2 give top 150 and bottom 450.
            double bottom = (scroll.ContentVerticalOffset + scroll.ViewportHeight) / VM.ZoomValue;
            double top = (scroll.ContentVerticalOffset) / VM.ZoomValue;

            double right = ((scroll.ContentHorizontalOffset + scroll.ViewportWidth) / VM.ZoomValue);
            double left = ((scroll.ContentHorizontalOffset) / VM.ZoomValue);



            Point p1 = new Point(left, top);
            Point p2 = new Point(right, bottom);

            return new Rect(p1, p2);
        }

        private bool UpdateCommBackgroundItems(LDColorTemplateVM vm, ObjNetworkBody nwBody, Rect bodyArea)
        {
            // Returns false for every input; none of the arguments are read.
            return false;
        }


        #endregion

    }
}
