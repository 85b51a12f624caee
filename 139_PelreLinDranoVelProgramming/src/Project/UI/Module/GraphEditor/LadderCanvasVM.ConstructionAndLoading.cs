/*
 * Prepares a graphic program-editing canvas and loads its networks into its GraphicCanvasData from
 * the worksheet's data loader. The constructor builds the lazily created overlay shapes and
 * editors and puts them into BackgroundItems and ForegroundItems, which the IGraphicEventObject
 * methods hand out for drawing. It also attaches handlers to shell theme, language, color and
 * recovery notifications, and Dispose detaches those four. Initialization and InitializeName use
 * GraphicCanvasData directly, so a model must first be given through CreateGraphicCanvasModel or
 * SetGraphicCanvasModel. LoadContent then needs LDWorkSheet set, because it reads ldWorkSheet's
 * loader and data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.Collections.ObjectModel;

using Color = System.Drawing.Color;
using DebugAdaptor = PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor;

using Caliburn.Micro;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Undo;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
  public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
  {
    private List<GraphicProgEditInfo> selectedBlocks = new List<GraphicProgEditInfo>();
    private List<GraphicProgCutInfo> cutBlocks = new List<GraphicProgCutInfo>();
    private List<GraphicProgCopyInfo> copiedBlocks = new List<GraphicProgCopyInfo>();
    InstructionUtil InstructionUtility = InstructionUtil.Instance();
    InstructionUIUtil InstructionUIUtility = InstructionUIUtil.Instance();
    private Guid preBlockGuid = Guid.Empty;
    /// <summary>
    /// The tick handler is attached once in the constructor with a 100 ms interval, but nothing
    /// here starts the timer; the tick fires only after Start is called elsewhere.
    /// </summary>
    private DispatcherTimer delayHideIntelliSenseTimer = new System.Windows.Threading.DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };

    public string PouName
    {
      get;
      set;
    } = string.Empty;
    /// <summary>
    /// The constructor fills both lists, and ForegroundObjs and BackgroundObjs return these same
    /// instances, so changes made through either path are seen by the other. Dispose removes
    /// InlineSTView from ForegroundItems, and the finalizer clears ForegroundItems.
    /// </summary>
    public List<UIElement> ForegroundItems = new List<UIElement>();
    public List<UIElement> BackgroundItems = new List<UIElement>();

    /// <summary>
    /// This is separate from ZoomValue: setting Zoom raises no OnZoomChangedEvent and has no effect
    /// on CanvasSize, which reads only zoomValue.
    /// </summary>
    public double Zoom
    {
      get;
      set;
    } = 1.0;

    #region IGraphicLangAddressUsages Member
    /// <summary>
    /// Each event in this region has a paired count property that returns how many delegates are
    /// subscribed, using GetInvocationList, or 0 when there are none. The same handler added twice
    /// counts as two, so with handlers A, A and B subscribed the count is 3.
    /// </summary>
    public event MoveToPreviousIntelliSenseItemHandler OnMoveToPreviousIntelliSenseItemEvent;
    public int MoveToPreviousIntelliSenseItemCount
    {
      get
      {
        return OnMoveToPreviousIntelliSenseItemEvent == null ? 0 : OnMoveToPreviousIntelliSenseItemEvent.GetInvocationList().Length;
      }
    }
    public event PageUpIntelliSenseItemHandler OnPageUpIntelliSenseEvent;
    public int PageUpIntelliSenseCount
    {
      get
      {
        return this.OnPageUpIntelliSenseEvent == null ? 0 : this.OnPageUpIntelliSenseEvent.GetInvocationList().Length;
      }
    }
    public event PageDownIntelliSenseItemHandler OnPageDownIntelliSenseEvent;
    public int PageDownIntelliSenseCount
    {
      get
      {
        return OnPageDownIntelliSenseEvent == null ? 0 : OnPageDownIntelliSenseEvent.GetInvocationList().Length;
      }
    }
    public event ConfirmIntelliSenseContentHandler OnConfirmIntelliSenseContentEvent;
    public int ConfirmIntelliSenseContentCount
    {
      get
      {
        return OnConfirmIntelliSenseContentEvent == null ? 0 : OnConfirmIntelliSenseContentEvent.GetInvocationList().Length;
      }
    }
    public event CancelIntelliSenseContentHandler OnCancelIntelliSenseContentEvent;
    public int CancelIntelliSenseContentCount
    {
      get
      {
        return OnCancelIntelliSenseContentEvent == null ? 0 : OnCancelIntelliSenseContentEvent.GetInvocationList().Length;
      }
    }
    public event CancelIntelliSenseContentHandler OnHideIntelliSensePopupEvent;
    public int HideIntelliSensePopupCount
    {
      get
      {
        return this.OnHideIntelliSensePopupEvent == null ? 0 : this.OnHideIntelliSensePopupEvent.GetInvocationList().Length;
      }
    }
    public event IsIntelliSenseContentExistHandler OnIsIntelliSenseContentExistEvent;
    public int IsIntelliSenseContentExistEventCount
    {
      get
      {
        return this.OnIsIntelliSenseContentExistEvent == null ? 0 : this.OnIsIntelliSenseContentExistEvent.GetInvocationList().Length;
      }
    }
    public event LockBooleanRegisterHandler OnLockBooleanRegisterEvent;
    public int LockBooleanRegisterEventCount
    {
      get
      {
        return OnLockBooleanRegisterEvent == null ? 0 : OnLockBooleanRegisterEvent.GetInvocationList().Length;
      }
    }
    public event UnlockBooleanRegisterHandler OnUnlockBooleanRegisterEvent;
    public int UnlockBooleanRegisterEventCount
    {
      get
      {
        return OnUnlockBooleanRegisterEvent == null ? 0 : OnUnlockBooleanRegisterEvent.GetInvocationList().Length;
      }
    }
    public event UnlockAllBooleanRegistersHandler OnUnlockAllBooleanRegistersEvent;
    public int UnlockAllBooleanRegistersEventCount
    {
      get
      {
        return OnUnlockAllBooleanRegistersEvent == null ? 0 : OnUnlockAllBooleanRegistersEvent.GetInvocationList().Length;
      }
    }
    public event RisingTriggerRegisterHandler OnRisingTriggerRegisterEvent;
    public int RisingTriggerRegisterEventCount
    {
      get
      {
        return OnRisingTriggerRegisterEvent == null ? 0 : OnRisingTriggerRegisterEvent.GetInvocationList().Length;
      }
    }
    public event FallingTriggerRegisterHandler OnFallingTriggerRegisterEvent;
    public int FallingTriggerRegisterEventCount
    {
      get
      {
        return OnFallingTriggerRegisterEvent == null ? 0 : OnFallingTriggerRegisterEvent.GetInvocationList().Length;
      }
    }

    public event UpdateVisibleDeviceListHandler OnUpdateVisibleDeviceListEvent;
    public int UpdateVisibleDeviceListEventCount
    {
      get
      {
        return this.OnUpdateVisibleDeviceListEvent == null ? 0 : this.OnUpdateVisibleDeviceListEvent.GetInvocationList().Length;
      }
    }
    public event GraphicLangTryGetCompareInstructionByInstructionNameHandler OnTryGetCompareInstructionByInstructionNameEvent;
    public int TryGetCompareInstructionByInstructionNameEventCount
    {
      get
      {
        return OnTryGetCompareInstructionByInstructionNameEvent == null ? 0 : OnTryGetCompareInstructionByInstructionNameEvent.GetInvocationList().Length;
      }
    }
    public event Action OnAddTransitionOutputEvent;
    public int OnAddTransitionOutputEventCount
    {
      get
      {
        return OnAddTransitionOutputEvent == null ? 0 : OnAddTransitionOutputEvent.GetInvocationList().Length;
      }
    }
    public event Func<string, bool> IsValidVarNameEvent;
    public int IsValidVarNameEventCount
    {
      get
      {
        return IsValidVarNameEvent == null ? 0 : IsValidVarNameEvent.GetInvocationList().Length;
      }
    }
    public event ValidateAddressFormatHandler OnValidateAddressFormatEvent;
    public int OnValidateAddressFormatCount
    {
      get
      {
        return OnValidateAddressFormatEvent == null ? 0 : OnValidateAddressFormatEvent.GetInvocationList().Length;
      }
    }
    public event TryGetFbPouAttrByNameHandler OnTryGetFbPouAttrByNameEvent;
    public int TryGetFbPouAttrByNameEventCount
    {
      get
      {
        return OnTryGetFbPouAttrByNameEvent == null ? 0 : OnTryGetFbPouAttrByNameEvent.GetInvocationList().Length;
      }
    }
    public event IsValidFBInstructionsForASHandler OnIsValidFBInstructionsForASEvent;
    public int OnIsValidFBInstructionsForASEventCount
    {
      get
      {
        return OnIsValidFBInstructionsForASEvent == null ? 0 : OnIsValidFBInstructionsForASEvent.GetInvocationList().Length;
      }
    }
    public event TryGetVarSubCmtInLocalAndGlobalHandler TryGetVarSubCmtInLocalAndGlobalEvent;
    public int TryGetVarSubCmtInLocalAndGlobalEventCount
    {
      get
      {
        // Gives the same result as the other counters: the null-conditional yields null when
        // nothing is subscribed, and ?? turns that into 0.
        return this.TryGetVarSubCmtInLocalAndGlobalEvent?.GetInvocationList().Length ?? 0;
      }
    }
    /// <summary>
    /// Setting the manager also writes it into GraphicCanvasData through SetGraphModelUndoManager,
    /// which dereferences the canvas model, so a model must already be assigned.
    /// </summary>
    public UndoableActionManager UndoableActionManager
    {
      get
      {
        return undoavleActionManager;
      }
      set
      {
        undoavleActionManager = value;
        SetGraphModelUndoManager(undoavleActionManager);
      }
    }

    /// <summary>
    /// The finalizer sets this back to false.
    /// </summary>
    public bool IsInitializationReady { get; set; }
    public bool ActiveEditorFlag { get; set; }
    public bool IsGotoPositionWithLabel { get; set; }
    public bool IsGotoPosition { get; set; }
    public bool IsCanvasReadOnly { get; set; } 

    public bool NeedToAddInlineStToView { get; set; }
    #endregion

    #region IGraphicEventObject Member
    public List<UIElement> ForegroundObjs()
    {
      return ForegroundItems;
    }
    public List<UIElement> BackgroundObjs()
    {
      return BackgroundItems;
    }
    #endregion

    #region ICommandRerouter Member
    public IEnumerable<ICommandModel> OperationsContextMenuCommands
    {
      get
      {
        // Created on first read, so callers always get a collection, empty at first, and every
        // later read returns that same instance.
        if(operationsContextMenu == null )
          operationsContextMenu = new ObservableCollection<ICommandModel>();

        return operationsContextMenu;
      }
    }
    #endregion

    #region ICommonEdit

    public LDWorkSheet LDWorkSheet
    {
      get
      {
        return ldWorkSheet;
      }
      set
      {
        // Only assigns when a different worksheet is given; the two LoadContent overloads and the
        // data loader calls go through the ldWorkSheet field this sets.
        if(ldWorkSheet != value)
        {
          ldWorkSheet = value;
        }
      }
    }


    public System.Windows.Controls.UserControl VariableTableView { get; set; }
    public bool IsDragDropHitOnArrow  { get; set; }
    public bool IsForceLoadContent { get; set; }

    public GraphicProgCanvasData GraphicCanvasModel()
    {
      return GraphicCanvasData;
    }

    /// <summary>
    /// Replaces the current model with a new one built from the given color map and sets
    /// IsForceLoadContent; SetGraphicCanvasModel swaps the model without touching that flag.
    /// </summary>
    public GraphicProgCanvasData CreateGraphicCanvasModel(Dictionary<int, Color> colors)
    {
      this.GraphicCanvasData = new GraphicProgCanvasData(colors);
      IsForceLoadContent = true;
      return this.GraphicCanvasData;
    }

    public void SetGraphicCanvasModel(GraphicProgCanvasData graphicData)
    {
      this.GraphicCanvasData = graphicData;
    }

    public void SetGraphModelUndoManager(UndoableActionManager undoavleActionManager)
    {
      this.GraphicCanvasData.UndoableActionManager = undoavleActionManager;
    }

    public LadderLayoutCalculator GraphicLayoutCalculator()
    {
      return GraphicCanvasData.GraphicLayoutCalculator;
    }
    
    Size canvasSize = new Size();
    /// <summary>
    /// Computed on each read as the logical size times zoomValue, with each dimension floored at
    /// GraphicSize.SIZE. For example, CanvasWidth 2000 at zoom 1.5 gives 3000 unless that is below
    /// SIZE.Width. Because the getter overwrites canvasSize every time, a value given to the setter
    /// only lasts until the next read.
    /// </summary>
    public Size CanvasSize
    {
      get
      {
        if(CanvasWidth * zoomValue < GraphicSize.SIZE.Width)
        {
          canvasSize.Width = GraphicSize.SIZE.Width;
        }
        else
        {
          canvasSize.Width = CanvasWidth * zoomValue;
        }
        if(CanvasHeight * zoomValue < GraphicSize.SIZE.Height)
        {
          canvasSize.Height = GraphicSize.SIZE.Height;
        }
        else
        {
          canvasSize.Height = CanvasHeight * zoomValue;
        }
        return canvasSize;
      }
      set
      {
        canvasSize.Width = value.Width;
        canvasSize.Height = value.Height;
      }
    }

    private double canvasWidth = GraphicSize.SIZE.Width;
    /// <summary>
    /// Values below GraphicSize.SIZE.Width are clamped up to it, and the field starts at that
    /// minimum. While SIZE stays unchanged, the floor in CanvasSize can therefore only apply when
    /// zoomValue is below 1.
    /// </summary>
    public double CanvasWidth
    {
      get
      {
        return canvasWidth;
      }
      set
      {
        if(value < GraphicSize.SIZE.Width)
        {
          canvasWidth = GraphicSize.SIZE.Width;
          return;
        }

        if(canvasWidth != value)
          canvasWidth = value;
      }
    }

    private double canvasHeight = GraphicSize.SIZE.Height;
    /// <summary>
    /// Clamped the same way as CanvasWidth, with GraphicSize.SIZE.Height as the lower bound and the
    /// starting value.
    /// </summary>
    public double CanvasHeight
    {
      get
      {
        return canvasHeight;
      }
      set
      {
        if(value < GraphicSize.SIZE.Height)
        {
          canvasHeight = GraphicSize.SIZE.Height;
          return;
        }

        if(canvasHeight != value)
          canvasHeight = value;
      }
    }

    private double zoomValue = 1.0;
    /// <summary>
    /// OnZoomChangedEvent fires only when the value really changes, with the new zoom as argument,
    /// so setting 1.0 twice raises it once at most. CanvasSize reads this field, but the setter
    /// itself does not request a new measure pass.
    /// </summary>
    public double ZoomValue
    {
      get
      {
        return zoomValue; 
      }
      set
      {
        if(zoomValue != value)
        {
          zoomValue = value;
          if(OnZoomChangedEvent != null)
          {
            OnZoomChangedEvent(zoomValue);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// The base pass still runs so the children get measured, but its result is discarded and the
    /// zoomed, floored CanvasSize is reported as the desired size. Each pass also writes that size
    /// to the console.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      base.MeasureOverride(constraint);
      Console.WriteLine("MeasureOverride: {0}", CanvasSize);
      return CanvasSize;
    }

    /// <summary>
    /// Registers the three drag properties once per type. AllowDragging defaults to true,
    /// AllowDragOutOfView to false, and the attached CanBeDragged to true.
    /// </summary>
    static LadderCanvasVM()
    {
      AllowDraggingProperty = DependencyProperty.Register("AllowDragging",
          typeof(bool), typeof(LadderCanvasVM), new PropertyMetadata(true));

      AllowDragOutOfViewProperty = DependencyProperty.Register("AllowDragOutOfView",
          typeof(bool), typeof(LadderCanvasVM), new UIPropertyMetadata(false));

      CanBeDraggedProperty = DependencyProperty.RegisterAttached("CanBeDragged",
          typeof(bool), typeof(LadderCanvasVM), new UIPropertyMetadata(true));
    }

    /// <summary>
    /// A null element reports false, not the attached default. Any other element returns its
    /// CanBeDragged value, which is true unless it was set.
    /// </summary>
    public static bool GetCanBeDragged(UIElement uiElement)
    {
      if(uiElement == null)
        return false;

      return (bool)uiElement.GetValue(LadderCanvasVM.CanBeDraggedProperty);
    }
    /// <summary>
    /// A null element is ignored without any error.
    /// </summary>
    public static void SetCanBeDragged(UIElement uiElement, bool value)
    {
      if(uiElement != null)
        uiElement.SetValue(LadderCanvasVM.CanBeDraggedProperty, value);
    }

    // Using a DependencyProperty as the backing store for AllowDragging.  This enables animation, styling, binding, etc...
    public new static readonly DependencyProperty AllowDraggingProperty;

    // Using a DependencyProperty as the backing store for AllowDragOutOfView.  This enables animation, styling, binding, etc...
    public new static readonly DependencyProperty AllowDragOutOfViewProperty;

    // Using a DependencyProperty as the backing store for CanBeDragged.  This enables animation, styling, binding, etc...
    public new static readonly DependencyProperty CanBeDraggedProperty;


    public bool IsShowVarComment { get; set; }


    UserControl inlineSTView;
    /// <summary>
    /// Moves the completion double-click subscription from the old view's STViewModel to the new
    /// one, so only the current view's document reaches
    /// InlineST_MouseDoubleClickInsertionRequested. A view whose DataContext is not an STViewModel
    /// gets no subscription. Assigning the same view again is skipped, which avoids subscribing
    /// twice.
    /// </summary>
    public UserControl InlineSTView
    {
      get
      {
        return inlineSTView;
      }
      set
      {
        if(inlineSTView != value)
        {
          STViewModel stViewModel = inlineSTView?.DataContext as STViewModel;
          if(stViewModel != null)
          {
            stViewModel.TextEditorView.Document.CompletionList_MouseDoubleClickInsertionRequested -= InlineST_MouseDoubleClickInsertionRequested;
          }

          inlineSTView = value;

          stViewModel = inlineSTView?.DataContext as STViewModel;
          if(stViewModel != null)
          {
            stViewModel.TextEditorView.Document.CompletionList_MouseDoubleClickInsertionRequested += InlineST_MouseDoubleClickInsertionRequested;
          }
        }
      }
    }

    public bool InlineSTResizable { get; set; }

    ActiveInfo activeInfo;
    /// <summary>
    /// Property of activeInfo.
    /// </summary>
    /// <value>The activeInfo.</value>
    public ActiveInfo ActiveInfo
    {
      // Created on first read; the constructor never reads it, so the instance appears only when
      // some caller first uses it.
      get
      {
        if(activeInfo == null)
          activeInfo = new ActiveInfo();
        return activeInfo;
      }
    }


    ObjBoxEditor activeBoxEditor;
    /// <summary>
    /// Property of activeBoxEditor.
    /// </summary>
    /// <value>The activeBoxEditor.</value>
    public ObjBoxEditor ActiveBoxEditor
    {
      get
      {
        if(activeBoxEditor == null)
          activeBoxEditor = new ObjBoxEditor();
        return activeBoxEditor;
      }
    }

    ObjSymbolEditor activeEditor;
    /// <summary>
    /// Property of activeEditor.
    /// </summary>
    /// <value>The activeEditor.</value>
    public ObjSymbolEditor ActiveEditor
    {
      // Constructed with 0, and VisibilityChangedHandler is attached only on creation, so repeated
      // reads never add the handler again.
      get
      {
        if(activeEditor == null)
        {
          activeEditor = new ObjSymbolEditor(0);
          activeEditor.IsVisibleChanged += VisibilityChangedHandler;
        }

        return activeEditor;
      }
    }

    ObjInstructionWizard activeEditorInstructionWizard;
    /// <summary>
    /// Property of activeEditorWizard.
    /// </summary>
    /// <value>The activeEditorWizard.</value>
    public ObjInstructionWizard ActiveEditorInstructionWizard
    {
      get
      {
        if(activeEditorInstructionWizard == null)
          activeEditorInstructionWizard = new ObjInstructionWizard();

        return activeEditorInstructionWizard;
      }
    }

    ObjCommonEditor activeCmntEditor;
    /// <summary>
    /// Property of activeCmntEditor.
    /// </summary>
    /// <value>The activeCmntEditor.</value>
    public ObjCommonEditor ActiveCmntEditor
    {
      get
      {
        if(activeCmntEditor == null)
          activeCmntEditor = new ObjCommonEditor(0, TextWrapping.Wrap);
        return activeCmntEditor;
      }
    }

    ObjActiveShape activeShape;
    /// <summary>
    /// Property of activeShape.
    /// </summary>
    /// <value>The activeShape.</value>
    public ObjActiveShape ActiveShape
    {
      // Built with the same arguments as ActiveDefaultLine; the only difference is that
      // IsHighlightRect is set to true.
      get
      {
        if(activeShape == null)
        {
          activeShape = new ObjActiveShape(ColorPattern.InactiveBlock,
                                           PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.C_DrawingHighlight),
                                           DrawPattern.FocusStrokeThickness);
          activeShape.IsHighlightRect = true;
        }
        return activeShape;
      }
    }

    ObjActiveShape activeAreaSelectionShape;
    /// <summary>
    /// Property of activeAreaSelectionShape.
    /// </summary>
    /// <value>The activeAreaSelectionShape.</value>
    public ObjActiveShape ActiveAreaSelectionShape
    {
      get
      {
        // Passes the selection background brush first and a thickness of 0, the reverse of the
        // argument layout used for ActiveShape and ActiveDefaultLine.
        if(activeAreaSelectionShape == null )
          activeAreaSelectionShape = new ObjActiveShape(PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.C_BackgroundSelection),
                                                        ColorPattern.InactiveBlock,
                                                        0);
        return activeAreaSelectionShape;
      }
    }

    ObjActiveShape activeDefaultLine;
    /// <summary>
    /// Property of activeDefaultLine.
    /// </summary>
    /// <value>The activeDefaultLine.</value>
    public ObjActiveShape ActiveDefaultLine
    {
      get
      {
        if(activeDefaultLine == null)
          activeDefaultLine = new ObjActiveShape(ColorPattern.InactiveBlock,
                                                 PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.C_DrawingHighlight),
                                                 DrawPattern.FocusStrokeThickness);
        return activeDefaultLine;
      }
    }

    ObjActiveShape activeLine;
    /// <summary>
    /// Property of activeLine.
    /// </summary>
    /// <value>The activeLine.</value>
    public ObjActiveShape ActiveLine
    {
      get
      {
        // The LDColors setting is read only at creation, when the constructor first touches this
        // property.
        if(activeLine == null)
          activeLine = new ObjActiveShape(ProgrammingSettingOption.Instance().LDColors, 1d);
        return activeLine;
      }
    }

    ObjActiveLines activeVerticalLines;
    /// <summary>
    /// Property of activeVerticalLines.
    /// </summary>
    /// <value>The activeVerticalLines.</value>
    public ObjActiveLines ActiveVerticalLines
    {
      get
      {
        if(activeVerticalLines == null)
          activeVerticalLines = new ObjActiveLines(PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.C_LineDragging),
                                                   DrawPattern.FocusStrokeThickness);
        return activeVerticalLines;
      }
    }

    ObjBooleanSetting activeBooleanEditor;
    /// <summary>
    /// Property of activeBooleanEditor.
    /// </summary>
    /// <value>The activeBooleanEditor.</value>
    public ObjBooleanSetting ActiveBooleanEditor
    {
      get
      {
        if(activeBooleanEditor == null)
          activeBooleanEditor = new ObjBooleanSetting();
        return activeBooleanEditor;
      }
    }

    ObjValueSetting activeValueEditor;
    /// <summary>
    /// Property of activeValueEditor.
    /// </summary>
    /// <value>The activeValueEditor.</value>
    public ObjValueSetting ActiveValueEditor
    {
      get
      {
        // The display-string and decimal-place handlers are attached once, on creation. The
        // constructor adds the objects from GetObjs to ForegroundItems, not the editor itself.
        if(activeValueEditor == null)
        {
          activeValueEditor = new ObjValueSetting();
          activeValueEditor.OnGetDisplayStringEvent += OnGetDisplayStringHandler;
          activeValueEditor.OnGetNumberOfDecimalPlaceEvent += OnGetNumberOfDecimalPlaceHandler;
        }
        return activeValueEditor;
      }
    }


    ObjCommentsTooltip commentToolTip;
    public ObjCommentsTooltip CommentToolTip
    {
      get
      {
        if(commentToolTip == null)
          commentToolTip = new ObjCommentsTooltip();

        return commentToolTip;
      }
    }

    private Point startAreaPoint = new Point(0, 0);

    private bool isIecDecimalPlace = true;

    #region Logic and variable
    /// <summary>
    /// Property of OnlineMode.
    /// </summary>
    /// <value>The OnlineMode.</value>
    public ProgrammingDef.ONLINE_MODE OnlineMode
    {
      get;
      set;
    } = ProgrammingDef.ONLINE_MODE.MODE_DESIGN;

    #endregion Logic and variable

    #region Debug
    /// <summary>
    /// Starts as NOP until some debug operation is recorded.
    /// </summary>
    public PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION LastDebugOperation { get; set; } = PelreLin.DranoVel.Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.NOP;
    #endregion

    #region OnLine condition
    private string clipboardTempData = string.Empty;
    #endregion

    #region Constructor destructor

    /// <summary>
    /// Subscribes to theme, language, color and recovery notifications, then reads each overlay
    /// property, which creates it. The area selection shape goes into BackgroundItems before the
    /// active shape, and the editors go into ForegroundItems in the order written. The
    /// cache-loading option is read once here, so later changes to that setting do not affect this
    /// canvas; both LoadContent overloads branch on it.
    /// </summary>
    public LadderCanvasVM()
    {
      IoC.Get<IShell>().ThemeChanged += Shell_ThemeChanged;
      UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
      GraphicDefition.ColorPattern.Instance().ColorAllChangedEvent += LadderCanvasVM_ColorAllChangedHandler;
      EC_RecoveryNotify.Instance().RecoveryNotifyEvent += LadderCanvasVM_RecoveryNotifyEvent;

      BackgroundItems.Add(ActiveAreaSelectionShape);
      BackgroundItems.Add(ActiveShape);

      ForegroundItems.Add(ActiveLine);
      ForegroundItems.Add(ActiveDefaultLine);
      ForegroundItems.Add(ActiveVerticalLines);
      ForegroundItems.Add(ActiveEditor);
      ForegroundItems.Add(ActiveEditorInstructionWizard);
      ForegroundItems.Add(ActiveCmntEditor);
      ForegroundItems.Add(ActiveBooleanEditor);
      ForegroundItems.AddRange(ActiveValueEditor.GetObjs());
      ForegroundItems.Add(ActiveBoxEditor);
      delayHideIntelliSenseTimer.Tick += delayHideIntelliSenseTimer_Tick;

      this.isCacheLoadingMode = PelreLin.DranoVel.Programming.Utility.Option.ProgrammingSettingOption.Instance().IsCacheLoadingMode();
    }

    /// <summary>
    /// Clears ForegroundItems and marks the canvas as not ready, but does not detach anything. As
    /// long as the publishers subscribed in the constructor are alive, their handler lists keep
    /// this object reachable, so Dispose has to run first.
    /// </summary>
    ~LadderCanvasVM()
    {
      ForegroundItems.Clear();
      IsInitializationReady = false;
    }

    /// <summary>
    /// Detaches the four notification handlers attached in the constructor. It also takes the
    /// inline ST view out of ForegroundItems and removes that view's completion handler. The
    /// timer's Tick handler and the inlineSTView field are left as they are.
    /// </summary>
    public void Dispose()
    {
      IoC.Get<IShell>().ThemeChanged -= Shell_ThemeChanged;
      UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
      GraphicDefition.ColorPattern.Instance().ColorAllChangedEvent -= LadderCanvasVM_ColorAllChangedHandler;
      EC_RecoveryNotify.Instance().RecoveryNotifyEvent -= LadderCanvasVM_RecoveryNotifyEvent;

      if (ForegroundItems.Contains(InlineSTView))
      {
        ForegroundItems.Remove(InlineSTView);
      }

      STViewModel stViewModel = inlineSTView?.DataContext as STViewModel;
      if (stViewModel != null)
      {
        stViewModel.TextEditorView.Document.CompletionList_MouseDoubleClickInsertionRequested -= InlineST_MouseDoubleClickInsertionRequested;
      }
    }
    #endregion Constructor destructor
    #region properity changed event

    /// <summary>
    /// Passes the shell's current theme name to OnThemeChangedEvent subscribers, if there are any.
    /// </summary>
    protected virtual void Shell_ThemeChanged(object sender, EventArgs e)
    {
      IShell shell = IoC.Get<IShell>();

      if(OnThemeChangedEvent != null)
        OnThemeChangedEvent(shell.ThemeName);
    }

    /// <summary>
    /// The null-conditional on the wizard never skips the call, because its getter creates the
    /// wizard when it is missing.
    /// </summary>
    private void LanguageManager_LanguageChanged(object sender, EventArgs e)
    {
      OnContentChangedEvent?.Invoke();
      
      ActiveEditorInstructionWizard?.LanguageChanged();
    }
    #endregion properity changed event
    /// <summary>
    /// Copies the delegate to a local so the null check and the call act on one snapshot, even if a
    /// handler is removed in between.
    /// </summary>
    private void RaiseEvent(EventHandler notification)
    {
      var evt = notification;
      if(evt != null)
        evt(this, EventArgs.Empty);
    }

    #region Functions reserved for external use
    /// <summary>
    /// Only sets the names; unlike Initialization, it does not call Init on the model.
    /// </summary>
    public void InitializeName(string pouName, string memberName)
    {
      GraphicCanvasData.POUName = pouName;
      GraphicCanvasData.MemberName = memberName;
    }

    /// <summary>
    /// Resets the model with Init before setting the global id and names, so values stored earlier
    /// by InitializeName are overwritten here. The steps then bind the view-model events, report
    /// false to the network-editing tool-button handler, and apply widths and character counts from
    /// the settings. Last, the inline ST view is initialized, receiving null if InlineSTView is not
    /// an STView.
    /// </summary>
    public void Initialization(Guid globalId, string pouName, string memberName, LDWorkSheet ldWorkSheet)
    {
      GraphicCanvasData.Init();
      this.GraphicCanvasData.IsOpenEditing = true;
      this.GraphicCanvasData.GlobalId = globalId;
      GraphicCanvasData.POUName = pouName;
      GraphicCanvasData.MemberName = memberName;

      BindingCanvasViewModelEvent();

      if(OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent != null)
        OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent(false);

      ProgrammingSettingOption settingConfig = ProgrammingSettingOption.Instance();
      GraphicCanvasData.SetSymbolWidth(settingConfig.SymbolWidth);
      GraphicCanvasData.SetOperandChars(settingConfig.OperandChars);
      
      GraphicCanvasData.SetBlockWidth(settingConfig.BlockWidth);
      GraphicCanvasData.SetBlockChars(settingConfig.BlockChars);

      InitializeInlineSTView(InlineSTView as STView);
    }

    /// <summary>
    /// Does nothing unless cache-loading mode was on at construction. IsLoadContentOnly is true
    /// only while the range from startNetworkIndex to endNetworkIndex is parsed, and an exception
    /// thrown by the parse leaves it set.
    /// </summary>
    public void LoadContent(int startNetworkIndex, int endNetworkIndex)
    {
      if (isCacheLoadingMode)
      {
        IsLoadContentOnly = true;
        this.ldWorkSheet.ProgrammingDataLoader.PaserXmlData(ldWorkSheet.GraphicCanvasData, startNetworkIndex, endNetworkIndex);
        IsLoadContentOnly = false;
      }
    }
    
    /// <summary>
    /// IsLoadingDecoratorManager stays false for the whole load and becomes true only at the end.
    /// In cache mode only the base data is set up; otherwise the full XML is parsed with true.
    /// </summary>
    public void LoadContent()
    {
      ldWorkSheet.GraphicCanvasData.IsLoadingDecoratorManager = false;

      this.ldWorkSheet.ProgrammingDataLoader.markMpsObject();

      if (isCacheLoadingMode)
      {
        this.ldWorkSheet.ProgrammingDataLoader.InitialBaseXmlData(ldWorkSheet.GraphicCanvasData);
      }
      else
      {
        this.ldWorkSheet.ProgrammingDataLoader.PaserXmlData(ldWorkSheet.GraphicCanvasData, true);
      }

      // A sheet that loads with no networks gets one added here, before network 0 is selected.
      if (GraphicCanvasData.NetworkCount == 0)
        OnAddNetwork(true, false);

      // These run after loading and in this order: function blocks marked dirty are refreshed
      // first, then block, command and label info are updated, network 0 is selected and branch
      // flags are set.
      UpdateDirtyFunctionBlock();
      UpdateFunctionBlocksInfo();
      UpdateLogicCommandBlocksInfo();
      UpdateNetworkLabelInfo();
      SetDefaultSelectedNetworkByIndex(0);
      UpdateBranchMpsFlag();

      // Refreshes every network; with 3 networks the range is 0 to 2.
      GraphicCanvasData.RefreshNetworksData(0, GraphicCanvasData.networks.Count - 1);
      ldWorkSheet.GraphicCanvasData.IsLoadingDecoratorManager = true;
    }

    /// <summary>
    /// CheckFunctionBlocksInfo fills the list and returns a flag. Only when it returns true is each
    /// collected name passed to RefreshFBusage with true, so names gathered on a false result are
    /// ignored.
    /// </summary>
    private void UpdateDirtyFunctionBlock()
    {
      List<string> functionBlockNames = new List<string>();
      if (GraphicCanvasData.CheckFunctionBlocksInfo(functionBlockNames))
      {
        foreach (string functionBlockName in functionBlockNames)
        {
          RefreshFBusage(functionBlockName, true);
        }
      }
    }

    /// <summary>
    /// Calls UpdateVariableSymbolandAddress and adds nothing of its own.
    /// </summary>
    public void InitVariableSymbolandAddress()
    {
      UpdateVariableSymbolandAddress();
    }

    /// <summary>
    /// Hands the undo and redo setup to the current model, so a canvas model must already be
    /// assigned.
    /// </summary>
    public void InitUndoRedoActionManager()
    {
      GraphicCanvasData.InitUndoRedoActionManager();
    }
    #endregion Functions reserved for external use
  }
}
