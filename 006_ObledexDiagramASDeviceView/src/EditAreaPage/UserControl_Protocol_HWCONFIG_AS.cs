/*
 * Shows the hardware-configuration settings of a focused AS module as inner tabs for general
 * settings, data exchange, diagnosis and one tab per customize page. The constructor builds those
 * tabs in that order. UpdateFocus reloads the module and the sub-pages only when the focused
 * position changes, but it refreshes the customize pages on every call. Normal and online UI modes
 * switch the diagnosis tab and the version display. The diagnosis tab is shown only when the node
 * is online and the diagnosis control reports it refreshed. Each customize page keeps its wanted
 * visibility in IsVisible, and UpdateFocus and SetUiState copy it onto that page's tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.DataExchange;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange.Modbus;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using Obledex.Diagram.AS.DeviceView.EditAreaPage.HWCONFIG.DataExchange;
using Obledex.Diagram.AS.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.AS.DeviceView.EditAreaPage.AS_FFTP01;
using SolsaVel.Network.DeviceBase;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage
{
    public class UserControl_Protocol_HWCONFIG_AS : UserControl_Protocol_HWCONFIG
    {
        private readonly UserControl_DdfGeneral _ucDdfGeneral;
        private readonly UserControl_DataExchangeOverview _ucDdfDataExchange;
        private readonly UserControl_Diagnosis _ucDdfDiagnosis;
        private readonly XtraTabPage _tabDdfDataExchange;
        private readonly IEnumerable<UserControl_HWCONFIG_CustomizePage> _customizePageList;
        private readonly UserControl_ModbusDataExchangePage _ucModbusDataExchangePage;

        public UserControl_Protocol_HWCONFIG_AS(
            NodeInfoShell nodeInfoShell,
            IEnumerable<Type> viewControllerTypes,
            IEnumerable<UserControl_HWCONFIG_CustomizePage> userControllerCustomizePages)
            : base(nodeInfoShell)
        {
            // Stored before CreateCustomizeTab runs at the end of the constructor, which makes one
            // tab per page in this list.
            _customizePageList = userControllerCustomizePages;

            // ddf 一般
            _ucDdfGeneral = new UserControl_DdfGeneral(_nodeInfoShell, viewControllerTypes);
            // CreatePage makes a tab holding the control with its caption; later lookups find tabs
            // by which control they contain.
            base.CreatePage(_ucDdfGeneral.Caption, _ucDdfGeneral);

            // ddf 資料交換
            _ucModbusDataExchangePage = new UserControl_ModbusDataExchangePage(_nodeInfoShell);

            // One Modbus page instance serves both Modbus and SingleIo protocols, and
            // GetDataExchangeOverviewVC is passed in as the factory for the AS overview view
            // controller.
            _ucDdfDataExchange = new UserControl_DataExchangeOverview(
                _nodeInfoShell,
                GetDataExchangeOverviewVC,
                new Dictionary<ProtocolType, UserControl_DataExchangePage> 
                {
                    { ProtocolType.Modbus, _ucModbusDataExchangePage },
                    { ProtocolType.SingleIo, _ucModbusDataExchangePage }, // Apply Modbus設定頁面
                },
                new List<UserControl_DataExchangePage> 
                {
                    _ucModbusDataExchangePage,
                }
            );

            // The tab is kept so ShowDataExchangeModePage can hide it when the overview has no
            // content.
            _tabDdfDataExchange = base.CreatePage(_ucDdfDataExchange.Caption, _ucDdfDataExchange);

            // ddf 診斷
            _ucDdfDiagnosis = new UserControl_Diagnosis(_nodeInfoShell);
            base.CreatePage(_ucDdfDiagnosis.Caption, _ucDdfDiagnosis);

            // 線上模式下, 流控制Tab & 診斷模式Tab
            CloseOnlineModePage();

            CreateCustomizeTab();
        }

        /// <summary>
        /// The reload runs when no focus is stored or any of node, rack, slot or module id differs.
        /// For example, refocusing the same slot skips it, yet the customize pages are still
        /// updated below.
        /// </summary>
        public override void UpdateFocus(BuildingBlock focus)
        {
            if (_focus == null || _focus.NodeId != focus.NodeId || _focus.RackId != focus.RackId || _focus.SlotIndex != focus.SlotIndex ||
            _focus.ModuleId != focus.ModuleId)
            {
                _focus = focus;
                var nodeOperator = Operator.GetNodeOperator(_nodeInfoShell);
                // _moduleBase is the module that CustomizePagesUpdateFocus reads the AS-FFTP01
                // card from.
                _moduleBase = nodeOperator.GetModuleBase(_focus.RackId, _focus.ModuleId);
                _ucDdfGeneral?.UpdateFocus(focus, _nodeInfoShell);
                _ucDdfDataExchange?.UpdateFocus(focus, _nodeInfoShell);
                _ucDdfDiagnosis?.UpdateFocus(focus, _nodeInfoShell);

                if (_ucDdfDiagnosis != null)
                {
                    ShowOnlineModePage();
                }
                ShowDataExchangeModePage();
            }
            CustomizePagesUpdateFocus();
        }

        public override void ChangeSkin()
        {
            _ucDdfDataExchange?.ChangeSkin();
            _customizePageList.ForEach(customizePage => customizePage.ChangeSkin());
        }

        public void FocusInnerTabPage(EditAreaInnerTab innerTab)
        {
            // Finds the tab holding the control for the requested inner tab. Any other value
            // throws NotImplementedException from the switch, but only if at least one tab exists
            // for the predicate to test.
            var tabPage = SettingTabControl.TabPages.Cast<XtraTabPage>().ToList().FirstOrDefault(x => innerTab switch
            {
                EditAreaInnerTab.General => x.Controls.Contains(_ucDdfGeneral),
                EditAreaInnerTab.DataExchange => x.Controls.Contains(_ucDdfDataExchange),
                EditAreaInnerTab.Diagnosis => x.Controls.Contains(_ucDdfDiagnosis),
                _ => throw new NotImplementedException(),
            });
            tabPage?.Show();
        }

        /// <summary>
        /// Matches a tab whose text equals the customize page caption, the caption
        /// CreateCustomizeTab gave it; the first match is shown, and nothing happens when none
        /// matches.
        /// </summary>
        public void ShowCustomizePage(EditAreaInnerTab innerTab, UserControl_HWCONFIG_CustomizePage customizePage)
        {
            XtraTabPage tabPage = null;
            foreach (var page in SettingTabControl.TabPages.Cast<XtraTabPage>().ToList())
            {
                if (page is not null)
                {
                    var xtraTabPage = page as XtraTabPage;
                    if (xtraTabPage.Text == customizePage.Caption)
                    {
                        tabPage = page;
                        break;
                    }
                }
            }
            tabPage?.Show();
        }

        public void FocusDiagnosisPage()
        {
            var tabPage = SettingTabControl.TabPages.Cast<XtraTabPage>().ToList()
                                            .FirstOrDefault(x => x.Controls.Contains(_ucDdfDiagnosis));
            tabPage?.Show();
        }

        public override void SetUiState(UiState uiState)
        {
            this.SafeInvoke(() =>
            {
                base.SetUiState(uiState);
                _ucDdfGeneral?.SetUiState(uiState);
                _ucDdfDataExchange?.SetUiState(uiState);
                // Each customize page takes the new state before its tab's visibility is copied
                // from IsVisible.
                foreach (var customizePage in _customizePageList)
                {
                    customizePage.SetUiState(uiState);
                    var tabPage = SettingTabControl.TabPages.Cast<XtraTabPage>().ToList()
                        .FirstOrDefault(x => x.Controls.Contains(customizePage));

                    if (tabPage != null)
                    {
                        tabPage.PageVisible = customizePage.IsVisible;
                    }
                }
            });
        }

        protected override void NormalUi()
        {
            // When called off the UI thread, it re-runs itself through Invoke and returns, so the
            // work below always runs on the control's thread.
            if (InvokeRequired)
            {
                Invoke(new Action(() => NormalUi()));
                return;
            }
            // 更新一般編輯頁面
            RefreshDdfGeneralEditArea();
            CloseOnlineModePage();
            // false marks normal mode for the version display.
            UpdateVersion(false);
        }

        protected override void OnlineUi()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => OnlineUi()));
                return;
            }
            // 更新一般編輯頁面
            RefreshDdfGeneralEditArea();
            ShowOnlineModePage();
            UpdateVersion(true);
        }

        protected override void ExternalSoftware()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ExternalSoftware()));
            }
        }

        protected virtual void ShowDataExchangeModePage()
        {
            if (_ucDdfDataExchange == null)
            {
                return;
            }

            // The data-exchange tab is shown only when the overview reports content for the
            // current focus.
            _tabDdfDataExchange.PageVisible = _ucDdfDataExchange.HasContent;
        }

        private void RefreshDdfGeneralEditArea()
        {
            _ucDdfGeneral?.RefreshData();
        }

        private void CloseOnlineModePage()
        {
            if (_ucDdfGeneral != null)
            {
                _ucDdfGeneral.UpdateButtonState();
            }

            // The diagnosis tab is created in the constructor before this first runs, so the
            // lookup finds it there.
            SettingTabControl.TabPages.Cast<XtraTabPage>().ToList().FirstOrDefault(x => x.Controls.Contains(_ucDdfDiagnosis)).PageVisible = false;
        }

        /// <summary>
        /// Returns without action when there is no focus or the module is not found. Otherwise it
        /// updates the version display and shows this page's outer tab only when the module's field
        /// bus has a hardware configuration.
        /// </summary>
        private void UpdateVersion(bool isOnlineMode)
        {
            if (_focus == null)
            {
                return;
            }

            ModuleBase modulebase = Operator.GetNodeOperator(_nodeInfoShell).GetModuleBase(_focus.RackId, _focus.ModuleId);

            if (modulebase == null)
            {
                return;
            }

            _ucDdfGeneral.UpdateVersion(isOnlineMode);

            if (modulebase.FieldBus.HardwareConfiguration != null)
            {
                ((base.Parent as XtraTabPage)).PageVisible = true;
            }
            else
            {
                (base.Parent as XtraTabPage).PageVisible = false;
            }
        }

        /// <summary>
        /// Button state is refreshed first. The diagnosis tab is then hidden when the node is
        /// offline or the diagnosis control's RefreshIfVisible returns false, and shown otherwise.
        /// </summary>
        private void ShowOnlineModePage()
        {
            if (_ucDdfGeneral != null)
            {
                _ucDdfGeneral.UpdateButtonState();
            }

            var diagnosisTabPage = SettingTabControl.TabPages.Cast<XtraTabPage>().ToList().FirstOrDefault(x => x.Controls.Contains(_ucDdfDiagnosis));

            if (!Operator.GetNodeOperator(_nodeInfoShell).IsOnlineMode())
            {
                diagnosisTabPage.PageVisible = false;
                return;
            }

            if (_ucDdfDiagnosis != null && !_ucDdfDiagnosis.RefreshIfVisible())
            {
                diagnosisTabPage.PageVisible = false;
                return;
            }

            diagnosisTabPage.PageVisible = true;
        }

        private void CreateCustomizeTab()
        {
            foreach (var customizePage in _customizePageList)
            {
                CreatePage(customizePage.Caption, customizePage);
            }
        }

        /// <summary>
        /// For the industrial-IoT page, focus goes through an AS-FFTP01 view controller built from
        /// the focused module. Other customize pages receive the shell and focus directly, and
        /// every page's tab follows its IsVisible afterwards.
        /// </summary>
        private void CustomizePagesUpdateFocus()
        {
            if (!_customizePageList.Any())
            {
                return;
            }
            foreach (var customizePage in _customizePageList)
            {
                if (customizePage is UserControl_IndustrialInternetOfThings ugw)
                {
                    var ddfFocusFactory = Operator.GetNodeOperator(_nodeInfoShell);
                    // This chain yields null when the focused module, its hardware configuration
                    // or any further link is missing.
                    var asFFTP01 = _moduleBase
                        ?.FieldBus
                        ?.HardwareConfiguration
                        ?.FunctionCardBehavior
                        ?.FunctionCardBox
                        ?.AsFFTP01;

                    if (asFFTP01 is not null)
                    {
                        // A new view controller is built on each call from the module's AS-FFTP01
                        // object.
                        var vc = new UserControl_IndustrialInternetOfThingsBase_ViewController_ASFFTP01(
                            ddfFocusFactory.NodeInfoShell,
                            asFFTP01,
                            typeof(UserControl_DdfGeneralPageParameterSetting_ViewController_ASFFTP01));
                        ugw.UpdateFocus(_focus, vc);
                    }
                    else
                    {
                        // Without that object the page is marked invisible, and its tab is hidden
                        // by the lookup below.
                        customizePage.IsVisible = false;
                    }
                }
                else
                {
                    customizePage.UpdateFocus(_nodeInfoShell, _focus);
                }

                var tabPage = SettingTabControl.TabPages.Cast<XtraTabPage>().ToList()
                    .FirstOrDefault(x => x.Controls.Contains(customizePage));
                if (tabPage != null)
                {
                    tabPage.PageVisible = customizePage.IsVisible;
                }
            }
        }

        /// <summary>
        /// The factory handed to the data-exchange overview; it makes an AS view controller for the
        /// given shell and building block.
        /// </summary>
        private UserControl_DataExchangeOverview_VC_AS GetDataExchangeOverviewVC(
            NodeInfoShell nodeInfoShell, BuildingBlock buildingBlock)
        {
            return new UserControl_DataExchangeOverview_VC_AS(nodeInfoShell, buildingBlock);
        }
    }
}
