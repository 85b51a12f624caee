/*
 * Recolors the drawn parts of one network to match its Enabled and IsSelected state, hands the
 * visible area down to its blocks, and works out the rectangle to highlight for a focused element.
 * RefreshNetworkColor handles network-level parts directly. For block text and symbols it walks
 * Blocks and descends through the RefreshColor overloads: branch blocks visit their normal and
 * continuous sub-blocks, and continuous blocks visit normal and branch sub-blocks and also recolor
 * branch lines. RefreshVisibleObjects walks the same block tree by BlockType. GetFocusElementArea
 * looks up the hit object of a block and may widen its highlight so it joins the line of a
 * neighboring block on the same Y.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region Method

        /// <summary>
        /// Brings the brushes of one kind of network part in line with this network's state and
        /// returns true when at least one Stroke, DefaultStrok or Fill was reassigned in this call.
        /// An objType that no case lists falls through the switch, changes nothing and returns
        /// false.
        /// </summary>
        public bool RefreshNetworkColor(OBJECT_TYPE objType)
        {
            // The flag starts false and is only ever set to true, so a single reassignment
            // anywhere in the switch makes the result true.
            bool isColorChange = false;
            switch (objType)
            {
                // These three types share one path. The single background object of the given type
                // must be an IColorProperty, which supplies the target brushes, and an
                // ObjectTextBase, which has Stroke and DefaultStrok. If either cast fails, the
                // method returns false without touching anything.
                case OBJECT_TYPE.OBJ_NETWORK_BREAKPOINT:
                case OBJECT_TYPE.OBJ_LD_CONTACT_SYMBOL:
                case OBJECT_TYPE.OBJ_LD_SHOW_NOTE:
                    IColorProperty networkBreakPoint = FindBackgroundObject(objType) as IColorProperty;
                    if (networkBreakPoint == null)
                        return isColorChange;
                    ObjectTextBase ntBP = networkBreakPoint as ObjectTextBase;
                    if (ntBP == null)
                        return isColorChange;

                    // The enabled and disabled branches differ only in the target brush:
                    // EnableStrokeBrush when the network is enabled, DisableStrokeBrush otherwise.
                    if (this.Enabled == true)
                    {
                        // When ColorPattern.IsSameColor returns true for the current stroke and
                        // the target brush, the stroke is replaced with a fresh brush from the
                        // part and the change flag is set.
                        if (ColorPattern.IsSameColor(ntBP.Stroke as System.Windows.Media.SolidColorBrush, networkBreakPoint?.EnableStrokeBrush()))
                        {
                            ntBP.Stroke = networkBreakPoint?.EnableStrokeBrush();
                            isColorChange = true;
                        }
                        // Runs after the stroke step, so it compares DefaultStrok against the
                        // stroke that may have just been assigned. When IsSameColor returns true,
                        // DefaultStrok takes the same brush object as Stroke.
                        if (ColorPattern.IsSameColor(ntBP.DefaultStrok as System.Windows.Media.SolidColorBrush, ntBP.Stroke as System.Windows.Media.SolidColorBrush))
                        {
                            ntBP.DefaultStrok = ntBP.Stroke;
                            isColorChange = true;
                        }
                    }
                    else
                    {
                        if (ColorPattern.IsSameColor(ntBP.Stroke as System.Windows.Media.SolidColorBrush, networkBreakPoint?.DisableStrokeBrush()))
                        {
                            ntBP.Stroke = networkBreakPoint?.DisableStrokeBrush();
                            isColorChange = true;
                        }
                        if (ColorPattern.IsSameColor(ntBP.DefaultStrok as System.Windows.Media.SolidColorBrush, ntBP.Stroke as System.Windows.Media.SolidColorBrush))
                        {
                            ntBP.DefaultStrok = ntBP.Stroke;
                            isColorChange = true;
                        }
                    }

                    // The as-cast and the is-check test the same object, so InvalidateVisual is
                    // reached only when shapeBP is non-null and the part is a WPF Shape.
                    System.Windows.Shapes.Shape shapeBP = networkBreakPoint as System.Windows.Shapes.Shape;
                    if (networkBreakPoint is System.Windows.Shapes.Shape)
                        shapeBP.InvalidateVisual();
                    break;
                // The header case updates the header stroke, the header and body fills, and the
                // folding part's stroke. It then re-runs the block text and block symbol refreshes
                // so the blocks follow the same state.
                case OBJECT_TYPE.OBJ_NETWORK_HEADER:
                    ObjNetworkHead objNtHead = this.Head;
                    ObjNetworkBody objNtBody = this.Body;
                    // The folding part is looked up here because the header case also sets its
                    // stroke, using the same rule as the OBJ_NETWORK_BODY_FOLDING case below.
                    IColorProperty networkBodyBP = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_BODY_FOLDING) as IColorProperty;
                    // Two flags give four fills. Enabled and selected uses ActiveFillBrush;
                    // enabled and unselected uses InactiveFillBrush; disabled and selected uses
                    // DisableActiveFillBrush; disabled and unselected uses
                    // DisableInactiveFillBrush. Head and body each take that kind of brush from
                    // their own object.
                    if (this.Enabled == true)
                    {
                        if (ColorPattern.IsSameColor(objNtHead.Stroke as System.Windows.Media.SolidColorBrush, objNtHead?.EnableStrokeBrush()))
                        {
                            objNtHead.Stroke = objNtHead?.EnableStrokeBrush();
                            isColorChange = true;
                        }
                        if (this.IsSelected == true)
                        {
                            if (ColorPattern.IsSameColor(objNtHead.Fill as System.Windows.Media.SolidColorBrush, objNtHead?.ActiveFillBrush()))
                            {
                                objNtHead.Fill = objNtHead?.ActiveFillBrush();
                                isColorChange = true;
                            }
                            if (ColorPattern.IsSameColor(objNtBody.Fill as System.Windows.Media.SolidColorBrush, objNtBody?.ActiveFillBrush()))
                            {
                                objNtBody.Fill = objNtBody?.ActiveFillBrush();
                                isColorChange = true;
                            }
                        }
                        else
                        {
                            if (ColorPattern.IsSameColor(objNtHead.Fill as System.Windows.Media.SolidColorBrush, objNtHead?.InactiveFillBrush()))
                            {
                                objNtHead.Fill = objNtHead?.InactiveFillBrush();
                                isColorChange = true;
                            }
                            if (ColorPattern.IsSameColor(objNtBody.Fill as System.Windows.Media.SolidColorBrush, objNtBody?.InactiveFillBrush()))
                            {
                                objNtBody.Fill = objNtBody?.InactiveFillBrush();
                                isColorChange = true;
                            }
                        }
                        // The folding part is cast to ObjNetworkBodyFolding to reach its Stroke,
                        // while the target brush comes through its IColorProperty view.
                        if (ColorPattern.IsSameColor((networkBodyBP as ObjNetworkBodyFolding).Stroke as System.Windows.Media.SolidColorBrush, networkBodyBP?.EnableStrokeBrush()))
                        {
                            (networkBodyBP as ObjNetworkBodyFolding).Stroke = networkBodyBP?.EnableStrokeBrush();
                            isColorChange = true;
                        }
                    }
                    else
                    {
                        if (ColorPattern.IsSameColor(objNtHead.Stroke as System.Windows.Media.SolidColorBrush, objNtHead?.DisableStrokeBrush()))
                        {
                            objNtHead.Stroke = objNtHead?.DisableStrokeBrush();
                            isColorChange = true;
                        }
                        if (this.IsSelected == true)
                        {
                            if (ColorPattern.IsSameColor(objNtHead.Fill as System.Windows.Media.SolidColorBrush, objNtHead?.DisableActiveFillBrush()))
                            {
                                objNtHead.Fill = objNtHead?.DisableActiveFillBrush();
                                isColorChange = true;
                            }
                            if (ColorPattern.IsSameColor(objNtBody.Fill as System.Windows.Media.SolidColorBrush, objNtBody?.DisableActiveFillBrush()))
                            {
                                objNtBody.Fill = objNtBody?.DisableActiveFillBrush();
                                isColorChange = true;
                            }
                        }
                        else
                        {
                            if (ColorPattern.IsSameColor(objNtHead.Fill as System.Windows.Media.SolidColorBrush, objNtHead?.DisableInactiveFillBrush()))
                            {
                                objNtHead.Fill = objNtHead?.DisableInactiveFillBrush();
                                isColorChange = true;
                            }
                            if (ColorPattern.IsSameColor(objNtBody.Fill as System.Windows.Media.SolidColorBrush, objNtBody?.DisableInactiveFillBrush()))
                            {
                                objNtBody.Fill = objNtBody?.DisableInactiveFillBrush();
                                isColorChange = true;
                            }
                        }
                        if (ColorPattern.IsSameColor((networkBodyBP as ObjNetworkBodyFolding).Stroke as System.Windows.Media.SolidColorBrush, networkBodyBP?.DisableStrokeBrush()))
                        {
                            (networkBodyBP as ObjNetworkBodyFolding).Stroke = networkBodyBP?.DisableStrokeBrush();
                            isColorChange = true;
                        }
                    }
                    // These recursive calls push the new state to the text and symbol parts of
                    // every block. Their return values are discarded, so changes made there do not
                    // affect the value this call returns.
                    RefreshNetworkColor(OBJECT_TYPE.OBJ_BLOCK_TEXT);
                    RefreshNetworkColor(OBJECT_TYPE.OBJ_LD_SYMBOL);
                    break;
                // Syncs only the folding part's stroke, with the same enable and disable rule that
                // the header case applies to it.
                case OBJECT_TYPE.OBJ_NETWORK_BODY_FOLDING:
                    IColorProperty networkBodyFoldingBP = FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_BODY_FOLDING) as IColorProperty;
                    if (this.Enabled == true)
                    {
                        if (ColorPattern.IsSameColor((networkBodyFoldingBP as ObjNetworkBodyFolding).Stroke as System.Windows.Media.SolidColorBrush, networkBodyFoldingBP?.EnableStrokeBrush()))
                        {
                            (networkBodyFoldingBP as ObjNetworkBodyFolding).Stroke = networkBodyFoldingBP?.EnableStrokeBrush();
                            isColorChange = true;
                        }
                    }
                    else
                    {
                        if (ColorPattern.IsSameColor((networkBodyFoldingBP as ObjNetworkBodyFolding).Stroke as System.Windows.Media.SolidColorBrush, networkBodyFoldingBP?.DisableStrokeBrush()))
                        {
                            (networkBodyFoldingBP as ObjNetworkBodyFolding).Stroke = networkBodyFoldingBP?.DisableStrokeBrush();
                            isColorChange = true;
                        }
                    }
                    break;
                // Symbol and text refreshes both walk the top-level Blocks and dispatch by
                // BlockType to the matching RefreshColor overload. objType is passed through so
                // each overload decides which part types to touch. Blocks of any other BlockType
                // are skipped.
                case OBJECT_TYPE.OBJ_LD_SYMBOL:
                case OBJECT_TYPE.OBJ_BLOCK_TEXT:
                    foreach (BlockBase block in Blocks)
                    {
                        if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                        {
                            // this.Enabled is passed as isEnable, so the state always comes from
                            // this network.
                            if (RefreshColor(block as BlockCanvasData, objType, this.Enabled))
                                isColorChange = true;
                        }
                        else if (block.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            if (RefreshColor(block as BlockBranchData, objType, this.Enabled))
                                isColorChange = true;
                        }
                        else if (block.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                        {
                            if (RefreshColor(block as BlockContinuousData, objType, this.Enabled))
                                isColorChange = true;
                        }
                    }
                    break;

            }
            // True if any case above reassigned a brush directly in this call.
            return isColorChange;
        }

        /// <summary>
        /// Recolors the parts of one normal block, with objType acting as a filter. OBJ_BLOCK_TEXT
        /// touches only block text parts. OBJ_LD_SYMBOL touches only the connect-line, address and
        /// symbol parts listed below. Any other value changes nothing and returns false.
        /// </summary>
        public bool RefreshColor(BlockCanvasData block, OBJECT_TYPE objType, bool isEnable)
        {
            bool isColorChange = false;
            foreach (IObject partObject in block.BlockParts)
            {
                switch (partObject.ObjectType)
                {
                    // Text parts get stroke, DefaultStrok and Fill synced. They are redrawn
                    // whenever the ObjectTextBase cast succeeds, even if no brush changed.
                    case OBJECT_TYPE.OBJ_BLOCK_TEXT:
                        if (objType == OBJECT_TYPE.OBJ_BLOCK_TEXT)
                        {
                            IColorProperty bNotation = partObject as IColorProperty;
                            ObjectTextBase textObject = partObject as ObjectTextBase;
                            if (textObject != null)
                            {
                                if (isEnable == true)
                                {
                                    if (ColorPattern.IsSameColor(textObject.Stroke as System.Windows.Media.SolidColorBrush, bNotation?.EnableStrokeBrush()))
                                    {
                                        textObject.Stroke = bNotation?.EnableStrokeBrush();
                                        isColorChange = true;
                                    }
                                    // Compared after the stroke step, so DefaultStrok is matched
                                    // against the stroke as it now stands.
                                    if (ColorPattern.IsSameColor(textObject.DefaultStrok as System.Windows.Media.SolidColorBrush, textObject.Stroke as System.Windows.Media.SolidColorBrush))
                                    {
                                        textObject.DefaultStrok = textObject.Stroke;
                                        isColorChange = true;
                                    }
                                }
                                else
                                {
                                    if (ColorPattern.IsSameColor(textObject.Stroke as System.Windows.Media.SolidColorBrush, bNotation?.DisableStrokeBrush()))
                                    {
                                        textObject.Stroke = bNotation?.DisableStrokeBrush();
                                        isColorChange = true;
                                    }
                                    if (ColorPattern.IsSameColor(textObject.DefaultStrok as System.Windows.Media.SolidColorBrush, textObject.Stroke as System.Windows.Media.SolidColorBrush))
                                    {
                                        textObject.DefaultStrok = textObject.Stroke;
                                        isColorChange = true;
                                    }
                                }
                                // The fill rule does not depend on isEnable: FillBrush is the
                                // single target in both states.
                                if (ColorPattern.IsSameColor(textObject.Fill as System.Windows.Media.SolidColorBrush, bNotation?.FillBrush()))
                                {
                                    textObject.Fill = bNotation?.FillBrush();
                                    isColorChange = true;
                                }
                                textObject.InvalidateVisual();
                            }
                        }
                        break;
                    // These parts are cast to ObjectBase and supply their own enable and disable
                    // brushes. Only Stroke is synced; DefaultStrok and Fill are left as they are.
                    case OBJECT_TYPE.OBJ_BLOCK_LD_CONNECT_LINE_IN:
                    case OBJECT_TYPE.OBJ_BLOCK_LD_CONNECT_LINE_B_VT_IN:
                    case OBJECT_TYPE.OBJ_BLOCK_LD_CONNECT_LINE_OUT:
                    case OBJECT_TYPE.OBJ_BLOCK_LD_CONNECT_LINE_OUT_S:
                    case OBJECT_TYPE.OBJ_BLOCK_LD_CONNECT_LINE_T_HZ_OUT:
                    case OBJECT_TYPE.OBJ_BLOCK_LD_CONNECT_LINE_T_VT_IN:
                    case OBJECT_TYPE.OBJ_BLOCK_LD_CONNECT_LINE_T_VT_IN_S:
                    case OBJECT_TYPE.OBJ_LD_ADDRESS_BIT:
                    case OBJECT_TYPE.OBJ_LD_ADDRESS_SMALL_BIT:
                    case OBJECT_TYPE.OBJ_LD_ADDRESS_WORD:
                        if (objType == OBJECT_TYPE.OBJ_LD_SYMBOL)
                        {
                            ObjectBase objB = partObject as ObjectBase;
                            if (objB != null)
                            {
                                if (isEnable == true)
                                {
                                    if (ColorPattern.IsSameColor(objB.Stroke as System.Windows.Media.SolidColorBrush, objB?.EnableStrokeBrush()))
                                    {
                                        objB.Stroke = objB?.EnableStrokeBrush();
                                        isColorChange = true;
                                    }
                                }
                                else
                                {
                                    if (ColorPattern.IsSameColor(objB.Stroke as System.Windows.Media.SolidColorBrush, objB?.DisableStrokeBrush()))
                                    {
                                        objB.Stroke = objB?.DisableStrokeBrush();
                                        isColorChange = true;
                                    }
                                }
                                // Redrawn whenever the cast succeeds, whether or not the stroke
                                // changed.
                                objB.InvalidateVisual();
                            }
                        }
                        break;
                    // These parts follow the same stroke and DefaultStrok rule as text parts but
                    // get no Fill update. Parts that are not ObjectTextBase instances are skipped.
                    case OBJECT_TYPE.OBJ_BLOCK_LD_S_T:
                    case OBJECT_TYPE.OBJ_LD_ADDRESS_BACKGROUND:
                    case OBJECT_TYPE.OBJ_SYMBOLINSERT_LINE:
                    case OBJECT_TYPE.OBJ_LD_COILS_NEGATED_SYMBOL:
                    case OBJECT_TYPE.OBJ_LD_COILS_REVERSED_SYMBOL:
                    case OBJECT_TYPE.OBJ_LD_FB_SYMBOL:
                    case OBJECT_TYPE.OBJ_LD_SYMBOL_SET_RESET:
                    case OBJECT_TYPE.OBJ_LD_BIT_SAVE:
                        if (objType == OBJECT_TYPE.OBJ_LD_SYMBOL)
                        {
                            IColorProperty objBox = partObject as IColorProperty;
                            ObjectTextBase objTextBox = partObject as ObjectTextBase;
                            if (objTextBox != null)
                            {
                                if (isEnable == true)
                                {
                                    if (ColorPattern.IsSameColor(objTextBox.Stroke as System.Windows.Media.SolidColorBrush, objBox?.EnableStrokeBrush()))
                                    {
                                        objTextBox.Stroke = objBox?.EnableStrokeBrush();
                                        isColorChange = true;
                                    }
                                    if (ColorPattern.IsSameColor(objTextBox.DefaultStrok as System.Windows.Media.SolidColorBrush, objTextBox.Stroke as System.Windows.Media.SolidColorBrush))
                                    {
                                        objTextBox.DefaultStrok = objTextBox.Stroke;
                                        isColorChange = true;
                                    }
                                }
                                else
                                {
                                    if (ColorPattern.IsSameColor(objTextBox.Stroke as System.Windows.Media.SolidColorBrush, objBox?.DisableStrokeBrush()))
                                    {
                                        objTextBox.Stroke = objBox?.DisableStrokeBrush();
                                        isColorChange = true;
                                    }
                                    if (ColorPattern.IsSameColor(objTextBox.DefaultStrok as System.Windows.Media.SolidColorBrush, objTextBox.Stroke as System.Windows.Media.SolidColorBrush))
                                    {
                                        objTextBox.DefaultStrok = objTextBox.Stroke;
                                        isColorChange = true;
                                    }
                                }
                                objTextBox.InvalidateVisual();
                            }
                        }
                        break;
                }
            }
            return isColorChange;
        }

        /// <summary>
        /// Visits the sub-blocks of a branch block. Normal ones go to the block overload and
        /// continuous ones to the continuous overload, so recursion covers any nesting of these
        /// kinds. Sub-blocks of other types are not visited, and the children are called with
        /// this.Enabled rather than the isEnable parameter.
        /// </summary>
        public bool RefreshColor(BlockBranchData block, OBJECT_TYPE objType, bool isEnable)
        {
            bool isColorChange = false;
            foreach (BlockBase blockPart in block.BlockParts)
            {
                if (blockPart.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    if (RefreshColor(blockPart as BlockCanvasData, objType, this.Enabled))
                        isColorChange = true;
                }
                else if (blockPart.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    if (RefreshColor(blockPart as BlockContinuousData, objType, this.Enabled))
                        isColorChange = true;
                }
            }
            return isColorChange;
        }

        /// <summary>
        /// Visits the sub-blocks of a continuous block. Normal ones are recolored directly. Branch
        /// ones are recolored through the branch overload, and then their OBJ_BLOCK_BR_LINE parts
        /// get a stroke chosen by isEnable.
        /// </summary>
        public bool RefreshColor(BlockContinuousData block, OBJECT_TYPE objType, bool isEnable)
        {
            bool isColorChange = false;
            foreach (BlockBase blockPart in block.BlockParts)
            {
                if (blockPart.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    if (RefreshColor(blockPart as BlockCanvasData, objType, this.Enabled))
                        isColorChange = true;
                }
                else if (blockPart.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    BlockBranchData branchBlock = blockPart as BlockBranchData;
                    if (RefreshColor(branchBlock, objType, this.Enabled))
                        isColorChange = true;
                    // Branch lines come from the branch block's BranchParts collection, which the
                    // branch overload does not visit. Only their stroke is synced, and
                    // InvalidateVisual is not called for them.
                    foreach (IObject subBranchPart in branchBlock.BranchParts)
                    {
                        if (subBranchPart.ObjectType == OBJECT_TYPE.OBJ_BLOCK_BR_LINE)
                        {
                            ObjBranchLine objLine = subBranchPart as ObjBranchLine;
                            if (isEnable == true)
                            {
                                if (ColorPattern.IsSameColor(objLine.Stroke as System.Windows.Media.SolidColorBrush, objLine?.EnableStrokeBrush()))
                                {
                                    objLine.Stroke = objLine?.EnableStrokeBrush();
                                    isColorChange = true;
                                }
                            }
                            else
                            {
                                if (ColorPattern.IsSameColor(objLine.Stroke as System.Windows.Media.SolidColorBrush, objLine?.DisableStrokeBrush()))
                                {
                                    objLine.Stroke = objLine?.DisableStrokeBrush();
                                    isColorChange = true;
                                }
                            }
                        }
                    }
                }
            }
            return isColorChange;
        }

        /// <summary>
        /// Passes the visible area to every normal block at any nesting depth. Normal blocks
        /// refresh themselves, while branch and continuous blocks are descended through the private
        /// overload with the same dispatch.
        /// </summary>
        public void RefreshVisibleObjects(Rect displayArea)
        {
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (block as BlockCanvasData).RefreshVisibleObjects(displayArea);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RefreshVisibleObjects(block, displayArea);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills focusArea with the rectangle to highlight for the element hit in block blockID.
        /// Branch hit types read the branch object's HighlightArea. Other hit types need a normal
        /// block, and insert-line hits may widen the line to join a neighboring block. When no
        /// matching object is found, focusArea keeps the value passed in.
        /// </summary>
        public bool GetFocusElementArea(long blockID, OBJECT_TYPE objType, HIT_TYPE hitType, ref Rect focusArea, bool isDefaultLine = false)
        {
            bool isSuccess = false;
            // The four branch hit types skip the normal-block lookup and instead search for the
            // outline part of a branch block with this ID.
            if (hitType == HIT_TYPE.HIT_BRANCH_VERTICAL_LINE || hitType == HIT_TYPE.HIT_BRANCH_HORIZONTAL_UP || hitType == HIT_TYPE.HIT_BRANCH_HORIZONTAL_DOWN
                || hitType == HIT_TYPE.HIT_BRANCH_HORIZONTAL_ANOTH_UP)
            {
                ObjHitRect branchObject = FindBranchBlockObject(blockID, OBJECT_TYPE.OBJ_BLOCK_BR_OUTLINE, hitType) as ObjHitRect;
                // Only hit types whose enum value lies from HIT_BRANCH_HORIZONTAL_DOWN to
                // HIT_BRANCH_HORIZONTAL_UP inclusive, plus HIT_BRANCH_HORIZONTAL_ANOTH_UP, copy
                // the area. This check therefore depends on the declared order of HIT_TYPE.
                if (branchObject != null && ((hitType >= HIT_TYPE.HIT_BRANCH_HORIZONTAL_DOWN && hitType <= HIT_TYPE.HIT_BRANCH_HORIZONTAL_UP) || hitType == HIT_TYPE.HIT_BRANCH_HORIZONTAL_ANOTH_UP))
                {
                    focusArea.X = branchObject.HighlightArea.X;
                    focusArea.Y = branchObject.HighlightArea.Y;
                    focusArea.Width = branchObject.HighlightArea.Width;
                    focusArea.Height = branchObject.HighlightArea.Height;
                }
            }
            else
            {
                BlockBase block = FindBlockByUUID(blockID) as BlockBase;
                if (block != null && block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    // The block receives focusArea by ref. The switch below then overwrites it for
                    // every hit type it lists.
                    ObjHitRect objLine = (block as BlockCanvasData).GetFocusElementArea(objType, hitType, ref focusArea) as ObjHitRect;
                    if (objLine != null)
                    {
                        // The switch uses the HitType of the object found, not the requested
                        // hitType.
                        switch (objLine.HitType)
                        {
                            // For these insert-line hits the line is joined to the right-hand line
                            // of the previous block. If the owning block is first in its group,
                            // the line's own HighlightArea is used instead.
                            case HIT_TYPE.HIT_LD_LINE:
                            case HIT_TYPE.HIT_SHOW_NOTE_LINE:
                            case HIT_TYPE.HIT_VERTICAL_LINE_IN:
                            case HIT_TYPE.HIT_COMMENT_INSERTLINE:
                            case HIT_TYPE.HIT_SYMBOLINSERT_TOP_VERTICAL_LINE:
                            case HIT_TYPE.HIT_LD_FUNCTION_TOP_LINE:
                            case HIT_TYPE.HIT_LD_FUNCTION_BLOCK_INSERT_LINE:
                            case HIT_TYPE.HIT_LD_BARE_BLOCK_INSERT_LINE:
                            case HIT_TYPE.HIT_JUMP_INSERT_LINE:
                                // The block that owns the line is found again by the line's ID.
                                BlockBase currentBlockForDirection = FindBlockByUUID(objLine.ID) as BlockBase;
                                if(IsFirstBlcokInGroup(currentBlockForDirection) == false)
                                {
                                    objLine.highlightArea = GetPreviousBlockUnionLine(objLine);
                                }
                                else
                                {
                                    objLine.highlightArea = objLine.HighlightArea;
                                }
                                focusArea.X = objLine.highlightArea.X;
                                focusArea.Y = objLine.highlightArea.Y;
                                focusArea.Width = objLine.highlightArea.Width;
                                focusArea.Height = objLine.highlightArea.Height;
                                break;
                            // For these bottom and upward insert lines the join goes to the right.
                            // It reaches the next normal block's left line, or, when the next
                            // block is a branch block, the horizontal branch line of the next
                            // block inside the continuous block.
                            case HIT_TYPE.HIT_LD_LINE_T:
                            case HIT_TYPE.HIT_SHOW_NOTE_LINE_T:
                            case HIT_TYPE.HIT_VERTICAL_LINE_T_IN:
                            case HIT_TYPE.HIT_COMMENT_BOTTOM2_LINE:
                            case HIT_TYPE.HIT_SYMBOLINSERT_BOTTOM_VERTICAL_LINE:
                            case HIT_TYPE.HIT_LD_FUNCTION_BOTTOM_LINE:
                            case HIT_TYPE.HIT_LD_FUNCTION_BLOCK_BOTTOM_INSERT_LINE:
                            case HIT_TYPE.HIT_LD_BARE_BLOCK_BOTTOM_INSERT_LINE:
                            case HIT_TYPE.HIT_JUMP_INSERT_LINE_UP:
                                BlockBase currentBlock = FindBlockByUUID(objLine.ID) as BlockBase;
                                if (IsNextBlcokIsBranchBlock(currentBlock) == false)
                                {
                                    IBoundary rectObject = (currentBlock as BlockCanvasData).FindBlockShapePart() as IBoundary;
                                    // Widening toward the next block is requested only when the
                                    // block's shape part reports a non-zero XExtendEnd. If the
                                    // shape part is null, the lifted comparison null != 0 is true,
                                    // so widening is still requested.
                                    objLine.highlightArea = GetNextBlockUnionLine(objLine, rectObject?.XExtendEnd != 0 ? true : false);
                                    focusArea.X = objLine.highlightArea.X;
                                    focusArea.Y = objLine.highlightArea.Y;
                                    focusArea.Width = objLine.highlightArea.Width;
                                    focusArea.Height = objLine.highlightArea.Height;
                                }
                                else
                                {
                                    // Starts as a zero rectangle; the helper always overwrites it
                                    // through the ref parameter.
                                    Rect newRect = new Rect();
                                    GetNextContinuousBlockUnionLine(objLine, ref newRect);
                                    focusArea.X = newRect.X;
                                    focusArea.Y = newRect.Y;
                                    focusArea.Width = newRect.Width;
                                    focusArea.Height = newRect.Height;
                                }
                                break;
                            // Branch hits found inside a normal block use their HighlightArea
                            // unchanged.
                            case HIT_TYPE.HIT_BRANCH_HORIZONTAL_DOWN:
                            case HIT_TYPE.HIT_BRANCH_VERTICAL_LINE:
                            case HIT_TYPE.HIT_BRANCH_HORIZONTAL_UP:
                            case HIT_TYPE.HIT_BRANCH_HORIZONTAL_ANOTH_UP:
                                focusArea.X = objLine.HighlightArea.X;
                                focusArea.Y = objLine.HighlightArea.Y;
                                focusArea.Width = objLine.HighlightArea.Width;
                                focusArea.Height = objLine.HighlightArea.Height;
                                break;
                        }
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Stretches the line's highlight leftward so it starts at the previous block's right-side
        /// line, provided both lines share the same Y. Example: a current area with X=100, Width=40
        /// and a previous line at X=60 give fixWidth = 100+40-60 = 80, so the area becomes X=60,
        /// Width=80. The result is written into objLine.highlightArea and also returned.
        /// </summary>
        private Rect GetPreviousBlockUnionLine(ObjHitRect objLine)
        {
            {
                BlockCanvasData previousBlock = FindPreviousBlockByUUID(objLine.ID) as BlockCanvasData;
                // If a previous block exists but has no right-side line or sits on another Y, the
                // field keeps whatever value it already held.
                if (previousBlock != null)
                {
                    ObjHitRect objLinePrevious = previousBlock.FindBlockLinePart(INSERT_DIRECTION.IDIR_RIGHT) as ObjHitRect;
                    if (objLinePrevious != null)
                    {
                        Rect currentObjLineRect = objLine.HighlightArea;
                        // Y is compared with exact double equality, so lines that differ by any
                        // rounding amount are not joined.
                        if (currentObjLineRect.Y.Equals(objLinePrevious.HighlightArea.Y))
                        {
                            Rect previousObjLineRect = objLinePrevious.HighlightArea;
                            // The width is taken from the HighlightArea property before the
                            // highlightArea field is changed.
                            double fixWidth = (objLine.HighlightArea.X + objLine.HighlightArea.Width) - previousObjLineRect.X;
                            objLine.highlightArea.X = previousObjLineRect.X;
                            objLine.highlightArea.Width = fixWidth;
                        }
                    }
                }
                else if (objLine.highlightArea == Rect.Empty)
                {
                    objLine.highlightArea = objLine.HighlightArea;
                }
                else
                {
                    objLine.highlightArea = objLine.HighlightArea;
                }
            }
            return objLine.highlightArea;
        }

        /// <summary>
        /// Stretches the line's highlight rightward to the end of the next block's left-side line
        /// when isExtendXLine is true and both lines share the same Y; X stays unchanged. Example:
        /// a current line at X=100 and a next line at X=150, Width=30 give fixWidth = 150+30-100 =
        /// 80.
        /// </summary>
        private Rect GetNextBlockUnionLine(ObjHitRect objLine, bool isExtendXLine = true)
        {
            BlockCanvasData nextBlock = FindNextBlockByUUID(objLine.ID) as BlockCanvasData;
            if (nextBlock != null && isExtendXLine == true)
            {
                ObjHitRect objLineNext = nextBlock.FindBlockLinePart(INSERT_DIRECTION.IDIR_LEFT) as ObjHitRect;
                if (objLineNext != null)
                {
                    Rect currentObjLineRect = objLine.HighlightArea;
                    if (currentObjLineRect.Y.Equals(objLineNext.HighlightArea.Y))
                    {
                        Rect nextObjLineRect = objLineNext.HighlightArea;
                        double fixWidth = (nextObjLineRect.X + nextObjLineRect.Width) - objLine.HighlightArea.X;
                        objLine.highlightArea.Width = fixWidth;
                    }
                }
            }
            else if (objLine.highlightArea == Rect.Empty)
            {
                objLine.highlightArea = objLine.HighlightArea;
            }
            else
            {
                objLine.highlightArea = objLine.HighlightArea;
            }
            return objLine.highlightArea;
        }

        /// <summary>
        /// Used when the next block is a branch. It finds the next block inside the surrounding
        /// continuous block and takes its horizontal-down branch line. It unions that line with the
        /// current one only if the branch line has positive width and starts right of the current
        /// line's X. Otherwise the current HighlightArea is returned through the ref parameter.
        /// Unlike the other helpers, it leaves objLine.highlightArea untouched and returns true
        /// only when the union was taken.
        /// </summary>
        private bool GetNextContinuousBlockUnionLine(ObjHitRect objLine, ref Rect highlightArea)
        {
            bool isSuccess = false;
            BlockBase currentBlock = FindBlockByUUID(objLine.ID) as BlockBase;
            BlockBranchData nextBlock = FindNextBlockInContinuousBlock(currentBlock) as BlockBranchData;
            ObjBranchLine objLineNext = nextBlock.FindBranchObject(OBJECT_TYPE.OBJ_BLOCK_BR_LINE, HIT_TYPE.HIT_BRANCH_HORIZONTAL_DOWN) as ObjBranchLine;
            Rect unionLine = new Rect(objLine.HighlightArea.X, objLine.HighlightArea.Y, objLine.HighlightArea.Width, objLine.HighlightArea.Height);
            if (objLineNext.Width > 0)
            {
                if (objLineNext.X > objLine.HighlightArea.X)
                {
                    // Rect.Union gives the smallest rectangle covering both inputs, so a branch
                    // line lower than the current one also grows the height. Example:
                    // (100,20,40,2) and (150,20,30,2) give (100,20,80,2).
                    unionLine = Rect.Union(objLine.HighlightArea, objLineNext.HighlightArea);
                    isSuccess = true;
                }
            }
            highlightArea.X = unionLine.X;
            highlightArea.Y = unionLine.Y;
            highlightArea.Width = unionLine.Width;
            highlightArea.Height = unionLine.Height;
            return isSuccess;
        }

        /// <summary>
        /// Recursive walk over the BlockParts of a branch or continuous block, using the same
        /// dispatch as the public overload. Recursion ends at normal blocks, and sub-blocks of
        /// other types are skipped.
        /// </summary>
        private void RefreshVisibleObjects(BlockBase block, Rect displayArea)
        {
            foreach (BlockBase blockPart in block.BlockParts)
            {
                switch (blockPart.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        (blockPart as BlockCanvasData).RefreshVisibleObjects(displayArea);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RefreshVisibleObjects(blockPart, displayArea);
                        break;
                }
            }
        }

        /// <summary>
        /// This method use for get an object with ObjecType and Hit type which is a part in branch.
        /// </summary>
        private IObject FindBranchBlockObject(long objID, OBJECT_TYPE objType, HIT_TYPE hitType)
        {
            IObject returnObj = null;
            // The branch block is found by the same ID that the returned part must carry.
            IObject branchBlock = FindBranchBlockByUUID(objID);
            if (branchBlock != null)
            {
                IObject branchObj = (branchBlock as BlockBranchData).FindBranchObject(objType, hitType);
                // A part of the requested object and hit type that carries a different ID is not
                // returned; the method yields null instead.
                if (branchObj != null && branchObj.ID == objID)
                {
                    returnObj = branchObj;

                }
            }
            return returnObj;
        }
        #endregion
    }
}
