/*
 * Prepares download packages and sends them to a connected device through the communication object
 * taken from the injected resource. A project download (StartDownloadToDevice) checks and stops
 * the device and writes content files for the selected functions. It then takes an access code and
 * writes a manifest. A worker thread merges the bin files through the compiler, sends them,
 * releases the code and clears the temp folder. Feature and request downloads run synchronously,
 * zip the whole temp folder and send it. Instances share a named mutex, a per-device temp folder
 * and a device status that the Progress handler later uses to set RUN or STOP.
 */
using System;
using PelreLin.DranoVel.Quamevik.Communication.Protocol;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Linq;
using System.ComponentModel;
using System.IO;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using SolsaVel.Common.Utility.Extension;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DIAStudio.Quamevik.Communication.Protocol;
using PelreLin.DranoVel.Delta;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.CornerProgramming.Compilation;
using PelreLin.DranoVel.Quamevik.Function.Communication;
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;


namespace PelreLin.DIAStudio.Quamevik.Function.Communication.Download
{
    /// <summary>
    /// Each instance owns a temp folder keyed by the resource's device ID and subscribes to the
    /// download item, so it must be disposed to delete that folder and detach the handler.
    /// </summary>
    public class QuamevikDownloadManager : IDisposable
    {
        #region ---Constant---
        /// <summary>
        /// Quamevik download manager 用來當ErrorLogMessage的抬頭
        /// </summary>
        public const string ERROR_TITLE_NAME =  "[QuamevikDownloadManager]";
        /// <summary>
        /// The zip is written inside the temp folder under this name, and DownloadFunctions then
        /// looks for this name with the extension below appended, as the compression helper
        /// produces it.
        /// </summary>
        private const string COMPORESSED_FILE_NAME = "QuamevikCompressedDownloadTemp";
        private const string COMPORESSED_FILE_EXTENSION_NAME = ".zip";

        /// <summary>
        /// 下載狀態
        /// </summary>
        private enum DownloadAction
        {
            /// <summary>
            /// 下載功能
            /// </summary>
            Feature = 0,

            /// <summary>
            /// 下載需求
            /// </summary>
            Request = 1,
        }
        #endregion
        #region ---Member---
        /// <summary>
        /// 當呼叫Dispose時該物件有被釋放
        /// </summary>
        private bool disposedValue = false; 

        /// <summary>
        /// Supplies the communication object, the device ID used in the temp path and the function
        /// list for project downloads; every download path reads it, so it must not be null.
        /// </summary>
        internal IQuamevikDownloadManagerResource resource;

        //與Simulator進行溝通的Path
        private readonly string quamevik_Simulator_Path;

        /// <summary>
        /// Filled lazily on the first read of DownloadFileTempPath and kept afterwards, so the path
        /// is fixed for the life of the instance even if the device ID changes.
        /// </summary>
        private string downloadFileTempPath;

        private readonly string contentPath;

        /// <summary>
        /// Optional constructor argument that may be null; the project download path and
        /// SetDownloadItemStatus read it without a check.
        /// </summary>
        private readonly DownloadItem quamevikDownloadItem;

        /// <summary>
        /// Set false on the download thread and true on the UI dispatcher, and read in
        /// OnDownloadingProgress; volatile makes each thread see the latest write.
        /// </summary>
        private volatile bool downloadFinish;

        /// <summary>
        /// Used only by DownloadProject to merge the files in Content\bin into one download buffer.
        /// </summary>
        private CornerCompilationManager compiler;
        #endregion
        #region ---Property---
        /// <summary>
        /// 下載檔案的資料夾暫存位置
        /// </summary>
        public string DownloadFileTempPath
        {
            get
            {
                // Built on demand because the resource, and so the device ID, is needed; for
                // device ID 3 the path ends in ...\DownloadTemp\3, which keeps each device's files
                // apart.
                if (string.IsNullOrEmpty(downloadFileTempPath))
                {
                    var programDataFolderName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    downloadFileTempPath = Path.Combine(programDataFolderName, @"Fabrikam Controls\DIAStudio\BribeLor\Quamevik\DownloadTemp",resource.DeviceID.ToString());
                }

                // ContentPath, manifest.csv, compact.bin and the zip all sit under this folder,
                // which ClearDownloadFolder deletes as a whole.
                return downloadFileTempPath;
            }
        }

