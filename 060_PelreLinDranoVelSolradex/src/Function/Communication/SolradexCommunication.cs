/*
 * Manages the serial Modbus link to one Solradex drive: it picks the connector and protocol, reads
 * parameter metadata and device IDs, checks that the connected drive matches the project, and runs
 * an oscilloscope stream. The constructor builds a custom protocol object from the spec, takes the
 * connector or protocol from the resource's defaults, and applies and saves the serial setup.
 * Setting ConnectorName can change Protocol, and setting Protocol reloads the serial settings from
 * the spec. Auto-detection runs on its own thread. It scans ports, reads a station number, calls
 * VerifyConnectedDevice and stops when the result is Matched. Register reads and the verify path
 * share the same ModbusComm and lock on its Connector for each request and reply pair.
 */
using PelreLin.DranoVel.Communication.Commgr;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Solradex.Communication.Protocol;
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Communication.Spec;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Oscilloscope;

namespace PelreLin.DranoVel.Solradex.Function.Communication
{
    public partial class SolradexCommunication : DeviceCommunicationBase, ISolradexCommunication
    {
        public const string NODE_NAME = "SOLRADEXCommunication";

        /// <summary>
        /// Source of model code, device name, product description, ID codes and default port.
        /// Almost every branch in this class depends on its DeviceTypeCode.
        /// </summary>
        private ISolradexResource resource;

        /// <summary>
        /// Custom protocol object, created in the constructor only when the spec's custom type is
        /// HCT or HCTL, and otherwise null. It is handed to the serial setup as CustomProtocol. The
        /// oscilloscope methods cast it back to HctProtocol or HctlProtocol depending on the model.
        /// </summary>
        private ModbusProtocolBase solradexProtocol;

        /// <summary>
        /// Backing field for ConnectorName. Only CN3 or CN4 are ever stored here through the
        /// setter.
        /// </summary>
        private CnConnectorName connectorName;

        /// <summary>
        /// Backing field for Protocol. Assigning through the property also reloads the serial
        /// setup.
        /// </summary>
        private SolradexProtocolType protocol;

        private Boolean disposed = false;

        /// <summary>
        /// Thread created by StartAutoDetect. It is aborted in Dispose if it is still alive.
        /// </summary>
        private Thread autoDetectThread;

        /// <summary>
        /// Cancel flag for auto-detection. It is written on the caller's thread and polled by the
        /// detection loops on the worker thread, so it is volatile and each write is seen by the
        /// next check.
        /// </summary>
        private volatile Boolean enablAutoDetect;

        protected override String QIPProductCode
        {
            // Joins the product class code with the product code minus its first two characters.
            // For example, class "0101" and product code "0x1A2B" give "01011A2B". It returns an
            // empty string when no resource or description is loaded.
            get
            {
                String qipProductCode = String.Empty;
                if (this.resource != null&&this.resource.DeviceDescription!=null)
                {
                    // Remove(0, 2) throws if ProdCode is shorter than two characters.
                    String deviceTypeCode = this.resource.DeviceDescription.Product.ProdCode.Remove(0,2);
                    qipProductCode = this.resource.DeviceDescription.Product.ProdClassCode + deviceTypeCode;
                }

                return qipProductCode;
            }
        }

        /// <summary>
        /// Reads straight from the resource, with no null check, so it needs a resource.
        /// </summary>
        public SolradexDeviceTypeCode DeviceTypeCode 
        { 
            get 
            {
                return this.resource.DeviceTypeCode; 
            } 
        }

        /// <summary>
        /// The spec supplies the standard and custom serial specs, the custom protocol type and the
        /// default serial spec used throughout the class.
        /// </summary>
        public ISolradexCommunicationSpec Spec { get; protected set; }

        /// <summary>
        /// Returns false here, so OnShowCommunicationSettingView skips the Commgr install and
        /// running checks for this class.
        /// </summary>
        public override Boolean OnlyCommgrSupported
        {
            get
            {
                return false;
            }
        }

        public Boolean IsSupportedOscilloscpe
        {
            // True only when the setup uses a serial port and the serial setup data's protocol is
            // Custom_Protocol. Standard Modbus RTU or a Commgr link reports false.
            get
            {
                return this.Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.SERIAL_PORT) &&
                    this.Setup.SerialPortSetup.SetupData.Protocol == ProjectFile.Latest.ProtocolType.Custom_Protocol;
            }
        }

        public event Action OnSetupViewCloseEvent;

        /// <summary>
        /// The setter silently ignores any value other than CN3 or CN4, and then raises no change
        /// notification.
        /// </summary>
        public CnConnectorName ConnectorName
        { 
            get
            {
                return this.connectorName;
            }
            set 
            {
                // Setting the same value again is a no-op, so the protocol side effects below run
                // only on a real change.
                if (this.connectorName != value)
                {
                    if (value != CnConnectorName.CN4 && value != CnConnectorName.CN3)
                    {
                        return;
                    }

                    // The field is stored before Protocol is set, so code that runs from the
                    // Protocol setter already sees the new connector.
                    this.connectorName = value;
                    // For the four connector-based models, the connector decides the protocol. CN3
                    // gives Standard and CN4 gives the spec's custom type, and either choice
                    // reloads the serial setup. B2 and other models keep their protocol.
                    if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                        this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R ||
                        this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                        this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
                    {
                        if (this.connectorName == CnConnectorName.CN3)
                        {
                            this.Protocol = SolradexProtocolType.Standard;
                        }
                        else if (this.connectorName == CnConnectorName.CN4)
                        {
                            this.Protocol = this.Spec.CustomProtoclType;
                        }
                    }

                    this.OnPropertyChanged("ConnectorName");
                }
            }
        }
        public SolradexProtocolType Protocol 
        {
            get 
            {
               return this.protocol; 
            }
            // Assigns and notifies even when the value is unchanged. Any such assignment also
            // reloads the serial setup, which replaces the current serial data with the spec
            // values.
            set 
            {
                this.protocol = value;
                // Standard loads the standard spec, and HCT or HCTL loads the custom protocol
                // spec. Any other enum value is stored without touching the serial setup.
                if (this.protocol == SolradexProtocolType.Standard)
                {
                    this.Setup.SerialPortSetup.ReloadDataBySpec(this.Spec.StandardSpec);
                }
                else if (this.protocol == SolradexProtocolType.HCT || this.protocol == SolradexProtocolType.HCTL)
                {
                    this.Setup.SerialPortSetup.ReloadDataBySpec(this.Spec.CustomProtocolSpec);
                }
                
                this.OnPropertyChanged("Protocol");
            } 
        }

        public override String CustomDeviceName 
        {
            get
            {
                // Comes straight from the resource, with no null check.
                return this.resource.DeviceName;
            }
        }

