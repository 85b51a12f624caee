/*
 * Narrower EtherCAT scanning resource: device info plus download and upload managers.
 * IQuamevikEtherCATResource extends it and redeclares DownloadManager with the same type.
 */
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Quamevik.Function.Communication.Upload;
using PelreLin.DIAStudio.Quamevik.Function.Communication.Download;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    public interface IQuamevikEtherCATScanningResource : IQuamevikDeviceInfo
    {
        QuamevikDownloadManager DownloadManager { get; }
        QuamevikUploadManager UploadManager { get; }
    }
}
