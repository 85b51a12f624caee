/*
 * Builds and parses EtherNet/IP encapsulation packets for talking to a CIP device. Each request
 * method nests a payload inside message router, common packet and encapsulation layers and returns
 * the bytes to send. Each Try method parses a received byte array back through the same layers and
 * reports success as a bool. A typical exchange starts with ListIdentity (no session needed) and
 * RegisterSession; the session handle then goes into ForwardOpen, and the connected Get/Set
 * requests take a connection id and sequence count from the caller. ForwardClose and
 * UnRegisterSession end the exchange, and no state is kept between calls, so the caller carries
 * the session handle, connection id and sequence count.
 */
using PelreLin.DranoVel.Communication.Protocol.CIP;
using PelreLin.DranoVel.Communication.Protocol.EthenetIP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Communication.Protocol.Lib
{
    /// <summary>
    /// Every method is static and builds or reads one message, so the caller pairs each request
    /// with its matching Try method and passes the same session handle through the whole exchange.
    /// </summary>
    public static class EipLib
    {
        #region CONST

        /// <summary>
        /// Vendor code placed in both the ForwardOpen and ForwardClose requests; one constant keeps
        /// the two requests in step.
        /// </summary>
        public const int DELTA_VENDOR_CODE = 799;

        #endregion CONST

        #region ListIdentity

        /// <summary>
        /// ListIdentity can be sent before any session exists, so the handle defaults to 0 and no
        /// encapsulated data is attached.
        /// </summary>
        public static byte[] ListIdentityRequest(uint sessionHandle = 0)
        {
            EipRequestPacket eipRequest = new(EipCommandType.ListIdentity, sessionHandle, EipStatusType.Success, 0);
            return eipRequest.ToByteArray();
        }

        /// <summary>
        /// Wraps the identity overload: on success the parsed identity becomes an EipNode; on
        /// failure node stays null and false is returned.
        /// </summary>
        public static bool TryListIdentityResponse(byte[] response, string ip, out EipNode? node, int offset = 0)
        {
            node = null;

            if (!TryListIdentityResponse(response, ip, out CIP.CipIdentity? cipIdentity, offset))
            {
                return false;
            }

            // cipIdentity is non-null here because the overload returned true; the second
            // constructor argument is left null.
            node = new EipNode(cipIdentity!, null);

            return true;
        }

        /// <summary>
        /// Parses the encapsulation header at offset, then requires at least one identity item
        /// before decoding the identity from the encapsulated data.
        /// </summary>
        public static bool TryListIdentityResponse(byte[] response, string ip, out CIP.CipIdentity? cipIdentity, int offset = 0)
        {
            cipIdentity = null;

            EipResponsePacket eipResponse = new(response, offset);

            // A reply whose encapsulated length is under 21 bytes is rejected before any field of
            // the identity item is read.
            if (eipResponse.EncapsulatedData == null || eipResponse.Length < 21)
            {
                return false;
            }

            if (eipResponse.Status != EipStatusType.Success)
            {
                return false;
            }

            // The first two bytes of the encapsulated data hold the item count; a count of 0 means
            // the device answered but listed no identity.
            if (BitConverter.ToUInt16(eipResponse.EncapsulatedData, 0) < 1)
            {
                return false;
            }

            // The whole encapsulated data, count included, is handed to CipIdentity, which does
            // its own field parsing.
            cipIdentity = new CipIdentity(eipResponse.EncapsulatedData);

            return true;
        }

        #endregion ListIdentity

        #region RegisterSession

        public static byte[] RegisterSessionRequest()
        {
            // RegisterSession asks with handle 0 because the device assigns the handle in its
            // reply.
            EipRequestPacket eipRequest = new(EipCommandType.RegisterSession, 0, EipStatusType.Success, 0);
            // Two little-endian UInt16 values: protocol version 1 and option flags 0, as the
            // EtherNet/IP RegisterSession command expects.
            eipRequest.EncapsulatedData = new byte[] { 1, 0, 0, 0 };
            return eipRequest.ToByteArray();
        }

        public static bool TryRegisterSessionResponse(byte[] response, out EipResponsePacket responsePacket, int offset = 0)
        {
            // Assigned before any check, so the caller gets the parsed packet even on false; only
            // the presence of encapsulated data and a length of at least 4 decide the result, and
            // the status field is left for the caller to inspect.
            responsePacket = new(response, offset);

            if (responsePacket.EncapsulatedData == null || responsePacket.Length < 4)
            {
                return false;
            }

            return true;
        }

        #endregion RegisterSession

        #region UnRegisterSession

        /// <summary>
        /// Sends only the encapsulation header carrying the handle to end; no reply parser is
        /// paired with it here.
        /// </summary>
        public static byte[] UnRegisterSessionRequest(uint sessionHandle = 0)
        {
            EipRequestPacket eipRequest = new(EipCommandType.UnRegisterSession, sessionHandle, EipStatusType.Success, 0);
            return eipRequest.ToByteArray();
        }

        #endregion UnRegisterSession

        /// <summary>
        /// Builds an unconnected ForwardOpen to the Connection Manager, nested from the inside out:
        /// ForwardOpen body, message router request, unconnected data item, common packet with a
        /// null address item, SendRRData, then the encapsulation header carrying the session
        /// handle.
        /// </summary>
        public static byte[] ForwardOpenRequest(uint sessionHandle = 0)
        {
            // The vendor code and the 305419896 and 0xF9 values also appear in
            // ForwardCloseRequest; change them in both places together.
            ForwardOpenRequestPacket forwardOpenRequest = new ForwardOpenRequestPacket(0, 0, DELTA_VENDOR_CODE, 305419896, 7, 0xF9, 0);
            // The timeout multiplier, connection parameters, RPIs and transport trigger are fixed
            // numbers, and both directions get the same parameters and the same RPI.
            forwardOpenRequest.ConnectionTimeoutMultiplier = 0;
            forwardOpenRequest.O2TConnectionParameters = 17407;
            forwardOpenRequest.T2OConnectionParameters = 17407;
            forwardOpenRequest.O2TRPI = 65535000;
            forwardOpenRequest.T2ORPI = 65535000;
            forwardOpenRequest.TransportTrigger = 0xA3;

            // The ForwardOpen body travels as the data of a message router request addressed to
            // the Connection Manager path.
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.ForwardOpen, CipCommonPaths.ConnectionManager, forwardOpenRequest.ToByteArray());
            CommonPacketItem unconnectedPacketItem = CommonPacketItem.CreateUnconnectedMessagePacketItem(messageRouterRequestPacket.ToByteArray());

            // Unconnected messages use a null address item, since there is no connection yet to
            // address.
            SendRRDataRequestPacket sendRRDataRequestPacket = new SendRRDataRequestPacket(new CommonPacket(CommonPacketItem.CreateNullAddressPacketItem(), unconnectedPacketItem));

            EipRequestPacket eipRequest = new EipRequestPacket(EipCommandType.SendRRData, sessionHandle, EipStatusType.Success, 0)
            {
                EncapsulatedData = sendRRDataRequestPacket.ToByteArray()
            };

            return eipRequest.ToByteArray();
        }

        /// <summary>
        /// Unwraps the reply in the reverse order ForwardOpenRequest built it, and only on success
        /// decodes the ForwardOpen-specific part of the message router response data.
        /// </summary>
        public static bool TryForwardOpenResponse(byte[] response, out ForwardOpenResponsePacket? responsePacket, int offset = 0)
        {
            responsePacket = null;

            // At least 69 bytes must be in the buffer before any layer is parsed; a shorter buffer
            // returns false with responsePacket still null.
            if (response.Length < 69)
            {
                return false;
            }

            EipResponsePacket eipResponse = new EipResponsePacket(response, offset);
            SendRRDataResponsePacket responseDataResponse = new SendRRDataResponsePacket(eipResponse.EncapsulatedData);
            // Only the common packet's data item is used; its address item is not examined.
            MessageRouterResponsePacket messageRouterResponse = new MessageRouterResponsePacket(responseDataResponse.CommonPacket.DataItem.Data);

            // Both the CIP general status and the encapsulation status must be Success; either
            // failing leaves responsePacket null.
            if (messageRouterResponse.GeneralStatus != GeneratStatusType.Success || eipResponse.Status != EipStatusType.Success)
            {
                return false;
            }

            responsePacket = new ForwardOpenResponsePacket(messageRouterResponse.ResponseData);
            return true;
        }

        /// <summary>
        /// Same nesting as ForwardOpenRequest with a ForwardClose body, sent unconnected on the
        /// given session.
        /// </summary>
        public static byte[] ForwardCloseRequest(uint sessionHandle = 0)
        {
            // Mirrors the vendor code and the 305419896 and 0xF9 values used in
            // ForwardOpenRequest.
            ForwardCloseRequestPacket forwardCloseRequest = new ForwardCloseRequestPacket(0, DELTA_VENDOR_CODE, 305419896, 0, 0xF9);

            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.ForwardClose, CipCommonPaths.ConnectionManager, forwardCloseRequest.ToByteArray());
            CommonPacketItem unconnectedPacketItem = CommonPacketItem.CreateUnconnectedMessagePacketItem(messageRouterRequestPacket.ToByteArray());

            SendRRDataRequestPacket sendRRDataRequestPacket = new SendRRDataRequestPacket(new CommonPacket(CommonPacketItem.CreateNullAddressPacketItem(), unconnectedPacketItem));

            EipRequestPacket eipRequest = new EipRequestPacket(EipCommandType.SendRRData, sessionHandle, EipStatusType.Success, 0)
            {
                EncapsulatedData = sendRRDataRequestPacket.ToByteArray()
            };

            return eipRequest.ToByteArray();
        }

        /// <summary>
        /// Needs at least 54 bytes in the buffer and a Success encapsulation status before the
        /// inner layers are parsed.
        /// </summary>
        public static bool TryForwardCloseResponse(byte[] response, int offset = 0)
        {
            if (response.Length < 54)
            {
                return false;
            }

            EipResponsePacket eipResponse = new EipResponsePacket(response, offset);
            if (eipResponse.Status != EipStatusType.Success)
            {
                return false;
            }

            SendRRDataResponsePacket responseDataResponse = new SendRRDataResponsePacket(eipResponse.EncapsulatedData);
            // Parsed as a CipResponsePacket because only the general status and service are read
            // from it.
            CipResponsePacket cipResponse = new CipResponsePacket(responseDataResponse.CommonPacket.DataItem.Data);

            // Success also requires that the reply's service is the ForwardClose reply, so the reply
            // to some other request on the same session is not taken as a close.
            if (cipResponse.GeneralStatus != GeneratStatusType.Success || cipResponse.Service != CipServiceType.ForwardCloseReply)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared tail of every connected request: pairs the connected address item with the
        /// connected data item and wraps them in a SendUnitData encapsulation for the given
        /// session.
        /// </summary>
        private static byte[] UnitDataRequest(CommonPacketItem addressItem, CommonPacketItem dataItem, uint sessionHandle = 0, CommonPacketItem[]? additionalItems = null)
        {
            // The SendRRData packet type is reused for the unit-data body; the extra 0 passed
            // beside the common packet is what differs from the unconnected builders.
            SendRRDataRequestPacket sendUnitDataRequestPacket = new SendRRDataRequestPacket(new CommonPacket(addressItem, dataItem), 0);
            EipRequestPacket eipRequestPacket = new EipRequestPacket(EipCommandType.SendUnitData, sessionHandle, EipStatusType.Success, 0)
            {
                EncapsulatedData = sendUnitDataRequestPacket.ToByteArray()
            };

            return eipRequestPacket.ToByteArray();
        }

        /// <summary>
        /// Common check for connected GetAttributeSingle replies: encapsulated data of at least 4
        /// bytes with Success status, a connection-based address item with a connected transport
        /// data item, then CIP Success with the GetAttributeSingle reply service. cipResponse is
        /// set as soon as it is built, so on a status or service mismatch it is filled even though
        /// false is returned.
        /// </summary>
        private static bool TryGetAttributeSingleResponse(byte[] response, out CipResponsePacket? cipResponse, int offset = 0)
        {
            cipResponse = null;

            EipResponsePacket eipResponse = new EipResponsePacket(response, offset);
            if (eipResponse.EncapsulatedData == null || eipResponse.Length < 4)
            {
                return false;
            }

            if (eipResponse.Status != EipStatusType.Success)
            {
                return false;
            }

            SendRRDataResponsePacket sendUnitDataResponse = new SendRRDataResponsePacket(eipResponse.EncapsulatedData);
            // A reply that is not carried on a connection fails here rather than being read as
            // attribute data.
            if (sendUnitDataResponse.CommonPacket.AddressItem.TypeId != CommonPacketTypeId.ConnectionBased ||
                sendUnitDataResponse.CommonPacket.DataItem.TypeId != CommonPacketTypeId.ConnectedTransportPacket)
            {
                return false;
            }

            cipResponse = new CipResponsePacket(sendUnitDataResponse.CommonPacket.DataItem.Data);
            if (cipResponse.GeneralStatus != GeneratStatusType.Success || cipResponse.Service != CipServiceType.GetAttributeSingleReply)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same checks as TryGetAttributeSingleResponse except that the expected service is the
        /// SetAttributeSingle reply; the Set Try methods use only its bool result.
        /// </summary>
        private static bool TrySetAttributeSingleResponse(byte[] response, out CipResponsePacket? cipResponse, int offset = 0)
        {
            cipResponse = null;

            EipResponsePacket eipResponse = new EipResponsePacket(response, offset);
            if (eipResponse.EncapsulatedData == null || eipResponse.Length < 4)
            {
                return false;
            }

            if (eipResponse.Status != EipStatusType.Success)
            {
                return false;
            }

            SendRRDataResponsePacket sendUnitDataResponse = new SendRRDataResponsePacket(eipResponse.EncapsulatedData);
            if (sendUnitDataResponse.CommonPacket.AddressItem.TypeId != CommonPacketTypeId.ConnectionBased ||
                sendUnitDataResponse.CommonPacket.DataItem.TypeId != CommonPacketTypeId.ConnectedTransportPacket)
            {
                return false;
            }

            cipResponse = new CipResponsePacket(sendUnitDataResponse.CommonPacket.DataItem.Data);
            if (cipResponse.GeneralStatus != GeneratStatusType.Success || cipResponse.Service != CipServiceType.SetAttributeSingleReply)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests all attributes of the Identity object over an existing connection;
        /// sequenceCount defaults to 0 here but to 1 in the per-attribute builders.
        /// </summary>
        public static byte[] IdentityObjectRequest(uint o2TConnectionId, uint sessionHandle = 0, UInt16 sequenceCount = 0)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);

            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeAll, CipCommonPaths.IdentityObject);
            // The sequence count is carried in the connected data item together with the message
            // router request; the caller chooses and advances it.
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        /// <summary>
        /// Repeats the connected-reply checks inline, and once the general status is Success it
        /// accepts any reply service.
        /// </summary>
        public static bool TryIdentityObjectResponse(byte[] response, out CipIdentityItem? identityItem, int offset = 0)
        {
            identityItem = null;

            EipResponsePacket eipResponse = new EipResponsePacket(response, offset);

            if (eipResponse.EncapsulatedData == null || eipResponse.Length < 4)
            {
                return false;
            }

            if (eipResponse.Status != EipStatusType.Success)
            {
                return false;
            }

            SendRRDataResponsePacket sendUnitDataResponse = new SendRRDataResponsePacket(eipResponse.EncapsulatedData);
            if (sendUnitDataResponse.CommonPacket.AddressItem.TypeId != CommonPacketTypeId.ConnectionBased ||
                sendUnitDataResponse.CommonPacket.DataItem.TypeId != CommonPacketTypeId.ConnectedTransportPacket)
            {
                return false;
            }

            CipResponsePacket cipResponseData = new CipResponsePacket(sendUnitDataResponse.CommonPacket.DataItem.Data);

            if (cipResponseData.GeneralStatus != GeneratStatusType.Success)
            {
                return false;
            }

            // CipIdentityItem decodes the response data of the GetAttributeAll reply.
            identityItem = new CipIdentityItem(cipResponseData.ResponseData);

            return true;
        }

        /// <summary>
        /// Requests all attributes at the DLRParamInst path; the paired Try method only reports
        /// success and returns no data.
        /// </summary>
        public static byte[] GetDLRParameterRequest(uint o2TConnectionId, uint sessionHandle = 0, UInt16 sequenceCount = 0)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);

            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeAll, CipCommonPaths.DLRParamInst);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        public static bool TryGetDLRParameterResponse(byte[] response, int offset = 0)
        {
            EipResponsePacket eipResponse = new EipResponsePacket(response, offset);

            if (eipResponse.EncapsulatedData == null || eipResponse.Length < 4)
            {
                return false;
            }

            if (eipResponse.Status != EipStatusType.Success)
            {
                return false;
            }

            SendRRDataResponsePacket sendUnitDataResponse = new SendRRDataResponsePacket(eipResponse.EncapsulatedData);
            if (sendUnitDataResponse.CommonPacket.AddressItem.TypeId != CommonPacketTypeId.ConnectionBased ||
                sendUnitDataResponse.CommonPacket.DataItem.TypeId != CommonPacketTypeId.ConnectedTransportPacket)
            {
                return false;
            }

            CipResponsePacket cipResponseData = new CipResponsePacket(sendUnitDataResponse.CommonPacket.DataItem.Data);
            // Here the service must be the GetAttributeAll reply, so a Success reply of another
            // service still returns false.
            if (cipResponseData.GeneralStatus != GeneratStatusType.Success || cipResponseData.Service != CipServiceType.GetAttributeAllReply)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads one attribute at the IPMode path for the given port over the connection identified
        /// by o2TConnectionId.
        /// </summary>
        public static byte[] GetIPModeRequest(uint o2TConnectionId, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.IPMode;
            // Byte 3 of the path is overwritten with port, so port 2 sends the same path with byte
            // 3 set to 2; each per-port builder below does the same.
            path[3] = port;
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeSingle, path);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        public static bool TryGetIPModeResponse(byte[] response, out CipIPModeType ipMode, int offset = 0)
        {
            ipMode = CipIPModeType.Static;

            if (!TryGetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }

            // The first four response bytes are read as a UInt32 in machine byte order and
            // converted with Enum.ToObject, which does not reject values that have no named
            // member. If the helper fails, ipMode stays Static.
            ipMode = (CipIPModeType)Enum.ToObject(typeof(CipIPModeType), BitConverter.ToUInt32(cipResponse!.ResponseData, 0));
            return true;
        }

        public static byte[] GetInterfaceConfigRequest(uint o2TConnectionId, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.InterfaceConfiguration;
            path[3] = port;
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeSingle, path);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        /// <summary>
        /// On failure all three strings stay empty.
        /// </summary>
        public static bool TryGetInterfaceConfigResponse(byte[] response, out string ip, out string mask, out string gateway, int offset = 0)
        {
            ip = "";
            mask = "";
            gateway = "";

            if (!TryGetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }

            // Each address is four bytes stored lowest octet first and printed in reverse: bytes
            // 01 00 A8 C0 at positions 0-3 give 192.168.0.1. Mask uses bytes 4-7 and gateway 8-11,
            // so response data shorter than 12 bytes makes the indexing throw.
            ip = cipResponse!.ResponseData[3] + "." + cipResponse.ResponseData[2] + "." + cipResponse.ResponseData[1] + "." + cipResponse.ResponseData[0];
            mask = cipResponse.ResponseData[7] + "." + cipResponse.ResponseData[6] + "." + cipResponse.ResponseData[5] + "." + cipResponse.ResponseData[4];
            gateway = cipResponse.ResponseData[11] + "." + cipResponse.ResponseData[10] + "." + cipResponse.ResponseData[9] + "." + cipResponse.ResponseData[8];
            return true;
        }

        public static byte[] GetHostNameRequest(uint o2TConnectionId, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.HostName;
            path[3] = port;
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeSingle, path);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        /// <summary>
        /// On failure hostName stays empty.
        /// </summary>
        public static bool TryGetHostNameResponse(byte[] response, out string hostName, int offset = 0)
        {
            hostName = "";

            if (!TryGetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }

            // The first two bytes give the name length as a signed Int16 in machine byte order,
            // and the ASCII text starts at byte 2: reply bytes 03 00 61 62 63 give abc. A negative
            // count or one larger than the remaining data makes GetString throw
            // ArgumentOutOfRangeException.
            int count = BitConverter.ToInt16(cipResponse!.ResponseData, 0);
            hostName = Encoding.ASCII.GetString(cipResponse.ResponseData, 2, count);
            return true;
        }

        public static byte[] GetInterfaceSpeedRequest(uint o2TConnectionId, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.InterfaceSpeed;
            path[3] = port;
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeSingle, path);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        public static bool TryGetInterfaceSpeedResponse(byte[] response, out string speed, int offset = 0)
        {
            speed = "";

            if (!TryGetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }

            // The first four bytes are read as an Int32 and turned into a decimal string; bytes 64
            // 00 00 00 give 100 on a little-endian machine.
            speed = BitConverter.ToInt32(cipResponse!.ResponseData, 0).ToString();
            return true;
        }

        public static byte[] GetInterfaceFlagRequest(uint o2TConnectionId, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.InterfaceFlag;
            path[3] = port;
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeSingle, path);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        /// <summary>
        /// All four outputs start at fixed defaults and keep them when the reply fails the
        /// attribute checks.
        /// </summary>
        public static bool TryGetInterfaceFlagResponse(byte[] response, out LinkStatusType linkStatus, out Duplex duplex, out NegotitaionStatus negotitaionStatus, out HardwareFault hardwareFault, int offset = 0)
        {
            linkStatus = LinkStatusType.Inactive;
            duplex = Duplex.Half;
            negotitaionStatus = NegotitaionStatus.InProgress;
            hardwareFault = HardwareFault.NoDetected;

            if (!TryGetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }

            byte data = cipResponse!.ResponseData[0];
            // Each field is masked out of the first response byte without shifting: for 0x0F the
            // link status gets 0x01, duplex 0x02, negotiation status 0x0C and hardware fault 0x00,
            // and these raw values are what Enum.ToObject receives.
            linkStatus = (LinkStatusType)Enum.ToObject(typeof(LinkStatusType), data & 0x01);
            duplex = (Duplex)Enum.ToObject(typeof(Duplex), data & 0x02);
            negotitaionStatus = (NegotitaionStatus)Enum.ToObject(typeof(NegotitaionStatus), data & 0x1c);
            hardwareFault = (HardwareFault)Enum.ToObject(typeof(HardwareFault), data & 0x40);
            return true;
        }

        /// <summary>
        /// Reads one attribute from a path supplied by the caller and used as is; no port byte is
        /// patched.
        /// </summary>
        public static byte[] GetEdsParameterRequest(uint o2TConnectionId, byte[] linkPath, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.GetAttributeSingle, linkPath);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        public static bool TryGetEdsParameterResponse(byte[] response, out byte[]? result, int offset = 0)
        {
            result = null;

            if (!TryGetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }

            // The raw response data is handed back for the caller to interpret; no length or type
            // check is made on it.
            result = cipResponse!.ResponseData;
            return true;
        }

        /// <summary>
        /// Writes the IP mode of the given port; the value is sent as four bytes.
        /// </summary>
        public static byte[] SetIPModeRequest(uint o2TConnectionId, CipIPModeType ipMode, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.IPMode;
            path[3] = port;

            // BitConverter gives the bytes in machine byte order, which on little-endian hardware
            // matches the order TryGetIPModeResponse reads back.
            byte[] data = BitConverter.GetBytes((uint)ipMode);
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.SetAttributeSingle, path, data);

            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        /// <summary>
        /// Reports only whether the SetAttributeSingle reply passed the shared checks; the parsed
        /// response is not used.
        /// </summary>
        public static bool TrySetIPModeResponse(byte[] response, int offset = 0)
        {
            if (!TrySetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes address, mask and gateway of the given port in one SetAttributeSingle request.
        /// </summary>
        public static byte[] SetInterfaceConfigRequest(uint o2TConnectionId, string ip, string mask, string gateway, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.InterfaceConfiguration;
            path[3] = port;

            // The payload is 22 bytes: the three reversed addresses fill bytes 0-11 and bytes
            // 12-21 are sent as zeros.
            byte[] data = new byte[22];
            Array.Copy(IPtoReverseByteArray(ip), 0, data, 0, 4);
            Array.Copy(IPtoReverseByteArray(mask), 0, data, 4, 4);
            Array.Copy(IPtoReverseByteArray(gateway), 0, data, 8, 4);

            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.SetAttributeSingle, path, data);

            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        public static bool TrySetInterfaceConfigResponse(byte[] response, int offset = 0)
        {
            if (!TrySetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a host name as a two-byte length followed by the text padded to an even byte
        /// count.
        /// </summary>
        public static byte[] SetSetHostNameRequest(uint o2TConnectionId, string hostName, byte port = 1, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            byte[] path = CipCommonPaths.HostName;
            path[3] = port;

            // Encoded with Encoding.Default while TryGetHostNameResponse decodes ASCII, so the two
            // sides agree on plain ASCII names.
            byte[] dataByteArray = Encoding.Default.GetBytes(hostName);
            // The length is taken before padding, so a pad byte is not counted; it is written as
            // an Int16 in machine byte order.
            byte[] dataLengthByteArray = BitConverter.GetBytes((Int16)dataByteArray.Length);

            // An odd-length name gets one zero byte appended: abc becomes 03 00 61 62 63 00.
            if (dataByteArray.Length % 2 != 0)
            {
                byte[] zeroByteArray = new byte[] { 0 };
                dataByteArray = dataByteArray.Concat(zeroByteArray).ToArray();
            }

            byte[] data = dataLengthByteArray.Concat(dataByteArray).ToArray();

            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.SetAttributeSingle, path, data);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());
            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        public static bool TrySetSetHostNameResponse(byte[] response, int offset = 0)
        {
            if (!TrySetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes caller-supplied bytes to a caller-supplied path; neither is checked or padded
        /// here.
        /// </summary>
        public static byte[] SetEdsParameterRequest(uint o2TConnectionId, byte[] linkPath, byte[] data, uint sessionHandle = 0, UInt16 sequenceCount = 1)
        {
            CommonPacketItem addressPacketItem = CommonPacketItem.CreateConnectedAddressPacketItem(o2TConnectionId);
            MessageRouterRequestPacket messageRouterRequestPacket = new MessageRouterRequestPacket(CipServiceType.SetAttributeSingle, linkPath, data);
            CommonPacketItem requestConnectedPacketItem = CommonPacketItem.CreateConnectedDataPacketItem(sequenceCount, messageRouterRequestPacket.ToByteArray());

            return UnitDataRequest(addressPacketItem, requestConnectedPacketItem, sessionHandle);
        }

        public static bool TrySetEdsParameterResponse(byte[] response, int offset = 0)
        {
            if (!TrySetAttributeSingleResponse(response, out CipResponsePacket? cipResponse))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits a dotted address and returns its parts in reverse order, lowest octet first, as
        /// the interface configuration payload carries them.
        /// </summary>
        private static byte[] IPtoReverseByteArray(string ip)
        {
            List<byte> rlt = new List<byte>();
            foreach (string str in ip.Split('.'))
            {
                // Each part is parsed as an Int16 and cast to byte; a non-numeric part throws
                // FormatException, and in the default unchecked context a value such as 300 keeps
                // only its low byte, 44.
                byte b = (byte)Int16.Parse(str);
                rlt.Add(b);
            }

            rlt.Reverse();

            return rlt.ToArray();
        }
    }
}