        public override String DeviceModuleName
        {
            get
            {
                // Returns the description's ProdType, or an empty string when the resource or its
                // description is missing.
                if (this.resource != null)
                {
                    if (this.resource?.DeviceDescription != null)
                    {
                        return this.resource.DeviceDescription.Product.ProdType;
                    }
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// The steps run in a fixed order. Spec must be set before ConnectorName or Protocol are
        /// assigned, because both setters read it. The protocol object must exist before the setup
        /// is applied, because it is attached as CustomProtocol.
        /// </summary>
        public SolradexCommunication(ISolradexResource resource, ISolradexCommunicationSpec spec) : base(spec)
        {
            this.resource = resource;
            // Spec also goes to the base constructor, which is assumed to have built Setup by now,
            // since the setters below use it.
            this.Spec = spec;
            // The custom protocol object is only created for HCT or HCTL. The oscilloscope code
            // casts solradexProtocol to one of these types depending on the model.
            if (this.Spec.CustomProtoclType == SolradexProtocolType.HCT)
            {
                // When CustomProtoclType is neither HCT nor HCTL, no object is built and
                // solradexProtocol stays null.
                this.solradexProtocol = new HctProtocol(this.Spec.CustomProtocolSpec.DefaultStationNumber, 
                    null, 
                    HctProtocol.CType.Digit10, 
                    false, 
                    false, 
                    ushort.MaxValue);
            }
            else if (this.Spec.CustomProtoclType == SolradexProtocolType.HCTL)
            {
                this.solradexProtocol = new HctlProtocol(this.Spec.CustomProtocolSpec.DefaultStationNumber,
                    null,
                    false,
                    false,
                    100000);
            }

            // The default port name is parsed without regard to case, so "cn4" becomes CN4. A name
            // that is not an enum member leaves the connector at its default value. The setter
            // accepts only CN3 and CN4.
            CnConnectorName cnConnectorName;
            if (Enum.TryParse<CnConnectorName>(
                this.resource.ReadCommunicationInfo().DefaultPCCommunicationPort.Name,
                true, out cnConnectorName))
            {
                // For A2, A2R, A3 and B3 this call also sets Protocol and reloads the serial
                // settings from the matching spec.
                this.ConnectorName = cnConnectorName;
            }
       
            // B2 has no connector choice, so its protocol comes from the default serial spec's
            // protocol. Custom_Protocol maps to the spec's custom type, and anything else maps to
            // Standard.
            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
            {
                if (this.Spec.DefaultSerialPortSpec.DefaultProtocol == ProjectFile.Latest.ProtocolType.Custom_Protocol)
                {
                    this.Protocol = this.Spec.CustomProtoclType;
                }
                else
                {
                    this.Protocol = SolradexProtocolType.Standard;
                }
            }

            // The interface is forced to a serial port whatever was stored before, and the custom
            // protocol object is attached to the serial setup.
            this.Setup.ConnectorInterface = ProjectFile.Latest.ConnectorInterfaceType.SERIAL_PORT;
            this.Setup.SerialPortSetup.CustomProtocol = this.solradexProtocol;
            IModbusSerialPortSetupData setupData = this.Setup.SerialPortSetup.SetupData;         
            // The current data is written back and applied only if it validates. Save runs in both
            // cases, so invalid data is still saved without being applied.
            if (this.Setup.SerialPortSetup.ValidateSetupData(setupData))
            {
                this.Setup.SerialPortSetup.SetupData = setupData;
                this.Setup.SerialPortSetup.Apply();
            }

            this.Setup.SerialPortSetup.Save();
        }

        protected override void Dispose(Boolean disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing. The base is disposed
            // first, and only then is a live detection thread aborted.
            if (!this.disposed)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    // The thread is aborted only on an explicit Dispose. A finalizer call with
                    // disposing false leaves the thread alone.
                    if (this.autoDetectThread != null && this.autoDetectThread.IsAlive)
                    {
                        this.autoDetectThread.Abort();
                    }
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Writes one value through the base class and turns the raw Modbus exception byte into the
        /// Solradex enum. The Boolean result comes from the base call unchanged.
        /// </summary>
        public Boolean SetValue(Int32 address, Int32 value, out SolradexCommunicationExceptionType exceptionType)
        {
            exceptionType = SolradexCommunicationExceptionType.NONE;
            Byte exceptionCode;
            Boolean succeed = base.SetValue(address, value, out exceptionCode);
            // Only exception codes that exist in SolradexCommunicationExceptionType are mapped. Any
            // other code leaves the result as NONE, even when the call failed.
            if (Enum.IsDefined(typeof(SolradexCommunicationExceptionType), exceptionCode))
            {
                exceptionType = (SolradexCommunicationExceptionType)Enum.ToObject(typeof(SolradexCommunicationExceptionType), exceptionCode);
            }

            return succeed;
        }

        /// <summary>
        /// Same mapping as the single-value overload, for a block of Int32 values written from the
        /// given start address.
        /// </summary>
        public Boolean SetValue(Int32 address, Int32[] value, out SolradexCommunicationExceptionType exceptionType)
        {
            // Starts as NONE, so a byte with no matching enum member leaves NONE in place.
            exceptionType = SolradexCommunicationExceptionType.NONE;
            Byte exceptionCode;
            Boolean succeed = base.SetValue(address, value, out exceptionCode);
            if (Enum.IsDefined(typeof(SolradexCommunicationExceptionType), exceptionCode))
            {
                exceptionType = (SolradexCommunicationExceptionType)Enum.ToObject(typeof(SolradexCommunicationExceptionType), exceptionCode);
            }

            return succeed;
        }

        /// <summary>
        /// Same mapping again, for a block of Int16 values.
        /// </summary>
        public Boolean SetValue(Int32 address, Int16[] value, out SolradexCommunicationExceptionType exceptionType)
        {
            exceptionType = SolradexCommunicationExceptionType.NONE;
            Byte exceptionCode;
            Boolean succeed = base.SetValue(address, value, out exceptionCode);
            if (Enum.IsDefined(typeof(SolradexCommunicationExceptionType), exceptionCode))
            {
                exceptionType = (SolradexCommunicationExceptionType)Enum.ToObject(typeof(SolradexCommunicationExceptionType), exceptionCode);
            }

            return succeed;
        }

        /// <summary>
        /// Reads one value through the base class. Value is whatever the base call returns, and the
        /// exception byte is mapped the same way as in SetValue.
        /// </summary>
        public Boolean GetValue(Int32 address, out Int32 value, out SolradexCommunicationExceptionType exceptionType)
        {
            exceptionType = SolradexCommunicationExceptionType.NONE;
            Byte exceptionCode;
            Boolean succeed = base.GetValue(address, out value, out exceptionCode);
            if (Enum.IsDefined(typeof(SolradexCommunicationExceptionType), exceptionCode))
            {
                exceptionType = (SolradexCommunicationExceptionType)Enum.ToObject(typeof(SolradexCommunicationExceptionType), exceptionCode);
            }

            return succeed;
        }

        /// <summary>
        /// used for Oscilloscope
        /// </summary>
        public Boolean ReconnectWithNewConfiguration(IModbusSerialPortSetupData newSetupData, out VerifyDeviceResultType result)
        {
            // On any early failure the result stays NotFound. NotMatched is only reported after
            // verification has actually run.
            result = VerifyDeviceResultType.NotFound;
            // The steps run in order, and the first failure returns false: disconnect, check that
            // the setup is a serial port, validate, apply, save, connect, then verify. Once the
            // old link is dropped, a failure in a later step leaves the device disconnected.
            if (newSetupData == null)
            {
                return false;
            }
          
            if (!this.DisconnectWithEvent(false))
            {
                return false;
            }

            // Only serial-port setups can take new serial data. A Commgr setup stops here after
            // the disconnect has already happened.
            if (!this.Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.SERIAL_PORT))
            {
                return false;
            }

            if (!this.Setup.SerialPortSetup.ValidateSetupData(newSetupData))
            {
                return false;
            }

            // The new data is applied and saved before connecting, so a later verify failure still
            // leaves it as the stored setup.
            this.Setup.SerialPortSetup.SetupData = newSetupData;
            if (!this.Setup.SerialPortSetup.Apply())
            {
                return false;
            }

            if (!this.Setup.SerialPortSetup.Save())
            {
                return false;
            }

            if (!this.Connect())
            {
                return false;
            }

            // Matched is the only result that counts as success. NotFound or NotMatched from the
            // verify step is passed out through result.
            result = this.VerifyConnectedDevice();
            if (result != VerifyDeviceResultType.Matched)
            {
                //when device communication is different, disconnect from the device
                this.DisconnectWithEvent(false);
                return false;
            }

            // The connected event is raised only if the link is still open. VerifyConnectedDevice
            // can close it when the resource reports its soft tool is alive.
            if (this.IsConnected)
            {
                this.InvokeConnected();
            }

            this.UpdateTreeNodeIcon();
            return true;
        }

        /// <summary>
        /// 取得參數群組有幾個參數
        /// </summary>
        public Boolean GetGroupLength(out Int32 visableLength, out Int32 hiddenLength, out Int32 semiHiddenLength)
        {

            // All outputs start at zero, so a failed read reports zero groups of each kind.
            visableLength = 0;
            hiddenLength = 0;
            semiHiddenLength = 0;
            Int16 groupLength;
            Byte exceptionCode;
            Boolean succeed = false;
            //P03-35整體頁數變成可見試著刷新格式，P03-36整體頁數變成隱藏試著刷新格式
            this.ModbusComm.TrySetValue(SolradexAddress.GetAddrP(2, 8), 0x0022, out exceptionCode);
            this.ModbusComm.TrySetValue(SolradexAddress.GetAddrP(2, 8), 0x0024, out exceptionCode);
            // A 10 ms pause between the writes and the read of 0xFE02.
            Time.Delay_ms(10);
            succeed = this.ModbusComm.TryGetWord(0xFE02, out groupLength, out exceptionCode);
            if (succeed)
            {
                // The low byte is the visible group count and the high byte is the hidden count.
                // When the hidden count is 3 or more, one hidden group is counted as semi-hidden.
                // For example, 0x0305 gives 5 visible, 3 hidden, then 2 hidden and 1 semi-hidden.
                // With 0x0205 the result is 2 hidden and 0 semi-hidden.
                visableLength = groupLength & 0xFF;
                hiddenLength = (groupLength >> 8) & 0xFF;
                semiHiddenLength = 0;
                if (hiddenLength >= 3)
                {
                    hiddenLength -= 1;
                    semiHiddenLength = 1;
                }
            }

            return succeed;
        }

        /// <summary>
        /// 取得可見參數群組有幾個參數
        /// </summary>
        public Boolean GetVisableParameterLengthByGroup(Int16 groupIndex, out Int16 parameterLength)
        {
            // Visible groups pass their index as is, so index 0 selects group 0.
            return this.GetParameterLengthByGroupIndex(groupIndex, out parameterLength);       
        }

        /// <summary>
        /// 取得隱藏參數群組有幾個參數
        /// </summary>
        public Boolean GetHiddenParameterLengthByGroup(Int16 groupIndex, out Int16 parameterLength)
        {
            // Hidden groups use negative indexes that start at -1. Index 0 becomes -1, and index 2
            // becomes -3.
            return this.GetParameterLengthByGroupIndex((Int16)((groupIndex + 1) * (-1)), out parameterLength);
        }

        /// <summary>
        /// 取得半隱藏參數群組有幾個參數
        /// </summary>
        public Boolean GetSemiHiddenParameterLengthByGroup(Int32 hiddenLength, Int16 groupIndex, out Int16 parameterLength)
        {
            // Semi-hidden groups are numbered after the hidden ones. With hiddenLength 2, index 0
            // becomes -(0 + 1 + 2) = -3.
            return this.GetParameterLengthByGroupIndex((Int16)((groupIndex + 1 + hiddenLength) * (-1)), out parameterLength);
        }

        /// <summary>
        /// 取得參數的設定值
        /// </summary>
        public Boolean GetVisableConfiguration(Byte section, Byte number, out XElement configuration)
        {
            // Visible parameters report their P address, while the request itself is built from
            // section and number.
            Int32 paramAddress = SolradexAddress.GetAddrP(section, number);
            return this.GetConfiguration(section, number, paramAddress, out configuration);
        }

        /// <summary>
        /// 取得參數的設定值
        /// </summary>
        public Boolean GetHiddenConfiguration(Byte section, Byte number, out XElement configuration)
        {
            // The address shown is the H address. The section is sent as a negated byte, in
            // unchecked form: section 0 becomes -1, which is 0xFF, and section 1 becomes 0xFE.
            Int32 paramAddress = SolradexAddress.GetAddrH(section, number);
            return this.GetConfiguration((Byte)((section + 1) * (-1)), number, paramAddress, out configuration);
        }

        /// <summary>
        /// 取得參數的設定值
        /// </summary>
        public Boolean GetSemiHiddenConfiguration(Int32 hiddenLength, Byte section, Byte number, out XElement configuration)
        {
            // The reported address always uses section 3 of the H range, whatever section is
            // passed. The request section is -(section + 1 + hiddenLength) as a byte. For example,
            // section 0 with hiddenLength 2 gives -3, which is 0xFD.
            Int32 paramAddress = SolradexAddress.GetAddrH(3, number);
            return this.GetConfiguration((Byte)((section + (1 + hiddenLength)) * (-1)), number, paramAddress, out configuration);
        }

        /// <summary>
        /// 取得參數群組有幾個參數
        /// </summary>
        private Boolean GetParameterLengthByGroupIndex(Int16 groupIndex, out Int16 parameterLength)
        {
            // Writes the group index to 0xFE04, waits 10 ms, then reads the count from 0xFE06. The
            // result of the write is ignored, so only the read decides success.
            Byte exceptionCode;
            this.ModbusComm.TrySetValue(0xFE04, groupIndex, out exceptionCode);
            Time.Delay_ms(10);
            return this.ModbusComm.TryGetWord(0xFE06, out parameterLength, out exceptionCode);
        }

        private Boolean GetConfiguration(Byte section, Byte number, Int32 paramAddress, out XElement configuration)
        {
            // Returns false with a null configuration when there is no link or connector, or when
            // the send-and-receive call returns 0.
            configuration = null;
            if (this.ModbusComm == null||this.ModbusComm.Connector==null)
            {
                return false;
            }

            Byte[] sendAdu, receiveAdu, data;
            Boolean succeed;
            // The build, send and parse steps run under the connector lock, so another thread that
            // locks the same connector cannot slip a request between this request and its reply.
            lock (ModbusComm.Connector)
            {
                Int32 length = SolradexModbusLib.ReadConfigureRequest(
                    (Byte)this.ModbusComm.Protocol.StationNumber,
                    section,
                    number,
                    out sendAdu);
                if (this.ModbusComm.SendAndReceive(sendAdu, length, out receiveAdu) == 0)
                {
                    return false;
                }

                Byte version, un_history;
                Int32 dataSize;
                // Only the data buffer is used below. The version and the other parsed outputs are
                // ignored.
                succeed = SolradexModbusLib.ReadConfigureResponse(receiveAdu, out version, out data, out dataSize, out un_history);
            }

            if (succeed)
            {
                // The data buffer holds six 16-bit words read with BitConverter in host byte
                // order. Bytes 0–3 hold the maximum, 4–7 the minimum and 8–11 the default, each as
                // a high word then a low word. Bytes 12–15 hold the two attribute words.
                configuration = new XElement("Param");
                Int16 attr = BitConverter.ToInt16(data, 12);
                Int16 attr2 = BitConverter.ToInt16(data, 14);
                configuration.Add(new XAttribute("Attribute", "0x" + attr.ToString("X4")));
                configuration.Add(new XAttribute("Attribute2", "0x" + attr2.ToString("X4")));
                // Bit 0x2000 marks a two-word value. Either bit in 0xC000, or bit 0x80, makes the
                // limits and default read as unsigned.
                Boolean isTwoWord = (attr & 0x2000) != 0;
                Boolean isUnSigned = (attr & 0xC000) != 0;
                Boolean isUnSignedMin = (attr & 0x80) != 0;
                isUnSignedMin |= isUnSigned;

                Int64 maximum, minimum, defaultValue = 0;
                configuration.Add(new XAttribute("Address", "0x" + paramAddress.ToString("X4")));
                if (isTwoWord)
                {
                    if (isUnSignedMin)
                    {
                        // Unsigned two-word values are built as high << 16 | low. For example,
                        // high 0x0001 and low 0x86A0 give 0x000186A0 = 100000.
                        maximum = (Int64)BitConverter.ToUInt16(data, 0) << (1 * 16) | BitConverter.ToUInt16(data, 2);
                        minimum = (Int64)BitConverter.ToUInt16(data, 4) << (1 * 16) | BitConverter.ToUInt16(data, 6);
                        defaultValue = (Int64)BitConverter.ToUInt16(data, 8) << (1 * 16) | BitConverter.ToUInt16(data, 10);
                    }
                    else
                    {
                        // In the signed form the high word is a signed Int16, so a negative high
                        // word gives a negative combined value.
                        maximum = BitConverter.ToInt16(data, 0) << (1 * 16) | BitConverter.ToUInt16(data, 2);
                        minimum = BitConverter.ToInt16(data, 4) << (1 * 16) | BitConverter.ToUInt16(data, 6);
                        defaultValue = BitConverter.ToInt16(data, 8) << (1 * 16) | BitConverter.ToUInt16(data, 10);
                    }
                    // Two-word values are written with at least 8 hex digits.
                    configuration.Add(new XAttribute("Default", "0x" + defaultValue.ToString("X8")));
                    configuration.Add(new XAttribute("Minimum", "0x" + minimum.ToString("X8")));
                    configuration.Add(new XAttribute("Maximum", "0x" + maximum.ToString("X8")));
                }
                else
                {
                    if (isUnSignedMin)
                    {
                        // One-word values use only the low word of each pair, at offsets 2, 6 and
                        // 10. The high words are ignored.
                        maximum = BitConverter.ToUInt16(data, 2);
                        minimum = BitConverter.ToUInt16(data, 6);
                        defaultValue = BitConverter.ToUInt16(data, 10);
                    }
                    else
                    {
                        // The signed reading sign-extends, so a raw 0xFFFF becomes -1 here and
                        // 65535 in the unsigned branch.
                        maximum = BitConverter.ToInt16(data, 2);
                        minimum = BitConverter.ToInt16(data, 6);
                        defaultValue = BitConverter.ToInt16(data, 10);
                    }

                    // One-word values are written with at least 4 hex digits.
                    configuration.Add(new XAttribute("Default", "0x" + defaultValue.ToString("X4")));
                    configuration.Add(new XAttribute("Minimum", "0x" + minimum.ToString("X4")));
                    configuration.Add(new XAttribute("Maximum", "0x" + maximum.ToString("X4")));
                }
            }

            return succeed;
        }

        public override void AppendXml(XElement source)
        {
            // The connector-based models store their connector, and B2 stores its protocol. Other
            // models add neither attribute. ParserXml reads the same attributes for the same
            // models.
            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
            {
                source.Add(new XAttribute("ConnectorName", this.ConnectorName.ToString()));
            }
            else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
            {
                source.Add(new XAttribute("Protocol", this.Protocol.ToString()));
            }

            base.AppendXml(source);
        }

        /// <summary>
        /// A missing attribute keeps the current value. Text that names no enum member makes
        /// Enum.Parse throw. Matching ignores case.
        /// </summary>
        public override void ParserXml(XElement source)
        {
            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
            {
                string valueText = source.Attribute("ConnectorName")?.Value;
                if (valueText != null)
                {
                    // Going through the property means a loaded CN3 or CN4 also resets Protocol
                    // and reloads the serial setup, before base.ParserXml runs.
                    this.ConnectorName = (CnConnectorName)Enum.Parse(typeof(CnConnectorName), valueText, true);
                }
            }
            else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
            {
                string valueText = source.Attribute("Protocol")?.Value;
                if (valueText != null)
                {
                    // Going through the property reloads the serial setup from the matching spec,
                    // before base.ParserXml runs.
                    this.Protocol = (SolradexProtocolType)Enum.Parse(typeof(SolradexProtocolType), valueText, true);
                }
            }

            base.ParserXml(source);
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // The node is kept so that later icon changes can reach it. Double-clicking it opens
            // the settings window.
            this.communicationSettingNode = sourceNode;
            this.communicationSettingNode.Key = "COM_CommunicationSetting";
            this.communicationSettingNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Offline.ico", UriKind.Relative));
            this.communicationSettingNode.DoubleClick = new Action(this.OnShowCommunicationSettingView);
        }

        public override void OnShowCommunicationSettingView()
        {
            // A static flag shared by all DeviceCommunicationBase instances allows only one
            // settings window at a time. The window's Loaded handler sets the flag and its Closed
            // handler clears it.
            if (DeviceCommunicationBase.hasOpenCommunicationSettingWindow)
            {
                return;
            }

            // OnlyCommgrSupported is false in this class, so this block runs only when a subclass
            // overrides it.
            if (this.OnlyCommgrSupported)
            {
                if (!this.Setup.HasCommgrInstalled)
                {
                    UIFramework.Modules.MessageBox.MessageBoxService.Show(
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_INSTALL"),
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                        System.Windows.MessageBoxImage.Exclamation);
                    return;
                }

                if (!this.Setup.IsCommgrRunning)
                {
                    if (UIFramework.Modules.MessageBox.MessageBoxService.Show(
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR"),
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                        string.Empty,
                        System.Windows.MessageBoxButton.YesNo,
                        System.Windows.MessageBoxImage.Exclamation,
                        UIFramework.Modules.MessageBox.ButtonType.Default) == System.Windows.MessageBoxResult.Yes)
                    {
                        BribeLor.Modules.Solution.AppHandler.Instance().RunApplication(BribeLor.Modules.Solution.AppInfo.APPTag.Commgr);
                    }

                    return;
                }
            }

            // The Commgr setup is reloaded before the window is built, so the window shows current
            // driver data.
            this.Setup.ReloadCommgrSetup();
            System.Windows.Controls.UserControl qip = null;
            IDeviceCommunicationCustomSetupViewModel customViewModel = null;
            // The connector-based models get a connector picker and B2 gets a protocol picker.
            // Other models pass a null custom view, and no custom view model is linked.
            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
            {
                qip = new SolradexConnectorSetupView();
                customViewModel = new SolradexConnectorSetupViewModel(this);
                qip.DataContext = customViewModel;
            }
            else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
            {
                qip = new SolradexProtocolSetupView();
                customViewModel = new SolradexProtocolSetupViewModel(this);
                qip.DataContext = customViewModel;
            }

            this.deviceCommunicationSetupView = new DeviceCommunicationSetupView();
            var viewModel = new DeviceCommunicationSetupViewModel(this, qip, true, true);
            this.deviceCommunicationSetupView.DataContext = viewModel;
            if (customViewModel != null)
            {
                // The custom view model gets a reference to the shared setup view model, so both
                // act on the same dialog state.
                customViewModel.CommunicationSetupViewModel = viewModel;
            }

            System.Windows.Window win = UIFramework.Modules.WindowView.WindowService.CreateWindow(UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), this.deviceCommunicationSetupView);
            win.ResizeMode = System.Windows.ResizeMode.NoResize;
            // Connect and disconnect events only raise this object's events and update the icon
            // when IsConnected agrees with the event, which skips attempts that failed.
            viewModel.OnConnectEvent += () =>
                {
                    if (this.IsConnected)
                    {
                        this.InvokeConnected();
                        this.ChangeTreeNodeIcon(this.IsConnected);
                    }
                };

            viewModel.OnDisconnectEvent += () =>
                {
                    if (!this.IsConnected)
                    {
                        this.InvokeDisconnected();
                        this.ChangeTreeNodeIcon(this.IsConnected);
                    }
                };

            viewModel.OnCloseEvent += () => { win.Close(); };
            // If auto-detection is still running when the window closes, detection is told to stop
            // and Apply is skipped. The close is not cancelled.
            win.Closing += (s, e) =>
            {
                if (viewModel.IsAutoDetecting)
                {
                    viewModel.IsAutoDetecting = false;
                    return;
                }

                viewModel.Apply();
            };

            // Clears the view references and the shared flag, then raises OnSetupViewCloseEvent
            // for listeners.
            win.Closed += (s, e) =>
                {
                    this.OnSetupViewCloseEvent?.Invoke();
                    this.deviceCommunicationSetupView = null;
                    viewModel = null;
                    DeviceCommunicationBase.hasOpenCommunicationSettingWindow = false;
                };

            win.Loaded += (s, e) =>
            {
                DeviceCommunicationBase.hasOpenCommunicationSettingWindow = true;
            };

            // ShowDialog blocks until the window closes, so the Closed handler has run before this
            // method returns.
            win.ShowDialog();
        }

        public void StartOscilloscope(IOscilloscope scope)
        {     
            // Does nothing when there is no link. Otherwise the model picks the protocol cast and
            // the rate table, and then monitoring starts.
            if (this.ModbusComm != null)
            {
                if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                    this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R)
                {
                    // A2 and A2R expect solradexProtocol to be an HctProtocol. The as cast gives
                    // null for any other type.
                    HctProtocol hctProtocol = this.solradexProtocol as HctProtocol;
                    hctProtocol.ResetErrorLog();
                    hctProtocol.ResetValueX();
                    hctProtocol.Scope = scope;
                   // In each case the first argument equals 1 / SamplingFrequency (1/8000 =
                   // 0.000125, 1/16000 = 0.0000625) and the second is the rate divided by 1000. A2
                   // models accept only 8000 and 16000.
                   switch (scope.SamplingFrequency)
                    {
                        case 8000:
                            hctProtocol.SetScopeFormat(
                                0.000125,
                                8,
                                4,
                                1,
                                1);
                            break;
                        case 16000:
                            hctProtocol.SetScopeFormat(
                                0.0000625,
                                16,
                                2,
                                1,
                                1);
                            break;
                        default:
                            // An unsupported rate throws after the error log, value counter and
                            // scope have already been reset on the protocol, and before monitoring
                            // starts.
                            throw new Exception($"Scope not support {scope.SamplingFrequency} at {this.resource.DeviceTypeCode}. It's only support 8K and 16K.");
                    }
                }
                else  if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3||
                    this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
                {
                    // A3 and B3 expect an HctlProtocol, which accepts 8000, 10000, 16000 and
                    // 20000. The first two arguments follow the same pattern, for example 1/20000
                    // = 0.00005 and 20.
                    HctlProtocol hctlProtocol = this.solradexProtocol as HctlProtocol;
                    hctlProtocol.ResetErrorLog();
                    hctlProtocol.ResetValueX();
                    hctlProtocol.Scope = scope;
                    switch (scope.SamplingFrequency)
                    {
                        case 8000:
                            hctlProtocol.SetScopeFormat(
                                0.000125,
                                8,
                                8,
                                1,
                                1);
                            break;
                        case 16000:
                            hctlProtocol.SetScopeFormat(
                                0.0000625,
                                16,
                                4,
                                1,
                                1);
                            break;
                        case 10000:
                            hctlProtocol.SetScopeFormat(
                                0.0001,
                                10,
                                8,
                                1,
                                1);
                            break;
                        case 20000:
                            hctlProtocol.SetScopeFormat(
                                0.00005,
                                20,
                                4,
                                1,
                                1);
                            break;
                        default:
                            throw new Exception($"Scope not support {scope.SamplingFrequency} at {this.resource.DeviceTypeCode}. It's only support 8K, 16K, 10K and 20K.");
                    }
                   
                }

                // Other models skip the protocol setup and go straight to monitoring.
                this.ModbusComm.StartMonitor(true);
                LogService.Info("Start scope success");
            }
        }

        public void StopOscilloscope()
        {
            if (this.ModbusComm != null)
            {
                // Stopping takes the connector lock, so it does not cut across a request that
                // another thread holds under the same lock.
                lock (this.ModbusComm.Connector)
                {
                    this.ModbusComm.StopMonitor();
                }

                LogService.Info("Stop scope success");
            }
        }

        public void DumpOscilloscopeErrorLog()
        {
            // Only A2/A2R (HctProtocol) and A3/B3 (HctlProtocol) have logs. The heading is logged
            // once, then each line, and nothing is logged when the list is empty.
            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R)
            {
                HctProtocol hctProtocol = this.solradexProtocol as HctProtocol;
                List<String> errorLogs = hctProtocol.BuildErrorLog();
                if (errorLogs.Count > 0)
                {
                    LogService.Error("Solradex Oscilloscope Has Error");
                    foreach (String text in errorLogs)
                    {
                        LogService.Error(text);
                    }
                }
            }
            else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
            {
                HctlProtocol hctlProtocol = this.solradexProtocol as HctlProtocol;
                List<String> errorLogs = hctlProtocol.BuildErrorLog();
                if (errorLogs.Count > 0)
                {
                    LogService.Error("Solradex Oscilloscope Has Error");
                    foreach (String text in errorLogs)
                    {
                        LogService.Error(text);
                    }
                }
            }
        }

