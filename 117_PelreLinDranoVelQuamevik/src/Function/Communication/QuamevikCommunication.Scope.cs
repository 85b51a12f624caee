using PelreLin.DIAStudio.Quamevik.Communication.Protocol;
using static PelreLin.DIAStudio.Quamevik.Communication.Protocol.QuamevikProtocolLib;

namespace PelreLin.DranoVel.Quamevik.Function.Communication
{
    public partial class QuamevikCommunication
    {
        /// <summary>
        /// Sends the oscilloscope setting: the configuration frame, one frame per channel, then the
        /// finish frame. Stops at the first frame the controller does not accept.
        /// </summary>
        public bool DownloadScopeSetting(ScopeConfiguration configuation, out ScopeCommunicationError errorCode)
        {
            byte[] request;
            byte[] response;
            int length = SetScopeCofingRequest((byte)StationNumber, configuation.ChannelCount, configuation.SamplingFrequency, configuation.CycleTime, out request);
            int responseLength = ModbusComm.SendAndReceive(request, length, out response);
            if (!SetScopeCofingResponse(response, responseLength, out errorCode))
                return false;

            foreach (ScopeChannel channel in configuation.Channels)
            {
                length = SetScopeChannelRequest((byte)StationNumber, channel, out request);
                responseLength = ModbusComm.SendAndReceive(request, length, out response);
                if (!SetScopeChannelResponse(response, responseLength, out errorCode))
                    return false;
            }

            length = SetScopeFinishRequest((byte)StationNumber, out request);
            responseLength = ModbusComm.SendAndReceive(request, length, out response);
            return SetScopeFinishResponse(response, responseLength, out errorCode);
        }
    }
}
