/*
 * Wraps a Modbus-over-Ethernet link to one device. Construction builds a setup from the spec's
 * default Ethernet settings, but only when the spec reports an Ethernet port. An optional IP
 * address then stamps the host station number into the setup, applies and saves it, and connects.
 * The read methods all go through that setup, either by a device-identify request or through
 * ReadDeviceInfo. They report failure by returning false and leave their outputs empty or null.
 */
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.Function.Communication;
using System;
using PelreLin.DranoVel.Product.Function.Communication.Data;

namespace PelreLin.DranoVel.Product.Device.Ethernet
{
    public class EthernetDeviceCommunucation : IEthernetDeviceCommunucation
    {
        #region Const
        const ushort MODULE_ADDRESS = 0;
        const byte PORT_NUMBER = 0;
        /// <summary>
        /// Written into the setup data on every SetIpAddress call, together with the new IP.
        /// </summary>
        const byte HOST_STATION_NUMBER = 255;
        /// <summary>
        /// Set as ModbusComm.ReceiveTimeout after each successful Connect.
        /// </summary>
        const int TIMEOUT = 3000;
        #endregion

        #region Properties
        public IModbusEthernetSetup EthernetSetup { get; protected set; }
        public IEthernetDeviceSpec Spec { get; protected set; }

        /// <summary>
        /// False for a spec without an Ethernet port, because no setup is ever created in that
        /// case.
        /// </summary>
        public bool CanConnect => ((EthernetSetup != null) && (EthernetSetup.ModbusComm != null)) ? true : false;
        #endregion

        public EthernetDeviceCommunucation(IEthernetDeviceSpec spec)
        {
            Init(spec);
        }

        public EthernetDeviceCommunucation(IEthernetDeviceSpec spec, string ip)
        {
            Init(spec);
            // A null or empty address keeps the default setup and opens no connection.
            if (!string.IsNullOrEmpty(ip))
            {
                SetIpAddress(ip);
                // The result is discarded here, so callers should check the outcome by calling
                // Connect again.
                Connect();
            }
        }

        private void Init(IEthernetDeviceSpec spec)
        {
            Spec = spec;
            if (spec.HasEthernetPort)
            {
                EthernetSetup = ModbusEthernetSetup.CreateWithSpec(Spec.DefaultEthernetSpec);
                EthernetSetup.Applied += ModbusEthernetSetupApplied;
                EthernetSetup.Saved += ModbusEthernetSetupSaved;
                EthernetSetup.Apply();
            }
        }

        public virtual bool SetIpAddress(string ip)
        {
            if (EthernetSetup == null) return false;
            if (EthernetSetup.SetupData == null) return false;

            var setupData = EthernetSetup.SetupData;
            setupData.StationNumber = HOST_STATION_NUMBER;
            setupData.IP = ip;
            // The modified data is assigned back through the property before Apply and Save, so
            // both act on the new IP.
            EthernetSetup.SetupData = setupData;
            EthernetSetup.Apply();
            EthernetSetup.Save();

            return true;
        }

        public bool Connect()
        {
            try
            {
                EthernetSetup.ModbusComm.Connect();

                // Only reached when Connect does not throw. Any exception, including one from a
                // missing setup, makes Connect return false instead.
                EthernetSetup.ModbusComm.ReceiveTimeout = TIMEOUT;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool ReadHostInfo(out string productClass, out string productCode, out string firmwareVersion)
        {
            productClass = string.Empty;
            productCode = string.Empty;
            firmwareVersion = string.Empty;

            if (EthernetSetup?.ModbusComm == null) return false;
            // On failure the three outputs stay empty strings.
            if (EthernetSetup.ModbusComm.TryDeviceIdentify(Communication.Protocol.QipLib.DeviceIdCode.ReadBasicInformation, Communication.Protocol.QipLib.ObjectIdCode.VendorName, out var deviceIds, out byte moreFollowCode) == false) return false;

            var productInfo = deviceIds[((int)(Communication.Protocol.QipLib.ObjectIdCode.ProductCode)).ToString()];
            firmwareVersion = deviceIds[((int)(Communication.Protocol.QipLib.ObjectIdCode.FirmwareVersion)).ToString()];

            // The first four characters form the class and the rest, prefixed with "0x", forms the
            // code, so "ABCD12" gives "ABCD" and "0x12". Values shorter than four characters make
            // Substring throw.
            productClass = productInfo.Substring(0, 4);
            productCode = "0x" + productInfo.Remove(0, 4);
            
            return true;
        }

        public virtual bool ReadSerialNumber(out string serialNumber)
        {
            serialNumber = string.Empty;

            ReadDeviceInfo readDeviceInfo = new ReadDeviceInfo(EthernetSetup);
            if (readDeviceInfo == null) return false;
            return readDeviceInfo.GetSerialNumber(out serialNumber);
        }

        public virtual bool ReadPortID(out PorInformation porInformation)
        {
            porInformation = null;

            ReadDeviceInfo readDeviceInfo = new ReadDeviceInfo(EthernetSetup);
            if (readDeviceInfo == null) return false;
            return readDeviceInfo.GetPortID(out porInformation);
        }

        private void ModbusEthernetSetupApplied(ModbusComm modbusComm)
        {
        }

        private void ModbusEthernetSetupSaved()
        {
        }
    }
}