        /// <summary>
        /// 下載所有檔案的目錄
        /// </summary>
        public string ContentPath => Path.Combine(DownloadFileTempPath, "Content");
        #endregion

        #region ---Function(public)---
        /// <summary>
        /// Header values written before the function lines in BuildManifestFile; each header line
        /// ends with a comma, like the other lines.
        /// </summary>
        private readonly string MANIFEST_FILE = "manifest.csv";
        private readonly string MANIFEST_VERSION = "V1.0.01";
        private readonly string MANIFEST_ACTION_FILE = "download";
        private readonly string MANIFEST_ACTION_REQUIREMENT = "request";

        /// <summary>
        /// A named OS mutex, so DownloadProject threads of every instance, and of any other process
        /// using this name, run one at a time.
        /// </summary>
        private static readonly string mutextName = "QuamevikDownloadManager";

        /// <summary>
        /// Undefined until StartDownloadToDevice reads the device, and read later by the Progress
        /// handler when the after-download option restores the previous state.
        /// </summary>
        DeviceStatus deviceStatus = DeviceStatus.Undefined;
        /// <summary>
        /// Only stores the arguments, subscribes to the item and computes the simulator path; no
        /// device or folder work happens until a download starts.
        /// </summary>
        public QuamevikDownloadManager(IQuamevikDownloadManagerResource quamevikDownloadManagerResource, CornerCompilationManager compiler, DownloadItem deviceDownloadItem = null)
        {
            resource = quamevikDownloadManagerResource;
            quamevikDownloadItem = deviceDownloadItem;
            this.compiler = compiler;
            if (quamevikDownloadItem != null)
            {
                // The subscription lets Progress changes on the item drive the RUN or STOP switch
                // after a successful download.
                quamevikDownloadItem.PropertyChanged += QuamevikDownloadItem_PropertyChanged;
            }

            var programDataFolderName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // This folder is not under the per-device temp path, so ClearDownloadFolder never
            // deletes it; PrepareDownloadFolder only creates it when missing.
            quamevik_Simulator_Path = Path.Combine(programDataFolderName, @"Fabrikam Controls\DIAStudio\BribeLor\QUAMEVIK_Simulator");
        }


        /// <summary>
        /// 確認是否有執行多次Dispose
        /// 請勿修改
        /// </summary>
        ~QuamevikDownloadManager()
        {
            // Disposal from the finalizer still deletes the temp folder and unsubscribes, because
            // Dispose(bool) does not branch on disposing.
            Dispose(false);
        }

