/*
 * Runs the configuration step of a device download. When the item passes its checks, the shared
 * parameterSetting and hardwareConfiguration fields set the order: EtherNet/IP RTU parameters
 * first when that fieldbus is active, then the parameter setting, then module settings by one of
 * two paths. After that, whether or not that block ran, a data exchange table child item is
 * downloaded, and for AS300-series products an FFTP parameter setting child item. Missing settings
 * are logged, and a module setting exception is recorded on the item instead of being thrown.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.UI.ViewModels;
using PelreLin.DranoVel.Security.UI.Views;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SolsaVel.Common.Utility;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Screen = Caliburn.Micro.Screen;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class DownloadManager : IDisposable
    {
        public async Task DoDownloadConfigurationAsync(DownloadItem downloadItem, CancellationToken cancellationToken)
        {
            // IsSelected is a nullable flag, so null (indeterminate) counts as selected here; only
            // an explicit false or a failed check skips the whole method, and nothing is logged in
            // that case.
            if (CheckDownloadItem(downloadItem) && (downloadItem.IsSelected != false) && (downloadItem.CheckStatus != CheckStatus.Failure))
            {
                if (parameterSetting != null)
                {
                    // An unselected parameter item skips only the hardware block below; the data
                    // exchange and FFTP steps further down still run.
                    if ((parameterSetting.DownloadItem != null) && parameterSetting.DownloadItem.IsSelected != false)
                    {
                        if (hardwareConfiguration != null)
                        {
                            // RTU parameters are sent before the parameter setting download, and
                            // only for an EtherNet/IP fieldbus.
                            if (hardwareConfiguration.HWCommunicationManager.GetCurrentFieldbusType() == FieldbusType.EtherNetIP)
                            {
                                await hardwareConfiguration.HWCommunicationManager.DownloadAllEIPRtuParamtersAsync(cancellationToken);
                            }
                            // The device-level flag for continuing despite differing labels is
                            // passed through as a nullable bool.
                            await parameterSetting.DownloadToDeviceAsync(new bool?(device.DownloadItem.LabelDifferentStillExecuteIsChecked), cancellationToken);
                            // Module settings for a DVP_ES3 device go through the main rack of the
                            // virtual rack list; other devices use the module-device path below.
                            if (device is DVP_ES3)
                            {
                                try
                                {
                                    var mainRack = hardwareConfiguration.GetModuleSettingManager().VirtualRackList.MainRack;
                                    parameterSetting.DownloadModuleSetting(mainRack, hardwareConfiguration.HWCommunicationManager as HWCommunicationManager, cancellationToken);
                                }
                                catch (Exception ex)
                                {
                                    // A failure here marks the item failed with the exception
                                    // message but does not stop the later data exchange and FFTP
                                    // steps.
                                    downloadItem.SetStatus(DownloadStatus.Failure);
                                    downloadItem.Description = ex.Message;
                                }
                            }
                            else if ((parameterSetting.ModuleParameterList != null) || (parameterSetting.IsFullIOModuleDataInfo))
                            {
                                parameterSetting.DownloadToModuleDevice();
                            }
                        }
                        else
                        {
                            LogService.Error($"[{downloadItem.ParentNode.Name}] - DoDownloadConfiguration(): The HardwareConfiguration is null.");
                        }
                    }
                }
                else
                {
                    LogService.Error($"[{downloadItem.ParentNode.Name}] - DoDownloadConfiguration(): The ParameterSetting is null.");
                }
                DownloadItem dataExTransferDownloadItem = null;
                // The child is found by its localized display name, searched recursively below
                // this item.
                dataExTransferDownloadItem = downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"));
                // Unlike the parent check, this needs a Success check status, not merely one that
                // has not failed.
                if (dataExTransferDownloadItem != null && dataExTransferDownloadItem.IsSelected != false && dataExTransferDownloadItem.CheckStatus == CheckStatus.Success)
                {
                    await dataExTableDownloadToDevice(dataExTransferDownloadItem, device.DownloadItem.LabelDifferentStillExecuteIsChecked, cancellationToken);
                }
                if (DeviceOption.IsAs300Series(device?.DeviceDescription?.Product?.ProdSeries))
                {
                    // Matched by exact name: the literal prefix joined to the localized parameter
                    // setting text.
                    DownloadItem childItem = downloadItem.ChildItems.FirstOrDefault(s => s.Name == "AS-FFTP01" + UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"));
                    HWModuleManager hwModuleManager = hardwareConfiguration?.GetHWModuleManager();
                    FftpParameterSetting fftpParameterSetting = null;
                    // Here only an explicit true selects the item; an indeterminate state skips
                    // the FFTP download.
                    if (childItem != null && childItem.IsSelected == true)
                    {
                        if (hwModuleManager != null)
                        {
                            fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
                        }
                        if (fftpParameterSetting != null)
                        {
                            if (childItem != null && childItem.IsSelected != false)
                            {
                                await fftpParameterSetting.DownloadToDeviceAsync(childItem, cancellationToken);
                            }
                        }
                        else
                        {
                            // Without an FFTP setting, the child is closed out as completed with a
                            // failure result and a partially done status, and the error is logged.
                            childItem.ProgressStatus = ProgressStatus.Completed;
                            childItem.ResultStatus = ResultStatus.Failure;
                            childItem.SetStatus(DownloadStatus.Partially_Done);
                            LogService.Error($"[{downloadItem.ParentNode.Name}] - DoDownloadConfiguration(): The fftpParameterSetting is null.");
                        }
                    }
                }
            }
        }
    }
}
