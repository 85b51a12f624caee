/*
 * Declares a higher-level front end whose upload, download and monitor calls take no request
 * argument and report controller match and a message through out parameters. DownloadPreProcess
 * yields the request object and CRMappingInfo supplies register blocks.
 */
namespace PelreLin.DranoVel.LCWizard.Interface
{
    public interface ILCCommunicationManager
    {
        ICRMappingInfo CRMappingInfo { get; }
        bool Upload(out bool isControllerMatched, out string commMsg);
        bool Download(out bool isControllerMatched, out string commMsg);
        bool OnlineMonitor(bool isOnline, out bool isControllerMatched, out string commMsg);
        bool UserCommand(short cmdValue);

        bool CheckConnectionStatus(out string commMsg);
        #region 模組化
        /// <summary>
        /// 下載前置處理方法
        /// </summary>
        /// <returns>ILCCommDataInfo 對象</returns>
        ILCCommDataInfo DownloadPreProcess();
        #endregion
    }
}
