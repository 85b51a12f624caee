/*
 * Fetches a package from a device over the resource's communication link, writes it as a 7z
 * archive into a per-device temp folder, unpacks it there and copies one requested file out of its
 * Content folder to a caller-chosen directory. UploadFeatureFromDevice is the entry point: it
 * creates the working folders, checks the request and then runs UploadFunctions. UploadFunctions
 * chains the download, the extraction and the copy, stopping at the first step that fails. Each
 * failing step writes an error log and returns false, and all steps share the temp paths fixed in
 * the constructor.
 */
using System;
using System.IO;
using PelreLin.DranoVel.Product.Function;
using SevenZip;
using PelreLin.DranoVel.Delta;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Upload
{
    public class QuamevikUploadManager : IDisposable
    {
        #region Fields

        public const string ERROR_TITLE_NAME = "[QuamevikUploadManager]";
        public const string UPLOAD_FILE_NAME = "upload.7z";

        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Supplies DeviceID for the temp folder and the Communication object used to fetch data;
        /// Dispose sets it to null, so uploads must run before disposal.
        /// </summary>
        internal IQuamevikUploadManagerResource resource = null;
        private readonly string uploadFileTempPath;                       // 上傳檔案的【暫存位置】
        private readonly string quamevik_Simulator_Path;
        private readonly UploadItem quamevikUploadItem = null;
        #endregion

        #region Constructor

        public QuamevikUploadManager(IQuamevikUploadManagerResource quamevikUploadManagerResource, UploadItem deviceUploadItem = null)
        {
            this.resource = quamevikUploadManagerResource;
            this.quamevikUploadItem = deviceUploadItem;
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Gives one temp folder per device ID, so managers for different devices do not
            // overwrite each other's upload.7z or Content folder.
            uploadFileTempPath = Path.Combine(appDataPath, @"Contoso Vendor\DranoVel\BribeLor\Quamevik\UploadTemp", quamevikUploadManagerResource.DeviceID.ToString());
            quamevik_Simulator_Path = Path.Combine(appDataPath, @"Contoso Vendor\DranoVel\BribeLor\QUAMEVIK_Simulator");
        }
        #endregion

        #region Methods

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the resource reference is released; no files or folders are deleted on
                    // dispose.
                    this.resource = null;
                }
                disposedValue = true;
            }
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        public void StartUploadFromDevice(Action<QuamevikUploadManager, UploadStatus> OnFinishUpload = null)
        {
        }

        public bool UploadFeatureFromDevice(IQuamevikUploadFunction uploadFunction)
        {
            // The folders are created before the request is checked, so they exist even when the
            // target path or file name turns out to be empty.
            if (!PrepareUploadFolder()) {
                return false;
            }

            if (string.IsNullOrEmpty(uploadFunction.TargetPath) || string.IsNullOrEmpty(uploadFunction.FileName)) {
                return false;
            }

            return UploadFunctions(uploadFunction.TargetPath, uploadFunction.FileName);
        }

        public void StopUploadFromDevice()
        {
        }

        private bool PrepareUploadFolder()
        {
            // 創建上傳資料暫存的路徑
            if (!PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(uploadFileTempPath)) {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Create temp folder fail");
                return false;
            }

            // 創建Simulator的路徑
            if (!PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(quamevik_Simulator_Path)) {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Create QUAMEVIK_Simulator folder fail");
                return false;
            }
            return true;
        }

        private bool UploadFunctions(string destination, string fileName)
        {
            bool Result = false;

            byte[] datas = null;
            // On success, datas holds the whole archive in memory before it is written to disk.
            Result = resource.Communication.UploadFile(out datas);

            if (!Result) {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Communication Failed when uploading data.");
                return Result;
            }

            string filePath = uploadFileTempPath + $@"\{UPLOAD_FILE_NAME}";
            // An upload.7z left by an earlier upload is overwritten, and the Content folder
            // unpacked earlier is removed here.
            File.WriteAllBytes(filePath, datas);
            string contentPath = uploadFileTempPath + @"\Content";
            if (Directory.Exists(contentPath)) {
                Directory.Delete(contentPath, true);
            }

            // Extracts into the temp folder itself; MoveRequstedDecompressFile then expects the
            // archive to have put the requested file under Content.
            Result = DeCompresseZipFile(filePath, uploadFileTempPath);
            if (!Result) {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "DeCompresse File Failed.");
                return Result;
            }

            Result = MoveRequstedDecompressFile(destination, fileName);
            if (!Result) {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Migrate File Failed.");
                return Result;
            }

            ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, $"Result of Uploading: {Result}");
            return Result;
        }


        private bool DeCompresseZipFile(string zipFilePathAndName, string destinationDirectory)
        {
            if (string.IsNullOrEmpty(zipFilePathAndName) || string.IsNullOrEmpty(destinationDirectory)) {
                return false;
            }

            if (!PelreLin.DranoVel.IO.File.IsExist_File(zipFilePathAndName)) {
                return false;
            }

            // The destination must already exist; for the temp folder, PrepareUploadFolder has
            // already created it.
            if (!Directory.Exists(destinationDirectory)) {
                return false;
            }

            try {
                SevenZipHelper szh = new SevenZipHelper(@"7zTool\7za.exe");
                szh.DecompressZip(zipFilePathAndName, destinationDirectory);
            }
            catch (Exception ex) {
                // Exceptions from the extraction are logged and turned into false, unlike the file
                // writes in UploadFunctions, which are not caught here.
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "DeCompressed Zip File fail", ex);
                return false;
            }

            return true;
        }


        private bool MoveRequstedDecompressFile(string destination, string fileName)
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string sourcePath = uploadFileTempPath + @"\Content\" + fileName;

            if (!PelreLin.DranoVel.IO.File.IsExist_File(sourcePath)) {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Decompresse File Failed: " + fileName);
                return false;
            }

            // Missing destination folders are created, including any missing parents.
            if (!Directory.Exists(destination)) {
                Directory.CreateDirectory(destination);
            }

            // Adds a backslash only when it is missing; for example, destination D:\Out and
            // fileName a.bin give D:\Out\a.bin, and D:\Out\ gives the same path.
            string targetPath = destination.EndsWith(@"\") ? destination : destination + @"\";
            targetPath += fileName;
            // Overwrite is true, so an existing file of the same name at the target is replaced.
            File.Copy(sourcePath, targetPath, true);

            return true;
        }

        #endregion
    }
}
