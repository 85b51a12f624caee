/*
 * Connects to a Quamevik controller through a Commgr connection: it reads device identity,
 * verifies the device, sets its operation status, and moves a whole file to and from it in
 * fragments. The constructor creates a CornerCommProcessMgr and starts its communication thread,
 * and Dispose stops and releases it. Access-code calls go through that process manager, while the
 * other requests are built by QuamevikProtocolLib and exchanged through ModbusComm.SendAndReceive.
 * A download runs in three steps: announce the size, write the fragments at rising addresses, then
 * poll for the result. Connection state reaches the UI through the Commgr events, the tree-node
 * icon and the settings window.
 */
using System;
using PelreLin.DranoVel.Communication.Commgr;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Collections.Generic;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Quamevik.Communication.Protocol;
using PelreLin.DranoVel.Delta;
using PelreLin.DranoVel.Quamevik.Function.Communication.Spec;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CornerCommProcessMgr;
using PelreLin.DranoVel.Communication.Connector;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.ComponentModel;
using PelreLin.DranoVel.Quamevik.Communication;
using PelreLin.DIAStudio.Quamevik.Communication.Protocol;

namespace PelreLin.DranoVel.Quamevik.Function.Communication
{
    public partial class QuamevikCommunication : DeviceCommunicationBase, IQuamevikCommunication
    {
        public const string ERROR_TITLE_NAME = "[QuamevikCommunication]";
        public const string NODE_NAME = "QUAMEVIKCommunication";
        /// <summary>
        /// Supplies the device description, device name and ID, and the Communication object that
        /// GetDownloadingResult polls for the download result.
        /// </summary>
        private IQuamevikCommunicationResource resource;

        /// <summary>
        /// Serial numbers reported for simulator drivers. SimulatorSerialNumberByDriverName maps
        /// each simulator driver type to one of these, and SerialNumber returns it in place of the
        /// value parsed from the device description.
        /// </summary>
        public const ushort DVP_SIMULATOR_SN = 80;

        /// <summary>SimulatorSN for AH-500</summary>
        public const ushort AH_5X0_SIMULATOR_SN = 57424;

        /// <summary>SimulatorSN for AH-501</summary>
        public const ushort AH_5X1_SIMULATOR_SN = 57425;

        /// <summary>SimulatorSN for AS-300</summary>
        public const ushort AS_300_SIMULATOR_SN = 12368;

        /// <summary>SimulatorSN for AS-200</summary>
        public const ushort AS_200_SIMULATOR_SN = 12369;

        /// <summary>QIP CPU Module Address</summary>
        private const ushort QIP_CPU_MODULE_ADDRESS = 0;

        /// <summary>AS-300 Simulator QIP ProductCode</summary>
        public const string AS_300_SIMULATOR_QIP_PRODUCT_CODE = "0001000000003050";

        /// <summary>AS-200 Simulator QIP ProductCode</summary>
        public const string AS_200_SIMULATOR_QIP_PRODUCT_CODE = "0001000000003051";

        /// <summary>
        /// 轮询最大等待次数
        /// </summary>
        /// <remarks>
        /// 等待总时长: 180s
        /// </remarks>
        private const uint MAXIMAL_POLLING_COUNTER = 1800;

        /// <summary>
        /// 轮询等在时间
        /// </summary>
        private const Int32 POLLING_WAITING_TIME = 100;

        /// <summary>Maximal length of file data in a single packet</summary>
        public const Int32 MAX_FILE_DATA_SINGLE_PACKET_LENGTH = 896;

        /// <summary>
        /// For Simulator
        /// </summary>
        private const string SIMULATOR_ADDRESS = "127.0.0.1";

        /// <summary>
        /// Share of the progress scale spread over the file fragments. The last step is reported by
        /// DownloadFile only after polling has finished.
        /// </summary>
        private const int MAXIMAL_PERCENTAGE_TRANSFER_COMPLETE_FILE = 99;

        /// <summary>
        /// Keeps Dispose(bool) from stopping and disposing the process manager a second time.
        /// </summary>
        private bool disposed;


        /// <summary>
        /// The communication thread is started here, so it runs for the whole life of the object
        /// until Dispose stops it.
        /// </summary>
        public QuamevikCommunication(IQuamevikCommunicationResource quamevikCommunicationResource, IQuamevikCommunicationSpec spec)
            : base(spec)
        {
            resource = quamevikCommunicationResource;
            ProcessManager = new CornerCommProcessMgr(this);
            ProcessManager.StartCommthread();
        }

        public CommProcessManager ProcessManager { get; private set; }

