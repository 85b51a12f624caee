/*
 * Turns mouse hits and focus requests on a network canvas into selection and highlight events sent
 * through eventObject. The right-click and description handlers first map the clicked text back to
 * the block that owns it. They then pass the hit on to the block's shape part, report the hit
 * value, and select the network and the object. The focus methods pick a block or a rail line,
 * mark it with ObjHitSelect, and push its highlight rectangle to the active-shape or active-line
 * handlers, choosing between default-line and ordinary-line events. FindAreaBlocks works out the
 * inclusive run of blocks between two blocks, either at top level or inside their shared branch.
 */
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Address.Usage;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;

using PelreLin.DranoVel.Tag;

using PelreLin.DranoVel.Programming.Utility;

using DeltaUtility = PelreLin.DranoVel.Programming.Utility;
using GraphicLangAddress = PelreLin.DranoVel.Programming.Address;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        #region Object Select & Events
        /// <summary>
        /// Handles a right click on a block's text. The sender may be a shape wrapper or the text
        /// object itself, and the object's ID is used to find the owning BlockCanvasData.
        /// </summary>
        public void OnHitEditorRightButtonActionHandler(object sender, MouseButtonEventArgs e)
        {
            ClearContextMenu();

            IObject o = sender as IObject;

            // In address-with-space symbol mode, an X_ADD hit that is not a block type is ignored
            // before any hit or selection event is raised.
            if (o.ObjectType == OBJECT_TYPE.X_ADD && OnGetSymbolModeHandler() == SYMBOL_MODE.ADDRESS_WITH_SPACE && !IsBlockType(o))
                return;

            BlockCanvasData block = FindBlockByUUID(o.ID) as BlockCanvasData;

            IObject shape = block.FindBlockShapePart();
            // The hit is passed on to the block's shape part with false as the last argument, so
            // the shape handles its part before the text-specific hit value is reported below.
            OnHitObjectRightButtonActionHandler(shape, e, false);

            ObjectTextBase objText = null;
            ShapeTextBase shapeText = sender as ShapeTextBase;
            // A ShapeTextBase sender is unwrapped through RenderingObj; any other sender is cast
            // directly, so objText is null when the sender is neither kind.
            objText = shapeText == null ? sender as ObjectTextBase : shapeText.RenderingObj as ObjectTextBase;

            // For an X_ADD whose shown text is empty, the symbol name is reported instead; an
            // empty address field with symbol name Start reports Start.
            string text = o.ObjectType == OBJECT_TYPE.X_ADD && objText?.Text == string.Empty
                ? (objText as ObjAddressInfo).SymbolName
                : objText?.Text;

            // When a function block still shows the default FB string and the text has a reference
            // name, the reported text is the instance name and the reference joined by a dot, so
            // instance Timer1 with reference Q gives Timer1.Q.
            if (block.ObjectType == OBJECT_TYPE.DIA_FB && text == GraphicProgCommon.FB_DEFAULT_STR)
            {
                ObjBlockInstEditor instanceName = block.FindBlockPart(OBJECT_TYPE.DIA_FB_INSTANCE_NAME_EDITOR) as ObjBlockInstEditor;
                if (instanceName != null && !string.IsNullOrWhiteSpace(objText.ReferenceName))
                {
                    text = instanceName.FullText + "." + objText.ReferenceName;
                }
            }

            // The hit value type is worked out from both the owning block's type and the hit
            // object's type, and the network ID and object ID are sent with it.
            eventObject.OnHitObjectActionHandler(ID, o.ID, Utilities.GetHitValueType(block.ObjectType, o.ObjectType), o.ObjectType, 0, text);

            // The network is selected through its first background item only when it is not
            // already selected, so a right click inside the active network keeps the current
            // network selection.
            if (!IsSelected)
                eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, false);

            // The object selected is the text object's ID, not the ID of the shape part that
            // received the hit above.
            eventObject.OnSelectNetworkObject(objText.ID);
        }

        /// <summary>
        /// Handles a click on a symbol/address comment. Nothing further happens unless the comment
        /// object reports IsCanEdit.
        /// </summary>
        public void OnObjHitDescriptionHandler(object sender, MouseButtonEventArgs e)
        {
            ClearContextMenu();
            eventObject.OnGetSymbolModeHandler();

            ShapeSymbolAddressComment shape = sender as ShapeSymbolAddressComment;
            // Like the right-click path, a shape sender is unwrapped through RenderingObj before
            // the cast to ObjSymbolAddressComment.
            ObjSymbolAddressComment obj = shape == null ? sender as ObjSymbolAddressComment : shape.RenderingObj as ObjSymbolAddressComment;
            if (!obj.IsCanEdit)
                return;

            // The active editor's value is written back to text before the hit moves selection to
            // this comment's block.
            eventObject.OnSyncActiveEditorValueToTextHandler(this, EventArgs.Empty);

            BlockCanvasData block = FindBlockByUUID(obj.ID) as BlockCanvasData;

            IObject shapeBase = block.FindBlockShapePart();
            // Unlike the right-button path, this call leaves the handler's third argument at its
            // default.
            OnHitObjectRightButtonActionHandler(shapeBase, e);

            if (!IsSelected)
                eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, false);

            ObjectTextBase objAddressInfo = obj;
            eventObject.OnSelectNetworkObject(objAddressInfo.ID);
            // After selection, the comment's text is loaded into the active editor, the opposite
            // direction of the sync done above.
            SyncTextValueToActiveEditor(objAddressInfo);
        }

        /// <summary>
        /// Maps the hit object's type to the matching text hit type in HitObjType. Types not listed
        /// leave HitObjType unchanged, and the method returns false on every path.
        /// </summary>
        private bool UpdateHitObjType(IObject obj)
        {
            switch (obj.ObjectType)
            {
                case OBJECT_TYPE.S_ADD:
                    HitObjType = HIT_TYPE.S_TEXT;
                    break;
                case OBJECT_TYPE.O_ADD:
                    HitObjType = HIT_TYPE.O_TEXT;
                    break;
                case OBJECT_TYPE.IF_CONVERTOR_ADD:
                    HitObjType = HIT_TYPE.IF_CONVERTOR_ADD_TEXT;
                    break;
                case OBJECT_TYPE.D_IF_CONVERTOR_ADD:
                    HitObjType = HIT_TYPE.D_IF_CONVERTOR_ADD_TEXT;
                    break;
                case OBJECT_TYPE.T_ADD:
                    HitObjType = HIT_TYPE.T_TEXT;
                    break;
                case OBJECT_TYPE.DIA_FC:
                    HitObjType = HIT_TYPE.DIA_FC_TEXT;
                    break;
                case OBJECT_TYPE.DIA_FB:
                    HitObjType = HIT_TYPE.DIA_FB_TEXT;
                    break;
                case OBJECT_TYPE.DIA_ST:
                    HitObjType = HIT_TYPE.DIA_ST_TEXT;
                    break;
                case OBJECT_TYPE.DIA_SBR:
                    HitObjType = HIT_TYPE.DIA_SBR_TEXT;
                    break;
                case OBJECT_TYPE.DIA_MC:
                    HitObjType = HIT_TYPE.DIA_MC_TEXT;
                    break;
            }

            return false;
        }

        /// <summary>
        /// Sends a rail line's highlight rectangle to the active-line handlers. The hit type
        /// decides which rectangle is used and which handler gets it; hit types not listed raise no
        /// event.
        /// </summary>
        public void SyncObjectToActiveLine(IObject obj, bool isDefaultLine = false)
        {
            ShapeHitRect shape = obj as ShapeHitRect;
            // Accepts either a ShapeHitRect wrapper or the ObjHitRect itself.
            ObjHitRect objHit = shape == null ? obj as ObjHitRect : shape.RenderingObj as ObjHitRect;

            switch (objHit.HitType)
            {
                case HIT_TYPE.LEFT_LINE_RIGHT:
                case HIT_TYPE.LEFT_LINE_RIGHT_SUB1:
                case HIT_TYPE.LEFT_LINE_RIGHT_EXTEND:
                case HIT_TYPE.LEFT_LINE_RIGHT_SUB2:
                case HIT_TYPE.LEFT_LINE_RIGHT_SUB3:
                case HIT_TYPE.LEFT_LINE_RIGHT_SUB4:
                case HIT_TYPE.UP_LINE_RIGHT:
                case HIT_TYPE.UP_LINE_RIGHT_SUB1:
                case HIT_TYPE.IN_LINK_RIGHT:
                    // Block - Right Line
                    {
                        BlockBase blockBase = FindBlockByUUID(objHit.ID) as BlockBase;
                        // The right-side line of a block that is not first in its group becomes
                        // the union with the previous block's line; the first block uses its own
                        // HighlightArea.
                        if (!IsFirstBlcokInGroup(blockBase))
                        {
                            // The lowercase highlightArea field holds the rectangle that is
                            // reported, while HighlightArea is the line's own bounds.
                            objHit.highlightArea = GetPreviousBlockUnionLine(objHit);
                        }
                        else
                        {
                            objHit.highlightArea = objHit.HighlightArea;
                        }

                        // isDefaultLine only chooses which handler gets the event; the rectangle
                        // sent is the same either way.
                        if (isDefaultLine)
                            eventObject.OnUpdateActiveDefaultLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, objHit.highlightArea);
                        else
                            eventObject.OnUpdateActiveLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, objHit.highlightArea);

                        break;
                    }
                case HIT_TYPE.LEFT_LINE_LEFT:
                case HIT_TYPE.LEFT_LINE_LEFT_SUB1:
                case HIT_TYPE.LEFT_LINE_LEFT_EXTEND:
                case HIT_TYPE.LEFT_LINE_LEFT_SUB2:
                case HIT_TYPE.LEFT_LINE_LEFT_SUB3:
                case HIT_TYPE.LEFT_LINE_LEFT_SUB4:
                case HIT_TYPE.UP_LINE_LEFT:
                case HIT_TYPE.UP_LINE_LEFT_SUB1:
                case HIT_TYPE.IN_LINK_LEFT:
                    {
                        BlockBase blockBase = FindBlockByUUID(objHit.ID) as BlockBase;
                        // For left-side lines, the union reaches toward the next block when that
                        // block is not a branch; otherwise a continuous-block union is computed.
                        if (!IsNextBlcokIsBranchBlock(blockBase))
                        {
                            BlockCanvasData sBlockShape = FindBlockByUUID(objHit.ID) as BlockCanvasData;
                            IBoundary sShape = sBlockShape.FindBlockShapePart() as IBoundary;
                            // A zero XExtendEnd on the shape means there is no next block. When
                            // the shape is null, the lifted comparison is false, so isHasNextBlock
                            // becomes true.
                            bool isHasNextBlock = sShape?.XExtendEnd == 0 ? false : true;
                            objHit.highlightArea = GetNextBlockUnionLine(objHit, isHasNextBlock);
                            if (isDefaultLine)
                                eventObject.OnUpdateActiveDefaultLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, objHit.highlightArea);
                            else
                                eventObject.OnUpdateActiveLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, objHit.highlightArea);
                        }
                        else
                        {
                            Rect highlightArea = new Rect();
                            // GetNextContinuousBlockUnionLine fills highlightArea by ref and
                            // returns whether the blocks are continuous; a true result sends the
                            // event to the default-line handler even when isDefaultLine is false.
                            bool bContinuousBlock = GetNextContinuousBlockUnionLine(objHit, ref highlightArea);
                            if (isDefaultLine || bContinuousBlock)
                                eventObject.OnUpdateActiveDefaultLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, highlightArea);
                            else
                                eventObject.OnUpdateActiveLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, highlightArea);
                        }

                        break;
                    }
                // Branch top-edge lines always go to the default-line handler with the extra true
                // argument, whatever isDefaultLine is.
                case HIT_TYPE.TOP_LINE_I_EDGE_TL_OUT:
                case HIT_TYPE.TOP_LINE_O_EDGE_TR_OUT:
                    // Branch Def Line
                    eventObject.OnUpdateActiveDefaultLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, objHit.HighlightArea, true);
                    break;
                case HIT_TYPE.BRANCH_LINE:
                case HIT_TYPE.BRANCH_LINE_EXT:
                    // Branch lines pass the extra true argument only on the default-line path.
                    if (isDefaultLine)
                        eventObject.OnUpdateActiveDefaultLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, objHit.HighlightArea, true);
                    else
                        eventObject.OnUpdateActiveLineHandler(ID, objHit.ID, objHit.ObjectType, objHit.HitType, objHit.HighlightArea);
                    break;
            }
        }

        /// <summary>
        /// Sends the active shape's highlight rectangle with a text, a read flag and a
        /// type-specific integer for each supported object type; any other type raises no event.
        /// </summary>
        public void SyncObjectToActiveShape(IObject obj)
        {
            OBJECT_TYPE type = obj.ObjectType;
            switch (type)
            {
                case OBJECT_TYPE.O_ADD:
                    {
                        ShapeBase shape = obj as ShapeBase;
                        ObjCoil coil = shape == null ? obj as ObjCoil : shape.RenderingObj as ObjCoil;
                        // The coil's IsReadOnly value is passed as the flag, and the coil type is
                        // passed as the integer.
                        bool isReadWrite = coil.IsReadOnly;
                        Rect highlightArea = (obj as IBoundary).HighlightArea;
                        eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, highlightArea, string.Empty, isReadWrite, (int)coil.CoilType);
                    }
                    break;
                case OBJECT_TYPE.S_ADD:
                    {
                        ShapeBase shape = obj as ShapeBase;
                        ObjContact contact = shape == null ? obj as ObjContact : shape.RenderingObj as ObjContact;
                        Rect highlightArea = (obj as IBoundary).HighlightArea;
                        // A contact sends its trigger condition as the integer and false as the
                        // flag.
                        eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, highlightArea, string.Empty, false, contact.TriggerCondition);
                    }
                    break;
                case OBJECT_TYPE.T_ADD:
                    {
                        Rect highlightArea = (obj as IBoundary).HighlightArea;
                        eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, highlightArea, string.Empty, false, 0);
                    }
                    break;
                case OBJECT_TYPE.IF_CONVERTOR_ADD:
                    {
                        ShapeBase shape = obj as ShapeBase;
                        ObjTrigger contact = shape == null ? obj as ObjTrigger : shape.RenderingObj as ObjTrigger;
                        Rect highlightArea = (obj as IBoundary).HighlightArea;
                        // A trigger converter sends its trigger type cast to int.
                        eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, highlightArea, string.Empty, false, (int)contact.TriggerType);
                    }
                    break;
                case OBJECT_TYPE.D_IF_CONVERTOR_ADD:
                    {
                        ShapeBase shape = obj as ShapeBase;
                        ObjFbTrigger trigger = shape == null ? obj as ObjFbTrigger : shape.RenderingObj as ObjFbTrigger;
                        Rect highlightArea = (obj as IBoundary).HighlightArea;
                        // The D_IF converter uses ObjFbTrigger rather than ObjTrigger, but also
                        // sends its trigger type as the integer.
                        eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, highlightArea, string.Empty, false, (int)trigger.TriggerType);
                    }
                    break;
                // Function, step and SBR blocks pass the block name as the text; the other cases
                // send an empty string or the instance name.
                case OBJECT_TYPE.DIA_FC:        // Function
                case OBJECT_TYPE.DIA_ST:        // Step
                case OBJECT_TYPE.DIA_SBR:
                    {
                        ShapeBase shape = obj as ShapeBase;
                        ObjBlock block = shape == null ? obj as ObjBlock : shape.RenderingObj as ObjBlock;
                        Rect highlightArea = (obj as IBoundary).HighlightArea;
                        eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, highlightArea, block.BlockName, false, 0);
                    }
                    break;
                case OBJECT_TYPE.DIA_MC:
                    {
                        Rect front = (obj as IBoundary).HighlightArea;
                        eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, front, string.Empty, false, 0);
                    }
                    break;
                case OBJECT_TYPE.DIA_FB:
                    {
                        Rect highlightArea = (obj as IBoundary).HighlightArea;
                        // A function block sends its instance-name editor's text, or an empty
                        // string when it has no such part. If the parent block cannot be found, no
                        // event is raised.
                        BlockCanvasData parentBlock = FindBlockByUUID(obj.ID) as BlockCanvasData;
                        if (parentBlock != null)
                        {
                            ObjBlockInstEditor editor = parentBlock.FindBlockPart(OBJECT_TYPE.DIA_FB_INSTANCE_NAME_EDITOR) as ObjBlockInstEditor;
                            string text = editor == null ? string.Empty : editor.Text;
                            eventObject.OnUpdateActiveShapeHandler(ID, obj.ID, obj.ObjectType, highlightArea, text, false, 0);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Focuses the last block. FindLastBlock is tried first; when it returns nothing, the last
        /// entry of Blocks is searched with FindLastChildBlock. An empty Blocks list does nothing.
        /// </summary>
        public void OnFocusOnLastBottomRightBlock()
        {
            if (Blocks.Count > 0)
            {
                BlockBase activeBlock = FindLastBlock() as BlockBase;
                if (activeBlock != null)
                {
                    OnFocusOnBlock(activeBlock as BlockCanvasData);
                }
                else
                {
                    activeBlock = Blocks[Blocks.Count - 1] as BlockBase;
                    BlockBase childActiveBlock = FindLastChildBlock(activeBlock);
                    if (childActiveBlock != null)
                    {
                        OnFocusOnBlock(childActiveBlock as BlockCanvasData);
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as OnFocusOnLastBottomRightBlock, except that the fallback search
        /// uses FindLastChildTopBlock.
        /// </summary>
        public void OnFocusOnLastBottomTopBlock()
        {
            if (Blocks.Count > 0)
            {
                BlockBase activeBlock = FindLastBlock() as BlockBase;
                if (activeBlock != null)
                {
                    OnFocusOnBlock(activeBlock as BlockCanvasData);
                }
                else
                {
                    activeBlock = Blocks[Blocks.Count - 1] as BlockBase;
                    BlockBase childActiveBlock = FindLastChildTopBlock(activeBlock);
                    if (childActiveBlock != null)
                    {
                        OnFocusOnBlock(childActiveBlock as BlockCanvasData);
                    }
                }
            }
        }

        /// <summary>
        /// Focuses a block through its shape part; a block with no shape part is ignored.
        /// </summary>
        public void OnFocusOnBlock(BlockCanvasData block, bool isUpdateFocusOnly = false)
        {
            IObject obj = block.FindBlockShapePart();
            if (obj == null)
            {
                return;
            }

            // With isUpdateFocusOnly, the focus visuals and hit state are updated without running
            // the full left-button hit handler.
            if(isUpdateFocusOnly)
            {
                OnUpdateFocusUIInfoOnly(obj);
                return;
            }

            // Null event args make this a hit raised by code rather than by the mouse.
            OnHitObjectLeftButtonActionHandler(obj, null);
        }

        /// <summary>
        /// Applies focus state in this order: drop the active line focus, show the active shape,
        /// report the edited block, record the hit type, then select the hit position.
        /// </summary>
        private void OnUpdateFocusUIInfoOnly(IObject obj)
        {
            eventObject.OnLostActiveLineFocusHandler();
            SyncObjectToActiveShape(obj);

            eventObject.OnEditNetworkBlockHandler(ID, obj.ID);

            UpdateHitObjType(obj);

            // Out-link blocks are selected at their right insertion point; all other blocks are
            // selected at their bottom insertion point.
            if (eventObject.IsOutLinkBlockHandler(obj.ObjectType))
            {
                ObjHitSelect(obj.ID, Utilities.GetHitType(obj.ObjectType, INSERT_DIRECTION.IDIR_RIGHT));
            }
            else
            {
                ObjHitSelect(obj.ID, Utilities.GetHitType(obj.ObjectType, INSERT_DIRECTION.BOTTOM));
            }
        }

        /// <summary>
        /// Focuses one rail line of a normal block. With isRefreshNetwork, the network is selected
        /// and any area selection is cleared first, so the line focus replaces a multi-block
        /// selection.
        /// </summary>
        public void OnFocusOnLine(BlockCanvasData block, HIT_TYPE hitType, bool isRefreshNetwork = true, bool isDefaultLine = false, bool isUserOperation = false)
        {
            if (isRefreshNetwork)
            {
                eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, isUserOperation);
                SelectedAreaBlocks?.Clear();
            }

            // The selection hit type is rebuilt from the block's object type and the direction of
            // hitType, so it matches the kind of block rather than the raw hitType.
            ObjHitSelect(block.ID, Utilities.GetHitType(block.ObjectType, Utilities.GetDirection(hitType, true)));

            // If the block has no rail part for hitType, only the selection above takes effect.
            IObject line = block.FindBlockPart(OBJECT_TYPE.LADDER_RAIL, hitType);
            if (line != null)
            {
                SyncObjectToActiveLine(line, isDefaultLine);
            }
        }

        /// <summary>
        /// For branches, hitType is used as given for selection, the area selection is not cleared,
        /// and the line is synced as an ordinary line.
        /// </summary>
        public void OnFocusOnLine(BlockBranchData block, HIT_TYPE hitType, bool isRefreshNetwork = true)
        {
            if (isRefreshNetwork)
            {
                eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, false);
            }

            ObjHitSelect(block.ID, hitType);

            IObject line = block.FindBranchObject(OBJECT_TYPE.LADDER_RAIL, hitType);
            if (line != null)
                SyncObjectToActiveLine(line);
        }

        /// <summary>
        /// Places the default insertion line after the last entry of Blocks. A lone out-link normal
        /// block gets its own right line; with two or more entries, a preceding normal block gets
        /// its top line focused as the default instead; a normal block that is not out-link gets
        /// its own top line.
        /// </summary>
        public void OnFocusOnDefaultInlinkLinePosition(bool isVisible = true, bool isUserOperation = false)
        {
            if (Blocks.Count > 0)
            {
                BlockBase block = Blocks[Blocks.Count - 1] as BlockBase;
                if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    OBJECT_TYPE objType = (block as BlockCanvasData).ObjectType;
                    if (eventObject.IsOutLinkBlockHandler(objType))
                    {
                        // With one block there is nothing before it to check, so the out-link
                        // block's own right line is used.
                        if (Blocks.Count == 1)
                        {
                            // Block(Outlink) - Right Line Position
                            HIT_TYPE hitType = Utilities.GetHitType(objType, INSERT_DIRECTION.IDIR_RIGHT);
                            ObjHitRect objLineR = ((block as BlockCanvasData).FindBlockPart(OBJECT_TYPE.LADDER_RAIL, hitType)) as ObjHitRect;
                            eventObject.OnUpdateActiveDefaultLineHandler(ID, block.ID, block.ObjectType, hitType, objLineR.HighlightArea, isVisible);
                        }
                        else if (Blocks.Count > 1)
                        {
                            // Check latest nornam block upper line positon
                            BlockBase nLastBlock = Blocks[Blocks.Count - 2] as BlockBase;
                            if (nLastBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                            {
                                // Passes refresh and default-line as true, so OnFocusOnLine also
                                // selects the network and clears any area selection.
                                OnFocusOnLine(nLastBlock as BlockCanvasData, Utilities.GetHitType((nLastBlock as BlockCanvasData).ObjectType, INSERT_DIRECTION.TOP), true, true, isUserOperation);
                            }
                            else
                            {
                                // Block(Outlink) - Right Line Position
                                HIT_TYPE hitType = Utilities.GetHitType(objType, INSERT_DIRECTION.IDIR_RIGHT);
                                ObjHitRect objLineR = ((block as BlockCanvasData).FindBlockPart(OBJECT_TYPE.LADDER_RAIL, hitType)) as ObjHitRect;
                                eventObject.OnUpdateActiveDefaultLineHandler(ID, block.ID, block.ObjectType, hitType, objLineR.HighlightArea, isVisible);
                            }
                        }
                    }
                    else
                    {
                        // Block - Upper Line Position
                        HIT_TYPE hitType = Utilities.GetHitType(objType, INSERT_DIRECTION.TOP);
                        ObjHitRect objLineUP = ((block as BlockCanvasData).FindBlockPart(OBJECT_TYPE.LADDER_RAIL, hitType)) as ObjHitRect;
                        eventObject.OnUpdateActiveDefaultLineHandler(ID, block.ID, block.ObjectType, hitType, objLineUP.HighlightArea, isVisible);
                    }
                }
                else if (block.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    // For a trailing branch, a top out-link branch uses its TOP_LINE_I_EDGE_TL_OUT
                    // line, and a top in-link branch in last position uses TOP_LINE_O_EDGE_TR_OUT;
                    // each event is sent only if the line is found.
                    if ((block as BlockBranchData).IsTopOutlinkBranch)
                    {
                        if (Blocks.Count == 1)
                        {
                            // Block(Outlink) - Upper Line Position
                            ObjBranchLine objLineBPath = (block as BlockBranchData).FindBranchObject(OBJECT_TYPE.BRANCH_LINE, HIT_TYPE.TOP_LINE_I_EDGE_TL_OUT) as ObjBranchLine;
                            if (objLineBPath != null)
                                eventObject.OnUpdateActiveDefaultLineHandler(ID, objLineBPath.ID, objLineBPath.ObjectType, objLineBPath.HitType, objLineBPath.HighlightArea, isVisible);
                        }
                        else if (Blocks.Count > 1)
                        {
                            // Check latest nornam block upper line positon
                            BlockBase nLastBlock = Blocks[Blocks.Count - 2] as BlockBase;
                            if (nLastBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                            {
                                // Unlike the normal-block path, isUserOperation is not passed
                                // here, so OnFocusOnLine uses its default value.
                                OnFocusOnLine(nLastBlock as BlockCanvasData, Utilities.GetHitType((nLastBlock as BlockCanvasData).ObjectType, INSERT_DIRECTION.TOP), true, true);
                            }
                            else
                            {
                                // Block(Outlink) - Upper Line Position
                                ObjBranchLine objLineBPath = (block as BlockBranchData).FindBranchObject(OBJECT_TYPE.BRANCH_LINE, HIT_TYPE.TOP_LINE_I_EDGE_TL_OUT) as ObjBranchLine;
                                if (objLineBPath != null)
                                    eventObject.OnUpdateActiveDefaultLineHandler(ID, objLineBPath.ID, objLineBPath.ObjectType, objLineBPath.HitType, objLineBPath.HighlightArea, isVisible);
                            }
                        }
                    }
                    else if ((block as BlockBranchData).IsTopInlinkBranchOnLastPosision)
                    {
                        // Block(Outlink) - Upper Line Position
                        ObjBranchLine objLineBRPath = (block as BlockBranchData).FindBranchObject(OBJECT_TYPE.BRANCH_LINE, HIT_TYPE.TOP_LINE_O_EDGE_TR_OUT) as ObjBranchLine;
                        if (objLineBRPath != null)
                            eventObject.OnUpdateActiveDefaultLineHandler(ID, objLineBRPath.ID, objLineBRPath.ObjectType, objLineBRPath.HitType, objLineBRPath.HighlightArea, isVisible);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the blocks from srcBlock to destBlock inclusive, in list order, whichever of the
        /// two comes first.
        /// </summary>
        private List<ObjectBase> FindAreaBlocks(BlockBase srcBlock, BlockBase destBlock)
        {
            List<ObjectBase> selectedRangeList = new List<ObjectBase>();
            int srcIndex = 0;
            int destIndex = 0;

            // Outside branch block
            if (srcBlock.Parent == null || destBlock.Parent == null)
            {
                // If either block is outside any branch, a block that is inside a branch is
                // replaced by its top-level ancestor, so the range is taken over the top-level
                // Blocks list.
                if (srcBlock.Parent == null)
                {
                    srcIndex = FindBlockIndex(Blocks, srcBlock);
                }
                else
                {
                    BlockBase srcTopParentBlock = FindTopParentBlock(srcBlock);
                    srcIndex = FindBlockIndex(Blocks, srcTopParentBlock);
                }

                if (destBlock.Parent == null)
                {
                    destIndex = FindBlockIndex(Blocks, destBlock);
                }
                else
                {
                    BlockBase destTopParentBlock = FindTopParentBlock(destBlock);
                    destIndex = FindBlockIndex(Blocks, destTopParentBlock);
                }

                if (srcIndex < destIndex)
                {
                    // The GetRange count is the index distance plus one. For srcIndex 2 and
                    // destIndex 4 it takes three entries, at indexes 2, 3 and 4, and swapping the
                    // two gives the same range.
                    selectedRangeList.AddRange(Blocks.GetRange(srcIndex, (destIndex - srcIndex + 1)));
                }
                else
                {
                    selectedRangeList.AddRange(Blocks.GetRange(destIndex, (srcIndex - destIndex + 1)));
                }
            }
            // Exist branch block
            else
            {
                // Both blocks are inside branches, so the range comes from the list of their
                // common parent, with each block replaced by its ancestor in that list.
                BlockBase commonParentBlock = FindCommonParent(srcBlock, destBlock);
                List<ObjectBase> blockLists = GetCurrentBlockList(commonParentBlock);
                BlockBase srcTopParentBlock = FindTopParentBlock(blockLists, srcBlock);
                srcIndex = FindBlockIndex(blockLists, srcTopParentBlock);
                BlockBase destTopParentBlock = FindTopParentBlock(blockLists, destBlock);
                destIndex = FindBlockIndex(blockLists, destTopParentBlock);
                if (commonParentBlock != null && commonParentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    BlockBranchData branchCommonParentBlock = commonParentBlock as BlockBranchData;
                    // If the common branch has a closing branch, the whole branch is returned as a
                    // single entry.
                    if (branchCommonParentBlock.IsExistCloseBranch)
                    {
                        selectedRangeList.Add(commonParentBlock);
                    }
                    else
                    {
                        List<ObjectBase> rangeBlocks = new List<ObjectBase>();
                        BlockBase newCommonParentBlock;
                        if (srcIndex < destIndex)
                        {
                            // These indexes address branchCommonParentBlock.BlockParts, and the
                            // loop includes both ends.
                            for (int i = srcIndex; i <= destIndex; i++)
                                rangeBlocks.Add(branchCommonParentBlock.BlockParts[i]);
                        }
                        else
                        {
                            for (int i = destIndex; i <= srcIndex; i++)
                                rangeBlocks.Add(branchCommonParentBlock.BlockParts[i]);
                        }
                        // The chosen parts are wrapped in a new branch block from
                        // CreateBranchBlock, called with true, and that single block is the
                        // result.
                        newCommonParentBlock = CreateBranchBlock(rangeBlocks, true);
                        selectedRangeList.Add(newCommonParentBlock);
                    }
                }
                else
                {
                    // A common parent that is not a branch uses the same inclusive range rule as
                    // the top-level case.
                    if (srcIndex < destIndex)
                    {
                        selectedRangeList.AddRange(blockLists.GetRange(srcIndex, (destIndex - srcIndex + 1)));
                    }
                    else
                    {
                        selectedRangeList.AddRange(blockLists.GetRange(destIndex, (srcIndex - destIndex + 1)));
                    }
                }
            }

            // The result may hold one wrapper or branch block instead of the separate blocks it
            // covers.
            return selectedRangeList;
        }
        #endregion
    }
}
