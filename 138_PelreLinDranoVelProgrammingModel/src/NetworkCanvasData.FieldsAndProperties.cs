/*
 * Keeps the state of one network on the editing canvas and works on its tree of blocks. Blocks
 * holds the top-level blocks. Normal blocks are leaves, while branch and continuous blocks hold
 * nested BlockParts, so breakpoint counting, breakpoint removal, object collection and copying all
 * switch on BlockType and recurse. The position is stored as whole numbers in nStartX, nStartY and
 * nEndY, and the height is always derived as nEndY minus nStartY. Selection, enabled and editable
 * flags choose which colouring routine runs over the background items and blocks. Height and label
 * changes are reported through eventObject so that the networks below can be moved.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows.Controls;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address;
using System.Windows.Media;
using System.Windows.Markup;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Windows.Controls.Primitives;
using PelreLin.DranoVel.Programming.GraphicLangModel;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region Fields

        /// <summary>
        /// previousSearchDirection
        /// </summary>
        private SearchDirection previousSearchDirection = SearchDirection.Next;
        /// <summary>
        /// findBlockIndex
        /// </summary>
        private int findBlockIndex = -1;
        /// <summary>
        /// endFindBlockIndex
        /// </summary>
        private int endFindBlockIndex = -1;
        /// <summary>
        /// findObjs
        /// </summary>
        private List<ObjectBase> findObjs = new List<ObjectBase>();
        /// <summary>
        /// blockSizeDef
        /// </summary>
        private BlockSize blockSizeDef = BlockSize.Instance();
        /// <summary>
        /// BlocksPosition
        /// </summary>
        private Dictionary<Point, IObject> BlocksPosition = new Dictionary<Point, IObject>();
        /// <summary>
        /// ObjsPosition
        /// </summary>
        private Dictionary<Rect, IObject> ObjsPosition = new Dictionary<Rect, IObject>();
        /// <summary>
        /// DiffYPosThreshhold
        /// </summary>
        private double DiffYPosThreshhold = 23d;
        /// <summary>
        /// DiffXPosThreshhold
        /// </summary>
        private double DiffXPosThreshhold = 10d;
        /// <summary>
        /// DEFAULT_MAX_OBJECT_STRAIGHT_DISTANCE
        /// </summary>
        private double DEFAULT_MAX_OBJECT_STRAIGHT_DISTANCE = 2000d;
        /// <summary>
        /// HitObjsID
        /// </summary>
        public List<long> HitObjsID = new List<long>();
        /// <summary>
        /// 見Enabled
        /// </summary>
        private bool bEnabled = true;
        /// <summary>
        /// 見Editable
        /// </summary>
        private bool isEditable = true;
        /// <summary>
        /// 見Width
        /// </summary>
        private double width = NetworkSize.SIZE.Width;
        #endregion

        #region Properties

        /// <summary>
        ///  Calculate breakpoint qty 以及 function
        /// </summary>
        /// <returns>qty</returns>
        public int BreakpointCount()
        {
            // Counts breakpoints across the whole tree. A top-level normal block adds 1 when its
            // IsBreakPoint is set, and a branch or continuous block adds whatever its own
            // BreakpointCount returns for its nested parts. For example, two normal blocks with
            // one marked, plus a branch reporting 2, give 3. Block types not listed in the switch
            // add nothing.
            int counter = 0;
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        // Relies on every BLOCK_NORMAL entry being a BlockCanvasData; for any
                        // other type the as-cast yields null before IsBreakPoint is read.
                        if ((block as BlockCanvasData).IsBreakPoint)
                        {
                            counter++;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        counter += block.BreakpointCount();//按照breakpoint遞迴找到底層的block
                        break;
                }
            }
            return counter;
        }

        /// <summary>
        /// 取得网路中所有物件集合
        /// </summary>
        /// <returns>网路中物件集合</returns>
        public List<ObjectBase> BlockItems(bool visibleOnlyItems = false)
        {
            // The list is built fresh on each call, so callers may change it without touching the
            // blocks. With visibleOnlyItems set, a hidden network returns this empty list at once
            // instead of its objects.
            List<ObjectBase> objs = new List<ObjectBase>();
            if(visibleOnlyItems && !IsShowNetwork)
            {
                return objs;
            }

            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // For a branch, the branch's own parts (hit rectangles and branch lines)
                        // go in before its block objects. DeleteBlockItems adds the same two
                        // groups in the opposite order.
                        BlockBranchData branch = block as BlockBranchData;
                        objs.AddRange(branch.GetBranchObjs());
                        objs.AddRange(block.GetBlockObjs());
                        break;
                    case BLOCK_TYPE.BLOCK_NORMAL:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        objs.AddRange(block.GetBlockObjs());
                        break;
                }
            }

            return objs;
        }
        /// <summary>
        /// 取得网路中必删去的所有物件集合
        /// </summary>
        /// <returns>网路中物件集合</returns>
        public List<ObjectBase> DeleteBlockItems()
        {
            // Collects the same objects as BlockItems, with two differences: IsShowNetwork is
            // ignored, and normal blocks whose coil is read-only are left out, so deleting the
            // network keeps those blocks.
            List<ObjectBase> objs = new List<ObjectBase>();
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        BlockBranchData branch = block as BlockBranchData;
                        objs.AddRange(block.GetBlockObjs());
                        objs.AddRange(branch.GetBranchObjs());
                        break;
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        // Normal blocks are collected unless they hold a read-only coil. A missing
                        // coil gives null, and ?? turns that into false before the negation. So a
                        // normal block with no coil is collected, and one with a read-only coil is
                        // left out of the delete set.
                        if (!((((block as BlockCanvasData).FindBlockPart(OBJECT_TYPE.COIL, HIT_TYPE.NONE) as ObjCoil)?.IsReadOnly) ?? false))
                        {
                            objs.AddRange(block.GetBlockObjs());
                        }
                        break;
                    // Continuous blocks are added whole. The read-only coil check applies only to
                    // top-level normal blocks, not to normal blocks nested inside branch or
                    // continuous blocks.
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        objs.AddRange(block.GetBlockObjs());
                        break;
                }
            }

            return objs;
        }
        /// <summary>
        /// ID lists
        /// </summary>
        public long ID
        {
            get { return _id; }
            set
            {
                // Only the backing field changes. HitObjsID keeps the ID given to the constructor,
                // so setting ID again later leaves that list holding the old value.
                if (_id != value)
                {
                    _id = value;
                }
            }
        }

        /// <summary>
        /// 取得背景繪物件集合
        /// </summary>
        public List<ObjectBase> BackgroundItems
        {
            get
            {
                // The list is created on first read, so this property never returns null and every
                // later caller shares the same list instance.
                if (backgroundItems == null)
                {
                    backgroundItems = new List<ObjectBase>(); // 手動元件
                }
                return backgroundItems;
            }
        }

        /// <summary>
        /// 取得前景繪物件集合
        /// </summary>
        public List<UIElement> ForegroundItems
        {
            get
            {
                // Created lazily in the same way as BackgroundItems. Callers get one shared list
                // that is never null.
                if (foregroundItems == null)
                {
                    foregroundItems = new List<UIElement>(); // 自動元件
                }
                return foregroundItems;
            }
        }

        /// <summary>
        ///  取得區塊集合
        /// </summary>
        public List<ObjectBase> Blocks
        {
            get
            {
                // The block tree's top level. It is created on first read, so the loops over
                // Blocks see an empty list rather than null on a new network.
                if (blocks == null)
                {
                    blocks = new List<ObjectBase>();
                }
                return blocks;
            }
        }

        /// <summary>
        /// Search Result 相關的元件再次反灰設定
        /// </summary> 
        private Rect SelectedArea = Rect.Empty;

        /// <summary>
        /// 取得与设定HighlightArea
        /// </summary>
        public Rect HighlightArea
        {
            get;
            set;
        }

        /// <summary>
        /// 取得与设定引用ID
        /// </summary>
        public long PreviousRefID
        {
            get { return previousRefID; }
            set
            {
                if (previousRefID != value)
                {
                    previousRefID = value;
                }
            }
        }
        /// <summary>
        /// 取得与设定引用方向
        /// </summary>
        public INSERT_DIRECTION RefDirection
        {
            get;
            set;
        }

        /// <summary>
        /// 取得区域坐标
        /// </summary>
        public Rect Area
        {
            get
            {
                // Refreshes the area field from the current position and size on each read, so it
                // never goes stale after X, Y, Width or Height change.
                area.X = X;
                area.Y = Y;
                area.Width = Width;
                // A Rect rejects a negative height, so an inverted span is clamped to 0. For
                // example, nStartY 100 and nEndY 80 give Height -20, and the area gets height 0.
                area.Height = Height < 0 ? 0 : Height;
                return area;
            }
        }
        /// <summary>
        /// 取得与设定X
        /// </summary>
        public double X
        {
            get
            {
                return nStartX;
            }
            set
            {
                // The comparison is made against the double value, but only the truncated value is
                // stored. Setting 12.7 stores 12, and the getter then returns 12.
                if (nStartX != value)
                {
                    nStartX = (int)value;
                }
            }
        }

        // 方块区域
        /// <summary>
        /// X结束点
        /// </summary>
        public double XExtendEnd { get; set; }
        /// <summary>
        /// 取得与设定Y
        /// </summary>
        public double Y
        {
            get
            {
                return nStartY;
            }
            set
            {
                // Moves both ends so the height stays the same. For example, with start 100 and
                // end 160 (height 60), setting Y to 200 gives end 260 and start 200.
                if (nStartY != value)
                {
                    // nEndY must be computed before nStartY changes, because Height is read from
                    // both. If the order were reversed in the example above, Height would read 160
                    // - 200 = -40 and the end would stay at 160, shrinking the network.
                    nEndY = (int)value + (int)Height;
                    nStartY = (int)value;
                }
            }
        }

        /// <summary>
        /// 取得与设定Width
        /// </summary>
        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                // Stored truncated, like X and Y. The initial value from NetworkSize.SIZE.Width is
                // kept as it is until the first assignment.
                if (width != value)
                {
                    width = (int)value;
                }
            }
        }

        /// <summary>
        /// 取得与设定Height
        /// </summary>
        public double Height
        {
            get
            {
                // Height has no field of its own. It is the distance between the two stored ends,
                // so any change to nStartY or nEndY changes it.
                return nEndY - nStartY;
            }
            set
            {
                // Keeps the top fixed and moves the bottom. Nothing is compared and no event is
                // raised; SetHeight is the variant that can notify other networks.
                nEndY = nStartY + (int)value;
            }
        }

        /// <summary>
        /// 设定高度
        /// </summary>
        /// <param name="height">高度</param>
        /// <param name="isOffsetAllObjs">全部物件是否偏移量</param>
        public void SetHeight(double height, bool isOffsetAllObjs = false)
        {
            if (isOffsetAllObjs)    //為了避免重複計算會導致順序出錯,所以過濾掉長度一樣的
            {
                // Only an actual change triggers the two events. Without this check, repeated
                // calls would report a zero offset and recompute the remaining networks again for
                // nothing.
                if (height != nEndY - nStartY)
                {
                    // The offset is taken before nEndY moves and from the untruncated request. For
                    // example, an old span of 100..160 resized to 90 gives offset 30 and an end of
                    // 190. A request of 90.5 reports 30.5 while the stored height becomes 90.
                    double offset = height - (nEndY - nStartY);
                    nEndY = nStartY + (int)height;
                    eventObject.OnUpdateNetworkHeightEvent(ID, offset);
                    eventObject.OnCalculateUpdateRemainingNetworksHandler(ID);
                }
            }
            else
            {
                if (height != nEndY - nStartY)
                {
                    nEndY = nStartY + (int)height;
                }
            }
        }

        /// <summary>
        /// 取得与设定IsSelected
        /// </summary>
        public bool IsSelected       // 网路选择
        {
            get { return bSel; }
            set
            {
                // Only the flag is stored. The colouring is done by Select, UnSelect and their
                // disabled variants, and each of those also sets this flag.
                if (bSel != value)
                {
                    bSel = value;
                }
            }
        }

        /// <summary>
        /// 取得与设定Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return bEnabled;
            }
            set
            {
                if (isEditable == false) { return; } //屬性設定為不可編輯,則不會有任何反應
                // The new enabled state and the current selection pick one of four colouring
                // routines: enabled and selected runs Select, enabled and unselected runs
                // UnSelect, disabled and selected runs SelectDisabled, and disabled and unselected
                // runs UnSelectDisabled. The editable guard above has already passed, so their own
                // guards pass too.
                if (bEnabled != value)
                {
                    bEnabled = value;
                    if (bEnabled)
                    {
                        if (IsSelected)
                        {
                            Select();
                        }
                        else
                        {
                            UnSelect();
                        }
                    }
                    else
                    {
                        if (IsSelected)
                        {
                            SelectDisabled();
                        }
                        else
                        {
                            UnSelectDisabled();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重新依照網路可編輯狀態設定顏色
        /// </summary>
        public void ReloadNeworkColorByEditable()
        {
            // Recolours only the background items and always uses an unselected variant, whatever
            // IsSelected holds. The checks run in order: editable and enabled gives the normal
            // colours; disabled gives the disabled colours whatever the editability; what remains,
            // enabled but not editable, gives the monitored colours.
            if (isEditable == true && bEnabled == true)
            {
                foreach (IObject eachItem in BackgroundItems)
                {
                    UnSelectObj(eachItem);
                }
            }
            else if (bEnabled == false)
            {
                // Reached whenever the network is disabled, including the case where it is also
                // not editable, so disabled takes priority over the monitored look.
                foreach (IObject eachItem in BackgroundItems)
                {
                    UnSelectDisableObj(eachItem);
                }
            }
            else// (isEditable==false)
            {
                // The only case left here is enabled and not editable.
                foreach (IObject eachItem in BackgroundItems)
                {
                    MonitoredObj(eachItem);
                }
            }

        }

        /// <summary>
        /// 取得与设定Editable
        /// </summary>
        public bool Editable
        {
            get
            {
                return isEditable;
            }
            set
            {
                if (isEditable != value)
                {
                    isEditable = value;
                }
                // Runs even when the value did not change, so assigning the current value again
                // re-applies the background colours.
                ReloadNeworkColorByEditable();
            }
        }

        /// <summary>
        /// member for master code
        /// </summary>
        public double DefaultHeight
        {
            get
            {
                // Starts from the body height and adds the label height when the label is shown.
                double dEndY = NetworkSize.BODY_SIZE.Height;
                if (bLabeled)
                {
                    dEndY = dEndY + NetworkSize.LABEL_SIZE.Height;
                }

                if (bCmnt)
                {
                    // When a comment is present, the result is replaced rather than added to. The
                    // title, the comment spacing and the comment height become the whole value, so
                    // the body and label heights are dropped.
                    dEndY = NetworkSize.TITLE_SIZE.Height + NetworkSize.COMMENT_SPACE + NetworkSize.COMMENT_SIZE.Height;
                }
                return dEndY;
            }
        }
        /// <summary>
        /// member for master code
        /// </summary>
        /// <returns></returns>
        public IBoundary Boundary()
        {
            // The network is itself the IBoundary it implements, so the same instance is returned.
            return this;
        }

        /// <summary>
        /// 區域選取內的blocks
        /// </summary>
        public List<ObjectBase> SelectedAreaBlocks
        {
            get { return selectedAreaBlocks; }
        }

        /// <summary>
        /// 取得第一個被選取的block的id
        /// </summary>
        public long FirstSelectedBlock
        {
            get;
            set;
        }
        /// <summary>
        /// 取得xml的資料
        /// </summary>
        public XElement RowData { get { return rowData; } }
        /// <summary>
        /// 取得與設定用來標記是由parse解析過的元素
        /// </summary>
        public bool IsParserXml { get; set; }

        /// <summary>
        /// 是否在Edit畫面上隱藏或顯示Network畫面
        /// </summary>
        public bool IsShowNetwork
        {
            // Defaults to shown. When it is false, BlockItems(true) returns an empty list, and
            // showing or hiding the label does not change the height.
            get;
            set;
        } = true;

        /// <summary>
        /// 取得与设定FoldingOutHeight
        /// </summary>
        public double FoldingOutHeight
        {
            get;
            set;
        } = NetworkSize.BODY_SIZE.Height;

        /// <summary>
        /// 是否顯示Network的Highlight，一個VD中，只有正在編輯中的Network需要顯示，其他的不需要顯示
        /// 本來Highlight一直顯示，目的是為了要找尋Start/Over，但同一時間只有在編輯一個Network，顯示一個Network的Start/Over就可以了
        /// </summary>
        public bool IsShowActiveShape
        {
            get;
            set;
        }
        #endregion
        #region Constructor

        /// <summary>
        /// 取得object节点
        /// </summary>
        /// <param name="width">画布的宽度</param>
        /// <param name="nID">Network的ID</param>
        /// <param name="eventObject">事件物件</param>
        public NetworkCanvasData(long nID, double width, INetworkEventObject eventObject)
        {
            // eventObject must be stored first, because ProjectEventObject is read from it on the
            // next line. It must therefore not be null.
            this.eventObject = eventObject;
            ProjectEventObject = eventObject.ProjectEventObject;
            ID = nID;
            // The hit list starts with the network's own ID.
            HitObjsID.Add(nID);
            HitObjType = HIT_TYPE.FROM_NETWORK;
            // Goes through the property, so the canvas width is truncated to a whole number. Y and
            // the height keep the values the fields start with.
            Width = width;
        }

        /// <summary>
        /// 取得object节点
        /// </summary>
        /// <param name="rowData">取得object节点</param>
        public NetworkCanvasData(XElement rowData, double Y = 0)
        {
            // Keeps the XML element as RowData. ID and eventObject are not set by this
            // constructor.
            HitObjType = HIT_TYPE.FROM_NETWORK;
            this.rowData = rowData;
            // The Y setter also moves nEndY by the current derived height, so the network starts
            // at the given Y.
            this.Y = Y;
        }
        #endregion

        #region Event
        private void RaiseEvent(EventHandler notification)
        {
            // The delegate is copied to a local before the null check, so the call uses the same
            // handler list that was checked. Handlers receive this network and EventArgs.Empty.
            EventHandler handler = notification;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion
        #region Public Function

        /// <summary>
        /// 复制一个新的object
        /// </summary>
        /// <param name="Colors">color表</param>
        /// <param name="ID">圖元代號</param>
        /// <returns>复制完成的新object</returns>
        public NetworkCanvasData Copy(Dictionary<int, System.Drawing.Color> Colors, long ID = 0)
        {
            // 生成新 Network 物件
            NetworkCanvasData cpNW = new NetworkCanvasData(ID == 0 ? Utilities.GetUUID() : ID, this.Width, this.eventObject);
            // An ID of 0 means that a fresh UUID is used. IsLoad is set on the new network before
            // CreateNetworkCanvasData runs.
            cpNW.IsLoad = true;
            // The label, title and comment lookups on the copy at the end of this method expect
            // this call to have filled the copy's background items with those objects.
            CreateNetworkCanvasData(cpNW, null, 0, Colors);

            // 迭代圖片資料複製到新的 Network 物件中
            foreach (BlockBase blockObj in this.Blocks)
            {
                // Each normal block is copied through the single-block overload and each branch
                // through the branch overload. Each copy gets its own new ID.
                switch (blockObj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData blockTemp = CopyBlock(blockObj as BlockCanvasData);
                        cpNW.Blocks.Add(blockTemp);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        BlockBranchData branchData = CopyBlock(blockObj as BlockBranchData, cpNW);
                        cpNW.Blocks.Add(branchData);
                        break;
                }
            }
            // Geometry is copied after the blocks. The Y setter first moves the end by the copy's
            // current height, and the Height assignment then sets the end from the source's
            // height, so the copy ends with the source's span. For example, a source spanning
            // 100..160 gives a copy spanning 100..160.
            cpNW.X = this.X;
            cpNW.Y = this.Y;
            cpNW.Width = this.Width;
            cpNW.Height = this.Height;

            //複製label內容
            ObjNetworkLabelEditor obj = this.FindBackgroundObject(OBJECT_TYPE.NW_LABEL) as ObjNetworkLabelEditor;
            (cpNW.FindBackgroundObject(OBJECT_TYPE.NW_LABEL) as ObjNetworkLabelEditor).Text = obj.Text;

            //複製title內容
            ObjNetworkTitleEditor objTitle = this.FindBackgroundObject(OBJECT_TYPE.NW_HEAD) as ObjNetworkTitleEditor;
            (cpNW.FindBackgroundObject(OBJECT_TYPE.NW_HEAD) as ObjNetworkTitleEditor).Text = objTitle.Text;

            //複製comment內容
            ObjNetworkCommentEditor objComment = this.FindBackgroundObject(OBJECT_TYPE.NW_COMMENT) as ObjNetworkCommentEditor;
            (cpNW.FindBackgroundObject(OBJECT_TYPE.NW_COMMENT) as ObjNetworkCommentEditor).Text = objComment.Text;

            return cpNW;
        }

        /// <summary>
        /// 网路内容 複製到一帶ID的網路
        /// </summary>
        /// <param name="result">结果(參考類型)</param>
        /// <param name="graphModel">前端圖像資料</param>
        /// <returns>如果完成返回TRUE(其他返回FALSE)</returns>
        public bool TryCloneNetworkForPrinting(GraphicProgCanvasData graphModel, out NetworkCanvasData result)
        {
            // result is null whenever false is returned, so callers can test either one.
            result = null;

            if (graphModel != null)
            {
                // The three steps run in order: an initial network is built from the model and its
                // Colors, the data is synced into it, and then the cloned blocks are added. Once
                // graphModel is non-null, true is returned.
                result = GetInitialNetworkDataForPrinting(graphModel, graphModel.Colors);
                SyncNetworkDataForPrinting(graphModel, result);
                AddCloneNetworkBlocksForPrinting(result);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 复制block
        /// </summary>
        /// <param name="srcBlock">复制源</param>
        /// <param name="cpNW">连续Block所属network</param>
        /// <returns>复制的block的新实例子</returns>
        private BlockContinuousData CopyBlock(BlockContinuousData srcBlock, NetworkCanvasData cpNW)
        {
            // Nested normal and branch parts are copied first, because the new container is built
            // from the finished list. Other part types are not copied.
            List<ObjectBase> ContinuBlockParts = new List<ObjectBase>();
            foreach (BlockBase blockPart in srcBlock.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData blockTemp = CopyBlock(blockPart as BlockCanvasData);
                        ContinuBlockParts.Add(blockTemp);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        BlockBranchData branchData = CopyBlock(blockPart as BlockBranchData, cpNW);
                        ContinuBlockParts.Add(branchData);
                        break;
                }
            }

            // The copy gets a fresh UUID and does not reuse the source ID.
            BlockContinuousData cpBlock = new BlockContinuousData(Utilities.GetUUID(), ContinuBlockParts, OBJECT_TYPE.CONTINUOUS);
            cpBlock.X = srcBlock.X;
            cpBlock.Y = srcBlock.Y;
            cpBlock.Width = srcBlock.Width;
            cpBlock.Height = srcBlock.Height;

            // Parent can only be set after the container exists. Without this loop, the copied
            // parts would have no Parent set to the new container.
            foreach (var item in ContinuBlockParts)
            {
                (item as BlockBase).Parent = cpBlock;
            }

            return cpBlock;
        }

        /// <summary>
        /// 复制block
        /// </summary>
        /// <param name="srcBlock">复制源</param>
        /// <param name="cpNW">分支Block所属network</param>
        /// <returns>复制的block的新实例子</returns>
        private BlockBranchData CopyBlock(BlockBranchData srcBlock, NetworkCanvasData cpNW)
        {
            // The same UUID is used for the new branch block and for every hit rectangle and
            // branch line copied into it.
            long uuid = Utilities.GetUUID();
            List<ObjectBase> branchBlockParts = new List<ObjectBase>();
            foreach (BlockBase blockPart in srcBlock.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData blockTemp = CopyBlock(blockPart as BlockCanvasData);
                        branchBlockParts.Add(blockTemp);
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        BlockContinuousData continBlockTemp = CopyBlock(blockPart as BlockContinuousData, cpNW);
                        branchBlockParts.Add(continBlockTemp);
                        break;
                }
            }

            // Branch parts are rebuilt by type. Only hit rectangles and branch lines are copied,
            // and any other part type is left out.
            List<ObjectBase> branchParts = new List<ObjectBase>();
            foreach (IObject branchPart in srcBlock.BranchParts)
            {
                switch (branchPart.ObjectType)
                {
                    case OBJECT_TYPE.HITRECTANGLE_INNETWORK:
                        ObjHitRect rect = branchPart as ObjHitRect;
                        ObjHitRect cpRect = new ObjHitRect(uuid, rect.HitType);
                        cpRect.ParentNetwork = this;// 在复制分支之前没有附父节点，有关联操作的地方报错，保险起见，附上父节点
                        cpRect.ParentObjectType = srcBlock.ObjectType;
                        cpRect.X = rect.X;
                        cpRect.Y = rect.Y;
                        // A width of negative infinity is stored as 0 in the copy. Every other
                        // width is copied unchanged.
                        cpRect.Width = rect.Width == double.NegativeInfinity ? 0 : rect.Width;
                        cpRect.Height = rect.Height;
                        // Indexes the source network's first background item, so BackgroundItems
                        // must not be empty here.
                        BindingEventHandler(cpRect, BackgroundItems[0]);
                        branchParts.Add(cpRect);
                        break;
                    case OBJECT_TYPE.BRANCH:
                        ObjBranchLine line = branchPart as ObjBranchLine;
                        ObjBranchLine cpLine = new ObjBranchLine(uuid, line.HitType, true);
                        cpLine.ParentNetwork = this;
                        cpLine.X = line.X;
                        cpLine.Y = line.Y;
                        cpLine.Width = line.Width;
                        cpLine.Height = line.Height;
                        // Both visibilities are copied so that a folded or hidden branch line
                        // looks the same in the copy.
                        cpLine.Visibility = line.Visibility;
                        cpLine.FoldingOutVisibility = line.FoldingOutVisibility;
                        branchParts.Add(cpLine);
                        break;
                }
            }

            BlockBranchData cpBlock = new BlockBranchData(uuid, branchBlockParts, OBJECT_TYPE.BRANCH, branchParts);
            // Handlers are bound before the geometry and flags are copied over from the source.
            BindingBranchBlockHandler(cpBlock);
            cpBlock.X = srcBlock.X;
            cpBlock.Y = srcBlock.Y;
            cpBlock.Width = srcBlock.Width;
            cpBlock.Height = srcBlock.Height;
            // These three flags are copied as they are; the copy does not recompute them.
            cpBlock.IsExistCloseBranch = srcBlock.IsExistCloseBranch;
            cpBlock.IsTopOutlinkBranch = srcBlock.IsTopOutlinkBranch;
            cpBlock.IsTopInlinkBranchOnLastPosision = srcBlock.IsTopInlinkBranchOnLastPosision; //加入上一个BOX产生的位置位置是在

            // Points the copied parts at the new branch block rather than the source branch. This
            // is done in the same way as in the continuous overload.
            foreach (var item in branchBlockParts)
            {
                (item as BlockBase).Parent = cpBlock;
            }

            return cpBlock;
        }

        /// <summary>
        /// 复制block
        /// </summary>   
        /// <param name="srcBlock">复制源</param>
        /// <param name="isCreateNewID">是否要创新的ID(Default为True)</param>
        /// <returns>复制的block的新实例子</returns>
        private BlockCanvasData CopyBlock(BlockCanvasData srcBlock, bool isCreateNewID = true)
        {
            // The source ObjectType selects the factory method. With isCreateNewID false, the
            // source's long ID is turned into a Guid so the copy keeps its identity; otherwise the
            // factory gets no reused ID. Each case then copies X, Y, Width and Height. An object
            // type with no case leaves cpBlock null, and null is returned.
            BlockCanvasData cpBlock = null;
            switch (srcBlock.ObjectType)
            {
                case OBJECT_TYPE.CONTACT: // 系列开关
                    if (isCreateNewID)
                    {
                        cpBlock = CreateSeriesSwitch(srcBlock.ContactType(srcBlock), srcBlock.ContactValue(srcBlock), new Guid()) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateSeriesSwitch(srcBlock.ContactType(srcBlock), srcBlock.ContactValue(srcBlock), Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.COIL: // 线圈
                    if (isCreateNewID)
                    {
                        cpBlock = CreateCoil(srcBlock.CoilType(srcBlock), srcBlock.CoilValue(srcBlock), false) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateCoil(srcBlock.CoilType(srcBlock), srcBlock.CoilValue(srcBlock), false,Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.JUMP: // 跳跃
                    if (isCreateNewID)
                    {
                        cpBlock = CreateJump(srcBlock.JumpValue(srcBlock)) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateJump(srcBlock.JumpValue(srcBlock), Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.TRIGGER:
                    if (isCreateNewID)
                    {
                        cpBlock = CreateTrigger(srcBlock.TriggerType(srcBlock)) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateTrigger(srcBlock.TriggerType(srcBlock), Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.TRIGGER_FB:
                    if (isCreateNewID)
                    {
                        cpBlock = CreateTriggerFb(srcBlock.TriggerType(srcBlock), srcBlock.TriggerValue(srcBlock)) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateTriggerFb(srcBlock.TriggerType(srcBlock), srcBlock.TriggerValue(srcBlock), Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.API: // API
                    BlockInfo tmpBlockInfo = srcBlock.GetBlockInfo();
                    if (isCreateNewID)
                    {
                        cpBlock = CreateBlock(tmpBlockInfo, INSTRUCTION_TYPE.INSTR_API_BLOCK) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateBlock(tmpBlockInfo, INSTRUCTION_TYPE.INSTR_API_BLOCK, Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.FUNCTIONBLOCK: // 功能块
                    BlockInfo tmpFunctionBlockInfo = srcBlock.GetBlockInfo();
                    //如果是function block或是subprogram需判斷來源功能塊實例宣告在(V00.00.18備忘錄確認，只有FB,SUBPGRAM copy,paste會產生相同VD號碼之實例宣告)
                    bool result = false;
                    // The instance-exists flag is overwritten only when the handler returns true.
                    // Otherwise the value from GetBlockInfo is kept.
                    if (eventObject.OnIsFunctionBlockInstanceExistHandler(tmpFunctionBlockInfo.Name, ref result))
                    {
                        tmpFunctionBlockInfo.IsInstanceDecalreExist = result;
                    }
                    if (isCreateNewID)
                    {
                        cpBlock = CreateBlock(tmpFunctionBlockInfo, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateBlock(tmpFunctionBlockInfo, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK, Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.SUBPROGRAM: // 子程序
                    BlockInfo tmpSubprogramInfo = srcBlock.GetBlockInfo();
                    // A subprogram copy always starts with the instance-declare flag cleared. No
                    // check is made for an existing instance.
                    tmpSubprogramInfo.IsInstanceDecalreExist = false;
                    if (isCreateNewID)
                    {
                        cpBlock = CreateBlock(tmpSubprogramInfo, INSTRUCTION_TYPE.INSTR_FUNCTION) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateBlock(tmpSubprogramInfo, INSTRUCTION_TYPE.INSTR_FUNCTION, Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.COMMAND: // 命令
                    BlockInfo tmpCommandInfo = srcBlock.GetBlockInfo();
                    if (isCreateNewID)
                    {
                        cpBlock = CreateBlock(tmpCommandInfo, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateBlock(tmpCommandInfo, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK, Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
                case OBJECT_TYPE.INLINE: // 内联对象
                    BlockInfo tmpInlineInfo = srcBlock.GetBlockInfo();
                    if (isCreateNewID)
                    {
                        // The copy is always created with the ST inline kind, whatever inline kind
                        // the source block has.
                        cpBlock = CreateInlineBlock(tmpInlineInfo, INLINE_BLOCK_TYPE.ST) as BlockCanvasData;
                    }
                    else
                    {
                        cpBlock = CreateInlineBlock(tmpInlineInfo, INLINE_BLOCK_TYPE.ST, Utilities.LongToGuid(srcBlock.ID)) as BlockCanvasData;
                    }
                    cpBlock.X = srcBlock.X;
                    cpBlock.Y = srcBlock.Y;
                    cpBlock.Width = srcBlock.Width;
                    cpBlock.Height = srcBlock.Height;
                    break;
            }

            //刷新电路形状以及工具提示文本
            if (cpBlock != null)
            {
                // The copy takes its validity from the source's shape part, which refreshes its
                // shape and tooltip. The source must have a shape part for this to work.
                bool isValid = (srcBlock.FindBlockShapePart() as ObjectBase).IsValidUsage;
                BlockCanvasData.SetBlockValidState(cpBlock, isValid);
            }

            return cpBlock;
        }
        /// <summary>
        /// 复制Network reference
        /// </summary>
        /// <param name="copiedNw">从cilpborad中保存中的network</param>
        /// <returns>inserted network</returns>
        public NetworkCanvasData CopyReference(NetworkCanvasData copiedNw)
        {
            // Only the ID is taken from copiedNw. The new network gets this network's width and
            // event object, IsLoad set, and no blocks.
            NetworkCanvasData network = new NetworkCanvasData(copiedNw.ID, this.Width, this.eventObject);
            network.IsLoad = true;

            return network;
        }

        /// <summary>
        /// 取得显示区域
        /// </summary>
        /// <returns>显示区域的Rectangle</returns>
        public Rect OnGetDisplayAreaHandler()
        {
            // Passes the display-area request through to the event object.
            return eventObject.OnGetDisplayAreaHandler();
        }

        /// <summary>
        /// 当网路中删除区块时更新到Canvas
        /// </summary>
        /// <param name="blockID">block id</param>
        public void OnDeleteBlockUpdateToCanvas(long blockID)
        {
            // Sends the network's own ID along with the block ID, so the handler knows which
            // network lost the block.
            eventObject.OnDeleteNetworkBlockHandler(ID, blockID);
        }

        /// <summary>
        /// Network反選
        /// </summary>
        public void UnSelect(bool isForColorSettingApply = false)
        {
            // isForColorSettingApply skips the editable guard, so colour-setting changes can still
            // be applied to a network that is not editable.
            if (!isForColorSettingApply && isEditable == false) { return; } //屬性設定為不可編輯,則不會有任何反應

            IsSelected = false;

            #region 背景部分
            // Background items get the unselected colours.
            foreach (IObject eachItem in BackgroundItems)
            {
                UnSelectObj(eachItem);
            }
            #endregion

            #region block部分
            // Blocks are enabled in both Select and UnSelect; only the disabled variants call
            // DisableObjs.
            foreach (IObject blockPartObj in Blocks)
            {
                EnableObjs(blockPartObj as BlockBase);
            }
            #endregion  
        }

        /// <summary>
        /// Network选择
        /// </summary>
        public void Select(bool isForColorSettingApply = false)
        {
            if (!isForColorSettingApply && isEditable == false) { return; } //屬性設定為不可編輯,則不會有任何反應

            IsSelected = true;

            #region 背景部分
            foreach (IObject eachItem in BackgroundItems)
            {
                SelectObj(eachItem);
            }
            #endregion

            #region block部分
            foreach (IObject blockPartObj in Blocks)
            {
                EnableObjs(blockPartObj as BlockBase);
            }
            #endregion

            HitNetwork();   //一選擇Network 就對應改變EditorView的顯示，與Program Level 連動作用
        }

        /// <summary>
        /// 設定選取Network之 Disabled
        /// </summary>
        public void SelectDisabled(bool isForColorSettingApply = false)
        {
            // Marks the network selected while giving it the disabled look.
            if (!isForColorSettingApply && isEditable == false) { return; } //屬性設定為不可編輯,則不會有任何反應

            IsSelected = true;

            #region 背景部分
            foreach (IObject eachItem in BackgroundItems)
            {
                SelectDisableObj(eachItem);
            }
            #endregion

            #region block部分
            foreach (IObject blockPartObj in Blocks)
            {
                DisableObjs(blockPartObj as BlockBase);
            }
            #endregion  
        }

        /// <summary>
        /// 設定反選取Network之 Disabled
        /// </summary>
        public void UnSelectDisabled(bool isForColorSettingApply = false)
        {
            if (!isForColorSettingApply && isEditable == false) { return; } //屬性設定為不可編輯,則不會有任何反應

            IsSelected = false;

            #region 背景部分
            foreach (IObject eachItem in BackgroundItems)
            {
                UnSelectDisableObj(eachItem);
            }
            #endregion

            #region block部分
            foreach (IObject blockPartObj in Blocks)
            {
                DisableObjs(blockPartObj as BlockBase);
            }
            #endregion  

        }

        /// <summary>
        /// 讓背景物件中的label隱藏
        /// </summary>
        public void HideNetworkLabel()
        {
            // The early return keeps a second call from taking the label height off twice.
            if (bLabeled == false)
            {
                return;
            }

            bLabeled = false;

            // For a shown network, the height shrinks through SetHeight with offsetting, so the
            // networks below move up. For example, height 120 with a label height of 20 becomes
            // 100 with offset -20.
            if (IsShowNetwork)
            {
                SetHeight(this.Height - this.labelHeight(), true);
            }

            // Only the first NW_LABEL background object is hidden.
            foreach (IObject iobject in BackgroundItems)
            {
                if (iobject.ObjectType == OBJECT_TYPE.NW_LABEL)
                {
                    (iobject as ObjectBase).Visibility = Visibility.Hidden;
                    break;
                }
            }

            // The negative label height is sent even when the network is hidden, with
            // IsShowNetwork passed so the handler can tell the two cases apart.
            eventObject.OnCalculateUpdateNetworkCommentsYOffsetHandler(ID, -labelHeight(), false, IsShowNetwork);
        }

        /// <summary>
        /// 讓背景物件中的label顯示
        /// </summary>
        public void ShowNetworkLabel()
        {
            // Mirrors HideNetworkLabel. It returns early when the label is already shown, so the
            // height is never added twice.
            if (bLabeled == true)
            {
                return;
            }

            bLabeled = true;

            // Grows the network by the label height and pushes the networks below down by the same
            // amount.
            if (IsShowNetwork)
            {
                SetHeight(this.Height + this.labelHeight(), true);
            }

            foreach (IObject iobject in BackgroundItems)
            {
                if (iobject.ObjectType == OBJECT_TYPE.NW_LABEL)
                {
                    (iobject as ObjectBase).Visibility = Visibility.Visible;
                    break;
                }
            }

            // Sends the positive label height, mirroring the negative value sent when the label is
            // hidden.
            eventObject.OnCalculateUpdateNetworkCommentsYOffsetHandler(ID, labelHeight(), false, IsShowNetwork);
        }

        /// <summary>
        /// 設定序列號
        /// </summary>
        /// <param name="number">序列號數字</param>
        public void SetSequenceNumber(long number)
        {
            if (BackgroundItems == null)
            {
                return;
            }
            // Every NW_NUM header gets the number and is redrawn.
            foreach (IObject iobject in BackgroundItems)
            {
                if (iobject.ObjectType == OBJECT_TYPE.NW_NUM)
                {
                    (iobject as ObjNetworkHead).Number = number;
                    (iobject as ObjNetworkHead).InvalidateVisual();
                }
            }
            // foreach casts each UIElement to IObject, so every foreground item must implement
            // IObject. Only the first NW_VIEWNUM item gets the text.
            foreach (IObject iobject2 in this.ForegroundItems)
            {
                if (iobject2.ObjectType == OBJECT_TYPE.NW_VIEWNUM)
                {
                    (iobject2 as ObjStateBase).Text = number.ToString();
                    break;
                }
            }
        }
        /// <summary>
        /// 取消所有元件的Breakpoint
        /// </summary>
        public void RemoveAllBreakPoints()
        {
            // Clears breakpoints across the whole tree. Top-level normal blocks are cleared here,
            // and branch and continuous blocks go to the recursive overload.
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (block as BlockCanvasData).IsBreakPoint = false;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RemoveAllBreakPoints(block);
                        break;
                }
            }
        }
        /// <summary>
        /// 取消所有元件的Breakpoint
        /// </summary>
        public void RemoveAllBreakPoints(BlockBase block)
        {
            // Walks only BlockParts and recurses once per nesting level. Branch parts such as hit
            // rectangles and lines are not visited.
            foreach (BlockBase b in block.BlockParts)
            {
                switch (b.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (b as BlockCanvasData).IsBreakPoint = false;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RemoveAllBreakPoints(b);
                        break;
                }
            }
        }
        /// <summary>
        /// 插入序列开关
        /// </summary>
        /// <param name="switchType">开关种类</param>
        /// <param name="currHitObjID">被处理ID</param>
        /// <param name="currHitType">被处理类型</param>
        /// <param name="value">开关参数</param>
        /// <param name="isCalcuateCanvas">是否更新canvas(Default更新Canvas)</param>
        /// <param name="blockID">blockid</param>
        /// <returns>返回创建的指令</returns>
        public BlockBase InsertSeriesSwitch(CONTACT_TYPE switchType, long currHitObjID, HIT_TYPE currHitType, string value = "???", bool isCalcuateCanvas = true, Guid blockID = new Guid(), List<int> posIndexList = null)
        {
            // The block is created first, with the given value and block ID, and is then handed to
            // the canvas insertion together with posIndexList.
            BlockBase contactObj = CreateSeriesSwitch(switchType, value, blockID);

            // If the insertion fails, null is returned instead of the created block, so callers
            // can test for it.
            if (!InsertBlockWithUpdateCanvas(currHitObjID, currHitType, OBJECT_TYPE.CONTACT, contactObj, isCalcuateCanvas, posIndexList))
            {
                contactObj = null;
            }

            return contactObj;
        }
        #endregion
    }
}
