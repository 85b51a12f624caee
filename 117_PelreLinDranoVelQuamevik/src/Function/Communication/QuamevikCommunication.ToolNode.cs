using System;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DIAStudio.Quamevik.Communication.Protocol;

namespace PelreLin.DranoVel.Quamevik.Function.Communication
{
    /// <summary>
    /// The controller keeps its communication among its tool nodes ("QUAMEVIKCommunication"), and the
    /// communication configures its own process manager; its view is the setting window.
    /// </summary>
    public partial class QuamevikCommunication : IToolNode, IProcessManagerConfiguration
    {
        private DeviceCommunicationSetupView deviceCommunicationSetupView;

        public string Name => NODE_NAME;
        public bool Enable => true;
        public object PasswordWindows => null;
        public bool IsOnline => this.IsConnected;
        public bool HasToBeRetainData => false;
        public DownloadItem DownloadItem => null;
        public UploadItem UploadItem => null;
        public IFindReplace FindReplace => null;

        /// <summary>The extended-monitor data types of the connected controller; null until set.</summary>
        public ExtMonDataTypeConfig ExtMonDataTypeConfig { get; set; }

        public object GetLatestProjectStructure() => null;
        public void LoadProjectStructure(Project_Device projectDevice) { }
        public void DownloadToDevice(object information) { }
        public void UploadFromDevice(object information) { }
        public void StartDownloadToDevice(object information) { }
        public void StopDownloadToDevice(object information) { }
        public void StartUploadFromDevice(object information) { }
        public void StopUploadFromDevice(object information) { }
        public void CleanBeforeRemoveToolNode() { }

        /// <summary>Asks the controller for the size of the file it holds for upload.</summary>
        private bool GetUploadFileSize(out UInt64 fileSize, out QuamevikProtocolLib.UploadingException exceptionLib)
        {
            fileSize = 0;
            exceptionLib = QuamevikProtocolLib.UploadingException.NONE;
            QuamevikProtocolLib.GetUploadFileSizeRequest((byte)this.StationNumber, out byte[] requestPacket);
            if (ModbusComm.SendAndReceive(requestPacket, requestPacket.Length, out byte[] responsePacket) == 0)
            {
                return false;
            }

            return QuamevikProtocolLib.GetUploadFileSizeResponse(responsePacket, responsePacket.Length, out fileSize, out exceptionLib);
        }
    }
}
