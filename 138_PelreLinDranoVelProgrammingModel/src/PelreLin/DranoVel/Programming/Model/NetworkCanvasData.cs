/*
 * Keeps the drawable state of one network on a canvas. It builds and caches one render shape per
 * background object type, and returns only the background and block elements whose bounds meet the
 * visible rectangle. It lays out the nine background objects of a network below the previous
 * network, creates inline blocks and inserts them, and writes online monitor values into block
 * parts. It also releases the cached shapes and rendering references. The background list must be
 * filled by GetNetworkBackgroundElements before BackgroundUIObjs can build shapes, and eventObject
 * must be set because most paths call it.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Address.Usage;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.Model
{
  /// <summary>
  ///   좌표, 네트워크, 명령어, 타입등의 정보
  /// </summary>
  public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
  {
    #region 전역 변수
    /// <summary>
    /// Filtered output of BackgroundUIObjs, reused and refilled on each call. While it is null, the
    /// next call builds a shape for every background item; Dispose sets it back to null.
    /// </summary>
    public List<UIElement> BackgroundUIItems;
    /// <summary>
    /// One cached shape per background object type. Because the key is the type, each OBJECT_TYPE
    /// may occur only once among the background items.
    /// </summary>
    public Dictionary<OBJECT_TYPE, ShapeBase> BackgroundUImap;
    public double MaxCommentHeight;
    private const int INIT_SEARCH_BLOCK_INDEX = -1;
    private bool isVerticalSegmentKeyYPointsCalculated;
    private int currVerticalSegmentIndex;
    private List<Rect> currVerticalSegments;
    private List<double> firstVerticalLineKeyYPoints;
    private List<double> secondVerticalLineKeyYPoints;
    private bool isBookmark;

    /// <summary>
    /// 다음 레이어들의 PPM 호출 번지 FB 사용 블록의 List
    /// </summary>
    private List<BlockLocation> FBusages;

    /// <summary>
    /// PPM 호출 블록으로 검색된 특수 레지스터 리스트
    /// </summary>
    private List<IGraphicLangAddressUsageInfo> allRegisterUsageList;

    /// <summary>
    /// PPM 프로젝트 오픈시 default 스트링
    /// </summary>
    private const string DEFAULT_STR = "???";

    #endregion

    #region 생성자

    /// <summary>
    /// Host callbacks that supply colors, symbol mode, register-comment visibility, outlink checks
    /// and canvas recalculation; the rendering, layout and insert paths dereference it without a
    /// null check.
    /// </summary>
    private INetworkEventObject eventObject;

    /// <summary>
    /// Set by GetNetworkBackgroundElements to the same instances it puts into the background list,
    /// so the fields and the list stay in step after each rebuild.
    /// </summary>
    public ObjNetworkHead Head;
    public ObjNetworkBodyFolding BodyFolding;
    public ObjNetworkBody Body;

    #endregion

    #region Search

    private const int MIN_PARENT_SEARCH_LAYER = 1;

    private const int MAX_PARENT_SEARCH_LAYER = 10;

    #endregion

    #region 전역 변수

    #region 변수

    #region 공용변수

    private List<IFindResultInfo> results;

    #endregion

    #region 일반

    /// <summary>
    /// Starts at HIT_NONE, which means no part of the network is hit.
    /// </summary>
    public HIT_TYPE HitObjType = HIT_TYPE.HIT_NONE;

    private long _id;

    /// <summary>
    //  생성된 레이블을 저장하는 변수
    /// </summary>
    public List<ObjectBase> backgroundItems;

    /// <summary>
    //  생성된 레이블을 제외한 명령어 등을 저장하는 변수
    /// </summary>
    private List<UIElement> foregroundItems;

    private List<ObjectBase> blocks;

    /// <summary>
    //  이전 refID 저장하기 위한 변수
    /// </summary>
    private long previousRefID;

    private Rect area;
    private double _defaultHeight;

    /// <summary>
    /// 네트워크의 라벨
    /// </summary>
    private TextEdit label;

    /// <summary>
    /// 네트워크의 제목
    /// </summary>
    private TextEdit title;

    /// <summary>
    /// 네트워크 코멘트
    /// </summary>
    private TextEdit comments;


    public int nStartY; //!< 해당 네트워크 시작 Y 값
    public int nEndY; //!< 해당 네트워크 끝 Y 값

    /// <summary>
    /// 네트워크 시작 x좌표
    /// </summary>
    private int nStartX;

    /// <summary>
    ///  레이블 사용 여부에 대한 상태를 저장하는 변수
    /// </summary>
    public bool bLabeled;

    #region 유저인터페이스 변수

    /// <summary>
    /// 해당 네트워크 선택 여부
    /// </summary>
    private bool bSel; // Selected

    /// <summary>
    /// 해당 네트워크 코멘트 여부
    /// </summary>
    public bool bCmnt; // Comment       

    /// <summary>
    /// 네트워크에 레이블이 클릭되었는지 여부
    /// </summary>
    private bool bLabelClicked;

    /// <summary>
    /// 네트워크에 제목이 클릭되었는지 여부
    /// </summary>
    private bool bTitleClicked;

    /// <summary>
    /// 네트워크에 코멘트 여부가 클릭되었는지 여부
    /// </summary>
    private bool bCmntClicked;

    #endregion

    /// <summary>
    /// 해당 네트워크 데이타
    /// </summary>
    private XElement rowData;

    private List<BlockCanvasData> selectedBlocks;

    /// <summary>
    ///  네트워크를 선택할때 해당 선택 영역에서 선택된 블록들에 대한 정보를 저장하는 변수
    /// </summary>
    private List<ObjectBase> selectedAreaBlocks;

    /// <summary>
    ///   툴팁 보여주는 기능 여부
    /// </summary>
    private bool isShowTooltip;

    #endregion

    #endregion

    #region 속성

    #region 공용 속성

    /// <summary>
    /// 네트워크의 BackgroundUI 오브젝트들을 리턴한다.
    /// </summary>
    public List<UIElement> BackgroundUIObjs(Rect displayRect)
    {
      // A null output list is read as "no shapes built yet", so the first call creates shapes and
      // later calls only refresh them.
      if (BackgroundUIItems == null)
      {
        BackgroundUIItems = new List<UIElement>();

        if (BackgroundUImap == null)
        {
          BackgroundUImap = new Dictionary<OBJECT_TYPE, ShapeBase>();
        }

        // Each shape is keyed by its item's ObjectType, and Dictionary.Add throws
        // ArgumentException if two background items share a type.
        foreach (var item in BackgroundItems)
        {
          ShapeBase shapeData;

          switch (item.ObjectType)
          {
            // Only label, title and comment get editor shapes that take text and parent
            // properties; every other type gets a plain ShapeBase.
            case OBJECT_TYPE.OBJ_NETWORK_LABEL:
              shapeData = new ShapeNetworkLabelEditor(item as IRendering);
              DynamicCopy.CopyProperties<ITextProperty>(item as ITextProperty, shapeData as ITextProperty);
              DynamicCopy.CopyProperties<IObjectParent>(item as IObjectParent, shapeData);
              break;
            case OBJECT_TYPE.OBJ_NETWORK_TITLE:
            case OBJECT_TYPE.OBJ_NETWORK_COMMENT:
              shapeData = new ShapeNetworkEditorBase(item as IRendering);
              DynamicCopy.CopyProperties<ITextProperty>(item as ITextProperty, shapeData as ITextProperty);
              DynamicCopy.CopyProperties<IObjectParent>(item as IObjectParent, shapeData);
              break;
            default:
              shapeData = new ShapeBase(item as IRendering);
              break;
          }
          DynamicCopy.CopyProperties<IObject>(item, shapeData);
          DynamicCopy.CopyProperties<IBoundary>(item as IBoundary, shapeData);
          DynamicCopy.CopyProperties<IRendering>(item as IRendering, shapeData);

          this.BackgroundUImap.Add(item.ObjectType, shapeData);
        }
      }
      else
      {
        // Refresh path: only types already in the map are updated, and an item of an unmapped type
        // is skipped rather than added.
        foreach (var item in BackgroundItems)
        {
          if (this.BackgroundUImap.ContainsKey(item.ObjectType))
          {
            ShapeBase shapeData = this.BackgroundUImap[item.ObjectType];
            switch (item.ObjectType)
            {
              case OBJECT_TYPE.OBJ_NETWORK_LABEL:
              case OBJECT_TYPE.OBJ_NETWORK_TITLE:
              case OBJECT_TYPE.OBJ_NETWORK_COMMENT:
                DynamicCopy.CopyProperties<ITextProperty>(item as ITextProperty, shapeData as ITextProperty);
                break;
              default:
                break;
            }
            DynamicCopy.CopyProperties<IObject>(item, shapeData);
            DynamicCopy.CopyProperties<IBoundary>(item as IBoundary, shapeData);
            DynamicCopy.CopyProperties<IRendering>(item as IRendering, shapeData);
            // Points the cached shape at the current item, because GetNetworkBackgroundElements
            // swaps in new background objects on every rebuild.
            shapeData.RenderingObj = item as IRendering;
          }
        }
      }

      // The list is cleared and refilled from the map, so it holds only shapes that meet
      // displayRect on this call.
      this.BackgroundUIItems.Clear();

      foreach (var item in this.BackgroundUImap)
      {
        var symbolMode = eventObject.OnGetSymbolModeHandler();
        var showRegCommOper = eventObject.OnIsShowRegisterCommentHandler();
        if (IsVisibleItems(displayRect, item.Value, symbolMode, showRegCommOper))
        {
          this.BackgroundUIItems.Add(item.Value);
        }
      }
      return BackgroundUIItems;
    }

    /// <summary>
    /// 네트워크의 Block UI 오브젝트듣을 리턴한다.
    /// </summary>
    public List<UIElement> BlockUIItems(Rect displayRect)
    {
      var retUIObjs = new List<UIElement>();

      var symbolMODE = eventObject.OnGetSymbolModeHandler();
      var isShowReg = eventObject.OnIsShowRegisterCommentHandler();

      // A hidden network yields an empty list, so none of its blocks are drawn.
      if (IsShowNetwork == true)
      {
        // The foreach casts each entry to BlockBase, and an entry of another type throws
        // InvalidCastException.
        foreach (BlockBase item in Blocks)
        {
          BLOCK_TYPE type = item.BlockType;
          switch (type)
          {
            // Branch blocks add their branch connection elements first and then their own
            // elements; each group is filtered against displayRect.
            case BLOCK_TYPE.BLOCK_BRANCH:
              var retBranchObjs = (item as BlockBranchData).GetBranchUIObjs().Where(item1 => IsVisibleItems(displayRect, item1, symbolMODE, isShowReg));
              retUIObjs.AddRange(retBranchObjs);

              var retCurBlockObjs = item.GetBlockUIObjs().Where(item2 => IsVisibleItems(displayRect, item2, symbolMODE, isShowReg));
              retUIObjs.AddRange(retCurBlockObjs);

              break;
            case BLOCK_TYPE.BLOCK_NORMAL:
            case BLOCK_TYPE.BLOCK_CONTINUOUS:
              var retNormalBlockObjs = item.GetBlockUIObjs().Where(item1 => IsVisibleItems(displayRect, item1, symbolMODE, isShowReg));
              retUIObjs.AddRange(retNormalBlockObjs);
              // Block types other than branch, normal and continuous add nothing.
              break;
          }
        }
      }

      return retUIObjs;
    }

    /// <summary>
    /// Visibility depends only on whether the element's bounds meet displayRect; mode and isShowReg
    /// are not read.
    /// </summary>
    private bool IsVisibleItems(Rect displayRect, UIElement element, SYMBOL_MODE mode, bool isShowReg)
    {
      // Every element must implement IBoundary, otherwise the cast gives null and the next
      // property read throws.
      IBoundary boundary = element as IBoundary;

      // A non-zero XExtendEnd marks how far the element stretches to the right, and the width is
      // measured from X. Example: X 100 and XExtendEnd 250 give width 150. XExtendEnd 0.005 counts
      // as zero and falls back to Width. An XExtendEnd below X gives a negative width, which the
      // Rect constructor rejects.
      double witdh = Math.Abs(boundary.XExtendEnd) < 0.01 ? boundary.Width : boundary.XExtendEnd - boundary.X;
      Rect elementRect = new Rect(boundary.X, boundary.Y, witdh, boundary.Height);
      return displayRect.IntersectsWith(elementRect);
    }

    private bool hasShowRegCondition(bool isShowReg, OBJECT_TYPE _TYPE)
    {
      // Returns false only when register comments are hidden and the type is NETWORK_COMMENT_NO;
      // every other case returns true.
      return isShowReg || !(_TYPE == OBJECT_TYPE.NETWORK_COMMENT_NO);
    }

    #endregion

    #region dispose

    /// <summary>
    /// Block, Network has Shape Info.
    /// </summary>
    public void Dispose()
    {
      // Runs only after shapes have been built; it assumes BackgroundUIItems is non-null whenever
      // the map is.
      if (BackgroundUImap != null)
      {
        foreach (var item in BackgroundUImap)
        {
          ShapeBase data = item.Value;
          // Each shape is disposed through the class that matches its own ObjectType. Types not
          // listed here are not disposed, but they are still dropped when the map is cleared.
          switch (data.ObjectType)
          {
            case OBJECT_TYPE.OBJ_LINE:
            case OBJECT_TYPE.OBJ_RECT:
            case OBJECT_TYPE.OBJ_IMAGE:
            case OBJECT_TYPE.OBJ_IMAGE_RUN:
            case OBJECT_TYPE.OBJ_IMAGE_PLAY:
              var shape = data as ShapeBase;
              shape?.Dispose();
              break;
            case OBJECT_TYPE.OBJ_HORIZONTAL_COMMENT:
            case OBJECT_TYPE.OBJ_NETWORK_COMMENT_EDITOR:
              (data as ShapeTextBase)?.Dispose();
              break;
            case OBJECT_TYPE.OBJ_NETWORK_LABEL:
              (data as ShapeNetworkLabelEditor)?.Dispose();
              break;
            case OBJECT_TYPE.OBJ_NETWORK_TITLE:
              (data as ShapeNetworkEditorBase)?.Dispose();
              break;
            case OBJECT_TYPE.OBJ_NETWORK_COMMENT:
              (data as ShapeNetworkEditorBase)?.Dispose();
              break;
          }
        }
        this.BackgroundUImap?.Clear();
        // Both caches are set to null rather than just emptied, so the next BackgroundUIObjs call
        // rebuilds every shape from the background items.
        this.BackgroundUImap = null;
        this.BackgroundUIItems.Clear();
        this.BackgroundUIItems = null;
      }
    }

    public void DisposeRenderingReference()
    {
      // Drops the cached background shapes first, then detaches each background item from its
      // rendering shape, then walks the blocks.
      Dispose();
      foreach (var item in this.BackgroundItems)
      {
        item.RenderingShape = null;
      }

      // Normal blocks release their own references. Branch blocks do the same and then recurse
      // into their parts, and continuous blocks only recurse, so nested branches at any depth are
      // reached.
      foreach (BlockBase item in this.Blocks)
      {
        item.ClearBlockUIObjs();
        switch (item.BlockType)
        {
          case BLOCK_TYPE.BLOCK_NORMAL:
            (item as BlockCanvasData).DisposeRenderingReference(item as BlockCanvasData);
            break;
          case BLOCK_TYPE.BLOCK_BRANCH:
            (item as BlockBranchData).DisposeRenderingReference(item as BlockBranchData);
            DisposeRenderingReference(item);
            break;
          case BLOCK_TYPE.BLOCK_CONTINUOUS:
            DisposeRenderingReference(item);
            break;
        }
      }
    }

    /// <summary>
    /// Applies the same per-type rule to the parts of a branch or continuous block, calling itself
    /// for each nested branch or continuous part.
    /// </summary>
    public void DisposeRenderingReference(BlockBase block)
    {
      foreach (BlockBase item in block.BlockParts)
      {
        item.ClearBlockUIObjs();
        switch (item.BlockType)
        {
          case BLOCK_TYPE.BLOCK_NORMAL:
            (item as BlockCanvasData).DisposeRenderingReference(item as BlockCanvasData);
            break;
          case BLOCK_TYPE.BLOCK_BRANCH:
            (item as BlockBranchData).DisposeRenderingReference(item as BlockBranchData);
            DisposeRenderingReference(item);
            break;
          case BLOCK_TYPE.BLOCK_CONTINUOUS:
            DisposeRenderingReference(item);
            break;
        }
      }
    }

    #endregion dispose

    #region funcs

    #region Tooltip
    /// <summary>
    /// getting pou-pin variable definition
    /// </summary>
    /// <param name="_var">pou-pin variable</param>
    /// <returns>string of variable definition</returns>
    private string GetPouPinDefinitionToolTip(Variable _var)
    {
      // VariableClass is not null-checked, unlike Name, Comment and DataType, which turn into
      // empty text when null.
      var varClass = _var.VariableClass.ToString();
      // Builds four lines, class, symbol, comment and type, each as a localized label, ": " and
      // the value. Only the last line has no trailing newline.
      var toolTip = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_CLASS") + ": " + varClass +
                    Environment.NewLine;

      var symbol = _var.Name == null ? string.Empty : _var.Name;
      toolTip += UIFrameworkManager.LanguageManager.GetString("PRG_Symbol") + ": " + symbol + Environment.NewLine;

      var comment = _var.Comment == null ? string.Empty : _var.Comment;
      toolTip += UIFrameworkManager.LanguageManager.GetString("PRG_Comment") + ": " + comment + Environment.NewLine;

      var dataType = _var.DataType == null ? string.Empty : _var.DataType.ToString();
      toolTip += UIFrameworkManager.LanguageManager.GetString("PRG_VAR_TYPE") + ": " + dataType;

      return toolTip;
    }

    #endregion

    #region 성능개선을 위한 Block, InlineBlock 의 Canvas Data
    /// <summary>
    /// 백그라운드 초기화
    /// </summary>
    public void CreateNetworkCanvasData(NetworkCanvasData newNW, NetworkCanvasData prevNWData, int sequenceNumber, Dictionary<int, Color> Colors)
    {
      // The first network starts at Y 0 and its sequence number is forced to 1, whatever the
      // caller passed.
      if (prevNWData == null)
      {
        newNW.nStartY = 0;
        newNW.nEndY = newNW.nStartY + (int)newNW.DefaultHeight;
        sequenceNumber = 1;
      }
      else
      {
        // A later network starts one unit below the previous one's end. Example: previous nEndY
        // 120 and DefaultHeight 80.7 give nStartY 121 and nEndY 201, since the cast truncates the
        // height.
        newNW.nStartY = prevNWData.nEndY + 1;
        newNW.nEndY = newNW.nStartY + (int)newNW.DefaultHeight;
      }

      var bg = newNW.BackgroundObjs(false);

      bool hadInitialized = false;
      string title = string.Empty;
      string comment = string.Empty;
      string label = string.Empty;
      // A non-empty background list means the network was laid out before. Its label, comment and
      // title texts are saved here because the rebuild replaces those objects with fresh, empty
      // ones.
      if (bg != null && bg.Count > 0)
      {
        hadInitialized = true;
        // Each FindBackgroundObject call must return an ObjectTextBase for these types, otherwise
        // reading Text throws.
        label = (newNW.FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_LABEL) as ObjectTextBase).Text;
        comment = (newNW.FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_COMMENT) as ObjectTextBase).Text;
        title = (newNW.FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_TITLE) as ObjectTextBase).Text;
      }

      // Editability of the new editors comes from this instance's Enabled and Editable, not from
      // newNW's, since GetNetworkBackgroundElements reads them on the current object.
      GetNetworkBackgroundElements(newNW, 0, newNW.nStartY, newNW.Width, (newNW.nEndY - newNW.nStartY), Colors);


      // Writes the saved texts into the new editor objects so that a re-layout keeps what the user
      // typed.
      if (hadInitialized)
      {
        (newNW.FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_LABEL) as ObjectTextBase).Text = label;
        (newNW.FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_COMMENT) as ObjectTextBase).Text = comment;
        (newNW.FindBackgroundObject(OBJECT_TYPE.OBJ_NETWORK_TITLE) as ObjectTextBase).Text = title;
      }

      newNW.SetSequenceNumber(sequenceNumber);

    }

    /// <summary>
    /// Same vertical placement as CreateNetworkCanvasData, but texts are not carried over and the
    /// sequence number is kept as passed even for the first network.
    /// </summary>
    private void HandleNetworkBackgroundDataForPrinting(NetworkCanvasData cloned, NetworkCanvasData source ,long sequenceNumber, Dictionary<int, Color> Colors)
    {
      if (source == null)
      {
        cloned.nStartY = 0;
        cloned.nEndY = cloned.nStartY + (int)cloned.DefaultHeight;
      }
      else
      {
        cloned.nStartY = source.nEndY + 1;
        cloned.nEndY = cloned.nStartY + (int)cloned.DefaultHeight;
      }

      GetNetworkBackgroundElements(cloned, 0, cloned.nStartY, cloned.Width, (cloned.nEndY - cloned.nStartY), Colors);

      cloned.SetSequenceNumber(sequenceNumber);
    }

    private void GetNetworkBackgroundElements(NetworkCanvasData nw ,double x, double y,double width , double height ,Dictionary<int, Color> Colors)
    {
      // All background objects start below y by the padding height, and the head starts right of x
      // by the padding width.
      double textY = y + NetworkSize.PADDING_SIZE.Height;
      var header = new ObjNetworkHead(Colors, nw.ID, x + NetworkSize.PADDING_SIZE.Width, textY, NetworkSize.HEAD_SIZE.Width, height);
      // Puts the body folding toggle in the head's top-right corner: 3 units in from its right
      // edge and 5 units below its top.
      var bodyFolding = new ObjNetworkBodyFolding(Colors, nw.ID, header.X + header.Width - (NetworkSize.FOLDING_SIZE.Width) - 3, header.Y + 5, NetworkSize.FOLDING_SIZE.Width, NetworkSize.FOLDING_SIZE.Height);
      // The body starts at the head's right edge and is narrowed by two head widths, leaving a
      // strip on the right as wide as the head.
      var body = new ObjNetworkBody(Colors, nw.ID, header.X + header.Width, textY, width - header.Width - header.Width, height);


      // The comment folding toggle is offset into the body's top-left corner by FOLDING_PADDING;
      // the label, title and comment columns are placed from its right edge.
      var commentFolding = new ObjNetworkCommentFolding(nw.ID, body.X + NetworkSize.FOLDING_PADDING.Width, body.Y + NetworkSize.FOLDING_PADDING.Height, NetworkSize.FOLDING_SIZE.Width, NetworkSize.FOLDING_SIZE.Height);
      // (Enabled && Editable) == true ? true : false is simply Enabled && Editable; the same
      // expression sets the title and comment editors.
      var labelEditor = new ObjNetworkLabelEditor(Colors, nw.ID, commentFolding.X + commentFolding.Width + NetworkSize.COMMENT_SPACE, body.Y + NetworkSize.PADDING_SIZE.Height, NetworkSize.LABEL_SIZE.Width, NetworkSize.LABEL_SIZE.Height, (Enabled && Editable) == true ? true : false) { ParentNetwork = nw};

      // The title caption and the label editor share the same X. The caption sits at the folding
      // toggle's Y, and the label sits at the body's top plus the padding.
      var titleTextBlock = new ObjNetworkTitle(Colors, nw.ID, commentFolding.X + commentFolding.Width + NetworkSize.COMMENT_SPACE, commentFolding.Y, NetworkSize.TITLE_SIZE.Width, NetworkSize.TITLE_SIZE.Height, UIFrameworkManager.LanguageManager.GetString("PRG_Title") + ":");
      var titleEditor = new ObjNetworkTitleEditor(Colors, nw.ID, titleTextBlock.X + NetworkSize.TITLE_SIZE.Width + NetworkSize.COMMENT_SPACE, commentFolding.Y, NetworkSize.TITLE_EDITOR_SIZE.Width, NetworkSize.TITLE_EDITOR_SIZE.Height, (Enabled && Editable) == true ? true : false) { ParentNetwork = nw};

      // The comment caption sits under the title caption, and the comment editor sits under the
      // title editor with COMMENT_SPACE between them.
      var commentTextBlock = new ObjNetworkComment(Colors, nw.ID, titleTextBlock.X, titleTextBlock.Y + NetworkSize.TITLE_SIZE.Height, NetworkSize.COMMENT_SIZE.Width, NetworkSize.COMMENT_SIZE.Height, UIFrameworkManager.LanguageManager.GetString("BOP_Comments") + ":");
      var commentEditor = new ObjNetworkCommentEditor(Colors, nw.ID, titleEditor.X, titleEditor.Y + NetworkSize.TITLE_EDITOR_SIZE.Height + NetworkSize.COMMENT_SPACE, NetworkSize.COMMENT_EDITOR_SIZE.Width, NetworkSize.COMMENT_EDITOR_SIZE.Height, (Enabled && Editable) == true ? true : false) { ParentNetwork = nw};

      nw.Head = header;
      nw.BodyFolding = bodyFolding;
      nw.Body = body;
      // With no list yet, a new one is assigned to backgroundItems. Otherwise the existing list is
      // cleared and refilled in place, so anything holding that list sees the nine new objects in
      // the same order.
      if (nw.BackgroundItems == null)
      {
        nw.backgroundItems = new List<ObjectBase>() {header,bodyFolding, body,
                                                    commentFolding, labelEditor,
                                                    titleTextBlock, titleEditor,
                                                    commentTextBlock, commentEditor};
      }
      else
      {
        nw.BackgroundItems.Clear();
        nw.BackgroundItems.AddRange(new List<ObjectBase>() {header,bodyFolding, body,
                                                    commentFolding, labelEditor,
                                                    titleTextBlock, titleEditor,
                                                    commentTextBlock, commentEditor});
      }
    }

    #endregion 

    #region 네트워크에 대한 설정 및 백그라운드 구현

    /// <summary>
    /// 캔버스상의 추가경계선 위치
    /// </summary>
    public double GraphicalAdditionalBoundaryY { get; set; }
    #endregion 

    #region 블록에 대한 작업, 좌표, 오브젝트 변경 처리

    /// <summary>
    /// Inline 블록내에 블록을 삽입하는 과정으로 마무리 한다.
    /// </summary>
    public BlockBase InsertInlineBlock(BlockInfo api,
      long currHitObjID, ref HIT_TYPE currHitType, INLINE_BLOCK_TYPE instr = INLINE_BLOCK_TYPE.ST,
      bool isCalcuateCanvas = true, Guid blockID = new Guid(), List<int> posIndexList = null)
    {
      // Returns null when the insert is refused; a created block that was not inserted is not kept
      // anywhere here.
      var block = CreateInlineBlock(api, instr, blockID);

      if (!InsertInlineBlockWithUpdateCanvas(currHitObjID, currHitType, (block as BlockCanvasData).ObjectType, block, isCalcuateCanvas, posIndexList))
      {
        block = null;
      }

      return block;
    }

    public BlockBase CreateInlineBlock(BlockInfo api,
      INLINE_BLOCK_TYPE instr = INLINE_BLOCK_TYPE.ST, Guid blockID = new Guid())
    {
      // Without a Guid, a fresh id comes from GetUUID. With one, the id is derived from it, and
      // the same Guid is kept as CompilerRefGuid, which stays Guid.Empty when none was given.
      long objID = (blockID == Guid.Empty) ? Utilities.GetUUID() : Utilities.GuidToLong(blockID);
      var parts = CreateInlineBlockParts(objID, api, instr);
      var objType = Utilities.GetObjectType(INSTRUCTION_TYPE.INSTR_INLINE_BLOCK);
      var insertedBlock = new BlockCanvasData(objID, parts, objType) { CompilerRefGuid = blockID };
      return insertedBlock;
    }

    private List<ObjectBase> CreateInlineBlockParts(long objID, BlockInfo api, INLINE_BLOCK_TYPE instr = INLINE_BLOCK_TYPE.ST)
    {
      var objType = Utilities.GetObjectType(INSTRUCTION_TYPE.INSTR_INLINE_BLOCK);
      bool bIsUnitBlock = false;


      // Modifies the caller's BlockInfo: ENO is turned off whenever the host reports an outlink
      // for the inline block ENO.
      api.ENO = !eventObject.IsOutLinkBlockHandler(OBJECT_TYPE.OBJ_INLINE_BLOCK_ENO);

      var body = new ObjInlineBlock(objID, api.Name, api.EN, api.ENO,
        blockSizeDef.BLOCK_DEFAULT_BODY_SIZE,
        blockSizeDef.BLOCK_DEFAULT_INOUT_DESC_SIZE, this.bEnabled,
        bIsUnitBlock, instr)
      {
        ParentNetwork = this
      };
      // The name editor is created but hidden and force-hidden, so the alias is not shown on an
      // inline block.
      var nameEditor = new ObjBlockNameEditor(eventObject.Colors, objID, ProgrammingSettingOption.Instance().DefaultInlineBlockAlias, this.bEnabled, INSTRUCTION_TYPE.INSTR_INLINE_BLOCK)
      {
        Visibility = Visibility.Hidden,
        IsForceHidden = true
      };
      var inlineText = new ObjInlineText(eventObject.Colors, objID, api.Value, this.bEnabled);

      var hitType = Utilities.GetHitType(objType, INSERT_DIRECTION.INSERT_BODY);
      // Every part shares objID, which lets later lookups by block id find all of them. The hit
      // rectangle records the body's type as its parent type.
      var hitRect = new ObjHitRect(objID, hitType) { ParentNetwork = this };
      hitRect.ParentObjectType = body.ObjectType;

      // The body hit pin uses the same body hit type as the hit rectangle; the left and right pins
      // get their own hit types for pin-side inserts.
      var hitPin = new ObjHitDirection(objID, hitType);

      var leftPinHitType = Utilities.GetHitType(objType, INSERT_DIRECTION.INSERT_LEFT_PIN);
      var leftPinHit = new ObjHitDirection(objID, leftPinHitType);

      var rightPinHitType = Utilities.GetHitType(objType, INSERT_DIRECTION.INSERT_RIGHT_PIN);
      var rightPinHit = new ObjHitDirection(objID, rightPinHitType);


      var parts = new List<ObjectBase> { body, nameEditor, inlineText, hitRect, hitPin, leftPinHit, rightPinHit };
      return parts;
    }

    /// <summary>
    /// 블록 custome
    /// </summary>
    public bool InsertInlineBlockWithUpdateCanvas(long currHitObjID, HIT_TYPE currHitType, OBJECT_TYPE insertedObjType,
      BlockBase block, bool isCalcuateCanvas = true, List<int> posIndexList = null)
    {
      // Canvas recalculation and focus happen only after a successful insert, and only when
      // isCalcuateCanvas is set; when it is false the caller has to recalculate later.
      var retVal = this.InsertBlock(currHitObjID, ref currHitType, insertedObjType, block, posIndexList);
      if (retVal)
      {
        if (isCalcuateCanvas)
        {
          eventObject.OnCalculateNetworkBlocksCanvasDataHandler(ID, false); //프린트 미리보기때는 나중에 Calcuate doing.
          OnFocusOnBlock(block as BlockCanvasData, true);
        }
      }

      return retVal;
    }

    public Dictionary<int, Color> GetColorsHandler()
    {
      // Exposes the event object's color table to callers that lack a reference to eventObject.
      return eventObject.Colors;
    }

    #endregion 

    #region Update

    /// <summary>
    /// LDP UI로부터 PinName을 가지고 Block Part의 IObject를 찾아서 Value를 갱신한다
    /// </summary>
    public bool UpdateBlockOnlineData(long blockID, OBJECT_TYPE objType, string pinName, string value)
    {
      bool retValue = false;

      // A block that is not found, or is not a BlockCanvasData, leaves the result false and
      // nothing is updated.
      if (this.FindBlockByUUID(blockID) is BlockCanvasData block)
      {
        var objectTyp = objType;

        /* Contact type의 objectType이 OBJECT_TYPE.OBJ_IMAGE_LOGIC일때는 
           낮은주소(Value) - OBJECT_TYPE.OBJ_ONLINE_OBJ_NEGATIVE_ONOFF,
           높은주소 (MonitorValue) - OBJECT_TYPE.OBJ_ONLINE_OBJ_POSITIVE_ONOFF  */


        objectTyp = PelreLin.DranoVel.Programming.Utility.Conversion.Utilities.GetCorrespondingOnlineValueObject(objType);

        // Looks the part up by pin name first, and if that finds nothing, falls back to the part
        // of the same type whose hit type is HIT_NONE.
        IObject obj = block.FindBlockPart(objectTyp, pinName);
        if (obj == null)
          obj = block.FindBlockPart(objectTyp, HIT_TYPE.HIT_NONE);

        if (obj != null)
        {
          // Dispatches on the mapped type, not the one passed in. Monitor types change only
          // MonitorValue, text types change only Text, and OBJ_ONLINE_OBJ_VALUE changes both.
          switch (objectTyp)
          {
            case OBJECT_TYPE.OBJ_ONLINE_OBJ_NO_OBJECT_MONITOR:
            case OBJECT_TYPE.OBJ_ONLINE_OBJ_ONOFF:
            case OBJECT_TYPE.OBJ_ONLINE_OBJ_FORCE_RW_MONITOR:
              if (obj is ObjOnlineObjBase onlineObj)
              {
                onlineObj.MonitorValue = value;
                // InvalidateVisual makes the changed part redraw with the new value.
                onlineObj.InvalidateVisual();
                retValue = true;
              }
              break;
            case OBJECT_TYPE.OBJ_ONLINE_OBJ_TEXT:
            case OBJECT_TYPE.OBJ_INLINE_BLOCK_VALUE:
            case OBJECT_TYPE.OBJ_INLINE_BLOCK_TEXT:
            case OBJECT_TYPE.OBJ_BLOCK_BODY_TEXT:
            case OBJECT_TYPE.OBJ_BLOCK_NAME_TEXT:
              if (obj is ObjectTextBase objectTextBase)
              {
                objectTextBase.Text = value;
                objectTextBase.InvalidateVisual();
                retValue = true;
              }

              break;
            case OBJECT_TYPE.OBJ_ONLINE_OBJ_VALUE:
              if (obj is ObjOnlineObjBase onlineObject)
              {
                onlineObject.Text = value;
                onlineObject.MonitorValue = value;
                onlineObject.InvalidateVisual();
                retValue = true;
              }

              break;
            default:
              break;
          }
        }
      }

      // True only when a value was written; it is false for an unhandled type, a part whose class
      // does not match its case, or a missing part.
      return retValue;

    }


    #endregion Update

    #endregion

    #endregion
    #endregion

  }
}
