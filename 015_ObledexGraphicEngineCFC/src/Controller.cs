/*
 * Keeps a CFC worksheet model and its graphic designer control in step. It covers zoom, shown in
 * percent, display settings, the edit, monitoring and debug modes, keyboard-driven selection,
 * undo, redo and deletion. The constructor subscribes to the worksheet's block, variable and
 * comment collections and registers designer events; ReleaseEvent and Dispose remove these
 * subscriptions again. Select-all, undo, redo and delete first let a focused inline editor that
 * implements IEditFunction handle the command. Otherwise they change the worksheet lists through
 * the shared undo list, request a redraw, refresh button state and report the change to the
 * application.
 */
using Dalssoft.DiagramNet;
using static Dalssoft.DiagramNet.Designer;
using Obledex.GraphicEngine.CFC.Enums;
using Obledex.GraphicEngine.CFC.GeneralHandler;
using Obledex.GraphicEngine.CFC.Intellisense;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UiSupport;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using PelreLin.Component.Common.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : SolsaVel.Common.Utility.PropertyObservable, UiComponent.IGraphicParent, IDisposable
    {
        private const int _showToolTipTime = 5000;

        #region Properties

        public double ZoomPercent
        {
            // The percentage is the designer zoom divided by the system screen ratio, times 100,
            // then rounded to an integer by Convert.ToInt32. For example, a zoom of 1.5 with a
            // screen ratio of 1.25 gives 1.2, which reads as 120.
            get { return Convert.ToInt32(_cfcGraphicControl.Designer.Document.Zoom / DiagramUtil.GetSysScreenRatio() * 100); }
            set
            {
                // The requested value is clamped into the range from ZoomPercentMin to
                // ZoomPercentMax. For example, asking for 1000 when the maximum is 400 stores 400.
                double newValue = value;
                if (newValue < ZoomPercentMin)
                {
                    newValue = ZoomPercentMin;
                }
                else if (newValue > ZoomPercentMax)
                {
                    newValue = ZoomPercentMax;
                }

                // Compares against the current rounded percentage, so setting the zoom it already
                // shows skips the redraw work and the change notification.
                double oriValue = Convert.ToInt32(_cfcGraphicControl.Designer.Document.Zoom / DiagramUtil.GetSysScreenRatio() * 100);
                if (newValue != oriValue)
                {
                    // Converts back to designer zoom by undoing the percentage and the screen
                    // ratio. For example, 150 at a ratio of 1.25 gives 1.875.
                    _cfcGraphicControl.Designer.Document.Zoom = (float)newValue / 100f * DiagramUtil.GetSysScreenRatio();
                    // Scroll extents and open editors are refreshed because the drawn size of the
                    // content changes with the zoom.
                    _cfcGraphicControl.Designer.UpdateAutoScrollMinSize();
                    _cfcGraphicControl.Designer.UpdateEditors();
                    OnZooming();
                }
            }
        }

        public double ZoomPercentMax
        {
            // Uses the same conversion as ZoomPercent, so the limits and the step are in the same
            // integer-percent units as the bound value.
            get { return Convert.ToInt32(_cfcGraphicControl.Designer.Document.ZoomMax / DiagramUtil.GetSysScreenRatio() * 100); }
        }

        public double ZoomPercentMin
        {
            get { return Convert.ToInt32(_cfcGraphicControl.Designer.Document.ZoomMin / DiagramUtil.GetSysScreenRatio() * 100); }
        }

        public double ZoomPercentStep
        {
            get { return Convert.ToInt32(_cfcGraphicControl.Designer.Document.ZoomStep / DiagramUtil.GetSysScreenRatio() * 100); }
        }

        public double ZoomTickFrequency
        {
            // Fixed at 50 and not derived from the document's zoom settings.
            get { return 50; }
        }

        private ObservableCollection<double> _zoomComboBoxSource = null;
        public ObservableCollection<double> ZoomComboBoxSource
        {
            get
            {
                // Built on first access only, so the ZoomPercentMin and ZoomPercentMax values it
                // holds are those read at that moment.
                if (_zoomComboBoxSource == null)
                {
                    _zoomComboBoxSource = new ObservableCollection<double>()
                    {
                        ZoomPercentMin,100,150,200,250,300,350,ZoomPercentMax
                    };
                }

                return _zoomComboBoxSource;
            }
        }

        /// <summary>
        /// Also subscribed to the designer's OnZooming event, so zoom changes started inside the
        /// designer notify bindings of ZoomPercent as well.
        /// </summary>
        private void OnZooming()
        {
            OnPropertyChanged(nameof(ZoomPercent));
        }
        #endregion
        /// <summary>
        /// Shared display parameters; the getters and setters below read them and Dispose disposes
        /// them.
        /// </summary>
        private GraphicParameters _gParam;
        private CFCWorkSheetEx _cfcWorkSheet;
        private readonly string CFC_FORMAT = "CFC_FORMAT";
        /// <summary>
        /// Taken from the worksheet in the constructor, so undo history is shared with the
        /// worksheet rather than owned by this controller.
        /// </summary>
        private CUndoList _undoList;

        private CfcGraphicControl _cfcGraphicControl;
        private EditModes _editModes;
        private Block _currentLinkBlock;

        /// <summary>
        /// The collection handlers subscribed here are removed again in Dispose, and the designer
        /// registrations are removed in ReleaseEvent.
        /// </summary>
        internal Controller(
            CFCWorkSheetEx cfcWorkSheet,
            CfcGraphicControl cfcGraphicControl,
            GraphicParameters gParam)
        {
            _cfcWorkSheet = cfcWorkSheet;
            _gParam = gParam;
            UpdateCanvasSettings();
            SetGraphicControl(cfcGraphicControl);
            bMenuItemController = new MenuItemController(this);

            _undoList = _cfcWorkSheet.UndoList;
            _cfcWorkSheet.CfcBlockList.CollectionChanged += CfcBlockList_CollectionChanged;
            _cfcWorkSheet.CfcVariableList.CollectionChanged += CfcVariableList_CollectionChanged;
            _cfcWorkSheet.CfcCommentList.CollectionChanged += CfcCommentList_CollectionChanged;

            RegisterDesignerEvent();

            Init(_cfcWorkSheet);
            // Taken from the worksheet after Init has run on it.
            bUpdateFbInform = _cfcWorkSheet.UpdateFbInform;
            UpdateButtonStatus();
        }

        #region Properties
        public Diagram.NET.IGraphicParameters GraphicParameters
        {
            get { return _gParam; }
        }

        public bool IsUndoing => _undoList.IsUndoing;

        public int DisplayDecimalPlace
        {
            // Reads the stored byte, which the setter keeps within the range Math.Round accepts.
            get { return _gParam.DisplayDecimalPlace.Value; }
            set
            {
                // Returns early for an unchanged value, so no redraw or notification happens.
                if (_gParam.DisplayDecimalPlace.Value == value) return;
                try
                {
                    // Negative values are ignored without any change.
                    if (value >= 0)
                    {
                        // Math.Round throws for more than 15 digits, and the empty catch swallows
                        // that, so a value such as 16 leaves the setting unchanged. The effective
                        // range is 0 to 15.
                        double newValue = Math.Round(0d, value, MidpointRounding.AwayFromZero);
                        _gParam.DisplayDecimalPlace.Value = Convert.ToByte(value);
                        // Elements are redrawn so displayed values pick up the new precision
                        // before listeners are notified.
                        _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
                        OnPropertyChanged(nameof(DisplayDecimalPlace));
                    }
                }
                catch
                {
                }
            }
        }

        public AffectedItems AffectedOfUndoInProgress
        {
            get { return _undoList.AffectedOfUndoInProgress; }
        }

        public IntellisenseHandler IntellisenseHandle => bIntellisense;
        public UiSupportHandler UiSupportHandler => bUiSupportHandler;
        public UiSupportOnlineHandler UiSupportOnlineHandleer => bUiSupportOnlineHandler;
        public InstructionWizardHandler InstructionWizardHandler { get { return bInstructionWizardHandler; } }
        public ClipboardInvoker ClipboardInvoke => bClipboardInvoker;
        public CFCWorkSheetEx WorkSheet { get { return _cfcWorkSheet; } }
        public Monitoring Monitoring { get { return _monitoring; } }
        public Debuging Debuging { get { return _debuging; } }
        /// <summary>
        /// Plain stored flag; nothing shown here reads it.
        /// </summary>
        private bool mActive = true;
        public bool Active
        {
            get { return mActive; }
            set { mActive = value; }
        }
        public MenuItemController MenuItemController { get { return bMenuItemController; } }

        /// <summary>
        /// Both modes start disabled and change only through SetMonitoring and SetDebuging.
        /// </summary>
        private Monitoring _monitoring = Monitoring.Disable;
        private Debuging _debuging = Debuging.Disable;

        /// <summary>
        /// Each controller creates its own handler instances when it is constructed.
        /// </summary>
        private ClipboardInvoker bClipboardInvoker = new ClipboardInvoker();
        private IntellisenseHandler bIntellisense = new IntellisenseHandler();
        private UiSupportHandler bUiSupportHandler = new UiSupportHandler();
        private UiSupportOnlineHandler bUiSupportOnlineHandler = new UiSupportOnlineHandler();
        private InstructionWizardHandler bInstructionWizardHandler = new InstructionWizardHandler();
        private UpdateGraphicInfomation bUpdateFbInform;
        private MenuItemController bMenuItemController;
        private HashSet<Block> _allLinkedBlocks = new HashSet<Block>();
        private Guid _lastJumpComboboxGuid = Guid.Empty;    //jump combobox 中的引脚

        private string _oriComboText = string.Empty;
        #endregion
        #region LifeCycle

        private bool _isDisposed = false;

        /// <summary>
        /// Guard so the unsubscriptions run at most once, even though Dispose also calls
        /// ReleaseEvent.
        /// </summary>
        private bool _isReleaseEvents;
        public void ReleaseEvent()
        {
            if (!_isReleaseEvents)
            {
                _isReleaseEvents = true;
                // Designer-side handlers are only detached when the control and its designer
                // exist, but the worksheet-side handler below is still removed.
                if (_cfcGraphicControl != null && _cfcGraphicControl.Designer != null)
                {
                    _cfcGraphicControl.Designer.OnStartMovingElements -= Designer_OnStartMovingElements;
                    _cfcGraphicControl.Designer.OnEndMovingElements -= Designer_OnEndMovingElements;
                    _cfcGraphicControl.Designer.OnEndMovingNewElements -= Designer_OnEndMovingNewElements;
                    _cfcGraphicControl.Designer.OnStartShowingHint -= Designer_OnStartShowningHint;

                    _cfcGraphicControl.Designer.DComboBox.DrawItem -= DComboBoxDrawItem;
                    _cfcGraphicControl.Designer.DComboBox.KeyDown -= DComboBoxKeyDown;
                    _cfcGraphicControl.Designer.DComboBox.KeyUp -= DComboBoxKeyUp;
                    _cfcGraphicControl.Designer.DComboBox.VisibleChanged -= DComboBoxOnLostVisibleChange;
                    _cfcGraphicControl.Designer.DComboBox.EndEditEvt -= DComboBoxEndEdit;

                    _cfcGraphicControl.Designer.InstructionWizard.MouseEnter -= InstructionWizard_MouseEnter;
                    _cfcGraphicControl.Designer.InstructionWizard.MouseLeave -= InstructionWizard_MouseLeave;
                    _cfcGraphicControl.Designer.InstructionWizard.MouseDown -= InstructionWizard_MouseDown;

                    _cfcGraphicControl.Designer.OnZooming -= OnZooming;

                    #region EO and EV
                    _cfcGraphicControl.Designer.EditOnOff.DButton_True.Click -= EditOnOffButtonTrueClick;
                    _cfcGraphicControl.Designer.EditOnOff.DButton_False.Click -= EditOnOffButtonFalseClick;
                    _cfcGraphicControl.Designer.EditValue.DTextEditSetValue.PreviewKeyDown -= EditValuePreviewKeyDown;
                    _cfcGraphicControl.Designer.EditValue.DTextEditSetValue.KeyDown -= EditValueOnKeyDown;
                    #endregion
                }

                // Only detaches when the worksheet's function object is a CfcAppImpFuncObject.
                if (_cfcWorkSheet.AppImpFuncObj is CfcAppImpFuncObject CFCAppImpFuncObj)
                {
                    CFCAppImpFuncObj.OnRefreshControlCanvasEvt -= OnRefreshControlCanvas;
                }
            }
        }
        public void Dispose()
        {
            // Dispose is idempotent through _isDisposed.
            if (_isDisposed) return;

            _cfcWorkSheet.CfcBlockList.CollectionChanged -= CfcBlockList_CollectionChanged;
            _cfcWorkSheet.CfcVariableList.CollectionChanged -= CfcVariableList_CollectionChanged;
            _cfcWorkSheet.CfcCommentList.CollectionChanged -= CfcCommentList_CollectionChanged;

            // Detaches the per-block handlers on each block currently in the worksheet: the
            // connection lists of its input and output pins and the pin collections themselves.
            foreach (Block item in _cfcWorkSheet.CfcBlockList)
            {
                foreach (var inVar in item.InputVariables)
                {
                    inVar.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;
                }

                foreach (var outVar in item.OutputVariables)
                {
                    outVar.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;
                }

                item.InputVariables.CollectionChanged -= Variables_CollectionChanged;
                item.OutputVariables.CollectionChanged -= Variables_CollectionChanged;
            }

            // Among worksheet variables, only OutVariable and InVariable items have their
            // connection-list handlers detached.
            foreach (var item in _cfcWorkSheet.CfcVariableList)
            {
                if (item is OutVariable OV)
                {
                    OV.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;
                }
                else if (item is InVariable IV)
                {
                    IV.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;
                }
            }

            // Must run before _cfcGraphicControl is set to null, because its null check would
            // otherwise skip every designer unsubscription.
            ReleaseEvent();

            // Clears both histories of the undo list shared with the worksheet.
            _undoList.ClearRedo();
            _undoList.ClearUndo();

            _cfcGraphicControl = null;

            _gParam?.Dispose();

            bMenuItemController?.Dispose();
            bMenuItemController = null;
            _isDisposed = true;
        }
        #endregion

        #region Public method
        public void SetEditMode(EditModes mode)
        {
            // Setting the current mode again is a no-op. Values other than CanEdit and NotEdit are
            // stored and refresh the buttons, but do not change element editability.
            if (_editModes.Equals(mode)) return;

            _editModes = mode;
            if (_editModes.Equals(EditModes.CanEdit))
            {
                CanGraphicEdit(_cfcGraphicControl.Designer.Document.Elements, true);
            }
            else if (_editModes.Equals(EditModes.NotEdit))
            {
                CanGraphicEdit(_cfcGraphicControl.Designer.Document.Elements, false);
            }

            UpdateButtonStatus();
        }

        public void SetMonitoring(Monitoring state)
        {
            // Any open editor is closed before the mode changes. The monitoring rectangle is shown
            // only for Monitoring.Enable, and the selection is cleared after the redraw.
            if (_monitoring.Equals(state)) return;

            CallInvokeCloseEditor();

            _monitoring = state;
            _gParam.DisplayMonitoringRect.Value = _monitoring.Equals(Monitoring.Enable);

            UpdateAllGraphicStatus();
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
            _cfcGraphicControl.Designer.ClearSelection();
            UpdateButtonStatus();
        }
        public void SetDebuging(Debuging state)
        {
            // Only sets the debug flag and refreshes the buttons; no redraw is requested.
            if (_debuging.Equals(state)) return;
            _debuging = state;
            _gParam.DebugMode = state.Equals(Debuging.Enable);
            UpdateButtonStatus();
        }

        public void ResetInitialState()
        {
            // If a newly added element is still being moved in, it is finished through the
            // end-of-move handler and redrawn before the designer state is reset. Most commands
            // below call this first.
            if (_cfcGraphicControl.Designer.IsAddingNewMovedElement)
            {
                Designer_OnEndMovingNewElements();
                _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
            }
            _cfcGraphicControl.Designer.ResetInitialValues();
            UpdateButtonStatus();
        }
        public void SetGraphicControl(CfcGraphicControl graphicControl)
        {
            _cfcGraphicControl = graphicControl;
        }
        /// <summary>
        /// Pins are selected through Designer.SelectElement(element, true), while any other element
        /// is added directly to the document's selection.
        /// </summary>
        public void AddSelected(BaseElement element)
        {
            if (element is CAVPinGraphic)
            {
                _cfcGraphicControl.Designer.SelectElement(element, true);
            }
            else
            {
                _cfcGraphicControl.Designer.Document.AddSelectElement(element);
            }
        }

        public void SelectElement(BaseElement element)
        {
            _cfcGraphicControl.Designer.SelectElement(element, true);
        }

        public void SelectElement(Direction direction)
        {
            // While dragging, a redraw is requested before the state is reset. The nearest element
            // in the given direction is then searched among all graphic kinds.
            if (_cfcGraphicControl.Designer.IsDragging)
            {
                _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
            }
            ResetInitialState();
            BaseElement nearElement = SearchNearestGraphic(direction, SearchGraphics.ALL);
            _cfcGraphicControl.Designer.SelectElement(nearElement, true);
        }

        public void SelectNextElement(bool isBackwardSearch)
        {
            if (_cfcGraphicControl.Designer.IsDragging)
            {
                _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
            }
            ResetInitialState();
            // isBackwardSearch is passed on to choose the search direction through the element
            // order.
            BaseElement nextElement = SearchNextGraphic(isBackwardSearch);
            _cfcGraphicControl.Designer.SelectElement(nextElement, true);
        }

        public void SelectElementByLinked(Direction direction)
        {
            // Unlike the other selection commands, this one requests no redraw while dragging
            // before resetting.
            ResetInitialState();
            BaseElement nearElement = SearchLinkedGraphic(direction);
            _cfcGraphicControl.Designer.SelectElement(nearElement, true);
        }

        public void ClearSelection()
        {
            ResetInitialState();
            _cfcGraphicControl.Designer.ClearSelection();
        }
        public void SelectAll()
        {
            ResetInitialState();
            // While an inline editor with IEditFunction has focus, select-all applies to the
            // editor's content and the diagram selection is left alone.
            if (_cfcGraphicControl.Designer.IsEditing())
            {
                if (_cfcGraphicControl.Designer.FocusEditor is IEditFunction focusElement)
                {
                    focusElement.SelectAll();
                    return;
                }
            }

            _cfcGraphicControl.Designer.SelectAll();
        }
        public void Undo()
        {
            // Editor-level undo takes precedence and returns before CanUndo is checked, so diagram
            // history is untouched while editing.
            if (_cfcGraphicControl.Designer.IsEditing())
            {
                if (_cfcGraphicControl.Designer.FocusEditor is IEditFunction focusElement)
                {
                    focusElement.Undo();
                    return;
                }
            }

            if (!CanUndo) return;
            ResetInitialState();
            CallInvokeCloseEditor();

            // The selection is cleared and the editor closed before the undo list changes the
            // model. Afterwards the application is told with a CfcUndoAction.
            _cfcGraphicControl.Designer.ClearSelection();
            _undoList.Undo();
            _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcUndoAction());
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
            // Undo passes true to the reorder step and Redo passes false; the graphic statuses are
            // then recomputed and the buttons refreshed.
            SortFBGraphicsByOrderID(true);
            UpdateAllGraphicStatus();
            UpdateButtonStatus();
        }

        public void Redo()
        {
            if (_cfcGraphicControl.Designer.IsEditing())
            {
                if (_cfcGraphicControl.Designer.FocusEditor is IEditFunction focusElement)
                {
                    focusElement.Redo();
                    return;
                }
            }

            // As with Undo, a focused editor handles redo first; only then is CanRedo checked.
            if (!CanRedo) return;

            ResetInitialState();
            CallInvokeCloseEditor();

            _cfcGraphicControl.Designer.ClearSelection();
            _undoList.Redo();
            _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcRedoAction());
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
            SortFBGraphicsByOrderID(false);
            UpdateAllGraphicStatus();
            UpdateButtonStatus();
        }

        public void Delete()
        {
            if (_cfcGraphicControl.Designer.IsEditing())
            {
                if (_cfcGraphicControl.Designer.FocusEditor is IEditFunction focusElement)
                {
                    focusElement.Delete();
                    return;
                }
            }
            // Editor-level delete takes precedence; CanDelete gates deletion of diagram elements.
            if (!CanDelete) return;

            ResetInitialState();

            var selectedElements = _cfcGraphicControl.Designer.Document.SelectedElements;
            // An empty selection returns before an undo group is opened, so no empty group is
            // recorded.
            if (!selectedElements.Any()) return;

            //using UndoGroup to funciton redo Undo
            if (_undoList.IsAllowedToAddUndo)
                _undoList.StartUndoGroup();

            // Indices are collected first and the items removed list by list after the loop. The
            // loop runs over a copy of the selection so that removals cannot change what is being
            // iterated.
            List<int> blockIdx = new List<int>();
            List<int> commentIdx = new List<int>();
            List<int> variableIdx = new List<int>();
            List<CAVCommentGraphic> haveOwnerComment = new List<CAVCommentGraphic>();
            foreach (BaseElement item in selectedElements.ToList())
            {
                if (item is CAVFBGraphic selectedFB)
                {
                    blockIdx.Add(_cfcWorkSheet.CfcBlockList.IndexOf(selectedFB.Block));
                }
                else if (item is CAVVariableInGraphic selectedIn)
                {
                    variableIdx.Add(_cfcWorkSheet.CfcVariableList.IndexOf(selectedIn.InVariable));
                }
                else if (item is CAVVariableOutGraphic selectedOut)
                {
                    variableIdx.Add(_cfcWorkSheet.CfcVariableList.IndexOf(selectedOut.OutVariable));
                }
                else if (item is CAVCommentGraphic selectedComment)
                {       
                    // Comments with an owner are kept out of commentIdx and handled by
                    // DeleteCommentHaveOwner once the other removals are done.
                    if(selectedComment.Parent is IComment ownerComment)     //标注删除放后面判断，先把要删除的连接删除
                    {
                        haveOwnerComment.Add(selectedComment);
                        continue;
                    }
                    commentIdx.Add(_cfcWorkSheet.CfcCommentList.IndexOf(selectedComment.Comment));
                }
                else if (item is ConnectorElement ce)
                {
                    // A selected connector removes its pin's connection only when its parent is a
                    // pin graphic; other connectors are ignored.
                    if (ce.ParentElement is CAVPinGraphic outPinGraphic)
                    {
                        RemoveConnection(outPinGraphic.PinGraphicBase);
                    }
                }
            }

            // Blocks are removed first, then comments, then variables, and owned comments last,
            // all inside the open undo group.
            _cfcWorkSheet.CfcBlockList.RemoveRangeByIndex(blockIdx);
            _cfcWorkSheet.CfcCommentList.RemoveRangeByIndex(commentIdx);
            _cfcWorkSheet.CfcVariableList.RemoveRangeByIndex(variableIdx);
            
            DeleteCommentHaveOwner(haveOwnerComment);

            // Gated by the same IsAllowedToAddUndo check as StartUndoGroup so the two calls pair,
            // although the flag is read a second time here.
            if (_undoList.IsAllowedToAddUndo)
                _undoList.StopUndoGroup(false);

            // The redraw, the button refresh and the CfcDeleteAction notification follow only
            // after the undo group is closed.
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Elements);
            UpdateButtonStatus();
            _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcDeleteAction());
        }
        #endregion
    }
}