        /// <summary>
        /// 釋放物件的Function
        /// 請勿修改
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes later calls no-ops, so Dispose followed by the finalizer, or a double
            // Dispose, clears the folder only once.
            if (!disposedValue)
            {
                //Step1: clear folder
                ClearDownloadFolder();
                //Step2: remove download event

                if (quamevikDownloadItem != null)
                {
                    quamevikDownloadItem.PropertyChanged -= QuamevikDownloadItem_PropertyChanged;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// 確保該物件已被釋放乾淨
        /// 請勿修改
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 Dispose(bool disposing) 中。
            Dispose(true);
            // After an explicit Dispose the finalizer is skipped, since cleanup has already run.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region ---Function(NOT public)---
        /// <summary>
        /// 啟動下載到設備的事件
        /// </summary>
        public void StartDownloadToDevice(
            Action<QuamevikDownloadManager, DownloadStatus> OnFinishDownload
            = null)
        {
            // Without a connection the item, when present, is marked failed and the callback gets
            // Failure; no folder or device work is done.
            if (resource.Communication.IsConnected)
            {
                SetDownloadItemStatus(DownloadStatus.Downloading);

                // A failed read is treated like a communication failure: it is logged and the
                // download ends before any file is built.
                if (resource.Communication.ReadDeviceStatus(out DeviceStatus status, out bool isForce, out bool hasNewProgram,
                        out long programVersion, out long functionVersion))
                {
                    // The status read before the download is stored for the Keep option in
                    // QuamevikDownloadItem_PropertyChanged. When it was never read, it stays Undefined,
                    // which is restored as Stop.
                    deviceStatus = status;
                    // RUN with the run-to-stop option checked stops the device and continues, any
                    // non-RUN state is also sent STOP and continues, and RUN without the option
                    // fails with the localized "controller is running" text.
                    if (status == DeviceStatus.RUN && quamevikDownloadItem.SetControllerStatusRunToStopIsChecked)
                    {
                        SetPlcStop();
                    }
                    else
                    {
                        if(status != DeviceStatus.RUN)
                        {
                            SetPlcStop();
                        }
                        else
                        { 
                            quamevikDownloadItem.IsWrongStatus = true;
                            quamevikDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_CONTROLLER_IS_RUNNING");
                            SetDownloadItemStatus(DownloadStatus.Failure);
                            OnFinishDownload?.Invoke(this, DownloadStatus.Failure);
                            return;
                        }
                    }
                }
                else
                {
                    ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Read device status fail");
                    quamevikDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    SetDownloadItemStatus(DownloadStatus.Failure);
                    OnFinishDownload?.Invoke(this, DownloadStatus.Failure);
                    return;
                }

                //Step1: 清空temp資料夾
                if (!PrepareDownloadFolder())
                {
                    // These early failures happen before an access code is taken, so there is
                    // nothing to release.
                    quamevikDownloadItem.Description = "Prepare download folder fail";
                    SetDownloadItemStatus(DownloadStatus.Failure);
                    OnFinishDownload?.Invoke(this, DownloadStatus.Failure);
                    return;
                }

                //Step2: Create Zip file for downloading
                if (!BuildDownloadFile(resource.DownloadFunctions, ContentPath, true))
                {
                    quamevikDownloadItem.Description = "build download file fail";
                    SetDownloadItemStatus(DownloadStatus.Failure);
                    OnFinishDownload?.Invoke(this, DownloadStatus.Failure);
                    return;
                }

                //Step3: Get Access Code
                byte[] accessCodeByte = new byte[2];
                // The communication layer fills the two-byte array; on failure nothing is held, so
                // no release follows.
                if (!GetAccessCode(ref accessCodeByte))
                {
                    quamevikDownloadItem.Description = "Get Access Code failed";
                    SetDownloadItemStatus(DownloadStatus.Failure);
                    OnFinishDownload?.Invoke(this, DownloadStatus.Failure);
                    return;
                }

                //Step4: Create manifest file
                ushort accessCode = BitConverter.ToUInt16(new byte[] { accessCodeByte[1], accessCodeByte[0] }, 0);
                if (!BuildManifestFile(resource.DownloadFunctions, DownloadFileTempPath, DownloadAction.Feature, accessCode))
                {
                    quamevikDownloadItem.Description = "build manifest file fail";
                    SetDownloadItemStatus(DownloadStatus.Failure);
                    OnFinishDownload?.Invoke(this, DownloadStatus.Failure);
                    // The access code is released here because DownloadProject, which would
                    // release it, is not reached.
                    ReleaseAccessCode(accessCodeByte);

                    return;
                }
                //Step5: Download to device
                DownloadProject(accessCodeByte, OnFinishDownload);
            }
            else
            {
                // This branch is the only one in the method that checks the item for null before
                // using it.
                if (quamevikDownloadItem != null)
                {
                    quamevikDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    SetDownloadItemStatus(DownloadStatus.Failure);
                }

                if (OnFinishDownload != null)
                {
                    OnFinishDownload(this, DownloadStatus.Failure);
                }
            }
        }

        /// <summary>
        /// 下載單一功能到設備
        /// </summary>
        /// <param name="downloadFunctions">下載的功能</param>
        public bool DownloadFeatureToDevice(List<IQuamevikDownloadFunction> downloadFunctions)
        {
            // Writes "download" as the manifest action.
            return DownloadToDevice(downloadFunctions, DownloadAction.Feature);
        }

        /// <summary>
        /// 下載單一需求到設備
        /// </summary>
        /// <param name="downloadFunctions">下載的功能</param>
        public bool DownloadRequirementToDevice(List<IQuamevikDownloadFunction> downloadFunctions)
        {
            // Writes "request" as the manifest action.
            return DownloadToDevice(downloadFunctions, DownloadAction.Request);
        }

        /// <summary>
        /// 下載設定
        /// </summary>
        /// <param name="downloadFunctions"></param>
        /// <param name="aciton"></param>
        /// <returns></returns>
        private bool DownloadToDevice(List<IQuamevikDownloadFunction> downloadFunctions, DownloadAction aciton)
        {
            // Unlike the project path, this one neither reads nor changes the device state and
            // never touches the item status; the caller gets only the bool result.
            if (!resource.Communication.IsConnected)
            {
                return false;
            }

            //Step1: 清空temp資料夾
            if (!ClearDownloadFolder() || !PrepareDownloadFolder())
            {
                // The temp folder is deleted first, so files left from an earlier download are not
                // zipped along with the new ones.
                return false;
            }

            //Step2: Create Zip file for downloading
            bool isProjectDownload = false;
            // With isProjectDownload false, every function in the list is built and listed,
            // whatever its item's selection.
            if (!BuildDownloadFile(downloadFunctions, ContentPath, isProjectDownload))
            {
                return false;
            }

            //Step3: Get Access Code
            byte[] accessCodeByte = new byte[2];
            if (!GetAccessCode(ref accessCodeByte))
            {
                return false;
            }

            //Step4: Create manifest file
            ushort accessCode = BitConverter.ToUInt16(new byte[] { accessCodeByte[1], accessCodeByte[0] }, 0);
            if (!BuildManifestFile(downloadFunctions, DownloadFileTempPath, aciton, accessCode, isProjectDownload))
            {

                // The manifest failed after a code was taken, so the code is handed back before
                // returning.
                ReleaseAccessCode(accessCodeByte);
                return false;
            }

            //Step5: Download to device
            bool isDownload = DownloadFunctions(accessCodeByte);
            //Step6: Release AccessCode
            return ReleaseAccessCode(accessCodeByte) && isDownload;
        }

        /// <summary>
        /// 停止下載設備的事件
        /// </summary>
        public void StopDownloadToDevice()
        {
        }
        #endregion
        #region ---Function(private)---

        /// <summary>
        /// quamevikDownloadItem is read without a null check, so callers of this method need an item
        /// passed to the constructor. Only selected children get the status, then the parent item.
        /// </summary>
        private void SetDownloadItemStatus(DownloadStatus status)
        {
            foreach (DownloadItem childItem in quamevikDownloadItem.ChildItems)
            {
                if (childItem.IsSelected == true)
                {
                    childItem.SetStatus(status);
                }
            }
            quamevikDownloadItem.SetStatus(status);
        }

        /// <summary>
        /// 執行下載的Function
        /// </summary>
        private void DownloadProject(byte[] accessCode, Action<QuamevikDownloadManager, DownloadStatus> OnFinishDownload = null)
        {
            // A new Thread is a foreground thread by default, so the process waits for the
            // download to end before exiting.
            Thread thread = new Thread(() =>
            {
                var mutex = new System.Threading.Mutex(false, mutextName);
                // Blocks with no timeout until any other download holding the same named mutex
                // releases it.
                mutex.WaitOne();
                // Reset so OnDownloadingProgress forwards progress for this run after a previous
                // run set it true.
                downloadFinish = false;
                byte[] downloadBuffer = null;
                try
                {
                    // Reads the files that GenerateDownloadFile wrote under Content\bin; a missing
                    // folder throws, is caught below and leaves the buffer null.
                    var files = Directory.GetFiles(Path.Combine(ContentPath, "bin")).ToList();
                    downloadBuffer = compiler.GenerateCompactDownloadBin(files);
                    // Written beside the manifest, then deleted with the rest of the temp folder
                    // by ClearDownloadFolder below.
                    File.WriteAllBytes(Path.Combine(DownloadFileTempPath, "compact.bin"), downloadBuffer);
                }
                catch (Exception ex)
                {
                    ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Generate download bin fail", ex);
                    downloadBuffer = null;
                }
                bool isSuccess = false;
                string errorCodeDefinition = string.Empty;
                // The && skips DownloadFile when building the buffer failed, leaving
                // errorCodeDefinition empty and the result Failure.
                isSuccess = downloadBuffer != null && resource.Communication.DownloadFile(accessCode, downloadBuffer, out errorCodeDefinition, OnDownloadingProgress);
                // The access code, the temp folder and the mutex are all released before the UI is
                // updated, whatever the result.
                ReleaseAccessCode(accessCode);
                ClearDownloadFolder();
                mutex.ReleaseMutex();
                mutex.Dispose();

                var downloadResult = isSuccess ? DownloadStatus.Success : DownloadStatus.Failure;

                if (quamevikDownloadItem != null)
                {
                    // Item changes are posted to the UI dispatcher; setting downloadFinish there
                    // stops further progress posts once the final status is applied.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.downloadFinish = true;
                        this.SetDownloadItemStatus(downloadResult);

                        // The description is replaced only when the communication layer returned
                        // an error code, which is mapped to a language key and then to text.
                        if (errorCodeDefinition != string.Empty)
                        {
                            quamevikDownloadItem.Description =
                                UIFrameworkManager.LanguageManager.GetString(
                                    PelreLin.DranoVel.ErrorCodeDefinition.EC_CommonComm.
                                        GetLanguageKey(errorCodeDefinition));
                        }
                    }));
                }
                // Runs on the worker thread, even when the item is null, and can run before the
                // posted UI update does.
                OnFinishDownload?.Invoke(this, downloadResult);
            });
            thread.Start();
        }