        /// <summary>
        /// Builds the QIP product code by dropping the first two characters of ProdCode and putting
        /// ProdClassCode in front. For example, class "XY" and code "ABCDEF" give "XYCDEF". Returns
        /// an empty string when there is no resource or description. String.Remove throws if
        /// ProdCode is shorter than two characters.
        /// </summary>
        protected override string QIPProductCode
        {
            get
            {
                string productCode = string.Empty;
                if (resource != null && resource.DeviceDescription != null)
                {
                    string tmp = resource.DeviceDescription.Product.ProdCode.Remove(0, 2);
                    productCode = resource.DeviceDescription.Product.ProdClassCode + tmp;
                }
                return productCode;
            }
        }

        /// <summary>
        /// Because this is always true, OnShowCommunicationSettingView always checks that Commgr is
        /// installed and running before it opens the window.
        /// </summary>
        public override bool OnlyCommgrSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Raised by the settings window handlers only when the active connector is a CommgrClient
        /// and the connect or disconnect actually took effect.
        /// </summary>
        public event Action CommgrConnected;

        public event Action CommgrDisconnected;

        /// <summary>
        /// Raised by the IsDeviceMatched setter, and only when the value changes.
        /// </summary>
        public event Action<bool> DeviceMatchedResultChanged;



        /// <summary>
        /// When the connected driver is one of the QIP simulator drivers, the loopback address is
        /// returned instead of the IP in the Commgr setup.
        /// </summary>
        public string IP
        {
            get
            {
                if (CheckIsConnectedQuamevikSimulatorDriver())
                    return SIMULATOR_ADDRESS;

                return Setup.CommgrSetup.SetupData.IP;
            }
        }

        public Int32 SlaveID
        {
            get
            {
                return Setup.CommgrSetup.SetupData.StationNumber;
            }
        }

        /// <summary>
        /// The description's serial number is parsed as hexadecimal, so "1F40" gives 8000. Convert
        /// throws on text that is not hex or is above 0xFFFF. An absent or empty string leaves 0.
        /// </summary>
        public UInt16 SerialNumber
        {
            get
            {
                ushort serialNumber = 0;
                string serialNumberString = (resource.DeviceDescription as DeviceDescription)?.Product?.SerialNumber;

                if ((serialNumberString != null) && (serialNumberString.Length > 0))
                {
                    serialNumber = Convert.ToUInt16(serialNumberString, 16);
                }

                // A simulator Commgr driver overrides the parsed value. Driver types not listed in
                // SimulatorSerialNumberByDriverName, including the QIP simulator types, give 0.
                if (Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.COMMGR) &&
                        (Setup.CommgrSetup.SetupData.DriverName != null) &&
                            Setup.CommgrHelper.IsSimulator(Setup.CommgrSetup.SetupData.DriverName))
                {
                    serialNumber = SimulatorSerialNumberByDriverName(Setup.CommgrSetup.SetupData.DriverName);
                }

                return serialNumber;
            }
        }

        public IModbusSetup ModbusSetup
        {
            get { return Setup.CommgrSetup; }
        }



        public bool IsCommgrInstalled
        {
            get
            {
                return Setup.CommgrHelper.IsInstalled;
            }
        }



        public bool IsCommgrRunning
        {
            get
            {
                return Setup.CommgrHelper.IsRunning;
            }
        }

        /// <summary>
        /// Backing field, so that DeviceMatchedResultChanged fires only on a real change.
        /// </summary>
        private bool isDeviceMatched;

        public bool IsDeviceMatched
        {
            get
            {
                return this.isDeviceMatched;
            }

            private set
            {
                if (this.isDeviceMatched != value)
                {
                    this.isDeviceMatched = value;
                    if (DeviceMatchedResultChanged != null)
                        DeviceMatchedResultChanged(this.isDeviceMatched);
                }
            }
        }

