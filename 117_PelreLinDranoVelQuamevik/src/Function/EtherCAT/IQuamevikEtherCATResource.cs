/*
 * Lists what the EtherCAT function needs from its host device. On top of the scanning resource's
 * download and upload managers and the device info, it adds the global variable manager and two
 * checks of a transmission status: one for the communication result and one for the programming
 * compile result. Both base interfaces derive from IQuamevikDeviceInfo, so an implementer provides
 * those shared members only once.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DescriptionFile;

using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming.Project.Instance;

using Corner;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Quamevik.Function.Communication.Upload;
using PelreLin.DIAStudio.Quamevik.Function.Communication.Download;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    public interface IQuamevikEtherCATResource : IQuamevikEtherCATScanningResource, IQuamevikDeviceInfo
    {
        /// <summary>
        /// This has the same name and type as the member in IQuamevikEtherCATScanningResource, so one
        /// implementation can satisfy both.
        /// </summary>
        QuamevikDownloadManager DownloadManager { get; }

        GlobalVarManager GlobalVarManager { get; }

        bool VerifyCommunicationResult(ITransmissionStatus transmissionItem);
        bool VerifyProgrammingCompileResult(ITransmissionStatus transmissionItem);
    }
}
