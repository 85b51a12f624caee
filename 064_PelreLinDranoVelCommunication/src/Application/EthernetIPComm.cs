/*
 * Runs an EtherNet/IP explicit-messaging session with one device over a SessionSocket to TCP port
 * 0xAF12. Connect pings the device, opens the socket if needed, registers a session and checks the
 * ListIdentity reply, then does a forward open. Connect stores sessionHandle and o2TConnectionId,
 * and every query and setting method sends them with its request. Each of those methods sends one
 * request and blocks on one reply, so it relies on an earlier successful Connect. Disconnect
 * reverses Connect in strict order: forward close, unregister, then socket close.
 */
using System;
using System.Threading;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Protocol.CIP;
using PelreLin.DranoVel.Communication.Protocol.Lib;

namespace PelreLin.DranoVel.Communication.Application
{
    public class EthernetIPComm : IEthernetIPCommunication
    {
        #region property
        /// <summary>
        /// This reports only the socket state, so it can be true while no session is registered or
        /// no forward open has succeeded.
        /// </summary>
        public bool IsConnected => sessionSocket.IsConnected;

        public string RemoteIP => sessionSocket.RemoteIP;
        #endregion

        #region attribute
        /// <summary>
        /// 0xAF12 is 44818, the standard EtherNet/IP encapsulation port.
        /// </summary>
        public const int ETHERNETIP_UNICATST_PORT = 0xAF12;

        SessionSocket sessionSocket;
        /// <summary>
        /// Set only when a register-session reply parses with status 0, and sent with every later
        /// request on this session.
        /// </summary>
        UInt32 sessionHandle;
        /// <summary>
        /// Taken from the forward open reply and passed to every query and setting request.
        /// </summary>
        UInt32 o2TConnectionId;
        bool hasRegistered = false;
        /// <summary>
        /// Reset to 0 by each ForwardOpen and post-incremented by GetDLR, GetEdsParameter and the
        /// Set methods, so the first of them after a connect sends 0 and the next sends 1. As a
        /// UInt16 it wraps after 65535 in the default unchecked context.
        /// </summary>
        UInt16 cipSequenceCount = 0;
        #endregion
        #region construct
        /// <summary>
        /// Construct SessionSocket according to Ip address
        /// </summary>
        /// <param name="ip"></param>
        public EthernetIPComm(string ip)
        {
            // Only builds the socket; nothing is opened until Connect.
            this.sessionSocket = new SessionSocket(ip, ETHERNETIP_UNICATST_PORT, "");
        }

        /// <summary>
        /// Reload session socket with new IP
        /// </summary>
        /// <param name="newIp">New remote ip</param>
        public void ReloadWithNewIp(string newIp)
        {
            try
            {
                // Disconnect runs first so the old session is closed on the old socket before that
                // socket is replaced. If building the new socket throws, the error is only logged
                // and the old, now disconnected, socket stays in place.
                this.Disconnect();//close current session and udp connection
                this.sessionSocket = new SessionSocket(newIp, ETHERNETIP_UNICATST_PORT, "");
            }
            catch (Exception e)
            {
                IO.LogService.Error("EthernetIPComm, ReloadWithNewIp: " + e.ToString());
            }
        }

        public bool ReConnectWithNewIp(string newIp)
        {
            // The result reflects only Connect; a failed reload is logged inside ReloadWithNewIp
            // and is not reported here.
            this.ReloadWithNewIp(newIp);//close current session and udp connection
            return this.Connect();
        }
        #endregion

