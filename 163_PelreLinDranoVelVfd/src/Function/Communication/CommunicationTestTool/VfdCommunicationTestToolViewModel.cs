/*
 * Builds 6-byte Modbus requests for a VFD or PLC, sends them, and shows both the traffic and the
 * decoded register values in a communication test panel. Setting the device, command, address,
 * length or number base rebuilds the hex string in Result through UpdateResult. Both send commands
 * strip non-alphanumeric characters, pack 12 hex digits into 6 bytes and try up to five times
 * until a reply comes back, logging each try at the top of LogMessageList. Read replies are split
 * into one row per register in ModbusReciveDataList. PropertyChanged events from the tool turn the
 * panel on or off and clear the lists, and the recorder handlers format captured frames for the
 * log according to the connection mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.IO;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using System.Windows;
using System.Windows.Threading;
using PelreLin.DranoVel.Product.Modules.Layouts;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Communication.Connector;

namespace PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool
{
    public class VfdCommunicationTestToolViewModel : DeviceDocumentPanel
    {
        #region Private Fields

        /// <summary>
        /// Modbus function code for Read Holding Registers. A reply whose function byte equals this
        /// value is decoded into register rows.
        /// </summary>
        private readonly byte READ = 0x03;
        /// <summary>
        /// Request size in bytes passed to SendAndReceive. It matches the six bytes Converter
        /// always returns.
        /// </summary>
        private readonly int SEND_ARRAY_LENGTH = 6;
        /// <summary>
        /// In a Modbus reply, byte 0 is the slave address and byte 1 is the function code.
        /// </summary>
        private readonly int MODBUS_ACTION_POSITION_INDEX = 1;
        /// <summary>
        /// Byte 2 of a read reply holds the number of data bytes that follow, which is two per
        /// register.
        /// </summary>
        private readonly int MODBUS_BYTES_COUNT_INDEX = 2;
        /// <summary>
        /// The `*` lets an empty string match, so an empty length passes validation and is later
        /// encoded as "0000".
        /// </summary>
        private readonly string numberPattern = "^[0-9]*$";
        private readonly string numberHexPattern = "^[a-fA-F0-9]*$";
        /// <summary>
        /// Number of send attempts made per command before giving up when no reply is received.
        /// </summary>
        private readonly int TIMEOUT_COUNT = 5;
        /// <summary>
        /// Newest log entry, created once per send attempt and inserted at index 0.
        /// </summary>
        private LogData logData = new LogData();
        /// <summary>
        /// Distinct raw commands sent through SendInputExecute, kept in the order they were first
        /// sent.
        /// </summary>
        private ObservableCollection<string> inputHistory = new ObservableCollection<string>();
        private VfdCommunicationTestTool vfdCommunicationTestTool;
        private Recorder recorder;
        private ICommand changeBaseCommand;
        private ICommand sendResultCommand;
        private ICommand sendInputCommand;
        private ICommand clearCommand;

        private CommunicationDevice selectDevice;
        private ModbusCommand selectModbusCommand;
        private string address;
        private string baseConverter;
        private string length;

        #endregion

        #region public Delegate

        internal Func<object, object, object> Closed;

        public Action Close;

        #endregion


        #region ICommand

        public ICommand ChangeBaseCommand
        {
            get
            {
                // Each command is created on first access and then reused.
                return changeBaseCommand ?? (changeBaseCommand = DelegateCommandFactory.Create(ChangeBaseExecute));
            }
        }



        public ICommand SendResultCommand
        {
            get
            {
                return sendResultCommand ?? (sendResultCommand = DelegateCommandFactory.Create(SendResultExecute));
            }
        }

        public ICommand SendInputCommand
        {
            get
            {
                return sendInputCommand ?? (sendInputCommand = DelegateCommandFactory.Create(SendInputExecute));
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                return clearCommand ?? (clearCommand = DelegateCommandFactory.Create(ClearExecute));
            }
        }

        #endregion


        #region Public Properties

        public ObservableCollection<string> InputHistory
        {
            get { return inputHistory; }
        }

        public ObservableCollection<CommunicationDevice> CommunicationDevice { get; set; }

        public ObservableCollection<ModbusCommand> ModbusCommand { get; set; }

        /// <summary>
        /// Changing the target device rebuilds Result, because the first byte is the VFD or PLC
        /// station ID.
        /// </summary>
        public CommunicationDevice SelectDevice
        {
            get
            {
                return selectDevice;
            }
            set
            {
                selectDevice = value;
                RaisePropertyChanged("SelectDevice");
                UpdateResult();
            }
        }

        public ModbusCommand SelectModbusCommand
        {
            get
            {
                return selectModbusCommand;
            }
            set
            {
                selectModbusCommand = value;
                RaisePropertyChanged("SelectModbusCommand");
                UpdateResult();
            }
        }


        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                // Normalises the hex text to at least four upper-case digits, e.g. "10" becomes
                // "0010" and "2100" stays "2100". Text that is not hex makes Convert throw before
                // the field changes. Values above FFFF keep all of their digits, so the request
                // string is no longer 12 characters.
                address = Convert.ToInt32(value, 16).ToString("X4");
                RaisePropertyChanged("Address");
                UpdateResult();
            }
        }


        /// <summary>
        /// Holds the register count as text in the current Base, decimal or hex.
        /// </summary>
        public string Length
        {
            get
            {
                return length;
            }
            set
            {
                //check data valid
                if (CheckDataValid(value))
                {
                    length = value;
                    RaisePropertyChanged("Length");
                    UpdateResult();
                }
            }
        }

        public string Result
        {
            get
            {
                return GetProperty(() => Result);
            }
            set
            {
                SetProperty(() => Result, value);
            }
        }

        public string InputCommand
        {
            get
            {
                return GetProperty(() => InputCommand);
            }
            set
            {
                SetProperty(() => InputCommand, value);
            }
        }

        public string Base
        {
            get
            {
                return baseConverter;
            }
            set
            {
                baseConverter = value;
                RaisePropertyChanged("Base");
                UpdateResult();
            }
        }

        public ObservableCollection<LogData> LogMessageList { get; set; }

        public ObservableCollection<ModbusReciveData> ModbusReciveDataList { get; set; }

        public object ContentId { get; set; }

        /// <summary>
        /// The PLC target can be chosen only when the tool both has a PLC function and has PLC
        /// communication enabled.
        /// </summary>
        public bool IsPlcCommunication
        {
            get
            {
                return vfdCommunicationTestTool.HasPlcFunction && vfdCommunicationTestTool.EnablePLCCommunacation;
            }
        }

        /// <summary>
        /// Index of the selected log row. Sends reset it to 0, the newest entry, and
        /// CopySendModbusxecute reads the row at this index.
        /// </summary>
        public int LogItemIndex
        {
            get
            {
                return GetProperty(() => LogItemIndex);
            }
            set
            {
                SetProperty(() => LogItemIndex, value);
            }
        }

        private bool canUseCommunicationTool = true;
        /// <summary>
        /// Bound to the panel's enabled state. It is switched off while another online, PLC or
        /// oscilloscope session is active or the link is down.
        /// </summary>
        public bool CanUseCommunicationTool
        {
            get
            {
                return canUseCommunicationTool;
            }
            set
            {
                canUseCommunicationTool = value;
                RaisePropertyChanged("CanUseCommunicationTool");
            }
        }

        #region Using Port

        public bool IsUsingEthernetPort
        {
            get
            {
                return ((vfdCommunicationTestTool.Device.Communication) as IVfdCommunication).IsUsingEthernetPort;
            }
        }

        #endregion

        #endregion

        #region Constructor


        /// <summary>
        /// Defaults are written to the backing fields rather than through the setters, so
        /// UpdateResult runs once here and not once per property. The recorder is attached to the
        /// Modbus connector that belongs to the device.
        /// </summary>
        public VfdCommunicationTestToolViewModel(VfdCommunicationTestTool vfdCommunicationTestTool)
        {
            this.vfdCommunicationTestTool = vfdCommunicationTestTool;
            base.Key = "BOP_COMMUNICATION_TEST_TOOL";
            base.Device = vfdCommunicationTestTool.Device;
            this.LogMessageList = new ObservableCollection<LogData>();
            this.ModbusReciveDataList = new ObservableCollection<ModbusReciveData>();
            // Both selection lists contain every value of their enum, in declaration order.
            this.CommunicationDevice = new ObservableCollection<PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.CommunicationDevice>(System.Enum.GetValues(typeof(PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.CommunicationDevice)).Cast<PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.CommunicationDevice>().ToList());
            this.ModbusCommand = new ObservableCollection<PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.ModbusCommand>(System.Enum.GetValues(typeof(PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.ModbusCommand)).Cast<PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.ModbusCommand>().ToList());
            this.baseConverter = "D";
            this.selectDevice = PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.CommunicationDevice.VFD;
            this.selectModbusCommand = PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.ModbusCommand.Read;
            this.length = "1";
            // Default start address, already in the four-digit hex form the Address setter
            // produces.
            this.address = "2100";
            UpdateResult();
            recorder = new Recorder(vfdCommunicationTestTool.Device.Communication.Setup.ModbusComm.Connector, 100, 100);

            // Must run after the fields are set, because the handlers read
            // vfdCommunicationTestTool.
            InitialCommEvent();
        }

        void VfdCommunicationTestTool_OnRemoveToolNode(object sender, EventArgs e)
        {
            base.Close();
        }

        #endregion

        #region Private Moethods



        /// <summary>
        /// Builds the request as a hex string of ID + function + address + quantity. For example,
        /// with station ID 1, a command value of 3, address "2100" and length "1" in decimal, the
        /// result is "01"+"03"+"2100"+"0001" = "010321000001", which Converter turns into 01 03 21
        /// 00 00 01.
        /// </summary>
        private void UpdateResult()
        {
            //Modbus RTU Format :slave address,function,starting address,quantity of register

            if (this.SelectDevice == 0)
            {
                // The command value is written with the "00" format, so it appears as two decimal
                // digits and not as hex. Convert.ToByte throws if the ID or command value exceeds
                // 255.
                this.Result = Convert.ToByte(vfdCommunicationTestTool.VfdID).ToString("X2") + Convert.ToByte(this.SelectModbusCommand).ToString("00") + this.Address + this.BaseConverter(this.Length);
            }
            else
            {
                if (this.SelectDevice == PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.CommunicationDevice.PLC)
                {
                    this.Result = Convert.ToByte(vfdCommunicationTestTool.PlcID).ToString("X2") + Convert.ToByte(this.SelectModbusCommand).ToString("00") + this.Address + this.BaseConverter(this.Length);
                }
            }
        }

        /// <summary>
        /// Turns 12 hex characters into 6 bytes, two characters per byte. A null string, or one of
        /// any other length, gives six zero bytes and is still sent. A pair that is not hex makes
        /// Convert.ToByte throw.
        /// </summary>
        private byte[] Converter(string converterString)
        {
            byte[] outputArray = new byte[6];
            if (converterString?.Length != 12)
            {
                return outputArray;
            }


            for (int i = 0; i < 6; i++)
            {
                outputArray[i] = Convert.ToByte(converterString.Substring(i * 2, 2), 16);
            }

            return outputArray;
        }

        /// <summary>
        /// Keeps only ASCII letters and digits and drops everything else. For example,
        /// BitConverter's "01-03-21" becomes "010321", and spaces typed into a command are removed.
        /// </summary>
        private string ClearJunkChar(string dataString)
        {
            string outputArray = string.Empty;
            if (string.IsNullOrEmpty(dataString))
            {
                return outputArray;
            }

            foreach (var c in dataString)
            {
                if ((c >= '0') && (c <= '9'))
                {
                    outputArray += c.ToString();
                }

                if ((c >= 'A') && (c <= 'Z'))
                {
                    outputArray += c.ToString();
                }

                if ((c >= 'a') && (c <= 'z'))
                {
                    outputArray += c.ToString();
                }
            }

            return outputArray;
        }

        /// <summary>
        /// Switches the base and converts the current length so the number it stands for stays the
        /// same. Decimal "20" becomes hex "14", and hex "1A" becomes decimal "26". Base is set
        /// first so that the Length setter checks the new text against the new base. Text that does
        /// not parse becomes 0.
        /// </summary>
        private void ChangeBaseExecute()
        {
            uint convertValue;
            if (Base == "D")
            {
                Base = "H";
                UInt32.TryParse(Length, out convertValue);
                Length = Convert.ToString(convertValue, 16).ToUpper();
            }
            else
            {
                Base = "D";
                int decimalValue;
                int.TryParse(Length, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out decimalValue);
                Length = decimalValue.ToString();
            }
        }

        /// <summary>
        /// Returns the length as the four-digit quantity field. In decimal mode "20" becomes "0014"
        /// and anything that does not parse becomes "0000". In hex mode the text is only
        /// left-padded, so "1A" becomes "001A" and longer text stays unchanged.
        /// </summary>
        private string BaseConverter(string dataString)
        {
            if (Base == "D")
            {
                int convertValue;
                if (Int32.TryParse(dataString, out convertValue))
                {
                    return ((uint)convertValue).ToString("X4");
                }
                else
                {
                    return "0000";

                }
            }
            else
            {
                return dataString.PadLeft(4, '0');
            }
        }

        /// <summary>
        /// Joins the buffers of all records, in list order, into one array. Each step reallocates
        /// the whole array.
        /// </summary>
        private byte[] GetTotalBuffer(IList<Recorder.RecordData> list)
        {
            byte[] buffer = new byte[] { };
            foreach (Recorder.RecordData record in list)
            {
                buffer = buffer.Concat(record.Buffer).ToArray();
            }

            return buffer;
        }
        #endregion

        #region Send Method


        /// <summary>
        /// Sends the request built from the current fields. Each attempt adds a new log entry at
        /// the top before sending, so an attempt with no reply still leaves an empty entry. The
        /// loop ends at the first non-null reply or after TIMEOUT_COUNT attempts.
        /// </summary>
        private void SendResultExecute()
        {
            for (int i = 0; i < TIMEOUT_COUNT; i++)
            {
                logData = new LogData();
                LogMessageList.Insert(0, logData);

                // Result holds only hex digits, so ClearJunkChar normally leaves it unchanged.
                // Converter then needs exactly 12 characters.
                byte[] sendArray = Converter(ClearJunkChar(this.Result));
                byte[] receiveArray;
                SendAndReciveCommand(sendArray, out receiveArray);
                
                if (receiveArray != null)
                {
                    break;
                }

            }

            LogItemIndex = 0;
        }

        /// <summary>
        /// Runs the clearing synchronously on the application dispatcher, so the bound collections
        /// change on the UI thread whichever thread raised the property change.
        /// </summary>
        private void CleanListData()
        {

            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                this.LogMessageList.Clear();
                this.ModbusReciveDataList.Clear();
            }));


        }
        

        /// <summary>
        /// Same retry loop as SendResultExecute, but the request is the user's raw input.
        /// Separators such as spaces or dashes are stripped, and the rest must come to 12 hex
        /// digits.
        /// </summary>
        private void SendInputExecute()
        {

            for (int i = 0; i < TIMEOUT_COUNT; i++)
            {
                logData = new LogData();
                LogMessageList.Insert(0, logData);

                byte[] sendArray = this.Converter(ClearJunkChar(this.InputCommand));
                byte[] receiveArray;
                SendAndReciveCommand(sendArray, out receiveArray);
                if (receiveArray != null)
                {
                    break;
                }
            }
            LogItemIndex = 0;

            // The input is added to the history once, whether or not any attempt got a reply.
            if (!inputHistory.Contains(InputCommand))
            {
                inputHistory.Add(InputCommand);
                RaisePropertyChanged("InputHistory");
            }
        }


        /// <summary>
        /// Clears only the log. Decoded register rows stay until the next read reply or until
        /// CleanListData runs.
        /// </summary>
        private void ClearExecute()
        {
            if (LogMessageList != null)
            {
                LogMessageList.Clear();
            }
        }

        /// <summary>
        /// Replaces every byte that is not an ASCII digit (48–57), upper-case letter (65–90) or
        /// lower-case letter (97–122) with 0, in place. For example, bytes 0x41 0x42 stay "AB",
        /// while 0x14 0x0C both become 0.
        /// </summary>
        private void ConvertASCII2VisibleChar(ref byte[] ascii)
        {
            for (int i = 0; i < ascii.Length; i++)
            {
                if ((ascii[i] >= 48 && ascii[i] <= 57)
                    || (ascii[i] >= 65 && ascii[i] <= 90)
                    || (ascii[i] >= 97 && ascii[i] <= 122)
                    )
                {

                }
                else
                {
                    ascii[i] = 0;
                }
            }
        }

        /// <summary>
        /// Leaves receiveArray null without sending when the device uses Ethernet and the
        /// connection check fails. The caller counts that as a failed attempt.
        /// </summary>
        private void SendAndReciveCommand(byte[] sendArray, out byte[] receiveArray)
        {
            receiveArray = null;
            if (vfdCommunicationTestTool.DeviceResource.Communication.IsEthernetInterface == true
                && vfdCommunicationTestTool.DeviceResource.Communication.CheckEthernetConnected() == false)
            {
                return;
            }


            vfdCommunicationTestTool.Device.Communication.Setup.ModbusComm.SendAndReceive(sendArray, SEND_ARRAY_LENGTH, out receiveArray);
            if (receiveArray != null)
            {
                // Writes the hex packets into the newest log entry, which the send loop inserted
                // just before this call.
                if (LogMessageList.Any())
                {
                    LogMessageList.First().SendLog = new Log() { Time = DateTime.Now.ToLongTimeString(), Packet = ClearJunkChar(BitConverter.ToString(sendArray)) };
                    LogMessageList.First().ReceiveLog = new Log() { Time = DateTime.Now.ToLongTimeString(), Packet = ClearJunkChar(BitConverter.ToString(receiveArray)) };
                }

                // Only read replies are decoded. Replies with any other function code are logged
                // but produce no register rows.
                if (receiveArray[MODBUS_ACTION_POSITION_INDEX] == READ)
                {
                    // Register rows are rebuilt from scratch for every read reply.
                    ModbusReciveDataList.Clear();
                    // Registers follow the byte count at index 3 onward, two bytes each. For
                    // example, reply 01 03 04 14 0C 00 01 has byte count 4, so there are 2 rows:
                    // "140C" gives decimal 5132 and binary 0001010000001100, and "0001" gives 1.
                    for (int i = 0; i < Convert.ToInt32(receiveArray[MODBUS_BYTES_COUNT_INDEX]) / 2; i++)
                    {

                        ModbusReciveData ifo = new ModbusReciveData()
                        {
                            Name = BitConverter.ToString(sendArray, 2, 2).Replace("-", "") + "H",//send command address
                            BinValue = Convert.ToString(Convert.ToUInt16(BitConverter.ToString(receiveArray, 2 * i + 3, 2).Replace("-", ""), 16), 2).PadLeft(16, '0'),
                            DecValue = Convert.ToUInt32(BitConverter.ToString(receiveArray, 2 * i + 3, 2).Replace("-", ""), 16).ToString(),//EX:140C
                            HexValue = BitConverter.ToString(receiveArray, 2 * i + 3, 2).Replace("-", "")
                        };

                        byte[] tempbyte = new byte[2];
                        Array.Copy(receiveArray, 2 * i + 3, tempbyte, 0, 2);
                        ConvertASCII2VisibleChar(ref tempbyte);
                        ifo.ASCII = System.Text.Encoding.GetEncoding("ascii").GetString(tempbyte);


                        this.ModbusReciveDataList.Add(ifo);

                        // Increments the low byte of the start address in the request so that the
                        // next row is named after the next register. This happens after the
                        // request was logged, so the log is unaffected.
                        sendArray[3]++;
                    }
                }

            }

        }



        #endregion

        #region Check Valid
        /// <summary>
        /// Decimal mode accepts only digits and hex mode accepts only 0-9 and a-f in either case.
        /// Both accept the empty string. On failure an error box is shown and false is returned.
        /// </summary>
        private bool CheckDataValid(string data)
        {
            if (Base == "D" && !Regex.IsMatch(data, numberPattern))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                return false;
            }
            else if (Base == "H" && !Regex.IsMatch(data, numberHexPattern))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        #endregion

        #region Override Method
        /// <summary>
        /// Detaches from the recorder instance currently held and from the tool's events so that
        /// the disposed panel no longer receives them.
        /// </summary>
        protected override void OnDispose()
        {
            recorder.ReceiveChanged -= Recorder_ReceiveChanged;
            recorder.SendChanged -= Recorder_SendChanged;



            if (vfdCommunicationTestTool != null)
            {
                this.vfdCommunicationTestTool.PropertyChanged -= VfdCommunicationTestTool_PropertyChanged;
                vfdCommunicationTestTool.OnRemoveToolNode -= VfdCommunicationTestTool_OnRemoveToolNode;
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Copies the send packet of the selected log row into the input box so it can be edited
        /// and sent again. A row without a send log clears the box. An index past the end of the
        /// list does nothing.
        /// </summary>
        public void CopySendModbusxecute()
        {
            if (LogMessageList.Count > LogItemIndex)
            {
                if (LogMessageList[LogItemIndex].SendLog != null)
                {
                    this.InputCommand = LogMessageList[LogItemIndex].SendLog.Packet;
                }
                else
                {
                    this.InputCommand = string.Empty;
                }
                RaisePropertyChanged("InputCommand");
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Each call adds another subscription, so it is called once, from the constructor.
        /// OnDispose removes the first two subscriptions.
        /// </summary>
        public void InitialCommEvent()
        {
            vfdCommunicationTestTool.PropertyChanged += VfdCommunicationTestTool_PropertyChanged;
            this.vfdCommunicationTestTool.OnRemoveToolNode += VfdCommunicationTestTool_OnRemoveToolNode;
            vfdCommunicationTestTool.DeviceResource.DeviceNameChanged += DeviceReource_DeviceNameChanged;
        }

        void DeviceReource_DeviceNameChanged(object sender, EventArgs e)
        {
   
        }

        #region Recorder result come
        /// <summary>
        /// Recorder Send
        /// </summary>
        /// <param name="data"></param>
        private void Recorder_SendChanged(object sender, Recorder.RecordData data)
        {
            if (LogMessageList.Any())
            {
                var checkIsSpecialConnectType = IsUsingEthernetPort;
                var checkIsAscii = vfdCommunicationTestTool.DeviceResource.Communication.Setup.SerialPortSetup.SetupData.Protocol == PelreLin.DranoVel.ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                var checkIsCommgr = vfdCommunicationTestTool.IsUseCommgr;
                var enableBypass = vfdCommunicationTestTool.DeviceResource.Communication.Setup.CommgrSetup.SetupData.EnableBypass;

                if(checkIsCommgr)
                {
                    byte[] routingPathHeader;
                    // The routing path header length returned here is skipped only when bypass is
                    // enabled.
                    var commgrLenth = ((vfdCommunicationTestTool.DeviceResource.Communication.Setup.ModbusComm.Protocol) as PelreLin.DranoVel.Communication.Protocol.CommgrRTU).GetRoutingPathHeader(out routingPathHeader);

                    int startIndex;
                    var startLength = 10;

                    if(enableBypass)
                    {
                        // For example, a 4-byte routing header with bypass on skips 14 bytes in
                        // total. Without bypass only the fixed 10 bytes are skipped.
                        startIndex = commgrLenth + startLength;
                    }
                    else
                    {
                        startIndex = startLength;
                    }

                    var startIndexArray = new byte[data.Buffer.Length - startIndex];
                    Array.ConstrainedCopy(data.Buffer, startIndex, startIndexArray, 0, data.Buffer.Length - startIndex);

                    LogMessageList.First().SendLog = new Log() { Time = data.Time.ToString(), Packet =ClearJunkChar(BitConverter.ToString(startIndexArray)) };
                    LogMessageList.First().ReceiveLog = new Log();

                }
                else if(checkIsSpecialConnectType)
                {
                    //this conect type, first 6 byte can not need.
                    var startIndex = 6;
                    var modbusDataArray = new byte[data.Buffer.Length - startIndex];
                    Array.ConstrainedCopy(data.Buffer, startIndex,modbusDataArray, 0, data.Buffer.Length-startIndex);

                    LogMessageList.First().SendLog = new Log() { Time = data.Time.ToString(), Packet = ClearJunkChar(BitConverter.ToString(modbusDataArray)) };
                    LogMessageList.First().ReceiveLog = new Log();
                }
                else if(checkIsAscii)
                {
                    // In ASCII mode the frame is already text, so it is decoded as characters, and
                    // ClearJunkChar drops the framing characters that are not alphanumeric.
                    LogMessageList.First().SendLog = new Log() { Time = data.Time.ToString(), Packet = ClearJunkChar(System.Text.Encoding.GetEncoding("ascii").GetString(data.Buffer)) };
                    LogMessageList.First().ReceiveLog = new Log();
                }
                else
                {
                    LogMessageList.First().SendLog = new Log() { Time = data.Time.ToString(), Packet = ClearJunkChar(BitConverter.ToString(data.Buffer)) };
                    LogMessageList.First().ReceiveLog = new Log();
                }

            }
        }


        /// <summary>
        /// Appends a captured incoming chunk to the newest entry's ReceiveLog, so a reply split
        /// over several chunks builds up into one packet. It needs ReceiveLog to exist already,
        /// which the send handler or SendAndReciveCommand provides. The mode checks follow the same
        /// order as the send side.
        /// </summary>
        private void Recorder_ReceiveChanged(object sender, Recorder.RecordData data)
        {


            if (LogMessageList.Any())
            {
                var checkIsSpecialConnectType = IsUsingEthernetPort;
                var checkIsAscii = vfdCommunicationTestTool.DeviceResource.Communication.Setup.SerialPortSetup.SetupData.Protocol == PelreLin.DranoVel.ProjectFile.Latest.ProtocolType.Modbus_ASCII;

                if (vfdCommunicationTestTool.IsUseCommgr)
                {
                    // Commgr replies skip only their first two bytes, unlike the longer prefix
                    // skipped on send.
                    var startIndex = 2;
                    var startIndexArray = new byte[data.Buffer.Length - startIndex];
                    Array.ConstrainedCopy(data.Buffer, startIndex, startIndexArray, 0, data.Buffer.Length - startIndex);

                    LogMessageList.First().ReceiveLog.Time = data.Time.ToString();
                    LogMessageList.First().ReceiveLog.Packet += ClearJunkChar(BitConverter.ToString(startIndexArray));
                }else if(checkIsSpecialConnectType)
                {
                    //this conect type, first 6 byte can not need.
                    var startIndex = 6;
                    var modbusDataArray = new byte[data.Buffer.Length - startIndex];
                    Array.ConstrainedCopy(data.Buffer, startIndex, modbusDataArray, 0, data.Buffer.Length - startIndex);

                    LogMessageList.First().ReceiveLog.Time = data.Time.ToString();
                    LogMessageList.First().ReceiveLog.Packet += ClearJunkChar(BitConverter.ToString(modbusDataArray));
                }else if(checkIsAscii)
                {
                    LogMessageList.First().ReceiveLog.Time = data.Time.ToString();
                    LogMessageList.First().ReceiveLog.Packet += ClearJunkChar(System.Text.Encoding.GetEncoding("ascii").GetString(data.Buffer));
                }
                else
                {
                    LogMessageList.First().ReceiveLog.Time = data.Time.ToString();
                    LogMessageList.First().ReceiveLog.Packet += ClearJunkChar(BitConverter.ToString(data.Buffer));
                }
               
            }

        }
        #endregion

        #region Changed

        /// <summary>
        /// The sender parameter hides the field of the same name, and all checks here use the
        /// sender. Events from any other type are ignored.
        /// </summary>
        private void VfdCommunicationTestTool_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            VfdCommunicationTestTool vfdCommunicationTestTool = sender as VfdCommunicationTestTool;
            if (vfdCommunicationTestTool == null)
            {
                return;
            }

            if (e.PropertyName == "IsOnline")
            {
                // While the tool is online the panel is disabled and its lists are cleared,
                // because the link is in use elsewhere.
                if (vfdCommunicationTestTool.IsOnline)
                {
                    CanUseCommunicationTool = false;
                    CleanListData();

                }
                else
                {
                    CanUseCommunicationTool = true;

                }

            }
            else if(e.PropertyName == "IsPLCOnline")
            {
                if (vfdCommunicationTestTool.IsPLCOnline)
                {
                    CanUseCommunicationTool = false;
                    CleanListData();

                }
                else
                {
                    CanUseCommunicationTool = true;

                }
            }
            else if (e.PropertyName == "IsConnected")
            {
                if (vfdCommunicationTestTool.IsConnected)
                {
                    CanUseCommunicationTool = true;
                    // A new recorder is created on every reconnect, attached to the connector
                    // current at that time.
                    recorder = new Recorder(vfdCommunicationTestTool.Device.Communication.Setup.ModbusComm.Connector, 100, 100);
                }
                else
                {
                    CanUseCommunicationTool = false;
                    CleanListData();
                }

                RaisePropertyChanged("IsPlcCommunication");
                // If the PLC target is no longer available after a connection change, the
                // selection falls back to VFD, which also rebuilds Result with the VFD ID.
                if (!IsPlcCommunication)
                {
                    this.SelectDevice = PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool.CommunicationDevice.VFD;
                }
            }

            else if (e.PropertyName == "IsOscilloscopeCapturing")
            {

                if (vfdCommunicationTestTool.IsOscilloscopeCapturing)
                {
                    CanUseCommunicationTool = false;
                    CleanListData();
                    
                }
                else
                {
                    CanUseCommunicationTool = true;
                    // Ending an oscilloscope capture re-enables the panel and attaches a new
                    // recorder, just like a reconnect.
                    recorder = new Recorder(vfdCommunicationTestTool.Device.Communication.Setup.ModbusComm.Connector, 100, 100);
                }
            }
        }
        #endregion
        #endregion
    }
}
