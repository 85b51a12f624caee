/*
 * Builds the IFD device's edit area around a single hardware-configuration page.
 * UserControl_EditAreaIFD creates that page inside an XtraTabPage, hides the protocol tab header
 * and forwards focus, skin and UI-state calls to it. UserControl_Protocol_HWCONFIGIFD hosts one
 * DDF general control built from the view controller types it is given, and refreshes it when the
 * focused block or the UI mode changes. CreatePages must run before SetTabsVisibility, SetUiState
 * or FocusDiagnosis, because those use _hwConfigPage without a null check. In normal and online
 * mode the page refreshes its data and button state, updates the version, then shows or hides its
 * tab depending on whether the focused module has a hardware configuration.
 */
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.IFD.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Operator;

namespace Obledex.Diagram.IFD.DeviceView.EditAreaPage
{
    internal sealed class UserControl_EditAreaIFD : UserControl_EditArea
    {
        #region Fields
        /// <summary>
        /// The only protocol page. It is null until CreatePages runs and is replaced each time
        /// CreatePages runs again.
        /// </summary>
        private UserControl_Protocol_HWCONFIGIFD _hwConfigPage;
        #endregion

        #region Method - overwrite

        /// <summary>
        /// Focuses the hardware configuration inner tab.
        /// </summary>
        /// <param name="innerTab">The inner tab.</param>
        public override void FocusHardwareConfigurationInnerTab(EditAreaInnerTab innerTab)
        {
            // All three listed tabs live on the one hardware-configuration page, so each of them
            // just brings that page's tab forward; any other tab value does nothing.
            switch (innerTab)
            {
                case EditAreaInnerTab.General:
                case EditAreaInnerTab.ParameterSetting:
                case EditAreaInnerTab.DiagnosticData:
                    {
                        _hwConfigPage?.Parent.Show();
                    }
                    break;
            }
        }

        /// <summary>
        /// Focuses the diagnosis.
        /// </summary>
        /// <param name="focus">The focus.</param>
        public override void FocusDiagnosis(BuildingBlock focus)
        {
            // The focus argument is not used: the hardware-configuration tab is shown whichever
            // block is focused.
            _hwConfigPage.Parent.Show();
        }

        /// <summary>
        /// Unsubscribe All Events.
        /// </summary>
        public override void UnsubscribeEvents()
        {
        }

        /// <summary>
        /// Modify UI Setting.
        /// </summary>
        public override void SetUiState(UiState uiState)
        {
            this.SafeInvoke(() =>
            {
                // The base state is set before the page's own state, and _hwConfigPage must
                // already exist.
                base.SetUiState(uiState);
                _hwConfigPage.SetUiState(uiState);
            });
        }

        /// <summary>
        /// Changes the skin.
        /// </summary>
        public override void ChangeSkin()
        {
            _hwConfigPage?.ChangeSkin();
        }

        /// <summary>
        /// Creates the pages.
        /// </summary>
        protected override void CreatePages()
        {
            // Before a new page is built, the old page's tab is removed from the protocol tab
            // control and the page is disposed, so repeated calls leave exactly one HWCONFIG tab.
            if (_hwConfigPage != null)
            {
                RemoveTabPageToProtocolTabControl((_hwConfigPage.Parent as XtraTabPage));
                _hwConfigPage.Dispose();
            }

            // The HWCONFIG path of CreateProtocolPage always builds a
            // UserControl_Protocol_HWCONFIGIFD, so this cast does not yield null.
            _hwConfigPage = CreateProtocolPage(BuilderType.HWCONFIG) as UserControl_Protocol_HWCONFIGIFD;

            // There is only one protocol tab, so its header is hidden.
            HideProtocolTabControlHeader();
        }

