/*
 * Models a tree of programming blocks whose BlockParts are either nested blocks (branch,
 * continuous or normal) or, inside a normal block, leaf drawing objects such as jumps, text and
 * hit markers. Nearly every method recurses the same way: branch and continuous blocks hand the
 * call to their child blocks, while normal blocks act on their own leaf parts. Counting, lookups,
 * insertion checks and hiding drag arrows all follow that walk. GetBlockUIObjs flattens the tree
 * into WPF elements. It builds each normal block's shapes once into BlockUIParts and
 * BlockUIPartsMap and refreshes them on later calls until ClearBlockUIObjs disposes and drops
 * them.
 */
using PelreLin.DranoVel.Programming.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Address;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Reflection;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// A block is also an ObjectBase, so it can sit inside another block's BlockParts. ObjectType
    /// tells nested blocks (OBJ_BLOCK) apart from leaf parts. BlockType has no setter here, so only
    /// an override can make it anything but the enum's default.
    /// </summary>
    public class BlockBase : ObjectBase, IBlock
    {
        /// <summary>
        /// Ordered children. Container blocks (branch, continuous) hold sub-blocks here, and many
        /// methods cast every entry to BlockBase. A normal block holds leaf objects instead.
        /// Positions matter to IsLastBlock, FindBlockPartIndex, FindBlockByIndexList and the split
        /// done by ReOrganizeBlockGroupsByGroupIndex.
        /// </summary>
        public List<ObjectBase> BlockParts;
        public bool IsShowRegisterCmnt;
        public BlockBase Parent;
        public bool IsOutLink;
        /// <summary>
        /// Backing store reused by Area. Since Rect is a struct, Area hands out a copy, and callers
        /// cannot alter the block through it.
        /// </summary>
        private Rect rect;
        private Point connectionStart;
        private Point connectionEnd;
        /// <summary>
        /// Fewest parts a split needs; with fewer than two, ReOrganizeBlockGroupsByGroupIndex
        /// returns null instead of groups.
        /// </summary>
        private const int MIN_SEPARATE_BLOCKS_UNIT = 2;
        /// <summary>
        /// Shape cache built on the first GetBlockUIParts call. Null means it is not built yet or
        /// was cleared by ClearBlockUIObjs, and either state triggers a rebuild.
        /// </summary>
        public List<UIElement> BlockUIParts;
        /// <summary>
        /// Maps each leaf part's UID to its shape, so later GetBlockUIParts calls refresh the same
        /// shapes and ClearBlockUIObjs can dispose them. It also holds the hit-direction shapes,
        /// which sit at the end of BlockUIParts.
        /// </summary>
        protected Dictionary<long, ShapeBase> BlockUIPartsMap;

        /// <summary>
        /// FindBlockObjectByGUID compares this through the long round trip, and treats Guid.Empty
        /// as the block having no Guid of its own.
        /// </summary>
        public virtual Guid CompilerRefGuid { get; set; }
        public bool IsMpsObj { get; set; }
        public virtual BLOCK_TYPE BlockType { get; }

        public virtual OBJECT_TYPE ObjectType { get; set; }

        /// <summary>
        /// Reads through to the first part with one of the five listed instruction types, so the
        /// block's vertical offset follows that shape. The stored field applies only when no such
        /// part exists. The setter writes the field either way, but the getter ignores the field
        /// whenever such a part is present.
        /// </summary>
        public override double YOffset
        {
            set
            {
                if (this.yOffset != value)
                    this.yOffset = value;
            }
            get
            {
                foreach (IObject obj in this.BlockParts)
                {
                    if ((obj.ObjectType == OBJECT_TYPE.OBJ_RECT_MCU_INST) ||
                        (obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE_MCU_INST) ||
                        (obj.ObjectType == OBJECT_TYPE.OBJ_POLYGON_MCU_INST) ||
                        (obj.ObjectType == OBJECT_TYPE.OBJ_FOCUS_RECT_MCU_INST) ||
                        (obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE_BUT_NOT_COIL_CONTACT))
                    {
                        return (obj as ObjectBase).YOffset;
                    }
                }
                return this.yOffset;
            }
        }

        /// <summary>
        /// Rebuilt from the current X, Y, Width and Height on every read, so it never goes stale. A
        /// negative Width or Height makes the Rect setter throw ArgumentException.
        /// </summary>
        public Rect Area
        {
            get
            {
                this.rect.X = X;
                this.rect.Y = Y;
                this.rect.Width = Width;
                this.rect.Height = Height;
                return this.rect;
            }
        }

        public bool Rendered { get; set; }

        /// <summary>
        /// Turns the numeric ID into a Guid with the same conversion that GetLong2Guid relies on,
        /// so the two forms can be compared.
        /// </summary>
        public Guid Guid()
        {
            return Utilities.LongToGuid(this.ID);
        }

        /// <summary>
        /// The getter returns a copy of the Point struct, so changing X on the result has no
        /// effect. Assign a whole Point; the setter copies its X and Y into the backing field.
        /// </summary>
        public Point ConnectionStart
        {
            get { return connectionStart; }
            set
            {
                if (this.connectionStart.X != value.X)
                    this.connectionStart.X = value.X;
                if (this.connectionStart.Y != value.Y)
                    this.connectionStart.Y = value.Y;
            }
        }

        /// <summary>
        /// 圖框起始 Y 座標 Offset 值
        /// </summary>
        public double ConnectionStartYOffset { get; set; }

        /// <summary>
        /// Same copy semantics as ConnectionStart: assign a whole Point to change it.
        /// </summary>
        public Point ConnectionEnd
        {
            get { return connectionEnd; }
            set
            {
                if (this.connectionEnd.X != value.X)
                    this.connectionEnd.X = value.X;
                if (this.connectionEnd.Y != value.Y)
                    this.connectionEnd.Y = value.Y;
            }
        }
        /// <summary>
        /// 實體指令宣告是否存在?
        /// </summary>
        public bool IsInstanceDecalreExist { get; set; }

        /// <summary>
        /// Copies the given parts into a fresh list, so later adds or removes on the caller's list
        /// do not reach this block. The part objects themselves are shared. A null list makes
        /// AddRange throw.
        /// </summary>
        public BlockBase(long objID, List<ObjectBase> objs, OBJECT_TYPE objType)
        {
            this.BlockParts = new List<ObjectBase>();
            this.BlockParts.AddRange(objs);
            this.ID = objID;
        }

        /// <summary>The destructor.</summary>
        ~BlockBase()
        {
        }

        /// <summary>
        /// Runs once, because the flag makes repeat calls return early. Parts are disposed only on
        /// the explicit path (disposing true), not from the finalizer, where they may already have
        /// been finalized. The base cleanup runs in both cases before the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            if (disposing)
            {
                foreach (ObjectBase obj in this.BlockParts)
                {
                    obj.Dispose();
                }
            }
            base.Dispose(disposing);
            _isDisposed = true;
        }

        /// <summary>
        /// Marks every jump in the subtree as conditional: normal blocks set their own jumps, and
        /// branch and continuous blocks recurse. Every part must be a BlockBase, since the foreach
        /// casts each one.
        /// </summary>
        public void UpdateCompilerInfoWithConditionalJump()
        {
            foreach (BlockBase obj in this.BlockParts)
            {
                switch (obj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL: { obj.UpdateCompilerInfo(JUMP_TYPE.JT_CONDITIONAL); break; }
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            obj.UpdateCompilerInfoWithConditionalJump();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 傳送跳躍的Type至編譯CS檔
        /// </summary>
        /// <param name="type"></param>
        public void UpdateCompilerInfo(JUMP_TYPE type)
        {

            // Touches only this block's direct parts, so it acts on a normal block holding ObjJump
            // leaves. The enum is stored as its int value.
            foreach (IObject obj in this.BlockParts)
            {
                if (obj.ObjectType == OBJECT_TYPE.OBJ_JUMP)
                    (obj as ObjJump).JumpType = (int)type;
            }
        }

        /// <summary>
        /// Counts the normal blocks in the subtree, with container blocks adding their own counts.
        /// For parts [normal, branch[normal, normal]] the result is 1 + 2 = 3. Block types outside
        /// the three cases add nothing.
        /// </summary>
        public int BlockCount()
        {
            int count = 0;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                switch (baseObj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL: { count++; break; }
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS: { count += baseObj.BlockCount(); break; }
                }
            }
            return count;
        }



        /// <summary>
        /// Counts normal blocks whose IsBreakPoint is set, recursing like BlockCount. Each normal
        /// block must be a BlockCanvasData, since the as-cast would otherwise give null and the
        /// property read would throw.
        /// </summary>
        public int BreakpointCount()
        {
            int count = 0;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                switch (baseObj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if ((baseObj as BlockCanvasData).IsBreakPoint)
                                count++;
                            break;
                        }
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS: { count += baseObj.BreakpointCount(); break; }
                }
            }
            return count;
        }

        /// <summary>
        /// Base blocks report unselected; FindSelectedBlocks only collects normal blocks whose
        /// override returns true.
        /// </summary>
        public virtual bool IsSelected()
        {
            return false;
        }


        /// <summary>
        /// 此Block是否已為最後一個Block
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsLastBlock(BlockBase block)
        {
            // Compares by reference against the final part. Callers invoke it only while iterating
            // BlockParts, so the list is never empty here.
            if (block == this.BlockParts[this.BlockParts.Count - 1])
                return true;
            else
                return false;
        }

        /// <summary>
        /// 判斷物件可否插入
        /// </summary>
        public virtual bool IsValidBlockInsertion(BlockBase currBlock, HIT_TYPE hitType, OBJECT_TYPE commandType, Dictionary<HIT_TYPE, List<OBJECT_TYPE>> allowRules,
            Dictionary<HIT_TYPE, List<OBJECT_TYPE>> rejectRules, Dictionary<HIT_TYPE, List<OBJECT_TYPE>> rejectBranchRules, bool isCheckRejectRules, long excludeObjID = 0, bool isLastChildBlock = false)
        {
            // Searches the subtree for the normal block whose ID matches currBlock, then asks
            // whether commandType may be dropped on its hit marker of type hitType. The loop stops
            // at the first success. counter is the 1-based position of the current child and tells
            // whether that child is the last in this container.
            bool isValidBlock = false;
            int counter = 0;

            foreach (BlockBase block in this.BlockParts)
            {
                if (isValidBlock)
                    break;

                counter++;

                if (block.ObjectType == OBJECT_TYPE.OBJ_BLOCK)
                {
                    switch (block.BlockType)
                    {
                        // 分支區塊
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            // The flag survives only if the caller's block was last and this
                            // branch is the last part here. The narrowed value also carries over
                            // to every later child of the loop.
                            isLastChildBlock = isLastChildBlock && IsLastBlock(block);
                            // A branch without its closing part drops the branch reject rules for
                            // everything beneath it by passing null.
                            if ((block as BlockBranchData).IsExistCloseBranch) //有B10
                              isValidBlock = block.IsValidBlockInsertion(currBlock, hitType, commandType, allowRules, rejectRules, rejectBranchRules, isCheckRejectRules, excludeObjID, isLastChildBlock);
                            else
                              isValidBlock = block.IsValidBlockInsertion(currBlock, hitType, commandType, allowRules, rejectRules, null, isCheckRejectRules, excludeObjID, isLastChildBlock);

                            break;

                        // 連續區塊
                        case BLOCK_TYPE.BLOCK_CONTINUOUS:
                            isValidBlock = block.IsValidBlockInsertion(currBlock, hitType, commandType, allowRules, rejectRules, rejectBranchRules, isCheckRejectRules, excludeObjID, isLastChildBlock);
                            break;

                        // 一般區塊
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            // Only the target block is examined; excludeObjID lets a caller skip
                            // one block even when it is the target.
                            if (block.ID == excludeObjID || currBlock.ID != block.ID)
                                continue;
                            // Within the target, the first hit marker of the requested type that
                            // passes the rule check ends the search.
                            foreach (IObject obj in block.BlockParts)
                            {
                                if (obj.ObjectType == OBJECT_TYPE.OBJ_HIT_DIRECTION && hitType == (obj as ObjHitDirection).HitType)
                                {
                                    // Reject rules apply when this child is not the last in the
                                    // container, or when the caller forces them. With three
                                    // children, positions 1 and 2 give counter < 3 and always
                                    // check rejects. Position 3 checks them only when
                                    // isCheckRejectRules is true.
                                    if (this.IsValidInsertion((obj as ObjHitDirection).HitType, commandType, allowRules, rejectRules, rejectBranchRules, (counter < BlockParts.Count) || isCheckRejectRules, isLastChildBlock)) //檢查是否B10
                                    {
                                        isValidBlock = true;
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // A part whose ObjectType is not OBJ_BLOCK is matched on its hit markers
                    // alone, without the ID test. Here reject rules depend only on position, not
                    // on isCheckRejectRules.
                    foreach (IObject obj in block.BlockParts)
                    {
                        if (obj.ObjectType == OBJECT_TYPE.OBJ_HIT_DIRECTION && hitType == (obj as ObjHitDirection).HitType)
                        {
                            isLastChildBlock = isLastChildBlock && IsLastBlock(block);
                            if (this.IsValidInsertion((obj as ObjHitDirection).HitType, commandType, allowRules, rejectRules, rejectBranchRules, (counter < BlockParts.Count), isLastChildBlock))
                            {
                                isValidBlock = true;
                                break;
                            }
                        }
                    }
                }
            }

            return isValidBlock;
        }

        /// <summary>
        /// Rules are checked in a fixed order: an allowed command on the last child wins outright,
        /// then a branch reject, then an ordinary reject when enabled, then the allow list.
        /// Anything else is invalid. A hit type missing from a dictionary means that dictionary
        /// sets no rule for it, and allowRules must not be null. Example: a command C both allowed
        /// and branch-rejected for hit X gives true when isLastChildBlock is set and false
        /// otherwise.
        /// </summary>
        public bool IsValidInsertion(HIT_TYPE currObjHitType, OBJECT_TYPE instObjType, Dictionary<HIT_TYPE, List<OBJECT_TYPE>> allowRules,
            Dictionary<HIT_TYPE, List<OBJECT_TYPE>> rejectRules, Dictionary<HIT_TYPE, List<OBJECT_TYPE>> rejectBranchRules, bool isCheckRejectRules, bool isLastChildBlock)
        {
            bool isValid = false;

            if (isLastChildBlock && allowRules.ContainsKey(currObjHitType) && allowRules[currObjHitType].Contains(instObjType))
            {
                return true;
            }

            // 檢查 Branch 拒絕規則
            if (rejectBranchRules != null && rejectBranchRules.ContainsKey(currObjHitType) && rejectBranchRules[currObjHitType].Contains(instObjType))
            {
                // Reached when the branch list rejects the command. rejectBranchRules may be null,
                // which callers pass when the enclosing branch has no closing part.
                return false;
            }

            // 可放區檢查 (需檢查 reject 規則)
            if (isCheckRejectRules && rejectRules.ContainsKey(currObjHitType) && rejectRules[currObjHitType].Contains(instObjType))
            {
                // Reached only when isCheckRejectRules is true. Short-circuiting keeps rejectRules
                // unread otherwise, so it may then be null.
                return false;
            }
            else
            {
                if (allowRules.ContainsKey(currObjHitType) && allowRules[currObjHitType].Contains(instObjType))
                {
                    isValid = true;
                }
            }

            return isValid;
        }


        /// <summary>
        /// Hides drag hints across the subtree: hit-direction markers in normal blocks and the top
        /// and bottom hit rectangles of closed branches. counter is 1-based, so BlockParts[counter]
        /// is the sibling after the current part. Recursive calls use the default, so
        /// isLeaveDragging only affects branches that are direct children here.
        /// </summary>
        public void HideAllDraggingArrow(bool isLeaveDragging = false)
        {
            int counter = 0;

            foreach (IObject obj in this.BlockParts)
            {
                counter++;

                if (obj.ObjectType == OBJECT_TYPE.OBJ_BLOCK)
                {
                    switch ((obj as BlockBase).BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            {
                                foreach (BlockBase block in (obj as BlockBase).BlockParts)
                                {
                                    block.HideAllDraggingArrow();
                                }

                                // Branch children are processed before this check, so an open
                                // branch still gets its children's arrows hidden.
                                BlockBranchData branchBlock = (obj as BlockBranchData);
                                if (!branchBlock.IsExistCloseBranch)
                                    break;

                                BlockBase nextBlock = null;
                                if (counter < BlockParts.Count)
                                    nextBlock = BlockParts[counter] as BlockBase;

                                if (isLeaveDragging)
                                {
                                    IObject upHitbranchObj = branchBlock.FindBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.Object2Top);
                                    IObject downHitbranchObj = branchBlock.FindBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.Object2Bottom);

                                    // When leaving a drag, a closed branch followed by another
                                    // closed branch keeps its bottom rectangle visible while the
                                    // top one is hidden. Otherwise both are hidden.
                                    if ((nextBlock != null) && (nextBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH) && (nextBlock as BlockBranchData).IsExistCloseBranch)
                                    {
                                        if (upHitbranchObj != null)
                                        {
                                            ObjHitRect upHitRectObj = (upHitbranchObj as ObjHitRect);

                                            if (upHitRectObj.RenderingShape != null)
                                            {
                                                ShapeHitRect upShapeHitRect = (upHitRectObj.RenderingShape as ShapeHitRect);
                                                if (upShapeHitRect != null)
                                                {
                                                    upShapeHitRect.Visibility = Visibility.Hidden;
                                                    upShapeHitRect.OnMouseLeave();
                                                    upShapeHitRect.InvalidateVisual();
                                                }
                                            }
                                        }

                                        if (downHitbranchObj != null)
                                        {
                                            ObjHitRect downHitRectObj = (downHitbranchObj as ObjHitRect);

                                            if (downHitRectObj.RenderingShape != null)
                                            {
                                                ShapeHitRect downShapeHitRect = (downHitRectObj.RenderingShape as ShapeHitRect);
                                                if (downShapeHitRect == null)
                                                    continue;

                                                downShapeHitRect.Visibility = Visibility.Visible;
                                                downShapeHitRect.OnMouseLeave();
                                                downShapeHitRect.InvalidateVisual();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (upHitbranchObj != null)
                                        {
                                            ObjHitRect upHitRectObj = (upHitbranchObj as ObjHitRect);

                                            if (upHitRectObj.RenderingShape != null)
                                            {
                                                ShapeHitRect upShapeHitRect = (upHitRectObj.RenderingShape as ShapeHitRect);
                                                if (upShapeHitRect != null)
                                                {
                                                    upShapeHitRect.Visibility = Visibility.Hidden;
                                                    upShapeHitRect.OnMouseLeave();
                                                    upShapeHitRect.InvalidateVisual();
                                                }
                                            }
                                        }
                                        if (downHitbranchObj != null)
                                        {
                                            ObjHitRect downHitRectObj = (downHitbranchObj as ObjHitRect);

                                            if (downHitRectObj.RenderingShape != null)
                                            {
                                                ShapeHitRect downShapeHitRect = (downHitRectObj.RenderingShape as ShapeHitRect);
                                                if (downShapeHitRect == null)
                                                    continue;

                                                downShapeHitRect.Visibility = Visibility.Hidden;
                                                downShapeHitRect.OnMouseLeave();
                                                downShapeHitRect.InvalidateVisual();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Outside a drag leave, both vertical rectangles are hidden
                                    // unconditionally.
                                    HideAllDraggingVerticalArrow(branchBlock);
                                }
                            }
                            break;

                        case BLOCK_TYPE.BLOCK_CONTINUOUS:
                            {
                                foreach (BlockBase block in (obj as BlockBase).BlockParts)
                                {
                                    block.HideAllDraggingArrow();
                                }

                                break;
                            }
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            {
                                foreach (IObject childObj in (obj as BlockBase).BlockParts)
                                {
                                    if (childObj.ObjectType == OBJECT_TYPE.OBJ_HIT_DIRECTION)
                                    {
                                        ObjHitDirection hitDirection = (childObj as ObjHitDirection);
                                        if (hitDirection.RenderingShape != null)
                                        {
                                            ShapeHitDirection shapeHitDirection = (hitDirection.RenderingShape as ShapeHitDirection);
                                            shapeHitDirection.Visibility = Visibility.Hidden;
                                            shapeHitDirection.InvalidateVisual();
                                        }
                                    }
                                }

                                break;
                            }
                    }
                }
                else
                {
                    // A non-block part means this is a normal block, so every hit-direction shape
                    // among this block's own parts is hidden. This pass repeats for each non-block
                    // part.
                    foreach (IObject baseObj in this.BlockParts)
                    {
                        if (baseObj.ObjectType == OBJECT_TYPE.OBJ_HIT_DIRECTION)
                        {
                            ObjHitDirection hitDirection = (baseObj as ObjHitDirection);
                            if (hitDirection.RenderingShape != null)
                            {
                                ShapeHitDirection shapeHitDirection = (hitDirection.RenderingShape as ShapeHitDirection);
                                if (shapeHitDirection != null)
                                {
                                    shapeHitDirection.Visibility = Visibility.Hidden;
                                    shapeHitDirection.InvalidateVisual();
                                }
                            }
                        }
                    }
                }
            }

            // When the method is called on a closed branch itself, its own vertical rectangles are
            // hidden too. The sibling-aware handling above applies only to branches met as
            // children.
            if (this.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                BlockBranchData branchBlock = (this as BlockBranchData);
                if (branchBlock.IsExistCloseBranch)
                    HideAllDraggingVerticalArrow(branchBlock);
            }
        }

        /// <summary>
        /// Hides both vertical hit rectangles of a branch and resets their hover state through
        /// OnMouseLeave, skipping any missing rectangle or shape. Unlike the leave path above, it
        /// does not call InvalidateVisual.
        /// </summary>
        public void HideAllDraggingVerticalArrow(BlockBranchData branchBlock)
        {
            IObject upHitbranchObj = branchBlock.FindBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.Object2Top);
            if (upHitbranchObj != null)
            {
                ObjHitRect upHitRectObj = (upHitbranchObj as ObjHitRect);
                if (upHitRectObj.RenderingShape != null)
                {
                    ShapeHitRect upShapeHitRect = (upHitRectObj.RenderingShape as ShapeHitRect);
                    if (upShapeHitRect != null)
                    {
                        upShapeHitRect.Visibility = Visibility.Hidden;
                        upShapeHitRect.OnMouseLeave();
                    }
                }
            }

            IObject downHitbranchObj = branchBlock.FindBranchObject(OBJECT_TYPE.OBJECT_HIT_RECT, HIT_TYPE.Object2Bottom);
            if (downHitbranchObj != null)
            {
                ObjHitRect downHitRectObj = (downHitbranchObj as ObjHitRect);
                if (downHitRectObj.RenderingShape != null)
                {
                    ShapeHitRect downShapeHitRect = (downHitRectObj.RenderingShape as ShapeHitRect);
                    if (downShapeHitRect != null)
                    {
                        downShapeHitRect.Visibility = Visibility.Hidden;
                        downShapeHitRect.OnMouseLeave();
                    }
                }
            }
        }
        /// <summary>
        /// layout 編輯器取到所有blockParts
        /// </summary>
        /// <returns></returns>
        public virtual List<ObjectBase> GetBlockObjs()
        {
            // Flattens the subtree into leaf objects for the layout editor, depth first, and a
            // branch contributes its own branch objects before those of its children. Hitting a
            // non-block part means this is a normal block, so all its parts are added at once and
            // the method returns.
            List<ObjectBase> lstObjectBase = new List<ObjectBase>();
            foreach (IObject obj in this.BlockParts)
            {
                if (obj.ObjectType == OBJECT_TYPE.OBJ_BLOCK)
                {
                    switch ((obj as BlockBase).BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            BlockBranchData branchBlock = (obj as BlockBranchData);
                            lstObjectBase.AddRange(branchBlock.GetBranchObjs());
                            lstObjectBase.AddRange((obj as BlockBase).GetBlockObjs());
                            break;

                        case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            {
                                lstObjectBase.AddRange((obj as BlockBase).GetBlockObjs());
                                break;
                            }
                        default:
                            break;
                    }
                }
                else
                {
                    lstObjectBase.AddRange(this.BlockParts);
                    return lstObjectBase;
                }
            }
            return lstObjectBase;
        }

        /// <summary>
        /// Matches normal blocks by ID, not by reference, searching branch and continuous
        /// descendants. This block itself is not compared.
        /// </summary>
        private bool FindBlock(BlockBase block)
        {
            bool isExisted = false;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                if (baseObj.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    if (baseObj.ID != block.ID)
                        continue;

                    isExisted = true;
                    break;
                }
                else if (baseObj.BlockType == BLOCK_TYPE.BLOCK_BRANCH || baseObj.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    isExisted = baseObj.FindBlock(block);
                    if (isExisted)
                        break;
                }
            }
            return isExisted;
        }

        /// <summary>
        /// Returns the direct branch or continuous child that contains the block somewhere beneath
        /// it, with that child's position in groupInParentIndex. Normal blocks sitting directly
        /// here never match. Example: parts [normal A, branch B containing X] give B and index 1.
        /// When nothing matches, the result is null and the index equals BlockParts.Count.
        /// </summary>
        public BlockBase FindTopParent(BlockBase block, out int groupInParentIndex)
        {
            BlockBase topParent = null;
            groupInParentIndex = 0;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                if (baseObj.BlockType == BLOCK_TYPE.BLOCK_BRANCH || baseObj.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    if (baseObj.FindBlock(block))
                    {
                        topParent = baseObj;
                        break;
                    }
                }

                groupInParentIndex++;
            }

            return topParent;
        }

        /// <summary>
        /// Splits the direct parts into [0, separateIndex) and [separateIndex, Count) as new lists
        /// that share the part objects. With five parts and index 2, the groups hold parts 0 to 1
        /// and 2 to 4. Index 0 or Count yields one empty group, and an index outside that range
        /// makes GetRange throw.
        /// </summary>
        public List<List<ObjectBase>> ReOrganizeBlockGroupsByGroupIndex(int separateIndex)
        {
            if (this.BlockParts.Count < MIN_SEPARATE_BLOCKS_UNIT)
                return null;

            List<List<ObjectBase>> groups = new List<List<ObjectBase>>();

            List<ObjectBase> firstGroup = this.BlockParts.GetRange(0, separateIndex);
            groups.Add(firstGroup);

            List<ObjectBase> secondGroup = this.BlockParts.GetRange(separateIndex, this.BlockParts.Count - separateIndex);
            groups.Add(secondGroup);

            return groups;
        }

        /// <summary>
        /// Sets groupIndex to the position of the direct child that is the block or contains it;
        /// positions found deeper go into a throwaway index. When the block is absent, it returns
        /// false and groupIndex ends equal to BlockParts.Count. Example: parts [normal 7,
        /// continuous[normal 9]] and blockID 9 give true and groupIndex 1.
        /// </summary>
        public bool FindBlockGroupIndex(long blockID, ref int groupIndex)
        {
            bool isExisted = false;
            groupIndex = 0;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                if (baseObj.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    if (baseObj.ID == blockID)
                    {
                        isExisted = true;
                        break;
                    }
                }
                else if (baseObj.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    int dummyIndex = 0;
                    isExisted = baseObj.FindBlockGroupIndex(blockID, ref dummyIndex);
                    if (isExisted)
                        break;
                }
                else if (baseObj.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    int dummyIndex = 0;
                    isExisted = baseObj.FindBlockGroupIndex(blockID, ref dummyIndex);
                    if (isExisted)
                        break;
                }

                groupIndex++;
            }
            return isExisted;
        }

        /// <summary>
        /// Looks only at the first direct part, without descending. An empty block gives false, and
        /// a first part that is not a BlockBase makes the ID read throw.
        /// </summary>
        public bool IsFirstBlock(long blockID)
        {
            bool isFirstBlock = false;

            if (this.BlockParts.Count > 0 && (this.BlockParts[0] as BlockBase).ID == blockID)
                isFirstBlock = true;

            return isFirstBlock;
        }

        /// <summary>
        /// Returns the position of the first direct part with this ID, or BlockParts.Count when
        /// none matches, so callers must test against Count rather than -1. With three parts and no
        /// match, the result is 3.
        /// </summary>
        public int FindBlockPartIndex(long blockID)
        {
            int index = 0;

            foreach (ObjectBase obj in BlockParts)
            {
                if (((IObject)obj).ID == blockID)
                    break;

                index++;
            }

            return index;
        }

        /// <summary>
        /// Collects selected normal blocks in depth-first order. Container blocks are never added
        /// themselves, only their selected descendants.
        /// </summary>
        public List<BlockBase> FindSelectedBlocks()
        {
            List<BlockBase> selectedBlocks = new List<BlockBase>();

            foreach (BlockBase baseObj in this.BlockParts)
            {
                switch (baseObj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (!baseObj.IsSelected())
                                continue;

                            selectedBlocks.Add(baseObj);
                            break;
                        }
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            List<BlockBase> subSelectedBlocks = baseObj.FindSelectedBlocks();
                            selectedBlocks.AddRange(subSelectedBlocks);
                            break;
                        }
                }
            }

            return selectedBlocks;
        }

        /// <summary>
        /// Sends a Guid through the long form and back, so two Guids compare equal whenever
        /// GuidToLong maps them to the same long. Differences it does not carry are ignored.
        /// </summary>
        private Guid GetLong2Guid(Guid objID)
        {
            return Utilities.LongToGuid(Utilities.GuidToLong(objID));
        }

        /// <summary>
        /// Searches the direct parts of the given block, not of this one, for a part whose
        /// CompilerRefGuid matches objID in long form. Reflection filters out parts lacking the
        /// property, and dynamic reads it from the runtime type. The value must be a Guid for the
        /// GetLong2Guid call to bind. focusObj is null when nothing matches.
        /// </summary>
        public bool TryCatchBlockPartGuid(BlockBase blocks, Guid objID, out IObject focusObj)
        {
            bool focusSuccess = false;
            IObject focusSuccessObj = null;
            foreach (ObjectBase blockPart in blocks.BlockParts)
            {
                if (blockPart.GetType().GetProperty("CompilerRefGuid") != null)
                {
                    if (GetLong2Guid(((dynamic)blockPart).CompilerRefGuid) == GetLong2Guid(objID))
                    {
                        focusSuccess = true;
                        focusSuccessObj = blockPart;
                        break;
                    }
                }
            }
            focusObj = focusSuccessObj;
            return focusSuccess;
        }

        /// <summary>
        /// Depth-first search for the object behind a compiler Guid, also reporting its coordinates
        /// through objX and objY from FindBlockObject. A normal block whose own Guid differs is
        /// searched by its parts, and one whose Guid matches answers with its located object.
        /// SubBlockGuid names the normal block where a part matched, or is Guid.Empty when the
        /// block itself matched or nothing did. pinID is only passed on to recursive calls.
        /// </summary>
        public IObject FindBlockObjectByGUID(Guid objID, Guid pinID, ref double objX, ref double objY, out Guid SubBlockGuid)
        {
            IObject obj = null;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                switch (baseObj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            // Both sides go through the long round trip, so Guids that differ only
                            // outside the long form still match.
                            if (GetLong2Guid(baseObj.CompilerRefGuid) != GetLong2Guid(objID))
                            {
                                IObject focusObj;
                                if (baseObj.TryCatchBlockPartGuid(baseObj, objID, out focusObj))
                                {
                                    obj = (baseObj as BlockCanvasData).FindBlockObject(ref objX, ref objY);

                                    // A block without its own compiler Guid is identified by its
                                    // first part's ID instead. If FindBlockObject found nothing,
                                    // the block's empty Guid is reported as is.
                                    if (obj != null && baseObj.CompilerRefGuid == System.Guid.Empty)
                                        SubBlockGuid = Utilities.LongToGuid(baseObj.BlockParts.First().ID);
                                    else
                                        SubBlockGuid = baseObj.CompilerRefGuid;

                                    // Returns the matching part, not the object FindBlockObject
                                    // located; that call only fills in the coordinates.
                                    return focusObj;
                                }
                            }
                            else
                            {
                                obj = (baseObj as BlockCanvasData).FindBlockObject(ref objX, ref objY);
                                if (obj is ObjectTextBase)
                                {
                                    // Compared directly, without the long round trip. When the
                                    // located text object does not carry objID, a part that does
                                    // takes its place.
                                    if ((obj as ObjectTextBase).CompilerRefGuid != objID)
                                    {
                                        IObject focusObj;
                                        if (baseObj.TryCatchBlockPartGuid(baseObj, objID, out focusObj))
                                        {
                                            obj = focusObj;
                                        }
                                    }
                                }
                                SubBlockGuid = System.Guid.Empty;
                                return obj;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            // The child assigns SubBlockGuid on every path, but the value is kept
                            // only when the child found something. Otherwise later iterations or
                            // the final assignment overwrite it.
                            obj = baseObj.FindBlockObjectByGUID(objID, pinID, ref objX, ref objY, out SubBlockGuid);
                            if (obj != null)
                            {
                                return obj;
                            }
                            break;
                        }
                }
            }
            SubBlockGuid = System.Guid.Empty;
            return obj;
        }

        /// <summary>
        /// Numeric-ID counterpart of FindBlockObjectByGUID. Returns FindBlockObject's result for
        /// the first normal block, in depth-first order, whose ID matches, or null.
        /// </summary>
        public IObject FindBlockObjectByUUID(long objID, ref double objX, ref double objY)
        {
            IObject obj = null;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                switch (baseObj.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (baseObj.ID == objID)
                            {
                                obj = (baseObj as BlockCanvasData).FindBlockObject(ref objX, ref objY);
                                return obj;
                            }
                            break;
                        }
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            obj = baseObj.FindBlockObjectByUUID(objID, ref objX, ref objY);
                            if (obj != null)
                            {
                                return obj;
                            }
                            break;
                        }
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns the first direct part whose bounds equal objRect exactly. Rect.Equals compares
        /// X, Y, Width and Height as doubles, so a rectangle off by rounding will not match. Every
        /// part must implement IBoundary, since the foreach casts each one.
        /// </summary>
        public IObject FindBlockPartByObjectArea(Rect objRect)
        {
            IObject findObj = null;
            // One Rect is reused and overwritten for each part.
            Rect rect = new Rect();
            foreach (IBoundary boundary in BlockParts)
            {
                rect.X = boundary.X;
                rect.Y = boundary.Y;
                rect.Width = boundary.Width;
                rect.Height = boundary.Height;
                if (Rect.Equals(rect, objRect))
                {
                    findObj = boundary as IObject;
                    break;
                }
            }
            return findObj;
        }

        /// <summary>
        /// Tests by reference whether the given block is a branch or continuous descendant of this
        /// block. Normal blocks and this block itself are never compared.
        /// </summary>
        public bool IsParentBlockExisted(BlockBase parent)
        {
            bool isExisted = false;
            foreach (BlockBase baseObj in this.BlockParts)
            {
                if (baseObj.BlockType == BLOCK_TYPE.BLOCK_BRANCH || baseObj.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    if (parent == baseObj)
                    {
                        isExisted = true;
                    }
                    else
                    {
                        isExisted = baseObj.IsParentBlockExisted(parent);
                    }
                    if (isExisted)
                        break;
                }
            }
            return isExisted;
        }

        /// <summary>
        /// Follows the last part downward and is true only when the final normal block at the end
        /// of that chain has the ID. For parts [A, branch[B, C]], only C's ID returns true. An
        /// empty block makes the index read throw.
        /// </summary>
        public bool IsLastEndBlock(long blockID)
        {
            bool isLastEndBlock = false;

            BlockBase lastBaseBlock = this.BlockParts[this.BlockParts.Count - 1] as BlockBase;
            switch (lastBaseBlock.BlockType)
            {
                case BLOCK_TYPE.BLOCK_NORMAL:
                    {
                        if (lastBaseBlock.ID == blockID)
                            isLastEndBlock = true;
                        break;
                    }
                case BLOCK_TYPE.BLOCK_BRANCH:
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    isLastEndBlock = lastBaseBlock.IsLastEndBlock(blockID);
                    break;
            }

            return isLastEndBlock;
        }

        /// <summary>
        /// Walks a path stored in reverse: the last entry is the index at this level and the first
        /// entry is the deepest. Entries are removed as they are used, so on success the caller's
        /// list ends empty. Example: [2, 0] takes part 0 here and then part 2 inside it. An index
        /// past the end returns null and leaves the list partly consumed, while a negative index
        /// passes the check and throws.
        /// </summary>
        public IObject FindBlockByIndexList(List<int> indexList)
        {
            IObject findObj = null;

            if (indexList.Count > 0)
            {
                int index = indexList[indexList.Count - 1];
                if (index < this.BlockParts.Count)
                {
                    indexList.RemoveAt(indexList.Count - 1);
                    if (indexList.Count == 0)
                    {
                        findObj = this.BlockParts[index];
                    }
                    else
                    {
                        findObj = (this.BlockParts[index] as BlockBase).FindBlockByIndexList(indexList);
                    }
                }
            }
            return findObj;
        }

        /// <summary>
        /// Uses the text of the first ObjBlockNameEditor part as the name. Without one, or with
        /// null text, it falls back to the last dot-separated segment of base.ToString(). A block
        /// named Main with ID 42 prints as ( Main , 42 ).
        /// </summary>
        public override string ToString()
        {
            string blockName = (this.BlockParts.FirstOrDefault(x => x is ObjBlockNameEditor) as ObjBlockNameEditor)?.Text ?? base.ToString().Split('.').ToList().LastOrDefault();
            return string.Format("( {0} , {1} )", blockName, ID.ToString());
        }

        /// <summary>
        /// 清除記憶體
        /// </summary>
        public virtual void ClearBlockUIObjs()
        {
            // Disposes each cached shape, picking the cast by the shape's ObjectType; types not
            // listed are left undisposed. Only this block's own caches are touched, and nested
            // blocks keep theirs.
            if (BlockUIPartsMap != null)
            {
                foreach (var item in this.BlockUIPartsMap)
                {
                    ShapeBase shape = item.Value;
                    switch (shape.ObjectType)
                    {
                        case OBJECT_TYPE.OBJ_RECT:
                        case OBJECT_TYPE.OBJ_ELLIPSE:
                        case OBJECT_TYPE.OBJ_JUMP:
                        case OBJECT_TYPE.OBJ_COIL_CONTACT:
                        case OBJECT_TYPE.OBJ_REGISTER_PARAMETER:
                        case OBJECT_TYPE.OBJ_RECT_MCU_INST:
                        case OBJECT_TYPE.OBJ_ELLIPSE_MCU_INST:
                        case OBJECT_TYPE.OBJ_POLYGON_MCU_INST:
                        case OBJECT_TYPE.OBJ_FOCUS_RECT_MCU_INST:
                        case OBJECT_TYPE.OBJ_ELLIPSE_BUT_NOT_COIL_CONTACT:
                            {
                                shape?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJ_TEXT_INST:
                            {
                                ShapeTextBase shapeText = item.Value as ShapeTextBase;
                                shapeText?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJECT_HIT_RECT:
                            {
                                ShapeHitRect shapeHitRect = item.Value as ShapeHitRect;
                                shapeHitRect?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJ_HIT_DIRECTION:
                            {
                                ShapeHitDirection shapeHitDirection = item.Value as ShapeHitDirection;
                                shapeHitDirection?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJ_COMMENT_INST:
                        case OBJECT_TYPE.OBJ_SYMBOL_MCU_INST:
                        case OBJECT_TYPE.OBJ_PIN_M_INST:
                        case OBJECT_TYPE.OBJ_PIN_T_INST:
                        case OBJECT_TYPE.OBJ_CASE_INST:
                            {
                                ShapeSymbolBase shapeSymbolBase = item.Value as ShapeSymbolBase;
                                shapeSymbolBase?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJ_LAD_BLOCK_COMMENT:
                        case OBJECT_TYPE.OBJ_BLOCK_NAME_COMMENT:
                        case OBJECT_TYPE.OBJ_REGISTER_COMMENT:
                            {
                                ShapeTextBase shapetxt = item.Value as ShapeTextBase;
                                shapetxt?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJ_ONLINE_REG:
                            {
                                ShapeOnlineObjBase shapeonlineObjBase = item.Value as ShapeOnlineObjBase;
                                shapeonlineObjBase?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJ_ADDRESS_INFO:
                            {
                                ShapeAddressInfo shapeAddressInfo = item.Value as ShapeAddressInfo;
                                shapeAddressInfo?.Dispose();
                            }
                            break;
                        case OBJECT_TYPE.OBJ_ADDRESS_COMMENT:
                            {
                                ShapeSymbolAddressComment shapeSymbolAddrCmt = item.Value as ShapeSymbolAddressComment;
                                shapeSymbolAddrCmt?.Dispose();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // Both caches end null, so the next GetBlockUIParts call rebuilds every shape from the
            // current parts.
            BlockUIPartsMap?.Clear();
            BlockUIPartsMap = null;
            BlockUIParts?.Clear();
            BlockUIParts = null;
        }

        /// <summary>
        /// 建立編譯區塊UI物件
        /// </summary>
        /// <returns></returns>
        public virtual List<UIElement> GetBlockUIObjs()
        {
            // Flattens the subtree into UI elements in the same order as GetBlockObjs, with a
            // branch's own elements coming before those of its children.
            List<UIElement> lstUIElements = new List<UIElement>();

            foreach (IObject obj in this.BlockParts)
            {
                if (obj.ObjectType == OBJECT_TYPE.OBJ_BLOCK)
                {
                    switch ((obj as BlockBase).BlockType)
                    {
                        // 分支區塊
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            BlockBranchData branchBlock = (obj as BlockBranchData);
                            lstUIElements.AddRange(branchBlock.GetBranchUIObjs());
                            lstUIElements.AddRange((obj as BlockBase).GetBlockUIObjs());
                            break;

                        // 連續/一般區塊
                        case BLOCK_TYPE.BLOCK_NORMAL:
                        case BLOCK_TYPE.BLOCK_CONTINUOUS:
                            {
                                lstUIElements.AddRange((obj as BlockBase).GetBlockUIObjs());
                                break;
                            }
                    }
                }
                else
                {
                    // A non-block part means this is a normal block, whose cached shapes stand for
                    // all its parts, so the method returns right away.
                    lstUIElements.AddRange(GetBlockUIParts());
                    return lstUIElements;
                }

            }
            return lstUIElements;
        }

        /// <summary>
        /// 建立需要的BlockParts
        /// </summary>
        /// <returns></returns>
        private List<UIElement> GetBlockUIParts()
        {
            // On the first call, one shape is built per recognised leaf part and recorded under
            // the part's UID. Later calls take the else path and refresh those shapes in place.
            // Part types outside the cases below get no shape.
            if (this.BlockUIParts == null)
            {
                this.BlockUIParts = new List<UIElement>();
                if (this.BlockUIPartsMap == null)
                {
                    this.BlockUIPartsMap = new Dictionary<long, ShapeBase>();
                }
                // Hit-direction shapes are held back and appended after all others, so they come
                // last in the list. When they are added to a panel in that order, they draw above
                // the rest.
                List<UIElement> directionUis = new List<UIElement>();

                foreach (IObject obj in this.BlockParts)
                {
                    switch (obj.ObjectType)
                    {
                        case OBJECT_TYPE.OBJ_ONLINE_REG:
                        case OBJECT_TYPE.OBJ_RECT:
                        case OBJECT_TYPE.OBJ_ELLIPSE:
                        case OBJECT_TYPE.OBJ_REGISTER_PARAMETER:
                            {
                                ShapeOnlineObjBase shapeObj = new ShapeOnlineObjBase(obj as IRendering);
                                // Each shape receives the part's values through the interfaces it
                                // shares with the part, and which interfaces are copied varies by
                                // shape kind.
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                DynamicCopy.CopyProperties<IObjectParent>(obj as IObjectParent, shapeObj);
                                this.BlockUIParts.Add(shapeObj);
                                // Adding a UID twice throws ArgumentException, so UIDs must be
                                // unique within a block.
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                        case OBJECT_TYPE.OBJ_JUMP:
                        case OBJECT_TYPE.OBJ_COIL_CONTACT:
                        case OBJECT_TYPE.OBJ_RECT_MCU_INST:
                        case OBJECT_TYPE.OBJ_ELLIPSE_MCU_INST:
                        case OBJECT_TYPE.OBJ_POLYGON_MCU_INST:
                        case OBJECT_TYPE.OBJ_FOCUS_RECT_MCU_INST:
                        case OBJECT_TYPE.OBJ_ELLIPSE_BUT_NOT_COIL_CONTACT:
                            {
                                ShapeBase shapeObj = new ShapeBase(obj as IRendering);
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                DynamicCopy.CopyProperties<IObjectParent>(obj as IObjectParent, shapeObj);
                                this.BlockUIParts.Add(shapeObj);
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                        case OBJECT_TYPE.OBJ_COMMENT_INST:
                        case OBJECT_TYPE.OBJ_SYMBOL_MCU_INST:
                        case OBJECT_TYPE.OBJ_PIN_M_INST:
                        case OBJECT_TYPE.OBJ_PIN_T_INST:
                        case OBJECT_TYPE.OBJ_CASE_INST:
                            {
                                ShapeSymbolBase shapeObj = new ShapeSymbolBase(obj as IRendering);
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                DynamicCopy.CopyProperties<ITextProperty>(obj as ITextProperty, shapeObj);
                                this.BlockUIParts.Add(shapeObj);
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                        case OBJECT_TYPE.OBJ_LAD_BLOCK_COMMENT:
                        case OBJECT_TYPE.OBJ_BLOCK_NAME_COMMENT:
                        case OBJECT_TYPE.OBJ_REGISTER_COMMENT:
                        case OBJECT_TYPE.OBJ_TEXT_INST:
                            {
                                ShapeTextBase shapeObj = new ShapeTextBase(obj as IRendering);
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                DynamicCopy.CopyProperties<ITextProperty>(obj as ITextProperty, shapeObj);
                                this.BlockUIParts.Add(shapeObj);
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                        case OBJECT_TYPE.OBJECT_HIT_RECT:
                            {
                                ShapeHitRect shapeObj = new ShapeHitRect(obj as IRendering);
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                this.BlockUIParts.Add(shapeObj);
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                        case OBJECT_TYPE.OBJ_HIT_DIRECTION:
                            {
                                ShapeHitDirection shapeObj = new ShapeHitDirection(obj as IRendering);
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                directionUis.Add(shapeObj);
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                        case OBJECT_TYPE.OBJ_ADDRESS_INFO:
                            {
                                ShapeAddressInfo shapeObj = new ShapeAddressInfo(obj as IRendering);
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                this.BlockUIParts.Add(shapeObj);
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                        case OBJECT_TYPE.OBJ_ADDRESS_COMMENT:
                            {
                                ShapeSymbolAddressComment shapeObj = new ShapeSymbolAddressComment(obj as IRendering);
                                DynamicCopy.CopyProperties<IObject>(obj, shapeObj);
                                DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shapeObj);
                                DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shapeObj);
                                this.BlockUIParts.Add(shapeObj);
                                this.BlockUIPartsMap.Add(obj.UID, shapeObj);
                                break;
                            }
                    }
                }
                this.BlockUIParts.AddRange(directionUis);
            }
            else
            {
                // On the refresh path, only parts already in the map are updated. Parts added
                // after the first build get no shape, and removed parts keep theirs, until
                // ClearBlockUIObjs resets the cache.
                foreach (IObject obj in this.BlockParts)
                {
                    if (obj.ObjectType == OBJECT_TYPE.OBJ_RECT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_COMMENT_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_SYMBOL_MCU_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_JUMP ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_LAD_BLOCK_COMMENT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_COIL_CONTACT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_REGISTER_PARAMETER ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_PIN_M_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_RECT_MCU_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_FOCUS_RECT_MCU_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE_MCU_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_POLYGON_MCU_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE_BUT_NOT_COIL_CONTACT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_BLOCK_NAME_COMMENT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_REGISTER_COMMENT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_PIN_T_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_CASE_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_ADDRESS_INFO ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_ONLINE_REG ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_ADDRESS_COMMENT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_TEXT_INST ||
                        obj.ObjectType == OBJECT_TYPE.OBJECT_HIT_RECT ||
                        obj.ObjectType == OBJECT_TYPE.OBJ_HIT_DIRECTION)
                    {
                        if (this.BlockUIPartsMap.ContainsKey(obj.UID))
                        {
                            ShapeBase shape = this.BlockUIPartsMap[obj.UID];
                            DynamicCopy.CopyProperties<IObject>(obj, shape);
                            DynamicCopy.CopyProperties<IBoundary>(obj as IBoundary, shape);
                            DynamicCopy.CopyProperties<IRendering>(obj as IRendering, shape);
                            // Parent data is recopied only for these shape kinds. Text properties,
                            // copied at build time for symbol and text shapes, are not recopied
                            // here.
                            if (obj.ObjectType == OBJECT_TYPE.OBJ_RECT ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_JUMP ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_COIL_CONTACT ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_RECT_MCU_INST ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_FOCUS_RECT_MCU_INST ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE_MCU_INST ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_POLYGON_MCU_INST ||
                                obj.ObjectType == OBJECT_TYPE.OBJ_ELLIPSE_BUT_NOT_COIL_CONTACT)
                            {
                                DynamicCopy.CopyProperties<IObjectParent>(obj as IObjectParent, shape);
                            }
                            // Points the shape back at the current part object, so rendering reads
                            // from it.
                            shape.RenderingObj = obj as IRendering;
                        }
                    }
                }
            }
            // Returns the cached list itself, so callers share it with later refreshes and with
            // ClearBlockUIObjs, which clears it.
            return this.BlockUIParts;
        }
    }
}