        #region IEthernetIPCommunication interface
        /// <summary>
        /// Connect to BC with session. 2 stpes: regulster session and forward open
        /// When application communication failed, call ReloadWithNewIp() to revised remote ip
        /// Or call ReConnectWithNewIp() to reconnect
        /// </summary>
        /// <returns>true: success,false: fail</returns>
        public bool Connect()
        {
            try
            {
                // Locking on the socket serializes Connect and Disconnect on the same socket. The
                // nested Disconnect call re-enters this lock on the same thread, which Monitor
                // allows.
                lock (this.sessionSocket)//lock, assure close process sinchronized.
                {
                    // An unreachable host returns false before the socket is touched. Exceptions
                    // from Ping.Send land in the catch below and also give false.
                    if (!this.CheckSessionIpValid())
                    {
                        return false;
                    }
                    if (!this.IsConnected)
                    {
                        // A socket that is already open is reused, and only the session and
                        // forward open are done again.
                        this.sessionSocket.Open();
                    }
                    if (!this.RegisterSession())
                    {
                        // A failed registration tears the connection down. A failed ForwardOpen
                        // instead returns false and leaves the socket open and the session
                        // registered.
                        this.Disconnect();
                        return false;
                    }
                    return this.ForwardOpen();
                }
            }
            catch (Exception e)
            {
                IO.LogService.Error("EthernetIPComm, Connect: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Close session and TCP connection
        /// </summary>
        public void Disconnect()
        {
            try
            {
                lock (this.sessionSocket)//lock, assure close process sinchronized.
                {
                    // Nothing is sent unless the socket is connected. ForwardClose still needs the
                    // registered session, so it must come before UnRegisterSession. Its result is
                    // ignored, so unregister and close still run when the device rejects it. An
                    // exception stops the remaining steps and is only logged.
                    if (this.IsConnected)
                    {
                        this.ForwardClose();
                        this.UnRegisterSession();
                        this.sessionSocket.Close();
                    }
                }
            }
            catch (Exception e)
            {
                IO.LogService.Error("EthernetIPComm, Disconnect: " + e.ToString());
            }
        }
        #endregion

        #region private methods internal use
        /// <summary>
        /// Any ping status other than Success, including a timeout after the default 1000 ms, gives
        /// false.
        /// </summary>
        private bool CheckSessionIpValid(int timeout = 1000)
        {
            var ping = new System.Net.NetworkInformation.Ping();
            var reply = ping.Send(this.sessionSocket.RemoteIP, timeout);
            return reply.Status == System.Net.NetworkInformation.IPStatus.Success;
        }

        /// <summary>
        /// Both steps must pass before hasRegistered is set: the first obtains sessionHandle, and
        /// the second confirms that a CIP identity answers on that session.
        /// </summary>
        private bool RegisterSession()
        {
            // register session
            if (!this.SendRegisterSession())
            {
                return false;
            }
            if (!this.SendIdentityCipDevice())
            {
                return false;
            }
            this.hasRegistered = true;//now I can release session
            return true;
        }

        private void UnRegisterSession()
        {
            // Only the request is sent and no reply is read, so hasRegistered is cleared whether
            // or not the device answered.
            var unregisterRequestPacket = EipLib.UnRegisterSessionRequest(0);   //Unregister should send 0 in session handle
            this.sessionSocket.Send(unregisterRequestPacket);
            this.hasRegistered = false;
        }

        private bool SendRegisterSession()
        {
            var request = EipLib.RegisterSessionRequest();
            this.sessionSocket.Send(request);
            // Blocks for the reply. sessionHandle is left unchanged when parsing fails or the
            // status is not 0.
            byte[] registerResponse = this.sessionSocket.Receive();

            if (!EipLib.TryRegisterSessionResponse(registerResponse, out var responsePacket, 0))
            {
                return false;
            }
            if (responsePacket.Status != 0) //0 = success
            {
                return false;
            }
            this.sessionHandle = responsePacket.SessionHandle;
            return true;
        }

        private bool SendIdentityCipDevice()
        {
            // The request carries the newly stored handle, so this also checks that the handle
            // works.
            var request = EipLib.ListIdentityRequest(this.sessionHandle);
            this.sessionSocket.Send(request);//identity idetify & device connected
            byte[] identityResponse = this.sessionSocket.Receive();
            // A null or empty reply is rejected before it reaches the parser.
            if (identityResponse == null || identityResponse.Length == 0)
            {
                return false;
            }

            if (!EipLib.TryListIdentityResponse(identityResponse, this.sessionSocket.RemoteIP, out CipIdentity identityPacket, 0))
            {
                return false;
            }
            if (identityPacket.ItemTypeCode != 0x0C)                  //0x0C identify legal
            {
                return false;
            }
            return true;
        }

        private bool ForwardOpen()
        {
            var forwardOpenRequestPacket = EipLib.ForwardOpenRequest(this.sessionHandle);
            this.sessionSocket.Send(forwardOpenRequestPacket);
            var forwardOpenResponse = this.sessionSocket.Receive();
            // Only a reply that parses updates o2TConnectionId and resets the sequence counter. On
            // failure the previous connection id stays.
            if (!EipLib.TryForwardOpenResponse(forwardOpenResponse, out var forwardOpenResponsePacket, 0))
            {
                return false;
            }

            this.o2TConnectionId = forwardOpenResponsePacket.O2TConnectionId;   //store forward open result
            this.cipSequenceCount = 0;
            return true;
        }

        private bool ForwardClose()
        {
            var forwardCloseRequestPacket = EipLib.ForwardCloseRequest(this.sessionHandle);
            this.sessionSocket.Send(forwardCloseRequestPacket);
            var forwardCloseResponse = this.sessionSocket.Receive();
            // Disconnect does not look at this result.
            if (!EipLib.TryForwardCloseResponse(forwardCloseResponse, 0))
            {
                return false;
            }

            return true;
        }
        #endregion
















        #region communication
        /// <summary>
        /// Query identity object
        /// </summary>
        /// <param name="identityItem"></param>
        /// <returns></returns>
        public bool GetIdentityObject(out CipIdentityItem identityItem)
        {
            // This query and the other Get methods follow one pattern: build the request from the
            // stored connection id and session handle, send it, block on one reply, and return
            // false when the parser rejects it. The out value is whatever the parser left. This
            // one passes a fixed 0 instead of the sequence counter.
            var readIdentityObjectRequestPacket = EipLib.IdentityObjectRequest(this.o2TConnectionId, this.sessionHandle, 0);
            this.sessionSocket.Send(readIdentityObjectRequestPacket);
            var readIdentityObjectResponse = this.sessionSocket.Receive();
            if (!EipLib.TryIdentityObjectResponse(readIdentityObjectResponse, out identityItem, 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Query IP-DHCP
        /// </summary>
        /// <param name="ipMode">1 = static IP  , 2 = dynamically allocated IP address</param>
        /// <param name="port">Internal use only</param>
        /// <returns></returns>
        public bool GetIPMode(out CipIPModeType ipMode, byte port = 1)
        {
            // Like the other port-based Get methods, this one passes a fixed 1 in the last
            // argument and does not advance cipSequenceCount. port defaults to 1.
            var IPModeRequestPacket = EipLib.GetIPModeRequest(this.o2TConnectionId, port, this.sessionHandle, 1);
            this.sessionSocket.Send(IPModeRequestPacket);
            var ipModeResponse = this.sessionSocket.Receive();
            if (!EipLib.TryGetIPModeResponse(ipModeResponse, out ipMode, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Query Interface Configuration
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="mask">mask</param>
        /// <param name="gateway">gateway</param>
        /// <param name="port">Internal use only</param>
        /// <returns></returns>
        public bool GetInterfaceConfig(out string ip, out string mask, out string gateway, byte port = 1)
        {
            var GetInterfaceConfigRequestPacket = EipLib.GetInterfaceConfigRequest(this.o2TConnectionId, port, this.sessionHandle, 1);
            this.sessionSocket.Send(GetInterfaceConfigRequestPacket);
            var interfaceConfigResponse = this.sessionSocket.Receive();
            if (!EipLib.TryGetInterfaceConfigResponse(interfaceConfigResponse, out ip, out mask, out gateway, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Query host name
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool GetHostName(out string hostName, byte port = 1)
        {
            var GetHostNameRequestPacket = EipLib.GetHostNameRequest(this.o2TConnectionId, port, this.sessionHandle, 1);
            this.sessionSocket.Send(GetHostNameRequestPacket);
            var hostNameResponse = this.sessionSocket.Receive();
            if (!EipLib.TryGetHostNameResponse(hostNameResponse, out hostName, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Query interface speed
        /// </summary>
        /// <returns></returns>
        public bool GetInterfaceSpeed(out string speed, byte port = 1)
        {
            var InterfaceSpeedRequestPacket = EipLib.GetInterfaceSpeedRequest(this.o2TConnectionId, port, this.sessionHandle, 1);
            this.sessionSocket.Send(InterfaceSpeedRequestPacket);
            var interfaceSpeedResponse = this.sessionSocket.Receive();
            if (!EipLib.TryGetInterfaceSpeedResponse(interfaceSpeedResponse, out speed, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Query DLR parameter
        /// </summary>
        /// <returns></returns>
        public bool GetDLR(out byte[] result)
        {
            // Unlike the port-based Get methods, this advances the sequence counter. The reply is
            // parsed with the EDS parameter parser, so the result is raw bytes.
            var DLRRequestPacket = EipLib.GetDLRParameterRequest(this.o2TConnectionId, this.sessionHandle, this.cipSequenceCount++);
            this.sessionSocket.Send(DLRRequestPacket);
            var DLRResponse = this.sessionSocket.Receive();
            if (!EipLib.TryGetEdsParameterResponse(DLRResponse, out result, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Query interface flag
        /// </summary>
        /// <returns></returns>
        public bool GetInterfaceFlag(out LinkStatusType linkStatus, out Duplex duplex, out NegotitaionStatus negotitaionStatus, out HardwareFault hardwareFault, byte port = 1)
        {
            var InterfaceFlagRequestPacket = EipLib.GetInterfaceFlagRequest(this.o2TConnectionId, port, this.sessionHandle, 1);
            this.sessionSocket.Send(InterfaceFlagRequestPacket);
            var interfaceFlagResponse = this.sessionSocket.Receive();
            if (!EipLib.TryGetInterfaceFlagResponse(interfaceFlagResponse, out linkStatus, out duplex, out negotitaionStatus, out hardwareFault, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Query eds parameter
        /// </summary>
        /// <param name="linkPath"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool GetEdsParameter(byte[] linkPath, out byte[] result)
        {
            // linkPath is passed to the request builder unchanged and consumes one sequence
            // number.
            var GetEdsParameterRequestPacket = EipLib.GetEdsParameterRequest(this.o2TConnectionId, linkPath, this.sessionHandle, this.cipSequenceCount++);
            this.sessionSocket.Send(GetEdsParameterRequestPacket);
            var getEdsParameterResponse = this.sessionSocket.Receive();
            if (!EipLib.TryGetEdsParameterResponse(getEdsParameterResponse, out result, 0))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Settings
        /// <summary>
        /// Setting IP to static
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mask"></param>
        /// <param name="gateway"></param>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public bool SetIPSettingStatic(string ip, string mask, string gateway, string hostName, byte port = 1)
        {
            if (!this.SetIPMode(CipIPModeType.Static, port))
            {
                return false;
            }
            // Each reconnect runs ForwardOpen, which resets cipSequenceCount to 0 before the next
            // Set call.
            this.ReConnectWithNewIp(this.RemoteIP);
            if (!this.SetInterfaceConfig(ip, mask, gateway, port))
            {
                return false;
            }
            // A fixed 1000 ms pause sits between writing the new address and reconnecting to it.
            Thread.Sleep(1000);
            this.ReConnectWithNewIp(ip);
            if (!this.SetHostName(hostName, port))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting IP to dynamic
        /// </summary>
        /// <param name="ipMode"></param>
        /// <returns></returns>
        public bool SetIPSettingDynamic(CipIPModeType ipMode, byte port = 1)
        {
            //if request static , must need ip, mask, host name.
            if (ipMode.Equals(CipIPModeType.Static))
            {
                // Nothing is sent to the device in this case.
                return false;
            }
            if (!this.SetIPMode(ipMode, port))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting IP mode
        /// </summary>
        /// <param name="ipMode"></param>
        /// <returns></returns>
        public bool SetIPMode(CipIPModeType ipMode, byte port = 1)
        {
            // Every Set method post-increments the counter, so each one uses one sequence number
            // even if its reply fails to parse.
            var setIpModeRequestPacket = EipLib.SetIPModeRequest(this.o2TConnectionId, ipMode, port, this.sessionHandle, this.cipSequenceCount++);
            this.sessionSocket.Send(setIpModeRequestPacket);
            var setIpModeResponse = this.sessionSocket.Receive();
            if (!EipLib.TrySetIPModeResponse(setIpModeResponse, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting interface config
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mask"></param>
        /// <param name="gateway"></param>
        /// <returns></returns>
        public bool SetInterfaceConfig(string ip, string mask, string gateway, byte port = 1)
        {
            var setIPSettingRequestPacket = EipLib.SetInterfaceConfigRequest(this.o2TConnectionId, ip, mask, gateway, port, this.sessionHandle, this.cipSequenceCount++);
            this.sessionSocket.Send(setIPSettingRequestPacket);
            var setInterfaceConfigResponse = this.sessionSocket.Receive();
            if (!EipLib.TrySetInterfaceConfigResponse(setInterfaceConfigResponse, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting host name
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public bool SetHostName(string hostName, byte port = 1)
        {
            // hostName and port are passed through unchanged. Success only means the reply parsed.
            var SetHostNameRequestPacket = EipLib.SetSetHostNameRequest(this.o2TConnectionId, hostName, port, this.sessionHandle, this.cipSequenceCount++);
            this.sessionSocket.Send(SetHostNameRequestPacket);
            var setHostNameResponse = this.sessionSocket.Receive();
            if (!EipLib.TrySetSetHostNameResponse(setHostNameResponse, 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting Eds parameter
        /// </summary>
        /// <param name="linkPath"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SetEdsParameter(byte[] linkPath, byte[] data)
        {
            // linkPath and data go into the request unchanged. As with the other Set methods, true
            // only means the reply parsed.
            var SetEdsParameterRequestPacket = EipLib.SetEdsParameterRequest(this.o2TConnectionId, linkPath, data, this.sessionHandle, this.cipSequenceCount++);
            this.sessionSocket.Send(SetEdsParameterRequestPacket);
            var setEdsParameterResponse = this.sessionSocket.Receive();
            if (!EipLib.TrySetEdsParameterResponse(setEdsParameterResponse, 0))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
