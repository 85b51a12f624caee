/*
 * Refreshes the parameter data of function, function-block, method and logic-command blocks by
 * asking the event object to resolve each block's name, walking the block tree through branch and
 * continuous container blocks. A second group of methods handles drag feedback along a vertical
 * line. Given a block and a hit direction, it climbs through parent continuous and branch blocks
 * until the dragged element no longer sits on the outer edge of its row, then shows
 * allowed-insertion arrows on the neighbouring continuous rows. Companion passes add or strip
 * expand-branch markers and vertical-line supplements across the tree. Hit state lives in
 * HitObjsID and HitObjType, which HitNetwork and ClearHitObjects set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary,
                                     IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Walks the top-level Blocks and returns how many function or function-block blocks
        /// resolved as function-block POUs. Function and method hits update the block but are not
        /// counted. For example, a network with one FB block, one function block and one unknown
        /// name returns 1. Branch blocks are searched through the recursive overload. At this level
        /// continuous blocks fall to the default case and are not descended into.
        /// </summary>
        public int UpdateFunctionBlocksInfo()
        {
            int nUpdatedBlkCnt = 0;


            foreach (BlockBase blk in Blocks)
            {
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {


                            // Relies on every BLOCK_NORMAL item being a BlockCanvasData, since the
                            // next line reads ObjectType without a null check.
                            BlockCanvasData fBlk = blk as BlockCanvasData;


                            if (fBlk.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FUN || 
                                fBlk.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FB)
                            {
                                // Both lists go by ref into each lookup below, which fills them
                                // with the input and output parameters of whichever POU kind
                                // matches.
                                List<BlockParameter> basePrmList = new List<BlockParameter>();
                                List<BlockParameter> outPrmList = new List<BlockParameter>();

                                bool bSelfDefined = false;

                                bool IsFbPou = false;
                                bool IsFunctionPou = false;
                                bool IsMethodPou = false;
                                bool IsLogicCmd = false;

                                // The boolean result is discarded; only libID is used, and only by
                                // the function-block lookup.
                                string libID = string.Empty;
                                eventObject.ProjectEventObject.IsLibraryItem(out libID);


                                // Lookups run in the order function block, function, method, and
                                // each later one runs only when the earlier ones failed. A name
                                // that matches more than one kind is therefore treated as the
                                // first kind that matched.
                                IsFbPou = eventObject.OnTryGetFbPouParametersByNameHandler(fBlk.BlockName(),
                                                                                           ref basePrmList, ref outPrmList,
                                                                                           out bSelfDefined, libID);

                                if (!IsFbPou)
                                {
                                    IsFunctionPou = eventObject.OnTryGetFunctionPouParametersByNameHandler(fBlk.BlockName(),
                                                                                                           ref basePrmList, ref outPrmList,
                                                                                                           out bSelfDefined);
                                    if (!IsFunctionPou)
                                    {
                                        string methodName = fBlk.BlockName();
                                        string ownerName = fBlk.OwnerName();
                                        // An unqualified name is prefixed with the owner so the
                                        // method lookup gets an owner-dot-method form. For
                                        // example, name Run with owner Pump becomes Pump.Run,
                                        // while a name that already contains a dot is used
                                        // unchanged.
                                        if (!methodName.Contains("."))
                                        {
                                            methodName = ownerName + "." + methodName;
                                        }

                                        IsMethodPou = eventObject.OnTryGetFbMethodParametersByNameHandler(methodName,
                                                                                                       ref basePrmList, ref outPrmList,
                                                                                                       out bSelfDefined);
                                    }

                                }


                                // The logic-command lookup is only a fallback test. Its out data
                                // (count, type lists, last-bit flag) is thrown away, and its
                                // result only decides whether the block is left alone instead of
                                // being marked invalid.
                                if (!IsFbPou && !IsFunctionPou && !IsMethodPou)
                                {
                                    int nRevCount = 0;
                                    List<List<BaseType>> allRcuTypes = new List<List<BaseType>>();
                                    bool bAlwaysLastBit = false;
                                    IsLogicCmd = eventObject.OnTryGetLogicCommandInfoByNameHandler(fBlk.BlockName(), ref nRevCount, ref allRcuTypes, ref bAlwaysLastBit);
                                }


                                // A resolved POU pushes the gathered parameters into the block; a
                                // resolved logic command leaves the block untouched here.
                                if (IsFbPou || IsFunctionPou || IsMethodPou)
                                {
                                    fBlk.UpdateFunctionBlocksInfo(basePrmList, outPrmList);
                                }
                                else if (!IsLogicCmd)
                                {
                                    // The visual block part may be stored under either the
                                    // function or the function-block object type, so both are
                                    // tried in turn.
                                    ObjBlock blockObject = fBlk.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_FUN) as ObjBlock;
                                    if (blockObject == null)
                                    {
                                        blockObject = fBlk.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_FB) as ObjBlock;
                                    }

                                    if (blockObject != null)
                                    {
                                        // Unresolved names are shown as invalid, except when the
                                        // project is a library item; in that case the flag is set
                                        // back to true before the redraw.
                                        blockObject.IsValidUsage = false;


                                        string projectName = string.Empty;
                                        if (ProjectEventObject.IsLibraryItem(out projectName))
                                        {
                                            blockObject.IsValidUsage = true;
                                        }



                                        // Redraws so the changed validity flag becomes visible.
                                        blockObject.InvalidateVisual();
                                    }
                                }


                                // Lists are emptied and dropped once their contents have been
                                // handed to the block.
                                basePrmList.Clear();
                                basePrmList = null;

                                outPrmList.Clear();
                                outPrmList = null;



                                // Only function-block hits add to the returned total.
                                if (IsFbPou)
                                {
                                    nUpdatedBlkCnt++;
                                }
                            }
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            // Parts nested in a branch are processed by the private overload, and
                            // its count is added here.
                            nUpdatedBlkCnt += UpdateFunctionBlocksInfo(blk);
                        }
                        break;

                    default:
                        break;
                }
            }


            return nUpdatedBlkCnt;
        }


        /// <summary>
        /// Refreshes the parameters of every logic-command block reachable from the top-level
        /// Blocks and returns how many lookups succeeded. A name the handler does not know leaves
        /// the block unchanged and uncounted. As in the top-level function refresh, only branch
        /// blocks are descended into here.
        /// </summary>
        public int UpdateLogicCommandBlocksInfo()
        {
            int nUpdatedBlkCnt = 0;


            foreach (BlockBase blk in Blocks)
            {
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            BlockCanvasData fBlk = blk as BlockCanvasData;


                            // Normal blocks of any other object type are skipped without a lookup.
                            if (fBlk.ObjectType == OBJECT_TYPE.OBJ_BLOCK_LOGICCMD)
                            {
                                // A fresh list per block keeps one command's parameters from
                                // carrying over to the next.
                                List<BlockParameter> basePrmList = new List<BlockParameter>();

                                if (eventObject.OnTryGetLogicCommandParametersByNameHandler(fBlk.BlockName(),

                                                                                            ref basePrmList))
                                {
                                    fBlk.UpdateLogicCommandBlocksInfo(basePrmList);



                                    // Counted only when the handler recognised the name and the
                                    // parameters were applied.
                                    nUpdatedBlkCnt++;
                                }
                            }
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            nUpdatedBlkCnt += UpdateLogicCommandBlocksInfo(blk);
                        }
                        break;

                    default:
                        break;
                }
            }


            return nUpdatedBlkCnt;
        }


        /// <summary>
        /// Reports whether the network label has content. It returns true only when the label
        /// background object exists and CheckEmptyContent returns false. A missing object makes the
        /// null-conditional yield null, and null == false is false, so that case returns false just
        /// like an empty label.
        /// </summary>
        public bool UpdateNetworkLabelInfo()
        {

            ObjNetworkLabelEditor networkLabelObj = this.FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_LABEL) as ObjNetworkLabelEditor;
            if (networkLabelObj?.CheckEmptyContent() == false)
            {
                return true;
            }


            return false;
        }


        /// <summary>
        /// Single-block form of the logic-command refresh. It returns whether the handler knew the
        /// block's name, and applies the parameters only in that case.
        /// </summary>
        private bool UpdateLogicCommandBlocksInfo(BlockCanvasData blk)
        {
            bool bTryGet = false;
            List<BlockParameter> basePrmList = new List<BlockParameter>();


            bTryGet = eventObject.OnTryGetLogicCommandParametersByNameHandler(blk.BlockName(),

                                                                              ref basePrmList);
            if (bTryGet)
            {
                blk.UpdateLogicCommandBlocksInfo(basePrmList);
            }


            return bTryGet;
        }

        /// <summary>
        /// Recursive logic-command refresh over a container's BlockParts. Unlike the top-level
        /// loop, it descends into both continuous and branch parts and sums the counts from every
        /// depth.
        /// </summary>
        private int UpdateLogicCommandBlocksInfo(BlockBase block)
        {
            int nUpdatedBlkCnt = 0;


            foreach (BlockBase block0 in block.BlockParts)
            {
                switch (block0.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            BlockCanvasData fBlk = block0 as BlockCanvasData;


                            if (fBlk.ObjectType == OBJECT_TYPE.OBJ_BLOCK_LOGICCMD)
                            {
                                List<BlockParameter> basePrmList = new List<BlockParameter>();

                                if (eventObject.OnTryGetLogicCommandParametersByNameHandler(fBlk.BlockName(),
                                                                                            ref basePrmList))
                                {
                                    fBlk.UpdateLogicCommandBlocksInfo(basePrmList);


                                    nUpdatedBlkCnt++;
                                }
                            }
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            nUpdatedBlkCnt += UpdateLogicCommandBlocksInfo(block0);
                        }
                        break;

                    default:
                        break;
                }
            }


            return nUpdatedBlkCnt;
        }

        /// <summary>
        /// Recursive form of the function and function-block refresh for nested parts. Here, an
        /// unresolved block is always marked invalid, and an unqualified method name is prefixed
        /// with its owner, as at the top level.
        /// </summary>
        private int UpdateFunctionBlocksInfo(BlockBase block)
        {
            int nUpdatedBlkCnt = 0;


            foreach (BlockBase block0 in block.BlockParts)
            {
                switch (block0.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            BlockCanvasData fBlk = block0 as BlockCanvasData;


                            if (fBlk.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FUN || 
                                fBlk.ObjectType == OBJECT_TYPE.OBJ_BLOCK_FB)
                            {
                                List<BlockParameter> basePrmList = new List<BlockParameter>();
                                List<BlockParameter> outPrmList = new List<BlockParameter>();

                                bool bSelfDefined = false;
                                bool IsFbPou = false;
                                bool IsFunctionPou = false;
                                bool IsMethodPou = false;

                                string libID = string.Empty;
                                ProjectEventObject.IsLibraryItem(out libID);

                                // Same lookup order as the top-level loop: function block, then
                                // function, then owner-qualified method.
                                IsFbPou = eventObject.OnTryGetFbPouParametersByNameHandler(fBlk.BlockName(),
                                                                                           ref basePrmList, ref outPrmList,
                                                                                           out bSelfDefined, libID);

                                if (!IsFbPou)
                                {
                                    IsFunctionPou = eventObject.OnTryGetFunctionPouParametersByNameHandler(fBlk.BlockName(),
                                                                                                           ref basePrmList, ref outPrmList,
                                                                                                           out bSelfDefined);

                                    if (!IsFunctionPou)
                                    {
                                        string methodName = fBlk.BlockName();
                                        if (!methodName.Contains("."))
                                        {
                                            methodName = fBlk.OwnerName() + "." + methodName;
                                        }

                                        IsMethodPou = eventObject.OnTryGetFbMethodParametersByNameHandler(methodName,
                                                                                                       ref basePrmList, ref outPrmList,
                                                                                                       out bSelfDefined);

                                    }
                                }

                                if (IsFbPou || IsFunctionPou || IsMethodPou)
                                {
                                    fBlk.UpdateFunctionBlocksInfo(basePrmList, outPrmList);
                                }
                                else
                                {
                                    ObjBlock blockObject = fBlk.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_FUN) as ObjBlock;
                                    if (blockObject == null)
                                    {
                                        blockObject = fBlk.FindBlockPart(OBJECT_TYPE.OBJ_BLOCK_FB) as ObjBlock;
                                    }

                                    if (blockObject != null)
                                    {
                                        blockObject.IsValidUsage = false;
                                        blockObject.InvalidateVisual();
                                    }
                                }


                                basePrmList.Clear();
                                basePrmList = null;

                                outPrmList.Clear();
                                outPrmList = null;


                                // As at the top level, only function-block hits are counted.
                                if (IsFbPou)
                                {
                                    nUpdatedBlkCnt++;
                                }
                            }
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            // Both continuous and branch parts are descended into, so blocks at
                            // any depth are refreshed.
                            nUpdatedBlkCnt += UpdateFunctionBlocksInfo(block0);
                        }
                        break;

                    default:
                        break;
                }
            }


            return nUpdatedBlkCnt;
        }



        /// <summary>
        /// True only when the recorded hit type is a network hit, as set by HitNetwork.
        /// </summary>
        public bool IsNetworkHit()
        {
            if (this.HitObjType == HIT_TYPE.HIT_NETWORK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empty means no top-level blocks; nested parts are not examined.
        /// </summary>
        public bool IsEmptyContent()
        {
            if (this.Blocks.Count == 0)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Adds the network's own ID to the hit list and marks the hit as a network hit, which
        /// IsNetworkHit reads back.
        /// </summary>
        public void HitNetwork()
        {
            this.HitObjsID.Add(this.ID);
            this.HitObjType = HIT_TYPE.HIT_NETWORK;
        }

        /// <summary>
        /// If no block has this ID, or the block is not a BlockCanvasData, the null-conditional
        /// turns the call into a no-op.
        /// </summary>
        public void ChangeCoilType(long objID, COIL_TYPE coilType)
        {
            BlockBase block = this.FindBlockByUUID(objID) as BlockBase;
            BlockCanvasData cBlock = block as BlockCanvasData;
            cBlock?.ChangeCoilType(coilType);
        }
        /// <summary>
        /// Same lookup and no-op rule as the coil change, applied to the contact type.
        /// </summary>
        public void ChangeContactType(long objID, CONTACT_TYPE contactType)
        {
            BlockBase block = this.FindBlockByUUID(objID) as BlockBase;
            BlockCanvasData cBlock = block as BlockCanvasData;
            cBlock?.ChangeContactType(contactType);
        }

        /// <summary>
        /// Unlike the coil and contact changes, this expects the ID to name an existing
        /// BlockCanvasData. After the type change, a trigger block's trigger text object and its
        /// rendering shape are switched together. They are hidden for TRIGGER_TYPE_NONE and shown
        /// for any other type, so the two never disagree.
        /// </summary>
        public void ChangeTriggerType(long objID, TRIGGER_TYPE triggerType)
        {
            BlockBase block = this.FindBlockByUUID(objID) as BlockBase;
            BlockCanvasData cBlock = block as BlockCanvasData;
            cBlock.ChangeTriggerType(triggerType);

            if (cBlock.ObjectType == OBJECT_TYPE.OBJ_BLOCK_TRIGGER)
            {
                ObjectTextBase trigger = cBlock.FindBlockPart(OBJECT_TYPE.OBJ_TRIGGER) as ObjectTextBase;
                ShapeTextBase triggerShape = trigger.RenderingShape as ShapeTextBase;


                if (triggerType == TRIGGER_TYPE.TRIGGER_TYPE_NONE)
                {
                    trigger.Visibility = Visibility.Hidden;
                    triggerShape.Visibility = Visibility.Hidden;
                }
                else
                {
                    trigger.Visibility = Visibility.Visible;
                    triggerShape.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Resets hit state: the list holds just the network's own ID and the type becomes
        /// HIT_NULL.
        /// </summary>
        private void ClearHitObjects()
        {
            this.HitObjsID.Clear();
            this.HitObjsID.Add(this.ID);
            this.HitObjType = HIT_TYPE.HIT_NULL;
        }

        /// <summary>
        /// Shows allowed-insertion arrows for a drag relative to block and returns whether any were
        /// shown. The internal case applies when the parent is a continuous row and the hit points
        /// inward rather than off its first or last element. In that case the continuous rows
        /// directly above and below that parent, inside its branch, get arrows. The external helper
        /// then runs in every case to look for arrows further up the tree.
        /// </summary>
        public bool ShowAllowedDraggingArrowByVerticalLine(BlockCanvasData block, HIT_TYPE hitType)
        {
            bool bRet = false;

            // A block with no parent has no neighbouring rows to offer.
            if (block.Parent == null)
            {
                return bRet;
            }

            // branchBlk stays null and blockIdx stays -1 when the parent is not continuous; the
            // external helper then works from the parent alone.
            BlockBase branchBlk = null;
            BlockBase contBlk = block.Parent;
            int blockIdx = -1;

            if (contBlk.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                blockIdx = FindBlockIndex(contBlk.BlockParts, block);

                if (IsShowContinueBlockInternalAllowedDraggingArrowByVerticalLine(contBlk.BlockParts.Count, blockIdx, hitType))
                {
                    // The grandparent is the branch that holds the parent continuous row among its
                    // sibling rows.
                    branchBlk = block.Parent.Parent;
                    int contBlkIdx = FindBlockIndex(branchBlk.BlockParts, contBlk);

                    // The previous sibling row gets INSERT_BOTTOM arrows and the next one gets
                    // INSERT_TOP; a neighbour that is not continuous is skipped.
                    if (contBlkIdx - 1 >= 0)
                    {
                        BlockBase contBlk1 = branchBlk.BlockParts[contBlkIdx - 1] as BlockBase;
                        if (contBlk1.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                        {
                            ShowAllowedDraggingArrowByVerticalLine(contBlk1 as BlockContinuousData,
                                                                   INSERT_DIRECTION.INSERT_BOTTOM);
                            bRet = true;
                        }
                    }

                    if (contBlkIdx + 1 < branchBlk.BlockParts.Count)
                    {
                        BlockBase contBlk2 = branchBlk.BlockParts[contBlkIdx + 1] as BlockBase;
                        if (contBlk2.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                        {
                            ShowAllowedDraggingArrowByVerticalLine(contBlk2 as BlockContinuousData,
                                                                   INSERT_DIRECTION.INSERT_TOP);
                            bRet = true;
                        }
                    }
                }
            }

            // Runs whether or not the internal case applied; a true result from either path makes
            // the whole call return true.
            if (ShowAllowedAllExternalDraggingArrowByVerticalLine(branchBlk, contBlk, blockIdx, hitType))
            {
                bRet = true;
            }


            return bRet;
        }


        /// <summary>
        /// Climbs the tree while the dragged element sits on the outer edge of its continuous row
        /// in the hit direction, and shows arrows at the first level where it does not. The
        /// incoming branchBlk argument is not read. The working variable starts at contBlk and is
        /// reassigned as the walk moves up.
        /// </summary>
        private bool ShowAllowedAllExternalDraggingArrowByVerticalLine(BlockBase branchBlk, BlockBase contBlk, int blockIdx, HIT_TYPE hitType)
        {
            bool bRet = false;

            int contBlkIdx = -1;
            BlockBase contBlk1 = null;
            bool bShowAllowedDraggingArrow = false;


            branchBlk = contBlk;
            // When the starting container is a branch, the continuous block holding it is the next
            // level to test.
            if (branchBlk.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                contBlk1 = branchBlk.Parent;
            }

            if (contBlk.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                int contBlkCnt = contBlk.BlockParts.Count;


                // For a continuous start, the walk moves up only when the element is on an edge,
                // e.g. index 0 with a before hit or the last index with an after hit. Otherwise
                // contBlk1 stays null and nothing more is shown.
                bShowAllowedDraggingArrow = IsShowContinueBlockExternalAllowedDraggingArrowByVerticalLine(contBlkCnt,
                                                                                                          blockIdx,
                                                                                                          hitType);
                if (bShowAllowedDraggingArrow)
                {
                    branchBlk = contBlk.Parent;
                    contBlk1 = contBlk.Parent.Parent;
                }
            }

            if (contBlk1 != null && contBlk1.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                // Position of the branch within the enclosing continuous row, tested against that
                // row's length.
                contBlkIdx = FindBlockIndex(contBlk1.BlockParts, branchBlk);

                bool bExternalAllowedDraggingArrow = IsShowContinueBlockExternalAllowedDraggingArrowByVerticalLine(contBlk1.BlockParts.Count,
                                                                                                                   contBlkIdx,
                                                                                                                   hitType);


                // Internal is the negation of external, so exactly one of the two flags is true
                // and one of the two branches below always runs.
                bShowAllowedDraggingArrow = IsShowContinueBlockInternalAllowedDraggingArrowByVerticalLine(contBlk1.BlockParts.Count,
                                                                                                          contBlkIdx,
                                                                                                          hitType);

                if (bExternalAllowedDraggingArrow)
                {
                    // Still on an edge: recurse with the enclosing row as the new container. The
                    // test repeats one level higher until an inward position is found or no
                    // continuous ancestor remains.
                    BlockBase branchBlk1 = branchBlk.Parent.Parent;

                    if (ShowAllowedAllExternalDraggingArrowByVerticalLine(branchBlk1, contBlk1,
                        contBlkIdx, hitType))
                    {
                        bRet = true;
                    }
                }
                else if (bShowAllowedDraggingArrow)
                {
                    // Inward position: the branch containing the enclosing row shows arrows on the
                    // rows beside it.
                    BlockBase branchBlk1 = branchBlk.Parent.Parent;

                    if (ShowAllowedInternalDraggingArrowByVerticalLine(branchBlk1, contBlk1))
                    {
                        bRet = true;
                    }
                }
            }


            return bRet;
        }

        /// <summary>
        /// Finds parentContBlk among parentBranchBlk's parts and shows arrows on the continuous
        /// rows directly before and after it. The previous row uses INSERT_BOTTOM and the next uses
        /// INSERT_TOP. For example, with four parts and the row at index 2, parts 1 and 3 are used
        /// if they are continuous. Returns true when at least one neighbour was shown.
        /// </summary>
        private bool ShowAllowedInternalDraggingArrowByVerticalLine(BlockBase parentBranchBlk, BlockBase parentContBlk)
        {
            bool bRet = false;

            int contBlkIdx = FindBlockIndex(parentBranchBlk.BlockParts, parentContBlk);
            if (contBlkIdx - 1 >= 0)
            {
                BlockBase contBlk1 = parentBranchBlk.BlockParts[contBlkIdx - 1] as BlockBase;
                if (contBlk1.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    ShowAllowedDraggingArrowByVerticalLine(contBlk1 as BlockContinuousData,
                                                            INSERT_DIRECTION.INSERT_BOTTOM);
                    bRet = true;
                }
            }

            if (contBlkIdx + 1 < parentBranchBlk.BlockParts.Count)
            {
                BlockBase contBlk2 = parentBranchBlk.BlockParts[contBlkIdx + 1] as BlockBase;
                if (contBlk2.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    ShowAllowedDraggingArrowByVerticalLine(contBlk2 as BlockContinuousData, INSERT_DIRECTION.INSERT_TOP);
                    bRet = true;
                }
            }


            return bRet;
        }

        /// <summary>
        /// Moves two levels up from both the branch and the continuous block and shows the internal
        /// arrows there. Nothing happens when the branch has no grandparent.
        /// </summary>
        private bool ShowAllowedExternalDraggingArrowByVerticalLine(BlockBase branchBlk, BlockBase parentContBlk)
        {
            bool bRet = false;

            BlockBase parentBranchBlk1 = branchBlk.Parent.Parent;
            if (parentBranchBlk1 != null)
            {
                BlockBase parentContBlk1 = parentBranchBlk1.Parent.Parent;
                BlockBase parentContBlk2 = parentContBlk.Parent.Parent;

                if (ShowAllowedInternalDraggingArrowByVerticalLine(parentContBlk1, parentContBlk2))
                {
                    bRet = true;
                }
            }


            return bRet;
        }

        /// <summary>
        /// Decides whether the element at currBlockIdx sits on the outer edge of a row of
        /// subBlockCount elements, in the direction Utilities.GetDirection maps the hit to. That
        /// means the first element with a before direction, or the last element with an after
        /// direction. For a row of three, index 0 with before and index 2 with after give true,
        /// while index 1 is never external. A single-element row is external for either direction.
        /// </summary>
        private bool IsShowContinueBlockExternalAllowedDraggingArrowByVerticalLine(int subBlockCount,
                                                                                   int currBlockIdx,
                                                                                   HIT_TYPE hitType)
        {
            bool bRet = false;

            if (((currBlockIdx == 0) && (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.INSERT_BEFORE)) ||
                ((currBlockIdx == subBlockCount - 1) && (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.INSERT_AFTER)))
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Exact complement of the external test, so the two always form an either-or pair.
        /// </summary>
        private bool IsShowContinueBlockInternalAllowedDraggingArrowByVerticalLine(int subBlockCount,
                                                                                   int currBlockIdx,
                                                                                   HIT_TYPE hitType)
        {
            bool bRet = !IsShowContinueBlockExternalAllowedDraggingArrowByVerticalLine(subBlockCount, currBlockIdx,
                                                                                 hitType);
            return bRet;
        }

        /// <summary>
        /// Shows arrows across every element of one continuous row. Normal blocks get the direction
        /// GetAllowedDraggingDirectionByVerticalLine computes from their position. Branch blocks
        /// are forwarded with a side that depends on their place in the row and on
        /// verticalDirection. Each branch then has its expand-branch markers and nested dragging
        /// rectangles cleared.
        /// </summary>
        private void ShowAllowedDraggingArrowByVerticalLine(BlockContinuousData block,
                                                            INSERT_DIRECTION verticalDirection)
        {
            int blockIndex = 0;
            int subBlockCount = block.BlockParts.Count;


            foreach (BlockBase block0 in block.BlockParts)
            {
                switch (block0.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            // The computed direction is an int and is passed to the block as is.
                            int hitType = GetAllowedDraggingDirectionByVerticalLine(subBlockCount, blockIndex);

                            (block0 as BlockCanvasData).ShowAllowedDraggingArrow(hitType);
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            // With INSERT_TOP, a branch at the start uses RIGHT, one at the end
                            // uses LEFT, and one in the middle gets both. For a row of three
                            // branches, index 0 gets RIGHT, index 1 gets LEFT and RIGHT, and index
                            // 2 gets LEFT. A lone branch at index 0 gets only RIGHT because the
                            // first test wins.
                            if (verticalDirection == INSERT_DIRECTION.INSERT_TOP)
                            {
                                if (blockIndex == 0)
                                {
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_RIGHT);
                                }
                                else if (blockIndex == subBlockCount - 1)
                                {
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_LEFT);
                                }
                                else
                                {
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_LEFT);
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_RIGHT);
                                }
                            }
                            else if (verticalDirection == INSERT_DIRECTION.INSERT_BOTTOM)
                            {
                                // INSERT_BOTTOM follows the same position rule with TOPRIGHT1 at
                                // the start and TOPLEFT1 at the end.
                                if (blockIndex == 0)
                                {
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_TOPRIGHT1);
                                }
                                else if (blockIndex == subBlockCount - 1)
                                {
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_TOPLEFT1);
                                }
                                else
                                {
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_TOPLEFT1);
                                    ShowAllowedDraggingArrowByVerticalLine(block0, INSERT_DIRECTION.INSERT_TOPRIGHT1);
                                }
                            }

                            // After the arrows are set, both expand-branch markers are removed and
                            // the recursive strip pass runs over the branch's parts.
                            BlockBranchData branchBlk = block0 as BlockBranchData;

                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_AFTER);
                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);

                            HideAllDraggingRectByVerticalLine(block0);
                        }
                        break;
                }


                // The index advances for every part, including types the switch ignores, so it
                // always matches the part's position in BlockParts.
                blockIndex++;
            }
        }

        /// <summary>
        /// Strips drag feedback from the whole network: every branch at any depth loses both its
        /// before and after expand-branch markers. Children are cleared before each branch's own
        /// markers, and normal blocks are skipped.
        /// </summary>
        public void HideAllDraggingRectByVerticalLine()
        {
            foreach (BlockBase block in this.Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            HideAllDraggingRectByVerticalLine(block);
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            HideAllDraggingRectByVerticalLine(block);

                            BlockBranchData branchBlk = block as BlockBranchData;

                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_AFTER);
                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Prepares drag feedback across the network. Each branch, after its children are handled,
        /// loses its after marker and gets a before marker only when IsDeletableCloseBranch is
        /// true. A branch that is not the first top-level block is then paired with the block
        /// before it. If it has a close branch, DoVerticalLineSupplement runs against that block;
        /// otherwise a preceding branch has its before marker removed.
        /// </summary>
        public void ShowAllowedDraggingRectByVerticalLine()
        {
            int blockIndex = 0;


            foreach (BlockBase block in this.Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            ShowAllowedDraggingRectByVerticalLine(block);
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            ShowAllowedDraggingRectByVerticalLine(block);

                            BlockBranchData branchBlk = block as BlockBranchData;

                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_AFTER);

                            if (branchBlk.IsDeletableCloseBranch)
                            {
                                branchBlk.AppendBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                             HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);
                            }
                            else
                            {
                                branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                             HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);
                            }

                            // blockIndex > 0 guarantees a previous block exists; the upper bound
                            // always holds inside the loop because blockIndex tracks the position
                            // in Blocks.
                            if (blockIndex > 0 && blockIndex < this.Blocks.Count)
                            {
                                BlockBase prevBlk = this.Blocks[blockIndex - 1] as BlockBase;

                                if (branchBlk.IsExistCloseBranch)
                                {
                                    branchBlk.DoVerticalLineSupplement(prevBlk);
                                }
                                else
                                {
                                    if (prevBlk.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                                    {
                                        (prevBlk as BlockBranchData).RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                                                        HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);
                                    }
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }


                // Counted for every block so prevBlk is always the immediately preceding sibling,
                // whatever its type.
                blockIndex++;
            }
        }

        /// <summary>
        /// Same pass for a container's parts, with one difference for a branch after the first
        /// position. It always gets DoVerticalLineSupplement against its previous sibling, with no
        /// close-branch test and no removal of a preceding branch's marker.
        /// </summary>
        private void ShowAllowedDraggingRectByVerticalLine(BlockBase block)
        {
            int blockIndex = 0;


            foreach (BlockBase block0 in block.BlockParts)
            {
                switch (block0.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            ShowAllowedDraggingRectByVerticalLine(block0);
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            ShowAllowedDraggingRectByVerticalLine(block0);

                            BlockBranchData branchBlk = block0 as BlockBranchData;

                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_AFTER);

                            if (branchBlk.IsDeletableCloseBranch)
                            {
                                branchBlk.AppendBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                             HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);
                            }
                            else
                            {
                                branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                             HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);
                            }

                            // The first part has no previous sibling, so it never gets a
                            // supplement.
                            if (blockIndex > 0 && blockIndex < block.BlockParts.Count)
                            {
                                BlockBase prevBlk = block.BlockParts[blockIndex - 1] as BlockBase;

                                branchBlk.DoVerticalLineSupplement(prevBlk);
                            }
                        }
                        break;

                    default:
                        break;
                }


                blockIndex++;
            }
        }

        /// <summary>
        /// Recursive strip pass over a container's parts; continuous parts are only descended into,
        /// and branches lose both markers after their own children.
        /// </summary>
        private void HideAllDraggingRectByVerticalLine(BlockBase block)
        {
            foreach (BlockBase block0 in block.BlockParts)
            {
                switch (block0.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            HideAllDraggingRectByVerticalLine(block0);
                        }
                        break;

                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            HideAllDraggingRectByVerticalLine(block0);

                            BlockBranchData branchBlk = block0 as BlockBranchData;

                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_AFTER);
                            branchBlk.RemoveBranchObject(OBJECT_TYPE.OBJ_EXPAND_BRANCH,
                                                         HIT_TYPE.DRAW_EXPAND_BRANCH_BEFORE);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Forwards an arrow request into a branch. LEFT or RIGHT goes to the branch's first part,
        /// and TOPLEFT1 or TOPRIGHT1 to its last part. A continuous part is handled recursively
        /// with the same direction. Any other part is treated as a BlockCanvasData and shown with
        /// the horizontal direction Utilities.GetHorizentalDirection derives. Other directions do
        /// nothing. The branch needs at least one part, since index 0 and Count - 1 are read
        /// without a check.
        /// </summary>
        private void ShowAllowedDraggingArrowByVerticalLine(BlockBranchData block,
                                                            INSERT_DIRECTION verticalDirection)
        {
            if (verticalDirection == INSERT_DIRECTION.INSERT_LEFT ||
                verticalDirection == INSERT_DIRECTION.INSERT_RIGHT)
            {
                BlockBase firstBlk = block.BlockParts[0] as BlockBase;

                if (firstBlk.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    // The direction passes down unchanged, so the side chosen at the row level
                    // decides the arrows at every depth.
                    ShowAllowedDraggingArrowByVerticalLine(firstBlk, verticalDirection);
                }
                else
                {
                    (firstBlk as BlockCanvasData).ShowAllowedDraggingArrow(
                        (int)Utilities.GetHorizentalDirection(verticalDirection));
                }
            }
            else if (verticalDirection == INSERT_DIRECTION.INSERT_TOPLEFT1 ||
                     verticalDirection == INSERT_DIRECTION.INSERT_TOPRIGHT1)
            {
                // The top corner directions look at the last part, so arrows land on the closing
                // end of the branch.
                BlockBase lastBlk = block.BlockParts[block.BlockParts.Count - 1] as BlockBase;

                if (lastBlk.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    ShowAllowedDraggingArrowByVerticalLine(lastBlk, verticalDirection);
                }
                else
                {
                    (lastBlk as BlockCanvasData).ShowAllowedDraggingArrow(
                        (int)Utilities.GetHorizentalDirection(verticalDirection));
                }
            }
        }
    }
}
