/*
 * Models a branch block: besides the child blocks in BlockParts, it keeps its own branch lines and
 * hit rectangles in BranchParts and manages their visibility, layout and WPF shapes.
 * RemoveBranchObject, AppendBranchObject and FindBranchObject scan BranchParts for the first part
 * matching an object type and hit type; the first two hide or show that part and its rendering
 * shape. TakeVerticalSegmentKeyPoints walks the child blocks recursively to gather line Y values
 * of top-level children and the right edge of their extent. DoVerticalLineSupplement stretches a
 * preceding branch block's outlink rectangle to cover this block's bottom inlinks. GetBranchUIObjs
 * builds a fresh shape per branch part, indexed by UID, and the parameterless Dispose releases
 * those shapes and the child blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
  /// <summary>
  /// DataBlock
  /// </summary>
  public class BlockBranchData : BlockBase
  {
    #region protected member

    /// <summary>
    /// Branch Parts
    /// </summary>
    public List<ObjectBase> BranchParts;
    /// <summary>
    /// Flag, Indicates whether the Exist OutLink
    /// Notes: If exist, the inner sub blocks won't add OutLink in branch line
    /// </summary>
    private bool isTopInlinkBranchOnLastPosision;
    /// <summary>
    /// Backing field for IsExistCloseBranch; DoVerticalLineSupplement reads it on the preceding
    /// block to decide whether to stretch that block's outlink rectangle.
    /// </summary>
    private bool isExistCloseBranch;
    /// <summary>
    /// Vertical segment points
    /// </summary>
    private List<double> VerticalSegmentKeyYPoints;
    /// <summary>
    /// Branch Area
    /// </summary>
    public Rect BranchArea;

    /// <summary>
    /// UIElement
    /// </summary>
    public List<UIElement> BranchUIItems;

    /// <summary>
    /// ShapeBase 對照 Dictionary
    /// 用於在 UI 插入時以 UID 快速檢索與替換 ShapeBase
    /// </summary>
    private Dictionary<long, ShapeBase> BranchUImap;

    /// <summary>
    /// Dispose RenderingReference
    /// </summary>
    /// <param name="block"></param>
    public void DisposeRenderingReference(BlockBranchData block)
    {
      // Clears the rendering link of each branch part of the given block, not of this instance, so
      // the model objects stop referring to their shapes; the parts themselves stay in the list.
      foreach (var item in block.BranchParts)
      {
        item.RenderingShape = null;
      }
    }
    #endregion

    #region public member
    /// <summary>
    /// Top is Outlink
    /// </summary>
    public bool IsTopOutlinkBranch { get; set; }
    /// <summary>
    /// Bottom is Inlink
    /// </summary>
    public bool IsInlinkBranchOnLastPosision { get; set; }
    
    /// <summary>
    /// Top is Inlink
    /// </summary>
    public bool IsTopInlinkBranchOnLastPosision 
    {
      get { return isTopInlinkBranchOnLastPosision; }
      set
      {
        if (isTopInlinkBranchOnLastPosision != value)
        {
          isTopInlinkBranchOnLastPosision = value;
          // Only a real change reaches here, so setting the same value does no work; it shows or
          // hides the suffix tail on branch lines whose hit type is the outlink line.
          SetSuffixBranchLine(GraphicDefition.HIT_TYPE.HIT_BRANCH_OUTLINK_LINE, value);
        }
      }
    }
    /// <summary>
    /// 設定Branch OutLink 尾巴
    /// </summary>
    /// <param name="hitType">HIT_TYPE of the branch line</param>
    /// <param name="isShowSuffixLine">true:Show tail and OutlinkArea</param>
    private void SetSuffixBranchLine(GraphicDefition.HIT_TYPE hitType, bool isShowSuffixLine)
    {
      // Changes every OBJ_BRANCH part with a matching hit type, not just the first, and relies on
      // such parts being ObjBranchLine instances for the cast.
      foreach (IObject item in BranchParts)
      {
        if (item.ObjectType == OBJECT_TYPE.OBJ_BRANCH)
        {
          ObjBranchLine BranchOutlinkObj = item as ObjBranchLine;
          if (BranchOutlinkObj.HitType == hitType)
            BranchOutlinkObj.IsShowSuffixLine = isShowSuffixLine;
        }
      }
    }
    /// <summary>
    /// Exsit CloseBranch 是否存在直線
    /// </summary>
    public bool IsExistCloseBranch
    {
      get 
      {
        return isExistCloseBranch;
      }
      set
      {
        if (isExistCloseBranch != value)
        {
          isExistCloseBranch = value;
        }
      }
    }
    /// <summary>
    /// Indicates whether the exist close line is deletable
    /// </summary>
    public bool IsDeletableCloseBranch { get; set; }
    /// <summary>
    /// Block Type
    /// </summary>
    public override BLOCK_TYPE BlockType
    {
      get
      {
        return BLOCK_TYPE.BLOCK_BRANCH;
      }
    }
    /// <summary>
    /// Set Or Block
    /// </summary>
    public bool IsOrBlock { get; set; } = true;
    /// <summary>
    /// Object Type
    /// </summary>
    private OBJECT_TYPE objectType = OBJECT_TYPE.OBJ_BRANCH;
    /// <summary>
    /// Object Type
    /// </summary>
    public OBJECT_TYPE ObjectType
    {
      get { return objectType; }
      set
      {
        if (value != objectType)
        {
          objectType = value;
        }
      }
    }
    #endregion

    #region Constructor and Destructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="objID"></param>
    /// <param name="objs"></param>
    /// <param name="objType"></param>
    /// <param name="branchLines"></param>
    public BlockBranchData(long objID, List<ObjectBase> objs, GraphicDefition.OBJECT_TYPE objType, List<ObjectBase> branchLines)
      : base(objID, objs, objType)
    {
      // Copies the given branch lines into a new list, so later adds or removes on the caller's
      // list do not change BranchParts; the objects themselves are shared.
      BranchParts = new List<ObjectBase>();
      BranchParts.AddRange(branchLines);
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~BlockBranchData()
    {
    }
    #endregion

    #region Protected Method
    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // The guard makes repeated Dispose calls do nothing; with disposing true, each branch part
      // is disposed before the base releases the block's own parts, and the flag is set last.
      if (_isDisposed)
        return;
      if (disposing)
      {
        foreach (var item in BranchParts)
        {
          item.Dispose();
        }
      }

      base.Dispose(disposing);

      _isDisposed = true;
    }
    #endregion
    /// <summary>
    /// Get BranchObjs
    /// </summary>
    /// <returns></returns>
    public List<ObjectBase> GetBranchObjs()
    {
      // Returns the live list, not a copy, so callers that modify it change this block's branch
      // parts.
      return BranchParts;
    }
    /// <summary>
    /// Remove Branch Object via objType and HitType.
    /// </summary>
    /// <param name="objType">Object Type</param>
    /// <param name="hitType">HitType</param>
    /// <returns></returns>
    public IObject RemoveBranchObject(GraphicDefition.OBJECT_TYPE objType, GraphicDefition.HIT_TYPE hitType)
    {
      // Scans branch parts in order and stops after the first item of the requested type whose hit
      // type matches; OBJ_ALL lifts the type filter so any hit rect or branch line can match. If
      // nothing matches, null is returned and nothing is hidden.
      bool isBreakLoop = false;
      IObject result = null;
      foreach (IObject item in BranchParts)
      {
        if (isBreakLoop)
          break;
        if (objType != OBJECT_TYPE.OBJ_ALL)
        {
          if (item.ObjectType != objType)
            continue;
        }

        switch (item.ObjectType)
        {
          case OBJECT_TYPE.OBJECT_HIT_RECT:
              ObjHitRect hitRect = item as ObjHitRect;
              if (hitRect.HitType == hitType)
              {
                result = hitRect;
                // Each visibility change is followed by InvalidateVisual so the element is redrawn
                // with its new state.
                hitRect.Visibility = Visibility.Hidden;
                hitRect.InvalidateVisual();
                // When the hit rect already has a rendering shape, that shape is hidden too and
                // becomes the result, so the caller gets the on-screen element rather than the
                // model object.
                ShapeHitRect shapeRect = hitRect.RenderingShape != null ? hitRect.RenderingShape as ShapeHitRect : null;
                if (shapeRect != null)
                {
                  result = shapeRect;
                  shapeRect.Visibility = Visibility.Hidden;
                  shapeRect.InvalidateVisual();
                }
                isBreakLoop = true;
              }
              break;
          case OBJECT_TYPE.OBJ_BRANCH:
              ObjBranchLine objBranchLine = item as ObjBranchLine;
              if (objBranchLine.HitType == hitType)
              {
                result = objBranchLine;
                objBranchLine.Visibility = Visibility.Hidden;
                // The bottom inlink line keeps its current folding-out visibility; every other
                // matched branch line also hides its folding-out marker.
                if((item as ObjectBase).HitType != HIT_TYPE.HIT_BRANCH_BOTTOM_INLINK)
                  objBranchLine.FoldingOutVisibility = Visibility.Hidden;
                (result as ObjBranchLine).InvalidateVisual();
                isBreakLoop = true;
              }
              break;
        }
      }
      return result;
    }

    /// <summary>
    /// Append the Branch objects.
    /// </summary>
    /// <param name="objType">Object Type</param>
    /// <param name="hitType">HitType</param>
    /// <returns></returns>
    public IObject AppendBranchObject(GraphicDefition.OBJECT_TYPE objType, GraphicDefition.HIT_TYPE hitType)
    {
      // Mirrors RemoveBranchObject with the same first-match scan and OBJ_ALL rule, but sets
      // Visible; unlike removal, the folding-out marker is shown for every matched branch line,
      // the bottom inlink included.
      bool isBreakLoop = false;
      IObject result = null;
      foreach (IObject item in BranchParts)
      {
        if (isBreakLoop)
          break;
        if (objType != OBJECT_TYPE.OBJ_ALL)
        {
          if (item.ObjectType != objType)
            continue;
        }

        switch (item.ObjectType)
        {
          case OBJECT_TYPE.OBJECT_HIT_RECT:
              ObjHitRect hitRect = item as ObjHitRect;
              if (hitRect.HitType == hitType)
              {
                result = hitRect;
                hitRect.Visibility = Visibility.Visible;
                hitRect.InvalidateVisual();
                // As in removal, an existing rendering shape is shown as well and returned in
                // place of the model object.
                ShapeHitRect shapeRect = hitRect.RenderingShape != null ? hitRect.RenderingShape as ShapeHitRect : null;
                if (shapeRect != null)
                {
                  result = shapeRect;
                  shapeRect.Visibility = Visibility.Visible;
                  shapeRect.InvalidateVisual();
                }
                isBreakLoop = true;
              }
              break;
          case OBJECT_TYPE.OBJ_BRANCH:
              ObjBranchLine objBranchLine = item as ObjBranchLine;
              if (objBranchLine.HitType == hitType)
              {
                result = objBranchLine;
                objBranchLine.Visibility = Visibility.Visible;
                objBranchLine.FoldingOutVisibility = Visibility.Visible;
                (result as ObjBranchLine).InvalidateVisual();
                isBreakLoop = true;
              }
              break;
        }
      }
      return result;
    }
    /// <summary>
    /// Find BranchObject
    /// </summary>
    /// <param name="objType"></param>
    /// <param name="hitType"></param>
    /// <returns></returns>
    public IObject FindBranchObject(GraphicDefition.OBJECT_TYPE objType, GraphicDefition.HIT_TYPE hitType)
    {
      // Unlike Remove and Append, the type must match exactly, so passing OBJ_ALL finds nothing;
      // the loop exits on the first match and visibility is left untouched.
      IObject result = null;
      foreach (IObject item in BranchParts)
      {
        if (result != null)
          break;
        if (objType != item.ObjectType) continue;
        switch (item.ObjectType)
        {
          case OBJECT_TYPE.OBJECT_HIT_RECT:
              ObjHitRect hitRect = item as ObjHitRect;
              if (hitRect.HitType == hitType)
              {
                result = hitRect;
              }
              break;
          case OBJECT_TYPE.OBJ_BRANCH:
              ObjBranchLine objBranchLine = item as ObjBranchLine;
              if (objBranchLine.HitType == hitType)
              {
                result = objBranchLine;
              }
              break;
        }
      }
      return result;
    }

    /// <summary>
    /// Generate outlink segment via SrcObjs.
    /// Usage: Generation of vertical segment
    /// </summary>
    /// <param name="X">X axis of vertical key points</param>
    /// <param name="VerticalSegmentYPoints">Vertical key points</param>
    /// <returns></returns>
    public int TakeVerticalSegmentKeyPoints(ref double X, ref List<double> VerticalSegmentYPoints)
    {
      // The list field is reused across calls and cleared first, so key points from an earlier
      // layout never carry over.
      if (VerticalSegmentKeyYPoints == null)
      {
        VerticalSegmentKeyYPoints = new List<double>();
      }
      VerticalSegmentKeyYPoints.Clear();
      // Only BlockParts, the child blocks, are measured; BranchParts plays no part here.
      Rect rect = CalculateKeyPoints(BlockParts, ref VerticalSegmentKeyYPoints);
      // X becomes the right edge of the children's bounding rect. For example, children starting
      // at X 40 with the farthest right edge at 240 give a width of 200 and X = 240; with no
      // children the rect is all zero, so X becomes 0.
      X = rect.X + rect.Width;
      // Points are appended to the caller's list without clearing it, so repeated calls with the
      // same list accumulate; the return value counts only this call's points.
      VerticalSegmentYPoints.AddRange(VerticalSegmentKeyYPoints);
      return VerticalSegmentKeyYPoints.Count;
    }

    #region Private Method
    /// <summary>
    /// Calculate keypoints of vertical segment
    /// </summary>
    /// <param name="blocks">children</param>
    /// <param name="VerticalSegmentYPoints">vertical points</param>
    /// <returns>Rect of children block</returns>
    private Rect CalculateKeyPoints(List<ObjectBase> blocks,ref List<double> VerticalSegmentYPoints)
    {
      // An empty child list returns a zero rect and adds no points.
      Rect result = new Rect(0.0, 0.0, 0.0, 0.0);
      if (blocks.Count == 0) 
        return result;

      Point maxPosition = new Point(0.0, 0.0);
      List<ObjectBase> normalBlocks = new List<ObjectBase>();
      // Each top-level child contributes one Y: a normal block adds the LineY of its shape part,
      // and a continuous block adds the smallest nonzero LineY found inside it; a top-level branch
      // block matches no case and adds nothing.
      foreach (BlockBase item in blocks)
      {
        switch (item.BlockType)
        {
          case BLOCK_TYPE.BLOCK_NORMAL:
            // Tracks the farthest right and bottom edges over normal blocks here and over the
            // corners reported by the recursive overload.
            if (maxPosition.X < item.X + item.Width)
              maxPosition.X = item.X + item.Width;
            if (maxPosition.Y < item.Y + item.Height)
              maxPosition.Y = item.Y + item.Height;

            // Normal blocks are collected, nested ones included, so the rect origin can be taken
            // from the first one.
            normalBlocks.Add(item);

            double lineY2 = ((item as BlockCanvasData).FindBlockShapePart() as IPosition).LineY;
            VerticalSegmentYPoints.Add(lineY2);
            break;
          case BLOCK_TYPE.BLOCK_CONTINUOUS:
            double minLineY = 0;
            // The recursion returns the farthest right/bottom corner inside the continuous block
            // and, through minLineY, its topmost line; nested normal blocks are appended to
            // normalBlocks in visit order.
            Point position2 = CalculateKeyPoints(item, ref normalBlocks, ref minLineY);
            if (maxPosition.X < position2.X)
              maxPosition.X = position2.X;
            if (maxPosition.Y < position2.Y)
              maxPosition.Y = position2.Y;
            VerticalSegmentYPoints.Add(minLineY);
            break;
        }
      }

      // The origin is the position of the first normal block in visit order, not a minimum over
      // all of them; e.g. a first block at (40, 10) with farthest corner (240, 130) gives a rect
      // of 200 by 120.
      result.X = (normalBlocks[0] as BlockCanvasData).X;
      result.Y = (normalBlocks[0] as BlockCanvasData).Y;
      result.Width = maxPosition.X - result.X - 0;
      result.Height = maxPosition.Y - result.Y - 0;

      return result;
    }

    /// <summary>
    /// Calculate keypoints of vertical segment
    /// </summary>
    /// <param name="block">children</param>
    /// <param name="normalBlocks"></param>
    /// <param name="minLineY"></param>
    /// <returns></returns>
    private Point CalculateKeyPoints(BlockBase block, ref List<ObjectBase> normalBlocks ,ref double minLineY)
    {
      // Unlike the top-level overload, nested branch blocks are also descended into here; the
      // returned point is the largest right and bottom edge found, starting from 0.
      Point result = new System.Windows.Point(0.0, 0.0);
      Point minPoint = new Point(0.0, 0.0);

      foreach (BlockBase item in block.BlockParts)
      {
        switch (item.BlockType)
        {
          case BLOCK_TYPE.BLOCK_NORMAL:
          if (result.X < item.X + item.Width)
            result.X = item.X + item.Width;
          if (result.Y < item.Y + item.Height)
            result.Y = item.Y + item.Height;
          normalBlocks.Add(item);

            double elementY = ((item as BlockCanvasData).FindBlockShapePart() as IPosition).LineY;
              // Zero doubles as "not set yet", so the first LineY is always taken and afterwards
              // only smaller ones; a LineY of exactly 0 is therefore treated like no value.
              if ((minPoint.Y == 0) || (minPoint.Y > elementY))
            {
              minPoint.Y = elementY;
            }
          break;
          case BLOCK_TYPE.BLOCK_CONTINUOUS:
          case BLOCK_TYPE.BLOCK_BRANCH:
          double temp = 0;

            Point point = CalculateKeyPoints(item, ref normalBlocks, ref temp);
            if (result.X < point.X)
              result.X = point.X;
            if (result.Y < point.Y)
              result.Y = point.Y;

            // A nested block that found no line reports 0 and is skipped; otherwise its topmost
            // line competes with this level's. E.g. lines at 50 and 30 in a nested block and 40
            // here give minLineY 30.
            if (temp != 0 && (minPoint.Y == 0 || minPoint.Y > temp))
              minPoint.Y = temp;
          break;
        }
      }

      // minLineY stays 0 when the block holds no normal block at any depth.
      minLineY = minPoint.Y;
      return result;
    }
    #endregion

    /// <summary>
    /// Supplement vertical line
    /// </summary>
    /// <param name="prevBlock"></param>
    /// <returns></returns>
    public bool DoVerticalLineSupplement(BlockBase prevBlock)
    {
      // Acts only when the preceding block is a branch block with a close branch; otherwise it
      // returns false and nothing changes.
      bool result = false;
      if (prevBlock != null)
      {
        if (prevBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
        {
          if ((prevBlock as BlockBranchData).IsExistCloseBranch)
          {
            List<ObjHitRect> objects = new List<ObjHitRect>();
            // The heights to cover start with this block's own bottom inlink rectangle.
            objects.Add(FindBranchObject(GraphicDefition.OBJECT_TYPE.OBJECT_HIT_RECT, GraphicDefition.HIT_TYPE.HIT_BRANCH_BOTTOM_INLINK) as ObjHitRect);

            // When this block has more than one child, the last is a continuous block and that
            // block begins with a branch block, the inner branch's bottom inlink rectangle is
            // added too, so the outlink must span both.
            if (BlockParts?.Count > 1)
            {
              var lastPart = BlockParts.Last();
              if ((lastPart as BlockBase)?.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
              {
                ObjectBase contFirstObj = ((lastPart as BlockContinuousData)).BlockParts.FirstOrDefault();
                if (contFirstObj != null)
                {
                  if ((contFirstObj as BlockBase)?.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                  {
                    objects.Add((contFirstObj as BlockBranchData).FindBranchObject(GraphicDefition.OBJECT_TYPE.OBJECT_HIT_RECT, GraphicDefition.HIT_TYPE.HIT_BRANCH_BOTTOM_INLINK) as ObjHitRect);
                  }
                }
              }
            }

            // Sums the collected heights, e.g. 20 and 15 give 35; the previous block's outlink
            // rectangle is only ever grown to this sum, never shrunk.
            double height = objects.Sum(r => r.Height);
            ObjHitRect branchOutLink = (prevBlock as BlockBranchData).FindBranchObject(GraphicDefition.OBJECT_TYPE.OBJECT_HIT_RECT, GraphicDefition.HIT_TYPE.HIT_BRANCH_OUTLINK) as ObjHitRect;
            if (branchOutLink.Height < height)
            {
              branchOutLink.Height = height;
              // The rendering shape, if any, gets the same height so the screen matches the model;
              // true tells the caller a height changed.
              ShapeHitRect branchOutLinkShape = branchOutLink.RenderingShape != null ? branchOutLink.RenderingShape as ShapeHitRect : null;
              if (branchOutLinkShape != null)
              {
                branchOutLinkShape.Height = height;
              }
              result = true;
            }
          }
        }
      }      
      return result;
    }
    #region New UIElement

    /// <summary>
    /// Get BranchObjs
    /// </summary>
    /// <returns></returns>
    public List<UIElement> GetBranchUIObjs()
    {
      // Both collections are rebuilt on each call: cleared if they exist, created if not; shapes
      // from an earlier call are removed from the list without being disposed here.
      BranchUIItems?.Clear();
      BranchUImap?.Clear();
      if (BranchUIItems == null)
        BranchUIItems = new List<UIElement>();
      
      if (BranchUImap == null)
        BranchUImap = new Dictionary<long, ShapeBase>();

      // Each hit rect gets a ShapeHitRect and each branch line a plain ShapeBase. Properties are
      // copied from the object and through its IBoundary, IRendering and IObjectParent views, then
      // the shape is listed and mapped by UID. Parts of other types are skipped, and two parts
      // sharing a UID make Dictionary.Add throw.
      foreach (IObject item in BranchParts)
      {
        switch (item.ObjectType)
        {
          case OBJECT_TYPE.OBJECT_HIT_RECT:
            ShapeHitRect shapeHitRect = new ShapeHitRect(item as IRendering);
            DynamicCopy.CopyProperties(item, shapeHitRect);
            DynamicCopy.CopyProperties(item as IBoundary, shapeHitRect);
            DynamicCopy.CopyProperties(item as IRendering, shapeHitRect);
            DynamicCopy.CopyProperties(item as IObjectParent, shapeHitRect);
            BranchUIItems.Add(shapeHitRect);
            BranchUImap.Add(item.UID, shapeHitRect);
            break;
          case OBJECT_TYPE.OBJ_BRANCH:
            ShapeBase shape = new ShapeBase(item as IRendering);
            DynamicCopy.CopyProperties(item, shape);
            DynamicCopy.CopyProperties(item as IBoundary, shape);
            DynamicCopy.CopyProperties(item as IRendering, shape);
            DynamicCopy.CopyProperties(item as IObjectParent, shape);
            BranchUIItems.Add(shape);
            BranchUImap.Add(item.UID, shape);
            break;
        }
      }

      return BranchUIItems;
    }

    /// <summary>
    /// 釋放ObjBranchLine參考
    /// </summary>
    public void Dispose()
    {
      // Releases the UID map, then disposes each listed shape except hit rects and hit lines,
      // which are only dropped from the list.
      BranchUImap?.Clear();
      BranchUImap = null;
      if (BranchUIItems != null)
      {
        foreach (ShapeBase pi in BranchUIItems)
        {
          switch (pi.ObjectType)
          {
            case OBJECT_TYPE.OBJECT_HIT_RECT:
            case OBJECT_TYPE.OBJ_HIT_LINE:
              break;
            default:
              pi.Dispose();
              break;
          }
        }
        BranchUIItems.Clear();
        BranchUIItems = null;

        // Child blocks are disposed only when the UI list existed, normal and continuous ones
        // through their own Dispose; branch children are left as they are, while BlockParts is
        // cleared in either case.
        foreach (BlockBase item in BlockParts)
        {
          switch (item.BlockType)
          {
            case BLOCK_TYPE.BLOCK_NORMAL:
              (item as BlockCanvasData).Dispose();
              break;
            case BLOCK_TYPE.BLOCK_CONTINUOUS:
              (item as BlockContinuousData).Dispose();
              break;
          }
        }
      }
      BlockParts.Clear();
    }

    #endregion
  }
}