        /// <summary>
        /// Sets the tabs visibility.
        /// </summary>
        /// <param name="moduleBase">The module base.</param>
        protected override void SetTabsVisibility(ModuleBase moduleBase)
        {
            (_hwConfigPage.Parent as XtraTabPage).PageVisible = true;
            // The page's UpdateFocus resolves the module through _nodeInfoShell, so the shell is
            // attached before the focus is passed on.
            _hwConfigPage.AttachNodeInfoShell(_nodeInfoShell);
            _hwConfigPage.UpdateFocus(_lastFocus);
        }
        #endregion

        /// <summary>
        /// Creates the protocol page.
        /// </summary>
        /// <param name="builderType">Type of the builder.</param>
        /// <returns>UserControl.</returns>
        /// <exception cref="NotSupportedException">If the builder type is not supported.</exception>
        private UserControl_Protocol CreateProtocolPage(BuilderType builderType)
        {
            // Both controller types go to the DDF general control: one for the general view and
            // one for the parameter-setting grid.
            List<Type> viewControllerTypes = new List<Type>()
            {
                typeof(UserControl_DdfGeneral_ViewControllerIfd),
                typeof(UserControl_DdfGeneralPageParameterSetting_ViewControllerIfd),
            };
            UserControl_Protocol protocolPage = null;
            switch (builderType)
            {
                case BuilderType.HWCONFIG:
                    protocolPage = new UserControl_Protocol_HWCONFIGIFD(_nodeInfoShell, viewControllerTypes) { Dock = DockStyle.Fill };
                    break;
                default:
                    // Unsupported builder types throw before any tab page is made, so nothing is
                    // added to the tab control.
                    throw new NotSupportedException();
            }

            // The caption comes from GetBuilderName, and the new tab is registered before the page
            // is returned.
            var tempPage = new XtraTabPage { Text = GetBuilderName(builderType), Dock = DockStyle.Fill };
            tempPage.Controls.Add(protocolPage);
            AddTabPageToProtocolTabControl(tempPage);
            return protocolPage;
        }

        /// <summary>
        /// Gets the name of the builder.
        /// </summary>
        /// <param name="builderType">Type of the builder.</param>
        /// <returns>System.String.</returns>
        private string GetBuilderName(BuilderType builderType)
        {
            switch (builderType)
            {
                case BuilderType.HWCONFIG:
                    return Common.HWCONFIG;
                default:
                    // CreateProtocolPage throws for these types before asking for a name, so this
                    // case is not reached from it.
                    return string.Empty;
            }
        }
    }

    public class UserControl_Protocol_HWCONFIGIFD : UserControl_Protocol_HWCONFIG
    {
        #region Fields

        private readonly UserControl_DdfGeneral _ucDdfGeneral;
        #endregion

        #region Method
        /// <summary>
        /// Initializes a new instance of the <see cref="UserControl_Protocol_HWCONFIGIFD"/> class.
        /// </summary>
        /// <param name="nodeInfoShell">The node information shell.</param>
        /// <param name="viewControllerTypes">The view controller types.</param>
        public UserControl_Protocol_HWCONFIGIFD(NodeInfoShell nodeInfoShell, IEnumerable<Type> viewControllerTypes) : base(nodeInfoShell)
        {
            // The control is created once and registered as a settings page. Its buttons are then
            // set from the initial state.
            _ucDdfGeneral = new UserControl_DdfGeneral(_nodeInfoShell, viewControllerTypes);
            this.CreatePage(_ucDdfGeneral.Caption, _ucDdfGeneral);
            _ucDdfGeneral.UpdateButtonState();
        }

        /// <summary>
        /// Updates the focus.
        /// </summary>
        /// <param name="focus">The focus.</param>
        public override void UpdateFocus(BuildingBlock focus)
        {
            // If the new focus matches the current one on node, rack, slot and module, the lookup
            // and refresh are skipped, so selecting the same block again costs nothing. The focus
            // argument must not be null once _focus is set.
            if (_focus != null
                && _focus.NodeId == focus.NodeId
                && _focus.RackId == focus.RackId
                && _focus.SlotIndex == focus.SlotIndex
                && _focus.ModuleId == focus.ModuleId)
            {
                return;
            }

            _focus = focus;

            var nodeOpertor = Operator.GetNodeOperator(_nodeInfoShell);
            _moduleBase = nodeOpertor.GetModuleBase(_focus.RackId, _focus.ModuleId);

            // The control receives the focus and the node shell. Its buttons are then updated to
            // match the new module.
            _ucDdfGeneral.UpdateFocus(focus, _nodeInfoShell);
            _ucDdfGeneral.UpdateButtonState();
        }