        public override string CustomDeviceName
        {
            get
            {
                if (resource != null)
                {
                    return resource.DeviceName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false without sending when CanConnect is false or no response bytes come back.
        /// Otherwise the result is whatever SetOperationStatusResponse reports. The exception
        /// out-parameter is set to NONE and is not changed here.
        /// </summary>
        public bool SetOperationStatus(OperationStatusType operationStatus, out QuamevikCommunicationExceptionType exception)
        {
            exception = QuamevikCommunicationExceptionType.NONE;
            byte[] requestPacket, responsePacket;
            int responsePacketLength;
            bool result = false;

            if (CanConnect == false)
                return result;

            // Holding the connector lock keeps the send and its reply together against other code
            // that locks the same connector object.
            lock (ModbusComm.Connector)
            {
                int requestPacketLength = QuamevikProtocolLib.SetOperationStatusRequest((byte)ModbusComm.Protocol.StationNumber, operationStatus, out requestPacket);
                responsePacketLength = ModbusComm.SendAndReceive(requestPacket, requestPacketLength, out responsePacket);

                if (responsePacketLength == 0)
                {
                    return false;
                }
                else
                {
                    byte sn;
                    UInt16 errorCodeResult;
                    OperationStatusType operationStatusResult;
                    // The echoed station number, status and error code are parsed but only the
                    // success flag is used.
                    result = QuamevikProtocolLib.SetOperationStatusResponse(responsePacket, out sn, out operationStatusResult, out errorCodeResult);
                }
            }

            return result;
        }

        /// <summary>
        /// Append the communication setting node, opened by double click
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // A new GUID in the node name keeps the name unique on each call, while the Key stays
            // fixed for lookup.
            communicationSettingNode = TreeNodeItem.Create(resource.DeviceID + "_" + Guid.NewGuid().ToString(), null, String.Empty, null, null, null);
            communicationSettingNode.Key = "COM_CommunicationSetting";
            communicationSettingNode.Glyph = new BitmapImage(new Uri(@"/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Offline.ico", UriKind.Relative));          
            communicationSettingNode.DoubleClick = this.OnShowCommunicationSettingView;
            sourceNode.Nodes.Add(communicationSettingNode);
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Prevent finalizer from running.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The process manager's thread is stopped before the manager is disposed, and the
            // reference is cleared so that later disposal skips it.
            if (!disposed)
            {
                // Call base class implementation.
                base.Dispose(disposing);
                if (disposing)
                {
                    if (ProcessManager != null)
                    {
                        ProcessManager.StopCommThread();
                        ProcessManager.Dispose();
                        ProcessManager = null;
                    }
                }
                // Note disposing has been done.
                disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Get QUAMEVIK Access Code
        /// </summary>
        /// <param name="accessCode"></param>
        /// <returns></returns>
        public bool GetAccessCode(ref byte[] accessCode)
        {
            string comm_err_desc = string.Empty;
            // The cast relies on the constructor having created a CornerCommProcessMgr. The error
            // description from the manager is discarded, so callers see only true or false.
            ResultStatus commret = ((CornerCommProcessMgr)this.ProcessManager).DoGetAccessCode(ref accessCode, ref comm_err_desc);
            if (commret != ResultStatus.Success)
                return false;
            return true;
        }

        /// <summary>
        /// Quamevik Release Access Code
        /// </summary>
        /// <param name="accessCode"></param>
        /// <returns></returns>
        public bool ReleaseAccessCode(byte[] accessCode)
        {
            string comm_err_desc = string.Empty;
            // Same pattern as GetAccessCode. Only ResultStatus.Success counts as released.
            ResultStatus commret = ((CornerCommProcessMgr)this.ProcessManager).DoReleaseAccessCode(accessCode, ref comm_err_desc);
            if (commret != ResultStatus.Success)
                return false;
            return true;
        }

        /// <summary>
        /// Write all files(Including assemblies) or single file(specified) to controller
        /// </summary> 
        /// <param name="accessCode"></param>
        /// <param name="fileRawData"></param>
        /// <returns></returns>
        public bool DownloadFile(byte[] accessCode, byte[] fileRawData, out string errorCodeDefinition, Action<IQuamevikCommunication, int> OnDownloadingProgress = null)
        {
            // Empty or null data is rejected before anything is sent. A failed size notice or
            // fragment write stops the sequence, and the error code from the fragment writes then
            // reaches the caller through errorCodeDefinition.
            errorCodeDefinition = string.Empty;
            //0.Checking
            if (fileRawData == null || fileRawData.Length == 0)
            {
                return false;
            }

            //1.Notify the update size for the controller
            if (!SendDownloadFileSize(accessCode, (ulong)fileRawData.Length))
            {
                return false;
            }

            //2.Write project raw data to controller
            if (!SendDownloadCompleteFile(accessCode, fileRawData, out errorCodeDefinition, OnDownloadingProgress))
            {
                return false;
            }

            //3.Finally, poll the downloading result
            DownloadUploadStatus resultStatus = DownloadUploadStatus.CLEAR;
            // Polling overwrites errorCodeDefinition, so after a successful transfer the caller
            // gets the polling outcome's code, or an empty string.
            bool result = GetDownloadingResult(out resultStatus, out errorCodeDefinition);

            // Reports the final progress value of POLLING_WAITING_TIME, that is 100, on its own
            // thread so the caller is not blocked. This runs whether the result is true or false.
            new Thread(() =>
            {
                OnDownloadingProgress?.Invoke(this, POLLING_WAITING_TIME);
            }).Start();

            return result;
        }
        /// <summary>
        /// PURE SEND SIZE,DON'T POLLING
        /// </summary>
        /// <param name="accessCode"></param>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        private bool SendDownloadFileSize(byte[] accessCode,  UInt64 fileSize)
        {
            // Success means only that some response came back. Its content is not parsed, and no
            // status is polled here.
            bool result = false;
            //1.Write request
            byte[] requestPacket;
            QuamevikProtocolLib.WriteDownloadFileSizeRequest((byte)StationNumber, accessCode, fileSize, out requestPacket);
            byte[] responsePacket;
            ModbusComm.SendAndReceive(requestPacket, requestPacket.Length, out responsePacket);
            // SendAndReceive's return length is ignored. A non-null response packet is what
            // counts.
            if (responsePacket != null) result = true;


            if (result == false)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, string.Format("SendDownloadFileSize {0} fail, access code: {1}", fileSize, accessCode), null);
            }


            return result;
        }

        /// <summary>
        /// Splits the data into fragments of up to MAX_FILE_DATA_SINGLE_PACKET_LENGTH bytes, writes
        /// them in order, and advances progress toward 99 after each fragment. The first failed
        /// fragment stops the loop and returns false.
        /// </summary>
        private bool SendDownloadCompleteFile(byte[] accessCode, byte[] fileRawData, out string errorCodeDefinition, Action<IQuamevikCommunication, int> OnDownloadingProgress = null)
        {
            errorCodeDefinition = string.Empty;
            //1.Checking
            bool result = false;
            if (fileRawData == null || fileRawData.Length == 0)
            {
                return result;
            }


            //2.Divide all file raw data into pieces to write
            List<byte[]> fileBlocks;
            // The fragment size limit is also the one GetUploadFileData uses when it reads back.
            result = new QuamevikProtocolLib().FileDataFragment(fileRawData, out fileBlocks, (int)MAX_FILE_DATA_SINGLE_PACKET_LENGTH);
            if (result == false) 
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Divide data fragement failed.", null);
                return false;
            }

            // For example, three fragments give 99 / 3 = 33 per fragment, and progress reaches 99
            // only when every fragment has been written.
            float progressPercentageOneFragment = (float)MAXIMAL_PERCENTAGE_TRANSFER_COMPLETE_FILE / (float)fileBlocks.Count;
            float totalProgress = 0;

            //3.Writing each blocks of file raw data to specified address
            uint beginningAddress = 0x20;
            // Writing starts at address 0x20, and each fragment's address is the previous one plus
            // the previous length. With 896-byte fragments the addresses are 0x20, 928, 1824, and
            // so on.
            foreach (var fileFragmentData in fileBlocks)
            {
                result = SendDownloadFragmentFile(accessCode, beginningAddress, fileFragmentData, out errorCodeDefinition);

                if (result == false)
                {
                    ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, string.Format("SendDownloadFragmentFile Fail at address:{0}, errorCode: {1}, access code:{2}", beginningAddress, errorCodeDefinition, accessCode), null);
                    break;
                }

                beginningAddress += (uint)fileFragmentData.Length;

                totalProgress += progressPercentageOneFragment;

                // Each progress report runs on a new thread so the UI callback cannot stall the
                // transfer.
                new Thread(() =>
                {
                    OnDownloadingProgress?.Invoke(this, (int)totalProgress);
                }).Start();


            }

            return result;
        }
 
