/*
 * Provides the edit area and the protocol views used in a device diagram. UserControl_EditArea
 * holds a node shell and the focused building block, looks up the focused module through the node
 * operator, and either shows the protocol tab control or an overlay explaining why it cannot.
 * Derived classes supply the tab pages through CreatePages and SetTabsVisibility.
 * AttachNodeInfoShell must run before UpdateFocus, because it creates the overlay that the
 * compile-failure path writes into. UserControl_Protocol is a tab-page host that dispatches
 * UI-state changes to overridable hooks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility;
using DevExpress.XtraTab;
using SolsaVel.Language;

#region EditAreaPage
namespace Obledex.Diagram.Base.DeviceView.EditAreaPage
{
    /// <summary>
    /// Base edit area: the virtual members that throw NotImplementedException must be overridden,
    /// because the shown methods call CreatePages and SetTabsVisibility directly.
    /// </summary>
    public class UserControl_EditArea : XtraUserControl, ICaption, ISkinChangeable
    {
        protected NodeInfoShell _nodeInfoShell;

        /// <summary>
        /// Last building block passed to UpdateFocus; Redraw and the tab refresh read its RackId
        /// and ModuleId again.
        /// </summary>
        protected BuildingBlock _lastFocus;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_KEYDOWN = 0x0100;
        /// <summary>
        /// Module whose hardware configuration currently holds this control's image-mode
        /// subscription, so it can be unsubscribed on the next focus change and in Dispose.
        /// </summary>
        private ModuleBase _lastModuleBase;
        /// <summary>
        /// Callback registered for image-mode notifications; it re-reads the module each time it
        /// runs, so it reflects the current compile result and module state.
        /// </summary>
        private Action _lastUpdateShowModuleInfoEvent;
        /// <summary>
        /// Fill-docked overlay that replaces the tabs with an online-state, error or warning
        /// message; it is added to and removed from Controls rather than hidden.
        /// </summary>
        private UserControl_ShowTextUi _ShowOnlineStateOverlay;
        private System.ComponentModel.IContainer components;

        public UiState UiState { get; private set; } = UiState.Normal;

        /// <summary>
        /// Starts with an empty, hidden tab control, so CreatePages fills it from nothing and tabs
        /// stay hidden until a valid focus is shown.
        /// </summary>
        public UserControl_EditArea()
        {
            InitializeComponent();
            ProtocolTabControl.RightToLeftLayout = DefaultBoolean.True;
            ProtocolTabControl.Visible = false;
            ProtocolTabControl.TabPages.Clear();
        }

        /// <summary>
        /// Dock panel that hosts this control; when it floats, Esc, Alt+F4 or an invalid focus
        /// close it.
        /// </summary>
        public DockPanel ParentPanel { get; set; }

        public string Caption => UserInterface.EditArea;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Sets the same WS_EX_COMPOSITED extended style as UserControl_Protocol, which
                // paints the control and its children together in one double-buffered pass.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>
        /// Attaching the same shell again returns early, so pages are only rebuilt when the shell
        /// changes. The overlay is created once and kept across later shells.
        /// </summary>
        public void AttachNodeInfoShell(NodeInfoShell nodeInfoShell)
        {
            if (_nodeInfoShell == nodeInfoShell)
            {
                return;
            }

            _nodeInfoShell = nodeInfoShell;

            CreatePages();

            if (_ShowOnlineStateOverlay == null)
            {
                _ShowOnlineStateOverlay = new UserControl_ShowTextUi();
            }

        }

        /// <summary>
        /// These virtual members throw unless a derived class overrides them.
        /// </summary>
        public virtual void FocusHardwareConfigurationInnerTab(EditAreaInnerTab innerTab)
        {
            throw new NotImplementedException("this method must be overridden by child");
        }

        public virtual void FocusDiagnosis(BuildingBlock focus)
        {
            throw new NotImplementedException("this method must be overridden by child");
        }

        /// <summary>
        /// Removes any overlay, then either shows the tabs for the new focus or hides them and
        /// explains why. For example, an element whose ModuleId is Guid.Empty makes
        /// PrepareModuleInfo return false. The tabs are then hidden, a floating panel is closed,
        /// and the online-state overlay appears only if the node is online and a module is found.
        /// </summary>
        public void UpdateFocus(BuildingBlock element)
        {

            Controls.Remove(_ShowOnlineStateOverlay);

            if (!PrepareModuleInfo())
            {
                _lastFocus = element;
                ProtocolTabControl.SafeInvoke(() => ProtocolTabControl.Visible = false);

                if (ParentPanel != null && ParentPanel.Dock == DockingStyle.Float)
                {
                    ParentPanel.Close();
                }

                // Only when the compile-failure branch has not already added the overlay does the
                // online-state message get a chance to show.
                if (!Controls.Contains(_ShowOnlineStateOverlay))
                {
                    ShowOnlineUnusualStateInfo();
                }

                return;
            }

            // The focus is stored before the refresh because UpdateFocusAndVisibilityOfTabs reads
            // _lastFocus.
            _lastFocus = element;
            UpdateFocusAndVisibilityOfTabs();

            // Returns true only when the focus resolves to a module whose hardware configuration
            // is absent, or is neither Fail/UnMatch nor failed to compile. It also moves the
            // image-mode subscription to the new module.
            bool PrepareModuleInfo()
            {
                ModuleBase module = null;

                // The previous subscription is dropped first, so even a failing lookup leaves no
                // stale callback running for the old module.
                if (_lastModuleBase?.FieldBus.HardwareConfiguration != null)
                {
                    _lastModuleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
                }

                if ((element == null) || (element.NodeId == Guid.Empty) || (element.ModuleId == Guid.Empty))
                {
                    return false;
                }

                var nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);

                if (nodeOperator == null)
                {
                    return false;
                }

                module = nodeOperator.GetModuleBase(element.RackId, element.ModuleId);
                if (module == null)
                {
                    return false;
                }

                // Recorded only after a module is found, so a failed lookup keeps the old
                // reference, which was already unsubscribed above.
                _lastModuleBase = module;
                // The callback mirrors the checks below, so a later image-mode change can hide the
                // tabs, show the compile message, or restore the tabs without another UpdateFocus
                // call.
                _lastUpdateShowModuleInfoEvent = () =>
                {
                    if (element != null && nodeOperator != null)
                    {
                        var moduleBase = nodeOperator.GetModuleBase(element.RackId, element.ModuleId);

                        if (moduleBase == null || moduleBase.FieldBus.HardwareConfiguration == null)
                        {
                            return;
                        }
                        var hardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;

                        // Fail or UnMatch only hides the tabs here; no overlay is added from the
                        // callback for these states.
                        if (hardwareConfiguration.ModuleState == ModuleState.Fail || hardwareConfiguration.ModuleState == ModuleState.UnMatch)
                        {
                            ProtocolTabControl.SafeInvoke(() => ProtocolTabControl.Visible = false);

                            return;
                        }

                        if (!hardwareConfiguration.Compile.Result)
                        {
                            ProtocolTabControl.SafeInvoke(() => ProtocolTabControl.Visible = false);
                            // A compile failure whose first error info is
                            // CompileFailedState.Warning shows as a warning; any other failure
                            // shows as an error.
                            if (hardwareConfiguration.Compile.ErrorInfo1 is CompileFailedState state && state == CompileFailedState.Warning)
                            {
                                _ShowOnlineStateOverlay.UpdateWarningMessage(hardwareConfiguration.Compile.ErrorMessage);
                            }
                            else
                            {
                                _ShowOnlineStateOverlay.UpdateErrorMessage(hardwareConfiguration.Compile.ErrorMessage);
                            }
                            _ShowOnlineStateOverlay.Dock = DockStyle.Fill;
                            Controls.Add(_ShowOnlineStateOverlay);
                            return;
                        }

                        // A successful compile clears any message overlay and refreshes the tabs
                        // for the same focus.
                        Controls.Remove(_ShowOnlineStateOverlay);
                        UpdateFocusAndVisibilityOfTabs();
                    }
                };
                var hwcfg = module.FieldBus.HardwareConfiguration;
                if (hwcfg != null)
                {
                    // The subscription is keyed by this control, matching the Unsubscribe(this)
                    // calls on the next focus change and in Dispose.
                    hwcfg.NotifyEvent.ImageModeChangeNotify.Subscribe(this, _lastUpdateShowModuleInfoEvent);

                    // Fail or UnMatch returns false without an overlay, so the caller falls
                    // through to ShowOnlineUnusualStateInfo.
                    if (hwcfg.ModuleState == ModuleState.Fail || hwcfg.ModuleState == ModuleState.UnMatch)
                    {
                        return false;
                    }

                    if (!hwcfg.Compile.Result)
                    {
                        ProtocolTabControl.SafeInvoke(() => ProtocolTabControl.Visible = false);

                        if (hwcfg.Compile.ErrorInfo1 is CompileFailedState state && state == CompileFailedState.Warning)
                        {
                            _ShowOnlineStateOverlay.UpdateWarningMessage(hwcfg.Compile.ErrorMessage);
                        }
                        else
                        {
                            _ShowOnlineStateOverlay.UpdateErrorMessage(hwcfg.Compile.ErrorMessage);
                        }

                        _ShowOnlineStateOverlay.Dock = DockStyle.Fill;
                        Controls.Add(_ShowOnlineStateOverlay);
                        // Returning false after adding the overlay skips
                        // ShowOnlineUnusualStateInfo, so the compile message stays shown.
                        return false;
                    }
                }

                // A missing hardware configuration still counts as valid here, so the tabs are
                // shown for the module.
                return true;
            }
        }

        /// <summary>
        /// Can be called from any thread; it re-enters itself on the UI thread through Invoke. It
        /// does nothing until a focus with a NodeId has been set.
        /// </summary>
        public void Redraw()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(Redraw));

                return;
            }

            if (_lastFocus == null || _lastFocus.NodeId == Guid.Empty)
            {
                return;
            }

            UpdateFocusAndVisibilityOfTabs();
        }

        protected void HideProtocolTabControlHeader()
        {
            ProtocolTabControl.ShowTabHeader = DefaultBoolean.False;
        }

        /// <summary>
        /// Esc and Alt+F4 are consumed whether or not the panel floats, so neither key reaches
        /// child controls or base handling; only a floating panel is closed.
        /// </summary>
        protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
        {
            var wParam = m.WParam.ToInt32();

            if (m.Msg == WM_SYSKEYDOWN && wParam == 0x73)//0x73 = ALT+F4
            {
                if (ParentPanel != null && ParentPanel.Dock == DockingStyle.Float)
                {
                    ParentPanel.Close();
                }

                return true;
            }
            else if (m.Msg == WM_KEYDOWN && wParam == 0x1B)//WM_KEYDOWN && WParam 0x1B = ESC
            {
                if (ParentPanel != null && ParentPanel.Dock == DockingStyle.Float)
                {
                    ParentPanel.Close();
                }

                return true;
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Called by AttachNodeInfoShell to fill the tab control with the derived class's pages.
        /// </summary>
        protected virtual void CreatePages()
        {
            throw new NotImplementedException("this method must be overridden by child");
        }

        /// <summary>
        /// Resolves the focused module again and lets the derived class show or hide pages for it.
        /// If no module is found, the tab control is hidden.
        /// </summary>
        protected virtual void UpdateFocusAndVisibilityOfTabs()
        {
            var nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
            var moduleBase = nodeOperator?.GetModuleBase(_lastFocus.RackId, _lastFocus.ModuleId);

            if (moduleBase == null)
            {
                ProtocolTabControl.Visible = false;

                return;
            }

            try
            {
                // BeginUpdate batches the page changes made by SetTabsVisibility; the finally
                // block ends the batch and shows the control even if that override throws.
                ProtocolTabControl.BeginUpdate();

                SetTabsVisibility(moduleBase);
            }
            finally
            {
                ProtocolTabControl.EndUpdate();

                ProtocolTabControl.SafeInvoke(() => ProtocolTabControl.Visible = true);
            }
        }

        /// <summary>
        /// Receives a non-null module and is run between BeginUpdate and EndUpdate.
        /// </summary>
        protected virtual void SetTabsVisibility(ModuleBase moduleBase)
        {
            throw new NotImplementedException("this method must be overridden by child");
        }

        protected void AddTabPageToProtocolTabControl(XtraTabPage page)
        {
            ProtocolTabControl.TabPages.Add(page);
        }

        protected void RemoveTabPageToProtocolTabControl(XtraTabPage page)
        {
            ProtocolTabControl.TabPages.Remove(page);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        protected void CheckAllViewControllersExistence(IEnumerable<Type> qqqqqqq)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            // Drops the image-mode subscription so the hardware configuration no longer calls back
            // into a disposed control.
            if (_lastModuleBase?.FieldBus.HardwareConfiguration != null)
            {
                _lastModuleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
            }

        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.ProtocolTabControl = new DevExpress.XtraTab.XtraTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.ProtocolTabControl)).BeginInit();
            this.SuspendLayout();
            // 
            // ProtocolTabControl
            // 
            this.ProtocolTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ProtocolTabControl.Location = new System.Drawing.Point(0, 0);
            this.ProtocolTabControl.Name = "ProtocolTabControl";
            this.ProtocolTabControl.Size = new System.Drawing.Size(1000, 589);
            this.ProtocolTabControl.TabIndex = 0;
            // 
            // UserControl_EditArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ProtocolTabControl);
            this.Name = "UserControl_EditArea";
            this.Size = new System.Drawing.Size(1000, 589);
            ((System.ComponentModel.ISupportInitialize)(this.ProtocolTabControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl ProtocolTabControl;

        public virtual void ChangeSkin()
        {
            throw new NotImplementedException("this method must be overridden by child");
        }

        /// <summary>
        /// Stores the new state; setting the same state again does nothing. Without a valid focus,
        /// the tabs are hidden and _lastFocus is cleared, so Redraw stays idle until the next
        /// UpdateFocus.
        /// </summary>
        public virtual void SetUiState(UiState uiState)
        {
            if (UiState == uiState)
            {
                return;
            }

            UiState = uiState;

            if (_lastFocus == null || _lastFocus.NodeId == Guid.Empty || _lastFocus.ModuleId == Guid.Empty)
            {
                ProtocolTabControl.SafeInvoke(() => ProtocolTabControl.Visible = false);
                _lastFocus = null;

                return;
            }
        }

        public virtual void UnsubscribeEvents()
        {
            throw new NotImplementedException("this method must be overridden by child");
        }
        /// <summary>
        /// Adds the overlay with the module's state only when the node is in online mode and the
        /// focused module exists; otherwise nothing is shown over the hidden tabs.
        /// </summary>
        private void ShowOnlineUnusualStateInfo()
        {
            var nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);

            if (nodeOperator == null || _lastFocus == null)
            {
                return;
            }

            var moduleBase = nodeOperator.GetModuleBase(_lastFocus.RackId, _lastFocus.ModuleId);

            if (nodeOperator.IsOnlineMode() && moduleBase != null)
            {
                _ShowOnlineStateOverlay.Update(moduleBase.FieldBus.HardwareConfiguration.ModuleState);
                _ShowOnlineStateOverlay.Dock = DockStyle.Fill;
                Controls.Add(_ShowOnlineStateOverlay);
            }
        }
    }
}

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage
{
    /// <summary>
    /// Base for protocol views: it hosts pages in SettingTabControl and routes UI-state changes to
    /// the NormalUi, OnlineUi and ExternalSoftware hooks.
    /// </summary>
    public abstract class UserControl_Protocol : XtraUserControl, ISkinChangeable
    {
        protected BuildingBlock _focus;
        protected ModuleBase _moduleBase;
        protected NodeInfoShell _nodeInfoShell;
        private System.ComponentModel.IContainer components;

        public UiState UiState { get; private set; } = UiState.Normal;

        /// <summary>
        /// The shell is stored before the designer code runs; right-to-left layout is then forced
        /// off for the settings tabs.
        /// </summary>
        public UserControl_Protocol(NodeInfoShell nodeInfoShell)
        {
            _nodeInfoShell = nodeInfoShell;

            InitializeComponent();

            //RTL
            SettingTabControl.RightToLeft = RightToLeft.No;
            SettingTabControl.RightToLeftLayout = DefaultBoolean.False;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams _params = base.CreateParams;
                _params.ExStyle |= 0x02000000;   // WS_EX_COMPOSITED      
                return _params;
            }
        }

        public abstract void UpdateFocus(BuildingBlock focus);

        public void AttachNodeInfoShell(NodeInfoShell nodeInfoShell)
        {
            _nodeInfoShell = nodeInfoShell;
        }

        public virtual void ChangeSkin()
        {
        }

        /// <summary>
        /// Repeating the current state does nothing. Both external-software states run the same
        /// hook. Any other state is still recorded, but no hook runs for it.
        /// </summary>
        public virtual void SetUiState(UiState uiState)
        {
            if (UiState == uiState)
            {
                return;
            }

            UiState = uiState;

            switch (uiState)
            {
                case UiState.Online:
                    {
                        OnlineUi();

                        break;
                    }
                case UiState.Normal:
                    {
                        NormalUi();

                        break;
                    }
                case UiState.ExternalSoftwareConnection:
                case UiState.LockForExternalSoftwareConnection:
                    {
                        ExternalSoftware();

                        break;
                    }

                default:
                    return;
            }
        }

        protected virtual void NormalUi()
        {
        }

        protected virtual void OnlineUi()
        {
        }

        protected virtual void ExternalSoftware()
        {
        }

        /// <summary>
        /// Wraps the control in a fill-docked page, appends it to SettingTabControl and returns the
        /// page so a derived class can keep it for later use.
        /// </summary>
        protected XtraTabPage CreatePage(string caption, UserControl control)
        {
            control.Dock = DockStyle.Fill;

            var page = new XtraTabPage()
            {
                Text = caption,
                Dock = DockStyle.Fill
            };

            page.Controls.Add(control);

            SettingTabControl.TabPages.Add(page);

            return page;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// 設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SettingTabControl = new DevExpress.XtraTab.XtraTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.SettingTabControl)).BeginInit();
            this.SuspendLayout();
            // 
            // SettingTabControl
            // 
            this.SettingTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SettingTabControl.Location = new System.Drawing.Point(0, 0);
            this.SettingTabControl.Name = "SettingTabControl";
            this.SettingTabControl.Size = new System.Drawing.Size(843, 541);
            this.SettingTabControl.TabIndex = 0;
            // 
            // UserControl_Protocol
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SettingTabControl);
            this.Name = "UserControl_Protocol";
            this.Size = new System.Drawing.Size(843, 541);
            ((System.ComponentModel.ISupportInitialize)(this.SettingTabControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected DevExpress.XtraTab.XtraTabControl SettingTabControl;
    }
}

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage
{
    /// <summary>
    /// Adds nothing beyond passing the shell to UserControl_Protocol.
    /// </summary>
    public abstract class UserControl_Protocol_HWCONFIG : UserControl_Protocol
    {
        public UserControl_Protocol_HWCONFIG(NodeInfoShell nodeInfoShell) : base(nodeInfoShell)
        {
        }
    }
}
#endregion
