/*
 * Finds which block or drawn object of a network canvas should be selected next when the user
 * moves in a direction. FindBlockByDirection and HasItemByDirection work from the sibling list of
 * the current block's parent. FindNextBlockByDirection searches by screen position: it first
 * rebuilds the BlocksPosition table, then looks up the neighbour from the current shape's start
 * point. The Refresh*ReferenceTable methods clear a caller-supplied dictionary and refill it by
 * walking Blocks, recursing into BlockParts. The Find*Object methods score the entries of a
 * Rect-keyed table, preferring an object in the same row or column and otherwise taking the
 * nearest one. GetVerticalSegments cuts a branch's vertical line into hit rectangles.
 */
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Address;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region Private Methods
        /// <summary>
        /// Builds thin vertical hit rectangles along this branch's vertical line, split at every
        /// key Y point of this branch and of the block that follows it. Both lists are handed back
        /// to the caller through ref. Example: first points {10, 40} and second points {25, 40}
        /// merge into keys 10, 25, 40, which give two rects, Y 10–25 and Y 25–40. Each rect is
        /// BRANCH_HITLINE_WIDTH wide.
        /// </summary>
        private List<Rect> GetVerticalSegments(BlockBranchData currBranchBlock, ref List<double> firstVerticalLineKeyYPoints, ref List<double> secondVerticalLineKeyYPoints)
        {
            List<Rect> verticalSegments = new List<Rect>();
            double firstLineXPos = 0;
            // Emptied before TakeVerticalSegmentKeyPoints fills it, so the returned list reflects
            // this branch only.
            firstVerticalLineKeyYPoints.Clear();
            currBranchBlock.TakeVerticalSegmentKeyPoints(ref firstLineXPos, ref firstVerticalLineKeyYPoints);
            // The `as` cast yields null when the next block is not a BlockBranchData. The second
            // list is then left exactly as the caller passed it in.
            BlockBranchData nextBlock = FindNextBlockByInstance(currBranchBlock) as BlockBranchData;
            double secondLineXPos = 0;
            if (nextBlock != null)
            {
                secondVerticalLineKeyYPoints.Clear();
                nextBlock.TakeVerticalSegmentKeyPoints(ref secondLineXPos, ref secondVerticalLineKeyYPoints);
            }
            // Segments are produced only when both lists hold points; otherwise the empty list is
            // returned.
            if (firstVerticalLineKeyYPoints.Count > 0 && secondVerticalLineKeyYPoints.Count > 0)
            {
                // The SortedList, keyed by Y truncated to int, gives ascending, de-duplicated key
                // points. The first loop uses Add without a ContainsKey check, so two points of
                // the first list that truncate to the same int make Add throw ArgumentException.
                // The second loop skips values already present.
                SortedList<int, int> tempLinePossSoreList = new SortedList<int, int>();
                foreach (var item in firstVerticalLineKeyYPoints)
                {
                    // The cast truncates toward zero, e.g. 12.9 becomes 12, so points less than
                    // one unit apart collapse into one key.
                    int tempKey = (int)item;
                    tempLinePossSoreList.Add(tempKey, tempKey);
                }
                foreach (var item in secondVerticalLineKeyYPoints)
                {
                    int key = (int)item;
                    if (!tempLinePossSoreList.ContainsKey(key))
                    {
                        tempLinePossSoreList.Add(key, key);
                    }
                }
                // Walks the sorted keys pairwise: n distinct keys give n-1 rectangles.
                int index = 0;
                double topYPos = 0;
                foreach (var item in tempLinePossSoreList)
                {
                    // The first key only opens the first segment; every later key closes the
                    // current segment and opens the next.
                    if (index == 0)
                    {
                        topYPos = item.Key;
                    }
                    else
                    {
                        // The rect is centred horizontally on firstLineXPos: X = firstLineXPos -
                        // width/2. secondLineXPos is not used for geometry. The height is the gap
                        // between consecutive keys, which is positive because the keys are sorted
                        // and distinct.
                        Rect tempRect = new Rect(firstLineXPos - BlockSize.BRANCH_HITLINE_WIDTH / 2, (double)topYPos, BlockSize.BRANCH_HITLINE_WIDTH, item.Key - topYPos);
                        verticalSegments.Add(tempRect);
                        topYPos = item.Key;
                    }
                    index++;
                }
            }
            return verticalSegments;
        }

        /// <summary>
        /// Find the valid block by its index in the block list (normal block and BRANCH block)
        /// </summary>
        /// <param name="blockList">Block list to be searched</param>
        /// <param name="destIndex">The candidate block index</param>
        /// <returns>Return the BlockCanvasData if the block at the index is NORMAL_BLOCK</returns>
        public BlockCanvasData FindValidBlockByListIndex(List<ObjectBase> blockList, int destIndex)
        {
            // Returns null when the index is out of range or the entry is not a BLOCK_NORMAL
            // block.
            BlockCanvasData nextBlock = null;
            // The range checks come first so that the && short-circuits before the list is
            // indexed. A branch or continuous block at a valid index also gives null; it is not
            // skipped over.
            if (destIndex >= 0 && destIndex < blockList.Count && (blockList[destIndex] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                // The `as` cast yields null if the normal entry is not a BlockCanvasData.
                nextBlock = blockList[destIndex] as BlockCanvasData;
            }
            return nextBlock;
        }

        /// <summary>
        /// Return the new selected block in sibling method.
        /// The sibling method is:
        ///  KeyLeft    --> DecElemIndex.
        ///  KeyRight   --> IncElemIndex.
        ///  KeyUp      --> DecLineIndex.
        ///  KeyDown    --> IncLineIndex.
        /// </summary>
        public BlockCanvasData FindBlockByDirection(long blockID, MOVE_DIRECTION direction)
        {
            BlockCanvasData nextBlock = null;
            // An unknown ID, or a block that is not a BlockCanvasData, returns null at once.
            Model.BlockCanvasData currBlock = FindBlockByUUID(blockID) as Model.BlockCanvasData;
            if (currBlock == null)
                return nextBlock;
            BlockBase parent = currBlock.Parent;
            // The search space is the list holding the current block, chosen by its parent, and
            // the block's position within that list.
            List<ObjectBase> tempBlockList = GetCurrentBlockList(parent);
            int currIndex = FindBlockIndex(tempBlockList, currBlock);
            // At top level (no parent) or inside a continuous block, siblings run horizontally, so
            // only LEFT and RIGHT can move. UP and DOWN fall through and return null.
            if (parent == null || (parent != null && parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS))
            {
                if (direction == MOVE_DIRECTION.IDIR_LEFT)
                {
                    // At index 0 this gives -1, the lookup is skipped, and null is returned.
                    int index = currIndex - 1;
                    if (index >= 0)
                    {
                        // Only the immediate neighbour is tried; if it is a branch block the
                        // result is null rather than the next normal block.
                        nextBlock = FindValidBlockByListIndex(tempBlockList, index);
                    }
                }
                else if (direction == MOVE_DIRECTION.IDIR_RIGHT)
                {
                    int index = currIndex + 1;
                    if (index < tempBlockList.Count)
                    {
                        nextBlock = FindValidBlockByListIndex(tempBlockList, index);
                    }
                }
            }
            else if (parent != null && parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                if (direction == MOVE_DIRECTION.IDIR_UP)
                {
                    int index = currIndex - 1;
                    if (index >= 0)
                    {
                        nextBlock = FindValidBlockByListIndex(tempBlockList, index);
                    }
                }
                else if (direction == MOVE_DIRECTION.IDIR_DOWN)
                {
                    int index = currIndex + 1;
                    if (index < tempBlockList.Count)
                    {
                        nextBlock = FindValidBlockByListIndex(tempBlockList, index);
                    }
                }
            }

            return nextBlock;
        }

        /// <summary>
        /// Confirm there is a item to be selected in the direction or not.
        /// </summary>
        public bool HasItemByDirection(long blockID, MOVE_DIRECTION direction)
        {
            // Applies the same parent and direction rules as FindBlockByDirection but checks only
            // that the neighbouring index is in range. It can return true where
            // FindBlockByDirection returns null, for example when the neighbour is a branch block.
            Model.BlockCanvasData currBlock = FindBlockByUUID(blockID) as Model.BlockCanvasData;
            if (currBlock == null)
                return false;
            BlockBase parent = currBlock.Parent;
            List<ObjectBase> tempBlockList = GetCurrentBlockList(parent);
            int currIndex = FindBlockIndex(tempBlockList, currBlock);
            // Top level or continuous parent: only the horizontal directions are considered.
            if (parent == null || (parent != null && parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS))
            {
                if (direction == MOVE_DIRECTION.IDIR_LEFT)
                {
                    int index = currIndex - 1;
                    if (index >= 0)
                    {
                        return true;
                    }
                }
                else if (direction == MOVE_DIRECTION.IDIR_RIGHT)
                {
                    int index = currIndex + 1;
                    if (index < tempBlockList.Count)
                    {
                        return true;
                    }
                }
            }
            else if (parent != null && parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                if (direction == MOVE_DIRECTION.IDIR_UP)
                {
                    int index = currIndex - 1;
                    if (index >= 0)
                    {
                        return true;
                    }
                }
                else if (direction == MOVE_DIRECTION.IDIR_DOWN)
                {
                    int index = currIndex + 1;
                    if (index < tempBlockList.Count)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Geometric counterpart of FindBlockByDirection: works from on-screen positions instead of
        /// list order, so it can cross parent boundaries.
        /// </summary>
        public BlockCanvasData FindNextBlockByDirection(long currBlockID, MOVE_DIRECTION direction)
        {
            BlockCanvasData newBlock = null;
            // Returns null immediately for an unknown ID or a non-BlockCanvasData block.
            BlockCanvasData currBlock = FindBlockByUUID(currBlockID) as BlockCanvasData;
            if (currBlock == null)
                return newBlock;
            // Refresh the location of blocks for the block classification.
            RefreshBlockPositionReferenceTable(ref BlocksPosition);
            // The current shape's LineStartPosition is the search origin. The shape part is cast
            // to IPosition and later to IBoundary, so it must implement both.
            IObject shapePart = currBlock.FindBlockShapePart();
            Point currPosition = ((shapePart as IPosition).LineStartPosition);
            IObject newObject = null;
            if (direction == MOVE_DIRECTION.IDIR_LEFT)
            {
                // DiffYPosThreshhold is the vertical tolerance used to decide which blocks count
                // as the same row.
                newObject = FindLeftBlock(currPosition, DiffYPosThreshhold, BlocksPosition);
            }
            else if (direction == MOVE_DIRECTION.IDIR_RIGHT)
            {
                newObject = FindRightBlock(currPosition, DiffYPosThreshhold, BlocksPosition);
            }
            else if (direction == MOVE_DIRECTION.IDIR_UP)
            {
                // A block is combined with line part and shape part, the width of line part is different from the width of shape
                // part. For the shape part, the block with max length has two shapes and refers to RectangleComposite class for
                // further information.
                double currPosX = (shapePart as IBoundary).Width / 2;
                // currPosX is half the shape's width, not an absolute X coordinate; it is passed
                // as the second argument alongside the start point.
                newObject = FindUpBlock(currPosition, currPosX, BlocksPosition);
            }
            else if (direction == MOVE_DIRECTION.IDIR_DOWN)
            {
                // A block is combined with line part and shape part, the width of line part is different from the width of shape
                // part. For the shape part, the block with max length has two shapes and refers to RectangleComposite class for
                // further information.
                double currPosX = (shapePart as IBoundary).Width / 2;
                newObject = FindDownBlock(currPosition, currPosX, BlocksPosition);
            }

            // The found object is mapped back to its block through its ID. An object whose ID does
            // not resolve to a BlockCanvasData gives null.
            if (newObject != null)
            {
                newBlock = FindBlockByUUID(newObject.ID) as BlockCanvasData;
            }
            return newBlock;
        }

        /// <summary>
        /// Rebuilds a Rect-to-object table of every navigable piece. For normal blocks these are
        /// the left line, the shape (shrunk by the focus stroke) and the middle line. For branches
        /// they are the visible hit rectangles, wrapped around a recursive pass over the branch's
        /// parts. Keys must be unique: Dictionary.Add throws if two pieces produce an equal Rect.
        /// </summary>
        private void RefreshObjectPositionReferenceTable(ref Dictionary<Rect, IObject> ObjsPosition, MOVE_DIRECTION direction)
        {
            ObjsPosition.Clear();
            // Set after a branch block and cleared after each normal block. For LEFT and RIGHT,
            // the left line is added only for the first top-level block or for a block that
            // directly follows a branch. Example: Blocks N1, B, N2, N3 gives left lines for N1 and
            // N2 but not N3.
            bool recurserFlag = false;
            foreach (BlockBase item in Blocks)
            {
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData currBlockCanvasData = item as BlockCanvasData;
                        IObject lineObj1_ = currBlockCanvasData.FindBlockLinePart(INSERT_DIRECTION.INSERT_FROM_LEFT);

                        if (direction == MOVE_DIRECTION.IDIR_LEFT || direction == MOVE_DIRECTION.IDIR_RIGHT)
                        {
                            // Compares IDs with the first entry of Blocks; an empty Blocks list
                            // never reaches here because the loop body does not run.
                            if (item.ID == (Blocks[0] as BlockBase).ID || recurserFlag)
                            {
                                if (lineObj1_ != null)
                                {
                                    IBoundary line = lineObj1_ as IBoundary;
                                    Rect lineRect = new Rect(line.X, line.Y, line.Width, line.Height);
                                    ObjsPosition.Add(lineRect, lineObj1_);
                                }
                            }
                        }
                        else if (direction == MOVE_DIRECTION.IDIR_UP || direction == MOVE_DIRECTION.IDIR_DOWN)
                        {
                            if (lineObj1_ != null)
                            {
                                IBoundary line = lineObj1_ as IBoundary;
                                Rect lineRect = new Rect(line.X, line.Y, line.Width, line.Height);
                                ObjsPosition.Add(lineRect, lineObj1_);
                            }
                        }

                        IObject shapeObj_ = currBlockCanvasData.FindBlockShapePart();
                        if (shapeObj_ != null)
                        {
                            // The highlight area is shrunk by FocusStrokeThickness on every side.
                            // Example: a 100x40 area at (10,10) with thickness 2 becomes 96x36 at
                            // (12,12). An area narrower than twice the thickness gives a negative
                            // size, which the Rect constructor rejects with an exception.
                            Rect shapeRect = (shapeObj_ as ObjectBase).HighlightArea;
                            Rect step1Rect = new Rect(shapeRect.X + DrawPattern.FocusStrokeThickness, shapeRect.Y + DrawPattern.FocusStrokeThickness
                                , shapeRect.Width - DrawPattern.FocusStrokeThickness * 2, shapeRect.Height - DrawPattern.FocusStrokeThickness * 2);
                            ObjsPosition.Add(step1Rect, shapeObj_);
                        }

                        // The middle line is added for every direction.
                        IObject lineObj2_ = currBlockCanvasData.FindBlockLinePart(INSERT_DIRECTION.INSERT_ON_MIDDLE);
                        if (lineObj2_ != null)
                        {
                            IBoundary line = lineObj2_ as IBoundary;
                            Rect lineRect = new Rect(line.X, line.Y, line.Width, line.Height);
                            ObjsPosition.Add(lineRect, lineObj2_);
                        }
                        // Any normal block ends the "just after a branch" state.
                        recurserFlag = false;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            BlockBranchData currBlockBranchData = item as BlockBranchData;
                            IObject objLeftTop = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.LEFTTOP);
                            // Only visible hit rects are navigable; hidden ones are left out of
                            // the table. The `as ObjHitRect` cast requires hit-rect objects to be
                            // of that type.
                            if (objLeftTop != null && ((objLeftTop as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objLeftTop as IBoundary;
                                Rect objRect = new Rect(obj.X, obj.Y, obj.Width, obj.Height);
                                ObjsPosition.Add(objRect, objLeftTop);
                            }
                            IObject objLeftMiddle = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.LEFTMIDDLE);
                            if (objLeftMiddle != null && ((objLeftMiddle as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objLeftMiddle as IBoundary;
                                // The left-middle rect is trimmed by one unit at top and bottom.
                                // Example: Y 50 and height 20 become Y 51 and height 18.
                                Rect objRect = new Rect(obj.X, obj.Y + 1, obj.Width, obj.Height - 2);
                                ObjsPosition.Add(objRect, objLeftMiddle);
                            }
                            // The branch's own parts are inserted between its left hit rects and
                            // its right hit rects. This order matters for the Find*Object methods
                            // that keep the first or last match.
                            RefreshObjectPositionReferenceTable(item, ref ObjsPosition, direction);
                            IObject objRightLine = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.RIGHTLINE);
                            if (objRightLine != null && ((objRightLine as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objRightLine as IBoundary;
                                // The right-line rect is trimmed one unit at each end, like the
                                // left-middle one.
                                Rect objRect = new Rect(obj.X, obj.Y + 1, obj.Width, obj.Height - 2);
                                ObjsPosition.Add(objRect, objRightLine);
                            }
                            objRightLine = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.RIGHTBOTTOM);
                            if (objRightLine != null && ((objRightLine as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objRightLine as IBoundary;
                                Rect objRect = new Rect(obj.X, obj.Y, obj.Width, obj.Height);
                                ObjsPosition.Add(objRect, objRightLine);
                            }
                            // Tells the next top-level normal block to add its left line for
                            // horizontal moves.
                            recurserFlag = true;
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Recursive pass over the parts of a branch or continuous block, adding the same kinds of
        /// rects as the top-level pass. Unlike that pass, it keeps no after-a-branch flag.
        /// </summary>
        private void RefreshObjectPositionReferenceTable(BlockBase block, ref Dictionary<Rect, IObject> ObjsPosition, MOVE_DIRECTION direction)
        {
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData currBlockCanvasData = blockPart as BlockCanvasData;
                        IObject lineObj = (blockPart as BlockCanvasData).FindBlockLinePart(INSERT_DIRECTION.INSERT_FROM_LEFT);
                        // Inside a continuous block, horizontal moves get the left line only for
                        // the first part. Inside a branch, every part's left line is added
                        // whatever the direction.
                        if (block.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                        {
                            if (direction == MOVE_DIRECTION.IDIR_LEFT || direction == MOVE_DIRECTION.IDIR_RIGHT)
                            {
                                // Compares IDs with the first part, so only the leading part of
                                // the continuous run contributes its left line.
                                if (blockPart.ID == (block.BlockParts[0] as BlockBase).ID)
                                {
                                    if (lineObj != null)
                                    {
                                        IBoundary line = lineObj as IBoundary;
                                        Rect lineRect = new Rect(line.X, line.Y, line.Width, line.Height);
                                        ObjsPosition.Add(lineRect, lineObj);
                                    }
                                }
                            }
                            else if (direction == MOVE_DIRECTION.IDIR_UP || direction == MOVE_DIRECTION.IDIR_DOWN)
                            {
                                if (lineObj != null)
                                {
                                    IBoundary line = lineObj as IBoundary;
                                    Rect lineRect = new Rect(line.X, line.Y, line.Width, line.Height);
                                    ObjsPosition.Add(lineRect, lineObj);
                                }
                            }
                        }
                        else
                        {
                            if (lineObj != null)
                            {
                                IBoundary line = lineObj as IBoundary;
                                Rect lineRect = new Rect(line.X, line.Y, line.Width, line.Height);
                                ObjsPosition.Add(lineRect, lineObj);
                            }
                        }

                        // The same variable now holds the shape part, shrunk by the focus stroke
                        // exactly as in the top-level pass.
                        lineObj = currBlockCanvasData.FindBlockShapePart();
                        if (lineObj != null)
                        {
                            Rect shapeRect = (lineObj as ObjectBase).HighlightArea;
                            Rect step1Rect = new Rect(shapeRect.X + DrawPattern.FocusStrokeThickness, shapeRect.Y + DrawPattern.FocusStrokeThickness
                                , shapeRect.Width - DrawPattern.FocusStrokeThickness * 2, shapeRect.Height - DrawPattern.FocusStrokeThickness * 2);
                            ObjsPosition.Add(step1Rect, lineObj);
                        }

                        // The middle line is added for every part regardless of the parent type.
                        lineObj = currBlockCanvasData.FindBlockLinePart(INSERT_DIRECTION.INSERT_ON_MIDDLE);
                        if (lineObj != null)
                        {
                            IBoundary line = lineObj as IBoundary;
                            Rect lineRect = new Rect(line.X, line.Y, line.Width, line.Height);
                            ObjsPosition.Add(lineRect, lineObj);
                        }

                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            BlockBranchData currBlockBranchData = blockPart as BlockBranchData;
                            IObject objLeftTop = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.LEFTTOP);
                            if (objLeftTop != null && ((objLeftTop as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objLeftTop as IBoundary;
                                Rect objRect = new Rect(obj.X, obj.Y, obj.Width, obj.Height);
                                ObjsPosition.Add(objRect, objLeftTop);
                            }
                            IObject objLeftMiddle = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.LEFTMIDDLE);
                            if (objLeftMiddle != null && ((objLeftMiddle as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objLeftMiddle as IBoundary;
                                Rect objRect = new Rect(obj.X, obj.Y + 1, obj.Width, obj.Height - 2);
                                ObjsPosition.Add(objRect, objLeftMiddle);
                            }
                            // Nested branches recurse between their left and right hit rects, as
                            // at top level.
                            RefreshObjectPositionReferenceTable(blockPart, ref ObjsPosition, direction);
                            IObject objRightLine = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.RIGHTLINE);
                            if (objRightLine != null && ((objRightLine as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objRightLine as IBoundary;
                                Rect objRect = new Rect(obj.X, obj.Y + 1, obj.Width, obj.Height - 2);
                                ObjsPosition.Add(objRect, objRightLine);

                            }
                            objRightLine = currBlockBranchData.FindBranchObject(OBJECT_TYPE.OBJT_HITRECT, HIT_TYPE.RIGHTBOTTOM);
                            if (objRightLine != null && ((objRightLine as ObjHitRect).Visibility == Visibility.Visible))
                            {
                                IBoundary obj = objRightLine as IBoundary;
                                Rect objRect = new Rect(obj.X, obj.Y, obj.Width, obj.Height);
                                ObjsPosition.Add(objRect, objRightLine);
                            }
                        }
                        break;
                    // A continuous part has no hit rects of its own; only its children are added.
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RefreshObjectPositionReferenceTable(blockPart, ref ObjsPosition, direction);
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds a Point-to-shape table of every normal block, keyed by the shape's
        /// LineStartPosition. Top-level items other than normal and branch blocks add nothing. Two
        /// shapes with the same start point make Add throw.
        /// </summary>
        private void RefreshBlockPositionReferenceTable(ref Dictionary<Point, IObject> BlocksPosition)
        {
            BlocksPosition.Clear();
            foreach (BlockBase item in Blocks)
            {
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        IObject shapeObj = (item as BlockCanvasData).FindBlockShapePart();
                        if (shapeObj != null)
                        {
                            BlocksPosition.Add((shapeObj as IPosition).LineStartPosition, shapeObj);
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        RefreshBlockPositionReferenceTable(item, ref BlocksPosition);
                        break;
                }
            }
        }

        /// <summary>
        /// Inside a part list, both branch and continuous blocks are recursed, so every nested
        /// normal block is collected.
        /// </summary>
        private void RefreshBlockPositionReferenceTable(BlockBase block, ref Dictionary<Point, IObject> BlocksPosition)
        {
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        IObject shapeObj = (blockPart as BlockCanvasData).FindBlockShapePart();
                        if (shapeObj != null)
                        {
                            BlocksPosition.Add((shapeObj as IPosition).LineStartPosition, shapeObj);
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RefreshBlockPositionReferenceTable(blockPart, ref BlocksPosition);
                        break;
                }
            }
        }

        /// <summary>
        /// Finding the left block from current position.
        /// First, it is finding a block which is in the same Y direction area and then
        /// the closest block at the left side.
        /// </summary>
        /// <param name="currPosition">The current position</param>
        /// <returns>The closed block at left side</returns>
        private IObject FindLeftObject(Point currPosition, double diffYPosThreshhold
            , Dictionary<Rect, IObject> posReference)
        {
            // Two candidates are tracked: one in the same row, and the nearest one to the left.
            // The same-row candidate wins when found.
            IObject closedObjectOfSameY = null;
            IObject closedObject = null;
            // Only entries closer than DEFAULT_MAX_OBJECT_STRAIGHT_DISTANCE can become the nearest
            // candidate.
            double closedDistance = DEFAULT_MAX_OBJECT_STRAIGHT_DISTANCE;
            foreach (var item in posReference)
            {
                // The row test is a strict window: |dY| < threshold. Example: threshold 10 and
                // current Y 100 accept a key Y of 91–109, but not 90.
                double currDiffYPosition = currPosition.Y - item.Key.Y;
                if (currDiffYPosition < diffYPosThreshhold && currDiffYPosition > -diffYPosThreshhold)
                {
                    // The rect's left edge must lie more than twice FocusStrokeThickness to the
                    // left. There is no break, so the last qualifying entry in enumeration order
                    // wins, not the closest.
                    if (currPosition.X > item.Key.X + DrawPattern.FocusStrokeThickness * 2)
                    {
                        closedObjectOfSameY = item.Value;
                    }
                }
                // The distance is measured to the rect's top-left corner.
                double currDistance = Utilities.GetDistance(currPosition.X, currPosition.Y, item.Key.X, item.Key.Y);
                // Entries within one unit, such as one sitting at the current point, are ignored.
                if (closedDistance > currDistance && currDistance > 1)
                {
                    // The fallback needs the whole rect left of the point, which is stricter than
                    // the row test's check on the left edge only.
                    if (currPosition.X > item.Key.X + item.Key.Width)
                    {
                        closedDistance = currDistance;
                        closedObject = item.Value;
                    }
                }
            }

            // The nearest candidate is used only when no same-row object was found; both may be
            // null.
            if (closedObjectOfSameY == null)
            {
                closedObjectOfSameY = closedObject;
            }
            return closedObjectOfSameY;
        }

        /// <summary>
        /// Finding the right block from current position.
        /// First, it is finding a block which is in the same Y direction area and then
        /// the closest block at the right side.
        /// </summary>
        /// <param name="currPosition">The current position</param>
        /// <returns>The closed block at right side</returns>
        private IObject FindRightObject(Point currPosition, double diffYPosThreshhold, Dictionary<Rect, IObject> posReference)
        {
            IObject closedObjectOfSameY = null;
            IObject closedObject = null;
            double closedDistance = DEFAULT_MAX_OBJECT_STRAIGHT_DISTANCE;
            foreach (var item in posReference)
            {
                // Same strict row window as FindLeftObject.
                double currDiffYPosition = currPosition.Y - item.Key.Y;
                if (currDiffYPosition < diffYPosThreshhold && currDiffYPosition > -diffYPosThreshhold)
                {
                    // Unlike FindLeftObject, the first qualifying entry is taken and the loop
                    // stops. Only the left edge has to be right of the point.
                    if (currPosition.X < item.Key.X)
                    {
                        closedObjectOfSameY = item.Value;
                        break;
                    }
                }
                double currDistance = Utilities.GetDistance(currPosition.X, currPosition.Y, item.Key.X, item.Key.Y);
                // Nearest fallback, skipping entries within one unit and those beyond the default
                // maximum distance.
                if (closedDistance > currDistance && currDistance > 1)
                {
                    if (currPosition.X < item.Key.X)
                    {
                        closedDistance = currDistance;
                        closedObject = item.Value;
                    }
                }
            }

            if (closedObjectOfSameY == null)
            {
                closedObjectOfSameY = closedObject;
            }
            return closedObjectOfSameY;
        }

        /// <summary>
        /// Looks for the object above. A same-column match requires the point's X to lie within the
        /// rect's horizontal span (edges inclusive) and the rect's vertical middle to be above the
        /// point. The last such entry in enumeration order is kept.
        /// </summary>
        private IObject FindUpObject(long currBlockID, Point currPosition, Dictionary<Rect, IObject> posReference, bool isFindingInSameNetwork)
        {
            IObject closedObjectOfSameX = null;
            IObject closedObject = null;
            double closedDistance = DEFAULT_MAX_OBJECT_STRAIGHT_DISTANCE;
            foreach (var item in posReference)
            {
                Rect tempRect = item.Key;
                if (currPosition.X >= tempRect.X && currPosition.X <= tempRect.X + tempRect.Width)
                {
                    if (currPosition.Y > item.Key.Y + item.Key.Height / 2)
                    {
                        closedObjectOfSameX = item.Value;
                    }
                }
                // The reference Y is the rect's middle, except for line-end, hit-line and blank
                // objects, which use the top edge. Example: rect (0,20,40,10) measures to (20,25)
                // for a shape but to (20,20) for a hit line.
                double val = item.Key.Y + item.Key.Height / 2;
                if (item.Value.ObjectType == OBJECT_TYPE.OBJT_LINEEND_OBJ || item.Value.ObjectType == OBJECT_TYPE.OBJT_SHORT_HITLINE ||
                    item.Value.ObjectType == OBJECT_TYPE.OBJT_LONG1_HITLINE || item.Value.ObjectType == OBJECT_TYPE.OBJT_LONG2_HITLINE ||
                    item.Value.ObjectType == OBJECT_TYPE.OBJT_BLANK_OBJ)
                {
                    val = item.Key.Y;
                }

                // The distance is taken to the rect's horizontal centre, not its corner as in the
                // left and right searches.
                double currDistance = Utilities.GetDistance(currPosition.X, currPosition.Y, item.Key.X + item.Key.Width / 2, val);

                if (closedDistance > currDistance && currDistance > 1)
                {
                    // Entries carrying the current block's ID are skipped, so the block cannot
                    // select its own pieces.
                    if (currPosition.Y > item.Key.Y + item.Key.Height / 2 && currBlockID != item.Value.ID)
                    {
                        closedDistance = currDistance;
                        closedObject = item.Value;
                    }
                }
            }

            // When isFindingInSameNetwork is false, only the same-column result is returned and
            // the nearest candidate is discarded. When true, the nearest candidate is used only if
            // no same-column match exists and both blocks share a common parent.
            if (isFindingInSameNetwork == true && closedObject != null)
            {
                // IDs are resolved as normal blocks first, then as branch blocks, because a table
                // entry may belong to either.
                BlockBase block1 = FindBlockByUUID(currBlockID) as BlockBase;
                if (block1 == null)
                {
                    block1 = FindBranchBlockByUUID(currBlockID) as BlockBase;
                }

                BlockBase block2 = FindBlockByUUID(closedObject.ID) as BlockBase;
                if (block2 == null)
                {
                    block2 = FindBranchBlockByUUID(closedObject.ID) as BlockBase;
                }
                // The common-parent test gates only the fallback; a same-column match is returned
                // whether or not it shares a parent.
                if (FindCommonParent(block1, block2) != null)
                {
                    if (closedObjectOfSameX == null)
                    {
                        closedObjectOfSameX = closedObject;
                    }
                }

            }

            return closedObjectOfSameX;
        }
        /// <summary>
        /// Find the down block from current position in a specified area.
        /// 
        /// First, we should select the right block which is in the same area.
        /// If cannot find the right square, calculate the distance square.
        /// </summary>
        /// <returns></returns>
        private IObject FindDownObject(long currBlockID, Point currPosition, Rect candidateArea, Dictionary<Rect, IObject> posReference
            , bool isFindingInSameNetwork)
        {
            // Looks for the object below in two passes. The first pass takes the first entry whose
            // span contains the point's X and whose top edge lies below the point, then stops. The
            // second pass finds the nearest entry below.
            IObject closedObjectOfSameX = null;
            IObject closedObject = null;
            double closedDistance = DEFAULT_MAX_OBJECT_STRAIGHT_DISTANCE;
            // Find object in same  vertical direction
            foreach (var item in posReference)
            {
                Rect tempRect = item.Key;
                if (currPosition.X >= tempRect.X && currPosition.X <= tempRect.X + tempRect.Width)
                {
                    if (currPosition.Y < item.Key.Y)
                    {
                        closedObjectOfSameX = item.Value;
                        break;
                    }
                }
            }

            // Second pass: uses the same reference-point rules as FindUpObject, but requires the
            // rect's top edge, not its middle, to be below the point.
            foreach (var item in posReference)
            {
                double val = item.Key.Y + item.Key.Height / 2;
                if (item.Value.ObjectType == OBJECT_TYPE.OBJT_LINEEND_OBJ || item.Value.ObjectType == OBJECT_TYPE.OBJT_SHORT_HITLINE ||
                    item.Value.ObjectType == OBJECT_TYPE.OBJT_LONG1_HITLINE || item.Value.ObjectType == OBJECT_TYPE.OBJT_LONG2_HITLINE ||
                    item.Value.ObjectType == OBJECT_TYPE.OBJT_BLANK_OBJ)
                {
                    val = item.Key.Y;
                }
                double currDistance = Utilities.GetDistance(currPosition.X, currPosition.Y, item.Key.X + item.Key.Width / 2, val);
                if (closedDistance > currDistance && currDistance > 1)
                {
                    if (currPosition.Y < item.Key.Y && currBlockID != item.Value.ID)
                    {
                        closedDistance = currDistance;
                        closedObject = item.Value;
                    }
                }
            }

            // As in FindUpObject, the nearest result is considered only when requested and when
            // both blocks share a common parent. Here it may also replace an existing same-column
            // match.
            if (isFindingInSameNetwork == true && closedObject != null)
            {
                BlockBase block1 = FindBlockByUUID(currBlockID) as BlockBase;
                if (block1 == null)
                {
                    block1 = FindBranchBlockByUUID(currBlockID) as BlockBase;
                }
                BlockBase block2 = FindBlockByUUID(closedObject.ID) as BlockBase;
                if (block2 == null)
                {
                    block2 = FindBranchBlockByUUID(closedObject.ID) as BlockBase;
                }
                if (FindCommonParent(block1, block2) != null)
                {
                    if (closedObjectOfSameX == null)
                    {
                        closedObjectOfSameX = closedObject;
                    }
                    else
                    {
                        // A nearest object that is a LEFTMIDDLE or RIGHTLINE hit rect always
                        // overrides the same-column match.
                        ObjHitRect hitRect = null;
                        if (closedObject.ObjectType == OBJECT_TYPE.OBJT_HITRECT)
                        {
                            hitRect = closedObject as ObjHitRect;
                        }
                        if (hitRect != null &&
                            (hitRect.HitType == HIT_TYPE.LEFTMIDDLE || hitRect.HitType == HIT_TYPE.RIGHTLINE))
                        {
                            closedObjectOfSameX = closedObject;
                        }
                        else
                        {
                            // Otherwise both candidates are judged by whether their horizontal
                            // centre lies in the left half of candidateArea, an open interval.
                            // Example: area X 100 and width 80 gives (100, 140); a centre of 120
                            // is inside, 150 is not.
                            IBoundary sameXBoundary = closedObjectOfSameX as IBoundary;
                            double xPos = sameXBoundary.X + sameXBoundary.Width / 2;
                            bool isObj0InCandidateArea = xPos > candidateArea.X && xPos < candidateArea.X + candidateArea.Width / 2;
                            IBoundary closedBoundary = closedObject as IBoundary;
                            double xPos1 = closedBoundary.X + closedBoundary.Width / 2;
                            bool isObj1InCandidateArea = xPos1 > candidateArea.X && xPos1 < candidateArea.X + candidateArea.Width / 2;
                            // When both are inside, the one with the smaller Y, the higher on
                            // screen, is chosen.
                            if (isObj0InCandidateArea == true && isObj1InCandidateArea == true)
                            {
                                if (sameXBoundary.Y > closedBoundary.Y)
                                {
                                    closedObjectOfSameX = closedObject;
                                }
                            }
                            else if (isObj0InCandidateArea == false && isObj1InCandidateArea == true)
                            {
                                closedObjectOfSameX = closedObject;
                            }
                        }
                    }
                }
            }

            return closedObjectOfSameX;
        }
        #endregion
    }
}
