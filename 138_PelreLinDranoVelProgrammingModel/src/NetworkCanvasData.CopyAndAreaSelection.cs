/*
 * Copies, selects, deletes, re-identifies and navigates the blocks of one network canvas, where a
 * block is a normal element, a branch or a continuous group nested as a tree through BlockParts. A
 * multi-selection can start from a shift-click, from a start/end ID pair, or from a dragged
 * rectangle. A rectangle is turned into the first and last intersecting element IDs and then
 * handled as a start/end pair: FindAreaBlocks gathers the blocks, CalculateSelectedArea bounds
 * them, and eventObject is told the new area. The selection methods share the selectedAreaBlocks,
 * SelectedArea and FirstSelectedBlock state. Arrow-key moves rebuild ObjsPosition and reset the
 * vertical-segment fields on every call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Programming.Model
{
	public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
	{
		#region 複製
		/// <summary>
		/// Deep-copies a branch block. Normal and continuous children are copied through the other
		/// overloads with the same isCreateNewID flag. Hit-rect and branch-line parts are rebuilt
		/// rather than copied. Children whose BlockType is neither normal nor continuous, and
		/// branch parts of any other object type, are not carried over.
		/// </summary>
		private BlockBranchData CopyBlock(BlockBranchData srcBlock, bool isCreateNewID = true)
		{
			// The ID is chosen once so that the block and every rebuilt branch part share it,
			// whether it is a new ID or the source's.
			long blockID = isCreateNewID ? Utilities.GetUUID() : srcBlock.ID;
			List<ObjectBase> blockParts = new List<ObjectBase>();
			foreach (BlockBase b in srcBlock.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						{
							// Each child copy decides its own ID from the same flag, so with
							// isCreateNewID true the whole subtree gets new IDs.
							BlockCanvasData block = CopyBlock(b as BlockCanvasData, isCreateNewID);
							blockParts.Add(block);
						}
						break;
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						{
							BlockContinuousData block = CopyBlock(b as BlockContinuousData, isCreateNewID);
							blockParts.Add(block);
						}
						break;
				}
			}
			List<ObjectBase> branchParts = new List<ObjectBase>();
			foreach (IObject item in srcBlock.BranchParts)
			{
				var type = item.ObjectType;
				switch (type)
				{
					case OBJECT_TYPE.OBJECT_HIT_RECT:
						{
							ObjHitRect newItem = item as ObjHitRect;
							// Rebuilt hit rects take blockID, not the source part's ID, so they
							// always carry the ID of the block that owns them.
							ObjHitRect obj = new ObjHitRect(blockID, newItem.HitType)
							{ ParentNetwork = this };
							obj.ParentObjectType = srcBlock.ObjectType;
							obj.X = newItem.X;
							obj.Y = newItem.Y;
							// A width of negative infinity, which is what Rect.Empty holds,
							// becomes 0 in the copy. Any other width is copied unchanged.
							obj.Width = newItem.Width == double.NegativeInfinity ? 0 : newItem.Width;
							obj.Height = newItem.Height;
							branchParts.Add(obj);
						}
						break;
					case OBJECT_TYPE.OBJ_BRANCH:
						{
							ObjBranchLine newItem = item as ObjBranchLine;
							ObjBranchLine obj = new ObjBranchLine(blockID, newItem.HitType, true)
							{ ParentNetwork = this };
							obj.X = newItem.X;
							obj.Y = newItem.Y;
							obj.Width = newItem.Width;
							obj.Height = newItem.Height;
							obj.Visibility = newItem.Visibility;
							obj.FoldingOutVisibility = newItem.FoldingOutVisibility;
							branchParts.Add(obj);
						}
						break;
				}
			}

			// The copied children are built before the branch that owns them, so their Parent
			// links can only be set once the branch exists.
			BlockBranchData data = new BlockBranchData(blockID, blockParts, OBJECT_TYPE.OBJ_BRANCH, branchParts);
			data.X = srcBlock.X;
			data.Y = srcBlock.Y;
			data.Width = srcBlock.Width;
			data.Height = srcBlock.Height;
			data.IsExistCloseBranch = srcBlock.IsExistCloseBranch;
			data.IsTopOutlinkBranch = srcBlock.IsTopOutlinkBranch;
			data.IsTopInlinkBranchOnLastPosision = srcBlock.IsTopInlinkBranchOnLastPosision;
			// Each direct child's Parent is pointed at the new block. The recursive copies only
			// set the parents of their own children, so without this loop the direct children
			// would keep no link to the copy.
			foreach (ObjectBase b in blockParts)
			{
				(b as BlockBase).Parent = data;
			}


			return data;
		}

		/// <summary>
		/// Same pattern as the branch overload, for a continuous block: normal and branch children
		/// are copied recursively, and continuous children nested directly inside are skipped.
		/// </summary>
		private BlockContinuousData CopyBlock(BlockContinuousData srcBlock, bool isCreateNewID = true)
		{
			List<ObjectBase> blockParts = new List<ObjectBase>();
			foreach (BlockBase b in srcBlock.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						{
							BlockCanvasData block = CopyBlock(b as BlockCanvasData, isCreateNewID);
							blockParts.Add(block);
						}
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						{
							BlockBranchData block = CopyBlock(b as BlockBranchData, isCreateNewID);
							blockParts.Add(block);
						}
						break;
				}
			}

			BlockContinuousData data = new BlockContinuousData(
				isCreateNewID ? Utilities.GetUUID() : srcBlock.ID
				, blockParts, OBJECT_TYPE.OBJ_CONTINUEBLOCK);
			data.X = srcBlock.X;
			data.Y = srcBlock.Y;
			data.Width = srcBlock.Width;
			data.Height = srcBlock.Height;
			foreach (ObjectBase b in blockParts)
			{
				(b as BlockBase).Parent = data;
			}
			return data;
		}

		#endregion

		#region 多選
		/// <summary>
		/// 更新多選範圍
		/// </summary>
		public Rect RefreshActiveAreaSelection()
		{
			// A null or empty selection returns Rect.Empty and leaves SelectedArea as it was.
			// Otherwise SelectedArea is recomputed from the stored blocks.
			if (selectedAreaBlocks != null && selectedAreaBlocks.Count > 0)
			{
				SelectedArea = CalculateSelectedArea(selectedAreaBlocks);
				return SelectedArea;
			}
			return Rect.Empty;
		}

		/// <summary>
		/// 更新多選範圍(shiftKey及狹義jump選取)
		/// </summary>
		/// <param name="selectedBlocks"></param>
		/// <returns></returns>
		public bool UpdateActiveAreaShape(List<ObjectBase> selectedBlocks)
		{
			// 初始化
			SelectedArea = Rect.Empty;
			if (selectedAreaBlocks == null)
			{
				selectedAreaBlocks = new List<ObjectBase>();
			}

			// The caller's list object itself is stored, not a copy, so later changes the caller
			// makes to it show up in the selection. A null list throws in CalculateSelectedArea.
			selectedAreaBlocks = selectedBlocks;
			// An empty list gives Rect(0,0,0,0), which does not equal Rect.Empty, so the handler
			// is still called and true is returned.
			SelectedArea = CalculateSelectedArea(selectedAreaBlocks);
			if (SelectedArea != Rect.Empty)
			{
				// Listeners are only told about a non-empty area. The method's result reports the
				// same test.
				eventObject.OnUpdateActiveAreaShapeHandler(ID, SelectedArea);
			}

			return (SelectedArea != Rect.Empty);
		}

		/// <summary>
		/// 更新多選範圍(jump選取)
		/// </summary>
		/// <param name="startBlockID"></param>
		/// <param name="endBlockID"></param>
		/// <returns></returns>
		public bool UpdateActiveAreaShape(long startBlockID, long endBlockID)
		{
			// Both IDs must resolve to blocks of this network. If either is missing, the area is
			// cleared and the handler still runs with Rect.Empty so that listeners receive the
			// cleared state.
			BlockBase startBlock = FindBlockByUUID(startBlockID) as BlockBase;
			BlockBase endBlock = FindBlockByUUID(endBlockID) as BlockBase;
			if (startBlock != null && endBlock != null)
			{
				// The blocks FindAreaBlocks returns for the pair replace the stored selection
				// entirely.
				selectedAreaBlocks = FindAreaBlocks(startBlock, endBlock);
				SelectedArea = CalculateSelectedArea(selectedAreaBlocks);
				if (SelectedArea != Rect.Empty)
				{
					eventObject.OnUpdateActiveAreaShapeHandler(ID, SelectedArea);
				}
			}
			else
			{
				SelectedArea = Rect.Empty;
				eventObject.OnUpdateActiveAreaShapeHandler(ID, SelectedArea);
			}

			return (SelectedArea != Rect.Empty);
		}

		/// <summary>
		/// 用 rangeSelectionFrame 的範圍來更新多選區
		/// </summary>
		/// <param name="areaRect">rangeSelectionFrame 的範圍</param>
		/// <returns>有無成功</returns>
		public bool UpdateActiveAreaShape(Rect areaRect)
		{
			// Returns whether start and end IDs were found, not whether the later jump update
			// produced an area.
			long startBlockID = 0, endBlockID = 0;
			bool result = GetAreaIDs(areaRect, ref startBlockID, ref endBlockID);
			if (result)
			{
				UpdateActiveAreaShape(startBlockID, endBlockID);
			}
			return result;
		}

		/// <summary>
		/// Walks the top-level normal and branch blocks in list order, filling start and end
		/// through the overloads. Zero means "not found", and the ID checks at the end require two
		/// distinct elements. For example, a rectangle touching only element 42 gives start = end =
		/// 42 and returns false.
		/// </summary>
		private bool GetAreaIDs(Rect areaRect, ref long startBlockID, ref long endBlockID)
		{
			startBlockID = 0; endBlockID = 0;
			foreach (BlockBase b in this.Blocks)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						GetAreaIDs(b as BlockCanvasData, areaRect, ref startBlockID, ref endBlockID);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						GetAreaIDs(b, areaRect, ref startBlockID, ref endBlockID);
						break;
				}
			}
			return startBlockID != 0 && endBlockID != 0 && startBlockID != endBlockID;
		}

		/// <summary>
		/// Descends into branch and continuous children, keeping the same document order so that
		/// "first" and "last" stay consistent across nesting.
		/// </summary>
		private void GetAreaIDs(BlockBase block, Rect areaRect, ref long startBlockID, ref long endBlockID)
		{
			foreach (BlockBase b in block.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						GetAreaIDs(b as BlockCanvasData, areaRect, ref startBlockID, ref endBlockID);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						GetAreaIDs(b, areaRect, ref startBlockID, ref endBlockID);
						break;
				}
			}
		}

		/// <summary>
		/// Only element parts of the listed object types count. The first intersecting part fixes
		/// startBlockID, and every later one overwrites endBlockID, so the end is the last hit in
		/// traversal order. Part IDs equal their block's ID because of UpdateNormalBlockID and
		/// CopyBlock.
		/// </summary>
		private void GetAreaIDs(BlockCanvasData block, Rect areaRect, ref long startBlockID, ref long endBlockID)
		{
			foreach (IObject objBase in block.BlockParts)
			{
				var type = objBase.ObjectType;
				switch (type)
				{
					case OBJECT_TYPE.OBJ_BitOperation:
					case OBJECT_TYPE.OBJ_EXPRESSION:
					case OBJECT_TYPE.OBJ_COUNTER:
					case OBJECT_TYPE.OBJ_TON:
					case OBJECT_TYPE.OBJ_TP:
					case OBJECT_TYPE.OBJ_FORMATTEXT:
					case OBJECT_TYPE.OBJ_DOWN_MOVE:
					case OBJECT_TYPE.OBJ_UP_MOVE:
					case OBJECT_TYPE.OBJ_ADDR_TEXT:
					case OBJECT_TYPE.OBJ_DATATEXT:
						IBoundary boundary = objBase as IBoundary;
						// WPF's Rect.IntersectsWith treats rectangles whose edges only touch as
						// intersecting.
						if (areaRect.IntersectsWith(new Rect(boundary.X, boundary.Y, boundary.Width, boundary.Height)))
						{
							if (startBlockID == 0)
							{
								startBlockID = objBase.ID;
							}
							endBlockID = objBase.ID;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Shift-click extension of a selection. SelectedArea is cleared first, so without Shift,
		/// or when no range can be built, Rect.Empty is returned.
		/// </summary>
		private Rect HitMultiSelectionAction(object sender, MouseButtonEventArgs e)
		{
			// 初始化
			SelectedArea = Rect.Empty;
			if (selectedAreaBlocks == null)
			{
				selectedAreaBlocks = new List<ObjectBase>();
			}

			// current block
			if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
			{
				long blockID = this.ID, UUID = 0;
				long clickBlockID = 0;
				bool isClosedSelected = false;
				// The handler fills blockID and UUID with the active shape's owner and element.
				// When it returns true, UUID becomes the new anchor and the old selection is
				// dropped. Otherwise, an existing selection keeps the current anchor.
				bool isScrollNetwork = eventObject.OnGetActiveShapeBlockIDHandler(ref blockID, ref UUID);
				if (isScrollNetwork)
				{
					FirstSelectedBlock = UUID;
					SelectedAreaBlocks.Clear();
				}
				else
				{
					if (selectedAreaBlocks.Count > 0)
					{
						isClosedSelected = true;
					}
				}


				if (isScrollNetwork || isClosedSelected)
				{
					// The sender must be an IObject whose ID is the clicked element.
					clickBlockID = (sender as IObject).ID;
					// Only proceeds when the active shape belongs to this network and the click is
					// on a different element than the anchor.
					if (blockID == this.ID && FirstSelectedBlock != clickBlockID)
					{
						BlockBase firstBlock = FindBlockByUUID(FirstSelectedBlock) as BlockBase;
						BlockBase endBlock = FindBlockByUUID(clickBlockID) as BlockBase;
						// If the anchor is not in this network but an area selection is active for
						// this same shape owner, the anchor is replaced by the top-left block
						// reported for the first stored selected block.
						if (firstBlock == null && eventObject.IsActiveAreaSelectionHandler())
						{
							long shapeBlockID = 0, shapeUUID = 0;
							eventObject.OnGetActiveShapeBlockIDHandler(ref shapeBlockID, ref shapeUUID);
							if (blockID == shapeBlockID)
							{
								firstBlock = eventObject.FindTopLeftBlockObject(SelectedAreaBlocks[0] as BlockBase) as BlockBase;
							}
						}
						// Without both ends, SelectedArea stays Rect.Empty and the previous
						// selectedAreaBlocks is kept.
						if (firstBlock != null && endBlock != null)
						{
							selectedAreaBlocks = FindAreaBlocks(firstBlock, endBlock);
							SelectedArea = CalculateSelectedArea(selectedAreaBlocks);
						}
					}


				}
			} // 若有按 shiftKey 才記錄
			return SelectedArea;
		}

		/// <summary>
		/// 本次(步驟)有選取到的多選區左上Point
		/// </summary>
		/// <param name="blocks"></param>
		/// <returns></returns>
		public Rect CalculateSelectedArea(List<ObjectBase> blocks)
		{
			// Bounding rectangle of the given blocks, recursing into branch and continuous blocks
			// through the ref overload, which shares topLeft. For example, blocks (10,20,30,40)
			// and (50,15,20,10) give topLeft (10,15) and rightBottom (70,60), so the result is
			// (10,15,60,45).
			Rect rect = new Rect(0, 0, 0, 0);
			if (blocks.Count == 0)
			{
				return rect;
			}
			Point topLeft = new Point(0, 0);
			Point rightBottom = new Point(0, 0);
			List<ObjectBase> normalBlocks = new List<ObjectBase>();
			foreach (BlockBase item in blocks)
			{
				var type = item.BlockType;
				switch (type)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						{
							if (topLeft.X == 0 || topLeft.X > item.X)
							{
								// topLeft.X >= item.X 判斷時若有區塊 X、Y 座標一樣會找錯對應
								topLeft.X = item.X; // 若有取到分支線的X座標無調整到元素直接設定當作最左
							}
							// 上移動特例(分支線傳回元素調整)
							if ((item as BlockCanvasData).ObjectType == OBJECT_TYPE.OBJ_DOWN_MOVE || (item as BlockCanvasData).ObjectType == OBJECT_TYPE.OBJ_UP_MOVE)
							{
								// Up- and down-move elements take their top from their OBJ_LINE
								// part instead of the block's Y. If that part is missing, this
								// block does not move the top at all.
								var line = (item as BlockCanvasData).FindBlockPart(OBJECT_TYPE.OBJ_LINE, HIT_TYPE.HIT_NONE) as IBoundary;
								if (line != null && (topLeft.Y == 0 || topLeft.Y > line.Y))
								{
									topLeft.Y = line.Y; // 若有取到分支線Y座標調整到元素直接設定當作最上
								}
							}
							else if (topLeft.Y == 0 || topLeft.Y > item.Y)
							{
								// topLeft.Y >= item.Y 判斷時若有區塊 X、Y 座標一樣會找錯對應
								topLeft.Y = item.Y;
							}
							if (rightBottom.X < (item.X + item.Width))
							{
								rightBottom.X = item.X + item.Width;
							}
							if (rightBottom.Y < (item.Y + item.Height))
							{
								rightBottom.Y = item.Y + item.Height;
							}
							normalBlocks.Add(item);
						}
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						{
							// Nested blocks update topLeft in place through ref and return their
							// own bottom-right corner, which is merged here by taking the maximum.
							Point rb = CalculateSelectedArea(item, ref normalBlocks, ref topLeft);
							if (rightBottom.X < rb.X)
							{
								rightBottom.X = rb.X;
							}
							if (rightBottom.Y < rb.Y)
							{
								rightBottom.Y = rb.Y;
							}
						}
						break;
				}
			}

			// 區域化選擇範圍
			rect.X = topLeft.X;
			rect.Y = topLeft.Y;
			rect.Width = rightBottom.X - rect.X;
			// The height is clipped to the network's bottom edge. For example, with network Y=0
			// and Height=50, rightBottom.Y=60 and rect.Y=15 give a height of 35, not 45.
			if (rightBottom.Y > (this.Y + this.Height))
			{
				// 區域最大範圍
				rect.Height = ((this.Y + this.Height) - rect.Y);
			}
			else
			{
				rect.Height = rightBottom.Y - rect.Y;
			}

			return rect;
		}
		#endregion

		/// <param name="currBlockID">當下的物件</param>
		/// <param name="hitType">設定傳出物件及 direction</param>
		/// <returns></returns>
		public long GetCurrentBlockByHitType(long currBlockID, HIT_TYPE hitType)
		{
			long _currblockID = currBlockID;
			BlockBase activeBlock = null, activeObj = null;
			int blockIndex = FindBlockIndex(currBlockID, hitType, ref activeBlock, ref activeObj);
			List<ObjectBase> blockList = GetCurrentBlockList(activeBlock);
			// An index equal to the count of the parent's list is taken to mean there is no next
			// position, so the current ID is kept.
			if (blockIndex == blockList.Count)
			{
				_currblockID = currBlockID;
			}
			else
			{
				INSERT_DIRECTION direction = Utilities.GetDirection(hitType, true);
				if (direction == INSERT_DIRECTION.IDIR_RIGHT)
				{
					BlockBase block = FindNextBlockBaseInSameGroupByInstance(activeObj);
					if (block != null && block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
					{
						_currblockID = block.ID;
					}
				}
				else
				{
					_currblockID = currBlockID;
				}
			}


			return _currblockID;
		}


		/// <summary>
		/// 刪除群組區塊(全選時otherBlockList不會有任何OBJ結尾物件)
		/// </summary>
		/// <param name="blockIDList"></param>
		public void DeleteGroupBlock(List<long> blockIDList)
		{
			// For each ID in order, the canvas is updated before the block is removed from the
			// model.
			if (blockIDList.Count == 0) { return; }
			foreach (long id in blockIDList)
			{
				OnDeleteBlockUpdateToCanvas(id);
				DeleteBlock(id);
			}
		}

		/// <summary>
		/// Deletes a contiguous run of siblings. Each end may be a normal block or a branch block.
		/// Both indexes are the finder result minus one, then compared with zero-based positions in
		/// the list of the start's parent. A continuous end resolves to index 0. Both IDs must
		/// exist, or the BlockType access throws.
		/// </summary>
		public void DeleteGroupBlock(long startBlockID, long endBlockID)
		{
			BlockBase startBlock = FindBlockByUUID(startBlockID) as BlockBase;
			if (startBlock == null)
			{
				startBlock = FindBranchBlockByUUID(startBlockID) as BlockBase;
			}
			BlockBase startParent = null;
			int startIdx = startBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL ?
				FindBlockIndex(startBlock.ID, HIT_TYPE.HIT_NONE, ref startParent, ref startBlock) - 1 :
				startBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH ?
				FindBranchBlockIndex(startBlock.ID, ref startParent) - 1 : 0;
			List<ObjectBase> blockList = GetCurrentBlockList(startParent);

			BlockBase endBlock = FindBlockByUUID(endBlockID) as BlockBase;
			if (endBlock == null)
			{
				endBlock = FindBranchBlockByUUID(endBlockID) as BlockBase;
			}
			int endIdx = endBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL ?
				FindBlockIndex(endBlock.ID, HIT_TYPE.HIT_NONE, ref startParent, ref endBlock) - 1 :
				endBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH ?
				FindBranchBlockIndex(endBlock.ID, ref startParent) - 1 : 0;

			DeleteGroupBlock(blockList, startIdx, endIdx);
		}


		/// <summary>
		/// The range is inclusive. For example, startIdx 1 and endIdx 3 in a list of five blocks
		/// covers positions 1, 2 and 3. IDs are collected first so that the enumeration over
		/// blockList finishes before any DeleteBlock call.
		/// </summary>
		private void DeleteGroupBlock(List<ObjectBase> blockList, int startIdx, int endIdx)
		{
			int i = 0;
			List<long> deleteIDs = new List<long>();
			foreach (BlockBase b in blockList)
			{
				if (startIdx <= i && i <= endIdx)
				{
					// Branch and continuous blocks at this level have their parts reached
					// through recursion.
					switch (b.BlockType)
					{
						case BLOCK_TYPE.BLOCK_NORMAL:
							deleteIDs.Add(b.ID);
							break;
						case BLOCK_TYPE.BLOCK_BRANCH:
						case BLOCK_TYPE.BLOCK_CONTINUOUS:
							DeleteGroupBlock(b, ref deleteIDs);
							break;
					}
				}
				i++;
			}

			foreach (long id in deleteIDs)
			{
				OnDeleteBlockUpdateToCanvas(id);
				DeleteBlock(id);
			}
		}


		/// <summary>
		/// Collects only normal block IDs from a subtree. Branch and continuous containers are
		/// walked but their own IDs are not added.
		/// </summary>
		private void DeleteGroupBlock(BlockBase block, ref List<long> deleteIDs)
		{
			foreach (BlockBase b in block.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						deleteIDs.Add(b.ID);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						DeleteGroupBlock(b, ref deleteIDs);
						break;
				}
			}
		}

		/// <summary>
		/// Runs the unbinding walk over this network's whole block list.
		/// </summary>
		public void UnBindingBlocks()
		{
			UnBindingBlocks(blocks);
		}

		/// <summary>
		/// Gives new IDs to every block of this network, for example after a paste.
		/// </summary>
		public void UpdateBlocksID()
		{
			UpdateBlocksID(blocks);
		}

		/// <summary>
		/// 更新區塊的ID(貼上功能將網路區塊原始ID更新，以免相同區塊貼上)
		/// </summary>
		/// <param name="blocks"></param>
		private void UpdateBlocksID(List<ObjectBase> blocks)
		{
			// At the top level only normal and branch blocks are visited. Continuous blocks are
			// reached only when nested inside a branch.
			foreach (BlockBase block in blocks)
			{
				BLOCK_TYPE blockType = block.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						UpdateNormalBlockID(block as BlockCanvasData);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						{
							// The branch and its branch parts get their ID first, then its
							// children are renumbered recursively.
							UpdateBranchBlockID(block as BlockBranchData);
							UpdateBlockID(block);
						}
						break;
				}
			}
		}

		/// <summary>
		/// 更新區塊的ID(貼上功能將區塊原始ID更新，以免相同區塊貼上)
		/// </summary>
		/// <param name="block"></param>
		private void UpdateBlockID(BlockBase block)
		{
			foreach (BlockBase b in block.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						UpdateNormalBlockID(b as BlockCanvasData);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						{
							UpdateBranchBlockID(b as BlockBranchData);
							UpdateBlockID(b);
						}
						break;
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						UpdateBlockID(b);
						break;
				}
			}
		}

		/// <summary>
		/// One value from Utilities.GetUUID is shared by the branch and all of its branch parts,
		/// keeping the rule that parts carry their owner's ID.
		/// </summary>
		private void UpdateBranchBlockID(BlockBranchData block)
		{
			long uuid = Utilities.GetUUID();
			block.ID = uuid;
			foreach (ObjectBase item in block.BranchParts)
			{
				((IObject)item).ID = uuid;
			}
		}

		/// <summary>
		/// The element and all of its parts share one new ID. That is why a part's ID can be passed
		/// to FindBlockByUUID, as done with _nextObj.ID when moving by arrow key.
		/// </summary>
		private void UpdateNormalBlockID(BlockCanvasData block)
		{
			long uuid = Utilities.GetUUID();
			block.ID = uuid;
			foreach (ObjectBase item in block.BlockParts)
			{
				((IObject)item).ID = uuid;
			}
		}

		/// <summary>
		/// Mirrors UpdateBlocksID's walk: a normal block gets UnBindingBlockHandler, and a branch
		/// gets its branch handler and then its children.
		/// </summary>
		private void UnBindingBlocks(List<ObjectBase> blocks)
		{
			foreach (BlockBase block in blocks)
			{
				BLOCK_TYPE blockType = block.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						UnBindingBlockHandler(block);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						{
							UnBindingBranchBlockHandler(block as BlockBranchData);
							UnBindingBlocks(block);
						}
						break;
				}
			}
		}

		private void UnBindingBlocks(BlockBase block)
		{
			foreach (BlockBase b in block.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						UnBindingBlockHandler(b);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						{
							UnBindingBranchBlockHandler(b as BlockBranchData);
							UnBindingBlocks(b);
						}
						break;
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						UnBindingBlocks(b);
						break;
				}
			}
		}

		/// <summary>
		/// The reverse of UnBindingBlocks, visiting blocks in the same order with the binding
		/// handlers.
		/// </summary>
		private void BindingBlocks(List<ObjectBase> blocks)
		{
			foreach (BlockBase block in blocks)
			{
				BLOCK_TYPE blockType = block.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						BindingBlockHandler(block);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						{
							BindingBranchBlockHandler(block as BlockBranchData);
							BindingBlocks(block);
						}
						break;
				}
			}
		}

		private void BindingBlocks(BlockBase block)
		{
			foreach (BlockBase b in block.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						BindingBlockHandler(b);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
						{
							BindingBranchBlockHandler(b as BlockBranchData);
							BindingBlocks(b);
						}
						break;
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						BindingBlocks(b);
						break;
				}
			}
		}

		/// <summary>
		/// 此分支點
		/// </summary>
		/// <param name="block"></param>
		/// <param name="normalBlocks"></param>
		/// <param name="minBoundaryP"></param>
		/// <returns></returns>
		private Point CalculateSelectedArea(BlockBase block, ref List<ObjectBase> normalBlocks, ref Point minBoundaryP)
		{
			Point rightBottom = new Point(0, 0);
			foreach (BlockBase b in block.BlockParts)
			{
				var blockType = b.BlockType;
				switch (blockType)
				{
					case BLOCK_TYPE.BLOCK_NORMAL:
						if (minBoundaryP.X == 0 || minBoundaryP.X > b.X)
						{
							minBoundaryP.X = b.X;
						}
						// 上移動特例(分支線傳回元素調整)
						if ((b as BlockCanvasData).ObjectType == OBJECT_TYPE.OBJ_DOWN_MOVE || (b as BlockCanvasData).ObjectType == OBJECT_TYPE.OBJ_UP_MOVE)
						{
							var line = (b as BlockCanvasData).FindBlockPart(OBJECT_TYPE.OBJ_LINE, HIT_TYPE.HIT_NONE) as IBoundary;
							if (line != null && (minBoundaryP.Y == 0 || minBoundaryP.Y > line.Y))
							{
								minBoundaryP.Y = line.Y; // 若有取到分支線Y座標調整到元素直接設定當作最上
							}
						}
						else if (minBoundaryP.Y == 0 || minBoundaryP.Y > b.Y)
						{
							minBoundaryP.Y = b.Y;
						}
						if (rightBottom.X < (b.X + b.Width))
						{
							rightBottom.X = b.X + b.Width;
						}
						if (rightBottom.Y < (b.Y + b.Height))
						{
							rightBottom.Y = b.Y + b.Height;
						}
						normalBlocks.Add(b);
						break;
					case BLOCK_TYPE.BLOCK_BRANCH:
					case BLOCK_TYPE.BLOCK_CONTINUOUS:
						Point rb = CalculateSelectedArea(b, ref normalBlocks, ref minBoundaryP);
						if (rightBottom.X < rb.X)
						{
							rightBottom.X = rb.X;
						}
						if (rightBottom.Y < rb.Y)
						{
							rightBottom.Y = rb.Y;
						}
						break;
				}
			}

			return rightBottom;
		}


		/// <summary>
		/// 用方向鍵移動時需要考慮區段行分節的問題，因此將將本來同一個 x 座標的物件群分列群組
		/// </summary>
		/// <param name="e"></param>
		/// <param name="blockID">儘量是用 objectID，找不到或為空代表目前無物件被ClickOn</param>
		/// <param name="focusArea">目前該移到的 focus </param>
		/// <param name="isFindingInSameNetwork">給 Search 用</param>
		/// <returns></returns>
		public bool OnMoveToNextPositionByDirectionKey(KeyEventArgs e, long blockID, Rect focusArea, bool isFindingInSameNetwork = true)
		{
			bool res = false;

			// Keys other than the four arrows leave IDIR_EMPTY, which is still passed on to the
			// search.
			MOVE_DIRECTION move_dir = MOVE_DIRECTION.IDIR_EMPTY;

			if (e.Key == Key.Left)
			{
				move_dir = MOVE_DIRECTION.IDIR_LEFT;
			}
			else if (e.Key == Key.Right)
			{
				move_dir = MOVE_DIRECTION.IDIR_RIGHT;
			}
			else if (e.Key == Key.Up)
			{
				move_dir = MOVE_DIRECTION.IDIR_UP;
			}
			else if (e.Key == Key.Down)
			{
				move_dir = MOVE_DIRECTION.IDIR_DOWN;
			}

			// Returns true only when the found object led to a focus or selection call.
			IObject _nextObj = FindNextObjectByDirection(blockID, move_dir, focusArea, isFindingInSameNetwork);
			if (_nextObj != null)
			{
				BlockCanvasData _nextParent = FindBlockByUUID(_nextObj.ID) as BlockCanvasData;
				// noExecuteEvent means only change focus and don't excute function key up event
				if (_nextObj.ObjectType == OBJECT_TYPE.OBJ_BitOperation
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_EXPRESSION
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_COUNTER
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_TON
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_TP
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_FORMATTEXT
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_ADDR_TEXT
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_DOWN_MOVE
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_UP_MOVE
					|| _nextObj.ObjectType == OBJECT_TYPE.OBJ_DATATEXT)
				{
					OnFocusOnBlock(_nextParent, false);
					res = true;
				}
				else if (_nextObj.ObjectType == OBJECT_TYPE.OBJECT_HIT_RECT)
				{
					// 假如是由空白塊改回到corner的地方
					if ((_nextObj as ObjHitRect).HitType == HIT_TYPE.HIT_TOPLEFTSQUARE
						|| (_nextObj as ObjHitRect).HitType == HIT_TYPE.HIT_INLINK_BRANCH
						|| (_nextObj as ObjHitRect).HitType == HIT_TYPE.HIT_TOPRIGHTSQUARE
						|| (_nextObj as ObjHitRect).HitType == HIT_TYPE.HIT_OUTLINK_BRANCH)
					{
						// A corner or link hit rect selects the matching branch line of its branch
						// block, with no mouse event. If the branch block is not found, nothing
						// happens and the result stays false.
						BlockBranchData branchBlock = FindBranchBlockByUUID((_nextObj as ObjHitRect).ID) as BlockBranchData;
						if (branchBlock != null)
						{
							IObject linePart = branchBlock.FindBranchObject(OBJECT_TYPE.OBJ_BRANCH, (_nextObj as ObjHitRect).HitType); // 對應的branchLine
							OnObjHitSelectHandler(linePart, null);
							res = true;
						}
					}
					// branchline
					else
					{
						// The timestamp is only the millisecond component of the current time, so
						// it is a value from 0 to 999.
						int _tick = (int)(new TimeSpan(DateTime.Now.Ticks)).Milliseconds;
						MouseButtonEventArgs _mouseEvent = new MouseButtonEventArgs(Mouse.PrimaryDevice, _tick, MouseButton.Left);
						// Other hit rects select their element's line part in the direction given
						// by the hit type, through a synthesized left-button event.
						IObject linePart = _nextParent.FindBlockLinePart(Utilities.GetDirection(((_nextObj as ObjHitRect).HitType), true));
						OnObjHitSelectHandler(linePart, _mouseEvent);
						res = true;
					}

				}
			}
			return res;
		}

		/// <summary>
		/// 用方向鍵移動時需要考慮區段行分節的問題，因此將將本來同一個 x 座標的物件群分列群組
		/// </summary>
		/// <param name="currBlockID">給 Search 用</param>
		/// <param name="direction"></param>
		/// <param name="focusArea"></param>
		/// <param name="isFindingInSameNetwork">給 Search 用</param>
		/// <returns></returns>
		public IObject FindNextObjectByDirection(long currBlockID, MOVE_DIRECTION direction, Rect focusArea, bool isFindingInSameNetwork)
		{

			// When searching within this network, an ID that matches neither an element nor a
			// branch block returns null before any state is touched.
			IObject result = null;
			// 如果已經全部都是空白塊則不做任何處理
			BlockCanvasData blockParent = FindBlockByUUID(currBlockID) as BlockCanvasData;
			BlockBranchData branchBlock = FindBranchBlockByUUID(currBlockID) as BlockBranchData;
			if (isFindingInSameNetwork == true && blockParent == null && branchBlock == null)
			{
				return result;
			}

			// The vertical-segment state and ObjsPosition are rebuilt on every call, so no result
			// depends on an earlier move.
			ClearVerticalSegmentRecords();

			// 每次都要 reference objectPositionTable
			RefreshObjectPositionReferenceTable(ref ObjsPosition, direction);

			// The probe point depends on the direction. For example, with focusArea
			// (100,40,60,20): left uses (100,40), right (160,40), up (100,50) and down (130,50).
			if (direction == MOVE_DIRECTION.IDIR_LEFT)
			{
				Point center = new Point(focusArea.X, focusArea.Y);
				result = FindLeftObject(center, DiffYPosThreshhold, ObjsPosition);
			}
			else if (direction == MOVE_DIRECTION.IDIR_RIGHT)
			{
				Point center = new Point(focusArea.X + focusArea.Width, focusArea.Y);
				result = FindRightObject(center, DiffYPosThreshhold, ObjsPosition);
			}
			else if (direction == MOVE_DIRECTION.IDIR_UP)
			{
				Point center = new Point(focusArea.X, focusArea.Y + focusArea.Height / 2.0);
				result = FindUpObject(currBlockID, center, ObjsPosition, isFindingInSameNetwork);
			}
			else if (direction == MOVE_DIRECTION.IDIR_DOWN)
			{
				Point center = new Point(focusArea.X + focusArea.Width / 2.0, focusArea.Y + focusArea.Height / 2.0);
				result = FindDownObject(currBlockID, center, focusArea, ObjsPosition, isFindingInSameNetwork);
			}
			return result;
		}

		/// <summary>
		/// Marks the vertical-segment key Y points as calculated and resets the segment index to 0.
		/// </summary>
		private void InitialVerticalSegmentRecords()
		{
			isVerticalSegmentKeyYPointsCalculated = true;
			currVerticalSegmentIndex = 0;
		}

		/// <summary>
		/// Marks the key Y points as not calculated, so they have to be worked out again, and
		/// resets the segment index to 0.
		/// </summary>
		private void ClearVerticalSegmentRecords()
		{
			isVerticalSegmentKeyYPointsCalculated = false;
			currVerticalSegmentIndex = 0;
		}

	}
}
