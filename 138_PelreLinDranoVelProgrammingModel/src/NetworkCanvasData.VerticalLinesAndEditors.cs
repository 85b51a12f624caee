/*
 * Links two blocks of a network with a vertical line by rebuilding the block tree, and handles
 * block dragging and the choice of text and area for the active editor when a text object is hit.
 * AddVerticalLine builds a CreateBlockParameter and either hands it to the host's undo/redo
 * handler or runs AddVerticalForUndoRedo directly. That path goes to
 * ReOrganizeBlockGroupByVerticalLine, then CombineGroupsByVertical, which uses
 * TransferToBlocksGroup, CreateBranchByCombineGroups and RemoveSurplusBlock. The mouse handlers
 * first write back any pending editor value and select the network, then call
 * SyncTextValueToActiveEditor, which builds an ActiveEditorParameter for each object type. Most
 * steps depend on the shared eventObject host, plus this network's ID and its Blocks list.
 */
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Model
{
    #region NetworkCanvas
    /// <summary>
    /// Define rectangle area for drawing GraphicLang network canvas.
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Add vertical line.
        /// </summary>
        /// <param name="srcObjID">Source block ID.</param>
        /// <param name="srcHitType">Source hit type.</param>
        /// <param name="descObjID">Destination block ID.</param>
        /// <param name="destHitType">Destination hit type.</param>
        /// <returns>If true, action done; otherwise, not.</returns>
        private bool AddVerticalLine(Int64 srcObjID, HIT_TYPE srcHitType, Int64 descObjID, HIT_TYPE destHitType)
        {
            // The parameter carries both endpoints and the object type, so the undo/redo handler
            // can record and replay the same vertical-line creation. The handler reports what it
            // did back through the IsAddVerticalLine and IsUndoRedoNotRun flags.
            CreateBlockParameter para = new CreateBlockParameter()
            {
                AddObjType = OBJECT_TYPE.BLOCK_V_LINE,
                networkID = ID,
                SrcHitType = srcHitType,
                SrcObjID = srcObjID,
                DescObjID = descObjID,
                DestHitType = destHitType
            };

            bool ret = false;
            // With no host event object there is nothing to record undo steps, so the tree is
            // restructured directly.
            if (eventObject != null)
            {
                // The handler may add the line itself through the undo/redo machinery. After it
                // returns, the flags on para tell this method whether that happened.
                eventObject.AddBlockUseUndoRedoHandler(para);

                // This method restructures the tree itself only when the handler neither added the
                // line nor ran undo/redo, so the line is not added twice. In the other cases ret
                // keeps its false value.
                if (!para.IsAddVerticalLine && para.IsUndoRedoNotRun)
                {
                    ret = AddVerticalForUndoRedo(srcObjID, srcHitType, descObjID, destHitType);
                }
            }
            else
            {
                ret = AddVerticalForUndoRedo(srcObjID, srcHitType, descObjID, destHitType);
            }

            return ret;
        }

        /// <summary>
        /// Add vertical line for undo/redo.
        /// </summary>
        /// <param name="srcObjID">Source block ID.</param>
        /// <param name="srcHitType">Source hit type.</param>
        /// <param name="descObjID">Destination block ID.</param>
        /// <param name="destHitType">Destination hit type.</param>
        /// <returns>If true, action done; otherwise, not.</returns>
        public bool AddVerticalForUndoRedo(Int64 srcObjID, HIT_TYPE srcHitType, Int64 descObjID, HIT_TYPE destHitType)
        {
            // Passes the same four arguments straight to the restructure, so both results are the
            // same.
            return ReOrganizeBlockGroupByVerticalLine(srcObjID, srcHitType, descObjID, destHitType);
        }

        /// <summary>
        /// Reorganize the block group by vertical line
        /// </summary>
        /// <param name="srcObjID">clock ID</param>
        /// <param name="srcHitType">hit type</param>
        /// <param name="descObjID">destination clock ID</param>
        /// <param name="destHitType">destination hit type</param>
        /// <returns></returns>
        public bool ReOrganizeBlockGroupByVerticalLine(Int64 srcObjID, HIT_TYPE srcHitType, Int64 descObjID, HIT_TYPE destHitType)
        {
            BlockBase srcBlock = FindBlockByUUID(srcObjID) as BlockBase;
            BlockBase descBlock = FindBlockByUUID(descObjID) as BlockBase;
            // All later work, and the true result, depend on commonParent coming back non-null.
            BlockBase commonParent = FindCommonParent(srcBlock, descBlock);

            if (commonParent != null)
            {
                int topIndex;
                // topIndex is later compared with bottomIndex to decide which side comes first.
                // The lower of the two is the start index at which CombineGroupsByVertical
                // replaces two entries of commonParent.BlockParts.
                BlockBase topParent = commonParent.FindTopParent(srcBlock, out topIndex);

                int bottomIndex;
                BlockBase bottomParent = commonParent.FindTopParent(descBlock, out bottomIndex);

                int topStart = 0;
                // topStart receives the group index of the source block inside topParent. The
                // group list is split at this index.
                topParent.FindBlockGroupIndex(srcBlock.ID, ref topStart);

                // A hit on the right side of the source block puts the split after that block, so
                // the index moves on by one. For example, a block in group 2 hit on its right
                // splits at 3, so the block stays on the left half.
                if (Utilities.GetDirection(srcHitType, true) == INSERT_DIRECTION.DIR_RIGHT)
                {
                    topStart++;
                }

                // CombineGroupsByVertical reads elements [0] and [1] of this result, so at least
                // two group lists are needed. TransferToBlocksGroup also reads [0] of each list,
                // so each list needs at least one entry.
                List<List<ObjectBase>> topGroups = topParent.ReOrganizeBlockGroupsByGroupIndex(topStart);

                int bottomStart = 0;
                // The destination side is split the same way, measured inside bottomParent.
                bottomParent.FindBlockGroupIndex(descBlock.ID, ref bottomStart);

                if (Utilities.GetDirection(destHitType, true) == INSERT_DIRECTION.DIR_RIGHT)
                {
                    bottomStart++;
                }

                List<List<ObjectBase>> bottomGroups = bottomParent.ReOrganizeBlockGroupsByGroupIndex(bottomStart);

                // The subtree at the smaller index goes first, and its groups are passed as the
                // upper row. For example, topIndex 3 and bottomIndex 4 give start 3, and parts 3
                // and 4 of commonParent are replaced.
                if (topIndex < bottomIndex)
                {
                    CombineGroupsByVertical(commonParent, topIndex, topGroups, bottomGroups);
                }
                else
                {
                    CombineGroupsByVertical(commonParent, bottomIndex, bottomGroups, topGroups);
                }
            }

            // Blocks that share no parent are left as they are, and no line is reported.
            return commonParent != null;
        }

        /// <summary>
        /// Transfer block to block list
        /// </summary>
        /// <param name="blocks">source block list</param>
        /// <returns>block list</returns>
        private BlockBase TransferToBlocksGroup(List<ObjectBase> blocks)
        {
            // Turns one group list into a single block, so each half of a split can be placed as
            // one part of a branch.
            BlockBase transferBlock = null;

            // A single member is used as it is, with no wrapper. An empty list goes to the else
            // branch, where indexing [0] throws.
            if (blocks.Count == 1)
            {
                transferBlock = blocks[0] as BlockBase;
            }
            else
            {
                // Two or more blocks are chained into one continuous block. For example, A, B, C,
                // D become Continuous(A, B), and then C and D are appended in that order.
                transferBlock = CreateContinuousBlock(blocks[0] as BlockBase, blocks[1] as BlockBase, INSERT_DIRECTION.DIR_RIGHT);

                for (int index = 2; index < blocks.Count; index++)
                {
                    var block = blocks[index] as BlockBase;
                    transferBlock.BlockParts.Add(block);
                    // The parent link is set so that each appended block points back to the
                    // container whose BlockParts now hold it.
                    block.Parent = transferBlock;
                }
            }

            return transferBlock;
        }

        /// <summary>
        /// Combine 2 groups by vertical line
        /// </summary>
        /// <param name="parent">source parent</param>
        /// <param name="startIndex">start index</param>
        /// <param name="topGroups">top block list</param>
        /// <param name="bottomGroups">bottom block list</param>
        /// <returns></returns>
        private BlockBase CombineGroupsByVertical(BlockBase parent, int startIndex, List<List<ObjectBase>> topGroups, List<List<ObjectBase>> bottomGroups)
        {
            // Index [0] of each group pair is the part before the split and [1] the part after it.
            // top/mid come from the upper row and bot/est from the lower row.
            BlockBase topBlock = TransferToBlocksGroup(topGroups[0]);
            BlockBase midBlock = TransferToBlocksGroup(topGroups[1]);
            BlockBase botBlock = TransferToBlocksGroup(bottomGroups[0]);
            BlockBase estBlock = TransferToBlocksGroup(bottomGroups[1]);

            // The left halves of both rows are stacked into one branch and the right halves into
            // another, and the two branches are then joined side by side. The result is
            // Continuous(Branch(topLeft, bottomLeft), Branch(topRight, bottomRight)), so the two
            // rows meet at the split column.
            BlockBase group1 = CreateBranchByCombineGroups(topBlock, botBlock);
            BlockBase group2 = CreateBranchByCombineGroups(midBlock, estBlock);
            BlockBase root = CreateContinuousBlock(group1, group2, INSERT_DIRECTION.DIR_RIGHT);

            // The branches' parents are set explicitly to the new root after it is created.
            group1.Parent = root;
            group2.Parent = root;

            // RemoveRange takes exactly two entries, so the two joined subtrees are expected at
            // startIndex and startIndex+1. It throws if fewer than two entries remain from that
            // index.
            parent.BlockParts.RemoveRange(startIndex, 2);
            parent.BlockParts.Insert(startIndex, root);
            root.Parent = parent;

            BlockBase parentParent = null;
            // For a top-level parent, cleanup works on the network's own Blocks list. Otherwise it
            // works on the grandparent's parts.
            if (parent.Parent == null)
            {
                parentParent = null;
                RemoveSurplusBlock(true, Blocks, parent.BlockType, parent.BlockParts);
            }
            else
            {
                parentParent = parent.Parent;
                RemoveSurplusBlock(false, parent.Parent.BlockParts, parent.BlockType, parent.BlockParts);
            }

            // Returns the grandparent, or null at the top level. The call in
            // ReOrganizeBlockGroupByVerticalLine does not use this value.
            return parentParent;
        }

        /// <summary>
        /// Delete a network branch.
        /// </summary>
        /// <param name="branchID">Branch ID.</param>
        /// <param name="isRemoveCloseBranchOnly">If false, remove close branch together; otherwise, never.</param>
        public void DeleteNetworkBranch(Int64 branchID, bool isRemoveCloseBranchOnly = false)
        {
            // The host performs the removal. This method only adds its own network ID to the call.
            eventObject.OnDeleteNetworkBranchHandler(this.ID, branchID, isRemoveCloseBranchOnly);
        }

        /// <summary>
        /// Create a branch block,scr might be a branch ; desc might be a branch too.
        /// </summary>
        /// <param name="topGroup">top block list</param>
        /// <param name="bottomGroup">bottom block list</param>
        /// <returns>branch block</returns>
        private BlockBase CreateBranchByCombineGroups(BlockBase topGroup, BlockBase bottomGroup)
        {
            // A side that is already a branch adds its parts instead of itself, so the result is
            // one flat branch rather than a branch nested inside a branch.
            List<ObjectBase> blockGroups = new List<ObjectBase>();

            if (topGroup.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                // delete src block
                eventObject.OnDeleteNetworkBranchHandler(this.ID, topGroup.ID, false);
                // The host is told to delete the old branch before its parts are reused in the new
                // one.
                blockGroups.AddRange(topGroup.BlockParts);
            }
            else
            {
                blockGroups.Add(topGroup);
            }

            if (bottomGroup.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                // delete dest block
                eventObject.OnDeleteNetworkBranchHandler(this.ID, bottomGroup.ID, false);
                blockGroups.AddRange(bottomGroup.BlockParts);
            }
            else
            {
                blockGroups.Add(bottomGroup);
            }

            // Create from source block and destination block
            BlockBase blockBranch = CreateBranchBlock(blockGroups[0] as BlockBase, blockGroups[1] as BlockBase, INSERT_DIRECTION.DIR_DOWN);

            // Add all remain block(s)
            for (int addIndex = 2; addIndex < blockGroups.Count; addIndex++)
            {
                // Only the first two entries go into CreateBranchBlock. For example, a top branch
                // of two parts plus a plain bottom block gives three entries, and the third is
                // appended here with its Parent reset to the new branch.
                blockBranch.BlockParts.Add(blockGroups[addIndex]);
                (blockGroups[addIndex] as BlockBase).Parent = blockBranch;
            }

            return blockBranch;
        }

        /// <summary>
        /// Remove surplus block.
        /// </summary>
        /// <param name="isRoot">If true, it is Blocks; otherwise, Clock.BlockPart.</param>
        /// <param name="parentParentBlockList">Block list.</param>
        /// <param name="parentBlockType">Block type.</param>
        /// <param name="parentBlockList">Block part list.</param>
        private void RemoveSurplusBlock(bool isRoot, List<ObjectBase> parentParentBlockList, BLOCK_TYPE parentBlockType, List<ObjectBase> parentBlockList)
        {
            // Cleanup applies only when the parent is a branch. Other block types are left as they
            // are.
            if (parentBlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                // A branch left with a single part that is a continuous block is collapsed into
                // the outer list.
                if (parentBlockList.Count == 1 && (parentBlockList[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    BlockBase CBlock = parentBlockList[0] as BlockBase;
                    // CBlock's parent is taken as the branch to remove. Its position is looked up
                    // before removal so CBlock's parts go in at the same spot.
                    BlockBase RBlock = CBlock.Parent;

                    // Example: outer list [X, R, Y] with CBlock parts [a, b] becomes [X, a, b, Y].
                    int deleteIndex = FindBlockIndex(parentParentBlockList, RBlock);
                    // The host is told to delete the branch before it is removed from the outer
                    // list.
                    eventObject.OnDeleteNetworkBranchHandler(this.ID, RBlock.ID, false);

                    parentParentBlockList.Remove(RBlock);
                    parentParentBlockList.InsertRange(deleteIndex, CBlock.BlockParts);

                    // Each moved part takes as its new parent the Parent of whatever entry is now
                    // first in the outer list.
                    foreach (ObjectBase ob in CBlock.BlockParts)
                    {
                        ((BlockBase)ob).Parent = (parentParentBlockList[0] as BlockBase).Parent;
                    }
                }
            }
        }

        /// <summary>
        /// Handler for when mouse on DropArrow.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="srcBlockID">Source block ID.</param>
        /// <param name="hitType">Parent hit type.</param>
        /// <returns>If true, ok.</returns>
        public bool OnConnectVerticalLineHandler(object sender, Int64 srcBlockID, HIT_TYPE hitType)
        {
            // Vertical lines can be started only offline or in edit mode. Every other mode returns
            // false at once.
            ProgrammingDef.ONLINE_MODE online = eventObject.OnGetOnlineModeHandler();

            if (online == ProgrammingDef.ONLINE_MODE.MODE_OFFLINE || online == ProgrammingDef.ONLINE_MODE.MODE_EDIT)
            {
                BlockCanvasData srcBlock = FindBlockByUUID(srcBlockID) as BlockCanvasData;

                if (srcBlock == null)
                {
                    return false;
                }

                // When CheckIfOutlinkBlocksExisted reports true for the source, no arrows are
                // shown and the call returns false.
                if (CheckIfOutlinkBlocksExisted(srcBlock))
                {
                    return false;
                }

                // Earlier arrows are hidden first, so only the targets for this source stay
                // visible. The result is whether showing them succeeded.
                HideAllDraggingRectByVerticalLine();
                return ShowAllowedDraggingArrowByVerticalLine(srcBlock, hitType);
            }
            else
            {
                return false;
            }
        }

        public void OnPopupKeyinInstructionView(object sender, MouseButtonEventArgs e)
        {
            // The sender must be an ObjHitRect. Any other sender gives a null here, and the next
            // line then throws.
            ObjHitRect objHitRect = sender as ObjHitRect;

            eventObject.OnKeyinInstructionHandler(objHitRect.ID, objHitRect.HitType, null);
        }

        /*handle drop rectangle*/
        /// <summary>
        /// Determine the drag and drop data is from library
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool OnIsDragDropLibraryDataHandler(DragEventArgs e)
        {
            // These drag/drop queries hold no logic of their own. Each forwards its argument
            // unchanged to the host, and OnHitOnArrowHandler also passes this network's ID.
            return eventObject.OnIsDragDropLibraryDataHandler(e);
        }

        /// <summary>
        /// Get the drag and drop data format from library
        /// </summary>
        /// <returns></returns>
        public string OnGetDragDropLibraryDataFormatHandler()
        {
            return eventObject.OnGetDragDropLibraryDataFormatHandler();
        }

        /// <summary>
        /// Determine the drag and drop is in the same device
        /// </summary>
        /// <param name="dragInfos"></param>
        /// <returns></returns>
        public bool OnIsSameDeviceHandler(Dictionary<string, object> dragInfos)
        {
            return eventObject.OnIsSameDeviceHandler(dragInfos);
        }

        /// <summary>
        /// Handles hit on arrow mouse action.
        /// </summary>
        /// <param name="isHit">If true, it's hit; otherwise, not.</param>
        public void OnHitOnArrowHandler(bool isHit)
        {
            eventObject.OnHitOnArrowHandler(isHit, this.ID);
        }

        /// <summary>
        /// Handles allow hit on rectangle arrow mouse action.
        /// </summary>
        /// <param name="e">Drag event.</param>
        /// <returns>If true, allow hit mouse on rectangle arrow; otherwise, not.</returns>
        public bool OnIsAllowHitOnRectArrowHandler(DragEventArgs e)
        {
            return eventObject.OnIsAllowHitOnRectArrowHandler(e);
        }

        /// <summary>
        /// Handles allow hit on direction arrow mouse action.
        /// </summary>
        /// <param name="e">Drag event.</param>
        /// <returns>If true, allow hit mouse on direction arrow; otherwise, not.</returns>
        public bool OnIsAllowHitOnDirectionArrowHandler(DragEventArgs e)
        {
            return eventObject.OnIsAllowHitOnDirectionArrowHandler(e);
        }

        /// <summary>
        /// try to get clipboard data based on the specific format
        /// </summary>
        /// <param name="format"></param>        
        /// <returns></returns>        
        private object TryGetClipboardData(string format)
        {
            // Returns null when the format has no data or when the clipboard call throws.
            object data = null;

            try
            {
                // WPF clipboard calls can throw when another process holds the clipboard. That is
                // why the exception is swallowed.
                data = Clipboard.GetData(format);
            }
            catch (Exception)
            {
                // ignore any exception about clipboard operation
            }

            return data;
        }

        /// <summary>
        /// try to restore clipboard data based on the specific format
        /// </summary>
        /// <param name="format"></param>
        /// <param name="data"></param>
        /// <param name="retry">number of retries after a failure.</param>        
        private void TrySetClipboardData(string format, object data, int retry = 1)
        {
            // An empty format or null data writes nothing.
            if (format != string.Empty && data != null)
            {
                try
                {
                    Clipboard.SetData(format, data);
                }
                catch (Exception)
                {
                    // On failure the clipboard is cleared, and the call is tried again with one
                    // fewer retry. With the default of 1, this gives at most two attempts: fail,
                    // clear, call with 0, fail, clear, stop.
                    Clipboard.Clear();
                    if (retry > 0)
                    {
                        // `retry -= 1` changes the local value before passing it, so the recursive
                        // call receives the decremented count.
                        TrySetClipboardData(format, data, retry -= 1);
                    }
                }
            }
        }

        /// <summary>
        /// Dragging the entire block handler
        /// </summary>
        /// <param name="sender">object info</param>
        /// <param name="e">mouse click infomation.</param>
        public void DraggingBlockHandler(object sender, MouseButtonEventArgs e)
        {
            ShapeBase shape = sender as ShapeBase;
            // The sender may be a shape whose RenderingObj is the object, or the object itself.
            ObjectBase obj = shape == null ? sender as ObjectBase : shape.RenderingObj as ObjectBase;
            // CheckID is refreshed from the host before the drag starts.
            obj.CheckID = eventObject.OnGetCheckIDHandler();
            Int64 id = obj.ID;
            // A drag starts only when the ID resolves to a BlockCanvasData. Otherwise nothing
            // happens.
            BlockCanvasData blockBase = FindBlockByUUID(id) as BlockCanvasData;

            if (blockBase != null)
            {
                // The host shows the drop arrows that are allowed for this block's object type.
                eventObject?.OnShowAllowedDraggingArrowHandler(id, blockBase.ObjectType);

                // According to the previous data and the action of the current drag and drop, 
                // it is necessary to restore the data in clipboard to the previous setting value, 
                // or other format data instead of the network will be lost
                string prevDataFormat = GetPreviousDraggedDataFormat();
                object prevData = null;

                if (prevDataFormat != string.Empty)
                {
                    // Only the Network clipboard format is saved, and only when it held data.
                    prevData = TryGetClipboardData(prevDataFormat);
                }

                // Similar to the ToolBoxButton_MouseDown function, 
                // encapsulate the constructed block into dataobject and use it as a parameter of dragdrop.dodragdrop
                DataObject dataObj = new DataObject("MoveBlockCommand", sender);
                // DoDragDrop blocks until the drop or cancel. The data under "MoveBlockCommand" is
                // the sender itself, so drop targets receive the original shape or object, and a
                // new Label serves as the drag source element.
                DragDrop.DoDragDrop(new Label(), dataObj, DragDropEffects.Move);
                // Marking the event handled stops the MouseDown from going on to other handlers
                // after the drag.
                e.Handled = true; // MouseEventHandler Event can not be continued because of the MouseDown event

                // Switching is finished and data in clipboard is restored to the original value
                if (prevDataFormat != string.Empty && prevData != null)
                {
                    // The saved network data is written back with one retry.
                    TrySetClipboardData(prevDataFormat, prevData, 1);
                }

                // Arrows are hidden after the drag ends, whatever its outcome.
                eventObject?.OnHideAllDraggingArrowHandler(this, EventArgs.Empty, true);
            }
        }

        /// <summary>
        /// return previous dragged network data format
        /// if failed to get it, return string.Empty
        /// </summary>
        /// <returns></returns>
        private string GetPreviousDraggedDataFormat()
        {
            string prevDataFormat = string.Empty;

            try
            {
                // Only the Network format is checked. If it is absent, or the call throws, the
                // result stays empty and nothing is restored later.
                if (Clipboard.GetData(ClipboardType.Network.ToString()) != null)
                {
                    prevDataFormat = ClipboardType.Network.ToString();
                }
            }
            catch (Exception)
            {
                // ignore any exception about clipboard operation
            }

            prevDataFormat = prevDataFormat == null ? string.Empty : prevDataFormat;

            return prevDataFormat;
        }

        /// <summary>
        /// Synchrosize text data to active editor.
        /// </summary>
        /// <param name="text">Object.</param>
        /// <param name="isUserTrigger">If true, it shows that user did a action which will trigger this operation.
        /// Please see "ObjSymbolAddress" object for more information.</param>
        public void SyncTextValueToActiveEditor(ObjectTextBase text, bool isUserTrigger = false, bool isGotoPosition = false, bool isUserHit = false, bool isFindNext = false)
        {
            // In online mode, non-inline objects go on only in edit mode. The early return also
            // skips the final network object selection.
            if (text.ObjectType != OBJECT_TYPE.OBJ_INLINE && OnIsOnlineHandler())
            {
                if (eventObject.OnGetOnlineModeHandler() != ProgrammingDef.ONLINE_MODE.MODE_EDIT)
                {
                    return;
                }
            }

            OBJECT_TYPE objType = text.ObjectType;
            ActiveEditorParameter para = null;
            // The text object's ID is looked up as a block. The result can be null, and the cases
            // below either check it or use ?.
            var blockBase = FindBlockByUUID(text.ID) as BlockCanvasData;
            List<string> blockParaAcceptAddrList = null;

            switch (objType)
            {
                #region Empty address editor
                // For plain address objects the editor is updated inside this case. para stays
                // null, so the common block at the end does not send a second update.
                case OBJECT_TYPE.OBJ_ML_ADDR:
                case OBJECT_TYPE.OBJ_ADDR:
                case OBJECT_TYPE.OBJ_POINT_ADDR:

                    para = new ActiveEditorParameter()
                    {
                        ObjID = text.ID,
                        ObjType = objType,
                        Text = text.Text,
                        ReferenceName = text.ReferenceName,
                        EdtArea = new Rect(text.X, text.Y, text.Width, text.Height),
                        TextVAlignment = text.VerticalAlignment,
                        TextHAlignment = text.HorizontalAlignment,
                    };

                    eventObject.OnUpdateActiveEditorHandler(this.ID, para);

                    break;
                #endregion

                #region Address include symbol comment editor
                case OBJECT_TYPE.OBJ_SYMBOL_ADDR:

                    // Symbol comments need the owning block. Without it, nothing is sent to the
                    // editor.
                    if (this.CheckBlockCanvasDataExist(blockBase))
                    {
                        var symbolAddrCmnt = text as ObjSymbolAddressComment;

                        // The active shape is placed over the highlight area of the block's shape
                        // part, not over the text itself.
                        Rect blockRegion = (blockBase.FindBlockShapePart() as IBoundary).HighlightArea;
                        eventObject.OnUpdateActiveShapeHandler(this.ID, symbolAddrCmnt.ID, objType, blockRegion, string.Empty, false, 0);
                        // The title depends on the display mode: address mode uses Address, symbol
                        // mode uses SymbolName, and the combined mode uses SymbolName, falling
                        // back to Address when the symbol is empty. In all three, the last
                        // argument is the address only when IsForAddress is set.
                        SYMBOL_MODE mode = eventObject.OnGetSymbolModeHandler();

                        if (mode == SYMBOL_MODE.SM_ADDRESS)
                        {
                            eventObject.OnUpdateActiveCmntEditorHandler(this.ID, symbolAddrCmnt.ID, objType,
                                 symbolAddrCmnt.Text, symbolAddrCmnt.Address,
                                 new Rect(symbolAddrCmnt.X, symbolAddrCmnt.Y, symbolAddrCmnt.Width, symbolAddrCmnt.Height),
                            symbolAddrCmnt.VerticalAlignment, symbolAddrCmnt.HorizontalAlignment, null, null,
                            symbolAddrCmnt.IsForAddress ? symbolAddrCmnt.Address : string.Empty);
                        }
                        else if (mode == SYMBOL_MODE.SM_SYMBOL)
                        {
                            eventObject.OnUpdateActiveCmntEditorHandler(this.ID, symbolAddrCmnt.ID, objType,
                                 symbolAddrCmnt.Text, symbolAddrCmnt.SymbolName,
                                 new Rect(symbolAddrCmnt.X, symbolAddrCmnt.Y, symbolAddrCmnt.Width, symbolAddrCmnt.Height),
                            symbolAddrCmnt.VerticalAlignment, symbolAddrCmnt.HorizontalAlignment, null, null,
                            symbolAddrCmnt.IsForAddress ? symbolAddrCmnt.Address : string.Empty);
                        }
                        else if (mode == SYMBOL_MODE.SM_SYMBOL_ADDRESS)
                        {
                            string changeTitle = string.Empty;
                            if (symbolAddrCmnt.SymbolName != string.Empty)
                            {
                                changeTitle = symbolAddrCmnt.SymbolName;
                            }
                            else
                            {
                                changeTitle = symbolAddrCmnt.Address;
                            }

                            eventObject.OnUpdateActiveCmntEditorHandler(this.ID, symbolAddrCmnt.ID, objType,
                                 symbolAddrCmnt.Text, changeTitle,
                                 new Rect(symbolAddrCmnt.X, symbolAddrCmnt.Y, symbolAddrCmnt.Width, symbolAddrCmnt.Height),
                            symbolAddrCmnt.VerticalAlignment, symbolAddrCmnt.HorizontalAlignment, null, null,
                            symbolAddrCmnt.IsForAddress ? symbolAddrCmnt.Address : string.Empty);
                        }
                    }

                    break;
                #endregion

                #region Get text in Variable editor and point block in variable area
                case OBJECT_TYPE.OBJ_ADD_SUB_VAR_EDITOR:
                case OBJECT_TYPE.OBJ_MCR_VAR_EDITOR:
                case OBJECT_TYPE.OBJ_INLINE_VAR_EDITOR:
                case OBJECT_TYPE.OBJ_BLOCK_BODY_OUT_PARA:

                    // For variable editors in address mode, the shown text is replaced by the
                    // block's symbol-mode text, so the editor receives the symbol form. With no
                    // block found, ?. makes that text null.
                    string changeText = text.Text;

                    if (this.eventObject.OnGetSymbolModeHandler() == SYMBOL_MODE.SM_ADDRESS)
                    {
                        object groupIndex = null;

                        if (objType == OBJECT_TYPE.OBJ_BLOCK_IN_VAR_EDITOR)
                        {
                            groupIndex = (text as ObjBlockInVarEditor).CompilerRefGuid;
                        }
                        else if (objType == OBJECT_TYPE.OBJ_BLOCK_OUT_VAR_EDITOR)
                        {
                            groupIndex = (text as ObjBlockOutVarEditor).CompilerRefGuid;
                        }

                        changeText = blockBase?.GetBlockTextWithMode(text.ObjectType, groupIndex, SYMBOL_MODE.SM_SYMBOL);
                    }

                    para = new ActiveEditorParameter()
                    {
                        ObjID = text.ID,
                        Text = changeText,
                        ObjType = objType,
                        ReferenceName = text.ReferenceName,
                        EdtArea = new Rect(text.X, text.Y, text.Width, text.Height),
                        TextVAlignment = text.VerticalAlignment,
                        TextHAlignment = text.HorizontalAlignment,
                        AcceptVarTypeList = text.AcceptVarTypeList
                    };

                    break;
                #endregion

                #region Address inputted
                case OBJECT_TYPE.OBJ_BLOCK_IN_ADDR:
                    if (this.CheckBlockCanvasDataExist(blockBase))
                    {
                        // For add/sub, MCR and FOR blocks, the editor targets the block's main
                        // editor part, found by the block's editor type. The editing area still
                        // comes from the hit text.
                        if (blockBase.ObjectType == OBJECT_TYPE.OBJ_BLOCK_ANY_ADD_SUB || blockBase.ObjectType == OBJECT_TYPE.OBJ_BLOCK_MCR || blockBase.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FOR)
                        {
                            ObjectTextBase blockPart = blockBase.FindBlockPart(Utilities.GetObjectEditorMainType(blockBase.ObjectType)) as ObjectTextBase;
                            string str = (text as ObjAddressInfo).GetText();
                            string bStr = str;
                            // Traced: with a non-empty Address, str ends as GetText(). Only an
                            // empty or default Address in address mode leads to looking up the
                            // text as a local or global variable, and a found non-empty address
                            // replaces str. In other modes str is always GetText().
                            str = this.eventObject.OnGetSymbolModeHandler() != SYMBOL_MODE.SM_ADDRESS ? ((text as ObjAddressInfo).GetText()) : (text as ObjAddressInfo).Address;

                            if (str == string.Empty || str == GraphicProgCommon.ADDRESS_DEFAULT_STR)
                            {
                                str = (text as ObjAddressInfo).GetText();

                                if (this.eventObject.OnGetSymbolModeHandler() == SYMBOL_MODE.SM_ADDRESS)
                                {
                                    string tmpAddr = string.Empty;

                                    if (this.eventObject.OnTryGetVarAddressInLocalAndGlobalScopeHandler(str, ref tmpAddr) && tmpAddr != "")
                                    {
                                        str = tmpAddr;
                                    }
                                }
                            }
                            else
                            {
                                str = bStr;
                            }

                            // In address mode, a value that is not a valid keyed-in address falls
                            // back to GetText().
                            if (this.eventObject.OnGetSymbolModeHandler() == SYMBOL_MODE.SM_ADDRESS && !this.eventObject.OnIsValidUserKeyinVarAddressHandler(str))
                            {
                                str = (text as ObjAddressInfo).GetText();
                            }

                            para = new ActiveEditorParameter()
                            {
                                ObjID = blockPart.ID,
                                Text = str,
                                ObjType = blockPart.ObjectType,
                                ReferenceName = blockPart.ReferenceName,
                                EdtArea = new Rect(text.X, text.Y, text.Width, text.Height),
                                TextVAlignment = blockPart.VerticalAlignment,
                                TextHAlignment = blockPart.HorizontalAlignment,
                                AcceptVarTypeList = blockPart.AcceptVarTypeList,
                                IsUserTrigger = isUserTrigger
                            };
                        }
                        else if (blockBase.ObjectType == OBJECT_TYPE.OBJ_BLOCK_JMP || blockBase.ObjectType == OBJECT_TYPE.OBJ_BLOCK_JMPC
                        || blockBase.ObjectType == OBJECT_TYPE.OBJ_BLOCK_CALL
                        || blockBase.ObjectType == OBJECT_TYPE.OBJ_BLOCK_CALLC)
                        {
                            // Clicking on the Jump, CALL label line is displayed in the Program block.
                            Rect tRect = new Rect(text.X, text.Y, text.Width, text.Height);
                            // For jump and call blocks, the target part is the one whose area
                            // matches the hit text's rectangle.
                            ObjectTextBase blockPart = blockBase.FindBlockPartByObjectArea(tRect) as ObjectTextBase;
                            string str = (text as ObjAddressInfo).GetText();
                            string bStr = str;

                            // The address resolution runs only for a go-to-position request.
                            // Otherwise str stays GetText().
                            if (isGotoPosition)
                            {
                                str = this.eventObject.OnGetSymbolModeHandler() != SYMBOL_MODE.SM_ADDRESS ? ((text as ObjAddressInfo).GetText()) : (text as ObjAddressInfo).Address;

                                if (str == string.Empty || str == GraphicProgCommon.ADDRESS_DEFAULT_STR)
                                {
                                    str = (text as ObjAddressInfo).GetText();

                                    if (this.eventObject.OnGetSymbolModeHandler() == SYMBOL_MODE.SM_ADDRESS)
                                    {
                                        string tmpAddr = string.Empty;

                                        if (this.eventObject.OnTryGetVarAddressInLocalAndGlobalScopeHandler(str, ref tmpAddr) && tmpAddr != "")
                                        {
                                            str = tmpAddr;
                                        }
                                    }
                                }
                                else
                                {
                                    str = bStr;
                                }
                            }

                            // Unlike the add/sub branch, an invalid address here falls back to
                            // SymbolName.
                            if (this.eventObject.OnGetSymbolModeHandler() == SYMBOL_MODE.SM_ADDRESS && !this.eventObject.OnIsValidUserKeyinVarAddressHandler(str))
                            {
                                str = (text as ObjAddressInfo).SymbolName;
                            }

                            para = new ActiveEditorParameter()
                            {
                                ObjID = blockPart.ID,
                                Text = str,
                                ObjType = blockPart.ObjectType,
                                ReferenceName = blockPart.ReferenceName,
                                EdtArea = new Rect(text.X, text.Y, text.Width, text.Height),
                                TextVAlignment = blockPart.VerticalAlignment,
                                TextHAlignment = blockPart.HorizontalAlignment,
                                AcceptVarTypeList = blockPart.AcceptVarTypeList,
                                IsUserTrigger = isUserTrigger,
                                IsVarOrAddrInSymbolEditor = GetIsVarOrAddrInSymbolEditor(text)
                            };
                        }
                    }
                    break;
                #endregion

                #region Block part address
                case OBJECT_TYPE.OBJ_BLOCK_IN_VAR_EDITOR:
                case OBJECT_TYPE.OBJ_BLOCK_OUT_VAR_EDITOR:
                    if (this.CheckBlockCanvasDataExist(blockBase))
                    {
                        string changeText101 = text.Text;
                        object groupIndex = null;
                        // CompilerRefGuid picks the parameter group for the in/out editor. Input
                        // editors read the input parameters and output editors the output
                        // parameters.
                        ObjBlock blockObj = blockBase.FindBlockPart(blockBase.ObjectType) as ObjBlock;
                        List<BlockParameter> blockParas = null;


                        if (objType == OBJECT_TYPE.OBJ_BLOCK_IN_VAR_EDITOR)
                        {
                            groupIndex = (text as ObjBlockInVarEditor).CompilerRefGuid;
                            blockParas = blockObj.GetInputBlockParameters();
                        }
                        else if (objType == OBJECT_TYPE.OBJ_BLOCK_OUT_VAR_EDITOR)
                        {
                            groupIndex = (text as ObjBlockOutVarEditor).CompilerRefGuid;
                            blockParas = blockObj.GetOutputBlockParameters();
                        }

                        // The text sent is always the symbol-mode form of the block text, whatever
                        // the current mode.
                        changeText101 = blockBase?.GetBlockTextWithMode(text.ObjectType, groupIndex, SYMBOL_MODE.SM_SYMBOL);

                        if (blockParas != null)
                        {
                            foreach (var blockPara in blockParas)
                            {
                                // The first parameter whose Name equals the text's ReferenceName
                                // provides the accepted address list. With no match, the list
                                // stays null.
                                if (blockPara.Name == text.ReferenceName)
                                {
                                    blockParaAcceptAddrList = blockPara.AcceptAddressList;
                                    break;
                                }
                            }
                        }


                        para = new ActiveEditorParameter()
                        {
                            ObjID = text.ID,
                            Text = changeText101,
                            ObjType = objType,
                            ReferenceName = text.ReferenceName,
                            EdtArea = new Rect(text.X, text.Y, text.Width, text.Height),
                            TextVAlignment = text.VerticalAlignment,
                            TextHAlignment = text.HorizontalAlignment,
                            AcceptVarTypeList = text.AcceptVarTypeList,
                            AcceptAddressList = blockParaAcceptAddrList,
                            IsVarOrAddrInSymbolEditor = GetIsVarOrAddrInSymbolEditor(text)
                        };
                    }

                    break;
                #endregion

                #region Remark/note blocks editor
                case OBJECT_TYPE.OBJ_INLINE:

                    string newText = text.Text;
                    ObjInlineText para002 = text as ObjInlineText;

                    // Active line, offset and length are passed so the editor opens at a stored
                    // position. isFindNext is passed on as IsFindNext.
                    para = new ActiveEditorParameter()
                    {
                        ObjID = text.ID,
                        Text = newText,
                        TextLine = para002.ActiveLineNumber,
                        TextOffset = para002.ActiveTextOffset,
                        TextLength = para002.ActiveTextLength,
                        ObjType = objType,
                        EdtArea = new Rect(text.X, text.Y, text.Width, text.Height),
                        TextVAlignment = text.VerticalAlignment,
                        TextHAlignment = text.HorizontalAlignment,
                        OffsetDisplayFormatDic = para002.OffsetDisplayFormatDic,
                        IsFindNext = isFindNext
                    };

                    break;
                #endregion

                #region Check address

                case OBJECT_TYPE.OBJ_CHECK_POINT:

                    // Check points pass no variable-type list, so the editor gets no type filter.
                    para = new ActiveEditorParameter()
                    {
                        ObjID = text.ID,
                        Text = text.Text,
                        ObjType = objType,
                        ReferenceName = text.ReferenceName,
                        EdtArea = new Rect(text.X, text.Y, text.Width, text.Height),
                        TextVAlignment = text.VerticalAlignment,
                        TextHAlignment = text.HorizontalAlignment,
                        AcceptVarTypeList = null
                    };

                    break;
                #endregion

                #region Instruction address editor
                case OBJECT_TYPE.OBJ_OPCODE_ADDR:

                    // The opcode editor has the fixed height ACTIVE_EDITOR_SIZE.Height and is
                    // centred vertically on the text. A text 30 high with an editor 20 high gives
                    // diff 5, so the editor starts at Y+5. Abs makes a shorter text (10 vs 20)
                    // also give +5.
                    var heightDiff = Math.Abs((text.Height - blockSizeDef.ACTIVE_EDITOR_SIZE.Height) / 2);
                    para = new ActiveEditorParameter()
                    {
                        ObjID = text.ID,
                        Text = text.Text,
                        ObjType = objType,
                        ReferenceName = text.ReferenceName,
                        EdtArea = new Rect(text.X, text.Y + heightDiff, text.Width, blockSizeDef.ACTIVE_EDITOR_SIZE.Height),
                        TextVAlignment = text.VerticalAlignment,
                        TextHAlignment = text.HorizontalAlignment,
                        AcceptVarTypeList = null,
                        IsUserTrigger = isUserTrigger
                    };

                    break;
                    #endregion
            }

            // Every case that built para sends it here, and this overwrites IsUserTrigger and
            // IsUserHit. Unlisted object types leave para null and send nothing.
            if (para != null)
            {
                para.IsUserTrigger = isUserTrigger;
                para.IsUserHit = isUserHit;
                eventObject.OnUpdateActiveEditorHandler(this.ID, para);
            }

            // Selection runs for every object that got past the online-mode check, including those
            // whose case sent no editor update.
            eventObject.OnSelectNetworkObject(text.ID);
        }

        private bool IsBlockType(IObject obj)
        {
            // True only for an ObjAddressInfo whose parent is a jump or call variant (JMP, JMPC,
            // CALL, CALLC). Every other object gives false.
            if (obj is ObjAddressInfo)
            {
                OBJECT_TYPE parentObjType = (obj as ObjAddressInfo).ParentObjType;

                switch (parentObjType)
                {
                    case OBJECT_TYPE.OBJ_BLOCK_JMP:
                    case OBJECT_TYPE.OBJ_BLOCK_JMPC:
                    case OBJECT_TYPE.OBJ_BLOCK_CALL:
                    case OBJECT_TYPE.OBJ_BLOCK_CALLC:
                        return true;

                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Handler for text box hit mouse check.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Mouse event.</param>
        public void OnObjHitInlineEditorHandler(object sender, MouseButtonEventArgs e)
        {
            // Pending values from both the inline editor and the regular active editor are written
            // back before another object becomes active, so edits in the previous editor are kept.
            eventObject.OnSyncActiveInlineEditorValueToTextHandler(this, EventArgs.Empty);
            eventObject.OnSyncActiveEditorValueToTextHandler(this, EventArgs.Empty);

            IObject obj = (sender as IObject);
            // The text's ID resolves to its block, and the block's shape part, not the text, goes
            // to the right-button handling.
            IObject blockObj = (this.FindBlockByUUID(obj.ID) as BlockCanvasData).FindBlockShapePart();
            this.OnHitObjectRightButtonActionHandler(blockObj, e);

            // A network not yet selected is selected through its first background item.
            if (!this.IsSelected)
            {
                this.eventObject.OnSelectNetworkHandler(this.BackgroundItems[0], true);
            }

            var shapeObj = sender as ShapeTextBase;
            ObjectTextBase textObj = shapeObj == null ? sender as ObjectTextBase : shapeObj.RenderingObj as ObjectTextBase;

            // An inline text becomes the host's current inline text, and its active position is
            // reset to zero, so the editor opens at the start.
            if (textObj as ObjInlineText != null)
            {
                ObjInlineText temp = textObj as ObjInlineText;
                this.eventObject.SetCurrentObjInlineText(temp);
                temp.ActiveLineNumber = 0;
                temp.ActiveTextOffset = 0;
                temp.ActiveTextLength = 0;
            }

            // The hit counts as a user trigger. The content-changed notice follows the editor
            // update.
            this.SyncTextValueToActiveEditor(textObj, true);
            this.eventObject.OnContentChangedHandler();
        }

        /// <summary>
        /// Handler for text box hit mouse check.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Mouse event.</param>
        public void OnObjHitEditorHandler(object sender, MouseButtonEventArgs e)
        {
            IObject objArea = sender as IObject;

            // A null sender is ignored. Block input addresses are not editable by hit in the
            // combined symbol-and-address mode.
            if (objArea == null || (objArea.ObjectType == OBJECT_TYPE.OBJ_BLOCK_IN_ADDR && this.OnGetSymbolModeHandler() == SYMBOL_MODE.SM_SYMBOL_ADDRESS))
            {
                return;
            }

            //开放编辑功能
            if (e != null && e.ClickCount == 2
                && objArea.ObjectType == OBJECT_TYPE.OBJ_OPCODE_ADDR)
            {
                // A double click on an instruction address goes to the active-shape click handling
                // instead of opening the editor.
                eventObject.OnActiveShapeClickHandler(sender, e);
                return;
            }

            // Only the regular editor's pending value is written back here, unlike the inline
            // handler, which writes back both.
            eventObject.OnSyncActiveEditorValueToTextHandler(this, EventArgs.Empty);

            IObject blockObj = (this.FindBlockByUUID(objArea.ID) as BlockCanvasData).FindBlockShapePart();
            this.OnHitObjectRightButtonActionHandler(blockObj, e);

            if (!this.IsSelected)
            {
                this.eventObject.OnSelectNetworkHandler(this.BackgroundItems[0], true);
            }

            var shapeObj = sender as ShapeTextBase;
            ObjectTextBase textObj = shapeObj == null ? sender as ObjectTextBase : shapeObj.RenderingObj as ObjectTextBase;
            this.eventObject.OnSelectNetworkObject(textObj.ID);
            // The active shape is turned on before the editor is synced. The user-hit flag is
            // worked out from the mouse event.
            this.IsShowActiveShape = true;
            this.SyncTextValueToActiveEditor(textObj, isUserTrigger: true, isUserHit: this.GetIsUserHitToEditorMode(e));
        }
    }
    #endregion
}
