using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Item of the download log; the controller's item numbers beyond None are not in the tree,
    /// so they stay numbers. Each Description string is the key for the text of that entry.
    /// </summary>
    public enum DownloadLog
    {
        [Description("COM_LOG_NOT_DEFINE")]
        NOT_DEFINE = -1,
        None = 0,
    }
}