        /// <summary>
        /// 執行真正的功能下載的function
        /// </summary>
        /// <param name="accessCode">AccessCode</param>
        private bool DownloadFunctions(byte[] accessCode)
        {
            // The zip source is DownloadFileTempPath itself, so the archive is created inside the
            // folder it packs, e.g. ...\DownloadTemp\3\QuamevikCompressedDownloadTemp.zip.
            string filePath = Path.Combine(DownloadFileTempPath, COMPORESSED_FILE_NAME);
            if (!CompresseedToZipFile(DownloadFileTempPath, filePath))
            {
                return false;
            }

            string GZipPath = filePath + COMPORESSED_FILE_EXTENSION_NAME;
            // Checks that the helper really produced the ".zip" file before reading it.
            if (!PelreLin.DranoVel.IO.File.IsExist_File(GZipPath))
            {
                return false;
            }

            var isSuccess = ReadZipFile(GZipPath, out byte[] buffer);
            bool isDownload = false;
            if (isSuccess)
            {
                string errorCodeDefinition = string.Empty;
                // No progress callback is given and the error code is discarded, so only the bool
                // reaches DownloadToDevice.
                isDownload = resource.Communication.DownloadFile(accessCode, buffer, out errorCodeDefinition, null);
            }

            return isDownload;
        }