        /// <summary>
        /// A response counts as success unless its bytes 1 and 2 match the checked pair. In that
        /// case bytes 3 and 4 pick the error code, any other pair gives the general code
        /// "0200.0018", and the result becomes false.
        /// </summary>
        private bool SendDownloadFragmentFile(byte[] accessCode, uint beginningAddress, byte[] fileFragmentData, out string errorCodeDefinition)
        {
            errorCodeDefinition = string.Empty;
            bool result = false;

            //1.Write request
            byte[] requestPacket;
            QuamevikProtocolLib.WriteDownloadFileRequest((byte)StationNumber, accessCode, beginningAddress, fileFragmentData, out requestPacket);
            byte[] responsePacket;
            ModbusComm.SendAndReceive(requestPacket, requestPacket.Length, out responsePacket);
            if (responsePacket != null) result = true;

            // The length check of at least 5 bytes keeps the index reads at 3 and 4 inside the
            // packet.
            if (responsePacket != null && responsePacket.Length >= 5  && responsePacket[1] == 0xC2 && responsePacket[2] == 0x12)
            {
                if (responsePacket[3] == 0x90 && responsePacket[4] == 0x01)
                {
                    errorCodeDefinition = "0200.0071";
                }
                else if (responsePacket[3] == 0x90 && responsePacket[4] == 0x02)
                {
                    errorCodeDefinition = "0200.0077";
                }
                else if (responsePacket[3] == 0x90 && responsePacket[4] == 0x03)
                {
                    errorCodeDefinition = "0200.0078";
                }
                else if (responsePacket[3] == 0x72 && responsePacket[4] == 0x03)
                {
                    errorCodeDefinition = "0200.0013";
                }
                else
                    errorCodeDefinition = "0200.0018";

                result = false;
            }
            return result;
        }
 
