/*
 * Defines the command and flag enumerations for the corner communication process manager, plus
 * helper types for task polling, register addressing, data exchange tables and hardware online
 * state. Most of the logic is in the data exchange helper. GetDataExInfo packs a fieldbus table
 * into 196-byte fragments and picks an area code and a port word for it, and SetDataExInfo unpacks
 * bytes from the device back into the same DataExTableInfo. For EIP connection entries,
 * CalculateVerifyCodeLRC computes one LRC verify code per entry, and the IsDiff methods compare
 * codes against a VerifyCodeRecord in which each nonzero entry counts as one configured
 * connection. CornerTask and PollingInfo hold per-task run state in a string-keyed dictionary, and
 * CornerHwOnlineDataInfo carries hardware online settings and module info.
 */
#region OverLoad
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Core;
using SolsaVel.Common.Utility.Extension;

#region Host To Unit Command Format. Please refer to Document: 1552075
#region Castle - HostToDevice
#endregion

#region Scope - HostToDevice


#endregion
#endregion
#region Unit To Host Command Format. Please refer to Document: 1552075
#endregion
#region Unit To Host Command Format. Please refer to Document: 1552075
#region Castle - DeviceToHost
#endregion
#region Scope - DeviceToHost
#endregion
#endregion


namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Constructor

        #endregion
        #region Emun

        /// <summary>
        /// Command codes numbered from Run = 0 upward in declaration order, so inserting or
        /// reordering a member shifts the value of every member after it.
        /// </summary>
        enum Thread_Control : int
        {
            Run = 0,                        
            Stop,                           
            EIPSignal,                      
            ReadDeviceStatus,               
            TableInitialStatus,             
            Information,                   
            LabelName,                     
            StartMonitor,                  
            CompareChecksum,                
            WriteFileRegister,              
            ReadFileRegister,              
            RegisterRisingTrigger,        
            RegisterFallingTrigger,        
            OnlineMonitor,                 
            ReadLog,                     
            ClearLog,                     
            SetValue,                    
            SetValueMethod1,             
            GetValue,                    
            GetValueMethod1,             
            SetBitValue,                  
            SetBitValueMethod1,           
            GetBitValue,                 
            GetBitValueMethod1,           
            ForceSetResetBit,             
            ForceAllBitCancel,           
            GetForceBitTable,             
            DownloadInitialTable,        
            DownloadProgramAndSourceCode,  
            UploadProgramAndSourceCode,    
            DownloadPositionPlanTable,    
            UploadPositionPlanTable,      
            DownloadEIPTagData,           
            DownloadOPCUA,                
            DownloadDataExchangeTable,   
            UploadDataExchangeTable,      
            DataExchangeTableOnlineMode,   
            ScanByCANopen,               
            DownloadDataExchangeTableByCANopen, 
            SendSDO,                      
            SendParamSDO,                
            OnlineByCANopen,             
            GetWorkingMode,               
            SetWorkingMode,              
            DownloadCPUParameter,        
            UploadPLCParameter,          
            DownloadModuleSetting,        
            UploadModuleSetting,         
            IOModuleScan,                
            RtuDownloadParameter,         
            RtuUploadParameter,          
            DownloadModuleSettingEIP,     
            UploadModuleSettingEIP,      
            HwOnlineCheck,             
            HwOnlineMode,                
            ResetPLCMode,                 
            CleanPLCProgram,             
            PasswordSetting,              
            PasswordChange,               
            PasswordCancel,              
            PasswordCompare,              
            AskPositionPassword,          
            PLCIDSetting,               
            PLCIDCancel,                
            PLCIDCompare,               
            SystemTimeRead,             
            SystemTimeSet,               
            StartDebug,                    
            SetRstBreakPoint,           
            DebugToNextBreakPoint,      
            DebugToStepOver,           
            DebugToStepInto,              
            DebugToStepOut,             
            StartContinueRun,             
            StopContinueRun,            
            StopDebug,                  
            DebugQueryAllTask,           
            OnlineEditSendChange,        
            DownloadParamBackup,              
            GetResultDownloadParamBackupFile, 
            Check_NextMainAct,                
            Execute_NextSubAct,             
            DownloadTracerAutoModeSetting,    
            DownloadTracerTriggerModeSetting ,
            UploadTracerDeviceValue,          
            UploadTracerTriggeredDeviceValue, 
            TracerStateSetting,              
            DownloadLoggerAutoModeSetting,    
            UploadLoggerDeviceValue,          
            DownloadLoggerRecordModeSetting,   
            UploadLoggerTriggeredDeviceValue, 
            LoggerStateSetting,            
            ScanByEtherCAT,               
            ReadSDOByEtherCAT,           
            WriteSDOByEtherCAT,           
            /// <summary>
            /// Being the final member, its value equals the number of members before it, which is
            /// 95 here.
            /// </summary>
            LastThread_Control,           
        }             
        /// <summary>
        /// Flag indices numbered from RecverOK = 0; LastFlag ends up as 7, the count of flags
        /// declared before it.
        /// </summary>
        enum Thread_Flag : int
        {
            RecverOK = 0,                 
            MonitorFg,                    
            OnLineModeFg,                
            OL_EditModeFg,     
            DebugModeFg,                  
            JustMonit,                    
            StopContiRun_DebugModeFg,     
            LastFlag,                     
        }

        #endregion
    }
    /// <summary>
    /// Run state and breakpoint position of one named task.
    /// </summary>
    public class CornerTask
    {
        /// <summary>
        /// Explicit values 0 to 3, so a raw integer converts to the matching state.
        /// </summary>
        public enum RUN_STATE
        {
            kStopped = 0,
            kRunning = 1,
            kWaiting = 2,
            kPaused = 3
        }

        /// <summary>
        /// Starts as kRunning, not kStopped, for a newly created task.
        /// </summary>
        public RUN_STATE runState { get; set; } = RUN_STATE.kRunning;

        /// <summary>
        /// Also starts as kRunning, so it equals runState until one of them is changed.
        /// </summary>
        public RUN_STATE oldRunState { get; set; } = RUN_STATE.kRunning;

        /// <summary>
        /// Sets only the name; breakCppName stays null and breakLineNum stays 0 until assigned.
        /// </summary>
        public CornerTask(string taskName)
        {
            this.taskName = taskName;
        }

        public string taskName { get; set; } 
        public string breakCppName { get; set; } 
        public int breakLineNum { get; set; } 
    }
    public class PollingInfo
    {
        /// <summary>
        /// Get-only, so the dictionary instance is fixed for the object's lifetime, but entries can
        /// still be added and removed.
        /// </summary>
        public Dictionary<string, CornerTask> m_taskList { get; } = new Dictionary<string, CornerTask>();
    }
    public class CornerCommRegisterAddress : CommRegisterAddressBase
    {
        #region Constructor
        public CornerCommRegisterAddress() { }
        #endregion
        #region Method
        /// <summary>
        /// Maps a relay FR index to an absolute address by adding it to base 0x40000. For example,
        /// x = 10 gives 0x4000A, and the commented range 0 to 65535 covers 0x40000 to 0x4FFFF.
        /// </summary>
        public uint AS_RelayFR(uint x)
        {
            return 0x40000 + x; //AS Relay FR 0-65535
        }
        #endregion
    }
    public class CornerDataExTableInfo
    {
        #region members

        #region Constants
        
        /// <summary>
        /// Payload size that every packed table is split into by FragmentPacket in GetDataExInfo.
        /// </summary>
        public static readonly int FRAGMENT_DATA_LENGTH = 196;

        /// <summary>
        /// Length of Connection Table
        /// </summary>
        public static readonly int CONNECT_TABLE_LENGTH_FOR_EIP = 538;
        #endregion
        #region Type
        /// <summary>
        /// Written as a ushort into GetDataExInfo's areaCode output; INVAILD (0) is the value left
        /// when no fieldbus case matches.
        /// </summary>
        public enum AreaCodeType : ushort
        {
            /// <summary>
            /// CANOpen/Modbus RTU/ModbusTCP
            /// </summary>
            AS_SERIALS = 0xFFFF,
            /// <summary>
            /// IP-AS serials
            /// </summary>
            EIP_AS_SERIALS = 0x0601,
            INVAILD = 0,
        }
        /// <summary>
        /// Values are cast to ushort and returned as GetDataExInfo's beginningWord. EIP_AS_SERIALS
        /// has the same value 0x1000 as NIO_CARD1, so converting 0x1000 back to PortType cannot
        /// tell them apart. INVAILD here is 0x1001, not 0.
        /// </summary>
        public enum PortType : ushort
        {
            /// <summary>
            /// COM master(CPU)
            /// The code is COM1 specified in FMF
            /// </summary>
            CPU_COM1 = 0x6000,
            /// <summary>
            /// COM2 master(CPU)
            /// The code is COM2 specified in FMF
            /// </summary>
            CPU_COM2 = 0x7000,
            /// <summary>
            /// Ethernet master(CPU)
            /// The code is Ethernet1 specified in FMF
            /// </summary>
            CPU_ETHERNET = 0x83C0,
            /// <summary>
            /// IP master(CPU) Ethernet2
            /// </summary>
            CPU_FEN02 = 0x7A00,
            /// <summary>
            /// CAN card1 master(CPU)
            /// </summary>
            CPU_CARD1 = 0x5000,
            /// <summary>
            /// CAN card2 master(CPU)
            /// </summary>
            CPU_CARD2 = 0x5800,
            /// <summary>
            /// NIO RS232
            /// The code is COM1 specified in FMF; see Table 8
            /// </summary>
            NIO_CARD1 = 0x1000,
            /// <summary>
            /// NIO RS485
            /// The code is COM2 specified in FMF; see Table 8
            /// </summary>
            NIO_CARD2 = 0x2000,
            /// <summary>
            /// EIP-AS serials port commucation
            /// </summary>
            EIP_AS_SERIALS = 0x1000,
            INVAILD = 0x1001,
        }
        #endregion
        /// <summary>
        /// A working copy made by the constructor, so adding to or removing from it does not touch
        /// the caller's list, though the element objects are shared.
        /// </summary>
        public List<DataExTableInfo> DataExTableInfoList { get; set; }
        public int CurListIndex { get; set; }
        public string DeviceID { get; internal set; }
        #endregion
        #region Constructor
        /// <summary>
        /// Passing null throws, because the List copy constructor rejects a null collection.
        /// </summary>
        public CornerDataExTableInfo(List<DataExTableInfo> dataExTableInfoList)
        {
            DataExTableInfoList = new List<DataExTableInfo>(dataExTableInfoList);
        }
        #endregion
        #region Method
        /// <summary>
        /// Works in two passes. The first pass zeroes verifyCode and connTblChk on every entry, so
        /// the byte image taken in the second pass always has these fields at zero. The second pass
        /// serialises each entry with the host byte order, computes the LRC over all its bytes, and
        /// stores the result in verifyCode. A null list skips both loops, because the
        /// null-conditional Count makes the comparison false, and null is returned.
        /// </summary>
        private List<DataExTableInfo.EIPInfo.ASData> CalculateVerifyCodeLRC(List<DataExTableInfo.EIPInfo.ASData> asDataList, bool isNeedIngoreLabelName = false)
        {
            for (int x = 0; x < asDataList?.Count; x++)
            {
                DataExTableInfo.EIPInfo.ASData tmpAsData = asDataList[x];
                tmpAsData.verifyCode = 0x00000000;
                tmpAsData.connTblChk = 0;
            }
            bool isLittleEndian = BitConverter.IsLittleEndian;
            for (int x = 0; x < asDataList?.Count; x++)
            {
                DataExTableInfo.EIPInfo.ASData tmpAsData = asDataList[x];
                // When label names are ignored, a deep clone has its LabelName cleared before
                // hashing. Two entries that differ only in label then get the same code, while the
                // original entry keeps its label.
                if (isNeedIngoreLabelName)
                {
                    DataExTableInfo.EIPInfo.ASData tmpAsData2 = tmpAsData.DeepClone();
                    Array.Clear(tmpAsData2.LabelName, 0, tmpAsData2.LabelName.Length);
                    byte[] tmpAsDataByte = tmpAsData2.ToByteArray(isLittleEndian);
                    var tmpVerifyCode = CommProcessUtilies.CalculateLRC(tmpAsDataByte, tmpAsDataByte.Length);
                    tmpAsData.verifyCode = Convert.ToUInt32(tmpVerifyCode);
                }
                else
                {
                    byte[] tmpAsDataByte = tmpAsData.ToByteArray(isLittleEndian);
                    var tmpVerifyCode = CommProcessUtilies.CalculateLRC(tmpAsDataByte, tmpAsDataByte.Length);
                    tmpAsData.verifyCode = Convert.ToUInt32(tmpVerifyCode);
                }
            }
            return asDataList;
        }
        /// <summary>
        /// Compares the trailing two bytes of each raw buffer, read as a ushort in host byte order.
        /// Each buffer needs at least two bytes, otherwise BlockCopy gets a negative offset and
        /// throws.
        /// </summary>
        internal bool IsDiffChecksumForModbus(bool isExistedDataFromDevice, byte[] rawDataFromDeviceSetting, byte[] rawDataFromUserSetting)
        {
            bool isDiffChecksum = false;
            byte[] tmpChecksumForDevice = new byte[2];
            byte[] tmpChecksumForUser = new byte[2];
            Buffer.BlockCopy(rawDataFromDeviceSetting, rawDataFromDeviceSetting.Length - 2, tmpChecksumForDevice, 0, 2);
            Buffer.BlockCopy(rawDataFromUserSetting, rawDataFromUserSetting.Length - 2, tmpChecksumForUser, 0, 2);
            bool isLittleEndian = BitConverter.IsLittleEndian;
            ushort checksumDevice = CommProcessUtilies.ToStructure<ushort>(tmpChecksumForDevice, isLittleEndian);
            ushort checksumUser = CommProcessUtilies.ToStructure<ushort>(tmpChecksumForUser, isLittleEndian);
            if (checksumDevice != checksumUser)
            {
                isDiffChecksum = true;
            }
            // Overrides a mismatch when the device had no data and the user checksum is 0. For
            // example, device 0x1234 and user 0x0000 with isExistedDataFromDevice false returns
            // false.
            if (!isExistedDataFromDevice && checksumUser == 0)//When the Module Setting is null, use CRC in Data Exchange for DL and UL
            {
                isDiffChecksum = false;
            }
            return isDiffChecksum;
        }
        /// <summary>
        /// Returns true as soon as the user data can't be unpacked, or the number of nonzero
        /// VerifyCodeRecord entries differs from the user entry count. For example, a record of
        /// four codes with two nonzero against three user entries gives 2 ≠ 3, so the result is
        /// true. Otherwise both lists get fresh label-free LRC codes and are compared entry by
        /// entry.
        /// </summary>
        internal bool IsDiffChecksumForEthernetIP(DataExTableInfo FieldbusData, byte[] rawDataFromDeviceSetting, byte[] rawDataFromUserSetting)
        {
            bool isDiffChecksum = false;
            List<DataExTableInfo.EIPInfo.ASData> dataListFromDevice = FieldbusData.UnpackData<DataExTableInfo.EIPInfo.ASData>(rawDataFromDeviceSetting).Item1;
            List<DataExTableInfo.EIPInfo.ASData> dataListFromUser = FieldbusData.UnpackData<DataExTableInfo.EIPInfo.ASData>(rawDataFromUserSetting).Item1;

            if (dataListFromUser == null)
            {
                isDiffChecksum = true;
                return isDiffChecksum;//EIP use CRC in Module Setting
            }
            // DataExInfo must be an EIPInfo here; the direct cast throws InvalidCastException for
            // any other type.
            if (((DataExTableInfo.EIPInfo)FieldbusData.DataExInfo).VerifyCodeRecord.Where(value => { return (value != 0x00000000); }).Count() != dataListFromUser.Count)
            {
                isDiffChecksum = true;
                return isDiffChecksum;//EIP use CRC in Module Setting
            }

            //need ignore Label Name
            dataListFromDevice = CalculateVerifyCodeLRC(dataListFromDevice, true);
            dataListFromUser = CalculateVerifyCodeLRC(dataListFromUser, true);
            // Iterates over the device list and compares only indices that also exist in the user
            // list, so extra entries on either side never count as a difference. A null device
            // list skips the loop and returns false.
            for (int i = 0; i < dataListFromDevice?.Count; i++)
            {
                if ((dataListFromUser.Count > i) && dataListFromDevice[i].verifyCode != dataListFromUser[i].verifyCode)
                {
                    isDiffChecksum = true;
                    break;
                }
            }
            return isDiffChecksum;
        }
        /// <summary>
        /// Accepts any object but acts only on a List of ASData. Any other type, or null, becomes
        /// null through the as-cast, skips the loop, and comes back as null from
        /// CalculateVerifyCodeLRC.
        /// </summary>
        internal object SetIOConnHeader(object dataList)
        {
            List<DataExTableInfo.EIPInfo.ASData> asDataList = dataList as List<DataExTableInfo.EIPInfo.ASData>;
            for (int x = 0; x < asDataList?.Count; x++)
            {
                DataExTableInfo.EIPInfo.ASData tmpAsData = asDataList[x];
                // These header fields are set before the verify codes are computed, so the codes
                // cover them. Changing a field afterwards leaves the stored code stale.
                tmpAsData.tableStatus = 1;
                // The index is the list position cast to byte, so a position above 255 wraps.
                tmpAsData.connTblIndex = (byte)x;
                // Half of the 538-byte connection table length, giving 269.
                tmpAsData.connTblLen = (ushort)(CONNECT_TABLE_LENGTH_FOR_EIP / 2);
            }
            dataList = CalculateVerifyCodeLRC(asDataList);
            return dataList;
        }
        /// <summary>
        /// Unlike IsDiffChecksumForEthernetIP, recomputes nothing: it compares the verifyCode
        /// already stored on each DataList entry against VerifyCodeRecord at the same index. If
        /// DataExInfo is not an EIPInfo, the as-cast yields null and reading DataList throws.
        /// </summary>
        internal bool IsDiffVerifyCode(DataExTableInfo FieldbusData)
        {
            bool isDiffChecksum = false;
            List<DataExTableInfo.EIPInfo.ASData> dataListFromDevice = (FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).DataList as List<DataExTableInfo.EIPInfo.ASData>;
            if (dataListFromDevice == null)
            {
                isDiffChecksum = true;
                return isDiffChecksum;//EIP use CRC in Module Setting
            }
            if ((FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).VerifyCodeRecord.Where(value => { return (value != 0x00000000); }).Count() != dataListFromDevice.Count)
            {
                isDiffChecksum = true;
                return isDiffChecksum;//EIP use CRC in Module Setting
            }

            // Record entries beyond the list length are skipped by the Count check below, so only
            // overlapping positions can report a difference.
            for (int i = 0; i < (FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).VerifyCodeRecord?.Length; i++)
            {
                if ((dataListFromDevice.Count > i) && (FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).VerifyCodeRecord[i] != dataListFromDevice[i].verifyCode)
                {
                    isDiffChecksum = true;
                    break;
                }
            }
            return isDiffChecksum;
        }
        /// <summary>
        /// Counts nonzero verify codes, then pads the list with default ASData entries until it
        /// holds that many. For example, record {A, 0, B} gives 2, so an empty list grows to two
        /// entries, while a list already longer is left as is.
        /// </summary>
        internal object InitialFwBlock(uint[] verifyCodeRecord, object dataList)
        {
            int validDeviceCount = 0;
            for (int x = 0; x < verifyCodeRecord?.Length; x++)
            {
                if (verifyCodeRecord[x] != 0x00000000)
                {
                    validDeviceCount++;
                }
            }
            // When dataList is a List of ASData, that same list is padded in place; any other
            // object is replaced by a new list, so the result must be taken from the return value.
            List<DataExTableInfo.EIPInfo.ASData> asDataList = dataList as List<DataExTableInfo.EIPInfo.ASData>;
            if (asDataList == null)
            {
                asDataList = new List<DataExTableInfo.EIPInfo.ASData>();
            }
            for (int i = 0; i < validDeviceCount; i++)
            {
                if (asDataList.Count < validDeviceCount)
                {
                    asDataList.Add(new DataExTableInfo.EIPInfo.ASData());//we create the device number of ASData(using valid verify code) for user to know which device is not inserted into the IOTable
                }
            }
            return asDataList;
        }
        /// <summary>
        /// Out parameters start as an empty list, INVAILD area code and word 0, and each fieldbus
        /// case overwrites what applies to it. EtherCAT and unknown types return these defaults
        /// unchanged. The Modbus cases produce one inner list of 196-byte fragments.
        /// </summary>
        internal void GetDataExInfo(DataExTableInfo FieldbusData, out List<List<byte[]>> packetDataList, out ushort areaCode, out uint beginningWord)
        {
            packetDataList = new List<List<byte[]>>();
            areaCode = (ushort)AreaCodeType.INVAILD;
            beginningWord = 0x00000000;
            switch (FieldbusData.Fieldbus)
            {
                case DataExTableInfo.FieldbusType.CANopen:
                    
                    var tmpModbusInfo1_1 = FieldbusData.DataExInfo as DataExTableInfo.ModbusInfo;
                    var tmpPacketData1_1 = FieldbusData.PackData<DataExTableInfo.ModbusInfo.Data>(tmpModbusInfo1_1.DataList, tmpModbusInfo1_1.MaxIOConnections, tmpModbusInfo1_1.StartMode).FragmentPacket(FRAGMENT_DATA_LENGTH);//for CANOpen
                    packetDataList.Add(tmpPacketData1_1);
                    areaCode = (ushort)CornerDataExTableInfo.AreaCodeType.AS_SERIALS;//for CANOpen
                    // For CPU, a CARD1 port maps to COM1 or COM2 by MasterPortNumber 1 or 2; any
                    // other number leaves the word at 0. CARD2 maps to CPU_CARD2.
                    if (FieldbusData.IsCPUorNIO)
                    {
                        if (FieldbusData.FunCard == DataExTableInfo.FunCardType.CARD1)
                        {
                            if (tmpModbusInfo1_1.MasterPortNumber == 1)
                            {
                                beginningWord = (ushort)PortType.CPU_COM1;
                            }
                            else if (tmpModbusInfo1_1.MasterPortNumber == 2)
                            {
                                beginningWord = (ushort)PortType.CPU_COM2;
                            }
                        }
                        else if (FieldbusData.FunCard == DataExTableInfo.FunCardType.CARD1)
                        {
                            beginningWord = (ushort)PortType.CPU_CARD1;
                        }
                        else if (FieldbusData.FunCard == DataExTableInfo.FunCardType.CARD2)
                        {
                            beginningWord = (ushort)PortType.CPU_CARD2;
                        }
                    }
                    else
                    {
                        // For NIO, a function card other than CARD1 or CARD2 sets the word to
                        // INVAILD, 0x1001, rather than leaving it at 0.
                        if (FieldbusData.FunCard == DataExTableInfo.FunCardType.CARD1)//CANopen only for Card
                        {
                            beginningWord = (ushort)PortType.NIO_CARD1;
                        }
                        else if (FieldbusData.FunCard == DataExTableInfo.FunCardType.CARD2)
                        {
                            beginningWord = (ushort)PortType.NIO_CARD2;
                        }
                        else
                        {
                            beginningWord = (ushort)PortType.INVAILD;
                        }
                    }
                    break;
                case DataExTableInfo.FieldbusType.ModbusTcp:

                    var tmpModbusInfo2_1 = FieldbusData.DataExInfo as DataExTableInfo.ModbusTCPInfo;
                    var tmpPacketData2_1 = FieldbusData.PackData<DataExTableInfo.ModbusTCPInfo.Data>(tmpModbusInfo2_1.DataList, tmpModbusInfo2_1.MaxIOConnections, tmpModbusInfo2_1.StartMode).FragmentPacket(FRAGMENT_DATA_LENGTH);//for Modbus TCP
                    packetDataList.Add(tmpPacketData2_1);
                    areaCode = (ushort)CornerDataExTableInfo.AreaCodeType.AS_SERIALS;//for Modbus TCP

                    // Only CPU CARD1 with MasterPortNumber 3 or CPU CARD2 sets a port word; every
                    // NIO combination leaves it at 0.
                    if (FieldbusData.IsCPUorNIO)
                    {
                        if (FieldbusData.FunCard == DataExTableInfo.FunCardType.CARD1)
                        {
                            if (tmpModbusInfo2_1.MasterPortNumber == 3)
                            {
                                beginningWord = (ushort)PortType.CPU_ETHERNET;
                            }
                        }
                        else if (FieldbusData.FunCard == DataExTableInfo.FunCardType.CARD2)
                        {
                            beginningWord = (ushort)PortType.CPU_FEN02;
                        }
                    }
                    break;
                case DataExTableInfo.FieldbusType.EtherCAT:
                    break;
                case DataExTableInfo.FieldbusType.EthernetModbusSerial://now areacode unification
                    // DataExInfo must be an EIPInfo, or the member accesses below throw on null.
                    List<DataExTableInfo.EIPInfo.ASData> tmpList = (FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).DataList as List<DataExTableInfo.EIPInfo.ASData>;
                    ushort tmpMaxIOConnections = (FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).IOTableVersionType.maxConn;
                    byte[] packData = FieldbusData.PackData<DataExTableInfo.EIPInfo.ASData>(tmpList, tmpMaxIOConnections);
                    // The packed table is first cut into chunks the size of one marshalled ASData,
                    // and each chunk is then fragmented to 196 bytes, so packetDataList gets one
                    // inner fragment list per connection record.
                    int tmpStructureSize = Marshal.SizeOf(typeof(DataExTableInfo.EIPInfo.ASData));
                    foreach (byte[] tmpPackData in packData.FragmentPacket(tmpStructureSize))
                    {
                        List<byte[]> tmpPacketData = tmpPackData.FragmentPacket(FRAGMENT_DATA_LENGTH);//for IP-AS
                        packetDataList.Add(tmpPacketData);
                    }
                    areaCode = (ushort)CornerDataExTableInfo.AreaCodeType.EIP_AS_SERIALS;//for IP-AS
                    // Only MasterPortNumber 3 selects the EIP port word 0x1000; any other port
                    // leaves it at 0 while the area code is still 0x0601.
                    if ((FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).MasterPortNumber == 3)
                    {
                        beginningWord = (ushort)PortType.EIP_AS_SERIALS;
                    }
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Reverse of GetDataExInfo. For the Modbus cases, the first byte of the unpacked tuple's
        /// second item is taken as the maximum IO connections and passed to SetData with the
        /// entries. For the EIP case, only DataList is replaced. EtherCAT and unknown types change
        /// nothing.
        /// </summary>
        public void SetDataExInfo(byte[] data, DataExTableInfo FieldbusData)
        {
            switch (FieldbusData.Fieldbus)
            {
                case DataExTableInfo.FieldbusType.CANopen:
                    {
                        var tmpRes = FieldbusData.UnpackData<DataExTableInfo.ModbusInfo.Data>(data);//for CANOpen
                        var tmpData = tmpRes.Item1;
                        byte tmpMaxIOConnections = tmpRes.Item2[0];
                        (FieldbusData.DataExInfo as DataExTableInfo.ModbusInfo).SetData(tmpData, tmpMaxIOConnections);//Set (FieldbusData copy value from tmpData)
                    }
                    break;
                case DataExTableInfo.FieldbusType.ModbusTcp:
                    {
                        var tmpRes = FieldbusData.UnpackData<DataExTableInfo.ModbusTCPInfo.Data>(data);//for Modbus TCP
                        var tmpData = tmpRes.Item1;
                        byte tmpMaxIOConnections = tmpRes.Item2[0];
                        (FieldbusData.DataExInfo as DataExTableInfo.ModbusTCPInfo).SetData(tmpData, tmpMaxIOConnections);//Set (FieldbusData copy value from tmpData)
                    }
                    break;
                case DataExTableInfo.FieldbusType.EtherCAT:
                    break;
                case DataExTableInfo.FieldbusType.EthernetModbusSerial://now areacode unification
                    List<DataExTableInfo.EIPInfo.ASData> tmpData2 = FieldbusData.UnpackData<DataExTableInfo.EIPInfo.ASData>(data).Item1;
                    (FieldbusData.DataExInfo as DataExTableInfo.EIPInfo).DataList = tmpData2;//for IP-AS
                    break;
                default:
                    return;
            }
        }
        #endregion
    }
    /// <summary>
    /// Holds hardware online settings with counters that start at zero or false.
    /// ASSystemInformation starts null and is set by no constructor.
    /// </summary>
    public class CornerHwOnlineDataInfo
    {
        internal bool IsAutoScheduleNext { get; set; } = false;
        internal bool IsOnlineFirst { get; set; } = false;
        internal bool isStartHwOnlineMode { get; set; } = false;
        internal int ScanFrequency { get; set; } = 0;
        internal int curCounter { get; set; } = 0;
        internal object DeviceID { get; set; } = null;
        internal bool IsHwConfigConsistent { get; set; } = false;
        public CornerIOModuleDataInfo ASIOModuleDataInfo { get; set; } = null;
        public CornerSystemInformation ASSystemInformation { get; set; } = null;
        /// <summary>
        /// Defaults to not online-first, with a fresh module info built with false.
        /// </summary>
        public CornerHwOnlineDataInfo() : this(false, new CornerIOModuleDataInfo(false)) { }
        public CornerHwOnlineDataInfo(bool isOnlineFirst) : this(isOnlineFirst, new CornerIOModuleDataInfo(false)) { }
        /// <summary>
        /// Supplying module info implies online-first is true.
        /// </summary>
        public CornerHwOnlineDataInfo(CornerIOModuleDataInfo cornerIOModuleDataInfo) : this(true, cornerIOModuleDataInfo) { }
        public CornerHwOnlineDataInfo(bool isOnlineFirst, CornerIOModuleDataInfo cornerIOModuleDataInfo)
        {
            IsOnlineFirst = isOnlineFirst;
            ASIOModuleDataInfo = cornerIOModuleDataInfo;
        }
        /// <summary>
        /// Swaps in a fresh instance rather than clearing the existing one, so other references to
        /// the old module info keep their data.
        /// </summary>
        internal void ResetASIOModuleDataInfo()
        {
            ASIOModuleDataInfo = new CornerIOModuleDataInfo(false);

        }
    }
}
#endregion
