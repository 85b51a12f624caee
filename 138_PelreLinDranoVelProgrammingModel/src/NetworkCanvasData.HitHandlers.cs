/*
 * Handles mouse hits and drops on the blocks, branch rectangles and direction arrows of one ladder
 * network canvas, and passes each outcome to the host through eventObject. A left click on a block
 * reuses the right-button path to select the network and block, can start a drag, and then reports
 * the block centre to the host. Hits on branch and line rectangles either select the branch or
 * move focus to a neighbouring block's line. Drops are matched against several drag data formats
 * in a fixed order. Variable, tag and tooltip lookups are forwarded to the host.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
	public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
	{
		#region Interface Member Functions
		#region Hit Block Object
		/// <summary>
		/// sender is cast to IObject and IBoundary without a null check. e may be null: the code
		/// checks it before each use of its properties. With null e, the multi-network reset, the
		/// folding and the drag are skipped, but the right-button selection path and the final
		/// notification still run.
		/// </summary>
		public void OnHitObjectLeftButtonActionHandler(object sender, MouseButtonEventArgs e)
		{
			IObject obj = sender as IObject;

			HitMultiSelectionAction(sender, e);

			// Only counters and timers get the double-click lock message and the active-shape
			// click forwarding.
			if (obj.ObjectType == OBJECT_TYPE.OBJ_COUNTER || obj.ObjectType == OBJECT_TYPE.OBJ_TIMER)
			{
				if (e != null && e.ClickCount == 2)
					eventObject.OnShowMessageWhenPouForeverLock(sender, e);

				if (e != null)
					eventObject.OnActiveShapeClickHandler(sender, e);
			}

			// A left click reuses the right-button path, which selects this network and the block.
			// That path returns early, without selecting, when the block lies inside an active
			// area selection.
			OnHitObjectRightButtonActionHandler(sender, e);

			// A plain click, without Ctrl, while several networks are selected reduces the
			// selection to this network. The block is then selected again because resetting the
			// network selection clears the active shape.
			if (e != null && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && eventObject.IsMultiSelectNetworks())
			{
				//Normal case
				eventObject.OnSelectNetworkHandler(BackgroundItems[0], false, false); //MUST reset ActiveShape no matter this Network select or not
				SelectBlock(obj, true);
			}

			// The area selection is reported to the host only when it is not Rect.Empty, tagged
			// with this network's ID.
			if (SelectedArea != Rect.Empty)
				eventObject.OnUpdateActiveAreaShapeHandler(ID, SelectedArea);

			if(obj.ObjectType == OBJECT_TYPE.OBJ_ACTIVE_SHAPE ||
			   obj.ObjectType == OBJECT_TYPE.OBJ_ACTIVE_SHAPE_COIL ||
			   obj.ObjectType == OBJECT_TYPE.OBJ_WORDODCOMPARATOR)
			{
				if (e != null)
				    OnOnlineFoldingOutValueHandler(sender, e);
			}

            // The drag starts only on a single click that no earlier handler marked as handled.
            // The handlers above receive the same e, so any of them can set Handled and suppress
            // the drag.
            if (e != null && !e.Handled && e.ClickCount == 1)
                DraggingBlockHandler(sender, e);

            // With Shift or Ctrl held, the host is told (0, 0). Otherwise it gets the sender's
            // centre: X=10, Width=40, Y=20, Height=30 gives (30, 35). The active-shape sync runs
            // only for an unmodified click.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) ||
                 Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                eventObject.OnHitObjectNotificationHandler(false, 0, 0);
            }
            else
            {
                var iBoundary = sender as IBoundary;
                eventObject.OnHitObjectNotificationHandler(false, iBoundary.X + iBoundary.Width / 2, iBoundary.Y + iBoundary.Height / 2);

                //Operation cascade
                SyncObjectToActiveShape(sender as IObject);
            }
        }

        /// <summary>
        /// Sends the hit notification with zero coordinates and only the add-network flag.
        /// </summary>
        public void UpdateOnHitObjectNotificationEvent(bool IsAddNetwork = false)
        {
            eventObject.OnHitObjectNotificationHandler(IsAddNetwork, 0, 0);
        }

        public void OnEditNetworkBlockHandler(IObject obj)
        {
            eventObject.OnEditNetworkBlockHandler(ID, obj.ID);
        }

        /// <summary>
        /// The public overload always counts as a hit-object action, so SelectBlock also notifies
        /// the host.
        /// </summary>
        public void OnHitObjectRightButtonActionHandler(object sender, MouseButtonEventArgs e)
        {
            OnHitObjectRightButtonActionHandler(sender, e, true);
        }

        /// <summary>
        /// DontScroll(true) is set first and cleared only at the end. The early return for area
        /// selections skips the final DontScroll(false).
        /// </summary>
        private void OnHitObjectRightButtonActionHandler(object sender, MouseButtonEventArgs e, bool isHitObjectAction = true)
        {
            eventObject.DontScroll(true);
            IObject diaObject = sender as IObject;
            IBoundary boundary = sender as IBoundary;
            // The test rectangle is inset by one unit on each side, so touching the selection edge
            // is not tested. Width and height are floored at 1 because Rect throws on a negative
            // size: Width 40 gives 38 at X+1, and Width 1.5 gives 1.
            double width = boundary.Width - 2 > 0 ? boundary.Width - 2 : 1;
            double height = boundary.Height - 2 > 0 ? boundary.Height - 2 : 1;
            Rect rect = new Rect(boundary.X + 1, boundary.Y + 1, width, height);

            // When the block overlaps the area selection, the host treats the click as a hit on
            // that area. Focus, sync and selection are then left unchanged.
            if (eventObject.OnBlockIntersectWithAreaSelectionHandler(rect))
            {
                eventObject.OnHitActiveAreaSelectionActionHandler();
                return;
            }

            eventObject.OnLostActiveLineFocusHandler();

            //Call LAST because Operation cascade
            SyncObjectToActiveShape(sender as IObject);

            eventObject.OnEditNetworkBlockHandler(ID, diaObject.ID); //To process user code edit concept!

            //Select network
            if (!IsSelected)
            {
                // The network is selected only when it is not already selected, so clicking inside
                // a selected network keeps that selection.
                eventObject.OnSelectNetworkHandler(BackgroundItems[0], true, true);
            }

            //Multi select, we can select and de-select, we don't want click a block then it will DE-select rest of others
            SelectBlock(diaObject, isHitObjectAction);

            eventObject.DontScroll(false);
        }

        private void ClearContextMenu()
        {
            eventObject.OnClearContextMenuHandler();
        }

        /// <summary>
        /// Hit types differ by kind: coils use the IN direction hit type and all other objects use
        /// NONE.
        /// </summary>
        private void SelectBlock(IObject obj, bool isHitObjectAction = true)
        {
            if (obj.ObjectType == OBJECT_TYPE.OBJ_ACTIVE_SHAPE_COIL)
            {
                // A coil may arrive as its ShapeBase wrapper or as the ObjCoil itself. A read-only
                // coil is not selected at all: HitObjType, the host and ObjHitSelect are all left
                // untouched.
                ObjCoil coil = obj is ShapeBase ?
                              (obj as ShapeBase).RenderingObj as ObjCoil :
                               obj as ObjCoil;

                if (!coil.IsReadOnly)
                {
                    //Update HitObjType for Property panel display
                    UpdateHitObjType(obj);

                    if (isHitObjectAction)
                        eventObject.OnHitObjectActionHandler(ID, obj.ID, HitObjType, obj.ObjectType, 0, "");
                    ObjHitSelect(obj.ID, Utilities.GetHitType(obj.ObjectType, INSERT_DIRECTION.INSERT_DIRECTION_IN));
                }
            }
            else
            {
                //Update HitObjType for Property panel display
                UpdateHitObjType(obj);

                //Tell the host, which object is being selected
                if (isHitObjectAction)
                {
                    // For an active-shape contact, its TriggerCondition goes to the host. Every
                    // other object passes 0.
                    if (obj.ObjectType == OBJECT_TYPE.OBJ_ACTIVE_SHAPE)
                    {
                        var shape = obj as ShapeBase;
                        var contact = shape != null ? shape.RenderingObj as ObjContact : obj as ObjContact;
                     
                        eventObject.OnHitObjectActionHandler(ID, obj.ID, HitObjType, obj.ObjectType, contact.TriggerCondition, "");
                    }
                    else
                    {
                        eventObject.OnHitObjectActionHandler(ID, obj.ID, HitObjType, obj.ObjectType, 0, "");
                    }
                }
                ObjHitSelect(obj.ID, Utilities.GetHitType(obj.ObjectType, INSERT_DIRECTION.INSERT_DIRECTION_NONE));
            }
        }
        #endregion Hit Block Object

        #region Hit Shape
        /// <summary>
        /// The ObjHitRect is taken from the ShapeHitRect wrapper when present, otherwise from the
        /// sender itself. Its ID and HitType are forwarded with zero detail.
        /// </summary>
        public void OnObjHitVerticalLineHandler(object sender, MouseButtonEventArgs e)
        {
            ShapeHitRect shapeRect = sender as ShapeHitRect;
            ObjHitRect objRect = shapeRect != null ? shapeRect.RenderingObj as ObjHitRect : sender as ObjHitRect;

            eventObject.OnHitObjectActionHandler(ID, objRect.ID, objRect.HitType, objRect.ObjectType, 0, "");
        }

        public void OnStartVerticalLineHandler(object sender, MouseButtonEventArgs e)
        {
            eventObject.OnStartVerticalLineHandler(sender, e);
        }

        public void OnStopVerticalLineHandler(object sender, EventArgs e)
        {
            eventObject.OnStopVerticalLineHandler(sender, e);
        }

        /// <summary>
        /// Double clicks are ignored entirely. A null e is handled like a single click, but it
        /// selects the block's IN hit type and skips the line sync at the end.
        /// </summary>
        public void OnObjHitSelectHandler(object sender, MouseButtonEventArgs e)
        {
            IObject obj = sender as IObject;

            if (e == null || e.ClickCount != 2)
            {
                #region Branch

                //Branch
                //1. Branch Active /Data
                //2. Branch Power
                ShapeHitRect s_hit_rect = obj as ShapeHitRect;
                // o_hit_rect is null when the sender is neither a ShapeHitRect nor an ObjHitRect.
                // The branch checks below run only for OBJECT_HIT_RECT objects.
                ObjHitRect o_hit_rect = s_hit_rect != null ? s_hit_rect.RenderingObj as ObjHitRect : sender as ObjHitRect;

                if (obj.ObjectType == OBJECT_TYPE.OBJECT_HIT_RECT)
                {
                    // An active or data hit on a branch selects that hit, syncs the active line,
                    // and notifies the host. The method returns here even when no branch block
                    // matches the ID.
                    if (o_hit_rect.HitType == HIT_TYPE.OBJ_BRANCH_ACTIVE ||
                         o_hit_rect.HitType == HIT_TYPE.OBJ_BRANCH_DATA)
                    {
                        var branchBlock = FindBranchBlockByUUID(obj.ID) as BlockBase;
                        if(branchBlock != null && branchBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            HIT_TYPE hitType = o_hit_rect.HitType;

                            ObjHitSelect(obj.ID, hitType);

                            SyncObjectToActiveLine(obj, false);//false: important

                            eventObject.OnHitObjectActionHandler(ID, obj.ID, hitType, obj.ObjectType, 0, "");

                            return;
                        }

                        return;
                    }
                }
                if (obj.ObjectType == OBJECT_TYPE.OBJECT_HIT_RECT)
                {
                    if (o_hit_rect.HitType == HIT_TYPE.OBJ_BRANCH_POWER_BOTTOM ||
                        o_hit_rect.HitType == HIT_TYPE.OBJ_BRANCH_POWER_ACTIVE)
                    {
                        var branchBlock = FindBranchBlockByUUID(obj.ID) as BlockBase;
                        if(branchBlock != null && branchBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            // A top-level branch in a network with more than one block hands focus
                            // to a neighbouring block. With 3 blocks, POWER_BOTTOM picks Blocks[1]
                            // and POWER_ACTIVE picks Blocks[2]. A normal neighbour gets its IN
                            // line focused; otherwise the branch keeps focus with the hit type.
                            if(branchBlock.Parent == null && Blocks.Count > 1)
                            {
                                BlockBase nextBlockCanvasData = null;
                                if(o_hit_rect.HitType == HIT_TYPE.OBJ_BRANCH_POWER_BOTTOM)
                                {
                                    //Find NEXT block because the current/self block not normal, and MUST be normal block (not branch)
                                    nextBlockCanvasData = Blocks[Blocks.Count-2] as BlockBase;
                                }
                                else
                                {
                                    nextBlockCanvasData = Blocks[Blocks.Count-1] as BlockBase;
                                }

                                if (nextBlockCanvasData.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                                {
                                    OnFocusOnLine(nextBlockCanvasData as BlockCanvasData, Utilities.GetHitType((nextBlockCanvasData as BlockCanvasData).ObjectType, INSERT_DIRECTION.INSERT_DIRECTION_IN), true, false, false);
                                }
                                else
                                {
                                    HIT_TYPE hitType = o_hit_rect.HitType;
                                    OnFocusOnLine(branchBlock as BlockBranchData, hitType, true);
                                }
                            }
                            else
                            {
                                // A nested branch, or a network holding only this block, keeps
                                // focus on the branch itself.
                                HIT_TYPE hitType = o_hit_rect.HitType;
                                OnFocusOnLine(branchBlock as BlockBranchData, hitType, true);
                            }

                            return;
                        }

                        return;
                    }
                }
                #endregion Branch

                // Only hits that are not branch hits reach this point. The host is told about the
                // edit before the selection changes.
                eventObject.OnEditNetworkBlockHandler(ID, obj.ID);

                //Only support FIND BLOCK here, CONDITION for block only (not branch)
				BlockCanvasData blockCanvasData = FindBlockByUUID(obj.ID) as BlockCanvasData;

				#region Fix the Active line connection break in case part 4 or part 3 is empty
				// Without a hit rectangle there is no hit type, so nothing is selected or synced.
				if (o_hit_rect == null)
                {
                    return;
                }
                #endregion
                // An IN hit is redirected to the following block in the continuous run when that
                // block is normal. The selection then moves to that block's OUT line part, and obj
                // and o_hit_rect are replaced with it.
                if (Utilities.GetDirection(o_hit_rect.HitType, true) == INSERT_DIRECTION.INSERT_DIRECTION_IN)
                {
                    var succBlock = FindNextBlockInContinuousBlock(blockCanvasData);

                    if (succBlock != null && succBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                    {

                        blockCanvasData = succBlock as BlockCanvasData;

                        //Go find the ActiveLine/DataLine for succBlock
                        obj = blockCanvasData.FindBlockLinePart(INSERT_DIRECTION.INSERT_DIRECTION_OUT);

                        o_hit_rect = obj as ObjHitRect;
                    }
                }

				// For a mouse event, selection uses the hit rectangle's hit type, possibly the
				// redirected one. For null e, it uses the block's IN hit type.
				if (e != null)
                    ObjHitSelect(obj.ID, o_hit_rect.HitType);
                else
                    ObjHitSelect(obj.ID, Utilities.GetHitType(blockCanvasData.ObjectType, INSERT_DIRECTION.INSERT_DIRECTION_IN));

                //Not only block
                var shape = blockCanvasData.FindBlockShapePart();
                // The shape part of the chosen block, which may be the successor, is synced to the
                // active shape.
                SyncObjectToActiveShape(shape);

				#region Fix the Active line connection break in case part 4 or part 3 is empty
				//So that, we can sync
				if (e != null)
				{
					SyncObjectToActiveLine(obj, false);//false: important (obj)
				}
				#endregion

			}
		}


        /// <summary>
        /// Inserts what was dropped on the hit area hitType of the block objID: an instruction
        /// from the toolbox, a toolbar command, a library function block, or a function, function
        /// block or method from the POU tree. False when the data is none of these.
        /// </summary>
        private bool ObjHitDrop(long objID, DragEventArgs e, HIT_TYPE hitType)
        {
            // The formats are tested in this order: toolbox item, toolbar command, library data,
            // tree node. The first one that matches wins and returns true.
            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                eventObject.OnDragDropInsertInstructionHandler(e.Data.GetData("ToolBoxItem") as PelreLin.DranoVel.UIFramework.Modules.ToolBox.ToolBoxItem, hitType, objID);
                return true;
            }
            if (e.Data.GetDataPresent(ProgrammingDef.DATA_FORMATE))
            {
                // When the data is not a BarItem, a null command name is passed on.
                eventObject.OnDragDropInsertCommandHandler((e.Data.GetData(ProgrammingDef.DATA_FORMATE) as DevExpress.Xpf.Bars.BarItem)?.BarItemName, hitType, objID);
                return true;
            }
            if (eventObject.OnIsDragDropLibraryDataHandler(e))
            {
                eventObject.OnDragDropInsertLibraryFBHandler(eventObject.OnGetDragDropLibraryDataHandler(e), hitType, objID);
                return true;
            }
            // For tree drags, only the first dragged record is used. Any other payload returns
            // false and leaves the hover state as it was.
            var record = e.Data.GetData(typeof(DevExpress.Xpf.Core.RecordDragDropData)) as DevExpress.Xpf.Core.RecordDragDropData;
            var node = record?.Records?.FirstOrDefault() as PelreLin.DranoVel.UIFramework.Modules.TreeView.TreeNodeItem;
            if (node == null)
                return false;
            // A node whose ContentId is a known method is inserted as a method call. Any other
            // node is inserted as a function block by its display name.
            if (eventObject.IsMethodExistHandler(node.ContentId))
                eventObject.OnDragDropInsertMethodHandler(node.ContentId, hitType, objID);
            else
                eventObject.OnDragDropInsertFBHandler(node.DisplayName, hitType, objID);
            return true;
        }

        public void OnObjArrowHitDropHandler(object sender, DragEventArgs e)
        {
            // The sender is tried both as a direction arrow and as a hit rectangle. The drag hover
            // is cleared only when the drop was consumed.
            ShapeHitDirection shapeDir = sender as ShapeHitDirection;
            ObjHitDirection objDir = shapeDir != null ? shapeDir.RenderingObj as ObjHitDirection : sender as ObjHitDirection;
            if (objDir != null)
            {
                if (ObjHitDrop(objDir.ID, e, objDir.HitType) == true)
                {
                    objDir.DragLeave();
                    shapeDir?.DragLeave();
                }
            }

            ShapeHitRect shapeRect = sender as ShapeHitRect;
            ObjHitRect objRect = shapeRect != null ? shapeRect.RenderingObj as ObjHitRect : sender as ObjHitRect;
            if (objRect != null)
            {
                if (ObjHitDrop(objRect.ID, e, objRect.HitType) == true)
                {
                    objRect.DragLeave();
                    shapeRect?.DragLeave();
                }
            }
        }

        //Hide    more efficient for avoid flickering
        public void OnHideAllDraggingArrowHandler(object sender, EventArgs e, bool isDraggingLeave = false)
        {
            // Passes this network as the sender instead of the original sender.
            eventObject.OnHideAllDraggingArrowHandler(this, e, isDraggingLeave);
        }

        //Show
        public void OnShowAllowedHoverRectByVerticalLineHandler(object sender, EventArgs e)
        {
            ShowAllowedDraggingRectByVerticalLine();
        }
        #endregion Hit Shape

        #region Tag
        public bool OnIsFunctionBlockHandler()
        {
            return eventObject.OnIsFunctionBlockHandler();
        }

        public bool OnIsTransitionHandler()
        {
            return eventObject.OnIsTransitionHandler();
        }

        public bool OnTryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address)
        {
            return eventObject.OnTryGetVarAddressInLocalAndGlobalScopeHandler(varName, ref address);
        }

        public bool OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref Tag.Type.BaseType dataType)
        {
            return eventObject.OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(varName, ref address, ref dataType);
        }

        public bool OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable)
        {
            return eventObject.OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(address, ref variable);
        }

        public bool OnTryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName)
        {
            return eventObject.OnTryGetVarInLocalAndGlobalByAddressHandler(address, ref varName);
        }

        public SYMBOL_MODE OnGetSymbolModeHandler()
        {
            // Without a host, the symbol mode falls back to AUTO.
            return eventObject?.OnGetSymbolModeHandler() ?? SYMBOL_MODE.SYMBOL_MODE_AUTO;
        }
        #endregion Tag

        #region Option
        public bool IsTransitionOutput(BlockCanvasData block)
		{
			bool result = false;

			// A block counts as a transition output when its coil at OBJ_COOR_0 is read-only.
			// These are the same coils that SelectBlock refuses to select.
			var obj = block.FindBlockPart(OBJECT_TYPE.OBJ_ACTIVE_SHAPE_COIL, HIT_TYPE.OBJ_COOR_0) as ObjCoil;

			if (obj != null && obj.IsReadOnly)
            {
				result = true;
            }

			return result;
		}
		#endregion Option

		#region Tooltip
		/// <summary>
		/// tooltip stays null and the result is false when the block, its shape part, or that
		/// part's rendering shape is missing.
		/// </summary>
		public bool TryGetActiveShapeToolTip(long objID, out object tooltip)
		{
			tooltip = null;

			var found = FindBlockByUUID(objID) as BlockCanvasData;
			if (found != null)
			{
				var shape = found.FindBlockShapePart() as ObjectBase;
				if (shape != null && shape.RenderingShape != null)
				{
					return TryGetActiveShapeTooltip(shape.RenderingShape, out tooltip);
				}
			}

			return false;
		}
		#endregion Tooltip
		#endregion Interface Member Functions
	}
}