        /// <summary>
        /// Polls the download status every POLLING_WAITING_TIME milliseconds while the device
        /// reports BUSY. It returns true only when a read succeeds with a CLEAR status before the
        /// counter runs out.
        /// </summary>
        private bool GetDownloadingResult(out DownloadUploadStatus status, out string errorCodeDesciption)
        {
            //Assign default value
            status = DownloadUploadStatus.CLEAR;
            errorCodeDesciption = string.Empty;

            //Assume no error
            DownloadUploadErrorCode errorCode = DownloadUploadErrorCode.NO_ERROR;
            bool result = false;

            //Need a time limit to exit polling
            int counter = 0;
            // The counter goes up before each read and the loop runs while it is at most 1800, so
            // there are at most 1801 reads. A device still BUSY at the end leaves the counter at
            // 1801, which the timeout check after the loop picks up.
            while (counter <= MAXIMAL_POLLING_COUNTER)
            {
                counter++;

                // A failed read ends polling at once with "0200.0007", without checking the
                // timeout.
                result = resource.Communication.ReadDownloadUploadResult(out status, out errorCode);
                if (result == false)
                {
                    errorCodeDesciption = "0200.0007";//ERROR_007 = "Could not parse error code";
                    ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Get downloading result failed.", null);
                    return false;
                }

                if (status == DownloadUploadStatus.BUSY)
                {
                    // The predicate never becomes true, so SpinUntil always waits out the full 100
                    // ms timeout before the next read.
                    System.Threading.SpinWait.SpinUntil(() =>
                    {
                        return false;
                    }, POLLING_WAITING_TIME);

                    continue;
                }
                else if (status == DownloadUploadStatus.CLEAR || status == DownloadUploadStatus.ERROR)
                {
                    //Finished Exit loop
                    break;
                }
                else
                {
                    //Undefined Exit loop
                    result = false;
                    errorCodeDesciption = "0200.0018";//ERROR_018 = "Abnormal error";
                    ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, string.Format("Get downloading result failed: Invalid status: {0}", status), null);
                    break;
                }
            }

            // An ERROR status turns the device's error code into a description through
            // GetDownloadErrorDescription and returns false.
            if (status == DownloadUploadStatus.ERROR)
            {
                errorCodeDesciption = GetDownloadErrorDescription(errorCode);
                return false;
            }

            //Handle polling  timeout
            if (counter > MAXIMAL_POLLING_COUNTER)
            {
                // Marks the timeout as a failure even though the last read itself succeeded.
                result = false;
                errorCodeDesciption = "0200.0079";//ERROR_079:UPLOAD_DOWNLOAD_ERROR_POLLING_TIMEOUT
            }

