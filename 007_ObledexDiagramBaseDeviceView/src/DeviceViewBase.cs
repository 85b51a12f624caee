/*
 * Base class for a device's diagram view, connecting a diagram control and an edit-area control.
 * Both are virtual get-only properties that this class never assigns, so derived classes must
 * supply them. Focus changes flow through UpdateFocus: CurrentFocus and PreviousFocus are updated,
 * the edit area is told, and then the base view raises its notification. A status badge shape is
 * added, replaced or removed according to UiState and the node's online mode. Derived classes
 * queue teardown actions in _deferredUnsubscribeAction, and UnsubscribeEvents runs them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Shared;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using DevExpress.XtraTreeList.Nodes;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;

namespace Obledex.Diagram.Base.DeviceView
{
    public class DeviceViewBase : DiagramViewBase
    {
        #region ----- Define -----

        protected const bool EnableVeryLargeZoomFactor = false;

        protected readonly double ZoomFactor100Percent = AppearanceDefine.ZOOM;

        #endregion

        #region ----- Field -----

        protected bool _canSelectionChanged = true;
        #endregion

        #region ----- Property -----

        /// <summary>
        /// UnsubscribeEvents drains this list from the head. It removes each action before calling
        /// it, so an action that throws is not run again, and the actions still queued behind it
        /// stay pending.
        /// </summary>
        protected LinkedList<Action> _deferredUnsubscribeAction { get; } = new LinkedList<Action>();

        #endregion

        #region ----- Constructor -----

        protected DeviceViewBase(NodeInfoShell nodeInfoShell, Guid stationId, IExternalSoftwareHelper externalSoftwareHelper)
        {
            _nodeInfoShell = nodeInfoShell;
            _externalSoftwareHelper = externalSoftwareHelper;

            // All three focus records start on this device's node id, so they point at the device
            // itself before anything inside it is selected.
            CurrentFocus.NodeId = nodeInfoShell.Id;
            PreviousFocus.NodeId = nodeInfoShell.Id;
            MasterBuildingBlock.NodeId = nodeInfoShell.Id;
            StationId = stationId;

            ShowInfo = new ReferenceBool(false);
            _isOnlineCancelled = new ReferenceBool(false);

            // The shared print command is wired to this view. PrintDiagramControl returns a bool
            // to report success.
            File.Print.PerformClick += PrintDiagramControl;
        }

        #endregion

        #region ----- Event -----

        public event Action<BuildingBlock, ProtocolType> Notify_OpenNetworkView;

        public event Action<ShowPLCTagViewEventArgs> Notify_ShowPLCTagView;

        #endregion

        #region ----- IView -----

        public override DiagramView DiagramView => DiagramView.DeviceView;

        public override string Caption => UserInterface.DeviceView;

        #endregion

        #region ----- Declare -----

        public ReferenceBool ShowInfo { get; }

        protected virtual DiagramControlEx   __diagramControl      { get; }
        protected virtual UserControl_EditArea __userControl_EditArea { get; }
        protected IExternalSoftwareHelper     _externalSoftwareHelper    { get; }
        protected NodeInfoShell               _nodeInfoShell             { get; }
        protected ReferenceBool               _isOnlineCancelled         { get; }
        protected DiagramItem                 _previousFocusDiagramItem { get; private set; }

        #endregion

        #region ----- Public Method -----

        /// <summary>
        /// Label shapes in this assembly use this font family, so all diagram text matches the
        /// system menu font.
        /// </summary>
        public static FontFamily GetFontFamilyForDrawing()
        {
            return SystemFonts.MenuFont.FontFamily;
        }

        /// <summary>
        /// Any exception from the print preview is logged with its message only, and the method
        /// returns false instead of propagating it.
        /// </summary>
        public bool PrintDiagramControl()
        {
            try
            {
                __diagramControl.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                Log.Write(Level.Error, ex.Message);
                return false;
            }

            return true;
        }

        public void UnsubscribeEvents()
        {
            while (_deferredUnsubscribeAction.Any())
            {
                var action = _deferredUnsubscribeAction.First.Value;
                _deferredUnsubscribeAction.RemoveFirst();
                action();
            }
        }

        /// <summary>
        /// Virtual hook that does nothing here. Derived views override it to react to mouse
        /// movement.
        /// </summary>
        public virtual void DiagramControlMouseMove(object sender, MouseEventArgs e)
        {
            return;
        }

        #endregion

        #region ----- IParityView -----

        /// <summary>
        /// When focus is null, the rack, slot, module, function-card port and port fields are
        /// cleared but NodeId is kept, so focus falls back to the device node. When focus is not
        /// null, the new focus is copied in before SetPreviousFocus runs, so PreviousFocus ends up
        /// equal to the new focus. The edit area and the base view each receive a new BuildingBlock
        /// built from CurrentFocus, not the CurrentFocus object itself.
        /// </summary>
        public override void UpdateFocus(BuildingBlock focus, bool raiseNotify)
        {
            if (focus == null)
            {
                SetPreviousFocus();

                CurrentFocus.RackId = default;
                CurrentFocus.SlotIndex = default;
                CurrentFocus.ModuleId = default;
                CurrentFocus.FunctionCardPhysicalPortId = default;
                CurrentFocus.PortId = default;

                __userControl_EditArea.UpdateFocus(new BuildingBlock(CurrentFocus));

                base.UpdateFocus(new BuildingBlock(CurrentFocus), raiseNotify);
                return;
            }

            CurrentFocus.CopyFrom(focus);

            SetPreviousFocus();

            __userControl_EditArea.UpdateFocus(new BuildingBlock(CurrentFocus));

            base.UpdateFocus(new BuildingBlock(CurrentFocus), raiseNotify);

        }

        /// <summary>
        /// Selects the requested hardware-configuration inner tab first and then raises the
        /// notification that shows the floating edit area.
        /// </summary>
        public override void ShowEditAreaFocusPage(EditAreaInnerTab innerTab)
        {
            __userControl_EditArea.FocusHardwareConfigurationInnerTab(innerTab);
            RaiseNotify_ShowFloatingEditArea();
        }

        #endregion

        #region ----- Protected Method -----

        /// <summary>
        /// Configures a plain, fixed canvas: no rulers, grid, page breaks or snapping. Scrolling
        /// follows the content, the pointer tool is active, and zoom starts at the 100% factor.
        /// Empty selection is disallowed, so the control always keeps a primary selection.
        /// SetPreviousFocus ignores that selection when it is the diagram root.
        /// </summary>
        protected virtual void InitForm()
        {
            __diagramControl.SafeInvoke(() =>
            {
                __diagramControl.OptionsConnector.LineJumpPlacement = LineJumpPlacement.HorizontalLines;
                __diagramControl.OptionsView.ShowRulers       = false;
                __diagramControl.OptionsView.ShowGrid         = false;
                __diagramControl.OptionsView.ShowPageBreaks   = false;

                __diagramControl.OptionsBehavior.SnapToGrid  = false;
                __diagramControl.OptionsBehavior.SnapToItems = false;

                __diagramControl.OptionsView.CanvasSizeMode    = CanvasSizeMode.Fill;
                __diagramControl.OptionsBehavior.ScrollMode    = DiagramScrollMode.Content;
                __diagramControl.OptionsView.Landscape         = false;
                __diagramControl.OptionsBehavior.ActiveTool    = __diagramControl.OptionsBehavior.PointerTool;

                //放大縮小
                DevExpress.Diagram.Core.Native.ZoomActions.SetZoom(__diagramControl, AppearanceDefine.ZOOM);
                __diagramControl.OptionsBehavior.UseTabNavigation    = DefaultBoolean.False;
                __diagramControl.OptionsBehavior.AllowEmptySelection = false;
            });
        }

        /// <summary>
        /// Returns null when the drag data holds no TreeListNode, because of the 'as' cast.
        /// </summary>
        protected TreeListNode GetDragNode(IDataObject data)
        {
            return data.GetData(typeof(TreeListNode)) as TreeListNode;
        }

        /// <summary>
        /// The zoom value is a ratio to ZoomFactor100Percent, floored to a whole percent. For
        /// example, a value 1.234 times the factor gives 123.4, which becomes "123".
        /// </summary>
        protected string ConvertZoomValueToPercentage(float value)
        {
            return Math.Floor(value / ZoomFactor100Percent * 100).ToString();
        }

        /// <summary>
        /// Stores the last selected item that is not the diagram root, so selecting the empty
        /// canvas does not overwrite it.
        /// </summary>
        protected void SetPreviousFocus()
        {
            PreviousFocus.CopyFrom(CurrentFocus);

            if (!(__diagramControl.PrimarySelection is DiagramRoot))
                _previousFocusDiagramItem = __diagramControl.PrimarySelection;
        }

        /// <summary>
        /// The badge shows only when connected with the node operator in online mode, or while
        /// connecting to external software. In every other case it is removed.
        /// </summary>
        protected override void SetUiStatePromptToDiagramView()
        {
            NodeOperator nodeOperator = _nodeInfoShell.GetNodeOperator();

            if ((UiState == UiState.Connected && nodeOperator.IsOnlineMode()) || UiState == UiState.Connecting_ExternalSoftware)
            {
                AddDiagramShape_UiState();
            }
            else
            {
                RemoveDiagramShape_UiState();
            }
        }
        #endregion

        #region ----- Notify -----

        /// <summary>
        /// Throws InvalidOperationException when nobody has subscribed, so the owner must attach a
        /// handler before this can fire.
        /// </summary>
        protected void RaiseNotify_OpenNetworkView(BuildingBlock buildingBlock, ProtocolType protocolType)
        {
            var handler = this.Notify_OpenNetworkView;
            if (handler == null)
                throw new InvalidOperationException();

            handler(buildingBlock, protocolType);
        }

        /// <summary>
        /// Like RaiseNotify_OpenNetworkView, this throws when Notify_ShowPLCTagView has no
        /// subscriber.
        /// </summary>
        protected void RaiseNotify_ShowTagPage(ShowPLCTagViewEventArgs showPLCTagViewEventArgs)
        {
            var handler = this.Notify_ShowPLCTagView;
            if (handler == null)
                throw new InvalidOperationException();

            handler(showPLCTagViewEventArgs);
        }

        #endregion

        #region ----- Private Method -----

        /// <summary>
        /// At most one badge is managed: the first DiagramShape_UiState found. A missing badge is
        /// created at (10,10). A badge showing a different state is removed and rebuilt, because
        /// its UiState cannot change after construction. A badge already showing the current state
        /// is left alone. Changes to Items go through Control.Invoke on the control's thread.
        /// </summary>
        private void AddDiagramShape_UiState()
        {
            var diagramShapeOnline = __diagramControl.Items.OfType<DiagramShape_UiState>().FirstOrDefault();
            if (diagramShapeOnline == null)
            {
                var diagramShapeState = new DiagramShape_UiState(UiState) { X = 10, Y = 10 };
                __diagramControl.Invoke(new Action(() =>
                {
                    __diagramControl.Items.Add(diagramShapeState);
                }));
            }
            else
            {
                if (diagramShapeOnline.UiState != UiState)
                {
                    __diagramControl.Invoke(new Action(() =>
                    {
                        __diagramControl.Items.Remove(diagramShapeOnline);
                        DiagramShape_UiState dsol2 = new DiagramShape_UiState(UiState) { X = 10, Y = 10 };
                        __diagramControl.Items.Add(dsol2);
                    }));
                }
            }
        }

        /// <summary>
        /// Removes only the first badge found, through Invoke. Nothing happens if there is no
        /// badge.
        /// </summary>
        private void RemoveDiagramShape_UiState()
        {
            var diagramShapeOnline = __diagramControl.Items.OfType<DiagramShape_UiState>().FirstOrDefault();
            if (diagramShapeOnline != null)
            {
                __diagramControl.Invoke(new Action(() =>
                {
                    __diagramControl.Items.Remove(diagramShapeOnline);
                }));
            }
        }

        #endregion
    }
}
