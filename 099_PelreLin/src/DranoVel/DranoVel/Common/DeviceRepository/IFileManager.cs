/*
 * Declares the contract for bringing device files into a repository and removing them. Callers
 * parse the index file into CategoryListFromIndexFile, gather devices in
 * SelectedDeviceListToImport and pass them to ImportFiles, which hands back a message and success,
 * error and unknown counts through out parameters. RemoveFiles reports its count and message the
 * same way. ProgressPercentage and the two events let a view follow the work.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Product.FileManager;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <remarks>檔案管理者介面</remarks>
    public interface IFileManager
    {
        #region 屬性

        int ProgressPercentage { get; }
        /// <summary>
        /// These are observable collections, so bound views see items added and removed; the
        /// separate events report changes beyond that.
        /// </summary>
        ObservableCollection<IDeviceInfo> SelectedDeviceListToImport { get; }
        ObservableCollection<Category> CategoryListFromIndexFile { get; }

        /// <remarks>設備訊息</remarks>
        IDeviceInfo DeviceInfos { get; }

        #endregion

        #region 事件

        event System.Action SelectImportDeviceInfoListChanged;
        event System.Action DeviceInfosChanged;

        #endregion

        #region 方法

        /// <remarks>將需要導入的IDeviceInfo 進行 1. 檢核類別 2. 檢核設備 ; 之後個別update ISelectedDeviceInfo內容 </remarks>
        /// <param name="importingDevices">被選取的需匯入之設備資訊</param>
        /// <param name="rltMsg">顯示予使用者之訊息</param>
        /// <param name="successCnt">成功個數</param>
        /// <param name="errorCnt">失敗個數</param>
        /// <param name="unknownCnt">類別或設備失敗個數</param>
        void ImportFiles(ICollection<IDeviceInfo> importingDevices, out string rltMsg, out int successCnt, out int errorCnt, out int unknownCnt);

        /// <remarks>解析目前檔案庫的IndexFile</remarks>
        void GetCategoryListFromIndexFile();

        /// <summary>
        /// 除去設備
        /// </summary>
        void RemoveFiles(out int removeFileCnt, out string rltMsg);

        #endregion
    }
}