            return result;
        }
  
        /// <summary>
        /// Reads the file size from the device, then reads that many bytes. Only the data read's
        /// success is returned.
        /// </summary>
        public bool UploadFile(out byte[] data, Action<IQuamevikCommunication, int> OnUploadingProgress = null)
        {
            data = null;

            UInt64 fileSize=0;
            QuamevikProtocolLib.UploadingException exceptionLib;  
            GetUploadFileSize(out fileSize, out exceptionLib);

            // A size of 0 makes GetUploadFileData return false with data null.
            bool result = GetUploadFileData(fileSize, out data);

            return result;
        }
 
        /// <summary>
        /// Reads the file from address 0 in requests of up to 896 bytes and copies each reply into
        /// the buffer at the current address. A 2000-byte file takes requests of 896, 896 and 208
        /// bytes at addresses 0, 896 and 1792. It returns true only when every byte has been
        /// filled.
        /// </summary>
        private bool GetUploadFileData(UInt64 fileSize, out byte[] completeFileData)
        {
            completeFileData = null;
            // The upper limit keeps the size within the int offsets that Buffer.BlockCopy takes.
            if (fileSize == 0 || fileSize > (UInt64)Int32.MaxValue) return false;
            //RQ
            completeFileData = new byte[fileSize];
            //Connection
            byte[] requestPacket = null;
            byte[] responsePacket = null;
            //RS 
            byte[] fileFragmentData = null;

            UInt64 bytesRead = 0;
            UInt64 bytesUploadNotYet = fileSize - bytesRead;

            uint beginningAddress = 0;
            UInt16 sizeRequest = 0;
            UInt16 sizeResponse = 0;
            while (bytesUploadNotYet > 0)
            {
                // A short last request asks only for the bytes still missing.
                if (bytesUploadNotYet > MAX_FILE_DATA_SINGLE_PACKET_LENGTH)
                {
                    sizeRequest = (UInt16)MAX_FILE_DATA_SINGLE_PACKET_LENGTH;
                }
                else
                {
                    sizeRequest = (UInt16)bytesUploadNotYet;
                }

                requestPacket = null;
                QuamevikProtocolLib.GetUploadFileDataRequest((byte)this.StationNumber, (UInt32)beginningAddress, (UInt16)(sizeRequest), out requestPacket);

                responsePacket = null;
                // An empty exchange aborts the whole upload and returns false, leaving a partly
                // filled buffer in completeFileData.
                if (ModbusComm.SendAndReceive(requestPacket, requestPacket.Length, out responsePacket) == 0)
                {
                    return false;
                }


                fileFragmentData = null;
                bool result = QuamevikProtocolLib.GetUploadFileDataResponse(responsePacket, responsePacket.Length, out sizeResponse, out fileFragmentData);
                if (result == false)
                {
                    return false;
                }
                // A reply that is empty, longer than requested, or longer than its own data is
                // rejected. This keeps BlockCopy inside both arrays and ensures the loop always
                // makes progress.
                if (fileFragmentData == null || sizeResponse == 0 || sizeResponse > sizeRequest || sizeResponse > fileFragmentData.Length)
                {
                    return false;
                }
                // The address advances by the bytes actually received, so a short reply is
                // followed by a request for the rest.
                Buffer.BlockCopy(fileFragmentData, 0, completeFileData, (int)beginningAddress, (int)sizeResponse);

                beginningAddress += sizeResponse;
                bytesUploadNotYet -= sizeResponse;
            }

            return true;
        }






        /// <summary>
        /// Refuses to open the window when Commgr is missing. When Commgr is not running, it first
        /// drops the connection and updates the tree icon, then warns.
        /// </summary>
        public override void OnShowCommunicationSettingView()
        {
            if (this.OnlyCommgrSupported)
            {
                if (!Setup.HasCommgrInstalled)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_INSTALL"),
                                               UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                               MessageBoxImage.Warning);
                    return;
                }

                if (!Setup.IsCommgrRunning)
                {
                    Disconnect();
                    InvokeDisconnected();
                    ChangeTreeNodeIcon(IsConnected);

                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START"),
                                               UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                               MessageBoxImage.Warning);
                    return;
                }
            }

            // The setup is reloaded before the view model is built, so the window shows the
            // current Commgr settings.
            Setup.ReloadCommgrSetup();
            deviceCommunicationSetupView = new DeviceCommunicationSetupView();
            var viewModel = new DeviceCommunicationSetupViewModel(this, null, true, true);
            deviceCommunicationSetupView.DataContext = viewModel;

            Window win = WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"),
                                                        deviceCommunicationSetupView);
            win.ResizeMode = ResizeMode.NoResize;

            // The handlers check IsConnected again, so the events and icon change only when the
            // connect or disconnect actually took effect.
            viewModel.OnConnectEvent += () =>
            {
                if (IsConnected)
                {
                    if (ModbusComm.Connector is CommgrClient)
                    {
                        if (CommgrConnected != null)
                            CommgrConnected();
                    }

                    InvokeConnected();
                    ChangeTreeNodeIcon(IsConnected);
                }
            };

            viewModel.OnDisconnectEvent += () =>
            {
                if (!IsConnected)
                {
                    if (ModbusComm.Connector is CommgrClient)
                    {
                        if (CommgrDisconnected != null)
                            CommgrDisconnected();
                    }
                    InvokeDisconnected();
                    ChangeTreeNodeIcon(IsConnected);
                }
            };

            viewModel.OnCloseEvent += () =>
            {
                win.Close();
            };

            // Closing while auto-detection runs only stops detection and skips Apply. Any other
            // close applies the settings.
            win.Closing += (object s, System.ComponentModel.CancelEventArgs e) =>
            {
                if (viewModel.IsAutoDetecting)
                {
                    viewModel.IsAutoDetecting = false;
                    return;
                }

                viewModel.Apply();
            };

            // Clears the view references once the window is gone.
            win.Closed += (object s, EventArgs e) =>
            {
                deviceCommunicationSetupView = null;
                viewModel = null;
            };

            // Modal, so this method returns only after the window closes and the settings have
            // been applied.
            win.ShowDialog();
        }

        /// <summary>
        /// False without any device read when CanConnect is false. Unlike
        /// VerifyCommgrCommunication, it leaves IsDeviceMatched untouched, although
        /// VerifyConnectedDevice still updates LastVerifyResult.
        /// </summary>
        public bool CheckDeviceMatched()
        {
            if (CanConnect == false)
                return false;

            return VerifyConnectedDevice() == VerifyDeviceResultType.Matched;
        }

        /// <summary>
        /// Returns 0 when the driver name cannot be resolved or the type is not one of the listed
        /// simulators.
        /// </summary>
        private UInt16 SimulatorSerialNumberByDriverName(string driverName)
        {
            CommgrDriverType driverType = new CommgrDriverType();
            ushort serialNumber = 0;

            if (this.Setup.CommgrHelper.GetDriverType(driverName, out driverType))
            {
                switch (driverType)
                {
                    case CommgrDriverType.AH_500_QUAMEVIK_SIMULATOR:
                        serialNumber = AH_5X0_SIMULATOR_SN;
                        break;

                    case CommgrDriverType.AH_501_QUAMEVIK_SIMULATOR:
                        serialNumber = AH_5X1_SIMULATOR_SN;
                        break;

                    case CommgrDriverType.AS_300_QUAMEVIK_SIMULATOR:
                        serialNumber = AS_300_SIMULATOR_SN;
                        break;

                    case CommgrDriverType.AS_200_QUAMEVIK_SIMULATOR:
                        serialNumber = AS_200_SIMULATOR_SN;
                        break;

                    case CommgrDriverType.DVP_QUAMEVIK_SIMULATOR:
                        serialNumber = DVP_SIMULATOR_SN;
                        break;

                    default:
                        break;
                }
            }

            return serialNumber;
        }

        /// <summary>
        /// The result stays SUSPECT when connecting is not possible or the device ID cannot be
        /// read. After a successful read the default is NotMatched. It becomes Matched for a QIP
        /// simulator driver or for the one accepted loader ID. The result is also stored in
        /// LastVerifyResult.
        /// </summary>
        public override VerifyDeviceResultType VerifyConnectedDevice()
        {
            VerifyDeviceResultType result = VerifyDeviceResultType.SUSPECT;
            if (CanConnect == false)
                return result;

            string productCode;
            string loaderID;
            string softwareVersion;

            CommgrDriverType driverType = CommgrDriverType.QUAMEVIK_DRIVER;

            // If the driver name cannot be resolved, driverType stays QUAMEVIK_DRIVER and no simulator
            // match is assumed.
            this.Setup.CommgrHelper.GetDriverType(this.Setup.CommgrSetup.SetupData.DriverName, out driverType);
            // Only the two QIP simulator driver types count here, which is the same test as
            // CheckIsConnectedQuamevikSimulatorDriver.
            bool simulatorDriverIsSelected = false;
            if (driverType == CommgrDriverType.AS_200_QUAMEVIK_QIP_SIMULATOR || driverType == CommgrDriverType.AS_300_QUAMEVIK_QIP_SIMULATOR)
                simulatorDriverIsSelected = true;


            // The device ID is read even for a simulator driver, so a failed read still gives
            // SUSPECT.
            if (ReadDeviceId(out productCode, out loaderID, out softwareVersion))
            {
                result = VerifyDeviceResultType.NotMatched;

                //A selected Simulator Driver is always matched
                if (simulatorDriverIsSelected)
                {
                    result = VerifyDeviceResultType.Matched;
                }
                else if (loaderID == "000A000005110010")
                {
                    result = VerifyDeviceResultType.Matched;
                }
            }

            LastVerifyResult = result;
            return result;
        }



        /// <summary>
        /// Checks in order: Commgr running, then connection, then a valid setup, then the device.
        /// The first failure decides the result, and only the last stage updates IsDeviceMatched.
        /// </summary>
        public VerifyCommgrResultType VerifyCommgrCommunication()
        {
            if (!IsCommgrRunning)
            {
                Disconnect();
                InvokeDisconnected();
                this.ChangeTreeNodeIcon(IsConnected);

                return VerifyCommgrResultType.Commgr_Not_Started;
            }

            // The connection is not torn down here, only reported as disconnected, unlike the
            // Commgr-not-running case above.
            if (!IsConnected)
            {
                InvokeDisconnected();
                this.ChangeTreeNodeIcon(IsConnected);
                return VerifyCommgrResultType.Without_ConnectVM;
            }

            string errorMsg;
            // Setup errors return before the device check, so IsDeviceMatched keeps its previous
            // value.
            if (!this.Setup.CommgrSetup.ValidateSetupData(this.Setup.CommgrSetup.SetupData, out errorMsg))
            {
                return VerifyCommgrResultType.Comm_Setup_Error;
            }

            VerifyDeviceResultType verifyResult = VerifyConnectedDevice();

            // Setting IsDeviceMatched may raise DeviceMatchedResultChanged.
            IsDeviceMatched = verifyResult == VerifyDeviceResultType.Matched ? true : false;

            switch (verifyResult)
            {
                case VerifyDeviceResultType.SUSPECT:
                    return VerifyCommgrResultType.SUSPECT;

                case VerifyDeviceResultType.NotMatched:
                    return VerifyCommgrResultType.Find_Another_Device;

                case VerifyDeviceResultType.Matched:
                    return VerifyCommgrResultType.VERIFY_COMM_OK;

                default:
                    return VerifyCommgrResultType.SUSPECT;
            }

        }



        /// <summary>
        /// False whenever there is no connection, whatever driver is configured.
        /// </summary>
        public bool CheckIsConnectedQuamevikSimulatorDriver()
        {
            bool isSimulatorDriver = false;

            if (IsConnected)
            {
                CommgrDriverType driverType = CommgrDriverType.QUAMEVIK_DRIVER;

                this.Setup.CommgrHelper.GetDriverType(this.Setup.CommgrSetup.SetupData.DriverName, out driverType);

                if (driverType == CommgrDriverType.AS_200_QUAMEVIK_QIP_SIMULATOR || driverType == CommgrDriverType.AS_300_QUAMEVIK_QIP_SIMULATOR)
                    isSimulatorDriver = true;
            }

            return isSimulatorDriver;
        }

        public override void StartAutoDetect()
        {
        }

        public override void StopAutoDetect()
        {
        }


        /// <summary>
        /// Maps each device error code to a message code. NO_ERROR gives an empty string, and any
        /// unlisted code gives "0200.0018".
        /// </summary>
        private string GetDownloadErrorDescription(DownloadUploadErrorCode errorCode)
        {
            string errorCodeDesciption = string.Empty;

            if (errorCode == DownloadUploadErrorCode.NO_ERROR)
                errorCodeDesciption = string.Empty;
            else if (errorCode == DownloadUploadErrorCode.WRONG_ACCESS_CODE)
                errorCodeDesciption = "0200.0071";//QUAMEVIK_DIACL_ACCCESSCODE_INVALID
            else if (errorCode == DownloadUploadErrorCode.DOWNLOADING_SIZE_INVALID)
                errorCodeDesciption = "0200.0072";//QUAMEVIK_DIACL_DWONLOAD_SIZE_INVALID
            else if (errorCode == DownloadUploadErrorCode.DOWNLOADING_WRITE_OPERATION_ERROR)
                errorCodeDesciption = "0200.0013";//QUAMEVIK_DIACL_PRCGRAM_STOP
            else if (errorCode == DownloadUploadErrorCode.DOWNLOADING_OUT_OF_MEMORY)
                errorCodeDesciption = "0200.0073";//QUAMEVIK_DIACL_DOWNLOAD_OUT_OF_MEMORY
            else if (errorCode == DownloadUploadErrorCode.DOWNLOADED_FILE_CHECKSUM_ERROR)
                errorCodeDesciption = "0200.0074";//QUAMEVIK_DIACL_DOWNLOAD_CHECKSUM_ERROR
            else if (errorCode == DownloadUploadErrorCode.DOWNLOADED_FILE_VERIFY_ERROR)
                errorCodeDesciption = "0200.0075";//QUAMEVIK_DIACL_VERIFY_FILE_ERROR
            else if (errorCode == DownloadUploadErrorCode.DOWNLOADED_FILE_CHECK_ERROR)
                errorCodeDesciption = "0200.0076";//QUAMEVIK_DIACL_CHECK_FILE_ERROR
            else
                errorCodeDesciption = "0200.0018";//QUAMEVIK_DIACL_INTERNAL_ERROR

            return errorCodeDesciption;
        }



    }
}
