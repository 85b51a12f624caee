/*
 * Brings DDF files picked by the user into the device store in two steps. GetImportFiles reads and
 * checks every path, wraps each file in a DDFDeviceInfo with a status, keeps all of them in
 * SelectFiles and keeps only CORRECT ones in ImportFiles, keyed by source path. Import then walks
 * ImportFiles: it copies each file into the imported-DDF folder for its first four name
 * characters, replaces a registered device of the same name when overwriting is allowed, inserts
 * the new one and finally saves the store. Both steps report progress as whole percentages through
 * ProgressChanged.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.Product.FileManager
{
    public class DdfImporter : IFileImporter
    {
        #region ========== 屬性 ==========

        public int ProgressPercentage { get; private set; }

        /// <summary>
        /// Filled by GetImportFiles or ClearSelectedFiles and read by Import, so one of them must
        /// run before Import.
        /// </summary>
        public Dictionary<string, IDataModel> ImportFiles { get; private set; }

        public List<IDeviceInfo> SelectFiles { get; private set; }

        #endregion

        #region ========== 事件 ==========

        public event ValueChangedEventHandler ProgressChanged;
        #endregion


        #region ========== Methods ==========

        public void GetImportFiles(List<string> filePaths)
        {
            var successfulCount = 0;
            var failedCount = 0;

            // Reports 0 before the first file is read.
            this.ProgressPercentage = GetPercentage(successfulCount, filePaths.Count);
            this.OnProgressChanged();

            Dictionary<string, IDataModel> importfiles = new Dictionary<string, IDataModel>();
            List<IDeviceInfo> selectFiles = new List<IDeviceInfo>();

            var reader = new DdfReader();
            foreach (string sourcePath in filePaths)
            {
                var ddfFileModel = reader.ReadFileToDdf(sourcePath);

                IDeviceInfo selectFile = new DDFDeviceInfo(sourcePath, ddfFileModel);

                // Checks run in order and the first failing one sets the status. Unreadable
                // content comes first because every later check reads the model. A file is also
                // rejected when its stored DdfName plus ".ddf" differs from its name on disk, or
                // when the module for its product class is not installed.
                if (ddfFileModel == null)
                {
                    selectFile.SetDeviceStatusInfo(DeviceErrorType.ERR_CONTENT);
                }
                else if (ddfFileModel.File.DDFContentVer == null)
                {
                    selectFile.SetDeviceStatusInfo(DeviceErrorType.ERR_NOT_SUPPORTED);
                }
                else if (ddfFileModel.DdfName + ".ddf" != Path.GetFileName(sourcePath))
                {
                    selectFile.SetDeviceStatusInfo(DeviceErrorType.ERR_ID);
                }
                else if (!DdfManager.IsInstalled(TypeHelper.ToProdClass(DdfManager.GetProdClassCode(ddfFileModel.DdfName), true)))
                {
                    // 檢查模組是否安裝
                    selectFile.SetDeviceStatusInfo(DeviceErrorType.ERR_NOT_INSTALLED_MODULE);
                }
                else
                {
                    selectFile.SetDeviceStatusInfo(DeviceErrorType.CORRECT);
                }

                // Progress is reported before the count rises and only for accepted files; with
                // four accepted files, the reports after the initial 0 are 0, 25, 50 and 75.
                if (selectFile.DeviceStatus == DeviceErrorType.CORRECT)
                {
                    // The source path is the dictionary key, so a path listed twice and accepted
                    // twice makes Add throw.
                    importfiles.Add(sourcePath, ddfFileModel);

                    this.ProgressPercentage = GetPercentage(successfulCount, filePaths.Count);
                    this.OnProgressChanged();
                    successfulCount++;
                }
                else
                {
                    failedCount++;
                }

                // Every file, rejected ones included, goes into SelectFiles with its status.
                selectFiles.Add(selectFile);
            }

            // Both lists are replaced only after the loop, so an exception while reading leaves
            // the previous ones in place.
            this.ImportFiles = importfiles;
            this.SelectFiles = selectFiles;
        }

        /// <summary>
        /// Empties both lists, so a later Import copies no files and only saves the store.
        /// </summary>
        public void ClearSelectedFiles()
        {
            this.ImportFiles = new Dictionary<string, IDataModel>();
            this.SelectFiles = new List<IDeviceInfo>();
        }

        public bool Import(bool isImportOverwrite, out int completeCount, out int failedCount)
        {
            completeCount = 0;
            failedCount = 0;

            this.ProgressPercentage = GetPercentage(0, this.ImportFiles.Count);
            this.OnProgressChanged();

            foreach (var item in this.ImportFiles)
            {
                // Entries that are not a DdfFileModel count as failed without any file work.
                if (item.Value is DdfFileModel)
                {
                    string sourcePath = item.Key;
                    DdfFileModel ddfFileModel = item.Value as DdfFileModel;
                    string deviceName = ddfFileModel.DdfName;
                    try
                    {
                        bool isDeviceExist = DdfManager.TryGetDevice(deviceName, out DeviceModel currentDevice);

                        // 若既有檔重複，且不同意覆蓋則跳過
                        if (isDeviceExist && !isImportOverwrite)
                        {
                            failedCount += 1;
                            // The continue also skips the progress report at the end of the loop
                            // for this entry.
                            continue; ;
                        }

                        // 移動檔案
                        this.CopyImportFiles(sourcePath, deviceName);

                        // 刪除既有舊設備
                        if (isDeviceExist)
                        {
                            // The old device is deleted only after the copy succeeded. A failing
                            // copy throws into the catch, counts the file as failed and leaves the
                            // registered device in the store.
                            DdfManager.DeleteDevice(currentDevice);
                        }

                        // 將設備資訊新增至資料庫
                        DdfManager.InsertDevice(ddfFileModel, true);

                        completeCount += 1;

                    }
                    catch (Exception)
                    {
                        // Any exception from lookup, copy, delete or insert counts the file as
                        // failed, and the loop goes on with the next entry.
                        failedCount += 1;
                    }
                }
                else
                {
                    failedCount += 1;
                }

                this.ProgressPercentage = GetPercentage(completeCount + failedCount, this.ImportFiles.Count);
                this.OnProgressChanged();

            }

            // Returns the result of saving the store whatever the per-file outcomes were; the
            // counts come back through the out parameters.
            return DdfManager.SaveDeviceDb();
        }

        private void CopyImportFiles(string sourcePath, string ddfName)
        {
            // The target folder is chosen by the first four characters of the name, e.g.
            // "00121A2B" goes to the folder for "0012". A name shorter than four characters
            // throws, which Import counts as a failure.
            string destFolder = DdfManager.GetImportedDdfFolder(ddfName.Substring(0, 4));
            Directory.CreateDirectory(destFolder);
            string destFilePath = Path.Combine(destFolder, ddfName + ".ddf");
            // The copy is skipped when the file already sits at the target path; otherwise an
            // existing target file is overwritten.
            if (sourcePath != destFilePath)
            {
                File.Copy(sourcePath, destFilePath, true);
            }
        }

        private void OnProgressChanged()
        {
            this.ProgressChanged?.Invoke(this.ProgressPercentage);
        }

        private int GetPercentage(int numerator, int denominator)
        {
            // Divides as double and truncates toward zero, e.g. 2 of 3 gives 66.67 and so 66.
            return (int)(((double)numerator / (double)denominator) * 100);
        }

        #endregion
    }
}
