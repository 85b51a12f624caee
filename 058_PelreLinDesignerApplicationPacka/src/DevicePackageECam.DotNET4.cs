/*
 * Holds at most one E-Cam manager for the current device and routes designer actions on E-Cam data
 * to it or to PackageFactory. CreateManager builds the manager from a device profile and
 * configuration XML, disposing any earlier one, and must run before the methods that read it. Most
 * editing actions first check the manager: if it is the concrete ECamManager and its IsOnlineState
 * value is true, they throw before anything opens or changes. PackageFactory then picks the
 * series-specific handler from the runtime type of the data or manager. Dispose releases the
 * manager and clears the field, so a later CreateManager starts again from nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Designer.Application.Package.ECam
{
    public class DevicePackageECam : DevicePackageBase, IDisposable
    {
        /// <summary>
        /// The only manager this package owns. CreateManager replaces it and Dispose clears it. The
        /// API methods read it either directly or through the Manager property, so both see the
        /// same object.
        /// </summary>
        IECamManager manager = null;

        public DevicePackageECam()
        {
        }

        #region do Action

        public IECamManager Manager
        {
            get { return manager; }
        }

        /// <summary>
        /// Looks up the profile for the machine name through the base class, then passes it with
        /// the same name to the overload below.
        /// </summary>
        public IECamManager CreateManager(string deviceName, string configXmlStr)
        {
            DeviceProfile targetProfile = GetDeviceProfileByMachineName(deviceName);

            return CreateManager(targetProfile, deviceName, configXmlStr);
        }
        /// <summary>
        /// Any previous manager is disposed before it is replaced, so no more than one is alive at
        /// a time. PackageFactory returns null for a profile it does not map, and the next steps
        /// use the result directly, so the profile must be one of the mapped series.
        /// </summary>
        public IECamManager CreateManager(DeviceProfile profile, string deviceName, string configXmlStr)
        {
            if (manager != null)
                manager.Dispose();

            manager = PackageFactory.CreateManager(profile, deviceName);

            //設定的讀取動作請寫在 Xml 的讀取以後
            manager.Configuration.ParsingXmlStr(configXmlStr);

            return manager;
        }
        /// <summary>
        /// Switching is only allowed between devices whose profiles are equal. In that case the
        /// existing manager and its data are kept and only the device name changes. A different
        /// profile throws the localized incompatibility message. A manager must already exist.
        /// </summary>
        public void ChangeDeviceTo(string newDeviceName)
        {
            DeviceProfile currentProfile = manager.Profile;
            DeviceProfile newTargetProfile = GetDeviceProfileByMachineName(newDeviceName);
            if (currentProfile.Equals(newTargetProfile))
            {
                // The rename is only on the concrete ECamManager. Another IECamManager
                // implementation passes the profile check but keeps its old name.
                ECamManager tmpManager = manager as ECamManager;
                if (tmpManager != null)
                    tmpManager.ChangeDeviceNameTo(newDeviceName);

                return;
            }

            throw new Exception(ResourceGeneral.TheDeviceIsIncompatibleNotAllowdToSwitchDevice);
        }

        /// <summary>
        /// Wraps the data in a docking container and loads its inner page at once. The container
        /// builds that page through PackageFactory and rebuilds it when the data raises its reload
        /// event.
        /// </summary>
        public Control CreateUserControl(IECamData ecamData)
        {
            XtraUserControlDockingContainerECam control = new XtraUserControlDockingContainerECam(ecamData);

            control.ReloadControl(false);

            return control;
        }
        #endregion

        #region API

        /// <summary>
        /// 開啟E-Cam的設定頁面(含路徑設定，傳送設定，運轉模式設定)，檔名會受到專案名稱影響
        /// </summary>
        public void OpenECamPropertyDialog(IECamData ecamData)
        {
            // The online check only runs when the manager is the concrete ECamManager. A null
            // manager or another implementation skips the check and the dialog opens anyway.
            ECamManager tmpManager = manager as ECamManager;
            if (tmpManager != null)
            {
                if (tmpManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");
            }

            PackageFactory.OpenECamPropertyDialog(ecamData);
        }
        /// <summary>
        /// 開啟E-Cam的匯入設定頁面
        /// </summary>
        public void OpenImportDialog(IECamData ecamData)
        {
            ECamManager tmpManager = manager as ECamManager;
            if (tmpManager != null)
            {
                if (tmpManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");
            }

            PackageFactory.OpenECamImportDialog(ecamData);
        }
        /// <summary>
        /// 開啟E-Cam的匯出設定頁面
        /// </summary>
        public void OpenExportDialog(IECamData ecamData)
        {
            // Unlike property, import and download/upload, export has no online check.
            PackageFactory.OpenECamExportDialog(ecamData);
        }
        /// <summary>
        /// 開啟E-Cam的下載/上傳設定頁面(檔名會受到專案名稱影響)
        /// </summary>
        public void OpenDownloadUploadDialog(IECamData ecamData, bool isDownload)
        {
            ECamManager tmpManager = manager as ECamManager;
            if (tmpManager != null)
            {
                if (tmpManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");
            }

            // PackageFactory only acts on AS data here. For other series this call does nothing.
            PackageFactory.OpenECamDownloadUploadDialog(ecamData, isDownload);
        }
        /// <summary>
        /// 讀取存在的E-Cam軌跡
        /// </summary>
        public void ImportExistECamTable(IECamManager manager)
        {
            // The parameter has the same name as the field, so both the online check and the
            // import use the manager passed in, not the one this package holds. Only Corner
            // managers are handled further on.
            ECamManager tmpManager = manager as ECamManager;
            if (tmpManager != null)
            {
                if (tmpManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");
            }

            PackageFactory.ImportExistECamTable(manager);
        }
        /// <summary>
        /// 開啟新增ECam的視窗
        /// </summary>
        public bool AddECamData(out IECamData ecam, out Control ctrl)
        {
            // Both out values start as null, so every false return, including a cancelled form,
            // leaves them null.
            ecam = null;
            ctrl = null;

            if (Manager == null)
                throw new Exception("There is no ECamManager!");

            ECamManager tmpManager = Manager as ECamManager;
            if (tmpManager != null)
            {
                if (tmpManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");
            }

            // When no unused ID is left, the user is warned with the limit appended and false is
            // returned without opening the form. For example, with MaxSupportECamNumber 8 and all
            // 8 IDs in use, the message ends in "8".
            if (Manager.GetECamUnUsedIDList().Count() == 0)
            {
                DisplayTool.MessageBox(
                    ResourceECam.EcamNumberExceedsLimit + Manager.Properties.MaxSupportECamNumber.ToString(),
                    ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning
                    );
                return false;
            }

            // The suggested name starts from the general E-Cam name keyword followed by "_". It is
            // passed to the form's view model as the base for the new entry.
            string newECamNameBaseStr = Manager.GenerateNewECamNameByKeyword(ComponentECamXmlKeyWords.KeyGeneral_ECamName + "_", false);
            ViewModel_XtraForm_NewECam viewModel = new ViewModel_XtraForm_NewECam(Manager, newECamNameBaseStr);
            XtraForm_NewECam form = new XtraForm_NewECam(viewModel);
            // Data and its page are only created when the dialog returns OK. Any other result
            // returns false.
            if (form.ShowDialog() == DialogResult.OK)
            {
                ecam = viewModel.CreateECam();
                ctrl = CreateUserControl(ecam);

                return true;
            }

            return false;
        }
        /// <summary>
        /// 刪除E-Cam軌跡
        /// </summary>
        public void DeleteECamData(IECamData ecam)
        {
            // Unlike the dialog methods, this one requires a manager and throws if there is none.
            // It then applies the same online check before deleting.
            if (manager == null)
                throw new Exception("There is no ECamManager!");

            ECamManager tmpManager = manager as ECamManager;
            if (tmpManager != null)
            {
                if (tmpManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");
            }

            manager.DeleteECam(ecam);
        }
        /// <summary>
        /// 剪貼簿複製
        /// </summary>
        public string Copy(IEnumerable<IECamData> camList)
        {
            // Copy has no online check. It returns an empty string, not null, when the manager is
            // missing or is not the concrete ECamManager.
            ECamManager tmpManager = manager as ECamManager;
            if (tmpManager != null)
            {
                return tmpManager.Copy(camList);
            }

            return string.Empty;
        }
        /// <summary>
        /// 剪貼簿貼上
        /// </summary>
        public IEnumerable<IECamData> Paste(string clipboardData)
        {
            // Paste refuses while online. When there is no concrete ECamManager it returns null
            // rather than an empty sequence, so callers must check for null.
            ECamManager tmpManager = manager as ECamManager;
            if (tmpManager != null)
            {
                if (tmpManager.IsOnlineState.Value)
                    throw new Exception("Please Off-line first!");

                return tmpManager.Paste(clipboardData);
            }

            return null;
        }
        #endregion
        /// <summary>
        /// True when the machine name belongs to any of the five series recognized by the
        /// base-class checks. Any other name is unsupported.
        /// </summary>
        public override bool IsSupportMachineType(string machineName)
        {
            if (IsWJ_MachineSeries(machineName) == true
                || IsCorner_MachineSeries(machineName) == true
                || IsAS_MachineSeries(machineName) == true
                || IsES3_MachineSeries(machineName) == true
                || IsC2000_MachineSeries(machineName) == true //C2000 機種都會支持 E-Cam
                )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Maps a model name to the shared base name of its configuration file, so several models
        /// read one file. For example, "AS228T" and "AS218RX" both give "AS200". The match is exact
        /// and case-sensitive, and any name that is not listed is returned unchanged.
        /// </summary>
        public string GetConfigFileName(string deviceName)
        {
            switch (deviceName)
            {
                case "AS332T":
                case "AS332P":
                case "AS324MT":
                case "AS320T":
                case "AS320P":
                case "AS300N":
                    return "AS300";
                case "AS228T":
                case "AS228P":
                case "AS228R":
                case "AS218TX":
                case "AS218PX":
                case "AS218RX":
                    return "AS200";
                case "AS128TX":
                case "AS128PX":
                case "AS128RX":
                case "AS132T":
                case "AS132P":
                case "AS132R":
                case "AS148T":
                case "AS148P":
                case "AS148R":
                case "AS164T":
                case "AS164P":
                case "AS164R":
                    return "AS100";
                case "DVP15MC":
                case "DVP15MC-06":
                case "DVP50MC":
                case "DVP50MC-06":
                case "AS524C":
                case "AS516E":
                    return "WJMC";
                case "QUAMEVIK":
                    return "QUAMEVIK";
                case "VFD-VH3000":
                    return "VFD-VH3000";
                case "W3A":
                    return "W3A";
                case "DVPES3":
                    return "DVP";
                case "VFD-C2000Plus":                    
                    return "VFD-C2000Plus";
                case "VFD-CH2000":
                    return "VFD-CH2000";
                default:
                    return deviceName;
            }
        }

        /// <summary>
        /// First checks the text's format, then reads the device profile stored in the XML and
        /// compares it with the current manager's profile. Any exception gives false, including a
        /// format or parse failure or a Manager that is null or not an ECamManager.
        /// </summary>
        public bool ClipBoardDataCanPaste(string clipboardData)
        {
            try
            {
                if (ComponentECamXmlKeyWords.IsECamSettingXmlFormat(clipboardData) == false)
                {
                    return false;
                }

                ECamManager tmpManager = Manager as ECamManager;
                SourceCodeXmlFormatReader sourceCodeReader = new SourceCodeXmlFormatReader(clipboardData);

                return tmpManager.IsSameDeviceProfile(sourceCodeReader.GetDeviceProfile());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Always allows copying, whatever the manager or its online state.
        /// </summary>
        public bool CanEcamDataCopy()
        {
            return true;
        }

        /// <summary>
        /// 將專案資料設為沒有Modified
        /// </summary>
        public void SetProjectModifiedToFalse()
        {
            //透過自定義的 ECam API 物件中的特定方法修改
            if (Manager != null)
            {
                (Manager.APIFuncObj as ECamAPIFuncObject).SetProjectModifiedToFalse();
            }
        }

        /// <summary>
        /// Does nothing without a manager. Otherwise it casts the manager's API object with "as" to
        /// ECamAPIFuncObject and passes the flag to it.
        /// </summary>
        public void SetOnlineState(bool enable)
        {
            //透過自定義的 ECam API 物件中的特定方法修改
            if (Manager != null)
            {
                (Manager.APIFuncObj as ECamAPIFuncObject).SetOnlineState(enable);
            }
        }

        /// <summary>
        /// Setting the field to null makes a second call do nothing. Afterwards Manager is null, so
        /// AddECamData and DeleteECamData throw until CreateManager runs again.
        /// </summary>
        public void Dispose()
        {
            if (manager != null)
                manager.Dispose();

            manager = null;
        }
    }
}
