/*
 * Supplies hover tooltips for contacts, coils, triggers and transition ends, and builds a detached
 * copy of the network for printing, along with a few hit and editor helpers. The tooltip path
 * starts at TryGetActiveShapeTooltip, which picks a helper by shape type and fills the result from
 * the block's symbolic address comment part or its transition link text. The print copy is built
 * in stages: GetInitialNetworkDataForPrinting creates the new network with its background and
 * header texts, AddCloneNetworkBlocksForPrinting fills in the top-level blocks, and
 * SyncNetworkDataForPrinting applies the comment folding and state flags. The block copy overloads
 * call one another to follow nested continuous and branch blocks, and each copied block gets its
 * event handlers bound to the network the copy belongs to.
 */
#region Using Directives

using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Tag.Type;
using System.Linq;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.Conversion;

#endregion

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Representing the ladder network diagram.
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Returns false with a null tooltip while another call is in progress, because
        /// isShowTooltip acts as a re-entry guard. The flag is set before any lookup and cleared
        /// just before the method returns. Only contact/coil, trigger and transition-end shapes can
        /// produce a tooltip; a sender that is not a ShapeBase yields false.
        /// </summary>
        private bool TryGetActiveShapeTooltip(object sender, out object tooltip)
        {
            bool result = false;
            tooltip = null;

            if (isShowTooltip)
                return result;
            
            isShowTooltip = true;

            var shape = sender as ShapeBase;
            if (null != shape)
            {
                // The show duration is set before the lookup, so it applies to the shape even when
                // no tooltip is found.
                ToolTipService.SetShowDuration(shape, TooltipOptions.BlockShowDuration);

                // Gives null when no block has this ID or the block is not a BlockCanvasData;
                // every helper below then returns false.
                var block = FindBlockByUUID(shape.ID) as BlockCanvasData;
                if (shape.ObjectType == OBJECT_TYPE.CONTACT_COIL || shape.ObjectType == OBJECT_TYPE.TRIGGER)
                {
                    if (TryGetTooltipForActiveShape(sender, block, out tooltip))
                        result = true;
                }
                else if (shape.ObjectType == OBJECT_TYPE.BLOCK_TRANSITION_END)
                {
                    // A transition output shows the transition link text as a plain string. If
                    // that text cannot be found, the result is false and there is no fall back to
                    // the symbol tooltip, which is used only when this condition itself is false.
                    if (OnIsTransitionHandler() && IsTransitionOutput(block))
                    {
                        if (TryGetToolTipForTransitionOutput(block, out var transitionTooltip))
                        {
                            tooltip = transitionTooltip;
                            result = true;
                        }
                    }
                    else if (TryGetTooltipForActiveShape(sender, block, out tooltip))
                    {
                        result = true;
                    }
                }
            }

            isShowTooltip = false;

            return result;
        }

        /// <summary>
        /// Widens the typed comment tooltip to the object-typed out parameter that the caller
        /// expects.
        /// </summary>
        private bool TryGetTooltipForActiveShape(object sender, BlockCanvasData block, out object tooltip)
        {
            tooltip = null;
            if (TryGetTooltipForContactCoilTrigger(sender, block, out var contactTooltip))
            {
                tooltip = contactTooltip;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The sender may be either the shape or the rendering object itself; both lead to the same
        /// ObjSymbolAddressComment. Only its PinTypeID is used, and the comment part is then looked
        /// up again in the block, so the text comes from the block's own part. When neither cast
        /// succeeds, pin type 0 is used.
        /// </summary>
        private bool TryGetTooltipForContactCoilTrigger(object sender, BlockCanvasData block, out ObjCommentsTooltip tooltip)
        {
            tooltip = null;
            if (null == block)
                return false;

            var symbolAddressComment = sender as ShapeSymbolAddressComment;
            ObjSymbolAddressComment obj = null == symbolAddressComment ? sender as ObjSymbolAddressComment
                                         : symbolAddressComment.RenderingObj as ObjSymbolAddressComment;

            var pinTypeId = obj?.PinTypeID ?? 0;
            obj = block.FindBlockPart(OBJECT_TYPE.SYMBOLIC_ADDRESS_COMMENT, pinTypeId) as ObjSymbolAddressComment;
            if (null == obj)
                return false;

            // The tooltip instance comes from the event object's handler. If the handler does not
            // return an ObjCommentsTooltip, the method returns false.
            tooltip = eventObject.OnGetCommentTooltipHandler() as ObjCommentsTooltip;
            if (null == tooltip)
                return false;

            // The data type is resolved per pin, so two pins with the same symbol name can show
            // different types.
            var dataType = GetPinDataType(block, obj.SymbolName, pinTypeId);
            var localGlobalSubCmt = string.Empty;
            // If there is no EventObject, the sub-comment stays an empty string and the tooltip is
            // still filled.
            EventObject?.OnTryGetVarSubCmtInLocalAndGlobalHandler(obj.SymbolName, out localGlobalSubCmt, true);
            tooltip.SetToolTip(obj.SymbolName, localGlobalSubCmt, obj.Address, obj.AddressComment, dataType);
            return true;
        }

        /// <summary>
        /// Static because it reads only the given block. The tooltip is the Text of the block's
        /// transition link part, and the result is false when that part is missing or is not an
        /// ObjectTextBase.
        /// </summary>
        private static bool TryGetToolTipForTransitionOutput(BlockCanvasData block, out string tooltip)
        {
            tooltip = null;
            if (null == block)
                return false;

            var textBaseObj = block.FindBlockPart(OBJECT_TYPE.BLOCK_TRANSITION_LINK, HIT_TYPE.FLAGS_NULL) as ObjectTextBase;
            if (null == textBaseObj)
                return false;

            tooltip = textBaseObj.Text;
            return true;
        }

        #region NetworkCanvasData.BlockLocation
        /// <summary>
        /// Plain holder that pairs a network ID and a block ID with the block's info.
        /// </summary>
        public class BlockLocation
        {
            /// <summary>
            /// Network ID
            /// </summary>
            public long MainID { get; set; }
            /// <summary>
            /// Block ID
            /// </summary>
            public long BlockID { get; set; }
            /// <summary>
            ///  Block Info
            /// </summary>
            public BlockInfo BlockInfo { get; set; }
            /// <summary>
            /// 用于指示当前的块是处于强制展开En/Eno的状态
            /// </summary>
            public bool IsHideEnEno { get; set; }

            /// <summary>
            /// IsHideEnEno is not set here, so it keeps the default of false until it is assigned.
            /// </summary>
            public BlockLocation(long MainID, long BlockID, BlockInfo instInfo)
            {
                this.MainID = MainID;
                this.BlockID = BlockID;
                this.BlockInfo = instInfo;

            }
        }
        #endregion
        #region ActiveEditorParameter

        /// <summary>
        /// Describes one in-place text edit session: the target object, its text span, its layout
        /// area and alignment, and which types or addresses are accepted. The lists and the
        /// dictionary start as null. IsVarOrAddrInSymbolEditor starts as true, and the three
        /// hit/find flags start as false.
        /// </summary>
        public class ActiveEditorParameter
        {
            /// <summary>
            /// 用于标识编辑区域的label对象
            /// </summary>
            public long ObjID { get; set; }

            /// <summary>
            /// 活动编辑的数据类型标识
            /// </summary>
            public OBJECT_TYPE ObjType { get; set; }

            /// <summary>
            /// 活动编辑的文本内容
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// s活动编辑内容所在的行数
            /// </summary>
            public int TextLine { get; set; }

            /// <summary>
            /// s活动编辑的文本偏移量
            /// </summary>
            public int TextOffset { get; set; }

            /// <summary>
            /// 活动编辑的文本长度
            /// </summary>
            public int TextLength { get; set; }

            /// <summary>
            /// 当活动编辑的文本区域为Symbol的文本编辑区域时，该字符用于存储对应的ReferenceName
            /// </summary>
            public string ReferenceName { get; set; }

            /// <summary>
            /// 活动编辑的区域
            /// </summary>
            public Rect EdtArea { get; set; }

            /// <summary>
            /// 活动编辑的垂直对齐方式
            /// </summary>
            public VerticalAlignment TextVAlignment { get; set; }

            /// <summary>
            /// 活动编辑的水平对齐方式
            /// </summary>
            public HorizontalAlignment TextHAlignment { get; set; }

            /// <summary>
            /// 期望输入的数据类型
            /// </summary>
            public List<BaseType> AcceptVarTypeList { get; set; }

            /// <summary>
            /// 期望输入的地址
            /// </summary>
            public List<string> AcceptAddressList { get; set; }

            /// <summary>
            /// ObjID所指向的数据是否也是Symbol数据
            /// </summary>
            public bool IsVarOrAddrInSymbolEditor { get; set; } = true;

            /// <summary>
            ///  用于检查点击于TRIGGER的hittest区域
            /// </summary>
            public bool IsUserTrigger { get; set; } = false;

            /// <summary>
            /// 用于检查点击于Hit的hittest区域
            /// </summary>
            public bool IsUserHit { get; set; } = false;

            /// <summary>
            /// 用于检查点击查找下一个的时候弹出搜索下备注框
            /// </summary>
            public bool IsFindNext { get; set; } = false;

            /// <summary>
            /// 用于记录激活符号备注对应的符号所在的区域
            /// </summary>
            public string SecondaryCmtAddress { get; set; }

            /// <summary>
            /// 存放Editor离线符号地址对应的id和偏移量、地址本身的显示格式以及偏移量的显示格式列表
            /// </summary>
            public Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> OffsetDisplayFormatDic { get; set; }
        }
        #endregion
        #region NetworkCopy For Printing UseCases

        /// <summary>
        /// NI-25351
        /// Create initial Network for printing with default Comment States
        /// </summary>
        /// <param name="networkEventObj">Current networkEventObj from graphicProgCanvas</param>        
        /// <param name="Colors">Network Comment Label background  colors for printing</param>        
        private NetworkCanvasData GetInitialNetworkDataForPrinting(INetworkEventObject networkEventObj, Dictionary<int, Color> Colors)
        {
            // The copy gets a fresh UUID, so it never shares an ID with the source network. IsLoad
            // is set in the initializer, before any later step touches the copy.
            NetworkCanvasData networkCopy = new NetworkCanvasData(Utilities.GetUUID(), this.Width, networkEventObj) { IsLoad = true };
            // Background items are built first, so the three text syncs below find the serial
            // number, title and comment objects in the copy.
            HandleNetworkBackgroundDataForPrinting(networkCopy, this, this.Head.Number, Colors);
            networkCopy.X = this.X;
            networkCopy.Width = this.Width;
            networkCopy.Height = this.Height;
            // Each text is copied only when both the source and the copy have a background object
            // of that type; otherwise the copy keeps whatever the background setup gave it.
            SyncBackgroundItemsText<ObjNetworkLabelEditor>(networkCopy, OBJECT_TYPE.NETWORK_SERIAL_NUMBER_TEXT);
            SyncBackgroundItemsText<ObjNetworkTitleEditor>(networkCopy, OBJECT_TYPE.NETWORK_TITLE_TEXT);
            SyncBackgroundItemsText<ObjNetworkCommentEditor>(networkCopy, OBJECT_TYPE.NETWORK_COMMENT_TEXT);
            return networkCopy;
        }

        /// <summary>
        /// NI-25351
        /// Create ObjectBase BlockCanvasData for Printing UseCase
        /// </summary>
        /// <param name="srcBlock">Current Block to copy</param>        
        private BlockCanvasData GetClonedBlockForPrinting(BlockCanvasData srcBlock)
        {
            // The copy is detached from the source, so handlers are bound to it again on the next
            // line. Without that, the copied parts would not answer symbol, online or comment
            // queries.
            var cloned = CopyBlock(srcBlock, true);
            BindingBlockHandlerForPrinting(cloned);
            ObjectSymbolBase[] objVars = null;
            // A block without an ObjBlock part (for example a contact or coil) treats all of its
            // symbol parts as variables and copies the live online boolean states. A block with an
            // ObjBlock part uses only its in/out pin editors and copies their texts.
            if (cloned.BlockParts.FirstOrDefault(p => p is ObjBlock) == null)
            {
                objVars = cloned.BlockParts.OfType<ObjectSymbolBase>().ToArray();
                SyncOnlineBoolMonitorValues(srcBlock, cloned);
            }
            else
            {
                objVars = cloned.BlockParts.Where(p => p is ObjBlockInVarEditor || p is ObjBlockOutVarEditor).OfType<ObjectSymbolBase>().ToArray();
                SyncBlockPinTexts(srcBlock, objVars);
            }
            // Runs for both kinds of block, so the symbolic address comments match the variable
            // texts that were just copied.
            SyncVarNameInSymbolAddressCmt(cloned, objVars);

            return cloned;
        }

        // Sync Online bool monitor states
        private static void SyncOnlineBoolMonitorValues(BlockCanvasData srcBlock, BlockCanvasData clonedBlock)
        {
            // Pairs online booleans by position: the copy is expected to hold the same
            // ObjOnlineBoolean parts in the same order, and it is indexed by the source's count.
            var srcOnlines = srcBlock.BlockParts.OfType<ObjOnlineBoolean>().ToArray();
            var clonedOnlines = clonedBlock.BlockParts.OfType<ObjOnlineBoolean>().ToArray();

            for (var idx = 0; idx < srcOnlines.Length; idx++)
                clonedOnlines[idx].MonitorValue = srcOnlines[idx].MonitorValue;
        }

        // Sync Block Pin text
        private static void SyncBlockPinTexts(BlockCanvasData srcBlock, ObjectSymbolBase[] objVars)
        {
            // Texts are copied only when the source and the copy have the same number of pin
            // editors. Pins are matched by ReferenceName, not by position, so when two pins share
            // a name the first one in the copy takes each matching text.
            var srcVars = srcBlock.BlockParts.Where(p => p is ObjBlockInVarEditor || p is ObjBlockOutVarEditor).OfType<ObjectSymbolBase>().ToArray();
            if (objVars != null && srcVars.Length == objVars.Length)
            {
                for (var i = 0; i < srcVars.Length; i++)
                {
                    var item = objVars.FirstOrDefault(v => v.ReferenceName == srcVars[i].ReferenceName);
                    if (item != null)
                        item.Text = srcVars[i].Text;
                }
            }
        }

        // Sync VarName with Symbol Address Comment
        private static void SyncVarNameInSymbolAddressCmt(BlockCanvasData clonedBlock, ObjectSymbolBase[] objVars)
        {
            // Declared outside the loop, so an entry that is not a pin editor reuses the pin type
            // of the last pin editor before it, or 0 if there was none. Example: for [in-pin with
            // PinTypeID 3, plain symbol], both entries sync with the comments for pin 3.
            var pinTypeID = 0L;
            if (objVars != null)
            {
                for (var i = 0; i < objVars.Count(); i++)
                {
                    if (objVars[i] is ObjBlockInVarEditor || objVars[i] is ObjBlockOutVarEditor)
                        pinTypeID = (objVars[i] as ObjBlockInVarEditor)?.PinTypeID ?? (objVars[i] as ObjBlockOutVarEditor).PinTypeID;

                    // The same result is passed by ref to every matching comment handler in turn,
                    // so a change made by one handler is what the next one receives.
                    var result = objVars[i].Text;
                    foreach (var obj in clonedBlock?.FindBlockParts(OBJECT_TYPE.SYMBOLIC_ADDRESS_COMMENT, HIT_TYPE.FLAGS_NULL).OfType<ObjSymbolAddressComment>().Where(c => c.PinTypeID == pinTypeID))
                        obj.OnSyncSymbolAndAddressHandler(ref result);
                }
            }
        }

        /// <summary>
        /// NI-25351
        /// Copy and Create ObjectBase BlockContinuousData for Printing UseCase
        /// </summary>
        /// <param name="srcBlock">Current BlockContinuousData to copy</param>        
        private BlockContinuousData GetClonedBlockForPrinting(BlockContinuousData srcBlock)
        {
            // Only normal and branch children are copied; a child of any other type is left out of
            // the copy.
            var blocks = new List<ObjectBase>();
            foreach (BlockBase item in srcBlock.BlockParts)
            {
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        blocks.Add(GetClonedBlockForPrinting(item as BlockCanvasData));
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        blocks.Add(GetClonedBlockForPrinting(item as BlockBranchData));
                        break;
                }
            }

            // The container gets a new UUID, and the children's Parent is set only after it
            // exists, so each child points at this copy and not at the source.
            var cloned = new BlockContinuousData(Utilities.GetUUID(), blocks, OBJECT_TYPE.BLOCK_CONTINUOUS);
            cloned.X = srcBlock.X;
            cloned.Width = srcBlock.Width;
            cloned.Height = srcBlock.Height;
            foreach (BlockBase block in blocks)
                block.Parent = cloned;

            return cloned;
        }

        /// <summary>
        /// NI-25351
        /// Copy and Create ObjectBase BlockBranchData for Printing UseCase
        /// </summary>
        /// <param name="srcBlock">Current BlockBranchData to copy</param>        
        private BlockBranchData GetClonedBlockForPrinting(BlockBranchData srcBlock)
        {
            // The ID is generated first because the hit rects and branch lines below are created
            // with it as their owner ID, which ties them to the copied branch.
            long clonedID = Utilities.GetUUID();

            var blocks = new List<ObjectBase>();
            foreach (BlockBase item in srcBlock.BlockParts)
            {
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        blocks.Add(GetClonedBlockForPrinting(item as BlockCanvasData));
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        blocks.Add(GetClonedBlockForPrinting(item as BlockContinuousData));
                        break;
                }
            }

            // Only hit rects and branch lines are rebuilt; any other branch part is left out of
            // the copy.
            var branchParts = new List<ObjectBase>();
            foreach (IObject item in srcBlock.BranchParts)
            {
                switch (item.ObjectType)
                {
                    case OBJECT_TYPE.OBJECT_HIT_RECT:
                        var hitRect = item as ObjHitRect;
                        // ParentNetwork is the network this method runs on.
                        // AddCloneNetworkBlocksForPrinting calls it on the copy, so these parts
                        // belong to the printed network.
                        ObjHitRect clonedHitRect = new ObjHitRect(clonedID, hitRect.HitType) { ParentNetwork = this };
                        clonedHitRect.ParentObjectType = srcBlock.ObjectType;
                        clonedHitRect.X = hitRect.X;
                        // A negative-infinity width becomes 0, so the printed hit rect always has
                        // a finite size.
                        clonedHitRect.Width = (hitRect.Width == double.NegativeInfinity) ? 0 : hitRect.Width;
                        clonedHitRect.Height = hitRect.Height;
                        branchParts.Add(clonedHitRect);
                        break;

                    case OBJECT_TYPE.BLOCK_BRANCH:
                        var branchLine = item as ObjBranchLine;
                        // The enabled state comes from the network this method runs on, not from
                        // the source branch line.
                        var clonedBranchLine = new ObjBranchLine(clonedID, branchLine.HitType, Enabled) { ParentNetwork = this };
                        clonedBranchLine.X = branchLine.X;
                        clonedBranchLine.Width = branchLine.Width;
                        clonedBranchLine.Height = branchLine.Height;
                        clonedBranchLine.Visibility = branchLine.Visibility;
                        clonedBranchLine.FoldingOutVisibility = branchLine.FoldingOutVisibility;
                        branchParts.Add(clonedBranchLine);
                        break;

                }

            }

            BlockBranchData cloned = new BlockBranchData(clonedID, blocks, OBJECT_TYPE.BLOCK_BRANCH, branchParts);
            cloned.X = srcBlock.X;
            cloned.Width = srcBlock.Width;
            cloned.Height = srcBlock.Height;
            // These three flags describe how the branch closes and links, so they are copied to
            // keep the printed branch shape the same as on screen.
            cloned.IsExistCloseBranch = srcBlock.IsExistCloseBranch;
            cloned.IsTopOutlinkBranch = srcBlock.IsTopOutlinkBranch;
            cloned.IsTopInlinkBranchOnLastPosision = srcBlock.IsTopInlinkBranchOnLastPosision;
            foreach (BlockBase block in blocks)
                block.Parent = cloned;

            return cloned;
        }

        /// <summary>
        /// NI-25351
        /// Sync NetworkData with graphic data for printing
        /// </summary>
        /// <param name="graphModel">current GraphicProgCanvasData</param>
        /// <param name="cloned">current networkCanvasData</param>        
        private void SyncNetworkDataForPrinting(GraphicProgCanvasData graphModel, NetworkCanvasData cloned)
        {
            // Judging by these calls, false selects the variable comments and true selects the
            // register comments. Each kind is folded out or in on the copy to match the graph
            // model's show setting.
            if (graphModel.IsShowVarComment)
                cloned.FoldingOutBlocksComment(false);
            else
                cloned.FoldingInBlocksComment(false);

            if (graphModel.IsShowRegisterComment)
                cloned.FoldingOutBlocksComment(true);
            else
                cloned.FoldingInBlocksComment(true);

            // Display, bookmark, selection, edit and enabled states are taken from the source
            // network, so the printout shows the same state as the screen.
            cloned.IsShowNetworkComment = IsShowNetworkComment;
            cloned.IsShowNetwork = IsShowNetwork;
            cloned.IsBookmark = IsBookmark;
            cloned.IsSelected = IsSelected;
            cloned.Editable = Editable;
            cloned.Enabled = Enabled;

            // A selected copy becomes the graph model's last selected network, which points it at
            // the copy's ID and not at the source's.
            if (cloned.IsSelected)
                graphModel.LastSelectedNetworkID = cloned.ID;
        }

        // Sync all network background items text
        private void SyncBackgroundItemsText<T>(NetworkCanvasData cloned, OBJECT_TYPE objectType) where T : ObjectTextBase
        {
            // Both lookups are cast to T; a background object of the wrong type counts as missing,
            // and nothing is copied.
            var srcObj = FindBackgroundObject(objectType) as T;
            var cloneObj = cloned.FindBackgroundObject(objectType) as T;
            if (srcObj != null && cloneObj != null)
                cloneObj.Text = srcObj.Text;
        }

        /// <summary>
        /// NI-25351
        /// Add all network blocks for printing
        /// </summary>
        /// <param name="cloned">current networkCanvasData</param>        
        private void AddCloneNetworkBlocksForPrinting(NetworkCanvasData cloned)
        {
            // The clone methods are called on the copy and not on this, so ParentNetwork and every
            // bound handler refer to the copied network. Only top-level normal and branch blocks
            // are copied.
            foreach (BlockBase item in this.Blocks)
            {
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        cloned.Blocks.Add(cloned.GetClonedBlockForPrinting(item as BlockCanvasData));
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        cloned.Blocks.Add(cloned.GetClonedBlockForPrinting(item as BlockBranchData));
                        break;
                }
            }
        }

        /// <summary>
        /// NI-25351
        /// Binding Block handlers after copy and for printing
        /// </summary>
        /// <param name="block">current blockBase</param>        
        private void BindingBlockHandlerForPrinting(BlockBase block)
        {
            // isReadonly changes only when a BLOCK_TRANSITION_END part is reached, and it then
            // carries over to the parts after it in the loop. So parts that follow a read-only
            // transition end get no handlers, except comment text, which ignores the flag. The
            // order of BlockParts therefore matters.
            var isReadonly = false;
            foreach (IObject item in block.BlockParts)
            {
                switch (item.ObjectType)
                {
                    case OBJECT_TYPE.CONTACT_COIL:
                    case OBJECT_TYPE.BLOCK_TRANSITION_END:
                    case OBJECT_TYPE.TRIGGER:
                        var onlineBool = item as ObjOnlineBoolean;
                        if (item.ObjectType == OBJECT_TYPE.BLOCK_TRANSITION_END)
                            isReadonly = item.IsReadOnly;

                        if (onlineBool != null && !isReadonly)
                        {
                            onlineBool.OnIsOnlineEvent += OnIsOnlineHandler;
                            onlineBool.OnIsEnabledNetworkEvent += OnIsEnabledHandler;
                        }
                        break;
                    case OBJECT_TYPE.CONTACT_COIL_TEXT:
                    case OBJECT_TYPE.BLOCK_TRANSITION_LINK:
                    case OBJECT_TYPE.TRIGGER_TEXT:
                    case OBJECT_TYPE.BLOCK_SYM_TEXT:
                    case OBJECT_TYPE.BLOCK_PIN_TEXT:
                        var symbolBase = item as ObjectSymbolBase;
                        if (symbolBase != null && !isReadonly)
                        {
                            symbolBase.OnGetSymbolModeEvent += OnGetSymbolModeHandler;
                            symbolBase.OnTryGetVarInGlobalEvent += OnTryGetVarInGlobalHandler;
                            symbolBase.OnTryGetVarInLocalEvent += OnTryGetVarInLocalHandler;
                        }
                        break;
                    case OBJECT_TYPE.BLOCK_COMMENT_TEXT:
                        var textBase = item as ObjectTextBase;
                        if (textBase != null)
                        {
                            textBase.OnTryGetVarInGlobalEvent += OnTryGetVarInGlobalHandler;
                            textBase.OnTryGetVarInLocalEvent += OnTryGetVarInLocalHandler;
                        }
                        break;
                    case OBJECT_TYPE.ADDRESS_INFO:
                        var objAddress = item as ObjAddressInfo;
                        if (objAddress != null && !isReadonly)
                        {
                            objAddress.OnIsFunctionBlockEvent += OnIsFunctionBlockHandler;
                            objAddress.OnTryGetVarAddressInLocalAndGlobalScopeEvent += OnTryGetVarAddressInLocalAndGlobalScopeHandler;
                            objAddress.OnIsValidUserKeyinVarAddressEvent += OnIsValidUserKeyinVarAddressHandler;
                            objAddress.OnGetSymbolModeEvent += OnGetSymbolModeHandler;
                        }
                        break;
                    case OBJECT_TYPE.SYMBOLIC_ADDRESS_COMMENT:
                        var symbolAddressComment = item as ObjSymbolAddressComment;
                        if (symbolAddressComment != null && !isReadonly)
                        {
                            symbolAddressComment.NetworkEventObj = EventObject;
                            symbolAddressComment.OnGetSymbolModeEvent += OnGetSymbolModeHandler;
                            symbolAddressComment.OnTryGetVarAddressInLocalAndGlobalScopeEvent += OnTryGetVarAddressInLocalAndGlobalScopeHandler;
                            symbolAddressComment.OnIsCommentAvailableEvent += OnIsCommentAvailableHandler;
                            symbolAddressComment.OnTryGetCommentByAddressEvent += OnTryGetCommentByAddressHandler;
                            symbolAddressComment.OnTryGetVarInLocalAndGlobalEvent += OnTryGetVarInLocalAndGlobalHandler;
                            symbolAddressComment.OnIsValidUserKeyinVarAddressEvent += OnIsValidUserKeyinVarAddressHandler;
                            symbolAddressComment.GetVariableCommentEvent += GetVariableComment;
                        }
                        break;
                    default: break;
                }
            }
        }
        #endregion NetworkCopy For Printing UseCases

        /// <summary>
        /// Without an EventObject, the network is treated as not being inside a function block
        /// definition.
        /// </summary>
        private bool CheckIsInFBDefinition()
        {
            return this.EventObject?.OnIsFbDefHandler() ?? false;
        }

        /// <summary>
        /// Shared public delimiter set; when the array is passed to a string split, each of these
        /// characters ends a token, including the operators, brackets and the address hint marker.
        /// </summary>
        public static readonly char[] singleVariableSplitChars =
        {
            '.', '\n', ' ', '(', ')', '[', ']',  /*Valid Key-in into compare box*/ ':',
            '^', '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', ',', '@',
            '#', /*Address/Variable hint*/
        };


        #region NetworkHit

        /// <summary>
        /// Return the object of branchline/comment when clicking opened branch
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObjOpenBranch_MouseClick(object sender, MouseEventArgs e)
        {
            // Clears any earlier hits before recording this branch as the only hit object. The
            // notification then sends index 0 and empty text, because an open branch has no text
            // position.
            ObjOpenBranch selectedObject = sender as ObjOpenBranch;

            ClearHitObjects();
            HitObjsID.Add(selectedObject.ID);
            HitObjType = HIT_TYPE.OPEN_BRANCH;
            this.eventObject.OnHitObjectActionHandler(this.ID, selectedObject.ID, HitObjType, selectedObject.ObjectType, 0, "");
        }

        #endregion

        #region GetHitType public
        /// <summary>
        /// A null block, or any block that is not normal, gives ANY_HIT_BLOCK. A normal block is
        /// classified only by its first part, so it must have at least one. Example: a first part
        /// of type TRIGGER or CONDITION_HIT gives TRIGGER, and BLOCK_OBJ gives MNEMONIC.
        /// </summary>
        private HIT_TYPE GetHitType(BlockBase block, INSERT_DIRECTION direction)
        {
            HIT_TYPE hitType = HIT_TYPE.ANY_HIT_BLOCK;
            if (block == null)
            {
                return hitType;
            }
            if (BLOCK_TYPE.BLOCK_NORMAL == block.BlockType)
            {
                switch (block.BlockParts[0].ObjectType)
                {
                    case OBJECT_TYPE.CONTACT_COIL:
                        hitType = HIT_TYPE.MAIN_CONTACT;
                        break;
                    case OBJECT_TYPE.CONDITION_HIT:
                    case OBJECT_TYPE.TRIGGER:
                        hitType = HIT_TYPE.TRIGGER;
                        break;
                    case OBJECT_TYPE.BLOCK_OBJ:
                        hitType = HIT_TYPE.MNEMONIC;
                        break;
                    default: break;
                }
            }
            return hitType;
        }

        #endregion

        /// <summary>
        /// Opens the editor by sending a synthetic left click, stamped with the current tick count,
        /// through the same handler a real click uses. If the block has no text part of that type,
        /// the handler receives null.
        /// </summary>
        public void OnFocusOnBlockEditor(long blockID, OBJECT_TYPE objType)
        {
            var block = FindBlockByUUID(blockID) as BlockCanvasData;
            if (block != null)
            {
                var openEditorObj = block.FindBlockPart(objType, HIT_TYPE.FLAGS_NULL) as ObjectTextBase;
                OnObjHitEditorHandler(openEditorObj, new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left));
            }
        }
    }
}
