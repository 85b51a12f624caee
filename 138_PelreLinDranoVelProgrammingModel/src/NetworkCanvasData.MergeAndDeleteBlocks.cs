/*
 * Detaches event handlers from the parts of a block, builds a series contact block, and
 * restructures the network's block tree when blocks are deleted. Deletion goes from
 * ReOrganizeBlockGroup to ReOrganizeRemainingBlockGroupIntoParentNetwork, and sometimes on to
 * MergeBlockIntoParentNetwork, which splices a group's children into the list that holds the
 * group. FindBlockIndex and IsNeedMergeBlocks supply the positions and the merge decision. The
 * shared state is the top-level Blocks list, the eventObject that is told when a branch block goes
 * away, and a DeleteInfo passed by ref that collects undo data. GetDeleteInfo is called before a
 * group is removed from its list.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
	public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
	{
		/// <summary>
		/// Walks block.BlockParts in order and removes the handlers for each part's type. Local
		/// variables carry state from one part to the next, so a part's unbinding depends on the
		/// parts before it. An owner object must come before its hit rectangles, and a symbol must
		/// come before the address info, comment or online value linked to it. CreateSeriesSwitch
		/// builds its list in that order.
		/// </summary>
		public void UnBindingBlockHandler(BlockBase block)
		{
			// Last owner type seen: set by owner objects and INLINE, and read by the HIT case
			// below. A hit rectangle that appears before any owner sees UNDEFINE and matches no
			// case.
			OBJECT_TYPE oBJECT_TYPE = OBJECT_TYPE.UNDEFINE;
			ObjectSymbolBase objectSymbolBase = null;
			ObjSymbolAddressComment objSymbolAddressComment = null;
			ObjOnlineObjBase objOnlineObjBase = null;
			// Set only when an HGL part is met, and kept for the rest of the loop. A read-only HGL
			// therefore also skips the guarded unbinding of the symbols, address info and comments
			// that follow it.
			bool flag = false;
			if (block is BlockCanvasData)
			{
				(block as BlockCanvasData).OnGetSymbolModeEvent -= OnGetSymbolModeHandler;
			}
			foreach (IObject item in block.BlockParts)
			{
				switch (item.ObjectType)
				{
				case OBJECT_TYPE.CONTACT_A:
				case OBJECT_TYPE.HGL:
				case OBJECT_TYPE.FB:
				case OBJECT_TYPE.COIL:
				case OBJECT_TYPE.MOVE:
				case OBJECT_TYPE.FUNCTION:
				case OBJECT_TYPE.TON:
				case OBJECT_TYPE.TOF:
				case OBJECT_TYPE.TP:
				{
					ObjectBase objectBase = item as ObjectBase;
					objectBase.MouseMove -= OnPopupCommentTooltip;
					objectBase.GetColorsEvent -= GetColorsHandler;
					if (item.ObjectType == OBJECT_TYPE.HGL)
					{
						flag = item.IsReadOnly;
					}
					if (!flag)
					{
						objectBase.PreviewMouseLeftButtonDown -= OnHitObjectLeftButtonActionHandler;
						objectBase.PreviewMouseRightButtonDown -= OnHitObjectRightButtonActionHandler;
						// These three types are cast to ObjOnlineBoolean, so they must derive from
						// it. Otherwise the as-cast gives null and the next line throws.
						if (item.ObjectType == OBJECT_TYPE.CONTACT_A || item.ObjectType == OBJECT_TYPE.HGL || item.ObjectType == OBJECT_TYPE.MOVE)
						{
							(item as ObjOnlineBoolean).OnIsOnlineEvent -= OnIsOnlineHandler;
							(item as ObjOnlineBoolean).OnIsEnabledNetworkEvent -= OnIsEnabledHandler;
							// Kept so that a later HGL_SYMBOL, HGL_ADDRESS or MOVE_SYMBOL part can
							// drop its sync link to this object.
							objOnlineObjBase = (item as ObjOnlineObjBase);
							objOnlineObjBase.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= OnTryGetVarAddressInLocalAndGlobalScopeHandler;
							objOnlineObjBase.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent -= OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler;
							objOnlineObjBase.OnIsValidUserKeyinVarAddressEvent -= OnIsValidUserKeyinVarAddressHandler;
							objOnlineObjBase.OnIsMonitorableAddressEvent -= OnIsMonitorableAddressHandler;
							objOnlineObjBase.OnGetMonitorTypeModeEvent -= OnGetMonitorTypeModeHandler;
						}
					}
					oBJECT_TYPE = item.ObjectType;
					break;
				}
				case OBJECT_TYPE.INLINE:
					(item as ObjInlineBlock).PreviewMouseLeftButtonDown -= OnHitObjectLeftButtonActionHandler;
					(item as ObjInlineBlock).PreviewMouseRightButtonDown -= OnHitObjectRightButtonActionHandler;
					(item as ObjInlineBlock).GetColorsEvent -= GetColorsHandler;
					oBJECT_TYPE = item.ObjectType;
					break;
				// Does not update oBJECT_TYPE, so hit rectangles after an HGL_INLINE part are
				// unbound as belonging to the previous owner.
				case OBJECT_TYPE.HGL_INLINE:
					(item as ObjectTextBase).PreviewMouseLeftButtonDown -= OnObjHitInlineEditorHandler;
					break;
				case OBJECT_TYPE.HIT:
				{
					ObjHitRect objHitRect = item as ObjHitRect;
					objHitRect.GetColorsEvent -= GetColorsHandler;
					// Contact-like owners and INLINE also had the vertical-line and drag-arrow
					// handlers, so those are removed. HGL, FB and FUNCTION owners only had
					// selection. FB and FUNCTION owners lose only selection here, even though they
					// appear in the owner list above.
					switch (oBJECT_TYPE)
					{
					case OBJECT_TYPE.CONTACT_A:
					case OBJECT_TYPE.COIL:
					case OBJECT_TYPE.MOVE:
					case OBJECT_TYPE.TON:
					case OBJECT_TYPE.TOF:
					case OBJECT_TYPE.TP:
					case OBJECT_TYPE.INLINE:
						objHitRect.OnObjHitSelectEvent -= OnObjHitSelectHandler;
						objHitRect.OnConnectVerticalLineEvent -= OnConnectVerticalLineHandler;
						objHitRect.OnHideAllDraggingArrowEvent -= OnHideAllDraggingArrowHandler;
						objHitRect.OnStartVerticalLineEvent -= OnStartVerticalLineHandler;
						objHitRect.OnStopVerticalLineEvent -= OnStopVerticalLineHandler;
						objHitRect.OnShowAllowedHoverRectByVerticalLineEvent -= OnShowAllowedHoverRectByVerticalLineHandler;
						break;
					case OBJECT_TYPE.HGL:
					case OBJECT_TYPE.FB:
					case OBJECT_TYPE.FUNCTION:
						objHitRect.OnObjHitSelectEvent -= OnObjHitSelectHandler;
						break;
					}
					continue;
				}
				case OBJECT_TYPE.DIR:
				{
					ObjHitDirection objHitDirection = item as ObjHitDirection;
					// Only hit directions that resolve to one of the four insert directions have
					// drop and arrow handlers removed. Any other result is skipped.
					INSERT_DIRECTION direction = Utilities.GetDirection(objHitDirection.HitType, true);
					if (direction == INSERT_DIRECTION.IDIR_LEFT || direction == INSERT_DIRECTION.IDIR_RIGHT || direction == INSERT_DIRECTION.IDIR_UP || direction == INSERT_DIRECTION.IDIR_DOWN)
					{
						objHitDirection.PreviewDrop -= OnObjArrowHitDropHandler;
						objHitDirection.OnIsDragDropLibraryDataEvent -= OnIsDragDropLibraryDataHandler;
						objHitDirection.OnHitOnArrowEvent -= OnHitOnArrowHandler;
						objHitDirection.OnIsAllowHitOnDirectionArrowEvent -= OnIsAllowHitOnDirectionArrowHandler;
					}
					continue;
				}
				case OBJECT_TYPE.HGL_SYMBOL:
				case OBJECT_TYPE.HGL_ADDRESS:
				case OBJECT_TYPE.MOVE_SYMBOL:
				case OBJECT_TYPE.INLINE_VARIABLE_SYMBOL:
				case OBJECT_TYPE.INLINE_CONSTANT_SYMBOL:
				{
					(item as ObjectSymbolBase).MouseMove -= OnPopupCommentTooltip;
					(item as ObjectSymbolBase).GetColorsEvent -= GetColorsHandler;
					// For a read-only HGL, the editor, lookup and drop handlers are left in place;
					// only the tooltip and color handlers are removed.
					if (!flag)
					{
						// Remembered so that later INFO_ADDRESS, COMMENT_SYMBOL_ADDRESS and
						// HGL_ONLINE parts can detach their sync handler from this symbol.
						objectSymbolBase = (item as ObjectSymbolBase);
						objectSymbolBase.PreviewMouseLeftButtonDown -= OnObjHitEditorHandler;
						objectSymbolBase.PreviewMouseRightButtonDown -= OnHitEditorRightButtonActionHandler;
						objectSymbolBase.PreviewDrop -= OnObjEditorHitDropHandler;
						objectSymbolBase.OnGetSymbolModeEvent -= OnGetSymbolModeHandler;
						objectSymbolBase.OnTryGetVarInGlobalEvent -= OnTryGetVarInGlobalHandler;
						objectSymbolBase.OnTryGetVarInLocalEvent -= OnTryGetVarInLocalHandler;
						objectSymbolBase.OnTryGetVarInstanceInLocalAndGlobalByAddressEvent -= OnTryGetVarInstanceInLocalAndGlobalByAddressHandler;
						objectSymbolBase.OnTryGetVarInLocalAndGlobalByAddressEvent -= OnTryGetVarInLocalAndGlobalByAddressHandler;
						objectSymbolBase.OnTryGetVarInLocalAndGlobalEvent -= OnTryGetVarInLocalAndGlobalHandler;
						objectSymbolBase.OnTryGetDutEvent -= TryGetDutHandler;
						if (item.ObjectType == OBJECT_TYPE.HGL_SYMBOL || item.ObjectType == OBJECT_TYPE.HGL_ADDRESS || item.ObjectType == OBJECT_TYPE.MOVE_SYMBOL)
						{
							// Null when no online owner came earlier in the block, in which case
							// there is no sync link to remove.
							if (objOnlineObjBase != null)
							{
								objectSymbolBase.OnSyncSymbolAndAddressEvent -= objOnlineObjBase.OnSyncSymbolAndAddressHandler;
							}
						}
						else if (item.ObjectType == OBJECT_TYPE.INLINE_VARIABLE_SYMBOL || item.ObjectType == OBJECT_TYPE.INLINE_CONSTANT_SYMBOL)
						{
							objectSymbolBase.OnGetNumberOfDecimalPlaceEvent -= OnGetNumberOfDecimalPlaceHandler;
						}
					}
					continue;
				}
				case OBJECT_TYPE.SELECT_SOLE:
					(item as ObjectTextBase).PreviewMouseDown -= OnObjHitEditorHandler;
					(item as ObjectTextBase).GetColorsEvent -= GetColorsHandler;
					continue;
				case OBJECT_TYPE.TEXT:
					(item as ObjectTextBase).PreviewMouseDown -= OnObjHitEditorHandler;
					(item as ObjectTextBase).PreviewMouseMove -= OnPopupCommentTooltip;
					(item as ObjectTextBase).GetColorsEvent -= GetColorsHandler;
					continue;
				case OBJECT_TYPE.VARIABLE_SYMBOL:
					(item as ObjectTextBase).PreviewMouseLeftButtonDown -= OnObjHitEditorHandler;
					(item as ObjectTextBase).PreviewMouseRightButtonDown -= OnHitEditorRightButtonActionHandler;
					(item as ObjectTextBase).PreviewDrop -= OnObjEditorHitDropHandler;
					(item as ObjectTextBase).OnTryGetVarInGlobalEvent -= OnTryGetVarInGlobalHandler;
					(item as ObjectTextBase).OnTryGetVarInLocalEvent -= OnTryGetVarInLocalHandler;
					(item as ObjectTextBase).GetColorsEvent -= GetColorsHandler;
					continue;
				case OBJECT_TYPE.HGL_ONLINE:
				{
					ObjOnlineValue objOnlineValue = item as ObjOnlineValue;
					objOnlineValue.OnIsOnlineEvent -= OnIsOnlineHandler;
					objOnlineValue.OnIsEnabledNetworkEvent -= OnIsEnabledHandler;
					objOnlineValue.OnTryGetDefaultDisplayFormatEvent -= OnTryGetDefaultDisplayFormatHandler;
					objOnlineValue.OnTryGetDisplayStringEvent -= OnTryGetDisplayStringHandler;
					objOnlineValue.OnGetNumberOfDecimalPlaceEvent -= OnGetNumberOfDecimalPlaceHandler;
					objOnlineValue.OnTryGetVarInLocalAndGlobalEvent -= OnTryGetVarInLocalAndGlobalHandler;
					objOnlineValue.OnGetEnumDefinedEvent -= OnGetEnumDefinedHandler;
					objOnlineValue.OnGetEnumValueEvent -= OnGetEnumValueHandler;
					objOnlineValue.OnIsEnumDefinedEvent -= OnIsEnumDefinedHandler;
					objOnlineValue.PreviewMouseLeftButtonDown -= OnOnlineFoldingOutValueHandler;
					objOnlineValue.PreviewMouseRightButtonDown -= OnHitOnlineActionHandler;
					objOnlineValue.GetColorsEvent -= GetColorsHandler;
					// Replaces any earlier online owner, so later symbols sync against this value
					// object.
					objOnlineObjBase = (item as ObjOnlineObjBase);
					objOnlineObjBase.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= OnTryGetVarAddressInLocalAndGlobalScopeHandler;
					objOnlineObjBase.OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent -= OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler;
					objOnlineObjBase.MouseMove -= OnPopupCommentTooltip;
					objOnlineObjBase.OnIsValidUserKeyinVarAddressEvent -= OnIsValidUserKeyinVarAddressHandler;
					objOnlineObjBase.OnIsMonitorableAddressEvent -= OnIsMonitorableAddressHandler;
					// Only a symbol that came before this part is unlinked. A symbol that comes
					// after it is not matched.
					if (objectSymbolBase != null)
					{
						objectSymbolBase.OnSyncSymbolAndAddressEvent -= objOnlineValue.OnSyncSymbolAndAddressHandler;
					}
					continue;
				}
				case OBJECT_TYPE.INFO_ADDRESS:
					if (!flag)
					{
						ObjAddressInfo objAddressInfo = item as ObjAddressInfo;
						objAddressInfo.PreviewMouseLeftButtonDown -= OnObjHitEditorHandler;
						objAddressInfo.GetColorsEvent -= GetColorsHandler;
						objAddressInfo.OnIsFunctionBlockEvent -= OnIsFunctionBlockHandler;
						objAddressInfo.OnIsTransitionEvent -= OnIsTransitionHandler;
						objAddressInfo.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= OnTryGetVarAddressInLocalAndGlobalScopeHandler;
						objAddressInfo.MouseMove -= OnPopupCommentTooltip;
						objAddressInfo.OnIsValidUserKeyinVarAddressEvent -= OnIsValidUserKeyinVarAddressHandler;
						objAddressInfo.OnGetSymbolModeEvent -= OnGetSymbolModeHandler;
						objAddressInfo.OnTryGetVarInGlobalEvent -= OnTryGetVarInGlobalHandler;
						objAddressInfo.OnTryGetVarInLocalEvent -= OnTryGetVarInLocalHandler;
						// The sync handler is removed only if a symbol appeared earlier in the
						// block.
						if (objAddressInfo != null && objectSymbolBase != null)
						{
							objectSymbolBase.OnSyncSymbolAndAddressEvent -= objAddressInfo.OnSyncSymbolAndAddressHandler;
						}
					}
					continue;
				case OBJECT_TYPE.COMMENT_SYMBOL_ADDRESS:
					if (!flag)
					{
						objSymbolAddressComment = (item as ObjSymbolAddressComment);
						objSymbolAddressComment.PreviewMouseDown -= OnObjHitDescriptionHandler;
						objSymbolAddressComment.GetColorsEvent -= GetColorsHandler;
						objSymbolAddressComment.OnIsFunctionBlockEvent -= OnIsFunctionBlockHandler;
						objSymbolAddressComment.OnIsTransitionEvent -= OnIsTransitionHandler;
						objSymbolAddressComment.OnGetSymbolModeEvent -= OnGetSymbolModeHandler;
						objSymbolAddressComment.OnTryGetVarAddressInLocalAndGlobalScopeEvent -= OnTryGetVarAddressInLocalAndGlobalScopeHandler;
						objSymbolAddressComment.OnIsShowRegisterCommentEvent -= OnIsShowRegisterCommentHandler;
						objSymbolAddressComment.OnIsCommentAvailableEvent -= OnIsCommentAvailableHandler;
						objSymbolAddressComment.OnTryGetCommentByAddressEvent -= OnTryGetCommentByAddressHandler;
						objSymbolAddressComment.OnTryGetVarInLocalAndGlobalEvent -= OnTryGetVarInLocalAndGlobalHandler;
						objSymbolAddressComment.OnTryGetVarInGlobalEvent -= OnTryGetVarInGlobalHandler;
						objSymbolAddressComment.OnIsValidUserKeyinVarAddressEvent -= OnIsValidUserKeyinVarAddressHandler;
						objSymbolAddressComment.MouseMove -= OnPopupCommentTooltip;
						if (objSymbolAddressComment != null && objectSymbolBase != null)
						{
							objectSymbolBase.OnSyncSymbolAndAddressEvent -= objSymbolAddressComment.OnSyncSymbolAndAddressHandler;
						}
					}
					continue;
				}
			}
		}

		public BlockBase CreateSeriesSwitch(CONTACT_TYPE switchType, string value, Guid blockID = default(Guid))
		{
			// A null or empty value becomes GraphicProgCommon.UNKNOWN_STR, so the editor and
			// address info never get an empty text.
			value = ((!(value == string.Empty) && value != null) ? value : GraphicProgCommon.UNKNOWN_STR);
			// With no blockID, a new id comes from Utilities.GetUUID. Otherwise the Guid is
			// converted, so rebuilding with the same Guid gives the same id. Every part below
			// shares this one id.
			long num = (blockID == Guid.Empty) ? Utilities.GetUUID() : Utilities.GuidToLong(blockID);
			ObjContact parent = new ObjContact(num, switchType, bEnabled)
			{
				ParentNetwork = this,
				EventObject = this,
				CanShowOnlineStateColor = (!CheckIsInFBDefinition())
			};
			ObjSymbolAddressComment item = new ObjSymbolAddressComment(num, GraphicProgCommon.COMMENT_DEFAULT_STR, false)
			{
				NumberOfDecimalPlaceEventObject = this
			};
			ObjSymbolAddressComment item2 = new ObjSymbolAddressComment(num, GraphicProgCommon.COMMENT_DEFAULT_STR, true)
			{
				NumberOfDecimalPlaceEventObject = this
			};
			ObjAddressInfo item3 = new ObjAddressInfo(num, value, false)
			{
				ParentObjType = OBJECT_TYPE.CONTACT_A
			};
			ObjContactEditor item4 = new ObjContactEditor(num, value, bEnabled);
			// Two hit rectangles cover the symbol and address areas. Their ParentObjectType is
			// CONTACT_A, read from the contact.
			ObjHitRect item5 = new ObjHitRect(num, HIT_TYPE.HIT_SYMBOL)
			{
				ParentNetwork = this,
				ParentObjectType = parent.ObjectType
			};
			ObjHitRect ohr = new ObjHitRect(num, HIT_TYPE.HIT_ADDRESS)
			{
				ParentNetwork = this,
				ParentObjectType = parent.ObjectType
			};
			// One direction arrow for each area: symbol, address, comment and symbol comment.
			ObjHitDirection item6 = new ObjHitDirection(num, HIT_TYPE.HIT_SYMBOL);
			ObjHitDirection item7 = new ObjHitDirection(num, HIT_TYPE.HIT_ADDRESS);
			ObjHitDirection item8 = new ObjHitDirection(num, HIT_TYPE.HIT_COMMENT);
			ObjHitDirection item9 = new ObjHitDirection(num, HIT_TYPE.HIT_SYMBOLCOMMENT);
			// The contact is first and its hit rectangles follow, so UnBindingBlockHandler sees
			// the owner type before them. The editor comes before the address info and the
			// comments, which rely on it.
			List<ObjectBase> list = new List<ObjectBase>
			{
				parent,
				item5,
				ohr,
				item6,
				item7,
				item8,
				item9,
				item4,
				item3,
				item,
				item2
			};
			// CompilerRefGuid keeps the caller's Guid, which is Guid.Empty when none was given,
			// even though the block id was generated.
			return new BlockCanvasData(num, list, OBJECT_TYPE.CONTACT_A)
			{
				CompilerRefGuid = blockID
			};
		}

		/// <summary>
		/// Linear search by ID, casting each entry to BlockBase. When nothing matches it returns
		/// blocks.Count: for three entries with no match it returns 3, which Insert and InsertRange
		/// accept as an append.
		/// </summary>
		private int FindBlockIndex(List<ObjectBase> blocks, BlockBase findBlock)
		{
			int num = 0;
			foreach (ObjectBase block in blocks)
			{
				if (((BlockBase)block).ID == findBlock.ID)
				{
					break;
				}
				num++;
			}
			return num;
		}

		/// <summary>
		/// True only when parentParent is a branch with a direct child that is also a branch.
		/// mergeBlock then holds the first such child and is left untouched when the result is
		/// false.
		/// </summary>
		private bool IsNeedMergeBlocks(BlockBase parentParent, ref BlockBase mergeBlock)
		{
			bool result = false;
			if (parentParent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
			{
				// The foreach casts every part to BlockBase, so a part of another type throws
				// here.
				foreach (BlockBase blockPart in parentParent.BlockParts)
				{
					if (blockPart.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
					{
						result = true;
						mergeBlock = blockPart;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Puts parentBlock's children where parentBlock stood, then removes parentBlock. For [A,
		/// P, B] with P holding [x, y], InsertRange gives [A, x, y, P, B] and Remove gives [A, x,
		/// y, B].
		/// </summary>
		private void MergeBlockIntoParentNetwork(List<ObjectBase> parentParentBlockList, BlockBase parentBlock)
		{
			int num = parentParentBlockList.IndexOf(parentBlock);
			if (num != -1 && num <= parentParentBlockList.Count)
			{
				parentParentBlockList.InsertRange(num, parentBlock.BlockParts);
			}
			else
			{
				parentParentBlockList.AddRange(parentBlock.BlockParts);
			}
			// A branch being dissolved is reported to eventObject with this network's ID and the
			// branch ID before it leaves the list.
			if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
			{
				eventObject.OnDeleteNetworkBranchHandler(ID, parentBlock.ID, false);
			}
			parentParentBlockList.Remove(parentBlock);
		}

		/// <summary>
		/// Moves what is left of parentBlock into the list that holds it, based on the type of its
		/// first remaining part. Only that first part is handled, and parentBlock itself stays in
		/// the list for the caller to remove.
		/// </summary>
		private void ReOrganizeRemainingBlockGroupIntoParentNetwork(List<ObjectBase> parentParentBlockList, BlockBase parentBlock, ref DeleteInfo info)
		{
			int num = FindBlockIndex(parentParentBlockList, parentBlock);
			// The caller has already removed the deleted block and checked that at least one part
			// remains, so index 0 exists.
			switch ((parentBlock.BlockParts[0] as BlockBase).BlockType)
			{
			case BLOCK_TYPE.BLOCK_NORMAL:
			{
				BlockBase blockBase = parentBlock.BlockParts[0] as BlockBase;
				// The normal block goes in just before parentBlock and takes the Parent of
				// whatever is now first in the list.
				parentParentBlockList.Insert(num, blockBase);
				blockBase.Parent = (parentParentBlockList[0] as BlockBase).Parent;
				break;
			}
			case BLOCK_TYPE.BLOCK_CONTINUOUS:
				// A continuous child is flattened: its parts are spliced in at parentBlock's
				// position.
				parentParentBlockList.InsertRange(num, (parentBlock.BlockParts[0] as BlockBase).BlockParts);
				parentParentBlockList.Remove(parentBlock.BlockParts[0]);
				break;
			case BLOCK_TYPE.BLOCK_BRANCH:
				// A branch is lifted only when parentBlock is continuous and holds just that
				// branch. The branch's parts go into the undo group first, then the continuous
				// wrapper is replaced by the branch.
				if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS && parentBlock.BlockParts.Count == 1)
				{
					info.UndoGroupReference.AddRange((parentBlock.BlockParts[0] as BlockBase).BlockParts);
					MergeBlockIntoParentNetwork(parentParentBlockList, parentBlock);
				}
				break;
			}
		}

		/// <summary>
		/// Removes delBlock from parentBlock, moves the remaining parts up one level, records the
		/// undo data, and removes parentBlock. A top-level group uses Blocks; a nested group uses
		/// its parent's BlockParts.
		/// </summary>
		private void ReOrganizeBlockGroup(BlockBase parentBlock, BlockBase delBlock, ref DeleteInfo info)
		{
			BlockBase parent = parentBlock.Parent;
			if (parent == null)
			{
				parentBlock.BlockParts.Remove(delBlock);
				if (parentBlock.BlockParts.Count > 0)
				{
					ReOrganizeRemainingBlockGroupIntoParentNetwork(Blocks, parentBlock, ref info);
				}
				// For a top-level branch, its first part is dropped and the branch is reported as
				// deleted to eventObject.
				if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
				{
					parentBlock.BlockParts.Remove(parentBlock.BlockParts[0]);
					eventObject.OnDeleteNetworkBranchHandler(ID, parentBlock.ID, false);
				}
				// info.parent is null on this path. GetDeleteInfo runs before the removal below,
				// so parentBlock is still in the list it is given.
				info.parent = parent;
				GetDeleteInfo(parentBlock.BlockType, Blocks, parentBlock, ref info);
				Blocks.Remove(parentBlock);
			}
			else
			{
				parentBlock.BlockParts.Remove(delBlock);
				if (parentBlock.BlockParts.Count > 0)
				{
					ReOrganizeRemainingBlockGroupIntoParentNetwork(parent.BlockParts, parentBlock, ref info);
					BlockBase mergeBlock = null;
					// Lifting the remaining part can leave a branch directly inside a branch
					// parent. The first such child branch is then dissolved into the parent.
					if (IsNeedMergeBlocks(parent, ref mergeBlock))
					{
						MergeBlockIntoParentNetwork(parent.BlockParts, mergeBlock);
					}
				}
				// A nested branch is reported as deleted only when exactly one part is left in it.
				if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH && parentBlock.BlockParts.Count == 1)
				{
					eventObject.OnDeleteNetworkBranchHandler(ID, parentBlock.ID, false);
				}
				info.parent = parent;
				GetDeleteInfo(parentBlock.BlockType, parent.BlockParts, parentBlock, ref info);
				parent.BlockParts.Remove(parentBlock);
			}
		}

		/// <summary>
		/// Returns an empty list; objsID is not read.
		/// </summary>
		public List<DeleteInfo> DeleteBlocks(List<long> objsID)
		{
			return new List<DeleteInfo>();
		}

		public int DeleteAllBlocks(bool isTransition)
		{
			int result = 0;
			// For a transition, every block except the last is removed and the count removed is
			// returned. With four blocks it removes indices 0 to 2, keeps the fourth, and returns
			// 3.
			if (isTransition)
			{
				result = Blocks.Count - 1;
				Blocks.RemoveRange(0, Blocks.Count - 1);
			}
			else
			{
				// The count is taken before the list is cleared.
				result = Blocks.Count;
				// Each block is disposed through its concrete type, chosen by BlockType. A block
				// of any other type is cleared from the list without being disposed.
				foreach (BlockBase block in Blocks)
				{
					switch (block.BlockType)
					{
					case BLOCK_TYPE.BLOCK_NORMAL:
						(block as BlockCanvasData).Dispose();
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						(block as BlockBranchData).Dispose();
						break;
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						(block as BlockContinuousData).Dispose();
						break;
					}
				}
				Blocks.Clear();
			}
			return result;
		}
	}
}