        public Boolean EmbuGetDeviceId(out SolradexInternalDeviceIdCode deviceId, out SolradexInternalDeviceTypeCode deviceType)
        {
            // Both outputs start as Null, so every failure path reports Null and false.
            deviceId = SolradexInternalDeviceIdCode.Null;
            deviceType = SolradexInternalDeviceTypeCode.Null;
            if (this.ModbusComm == null||this.ModbusComm.Connector==null)
            {
                return false;
            }

            Byte[] sendAdu, receiveAdu;
            Byte[] data;
            Boolean succeed;
            // The request and the reply parse share one connector lock, as in GetConfiguration.
            lock (this.ModbusComm.Connector)
            {
                Int32 length = SolradexModbusLib.ReadDeviceIdRequest(
                    (Byte)this.ModbusComm.Protocol.StationNumber,
                    out sendAdu);
                if (this.ModbusComm.SendAndReceive(sendAdu, length, out receiveAdu) == 0)
                {
                    return false;
                }

                Byte version, cyclicNumber;
                Int32 dataSize;
                succeed = SolradexModbusLib.ReadDeviceIdResponse(receiveAdu, out version, out data, out dataSize, out cyclicNumber);

            }

            if (!succeed)
            {
                return false;
            }
     
            // Bytes 0–1 hold a class code that is read and not used. Bytes 2–3 hold the high ID
            // word and bytes 4–5 the low ID word. For example, high 0x0012 and low 0x0034 give the
            // ID 0x00120034, and the type is the high word 0x0012.
            Int16 deviceClassCode = BitConverter.ToInt16(data, 0);
            Int16 device_ID_HighWord = BitConverter.ToInt16(data, 2);
            Int16 device_ID_LowWord = BitConverter.ToInt16(data, 4);
            deviceId = (SolradexInternalDeviceIdCode)((device_ID_HighWord << 16) + (device_ID_LowWord));
            deviceType = (SolradexInternalDeviceTypeCode)device_ID_HighWord;
            return true;
        }

