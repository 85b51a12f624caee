/*
 * Describes the DVP-10MC controller model. It derives straight from PLCDeviceBase rather than from
 * DVP, so the DVP find and replace code does not apply to it. It reports its type code, builds the
 * base device's main tree nodes, and passes connection, run state and project XML calls to the
 * base class unchanged. Download, upload, import and export calls return without doing anything.
 * Reading the program resource list or the address option manager throws NotImplementedException.
 */
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Modules.General;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// 裝置: DVP-10MC
    /// </summary>
    public class DVP_10MC : Devices.PLCDeviceBase
    {
        #region Property

        /// <summary>
        /// Throws NotImplementedException on every read, so no caller can enumerate resources for
        /// this model.
        /// </summary>
        public override IEnumerable<ProgResourceItem> ProgResourceList => throw new System.NotImplementedException();

        /// <summary>
        /// Also throws on read, so any code path that asks this device for address options fails.
        /// </summary>
        public override IAddressOptionManager AddressOptionManager => throw new System.NotImplementedException();

        /// <summary>
        /// Fixed type code that identifies this class as the DVP-10MC model.
        /// </summary>
        public override PlcDeviceTypeCode DeviceTypeCode { get { return PlcDeviceTypeCode.DVP_10MC; } }

        /// <summary>
        /// Plain auto-property with no default value. It stays null until assigned, because the
        /// empty InitialDownloadItem below never sets it.
        /// </summary>
        public override DownloadItem DownloadItem { get; set; }

        /// <summary>
        /// Same as DownloadItem; the empty InitialUploadItem never sets it.
        /// </summary>
        public override UploadItem UploadItem { get; set; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Parameterless constructor that relies entirely on the base class setup.
        /// </summary>
        public DVP_10MC() : base()
        {
        }

        /// <summary>
        /// Hands the device description to the base class and adds nothing specific to this model.
        /// </summary>
        public DVP_10MC(PlcDdf ddf) : base(ddf)
        {
        }

        #endregion Constructor

        #region Method

        /// <summary>
        /// Uses the base class's standard main node set with no nodes specific to this model.
        /// </summary>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            return CreateDeviceMainNodes();
        }

        #region 控制器功能

        /// <summary>
        /// 連線
        /// </summary>
        public override void Online()
        {
            // Only forwards to the base class. Offline and the run state methods below work the
            // same way.
            base.Online();
        }

        /// <summary>
        /// 斷線
        /// </summary>
        public override void Offline()
        {
            base.Offline();
        }

        #endregion 控制器功能

        #region 控制器上/下載功能

        /// <summary>
        /// 下載
        /// </summary>
        public override void StartDownloadToDevice()
        {
        }

        /// <summary>
        /// 停止下載
        /// </summary>
        public override void StopDownloadToDevice()
        {
        }

        /// <summary>
        /// 上傳
        /// </summary>
        public override void StartUploadFromDevice()
        {
        }

        /// <summary>
        /// 停止上傳
        /// </summary>
        public override void StopUploadFromDevice()
        {
        }

        /// <summary>
        /// 使用者開啟Project，或是設定目標位置後應呼叫。
        /// </summary>
        public override void InitialUploadItem()
        {
        }

        /// <summary>
        /// 使用者開啟Project，或是設定目標位置後應呼叫。
        /// </summary>
        public override void InitialDownloadItem()
        {
        }

        #endregion 控制器上/下載功能

        #region 控制器狀態

        /// <summary>
        /// 運行PLC
        /// </summary>
        public override void Run()
        {
            base.Run();
        }

        /// <summary>
        /// 停止PLC
        /// </summary>
        public override void Stop()
        {
            base.Stop();
        }

        /// <summary>
        /// 關閉PLC
        /// </summary>
        public override void Shutdown()
        {
            base.Shutdown();
        }

        /// <summary>
        /// 重啟PLC
        /// </summary>
        public override void Restart()
        {
            base.Restart();
        }

        #endregion 控制器狀態

        #region 其他

        /// <summary>
        /// 儲存專案檔
        /// </summary>
        /// <param name="source"></param>
        public override void AppendDeviceXml(XElement source)
        {
            // Saving and loading the project file rely wholly on the base class XML handling.
            base.AppendDeviceXml(source);
        }

        /// <summary>
        /// 讀取專案檔
        /// </summary>
        /// <param name="source"></param>
        public override void LoadDeviceXml(XElement source)
        {
            base.LoadDeviceXml(source);
        }

        /// <summary>
        /// 匯入
        /// 請按照目錄結構匯入XDocument格式檔案
        /// </summary>
        public override void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
        }

        /// <summary>
        /// 機種對應Ispoıut的CSV
        /// </summary>
        public override void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {
        }

        /// <summary>
        /// 機種對應Ispoıut的ISP檔
        /// </summary>
        public override void ImportIspToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
        }

        /// <summary>
        /// 匯入至:自定義程式庫
        /// 請按照目錄結構匯入XDocument格式檔案
        /// </summary>
        public override void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName)
        {
        }

        /// <summary>
        /// Like the other import and export overrides here, the body is empty. The call returns
        /// without changing the project or the library.
        /// </summary>
        public override void ImportFileToUserDefinedLibrary(string filePath)
        {
        }

        public override void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd)
        {
        }

        public override void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
        }

        #endregion 其他

        #endregion Method
    }
}
