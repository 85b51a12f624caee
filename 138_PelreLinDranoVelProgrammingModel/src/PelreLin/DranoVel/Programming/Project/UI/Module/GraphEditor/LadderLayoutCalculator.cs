using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Core;
using Size = System.Windows.Size;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Layout state lives in instance fields and persists between calls: the width settings
    /// captured at construction, the per-network comment heights and the last model laid out. One
    /// call's results can therefore influence the next, and callers that lay out several models in
    /// turn see only the latest in GraphModel.
    /// </summary>
    public class LadderLayoutCalculator
    {
        /// <summary>
        /// Flag of added a new Network
        /// </summary>
        public const int EMPTY_NETWORK_INDEX = -1;

        /// <summary>
        /// Singleton Instance
        /// </summary>
        private static volatile LadderLayoutCalculator instance;
        private static object lockHelper = new object();

        /// <summary>
        /// Block size information(width, height..., ext.)
        /// </summary>
        BlockSize blockSizeDef = BlockSize.Instance();

        /// <summary>
        /// Pre-calculator for Ladder editor area offset(x,y) & size(width, height)
        /// </summary>
        LadderLayoutPreCalculator preCalc = LadderLayoutPreCalculator.Instance();

        /// <summary>
        /// for programming area size
        /// </summary>
        double textHeight = TextPattern.GetFormattedTextHeight(TextPattern.SimpleText, TextPattern.TextHeight, TextTrimming.None);
        /// <summary>
        /// These width settings are read from the settings singleton once, when the calculator is
        /// built. Later changes arrive only through SetOperandChars, SetSymbolWidth, SetBlockChars
        /// and SetBlockWidth, so edits made directly on the settings object after construction are
        /// not seen here.
        /// </summary>
        int OperandChars = ProgrammingSettingOption.Instance().OperandChars;
        /// <summary>
        /// SymbolWidth becomes inoutEdtWidth in block layout: the width of every contact, coil and
        /// trigger shape, of their text editors and of function-block pin editors when offline.
        /// </summary>
        double SymbolWidth = ProgrammingSettingOption.Instance().SymbolWidth;
        int BlockChars = ProgrammingSettingOption.Instance().BlockChars;
        /// <summary>
        /// BlockWidth is the body width each function block is compared against; a block whose body
        /// width differs is resized through UpdateBlockWidth during layout.
        /// </summary>
        double BlockWidth = ProgrammingSettingOption.Instance().BlockWidth;
        int SymbolChars =ProgrammingSettingOption.Instance().SymbolChars;
        /// <summary>
        /// default setup
        /// </summary>
        public double OperandMonospaceWidth = 12;
        /// <summary>
        /// Per-character widths for monospace sizing. The defaults are replaced by a measured glyph
        /// width each time GetOperandWidth or GetBlockWidth runs, so after a monospace setter they
        /// hold the real font metric.
        /// </summary>
        public double BlockMonospaceWidth = 10;

        /// <summary>
        /// 若為True: 使用LadderLayoutCalculator的方法時, 直接返回. 在調用前應呼叫StartLoadingContent
        /// 結束時則應該呼叫 StopLoadingContent
        /// </summary>
        public bool IsStartLoadingContent { get; set; }

        /// <summary>
        /// get ScrollViewer Viewport Info on the GraphicView
        /// for Data Calculate
        /// </summary>
        public Rect DisplayArea { get; set; }

        /// <summary>
        /// GraphModel info record
        /// </summary>
        public GraphicProgCanvasData GraphModel { get; set; }

        /// <summary>
        /// Comment Primary / Secondary info record
        /// </summary>
        public double PrimaryCmtHeight { get; set; }
        /// <summary>
        /// Both heights are zeroed and recomputed by UpdateCommentsHeight at the start of every
        /// per-network layout, then read by GetObjYOffset, GetPrimaryCommentArea,
        /// UpdatePrimaryCommentArea and the address-comment placement. They only describe the
        /// network most recently laid out.
        /// </summary>
        public double SecondaryCmtHeight { get; set; }

        /// <summary>
        /// GetSymbolModeHandler Event for Zoom In / Out
        /// </summary>
        public GetSymbolModeHandler OnGetSymbolModeEvent;
        /// <summary>
        /// Raised from CalculateBranchBlockCanvasData with the network index, the branch ID and
        /// true whenever a branch ends up without a closing connection. It is checked for null
        /// before it is raised.
        /// </summary>
        public event DeleteNetworkBranchHandler OnDeleteNetworkBranchEvent;
        /// <summary>
        /// Asked about each normal block placed directly inside a branch; a true answer marks that
        /// branch as not closed. With no handler attached, branches keep their current closed
        /// state.
        /// </summary>
        public event IsOutLinkBlockHandler OnIsOutLinkBlockEvent;
        /// <summary>
        /// Queried once per block layout and once per column refresh. With no handler attached the
        /// layout treats the editor as offline, so online value widths and value objects are not
        /// used.
        /// </summary>
        public event IsOnlineHandler OnIsOnlineEvent;
        /// <summary>
        /// GetViewportHorizontalInfo calls this handler to receive the scroll offset, viewport
        /// width and zoom by ref, and converts them into canvas coordinates.
        /// </summary>
        public event GetViewportHorizontalInfoHandler OnGetViewportHorizontalInfoEvent;

        /// <summary>
        /// Debug Info
        /// </summary>
        public int GetSymbolModeEventCount
        {
            // Counts subscribers through the delegate's invocation list; a null delegate means
            // none are attached, so 0 is returned instead of reading the list.
            get
            {
                if (OnGetSymbolModeEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnGetSymbolModeEvent.GetInvocationList().Length;
                }
            }
        }
        /// <summary>
        /// Same invocation-list count, for the branch deletion event.
        /// </summary>
        public int DeleteNetworkBranchCount
        {
            get
            {
                if (OnDeleteNetworkBranchEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnDeleteNetworkBranchEvent.GetInvocationList().Length;
                }
            }
        }
        /// <summary>
        /// Same invocation-list count, for the out-link block query.
        /// </summary>
        public int IsOutLinkBlockEventCount
        {
            get
            {
                if (OnIsOutLinkBlockEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnIsOutLinkBlockEvent.GetInvocationList().Length;
                }
            }
        }
        /// <summary>
        /// Same invocation-list count, for the online-state query.
        /// </summary>
        public int IsOnlineEventCount
        {
            get
            {
                if (OnIsOnlineEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnIsOnlineEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// Same invocation-list count, for the viewport query used before each layout pass.
        /// </summary>
        public int IsOnGetViewportHorizontalInfoEventCount
        {
            get
            {
                if (OnGetViewportHorizontalInfoEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnGetViewportHorizontalInfoEvent.GetInvocationList().Length;
                }
            }
        }

        #region For Get GraphicView Viewport Horizontal Info
        /// <summary>
        /// Setting the flag makes every method that checks IsStartLoadingContent return at once,
        /// with Size.Empty, null or no change. StopLoadingContent must be called afterwards, or all
        /// later layout requests keep being ignored.
        /// </summary>
        public void StartLoadingContent() { IsStartLoadingContent = true; }
        public bool IsLoadingContent() { return IsStartLoadingContent; }
        public void StopLoadingContent() { IsStartLoadingContent = false; }

        private void InitGraphicSizeWidth(Size size)
        {
            size.Width = GraphicSize.SIZE.Width;
        }

        /// <summary>
        /// 從ProgramEditorControl.GraphViewer.ViewportHorizontalInfo取得View Viewport 
        /// </summary>
        /// <returns></returns>
        public Rect GetViewportHorizontalInfo()
        {
            // The three values start at zero and are filled by the view's handler. The raw view
            // values are then turned into an unzoomed horizontal span by
            // CalculateViewportHorizontalInfo.
            Rect viewportHorizontalWidthInfo = Rect.Empty;
            double contentHorizontalOffset = 0;
            double viewportWidth = 0;
            double zoomValue = 0;

            OnGetViewportHorizontalInfoEvent(ref contentHorizontalOffset, ref viewportWidth, ref zoomValue);

            viewportHorizontalWidthInfo = CalculateViewportHorizontalInfo(contentHorizontalOffset, viewportWidth, zoomValue);
            return viewportHorizontalWidthInfo;
        }

        /// <summary>
        /// 從CalculateViewportHorizontalInfo輸入三個參數來取得View Viewport 的長寬資訊
        /// </summary>
        /// <param name="viewContentHorizontalOffset">顯示內容在可滾動ContentHorizontalOffset</param>
        /// <param name="viewportWidth">顯示內容在可滾動viewportWidth</param>
        /// <param name="zoomValue">顯示內容zoomValue比率</param>
        /// <returns></returns>
        public static Rect CalculateViewportHorizontalInfo(double viewContentHorizontalOffset, double viewportWidth, double zoomValue)
        {
            // Only X and Width are set; Y and Height stay 0, because callers only need the visible
            // horizontal span. Example with head width H: offset 0, a viewport at least as wide as
            // the body width, and zoom 2 give X = H and Width = (viewport − H) / 2.
            Rect viewportHorizontalWidthInfo = new Rect();
            double contentHorizontalOffetAdj = NetworkSize.HEAD_SIZE.Width / zoomValue;//network head size 不顯示需要調整
            // True once the view is scrolled right. In that case the head column is already out of
            // view, so the visible width is not reduced by the head width below.
            bool isWidthGTContentHorizontalOffset = (viewContentHorizontalOffset > 0);

            // When scrolled, the offset is divided by zoom to get canvas units, for example offset
            // 300 at zoom 1.5 gives X = 200. When not scrolled, X starts just after the network
            // head column, which is not divided by zoom.
            contentHorizontalOffetAdj = (viewContentHorizontalOffset > 0) ? viewContentHorizontalOffset / zoomValue : NetworkSize.HEAD_SIZE.Width;
            // A viewport narrower than the head column is replaced by the default body width, so
            // the span never ends up smaller than one network body.
            double viewportWidthAdj = (viewportWidth < NetworkSize.HEAD_SIZE.Width) ? NetworkSize.BODY_SIZE.Width : viewportWidth;
            // The head width is subtracted only when the view is not scrolled and the viewport is
            // at least as wide as the body; in every other case the whole (possibly substituted)
            // viewport width is divided by zoom.
            double viewportWidthZoomValueAdj = isWidthGTContentHorizontalOffset || (viewportWidth < NetworkSize.BODY_SIZE.Width) ? viewportWidthAdj / zoomValue : (viewportWidth - NetworkSize.HEAD_SIZE.Width) / zoomValue;

            viewportHorizontalWidthInfo.X = contentHorizontalOffetAdj;    //Horizontal info x
            viewportHorizontalWidthInfo.Width = viewportWidthZoomValueAdj;//Horizontal info Width
            return viewportHorizontalWidthInfo;
        }
        #endregion

        /// <summary>
        /// Calculate Canvas Data based on graphModel
        /// </summary>
        /// <param name="graphModel">Graphic Model</param>
        public System.Windows.Size CalculateNetworkBlocksCanvasData(GraphicProgCanvasData graphModel, bool isLoadContent = false, bool isViewLoaded = false)
        {
            Debug.LogF();
            // During content loading nothing is laid out and Size.Empty is returned, so callers
            // must accept an empty size.
            if (IsStartLoadingContent)
                return Size.Empty;

            NetworkCanvasData tNw = null;
            NetworkCanvasData nw = null;

            // The viewport span is fetched once per pass and handed to every network, which stores
            // it on its body as HorizontalRectInfo.
            Rect viewportHorizontalWidthInfo = GetViewportHorizontalInfo();

            InitGraphicSizeWidth(graphModel.GraphicalSize);

            //Calculate the Destination Area Selection Network size
            //Note: 把Destination Area Selection Network(不會顯示在Canvas上，但要給Copy Network使用)，先塞在RealBoundary 左上角，
            //計算完相關Network Element距離後，再把RealBoundary.X = 0, .Y = 0; 塞回RealBoundary。
            graphModel.RealBoundary.X = NetworkSize.HEAD_SIZE.Width;
            // RealBoundary is seeded at the head corner so the destination-selection network,
            // which is laid out but not shown, is measured from there. The same ref point is then
            // pushed out by that layout and later widened by the real networks.
            graphModel.RealBoundary.Y = NetworkSize.HEAD_SIZE.Height;
            // The destination-selection network uses the default index, so its index is looked up
            // by ID inside the per-network overload.
            CalculateNetworkBlocksCanvasData(graphModel, graphModel.DestAreaSelectionNetworkData, ref graphModel.RealBoundary);

            Point nwElemsBoundary;

            // i is the zero-based index passed to block layout for register-usage records and
            // inline overflow checks. The sequence numbers shown to the user are i + 1.
            int i = 0;
            foreach (NetworkCanvasData n in graphModel.networks)
            {
                nw = n;
                // The first network is pinned to Y 0 if it has drifted down. Each later network is
                // chained directly under the previous one: a previous network at Y 0 with height
                // 120 puts this one at 120. Y is written only when it differs, to avoid needless
                // updates.
                if (tNw == null)
                {
                    if (nw.Y > 0)
                        nw.Y = 0;
                }
                else
                {
                    if (nw.Y != (tNw.Y + tNw.Height))//減少數值填充計算
                        nw.Y = tNw.Y + tNw.Height;
                }

                // Only networks with IsLoad set are laid out. The others keep their previous
                // geometry but are still chained below their predecessor and numbered.
                if (n.IsLoad)
                {
                    // Elements start right of the head column at the network's own Y. The call
                    // overwrites this point with the measured right and bottom extent of the
                    // network's parts.
                    nwElemsBoundary = new Point(NetworkSize.HEAD_SIZE.Width, n.Y);
                    Size objs = CalculateNetworkBlocksCanvasData(graphModel, nw, ref nwElemsBoundary, i, isLoadContent, true, isViewLoaded, viewportHorizontalWidthInfo);
                    // RealBoundary.X and the canvas width only ever grow during the pass, so the
                    // widest network decides them.
                    if (graphModel.RealBoundary.X < (nwElemsBoundary.X))
                        graphModel.RealBoundary.X = nwElemsBoundary.X;
                    if (graphModel.GraphicalSize.Width < objs.Width)
                        graphModel.GraphicalSize.Width = objs.Width;
                }

                // Remembered after the network may have been resized, so the next network chains
                // below this network's updated height.
                tNw = nw;

                // Sequence numbers are 1-based and follow list order, including networks that were
                // not laid out.
                n.SetSequenceNumber(i + 1);

                i++;
            }

            // The height check runs after all networks are placed because it reads the last
            // network's bottom and the inline overflow recorded during block layout.
            Size graphicalSize = CheckGetGraphicalSizeHeight(graphModel);

            if (nw != null)
            {
                // RealBoundary.Y ends at the bottom of the last network. With no networks it keeps
                // the value left by the destination-network layout.
                graphModel.RealBoundary.Y = nw.Y + nw.Height;
            }

            //Note: For Performance, LayoutCalcualtor::CalculateNetworkBlockCanvasData已更新所有的BinaryPin與FoldingPinFunBlockBorderStatus;之後可以不再全部百分比計算 by 20221111
            GraphicProgCommon.Instance().IsLayoutCalculated = true;

            // The returned size comes from the height check; the width has already been widened in
            // place on graphModel.GraphicalSize.
            return graphicalSize;
        }

        /// <summary>
        /// Calculate Canvas Data based on graphModel for Printing
        /// </summary>
        /// <param name="graphModel">Graphic Model</param>
        public System.Windows.Size CalculateNetworkBlocksCanvasDataForPrinting(GraphicProgCanvasData graphModel)
        {
            // Stores the model so helpers that read GraphModel, such as the inline overflow check,
            // work on the printed model.
            GraphModel = graphModel;

            Debug.LogPerformance("CalculateNetworkBlocksCanvasDataForPrinting:" + DateTime.Now.ToString());
            NetworkCanvasData tNw = null;
            NetworkCanvasData nw = null;
            int i = 0;

            // Fetched once for all networks, exactly as in the editor pass.
            Rect viewportHorizontalWidthInfo = GetViewportHorizontalInfo();

            InitGraphicSizeWidth(graphModel.GraphicalSize);

            // Same vertical chaining as the editor pass. Unlike it, each loaded network first has
            // its header parts repositioned, and no destination-selection network or sequence
            // numbering is handled here.
            foreach (INetwork n in graphModel.networks)
            {
                nw = (NetworkCanvasData)n;
                if (tNw == null)
                {
                    if (nw.Y > 0)
                        nw.Y = 0;
                }
                else
                {
                    if (nw.Y != (tNw.Y + tNw.Height))//減少數值填充計算
                        nw.Y = tNw.Y + tNw.Height;
                }

                if (nw.IsLoad)
                {
                    // Header parts and the folded or unfolded height must be set before block
                    // layout, because block layout compares its measured bottom with nw.Y +
                    // nw.Height.
                    CalculateNetworkBackgroundCanvasData(graphModel, nw);
                    Point nwElemsBoundary = new Point(NetworkSize.HEAD_SIZE.Width, nw.Y);
                    // isLoadContent is false, so a changed element height can resize the network.
                    // isViewLoaded is false, so only networks that are already folded in are
                    // folded again.
                    System.Windows.Size objs = CalculateNetworkBlocksCanvasData(graphModel, nw, ref nwElemsBoundary, i, false, true, false, viewportHorizontalWidthInfo);
                    if (graphModel.RealBoundary.X < (nwElemsBoundary.X))
                        graphModel.RealBoundary.X = nwElemsBoundary.X;
                    if (graphModel.GraphicalSize.Width < objs.Width)
                        graphModel.GraphicalSize.Width = objs.Width;
                }

                tNw = nw;

                i++;
            }

            Size graphicalSize = CheckGetGraphicalSizeHeight(graphModel);

            if (nw != null)
            {
                graphModel.RealBoundary.Y = nw.Y + nw.Height;
            }
            Debug.LogPerformance("CalculateNetworkBlocksCanvasDataForPrinting.end:" + DateTime.Now.ToString());
            return graphicalSize;
        }

        /// <summary>
        /// Get Graphical Size
        /// </summary>
        /// <param name="graphModel"></param>
        /// <returns></returns>
        private System.Windows.Size GetGraphicalSize(GraphicProgCanvasData graphModel)
        {
            InitGraphicSizeWidth(graphModel.GraphicalSize);

            // Width becomes the rightmost network edge (X + Width) over all networks. Height is
            // the bottom of the last network, with no minimum, unlike CheckGetGraphicalSizeHeight.
            foreach (IBoundary n in graphModel.networks)
            {
                if (graphModel.GraphicalSize.Width < (n.X + n.Width))
                {
                    graphModel.GraphicalSize.Width = n.X + n.Width;
                }
            }

            if (graphModel.networks.Count > 0)
            {
                IBoundary n = graphModel.networks[graphModel.networks.Count - 1] as IBoundary;
                graphModel.GraphicalSize.Height = n.Y + n.Height;
            }

            return graphModel.GraphicalSize;
        }

        /// <summary>
        /// Check Graphical Size
        /// </summary>
        /// <param name="graphModel"></param>
        /// <returns></returns>
        public System.Windows.Size CheckGetGraphicalSizeHeight(GraphicProgCanvasData graphModel)
        {
            // With no networks, GraphicalSize is returned unchanged.
            if (graphModel.networks.Count > 0)
            {
                IBoundary n = graphModel.networks[graphModel.networks.Count - 1] as IBoundary;
                // Height is at least the default canvas height GraphicSize.SIZE.Height; otherwise
                // it is the last network's bottom edge.
                if (n.Y + n.Height < GraphicSize.SIZE.Height)
                {
                    graphModel.GraphicalSize.Height = GraphicSize.SIZE.Height;
                }
                else
                {
                    graphModel.GraphicalSize.Height = n.Y + n.Height;
                }

                // Then the last few networks are scanned from the end for a shown network whose
                // GraphicalAdditionalBoundaryY (the bottom of an inline editor's larger boundary
                // plus border space, recorded during block layout) lies below the current height.
                // The first such value found becomes the height and ends the scan.
                bool IsFindMaxValue = false;
                int maxLoopIdx = graphModel.networks.Count;
                // The last network is always checked. The scan continues only while the next index
                // is at least 0 and above Count − MAX_NETWORK_INLINE_CHECK_AMOUNT. Example: 10
                // networks and a limit of 3 check indices 9 and 8 only.
                do
                {
                    maxLoopIdx--;
                    if (((graphModel.networks[maxLoopIdx]) as NetworkCanvasData).IsShowNetwork &&
                        graphModel.GraphicalSize.Height < graphModel.networks[maxLoopIdx].GraphicalAdditionalBoundaryY)
                    {
                        graphModel.GraphicalSize.Height = graphModel.networks[maxLoopIdx].GraphicalAdditionalBoundaryY;
                        IsFindMaxValue = true;
                    }
                }
                while (!IsFindMaxValue && (maxLoopIdx - 1) >= 0 && ((maxLoopIdx - 1) > (graphModel.networks.Count - GraphModel.MAX_NETWORK_INLINE_CHECK_AMOUNT)));
            }

            return graphModel.GraphicalSize;
        }

        /// <summary>
        /// For IOMonitor
        /// </summary>
        /// <param name="graphModel">Canvas Model</param>
        /// <param name="networkID">Network ID</param>
        public System.Windows.Size CalculateNetworkBlocksCanvasData(GraphicProgCanvasData graphModel, long networkID, bool isOffsetAllObjs = false)
        {
            // This overload re-lays out a single network; the Y positions of later networks are
            // not changed here.
            GraphModel = graphModel;

            // The network is found by its ID among graphModel.networks.
            NetworkCanvasData nw = graphModel.FindNetworkByUUID(networkID) as NetworkCanvasData;
            Size objsSize = new Size();
            if (nw.IsLoad)
            {
                // Starts from (0,0); the per-network overload derives its real base point from the
                // network itself through GetProgrammingBasePoint.
                Point nwElemsBoundary = new Point(0, 0);
                CalculateNetworkBackgroundCanvasData(graphModel, nw);
                Rect viewportHorizontalWidthInfo = GetViewportHorizontalInfo();
                // The sentinel index makes the callee look the index up by ID. The result is the
                // canvas size from the callee's height check, or a zero Size when the network is
                // not loaded.
                objsSize = CalculateNetworkBlocksCanvasData(graphModel, nw, ref nwElemsBoundary, EMPTY_NETWORK_INDEX, false, false, false, viewportHorizontalWidthInfo, isOffsetAllObjs);
            }

            return objsSize;
        }

        /// <summary>
        /// Calculate Network Background Area which is located in the right head side
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="nw"></param>
        public void CalculateNetworkBackgroundCanvasData(GraphicProgCanvasData graphModel, NetworkCanvasData nw)
        {
            // Background objects are the network's header parts: inlays, head shape, label, title
            // and folding controls. When there are none, the method returns before the network
            // height is touched.
            List<ObjectBase> bgs = nw.BackgroundObjs(false);
            if (bgs == null)
            {
                return;
            }

            // Base Y for header parts: network top plus padding plus 3 extra pixels for the
            // background's rounded corner. A network at Y 100 with padding P gives 103 + P.
            double offsetHeadPadding = nw.Y + NetworkSize.PADDING_SIZE.Height + 3/* in order to get the background corner shape*/;
            // Folding parts sit one folding padding further down than the head parts.
            double offsetFolding = offsetHeadPadding + NetworkSize.FOLDING_PADDING.Height;

            // Label-related and editor parts are pushed down by the label height only when the
            // network is labeled.
            double offsetLabel = ((nw.bLabeled) ? NetworkSize.LABEL_SIZE.Height : 0);
            // A shown network gets the full NETWORK_HEIGHT and its header parts are repositioned.
            // A hidden network shrinks to the label height and its header parts are left where
            // they were.
            if (nw.IsShowNetwork)
            {
                nw.Height = NetworkSize.NETWORK_HEIGHT;//origin height = background Height + OneNetworkHeight;
                foreach (IBoundary b in bgs)
                {
                    switch ((b as IObject).ObjectType)
                    {
                        case OBJECT_TYPE.OBJ_LABEL_INLAY:
                        case OBJECT_TYPE.OBJ_HEAD_INLAY:
                            b.Y = offsetHeadPadding;
                            break;
                        case OBJECT_TYPE.OBJ_FOLDING_INLAY:
                            b.Y = offsetFolding;
                            break;
                        case OBJECT_TYPE.OBJ_HEAD_SHAPE:
                            // The head shape sits one extra padding lower, and takes the label
                            // height when the network is labeled.
                            b.Y = offsetHeadPadding + NetworkSize.PADDING_SIZE.Height;
                            if (nw.bLabeled)
                                b.Height = NetworkSize.LABEL_SIZE.Height;
                            break;
                        case OBJECT_TYPE.OBJ_LABEL:
                        case OBJECT_TYPE.OBJ_LABEL_EDITOR:
                        case OBJECT_TYPE.OBJ_NW_EDITOR:
                            b.Y = offsetLabel + offsetHeadPadding;
                            break;
                        // With a network comment, the folding button sits below the title area;
                        // without one it is level with the label.
                        case OBJECT_TYPE.OBJ_FOLDING_BUTTON:
                            if (nw.bCmnt)
                            {
                                b.Y = offsetLabel + offsetHeadPadding + NetworkSize.TITLE_SIZE.Height;//Title Editor(NW Comment Area)跟Title與Comment間的間隔才會影響到Folding Button的位置
                            }
                            else
                            {
                                b.Y = offsetLabel + offsetHeadPadding;
                            }

                            break;
                        case OBJECT_TYPE.OBJ_TITLE_EDITOR:
                            if (nw.bCmnt)
                            {
                                // With a network comment, the title editor is placed below the
                                // title editor height plus comment spacing. Its height is measured
                                // from the comment text, because the comment's length is not
                                // bounded.
                                b.Y = offsetLabel + offsetHeadPadding + NetworkSize.TITLE_EDITOR_SIZE.Height + NetworkSize.COMMENT_SPACE;
                                //since when bCmt is true, there may be long length Comment field value which cannot be determined,
                                //so it sets the Title Editor height value as variable.
                                ObjectTextBase tmp = b as ObjectTextBase;
                                b.Height = nw.GetNetworkCommentValueHeight(tmp);
                            }
                            else
                            {
                                b.Y = offsetLabel + offsetHeadPadding;
                            }
                            break;
                    }
                }
            }
            else
            {
                nw.Height = NetworkSize.LABEL_SIZE.Height;
            }
        }

        /// <summary>
        /// Calculate Network Head Area
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="networkID"></param>
        public void CalculateNetworkHeadCanvasData(GraphicProgCanvasData graphModel, long networkID)
        {
            if (IsStartLoadingContent)
                return;

            NetworkCanvasData nw = graphModel.FindNetworkByUUID(networkID) as NetworkCanvasData;

            Point updPt = new Point() { };
            List<ObjectBase> networkObjs = nw.BackgroundObjs(false);
            bool IsFindTarget = false;
            foreach (ObjectBase obj in networkObjs)
            {
                // Stops scanning on the iteration after the first head inlay is found.
                if (IsFindTarget)//已找到match, 不用繼續找
                    return;

                if (((IObject)obj).ObjectType == OBJECT_TYPE.OBJ_HEAD_INLAY)
                {
                    IBoundary boundary = obj;
                    updPt.X = boundary.X + boundary.Width - NetworkSize.FOLDING_SIZE.Width;
                    updPt.Y = boundary.Y;
                    IsFindTarget = true;
                }
            }
        }


        /// <summary>
        /// Calculate Network Size
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="networkID"></param>
        /// <returns></returns>
        private NetworkCanvasData UpdateNetworkHeight(GraphicProgCanvasData graphModel, long networkID)
        {
            // Returns null while loading or when no network has the ID. Otherwise it realigns the
            // network's background parts to its current Y and height and returns it.
            if (IsStartLoadingContent)
                return null;

            NetworkCanvasData nw = graphModel.FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (nw == null)
                return null;

            SyncNetworkHeight(nw);
            return nw;
        }

        /// <summary>
        /// Calculate Network Size
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="networkIdx"></param>
        /// <returns></returns>
        private NetworkCanvasData UpdateNetworkHeight(GraphicProgCanvasData graphModel, int networkIdx)
        {
            // Returns null while loading or when there are no networks. A valid index resyncs and
            // returns that network; an index at or past Count resyncs nothing and returns the last
            // network.
            if (IsStartLoadingContent)
                return null;

            INetwork nw = graphModel.networks.Count == 0 ? null : graphModel.networks[graphModel.networks.Count - 1];
            if (nw == null)
                return null;

            if (networkIdx < graphModel.networks.Count)
            {
                nw = graphModel.networks[networkIdx];
                SyncNetworkHeight(nw as NetworkCanvasData);
            }

            return nw as NetworkCanvasData;
        }

        /// <summary>
        /// 同步Network背景及NetworkFold相關背景的高度&位置
        /// </summary>
        /// <param name="nw"></param>
        private void SyncNetworkHeight(NetworkCanvasData nw)
        {
            // Moves background parts to follow the network's current Y and Height; block contents
            // are not touched. Does nothing while content is loading.
            if (IsStartLoadingContent)
                return;
            
            List<ObjectBase> bgObjs = nw.BackgroundObjs(false);
            // The network editor takes the Y of the most recent label seen earlier in the list, or
            // 0 if no label came before it.
            double titleEditorY = 0;
            foreach (IBoundary bgr in bgObjs)
            {
                switch (((IObject)bgr).ObjectType)
                {
                    case OBJECT_TYPE.OBJ_HEAD_INLAY:
                    case OBJECT_TYPE.OBJ_BODY_INLAY:
                    case OBJECT_TYPE.OBJ_LABEL_INLAY:
                        {
                            // Inlays start one padding below the network top and take the full
                            // network height. A network at Y 200 with padding P puts them at 200 +
                            // P.
                            bgr.Y = nw.Y + NetworkSize.PADDING_SIZE.Height;//from title
                            bgr.Height = nw.Height;
                            ((ObjectBase)bgr).InvalidateVisual();
                        }
                        break;
                    case OBJECT_TYPE.OBJ_LABEL:
                        titleEditorY = bgr.Y;
                        break;
                    case OBJECT_TYPE.OBJ_HEAD_SHAPE:
                        bgr.Y = nw.Y + NetworkSize.PADDING_SIZE.Height;//from title
                        ((ObjectBase)bgr).InvalidateVisual();
                        break;
                    case OBJECT_TYPE.OBJ_NW_EDITOR:
                        bgr.Y = titleEditorY;
                        ((ObjectBase)bgr).InvalidateVisual();
                        break;
                    case OBJECT_TYPE.OBJ_FOLDING_INLAY:
                        // The folding inlay is measured from the network top using the folding
                        // padding instead of the normal padding.
                        bgr.Y = nw.Y + NetworkSize.FOLDING_PADDING.Height;//from title
                        ((ObjectBase)bgr).InvalidateVisual();
                        break;
                }
            }
        }

        /// <summary>
        /// 同步Network背景及NetworkFold相關背景的高度&位置(OBSOLETE 20220829)
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="networkID"></param>
        /// <param name="Yoffset"></param>
        /// <param name="graphicalSize"></param>
        public void UpdateNetworkHeight(GraphicProgCanvasData graphModel, long networkID, double Yoffset, ref Size graphicalSize)
        {
            if (IsStartLoadingContent)
                return;

            // Delegates to the ID-based overload, which realigns the network's background parts to
            // its current Y and height.
            NetworkCanvasData nw = UpdateNetworkHeight(graphModel, networkID);
        }

        /// <summary>
        /// Block Y Height Update
        /// </summary>
        /// <param name="block"></param>
        /// <param name="Yoffset">Vertical Offset</param>
        private void UpdateBlockYOffset(BlockBranchData block, double Yoffset)
        {
            // Only the branch's own lines and hit rectangles move here; the blocks inside the
            // branch are shifted by the caller through BlockParts.
            foreach (ObjectBase branchObj in block.BranchParts)
            {
                OBJECT_TYPE objType = ((IObject)branchObj).ObjectType;
                switch (objType)
                {
                    case OBJECT_TYPE.OBJECT_HIT_RECT:
                    case OBJECT_TYPE.OBJ_BRANCH_LINE:
                        branchObj.Y = branchObj.Y + Yoffset;
                        branchObj.InvalidateVisual();
                        break;
                }
            }
        }

        /// <summary>
        /// Block Y Height Update
        /// </summary>
        /// <param name="block"></param>
        /// <param name="Yoffset">Vertical Offset</param>
        private Point UpdateBlockYOffset(BlockBase block, double Yoffset)
        {
            // Recursive shift: a normal block shifts itself and its parts; a composite shifts its
            // own Y, a branch also moves its lines, and then every child is shifted. The result is
            // the lowest bottom edge reported by normal blocks, starting from 0.
            Point updPt = new Point(0, 0);
            switch (block.BlockType)
            {
                case BLOCK_TYPE.BLOCK_NORMAL:
                    {
                        Point pt = UpdateBlockYOffset(block as BlockCanvasData, Yoffset);
                        if (updPt.Y < pt.Y)
                        {
                            updPt.Y = pt.Y;
                        }
                    }
                    break;
                case BLOCK_TYPE.BLOCK_BRANCH:
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    {
                        block.Y = block.Y + Yoffset;
                        if (block.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            UpdateBlockYOffset(block as BlockBranchData, Yoffset);
                        }
                        foreach (BlockBase blk in block.BlockParts)
                        {
                            Point pt = UpdateBlockYOffset(blk, Yoffset);
                            if (updPt.Y < pt.Y)
                            {
                                updPt.Y = pt.Y;
                            }
                        }
                    }
                    break;
            }

            return updPt;
        }

        /// <summary>
        /// Update Comment's Y position because of Height offset
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="networkID"></param>
        /// <param name="Yoffset"></param>
        public void UpdateNetworkCommentsYOffset(GraphicProgCanvasData graphModel, long networkID, double Yoffset, bool isShiftNetworkFoldingArrow = true, bool isShiftNetworkTitle = true)
        {
            // Shifts only the header text parts (label, editors and folding controls) by Yoffset;
            // inlays and the head shape stay in place. The two flags let callers keep the folding
            // arrow or the network title where they are. Does nothing while loading.
            if (IsStartLoadingContent)
                return;

            // An unknown network ID leaves everything unchanged.
            NetworkCanvasData nw = graphModel.FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (nw == null)
            {
                return;
            }

            List<ObjectBase> bgObjs = nw.BackgroundObjs(false);
            foreach (IObject bgr in bgObjs)
            {
                switch (bgr.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_FOLDING_INLAY:
                        {
                            if (isShiftNetworkFoldingArrow)
                                ((IBoundary)bgr).Y += Yoffset;
                        }
                        break;
                    case OBJECT_TYPE.OBJ_NW_EDITOR:
                        {
                            if (isShiftNetworkTitle)
                                ((IBoundary)bgr).Y += Yoffset;
                        }
                        break;
                    case OBJECT_TYPE.OBJ_LABEL:
                    case OBJECT_TYPE.OBJ_LABEL_EDITOR:
                    case OBJECT_TYPE.OBJ_FOLDING_BUTTON:
                    case OBJECT_TYPE.OBJ_TITLE_EDITOR:
                        {
                            ((IBoundary)bgr).Y += Yoffset;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// (For RequestFBPou)所有Network元件再依據Network高度變化重排布局基準Y
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="networkID"></param>
        /// <param name="Yoffset"></param>
        public void UpdateNetworkObjsYoffset(GraphicProgCanvasData graphModel, long networkID, double Yoffset)
        {
            // Moves every background object and top-level block of a network by the same Yoffset.
            // Does nothing while content is loading.
            if (IsStartLoadingContent)
                return;

            NetworkCanvasData nw = graphModel.FindNetworkByUUID(networkID) as NetworkCanvasData;

            List<ObjectBase> bgObjs = nw.BackgroundObjs(false);
            foreach (IBoundary bgr in bgObjs)
            {
                bgr.Y = bgr.Y + Yoffset;
            }

            // Normal blocks shift their parts. Branches shift their lines and each child, and
            // child branches recurse through the BlockBase overload.
            List<ObjectBase> blkObjes = nw.BlockObjs();

            foreach (ObjectBase obj in blkObjes)
            {
                switch ((obj as BlockBase).BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        UpdateBlockYOffset(obj as BlockCanvasData, Yoffset);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        if ((obj as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            UpdateBlockYOffset(obj as BlockBranchData, Yoffset);
                        }
                        foreach (BlockBase blk in (obj as BlockBase).BlockParts)
                        {
                            UpdateBlockYOffset(blk, Yoffset);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// (For targetNetworkID之後的Network元件其基準Y值會更新)
        /// 當某Network背景及Network元件表達高度更新時, Update目標Network之後的所有Network的Y offset 
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="targetNetworkID"></param>
        /// <param name="yOffset"></param>
        public void UpdateRemainingYPosition(GraphicProgCanvasData graphModel, long targetNetworkID, double yOffset, int baseIdx = 1)
        {
            if (IsStartLoadingContent)
                return;

            //先search到目標Network(targetNetworkID), 取得目標Network在Networks中的index
            int index = (graphModel.networks.IndexOf(
                                    graphModel.networks.Find(item => { return item.ID == targetNetworkID; }))
                                    );
            if (index >= 0)
            {
                //查詢目標index之後的所有Network, 並更新其Y值
                List<INetwork> nws = graphModel.networks.Skip(index + baseIdx).ToList(); //目標network之後的所有network
                foreach (INetwork n in nws)
                {
                    // Only each network's Boundary Y is shifted; sequence numbers and canvas size
                    // are not updated here.
                    var boundary = (n as NetworkCanvasData).Boundary();
                    boundary.Y = boundary.Y + yOffset;
                }
            }
        }

        /// <summary>
        /// (For targetNetworkID之後的Network元件其基準Y值會更新)
        /// 當某Network其AdditionalBoundaryY值更新時, Update目標Network之間的所有Network的Y offset ，
        /// 並把已完成的Network資訊記錄起來，用來回寫網路編號及計算CanvasSize
        /// </summary>
        /// <param name="graphModel">包含所有的Networks集合</param>
        /// <param name="startNetworkID">輸入需要被修正並重新placed的Network id, 由該ID之後的Network其Boundary.Y會被update</param>
        public System.Windows.Size UpdateRemainingNetworks(GraphicProgCanvasData graphModel, long startNetworkID)
        {
            if (IsStartLoadingContent)
                return Size.Empty;

            // One pass over all networks. The target keeps its Y, and each later network is placed
            // at previous Y + previous height. A target at Y 300 with height 150 puts the next
            // network at 450; if that one is 100 high, the one after lands at 550.
            bool networkPosFound = false;
            // nwIndex is 1-based and counts every network from the start of the list, so sequence
            // numbers stay right even though only the target and later networks are written.
            int nwIndex = 1; //記錄並回寫Network index
            double prevNetworkOffsetY = 0;
            double prevNetworkHeight = 0;

            foreach (INetwork n in graphModel.networks)
            {
                if (startNetworkID == n.ID)
                {
                    networkPosFound = true;

                    //Update Current Network Boundary info
                    IBoundary nwBoundary = (n as NetworkCanvasData).Boundary();
                    prevNetworkOffsetY = nwBoundary.Y;
                    prevNetworkHeight = nwBoundary.Height;

                    // Sequentially write the current canvas network sequence into indicator number.
                    if(!graphModel.IsPrintingCanvasData)
                    {
                        (n as NetworkCanvasData).SetSequenceNumber(nwIndex);
                    }

                    //Check Root-Graphical-Size 
                    if (graphModel.GraphicalSize.Width < nwBoundary.X)
                    {
                        // Canvas width only grows here; it is compared with the target network's X
                        // position.
                        graphModel.GraphicalSize.Width = nwBoundary.X;
                    }
                }
                else
                {
                    if (networkPosFound)//如果找到目標Network, 開始更新其餘在目標Network之後的Network的Offset Info 
                    {
                        NetworkCanvasData currNw = (n as NetworkCanvasData);
                        IBoundary currNwBoundary = currNw.Boundary();
                        currNwBoundary.Y = prevNetworkOffsetY + prevNetworkHeight;

                        //Update Current Network Boundary info
                        prevNetworkOffsetY = currNwBoundary.Y;
                        prevNetworkHeight = currNwBoundary.Height;

                        // Sequentially write the current canvas network sequence into indicator number.
                        if (!graphModel.IsPrintingCanvasData)
                        {
                            // Printing canvases keep their sequence numbers; only editor canvases
                            // are renumbered.
                            currNw.SetSequenceNumber(nwIndex);
                        }
                    }
                }

                nwIndex++;
            }

            // Ends with the shared height check, so the returned size includes any inline-editor
            // overflow of the last networks.
            return CheckGetGraphicalSizeHeight(graphModel);
        }

        /// <summary>
        /// (IOMonitor Use Case) Do ONLY UPDATE BlockCanvas block 
        /// </summary>
        /// <param name="block"></param>
        /// <param name="Yoffset"></param>
        public Point UpdateBlockYOffset(BlockCanvasData block, double Yoffset)
        {
            // Moves the block and every listed part by Yoffset and returns the deepest bottom edge
            // among shape-like parts; text editors are moved but not measured. A contact at Y 40,
            // 20 high, shifted by 10 reports 70.
            Point updPt = new Point(0, 0);

            block.Y = block.Y + Yoffset;
            foreach (ObjectBase obj in block.BlockParts)
            {
                OBJECT_TYPE objType = ((IObject)obj).ObjectType;
                switch (objType)
                {
                    case OBJECT_TYPE.OBJ_HIT_DIRECTION:
                        (obj as ObjHitDirection).Y = (obj as ObjHitDirection).Y + Yoffset;
                        (obj as ObjHitDirection).InvalidateVisual();
                        break;

                    case OBJECT_TYPE.OBJ_COMMENT:
                    case OBJECT_TYPE.OBJ_ADDRESS_INFO:
                    case OBJECT_TYPE.OBJ_CONTACT_EDITOR:
                    case OBJECT_TYPE.OBJ_COIL_EDITOR:
                    case OBJECT_TYPE.OBJ_JUMP_EDITOR:
                    case OBJECT_TYPE.OBJ_FB_TRIGGER_EDITOR:
                    case OBJECT_TYPE.OBJ_BLOCK_TITLE:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_VARIABLE:
                    case OBJECT_TYPE.OBJ_IN_VAR_EDITOR:
                    case OBJECT_TYPE.OBJ_OUT_VAR_EDITOR:
                    case OBJECT_TYPE.OBJ_IL_NAME_EDITOR:
                        (obj as ObjectTextBase).Y = (obj as ObjectTextBase).Y + Yoffset;
                        (obj as ObjectTextBase).InvalidateVisual();
                        break;
                    case OBJECT_TYPE.OBJECT_HIT_RECT:
                    case OBJECT_TYPE.OBJ_OPERAND:
                    case OBJECT_TYPE.OBJ_CONTACT:
                    case OBJECT_TYPE.OBJ_COIL:
                    case OBJECT_TYPE.OBJ_JUMP:
                    case OBJECT_TYPE.OBJ_TRIGGER:
                    case OBJECT_TYPE.OBJ_FB_TRIGGER:
                    case OBJECT_TYPE.OBJ_LINE:
                    case OBJECT_TYPE.OBJ_BLOCK:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_SB:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_EN_ENO_SF_INOUT:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_STOLD:
                    case OBJECT_TYPE.OBJ_INLINE_BLOCK:
                        (obj as ObjectBase).Y = (obj as ObjectBase).Y + Yoffset;
                        // A function block's body rectangle is stored separately and must be
                        // shifted together with the block's Y, or the body would still draw at the
                        // old position.
                        if (obj is ObjBlock)
                        {
                            ObjBlock objBlock = (obj as ObjBlock);
                            objBlock.blockBodyArea.Y = objBlock.blockBodyArea.Y + Yoffset;
                        }
                        obj.InvalidateVisual();
                        if (updPt.Y < ((obj as ObjectBase).Y + (obj as ObjectBase).Height))
                        {
                            updPt.Y = (obj as ObjectBase).Y + (obj as ObjectBase).Height;
                        }
                        break;
                }
            }

            return updPt;
        }

        #region Boundary Info

        /// <summary>
        /// Get Block Boundary Information
        /// </summary>
        /// <param name="blockBoundary">From Combined Block (continuous & Branch)</param>
        /// <param name="refPt">Start point</param>
        /// <param name="refSize">Size</param>
        private void RecordBlockBoundary(BlockBase blockBoundary, Point refPt, Size refSize)
        {
            // Overwrites the block's rectangle. For a normal block it is called once per shape
            // part, so the last shape in BlockParts decides the result.
            blockBoundary.X = refPt.X;
            blockBoundary.Y = refPt.Y;
            blockBoundary.Width = refSize.Width;
            blockBoundary.Height = refSize.Height;
        }

        /// <summary>
        /// Stores the wire entry and exit points of the block; the enclosing row uses them to build
        /// its own wire.
        /// </summary>
        private void RecordConnectionBoundary(BlockBase blockLineBoundary, Point startPt, Point endPt)
        {
            blockLineBoundary.ConnectionStart = startPt;
            blockLineBoundary.ConnectionEnd = endPt;
        }

        /// <summary>
        /// Get Block Boundary Information
        /// </summary>
        /// <param name="blockBoundary">From Combined Block (continuous & Branch)</param>
        /// <param name="Blocks">From basic Block</param>
        private void RecordBlockBoundary(BlockBase blockBoundary, List<ObjectBase> Blocks)
        {
            // Bounding box of the children: the origin is the first child's X and Y, and the
            // extent is the largest right and bottom edge of any child. Children (10,5,40,20) and
            // (10,25,60,20) give X 10, Y 5, Width 60, Height 40. The list must not be empty.
            blockBoundary.X = (Blocks[0] as BlockBase).X;
            blockBoundary.Y = (Blocks[0] as BlockBase).Y;
            Point pt = new Point(0, 0);
            foreach (BlockBase blk in Blocks)
            {
                if (pt.X < blk.X + blk.Width)
                {
                    pt.X = blk.X + blk.Width;
                }
                if (pt.Y < blk.Y + blk.Height)
                {
                    pt.Y = blk.Y + blk.Height;
                }
            }

            blockBoundary.Width = pt.X - blockBoundary.X;
            blockBoundary.Height = pt.Y - blockBoundary.Y;
            // A branch inherits its first row's YOffset so the top row's vertical alignment
            // carries up; a continuous row resets YOffset to 0.
            if (blockBoundary.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                blockBoundary.YOffset = (Blocks[0] as BlockBase).YOffset;
            }
            else if(blockBoundary.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                blockBoundary.YOffset = 0;
            }
        }

        /// <summary>
        /// Get Block Connection Boundary Information
        /// </summary>
        /// <param name="currBlock">From Combined Block Continuous</param>
        /// <param name="Blocks">From basic Block</param>
        private void RecordConnectionBoundary(BlockContinuousData currBlock, List<ObjectBase> Blocks)
        {
            Point cpStart = new Point();
            Point cpEnd = new Point();
            // Row wire: it starts at the first child's entry and ends at the last child's exit X,
            // at the first child's exit Y, so the row's wire stays horizontal.
            cpStart.X = (Blocks[0] as BlockBase).ConnectionStart.X;
            cpStart.Y = (Blocks[0] as BlockBase).ConnectionStart.Y;

            cpEnd.X = (Blocks[Blocks.Count - 1] as BlockBase).ConnectionEnd.X;
            cpEnd.Y = (Blocks[0] as BlockBase).ConnectionEnd.Y;

            currBlock.ConnectionStart = cpStart;
            currBlock.ConnectionEnd = cpEnd;

            // ConnectionStartYOffset records how far the last child's entry lies below the row's
            // entry, clamped at 0. First entry Y 30 and last entry Y 42 give 12; a rise gives 0.
            // The next block in the parent row adds this drop to its base Y.
            double startYOffset = (Blocks[Blocks.Count - 1] as BlockBase).ConnectionStart.Y - cpStart.Y;

            //Note: for Bug#00023176[CODESYS][Graphical Editor][ST]The lanlde mark offset in branch cannot be saved after save/close the project.
            currBlock.ConnectionStartYOffset = startYOffset > 0 ? startYOffset : 0;
        }

        /// <summary>
        /// Get Block Connection Boundary Information
        /// </summary>
        /// <param name="currBlock">From Combined Block Branch</param>
        /// <param name="Blocks">From basic Block</param>
        private void RecordConnectionBoundary(BlockBranchData currBlock, List<ObjectBase> Blocks)
        {
            // BranchArea spans from the leftmost and topmost child entry to the rightmost and
            // lowest child exit.
            currBlock.BranchArea.X = (Blocks[0] as BlockBase).ConnectionStart.X;
            currBlock.BranchArea.Y = (Blocks[0] as BlockBase).ConnectionStart.Y;

            Point pt = (Blocks[0] as BlockBase).ConnectionStart;
            foreach (BlockBase blk in Blocks)
            {
                if (currBlock.BranchArea.X > blk.ConnectionStart.X)
                {
                    currBlock.BranchArea.X = blk.ConnectionStart.X;
                }
                if (currBlock.BranchArea.Y > blk.ConnectionStart.Y)
                {
                    currBlock.BranchArea.Y = blk.ConnectionStart.Y;
                }
                if (pt.X < blk.ConnectionEnd.X)
                {
                    pt.X = blk.ConnectionEnd.X;
                }
                if (pt.Y < blk.ConnectionEnd.Y)
                {
                    pt.Y = blk.ConnectionEnd.Y;
                }
            }

            currBlock.BranchArea.Width = pt.X - currBlock.BranchArea.X;
            currBlock.BranchArea.Height = pt.Y - currBlock.BranchArea.Y;

            currBlock.ConnectionStart = new Point(currBlock.BranchArea.X, currBlock.BranchArea.Y);
            // The branch wire runs horizontally along the top of the area, from its left to its
            // right edge, and the branch takes its first row's connection drop.
            currBlock.ConnectionEnd = new Point(pt.X, currBlock.BranchArea.Y);

            //Note: Fixed Bug#00022323 Fix LadderLayoutCalculator.RecordConnectionBoundary on branch line y-offset value is always 0. by 20171219
            currBlock.ConnectionStartYOffset = (Blocks[0] as BlockBase).ConnectionStartYOffset;
        }

        #endregion

        /// <summary>
        /// Calculate block area vertically(Contact, Coil)
        /// </summary>
        /// <param name="block"></param>
        /// <param name="IsFBPou"></param>
        /// <param name="basePt"></param>
        /// <param name="graphModel"></param>
        /// <param name="mode"></param>
        private void CalculateBlockCanvasData(int networkIndex, BlockCanvasData block,
                                              ref Point nwBoundaryPt, ref Point basePt,
                                              GraphicProgCanvasData graphModel,
                                              SYMBOL_MODE mode, bool isEnableNetwork, bool IsFBPou = false, bool isShowNetwork = true, int inlineBlockIndex = 0)
        {
            // updPt here is a local scratch point seeded with basePt.Y; the network extent is
            // tracked through nwBoundaryPt instead.
            Point updPt = new Point(0, 0);
            updPt.Y = basePt.Y;

            // Places the parts, then advances basePt.X to the block's right edge so the next block
            // in the same row starts there.
            CalculateGerenalBlockCanvasData(networkIndex, block, ref nwBoundaryPt, basePt, graphModel, mode,
                                             ref updPt, isEnableNetwork, IsFBPou, isShowNetwork, inlineBlockIndex);
            //
            //Note: [HMI-812] Set default start position of the next block equal to the current horizontal position;
            //
            basePt.X = block.X + block.Width;
        }

        /// <summary>
        /// Note: [HMI-1552] Modified to fold out all branch lines of the outlink branch if it is not closed;
        /// </summary>
        /// <param name="block"></param>
        private void CalculateGernalBranchLineCanvasData(BlockBranchData block)
        {
            // Each line records its hit rectangle in a keeper, and a hit rectangle of the same hit
            // type later in BranchParts copies it. A line must therefore come before its hit
            // rectangle in the list for the hit area to follow it.
            Rect baseBranchLineObjKeepyer = Rect.Empty,
                suffixBranchLineObjKeepyer = Rect.Empty,
                leftLineObjKeepyer = Rect.Empty,
                rightLineObjKeepyer = Rect.Empty;

            foreach (ObjectBase branchObj in block.BranchParts)
            {
                OBJECT_TYPE objType = ((IObject)branchObj).ObjectType;
                switch (objType)
                {
                    case OBJECT_TYPE.OBJECT_HIT_RECT:
                        {
                            ObjHitRect tobj = branchObj as ObjHitRect;
                            switch (tobj.HitType)
                            {
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX:
                                    tobj.Width = baseBranchLineObjKeepyer.Width;
                                    tobj.Height = baseBranchLineObjKeepyer.Height;
                                    tobj.X = baseBranchLineObjKeepyer.X;
                                    tobj.Y = baseBranchLineObjKeepyer.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX:
                                    tobj.Width = suffixBranchLineObjKeepyer.Width;
                                    tobj.Height = suffixBranchLineObjKeepyer.Height;
                                    tobj.X = suffixBranchLineObjKeepyer.X;
                                    tobj.Y = suffixBranchLineObjKeepyer.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_LEFT:
                                    //from the assigned left vertical line 
                                    tobj.Width = leftLineObjKeepyer.Width;
                                    // Vertical hit rectangles copy the line's X, Y and width but
                                    // take their height from the branch area directly.
                                    tobj.Height = block.BranchArea.Height;
                                    tobj.X = leftLineObjKeepyer.X;
                                    tobj.Y = leftLineObjKeepyer.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT:
                                    //from the assigned right vertical line 
                                    tobj.Width = rightLineObjKeepyer.Width;
                                    tobj.Height = block.BranchArea.Height;
                                    tobj.X = rightLineObjKeepyer.X;
                                    tobj.Y = rightLineObjKeepyer.Y;
                                    tobj.InvalidateVisual();
                                    break;
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJ_BRANCH_LINE:
                        {
                            ObjBranchLine tobj = branchObj as ObjBranchLine;
                            if (tobj.HitType == HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX)
                            {
                                // The prefix line is a horizontal stub of BRANCH_PREFIX_LINE_WIDTH
                                // ending at the branch area's left edge, at its top.
                                tobj.X = block.BranchArea.X - BlockSize.BRANCH_PREFIX_LINE_WIDTH;
                                tobj.Y = block.BranchArea.Y;
                                tobj.Width = BlockSize.BRANCH_PREFIX_LINE_WIDTH;
                                tobj.Height = 0;
                                tobj.InvalidateVisual();
                                baseBranchLineObjKeepyer = tobj.HitRect;//prefix line keep for displaying on the prefix hit rect
                            }
                            else if (tobj.HitType == HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX)
                            {
                                // The suffix line starts at the area's right edge, lowered by the
                                // first row's ConnectionStartYOffset so that it meets that row's
                                // wire.
                                tobj.X = block.BranchArea.X + block.BranchArea.Width;
                                tobj.Y = block.BranchArea.Y + block.ConnectionStartYOffset;
                                tobj.Width = BlockSize.BRANCH_SUFFIX_LINE_WIDTH;
                                tobj.Height = 0;
                                tobj.InvalidateVisual();
                                suffixBranchLineObjKeepyer = tobj.HitRect;//suffix line keep for displaying on the suffix hit rect
                            }
                            else if (tobj.HitType == HIT_TYPE.HIT_SINGLE_OUTLINE_LEFT)
                            {
                                // The left vertical line runs down the area's left edge for the
                                // full area height.
                                tobj.X = block.BranchArea.X;
                                tobj.Y = block.BranchArea.Y;
                                tobj.Width = 0;
                                tobj.Height = block.BranchArea.Height;
                                tobj.InvalidateVisual();
                                leftLineObjKeepyer = tobj.HitRect;//Left line keep for displaying on the left vertical hit rect
                            }
                            else if (tobj.HitType == HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT)
                            {
                                // The right vertical line runs down the right edge, starting
                                // lowered by the connection drop; UpdateBranchVerticalLine may
                                // lengthen it later.
                                tobj.X = block.BranchArea.X + block.BranchArea.Width;
                                tobj.Y = block.BranchArea.Y + block.ConnectionStartYOffset;
                                tobj.Width = 0;
                                tobj.Height = block.BranchArea.Height;
                                tobj.InvalidateVisual();
                                rightLineObjKeepyer = tobj.HitRect;//Right line keep for displaying on the right vertical hit rect
                            }
                        }
                        break;
                }
            }
        }
        /*  該函式用於解決 ObjBranchLine 物件的尺寸問題(Height) ，結合目的如下：
            (1) ObjBranchLine HIT_SINGLE_VERTICAL_LEFT: 位於 Branch Header 及 Branch Footer 內的垂直 ObjBranchLine;
            (2) ObjBranchLine HIT_SINGLE_VERTICAL_RIGHT: 位於 Branch Tail 內的垂直 ObjBranchLine;
            (3) ObjBranchLine HIT_LINE_VERTICAL_LEFT: 位於 Branch Body 的左方, 貫穿該Branch所有元件及線條的垂直 ObjBranchLine;
            (4) ObjBranchLine HIT_LINE_VERTICAL_RIGHT: 位於 Branch Body 的右方, 貫穿該Branch所有元件及線條的垂直 ObjBranchLine;
        */

        // 
        // Note: since this function is only used to update those
        // HIT_SINGLE_VERTICAL_LEFT which may be overlapped in
        // different block type, so we have to re-calculate it.
        //
        private double GetRightVerticalLineHeight(BlockBranchData block)
        {
            // Height between the recursive start and end lookups. For normal blocks both lookups
            // give block.Y, so the result is the distance between the chosen blocks' tops.
            double startY = GetRightVerticalLineStartY(block);
            double endY = GetRightVerticalLineEndY(block);
            return (endY - startY);
        }
        /// <summary>
        /// Left-side counterpart. A branch whose first row starts with a block at Y 10 and whose
        /// last row starts with a block at Y 60 gives 50.
        /// </summary>
        private double GetLeftVerticalLineHeight(BlockBase block)
        {
            double startY = GetLeftVerticalLineStartY(block);
            double endY = GetLeftVerticalLineEndY(block);
            return endY-startY;
        }

        /// <summary>
        /// Descends to the first row of a branch and to the last element of a continuous row; a
        /// normal block yields its Y, and an empty part list yields 0.
        /// </summary>
        private double GetRightVerticalLineStartY(BlockBase block)
        {
            if (block.BlockParts.Count > 0)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        return GetRightVerticalLineStartY(block.BlockParts[0] as BlockBase);
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        return GetRightVerticalLineStartY(block.BlockParts[block.BlockParts.Count - 1] as BlockBase);
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        return block.Y;
                }
            }
            return 0;
        }
        /// <summary>
        /// Descends to the last row of a branch and to the last element of a continuous row.
        /// </summary>
        private double GetRightVerticalLineEndY(BlockBase block)
        {
            if (block.BlockParts.Count > 0)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        return GetRightVerticalLineEndY(block.BlockParts[block.BlockParts.Count - 1] as BlockBase);
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        return GetRightVerticalLineEndY(block.BlockParts[block.BlockParts.Count - 1] as BlockBase);
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        return block.Y;
                }
            }
            return 0;
        }
        /// <summary>
        /// Descends to the first row of a branch and to the first element of a continuous row.
        /// </summary>
        private double GetLeftVerticalLineStartY(BlockBase block)
        {
            if (block.BlockParts.Count > 0)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        return GetLeftVerticalLineStartY(block.BlockParts[0] as BlockBase);
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        return GetLeftVerticalLineStartY(block.BlockParts[0] as BlockBase);
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        return block.Y;
                }
            }
            return 0;
        }
        /// <summary>
        /// Descends to the last row of a branch but to the first element of a continuous row.
        /// </summary>
        private double GetLeftVerticalLineEndY(BlockBase block)
        {
            if (block.BlockParts.Count > 0)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        return GetLeftVerticalLineEndY(block.BlockParts[block.BlockParts.Count - 1] as BlockBase);
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        return GetLeftVerticalLineEndY(block.BlockParts[0] as BlockBase);
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        return block.Y;
                }
            }
            return 0;
        }

        /// <summary>
        /// Update some information
        /// </summary>
        /// <param name="block"></param>
        /// <param name="boundaryRightY"></param>
        private void ReCalculateBlockCanvasDataY(BlockBranchData block, double boundaryRightY = 0)
        {
            // Stretches the right vertical line and its hit rectangle so their bottom reaches
            // boundaryRightY; 0 leaves them unchanged. A line at Y 40 with a boundary of 95 gets a
            // height of 55.
            foreach (ObjectBase branchObj in block.BranchParts)
            {
                OBJECT_TYPE objType = ((IObject)branchObj).ObjectType;
                switch (objType)
                {
                    case OBJECT_TYPE.OBJECT_HIT_RECT:
                        {
                            ObjHitRect tobj = branchObj as ObjHitRect;
                            if (tobj.HitType == HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT)
                            {
                                if (boundaryRightY != 0)
                                {
                                    ObjectBase ob = branchObj;
                                    ob.Height = boundaryRightY - ob.Y;//from branch outline rect to right vertical line
                                    ob.InvalidateVisual();
                                }
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJ_BRANCH_LINE:
                        {
                            ObjBranchLine tobj = branchObj as ObjBranchLine;
                            if (tobj.HitType == HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT)
                            {
                                if (boundaryRightY != 0)
                                {
                                    ObjectBase ob = branchObj;
                                    ob.Height = boundaryRightY - ob.Y;//from branch outline rect to right vertical line
                                    ob.InvalidateVisual();
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Update some information transparently
        /// </summary>
        /// <param name="block"></param>
        /// <param name="boundaryX"></param>
        private void ReCalculateBlockCanvasData(BlockBranchData block, double boundaryX)
        {
            // Only the closing suffix line is touched. A closed branch whose right edge falls
            // short of boundaryX has the line widened to reach it; otherwise the line collapses to
            // zero width and is hidden along with its folding-out marker.
            foreach (ObjectBase branchObj in block.BranchParts)
            {
                IObject obj = branchObj;
                switch (obj.ObjectType)
                {
                    case OBJECT_TYPE.OBJ_BRANCH_LINE:
                        {
                            ObjBranchLine tobj = (branchObj as ObjBranchLine);
                            if (tobj.HitType == HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX)
                            {
                                tobj.X = block.BranchArea.X + block.BranchArea.Width;
                                tobj.Y = block.BranchArea.Y;

                                if (block.IsExistCloseBranch && ((block.X + block.Width) < boundaryX))//Fixed : 按鈕形狀接到block右側
                                {
                                    tobj.Width = boundaryX - tobj.X;
                                }
                                else
                                {
                                    tobj.Width = 0;
                                    tobj.Visibility = Visibility.Hidden;
                                    IFoldingProperty folding = (branchObj as IFoldingProperty);
                                    if ((obj as ObjectBase).HitType != HIT_TYPE.HIT_SINGLE_OUTLINE_LEFT)
                                        folding.FoldingOutVisibility = Visibility.Hidden;
                                }

                                tobj.InvalidateVisual();
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Update some information transparently
        /// </summary>
        /// <param name="block"></param>
        /// <param name="boundaryX"></param>
        private void ReCalculateBlockCanvasData(BlockContinuousData block, double boundaryX, bool isExtendXLine = true)
        {
            BlockBase blk = null;
            // Every element except the last extends only to its own right edge; the last one
            // extends to boundaryX, so only the row's tail reaches the enclosing branch's right
            // side. Elements ending at 100, 160 and 200 with boundaryX 300 get ends 100, 160 and
            // 300.
            for (int x = block.BlockParts.Count, i = 0; i < x; i++)
            {
                blk = block.BlockParts[i] as BlockBase;
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        double right = (i < (x - 1)) ? (blk.X + blk.Width) : boundaryX;
                        ReCalculateBlockCanvasData(blk as BlockCanvasData, right, isExtendXLine);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        double leftEnd = (i < (x - 1)) ? (blk.X + blk.Width) : boundaryX;
                        ReCalculateBlockCanvasData(blk as BlockBranchData, leftEnd);
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Update some information transparently
        /// </summary>
        /// <param name="block"></param>
        /// <param name="boundaryX"></param>
        private void ReCalculateBlockCanvasData(BlockCanvasData block, double boundaryX, bool isExtendXLine = true)
        {
            // Sets each wired shape's XExtendEnd and remembers its right-hand hit area so the line
            // hit rectangle after it can copy it. A hit rectangle that comes before any shape
            // finds only the empty rectangle.
            Rect leftHitRect = Rect.Empty;
            foreach (ObjectBase branchObj in block.BlockParts)
            {
                OBJECT_TYPE objType = ((IObject)branchObj).ObjectType;
                switch (objType)
                {
                    case OBJECT_TYPE.OBJ_CONTACT:
                    case OBJECT_TYPE.OBJ_TRIGGER:
                    case OBJECT_TYPE.OBJ_FB_TRIGGER:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_EN_ENO_SF_INOUT:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_SB:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_STOLD:
                    case OBJECT_TYPE.OBJ_INLINE_BLOCK:
                        {
                            ObjectBase tobj = branchObj;
                            // XExtendEnd 0 means no extension; otherwise the shape's output wire
                            // is drawn out to boundaryX.
                            tobj.XExtendEnd = isExtendXLine ? boundaryX : 0;
                            tobj.InvalidateVisual();
                            if (objType == OBJECT_TYPE.OBJ_CONTACT)
                            {
                                leftHitRect = (tobj as ObjContact).RightHitRect;
                            }
                            else if (objType == OBJECT_TYPE.OBJ_TRIGGER)
                            {
                                leftHitRect = (tobj as ObjTrigger).RightHitRect;
                            }
                            else if (objType == OBJECT_TYPE.OBJ_FB_TRIGGER)
                            {
                                leftHitRect = (tobj as ObjFbTrigger).RightHitRect;
                            }
                            else if (objType == OBJECT_TYPE.OBJ_BLOCK_INOUT_SB
                                 || objType == OBJECT_TYPE.OBJ_BLOCK_INOUT_EN_ENO_SF_INOUT
                                 || objType == OBJECT_TYPE.OBJ_BLOCK_INOUT_STOLD)
                            {
                                leftHitRect = (tobj as ObjBlock).RightHitRect;
                            }
                            else if (objType == OBJECT_TYPE.OBJ_INLINE_BLOCK)
                            {
                                leftHitRect = (tobj as ObjInlineBlock).RightHitRect;
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJECT_HIT_RECT:
                        ObjHitRect tobj1 = branchObj as ObjHitRect;
                        switch (tobj1.HitType)
                        {
                            case HIT_TYPE.HIT_LINE:
                            case HIT_TYPE.HIT_LINE_OUTLINE: //右邊的OK END(drop line hit area)
                            case HIT_TYPE.HIT_LINE_CLOSE_HORIZONTAL:
                            case HIT_TYPE.HIT_LINE_CLOSE_VERTICAL_LEFT:
                            case HIT_TYPE.HIT_LINE_CLOSE_VERTICAL_RIGHT:
                            case HIT_TYPE.HIT_LINE_OUTLINE_SUFFIX:
                            case HIT_TYPE.HIT_LINE_ACTION:
                                // This tests the block's own XExtendEnd, not the shape's. When it
                                // is 0, the hit area keeps the shape's right-hit width; otherwise
                                // it reaches to half a hit-line width before boundaryX. Boundary
                                // 300, hit X 180 and hit-line width 8 give width 116.
                                if (block.XExtendEnd == 0)//如果不是branch的最後一個區塊那就需要擴充到最後
                                    tobj1.Width = leftHitRect.Width;
                                else
                                    tobj1.Width = boundaryX - leftHitRect.X - BlockSize.BRANCH_HITLINE_WIDTH / 2;

                                tobj1.Height = leftHitRect.Height;
                                tobj1.X = leftHitRect.X;
                                tobj1.Y = leftHitRect.Y;
                                tobj1.InvalidateVisual();
                                break;
                            default:
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Primary Comment Area 重規格為固定大小, upper most target
        /// (1) 依據objShapeY正負來調整座標y
        /// (2) 依據IsShowRegisterComment及IsShowVarComment調整每個block編輯單元的Primary Comment位置, 高度為PrimaryCmtHeight
        /// </summary>
        /// <param name="objShapeY"></param>
        /// <param name="objCommentRect"></param>
        /// <param name="graphModel"></param>
        /// <returns></returns>
        private Rect UpdatePrimaryCommentArea(double objShapeY, Rect objCommentRect, GraphicProgCanvasData graphModel)
        {
            // A base line of zero means no contact, coil or trigger has set it yet in this block,
            // so the rectangle is kept. Otherwise it is pushed down by one text padding, or two
            // when register or variable comments are shown.
            Rect objCmtRect = new Rect(objCommentRect.X, objCommentRect.Y, objCommentRect.Width, objCommentRect.Height);
            if (Math.Abs(objShapeY) < 0.0001)//omit objShapeY that value is ZERO
            {
                objCmtRect.Y = objCommentRect.Y;
            }
            else
            {
                if (graphModel.IsShowRegisterComment || graphModel.IsShowVarComment)
                {
                    objCmtRect.Y = objCommentRect.Y + BlockSize.TEXT_PADDING_SPACE + BlockSize.TEXT_PADDING_SPACE;
                }
                else
                {
                    objCmtRect.Y = objCommentRect.Y + BlockSize.TEXT_PADDING_SPACE;
                }
            }

            // The height is always the network-wide PrimaryCmtHeight, so all primary comment boxes
            // in one network share the same height.
            objCmtRect.Height = PrimaryCmtHeight;

            return objCmtRect;
        }

        /// <summary>
        /// UI Edit Area & Graphical Object Area for Each Block(Length of Width and Height, Starting Horizontal/Vertical Point)
        /// </summary>
        /// <param name="block">Block Structure</param>
        /// <param name="IsFBPou">tag</param>
        /// <param name="basePt">Base point</param>
        /// <param name="graphModel">Graphic Model</param>
        /// <param name="mode">Type of Symbol Mode for Display</param>
        /// <param name="updPt"></param>
        private void CalculateGerenalBlockCanvasData(int networkIndex, BlockCanvasData block,
                                                     ref Point nwBoundaryPt, Point basePt,
                                                     GraphicProgCanvasData graphModel,
                                                     SYMBOL_MODE mode, ref Point updPt, bool isEnableNetwork, bool IsFBPou = false, bool isShowNetwork = true, int inlineBlockIndex = 0)
        {
            // Hit rectangles and arrows of the block's shape part. They are captured when the
            // shape is placed and copied onto the hit objects that follow; objects that come
            // before the shape find Rect.Empty.
            Rect leftHitLine = Rect.Empty;
            Rect rightHitLine = Rect.Empty;
            Rect leftHitRect = Rect.Empty;
            Rect rightHitRect = Rect.Empty;
            Rect leftHitArrow = Rect.Empty;
            Rect rightHitArrow = Rect.Empty;
            Rect upHitArrow = Rect.Empty;
            Rect downHitArrow = Rect.Empty;
            Rect topRightHitArrow = Rect.Empty;
            Rect bottomRightHitArrow = Rect.Empty;

            // Register usage and visible-device records are rebuilt from scratch every time the
            // block is laid out.
            block.ClearAllRegisterUsageInRecord();
            block.ClearAllVisibleDeviceObjectsInRecord();

            int i = 0;
            ObjBlock objBlock = null;
            ObjInlineBlock objIL = null;

            // Shape and editor width come from the current symbol width; bodyWidth is the target
            // width for function block bodies.
            double inoutEdtWidth = SymbolWidth,
                    bodyWidth = BlockWidth;

            // Input and output pin editors are counted separately. currentInoutIdx holds the row
            // of the most recent pin editor and is used by the operands and address infos that
            // follow it.
            int comboboxInCount = 0, comboboxOutCount = 0, currentInoutIdx = 0;

            // Fixed 4-pixel nudge applied to pin comments and to address info in the mixed mode.
            int cmtCompactOffsetY = 4;
            // Only the symbol-and-device-comment mode reserves a register row above the shapes.
            double registerYOffset = (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT) ? blockSizeDef.REGISTER_SIZE.Height : 0;
            
            // A null model reads as no comments shown.
            bool isShowRegisterCmt = graphModel?.IsShowRegisterComment ?? false;
            bool isShowVarComment = graphModel?.IsShowVarComment ?? false;
            // Showing any comment, or using the mixed mode, switches shape metrics to the _BEST
            // size set.
            bool isMixMode = (isShowVarComment ||
                              isShowRegisterCmt ||
                              mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT);

            // new
            Rect objRegisterRect = Rect.Empty, objShapeRect = Rect.Empty, objCommentRect = Rect.Empty, objCmtRect = Rect.Empty;
            double baseLineShapeY = 0.0;
            string publishSymbol = string.Empty;

            // old
            ObjOnlineObjBase onlineObj = null;
            ObjectBase setObj = null;
            List<BlockPinAddressInfo> localBlockPinAddrInfos = new List<BlockPinAddressInfo>();
            long targetCompilerRefGuid = 0;
            // Online state is asked once per block; with no handler attached the block is treated
            // as offline.
            bool IsOnline = OnIsOnlineEvent != null ? OnIsOnlineEvent() : false;
            bool isReadOnlyObj = false;
            TRIGGER_TYPE fbTriggerType = TRIGGER_TYPE.TT_NOT;

            //Note: Performance update by 20221103
            double singleShapeUpdhalfHeight = ((isMixMode) ? preCalc.GetOffset(blockSizeDef.CONTACT_SIZE_BEST.Height, BlockSize.CONTACT_SHAPE_HEIGHT_RATIO_BEST) :
                                               preCalc.GetOffset(blockSizeDef.CONTACT_SIZE.Height, BlockSize.CONTACT_SHAPE_HEIGHT_RATIO));

            // Offsets and heights for each shape type come from the pre-calculator for the chosen
            // size set and height ratio, so they are computed once per block rather than once per
            // part.
            double singleShapeHeight = ((isMixMode) ? preCalc.GetHeight(blockSizeDef.CONTACT_SIZE_BEST.Height, BlockSize.CONTACT_SHAPE_HEIGHT_RATIO_BEST) :
                                        preCalc.GetHeight(blockSizeDef.CONTACT_SIZE.Height, BlockSize.CONTACT_SHAPE_HEIGHT_RATIO));

            double coilShapeUpdhalfHeight = ((isMixMode) ? preCalc.GetOffset(blockSizeDef.COIL_SIZE_BEST.Height, BlockSize.COIL_SHAPE_HEIGHT_RATIO_BEST) :
                                            preCalc.GetOffset(blockSizeDef.COIL_SIZE.Height, BlockSize.COIL_SHAPE_HEIGHT_RATIO));

            double coilShapeHeight = ((isMixMode) ? preCalc.GetHeight(blockSizeDef.COIL_SIZE_BEST.Height, BlockSize.COIL_SHAPE_HEIGHT_RATIO_BEST) :
                                        preCalc.GetHeight(blockSizeDef.COIL_SIZE.Height, BlockSize.COIL_SHAPE_HEIGHT_RATIO));

            double jumpShapeUpdhalfHeight = ((isMixMode) ? preCalc.GetOffset(blockSizeDef.JUMP_SIZE_BEST.Height, BlockSize.JUMP_SHAPE_HEIGHT_RATIO_BEST) :
                                            preCalc.GetOffset(blockSizeDef.JUMP_SIZE.Height, BlockSize.JUMP_SHAPE_HEIGHT_RATIO));

            double jumpShapeHeight = ((isMixMode) ? preCalc.GetHeight(blockSizeDef.JUMP_SIZE_BEST.Height, BlockSize.JUMP_SHAPE_HEIGHT_RATIO_BEST) :
                                        preCalc.GetHeight(blockSizeDef.JUMP_SIZE.Height, BlockSize.JUMP_SHAPE_HEIGHT_RATIO));

            double triggerShapeUpdhalfHeight = ((isMixMode) ? preCalc.GetOffset(blockSizeDef.TRIGGER_SIZE_BEST.Height, BlockSize.TRIGGER_SHAPE_HEIGHT_RATIO_BEST) :
                                               preCalc.GetOffset(blockSizeDef.TRIGGER_SIZE.Height, BlockSize.TRIGGER_SHAPE_HEIGHT_RATIO));

            double triggerShapeHeight = ((isMixMode) ? preCalc.GetHeight(blockSizeDef.TRIGGER_SIZE_BEST.Height, BlockSize.TRIGGER_SHAPE_HEIGHT_RATIO_BEST) :
                                        preCalc.GetHeight(blockSizeDef.TRIGGER_SIZE.Height, BlockSize.TRIGGER_SHAPE_HEIGHT_RATIO));

            // Base-line offset for function and inline blocks, derived from the coil height as
            // height × (1 − ratio/2). A height of 40 with a ratio of 0.5 gives 30.
            double baseLineShapeUpdhalfHeight = ((isMixMode) ? blockSizeDef.COIL_SIZE_BEST.Height * (1.0 - BlockSize.BASE_SHAPE_HEIGHT_RATIO_BEST + (BlockSize.BASE_SHAPE_HEIGHT_RATIO_BEST / 2.0)) :
                                                blockSizeDef.COIL_SIZE.Height * (1.0 - BlockSize.BASE_SHAPE_HEIGHT_RATIO + (BlockSize.BASE_SHAPE_HEIGHT_RATIO / 2.0)));

            // Parts are handled in list order and later parts rely on state left by earlier ones
            // (objBlock, objIL, baseLineShapeY, comment, register and hit rectangles, setObj). A
            // shape must therefore come before its editors, comments and hit objects.
            foreach (ObjectBase branchObj in block.BlockParts)
            {
                OBJECT_TYPE objType = ((IObject)branchObj).ObjectType;
                switch (objType)
                {
                    case OBJECT_TYPE.OBJ_COMMENT:
                        {
                            ObjectTextBase edt = (branchObj as ObjectTextBase);
                            IPinGuid pin = (branchObj as IPinGuid);
                            // Comments, address infos and operands of a pin that the function
                            // block hides as its first input or output are hidden, and continue
                            // also skips the network-extent update for that part.
                            if (objBlock != null && objBlock.IsHideFirstInPin(pin.ReferencePinName))
                            {
                                edt.Visibility = Visibility.Hidden;
                                continue;
                            }
                            if (objBlock != null && objBlock.IsHideFirstOutPin(pin.ReferencePinName))
                            {
                                edt.Visibility = Visibility.Hidden;
                                continue;
                            }

                            // The comment takes the rectangle prepared by the most recent editor,
                            // either a shape editor or a pin editor.
                            edt.X = objCmtRect.X;
                            edt.Y = objCmtRect.Y;
                            edt.Width = objCmtRect.Width;
                            edt.Height = objCmtRect.Height;

                            // Address comments in the mixed mode may then be given a new height
                            // and lifted above the register row.
                            UpdateSecondaryCmtHeightAndY(mode, objBlock, cmtCompactOffsetY, isShowRegisterCmt, objRegisterRect, edt);
                            if (isShowNetwork)
                                edt.Visibility = Visibility.Visible;
                            else
                                edt.Visibility = Visibility.Hidden;
                            edt.InvalidateVisual();
                        }
                        break;
                    case OBJECT_TYPE.OBJ_ADDRESS_INFO:
                        {
                            ObjAddressInfo edt = (branchObj as ObjAddressInfo);
                            IPinGuid pin = (branchObj as IPinGuid);
                            if (objBlock != null && objBlock.IsHideFirstInPin(pin.ReferencePinName))
                            {
                                edt.Visibility = Visibility.Hidden;
                                continue;
                            }
                            if (objBlock != null && objBlock.IsHideFirstOutPin(pin.ReferencePinName))
                            {
                                edt.Visibility = Visibility.Hidden;
                                continue;
                            }

                            // Starts from the register rectangle left by the preceding editor.
                            edt.Width = objRegisterRect.Width;
                            edt.Height = objRegisterRect.Height;
                            edt.X = objRegisterRect.X;
                            edt.Y = objRegisterRect.Y;

                            if (objBlock != null)
                            {
                                // For function-block pins, Y is computed from the block's variable
                                // column, the current pin row and one extra row when register
                                // comments are shown.
                                int shiftCountForEachYObj = isShowRegisterCmt ? 1 : 0;
                                edt.Y = CalculateEditorYoffset(objBlock.VarY, objBlock.InoutEditSize.Height, currentInoutIdx, shiftCountForEachYObj, isShowRegisterCmt, mode, isShowVarComment);

                                //Note: when sync symbol & address information, Address Information Y needs to back cmtCompactOffsetY value like Number visibility.
                                if (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
                                {
                                    // In the mixed mode the address info is moved down by the same
                                    // 4-pixel nudge as the pin comments.
                                    edt.Y += cmtCompactOffsetY;
                                }

                                //Note: make arrow follow address editor (20240405 bug#HMI-799 [WL][Graphical Programming]At editor X mode, the arrow bubble UI is different with other element.) 
                                objRegisterRect.Y = edt.Y;
                            }

                            // Hidden in text-only mode; shown in the device-comment modes when the
                            // network is shown. In any other mode the visibility is left
                            // unchanged.
                            if (mode == SYMBOL_MODE.TEXT_ONLY)
                            {
                                edt.Visibility = Visibility.Hidden;
                            }
                            else if (mode == SYMBOL_MODE.DEVICE_COMMENT || mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
                            {
                                if (isShowNetwork)
                                    edt.Visibility = Visibility.Visible;

                                //Note: To sync symbol & address comment, 當BlockType為FB Trigger且為TT_NOT時不顯示Address Editor
                                if (block.ObjectType == OBJECT_TYPE.OBJ_FB_TRIGGER)
                                {
                                    // A block whose first part is an FB trigger of type TT_NOT
                                    // hides its address editor.
                                    ObjFbTrigger fbTrigger = block.BlockParts.First() as ObjFbTrigger;
                                    if (fbTrigger != null && fbTrigger.TriggerType == TRIGGER_TYPE.TT_NOT)
                                    {
                                        edt.Visibility = Visibility.Hidden;
                                    }
                                }
                            }

                            // When the address is still empty and no read-only coil was seen, the
                            // info object is synced using the symbol published by the preceding
                            // editor.
                            if (!isReadOnlyObj && edt.Address == string.Empty)
                            {
                                edt.OnSyncSymbolAndAddressHandler(ref publishSymbol);
                            }
                            edt.InvalidateVisual();
                        }
                        break;
                        
                    case OBJECT_TYPE.OBJ_CONTACT_EDITOR:
                        {
                            ObjectTextBase edt = (branchObj as ObjectTextBase);
                            // The editor sits just above the shape's base line: shape Y − text
                            // height + padding. Shape Y 60, text height 16 and padding 2 give 46.
                            edt.X = basePt.X;
                            edt.Y = baseLineShapeY - textHeight + BlockSize.TEXT_PADDING_SPACE;
                            edt.Width = inoutEdtWidth;
                            edt.Height = textHeight;
                            // The primary comment area is the editor rectangle lifted by
                            // PrimaryCmtHeight, then nudged down by UpdatePrimaryCommentArea.
                            objCommentRect = GetPrimaryCommentArea(edt);

                            //Note: [HMI-812] Maintain Y-Offset of the Block Content(ex: Comment, Contact, Coil .. and so on)
                            objCmtRect = UpdatePrimaryCommentArea(baseLineShapeY, objCommentRect, graphModel);

                            // The register rectangle matches the editor in text-only and
                            // device-comment modes; in the mixed mode it is lifted by the primary
                            // comment height plus the register row.
                            if (mode == SYMBOL_MODE.TEXT_ONLY)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y, edt.Width, edt.Height);
                                if (isShowNetwork)
                                    edt.Visibility = Visibility.Visible;
                            }
                            else if (mode == SYMBOL_MODE.DEVICE_COMMENT)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y, edt.Width, edt.Height);
                                edt.Visibility = Visibility.Hidden;
                            }
                            else if (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y - GetAddressInfoYOffsetForMixMode(registerYOffset), edt.Width, edt.Height);
                                if (isShowNetwork)
                                    edt.Visibility = Visibility.Visible;
                            }
                            
                            // publishSymbol carries this editor's text to the online object and to
                            // any later address info.
                            publishSymbol = edt.Text;
                            if (onlineObj != null)
                            {
                                onlineObj.OnSyncSymbolAndAddressHandler(ref publishSymbol);
                                block.AppendVisibleDeviceInRecord(onlineObj.Address, onlineObj);
                            }

                            IObject usageObj = branchObj;
                            // Every contact editor records its register usage under the localized
                            // contact label together with the online object's address.
                            block.AppendRegisterUsageInRecord(usageObj, networkIndex, usageObj.ID, UIFrameworkManager.LanguageManager.GetString("PRG_Contact"), onlineObj.Address);
                            edt.InvalidateVisual();
                        }
                        break;
                    case OBJECT_TYPE.OBJ_CONTACT:
                        {
                            ObjContact objContact = (branchObj as ObjContact);
                            // Shape Y = base Y + shape offset + space reserved above for comments
                            // and the register row. XExtendEnd is reset so that wire extension is
                            // decided again by the branch pass.
                            objContact.X = basePt.X;
                            objContact.XExtendEnd = 0;
                            objContact.Y = basePt.Y + singleShapeUpdhalfHeight + GetObjYOffset(registerYOffset);
                            // baseLineShapeY is the line the following editors and comment areas
                            // are placed against.
                            baseLineShapeY = objContact.Y;
                            objContact.Width = inoutEdtWidth;
                            objContact.Height = singleShapeHeight;

                            // The block rectangle uses the nominal CONTACT_SIZE height plus the
                            // reserved comment space, even when the shape itself uses the _BEST
                            // metrics.
                            RecordBlockBoundary(block, new Point(basePt.X, basePt.Y), new Size(inoutEdtWidth, blockSizeDef.CONTACT_SIZE.Height + GetObjYOffset(registerYOffset)));
                            // Remembered so the editor that follows can sync its symbol and record
                            // the device.
                            onlineObj = (branchObj as ObjOnlineObjBase);
                            objContact.InvalidateVisual();

                            Rect objShape = objContact.ObjRect;
                            objShapeRect = objContact.ContactTypeEditArea;

                            // Hit rectangles and arrows are captured here for the hit objects
                            // later in the list.
                            leftHitLine = objContact.LeftHitRect;
                            rightHitLine = objContact.RightHitRect;
                            leftHitArrow = objContact.LeftHitArrow;
                            rightHitArrow = objContact.RightHitArrow;
                            upHitArrow = objContact.UpHitArrow;
                            downHitArrow = objContact.DownHitArrow;
                            topRightHitArrow = objContact.TopRightHitArrow;
                            bottomRightHitArrow = objContact.BottomRightHitArrow;
                            // The shape's wire points become the block's entry and exit.
                            RecordConnectionBoundary(block, objContact.ConnectStart, objContact.ConnectEnd);
                        }
                        break;
                    case OBJECT_TYPE.OBJECT_HIT_RECT:
                        {
                            ObjHitRect tobj = branchObj as ObjHitRect;
                            switch (tobj.HitType)
                            {
                                case HIT_TYPE.HIT_SINGLE:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE: //右邊的OK END //2020-12-21 讓右邊不可以擴充,會影響到DragOver
                                case HIT_TYPE.HIT_SINGLE_CLOSE_HORIZONTAL:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_LEFT:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_RIGHT:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_SUFFIX:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_LEFT:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_RIGHT:
                                case HIT_TYPE.HIT_SINGLE_ACTION:
                                    {
                                        // Left-side hit areas copy the shape's left hit rectangle,
                                        // moved right by 1 and narrowed by a full hit-line width.
                                        // A width of 30 with a hit-line width of 8 gives 22.
                                        tobj.Width = leftHitLine.Width - BlockSize.BRANCH_HITLINE_WIDTH;
                                        tobj.Height = leftHitLine.Height;
                                        tobj.X = leftHitLine.X + 1;
                                        tobj.Y = leftHitLine.Y;
                                        tobj.InvalidateVisual();
                                    }
                                    break;
                                case HIT_TYPE.HIT_LINE:
                                case HIT_TYPE.HIT_LINE_OUTLINE: //右邊的OK END(drop line hit area)
                                case HIT_TYPE.HIT_LINE_CLOSE_HORIZONTAL:
                                case HIT_TYPE.HIT_LINE_CLOSE_VERTICAL_LEFT:
                                case HIT_TYPE.HIT_LINE_CLOSE_VERTICAL_RIGHT:
                                case HIT_TYPE.HIT_LINE_OUTLINE_SUFFIX:
                                case HIT_TYPE.HIT_LINE_ACTION:
                                    {
                                        // Right-side hit areas copy the shape's right hit
                                        // rectangle, narrowed by half a hit-line width.
                                        tobj.Width = rightHitLine.Width - BlockSize.BRANCH_HITLINE_WIDTH / 2;
                                        tobj.Height = rightHitLine.Height;
                                        tobj.X = rightHitLine.X;
                                        tobj.Y = rightHitLine.Y;
                                        tobj.InvalidateVisual();
                                    }
                                    break;
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJ_HIT_DIRECTION:
                        {
                            ObjHitDirection tobj = branchObj as ObjHitDirection;
                            // Each arrow hit object copies the matching arrow rectangle captured
                            // from the shape; its HitType decides among left, right, up, down,
                            // top-right and bottom-right.
                            switch (tobj.HitType)
                            {
                                case HIT_TYPE.HIT_SINGLE:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_HORIZONTAL:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_LEFT:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_RIGHT:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_SUFFIX:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_LEFT:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_RIGHT:
                                case HIT_TYPE.HIT_SINGLE_ACTION:
                                    tobj.Width = leftHitArrow.Width;
                                    tobj.Height = leftHitArrow.Height;
                                    tobj.X = leftHitArrow.X;
                                    tobj.Y = leftHitArrow.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_LINE: //計算LayoutCalculator::UpdateBlockYOffset(這個數值要被帶到這裡來使用)
                                case HIT_TYPE.HIT_LINE_OUTLINE:
                                case HIT_TYPE.HIT_LINE_CLOSE_HORIZONTAL:
                                case HIT_TYPE.HIT_LINE_CLOSE_VERTICAL_LEFT:
                                case HIT_TYPE.HIT_LINE_CLOSE_VERTICAL_RIGHT:
                                case HIT_TYPE.HIT_LINE_OUTLINE_SUFFIX:
                                case HIT_TYPE.HIT_LINE_ACTION:
                                    tobj.Width = rightHitArrow.Width;
                                    tobj.Height = rightHitArrow.Height;
                                    tobj.X = rightHitArrow.X;
                                    tobj.Y = rightHitArrow.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_SINGLE_UP:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_UP:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_HORIZONTAL_UP:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_LEFT_UP:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_RIGHT_UP:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_SUFFIX_UP:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_LEFT_UP:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_RIGHT_UP:
                                case HIT_TYPE.HIT_SINGLE_ACTION_UP:
                                    tobj.Width = upHitArrow.Width;
                                    tobj.Height = upHitArrow.Height;
                                    tobj.X = upHitArrow.X;
                                    tobj.Y = upHitArrow.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_SINGLE_DOWN:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_DOWN:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_HORIZONTAL_DOWN:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_LEFT_DOWN:
                                case HIT_TYPE.HIT_SINGLE_CLOSE_VERTICAL_RIGHT_DOWN:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_SUFFIX_DOWN:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_LEFT_DOWN:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_VERTICAL_RIGHT_DOWN:
                                case HIT_TYPE.HIT_SINGLE_ACTION_DOWN:
                                    tobj.Width = downHitArrow.Width;
                                    tobj.Height = downHitArrow.Height;
                                    tobj.X = downHitArrow.X;
                                    tobj.Y = downHitArrow.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_SINGLE_RIGHT_TOP:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT_TOP:
                                    tobj.Width = topRightHitArrow.Width;
                                    tobj.Height = topRightHitArrow.Height;
                                    tobj.X = topRightHitArrow.X;
                                    tobj.Y = topRightHitArrow.Y;
                                    tobj.InvalidateVisual();
                                    break;
                                case HIT_TYPE.HIT_SINGLE_RIGHT_DOWN:
                                case HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT_DOWN:
                                    tobj.Width = bottomRightHitArrow.Width;
                                    tobj.Height = bottomRightHitArrow.Height;
                                    tobj.X = bottomRightHitArrow.X;
                                    tobj.Y = bottomRightHitArrow.Y;
                                    tobj.InvalidateVisual();
                                    break;
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJ_COIL_EDITOR:
                        {
                            ObjectTextBase edt = (branchObj as ObjectTextBase);
                            // Placed against the coil base line exactly like the contact editor.
                            edt.X = basePt.X;
                            edt.Y = baseLineShapeY - textHeight + BlockSize.TEXT_PADDING_SPACE;
                            edt.Width = inoutEdtWidth;
                            edt.Height = textHeight;

                            objCommentRect = GetPrimaryCommentArea(edt);

                            //Note: [HMI-812] Maintain Y-Offset of the Block Content(ex: Comment, Contact, Coil .. and so on)
                            objCmtRect = UpdatePrimaryCommentArea(baseLineShapeY, objCommentRect, graphModel);

                            if (mode == SYMBOL_MODE.TEXT_ONLY)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y, edt.Width, edt.Height);
                                if (isShowNetwork)
                                    edt.Visibility = Visibility.Visible;
                            }
                            else if (mode == SYMBOL_MODE.DEVICE_COMMENT)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y, edt.Width, edt.Height);
                                edt.Visibility = Visibility.Hidden;
                            }
                            else if (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y - GetAddressInfoYOffsetForMixMode(registerYOffset), edt.Width, edt.Height);
                                if (isShowNetwork)
                                    edt.Visibility = Visibility.Visible;
                            }
                            
                            publishSymbol = edt.Text;
                            // Unlike the contact path, symbol sync and device recording are
                            // skipped for read-only coils.
                            if (!isReadOnlyObj && onlineObj != null)
                            {
                                onlineObj.OnSyncSymbolAndAddressHandler(ref publishSymbol);
                                block.AppendVisibleDeviceInRecord(onlineObj.Address, onlineObj);
                            }

                            IObject usageObj = branchObj;
                            block.AppendRegisterUsageInRecord(usageObj, networkIndex, usageObj.ID, UIFrameworkManager.LanguageManager.GetString("PRG_Coil"), onlineObj.Address);
                            edt.InvalidateVisual();
                        }
                        break;

                    case OBJECT_TYPE.OBJ_COIL:
                        {
                            ObjectBase objO = branchObj;
                            // Set from the coil and kept for the rest of this block's parts, where
                            // it also stops address-info sync.
                            isReadOnlyObj = (objO as ObjCoil).IsReadOnly;

                            objO.X = basePt.X;
                            objO.Y = basePt.Y + coilShapeUpdhalfHeight + GetObjYOffset(registerYOffset);
                            baseLineShapeY = objO.Y;
                            objO.Width = inoutEdtWidth;
                            objO.Height = coilShapeHeight;

                            RecordBlockBoundary(block, new Point(basePt.X, basePt.Y), new Size(inoutEdtWidth, blockSizeDef.COIL_SIZE.Height + GetObjYOffset(registerYOffset)));
                            onlineObj = (branchObj as ObjOnlineObjBase);
                            objO.InvalidateVisual();

                            // Records the coil's right edge in the local scratch point.
                            updPt.X = objO.X + objO.Width;
                            Rect objShape = (branchObj as ObjCoil).ObjRect;
                            objShapeRect = (branchObj as ObjCoil).CoilTypeEditArea;

                            leftHitLine = (branchObj as ObjCoil).LeftHitRect;
                            leftHitArrow = (branchObj as ObjCoil).LeftHitArrow;
                            upHitArrow = (branchObj as ObjCoil).UpHitArrow;
                            downHitArrow = (branchObj as ObjCoil).DownHitArrow;

                            RecordConnectionBoundary(block, objO.ConnectStart, objO.ConnectEnd);
                        }
                        break;

                    case OBJECT_TYPE.OBJ_JUMP_EDITOR:
                        {
                            ObjectTextBase edt = (branchObj as ObjectTextBase);
                            // The jump label sits to the right of the jump shape, after a base
                            // space, at the same vertical offset as the shape.
                            edt.X = basePt.X + BlockSize.BASE_SPACE + blockSizeDef.JUMP_SIZE.Width;
                            edt.Y = basePt.Y + jumpShapeUpdhalfHeight + GetObjYOffset(registerYOffset);

                            edt.Width = inoutEdtWidth;
                            edt.Height = textHeight;
                            edt.InvalidateVisual();
                        }
                        break;

                    case OBJECT_TYPE.OBJ_JUMP:
                        {
                            ObjectBase objO = branchObj;
                            objO.X = basePt.X;
                            objO.Y = basePt.Y + jumpShapeUpdhalfHeight + GetObjYOffset(registerYOffset);
                            // A jump uses the fixed JUMP_SIZE width rather than the symbol width.
                            objO.Width = blockSizeDef.JUMP_SIZE.Width;
                            objO.Height = jumpShapeHeight;

                            RecordBlockBoundary(block, new Point(basePt.X, basePt.Y), new Size(blockSizeDef.JUMP_SIZE.Width, blockSizeDef.JUMP_SIZE.Height + GetObjYOffset(registerYOffset)));
                            objO.InvalidateVisual();

                            updPt.X = objO.X + objO.Width;
                            Rect objShape = (branchObj as ObjJump).ObjRect;

                            leftHitLine = (branchObj as ObjJump).LeftHitRect;
                            leftHitArrow = (branchObj as ObjJump).LeftHitArrow;
                            upHitArrow = (branchObj as ObjJump).UpHitArrow;
                            downHitArrow = (branchObj as ObjJump).DownHitArrow;

                            RecordConnectionBoundary(block, objO.ConnectStart, objO.ConnectEnd);
                        }
                        break;

                    case OBJECT_TYPE.OBJ_FB_TRIGGER_EDITOR:
                        {
                            ObjectTextBase edt = (branchObj as ObjectTextBase);
                            edt.X = basePt.X;
                            edt.Y = baseLineShapeY - textHeight + BlockSize.TEXT_PADDING_SPACE;
                            edt.Width = inoutEdtWidth;
                            edt.Height = textHeight;

                            objCommentRect = GetPrimaryCommentArea(edt);
                            objCmtRect = UpdatePrimaryCommentArea(baseLineShapeY, objCommentRect, graphModel);

                            if (mode == SYMBOL_MODE.TEXT_ONLY)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y, edt.Width, edt.Height);
                                if (isShowNetwork)
                                    edt.Visibility = Visibility.Visible;
                            }
                            else if (mode == SYMBOL_MODE.DEVICE_COMMENT)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y, edt.Width, edt.Height);
                                edt.Visibility = Visibility.Hidden;
                            }
                            else if (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
                            {
                                objRegisterRect = new Rect(edt.X, edt.Y - GetAddressInfoYOffsetForMixMode(registerYOffset), edt.Width, edt.Height);
                                if (isShowNetwork)
                                    edt.Visibility = Visibility.Visible;
                            }

                            publishSymbol = edt.Text;
                            if (onlineObj != null)
                            {
                                onlineObj.OnSyncSymbolAndAddressHandler(ref publishSymbol);
                                block.AppendVisibleDeviceInRecord(onlineObj.Address, onlineObj);
                            }

                            IObject usageObj = branchObj;
                            block.AppendRegisterUsageInRecord(usageObj, networkIndex, usageObj.ID, UIFrameworkManager.LanguageManager.GetString("PRG_FBTrigger"), onlineObj.Address);
                            // Hidden when the FB trigger shape placed earlier in this block is of
                            // type TT_NOT.
                            if (fbTriggerType == TRIGGER_TYPE.TT_NOT)
                            {
                                edt.Visibility = Visibility.Hidden;
                            }
                            edt.InvalidateVisual();
                        }
                        break;

                    case OBJECT_TYPE.OBJ_FB_TRIGGER:
                        {
                            ObjectBase objO = branchObj;
                            objO.X = basePt.X;
                            objO.XExtendEnd = 0;
                            objO.Y = basePt.Y + triggerShapeUpdhalfHeight + GetObjYOffset(registerYOffset);
                            baseLineShapeY = objO.Y;
                            objO.Width = inoutEdtWidth;
                            objO.Height = triggerShapeHeight;

                            RecordBlockBoundary(block, new Point(basePt.X, basePt.Y), new Size(inoutEdtWidth, blockSizeDef.TRIGGER_SIZE.Height + GetObjYOffset(registerYOffset)));
                            onlineObj = (branchObj as ObjOnlineObjBase);
                            objO.InvalidateVisual();

                            updPt.X = objO.X + objO.Width;
                            Rect objShape = (branchObj as ObjFbTrigger).ObjRect;
                            objShapeRect = (branchObj as ObjFbTrigger).TriggerTypeEditArea;

                            leftHitLine = (branchObj as ObjFbTrigger).LeftHitRect;
                            rightHitLine = (branchObj as ObjFbTrigger).RightHitRect;
                            leftHitArrow = (branchObj as ObjFbTrigger).LeftHitArrow;
                            rightHitArrow = (branchObj as ObjFbTrigger).RightHitArrow;
                            upHitArrow = (branchObj as ObjFbTrigger).UpHitArrow;
                            downHitArrow = (branchObj as ObjFbTrigger).DownHitArrow;
                            topRightHitArrow = (branchObj as ObjFbTrigger).TopRightHitArrow;
                            bottomRightHitArrow = (branchObj as ObjFbTrigger).BottomRightHitArrow;

                            RecordConnectionBoundary(block, objO.ConnectStart, objO.ConnectEnd);

                            // The trigger type is captured for the editor that follows.
                            fbTriggerType = (branchObj as ObjFbTrigger).TriggerType;
                        }
                        break;

                    case OBJECT_TYPE.OBJ_TRIGGER:
                        {
                            ObjectBase objO = branchObj;
                            objO.X = basePt.X;
                            objO.XExtendEnd = 0;
                            objO.Y = basePt.Y + triggerShapeUpdhalfHeight + GetObjYOffset(registerYOffset);
                            baseLineShapeY = objO.Y;
                            objO.Width = inoutEdtWidth;
                            objO.Height = triggerShapeHeight;

                            RecordBlockBoundary(block, new Point(basePt.X, basePt.Y), new Size(inoutEdtWidth, blockSizeDef.TRIGGER_SIZE.Height + GetObjYOffset(registerYOffset)));
                            objO.InvalidateVisual();

                            updPt.X = objO.X + objO.Width;
                            Rect objShape = (branchObj as ObjTrigger).ObjRect;
                            objShapeRect = (branchObj as ObjTrigger).TriggerTypeEditArea;

                            leftHitLine = (branchObj as ObjTrigger).LeftHitRect;
                            rightHitLine = (branchObj as ObjTrigger).RightHitRect;
                            leftHitArrow = (branchObj as ObjTrigger).LeftHitArrow;
                            rightHitArrow = (branchObj as ObjTrigger).RightHitArrow;
                            upHitArrow = (branchObj as ObjTrigger).UpHitArrow;
                            downHitArrow = (branchObj as ObjTrigger).DownHitArrow;
                            topRightHitArrow = (branchObj as ObjTrigger).TopRightHitArrow;
                            bottomRightHitArrow = (branchObj as ObjTrigger).BottomRightHitArrow;

                            RecordConnectionBoundary(block, objO.ConnectStart, objO.ConnectEnd);
                        }
                        break;

                    case OBJECT_TYPE.OBJ_BLOCK:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_SB:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_EN_ENO_SF_INOUT:
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_STOLD:
                        {
                            // The block receives the current display settings so it can size its
                            // pin rows. It is aligned with contacts: Y = base Y + base-line offset
                            // − its own base-line offset + comment space. YOffset = base Y − block
                            // Y, so prev.Y + prev.YOffset gives back the row's base Y for the next
                            // block.
                            objBlock = (branchObj as ObjBlock);
                            objBlock.IsShowRegisterComment = isShowRegisterCmt;
                            objBlock.IsShowVarComment = isShowVarComment;
                            objBlock.SymbolMode = mode;
                            objBlock.X = basePt.X;
                            objBlock.XExtendEnd = 0;
                            objBlock.Y = basePt.Y + baseLineShapeUpdhalfHeight - objBlock.BaseLineYoffset + GetObjYOffset(registerYOffset);
                            objBlock.YOffset = basePt.Y - objBlock.Y;

                            // Online, every pin column is widened by ONLINE_INFO_WIDTH to make
                            // room for the value display. The width is recomputed only when the
                            // editor or body width differs from the target.
                            if (IsOnline)
                            {
                                //Note: [HMI-654]Symbol Mode Online Inout op value display is not complete.
                                //The Block Input border extends the size of value Editor of Input Operand  so that online symbol mode can display enough text size of Value Editor box.
                                double constSize = inoutEdtWidth + BlockSize.ONLINE_INFO_WIDTH;
                                if ((objBlock.InoutEditSize.Width != constSize) || (objBlock.BlockBodyArea.Width != bodyWidth))
                                {
                                    objBlock.InoutEditSize = new Size(constSize, objBlock.InoutEditSize.Height);
                                    objBlock.Width = objBlock.UpdateBlockWidth(constSize, bodyWidth);
                                }
                            }
                            else
                            {
                                if ((objBlock.InoutEditSize.Width != inoutEdtWidth) || (objBlock.BlockBodyArea.Width != bodyWidth))
                                {
                                    objBlock.InoutEditSize = new Size(inoutEdtWidth, objBlock.InoutEditSize.Height);
                                    objBlock.Width = objBlock.UpdateBlockWidth(inoutEdtWidth, bodyWidth);
                                }
                            }

                            // The block rectangle uses the body height the block computes from its
                            // pins.
                            double bodyHeight = objBlock.CalculateBodyHeight();
                            RecordBlockBoundary(block, new Point(objBlock.X, objBlock.Y), new Size(objBlock.Width, bodyHeight));
                            objBlock.InvalidateVisual();

                            updPt.X = objBlock.X + objBlock.Width;
                            Rect objShape = (branchObj as ObjBlock).ObjRect;
                            objShapeRect = (branchObj as ObjBlock).BlockBodyArea;

                            leftHitLine = (branchObj as ObjBlock).LeftHitRect;
                            rightHitLine = (branchObj as ObjBlock).RightHitRect;
                            leftHitArrow = (branchObj as ObjBlock).LeftHitArrow;
                            rightHitArrow = (branchObj as ObjBlock).RightHitArrow;
                            upHitArrow = (branchObj as ObjBlock).UpHitArrow;
                            downHitArrow = (branchObj as ObjBlock).DownHitArrow;

                            RecordConnectionBoundary(block, objBlock.ConnectStart, objBlock.ConnectEnd);
                        }
                        break;
                    case OBJECT_TYPE.OBJ_BLOCK_INOUT_VARIABLE:
                        {
                            ObjectTextBase edt = (branchObj as ObjectTextBase);
                            // The variable name fills the body of the function block, or of the
                            // inline block when there is no function block, minus the border
                            // space.
                            if (objBlock != null)
                            {
                                edt.Width = (branchObj as ObjectTextBase).Width = (objBlock.BlockBodyArea.Width - BlockSize.HORIZENTAL_BORDER_SPACE);
                                edt.Height = objBlock.InoutEditSize.Height;
                                edt.X = objBlock.NameX;
                                edt.Y = objBlock.NameY;
                            }
                            else if (objIL != null)
                            {
                                edt.Width = (branchObj as ObjectTextBase).Width = (objIL.BlockBodyArea.Width - BlockSize.HORIZENTAL_BORDER_SPACE);
                                edt.Height = objIL.InoutEditSize.Height;
                                edt.X = objIL.BlockBodyArea.X;
                                edt.Y = objIL.NameY;
                            }
                            edt.InvalidateVisual();
                        }
                        break;

                    case OBJECT_TYPE.OBJ_BLOCK_TITLE: //Function Name
                        {
                            // The block title sits one editor row above the body, 1 pixel higher.
                            ObjectTextBase edt = (branchObj as ObjectTextBase);
                            (branchObj as ObjectTextBase).Width = objBlock.BlockBodyArea.Width;
                            edt.Height = objBlock.InoutEditSize.Height;
                            edt.X = objBlock.BlockBodyArea.X;
                            edt.Y = objBlock.BlockBodyArea.Y - objBlock.InoutEditSize.Height - 1;
                            edt.InvalidateVisual();
                        }
                        break;

                    case OBJECT_TYPE.OBJ_OPERAND:
                        {
                            ObjectBase value = branchObj;
                            IPinGuid pin = (branchObj as IPinGuid);
                            if (objBlock != null && objBlock.IsHideFirstInPin(pin.ReferencePinName))
                            {
                                value.Visibility = Visibility.Hidden;
                                continue;
                            }
                            if (objBlock != null && objBlock.IsHideFirstOutPin(pin.ReferencePinName))
                            {
                                value.Visibility = Visibility.Hidden;
                                continue;
                            }

                            // An operand belongs to the pin editor placed just before it. Input
                            // values sit at the input column and output values one editor width
                            // right of the output column, both on the row of currentInoutIdx.
                            IObject pinEditor = setObj;
                            double targetY = objBlock.VarY;
                            if (pinEditor != null && pinEditor.ObjectType == OBJECT_TYPE.OBJ_IN_VAR_EDITOR)
                            {
                                double targetX = objBlock.InVarX;
                                value.Width = BlockSize.ONLINE_INFO_WIDTH;
                                value.Height = objBlock.InoutEditSize.Height - 2;
                                value.X = targetX;
                                value.Y = GetBlockPinEditorY(graphModel, targetY, objBlock.InoutEditSize.Height, currentInoutIdx);
                            }
                            else if (pinEditor != null && pinEditor.ObjectType == OBJECT_TYPE.OBJ_OUT_VAR_EDITOR)
                            {
                                double targetX = objBlock.OutVarX;
                                value.Width = BlockSize.ONLINE_INFO_WIDTH;
                                value.Height = objBlock.InoutEditSize.Height - 2;
                                value.X = targetX + inoutEdtWidth;
                                value.Y = GetBlockPinEditorY(graphModel, targetY, objBlock.InoutEditSize.Height, currentInoutIdx);
                            }

                            onlineObj = (branchObj as ObjOnlineObjBase);
                            // The operand's address is synced from the published symbol; a
                            // non-empty address is queued as pin address info and recorded as
                            // register usage after the loop.
                            onlineObj.OnSyncSymbolAndAddressHandler(ref publishSymbol);
                            block.AppendVisibleDeviceInRecord(onlineObj.Address, onlineObj);
                            if (onlineObj.Address != string.Empty)
                            {
                                BlockPinAddressInfo pinAddrInfo = new BlockPinAddressInfo(branchObj, new List<string>() { onlineObj.Address }, targetCompilerRefGuid);
                                localBlockPinAddrInfos.Add(pinAddrInfo);
                            }

                            // Values are shown only online in an enabled network; operands of
                            // derived types keep their current visibility.
                            if (!IsOnline || !isEnableNetwork)
                            {
                                value.Visibility = Visibility.Hidden;
                            }
                            else if (!((value as ObjOnlineValue).DataType is DerivedType))
                            {
                                value.Visibility = Visibility.Visible;
                            }
                            value.InvalidateVisual();
                        }
                        break;
                    case OBJECT_TYPE.OBJ_IN_VAR_EDITOR:
                        {
                            double targetX = objBlock.InVarX;
                            double targetY = objBlock.VarY;
                            ObjectTextBase pinComment = (branchObj as ObjectTextBase);
                            setObj = branchObj;

                            IPinGuid pin = (branchObj as IPinGuid);
                            if (objBlock != null && objBlock.IsHideFirstInPin(pin.ReferencePinName))
                            {
                                pinComment.Visibility = Visibility.Hidden;
                                continue;
                            }

                            // Online, the input editor moves right by the value width so the value
                            // can sit in front of it.
                            if (IsOnline)
                            {
                                pinComment.Width = inoutEdtWidth;
                                pinComment.X = targetX + BlockSize.ONLINE_INFO_WIDTH;
                            }
                            else
                            {
                                pinComment.Width = objBlock.InoutEditSize.Width;
                                pinComment.X = targetX;
                            }
                            pinComment.Height = objBlock.InoutEditSize.Height;
                            // Input editors are stacked by their own counter, separately from
                            // outputs.
                            pinComment.Y = GetBlockPinEditorY(graphModel, targetY, pinComment.Height, comboboxInCount);
                            // The pin comment box sits one editor height above the editor, moved
                            // down by the 4-pixel nudge.
                            objCmtRect = new Rect(pinComment.X, GetBlockPinCommentY(pinComment, cmtCompactOffsetY), pinComment.Width, pinComment.Height);

                            if (isShowNetwork)
                            {
                                // Pin editors show only in text-only and mixed modes, and only in
                                // shown networks.
                                if (mode == SYMBOL_MODE.TEXT_ONLY || mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
                                {
                                    pinComment.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    pinComment.Visibility = Visibility.Hidden;
                                }
                            }
                            else
                            {
                                pinComment.Visibility = Visibility.Hidden;
                            }

                            //Drag further to connect the origin left border of block(HMI-2086) the registerrect always right side of varEditor           
                            objRegisterRect = new Rect(pinComment.X, pinComment.Y, pinComment.Width, pinComment.Height);
                            publishSymbol = pinComment.Text;
                            // The pin's compiler reference is stored for the operand that follows,
                            // which records it with its address.
                            targetCompilerRefGuid = Utilities.GuidToLong((pinComment as ObjBlockInVarEditor).CompilerRefGuid);

                            //Force Enum Text MSREQ-974
                            ObjOnlineValue inout = block.FindBlockPart(OBJECT_TYPE.OBJ_OPERAND, (branchObj as ObjBlockInVarEditor).ReferenceName) as ObjOnlineValue;
                            //Note: Remaining Bug by 20190724 BUGRedmine#00019628 在Build-in blcok中InterOP bool端子值為1顯示value/address是TRUE / Force value未指定正常Show / Hide邏輯
                            //當是Build-In時, Contact的IsShowForceEnumValue = true會使第一個Contact端子忽略'ShowAddress / SymbolComment / AddrSymbol / FullComment'的mode，在這四個mode下都會Show出來
                            if (inout != null && IsFBPou == false)
                            {
                                // Outside FB POUs, the pin's operand shows the editor text as its
                                // forced enum value.
                                inout.IsShowForceEnumValue = true;
                                inout.SourceEnumString = pinComment.Text;
                            }
                            // In an FB POU the first pin's value operand is hidden if it is
                            // visible.
                            if (IsFBPou && inout != null && inout.Visibility == Visibility.Visible)//BUG[179]{ MSREQ-1737 }.[ST][GraphicalLanguage]Value XXXXXX on the block interface of the first pin always displayed whether the main Switch is on or off.
                            {
                                inout.Visibility = Visibility.Hidden;
                            }

                            // Later operands and address infos of this pin use this row index.
                            currentInoutIdx = comboboxInCount;
                            comboboxInCount++;
                            pinComment.InvalidateVisual();
                        }
                        break;
                    
                    case OBJECT_TYPE.OBJ_OUT_VAR_EDITOR:
                        {
                            double targetX = objBlock.OutVarX;
                            double targetY = objBlock.VarY;
                            ObjectTextBase pinComment = (branchObj as ObjectTextBase);
                            setObj = branchObj;

                            IPinGuid pin = (branchObj as IPinGuid);
                            if (objBlock != null && objBlock.IsHideFirstOutPin(pin.ReferencePinName))
                            {
                                pinComment.Visibility = Visibility.Hidden;
                                continue;
                            }

                            if (IsOnline)
                            {
                                pinComment.Width = inoutEdtWidth;
                                pinComment.X = targetX + BlockSize.ONLINE_INFO_WIDTH;
                            }
                            else
                            {
                                pinComment.Width = objBlock.InoutEditSize.Width;
                            }
                            pinComment.Height = objBlock.InoutEditSize.Height;
                            pinComment.X = targetX;
                            // Output editors are stacked by their own counter.
                            pinComment.Y = GetBlockPinEditorY(graphModel, targetY, pinComment.Height, comboboxOutCount);
                            objCmtRect = new Rect(pinComment.X, GetBlockPinCommentY(pinComment, cmtCompactOffsetY), pinComment.Width, pinComment.Height);

                            if (isShowNetwork)
                            {
                                if (mode == SYMBOL_MODE.TEXT_ONLY || mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
                                {
                                    pinComment.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    pinComment.Visibility = Visibility.Hidden;
                                }
                            }
                            else
                            {
                                pinComment.Visibility = Visibility.Hidden;
                            }

                            //Drag further to connect the origin left border of block(HMI-2086) the registerrect always right side of varEditor           
                            objRegisterRect = new Rect(pinComment.X, pinComment.Y, pinComment.Width, pinComment.Height);
                            publishSymbol = pinComment.Text;
                            targetCompilerRefGuid = Utilities.GuidToLong((pinComment as ObjBlockOutVarEditor).CompilerRefGuid);

                            currentInoutIdx = comboboxOutCount;
                            comboboxOutCount++;
                            pinComment.InvalidateVisual();
                        }
                        break;
                       
                    case OBJECT_TYPE.OBJ_INLINE_BLOCK:
                        {
                            // Inline blocks are aligned like function blocks, but their own width
                            // and height are used as they are, without a resize.
                            objIL = (branchObj as ObjInlineBlock);
                            objIL.X = basePt.X;
                            objIL.XExtendEnd = 0;
                            objIL.Y = basePt.Y + baseLineShapeUpdhalfHeight - objIL.BaseLineYoffset + GetObjYOffset(registerYOffset);
                            objIL.YOffset = basePt.Y - objIL.Y;
                            double height = objIL.Height;

                            RecordBlockBoundary(block, new Point(objIL.X, objIL.Y), new Size(objIL.Width, height));
                            objIL.InvalidateVisual();

                            Rect objShape = (branchObj as ObjInlineBlock).ObjRect;

                            leftHitLine = (branchObj as ObjInlineBlock).LeftHitRect;
                            rightHitLine = (branchObj as ObjInlineBlock).RightHitRect;
                            leftHitArrow = (branchObj as ObjInlineBlock).LeftHitArrow;
                            rightHitArrow = (branchObj as ObjInlineBlock).RightHitArrow;
                            upHitArrow = (branchObj as ObjInlineBlock).UpHitArrow;
                            downHitArrow = (branchObj as ObjInlineBlock).DownHitArrow;

                            RecordConnectionBoundary(block, objIL.ConnectStart, objIL.ConnectEnd);
                        }
                        break;

                        //Note: Fixed layout position issue of inline symbol comment. 20240322
                    case OBJECT_TYPE.OBJ_IL_NAME_EDITOR:
                        {
                            // The editor fills the inline body, inset by 1 pixel on each side.
                            // InlineBoundary records a larger fixed-size rectangle at the same
                            // origin, which later widens the network extent and may raise the
                            // canvas height.
                            if (objIL != null)
                            {
                                ObjectTextBase edt = (branchObj as ObjectTextBase);
                                edt.X = objIL.BlockBodyArea.X + 1;
                                edt.Y = objIL.BlockBodyArea.Y;
                                edt.Width = objIL.BlockBodyArea.Width - 2;
                                edt.Height = objIL.BlockBodyArea.Height;
                                ((ObjectTextBase)branchObj).InlineBoundary.X = ((ObjectTextBase)branchObj).X;
                                ((ObjectTextBase)branchObj).InlineBoundary.Y = ((ObjectTextBase)branchObj).Y;
                                ((ObjectTextBase)branchObj).InlineBoundary.Width = BlockSize.Instance().TEMP_ACTIVE_INLINE_ST_EDITOR_SIZE.Width;
                                ((ObjectTextBase)branchObj).InlineBoundary.Height = BlockSize.Instance().TEMP_ACTIVE_INLINE_ST_EDITOR_SIZE.Height;
                                var x = branchObj as IObject;
                                // Register usage for inline code is recorded with the inline
                                // alias, the block's running inline index and the editor text.
                                block.AppendInlineRegisterUsageInRecord(x, networkIndex, x.ID,
                                                                              ProgrammingSettingOption.Instance().InlineBlockAlias, inlineBlockIndex, (branchObj as ObjectTextBase).Text);
                            }
                        }
                        break;

                    case OBJECT_TYPE.OBJ_LINE:
                        {
                            ObjectBase tobj = branchObj;
                            // A plain wire segment is BRANCH_SIZE wide and drawn in the lower
                            // third of the branch height. With a height of 30 it sits 20 down and
                            // is 10 high.
                            tobj.X = basePt.X;
                            tobj.Y = basePt.Y + (BlockSize.BRANCH_SIZE.Height * 2 / 3) + GetObjYOffset(registerYOffset);
                            tobj.Width = BlockSize.BRANCH_SIZE.Width;
                            tobj.Height = (BlockSize.BRANCH_SIZE.Height / 3);
                            
                            RecordBlockBoundary(block, new Point(basePt.X, basePt.Y), new Size(BlockSize.BRANCH_SIZE.Width, BlockSize.BRANCH_SIZE.Height + GetObjYOffset(registerYOffset)));
                            tobj.InvalidateVisual();

                            Rect objShape = tobj.ObjRect;
                            RecordConnectionBoundary(block, tobj.ConnectStart, tobj.ConnectEnd);
                        }
                        break;
                }

                // After each part, the network extent grows to that part's right and bottom edges
                // minus 1; a part at X 400 and 60 wide raises it to 459. Infinite coordinates are
                // skipped.
                IBoundary compareBoundary = branchObj;

                if (!(Double.IsInfinity(compareBoundary.X)))
                {
                    if (nwBoundaryPt.X < (compareBoundary.X + compareBoundary.Width))
                    {
                        nwBoundaryPt.X = compareBoundary.X + compareBoundary.Width - 1;
                    }
                }

                if (!(Double.IsInfinity(compareBoundary.Y)))
                {
                    if (nwBoundaryPt.Y < (compareBoundary.Y + compareBoundary.Height))
                    {
                        nwBoundaryPt.Y = compareBoundary.Y + compareBoundary.Height - 1;
                    }
                }

                //Note: to record inline block area in offscreen network and update graphical size (because the network is too big)
                if (branchObj.ObjectType == OBJECT_TYPE.OBJ_IL_NAME_EDITOR)
                {
                    IBoundary boundaryObj = (branchObj as ObjectTextBase).InlineBoundary;
                    if (!(Double.IsInfinity(boundaryObj.X)))
                    {
                        if (nwBoundaryPt.X < (boundaryObj.X + boundaryObj.Width))
                        {
                            nwBoundaryPt.X = boundaryObj.X + boundaryObj.Width - 1;
                        }
                    }
                }
                // Only for networks with index above NetworkCount −
                // MAX_NETWORK_INLINE_CHECK_AMOUNT: with 20 networks and a limit of 3, indices 18
                // and 19. The inline bottom plus border space is stored when it passes the current
                // extent, for the canvas height check.
                if (networkIndex > (GraphModel.NetworkCount - GraphModel.MAX_NETWORK_INLINE_CHECK_AMOUNT) && branchObj.ObjectType == OBJECT_TYPE.OBJ_IL_NAME_EDITOR)
                {
                    IBoundary boundaryObj = (branchObj as ObjectTextBase).InlineBoundary;
                    if (!(Double.IsInfinity(boundaryObj.Y)))
                    {
                        if ((nwBoundaryPt.Y < (boundaryObj.Y + boundaryObj.Height)) && GraphModel.networks.Count > networkIndex)
                        {
                            GraphModel.networks[networkIndex].GraphicalAdditionalBoundaryY = boundaryObj.Y + boundaryObj.Height + BlockSize.BORDER_SPACE;
                        }
                    }
                }

            }

            // Collected pin addresses are recorded as register usage under the block's name, once
            // the whole block has been walked.
            if (objBlock != null && localBlockPinAddrInfos.Count > 0)
            {
                foreach (BlockPinAddressInfo blkAddr in localBlockPinAddrInfos)
                {
                    block.AppendRegisterUsageInRecord(blkAddr.PinObject, networkIndex, blkAddr.PinID, objBlock.BlockName, blkAddr.PinAddresses);
                }
            }
           
            i++;
        }

        /// <summary>
        /// 以輸入參數產生編輯器Y軸偏移量
        /// </summary>
        /// <param name="baseY">編輯器的Y坐標位置,使用LadderModel的abstract comment size</param>
        /// <param name="edtHeight">開啟字型後的文字在其長度1828px內會餘數(理論上都很小,1px以內)</param>
        private double CalculateEditorYoffset(double baseY, double edtHeight, int inoutIdx, int yShiftCount, bool isShowRegisterComment, SYMBOL_MODE mode, bool showVarCmt)
        {
            // Each pin takes a stack of editor-height rows: 1 plain, 2 with a comment kind shown,
            // and 2, 3 or 4 in the mixed mode depending on how many comment kinds show.
            // yShiftCount adds leading rows. Mixed mode with both comments, height 16, index 2 and
            // shift 3 gives baseY + 176.
            double baseYoffset = 0.0;
            if (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
            {
                if (showVarCmt && isShowRegisterComment)
                {
                    baseYoffset = baseY + edtHeight * (inoutIdx * 4 + yShiftCount);
                }
                else if (showVarCmt | isShowRegisterComment)
                {
                    baseYoffset = baseY + edtHeight * (inoutIdx * 3 + yShiftCount);
                }
                else
                {
                    baseYoffset = baseY + edtHeight * (inoutIdx * 2 + yShiftCount);
                }
            }
            else
            if (showVarCmt | isShowRegisterComment)
            {
                baseYoffset = baseY + edtHeight * (inoutIdx * 2 + yShiftCount);
            }
            else
            {
                baseYoffset = baseY + edtHeight * (inoutIdx + yShiftCount);
            }

            return baseYoffset;
        }

        /// <summary>
        /// Refresh network blocks columns size
        /// </summary>
        public void RefreshNetworkBlocksColumnsSize(GraphicProgCanvasData graphModel)
        {
            // Offline only, pin editors are reset to their block's column width and input editors
            // to the input column. Online, editors keep their widened layout.
            bool IsOnline = OnIsOnlineEvent != null ? OnIsOnlineEvent() : false;
            foreach (NetworkCanvasData nw in graphModel.networks)
            {
                List<ObjectBase> blkObjes = nw.BlockItems(false);

                // objBlk is the most recent function block seen in the item list, so pin editors
                // must come after their block.
                ObjBlock objBlk = null;

                foreach (ObjectBase obj in blkObjes)
                {
                    OBJECT_TYPE objType = (obj).ObjectType;
                    switch (objType)
                    {
                        case OBJECT_TYPE.OBJ_BLOCK:
                        case OBJECT_TYPE.OBJ_BLOCK_INOUT_SB:
                        case OBJECT_TYPE.OBJ_BLOCK_INOUT_EN_ENO_SF_INOUT:
                        case OBJECT_TYPE.OBJ_BLOCK_INOUT_STOLD:
                            objBlk = (obj as ObjBlock);
                            break;
                        case OBJECT_TYPE.OBJ_IN_VAR_EDITOR:
                            {
                                double blkX = objBlk.InVarX;

                                ObjBlockInVarEditor edt = (obj as ObjBlockInVarEditor);
                                if (!IsOnline)
                                {
                                    edt.Width = objBlk.InoutEditSize.Width;
                                    edt.X = blkX;
                                }
                            }
                            break;
                        case OBJECT_TYPE.OBJ_OUT_VAR_EDITOR:
                            {
                                ObjBlockOutVarEditor edt = (obj as ObjBlockOutVarEditor);
                                if (!IsOnline)
                                {
                                    edt.Width = objBlk.InoutEditSize.Width;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Calculate Network Area and Block objects
        /// </summary>
        /// <param name="graphModel">Canvas Model</param>
        /// <param name="nw">Network Model</param>
        /// <param name="nwElemsBoundary">Network Element starting horizontal & vertical & width & height info</param> 
        public Size CalculateNetworkBlocksCanvasData(GraphicProgCanvasData graphModel, NetworkCanvasData nw, ref Point nwElemsBoundary, int networkIndex = EMPTY_NETWORK_INDEX, bool isLoadContent = false, bool isScanningAllNetworks = false, bool isViewLoaded = false, Rect networkHorizontalRectInfo = default, bool isOffsetAllObjs = false)
        {
            // Returns Size.Empty while content is loading.
            if (IsStartLoadingContent)
                return Size.Empty;

            // GraphModel becomes this model for the helpers that read the network count and the
            // inline check limit.
            GraphModel = graphModel;
            // For networks near the end of the list, the inline overflow bottom is cleared here,
            // both on the network and on the model, before block layout may set it again.
            if (networkIndex > (GraphModel.NetworkCount - GraphModel.MAX_NETWORK_INLINE_CHECK_AMOUNT) && networkIndex >= 0 && GraphModel.networks.Count > 0 && GraphModel.networks.Count > networkIndex)
            {
                GraphModel.networks[networkIndex].GraphicalAdditionalBoundaryY = 0;
                GraphModel.GraphicalAdditionalBoundaryY = 0;
            }

            // The start point comes from the network for the given element boundary, moved left by
            // BORDER_SPACE and up by 5.
            Point basePt = nw.GetProgrammingBasePoint(nwElemsBoundary);
            basePt.X -= BlockSize.BORDER_SPACE;
            basePt.Y -= 5;


            // updPt collects the right and bottom extent of every part, passed to block layout as
            // nwBoundaryPt. It starts at 0, or just below the comment hit area when the network
            // comment is shown.
            Point updPt = new Point(0, 0);

            if (nw.IsShowNetworkComment)
            {
                updPt.Y = basePt.Y + BlockSize.HIT_SELECTION_HEIGHT_BASE;
            }

            List<ObjectBase> blkObjes = nw.BlockObjs();
            // The sentinel is replaced by the real index found by network ID.
            if (networkIndex == EMPTY_NETWORK_INDEX)
            {
                networkIndex = graphModel.FindNetworkIndexByID(nw.ID);
            }

            bool isReg = graphModel.IsShowRegisterComment;
            bool isCmt = graphModel.IsShowVarComment;
            SYMBOL_MODE mode = SYMBOL_MODE.TEXT_ONLY;
            mode = graphModel.SymbolMode;

            //Note: redundant step, may be disabled in display virtualization
            nw.RefreshOutlinkBranchState(nw.BlockObjs());
            // Out-link and deletable-line states are refreshed before layout, because the branch
            // decisions below read them; the comment heights for this network are then recomputed
            // before any block is placed.
            nw.RefreshDeletableVerticalLine(blkObjes);


            //Update PrimaryComment & SecondaryComment Height
            UpdateCommentsHeight(nw, graphModel);
            int i = 0;
            // Asked once per network whether the POU is a function-block POU; this changes how
            // first-pin operands show forced enum text.
            bool IsFBPou = graphModel.OnTryGetFbPouByNameHandler(graphModel.POUName);
            // Inline blocks are numbered 1, 2, … in layout order across the whole network,
            // including those nested in branches, through the ref parameter.
            int inlineBlockIndex = 0;
            foreach (BlockBase block in blkObjes)
            {
                BlockBase prevBlock;
                // Each top-level block after the first starts at the previous block's right edge,
                // at the previous row's base Y (Y + YOffset) lowered by its
                // ConnectionStartYOffset.
                if (i > 0)
                {
                    prevBlock = blkObjes[i - 1] as BlockBase;
                    basePt = new Point(prevBlock.X + prevBlock.Width, prevBlock.Y + prevBlock.YOffset + prevBlock.ConnectionStartYOffset);
                }
                switch (block.BlockType)
                {
                    #region BLOCK Rule : BLOCK_NORMAL part
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            BlockCanvasData sub = block as BlockCanvasData;
                            if(sub.ObjectType == OBJECT_TYPE.OBJ_INLINE_BLOCK)
                            {
                                inlineBlockIndex = (inlineBlockIndex + 1);
                                sub.InlineBlockIndex = inlineBlockIndex;
                            }
                            CalculateBlockCanvasData(networkIndex, block as BlockCanvasData, ref updPt, ref basePt,
                                                     graphModel, mode,
                                                     nw.Enabled, IsFBPou, nw.IsShowNetwork, inlineBlockIndex);
                            // Top-level blocks have no parent; nested blocks get their composite
                            // as parent.
                            sub.Parent = null;
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        break;
                    #endregion

                    #region BLOCK Rule : Branch
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            BlockBranchData branch = block as BlockBranchData;
                            // An out-link top branch shows the prefix line and button, drops the
                            // suffix ones, and its contents move right by the prefix width. An
                            // in-link branch in the last column shows suffix parts instead; any
                            // other branch shows neither.
                            if (branch.IsTopOutlinkBranch)
                            {
                                //Note: [UI-042] Display 'prefix-line' in the case which branch is out-link branch.
                                branch.AppendBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);

                                //Note: [UI-042] Display 'prefix-button' in the case which branch is out-link branch.
                                branch.AppendBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);

                                basePt.X += BlockSize.BRANCH_PREFIX_LINE_WIDTH;
                            }
                            else if (branch.IsTopInlinkBranchOnLastPosision)
                            {
                                //Note: [UI-042] Hide 'prefix-line' in the case which block is a in-link block at the last column position.
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);
                                branch.AppendBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);

                                //Note: [UI-042] Hide 'prefix-button' in the case which block is a in-link block at the last column position.
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);
                                branch.AppendBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);
                            }
                            else
                            {
                                //Note: [UI-042] Hide 'prefix-line' & 'prefix-button' in the case which block is a in-link branch on middle column position. by 20221004
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);

                                branch.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);
                            }

                            //Note: [UI-042] Always Hide 'vertical-line - 2' in the case which block is a in-link block.
                            branch.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_LEFT);

                            // Only branches whose closing can be deleted keep the right outline
                            // hit area.
                            if (branch.IsDeletableCloseBranch)
                            {
                                branch.AppendBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT);
                            }
                            else
                            {
                                branch.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT);
                            }
                            CalculateBranchBlockCanvasData(networkIndex, block as BlockBranchData,
                                                     ref inlineBlockIndex, ref updPt, ref basePt,
                                                     graphModel, mode,
                                                     nw.Enabled, IsFBPou, nw.IsShowNetwork, isViewLoaded);
                            (block as BlockBranchData).Parent = null;
                            // A closed branch fills the vertical line gap towards the previous
                            // block. An open one removes the previous branch's right outline hit
                            // area, so its lines fold out.
                            if (i > 0 && i < blkObjes.Count)
                            {
                                BlockBase prev = blkObjes[i - 1] as BlockBase;
                                if (branch.IsExistCloseBranch)
                                {
                                    //Note: Modified to fold out all branch lines of the outlink branch if it is not closed, [HMI-1552]
                                    branch.DoVerticalLineSupplement(prev);
                                }
                                else
                                {
                                    //Note: 該block的存在代表需要收合branch網路的設計, 所以線條隱藏
                                    if (prev.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                                    {
                                        (prev as BlockBranchData).RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT);
                                    }
                                }
                            }
                            break;
                        }
                    #endregion

                    default:
                        break;

                }
                i++;
            }
            
            //阻擋非initial layout calculator的流程
            double newNetworkHeight = updPt.Y + NetworkSize.NETWORK_BOTTOM_SPACE;
            // Skipped during content loading and when updPt.Y + NETWORK_BOTTOM_SPACE equals the
            // network's bottom. Otherwise a shown network gets height updPt.Y − nw.Y +
            // NETWORK_BOTTOM_SPACE: Y 200, extent 330 and space 20 give 150.
            if ((newNetworkHeight != (nw.Y + nw.Height)) && (!isLoadContent))
            {
                //下面此段不需要修改BaseAbstractTitleSpace, 因為用PhySize內部會處理掉
                //IOMonitorCalculator如果要設定Physical Size, 則需要特別處理
                if (nw.IsShowNetwork)
                {
                    // It grows when updPt.Y + space exceeds nw.Height, and shrinks only while that
                    // value is at least NetworkSize.SIZE.Height − space.
                    if ((updPt.Y != 0) && (newNetworkHeight > nw.Height))
                    {
                        nw.SetHeight(updPt.Y - (nw.Y - NetworkSize.NETWORK_BOTTOM_SPACE), isOffsetAllObjs);
                    }
                    else if (newNetworkHeight < nw.Height && (newNetworkHeight >= (NetworkSize.SIZE.Height - NetworkSize.NETWORK_BOTTOM_SPACE)))
                    {
                        nw.SetHeight(updPt.Y - (nw.Y - NetworkSize.NETWORK_BOTTOM_SPACE), isOffsetAllObjs);
                    }
                }

                // Background parts are realigned afterwards, also for hidden networks.
                UpdateNetworkHeight(graphModel, networkIndex);
            }

            //設定: nw.PhysicalSize
            nw.FoldingOutHeight = (nw.Height > NetworkSize.NETWORK_HEIGHT) ? nw.Height : NetworkSize.NETWORK_HEIGHT;

            // The folding-out height is never below NETWORK_HEIGHT. Once the view is loaded, the
            // network is folded in or out to match its state; before that, only folded-in networks
            // are folded again.
            if (isViewLoaded)
            {
                if (nw.IsFoldingIn())
                {
                    nw.TriggerFoldingIn();
                }
                else
                {
                    nw.TriggerFoldingOut(nw.Height);
                }
            }
            else
            {
                if (nw.IsFoldingIn())
                {
                    nw.TriggerFoldingIn();
                }
            }

            // The body keeps the visible horizontal span even when the width does not change.
            if (nw.Body != null)
            {
                nw.Body.HorizontalRectInfo = networkHorizontalRectInfo; //取得目前可視在network x座標的資訊.
            }

            // The network width becomes the measured right extent when that differs from the
            // current right edge. The body is that width minus the head, but at least
            // BODY_SIZE.Width.
            if ((updPt.X != 0) && (updPt.X != (nw.X + nw.Width)))
            {
                nw.Width = updPt.X; //注意: 在AdditionalScenario(含block)底下, 此Width時需先考慮到Scroll的Horizontal Offset
                nw.Body.Width = ((nw.Width - NetworkSize.HEAD_SIZE.Width) < NetworkSize.BODY_SIZE.Width) ? NetworkSize.BODY_SIZE.Width : (nw.Width - NetworkSize.HEAD_SIZE.Width);
                nw.Body.HorizontalRectInfo = networkHorizontalRectInfo; //取得目前可視在network x座標的資訊.
                // The canvas width only grows, here to the new network width.
                if (updPt.X != 0 && (updPt.X >= (nw.X + nw.Width)) && graphModel.GraphicalSize.Width < (nw.Width))
                {
                    graphModel.GraphicalSize.Width = nw.Width;
                }
            }

            //記錄目前的ElementsBoundary, 作為Network width & height的期待數值
            nwElemsBoundary.X = updPt.X;
            // The ref point hands the measured extent back to callers, which use its X for
            // RealBoundary.
            nwElemsBoundary.Y = updPt.Y;

            // The return value is the whole canvas size, not this network's size.
            return CheckGetGraphicalSizeHeight(graphModel);
        }

        private void CalculateBranchBlockCanvasData(int networkIndex, BlockBranchData block,
                                                    ref int inlineBlockIndex, ref Point nwBoundaryPt, ref Point basePt,
                                                    GraphicProgCanvasData graphModel,
                                                    SYMBOL_MODE mode, bool isEnableNetwork, bool IsFBPou = false, bool isShowNetwork = true, bool isViewLoaded = false)
        {
            // Rows of a branch are stacked: each row after the first starts at the previous row's
            // X and bottom edge.
            int i = 0;
            foreach (BlockBase blk in block.BlockParts)
            {
                if (i > 0)
                {
                    BlockBase prev = block.BlockParts[i - 1] as BlockBase;
                    basePt = new Point(prev.X, prev.Y + prev.Height);
                }
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData blkCanvasData = blk as BlockCanvasData;
                        if (blkCanvasData.ObjectType == OBJECT_TYPE.OBJ_INLINE_BLOCK)
                        {
                            inlineBlockIndex = (inlineBlockIndex + 1);
                            blkCanvasData.InlineBlockIndex = inlineBlockIndex;
                        }
                        CalculateBlockCanvasData(networkIndex, blk as BlockCanvasData, ref nwBoundaryPt, ref basePt,
                                                 graphModel, mode,
                                                 isEnableNetwork, IsFBPou, isShowNetwork, inlineBlockIndex);
                        // Nested blocks get the branch as their parent.
                        blkCanvasData.Parent = block;

                        // An out-link block inside the branch marks the branch as open.
                        if (OnIsOutLinkBlockEvent != null && OnIsOutLinkBlockEvent((blk as BlockCanvasData).ObjectType))
                        {
                            block.IsExistCloseBranch = false;
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            CalculateContinuousBlockCanvasData(networkIndex, blk as BlockContinuousData, ref inlineBlockIndex,
                                                               ref nwBoundaryPt, ref basePt,
                                                               graphModel, mode,
                                                               isEnableNetwork, IsFBPou, isShowNetwork, isViewLoaded);
                            (blk as BlockContinuousData).Parent = block;
                            // A row that ends in a tail object (coil, jump or block) also makes
                            // the branch open.
                            if ((blk as BlockContinuousData).IsExistedTailObject)
                                block.IsExistCloseBranch = false;
                        }
                        break;
                }
                ++i;
            }

            //Note: to enable/disable out-link outline symbol
            if (block.IsExistCloseBranch == false)
            {
                // For an open branch the host is notified and the right outline line is removed; a
                // closed branch gets the line back.
                if (OnDeleteNetworkBranchEvent != null)
                {
                    OnDeleteNetworkBranchEvent(networkIndex, block.ID, true);
                }
                block.RemoveBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT);
            }
            else
            {
                block.AppendBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT);
            }

            // The bounding box and wire points are recorded only after all rows are placed, and
            // the branch lines are then positioned from BranchArea.
            RecordBlockBoundary(block, block.BlockParts);
            RecordConnectionBoundary(block, block.BlockParts);
            CalculateGernalBranchLineCanvasData(block);

            // The rows are then extended to the branch's right edge, with wire extension on only
            // for a closed branch.
            bool isExistCloseBranch = block.IsExistCloseBranch;
            foreach (BlockBase blk in block.BlockParts)
            {
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        ReCalculateBlockCanvasData(blk as BlockCanvasData, block.X + block.Width, isExistCloseBranch);
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        ReCalculateBlockCanvasData(blk as BlockContinuousData, block.X + block.Width, isExistCloseBranch);
                        break;
                }
            }

            //Branch vertical line update
            UpdateBranchVerticalLine(block);

            // basePt ends at the branch's top-right corner so the caller continues the row after
            // it.
            basePt.X = block.X + block.Width;
            basePt.Y = block.Y;
        }
        /// <summary>
        /// UpdateBranchVerticalLine for drawing vertical border lines(ObjBranchLine:2) include drawing area of the branch block(use to drawing Branch square area for the case used as a normal block)
        /// 1. OBJ_BRANCH_LINE
        ///     a. BranchHeader: HIT_SINGLE_VERTICAL_LEFT
        ///     b. BranchFooter: HIT_SINGLE_VERTICAL_LEFT
        /// 
        /// 2. BlockBranchData::BranchArea Size
        /// (for drawing the border of each branch segments)
        ///     c. left Vertical line : HIT_LINE_VERTICAL_LEFT
        ///     d. right Vertical line: HIT_LINE_VERTICAL_RIGHT
        /// </summary>
        /// <param name="block">BlockBranchCanvas Type</param>
        /// 
        private bool UpdateBranchVerticalLine(BlockBranchData block)
        {
            // Looks up the block FindTopRightBlock gives for the first row, plus the top-right and
            // bottom-right blocks of the last row. If all three are normal blocks, the right
            // vertical line is extended down to a shape's line Y and true is returned; otherwise
            // nothing changes and false is returned.
            bool isOpen = false;
            BlockCanvasData topLeftBlk = FindTopRightBlock(block.BlockParts[0] as BlockBase) as BlockCanvasData;
            BlockCanvasData topRightBlk = FindTopRightBlock(block.BlockParts[block.BlockParts.Count - 1] as BlockBase) as BlockCanvasData;
            BlockCanvasData bottomRightBlk = FindBottomRightBlock(block.BlockParts[block.BlockParts.Count - 1] as BlockBase) as BlockCanvasData;
            if ((null != topLeftBlk) && (null != topRightBlk) && (null != bottomRightBlk))
            {
                IBoundary topLeftShape = topLeftBlk.FindBlockShapePart() as IBoundary;
                IBoundary topRightShape = topRightBlk.FindBlockShapePart() as IBoundary;
                IBoundary bottomRightShape = bottomRightBlk.FindBlockShapePart() as IBoundary;

                double offsetBoundaryPointY = 0;
                // The top-right shape's line is used when the first row's shape reaches past the
                // top-right block or the bottom-right shape; otherwise the bottom-right shape's
                // line is used.
                if (topLeftShape.X + topLeftShape.Width > topRightBlk.X + topRightBlk.Width || topLeftShape.X + topLeftShape.Width > bottomRightShape.X + bottomRightShape.Width)//Head Block size正常, Tail Block較小
                {
                    offsetBoundaryPointY = ((IPosition)topRightShape).LineY;
                }
                else
                {
                    offsetBoundaryPointY = ((IPosition)bottomRightShape).LineY;
                }
                ReCalculateBlockCanvasDataY(block, offsetBoundaryPointY);

                isOpen = true;
            }
            return isOpen;
        }
        #region FindBlockShape for Finding two Point of the top-left block, the bottom-left block, the top-right block, and the bottom-right block
        /// <summary>
        /// Find Block Shape(for Contact, Coil, Branch) which is located on the top left side of the assigned block.
        /// </summary>
        /// <param name="block">The assigned block</param>
        /// <returns></returns>
        public IObject FindTopLeftBlock(BlockBase block)
        {
            // Descends through first rows and first elements until a normal block; other block
            // types give null.
            IObject res = null;
            switch (block.BlockType)
            {
                case BLOCK_TYPE.BLOCK_BRANCH:
                    res = FindTopLeftBlock(block.BlockParts[0] as BlockBase);
                    break;
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    res = FindTopLeftBlock(block.BlockParts[0] as BlockBase);
                    break;
                case BLOCK_TYPE.BLOCK_NORMAL:
                    res = block;
                    break;
            }
            return res;
        }
        /// <summary>
        /// Find Block Shape(for Contact, Coil, Branch) which is located on the top right side of the assigned block.
        /// </summary>
        /// <param name="block">The assigned block</param>
        /// <returns></returns>
        IObject FindTopRightBlock(BlockBase block)
        {
            // Descends through the first row of a branch but the last element of a continuous row.
            IObject res = null;
            switch (block.BlockType)
            {
                case BLOCK_TYPE.BLOCK_BRANCH:
                    res = FindTopRightBlock(block.BlockParts[0] as BlockBase);
                    break;
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    res = FindTopRightBlock(block.BlockParts[block.BlockParts.Count - 1] as BlockBase);
                    break;
                case BLOCK_TYPE.BLOCK_NORMAL:
                    res = block;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Find Block Shape(for Contact, Coil, Branch) which is located on the bottom right side of the assigned block.
        /// </summary>
        /// <param name="block">The assigned block</param>
        /// <returns></returns>
        public IObject FindBottomRightBlock(BlockBase block)
        {
            // Descends through the last row and the last element until a normal block.
            IObject res = null;
            switch (block.BlockType)
            {
                case BLOCK_TYPE.BLOCK_BRANCH:
                    res = FindBottomRightBlock(block.BlockParts[block.BlockParts.Count - 1] as BlockBase);
                    break;
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    res = FindBottomRightBlock(block.BlockParts[block.BlockParts.Count - 1] as BlockBase);
                    break;
                case BLOCK_TYPE.BLOCK_NORMAL:
                    res = block;
                    break;
            }
            return res;
        }
        #endregion

        private bool IsTailObject(OBJECT_TYPE objType)
        {
            // Coil, jump and plain function block end a rung row; the in/out block variants and
            // all other types do not.
            bool result = false;
            switch (objType)
            {
                case OBJECT_TYPE.OBJ_COIL:
                case OBJECT_TYPE.OBJ_JUMP:
                case OBJECT_TYPE.OBJ_BLOCK:
                    result = true;
                    break;
            }
            return result;
        }

        private void CalculateContinuousBlockCanvasData(int networkIndex, BlockContinuousData block,
                                                        ref int inlineBlockIndex, ref Point nwBoundaryPt, ref Point basePt,
                                                        GraphicProgCanvasData graphModel,
                                                        SYMBOL_MODE mode, bool IsEnableNetwork, bool IsFBPou = false, bool isShowNetwork = true, bool isViewLoaded = false)
        {
            // Elements of a continuous row chain horizontally: each one after the first starts at
            // the previous element's right edge and its base Y plus its connection drop.
            int i = 0;
            foreach (BlockBase blk in block.BlockParts)
            {
                if (i > 0)
                {
                    BlockBase prev = block.BlockParts[i - 1] as BlockBase;
                    basePt = new Point(prev.X + prev.Width, prev.Y + prev.YOffset + prev.ConnectionStartYOffset);
                }
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData blkCanvasData = blk as BlockCanvasData;
                        if (blkCanvasData.ObjectType == OBJECT_TYPE.OBJ_INLINE_BLOCK)
                        {
                            inlineBlockIndex = (inlineBlockIndex + 1);
                            blkCanvasData.InlineBlockIndex = inlineBlockIndex;
                        }
                        CalculateBlockCanvasData(networkIndex, blk as BlockCanvasData, ref nwBoundaryPt, ref basePt,
                                                 graphModel, mode,
                                                 IsEnableNetwork, IsFBPou, isShowNetwork, inlineBlockIndex);
                        blkCanvasData.Parent = block;

                        // Each normal element overwrites the flag, so a coil followed by a contact
                        // leaves it false; an open nested branch sets it true afterwards.
                        if (IsTailObject((blk as BlockCanvasData).ObjectType))
                        {
                            block.IsExistedTailObject = true;
                        }
                        else
                        {
                            block.IsExistedTailObject = false;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            BlockBranchData blkBranchData = blk as BlockBranchData;
                            //Note: to hide/visible branchOutlineObj if the branch is a inline-block.
                            if (blkBranchData.IsTopOutlinkBranch == false)
                            {
                                //Note: [UI-042] Hide 'prefix-line' in the case which block is a in-link block in continuous layout.
                                blkBranchData.RemoveBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);

                                //Note: [UI-042] Hide 'prefix-button' in the case which block is a in-link block in continuous layout.
                                blkBranchData.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_PREFIX);
                            }

                            // Only an in-link branch in the last position that is closed keeps its
                            // suffix line.
                            if (blkBranchData.IsInlinkBranchOnLastPosision && blkBranchData.IsExistCloseBranch == true)
                            {
                                //fixed : [UI] 一般方案第一級hit垂直線凸顯內縮層次是錯的(前一張圖) 一般方案的hit垂直線比底下方案少一邊的hit frame outline(後一張圖)
                                //Note: [UI-042] Display 'vertical-line' of the inside branch in the case which block is a in-link block.
                                blkBranchData.AppendBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);
                            }
                            else
                            {
                                //fixed : The inside branch visible should show when the parent block is an out-link block, otherwise to hide.
                                blkBranchData.RemoveBranchObject(OBJECT_TYPE.OBJ_BRANCH_LINE, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);
                            }

                            //Note: [UI-042] Always Hide 'vertical-line - 1' in the case which block is a in-link block.
                            blkBranchData.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_CLOSE_ID_SUFFIX);

                            //Note: [UI-042] Always Hide 'vertical-line - 2' in the case which block is a in-link block.
                            blkBranchData.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_LEFT);

                            // Only branches whose closing can be deleted keep the right outline
                            // hit area.
                            if (blkBranchData.IsDeletableCloseBranch)
                            {
                                blkBranchData.AppendBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT);
                            }
                            else
                            {
                                blkBranchData.RemoveBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.HIT_SINGLE_OUTLINE_RIGHT);
                            }
                            CalculateBranchBlockCanvasData(networkIndex, blk as BlockBranchData,
                                                           ref inlineBlockIndex, ref  nwBoundaryPt, ref basePt,
                                                           graphModel, mode,
                                                           IsEnableNetwork, IsFBPou, isShowNetwork, isViewLoaded);
                            (blk as BlockBranchData).Parent = block;
                            // A nested branch after another element fills the vertical line gap
                            // towards it.
                            if ((i > 0) && (i < (block.BlockParts.Count)))
                            {
                                BlockBase prev = block.BlockParts[i - 1] as BlockBase;
                                blkBranchData.DoVerticalLineSupplement(prev);
                            }

                            // An open nested branch counts as a tail, which in turn opens the
                            // enclosing branch.
                            if (blkBranchData.IsExistCloseBranch == false)
                            {
                                block.IsExistedTailObject = true;
                            }
                        }
                        break;
                }
                ++i;
            }
            // The row's box and wire are recorded after all its elements are placed.
            RecordBlockBoundary(block, block.BlockParts);
            RecordConnectionBoundary(block, block.BlockParts);
        }

        /// <summary>
        /// Vertical offset of a block object caused by the comment areas above it.
        /// </summary>
        /// <param name="registerYOffset"></param>
        private double GetObjYOffset(double registerYOffset)
        {
            // Total space reserved above a shape: primary comment + register row + secondary
            // comment, for example 16 + 14 + 16 = 46.
            return PrimaryCmtHeight + registerYOffset + SecondaryCmtHeight;
        }

        /// <summary>
        /// Get primary comment area
        /// </summary>
        /// <param name="edt"></param>
        /// <returns></returns>
        private Rect GetPrimaryCommentArea(ObjectTextBase edt)
        {
            //Note: Since Secondary Comment maybe be put at the upper level of Primary Comment, Primary comment Y may be displaced.
            return new Rect(edt.X, edt.Y - PrimaryCmtHeight, edt.Width, edt.Height);
        }

        /// <summary>
        /// update NetworkCanvasData Max Visible CommentsHeight
        /// </summary>
        /// <param name="nw"></param>
        /// <param name="graphModel"></param>
        private void UpdateCommentsHeight(NetworkCanvasData nw, GraphicProgCanvasData graphModel)
        {
            // Primary height is used when variable comments show in text-only or mixed mode, or
            // register comments in device-comment mode. Secondary height is used only when
            // register comments show in mixed mode. Both take the network's tallest comment for
            // the mode.
            if (nw != null && graphModel != null)
            {
                PrimaryCmtHeight = 0;
                SecondaryCmtHeight = 0;

                SYMBOL_MODE mode = graphModel.SymbolMode;
                bool isCmt = graphModel.IsShowVarComment;
                bool isReg = graphModel.IsShowRegisterComment;

                if (((isCmt) && (mode == SYMBOL_MODE.TEXT_ONLY || mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)) ||
                    (isReg && mode == SYMBOL_MODE.DEVICE_COMMENT))
                {
                    PrimaryCmtHeight = nw.GetMaxCommentsHeight(mode);
                }

                if (isReg && (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT))
                {
                    SecondaryCmtHeight = nw.GetMaxCommentsHeight(mode);
                }
            }
        }

        /// <summary>
        /// At SYMBOL_AND_DEVICE_COMMENT mode, a new comment obj may be created and put at the original comment position, then original comment should shift upper level.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="objBlock"></param>
        /// <param name="cmtCompactOffsetY"></param>
        /// <param name="showRegisterCmt"></param>
        /// <param name="objRegisterRect"></param>
        /// <param name="text"></param>
        private void UpdateSecondaryCmtHeightAndY(SYMBOL_MODE mode, ObjBlock objBlock, int cmtCompactOffsetY, bool showRegisterCmt, Rect objRegisterRect, ObjectTextBase text)
        {
            // Only address comments in the mixed mode move. Outside function blocks they take
            // SecondaryCmtHeight as height, and when register comments are shown their bottom sits
            // at the register row's top, moved down by the 4-pixel nudge.
            if (text is ObjSymbolAddressComment)
            {
                ObjSymbolAddressComment cmt = (text as ObjSymbolAddressComment);
                //Note: For the address comment situation, the fixed COMMENT_MAX_HEIGHT is needed to avoid y-offset of SYMBOL_AND_DEVICE_COMMENT
                if (mode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT && cmt.IsForAddress)
                {
                    //20160531: 固定為COMMENT_MAX_HEIGHT, 避免QSYMBOL_AND_DEVICE_COMMENT的內容可能置中, y offset
                    if (objBlock == null)
                    {
                        text.Height = SecondaryCmtHeight;
                    }

                    text.Y = showRegisterCmt ? objRegisterRect.Y - text.Height + cmtCompactOffsetY : text.Y;
                }
            }
        }

        /// <summary>
        /// Default case: 
        /// a. (Full View) SYMBOL_AND_DEVICE_COMMENT mode and the block is not a inline symbol comment block, the registerRect of sub editor is above MaxCommentsHeight
        /// :since the position of SYMBOL_AND_DEVICE_COMMENT maybe did not be set as MaxCommentsHeight, the string comment is position in the middle of SymbolArea & editor. by 20160721
        /// b. other mode, the mode is not like situation a.
        /// </summary>
        /// <param name="registerYOffset"></param>
        /// <returns></returns>
        private double GetAddressInfoYOffsetForMixMode(double registerYOffset)
        {
            // Lift of the register row in the mixed mode: primary comment height plus the register
            // row, so the row sits above the editor.
            return PrimaryCmtHeight + registerYOffset;
        }

        /// <summary>
        /// Editor Y position of a block pin
        /// </summary>
        /// <param name="graphModel"></param>
        /// <param name="baseY"></param>
        /// <param name="edtHeight"></param>
        /// <param name="inoutIdx"></param>
        /// <returns></returns>
        private double GetBlockPinEditorY(GraphicProgCanvasData graphModel, double baseY, double edtHeight, int inoutIdx)
        {
            // The leading rows depend on the model's current mode and comment flags.
            int yShiftCount = GetBlockPinEditorYShfitCount(graphModel);
            return CalculateEditorYoffset(baseY, edtHeight, inoutIdx, yShiftCount, graphModel.IsShowRegisterComment, graphModel.SymbolMode, graphModel.IsShowVarComment);
        }

        private static double GetBlockPinCommentY(ObjectTextBase pinEditor, int cmtCompactOffsetY)
        {
            // A null editor gives 0; otherwise the comment sits one editor height above the
            // editor, moved down by the offset.
            double objPinCmtY = 0;
            if (pinEditor != null)
            {
                objPinCmtY = pinEditor.Y - pinEditor.Height + cmtCompactOffsetY;
            }

            return objPinCmtY;
        }

        private static int GetBlockPinEditorYShfitCount(GraphicProgCanvasData graphModel)
        {
            // Leading rows: in the mixed mode 1 plus the number of comment kinds shown (1 to 3);
            // in other modes 1 if any comment kind shows, else 0.
            int yShiftCount = 0;
            if (graphModel.SymbolMode == SYMBOL_MODE.SYMBOL_AND_DEVICE_COMMENT)
            {
                if (graphModel.IsShowVarComment && graphModel.IsShowRegisterComment)
                {
                    yShiftCount = 3;
                }
                else if (graphModel.IsShowVarComment || graphModel.IsShowRegisterComment)
                {
                    yShiftCount = 2;
                }
                else
                {
                    yShiftCount = 1;
                }
            }
            else
            if (graphModel.IsShowVarComment || graphModel.IsShowRegisterComment)
            {
                yShiftCount = 1;
            }
            return yShiftCount;
        }

        #region Relative size
        public double GetSymbolWidth()
        {
            return SymbolWidth;
        }
        public void SetSymbolWidth(double width)
        {
            // Accepted only for the default, proportional or manual width types, and switches the
            // shared text pattern to the proportional font. Under monospace the call is ignored.
            var op = ProgrammingSettingOption.Instance().OperandWidthType;
            if (op == GraphicalLanguageComponentWidthType.Default 
                || op == GraphicalLanguageComponentWidthType.Proportional
                || op == GraphicalLanguageComponentWidthType.Manual)
            {
                TextPattern.Instance().FontFamily = TextPattern.ProportionalFont;
                SymbolWidth = width;
            }
        }

        public int GetOperandChars()
        {
            return OperandChars;
        }
        public void SetOperandChars(int charsAmount)
        {
            // Works only under monospace: the font switches to monospace and SymbolWidth becomes
            // chars × measured glyph width, for example 10 × 8.5 = 85.
            var op = ProgrammingSettingOption.Instance().OperandWidthType;
            if (op == GraphicalLanguageComponentWidthType.Monospace)
            {
                TextPattern.Instance().FontFamily = TextPattern.MonospaceFont;
                OperandChars = charsAmount;
                SymbolWidth = GetOperandWidth(charsAmount);
            }
        }
        private double GetOperandWidth(int charsAmount)
        {
            // Operands are measured with UltraBold glyphs at the standard text height; block
            // widths use Normal weight.
            OperandMonospaceWidth = TextPattern.GetMonospaceCharWidth(FontWeights.UltraBold, TextPattern.StdTextHeight);
            return (charsAmount * OperandMonospaceWidth);
        }

        public double GetBlockWidth()
        {
            return BlockWidth;
        }
        public void SetBlockWidth(double width)
        {
            // Same width-type rule as SetSymbolWidth, applied to block bodies.
            var op = ProgrammingSettingOption.Instance().BlockWidthType;
            if (op == GraphicalLanguageComponentWidthType.Default  
                || op == GraphicalLanguageComponentWidthType.Proportional
                || op == GraphicalLanguageComponentWidthType.Manual)
            {
                TextPattern.Instance().FontFamily = TextPattern.ProportionalFont;
                BlockWidth = width;
            }
        }

        public int GetBlockChars()
        {
            return BlockChars;
        }
        public void SetBlockChars(int charsAmount)
        {
            // Works only under monospace: BlockWidth becomes chars × measured glyph width.
            var op = ProgrammingSettingOption.Instance().BlockWidthType;
            if (op == GraphicalLanguageComponentWidthType.Monospace)
            {
                TextPattern.Instance().FontFamily = TextPattern.MonospaceFont;
                BlockChars = charsAmount;
                BlockWidth = GetBlockWidth(charsAmount);
            }
        }
        private double GetBlockWidth(int charsAmount)
        {
            // The measured Normal-weight glyph width is kept in BlockMonospaceWidth before it is
            // multiplied.
            BlockMonospaceWidth = TextPattern.GetMonospaceCharWidth(FontWeights.Normal, TextPattern.StdTextHeight);
            return (charsAmount * BlockMonospaceWidth);
        }
        #endregion

    }
}
