/*
 * Walks the network's block tree: the top-level Blocks list holds BlockBase items whose BlockType
 * is normal, continuous, branch or empty, and continuous and branch blocks hold child blocks in
 * BlockParts. The recolouring, search and path-building methods all recurse down the same
 * BlockParts hierarchy, so their results depend on its order. Index paths are built
 * innermost-first as the recursion unwinds, and FindBlockByIndexList reads them from the end, so
 * both sides must keep that order. GetProgrammingBasePoint also moves header objects in
 * BackgroundItems while it computes where block content starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility;
using System.Windows.Documents;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Gives every drawable part under a block its disabled brush and forces a redraw. Branch
        /// and continuous blocks only recurse until normal blocks are reached, and only normal
        /// blocks hold the objects that get recoloured.
        /// </summary>
        private void DisableObjs(BlockBase block)
        {
            switch (block.BlockType)
            {
                // A branch recurses into its child blocks first, then recolours its own outline
                // objects, which are held in BranchParts rather than BlockParts.
                case BLOCK_TYPE.BLOCK_BRANCH:
                    // Branch/BranchPart (Dual)
                    foreach (BlockBase blockBranchCommon in block.BlockParts)
                        DisableObjs(blockBranchCommon);
                    foreach (var objStateCommon in (block as BlockBranchData).BranchParts)
                    {
                        switch (objStateCommon.ObjectType)
                        {
                            case OBJECT_TYPE.OBJ_BRANCH_OUTLINE:
                                {
                                    var objColor = objStateCommon as IColorProperty;
                                    var obj = objStateCommon as ObjBranchLine;
                                    // If the object does not implement IColorProperty, the
                                    // null-conditional call yields null, so the Stroke is cleared
                                    // rather than left unchanged.
                                    obj.Stroke = objColor?.DisableStrokeBrush();
                                    obj.InvalidateVisual();
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;

                // A continuous block has no outline of its own; recursion is all it needs.
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    foreach (BlockBase blockContCommon in block.BlockParts)
                        DisableObjs(blockContCommon);
                    break;

                // Inside a normal block, BlockParts are objects, not blocks, so the switch selects
                // which property carries their colour.
                case BLOCK_TYPE.BLOCK_NORMAL:
                    foreach (var objCommon in block.BlockParts)
                    {
                        switch (objCommon.ObjectType)
                        {
                            // These element types draw with Foreground, so they are handled
                            // through ObjStateBase rather than through Stroke.
                            case OBJECT_TYPE.OBJ_STATE:
                            case OBJECT_TYPE.OBJ_COIL:
                            case OBJECT_TYPE.OBJ_INSTRUCTION:
                            case OBJECT_TYPE.OBJ_DEVICE:
                                {
                                    var objColor = objCommon as IColorProperty;
                                    var obj = objCommon as ObjStateBase;
                                    obj.Foreground = objColor?.DisableStrokeBrush();
                                    obj.InvalidateVisual();
                                }
                                break;

                            // Text objects are recoloured through Stroke, and their
                            // RenderingShape, when it is a ShapeTextBase, is redrawn as well so
                            // the shown text picks up the new brush.
                            case OBJECT_TYPE.OBJ_STATE_TEXT:
                            case OBJECT_TYPE.OBJ_COIL_TEXT:
                            case OBJECT_TYPE.OBJ_INSTRUCTION_TEXT:
                            case OBJECT_TYPE.OBJ_DEVICE_TEXT:
                            case OBJECT_TYPE.OBJ_VARIABLE:
                            case OBJECT_TYPE.OBJ_CONSTANT:
                            case OBJECT_TYPE.OBJ_NETWORK_LABEL:
                            case OBJECT_TYPE.OBJ_COMMENT_TEXT:
                            case OBJECT_TYPE.OBJ_LABEL_TEXT:
                                {
                                    var objColor = objCommon as IColorProperty;
                                    var obj = objCommon as ObjectTextBase;
                                    obj.Stroke = objColor?.DisableStrokeBrush();
                                    obj.InvalidateVisual();

                                    var shapeText = (obj.RenderingShape != null) ? obj.RenderingShape as ShapeTextBase : null;
                                    // Inside the foreach, continue just moves on to the next part,
                                    // so it has the same effect as the break below when no text
                                    // shape exists.
                                    if (shapeText == null) continue;
                                    shapeText.InvalidateVisual();
                                }

                                break;

                            // Line-like objects are handled through the common base type; their
                            // RenderingShape is invalidated only when it is a ShapeBase.
                            case OBJECT_TYPE.OBJ_LINK_LINE:
                            case OBJECT_TYPE.OBJ_STATE_LINE:
                            case OBJECT_TYPE.OBJ_COIL_LINE:
                            case OBJECT_TYPE.OBJ_BRANCH_LINE:
                            case OBJECT_TYPE.OBJ_CONNECTION_LINE:
                            case OBJECT_TYPE.OBJ_INSTRUCTION_LINE:
                            case OBJECT_TYPE.OBJ_DEVICE_LINE:
                            case OBJECT_TYPE.OBJ_COMMENT_LABEL:
                            case OBJECT_TYPE.OBJ_NETWORK_LINE:
                            case OBJECT_TYPE.OBJ_COMMENT_EDITOR:
                                {
                                    var objColor = objCommon as IColorProperty;
                                    var obj = objCommon;
                                    obj.Stroke = objColor?.DisableStrokeBrush();
                                    obj.InvalidateVisual();

                                    var shape = (obj.RenderingShape != null) ? obj.RenderingShape as ShapeBase : null;
                                    if (shape == null) continue;
                                    shape.InvalidateVisual();
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;

                // Empty blocks have nothing to draw, so they are left as they are.
                case BLOCK_TYPE.BLOCK_EMPTY:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors DisableObjs over the same tree and object-type groups, using EnableStrokeBrush
        /// instead, so calling it after DisableObjs brings back the enabled colours. Any type added
        /// to one switch must be added to the other to keep the two in step.
        /// </summary>
        private void EnableObjs(BlockBase block)
        {
            switch (block.BlockType)
            {
                case BLOCK_TYPE.BLOCK_BRANCH:
                    // Branch/BranchPart (Dual)
                    foreach (BlockBase blockBranchCommon in block.BlockParts)
                        EnableObjs(blockBranchCommon);
                    foreach (var objStateCommon in (block as BlockBranchData).BranchParts)
                    {
                        switch (objStateCommon.ObjectType)
                        {
                            case OBJECT_TYPE.OBJ_BRANCH_OUTLINE:
                                {
                                    var objColor = objStateCommon as IColorProperty;
                                    var obj = objStateCommon as ObjBranchLine;
                                    obj.Stroke = objColor?.EnableStrokeBrush();
                                    obj.InvalidateVisual();
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;

                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    foreach (BlockBase blockContCommon in block.BlockParts)
                        EnableObjs(blockContCommon);
                    break;

                case BLOCK_TYPE.BLOCK_NORMAL:
                    foreach (var objCommon in block.BlockParts)
                    {
                        switch (objCommon.ObjectType)
                        {
                            case OBJECT_TYPE.OBJ_STATE:                     
                            case OBJECT_TYPE.OBJ_COIL:
                            case OBJECT_TYPE.OBJ_INSTRUCTION:
                            case OBJECT_TYPE.OBJ_DEVICE:
                                {
                                    var objColor = objCommon as IColorProperty;
                                    var obj = objCommon as ObjStateBase;
                                    // Same rule as in DisableObjs: a part without IColorProperty
                                    // ends up with a null Foreground.
                                    obj.Foreground = objColor?.EnableStrokeBrush();
                                    obj.InvalidateVisual();
                                }
                                break;

                            case OBJECT_TYPE.OBJ_STATE_TEXT:
                            case OBJECT_TYPE.OBJ_COIL_TEXT:
                            case OBJECT_TYPE.OBJ_INSTRUCTION_TEXT:
                            case OBJECT_TYPE.OBJ_DEVICE_TEXT:
                            case OBJECT_TYPE.OBJ_VARIABLE:
                            case OBJECT_TYPE.OBJ_CONSTANT:
                            case OBJECT_TYPE.OBJ_NETWORK_LABEL:
                            case OBJECT_TYPE.OBJ_COMMENT_TEXT:
                            case OBJECT_TYPE.OBJ_LABEL_TEXT:
                                {
                                    var objColor = objCommon as IColorProperty;
                                    var obj = objCommon as ObjectTextBase;
                                    obj.Stroke = objColor?.EnableStrokeBrush();
                                    obj.InvalidateVisual();

                                    var shapeText = (obj.RenderingShape != null) ? obj.RenderingShape as ShapeTextBase : null;
                                    if (shapeText == null) continue;
                                    shapeText.InvalidateVisual();
                                }

                                break;

                            case OBJECT_TYPE.OBJ_LINK_LINE:               
                            case OBJECT_TYPE.OBJ_STATE_LINE:
                            case OBJECT_TYPE.OBJ_COIL_LINE:
                            case OBJECT_TYPE.OBJ_BRANCH_LINE:
                            case OBJECT_TYPE.OBJ_CONNECTION_LINE:
                            case OBJECT_TYPE.OBJ_INSTRUCTION_LINE:
                            case OBJECT_TYPE.OBJ_DEVICE_LINE:
                            case OBJECT_TYPE.OBJ_COMMENT_LABEL:
                            case OBJECT_TYPE.OBJ_NETWORK_LINE:
                            case OBJECT_TYPE.OBJ_COMMENT_EDITOR:
                                {
                                    var objColor = objCommon as IColorProperty;
                                    var obj = objCommon;
                                    obj.Stroke = objColor?.EnableStrokeBrush();
                                    obj.InvalidateVisual();

                                    var shape = (obj.RenderingShape != null) ? obj.RenderingShape as ShapeBase : null;
                                    if (shape == null) continue;
                                    shape.InvalidateVisual();
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;

                case BLOCK_TYPE.BLOCK_EMPTY:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Runs BackgroundObjs(false) first, then asks the network label editor found among the
        /// background items to check whether its content is empty. The cast result is used
        /// directly, so a label editor must be present in BackgroundItems.
        /// </summary>
        public void OnCheckEmptyLabel()
        {
            BackgroundObjs(false);
            (FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_LABEL_EDITOR) as ObjNetworkLabelEditor).CheckEmptyContent();
        }

        /// <summary>
        /// Event handler form, so an empty-label notification can be wired straight to hiding the
        /// label.
        /// </summary>
        public void OnEmptyLabel(object sender, EventArgs e)
        {
            HideNetworkLabel();
        }

        /// <summary>
        /// Height of the title row plus the spacing below it.
        /// </summary>
        private double labelHeight()
        {
            return NetworkSize.TITLE_SIZE.Height + NetworkSize.COMMENT_SPACE;
        }

        /// <summary>
        /// Computes the top-left point where block content starts, below the head, padding, label
        /// and either the comment section or the folding line. When the related background objects
        /// exist it also sets their Y, so it lays them out as well as measuring.
        /// </summary>
        public Point GetProgrammingBasePoint(Point nwElemsBoundary)
        {
            // X is fixed at head width plus padding width. Y starts from the network's own Y when
            // nwElemsBoundary.Y is 0, otherwise from nwElemsBoundary.Y, plus padding height; for
            // example Y = 100 with padding 5 gives 105, and a label height of 20 then gives 125.
            Point point = new Point();

            //nw left part size
            point.X = NetworkSize.HEAD_SIZE.Width + NetworkSize.PADDING_SIZE.Width;

            //nw top part size
            if (nwElemsBoundary.Y == 0)
            {
                //nw top padding
                point.Y = this.Y + NetworkSize.PADDING_SIZE.Height;
            }
            else
            {
                //nw top padding
                point.Y = nwElemsBoundary.Y + NetworkSize.PADDING_SIZE.Height;
            }
            //nw top title
            if (this.bLabeled)
            {
                point.Y += NetworkSize.LABEL_SIZE.Height;
            }

            // With the comment shown, the title editor and the comment object are stacked below
            // the current Y. Otherwise a folding line takes their place.
            if (bCmnt)
            {
                // The OBJ_NETWORK_LINK background object is used as the comment box: it is
                // positioned and resized here, and the code casts it to ObjectTextBase.
                IBoundary boundary = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_LINK) as IBoundary;
                if (boundary != null)
                {
                    // Connected object 간의 간격이 벌어지는 문제.
                    IBoundary boundary2 = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_TITLE_EDITOR) as IBoundary;
                    if (boundary2 != null)
                    {
                        // The title editor is placed at the current Y first, and content then
                        // continues below its fixed height.
                        boundary2.Y = point.Y;
                            
                        point.Y = boundary2.Y + NetworkSize.TITLE_EDITOR_SIZE.Height;
                    }

                    // The comment object sits one COMMENT_SPACE below the title editor. Its height
                    // is taken from its text, so a multiline comment pushes the content down.
                    boundary.Y = point.Y + NetworkSize.COMMENT_SPACE;
                    var boundaryObj = boundary as ObjectTextBase;
                    boundaryObj.Height = GetNetworkCommentValueHeight(boundaryObj);

                    // Content starts right at the bottom edge of the resized comment object.
                    point.Y = boundaryObj.Y + boundaryObj.Height;
                }
                //nw top title editor, horizontal spacing, comment editor                
                else
                {
                    // With no comment object present, the same stack is measured from fixed sizes:
                    // title editor, spacing and a single-line comment editor.
                    point.Y += NetworkSize.TITLE_EDITOR_SIZE.Height + NetworkSize.COMMENT_SPACE + NetworkSize.COMMENT_EDITOR_SIZE.Height;
                }
            }
            else
            {
                // When the comment is hidden, the folding line object is moved to the current Y
                // and content starts below it, or below a fixed FOLDING_SIZE when that object is
                // absent.
                IBoundary boundary = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_FOLDING_LINE) as IBoundary;
                if (boundary != null)
                {
                    boundary.Y = point.Y;

                    // The new Y is read back from the object after the move, so it rests on the
                    // object's own height.
                    point.Y = (boundary as ObjectBase).Y + (boundary as ObjectBase).Height;
                }
                else
                {
                    point.Y += NetworkSize.FOLDING_SIZE.Height;
                }
            }

            // The Y returned depends on which background objects exist and on bLabeled and bCmnt,
            // so toggling those changes where content starts.
            return point;
        }

        /// <summary>
        /// 주석 텍스트 높이 구하기
        /// </summary>
        /// <param name="objText"></param>
        /// <returns></returns>
        public double GetNetworkCommentValueHeight(ObjectTextBase objText)
        {
            double height = 0;
            // Only text containing a newline is measured. Single-line text always gets the fixed
            // comment editor height, however wide or large its font.
            if (objText.Text.Contains('\n'))
            {
                // Multiline text is measured with its own font size and no trimming, so every line
                // counts toward the height.
                height = TextPattern.GetFormattedTextHeight(objText.Text, objText.FontSize, TextTrimming.None);
            }
            else
            {
                height = NetworkSize.COMMENT_EDITOR_SIZE.Height;
            }
            return height;
        }
        /// <summary>
        /// Linear scan that returns the first foreground item whose ObjectType matches, or null
        /// when none does. Later items of the same type are never returned.
        /// </summary>
        public IObject FindForegroundObject(OBJECT_TYPE objType)
        {
            IObject findObject = null;
            foreach (var item in this.ForegroundItems)
            {
                // Items are cast with 'as', so an item that is not an IObject yields null here and
                // the ObjectType access that follows would throw.
                IObject iObj = item as IObject;
                if (iObj.ObjectType == objType)
                {
                    findObject = iObj;
                    break;
                }
            }
            return findObject;
        }

        /// <summary>
        /// Same first-match scan over BackgroundItems, which already hold IObject items.
        /// GetProgrammingBasePoint and OnCheckEmptyLabel depend on it to locate single header
        /// objects by type.
        /// </summary>
        public IObject FindBackgroundObject(OBJECT_TYPE objType)
        {
            IObject findObject = null;
            foreach (var item in this.BackgroundItems)
            {
                IObject iObj = item;
                if (iObj.ObjectType == objType)
                {
                    findObject = iObj;
                    break;
                }
            }
            return findObject;
        }

        /// <summary>
        /// Returns the first normal block in document order: a top-level normal block, or the first
        /// normal block found inside a top-level branch. Continuous blocks at the top level are
        /// skipped, so their children are not searched here.
        /// </summary>
        public IObject FindFirstBlock()
        {
            IObject firstBlock = null;

            foreach (BlockBase block in this.Blocks)
            {
                // Stops after the first hit; the switch's own break only leaves the switch, so
                // this check is what ends the loop.
                if (firstBlock != null)
                {
                    break;
                }
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        firstBlock = block;
                        break;
                    // A branch that holds no normal block gives back null, and the scan then moves
                    // on to the next top-level block.
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        firstBlock = FindFirstBlock(block);
                        break;
                    default:
                        break;
                }
            }

            return firstBlock;
        }

        /// <summary>
        /// Looks at the last top-level block only and returns it when it is normal. A trailing
        /// branch gives null even when it holds normal blocks.
        /// </summary>
        public IObject FindLastBlock()
        {
            IObject lastBlock = null;

            if (this.Blocks.Count > 0)
            {
                var block = this.Blocks[this.Blocks.Count - 1] as BlockBase;
                if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    lastBlock = block;
                }
            }

            return lastBlock;
        }

        /// <summary>
        /// List-based version of the first-normal-block search. Unlike the top-level version, it
        /// also descends into continuous blocks.
        /// </summary>
        IObject FindFirstBlock(List<ObjectBase> blockList)
        {
            IObject firstBlock = null;

            foreach (BlockBase block in blockList)
            {
                if (firstBlock != null)
                {
                    break;
                }
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        firstBlock = block;
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        firstBlock = FindFirstBlock(block);
                        break;
                    default:
                        break;
                }

            }
            return firstBlock;
        }

        /// <summary>
        /// Depth-first search of a block's children for the first normal block. Continuous and
        /// branch children are searched before their later siblings, so a nested normal block can
        /// win over a normal sibling further along.
        /// </summary>
        IObject FindFirstBlock(BlockBase block)
        {
            IObject firstBlock = null;

            foreach (BlockBase blockPart in block.BlockParts)
            {
                if (firstBlock != null)
                {
                    break;
                }
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        firstBlock = blockPart;
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        firstBlock = FindFirstBlock(blockPart);
                        break;
                    default:
                        break;
                }

            }
            return firstBlock;
        }

        /// <summary>
        /// Returns the block that follows currBlock in its own sequence, or null at the end. When
        /// the parent is a branch, the branch's own successor is returned instead, because blocks
        /// inside a branch part do not follow each other in series.
        /// </summary>
        BlockBase FindNextBlockBaseInSameGroupByInstance(BlockBase currBlock)
        {
            BlockBase findBlock = null;
            //자신의 블록이 네트워크바로 아래 블록일때
            if (currBlock.Parent == null)
            {
                // At the top level the successor is the next item in Blocks; for example, an index
                // of 1 in a list of 3 returns Blocks[2], and an index of 2 returns null.
                int nCurrIdx = FindBlockIndex(this.Blocks, currBlock);
                if (this.Blocks.Count > nCurrIdx + 1)
                {
                    findBlock = this.Blocks[++nCurrIdx] as BlockBase;
                }
            }
            //자신의 부모 블록이 연속형일 때
            else if (currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                // Inside a continuous parent the successor is the next sibling in the parent's
                // BlockParts, checked against the same Count bound.
                int nCurrIdx = FindBlockIndex(currBlock.Parent.BlockParts, currBlock);
                if (currBlock.Parent.BlockParts.Count > nCurrIdx + 1)
                {
                    findBlock = currBlock.Parent.BlockParts[++nCurrIdx] as BlockBase;
                }
            }
            //자신의 부모 블록이 분기형일 때
            else if (currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                // Climbs one level and repeats the lookup for the branch itself, which can climb
                // again through nested branches.
                findBlock = FindNextBlockBaseInSameGroupByInstance(currBlock.Parent);
            }
            return findBlock;
        }
        /// <summary>
        /// FindBranchBlockIndex yields an index and sets the containing parent through ref.
        /// GetCurrentBlockList turns that parent into its block list, and the block stored at that
        /// index is returned.
        /// </summary>
        public BlockBase FindNextBlockByInstance(BlockBase block)
        {
            BlockBase findBlock = null;
            BlockBase parent = null;
            int nCurrIdx = this.FindBranchBlockIndex(block.ID, ref parent);
            List<ObjectBase> blockList = GetCurrentBlockList(parent);
            // Guards the upper bound only; an index equal to or past the list Count yields null.
            if (blockList.Count > nCurrIdx)
            {
                findBlock = blockList[nCurrIdx] as BlockBase;
            }
            return findBlock;
        }
        /// <summary>
        /// Finds the normal block that follows the one with ID objID in depth-first order, crossing
        /// into and out of branches, and returns null when the match is the last normal block. The
        /// ref flag is shared with FindNextBlockPartByUUID so the match can be found at one depth
        /// and the result at another.
        /// </summary>
        public IObject FindNextBlockByUUID(long objID)
        {
            IObject findBlock = null;
            bool bFoundReadyBlock = false;
            foreach (BlockBase block in this.Blocks)
            {
                if (findBlock != null)
                {
                    break;
                }
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        // The flag is tested before the ID, so the matching block itself is never
                        // returned. For A(1), B(2), C(3) and objID 2, B only sets the flag and C
                        // becomes the result.
                        if (bFoundReadyBlock)
                        {
                            findBlock = block;
                        }
                        if (block.ID == objID)
                        {
                            bFoundReadyBlock = true;
                        }

                        break;
                    // The recursive result overwrites findBlock, which is still null at this point
                    // because the loop breaks as soon as it is set.
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        findBlock = FindNextBlockPartByUUID(block, objID, ref bFoundReadyBlock);
                        break;
                    default:
                        break;
                }

            }
            return findBlock;
        }
        /// <summary>
        /// Finds the last normal block that comes before the one with ID objID in depth-first
        /// order. For A(1), B(2), C(3) and objID 3, findBlock is A and then B, C sets the flag, and
        /// B is returned.
        /// </summary>
        public IObject FindPreviousBlockByUUID(long objID)
        {
            IObject findBlock = null;
            bool bFoundReadyBlock = false;
            foreach (BlockBase block in this.Blocks)
            {
                if (bFoundReadyBlock)
                {
                    break;
                }
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        // Every non-matching normal block overwrites the candidate, so after the
                        // loop it holds the nearest earlier one. When objID is never found, the
                        // last normal block scanned is returned.
                        if (block.ID != objID)
                        {
                            findBlock = block;
                        }
                        else if (block.ID == objID)
                        {
                            bFoundReadyBlock = true;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // A null result from a branch keeps the earlier candidate, so a branch
                        // with no normal blocks does not clear it.
                        IObject result = FindPreviousBlockPartByUUID(block, objID, ref bFoundReadyBlock);
                        if (result != null)
                        {
                            findBlock = result;
                        }
                        break;
                    default:
                        break;
                }
            }
            return findBlock;
        }
        /// <summary>
        /// Recursive step for FindNextBlockByUUID over a block's children. Through the shared ref
        /// flag, a match at the end of one branch part can make the next normal block elsewhere the
        /// result.
        /// </summary>
        IObject FindNextBlockPartByUUID(BlockBase block, long objID, ref bool isFoundCurrentBlock)
        {
            IObject findBlock = null;
            foreach (BlockBase blockPart in block.BlockParts)
            {
                if (findBlock != null)
                {
                    break;
                }
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if (isFoundCurrentBlock)
                        {
                            findBlock = blockPart;
                        }
                        if (blockPart.ID == objID)
                        {
                            isFoundCurrentBlock = true;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        findBlock = FindNextBlockPartByUUID(blockPart, objID, ref isFoundCurrentBlock);
                        break;
                    default:
                        break;
                }

            }
            return findBlock;
        }
        /// <summary>
        /// Recursive step for FindPreviousBlockByUUID. Through the ref flag, finding the match at
        /// any depth ends scanning at every enclosing level.
        /// </summary>
        IObject FindPreviousBlockPartByUUID(BlockBase block, long objID, ref bool isFoundCurrentBlock)
        {
            IObject findBlock = null;
            int idx = 0;
            foreach (BlockBase blockPart in block.BlockParts)
            {
                if (isFoundCurrentBlock)
                {
                    break;
                }
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if (blockPart.ID != objID)
                        {
                            findBlock = blockPart;
                        }
                        else if (blockPart.ID == objID)
                        {
                            isFoundCurrentBlock = true;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        IObject result = FindPreviousBlockPartByUUID(blockPart, objID, ref isFoundCurrentBlock);
                        if (result != null)
                        {
                            findBlock = result;
                        }
                        break;
                    default:
                        break;
                }
                ++idx;
            }
            return findBlock;
        }
        /// <summary>
        /// Builds the index path to the normal or branch block with ID objID. Entries are added as
        /// recursion unwinds, so the first entry is the position inside the deepest container and
        /// the last is the top-level index; for Blocks[2].BlockParts[1].BlockParts[0] the list is
        /// [0, 1, 2]. An empty list means no match.
        /// </summary>
        public List<int> FindAbsoluteBlockIndexListByUUID(long objID)
        {
            List<int> indexList = new List<int>();

            int idx = 0;
            foreach (BlockBase block in this.Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        // A branch matched by its own ID gets a single-entry path; otherwise its
                        // children are searched, and the top-level index is appended last.
                        if (objID == block.ID)
                        {
                            indexList.Add(idx);
                            return indexList;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        if (objID == block.ID)
                        {
                            indexList.Add(idx);
                            return indexList;
                        }
                        if (this.FindAbsoluteBlockIndexListByUUID(block, objID, ref indexList))
                        {
                            indexList.Add(idx);
                            return indexList;
                        }
                        break;
                    default:
                        break;
                }
                // idx counts every top-level block, empty ones included, so it matches positions
                // in Blocks.
                ++idx;
            }
            return indexList;
        }
        /// <summary>
        /// Recursive step that adds this level's index after a deeper match. Continuous children
        /// are only searched, since a continuous block's own ID is not compared.
        /// </summary>
        bool FindAbsoluteBlockIndexListByUUID(BlockBase block, long objID, ref List<int> indexList)
        {
            int idx = 0;
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if (objID == blockPart.ID)
                        {
                            indexList.Add(idx);
                            return true;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        if (this.FindAbsoluteBlockIndexListByUUID(blockPart, objID, ref indexList))
                        {
                            indexList.Add(idx);
                            return true;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        if (objID == blockPart.ID)
                        {
                            indexList.Add(idx);
                            return true;
                        }
                        if (this.FindAbsoluteBlockIndexListByUUID(blockPart, objID, ref indexList))
                        {
                            indexList.Add(idx);
                            return true;
                        }
                        break;
                    default:
                        break;
                }

                idx++;
            }
            return false;
        }
        /// <summary>
        /// Builds an index path, innermost-first, to the branch block with ID objID; normal blocks
        /// are never matched. With IDIR_LEFT the matched level records the index before the branch,
        /// clamped at 0, so idx 3 gives 2 and idx 0 gives 0. With any other direction nothing is
        /// added for the matched level.
        /// </summary>
        public List<int> FindAbsoluteBranchBlockIndexListByUUID(long objID,INSERT_DIRECTION direction = INSERT_DIRECTION.IDIR_DOWN)
        {
            List<int> indexList = new List<int>();

            int idx = 0;
            foreach (var block in this.Blocks)
            {
                var blockBaseObj = block as BlockBase;
                if (blockBaseObj.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    if (objID == blockBaseObj.ID)
                    {
                        if (direction == INSERT_DIRECTION.IDIR_DOWN)
                        {
                            indexList.Add(idx);
                        }
                        else if (direction == INSERT_DIRECTION.IDIR_LEFT)
                        {
                            indexList.Add(idx > 0 ? idx - 1 : 0);
                        }
                        return indexList;
                    }
                    // Only branch blocks are searched at the top level, but idx still counts every
                    // block so the recorded index matches Blocks.
                    if (this.FindAbsoluteBranchBlockIndexListByUUID(blockBaseObj, objID, ref indexList, direction))
                    {
                        indexList.Add(idx);
                        return indexList;
                    }
                }
                ++idx;
            }
            return indexList;
        }
        /// <summary>
        /// Gives the default top-level insertion path: null when there are no blocks. Otherwise it
        /// is [Count - 1] when IsOutlinkBlockExisted reports the last block for IDIR_DOWN, and
        /// [Count] otherwise; with 4 blocks that is [3] or [4].
        /// </summary>
        public List<int> FindAbsoluteDefaultIndex()
        {
            List<int> indexList = null;
            if (this.Blocks.Count > 0)
            {
                indexList = new List<int>();

                var lastBlock = this.LastBlock();
                if (IsOutlinkBlockExisted(new List<ObjectBase> { lastBlock }, INSERT_DIRECTION.IDIR_DOWN))
                {
                    indexList.Add(this.Blocks.Count - 1);
                }
                else
                {
                    indexList.Add(this.Blocks.Count);
                }
            }
            return indexList;
        }
        /// <summary>
        /// Recursive step for the branch path search. Branch children are compared by ID and
        /// searched, while continuous children are only searched.
        /// </summary>
        bool FindAbsoluteBranchBlockIndexListByUUID(BlockBase block, long objID, ref List<int> indexList, INSERT_DIRECTION direction = INSERT_DIRECTION.IDIR_DOWN)
        {
            int idx = 0;
            foreach (var blockPart in block.BlockParts)
            {
                var blockBaseObj = blockPart as BlockBase;
                switch (blockBaseObj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        if (objID == blockBaseObj.ID)
                        {
                            if (direction == INSERT_DIRECTION.IDIR_DOWN)
                            {
                                indexList.Add(idx);
                            }
                            else if (direction == INSERT_DIRECTION.IDIR_LEFT)
                            {
                                // Same clamped one-step-left index as at the top level, applied at
                                // the level where the branch was found.
                                indexList.Add(idx > 0 ? idx - 1 : 0);
                            }
                            return true;
                        }
                        if (this.FindAbsoluteBranchBlockIndexListByUUID(blockBaseObj, objID, ref indexList))
                        {
                            indexList.Add(idx);
                            return true;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        if (this.FindAbsoluteBranchBlockIndexListByUUID(blockBaseObj, objID, ref indexList))
                        {
                            indexList.Add(idx);
                            return true;
                        }
                        break;
                    default:
                        break;
                }

                idx++;
            }
            return false;
        }

        /// <summary>
        /// Resolves an innermost-first index path such as the one from
        /// FindAbsoluteBlockIndexListByUUID. The last entry picks the top-level block, and the rest
        /// is handed to that block's own FindBlockByIndexList. An index past the end gives null.
        /// </summary>
        public IObject FindBlockByIndexList(List<int> indexList)
        {
            IObject findBlock = null;

            if (indexList == null)
            {
                return findBlock;
            }

            // Works on a copy so that removing the top-level entry leaves the caller's list
            // unchanged.
            List<int> indexListCopy = new List<int>();
            indexListCopy.AddRange(indexList);

            if (indexListCopy != null && indexListCopy.Count > 0)
            {
                if (indexListCopy.Count == 1)
                {
                    // A single entry is a direct top-level index; [2] returns Blocks[2].
                    if (indexListCopy[0] < Blocks.Count)
                    {
                        findBlock = Blocks[indexListCopy[0]];
                    }
                }
                else if (indexListCopy.Count > 1)
                {
                    // For [0, 1, 2], index 2 selects Blocks[2], and [0, 1] is passed on to resolve
                    // inside it.
                    int index = indexListCopy[indexListCopy.Count - 1];
                    if (index < Blocks.Count)
                    {
                        indexListCopy.RemoveAt(indexListCopy.Count - 1);
                        findBlock = (Blocks[index] as BlockBase).FindBlockByIndexList(indexListCopy);
                    }
                }
            }
            indexListCopy.Clear();
            return findBlock;
        }

        /// <summary>
        /// Finds a branch block by ID anywhere in the tree, checking each top-level branch before
        /// searching its descendants. Normal blocks and their contents are never searched; null
        /// means no branch has that ID.
        /// </summary>
        public IObject FindBranchBlockByUUID(long objID)
        {
            IObject findBlock = null;
            foreach (BlockBase block in this.Blocks)
            {
                if (findBlock != null)
                {
                    break;
                }
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:

                        if (block.ID == objID)
                        {
                            findBlock = block;
                        }
                        else
                        {
                            findBlock = FindBranchBlockByUUID(block, objID);
                        }
                        break;
                    default:
                        break;
                }
            }
            return findBlock;
        }

        /// <summary>
        /// Depth-first search through continuous and branch children for a branch with ID objID. A
        /// continuous block is only searched through, because its own ID is not compared.
        /// </summary>
        public IObject FindBranchBlockByUUID(BlockBase block, long objID)
        {
            IObject findBlock = null;
            foreach (var blockPart in block.BlockParts)
            {
                if (findBlock != null)
                {
                    break;
                }
                switch ((blockPart as BlockBase).BlockType)
                {
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        findBlock = FindBranchBlockByUUID(blockPart as BlockBase, objID);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        if (blockPart.ID == objID)
                        {
                            findBlock = blockPart;
                            break;
                        }
                        findBlock = FindBranchBlockByUUID(blockPart as BlockBase, objID);
                        break;
                    case BLOCK_TYPE.BLOCK_NORMAL:
                    default:
                        break;
                }

            }
            return findBlock;
        }
    }
}
