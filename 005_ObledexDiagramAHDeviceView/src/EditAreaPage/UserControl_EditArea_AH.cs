/*
 * Builds the AH device's edit area around one hardware-configuration protocol page, which is
 * hosted in an XtraTabPage inside the protocol tab control. Focus, UI-state and skin requests are
 * passed on to that page. CreatePages first removes and disposes any earlier page, then builds a
 * new one through CreateProtocolPage. The other methods rely on `_hwConfigPage` existing after
 * that call. SetTabsVisibility shows the tab and attaches the node info shell only when the module
 * lists the HWCONFIG protocol, and hides it otherwise.
 */
using Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.General;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage
{
    internal sealed class UserControl_EditArea_AH 
        : UserControl_EditArea
    {
        /// <summary>
        /// The single protocol page. Its Parent is the XtraTabPage made in CreateProtocolPage, and
        /// the focus and visibility methods show or hide that tab through it.
        /// </summary>
        private UserControl_Protocol_HWCONFIG_AH _hwConfigPage;

        public override void FocusHardwareConfigurationInnerTab(EditAreaInnerTab innerTab)
        {
            // Only these three inner tabs belong to the hardware-configuration page. Any other
            // value is ignored here, so FocusInnerTabPage never receives a value it would reject.
            if (innerTab is
                EditAreaInnerTab.General or
                EditAreaInnerTab.DataExchange or
                EditAreaInnerTab.Diagnosis)
            {
                // The page is only built in CreatePages, so a focus request that arrives before
                // then returns without doing anything.
                if (_hwConfigPage is null)
                {
                    return;
                }

                _hwConfigPage.FocusInnerTabPage(innerTab);
                // After the inner tab is selected, the outer tab page is shown so the
                // hardware-configuration tab itself comes forward.
                _hwConfigPage.Parent.Show();
            }
        }

        public override void FocusDiagnosis(BuildingBlock focus)
        {
            _hwConfigPage.FocusDiagnosisPage();
            _hwConfigPage.Parent.Show();
        }

        public override void UnsubscribeEvents()
        {

        }

        public override void SetUiState(UiState uiState)
        {
            this.SafeInvoke(() =>
            {
                base.SetUiState(uiState);
                _hwConfigPage.SetUiState(uiState);
            });
        }

        public override void ChangeSkin()
        {
            _hwConfigPage?.ChangeSkin();
        }

        protected override void CreatePages()
        {
            // Removing the old tab and disposing the old page first keeps repeated CreatePages
            // calls from leaving several HWCONFIG tabs in the tab control.
            if (_hwConfigPage is not null)
            {
                RemoveTabPageToProtocolTabControl(_hwConfigPage.Parent as XtraTabPage);
                _hwConfigPage.Dispose();
            }

            _hwConfigPage = CreateProtocolPage(BuilderType.HWCONFIG) as UserControl_Protocol_HWCONFIG_AH;
        }

        protected override void SetTabsVisibility(ModuleBase moduleBase)
        {
            // The tab starts out in the hide list and is removed from it only when the module
            // lists HWCONFIG. For example, a module whose ProtocolTypeList lacks HWCONFIG ends
            // with the tab hidden.
            List<XtraTabPage> shouldBeCleared = new List<XtraTabPage>() { _hwConfigPage.Parent as XtraTabPage };

            foreach (ProtocolType protocolType in moduleBase.ProtocolTypeList)
            {
                if (protocolType == ProtocolType.HWCONFIG)
                {
                    var tabPage = _hwConfigPage.Parent as XtraTabPage;
                    if (tabPage is not null)
                    {
                        tabPage.PageVisible = true;
                        // Attaching the shell ties the page to the current node before it is
                        // shown.
                        _hwConfigPage.AttachNodeInfoShell(_nodeInfoShell);
                        shouldBeCleared.Remove(tabPage);
                    }
                }
            }

            // The focus is updated whether or not the tab ends up visible, so the page always
            // follows `_lastFocus`.
            _hwConfigPage.UpdateFocus(_lastFocus);

            shouldBeCleared.ForEach(x =>
            {
                x.PageVisible = false;
            });
        }

        /// <summary>
        /// 使用 Factory Mathod Pattern 動態產生通訊協議頁面，產生為具體版本
        /// </summary>
        private UserControl_Protocol CreateProtocolPage(BuilderType builderType)
        {
            // These AH view-controller types are handed to the page, which uses them to build its
            // general tab.
            List<Type> ps = new List<Type>()
            {
                typeof(UserControl_DdfGeneral_ViewController_AH),
                typeof(UserControl_DdfGeneralPageParameterSetting_ViewController_AH),
            };
            UserControl_Protocol result = null;
            if (builderType == BuilderType.HWCONFIG)
            {
                result = new UserControl_Protocol_HWCONFIG_AH(_nodeInfoShell, ps)
                {
                    Dock = DockStyle.Fill
                };
            }
            else
            {
                // Any builder type other than HWCONFIG throws before a tab page is created, so
                // nothing is added to the tab control.
                throw new ArgumentOutOfRangeException(nameof(builderType));
            }
            
            XtraTabPage xtraTabPage = new XtraTabPage()
            { 
                Text = GetBuilderName(builderType), 
                Dock = DockStyle.Fill
            };
            xtraTabPage.Controls.Add(result);

            AddTabPageToProtocolTabControl(xtraTabPage);
            return result;
        }


        /// <summary>
        /// Unknown builder types get an empty title. CreateProtocolPage throws for them first, so
        /// only HWCONFIG is actually looked up.
        /// </summary>
        private string GetBuilderName(BuilderType builderType) => (builderType) switch
        {
            BuilderType.HWCONFIG => Common.HWCONFIG,
            _ => string.Empty,
        };

    }
}
