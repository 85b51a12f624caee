/*
 * Shared base for external tools launched from the hardware configuration. It keeps the PLC
 * resource, the module managers and the tool's item kind passed to the constructor, plus an
 * IsAppRunning flag. Subclasses override RunSoftwareFlow and use the protected helpers.
 * IsPreCheckCommgrSuccess validates the communication manager setup before connecting.
 * DisableHWConfigView is called after a tool starts, and Process_Exited, attached to the tool
 * process's Exited event, restores the UI when it closes.
 */
using System;

using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.AppInfo;

namespace PelreLin.DranoVel.Plc.Function.HWConfig.ThirdParty
{
    public abstract class ThirdPartySoftwareBase
    {
        protected readonly HWModuleManager hwModuleManager;
        protected readonly ModuleSettingManager moduleSettingManager;
        protected readonly IPlcResource plcResource;

        protected ThirdPartyItem ThirdPartyItem;
        /// <summary>
        /// Set by a subclass when its tool starts and cleared by Process_Exited.
        /// </summary>
        internal bool IsAppRunning;

        protected string _deviceName = string.Empty;

        public ThirdPartySoftwareBase(IPlcResource resource, HWModuleManager hWModuleManager, ModuleSettingManager moduleSettingManager, ThirdPartyItem thirdPartyItem)
        {
            this.plcResource = resource;
            this.hwModuleManager = hWModuleManager;
            this.moduleSettingManager = moduleSettingManager;
            _deviceName = resource.DeviceName;

            ThirdPartyItem = thirdPartyItem;
        }
        /// <summary>
        /// The default flow does nothing.
        /// </summary>
        internal virtual void RunSoftwareFlow(IVirtualRack virtualRack) { return; }

        /// <summary>
        /// The checks run in order, and the first failure decides the result. A null setup fails
        /// silently, the other failures show a message. When the manager is installed but not
        /// running, the user may start it, but the result is still false, so the caller must be run
        /// again.
        /// </summary>
        protected bool IsPreCheckCommgrSuccess(IModbusCommgrSetup commgrSetup)
        {
            bool result = true;

            if (commgrSetup == null)
            {
                result= false;
            }
            else if (!commgrSetup.CommgrHelper.IsInstalled)
            {
                MessageBoxService.Show(GetMultilanguage("COM_E_COMMGR_NOT_INSTALL"),
                    GetMultilanguage("BOP_Error"), System.Windows.MessageBoxImage.Hand);
                result= false;
            }
            else if (!commgrSetup.CommgrHelper.IsRunning)
            {
                if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR"),
                  UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation, ButtonType.AosoLab) == System.Windows.MessageBoxResult.Yes)
                {
                    AppHandler.Instance().RunApplication(AppInfo.APPTag.Commgr);
                }

                result=false;
            }

            else if (string.IsNullOrEmpty(commgrSetup.SetupData.DriverName) || !commgrSetup.CommgrHelper.HasDriver(commgrSetup.SetupData.DriverName))
            {
                MessageBoxService.Show(GetMultilanguage("COM_ERROR_CHECK_SETTING"),
                    GetMultilanguage("BOP_Error"), System.Windows.MessageBoxImage.Hand);
                result= false;
            }

            return result;
        }

        /// <summary>
        /// Process.Exited is raised off the UI thread, so the window and view changes are queued on
        /// the dispatcher.
        /// </summary>
        protected void Process_Exited(object sender, EventArgs e)
        {
            IsAppRunning = false;

            // This fallback is passed to GetMultilanguage as a key for any item other than
            // SCMSoft.
            var multilanguageKey = "External software is running.";

            switch (ThirdPartyItem)
            {
                case ThirdPartyItem.SCMSoft: multilanguageKey = "HWC_COMMUNICATION_MODULE_SCM_CLOSE"; break;
                default: break;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.Application.Current.MainWindow.IsEnabled = true;
                moduleSettingManager.IsHwBaseViewEnable = true;

                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.OutputMessages,
                              ErrorListItemType.Information, GetMultilanguage(multilanguageKey),
                              GetMultilanguage("HWC_HWconfig"), _deviceName, string.Empty));
            }));
        }

        protected void DisableHWConfigView()
        {
            // Undone by Process_Exited, which sets the view back to enabled when the tool closes.
            moduleSettingManager.IsHwBaseViewEnable = false;
            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.OutputMessages,
                ErrorListItemType.Information, GetMultilanguage("HWC_COMMUNICATION_MODULE_SCM_LAUNCH"),
                GetMultilanguage("HWC_HWconfig"), plcResource.DeviceName, string.Empty));

            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
        }

        protected string GetMultilanguage(string key)
        {
            return UIFrameworkManager.LanguageManager.GetString(key);
        }
    }
}
