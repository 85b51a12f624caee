/*
 * Runs a monitoring (scope) session with a drive over its serial port and turns the streamed
 * samples into per-channel data. One shared Configure object holds the port, the Modbus wrapper,
 * the device info, the channel tables and the error state, and is handed to the protocol service,
 * the sampling task, the routine and the parser. GetDefaultTables and StartMonitor both flush the
 * port and run the handshake, which moves the port to the device's high-speed 8N1 RTU settings.
 * GetDefaultTables then reads the tables and quits, while StartMonitor sends the channel layout
 * and starts the sampling task and routine, after which GetChannelData returns parsed samples
 * until QuitMNTR. Failures are recorded in configure.ErrorState, copied to the out parameter and
 * written as a JSON log, and the saved port settings are put back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using PelreLin.CYVORA.Communication;

namespace MNTR_Library
{
    public class MNTR_Service : ModuleLogBase
    {
        /// <summary>
        /// Built in InitMNTRPortAndCmdQueue around the same command queue as the port, and rebuilt
        /// whenever SetConnector runs.
        /// </summary>
        private SampleDataTask sampleDataTask;
        private IChannelDataParser channelDataParser;
        private MNTR_Routine mntr_Routine;
        /// <summary>
        /// Starts as an MNTR1_0_Service. InitHandShake replaces it with the service that matches
        /// the protocol version the device reports.
        /// </summary>
        private IMNTR_Serivce mntrSer;
        private Configure configure;

        /// <summary>
        /// A null port gives false rather than throwing. The flag is set elsewhere and cleared by
        /// SetScopeToLowSpdMode.
        /// </summary>
        public bool IsScopeMode => configure.mntr_port != null ? configure.mntr_port.isScopeMode : false;

        /// <summary>
        /// SetCustomVariables reads these lists only when the device reports MNTR1_0. They must be
        /// filled before SetDefaultVariable is called.
        /// </summary>
        public List<CustomVariableInfo_MNTR1> CustomVariableInfo_MNTR1s = new List<CustomVariableInfo_MNTR1>();
        public List<CustomVariableInfo_MNTR2> CustomVariableInfo_MNTR2s = new List<CustomVariableInfo_MNTR2>();

        /// <summary>
        /// The port must be set before InitModbusType, because ModbusTypeParser wraps
        /// configure.mntr_port in the new Modbus object.
        /// </summary>
        public MNTR_Service(VFDUartConnector vfdConnector, ModbusType modbusType)
        {
            configure = new Configure();

            InitMNTRPortAndCmdQueue(vfdConnector);
            InitModbusType(modbusType);
            mntrSer = new MNTR1_0_Service(configure);
            channelDataParser = new ChannelDataParser_Original(configure);

            // The default log root is a folder under the user's local application data. SetLogPath
            // can replace it.
            DirectoryRootPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Contoso Drives";
            DirectoryName = "MNTR_LogFiles";
        }

        private void InitMNTRPortAndCmdQueue(VFDUartConnector vfdConnector)
        {
            CmdQueueProcessor cmdQueue = new CmdQueueProcessor();
            // The port must actually be an MNTRSerialPort, because the `as` cast gives null for
            // any other type and the assignment on the next line would then throw.
            ISerialPort vfd_Port = vfdConnector.GetISerialPort();

            //mntr
            configure.mntr_port = vfd_Port as MNTRSerialPort;
            configure.mntr_port.cmdQueue = cmdQueue;
            // The sampling task, the routine and the port all share one command queue.
            // SetScopeToLowSpdMode is passed to the task as a callback.
            sampleDataTask = new SampleDataTask(configure, cmdQueue, SetScopeToLowSpdMode);
            mntr_Routine = new MNTR_Routine(configure, cmdQueue);

            // Takes a snapshot before anything changes the port, so SetOriginalCommSetting can
            // restore these values after the handshake has switched to high speed.
            SaveOriginalCommSetting(vfd_Port);
        }

        private void InitModbusType(ModbusType modbusType)
        {
            // The valid flag is not checked. For a ModbusType other than ASCII or RTU, commIO
            // becomes null.
            var (valid, v) = ModbusTypeParser(modbusType);
            var commIO = v;
            configure.commIO = commIO;

            // The type is saved so SetOriginalCommSetting and SetConnector can rebuild a matching
            // commIO later.
            SaveOriginalModbusSetting(modbusType);
        }

        /// <summary>
        /// Clears the scope flag first, so IsScopeMode, GetChannelData and GetSampleTime treat the
        /// session as ended. It then stops both background workers and puts the port back to its
        /// saved settings.
        /// </summary>
        private void SetScopeToLowSpdMode()
        {
            configure.mntr_port.isScopeMode = false;
            sampleDataTask.Stop();
            mntr_Routine.Stop();
            SetOriginalCommSetting();
        }

        private bool TestSlowSpeed()
        {
            ClearSerialPortBuffer();
            bool rsp = false;

            byte testData2 = 0x08;
            int rxCnt2 = 8;
            List<byte> tx2 = new List<byte>() { 0xFF, testData2, 0x12, 0x34, 0x12, 0x34 };
            byte[] OriginalTxPacket = configure.commIO.Send(tx2);
            configure.commIO.CalcCheckSumStartIndex = 0;
            var (status2, rx2) = configure.commIO.Recv(rxCnt2);
            var (status3, rx3) = configure.commIO.RawToServiceData(status2, rx2);
            if (status3 == Status.Pass)
            {
                if (tx2.SequenceEqual(rx3.Take(6)))
                {
                    rsp = true;
                }
            }

            return rsp;
        }

        private void SaveOriginalCommSetting(ISerialPort mntr_port)
        {
            configure.Original_ComSetting.DataBits = mntr_port.DataBits;
            configure.Original_ComSetting.BaudRate = mntr_port.BaudRate;
            configure.Original_ComSetting.Parity = mntr_port.Parity;
            configure.Original_ComSetting.StopBits = mntr_port.StopBits;
        }

        private void SaveOriginalModbusSetting(ModbusType modbusType)
        {
            configure.Original_ComSetting.ModbusType = modbusType;
        }

        /// <summary>
        /// Creates a new Modbus wrapper from the saved type instead of reusing the earlier one.
        /// This drops the RTU wrapper that the handshake installed.
        /// </summary>
        private void SetOriginalCommSetting()
        {
            configure.mntr_port.DataBits = configure.Original_ComSetting.DataBits;
            configure.mntr_port.BaudRate = configure.Original_ComSetting.BaudRate;
            configure.mntr_port.Parity = configure.Original_ComSetting.Parity;
            configure.mntr_port.StopBits = configure.Original_ComSetting.StopBits;
            configure.commIO = ModbusTypeParser(configure.Original_ComSetting.ModbusType).Item2;
        }

        /// <summary>
        /// Uses the baud rate read by command 0x76. If that rate is not positive, the port is set
        /// to 1 and the method returns false, so state sta4 of the handshake retries it and in the
        /// end fails with SetHighSpeed.
        /// </summary>
        private bool SetHighSpeedCommSetting()
        {
            configure.mntr_port.DataBits = 8;
            if (configure.MNTR_Info.Baudrate > 0)
            {
                configure.mntr_port.BaudRate = configure.MNTR_Info.Baudrate;
            }
            else
            {
                configure.mntr_port.BaudRate = 1;
                return false;
            }
            configure.mntr_port.Parity = Parity.None;
            configure.mntr_port.StopBits = StopBits.One;
            // High-speed mode always uses RTU, whatever Modbus type the user configured.
            configure.commIO = ModbusTypeParser(ModbusType.RTU).Item2;
            return true;
        }

        /// <summary>
        /// TargetChSettings collects the user and custom variables. TargetChSettings2 holds them
        /// after oversize types are split, and TargetChSettings3 is the final list with one entry
        /// per channel.
        /// </summary>
        private void ResetChannelSetting()
        {
            configure.TargetChSettings.Clear();
            configure.TargetChSettings2.Clear();
            configure.TargetChSettings3.Clear();
        }

        private bool SetDefaultTables()
        {
            foreach (var item in configure.UserSettingDefaultVariable)
            {
                // A default variable with TargetChannel 0 is not placed on any channel.
                if (item.TargetChannel == 0)
                {
                    continue;
                }
                else configure.TargetChSettings.Add(item);
            }

            return true;
        }

        /// <summary>
        /// Which custom list is used depends on configure.MNTR_Info.Version, which is only valid
        /// after a 0x76 read. Any other version adds no custom variables. MNTR1 entries carry
        /// AddressPage, and MNTR2 entries carry MultiTransportStation and CPU.
        /// </summary>
        private bool SetCustomVariables()
        {
            bool rsp = false;

            if (configure.MNTR_Info.Version == ProtocolVersion.MNTR1_0) //MNTR1.0
            {
                foreach (var item in CustomVariableInfo_MNTR1s)
                {
                    var _item = new DefaultVariableInfo();
                    _item.VariableType = item.VariableType;
                    _item.TargetChannel = item.TargetChannel;
                    _item.AddressPage = item.AddressPage;
                    _item.Address = item.Address;
                    configure.TargetChSettings.Add(_item);
                }
            }
            else if (configure.MNTR_Info.Version == ProtocolVersion.MNTR2_0) //MNTR2.0
            {
                foreach (var item in CustomVariableInfo_MNTR2s)
                {
                    var _item = new DefaultVariableInfo();
                    _item.VariableType = item.VariableType;
                    _item.TargetChannel = item.TargetChannel;
                    _item.Address = item.Address;
                    _item.MultiTransportStation = item.MultiTransportStation;
                    _item.CPU = item.CPU;
                    configure.TargetChSettings.Add(_item);
                }
            }

            return rsp;
        }

        private void SortTargetChn()
        {
            // The sort is ascending by channel, which SplitOverSizeType and FillTargetChn rely on.
            // List.Sort is not stable, so entries that share a channel may swap places.
            configure.TargetChSettings.Sort((a, b) => a.TargetChannel.CompareTo(b.TargetChannel));
        }

        /// <summary>
        /// A type that needs more than one channel is spread over consecutive channels. Example: a
        /// variable on channel 3 at address A whose type counts as 2 channels becomes channel 3 at
        /// A with its type, then channel 4 at A plus the step, marked DBNull.
        /// </summary>
        private void SplitOverSizeType()
        {
            var common = new MNTR_Common();
            var dataMap = new DataMap();

            foreach (var item in configure.TargetChSettings)
            {
                for (byte i = 0; i < common.CalcTotalSetChannelCount(item.VariableType); i++)
                {
                    // CPU >> 7 keeps only the top bit of the byte, so the step table is indexed
                    // with 0 or 1.
                    byte addStep = dataMap.Cmd0x75_CPU_Address_Step[(byte)(item.CPU >> 7)];
                    var _item = new DefaultVariableInfo()
                    {
                        TargetChannel = (byte)(item.TargetChannel + i),
                        AddressPage = item.AddressPage,
                        Address = (uint)(item.Address + (i * addStep)),
                        MultiTransportStation = item.MultiTransportStation,
                        CPU = item.CPU,
                    };

                    // Only the first slot keeps the real type. DBNull marks the following slots as
                    // continuations of that variable.
                    if (i == 0)
                        _item.VariableType = item.VariableType;
                    else
                        _item.VariableType = typeof(System.DBNull);

                    configure.TargetChSettings2.Add(_item);
                }
            }
        }

        private void FillTargetChn()
        {
            // The highest channel in use comes from the last entry, which is correct because the
            // list was sorted first. An empty list makes Last() throw, and SetDefaultVariable
            // reports that as ErrorState.Exception.
            byte hav_setTargetChn = configure.TargetChSettings2.Last().TargetChannel;
            var common = new MNTR_Common();
            int vacancy_targetChn = common.GetMaxScopeChnNum(hav_setTargetChn);

            DefaultVariableInfo fillData;
            // Builds a slot for every channel numbered 1 to N, filled from the first variable of
            // the first default table. GetDefaultTables must therefore have loaded DefaultTables
            // beforehand.
            for (byte i = 0; i < vacancy_targetChn; i++)
            {
                fillData = new DefaultVariableInfo()
                {
                    Address = configure.DefaultTables[0].ListDefaultVariableInfo[0].Address,
                    AddressPage = configure.DefaultTables[0].ListDefaultVariableInfo[0].AddressPage,
                    CPU = configure.DefaultTables[0].ListDefaultVariableInfo[0].CPU,
                    MultiTransportStation = configure.DefaultTables[0].ListDefaultVariableInfo[0].MultiTransportStation,
                    VariableType = configure.DefaultTables[0].ListDefaultVariableInfo[0].VariableType,
                };
                configure.TargetChSettings3.Add(fillData);
                configure.TargetChSettings3[i].TargetChannel = (byte)(i + 1);
            }

            // Each real entry replaces the filler at index channel minus 1. Example: N = 4 with
            // entries on channels 1 and 3 leaves filler on channels 2 and 4. A channel above N
            // throws.
            foreach (var item in configure.TargetChSettings2)
            {
                configure.TargetChSettings3[item.TargetChannel - 1] = item;
            }
        }

        /// <summary>
        /// sta1，sta2，sta3 may loop
        /// sta1：cmd0x76→cmd0x79ff→cmd0x70
        /// sta4：high speed
        /// sta5：cmd0x08
        /// pass：cmd0x74
        /// </summary>
        /// <returns></returns>
        private (bool, ErrorState) InitHandShake()
        {
            // SM_State remembers the state of the previous pass, and currState is the state to run
            // next. The two are compared after each pass to count retries.
            SM SM_State = SM.sta1;
            var currState = SM.sta1;
            int loop = 1;

            while (true)
            {
                #region sm
                switch (currState)
                {
                    case SM.sta1:
                        configure.ErrorState = ErrorState.Cmd0x76;
                        if (mntrSer.Cmd0x76_ReadMNTR_Info())
                        {
                            // An unknown version leaves currState at sta1, so the read is retried.
                            if (configure.MNTR_Info.Version == ProtocolVersion.MNTR1_0)
                            {
                                mntrSer = new MNTR1_0_Service(configure);
                                currState = SM.sta3;
                            }
                            else if (configure.MNTR_Info.Version == ProtocolVersion.MNTR2_0)
                            {
                                mntrSer = new MNTR2_0_Service(configure);
                                currState = SM.sta3;
                            }
                            else if (configure.MNTR_Info.Version == ProtocolVersion.MNTR3_0)
                            {
                                mntrSer = new MNTR3_0_Service(configure);
                                currState = SM.sta2;
                            }
                        }
                        break;
                    // Only the MNTR3_0 service gets here. This state does not set ErrorState, so a
                    // failure is reported as Cmd0x76.
                    case SM.sta2:
                        List<byte> supportList;
                        var mntr3 = mntrSer as MNTR3_0_Service;
                        if (mntr3.Cmd0x79FF_ReadSupportFunctionList(out supportList))
                        {
                            SettingSupportList(supportList);
                            currState = SM.sta3;
                        }
                        break;
                    case SM.sta3:
                        configure.ErrorState = ErrorState.Cmd0x70;
                        if (mntrSer.Cmd0x70_AskHighSpeedMode())
                        {
                            // Relies on the enum order sta3, sta4, sta5, pass.
                            currState++;
                        }
                        break;
                    case SM.sta4:
                        configure.ErrorState = ErrorState.SetHighSpeed;
                        if (SetHighSpeedCommSetting())
                        {
                            currState++;
                        }
                        break;
                    case SM.sta5:
                        configure.ErrorState = ErrorState.Cmd0x08;
                        // The connect test always runs over a new RTU wrapper on the port, which
                        // was already reconfigured to high speed in sta4.
                        configure.commIO = new ModbusRTU(configure.mntr_port);
                        if (mntrSer.Cmd0x08_ConnectTest())
                        {
                            currState++;
                        }
                        break;
                    case SM.pass:
                        configure.ErrorState = ErrorState.Cmd0x74_1;
                        if (mntrSer.Cmd0x74_ConfirmCheckSumType())
                        {
                            return (true, ErrorState.None);
                        }
                        break;
                    default:
                        return (false, ErrorState.OutRange);
                }
                #endregion

                #region retry or timeout
                // Each state gets three attempts. Trace: the first failure moves loop from 1 to 2,
                // the second from 2 to 3, and the third leaves the loop. Moving to a new state
                // resets the count to 1.
                if (SM_State != currState)
                {
                    SM_State = currState;
                    loop = 1;
                }
                else
                {
                    if (loop < 3)
                    {
                        loop++;
                        // The 500 ms pause is skipped only while the 0x08 connect test is
                        // retrying.
                        if (configure.ErrorState != ErrorState.Cmd0x08)
                            Thread.Sleep(500); //waiting for MNTR1.0 recovery from wrong com
                    }
                    else break;
                }
                #endregion
            }

            // This point is reached only after a state has used up its attempts, and the result
            // carries the ErrorState that state set.
            if (currState != SM.pass)
            {
                return (false, configure.ErrorState);
            }

            return (false, configure.ErrorState);
        }

        /// <summary>
        /// Byte 1 of the list sets LenInfoSize when it is 0 or 1, and any other value leaves it
        /// unchanged. Byte 2 picks the routine's task type. The list must have at least three
        /// bytes, or the byte 2 read throws.
        /// </summary>
        private void SettingSupportList(List<byte> supportList)
        {
            int SubFunc_delay_page = 1;
            if (supportList.Count > SubFunc_delay_page)
            {
                if (supportList[SubFunc_delay_page] == 0)
                {
                    configure.LenInfoSize = 0;
                }
                else if (supportList[SubFunc_delay_page] == 1)
                {
                    configure.LenInfoSize = supportList[SubFunc_delay_page];
                }
            }

            int SubFunc_modbus_ctrl = 2;
            if (supportList[SubFunc_modbus_ctrl] == 0)
            {
                mntr_Routine.TaskType = MNTR_Routine.TaskTypeEnum.Modbus;
            }
            else if (supportList[SubFunc_modbus_ctrl] == 1)
            {
                mntr_Routine.TaskType = MNTR_Routine.TaskTypeEnum.FF79Sub01;
            }
        }

        /// <summary>
        /// Discards both buffers and waits 50 ms, and repeats while new input arrived during the
        /// wait. The method does not return while the device keeps sending.
        /// </summary>
        private void ClearSerialPortBuffer()
        {
            do
            {
                configure.mntr_port.DiscardInBuffer();
                configure.mntr_port.DiscardOutBuffer();
                Thread.Sleep(50);
            } while (configure.mntr_port.BytesToRead > 0);
        }

        /// <summary>
        /// Each call creates a new wrapper bound to whatever port is current at that moment.
        /// </summary>
        private (bool, ICommIO) ModbusTypeParser(ModbusType modbusType)
        {
            if (modbusType == ModbusType.ASCII)
            {
                return (true, new ModbusASCII(configure.mntr_port));
            }
            else if (modbusType == ModbusType.RTU)
            {
                return (true, new ModbusRTU(configure.mntr_port));
            }
            return (false, null);
        }

        /// <summary>
        /// Collects the port's traffic log, the error state, the channel tables and the sampling
        /// and parser debug buffers into one indented JSON record. Exception text, if any, is
        /// placed before the JSON, and the result is saved through SaveLogMessage.
        /// </summary>
        private void LogImportantInfo(Exception ex = null)
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Start Time", typeof(string));
            dataTable.Columns.Add("End Time", typeof(string));
            dataTable.Columns.Add("Duration", typeof(double));
            dataTable.Columns.Add("LogType", typeof(string));
            dataTable.Columns.Add("Info", typeof(string));
            dataTable.Columns.Add("Status", typeof(string));
            dataTable.Columns.Add("Packet", typeof(string));

            var list = configure.mntr_port.GetLogData();
            foreach (var item in list)
            {
                var previousLog = dataTable.NewRow();
                // Times use the invariant culture with colons between every field, for example
                // 13:05:09:1234.
                previousLog["Start Time"] = item.Start.ToString("HH':'mm':'ss':'ffff", CultureInfo.InvariantCulture.DateTimeFormat);
                previousLog["End Time"] = item.End.ToString("HH':'mm':'ss':'ffff", CultureInfo.InvariantCulture.DateTimeFormat);
                previousLog["Duration"] = item.Duration_ms;
                previousLog["LogType"] = item.LogType.ToString();
                previousLog["Info"] = item.Info;
                previousLog["Status"] = item.Status;
                if (item.Data != null)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (var data in item.Data)
                    {
                        // Packet bytes are written as two-digit hex followed by a space, so bytes
                        // 0x01 and 0xA0 become "01 A0 ".
                        stringBuilder.Append(data.ToString("X2") + " ");
                    }
                    previousLog["Packet"] = stringBuilder;
                }
                dataTable.Rows.Add(previousLog);
            }

            var datalog = new
            {
                ErrorState = configure.ErrorState.ToString(),
                PortLogDataTable = dataTable,
                DefaultTable = configure.DefaultTables,
                FillDefaultTable = configure.TargetChSettings,
                FillDefaultTable2 = configure.TargetChSettings3,
                DebugListInt = sampleDataTask.debugList,
                DebugDataTable = GetPacketDataTableString(sampleDataTask.debugListArr),
                OptimizeParse = GetPacketDataTableString((channelDataParser as ChannelDataParser_Original).DebugList),
            };
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(datalog, Newtonsoft.Json.Formatting.Indented);
            if (ex != null)
            {
                json = ex.ToString() + json;
            }

            SaveLogMessage(json);
        }

        private DataTable GetPacketDataTableString(List<byte[]> list)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("Packet", typeof(string));

            foreach (var item in list)
            {
                var packet = dataTable.NewRow();

                // A null array still adds a row, and its Packet cell stays empty.
                if (item != null)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (var data in item)
                    {
                        stringBuilder.Append(data.ToString("X2") + " ");
                    }
                    packet["Packet"] = stringBuilder;
                }

                dataTable.Rows.Add(packet);
            }

            return dataTable;
        }

        private enum SM
        {
            /// <summary>
            /// Numbering starts at 1 and the states are contiguous, because InitHandShake moves
            /// forward with ++.
            /// </summary>
            sta1 = 1,
            sta2,
            sta3,
            sta4,
            sta5,
            pass,
        }

        /// <summary>
        /// Keeps the shared state and the caller's out value identical. Later calls such as
        /// GetChannelData rely on the shared copy.
        /// </summary>
        private void SyncErrorState(out ErrorState LocalState, ErrorState Setting)
        {
            configure.ErrorState = Setting;
            LocalState = Setting;
        }

        private bool SetErrorState(ErrorState Setting)
        {
            if (configure.ErrorState != ErrorState.None)
            {
                return false;
            }
            configure.ErrorState = Setting;
            return true;
        }

        /// <summary>
        /// Replaces commIO and the saved Modbus type. The port's serial settings are not changed.
        /// </summary>
        public bool SetProtocol(ModbusType modbusType, out ErrorState errorState)
        {
            try
            {
                InitModbusType(modbusType);

                SyncErrorState(out errorState, ErrorState.None);
                return true;
            }
            catch (Exception ex)
            {
                SyncErrorState(out errorState, ErrorState.Exception);
                LogImportantInfo(ex);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the command queue, sampling task and routine for the new port, without starting
        /// them, and saves the new port's settings. commIO is recreated because the old wrapper is
        /// bound to the previous port.
        /// </summary>
        public bool SetConnector(VFDUartConnector connector, out ErrorState errorState)
        {
            try
            {
                if (connector != null)
                {
                    InitMNTRPortAndCmdQueue(connector);
                    configure.commIO = ModbusTypeParser(configure.Original_ComSetting.ModbusType).Item2;

                    SyncErrorState(out errorState, ErrorState.None);
                    return true;
                }

                SyncErrorState(out errorState, ErrorState.Not_MNTR_SerialPort);
                return false;
            }
            catch (Exception ex)
            {
                SyncErrorState(out errorState, ErrorState.Exception);
                LogImportantInfo(ex);
                return false;
            }
        }

        public void SetMaxSampleDataBuffer(int value)
        {
            sampleDataTask.MaxSampleDataBuffer = value;
        }

        /// <summary>
        /// The list is stored before the try, so it is kept even if building the channel tables
        /// throws. The steps must run in this order: each reads the list the previous one filled,
        /// and FillTargetChn needs DefaultTables and, for custom variables, MNTR_Info.Version.
        /// </summary>
        public bool SetDefaultVariable(List<DefaultVariableInfo> DefaultVariables, out ErrorState errorState)
        {
            configure.UserSettingDefaultVariable = DefaultVariables;

            try
            {
                ResetChannelSetting();
                SetDefaultTables();
                SetCustomVariables();
                SortTargetChn();
                SplitOverSizeType();
                FillTargetChn();

                SyncErrorState(out errorState, ErrorState.None);
                return true;
            }
            catch (Exception ex)
            {
                SyncErrorState(out errorState, ErrorState.Exception);
                LogImportantInfo(ex);
                return false;
            }
        }

        public bool GetMNTRInfo(out MNTR_Info Info, out ErrorState errorState)
        {
            try
            {
                // Uses the current service and commIO as they stand. Before any handshake, that is
                // the MNTR1_0 service over the user's Modbus settings.
                if (mntrSer.Cmd0x76_ReadMNTR_Info())
                {
                    Info = configure.MNTR_Info;

                    SyncErrorState(out errorState, ErrorState.None);
                    return true;
                }

                Info = new MNTR_Info();
                SyncErrorState(out errorState, ErrorState.Cmd0x76);
                LogImportantInfo();
                return false;
            }
            catch (Exception ex)
            {
                Info = new MNTR_Info();
                SyncErrorState(out errorState, ErrorState.Exception);
                LogImportantInfo(ex);
                return false;
            }
        }

        public bool GetDefaultTables(out List<DefaultTable> DefaultTables, out ErrorState errorState)
        {
            Exception ex = null;
            DefaultTables = null;
            // A stale error would otherwise make the finally block log a success.
            configure.ErrorState = ErrorState.None; //clear error state

            var logSwitch = true;
            try
            {
                ClearSerialPortBuffer();
                var (res, state) = InitHandShake();
                errorState = state;
                if (res == false)
                {
                    SyncErrorState(out errorState, errorState);
                    return false;
                }

                // Cmd0x74_2 tells a failed table read apart from a failed checksum confirmation,
                // which is reported as Cmd0x74_1.
                if (mntrSer.Cmd0x74_ReadDefaultTable() == false)
                {
                    SyncErrorState(out errorState, ErrorState.Cmd0x74_2);
                    return false;
                }

                if (QuitMNTR(out errorState) == false)
                {
                    // QuitMNTR logs its own failure, so logging is turned off here to avoid a
                    // second record.
                    logSwitch = false;
                    return false;
                }

                SyncErrorState(out errorState, ErrorState.None);
                DefaultTables = configure.DefaultTables;
                return true;
            }
            catch (Exception caughtException)
            {
                ex = caughtException;
                SyncErrorState(out errorState, ErrorState.Exception);
                return false;
            }
            finally
            {
                if (configure.ErrorState != ErrorState.None || ex != null)
                {
                    if (logSwitch)
                    {
                        LogImportantInfo(ex);
                    }
                }
                // Runs on every path, so the port always ends at the user's settings. On success
                // QuitMNTR has already restored them once.
                SetOriginalCommSetting();
            }
        }

        public bool StartMonitor(out ErrorState errorState)
        {
            configure.ErrorState = ErrorState.None; //clear error state
            Exception ex = null;

            try
            {
                ClearSerialPortBuffer();
                var (res, state) = InitHandShake();
                errorState = state;
                if (res == false)
                {
                    SyncErrorState(out errorState, errorState);
                    return false;
                }

                // The channel layout is sent before the start command, which uses the tables built
                // by SetDefaultVariable.
                if (mntrSer.Cmd0x75_SetChannel() == false)
                {
                    SyncErrorState(out errorState, ErrorState.Cmd0x75);
                    return false;
                }

                if (mntrSer.Cmd0x71_StartMNTR() == false)
                {
                    SyncErrorState(out errorState, ErrorState.Cmd0x71);
                    return false;
                }

                // On success the port is left at the high-speed settings, and only QuitMNTR or the
                // low-speed callback restores them.
                sampleDataTask.Start();
                mntr_Routine.Start();
                SyncErrorState(out errorState, ErrorState.None);
                return true;
            }
            catch (Exception catchedEx)
            {
                SyncErrorState(out errorState, ErrorState.Exception);
                ex = catchedEx;
                return false;
            }
            finally
            {
                if (configure.ErrorState != ErrorState.None || ex != null)
                {
                    LogImportantInfo(ex);
                    // On failure the method waits one second before restoring the port settings.
                    Thread.Sleep(1000);
                    SetOriginalCommSetting();
                }
            }
        }

        /// <summary>
        /// Sends the same read maxTest times over the current commIO and returns the fraction that
        /// passed, for example 47 of 50 gives 0.94. A maxTest of 0 gives 0/0, which is NaN as a
        /// float.
        /// </summary>
        public float StartPerformanceTest(UInt16 parameter, Int32 maxTest)
        {
            var util = new ModbusCommon(configure.commIO);
            configure.commIO.CalcCheckSumStartIndex = 0;

            UInt16 passCnt = 0;

            for (int i = 0; i < maxTest; i++)
            {
                var (status, buf) = util.Cmd_Read(parameter, 1, 5);
                if (status == Status.Pass)
                    passCnt += 1;
            }

            return (float)passCnt / (float)maxTest;
        }

        public bool QuitMNTR(out ErrorState errorState)
        {
            Exception ex = null;
            SyncErrorState(out errorState, ErrorState.None);

            try
            {
                mntr_Routine.Stop();
                // With integer division, 1050 / 100 gives 10 attempts, 100 ms apart.
                for (int Delay4Stop = 100, retryCnt = 0; retryCnt < 1050 / Delay4Stop; retryCnt++)
                {
                    if (mntrSer.BackToOriginalSpeed())
                    {
                        SetScopeToLowSpdMode();
                        return true;
                    }

                    Thread.Sleep(Delay4Stop);

                    // Also stops if scope mode was ended elsewhere meanwhile, for example through
                    // the callback given to the sampling task.
                    if (IsScopeMode == false)
                        return true;
                }

                // Even when the device never confirms, the service is forced into low-speed mode
                // and the call reports success. Only an exception makes it return false.
                SetScopeToLowSpdMode();
                return true;
            }
            catch (Exception exx)
            {
                SyncErrorState(out errorState, ErrorState.Exception);
                ex = exx;
            }
            finally
            {
                if (configure.ErrorState != ErrorState.None)
                {
                    // After an exception, the routine is stopped again and the method waits 1050
                    // ms before writing the log.
                    mntr_Routine.Stop();
                    Thread.Sleep(1050);
                    LogImportantInfo(ex);
                }
                SetOriginalCommSetting(); //align user setting
            }

            return false;
        }

        /// <summary>
        /// return null if not in MNTR Scope mode
        /// </summary>
        /// <param name="channelDatas"></param>
        /// <param name="errorState"></param>
        /// <returns></returns>
        public bool GetChannelData(out List<PCSampleOnceScopeData> channelDatas, out ErrorState errorState)
        {
            try
            {
                // Any error left by an earlier call blocks reading and is returned as it is, until
                // StartMonitor or GetDefaultTables clears it.
                if (configure.ErrorState != ErrorState.None)
                {
                    errorState = configure.ErrorState;
                    channelDatas = null;
                    return false;
                }

                if (IsScopeMode)
                {
                    SyncErrorState(out errorState, ErrorState.None);
                    channelDatas = channelDataParser.GetChannelDatas(sampleDataTask.GetScopeData());
                    return true;
                }

                SyncErrorState(out errorState, ErrorState.NonScopeMode);
                channelDatas = null;
                return false;
            }
            catch (Exception callingExp)
            {
                LogImportantInfo(callingExp);
                // Unlike the other public methods, an exception is logged and then rethrown to the
                // caller.
                throw;
            }
        }

        public bool GetException(out Exception ex)
        {
            // configure.Exception is filled outside this class.
            if (configure.Exception != null)
            {
                ex = configure.Exception;
                return true;
            }

            ex = null;
            return false;
        }

        public void SaveLogData()
        {
            LogImportantInfo();
        }

        /// <summary>
        /// 計算目前設定之曲線更新時間 (ms)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetSampleTime(out int value)
        {
            // The count includes the filler slots added by FillTargetChn, so it is the highest
            // used channel rounded up by GetMaxScopeChnNum.
            int setChannelCount = configure.TargetChSettings3.Count;
            if (setChannelCount == 0)
            {
                value = 0;
                return false;
            }

            if (IsScopeMode == false)
            {
                value = 0;
                return false;
            }

            // For a 20 ms cycle, up to 4 channels give 200 ms, up to 8 give 400 ms and up to 20
            // give 1000 ms. More than 20 falls through to 0 and false.
            if (configure.MNTR_Info.CycleSampleTime == 20)
            {
                if (setChannelCount <= 4)
                {
                    value = 2 * 100;
                    return true;
                }
                else if (setChannelCount <= 8)
                {
                    value = 4 * 100;
                    return true;
                }
                else if (setChannelCount <= 20)
                {
                    value = 10 * 100;
                    return true;
                }
            }
            else if (configure.MNTR_Info.CycleSampleTime == 10) //Half MNTR-LCD cycle time
            {
                if (setChannelCount <= 4)
                {
                    value = 1 * 100;
                    return true;
                }
                else if (setChannelCount <= 8)
                {
                    value = 2 * 100;
                    return true;
                }
                else if (setChannelCount <= 20)
                {
                    value = 5 * 100;
                    return true;
                }
            }

            value = 0;
            return false;
        }

        /// <summary>
        /// The path is stored without being checked, and the method always returns true.
        /// </summary>
        public bool SetLogPath(string path)
        {
            DirectoryRootPath = path;
            return true;
        }

        public string GetLogPath()
        {
            return DirectoryRootPath;
        }
    }

    #region User defined structure
    public struct PCSampleOnceScopeData
    {
        public AckStatus Status { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// Filled by the channel parser from the raw scope data.
        /// </summary>
        public object[,] ChannelData { get; set; }
    }

    /// <summary>
    /// Copied into DefaultVariableInfo by SetCustomVariables when the device reports MNTR1_0.
    /// </summary>
    public struct CustomVariableInfo_MNTR1
    {
        public byte TargetChannel { get; set; }
        public byte AddressPage { get; set; }
        public ushort Address { get; set; }
        public Type VariableType { get; set; }
    }

    /// <summary>
    /// Copied into DefaultVariableInfo by SetCustomVariables when the device reports MNTR2_0.
    /// </summary>
    public struct CustomVariableInfo_MNTR2
    {
        public byte TargetChannel { get; set; }
        public uint Address { get; set; }
        public byte MultiTransportStation { get; set; }
        public Type VariableType { get; set; }
        public byte CPU { get; set; }
    }

    public class DefaultTable
    {
        public string TableName { get; set; }
        /// <summary>
        /// Initialized to an empty list, so reading it never gives null. FillTargetChn reads the
        /// first entry of the first table.
        /// </summary>
        public List<DefaultVariableInfo> ListDefaultVariableInfo { get; set; } = new List<DefaultVariableInfo>();
    }

    public class DefaultVariableInfo : CommonVariableInfo
    {
        public uint Address { get; set; }
        public byte AddressPage { get; set; }
        public byte MultiTransportStation { get; set; }
        /// <summary>
        /// Its top bit selects the address step that SplitOverSizeType uses.
        /// </summary>
        public byte CPU { get; set; }
    }

    public class CommonVariableInfo
    {
        /// <summary>
        /// Channels are numbered from 1, because FillTargetChn stores channel n at index n minus 1.
        /// Default variables on channel 0 are skipped.
        /// </summary>
        public byte TargetChannel { get; set; }
        /// <summary>
        /// DBNull marks a continuation slot of a variable that spans several channels.
        /// </summary>
        public Type VariableType { get; set; }
        public string Description { get; set; }
        public byte RowNumber { get; set; }
    }

    public struct MNTR_Info
    {
        /// <summary>
        /// Used as the high-speed baud rate, and must be positive for the handshake to pass.
        /// </summary>
        public int Baudrate { get; set; }
        public int CycleSampleTime { get; set; } //10~20(ms)
        /// <summary>
        /// Chooses the protocol service during the handshake and which custom list
        /// SetCustomVariables uses.
        /// </summary>
        public ProtocolVersion Version { get; set; }
        public byte ChannelMAXNumber { get; set; }
        internal byte TotalDefaultTableCount { get; set; }
        public CheckSumType checkSumType { get; set; }

        public int PacketTimout { get; set; }
        public int RetryTimes { get; set; }
        public int DisconnectTimeout { get; set; }

        public byte MultiTransportMaxStation { get; set; }
    }
    #endregion

}