        public override VerifyDeviceResultType VerifyConnectedDevice()
        {
            // Opens the link if it is closed, then checks the communication settings. Next it
            // compares the product code for models other than A2, A2R and B2, and then the
            // internal device ID for every model. The last comparison that succeeds sets the
            // result.
            VerifyDeviceResultType deviceresult = VerifyDeviceResultType.NotFound;
            // The device is connected here if needed. If the connection fails, the ID reads below
            // simply fail and the result stays NotFound.
            if (!this.IsConnected)
            {
                this.Connect();
            }

            // Unsupported settings skip device checks entirely and report NotFound after
            // showing a message.
            if (!this.CheckCommunicationSetting())
            {
                // The message is shown and the method returns early. In this case LastVerifyResult
                // is not updated and the link is not closed.
                this.ShowErrorMessage(
                    UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_COMMUICATION"),
                    UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"));

                return VerifyDeviceResultType.NotFound;
            }

            //({3}Pr00-02){Unit} => VerifyConnectedDeviceWithProductType
            if (this.resource.DeviceTypeCode != SolradexDeviceTypeCode.A2 &&
                this.resource.DeviceTypeCode != SolradexDeviceTypeCode.A2R &&
                this.resource.DeviceTypeCode != SolradexDeviceTypeCode.B2)
            {
                String qipProductCode, driveProductCode, eeprom;
                // A successful ID read makes the result at least NotMatched. It becomes Matched
                // only when the drive's product code equals QIPProductCode.
                if (this.ReadDeviceId(out qipProductCode, out driveProductCode, out eeprom))
                {
                    deviceresult = VerifyDeviceResultType.NotMatched;
                    if (driveProductCode == this.QIPProductCode)
                    {
                        deviceresult = VerifyDeviceResultType.Matched;
                    }
                    else
                    {
                        //Log
                        PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel deviceModel;
                        // For logging only, the drive's product code is split into its first four
                        // characters and a hex code made from the rest. The matching device model,
                        // if found, is logged.
                        Boolean succeed = PelreLin.DranoVel.Product.DescriptionFile.DdfManager.TryGetDevice(driveProductCode.Substring(0, 4), "0x" + driveProductCode.Remove(0, 4), out deviceModel);
                        LogService.Info("[SolradexCommunication] Verify Not Matched \n device product code:" + driveProductCode + "\n DDF product code:" + this.QIPProductCode);
                        if (succeed)
                        {
                            LogService.Info("[SolradexCommunication] Correct Device:" + deviceModel.ProdType);
                        }
                    }                                     
                }
            }

            //({3}) => VerifyConnectedDeviceWithDriveType
            {
                SolradexInternalDeviceIdCode deviceCode;
                SolradexInternalDeviceTypeCode deviceType;
                // The internal ID check runs for every model and overrides the product-code
                // result. A match on either the full ID or the type name counts as Matched.
                if (this.EmbuGetDeviceId(out deviceCode, out deviceType))
                {
                    deviceresult = VerifyDeviceResultType.NotMatched;
                    if (deviceCode.ToString() == this.resource.DeviceIdCode.ToString())
                    {
                        deviceresult = VerifyDeviceResultType.Matched;
                    }
                    else if (deviceType.ToString() == this.resource.DeviceTypeCode.ToString())
                    {
                        deviceresult = VerifyDeviceResultType.Matched;
                    }
                }
            }

            // The result is stored as LastVerifyResult whatever it is. The link is then dropped
            // only when the resource reports that its soft tool is alive.
            this.LastVerifyResult = deviceresult;
            // The link is closed after verifying so that it doesn't hold the port while SOLRADEXAsoft
            // needs it.
            if (this.resource.IsASDASoftAlive)
            {
                // if SOLRADEXAsoft is running, it will occupy the command resource, so we need close the port temporarily
                this.Disconnect();
            }

            return deviceresult;
        }

        private Boolean CheckCommunicationSetting()
        {
            // A direct-link setup is accepted first. If it fails, a Commgr setup gets a chance.
            if (this.CheckDirectConnectedSetup())
            {
                return true;
            }

            if (this.CheckCommgrSetup())
            {
                return true;
            }

            return false;
        }

        private Boolean CheckDirectConnectedSetup()
        {
            // A direct serial link (CN3, or B2 with Standard) must pass the serial format
            // whitelist. A direct CN4 link is accepted with no format check.
            if (this.CheckUsingDirectSerialPort())
            {
                if (this.CheckSerialPortSetup(this.resource.Communication.Setup.SerialPortSetup.SetupData))
                {
                    return true;
                }
            }

            if (this.CheckUsingDirectCN4())
            {
                return true;
            }

            return false;
        }

        private Boolean CheckUsingDirectSerialPort()
        {
            // A Commgr interface is never a direct link. Otherwise CN3 on the connector-based
            // models, or Standard on B2, counts as direct serial.
            if (this.Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.COMMGR))
            {
                return false;
            }

            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
            {
                if (this.ConnectorName == CnConnectorName.CN3)
                {
                    return true;
                }
            }

            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
            {
                if (this.Protocol == SolradexProtocolType.Standard)
                {
                    return true;
                }
            }

            return false;
        }

