/*
 * Builds the serial-port setup for a VFD device on top of the shared Modbus setup classes.
 * VfdCommunicationSetup only swaps in VfdSerialPortSetup. That class finds or creates a
 * VFDUartConnector through VfdCommunicationHelper, copies the serial settings onto it and reports
 * whether a port is open. It also lengthens short receive timeouts at low baud rates and switches
 * the applied protocol from Modbus ASCII to RTU and back.
 */
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Function.Communication;
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup;
using MNTR_Library;
using ProtocolType = PelreLin.DranoVel.ProjectFile.Latest.ProtocolType;

namespace PelreLin.DranoVel.Vfd.Function.Communication.Setup
{
    public class VfdCommunicationSetup : DeviceCommunicationSetup
    {
        public static new DeviceCommunicationSetup CreateWithSpec(PelreLin.DranoVel.Communication.Setup.IDeviceCommunicationSpec spec)
        {
            return new VfdCommunicationSetup(spec);
        }

        public VfdCommunicationSetup(PelreLin.DranoVel.Communication.Setup.IDeviceCommunicationSpec spec) : base(spec)
        {
        }

        /// <summary>
        /// Overrides the base hook so that the serial-port setup built from the spec's default
        /// serial settings is the VFD variant below.
        /// </summary>
        public override void CreateSerialPortSetup()
        {
            //Serial Port
            SerialPortSetup = VfdSerialPortSetup.CreateWithSpec(Spec.DefaultSerialPortSpec);
        }

    }

    public class VfdSerialPortSetup : ModbusSerialPortSetup
    {
        /// <summary>
        /// ChangeProtocolToRTU saves the protocol object and type here so that RestoreProtocol can
        /// put them back; both fields are shared state between those two calls.
        /// </summary>
        private ModbusProtocolBase recoverProtocol=null;
        private ProtocolType recoverProtocolType;
        public static new VfdSerialPortSetup CreateWithSpec(IModbusSerialPortSpec spec)
        {
            return new VfdSerialPortSetup(spec);
        }

        public VfdSerialPortSetup(IModbusSerialPortSpec spec) : base(spec)
        {
            LogService.Info("[Title]VfdSerialPortSetup]\nFunction:Constructor");
            // Finds or creates the connector for the configured port and applies its serial
            // settings as soon as the setup exists; the returned connector is not kept here.
            GetUartBySetupData(tmpSetupData);
        }

        /// <summary>
        /// Get the UART.
        /// </summary>
        /// <param name="comPort">
        /// A value of <see cref="string"/> that specifies the COM port.
        /// </param>
        /// <returns>
        /// A list of <see cref="IConnector"/> that are instances of <see cref="VFDUartConnector"/> class on the COM port.
        /// </returns>
        public override List<IConnector> GetUartByPortName(string comPort)
        {
            return VfdCommunicationHelper.GetUart(comPort);
        }

        /// <summary>
        /// Reuses the first VFDUartConnector already registered for the port and overwrites its
        /// serial settings, building a new one only when none is found; any exception is recorded
        /// and yields null.
        /// </summary>
        public override IConnector GetUartBySetupData(IModbusSerialPortSetupData setupData)
        {
            List<IConnector> uarts = GetUartByPortName(setupData.PortName);
            VFDUartConnector mntrUart = null;
            bool isUartFound = false;
            try
            {
                if (uarts.Count > 0)
                {
                    //Sets the baudrate of instance.
                    foreach (IConnector uart in uarts)
                    {
                        if (uart is VFDUartConnector)
                        {
                            isUartFound = true;
                            mntrUart = uart as VFDUartConnector;
                            mntrUart.Baudrate = setupData.Baudrate;
                            mntrUart.DataBits = setupData.DataBits;
                            mntrUart.Parity = setupData.Parity;
                            mntrUart.StopBits = setupData.StopBits;
                            break;
                        }
                    }

                }
                if (!isUartFound || mntrUart == null)
                {
                    mntrUart = VfdCommunicationHelper.CreateUart(setupData.PortName, setupData.Baudrate,
                        setupData.DataBits, setupData.Parity, setupData.StopBits, 12000, 1024, 1000, 500, "") as VFDUartConnector;
                }
            }
            catch (Exception ex)
            {
                mntrUart = null;
                ErrorProcessor.Record(ex);
            }

            return mntrUart;
        }
        /// <summary>
        /// Checks only the first connector on the port. When none is registered, a connector is
        /// created with the current setup data and the answer is whether its underlying serial port
        /// is open.
        /// </summary>
        public override bool IsComPortConnected(string portName)
        {
            bool connected = false;
            List<IConnector> uarts = GetUartByPortName(portName);
            if (uarts.Count > 0)
            {
                VFDUartConnector mntrUart = uarts[0] as VFDUartConnector;
                if (mntrUart != null)
                {
                    connected = mntrUart.IsConnected;
                }
            }
            else
            {
                connected = ((VFDUartConnector)VfdCommunicationHelper.CreateUart(portName, SetupData.Baudrate,
                        SetupData.DataBits, SetupData.Parity, SetupData.StopBits, 12000, 1024, 1000, 500, "")).GetISerialPort().IsOpen;
            }


            return connected;
        }


        /// <summary>
        /// At baud rates below 19200 the receive timeout is raised to at least 300. At 9600 baud a
        /// timeout of 200 becomes 300 while 500 stays, and at 19200 baud nothing changes.
        /// </summary>
        protected override void AdjustReceiveTimeout(IConnector uart)
        {
            VFDUartConnector mntrUart = uart as VFDUartConnector;
            if (mntrUart != null && mntrUart!=null)
            {
                if (mntrUart.Baudrate < 19200 && ModbusComm.ReceiveTimeout < 300)
                {
                    ModbusComm.ReceiveTimeout = 300;
                }
            }
        }

        /// <summary>
        /// Saves the current protocol and type first, even when it returns false, then replaces an
        /// ASCII protocol with an RTU one for the same station number. If RTU is already in use it
        /// returns true with no change, and any other type returns false.
        /// </summary>
        public bool ChangeProtocolToRTU()
        {            
            recoverProtocol = ModbusComm.Protocol;
            recoverProtocolType = appliedSetupData.Protocol;
            bool result = false;

            if (appliedSetupData.Protocol == ProtocolType.Modbus_ASCII)
            {
                ModbusRTU rtu = new ModbusRTU(appliedSetupData.StationNumber);
                ModbusComm.Protocol = rtu;
                appliedSetupData.Protocol = ProtocolType.Modbus_RTU;
                result = true;
            }
            else if(appliedSetupData.Protocol == ProtocolType.Modbus_RTU)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Puts back what the last ChangeProtocolToRTU call saved, so it must follow that call; it
        /// always returns true.
        /// </summary>
        public bool RestoreProtocol()
        {            
            ModbusComm.Protocol = recoverProtocol;
            appliedSetupData.Protocol=recoverProtocolType;
           return true;
        }
    }
}
