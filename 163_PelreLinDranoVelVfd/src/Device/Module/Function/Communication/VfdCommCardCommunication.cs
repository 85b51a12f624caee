/*
 * Talks to a VFD communication card over Modbus Ethernet. The constructor builds an Ethernet setup
 * from the card spec only when the spec reports an Ethernet port, and every other method depends
 * on that setup and its ModbusComm. GetCardInfo sends an identify request to the card itself. The
 * host queries build a Modbus RTU identify frame, strip its address byte, send it through the card
 * with a forward command and put the address back before parsing the reply. Each query connects,
 * sets a 3000 ms receive timeout and disconnects after the exchange.
 */
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Protocol;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Vfd.Device.Module.Spec;
using System.Collections.Generic;
using System.Linq;
using DDF = PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Vfd.Device.Module.Function.Communication
{
    public class VfdCommCardCommunication : IVfdCommCardCommunucation
    {
        /// <summary>
        /// These forward-command parameters are shared by both host queries: module address 0, port
        /// 0, the forward type and a 2000 ms forward timeout.
        /// </summary>
        const ushort MODULE_ADDRESS = 0;
        const byte PORT_NUMBER = 0;
        const ForwardType FORWARD_TYPE = ForwardType.DeltaIpet;
        const ushort FORWARD_TIMEOUT_MS = 2000;
        /// <summary>
        /// The card itself is station 0, which SetIpAddress writes into the setup. Host requests
        /// default to station 255, the same value as QIPIdentifyHost's 0xFF default.
        /// </summary>
        const byte CARD_STATION_NUMBER = 0;
        const byte HOST_STATION_NUMBER = 255;

        public IModbusEthernetSetup EthernetSetup { get; protected set; }
        public IVfdCommCardSpec Spec { get; protected set; }

        /// <summary>
        /// True when a setup exists, which needs an Ethernet port in the spec, and that setup has a
        /// ModbusComm. It says nothing about whether the card answers.
        /// </summary>
        public bool CanConnect
        {
            get
            {
                if (this.EthernetSetup != null && this.EthernetSetup.ModbusComm != null)
                {
                    return true;
                }
                return false;
            }
        }
        public VfdCommCardCommunication(IVfdCommCardSpec spec)
        {
            this.Spec = spec;

            // Without an Ethernet port, EthernetSetup stays null. CanConnect is then false,
            // SetIpAddress returns false and every query returns false.
            if (spec.HasEthernetPort)
            {
                this.EthernetSetup = ModbusEthernetSetup.CreateWithSpec(this.Spec.DefaultEthernetSpec);
                // The handlers are attached before the first Apply, so they are already in place
                // for it.
                this.EthernetSetup.Applied += this.ModbusEthernetSetupApplied;
                this.EthernetSetup.Saved += this.ModbusEthernetSetupSaved;
                this.EthernetSetup.Apply();
            }
        }

        public bool SetIpAddress(string ip)
        {
            if (this.EthernetSetup == null)
            {
                return false;
            }

            if(this.EthernetSetup.SetupData == null)
            {
                return false;
            }

            IModbusEthernetSetupData data = this.EthernetSetup.SetupData; 
            // The station number is forced to 0 on every call, whatever the setup held before. The
            // changed data is then applied first and saved second.
            data.StationNumber = CARD_STATION_NUMBER;
            data.IP = ip;

            this.EthernetSetup.SetupData = data;
            this.EthernetSetup.Apply();
            this.EthernetSetup.Save();

            return true;
        }

        // 讀取product class, product code,和firmware version 給mbmSystemModel使用
        public bool GetCardInfo(out string productClass, out string productCode, out string firmwareVersion)
        {
            productClass = "";
            productCode = "";
            firmwareVersion = "";


            try
            {
                // If EthernetSetup or its ModbusComm is null, the NullReferenceException is caught
                // here as well, so a card without an Ethernet port gets false.
                this.EthernetSetup.ModbusComm.Connect();
                this.EthernetSetup.ModbusComm.ReceiveTimeout = 3000; // for card
            }
            catch (System.Exception ex)
            {
                return false;
            }


            if (this.EthernetSetup.ModbusComm != null &&
                this.EthernetSetup.ModbusComm.TryDeviceIdentify(DeviceIdCode.ReadBasicInformation, ObjectIdCode.VendorName, out var result, out _))
            {
                this.EthernetSetup.ModbusComm.Disconnect();
                // The value under key "1" holds the product class and code together. For
                // "12340056", productClass is "1234" and productCode is "0x0056". A value shorter
                // than four characters makes Substring throw. Key "2" holds the firmware version.
                var tmp = result[1.ToString()];
                firmwareVersion = result[2.ToString()];
                productClass = tmp.Substring(0, 4);
                productCode = "0x" + tmp.Remove(0, 4);
                return true;
            }
            this.EthernetSetup.ModbusComm?.Disconnect();
            return false;
        }

        // 讀取host cpu的product class, product code, firmware version
        public bool GetHostInfo(out string productClass, out string productCode, out string firmwareVersion)
        {
            productClass = "";
            productCode = "";
            firmwareVersion = "";

            // Queries the default host station 0xFF and splits the value under key "1" the same
            // way GetCardInfo does.
            bool tryExecute = this.QIPIdentifyHost(out Dictionary<string, string> result);

            if (tryExecute)
            {
                var tmp = result[1.ToString()];
                firmwareVersion = result[2.ToString()];
                productClass = tmp.Substring(0, 4);
                productCode = "0x" + tmp.Remove(0, 4);
            }
            // Disconnects whenever CanConnect holds, whether or not the query succeeded.
            if (this.CanConnect)
            {
                this.EthernetSetup.ModbusComm.Disconnect();
            }
            return tryExecute;
        }

        public bool GetHostStationNumber(out byte stationNumber)
        {
            stationNumber = 0;
            if (!this.CanConnect)
            {
                return false;
            }

            try
            {
                this.EthernetSetup.ModbusComm.Connect();
                this.EthernetSetup.ModbusComm.ReceiveTimeout = 3000; // for card
            }
            catch (System.Exception ex)
            {
                return false;
            }

            // The RTU frame is built for station 255. Its first byte, the station address, is then
            // removed, because the forward command carries the target station separately in
            // forwardData.
            ModbusRTU requsetPacket = new ModbusRTU(HOST_STATION_NUMBER, true);
            requsetPacket.ReadDeviceIdentifyRequest(DeviceIdCode.BasicLevelAnotherOrder, ObjectIdCode.VendorProductCode, out byte[] requestData);
            List<byte> requestDataList = requestData.ToList();
            requestDataList.RemoveAt(0);
            requestData = requestDataList.ToArray();

            byte[] forwardData = new byte[] { HOST_STATION_NUMBER }; // target station number
            bool tryExecute = this.EthernetSetup.ModbusComm.TryForwardCommand(FORWARD_TIMEOUT_MS, MODULE_ADDRESS, PORT_NUMBER, FORWARD_TYPE, forwardData, requestData, out byte[] result, out byte exceptionCode);
            bool validCheckSum = false;
            if (tryExecute)
            {
                Dictionary<string, string> tmp = new Dictionary<string, string>();
                List<byte> temp2List = result.ToList();
                // The station byte is put back at the front, so TryDeviceIdentifyResponse parses
                // the reply as a full RTU frame that includes the address.
                temp2List.Insert(0, HOST_STATION_NUMBER);
                result = temp2List.ToArray();

                tryExecute = requsetPacket.TryDeviceIdentifyResponse(result, result.Length, ref tmp, out _, out validCheckSum, out _, out exceptionCode);
                if (tryExecute)
                {
                    // byte.Parse throws if the value under key "135" is not a number from 0 to
                    // 255, and the indexer throws KeyNotFoundException if that key is absent.
                    stationNumber = byte.Parse(tmp[135.ToString()]);
                }
            }

            // Runs whether the forward succeeded or failed. The early returns above leave it out.
            this.EthernetSetup.ModbusComm.Disconnect();
            return tryExecute;
        }

        /// <summary>
        /// 讀取指定Host站號的VendorName, ProductCode, FirmwareVersion
        /// </summary>
        /// <param name="stationNumber">Host站號</param>
        /// <param name="vendorName">Host的VendorName</param>
        /// <param name="productCode">Host的ProductCode</param>
        /// <param name="firmwareVersion">Host的FirmwareVersion</param>
        public bool ReadHostDeivceId(byte stationNumber, out string vendorName, out string productCode, out string firmwareVersion)
        {
            vendorName = "";
            productCode = "";
            firmwareVersion = "";

            bool tryExecute = this.QIPIdentifyHost(out Dictionary<string, string> identifyResult, stationNumber);

            if (tryExecute)
            {
                // Unlike GetHostInfo, this returns the values under keys "0", "1" and "2" unsplit,
                // and the caller chooses the station.
                vendorName = identifyResult[0.ToString()];
                productCode = identifyResult[1.ToString()];
                firmwareVersion = identifyResult[2.ToString()];
            }
            
            return tryExecute;
        }

        /// <summary>
        /// Shared by GetHostInfo and ReadHostDeivceId. Returns false without connecting when
        /// CanConnect is false, and false when Connect throws. Otherwise identifyResult holds the
        /// parsed objects, keyed by their id as a decimal string. It stays empty if the forward
        /// fails.
        /// </summary>
        bool QIPIdentifyHost(out Dictionary<string, string> identifyResult, byte stationNumber = 0xFF)
        {
            identifyResult = new Dictionary<string, string>();

            if (!this.CanConnect)
            {
                return false;
            }

            try
            {
                this.EthernetSetup.ModbusComm.Connect();
                this.EthernetSetup.ModbusComm.ReceiveTimeout = 3000; // for card
            }
            catch (System.Exception ex)
            {
                return false;
            }

            // Follows the same build, strip, forward and restore sequence as GetHostStationNumber,
            // but reads basic information starting at the vendor name, from the given station.
            ModbusRTU requsetPacket = new ModbusRTU(stationNumber, true);
            requsetPacket.ReadDeviceIdentifyRequest(DeviceIdCode.ReadBasicInformation, ObjectIdCode.VendorName, out byte[] requestData);
            List <byte> requestDataList = requestData.ToList();
            requestDataList.RemoveAt(0);
            requestData = requestDataList.ToArray();

            byte[] forwardData = new byte[] { stationNumber }; // target station number
            bool tryExecute = this.EthernetSetup.ModbusComm.TryForwardCommand(FORWARD_TIMEOUT_MS, MODULE_ADDRESS, PORT_NUMBER, FORWARD_TYPE, forwardData, requestData, out byte[] result, out byte exceptionCode);

            bool validCheckSum = false;
            if (tryExecute)
            {
                var temp = result.ToList();
                temp.Insert(0, stationNumber);
                result = temp.ToArray();

                tryExecute = requsetPacket.TryDeviceIdentifyResponse(result, result.Length, ref identifyResult, out _, out validCheckSum, out _, out exceptionCode);
            }

            this.EthernetSetup.ModbusComm.Disconnect();
            return tryExecute;
        }

        private void ModbusEthernetSetupApplied(ModbusComm modbusComm)
        {
        }

        private void ModbusEthernetSetupSaved()
        {
        }
    }
}
