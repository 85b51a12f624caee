/*
 * Manages a Modbus Ethernet connection to an SCM device described by a device description.
 * CreateWithDdf builds a spec from the description. The constructor points the Ethernet setup at
 * the given IP, applies it when it is valid and changed, and then starts the communication process
 * manager's thread. VerifyConnectedDevice reads the device id and compares its product code with
 * one derived from the description. If that read fails, it reads an embedded id and compares a
 * serial value instead. It stores the outcome in LastVerifyResult and IsDeviceMatched.
 * VerifyCommgrCommunication runs its preconditions in a fixed order and then maps the device
 * verification to a commgr result.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Resources;
using System.Security.Cryptography;
using System.Windows;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Plc.Function.Communication.Spec;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Plc.Function.Communication.Spec;

namespace PelreLin.DranoVel.Plc.Function.Communication
{
    public class ScmCommunication : DeviceCommunicationBase, IProcessManagerConfiguration
    {
        public event Action CommgrConnected;
        public event Action CommgrDisconnected;
        public event Action<bool> DeviceMatchedResultChanged;

        PelreLin.DranoVel.Product.DDF.DeviceDescription ddf;
        public IPlcCommunicationSpec Spec { get; protected set; }

        public override bool CanConnect
        {
            get
            {
                // When this is false, VerifyConnectedDevice returns NotFound without reading from
                // the device.
                if(ModbusSetup != null && ModbusSetup.ModbusComm != null)
                {
                    return true;
                }
                return false;
            }
        }

        protected override string QIPProductCode
        {
            get
            {
                // Drops the first two characters of ProdCode and puts the class code in front. For
                // example, class code "AB" with ProdCode "XY123" gives "AB123". Remove throws if
                // ProdCode has fewer than two characters.
                string subcodePart = ddf.Product.ProdCode.Remove(0, 2);
                string productCode = ddf.Product.ProdClassCode + subcodePart;
                return productCode;
            }
        }   

        public IModbusSetup ModbusSetup
        {
            get
            {
                // The "as" cast yields null when the Ethernet setup is not an IModbusSetup, which
                // makes CanConnect false.
                return this.Setup.EthernetSetup as IModbusSetup;
            }
        }

        public IModbusEthernetSetup EthernetSetup { get; protected set; }

        public override bool OnlyCommgrSupported
        {
            get
            {
                return false;
            }
        }
        public CommProcessManager ProcessManager { get; }
        /// <summary>Extended monitor data type lengths; null until set for the device.</summary>
        public PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonDataTypeConfig ExtMonDataTypeConfig { get; set; }
        public int SlaveID
        {
            get
            {
                // SetIpAddress resets this station number to 0.
                return this.Setup.EthernetSetup.SetupData.StationNumber;
            }
        }

        public UInt16 SerialNumber
        {
            get
            {
                UInt16 sn = 0;
                string serialNumber = ddf?.Product?.SerialNumber;

                if (serialNumber != null && serialNumber.Length > 0)
                {
                    // The text is parsed as hexadecimal, and base 16 also accepts a "0x" prefix,
                    // so "0x1A" gives 26. A missing or empty serial number gives 0. A value above
                    // 0xFFFF throws OverflowException.
                    sn = Convert.ToUInt16(serialNumber, 16);
                }

                return sn;
            }
        }

        public bool IsCommgrInstalled
        {
            get { return this.Setup.CommgrHelper.IsInstalled; }
        }

        public bool IsCommgrRunning
        {
            get { return this.Setup.CommgrHelper.IsRunning; }
        }

        bool isDeviceMatched;
        public bool IsDeviceMatched
        {
            get
            {
                return this.isDeviceMatched;
            }
            private set
            {
                // Written by both verification methods. The field changes only when the new value
                // differs.
                if (this.isDeviceMatched != value)
                {
                    this.isDeviceMatched = value;
                }
            }
        }

        public override string CustomDeviceName
        {
            get { return "SCM+FEN02";}
        }

        /// <summary>
        /// The constructor is protected, so this is the public way to build an instance. The spec
        /// and the connection come from the same description.
        /// </summary>
        public static ScmCommunication CreateWithDdf(string ip, PelreLin.DranoVel.Product.DDF.DeviceDescription ddf)
        {
            IPlcCommunicationSpec spec = new ScmCommunicationSpec(ddf);
            return new ScmCommunication(ip, spec, ddf);
        }

        /// <summary>
        /// The spec is passed to the base as IDeviceCommunicationSpec; PlcCommunicationSpec
        /// implements both interfaces.
        /// </summary>
        protected ScmCommunication(string ip, IPlcCommunicationSpec spec, PelreLin.DranoVel.Product.DDF.DeviceDescription ddf) : base((IDeviceCommunicationSpec)spec)
        {
            this.ddf = ddf;
            this.Spec = spec;

            // Without an Ethernet port, the Ethernet setup is left untouched and EthernetSetup
            // stays null, so SetIpAddress returns false.
            if (this.Spec.HasEthernetPort)
            {
                this.Setup.ConnectorInterface = ConnectorInterfaceType.ETHERNET;

                var modbusTCPData = this.Setup.EthernetSetup.SetupData;

                modbusTCPData.IP = ip;

                // The setup is applied only when the new data validates and differs from the
                // current setup.
                if (this.Setup.EthernetSetup.ValidateSetupData(modbusTCPData))
                { 
                    if (this.Setup.EthernetSetup.HasChanged())
                    {
                        this.Setup.EthernetSetup.Apply();
                    }
                }

                this.EthernetSetup = this.Setup.EthernetSetup;
            }

            // The manager receives this object as its IProcessManagerConfiguration, so setup must
            // be finished before it is created and its thread started.
            this.ProcessManager = new PelreLin.DranoVel.Communication.AsCommProcessMgr.ASCommProcessMgr(this);
            this.ProcessManager.StartCommthread();
        }

        public bool SetIpAddress(string ip)
        {
            // Both null checks return false before anything is changed.
            if (this.EthernetSetup == null)
            {
                return false;
            }
            if (this.EthernetSetup.SetupData == null)
            {
                return false;
            }

            var data = this.EthernetSetup.SetupData;
            // Writing a new IP also resets the station number to 0, and the change is both applied
            // and saved.
            data.StationNumber = 0;
            data.IP = ip;
            this.EthernetSetup.SetupData = data;
            this.EthernetSetup.Apply();
            this.EthernetSetup.Save();

            return true;
        }

        public bool CheckDeviceMatched()
        {
            return false;
        }

        public override VerifyDeviceResultType VerifyConnectedDevice()
        {
            VerifyDeviceResultType result = VerifyDeviceResultType.NotFound;

            if (!this.CanConnect)
            {
                return result;
            }

            // First path: the device is Matched only when its product code equals QIPProductCode
            // exactly. A successful read with any other code gives NotMatched.
            var readSuccess = this.ReadDeviceId(out string devCode, out string productCode, out string serialNumber);

            if (readSuccess)
            {
                result = VerifyDeviceResultType.NotMatched;

                if (productCode == this.QIPProductCode)
                {
                    result = VerifyDeviceResultType.Matched;
                }
            }
            else
            {
                // Fallback path, used only when the device-id read fails. Of the five codes, only
                // blueCode is compared.
                readSuccess = base.ReadEmbuDeviceId(out short redCode, out short orangeCode, out short greenCode, out short blueCode, out short purpleCode);

                if (readSuccess)
                {
                    result = VerifyDeviceResultType.NotMatched;
                    // The code is formatted as "0x" plus uppercase hex with at least two digits,
                    // so 26 becomes "0x1A". The description's serial string must match this text
                    // exactly, so "0x1a" or "1A" gives NotMatched.
                    string readSerialNumber = "0x" + blueCode.ToString("X2");
                    string currentSerialNumber = ddf?.Product?.SerialNumber;
                    if (readSerialNumber == currentSerialNumber)
                    {
                        result = VerifyDeviceResultType.Matched;
                    }
                }
            }
            this.LastVerifyResult = result;
            this.IsDeviceMatched = this.LastVerifyResult == VerifyDeviceResultType.Matched;
            return result;
        }

        /// <summary>
        /// The checks run in this order and the first one that fails decides the result. The device
        /// is read only after commgr is running, the connection is open and the setup validates.
        /// </summary>
        public VerifyCommgrResultType VerifyCommgrCommunication()
        {
            if (!this.IsCommgrRunning)
            {
                return VerifyCommgrResultType.LostCommgrConnection;
            }

            if (!this.IsConnected)
            {
               return VerifyCommgrResultType.Commgr_Not_Started;
            }

            if (!this.Setup.EthernetSetup.ValidateSetupData(this.Setup.EthernetSetup.SetupData))
            {
               return VerifyCommgrResultType.Comm_Setup_Error;
            }

            var deviceMatchResult = this.VerifyConnectedDevice();
            this.IsDeviceMatched = deviceMatchResult == VerifyDeviceResultType.Matched;

            // NotFound means neither id could be read, and it is reported as an occupied physical
            // port.
            switch (deviceMatchResult)
            {
                case VerifyDeviceResultType.NotFound:
                    return VerifyCommgrResultType.PhysicalPortOccupied;
                case VerifyDeviceResultType.NotMatched:
                    return VerifyCommgrResultType.Find_Another_Device;
                case VerifyDeviceResultType.Matched:
                    return VerifyCommgrResultType.VERIFY_COMM_OK;
            }

            // Covers any result value not handled in the switch.
            return VerifyCommgrResultType.PhysicalPortOccupied;
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
        }

        public override void OnShowCommunicationSettingView()
        {
        }

        public override void StartAutoDetect()
        {
        }

        public override void StopAutoDetect()
        {
        }
    }
}
