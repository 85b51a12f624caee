/*
 * Holds the shared state of the DVP polling manager and the device calls its jobs are built from.
 * Lazily built maps turn table index 1–8 into table start addresses. Modbus helpers read or write
 * fixed M and D addresses for run state, run command, module count, I/O totals and module type
 * words. CR helpers pack a module number, CR number and payload into a request buffer and send it
 * through SecondProtocolLib.SecondTransfer, where a subcommand byte selects a single or double CR
 * read or write. Every helper overwrites the shared regAddressHex and exception fields. The
 * MainAction and SubAction enums name the queued jobs and the steps the dispatch code moves
 * through.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr.Base;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.CommProcessDVP.Process
{
    public partial class DVPCommProcessMgr : CommProcessManager, IPolling
    {
        // 定義給測試用的變數
        TestCaseDataTemplate testCaseDataTemplate1 = new TestCaseDataTemplate();
        /// <summary>
        /// Template 1 receives the input string from ExeRunTestCase1, template 2 supplies IntTest
        /// to the test case 2 result list, and template 3 is returned whole when test case 3
        /// succeeds.
        /// </summary>
        TestCaseDataTemplate testCaseDataTemplate2 = new TestCaseDataTemplate();
        TestCaseDataTemplate testCaseDataTemplate3 = new TestCaseDataTemplate();

        //臨時區域變數
        ushort regAddressHex;
        /// <summary>
        /// Modbus exception byte from the most recent first-protocol call. Each helper overwrites
        /// it, and callers act only on the bool result.
        /// </summary>
        byte exception;

        /// <summary>
        /// Created on first access through MappingCRTableAddressDic. It maps table index 1–8 to the
        /// CR table start addresses used by the second-protocol upload and download steps.
        /// </summary>
        private Dictionary<int, CRTableStartAddress> mappingCRTableAddressDic;
        private Dictionary<int, TableStartAddress> mappingTableAddressDic;
        /// <summary>
        /// One Polling worker per MainAction except Main_NoAction, filled by InitialCommThread.
        /// Jobs are queued and run by looking up their worker here.
        /// </summary>
        private Dictionary<MainAction, Polling<MainAction>> mainActionDictionary;
        /// <summary>
        /// Step table for the current main action, cleared and refilled by InitialSubAction. Its
        /// values are called with DynamicInvoke, so each delegate's parameters must match what
        /// DoSubAction passes: none, a ResultStatus, or two ints.
        /// </summary>
        private Dictionary<SubAction, Delegate> subActionDictionary;
        /// <summary>
        /// Shared by CheckMainActionStatus, DoSubAction, SubActionStart and SubActionStop.
        /// SubActionStop puts both values back to their NoAction members when a job ends.
        /// </summary>
        private MainAction CurrentMainAct = MainAction.Main_NoAction;
        private SubAction CurrentSubAct = SubAction.Sub_NoAction;
        /// <summary>
        /// Reset just before a job runs and set by SubActionStop. This keeps the loop blocked until
        /// the current job has finished.
        /// </summary>
        private ManualResetEvent pauseEvent_mainThread;
        /// <summary>
        /// Gates both the loop and each DoSubAction step. Pause resets it and Resume sets it.
        /// </summary>
        private ManualResetEvent pauseEvent_FromUserControl;
        private ModbusComm modbusComm;
        private SecondProtocolLib secondProtocolLib;
        private DVPCommRegisterAddressBase dvpCommRegAddressBase;
        /// <summary>
        /// Receives the raw reply of each second-protocol CR write and is overwritten by the next
        /// write.
        /// </summary>
        private Byte[] exceptionCode;

        /// <summary>
        /// Only stores the configuration, caches ModbusComm and empties ScheduleList. The worker
        /// dictionaries and pause events are created in InitialCommThread, not here.
        /// </summary>
        public DVPCommProcessMgr(IProcessManagerConfiguration processManagerConfiguration)
        {
            processManagerConfiguration.CommgrConnected += () =>
            {

            };
            processManagerConfiguration.CommgrDisconnected += () =>
            {

            };

            IProcessManagerConfiguration = processManagerConfiguration;
            modbusComm = this.IProcessManagerConfiguration.ModbusSetup.ModbusComm;
            // The field initializer leaves ScheduleList null, so a new instance takes the branch
            // that creates the list.
            if (ScheduleList == null)
                ScheduleList = new List<MainAction>();
            else
                ScheduleList.Clear();
        }

        /// <summary>
        /// Set to a text code by the failing test-case steps, and copied into the failure result
        /// lists built by the test-case finish handlers.
        /// </summary>
        public object ExceptionCode { get; set; }

        public object ErrMsg { get; set; }

        /// <summary>
        /// Built on first get and then reused. A TableIndex outside 1–8 makes the indexer throw
        /// KeyNotFoundException in the step that looks it up.
        /// </summary>
        public Dictionary<int, CRTableStartAddress> MappingCRTableAddressDic
        {
            get
            {
                if (mappingCRTableAddressDic == null)
                {
                    mappingCRTableAddressDic = new Dictionary<int, CRTableStartAddress>()
                    {
                        {1, CRTableStartAddress.Table1},
                        {2, CRTableStartAddress.Table2},
                        {3, CRTableStartAddress.Table3},
                        {4, CRTableStartAddress.Table4},
                        {5, CRTableStartAddress.Table5},
                        {6, CRTableStartAddress.Table6},
                        {7, CRTableStartAddress.Table7},
                        {8, CRTableStartAddress.Table8},
                    };

                }

                return mappingCRTableAddressDic;
            }
        }

        /// <summary>
        /// The first-protocol steps cast these enum values to Int16 and use them directly as Modbus
        /// register addresses.
        /// </summary>
        public Dictionary<int, TableStartAddress> MappingTableAddressDic
        {
            get
            {
                if (mappingTableAddressDic == null)
                {
                    mappingTableAddressDic = new Dictionary<int, TableStartAddress>()
                    {
                        {1, TableStartAddress.Table1},
                        {2, TableStartAddress.Table2},
                        {3, TableStartAddress.Table3},
                        {4, TableStartAddress.Table4},
                        {5, TableStartAddress.Table5},
                        {6, TableStartAddress.Table6},
                        {7, TableStartAddress.Table7},
                        {8, TableStartAddress.Table8},

                    };

                }

                return mappingTableAddressDic;
            }
        }

        //! 讀取裝置運轉狀態，回傳是否成功以及運轉狀態
        private bool ReadDeviceStatus(out CPUStatus operationStatus)
        {
            // Reads one coil at M1072. A first reply byte of 0x30 is reported as DVP_Stopped, any
            // other byte as DVP_Running, and a failed read as DVP_Unknown.
            regAddressHex = DVPCommRegAddressBase.RelayM(1072);
            byte[] bytes;
            bool success = this.modbusComm.TryGetCoilStatus(regAddressHex, 1, out bytes, out exception);
            if (success)
                operationStatus = ((bytes[0] == 0x30) ? CPUStatus.DVP_Stopped : CPUStatus.DVP_Running);
            else
                operationStatus = CPUStatus.DVP_Unknown;

            return success;
        }
        //! 設定裝置執行
        private bool SetDeviceRunning()
        {
            // Writes true to the same M1072 coil that ReadDeviceStatus reads.
            regAddressHex = DVPCommRegAddressBase.RelayM(1072);
            bool success = this.modbusComm.TrySetCoil(regAddressHex, true, out exception);
            return success;
        }
        //! 讀取右側模組的數量
        private bool ReadRightModuleCount(out short moduleCount)
        {
            // The scan treats a zero count read from D1140 as having no right-side modules and
            // finishes at once.
            regAddressHex = DVPCommRegAddressBase.RelayD(1140);
            bool success = this.modbusComm.TryGetWord(regAddressHex, out moduleCount, out exception);
            return success;
        }

        //! 讀取輸入點總數
        private bool ReadModuleInputTotalCount(out short countX)
        {
            // D1142 and D1143 give the input and output point totals that the scan reports
            // alongside the module list.
            regAddressHex = dvpCommRegAddressBase.RelayD(1142);
            bool success = this.modbusComm.TryGetWord(regAddressHex, out countX, out exception);
            return success;
        }

        //! 讀取輸出點總數
        private bool ReadModuleOutputTotalCount(out short countY)
        {
            regAddressHex = dvpCommRegAddressBase.RelayD(1143);
            bool success = this.modbusComm.TryGetWord(regAddressHex, out countY, out exception);
            return success;
        }

        //! 讀取右側模組index型號
        private bool ReadRightModuleType(Int32 index, out short moduleName)
        {
            // Module type words are consecutive from D1320: index 0 reads D1320 and index 3 reads
            // D1323. Convert.ToUInt16 throws OverflowException if the sum passes 65535.
            UInt16 readModuleTypedelta = 1320;
            regAddressHex = DVPCommRegAddressBase.RelayD(Convert.ToUInt16(readModuleTypedelta + index));
            bool success = this.modbusComm.TryGetWord(regAddressHex, out moduleName, out exception);
            return success;
        }

        #region SecondProtocolUsingCR2C
        //! 讀取單一個CR函式
        private bool ReadSingleCR(byte moduleNum, byte numberCR, out short result)
        {
            // This subcommand marks a single-CR read. The reply's last two bytes carry the CR
            // value.
            byte commandNum = 0x16;

            byte[] temp;
            bool Result = SecondProtocolReadCommunication(moduleNum, numberCR, commandNum, out temp);

            //! 前面表示錯誤碼或其他前置資料，扣除後面兩個byte才是資料
            byte[] data = Result ? GetDataFromPackage(temp, 2) : null;

            // The two data bytes become a short using the host's endianness flag. The -1 on
            // failure is paired with a false return.
            if (Result)
                result = CommProcessUtilies.ToStructure<short>(data, BitConverter.IsLittleEndian);
            else
                result = -1;

            return Result;
        }
        //! 讀取兩個CR函式
        private bool ReadTwoCR(byte moduleNum, byte numberCR, out byte[] result)
        {
            // Returns the whole reply. The caller keeps its last four bytes and swaps the words to
            // rebuild a float.
            byte commandNum = 0x20;

            return SecondProtocolReadCommunication(moduleNum, numberCR, commandNum, out result);

        }
        //! 對單一個CR寫入函式
        private bool WriteSingleCR(byte moduleNum, byte numberCR, byte[] data, out byte[] result)
        {
            // The payload bytes follow the module and CR numbers in the request. The tables write
            // two-byte words through this call.
            byte commandNum = 0x17;

            return SecondProtocolWriteCommunication(moduleNum, numberCR, commandNum, data, out result);
        }
        //! 對相鄰兩個CR寫入函式
        private bool WriteTwoCR(byte moduleNum, byte numberCR, byte[] data, out byte[] result)
        {
            // Callers pass four bytes here: a float whose 16-bit halves have already been swapped.
            byte commandNum = 0x21;

            return SecondProtocolWriteCommunication(moduleNum, numberCR, commandNum, data, out result);
        }
        //! CR讀取通訊用的封包組裝函式
        private bool SecondProtocolReadCommunication(byte moduleNum, byte numberCR, byte commandNum, out byte[] result)
        {
            // The read and write paths share this command byte and a request count of one. Only
            // the subcommand passed in differs between them.
            byte command = 0x64;
            byte requestDataCount = 0x01;

            // Fixed 210-byte buffer. requestPosition tells SecondTransfer how many bytes are
            // actually used, which is 2 for a read.
            byte[] requestData = new byte[210];
            int requestPosition = 0;

            requestData[requestPosition++] = moduleNum;
            requestData[requestPosition++] = numberCR;

            // SlaveID is passed along with the buffer and its used length; the reply comes back
            // through result.
            bool Result = SecondProtocolLib.SecondTransfer(SlaveID, command, requestDataCount, commandNum, requestData, requestPosition, out result);

            return Result;
        }
        //! CR寫入通訊用的封包組裝函式
        private bool SecondProtocolWriteCommunication(byte moduleNum, byte numberCR, byte commandNum, byte[] data, out byte[] result)
        {
            byte command = 0x64;
            byte requestDataCount = 0x01;

            byte[] requestData = new byte[210];
            int requestPosition = 0;

            requestData[requestPosition++] = moduleNum;
            requestData[requestPosition++] = numberCR;
            // The payload is appended after the two header bytes. A two-byte payload leaves
            // requestPosition at 4. A payload over 208 bytes would exceed the buffer and throw
            // IndexOutOfRangeException.
            for (int i = 0; i < data.Count(); i++)
            {
                requestData[requestPosition++] = data[i];
            }

            return SecondProtocolLib.SecondTransfer(SlaveID, command, requestDataCount, commandNum, requestData, requestPosition, out result);
        }
        #endregion
        //! 取回封包中需使用的資料部分
        internal byte[] GetDataFromPackage(byte[] data, int dataSize)
        {
            // Copies the last dataSize bytes of the reply. For a 6-byte reply and dataSize 2,
            // bytes 4 and 5 are returned. A reply shorter than dataSize makes BlockCopy throw.
            byte[] resultData = new byte[dataSize];
            Buffer.BlockCopy(data, data.Count() - dataSize, resultData, 0, dataSize);
            return resultData;
        }
        //! 由溫度電阻表起始位置取得該表對應的指令
        private UInt16 GetTableCommand(CRTableStartAddress address)
        {
            // Table1 through Table8 map to 0x5000 through 0x5007. Unknown, and any value without a
            // case, gives 0.
            UInt16 tableCommand = 0;
            switch (address)
            {
                case CRTableStartAddress.Unknown:
                    tableCommand = 0;
                    break;
                case CRTableStartAddress.Table1:
                    tableCommand = 0x5000;
                    break;
                case CRTableStartAddress.Table2:
                    tableCommand = 0x5001;
                    break;
                case CRTableStartAddress.Table3:
                    tableCommand = 0x5002;
                    break;
                case CRTableStartAddress.Table4:
					tableCommand = 0x5003;
					break;
                case CRTableStartAddress.Table5:
					tableCommand = 0x5004;
					break;
                case CRTableStartAddress.Table6:
					tableCommand = 0x5005;
					break;
                case CRTableStartAddress.Table7:
					tableCommand = 0x5006;
					break;
                case CRTableStartAddress.Table8:
                    tableCommand = 0x5007;
                    break;
            }
            return tableCommand;
        }
        // 二代協議
        public SecondProtocolLib SecondProtocolLib
        {
            get
            {
                // Created once with the Modbus setup and this manager, then reused by every CR
                // read and write.
                if (secondProtocolLib == null)
                {
                    secondProtocolLib = new SecondProtocolLib(IProcessManagerConfiguration.ModbusSetup, this);
                }
                return secondProtocolLib;
            }
        }
        // 裝置資訊
        public DVPCommRegisterAddressBase DVPCommRegAddressBase
        {
            get
            {
                // Created on first use. The instance methods RelayM and RelayD turn device
                // addresses into Modbus register addresses.
                if (dvpCommRegAddressBase == null)
                {
                    dvpCommRegAddressBase = new DVPCommRegisterAddressBase();
                }
                return dvpCommRegAddressBase;
            }
        }
        /// <summary>
        /// InitialCommThread creates a worker for each value except Main_NoAction. InitialSubAction
        /// parses these names back from text with Enum.Parse.
        /// </summary>
        public enum MainAction
        {
            Main_NoAction = 0x00,
            TestCase1_Add,
            TestCase2_Add,
            TestCase3_Add,
            SCAN_DeviceType,
            DownloadResistanceTable,
            UploadResistanceTable,
            ReadDeviceOperation,
            Control_RunAct,
            Control_StopAct,
            DownloadResistanceTable_Second,
            UploadResistanceTable_Second,
        }
        /// <summary>
        /// These are the keys of subActionDictionary. DoSubAction treats Success and Failure
        /// specially: it passes them the result and then ends the job.
        /// </summary>
        public enum SubAction
        {
            Sub_NoAction = 0x00,
            Success,
            Failure,
            Exit,
            Sub_Initial,
            SetRun,
            ReadRightModuleCount,
            ReadModuleType,
            SubTestCase1,
            SubTestCase2,
            SubTestCase3,
            ReadDeviceOperation,
            ReadSystemInformation,
            Tmp_ReadSystemInformation,
        }
    }
}