        /// <summary>
        /// 讀取Zip的檔案轉換成Byte陣列
        /// </summary>
        /// <param name="zipFileFullName"></param>
        /// <param name="zipFileRawData"></param>
        /// <returns></returns>
        private bool ReadZipFile(string zipFileFullName, out byte[] zipFileRawData)
        {
            // Reads the whole file in one call and returns true if any byte was read, so an empty
            // zip counts as a failure.
            FileStream fs = File.OpenRead(zipFileFullName);
            zipFileRawData = new byte[fs.Length];
            var readBytes = fs.Read(zipFileRawData, 0, (int)fs.Length);
            fs.Close();

            return readBytes > 0;
        }

        /// <summary>
        /// 使得PLC的狀態轉換成Run的狀態
        /// </summary>
        private bool SetPlcRun()
        {
            // On failure the generic "PLC Run Fail" text is set first and then overwritten by the
            // exception type name when one was reported; nothing is set without an item.
            var comException = QuamevikCommunicationExceptionType.NONE;
            var result =
                resource.Communication.SetOperationStatus(OperationStatusType.RUN, out comException);
            if (result == false && quamevikDownloadItem != null)
            {
                quamevikDownloadItem.Description = $"PLC Run Fail";
                if (comException != QuamevikCommunicationExceptionType.NONE)
                {
                    quamevikDownloadItem.Description = comException.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// 使得PLC的狀態轉換成Stop的狀態
        /// </summary>
        private bool SetPlcStop()
        {
            // Same pattern as SetPlcRun with STOP: a failure only changes the item description,
            // and the bool is returned to the caller.
            var comException = QuamevikCommunicationExceptionType.NONE;
            var result = resource.Communication.SetOperationStatus(OperationStatusType.STOP,
                out comException);
            if (result == false && quamevikDownloadItem != null)
            {
                quamevikDownloadItem.Description = $"PLC Stop Fail";
                if (comException != QuamevikCommunicationExceptionType.NONE)
                {
                    quamevikDownloadItem.Description = comException.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// 要下載時需要先清空相關要下載時需要用到的Folder，並且重新建立
        /// </summary>
        private bool PrepareDownloadFolder()
        {
            // Creates the temp, content and simulator folders in that order and stops at the first
            // failure; existing files are not deleted here.
            if (PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(DownloadFileTempPath) == false)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME,
                    "Create temp folder fail");
                return false;
            }

            if (PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(ContentPath) == false)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME,
                    "Create content folder fail");
                return false;
            }
            if (PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(quamevik_Simulator_Path) == false)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME,
                    "Create QUAMEVIK_Simulator folder fail");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根據Content的內容產生manifest
        /// </summary>
        ///<param name="downloadFunctions">下載的功能</param>
        /// <param name="path">相對路徑</param>
        /// <param name="isProjectDownload">是否為專案下載</param>
        private bool BuildManifestFile(List<IQuamevikDownloadFunction> downloadFunctions, string path,
            DownloadAction action, ushort accessCode, bool isProjectDownload = true)
        {
            // In a project download, functions whose item is unselected are skipped, matching
            // BuildDownloadFile so the manifest lists only files that were built.
            List<string> strContentLines = new List<string>();
            foreach (var downloadFunction in downloadFunctions)
            {
                if (isProjectDownload && downloadFunction.DownloadItem != null && downloadFunction.DownloadItem.IsSelected == false)
                {
                    continue;
                }

                strContentLines.Add(downloadFunction.ManifestText);
            }

            //檢查目錄是否為空，Msx有些Function可能必須指定存在才存檔
            var isEmpty = strContentLines.IsNullOrEmpty();
            // No lines means nothing to download, for example when no function is selected, and
            // the caller reports "build manifest file fail".
            if (isEmpty)
            {
                return false;
            }

            try
            {
                // Counted before the header is inserted, so it is the number of function lines
                // only.
                int lines = strContentLines.Count;


                string fileName = Path.Combine(path, MANIFEST_FILE);

                // The final file has version, access code, action and count lines, then the
                // function lines; with two functions and code 0x1234 it begins "V1.0.01,",
                // "0x1234,", "download,", "2,".
                strContentLines.Insert(0, MANIFEST_VERSION + ",");
                // Hex is lowercase and unpadded, so code 0x00AB is written as "0xab".
                strContentLines.Insert(1, "0x" + Convert.ToString(accessCode, 16) + ",");

                string actionStr = (action == DownloadAction.Feature)
                    ? MANIFEST_ACTION_FILE
                    : MANIFEST_ACTION_REQUIREMENT;
                strContentLines.Insert(2, actionStr + ",");
                strContentLines.Insert(3, Convert.ToString(lines) + ",");
                PelreLin.DranoVel.IO.File.WriteFile(fileName, string.Join(Environment.NewLine, strContentLines),
                    PelreLin.DranoVel.IO.File.Encode.UTF8);
            }
            catch (Exception ex)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME,
                    "BuildManifestFile " + path + " fail", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取得Access Code
        /// </summary>
        /// <param name="accessCode"> tout 取得的Access Code</param>
        /// <returns>OK 或 NG</returns>
        private bool GetAccessCode(ref byte[] accessCode)
        {
            // Passes straight to the communication layer; the array is filled in place.
            return resource.Communication.GetAccessCode(ref accessCode);
        }

        /// <summary>
        /// 釋放AccessCode
        /// </summary>
        /// <param name="accessCode">AccessCode</param>
        /// <returns>OK 或 NG</returns>
        private bool ReleaseAccessCode(byte[] accessCode)
        {
            // Every path that gets an access code is expected to call this once the download
            // succeeds or fails.
            return resource.Communication.ReleaseAccessCode(accessCode);
        }

        /// <summary>
        /// 建立準備Download的檔案
        /// </summary>
        /// <param name="downloadFunctions">下載的功能</param>
        /// <param name="path">相對的Path</param>
        /// <param name="isProjectDownload">是否為專案下載</param>
        /// <returns></returns>
        private bool BuildDownloadFile(List<IQuamevikDownloadFunction> downloadFunctions, string path, bool isProjectDownload = true)
        {
            // Stops at the first function that fails to write its file; files already written stay
            // until the temp folder is cleared.
            foreach (var downloadFunction in downloadFunctions)
            {
                if (isProjectDownload && downloadFunction.DownloadItem != null && downloadFunction.DownloadItem.IsSelected == false)
                {
                    continue;
                }

                if (!downloadFunction.GenerateDownloadFile(path))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 壓縮檔案
        /// </summary>
        /// <param name="sourcePath"> string 來源目錄 </param>
        /// <param name="destinationPathAndFileName">string 目的目錄 </param>
        /// <returns>成功:true, 失敗:false</returns>
        private bool CompresseedToZipFile(string sourcePath, string destinationPathAndFileName)
        {
            //確定目錄存在
            if (!Directory.Exists(sourcePath))
            {
                return false;
            }

            //進行檔案壓縮
            try
            {
                // The helper takes the relative path of the compression tool; any exception it
                // throws is logged and reported as false.
                var sevenZipHelper = new SevenZip.SevenZipHelper("7zTool\\7za.exe");
                sevenZipHelper.CompressedToZip(sourcePath, destinationPathAndFileName);
            }
            catch (Exception ex)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Compressed Zip File fail", ex);
                return false;
            }

            //回傳正常結束
            return true;
        }

        /// <summary>
        /// 清空Download的資料夾
        /// </summary>
        /// <returns>清空檔案是否成功</returns>
        private bool ClearDownloadFolder()
        {
            try
            {
                // Deletes the whole per-device folder, Content included; a folder that does not
                // exist counts as success.
                if (Directory.Exists(DownloadFileTempPath))
                {
                    var recursive = true;
                    Directory.Delete(DownloadFileTempPath, recursive);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME,
                    "Clear Download Folder Fail", ex);
                return false;
            }
        }

        /// <summary>
        /// 在通訊模組蒐集Progress的資訊
        /// 這個方法的參數由委派定義
        /// </summary>
        /// <param name="communication"> IQuamevikCommunication 參數的一部分，通訊端 </param>
        /// <param name="progress"> int 參數的一部分，進度 </param>
        private void OnDownloadingProgress(IQuamevikCommunication communication, int progress)
        {
            // Progress that arrives after the final status has been applied is dropped, so it
            // cannot overwrite Success or Failure.
            if (downloadFinish)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The integer progress is applied on the UI thread, and the null-conditional
                // covers an instance created without an item.
                quamevikDownloadItem?.SetStatus(progress);
            }));
        }
        #endregion
        #region ---Event Handler---
        /// <summary>
        /// 當DownloadItem的Progress改變時依設定切換PLC狀態
        /// </summary>
        /// <param name="sender">送出的物件</param>
        /// <param name="e">參數</param>
        private void QuamevikDownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to Progress changes whose text equals the localized Success or Failure
            // description, and then switches the device only when it matches the localized
            // download-success text.
            var downloadItem = sender as DownloadItem;

            //檢查Properties是否為Progress
            if (String.Compare(e.PropertyName, "Progress") == 0)
            {
                //檢查Progress是否為下載到設備
                if (downloadItem.Progress.Equals(EnumHelper.GetLanguageDescription(DownloadStatus.Success))
                    || downloadItem.Progress.Equals(EnumHelper.GetLanguageDescription(DownloadStatus.Failure)))
                {
                    //檢查Progress是否為下載到設備且設為Run的結果
                    if (downloadItem.Progress.Equals(UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_SUCCESS")))
                    {
                        // PriorToDownload restores the state read before the download: if it was
                        // RUN, the device is set to RUN again; if it was Undefined or anything
                        // else, it is set to STOP.
                        if (downloadItem.DeviceStatusAfterDownload == DeviceStatusAfterDownload.PriorToDownload)
                        {
                            if (deviceStatus == DeviceStatus.RUN)
                            {
                                SetPlcRun();
                            }
                            else
                            {
                                SetPlcStop();
                            }
                        }
                        else
                        {
                            // Any option other than PriorToDownload and RUN sends STOP; a failed
                            // download changes nothing here.
                            if (downloadItem.DeviceStatusAfterDownload == DeviceStatusAfterDownload.RUN)
                            {
                                SetPlcRun();
                            }
                            else
                            {
                                SetPlcStop();
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
