/*
 * Shows an AH module's hardware configuration as three inner tabs (general, data exchange overview
 * and diagnosis) and keeps each tab's visibility in step with the focused module and the online
 * state. The constructor sets up the data-exchange sub-pages by protocol, adding a DNP3 page only
 * when the main module's hardware configuration is an AhCpu521Dnp. UpdateFocus ignores a repeat of
 * the same building block; otherwise it reloads the module and passes the focus to each child.
 * NormalUi and OnlineUi move themselves onto the UI thread, then refresh the general tab, hide or
 * show the diagnosis tab and update version data.
 */
using Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange;
using Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.DataExchange;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange.Modbus;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage
{

    public class UserControl_Protocol_HWCONFIG_AH : UserControl_Protocol_HWCONFIG
    {
        /// <summary>
        /// The general tab, built from the view-controller types supplied by the caller.
        /// </summary>
        private readonly UserControl_DdfGeneral _ucDdfGeneral;

        private readonly UserControl_DataExchangeOverview _ucDdfDataExchange;
        private readonly UserControl_Diagnosis _ucDdfDiagnosis;

        /// <summary>
        /// Kept so ShowDataExchangeModePage can hide this tab when the overview has no content.
        /// </summary>
        private readonly XtraTabPage _tabDdfDataExchange;

        public UserControl_Protocol_HWCONFIG_AH(NodeInfoShell nodeInfoShell, IEnumerable<Type> viewControllerTypes)
            : base(nodeInfoShell)
        {
            _ucDdfGeneral = new UserControl_DdfGeneral(_nodeInfoShell, viewControllerTypes);
            CreatePage(_ucDdfGeneral.Caption, _ucDdfGeneral);

            UserControl_ModbusDataExchangePage ModbusDataExchange = new UserControl_ModbusDataExchangePage(_nodeInfoShell);
            // Maps each protocol to the page that edits its data exchange. Both Modbus master
            // variants point to the same instance, so a single page serves RTU and TCP.
            var settingTypeMapTable = new Dictionary<
                    ProtocolType, UserControl_DataExchangePage
                >
                {
                    { ProtocolType.ModbusRtuMaster, ModbusDataExchange },
                    { ProtocolType.ModbusTcpMaster, ModbusDataExchange },
                };

            // Lists each distinct page once, even though the Modbus page appears twice in the map.
            var pages = new List<UserControl_DataExchangePage>()
            {
                ModbusDataExchange,
            };

            ModuleBase AhMainModule = Shared.Operator.GetNodeOperator(_nodeInfoShell).GetMainModuleBase();
            // DNP3 support is decided once, here, from the main module's hardware configuration at
            // the time the page is built.
            if (AhMainModule.FieldBus.HardwareConfiguration is AhCpu521Dnp)
            {
                UserControl_Dnp3DataExchangePage Dnp3DataExchange = new UserControl_Dnp3DataExchangePage(_nodeInfoShell);
                settingTypeMapTable[ProtocolType.Dnp3SlaveTCP_UDP] = Dnp3DataExchange;
                pages.Add(Dnp3DataExchange);
            }

            // GetDataExchangeOverviewVC is passed in as a factory so the overview can create an AH
            // view controller for a given node and focus.
            _ucDdfDataExchange = new UserControl_DataExchangeOverview(
                _nodeInfoShell,
                GetDataExchangeOverviewVC,
                settingTypeMapTable,
                pages
            );
            _tabDdfDataExchange = CreatePage(_ucDdfDataExchange.Caption, _ucDdfDataExchange);

            _ucDdfDiagnosis = new UserControl_Diagnosis(_nodeInfoShell);
            CreatePage(_ucDdfDiagnosis.Caption, _ucDdfDiagnosis);
            // Starts with the diagnosis tab hidden. This call must follow CreatePage for
            // `_ucDdfDiagnosis`, because CloseOnlineModePage finds that tab by searching the tab
            // pages for its control.
            CloseOnlineModePage();
        }

        public override void UpdateFocus(BuildingBlock focus)
        {
            if (_focus is not null)
            {
                // Matching node, rack, slot and module ids mean the same block. Selecting the same
                // module again returns early instead of reloading every child tab.
                if (_focus.NodeId == focus.NodeId && _focus.RackId == focus.RackId && _focus.SlotIndex == focus.SlotIndex && _focus.ModuleId == focus.ModuleId)
                {
                    return;
                }
            }

            _focus = focus;
            var nodeOperator = Shared.Operator.GetNodeOperator(_nodeInfoShell);
            _moduleBase = nodeOperator.GetModuleBase(_focus.RackId, _focus.ModuleId);

            _ucDdfGeneral?.UpdateFocus(focus, _nodeInfoShell);
            _ucDdfDataExchange?.UpdateFocus(focus, _nodeInfoShell);
            _ucDdfDiagnosis?.UpdateFocus(focus, _nodeInfoShell);
            // ShowOnlineModePage still checks online mode and the diagnosis refresh result before
            // showing that tab.
            if (_ucDdfDiagnosis is not null)
            {
                ShowOnlineModePage();
            }
            // Runs after the children have the new focus, so the data-exchange tab's visibility
            // reflects HasContent for the new module.
            ShowDataExchangeModePage();
        }

        public override void ChangeSkin()
        {
            _ucDdfDataExchange?.ChangeSkin();
        }

        public void FocusInnerTabPage(EditAreaInnerTab innerTab)
        {
            XtraTabPage result = null;
            switch (innerTab)
            {
                case EditAreaInnerTab.General:
                    // Each tab is located by the control it hosts rather than by index. If no tab
                    // matches, `result` stays null and nothing is shown.
                    result = SettingTabControl.TabPages.Cast<XtraTabPage>()
                        .ToList()
                        .FirstOrDefault(x => x.Controls.Contains(_ucDdfGeneral));
                    break;
                case EditAreaInnerTab.DataExchange:
                    result = SettingTabControl.TabPages.Cast<XtraTabPage>()
                        .ToList()
                        .FirstOrDefault(x => x.Controls.Contains(_ucDdfDataExchange));
                    break;
                case EditAreaInnerTab.Diagnosis:
                    result = SettingTabControl.TabPages.Cast<XtraTabPage>()
                        .ToList()
                        .FirstOrDefault(x => x.Controls.Contains(_ucDdfDiagnosis));
                    break;
                default:
                    // Any other tab value throws. UserControl_EditArea_AH only forwards General,
                    // DataExchange and Diagnosis.
                    throw new ArgumentOutOfRangeException(nameof(innerTab));
            }
            result?.Show();
        }

        public void FocusDiagnosisPage()
        {
            var result = SettingTabControl.TabPages.Cast<XtraTabPage>()
                .ToList()
                .FirstOrDefault(x => x.Controls.Contains(_ucDdfDiagnosis));

            result?.Show();
        }

        public override void SetUiState(UiState uiState)
        {
            this.SafeInvoke(() =>
            {
                base.SetUiState(uiState);
                _ucDdfGeneral?.SetUiState(uiState);
                _ucDdfDataExchange?.SetUiState(uiState);
            });
        }

        protected override void NormalUi()
        {
            // When called off the UI thread, the method re-runs itself through Invoke and returns,
            // so the body below runs only on the control's thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { NormalUi(); }));
                return;
            }

            RefreshDdfGeneralEditArea();
            // Offline mode hides the diagnosis tab.
            CloseOnlineModePage();
            UpdateVersion(isOnlineMode: false);
        }

        protected override void OnlineUi()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { OnlineUi(); }));
                return;
            }

            RefreshDdfGeneralEditArea();
            // Online mode may show the diagnosis tab, depending on the checks in
            // ShowOnlineModePage.
            ShowOnlineModePage();
            UpdateVersion(isOnlineMode: true);
        }

        protected override void ExternalSoftware()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { ExternalSoftware(); }));
            }
        }

        protected virtual void ShowDataExchangeModePage() 
        {
            if (_ucDdfDataExchange is null)
            {
                return;
            }
                
            // For example, a module whose overview reports HasContent false gets its data-exchange
            // tab hidden.
            _tabDdfDataExchange.PageVisible = _ucDdfDataExchange.HasContent;
        }

        private void RefreshDdfGeneralEditArea()
        {
            _ucDdfGeneral?.RefreshData();
        }

        private void CloseOnlineModePage()
        {
            if (_ucDdfGeneral is not null)
            {
                _ucDdfGeneral.UpdateButtonState();
            }

            var result = SettingTabControl.TabPages.Cast<XtraTabPage>()
                .ToList()
                .FirstOrDefault(x => x.Controls.Contains(_ucDdfDiagnosis));

            result.PageVisible = false;
        }

        private void UpdateVersion(bool isOnlineMode)
        {
            // Version data needs a focused block and a module found for it; without either, the
            // method does nothing.
            if (_focus is null)
            {
                return;
            }
            
            ModuleBase moduleBase = Shared.Operator.GetNodeOperator(_nodeInfoShell).GetModuleBase(_focus.RackId, _focus.ModuleId);
            if (moduleBase is null)
            {
                return;
            }

            _ucDdfGeneral.UpdateVersion(isOnlineMode);
            // A module with no hardware configuration hides this whole page's outer tab (Parent),
            // not just an inner tab; otherwise that outer tab is shown.
            if (moduleBase.FieldBus.HardwareConfiguration is null)
            {
                (Parent as XtraTabPage).PageVisible = false;
                return;
            }
            (Parent as XtraTabPage).PageVisible = true;

        }

        private void ShowOnlineModePage()
        {

            if (_ucDdfGeneral is not null)
            {
                _ucDdfGeneral.UpdateButtonState();
            }

            var diagnosisTabPage = SettingTabControl.TabPages.Cast<XtraTabPage>()
                .ToList()
                .FirstOrDefault(x => x.Controls.Contains(_ucDdfDiagnosis));

            var nodeOperator = Shared.Operator.GetNodeOperator(_nodeInfoShell);
            // When the node is offline, the diagnosis tab is always hidden.
            if (!nodeOperator.IsOnlineMode())
            {
                diagnosisTabPage.PageVisible = false;
                return;
            }

            // When online, the tab stays visible only if RefreshIfVisible reports true.
            if (_ucDdfDiagnosis is not null && !_ucDdfDiagnosis.RefreshIfVisible())
            {
                diagnosisTabPage.PageVisible = false;
                return;
            }

            diagnosisTabPage.PageVisible = true;
        }

        /// <summary>
        /// Called by the overview each time it needs a view controller, and returns a new AH
        /// instance on every call.
        /// </summary>
        private UserControl_DataExchangeOverview_VC_AH GetDataExchangeOverviewVC(NodeInfoShell nodeInfoShellm, BuildingBlock focus)
        {
            return new UserControl_DataExchangeOverview_VC_AH(nodeInfoShellm, focus);
        }
    }
}