        private Boolean CheckUsingDirectCN4()
        {
            // Counts as a direct CN4 link when the interface is not Commgr and the connector is
            // CN4, or when a B2 uses HCT. A B2 set to HCTL does not qualify.
            if (this.Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.COMMGR))
            {
                return false;
            }

            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
            {
                if (this.ConnectorName == CnConnectorName.CN4)
                {
                    return true;
                }
            }

            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
            {
                if (this.Protocol == SolradexProtocolType.HCT)
                {
                    return true;
                }
            }

            return false;
        }

        private Boolean CheckCommgrSetup()
        {
            if (!this.Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.COMMGR))
            {
                return false;
            }

            // Bypass mode is accepted before any driver check.
            if (this.Setup.CommgrSetup.SetupData.EnableBypass)
            {
                return true;
            }

            CommgrDriverType driverType;
            String driverName = this.Setup.CommgrSetup.SetupData.DriverName;
            // The named driver must exist and be a serial driver. A name that is not found and a
            // driver of any other kind both fail.
            if (!this.Setup.CommgrHelper.GetDriverType(driverName, out driverType) ||
                driverType != CommgrDriverType.Serial)
            {
                return false;
            }

            CommgrDriver driver;
            if (!this.Setup.CommgrHelper.GetDriver(driverName, out driver))
            {
                return false;
            }

            // Custom to our protocol, other options are not supported
            if (driver.ProtocolType != (Int32)SolradexProtocolType.Standard &&
                driver.ProtocolType != (Int32)SolradexProtocolType.HCT)
            {
                return false;
            }

            // The driver's protocol number is mapped onto the project's protocol type, Standard to
            // Modbus_RTU and HCT to Custom_Protocol, so that the same whitelist can check the port
            // format.
            ProjectFile.Latest.ProtocolType protocol = driver.ProtocolType == (Int32)SolradexProtocolType.Standard
                ? ProjectFile.Latest.ProtocolType.Modbus_RTU
                : ProjectFile.Latest.ProtocolType.Custom_Protocol;
            return this.CheckSerialPortSetup(driver.ComPortInfo.DataLength, (System.IO.Ports.Parity)driver.ComPortInfo.ParityBit, (System.IO.Ports.StopBits)driver.ComPortInfo.StopBit, protocol);
        }

        private Boolean CheckSerialPortSetup(IModbusSerialPortSetupData setupData)
        {
            // Takes the data bits, parity, stop bits and protocol from the setup data and checks
            // them against the whitelist below.
            return this.CheckSerialPortSetup(setupData.DataBits, setupData.Parity, setupData.StopBits, setupData.Protocol);
        }

        private Boolean CheckSerialPortSetup(Int32 dataBit, System.IO.Ports.Parity parity, System.IO.Ports.StopBits stopBits, ProjectFile.Latest.ProtocolType protocol)
        {
            // The whitelist allows 7 or 8 data bits, each as None with two stop bits or Even or
            // Odd with one stop bit, under Modbus_RTU. The same three 8-bit formats are also
            // allowed when the protocol is the enum's zero value. For example, 7-E-1 under
            // Modbus_RTU passes, and 7-N-1 fails.
            if (dataBit == 7 && parity == System.IO.Ports.Parity.None && stopBits == System.IO.Ports.StopBits.Two && protocol == ProjectFile.Latest.ProtocolType.Modbus_RTU)
            {
                return true;
            }

            if (dataBit == 7 && parity == System.IO.Ports.Parity.Even && stopBits == System.IO.Ports.StopBits.One && protocol == ProjectFile.Latest.ProtocolType.Modbus_RTU)
            {
                return true;
            }

            if (dataBit == 7 && parity == System.IO.Ports.Parity.Odd && stopBits == System.IO.Ports.StopBits.One && protocol == ProjectFile.Latest.ProtocolType.Modbus_RTU)
            {
                return true;
            }

            if (dataBit == 8 && parity == System.IO.Ports.Parity.None && stopBits == System.IO.Ports.StopBits.Two && protocol == ProjectFile.Latest.ProtocolType.Modbus_RTU)
            {
                return true;
            }

            if (dataBit == 8 && parity == System.IO.Ports.Parity.Even && stopBits == System.IO.Ports.StopBits.One && protocol == ProjectFile.Latest.ProtocolType.Modbus_RTU)
            {
                return true;
            }

            if (dataBit == 8 && parity == System.IO.Ports.Parity.Odd && stopBits == System.IO.Ports.StopBits.One && protocol == ProjectFile.Latest.ProtocolType.Modbus_RTU)
            {
                return true;
            }

            if (dataBit == 8 && parity == System.IO.Ports.Parity.None && stopBits == System.IO.Ports.StopBits.Two && protocol == default(ProjectFile.Latest.ProtocolType))
            {
                return true;
            }

            if (dataBit == 8 && parity == System.IO.Ports.Parity.Even && stopBits == System.IO.Ports.StopBits.One && protocol == default(ProjectFile.Latest.ProtocolType))
            {
                return true;
            }

            if (dataBit == 8 && parity == System.IO.Ports.Parity.Odd && stopBits == System.IO.Ports.StopBits.One && protocol == default(ProjectFile.Latest.ProtocolType))
            {
                return true;
            }

            return false;
        }

        public override void StartAutoDetect()
        {
            // The flag is set before the thread starts, so the first cancel check inside the loop
            // sees it as enabled.
            this.enablAutoDetect = true;
            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R)
            {
                // A2 and A2R use the connector scan, B2 uses the baud, format and protocol scan,
                // and A3 and B3 use the connector scan through A3AutoDetect.
                this.autoDetectThread = new Thread(this.A2AutoDetect);
            }
            else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
            {
                this.autoDetectThread = new Thread(this.B2AutoDetect);
            }
            else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3)
            {
                this.autoDetectThread = new Thread(this.A3AutoDetect);
            }
            else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
            {
                this.autoDetectThread = new Thread(this.A3AutoDetect);
            }

            this.autoDetectThread.Start();
        }

        public override void StopAutoDetect()
        {
            if (!this.autoDetectThread.IsAlive)
            {
                return;
            }
            // Only clears the flag. The worker thread notices it at its next check and then
            // disconnects and reports NotFound itself.
            this.enablAutoDetect = false;
        }

        private void A3AutoDetect()
        {
            this.A2AutoDetect();
        }

        private void A2AutoDetect()
        {
            // Forces CN4, which on a change also switches to the custom protocol and reloads the
            // serial setup.
            this.ConnectorName = CnConnectorName.CN4;

            VerifyDeviceResultType verifyResult = VerifyDeviceResultType.NotFound;
            String firstPortName = this.Setup.SerialPortSetup.SetupData.PortName;
            List<String> supportPortNames = this.Setup.SerialPortSetup.SupportedPortNames.ToList();
            // The list is rotated so the scan starts at the port already configured. For example,
            // [COM1, COM2, COM3] with COM2 current becomes [COM2, COM3, COM1]. An index of 0 or -1
            // (port not listed) keeps the original order.
            int index = supportPortNames.IndexOf(firstPortName);
            if (index > 0)
            {
                List<String> front = supportPortNames.GetRange(index, supportPortNames.Count - index);
                List<String> behind = supportPortNames.GetRange(0, index);

                supportPortNames.Clear();
                supportPortNames.AddRange(front);
                supportPortNames.AddRange(behind);
            }

            foreach (String portName in supportPortNames)
            {
                // A port that is already in use is skipped with a warning, before the cancel
                // check.
                if (this.Setup.SerialPortSetup.IsComPortConnected(portName))
                {
                    String text = UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_COM_PORT_CONNECTED_WARNING")
                        + ":" + portName;
                    this.ShowWarningMessage(text);
                    continue;
                }

                if (!this.enablAutoDetect)
                {
                    this.DisconnectWithEvent(false);
                    this.OnFinishAutoDetect(VerifyDeviceResultType.NotFound);
                    return;
                }

                // The supported list is read again on each pass. A port that has vanished ends the
                // scan with NotFound and an error box.
                if (!Array.Exists(this.Setup.SerialPortSetup.SupportedPortNames, element => element == portName))
                {
                    this.OnFinishAutoDetect(VerifyDeviceResultType.NotFound);
                    UIFramework.Modules.MessageBox.MessageBoxService.Show(
                        portName + ", " + UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_COMMUNICATION_CABLE_BROKEN_ERROR"),
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"));
                    return;
                }

                IModbusSerialPortSetupData setupData = this.Setup.SerialPortSetup.SetupData;
                setupData.PortName = portName;
                // Only the port name changes. The other serial settings stay as they are. A port
                // with valid data is applied, probed for its station number, and then verified
                // with that station.
                if (setupData != null && this.Setup.SerialPortSetup.ValidateSetupData(setupData))
                {
                    this.Setup.SerialPortSetup.SetupData = setupData;
                    this.Setup.SerialPortSetup.Apply();
                    Int32 stationNumber = this.GetStationNumber();
                    if (stationNumber != -1)
                    {
                        setupData.StationNumber = (Byte)stationNumber;
                        this.Setup.SerialPortSetup.SetupData = setupData;
                        verifyResult = this.VerifyConnectedDevice();
                        if (verifyResult == VerifyDeviceResultType.Matched)
                        {
                            break;
                        }
                    }
                }

                // Each port that does not match is disconnected before the next one is tried. A
                // matched port stays connected.
                if (verifyResult != VerifyDeviceResultType.Matched)
                {
                    this.DisconnectWithEvent(false);
                }
            }

            this.OnFinishAutoDetect(verifyResult);
        }

        private void B2AutoDetect()
        {
            // Tries every port, baud rate, frame format and protocol in turn, skipping formats
            // outside the whitelist. The scan ends at the first Matched result.
            VerifyDeviceResultType verifyResult = VerifyDeviceResultType.NotFound;
            IModbusSerialPortSetupData setupData;
            Int32 stationNumber = -1;
            foreach (String portName in this.Setup.SerialPortSetup.SupportedPortNames)
            {
                if (this.Setup.SerialPortSetup.IsComPortConnected(portName))
                {
                    String text = UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_COM_PORT_CONNECTED_WARNING")
                        + ":" + portName;
                    this.ShowWarningMessage(text);
                    continue;
                }

                foreach (Int32 supportedBaudrate in this.Spec.DefaultSerialPortSpec.SupportedBaudrates)
                {
                    foreach (IModbusSerialPortFormat supportedFormat in this.Spec.DefaultSerialPortSpec.SupportedFormat)
                    {
                        foreach (ProjectFile.Latest.ProtocolType supportedProtocol in this.Spec.DefaultSerialPortSpec.SupportedProtocols)
                        {
                            // The cancel and vanished-port checks run for every combination, so a
                            // stop request takes effect within one probe.
                            if (!this.enablAutoDetect)
                            {
                                this.DisconnectWithEvent(false);
                                this.OnFinishAutoDetect(VerifyDeviceResultType.NotFound);
                                return;
                            }

                            if (!Array.Exists(this.Setup.SerialPortSetup.SupportedPortNames, element => element == portName))
                            {
                                this.OnFinishAutoDetect(VerifyDeviceResultType.NotFound);
                                UIFramework.Modules.MessageBox.MessageBoxService.Show(
                                    portName + ", " + UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_COMMUNICATION_CABLE_BROKEN_ERROR"),
                                    UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"));
                                return;
                            }

                            setupData = this.Setup.SerialPortSetup.SetupData;
                            setupData.PortName = portName;
                            setupData.Baudrate = supportedBaudrate;
                            setupData.DataBits = supportedFormat.DataBits;
                            setupData.Parity = supportedFormat.Parity;
                            setupData.StopBits = supportedFormat.StopBits;
                            setupData.Protocol = supportedProtocol;
                            if (this.CheckSerialPortSetup(setupData))
                            {
                                if (setupData != null && this.Setup.SerialPortSetup.ValidateSetupData(setupData))
                                {
                                    this.Setup.SerialPortSetup.SetupData = setupData;
                                    this.Setup.SerialPortSetup.Apply();
                                    // stationNumber keeps the last value read across combinations,
                                    // and -1 when no read has succeeded, and the step after the
                                    // loops uses it.
                                    stationNumber = GetStationNumber();
                                    if (stationNumber != -1)
                                    {
                                        setupData.StationNumber = (Byte)stationNumber;
                                        this.Setup.SerialPortSetup.SetupData = setupData;
                                        if (!this.IsConnected)
                                        {
                                            this.Connect();
                                        }

                                        verifyResult = this.VerifyConnectedDevice();
                                        if (verifyResult == VerifyDeviceResultType.Matched)
                                        {
                                            // This break leaves the innermost loop. The checks after
                                            // each outer loop then end the scan.
                                            break;
                                        }
                                    }
                                }
                            }

                        }

                        // These three checks repeat the break outward through the format, baud
                        // rate and port loops once a match is found.
                        if (verifyResult == VerifyDeviceResultType.Matched)
                        {
                            break;
                        }
                    }

                    if (verifyResult == VerifyDeviceResultType.Matched)
                    {
                        break;
                    }
                }

                if (verifyResult == VerifyDeviceResultType.Matched)
                {
                    break;
                }
            }

            //B2BMC can's support standard protocol,so can't use standard protocol to verify it,then use custom protocol to verify.
            this.resource.ParameterUnit.SetValue(3, 1, "0x0000", false, true);
            this.Protocol = this.Spec.CustomProtoclType;
            setupData = this.Setup.SerialPortSetup.SetupData;
            setupData.StationNumber = (Byte)stationNumber;
            // Changing Protocol above reloads the serial setup from the custom spec. The station
            // number is set on the fresh setup data, and then Apply runs.
            this.Setup.SerialPortSetup.Apply();
            if (!this.IsConnected)
            {
                this.Connect();
            }

            verifyResult = this.VerifyConnectedDevice();
            // A failed final verify disconnects. A match leaves the link open for the caller.
            if (verifyResult != VerifyDeviceResultType.Matched)
            {
                this.DisconnectWithEvent(false);
            }

            this.OnFinishAutoDetect(verifyResult);
        }

        private Boolean GetPValue(Int32 section, Int32 number, out Int32 value)
        {
            Byte exceptionCode;
            // Reads parameter section, number through its P address. The exception code is
            // discarded, so only the Boolean reports failure.
            return this.ModbusComm.TryGetValue(
                SolradexAddress.GetAddrP(section, number),
                out value,
                out exceptionCode);
        }

        private Int32 GetStationNumber()
        {
            Int32 result;

            // The current station is saved and 0xFF is used for the probe read of P3-00. When the
            // read succeeds, the value read becomes the new station and is returned.
            Int32 oldStationNumber = this.ModbusComm.Protocol.StationNumber;
            this.ModbusComm.Protocol.StationNumber = 0xFF;
            Boolean succeed = this.IsConnected;
            if (!this.IsConnected)
            {
                succeed = this.Connect();
            }

            // When connecting fails, -1 is returned before the old station is restored, so the
            // station stays 0xFF.
            if (!succeed)
            {
                result = -1;
                return result;
            }

            if (this.GetPValue(3, 0, out result))
            {
                this.ModbusComm.Protocol.StationNumber = result;
                return result;
            }

            // When the read fails, the earlier station is restored and -1 is returned. Callers
            // treat -1 as no station found.
            this.ModbusComm.Protocol.StationNumber = oldStationNumber;
            result = -1;
            return result;
        }
    }  
}
