/*
 * Hosts the AS device's edit area as two protocol pages, hardware configuration and IO-Link
 * builder, each placed in its own tab on the base class's protocol tab control. It routes focus,
 * UI-state and skin changes to those pages. CreatePages disposes any earlier pages and rebuilds
 * both through CreateProtocolPage. That method also creates a fresh list of customize pages
 * holding an industrial-IoT page, whose dialog requests are forwarded to Notify_OpenActionDialog.
 * SetTabsVisibility, SetUiState and FocusDiagnosis dereference both pages without a null check, so
 * CreatePages has to run before them.
 */
using Obledex.Diagram.AS.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility.Extension;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Language = SolsaVel.Language;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage
{
    public sealed class UserControl_EditAreaAS : UserControl_EditArea
    {
        private UserControl_Protocol_HWCONFIG_AS _hwConfigPage;//HWCONFIG頁籤
        private UserControl_Protocol_IOLINK _ioLinkBuilderPage; // IO-Link頁籤
        /// <summary>
        /// Customize pages given to the hardware-configuration page;
        /// FocusHardwareConfigurationInnerTab searches them for the industrial-IoT page.
        /// </summary>
        private List<UserControl_HWCONFIG_CustomizePage> _userControllerCustomizePages;

        #region Event
        /// <summary>
        /// The industrial-IoT customize page raises this through RaiseNotify_OpenActionDialog, and
        /// the subscriber's DialogResult is passed back to that page; with no subscriber the
        /// request throws InvalidOperationException.
        /// </summary>
        public event Func<ActionDialogEventArgs, DialogResult> Notify_OpenActionDialog;
        #endregion

        #region Event handler
        /// <summary>
        /// General, DataExchange and Diagnosis select an inner tab of the hardware-configuration
        /// page, IOLinkBuilder shows the IO-Link tab, and Customize selects the industrial-IoT tab;
        /// each case returns quietly when its page or customize entry is missing.
        /// </summary>
        public override void FocusHardwareConfigurationInnerTab(EditAreaInnerTab innerTab)
        {
            switch (innerTab)
            {
                case EditAreaInnerTab.General:
                case EditAreaInnerTab.DataExchange:
                case EditAreaInnerTab.Diagnosis:
                    if (_hwConfigPage == null)
                    {
                        return;
                    }

                    _hwConfigPage.FocusInnerTabPage(innerTab);
                    // Parent is the XtraTabPage made in CreateProtocolPage, so the outer protocol
                    // tab is brought forward after the inner tab is chosen.
                    _hwConfigPage.Parent.Show();
                    break;
                case EditAreaInnerTab.IOLinkBuilder:
                    if (_ioLinkBuilderPage == null)
                    {
                        return;
                    }

                    _ioLinkBuilderPage.Parent.Show();
                    break;
                case EditAreaInnerTab.Customize://customize
                    // Only the industrial-IoT page is looked for here; no other customize page can
                    // be selected through this case.
                    var customizePage = _userControllerCustomizePages.FirstOrDefault(x => x is UserControl_IndustrialInternetOfThings);
                    if (customizePage == null)
                    {
                        return;
                    }

                    _hwConfigPage.ShowCustomizePage(innerTab, customizePage);
                    _hwConfigPage.Parent.Show();
                    break;
                case EditAreaInnerTab.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Selects the diagnosis inner tab, then the hardware-configuration outer tab.
        /// </summary>
        public override void FocusDiagnosis(BuildingBlock focus)
        {
            _hwConfigPage.FocusDiagnosisPage();
            _hwConfigPage.Parent.Show();
        }

        public override void UnsubscribeEvents()
        {
        }
        #endregion

        public override void SetUiState(UiState uiState)
        {
            this.SafeInvoke(() =>
            {
                // The base state is applied first, then each protocol page in turn.
                base.SetUiState(uiState);
                _hwConfigPage.SetUiState(uiState);
                _ioLinkBuilderPage.SetUiState(uiState);
            });
        }

        public override void ChangeSkin()
        {
            // The null-conditional calls let a skin change arrive before CreatePages has built
            // either page.
            _hwConfigPage?.ChangeSkin();
            _ioLinkBuilderPage?.ChangeSkin();
        }

        #region Private method
        /// <summary>
        /// 建立頁籤
        /// </summary>
        protected override void CreatePages()
        {
            // Removes and disposes pages from an earlier call so repeated calls do not leave
            // duplicate tabs on the protocol tab control.
            if (_hwConfigPage != null)
            {
                RemoveTabPageToProtocolTabControl(_hwConfigPage.Parent as XtraTabPage);
                _hwConfigPage.Dispose();
            }
            if (_ioLinkBuilderPage != null)
            {
                RemoveTabPageToProtocolTabControl(_ioLinkBuilderPage.Parent as XtraTabPage);
                _ioLinkBuilderPage.Dispose();
            }

            // Both calls rebuild _userControllerCustomizePages, so the list the hardware-configuration
            // page was built with is restored after the IO-Link call for use by
            // FocusHardwareConfigurationInnerTab.
            _hwConfigPage = CreateProtocolPage(BuilderType.HWCONFIG) as UserControl_Protocol_HWCONFIG_AS;
            var hwConfigCustomizePages = _userControllerCustomizePages;
            _ioLinkBuilderPage = CreateProtocolPage(BuilderType.IOLink_Builder) as UserControl_Protocol_IOLINK;
            _userControllerCustomizePages = hwConfigCustomizePages;
        }

        protected override void SetTabsVisibility(ModuleBase moduleBase)
        {
            // Both tabs start as candidates for hiding, and each tab whose protocol the module
            // lists is taken out. For example, a module listing only HWCONFIG leaves the IO-Link
            // tab in the list, so it is hidden below and its online attach data cleared.
            List<XtraTabPage> xtraTabPages = new List<XtraTabPage>()
            {
                _hwConfigPage.Parent as XtraTabPage,
                _ioLinkBuilderPage.Parent as XtraTabPage,
            };

            foreach (var protocolType in moduleBase.ProtocolTypeList)
            {
                switch (protocolType)
                {
                    case ProtocolType.HWCONFIG:
                        {
                            var tabPage = _hwConfigPage.Parent as XtraTabPage;
                            if (tabPage != null)
                            {
                                tabPage.PageVisible = true;
                                // The shared node-info shell is attached only to tabs that become
                                // visible.
                                _hwConfigPage.AttachNodeInfoShell(this._nodeInfoShell);
                                xtraTabPages.Remove(tabPage);
                            }
                            break;
                        }
                    case ProtocolType.IO_Link:
                        {
                            var tabPage = _ioLinkBuilderPage.Parent as XtraTabPage;
                            if (tabPage != null)
                            {
                                tabPage.PageVisible = true;
                                _ioLinkBuilderPage.AttachNodeInfoShell(this._nodeInfoShell);
                                xtraTabPages.Remove(tabPage);
                            }
                            break;
                        }
                }

            }

            // Both pages receive the last focus, even a page whose tab is about to be hidden.
            _hwConfigPage.UpdateFocus(this._lastFocus);
            _ioLinkBuilderPage.UpdateFocus(this._lastFocus);

            xtraTabPages.ForEach(x =>
            {
                x.PageVisible = false;
            });
            // For each hidden IO-Link tab, the chain of first child controls is followed down to
            // its General control, and the IO-Link online manager's attach data is cleared.
            foreach (var xTabPage in xtraTabPages)
            {
                if (xTabPage.Controls[0] is UserControl_Protocol_IOLINK UserControl_Protocol_IOLINK_Builder)
                {
                    if (UserControl_Protocol_IOLINK_Builder.Controls[0] is UserControl_General UserControl_General_IOLinkBuilder)
                    {
                        UserControl_General_IOLinkBuilder.IoLinkOnlineManager.ClearAttachData();
                    }
                }
            }
        }

        /// <summary>
        /// Builds one protocol page filling a new tab, which is added to the protocol tab control.
        /// Every call replaces _userControllerCustomizePages with a new list, which is why
        /// CreatePages restores the hardware-configuration list afterwards. An unknown builder type
        /// throws before any tab is added.
        /// </summary>
        private UserControl_Protocol CreateProtocolPage(BuilderType builderType)
        {
            // View-controller types used only by the hardware-configuration page's general tab.
            var userControllerList = new List<Type>()
            {
                typeof(UserControl_DdfGeneral_ViewController_AS),
                typeof(UserControl_DdfGeneralPageParameterSetting_ViewController_AS),
            };
            _userControllerCustomizePages = new List<UserControl_HWCONFIG_CustomizePage>()
            {
                new UserControl_IndustrialInternetOfThings()
                {
                    // Links the page's dialog requests to this control's Notify_OpenActionDialog
                    // event.
                    RaiseNotify_OpenActionDialog = RaiseNotify_OpenActionDialog,
                },
            };

            UserControl_Protocol userControl_Protocol = null;

            switch (builderType)
            {
                case BuilderType.HWCONFIG:
                    userControl_Protocol = new UserControl_Protocol_HWCONFIG_AS(_nodeInfoShell, userControllerList, _userControllerCustomizePages)
                    {
                        Dock = DockStyle.Fill
                    };
                    break;
                case BuilderType.IOLink_Builder:
                    userControl_Protocol = new UserControl_Protocol_IOLINK(_nodeInfoShell)
                    {
                        Dock = DockStyle.Fill
                    };
                    break;
                default:
                    throw new NotImplementedException();
            }

            var builderTabPage = new XtraTabPage()
            {
                Text = GetBuilderName(builderType),
                Dock = DockStyle.Fill,
            };

            builderTabPage.Controls.Add(userControl_Protocol);
            AddTabPageToProtocolTabControl(builderTabPage);

            return userControl_Protocol;
        }

        /// <summary>
        /// Tab caption comes from the language resources; any other builder type gets an empty
        /// caption.
        /// </summary>
        private string GetBuilderName(BuilderType builderType)
        {
            switch (builderType)
            {
                case BuilderType.HWCONFIG:
                    return Language.Common.HWCONFIG;
                case BuilderType.IOLink_Builder:
                    return Language.Common.IOLink_Builder;
                default:
                    return string.Empty;
            }
        }

        private DialogResult RaiseNotify_OpenActionDialog(ActionDialogEventArgs args)
        {
            if (Notify_OpenActionDialog is null)
            {
                throw new InvalidOperationException();
            }

            return Notify_OpenActionDialog(args);
        }
        #endregion
    }
}
