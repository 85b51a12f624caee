/*
 * Base user control for diagram views: it owns the status objects of the ribbon button groups, and
 * it raises events that tell the hosting form to change UI state, redraw, move focus, open
 * communication settings, show the floating edit area or open an action dialog. The constructor
 * creates every group and three BuildingBlock instances, so these getter-only properties are never
 * null in the base class. SetUiState, Redraw and UpdateFocus are virtual hooks whose base versions
 * only forward to the matching event when raiseNotify is true. Most other members are no-op or
 * fixed-value defaults for derived views to override. Dispose clears all six events and every
 * button's PerformClick delegate, so the control drops its references to the host's handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility;

using IToolbarManager = SolsaVel.Common.IToolbarManager.IToolbarManager;
using SolsaVel.Common.Interface;
using Obledex.Diagram.Shared.Forms.ActionDialog;

namespace Obledex.Diagram.Shared
{
    /// <summary>
    /// Base class of diagram views.
    /// </summary>
    public class DiagramViewBase : XtraUserControl, IToolbarManager, IDiagramViewContainer, IHwConfigMainFormRibbonStatus,
        ISupportBarStatus, ISupportFileGroup, ISupportEditGroup, ISupportViewGroup, ISupportCommunicationGroup,
        ISupportToolGroup, ISupportHelpGroup, ICaption, ISkinChangeable, IEdit
    {
        /// <summary>
        /// Set by the first Dispose so that later calls skip the clean-up block; base.Dispose still
        /// runs on every call.
        /// </summary>
        private bool disposedValue;

        public virtual void SetDynamicBarItems()
        {
        }

        public DiagramViewBase()
        {
            // Dispose dereferences every button in these groups without null checks, so the
            // buttons must still be non-null at disposal even where their setters allow
            // replacement.
            BarStatus = new BarStatus();
            File = new FileGroup();
            Edit = new EditGroup();
            View = new ViewGroup();
            Communication = new CommunicationGroup();
            Tool = new ToolGroup();
            Help = new HelpGroup();

            // Three separate instances back the base getters; a derived view that overrides
            // CurrentFocus supplies its own value instead of this one.
            CurrentFocus = new BuildingBlock();
            PreviousFocus = new BuildingBlock();
            MasterBuildingBlock = new BuildingBlock();
        }

        #region Notify

        /// <summary>
        /// A missing subscriber is treated as an error here (InvalidOperationException), unlike
        /// Redraw and UpdateFocus, which skip silently; the handler receives the NodeId of the
        /// current focus.
        /// </summary>
        protected void RaiseNotify_OpenCommunicationSetting()
        {
            if (Notify_OpenCommunicationSetting == null)
            {
                throw new InvalidOperationException();
            }

            Notify_OpenCommunicationSetting(CurrentFocus.NodeId);
        }

        /// <summary>
        /// Returns the handler's DialogResult, or throws InvalidOperationException when nobody is
        /// subscribed; with several subscribers, a Func event returns only the last handler's
        /// result.
        /// </summary>
        protected DialogResult RaiseNotify_OpenActionDialog(ActionDialogEventArgs args)
        {
            return Notify_OpenActionDialog != null ? Notify_OpenActionDialog(args)
                                                   : throw new InvalidOperationException();
        }
        #endregion

        /// <summary>
        /// Same contract as the other RaiseNotify helpers: no subscriber means
        /// InvalidOperationException rather than a no-op.
        /// </summary>
        protected void RaiseNotify_ShowFloatingEditArea()
        {
            if (Notify_ShowFloatingEditArea == null)
            {
                throw new InvalidOperationException();
            }

            Notify_ShowFloatingEditArea();
        }

        #region Properties

        /// <summary>
        /// Could focus station, module(include network)
        /// </summary>
        public virtual BuildingBlock CurrentFocus { get; }

        public BuildingBlock PreviousFocus { get; }

        /// <summary>
        /// focus to station
        /// </summary>
        public BuildingBlock MasterBuildingBlock { get; }

        /// <summary>
        /// Only derived classes can assign it.
        /// </summary>
        public Guid StationId { get; protected set; }

        /// <summary>
        /// DiagramView and Caption return null, and ProtocolType returns its default, unless a
        /// derived class overrides them.
        /// </summary>
        public virtual DiagramView DiagramView { get; }

        public virtual ProtocolType ProtocolType { get; }

        public BarStatus BarStatus { get; }

        public FileGroup File { get; }
        public EditGroup Edit { get; }
        public ViewGroup View { get; }
        public CommunicationGroup Communication { get; }
        public ToolGroup Tool { get; }
        public HelpGroup Help { get; }

        public virtual string Caption { get; }
        #endregion

        /// <summary>
        /// The base getter always reports Editable and its setter stores nothing, so any other
        /// state has to come from an override.
        /// </summary>
        public virtual SolsaVel.Common.Utility.UiState UiState
        {
            get => UiState.Editable;
            protected set { }
        }

        #region Notify

        /// <summary>
        /// These three are raised only by SetUiState, Redraw and UpdateFocus, and only when
        /// raiseNotify is true; the null-conditional invoke makes an unsubscribed event harmless.
        /// </summary>
        public event Action<UiState> Notify_SetUiState;
        public event Action<Guid> Notify_Redraw;
        public event Action<BuildingBlock> Notify_UpdateFocus;
        public event Action<Guid> Notify_OpenCommunicationSetting;

        /// <summary>
        /// These two events, together with Notify_OpenCommunicationSetting, are raised through the
        /// protected RaiseNotify helpers, which throw when the event has no subscriber.
        /// </summary>
        public event Action Notify_ShowFloatingEditArea;
        public event Func<ActionDialogEventArgs,DialogResult> Notify_OpenActionDialog;
        #endregion

        #region IToolbarManager Members

        /// <summary>
        /// Lets a caller that holds only the interface reach the concrete control.
        /// </summary>
        public DiagramViewBase GetDiagramViewBase()
        {
            return this;
        }

        public virtual void OnDocumentActivate()
        {
        }

        public virtual void ReloadProductList()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The prompt hook runs before the raiseNotify check, so it runs even when notification is
        /// suppressed; pass false to update the view without informing subscribers.
        /// </summary>
        public virtual void SetUiState(UiState uiState, bool raiseNotify)
        {
            SetUiStatePromptToDiagramView();

            if (!raiseNotify)
            {
                return;
            }

            Notify_SetUiState?.Invoke(uiState);
        }

        /// <summary>
        /// The base class does no drawing: Redraw(true) passes CurrentFocus.NodeId to subscribers,
        /// and Redraw(false) does nothing.
        /// </summary>
        public virtual void Redraw(bool raiseNotify)
        {
            if (!raiseNotify)
            {
                return;
            }

            Notify_Redraw?.Invoke(CurrentFocus.NodeId);
        }

        /// <summary>
        /// The base does not store buildingBlock in CurrentFocus; it only forwards it to
        /// subscribers.
        /// </summary>
        public virtual void UpdateFocus(BuildingBlock buildingBlock, bool raiseNotify)
        {
            if (!raiseNotify)
            {
                return;
            }

            Notify_UpdateFocus?.Invoke(buildingBlock);
        }

        public virtual void ShowEditAreaFocusPage(SolsaVel.Define.Enum.EditAreaInnerTab hardwareConfigurationInnerTab)
        {
        }

        public virtual void SetDefaultPanelLayout(UiDisplayMode uIDisplayMode)
        {
        }

        /// <summary>
        /// The default lets the view close; an override can return false to keep it open.
        /// </summary>
        public virtual bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// The base returns false without connecting.
        /// </summary>
        public virtual bool Online()
        {
            return false;
        }

        public virtual void Offline()
        {
        }

        /// <summary>
        /// Returns a new empty list on each call, so a caller may modify it freely.
        /// </summary>
        public virtual List<ProtocolType> GetEditAreaProtocolList()
        {
            return new List<ProtocolType>();
        }

        public virtual void ChangeSkin()
        {
        }

        /// <summary>
        /// Delete, Cut, Copy and Paste all return true in the base without doing anything; how
        /// forReal is used is left to overrides.
        /// </summary>
        public virtual bool Delete(bool forReal)
        {
            return true;
        }

        public virtual bool Cut(bool forReal)
        {
            return true;
        }

        public virtual bool Copy(bool forReal)
        {
            return true;
        }

        public virtual bool Paste(bool forReal)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Called first by every SetUiState call.
        /// </summary>
        protected virtual void SetUiStatePromptToDiagramView()
        {
        }

        [Conditional("DEBUG")]
        private void CheckArgumentsBeforeRaiseNotify(bool raiseNotify)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Clearing the events releases the subscriber objects this control would
                    // otherwise keep reachable.
                    Notify_SetUiState = null;
                    Notify_Redraw = null;
                    Notify_UpdateFocus = null;
                    Notify_OpenCommunicationSetting = null;
                    Notify_ShowFloatingEditArea = null;
                    Notify_OpenActionDialog = null;

                    // The PerformClick delegates can capture handler targets; nulling them lets
                    // the button status objects stop referencing those handlers.
                    BarStatus.Communication.PerformClick = null;
                    BarStatus.IsOnlineText.PerformClick = null;
                    BarStatus.CommSetting.PerformClick = null;

                    File.AddDevice.PerformClick = null;
                    File.New.PerformClick = null;
                    File.Open.PerformClick = null;
                    File.Save.PerformClick = null;
                    File.SaveAs.PerformClick = null;
                    File.Print.PerformClick = null;
                    File.Exit.PerformClick = null;

                    Edit.Paste.PerformClick = null;
                    Edit.Cut.PerformClick = null;
                    Edit.Copy.PerformClick = null;
                    Edit.Delete.PerformClick = null;

                    View.OutputWindow.PerformClick = null;
                    View.ResetLayout.PerformClick = null;

                    Communication.Upload.PerformClick = null;
                    Communication.Download.PerformClick = null;
                    Communication.Scan.PerformClick = null;
                    Communication.OnlineMode.PerformClick = null;
                    Communication.CommunicationSetting.PerformClick = null;

                    Tool.DeviceDescriptionFileManager.PerformClick = null;
                    Tool.Environment.PerformClick = null;
                    Tool.POList.PerformClick = null;
                    Tool.PingTestTool.PerformClick = null;
                    Tool.IpManagerTool.PerformClick = null;
                    Tool.DhcpServer.PerformClick = null;

                    Help.About.PerformClick = null;
                    Help.RevisionHistory.PerformClick = null;
                    Help.Help.PerformClick = null;
                }

                disposedValue = true;
            }

            // Runs on every call, including repeated ones, after this class's own clean-up.
            base.Dispose(disposing);
        }
    }
}
