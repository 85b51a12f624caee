/*
 * Decides which insertion markers a network canvas shows while an object is dragged over it, and
 * handles the related hit selection, variable drop and block-tree lookups. The public
 * ShowAllowedDraggingArrow walks the top-level Blocks list and hands each branch or continuous
 * block to a private recursive overload. That overload descends through BlockParts and makes a
 * direction marker visible only when IsValidInsertion accepts the dragged command type under the
 * supplied allow and reject rules. Branches that have a closing part also get their open and close
 * insertion rectangles shown or hidden, and height-matched to a neighbouring branch.
 * HideAllDraggingArrow resets these markers, and the drop handler calls it for drops that carry no
 * variable. Selection and drop handling go through the shared eventObject callbacks and the
 * HitObjsID state of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Utility;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Core.DragDrop;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, PelreLin.DranoVel.Programming.Utility.GraphicDefition.IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Recursively descends from a block to the outer part at the requested end, and shows the
        /// drag marker on the first block it reaches that is not a nested container of the opposite
        /// kind. A continuous block takes its first part for up and its last part for down. A
        /// branch takes its first part for left and its last part for right. Returns true when this
        /// call showed a marker or handled a normal block. The value returned by a recursive call
        /// is not used, so a true from a deeper level does not reach the caller.
        /// </summary>
        private bool ShowAllowedDraggingArrowByVerticalLine(BlockBase block, INSERT_DIRECTION verticalDirection)
        {
            // Stays false unless this level itself shows a marker, or the block is BLOCK_NORMAL.
            bool isFindVision = false;

            switch (block.BlockType)
            {
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    {
                        BlockBase retBlock = null;
                        // For a continuous block, the converted direction is compared only with
                        // INSERT_UP and INSERT_DOWN to pick which end of BlockParts to inspect.
                        var hrDirection = Utilities.GetHorizentalDirection(verticalDirection); // 因為**垂直**的箭頭擺**水平**方向，所以這邊要做位移轉換

                        if (hrDirection == INSERT_DIRECTION.INSERT_UP) // if direction is up , will get block part at index 0
                        {
                            retBlock = block.BlockParts[0] as BlockBase;
                        }
                        else if (hrDirection == INSERT_DIRECTION.INSERT_DOWN) // if direction is down , will get block part at index count - 1
                        {
                            retBlock = block.BlockParts[block.BlockParts.Count - 1] as BlockBase;
                        }

                        // A branch at the chosen end is itself a container, so the search goes on
                        // inside it with the original direction. Any other type is cast to
                        // BlockCanvasData and receives the marker, with the input direction
                        // converted to horizontal.
                        if (retBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            ShowAllowedDraggingArrowByVerticalLine(retBlock, verticalDirection);
                        }
                        else
                        {
                            (retBlock as BlockCanvasData).ShowAllowedDraggingArrow((int)Utilities.GetHorizentalDirection(verticalDirection));
                            // Only the leaf path counts as found here; the recursive path leaves
                            // isFindVision false at this level.
                            isFindVision = true;
                        }
                    }

                    break;

                // Mirrors the continuous case. A branch lays its parts side by side, so the
                // direction is converted and compared with left and right, and a nested continuous
                // block is the part that triggers recursion.
                case BLOCK_TYPE.BLOCK_BRANCH:
                    {
                        BlockBase retBlock = null;
                        var hrDirection = Utilities.GetVerticalDirection(verticalDirection); // 因為**水平**的箭頭擺**垂直**方向，所以這邊要做位移轉換

                        if (hrDirection == INSERT_DIRECTION.INSERT_LEFT) // if direction is left , will get block part at index 0
                        {
                            retBlock = block.BlockParts[0] as BlockBase;
                        }
                        else if (hrDirection == INSERT_DIRECTION.INSERT_RIGHT) // if direction is right , will get block part at index count - 1
                        {
                            retBlock = block.BlockParts[block.BlockParts.Count - 1] as BlockBase;
                        }

                        if (retBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                        {
                            ShowAllowedDraggingArrowByVerticalLine(retBlock, verticalDirection);
                        }
                        else
                        {
                            (retBlock as BlockCanvasData).ShowAllowedDraggingArrow((int)Utilities.GetHorizentalDirection(verticalDirection));
                            isFindVision = true;
                        }
                    }
                    break;

                // A normal block is not a container, so the search starts from the ends of its
                // parent. The parent's first or last part is chosen with the same left/right or
                // up/down rule as above, depending on whether the parent is a branch or a
                // continuous block.
                case BLOCK_TYPE.BLOCK_NORMAL:

                    if (block.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                    {
                        BlockBase retBlock = null;
                        var hrDirection = Utilities.GetVerticalDirection(verticalDirection); // 因為**水平**的箭頭擺**垂直**方向，所以這邊要做位移轉換

                        if (hrDirection == INSERT_DIRECTION.INSERT_LEFT) // if direction is left , will get block part at index 0
                        {
                            retBlock = block.Parent.BlockParts[0] as BlockBase;
                        }
                        else if (hrDirection == INSERT_DIRECTION.INSERT_RIGHT) // if direction is right , will get block part at index count - 1
                        {
                            retBlock = block.Parent.BlockParts[block.Parent.BlockParts.Count - 1] as BlockBase;
                        }

                        // Inside a branch parent, a continuous end part is recursed into; any
                        // other part gets the marker with the horizontal conversion of the input
                        // direction.
                        if (retBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                        {
                            ShowAllowedDraggingArrowByVerticalLine(retBlock, verticalDirection);
                        }
                        else
                        {
                            (retBlock as BlockCanvasData).ShowAllowedDraggingArrow((int)Utilities.GetHorizentalDirection(verticalDirection));
                        }

                    }
                    else if (block.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                    {
                        BlockBase retBlock = null;
                        var hrDirection = Utilities.GetHorizentalDirection(verticalDirection); // 因為**垂直**的箭頭擺**水平**方向，所以這邊要做位移轉換

                        if (hrDirection == INSERT_DIRECTION.INSERT_UP) // if direction is up , will get block part at index 0
                        {
                            retBlock = block.Parent.BlockParts[0] as BlockBase;
                        }
                        else if (hrDirection == INSERT_DIRECTION.INSERT_DOWN) // if direction is down , will get block part at index count - 1
                        {
                            retBlock = block.Parent.BlockParts[block.Parent.BlockParts.Count - 1] as BlockBase;
                        }

                        // Inside a continuous parent, a branch end part is recursed into; any
                        // other part gets hrDirection, which is the same horizontal conversion the
                        // other leaf paths compute inline.
                        if (retBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            ShowAllowedDraggingArrowByVerticalLine(retBlock, verticalDirection);
                        }
                        else
                        {
                            (retBlock as BlockCanvasData).ShowAllowedDraggingArrow((int)hrDirection);
                        }

                    }
                    // For BLOCK_NORMAL the result is true whichever parent branch ran, including
                    // when the parent is of neither type and no marker was shown.
                    isFindVision = true; //找到
                    break;
                // Any other block type shows nothing and returns false.
                default:
                    break;
            }

            return isFindVision;
        }

        /// <summary>
        /// Maps a part's position among count siblings to the directions it may be dragged. The
        /// first part may only move down, the last only up, and middle parts both ways. Example:
        /// count 3 gives INSERT_DOWN for index 0, INSERT_UPDOWN for 1 and INSERT_UP for 2. With
        /// count 1, index 0 matches the first test and returns INSERT_DOWN.
        /// </summary>
        private int GetAllowedDraggingDirectionByVerticalLine(int count, int currIdx)
        {
            if (currIdx == 0) //第一個設定可以往下移動
            {
                return (int)INSERT_DIRECTION.INSERT_DOWN;
            }
            else if (currIdx == count - 1) //最後一個
            {
                return (int)INSERT_DIRECTION.INSERT_UP;
            }
            else //中間的就兩個方向都要設定
            {
                return (int)(INSERT_DIRECTION.INSERT_UPDOWN);
            }
        }

        /// <summary>
        /// Entry point for a drag pass. It walks the network's top-level Blocks and reveals each
        /// insertion marker where the dragged commandType may be dropped. rules supplies the allow
        /// and reject dictionaries, and excludeObjID skips one top-level normal block by ID.
        /// direction, when INSERT_LEFT or INSERT_RIGHT, limits normal blocks to markers on that
        /// side and skips the branch rectangles. Direction markers are only turned visible here;
        /// HideAllDraggingArrow is what hides them again.
        /// </summary>
        public void ShowAllowedDraggingArrow(OBJECT_TYPE commandType, IGraphicProgEditingRules rules, long excludeObjID = 0,
            INSERT_DIRECTION direction = INSERT_DIRECTION.INSERT_NONE)
        {
            // layers is the 1-based position of itemBlock in Blocks. Blocks[layers - 2] is
            // therefore the previous block and Blocks[layers] the next one.
            int layers = 0;
            foreach (BlockBase itemBlock in this.Blocks)
            {
                layers++;
                switch (itemBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // Computed before the cast so it can be handed to the recursive pass as
                        // its starting isLastChildBlock.
                        bool isLast = IsLastBlock(itemBlock);
                        var branch = itemBlock as BlockBranchData;
                        // Only a branch with a closing part has open and close insertion
                        // rectangles to manage. Without one, the recursion runs with null branch
                        // reject rules.
                        if (branch.IsExistCloseBranch)
                        {
                            // The open and close rectangles are vertical insertion points. A left-
                            // or right-only drag skips them and goes straight to the recursion.
                            if (direction != INSERT_DIRECTION.INSERT_RIGHT && direction != INSERT_DIRECTION.INSERT_LEFT)
                            {
                                IObject shapeOpen = branch.FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_OPEN_BRANCH_INSERT);
                                IObject shapeClose = branch.FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_CLOSE_BRANCH_INSERT);

                                BlockBase openPreBlock = null;
                                // The first block (layers 1) has no predecessor, so openPreBlock
                                // stays null.
                                if (layers > 1)
                                {
                                    openPreBlock = Blocks[layers - 2] as BlockBase;
                                }
                                if (shapeOpen != null)
                                {
                                    var Rect = shapeOpen as ObjHitRect;
                                    ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                    if (hitRect != null)
                                    {
                                        // If the previous block is also a closed branch, its close
                                        // rectangle is made visible in its own iteration. This
                                        // open rectangle is hidden so the junction between the two
                                        // branches shows a single marker.
                                        if (openPreBlock != null && openPreBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH && (openPreBlock as BlockBranchData).IsExistCloseBranch)
                                        {
                                            hitRect.Visibility = System.Windows.Visibility.Hidden;
                                            hitRect.InvalidateVisual();
                                        }
                                        else if (eventObject.IsOutLinkBlockHandler(commandType))
                                        {
                                            // When eventObject reports the command as an out-link
                                            // block, the open insertion point is hidden as well.
                                            hitRect.Visibility = System.Windows.Visibility.Hidden;
                                            hitRect.InvalidateVisual();
                                        }
                                        else
                                        {
                                            // Remaining case: the open rectangle is shown and
                                            // DragLeave is called on the shape before it is
                                            // redrawn.
                                            hitRect.Visibility = System.Windows.Visibility.Visible;
                                            hitRect.DragLeave();
                                            hitRect.InvalidateVisual();
                                        }

                                    }
                                }

                                BlockBase closePreBlock = null;
                                // layers equals the index of the following block, so this bound
                                // check leaves closePreBlock null for the last block.
                                if (layers < this.Blocks.Count)
                                {
                                    closePreBlock = Blocks[layers] as BlockBase;
                                }
                                if (shapeClose != null)
                                {
                                    var Rect = shapeClose as ObjHitRect;
                                    ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                    if (hitRect != null)
                                    {
                                        // At top level, the close rectangle of a closed branch is
                                        // shown in every case, unlike the open one.
                                        hitRect.Visibility = System.Windows.Visibility.Visible;
                                        hitRect.DragLeave();
                                        hitRect.InvalidateVisual();
                                    }
                                    // When the next block is a closed branch, a shorter close
                                    // rectangle here is stretched to that branch's open-rectangle
                                    // height so the shared junction marker covers both. Example:
                                    // close height 20 and next open height 35 set both the model
                                    // rect and its shape to 35. A taller close rectangle is left
                                    // unchanged.
                                    if (closePreBlock != null && closePreBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH && (closePreBlock as BlockBranchData).IsExistCloseBranch)
                                    {
                                        var oriRect = (closePreBlock as BlockBranchData).FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_OPEN_BRANCH_INSERT) as ObjHitRect;
                                        if (oriRect.Height > Rect.Height)
                                        {
                                            Rect.Height = oriRect.Height;
                                            if (hitRect != null)
                                                hitRect.Height = oriRect.Height;
                                        }
                                    }
                                }

                            }
                            // Recurses with isCheckRejectRules true and the branch reject rules,
                            // passing isLast and the closed-branch flag down to the parts.
                            this.ShowAllowedDraggingArrow(itemBlock, commandType, rules.AllowInsertionRules, rules.RejectGeneralRules, rules.RejectBranchRules, true,
                                excludeObjID, isLast, branch.IsExistCloseBranch, direction);
                        }
                        else
                        {
                            // A branch without a closing part passes null branch reject rules and
                            // false for the closed flag.
                            this.ShowAllowedDraggingArrow(itemBlock, commandType, rules.AllowInsertionRules, rules.RejectGeneralRules, null, true,
                                excludeObjID, isLast, false, direction);
                        }


                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        // A top-level continuous block starts its recursion with isLastChildBlock
                        // and isExistCloseBranch both false.
                        this.ShowAllowedDraggingArrow(itemBlock, commandType, rules.AllowInsertionRules, rules.RejectGeneralRules, rules.RejectBranchRules, true,
                            excludeObjID, false, false, direction);
                        break;
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if (itemBlock.ID != excludeObjID) //如果此 Block 不等於要排除的 ID 的話，才去找設定。
                        {
                            // Parts are scanned in order. A read-only coil ends the scan, so
                            // direction markers listed after it stay hidden.
                            foreach (IObject objCoil in itemBlock.BlockParts)
                            {
                                if (objCoil.ObjectType == OBJECT_TYPE.OBJ_COIL && (objCoil as ObjCoil).IsReadOnly) // 此處檢查線圈的ObjHitRect是否是ReadOnly，因為結束元件要特別判斷
                                    break;

                                if (objCoil.ObjectType == OBJECT_TYPE.DRAW_DIRECTION)
                                {
                                    // Left/right drags reveal only markers whose hit type maps to
                                    // that direction; every other drag tests each direction
                                    // marker.
                                    if (direction == INSERT_DIRECTION.INSERT_RIGHT || direction == INSERT_DIRECTION.INSERT_LEFT)
                                    {
                                        ObjHitDirection hit = objCoil as ObjHitDirection;
                                        // The argument after the null branch rules is true when
                                        // another top-level block follows this one.
                                        if (Utilities.GetDirection(hit.HitType, true) == direction && itemBlock.IsValidInsertion(hit.HitType, commandType, rules.AllowInsertionRules, rules.RejectGeneralRules, null, (layers < Blocks.Count), IsLastBlock(itemBlock)))
                                        {
                                            ShapeHitDirection shape = hit.RenderingShape != null ? hit.RenderingShape as ShapeHitDirection : null;
                                            if (shape != null)
                                            {
                                                shape.Visibility = System.Windows.Visibility.Visible;
                                                shape.DragLeave();
                                                shape.InvalidateVisual();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ObjHitDirection hit = objCoil as ObjHitDirection;
                                        if (itemBlock.IsValidInsertion(hit.HitType, commandType, rules.AllowInsertionRules, rules.RejectGeneralRules, null, (layers < Blocks.Count), IsLastBlock(itemBlock)))
                                        {
                                            ShapeHitDirection shape = hit.RenderingShape != null ? hit.RenderingShape as ShapeHitDirection : null;
                                            if (shape != null)
                                            {
                                                shape.Visibility = System.Windows.Visibility.Visible;
                                                shape.DragLeave();
                                                shape.InvalidateVisual();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Recursive worker that repeats the top-level logic inside topBlock's BlockParts.
        /// isLastChildBlock is narrowed with &amp;&amp; as parts are visited, and the narrowed
        /// value carries over to later siblings in this loop. isExistCloseBranch marks that an
        /// enclosing closed branch was seen. Together with an out-link command, it makes normal
        /// blocks skip their markers.
        /// </summary>
        private void ShowAllowedDraggingArrow(BlockBase topBlock, OBJECT_TYPE commandType,
            System.Collections.Generic.Dictionary<HIT_TYPE, List<OBJECT_TYPE>> allowRules,
            System.Collections.Generic.Dictionary<HIT_TYPE, List<OBJECT_TYPE>> rejectRules,
            System.Collections.Generic.Dictionary<HIT_TYPE, List<OBJECT_TYPE>> rejectBranchRules, bool isCheckRejectRules,
            Int64 excludeObjID = 0, bool isLastChildBlock = false, bool isExistCloseBranch = false, INSERT_DIRECTION direction = INSERT_DIRECTION.INSERT_NONE)
        {


            // 1-based position of itemBlock in topBlock.BlockParts, used for the previous and next
            // neighbour lookups as in the public overload.
            int layers = 0;
            foreach (BlockBase itemBlock in topBlock.BlockParts)
            {
                layers++;
                // Parts whose ObjectType is OBJECT_BASE are dispatched by block type. Any other
                // part goes to the else branch, which scans its own parts for direction markers
                // without the exclusion and out-link checks.
                if (itemBlock.ObjectType == OBJECT_TYPE.OBJECT_BASE)
                {
                    switch (itemBlock.BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            // Once false, this stays false for the rest of this loop and for the
                            // branch recursion below.
                            isLastChildBlock = isLastChildBlock && IsLastBlock(itemBlock);
                            var branch = itemBlock as BlockBranchData;
                            if (branch.IsExistCloseBranch)
                            {
                                if (direction != INSERT_DIRECTION.INSERT_RIGHT && direction != INSERT_DIRECTION.INSERT_LEFT)
                                {
                                    IObject shapeOpen = branch.FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_OPEN_BRANCH_INSERT);
                                    IObject shapeClose = branch.FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_CLOSE_BRANCH_INSERT);

                                    BlockBase openPreBlock = null;
                                    // Same neighbour rule as at top level, but within topBlock's
                                    // part list.
                                    if (layers > 1)
                                    {
                                        openPreBlock = topBlock.BlockParts[layers - 2] as BlockBase;
                                    }
                                    if (shapeOpen != null)
                                    {
                                        var Rect = shapeOpen as ObjHitRect;
                                        ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                        if (hitRect != null)
                                        {

                                            if (openPreBlock != null && openPreBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH && (openPreBlock as BlockBranchData).IsExistCloseBranch)
                                            {
                                                hitRect.Visibility = System.Windows.Visibility.Hidden;
                                                hitRect.InvalidateVisual();
                                            }
                                            else if (eventObject.IsOutLinkBlockHandler(commandType))
                                            {
                                                hitRect.Visibility = System.Windows.Visibility.Hidden;
                                                hitRect.InvalidateVisual();
                                            }
                                            else
                                            {
                                                hitRect.Visibility = System.Windows.Visibility.Visible;
                                                hitRect.DragLeave();
                                                hitRect.InvalidateVisual();
                                            }

                                        }
                                    }
                                    BlockBase closePreBlock = null;
                                    if (layers < topBlock.BlockParts.Count)
                                    {
                                        closePreBlock = topBlock.BlockParts[layers] as BlockBase;
                                    }
                                    if (shapeClose != null)
                                    {
                                        var Rect = shapeClose as ObjHitRect;
                                        ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                        // For out-link commands, a closed branch inside a
                                        // continuous block whose own parent is a closed branch
                                        // keeps its close rectangle hidden and skips the height
                                        // match.
                                        if (eventObject.IsOutLinkBlockHandler(commandType) &&
                                                 itemBlock.Parent != null &&
                                                     itemBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS &&
                                                     itemBlock.Parent.Parent != null && (itemBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch)
                                        {
                                            if (hitRect != null)
                                            {
                                                hitRect.Visibility = System.Windows.Visibility.Hidden;
                                                hitRect.InvalidateVisual();
                                            }
                                        }
                                        else
                                        {
                                            if (hitRect != null)
                                            {
                                                hitRect.Visibility = System.Windows.Visibility.Visible;
                                                hitRect.DragLeave();
                                                hitRect.InvalidateVisual();
                                            }
                                            // Unlike the top-level pass, the next part only has to
                                            // be a branch for the height match. Its
                                            // IsExistCloseBranch is not checked, and the taller
                                            // open-rectangle height still wins.
                                            if (closePreBlock != null && closePreBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                                            {
                                                var oriRect = (closePreBlock as BlockBranchData).FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_OPEN_BRANCH_INSERT) as ObjHitRect;
                                                if (oriRect.Height > Rect.Height)
                                                {
                                                    Rect.Height = oriRect.Height;
                                                    if (hitRect != null)
                                                        hitRect.Height = oriRect.Height;
                                                }
                                            }
                                        }
                                    }

                                }
                                // The closed state accumulates: children see true if this branch
                                // or any enclosing call already reported a closed branch.
                                this.ShowAllowedDraggingArrow(itemBlock, commandType, allowRules, rejectRules, rejectBranchRules, isCheckRejectRules,
                                    excludeObjID, isLastChildBlock, isExistCloseBranch || branch.IsExistCloseBranch, direction);
                            }
                            else
                            {
                                // An open branch passes null branch reject rules but keeps the
                                // inherited closed flag.
                                this.ShowAllowedDraggingArrow(itemBlock, commandType, allowRules, rejectRules, null, isCheckRejectRules, excludeObjID, isLastChildBlock, isExistCloseBranch, direction);
                            }
                            break;
                        case BLOCK_TYPE.BLOCK_CONTINUOUS:
                            // A continuous child receives the current isExistCloseBranch as its
                            // isLastChildBlock, and its own closed flag restarts at false.
                            this.ShowAllowedDraggingArrow(itemBlock, commandType, allowRules, rejectRules, rejectBranchRules, isCheckRejectRules,
                                excludeObjID, isExistCloseBranch, false, direction);
                            break;
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            // & binds tighter than ||. A normal block is therefore skipped when it
                            // is the excluded ID, when the command is an out-link and an enclosing
                            // closed branch was seen, or when the command is an out-link and its
                            // parent continuous block sits in a closed branch.
                            if (itemBlock.ID == excludeObjID || eventObject.IsOutLinkBlockHandler(commandType) & isExistCloseBranch || (eventObject.IsOutLinkBlockHandler(commandType) &&
                                (itemBlock.Parent != null &&
                                    itemBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS &&
                                    itemBlock.Parent.Parent != null && (itemBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch)))
                            {
                                continue;
                            }

                            foreach (IObject item in itemBlock.BlockParts)
                            {
                                if (item.ObjectType == OBJECT_TYPE.DRAW_DIRECTION)
                                {
                                    if (direction == INSERT_DIRECTION.INSERT_RIGHT || direction == INSERT_DIRECTION.INSERT_LEFT)
                                    {
                                        var hit = item as ObjHitDirection;
                                        if (Utilities.GetDirection(hit.HitType, true) == direction)
                                        {
                                            // Narrowed only when a marker of the requested side is
                                            // found, so normal blocks with no matching marker
                                            // leave it unchanged.
                                            isLastChildBlock = isLastChildBlock && IsLastBlock(itemBlock);
                                            // Relational < binds tighter than |, so the flag is
                                            // (layers < itemBlock.BlockParts.Count) |
                                            // isCheckRejectRules. Every call in this class passes
                                            // isCheckRejectRules true, so the flag is true here.
                                            if (itemBlock.IsValidInsertion(hit.HitType, commandType, allowRules, rejectRules, rejectBranchRules, layers < itemBlock.BlockParts.Count | isCheckRejectRules, isLastChildBlock))
                                            {
                                                ShapeHitDirection shape = hit.RenderingShape != null ? hit.RenderingShape as ShapeHitDirection : null;
                                                if (shape != null)
                                                {
                                                    shape.Visibility = System.Windows.Visibility.Visible;
                                                    shape.DragLeave();
                                                    shape.InvalidateVisual();
                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // In the non-directional case the narrowing happens once
                                        // per direction marker, before its validity test.
                                        isLastChildBlock = isLastChildBlock && IsLastBlock(itemBlock);
                                        var hit = item as ObjHitDirection;
                                        if (itemBlock.IsValidInsertion(hit.HitType, commandType, allowRules, rejectRules, rejectBranchRules, layers < itemBlock.BlockParts.Count | isCheckRejectRules, isLastChildBlock))
                                        {
                                            ShapeHitDirection shape = hit.RenderingShape != null ? hit.RenderingShape as ShapeHitDirection : null;
                                            if (shape != null)
                                            {
                                                shape.Visibility = System.Windows.Visibility.Visible;
                                                shape.DragLeave();
                                                shape.InvalidateVisual();
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Non-OBJECT_BASE parts are treated as holders of direction markers. Their
                    // reject flag is only the position comparison, without isCheckRejectRules.
                    foreach (IObject item in itemBlock.BlockParts)
                    {
                        if (item.ObjectType == OBJECT_TYPE.DRAW_DIRECTION)
                        {
                            if (direction == INSERT_DIRECTION.INSERT_RIGHT || direction == INSERT_DIRECTION.INSERT_LEFT)
                            {
                                var hit = item as ObjHitDirection;
                                if (Utilities.GetDirection(hit.HitType, true) == direction)
                                {
                                    isLastChildBlock = isLastChildBlock && IsLastBlock(itemBlock);
                                    if (itemBlock.IsValidInsertion(hit.HitType, commandType, allowRules, rejectRules, rejectBranchRules, (layers < itemBlock.BlockParts.Count), isLastChildBlock))
                                    {
                                        ShapeHitDirection shape = hit.RenderingShape != null ? hit.RenderingShape as ShapeHitDirection : null;
                                        if (shape != null)
                                        {
                                            shape.Visibility = System.Windows.Visibility.Visible;
                                            shape.DragLeave();
                                            shape.InvalidateVisual();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                isLastChildBlock = isLastChildBlock && IsLastBlock(itemBlock);
                                var hit = item as ObjHitDirection;
                                if (itemBlock.IsValidInsertion(hit.HitType, commandType, allowRules, rejectRules, rejectBranchRules, (layers < itemBlock.BlockParts.Count), isLastChildBlock))
                                {
                                    ShapeHitDirection shape = hit.RenderingShape != null ? hit.RenderingShape as ShapeHitDirection : null;
                                    if (shape != null)
                                    {
                                        shape.Visibility = System.Windows.Visibility.Visible;
                                        shape.DragLeave();
                                        shape.InvalidateVisual();
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Resets the markers revealed by ShowAllowedDraggingArrow across the top-level blocks.
        /// Branch and continuous blocks hide their own markers through their
        /// HideAllDraggingArrow(false), and normal blocks hide each direction marker directly. For
        /// closed branches, isLeaveDragging selects between handling the open/close rectangles here
        /// and delegating to HideAllDraggingVerticalArrow.
        /// </summary>
        public void HideAllDraggingArrow(bool isLeaveDragging = false)
        {
            int layers = 0;
            foreach (BlockBase itemBlock in this.Blocks)
            {
                layers++;
                switch (itemBlock.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // Runs before the closed-branch handling below, so the rectangle states
                        // set afterwards are the last ones applied in this pass.
                        itemBlock.HideAllDraggingArrow(false);
                        var branch = itemBlock as BlockBranchData;
                        if (branch.IsExistCloseBranch)
                        {
                            BlockBase nextBlock = null;
                            // layers is the index of the following block, so the last block has no
                            // nextBlock.
                            if (layers < Blocks.Count)
                            {
                                nextBlock = Blocks[layers] as BlockBase;
                            }
                            // When isLeaveDragging is false, a closed branch is passed to
                            // HideAllDraggingVerticalArrow instead and this rectangle code is
                            // skipped.
                            if (isLeaveDragging)
                            {
                                IObject shapeOpen = branch.FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_OPEN_BRANCH_INSERT);
                                IObject shapeClose = branch.FindBranchObject(OBJECT_TYPE.DRAW_SIZE, HIT_TYPE.HIT_CLOSE_BRANCH_INSERT);
                                // If the next block is also a closed branch, this branch's close
                                // rectangle stays visible while its open one is hidden, keeping
                                // one junction marker between them. Otherwise both rectangles are
                                // hidden.
                                if (nextBlock != null && nextBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH && (nextBlock as BlockBranchData).IsExistCloseBranch)
                                {
                                    if (shapeOpen != null)
                                    {
                                        var Rect = shapeOpen as ObjHitRect;
                                        ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                        if (hitRect != null)
                                        {
                                            hitRect.Visibility = System.Windows.Visibility.Hidden;
                                            // OnMouseLeave is called here, where the show pass
                                            // calls DragLeave.
                                            hitRect.OnMouseLeave();
                                            hitRect.InvalidateVisual();
                                        }
                                    }
                                    if (shapeClose != null)
                                    {
                                        var Rect = shapeClose as ObjHitRect;
                                        ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                        if (hitRect != null)
                                        {
                                            hitRect.Visibility = System.Windows.Visibility.Visible;
                                            hitRect.OnMouseLeave();
                                            hitRect.InvalidateVisual();
                                        }
                                    }
                                }
                                else
                                {
                                    if (shapeOpen != null)
                                    {
                                        var Rect = shapeOpen as ObjHitRect;
                                        ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                        if (hitRect != null)
                                        {
                                            hitRect.Visibility = System.Windows.Visibility.Hidden;
                                            hitRect.OnMouseLeave();
                                            hitRect.InvalidateVisual();

                                        }
                                    }
                                    if (shapeClose != null)
                                    {
                                        var Rect = shapeClose as ObjHitRect;
                                        ShapeHitRect hitRect = Rect.RenderingShape != null ? Rect.RenderingShape as ShapeHitRect : null;
                                        if (hitRect != null)
                                        {
                                            hitRect.Visibility = System.Windows.Visibility.Hidden;
                                            hitRect.OnMouseLeave();
                                            hitRect.InvalidateVisual();
                                        }
                                    }
                                }

                            }
                            else
                            {
                                branch.HideAllDraggingVerticalArrow(branch);
                            }
                        }

                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        itemBlock.HideAllDraggingArrow(false);
                        break;
                    // Normal-block markers are hidden without the exclusion ID or read-only coil
                    // checks used when showing them.
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        foreach (IObject objCoil in itemBlock.BlockParts)
                        {
                            if (objCoil.ObjectType == OBJECT_TYPE.DRAW_DIRECTION)
                            {
                                ObjHitDirection hit = objCoil as ObjHitDirection;
                                ShapeHitDirection shape = hit.RenderingShape != null ? hit.RenderingShape as ShapeHitDirection : null;
                                if (shape != null)
                                {
                                    shape.Visibility = System.Windows.Visibility.Hidden;
                                    shape.InvalidateVisual();
                                }

                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Anything that does not implement IPinGuid, including null, counts as a variable or
        /// address; otherwise the pin's IsVarOrAddr decides.
        /// </summary>
        public static bool GetIsVarOrAddrInSymbolEditor(ObjectTextBase text)
        {
            var pin = text as IPinGuid;
            if (pin == null)
                return true;

            return pin.IsVarOrAddr;
        }

        /// <summary>
        /// Selects the network through its first background item, so BackgroundItems must hold at
        /// least one entry.
        /// </summary>
        public void OnFocusOnNetwork()
        {
            eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, false);
        }

        /// <summary>
        /// Records the clicked object as the current hit. Selection is requested first when the
        /// network is not yet selected, and again when it is selected while the editor is in
        /// monitor mode. The hit list is then cleared and filled with objID, and hitType is stored.
        /// </summary>
        public void ObjHitSelect(long objID, HIT_TYPE hitType)
        {
            if (!IsSelected)
            {
                this.eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, false);
            }
            else if (IsSelected && eventObject.OnGetOnlineModeHandler() == ProgrammingDef.ONLINE_MODE.MODE_MONITOR)
            {
                this.eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, false);
            }

            ClearHitObjects();
            HitObjsID.Add(objID);
            HitObjType = hitType;
        }

        /// <summary>
        /// Drop handler for a text object in the editor. A drop carrying the Variable format writes
        /// the first dragged variable's name into the target text, syncs it to the active editor
        /// and hides that editor. Any other drop only hides the drag markers. Both paths mark the
        /// event handled.
        /// </summary>
        public void OnObjEditorHitDropHandler(object sender, System.Windows.DragEventArgs e)
        {
            // GetData returns null when the Variable format is absent, which selects the
            // non-variable path.
            object isDataVariable = e.Data.GetData("Variable");
            if (isDataVariable != null)
            {
                //放開
                List<Variable> varList = new List<Variable>();
                Dictionary<string, object> obj = (isDataVariable as DragDropObject).Data;

                //Tag4 target device and tag dragdrop source device
                if (OnIsSameDeviceHandler(obj) == false)
                {
                    // A variable from another device is refused: effects are set to None and the
                    // event is handled with no change to the text.
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    return;
                }

                // The list is read from the Variable key of the drag data. Only its first entry is
                // used, so it must hold at least one variable.
                varList = obj["Variable"] as List<Variable>;

                Variable data = varList[0];
                // sender may be the rendered shape or the text object itself; a shape is mapped
                // back to its RenderingObj.
                var shape = sender as ShapeTextBase;
                var textBase = shape == null ? sender as ObjectTextBase : shape.RenderingObj as ObjectTextBase;
                ObjectSymbolBase pVarObj;
                // When a symbol object is found for this text, the variable name is written to
                // that object instead.
                if (TryGetVarObjForDroppingAddressInfo(textBase, out pVarObj))
                    textBase = pVarObj;
                EventObject?.UpdateVariableText(this.ID, textBase, data.Name);
                // Pushes the updated text to the open editor before it is hidden.
                SyncTextValueToActiveEditor(textBase, false, false, false, false);
                EventObject?.HideActiveEditor();
                // Effects are set to None even on success, so the drag source sees no copy or
                // move.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            else
            {
                HideAllDraggingArrow(false);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Removes the last undo/redo entry when the commit succeeded and either processing is
        /// false or isSuccess is false. Example: processing true, isSuccess false, commitsuccess
        /// true removes it. processing true, isSuccess true keeps it, and commitsuccess false
        /// always keeps it.
        /// </summary>
        public void CheckRemoveLastUndoRedoHandler(bool processing, bool isSuccess, bool commitsuccess)
        {
            if (!processing && commitsuccess || (!isSuccess && commitsuccess))
            {
                this.eventObject.OnRemoveLastUndoRedoHandler();
            }
        }

        /// <summary>
        /// 依照 layers(多少層) 往上尋找 Parent BlockBase 
        /// </summary>
        /// <param name="block"></param>
        /// <param name="layers"></param>
        /// <returns></returns>
        private BlockBase GetBlockParentByLayer(BlockBase block, int layers)
        {
            // Walks up layers Parent links: layers 1 returns block.Parent, and 2 returns the
            // grandparent. A null ancestor stops the walk early and returns null, and layers of
            // zero or less returns null without looking.
            BlockBase retBlock = null;
            for (int idx = 0; idx < layers; idx++)
            {
                if (idx == 0)
                {
                    retBlock = block.Parent;
                }
                else
                {
                    retBlock = retBlock.Parent;
                }

                if (retBlock == null)
                    break;
            }

            return retBlock;
        }

        /// <summary>
        /// Finds the nearest block that encloses both blocks, searching at most
        /// MAX_PARENT_SEARCH_LAYER - 1 levels, and returns null when none qualifies. If either
        /// block is a branch, the result is that branch itself when it is an ancestor of the other
        /// block. Otherwise it is the first ancestor of srcBlock whose group lookup contains
        /// destBlock's ID.
        /// </summary>
        private BlockBase FindCommonParent(BlockBase srcBlock, BlockBase destBlock)
        {

            BlockBase commonParent = null;

            //Branch 比較特別，其兩側（尾部與頭部）Block 的 BlockParent 會不知道該設定給誰，所以這部份要特別處理
            if ((srcBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH) || (destBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH))
            {
                BlockBase backBlock = srcBlock;
                // When both are branches, srcBlock wins. The search below then looks for the
                // branch among the parents of the other block.
                if (srcBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    backBlock = srcBlock;
                }
                else if (destBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    backBlock = destBlock;
                }

                //往上找，如果相等就設定成 BRANCH，這時代表其為根的子層，代表其為相同的 Branch Block
                for (var layer = 1; layer < MAX_PARENT_SEARCH_LAYER; layer++)
                {
                    // GetBlockParentByLayer restarts from the bottom for each layer, so n layers
                    // walk about n²/2 parent links. A null ancestor does not end this loop, unlike
                    // the loop in the other case.
                    BlockBase tmpBLOCK = GetBlockParentByLayer(backBlock == srcBlock ? destBlock : srcBlock, layer);
                    // Reference comparison: the branch counts only when it is itself an ancestor
                    // of the other block.
                    if (tmpBLOCK == backBlock)
                    {
                        commonParent = tmpBLOCK;
                        break;
                    }
                }


            }
            else
            {
                // Starts at layer 1, so srcBlock itself is never tested; the first ancestor that
                // reports destBlock's ID is returned.
                for (var layer = 1; layer < MAX_PARENT_SEARCH_LAYER; layer++)
                {
                    var tmpBLOCK = this.GetBlockParentByLayer(srcBlock, layer);

                    if (tmpBLOCK == null)//tmp為null則不需要回圈繼續執行
                        break;

                    // Receives the position found by FindBlockGroupIndex; only the boolean result
                    // is used.
                    var index = 0;
                    //--往上找Blocks套疊關係是否有跟目前dest的ID吻合
                    if (tmpBLOCK.FindBlockGroupIndex(destBlock.ID, ref index))
                    {
                        commonParent = tmpBLOCK;
                        break;
                    }


                }
            }
            // Null when no ancestor qualified within the layer limit, in either case.
            return commonParent;


        }



    }
}