        /// <summary>
        /// Changes the skin.
        /// </summary>
        public override void ChangeSkin()
        {
        }

        /// <summary>
        /// Focus inner tab page.
        /// </summary>
        /// <param name="innerTab">The inner tab.</param>
        /// <exception cref="NotSupportedException">If the inner tab is not supported.</exception>
        public void FocusInnerTabPage(EditAreaInnerTab innerTab)
        {
            XtraTabPage tabPage;
            switch (innerTab)
            {
                case EditAreaInnerTab.General:
                    // The tab is found by checking which page contains _ucDdfGeneral. If none
                    // does, tabPage is null and the Show call below is skipped.
                    tabPage = SettingTabControl.TabPages.OfType<XtraTabPage>().ToList().FirstOrDefault(x => x.Controls.Contains(_ucDdfGeneral));
                    break;
                default:
                    // Only the General tab exists on this page, so every other value throws.
                    throw new NotSupportedException();
            }

            tabPage?.Show();
        }

        /// <summary>
        /// Set uiState.
        /// </summary>
        /// <param name="uiState">Each page uiState.</param>
        public override void SetUiState(UiState uiState)
        {
            base.SetUiState(uiState);
            _ucDdfGeneral?.SetUiState(uiState);
        }
        #endregion

        #region Method - Protected - OverWrite

        protected override void NormalUi()
        {
            // When called off the UI thread, the method re-runs itself through Control.Invoke and
            // returns, so the body always runs on the thread that owns the control.
            if (InvokeRequired)
            {
                this.Invoke(new Action(() => { NormalUi(); }));
                return;
            }

            RefreshDdfGeneralEditArea();
            _ucDdfGeneral.UpdateButtonState();
            // Passing false requests the offline version view. OnlineUi passes true.
            UpdateVersion(false);
        }

        protected override void OnlineUi()
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(() => { OnlineUi(); }));
                return;
            }

            RefreshDdfGeneralEditArea();
            _ucDdfGeneral.UpdateButtonState();
            UpdateVersion(true);
        }

        /// <summary>
        /// Externals the software.
        /// </summary>
        protected override void ExternalSoftware()
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(() => { ExternalSoftware(); }));
            }
        }
        #endregion

        #region Method - Private

        /// <summary>
        /// Refreshes the DDF general edit area.
        /// </summary>
        private void RefreshDdfGeneralEditArea()
        {
            _ucDdfGeneral?.RefreshData();
        }

        private void UpdateVersion(bool isOnlineMode)
        {
            // With no focus, or with a module that cannot be found, the method returns before
            // touching the control, and the tab's visibility is left unchanged.
            if (_focus == null)
            {
                return;
            }

            // The module is looked up again from the current focus rather than taken from the
            // _moduleBase field.
            var moduleBase = Operator.GetNodeOperator(_nodeInfoShell).GetModuleBase(_focus.RackId, _focus.ModuleId);

            if (moduleBase == null)
            {
                return;
            }

            _ucDdfGeneral.UpdateVersion(isOnlineMode);
   
            // The tab's visibility follows the focused module: shown when it has a hardware
            // configuration, hidden when it has none.
            if (moduleBase.FieldBus.HardwareConfiguration != null)
            {
                (Parent as XtraTabPage).PageVisible = true;
            }
            else
            {
                (Parent as XtraTabPage).PageVisible = false;
            }
        }
        #endregion
    }
}
