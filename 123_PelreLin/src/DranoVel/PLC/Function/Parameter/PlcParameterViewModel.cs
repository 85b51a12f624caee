/*
 * Specializes the parameter view model for PLC modules by overriding OnWrite and OnRead so they
 * download to or upload from the module through PlcParameterSetting. The two share a one-slot
 * semaphore: only one transfer runs at a time, and a request made while one is in progress returns
 * at once instead of queuing. Both skip devices with no PlcDdf or with product function None. When
 * the communication module is DVP-SV3 or DVP-SX3, both first upload system data and refuse with an
 * error-list entry if the controller is running. Writes to the analog modules listed in
 * IsDvpAioModule go through a modal choice of download type.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public class PlcParameterViewModel : ParameterViewModel
    {
        #region private Filed 
        private PlcParameterSetting parametersetting;

        private readonly HWMsg _hwMsg = new HWMsg();
        /// <summary>
        /// Initial and maximum count of 1, so the lock works as a mutex shared by OnWrite and
        /// OnRead.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _readWriteLock = new System.Threading.SemaphoreSlim(1, 1);
        
        #endregion

        #region Constructor 
        public PlcParameterViewModel(PlcParameterSetting parametersUnit) : base(parametersUnit)
        {
            this.parametersetting = parametersUnit;
        }
        #endregion

        #region Public Method 
        public override async void OnWrite()
        {
            // A count of zero means the other operation holds the lock; returning here drops
            // repeated clicks rather than queuing them.
            if (_readWriteLock.CurrentCount == 0)
            {
                return;
            }

            await _readWriteLock.WaitAsync();

            try
            {
                // The returns inside try still pass through finally, so the lock is always
                // released.
                if (!(parametersetting.resource.DeviceDescription is PlcDdf ddf) ||
                    ddf.Product.ProductFunction == HWProductFunction.None)
                    return;

                if (parametersetting.PlcResource.Communication.DeviceModuleName == "DVP-SV3" ||
                    parametersetting.PlcResource.Communication.DeviceModuleName == "DVP-SX3")
                {
                    // Uploads system data synchronously, only to check the controller state before
                    // writing.
                    var uploadData = parametersetting.PlcResource.Communication.ProcessManager.UploadSystemData();
                    //check running state, if running, show warning
                    if (uploadData.AH_PLC_State == ControllerState.Run)
                    {
                        _hwMsg.MessageToErrorList(ErrorListItemType.Information,
                            UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_PARAMETER_WRITE_FROM_DVP_CPU_CHECK_LIMIT"),
                            PelreLin.DranoVel.Localization.Resources.Language.CMS_PARAMETER_SETTING,
                            "");
                        return;
                    }
                }

                // Product types named in IsDvpAioModule get the download-type dialog; all others
                // download directly below.
                if (IsDvpAioModule(ddf?.Product?.ProdType))
                {
                    var vm = new ParameterDownloadViewModel(ParameterDownloadEnum.DownloadType.DvpAioModule);
                    var view = new ParameterDownloadView()
                    {
                        DataContext = vm
                    };
                    var window = new PopupWindowView()
                    {
                        Title = Language.CMS_PAR_DOWNLOADVIEW,
                        CustomContent = view,
                        SizeToContent = SizeToContent.WidthAndHeight,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        ResizeMode = ResizeMode.NoResize,
                        Owner = Window.GetWindow(Application.Current.MainWindow)
                    };
                    // The download runs from Confirmed while the modal dialog is shown, so the
                    // lock is held until ShowDialog returns and any download started there completes.
                    System.Threading.Tasks.Task downloadTask = null;
                    // Runs one of three downloads chosen from the dialog flags. For example, with
                    // IsDownloadModeSettingParameters true, the mode-setting download runs
                    // synchronously and downloadTask stays null. Only when neither flag is set is
                    // the asynchronous module download started and kept in downloadTask.
                    vm.Confirmed += async (s, e) =>
                    {
                        window.Close();
                        if (vm.IsDownloadModeSettingParameters)
                        {
                            parametersetting.DVP_AIO_ModuleModeSettingDownload();
                        }
                        else if (vm.IsDownloadNoneModeSettingParameters)
                        {
                            parametersetting.DVP_AIO_NoneModuleModeSettingDownload();
                        }
                        else
                        {
                            downloadTask = parametersetting.DVPModuleDownloadAsync();
                            await downloadTask;
                        }
                        vm.Dispose();
                        vm = null;
                        view = null;
                    };
                    // Cancel closes and disposes without downloading, so downloadTask stays null
                    // and the lock is released right after ShowDialog returns.
                    vm.Canceled += ( s, e) =>
                    {
                        window.Close();
                        vm.Dispose();
                        vm = null;
                        view = null;
                    };
                    window.ShowIcon = false;
                    window.ShowDialog();
                    if (downloadTask != null)
                    {
                        await downloadTask;
                    }
                }
                else
                {
                    // The plain module download path, awaited while the lock is held.
                    await parametersetting.DVPModuleDownloadAsync();
                }
            }
            finally
            {
                _readWriteLock.Release();
            }
        }

        /// <summary>
        /// Mirrors OnWrite's lock and running-state check, with a read-specific message, then
        /// uploads parameters from the module.
        /// </summary>
        public override async void OnRead()
        {
            if (_readWriteLock.CurrentCount == 0)
            {
                return;
            }

            await _readWriteLock.WaitAsync();

            try
            {
                if (!(parametersetting.PlcResource.DeviceDescription is PlcDdf ddf) ||
                    ddf.Product.ProductFunction == HWProductFunction.None)
                    return;
                if (parametersetting.PlcResource.Communication.DeviceModuleName == "DVP-SV3"
                    || parametersetting.PlcResource.Communication.DeviceModuleName == "DVP-SX3")
                {
                    var uploadData = parametersetting.PlcResource.Communication.ProcessManager.UploadSystemData();
                    //check running state, if running, show warning
                    if (uploadData.AH_PLC_State == ControllerState.Run)
                    {
                        _hwMsg.MessageToErrorList(ErrorListItemType.Information,
                            UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_PARAMETER_READ_FROM_DVP_CPU_CHECK_LIMIT"),
                            PelreLin.DranoVel.Localization.Resources.Language.CMS_PARAMETER_SETTING,
                            "");
                        return;
                    }
                }

                // Awaited inside try so the lock is held for the whole upload.
                await parametersetting.DVPUploadFromModuleAsync(false);
            }
            finally
            {
                _readWriteLock.Release();
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against 14 fixed product types. For example,
        /// "DVP04AD-S2" gives true, while "dvp04ad-s2", null or an empty string give false.
        /// </summary>
        bool IsDvpAioModule(string productType)
        {
            if (string.IsNullOrEmpty(productType))
            {
                return false;
            }

            return
                productType == "DVP02DA-E2" ||
                productType == "DVP04AD-E2" ||
                productType == "DVP04DA-E2" ||
                productType == "DVP06XA-E2" ||
                productType == "DVP02DA-S" ||
                productType == "DVP04AD-S" ||
                productType == "DVP04AD-S2" ||
                productType == "DVP04DA-S" ||
                productType == "DVP04DA-S2" ||
                productType == "DVP06AD-S" ||
                productType == "DVP06XA-S" ||
                productType == "DVP06XA-S2" ||
                productType == "DVP04AD-SL" ||
                productType == "DVP04DA-SL";
        }
        #endregion
    }
}
