/*
 * Reads and writes the configuration of an AS-series CPU or remote unit over the shared
 * `_communication` link, and checks for and downloads parameter backups. Almost every step follows
 * one pattern: a Set… call loads request parameters into AsPacketFactory or QipPacketFactory, then
 * Pack, SendAndReceive and Unpack run in that order, and the result is read from the factory's
 * ResponseBlock. The factory's state therefore carries from one call to the next. Failures are
 * reported through CommunicationFailedOrCancelled or LastErrorMessage. IsKeepCommunication decides
 * whether a finally block closes the link. The pre-download methods check the CPU identity and may
 * stop a running CPU, reporting that through isStopPlc.
 */
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AS;
using System.Threading;
using System.IO;
using SolsaVel.Common.CustomUI;
using System.Windows.Forms;
using SolsaVel.Common.Communication.Protocol;

namespace SolsaVel.Communication.AsSeries
{
    public abstract partial class AsSeriesBusinessLogic
    {
        #region 公共方法
        /// <summary>
        /// 从CPU上载Tag数据.
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="isTaskCanceled"></param>
        /// <param name="tagRawData">上载回来的Tag数据.</param>
        /// <returns></returns>
        public bool UploadTagFromCpu(Int16 slaveID, ReferenceBool isTaskCanceled, out TagRawData tagRawData)
        {
            // Assigned first so the out parameter holds an empty TagRawData on every early return,
            // including failures and older firmware.
            tagRawData = new TagRawData();

            // Cleared so that any message present after this call comes from this call and not an
            // earlier one.
            LastErrorMessage = String.Empty;

            // The caller's flag is saved here and put back in finally; the link is then closed
            // only if that restored value is false.
            var isOldKeepCommunication = IsKeepCommunication; // just save the old state.
            try
            {
                // Set before GetSystemData and the tag upload, so every step runs with the keep
                // flag on until finally restores it.
                IsKeepCommunication = true; // 先保持通讯状态.

                AsSystemData asSystemData;
                // Station 0 is passed here rather than slaveID; on failure the message
                // GetSystemData left in LastErrorMessage is reported.
                if (!GetSystemData(0, out asSystemData))
                    return CommunicationFailedOrCancelled(LastErrorMessage);

                // Reopens the link if it is not connected after reading the system data, because
                // the tag upload needs an open connection.
                if (!_communication.IsConnected())
                    _communication.Open();

                // Tags are only read when the CPU firmware version is at least
                // PLC_SUPPORT_TAG_FW_VERSION; older firmware falls through to return true with the
                // empty TagRawData created above.
                if (asSystemData.CPUModuleVer >= PLC_SUPPORT_TAG_FW_VERSION)
                {
                    // Returns false directly, so the error text is whatever UploadTagRawData left;
                    // finally still restores the flag and may close the link.
                    if (!UploadTagRawData(slaveID, out tagRawData, isTaskCanceled))
                        return false;

                }


            }
            catch (IOException ex)
            {
                // Only IOException is caught here; any other exception leaves the method, but
                // finally still runs.
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {

                // Restoring before the check means a caller who had keep-communication on keeps an
                // open link after the upload.
                IsKeepCommunication = isOldKeepCommunication;
                if (!IsKeepCommunication)
                    _communication.Close();
            }

            // Reached both after a successful tag upload and when the firmware is too old for
            // tags.
            return true;
        }

        /// <summary>
        /// as300和as320一样，都需要上载到这些结构
        /// AS300上传的时候需要从CPU变为RTU，所以要设置slaveId
        /// </summary>
        /// <param name="asStructureGetDeviceDataAndCheck"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        public bool UploadAsEipRtuHwconfig(
            Int16 slaveId,
            AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck,
            int rtuIndex,
            Action<Int32> progressNotify,
            out AsSeriesInfo asSeriesUploadInfo,
            ReferenceBool isTaskCanceled)
        {
            // Gives the out parameter an empty AsSeriesInfo so that callers see an object even on
            // early returns.
            asSeriesUploadInfo = new AsSeriesInfo();

            try
            {
                // The link is opened and the keep flag set only when not already connected; the
                // success path at the end closes the link and clears the flag whatever state was
                // found here.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // The machine code must match before any configuration request is sent; false is
                // returned as is, with no extra message added here.
                if (!CheckMachineCode(slaveId, asStructureGetDeviceDataAndCheck))
                    return false;

                // Cancellation is checked between stages, and progress goes 10, 20, 50, 60 and 100
                // as each stage finishes.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                progressNotify?.Invoke(10);
                #region 上传Head-Module的数量和Mpu的参数
                //模块数量使用4258功能读取System Configuration.
                int _rtuIndex = rtuIndex + 2;
                // The request uses _rtuIndex, which is rtuIndex plus 2, so rtuIndex 0 addresses
                // index 2; the same value is passed to the rack created below and to the IO table
                // request.
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0010(
                    slaveId,   //奇怪为啥用Area Code = 0x10 , 因为这个是写这个代码的时候原来的data control editor里面使用了system configuration.
                    _rtuIndex);

                // Pack, send and receive
                var send = _communication.AsPacketFactory.Pack();
                // This response is not unpacked; the module count is taken straight from raw byte
                // 8, so at least 9 bytes are needed, as the check below enforces.
                var receive = _communication.SendAndReceive(send);

                // 从receive中读取Module的数量.
                if (receive.Length < 9)
                    return CommunicationFailedOrCancelled("Cannot parse module amount from CPU response");

                // 读取当前Head下有多少模块(1 就是仅有这个cpu模块)
                Int32 moduleAmountCount = receive[8];

                // Reset here and not changed later in this method; the remote count is stored
                // separately in RemoteModuleAmount.
                asSeriesUploadInfo.MpuModuleAmount = 0;
                // A count of 0 or 1 means only the head module, so success is returned without a
                // rack list; this return leaves the link and IsKeepCommunication as they are,
                // because only the final success path closes the link.
                if (moduleAmountCount <= 1)
                    return true;

                //2019.09.12 SW_FIX: Fixed a bug that needs to create a RackInfo object.

                if (asSeriesUploadInfo.RackInfoList == null)
                    asSeriesUploadInfo.RackInfoList = new List<AsSeriesRackInfo>();

                // One rack is built from _rtuIndex and the module count; the count came from a
                // single byte, so the Byte cast below cannot lose data.
                AsSeriesRackInfo rackInfo = new AsSeriesRackInfo(_rtuIndex, moduleAmountCount);
                asSeriesUploadInfo.RackInfoList.Add(rackInfo);
                asSeriesUploadInfo.RemoteModuleAmount = new Byte[1];
                asSeriesUploadInfo.RemoteModuleAmount[0] = (Byte)moduleAmountCount;

                // Cancellation check before the slot records are requested.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                progressNotify?.Invoke(20);

                //回读Head-Module下各模块的参数.
                // 使用4258功能读取各模块的配置数据.

                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0001(
                    slaveId,
                    _rtuIndex,
                    0,
                    moduleAmountCount);

                // The area-code 0001 request asks for moduleAmountCount slot records starting at
                // slot 0; Unpack fills ResponseBlock.Data, which the loop below slices into one
                // record per module.
                send = _communication.AsPacketFactory.Pack();
                receive = _communication.SendAndReceive(send);

                // An empty response or a failed Unpack aborts the upload with the factory's own
                // error text.
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                // The rack gets power module id 0, and its slot list is created on demand so that
                // the loop can append to it.
                asSeriesUploadInfo.RackInfoList[0].PowerModuleId = 00; // Head-Module.
                if (asSeriesUploadInfo.RackInfoList[0].SlotInfoList == null)
                    asSeriesUploadInfo.RackInfoList[0].SlotInfoList = new List<AsSeriesSlotInfo>();
                #endregion // 上传Head-Module的数量和Mpu的参数

                #region 模块的识别码和属性

                // Module i copies SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD bytes starting at i times
                // that length; if Data holds fewer than count times the length, BlockCopy throws
                // ArgumentException, which the outer catch turns into a failure.
                for (Int32 i = 0; i < moduleAmountCount; ++i)
                {
                    //初始化各个模块的详细信息.
                    var slotInfor = new AsSeriesSlotInfo() { SID = (Byte)i };

                    // Upload the Module.
                    byte[] aryModuleSlotInfo = new byte[SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD];
                    int nOffset = i * SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD;
                    // For example, with a record length L, the third module (i = 2) copies bytes
                    // 2L through 3L−1 of the response data.
                    System.Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, nOffset, aryModuleSlotInfo, 0, SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD);
                    using (MemoryStream mStreamModuleSlotInfo = new MemoryStream(aryModuleSlotInfo))
                    using (BinaryReader binReaderModuleSlotInfo = new BinaryReader(mStreamModuleSlotInfo))
                    {
                        // Creates the config object only when the slot info does not already have
                        // one, so that the reads below have somewhere to store values.
                        if (slotInfor.AsSlotConfigData == null)
                            slotInfor.AsSlotConfigData = new AsSlotConfigData();

                        //机架上的单元信息
                        slotInfor.AsSlotConfigData.ModuleId = binReaderModuleSlotInfo.ReadUInt16().ReverseBytes();
                        // Together with the id above, these reads take 20 bytes per record in this
                        // order: id 2, version 4, X start and length 1 each, Y start and length 1
                        // each, D-in start 2 and length 1, D-out start 2 and length 1, and two
                        // 2-byte buffer starts. Multi-byte values pass through ReverseBytes, and
                        // the download writes the same layout.
                        slotInfor.AsSlotConfigData.Version = binReaderModuleSlotInfo.ReadUInt32().ReverseBytes();
                        slotInfor.AsSlotConfigData.XStartNo = binReaderModuleSlotInfo.ReadByte();
                        slotInfor.AsSlotConfigData.XLength = binReaderModuleSlotInfo.ReadByte();
                        slotInfor.AsSlotConfigData.YStartNo = binReaderModuleSlotInfo.ReadByte();
                        slotInfor.AsSlotConfigData.YLength = binReaderModuleSlotInfo.ReadByte();
                        slotInfor.AsSlotConfigData.DInStartNo = binReaderModuleSlotInfo.ReadUInt16().ReverseBytes();
                        slotInfor.AsSlotConfigData.DInLength = binReaderModuleSlotInfo.ReadByte();
                        slotInfor.AsSlotConfigData.DOutStartNo = binReaderModuleSlotInfo.ReadUInt16().ReverseBytes();
                        slotInfor.AsSlotConfigData.DOutLength = binReaderModuleSlotInfo.ReadByte();
                        slotInfor.AsSlotConfigData.Buffer1DStartNo = binReaderModuleSlotInfo.ReadUInt16().ReverseBytes();
                        slotInfor.AsSlotConfigData.Buffer2DStartNo = binReaderModuleSlotInfo.ReadUInt16().ReverseBytes();

                        // Appended in loop order, so each slot's position in SlotInfoList equals
                        // its SID.
                        asSeriesUploadInfo.RackInfoList[0].SlotInfoList.Add(slotInfor);

                    }




                }

                #endregion // 模块的识别码和属性

                #region 模块IO Table
                // Cancellation check before per-slot IO configuration is requested.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                progressNotify?.Invoke(50);

                // Holds the single rack added above and not a list; its BID and slots address the
                // per-slot requests.
                var slotInfoList = asSeriesUploadInfo.RackInfoList[0];

                // Per-slot IO configuration is fetched only when the rack reports a nonzero
                // ModuleAmount.
                if (slotInfoList.ModuleAmount > 0)
                {
                    foreach (var item in slotInfoList.SlotInfoList)
                    {
                        // One area-code 0003 request per slot, addressed by the rack's BID and the
                        // slot's SID.
                        _communication.AsPacketFactory.Set4258FuncParamsAreaCode0003(
                            slaveId,
                            slotInfoList.BID,
                            item.SID);

                        send = _communication.AsPacketFactory.Pack();
                        receive = _communication.SendAndReceive(send);

                        // The first slot whose request fails ends the whole upload with the
                        // factory's error text.
                        if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                        // ConfigDataLength counts 16-bit words: length 3 reads 6 bytes from Data,
                        // and a shorter Data throws EndOfStreamException, which the outer catch
                        // reports.
                        item.ConfigDataLength = _communication.AsPacketFactory.ResponseBlock.ConfigDataLength;
                        if (item.ConfigDataLength != 0)
                        {
                            // The list is only created for a nonzero length, so slots with length
                            // 0 keep whatever ConfigData they had, which is unset for these new
                            // objects.
                            item.ConfigData = new List<UInt16>();
                            using (MemoryStream responseStreamConfigData = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                            using (BinaryReader responseReaderConfigData = new BinaryReader(responseStreamConfigData))
                            {
                                for (int i = 0; i < item.ConfigDataLength; i++)
                                {
                                    item.ConfigData.Add(responseReaderConfigData.ReadUInt16().ReverseBytes());
                                }
                            }
                        }

                        // The checksum is stored even when the length is zero, because the
                        // download sends length and checksum for every slot.
                        item.ConfigDataChecksum = _communication.AsPacketFactory.ResponseBlock.ConfigDataChecksum;
                    }
                }
                #endregion // 模块IO Table

                #region 上传IO Table
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                progressNotify?.Invoke(60);

                // The area-code 0012 request reads the checksum and quantity for the whole RTU's
                // IO table; the download later sends these values back.
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0012(slaveId, _rtuIndex);

                send = _communication.AsPacketFactory.Pack();
                receive = _communication.SendAndReceive(send);

                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                asSeriesUploadInfo.IOConfigChecksum = _communication.AsPacketFactory.ResponseBlock.IOConfigChecksum;
                asSeriesUploadInfo.IOConfigQuantity = _communication.AsPacketFactory.ResponseBlock.IOConfigQuantity;
                #endregion 上传IO Table

                // Last cancellation check before completion is reported.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                // Full progress is only reported after all four request stages have succeeded.
                progressNotify?.Invoke(100);

            }
            catch (Exception ex)
            {
                // Any exception becomes a failure with its message; this path does not close the
                // link.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Closes the link and clears the keep flag on success, even if the link was already
            // open when the method started.
            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }



        //----------------------------------------------------------------------------------------

        #region GetSystemData()那个函数里面没有检查machinecode的判定

        public bool PreEipDownload(Int16 slaveID,
            string prodType,
            UInt32 expectedCpuMachineCode,
            Boolean isAnyRtuDevice,
            Action<Int32> progressNotify,
            ReferenceBool isTaskCanceled,
            ReferenceBool isStopPlc
            )
        {
            // Cleared so that a later failure message belongs to this call.
            LastErrorMessage = String.Empty;
            try
            {
                AsSystemData asSystemData;
                // The system data is read with station 0 before the link is checked, and its CPU
                // code and run state drive the checks below.
                if (!GetSystemData(0, out asSystemData))
                    return CommunicationFailedOrCancelled(LastErrorMessage);

                //2018/03/20: AS系列下载USB转串口需要保持通讯状态.
                if (!_communication.IsConnected())
                {
                    // When the link is opened here the keep flag is set and left true, so the
                    // finally block keeps the link open for the download steps that follow.
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // Progress 5 after the system data read, then 10 after the CPU identity check.
                if (progressNotify != null)
                    progressNotify(5);
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                // A mismatch between the CPU module number and the expected code fails; the
                // message shows the expected product type and the name GetProductName reads from
                // the device.
                if (asSystemData.CPUModuleNo != expectedCpuMachineCode)
                {
                    String strProdType = prodType;
                    String pcNowProdType;
                    GetProductName(slaveID, out pcNowProdType);
                    String strMessage = String.Format(Language.CpuIncorrect, strProdType, pcNowProdType);
                    return CommunicationFailedOrCancelled(strMessage);
                }

                if (progressNotify != null)
                    progressNotify(10);

                // The remote IO mode and the CPU run state are only checked when the project
                // contains an RTU device.
                if (isAnyRtuDevice)
                {
                    UInt16 rtuConfigWay;
                    // Failure to read the remote IO configuration mode aborts with the message
                    // left in LastErrorMessage.
                    if (!GetRemoteIoConfigurationWay(slaveID, out rtuConfigWay))
                        return CommunicationFailedOrCancelled(LastErrorMessage);

                    // Values 0x0000 and 0x3334 continue silently; any other value asks the user to
                    // confirm overwriting the hardware configuration.
                    switch (rtuConfigWay)
                    {
                        case 0x0000: // 0000, 勾选或者不勾选
                            break;
                        case 0x3334: // 传统方式勾选
                            break;
                        default: // 不知道神马方式， 都弹提示.
                            {
                                // A modal Yes/No dialog shown on the calling thread; No cancels
                                // the pre-download with the cancel message.
                                if (MyRestrictMessageBox.ShowDialog(Language.OverwriteHWConfiguration,
                                    SolsaVel.Language.Common.Confirm, //"确定",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                                    == DialogResult.No)
                                    return CommunicationFailedOrCancelled(Language.Cancel);
                            }
                            break;
                    }


                    // A running CPU is stopped only after the user agrees; inside this branch,
                    // only RTU downloads reach this check.
                    if (asSystemData.CPUModuleStatus == Define.Enum.ModuleStatus.RUN)
                    {
                        if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus,
                           SolsaVel.Language.Common.Confirm,  // "确定",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                           == DialogResult.No)
                            return CommunicationFailedOrCancelled(Language.Cancel);

                        // A failed stop request returns false without a further message from this
                        // method.
                        if (!SetCpuOperationStatus(slaveID, Define.Enum.OperationStatus.STOP, false))
                            return false;

                        // Tells the caller that this method stopped the PLC, so the caller can
                        // tell it was running before.
                        isStopPlc.Value = true;

                    }
                }

                // Success means the identity matched and, for RTU projects, the user accepted any
                // prompts.
                return true;
            }
            catch (IOException ex)
            {
                // Only IOException is caught; other exceptions leave the method after finally
                // runs.
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                // The link is closed only when the keep flag is false, which is never the case
                // when this method opened it.
                if (!IsKeepCommunication)
                    _communication.Close();
            }
        }
        #endregion // GetSystemData()那个函数里面没有检查machinecode的判定
        #region
        /// <summary>
        /// Does the same identity and run-state checks as PreEipDownload for a parameter backup
        /// download, but always checks the run state, without any RTU condition.
        /// </summary>
        public bool PreParamBackupDownload(Int16 slaveID,
            string prodType,
            UInt32 expectedCpuMachineCode,
            Action<Int32> progressNotify,
            ReferenceBool isTaskCanceled,
            ReferenceBool isStopPlc
            )
        {
            // Cleared so that failure text comes only from this call.
            LastErrorMessage = String.Empty;
            //2018/03/20: AS系列下载USB转串口需要保持通讯状态.
            try
            {
                // Set unconditionally and not reset here, so the finally block below keeps the
                // link open unless a called method clears the flag.
                IsKeepCommunication = true;

                // Progress 2 before the system data read, 5 after it, and 10 after the identity
                // check.
                if (progressNotify != null)
                    progressNotify(2);

                AsSystemData asSystemData;
                // Station 0 is used for the system data read, as in the other pre-download method.
                if (!GetSystemData(0, out asSystemData))
                    return CommunicationFailedOrCancelled(LastErrorMessage);

                if (progressNotify != null)
                    progressNotify(5);
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                // The same CPU code check as PreEipDownload: the expected product type and the
                // device's reported name go into the error text.
                if (asSystemData.CPUModuleNo != expectedCpuMachineCode)
                {
                    String strProdType = prodType;
                    String pcNowProdType;
                    GetProductName(slaveID, out pcNowProdType);
                    String strMessage = String.Format(Language.CpuIncorrect, strProdType, pcNowProdType);
                    return CommunicationFailedOrCancelled(strMessage);
                }

                if (progressNotify != null)
                    progressNotify(10);


                // Unlike PreEipDownload, the run state is checked for every device, not only RTU
                // projects.
                if (asSystemData.CPUModuleStatus == Define.Enum.ModuleStatus.RUN)
                {
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus,
                       SolsaVel.Language.Common.Confirm, // "確定",
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                       == DialogResult.No)
                        return CommunicationFailedOrCancelled(Language.Cancel);

                    // If the STOP request fails, false is returned as is, and isStopPlc stays
                    // unchanged.
                    if (!SetCpuOperationStatus(slaveID, Define.Enum.OperationStatus.STOP, false))
                        return false;

                    // Lets the caller know that the PLC was stopped by this method.
                    isStopPlc.Value = true;

                }

                return true;
            }
            catch (Exception ex)
            {
                // This method catches every exception type, not only IOException.
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                // With the flag set at the start, this close runs only if something cleared
                // IsKeepCommunication in between.
                if (!IsKeepCommunication)
                    _communication.Close();
            }
        }
        #endregion //



        /// <summary>
        /// 下载 EIP AS设备
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="rtuIndex"></param>
        /// <param name="asSeriesDownloadInfo">要下载的模块配置.</param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        public bool DownloadEipAsRtuHwconfig(
            Int16 slaveID,
            Int32 rtuIndex,
            AsSeriesInfo asSeriesDownloadInfo,
            Action<Int32> progressNotify,
            ReferenceBool isTaskCanceled)
        {
            // Cancellation is checked before the link is opened.
            if (isTaskCanceled.Value)
                return CommunicationFailedOrCancelled(Language.Cancel);

            // This method has no try/catch, so exceptions reach the caller; a link opened here is
            // left open with the keep flag set, and nothing at the end closes it.
            if (!_communication.IsConnected())
            {
                IsKeepCommunication = true;
                _communication.Open();
            }

            #region 擦除图号储存器   写入图号
            // The first request carries IOTableCode, cast to int, with area code 0016; every later
            // step waits until it succeeds.
            _communication.AsPacketFactory.Set4257FuncParamsAreaCode0016(slaveID, rtuIndex, (int)asSeriesDownloadInfo.IOTableCode);
            var send = _communication.AsPacketFactory.Pack();
            var receive = _communication.SendAndReceive(send);
            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            // Progress reaches only 20, 25 and 30 in this method.
            if (progressNotify != null)
                progressNotify(20);
            #endregion 擦除图号储存器

            #region  AS300 RTU的MPU的配置
            //根据模块数量和对应的index 4257功能更改模块数量
            //根据map文件里的数据改变4257功能码的data
            _communication.AsPacketFactory.Set4257FuncParamsAreaCode0010(slaveID, rtuIndex, asSeriesDownloadInfo.MpuModuleAmount);
            // The area-code 0010 request sends MpuModuleAmount for this RTU.
            send = _communication.AsPacketFactory.Pack();
            receive = _communication.SendAndReceive(send);
            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            // Cancellation check before the module records are sent.
            if (isTaskCanceled.Value)
                return CommunicationFailedOrCancelled(Language.Cancel);
            // Progress 25 once the module count has been accepted.
            if (progressNotify != null)
                progressNotify(25);
            #endregion AS300 RTU的MPU的配置

            #region 传送设备信息
            //超过9个模块，每次最多传送9个模块
            for (int i = 0; i < asSeriesDownloadInfo.RackInfoList.Count; i++)
            {
                // Rack 0 is skipped entirely when MpuModuleAmount is 0; every other rack is always
                // sent.
                if (i == 0 && asSeriesDownloadInfo.MpuModuleAmount == 0)
                    continue;

                // Racks other than 0 go in a single request that carries their whole ModuleAmount.
                int moduleCountMax = 1;
                if (i == 0)
                {
                    // Rack 0 is split into batches by rounding up: if MAX_WRITE_MODULE_COUNT is 9
                    // and MpuModuleAmount is 20, (20 + 8) / 9 = 3 batches.
                    moduleCountMax = (asSeriesDownloadInfo.MpuModuleAmount + AsSeriesBusinessLogic.MAX_WRITE_MODULE_COUNT - 1) / AsSeriesBusinessLogic.MAX_WRITE_MODULE_COUNT;
                }
                for (int j = 0; j < moduleCountMax; j++)
                {
                    int slotIndex = 0;
                    int numberModule = asSeriesDownloadInfo.RackInfoList[i].ModuleAmount;
                    if (i == 0)
                    {
                        // Each batch of rack 0 starts at j times MAX_WRITE_MODULE_COUNT, which is
                        // used as the first SID to look up below.
                        slotIndex = j * AsSeriesBusinessLogic.MAX_WRITE_MODULE_COUNT;
                        // Size of the final batch: with a ModuleAmount of 20 the batches hold 9, 9
                        // and 20 − 2×9 = 2 modules, at slots 0, 9 and 18.
                        if (j == moduleCountMax - 1)//最后一次
                        {
                            numberModule = asSeriesDownloadInfo.RackInfoList[i].ModuleAmount - j * 9;
                        }
                        else
                        {
                            numberModule = 9;
                        }
                    }
                    // The rack's power module id goes into the command header together with the
                    // start slot and the batch size.
                    int powerModuleId = asSeriesDownloadInfo.RackInfoList[i].PowerModuleId;

                    // 先发个命令包
                    _communication.AsPacketFactory.Set4257FuncParamsAreaCode0001(slaveID, rtuIndex, slotIndex, powerModuleId, numberModule);


                    // Collects the batch's module records as a byte payload attached to the
                    // command header just set.
                    byte[] moduleByteModuleSlotInfo = null;
                    using (MemoryStream mStreamModuleSlotInfo = new MemoryStream())
                    using (BinaryWriter binWriterModuleSlotInfo = new BinaryWriter(mStreamModuleSlotInfo))
                    {
                        // Each slot is looked up by SID = slotIndex + s; if no slot has that SID,
                        // FirstOrDefault yields null and the next line throws
                        // NullReferenceException to the caller.
                        for (int s = 0; s < numberModule; s++)
                        {
                            // 从模块结构数组中选择符合SID的一个模块, 找到后把文件数据写入到模块数组.
                            var info = asSeriesDownloadInfo.RackInfoList[i].SlotInfoList.FirstOrDefault(x => x.SID == (slotIndex + s));
                            // Written in the same order and widths that the upload reads, 20 bytes
                            // per module, so a batch of 9 modules is 180 bytes.
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.ModuleId.ReverseBytes());
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.Version.ReverseBytes());
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.XStartNo);
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.XLength);
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.YStartNo);
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.YLength);
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.DInStartNo.ReverseBytes());
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.DInLength);
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.DOutStartNo.ReverseBytes());
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.DOutLength);
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.Buffer1DStartNo.ReverseBytes());
                            binWriterModuleSlotInfo.Write(info.AsSlotConfigData.Buffer2DStartNo.ReverseBytes());
                        }

                        // The finished buffer becomes the payload that is packed after the
                        // area-code 0001 header.
                        moduleByteModuleSlotInfo = mStreamModuleSlotInfo.ToArray();
                    }

                    // 再把数据包发出去.
                    send = _communication.AsPacketFactory.Pack(moduleByteModuleSlotInfo, moduleByteModuleSlotInfo.Length);

                    // Pack uses the header parameters set above together with this payload, so the
                    // Set call must come before this Pack for each batch.
                    receive = _communication.SendAndReceive(send);

                    // Any failed batch ends the download with the factory's error text, and later
                    // batches are not sent.
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            #endregion  传送设备信息

            #region 传送IO Table
            // Walks every rack and every slot in SlotInfoList, including rack 0 even when its
            // module records were skipped above.
            for (int i = 0; i < asSeriesDownloadInfo.RackInfoList.Count; i++)
            {
                AsSeriesRackInfo moduleInfoList = asSeriesDownloadInfo.RackInfoList[i];
                //把当前模块内部IO信息使用4257功能码保存
                for (int s = 0; s < moduleInfoList.SlotInfoList.Count; s++)
                {
                    // Each slot sends an area-code 0003 header with its SID, word count and
                    // checksum, followed by the words themselves.
                    AsSeriesSlotInfo item = moduleInfoList.SlotInfoList[s];
                    //向CPU发送4257功能码，通知其在接下来的传送中给它发送当前模块的IO信息长度和校验
                    _communication.AsPacketFactory.Set4257FuncParamsAreaCode0003(slaveID, rtuIndex, item.SID, item.ConfigDataLength, item.ConfigDataChecksum);
                    byte[] moduleByteConfigData = null;
                    int moduleByteConfigDataLength = 0;
                    // A slot with length 0 is still sent, as a header with a null payload of
                    // length 0.
                    if (item.ConfigDataLength != 0)
                    {
                        //把当前IO数据放入Block中
                        using (MemoryStream mStreamConfigData = new MemoryStream())
                        using (BinaryWriter binWriterConfigData = new BinaryWriter(mStreamConfigData))
                        {
                            foreach (UInt16 val in item.ConfigData)
                            {
                                // Each word passes through ReverseBytes, as on upload; a length of
                                // 3 words gives a 6-byte payload.
                                binWriterConfigData.Write(val.ReverseBytes());
                            }
                            moduleByteConfigData = mStreamConfigData.ToArray();
                            moduleByteConfigDataLength = moduleByteConfigData.Length;
                        }
                    }
                    //向cpu发送IO数据
                    send = _communication.AsPacketFactory.Pack(moduleByteConfigData, moduleByteConfigDataLength);
                    receive = _communication.SendAndReceive(send);
                    if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            #endregion 传送IO Table

            #region 传送IO Table配置
            //把当前整个rtu上的io信息使用4257功能码保存
            _communication.AsPacketFactory.Set4257FuncParamsAreaCode0012(slaveID, rtuIndex, asSeriesDownloadInfo.IOConfigChecksum, asSeriesDownloadInfo.IOConfigQuantity);
            // Sends the RTU-wide IO configuration checksum and quantity, normally the values taken
            // from the upload.
            send = _communication.AsPacketFactory.Pack();
            receive = _communication.SendAndReceive(send);
            if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            // This cancellation check comes only after the IO table configuration was accepted.
            if (isTaskCanceled.Value)
                return CommunicationFailedOrCancelled(Language.Cancel);
            #endregion 传送IO Table配置

            #region 完成传送
            // The method's last progress report; the caller is left to move progress on from here.
            if (progressNotify != null)
                progressNotify(30);
            // Polls with the area-code 0200 request until ResponseBlock.CheckStatus is 0x01; there
            // is no retry limit, so the loop ends only on that status, an error or cancellation.
            bool resultCheckStatus = false;
            while (!resultCheckStatus)
            {
                //保存全部数据的完成动作
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0200(slaveID);
                send = _communication.AsPacketFactory.Pack();
                receive = _communication.SendAndReceive(send);
                if (receive.Length == 0 || !_communication.AsPacketFactory.Unpack(receive))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);
                // 0x01 is the only status that ends the wait; any other value sleeps and asks
                // again.
                if (_communication.AsPacketFactory.ResponseBlock.CheckStatus == 0x01)
                {
                    resultCheckStatus = true;
                }
                else
                {
                    // Waits QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND between completion
                    // queries.
                    Thread.Sleep(AsSeriesBusinessLogic.QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND);
                }
            }
            #endregion 完成传送
            // Returns once the device reports completion; the link is not closed here.
            return true;
        }

        #region 从ParameterBackupForm类中搬过来的

        /// <summary>
        ///  检验机器是不是支持 Parameter Backup
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="startAddress"></param>
        /// <param name="readCount"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        public bool CheckPlcSupportParamBackup(Int16 slaveID, Int32 startAddress, Int32 readCount, Action<Int32> progressNotify, SolsaVel.Common.Utility.ReferenceBool isTaskCanceled)
        {
            // Cleared so that any failure text below belongs to this check.
            LastErrorMessage = String.Empty;

            byte[] send = null;
            byte[] receive = null;
            try
            {
                // The 470114 request reads readCount values from startAddress and is packed with
                // no payload.
                _communication.QipPacketFactory.Set470114FuncParams(startAddress, readCount);

                send = _communication.QipPacketFactory.Pack(null, 0, true);
                receive = _communication.SendAndReceive(send);

                // Progress 15 is reported once the response has arrived, before it is parsed.
                if (progressNotify != null)
                    progressNotify(15);

                //2.2 解析CPU返回来的数据包.
                if (_communication.QipPacketFactory.Unpack(receive, true))
                {
                    // The first two data bytes form a big-endian word: 0x12 and 0x80 give
                    // "0X1280", parsed in base 16 as 0x1280; fewer than two bytes throws
                    // IndexOutOfRangeException, which is caught below.
                    byte[] data = _communication.QipPacketFactory.ResponseBlock.Data;
                    Int32 functionConfig = Convert.ToInt32("0X" + data[0].ToString("X2") + data[1].ToString("X2"), 16);
                    // Bit 7 of that word, which is the top bit of data[1], marks support: (0x1280
                    // >> 7) & 1 = 1, so 0x1280 means supported.
                    bool bSupport = Convert.ToBoolean((functionConfig >> 7) & 0x01);

                    // An unsupported device returns false with a message set directly, without
                    // going through CommunicationFailedOrCancelled.
                    if (!bSupport)
                    {
                        LastErrorMessage = SolsaVel.Language.Message.ThisDeviceNoBackup;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // A response that fails to unpack is also reported as a device without backup
                    // support.
                    LastErrorMessage = SolsaVel.Language.Message.ThisDeviceNoBackup;
                    return false;
                }
              
            }
            catch (Exception ex)
            {
                // Every exception type is caught here and reported through
                // CommunicationFailedOrCancelled.
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                // The link is closed only if the caller has not asked to keep communication open.
                if (!IsKeepCommunication)
                    _communication.Close();
            }
        }

        /// <summary>
        /// 把参数备份的数据包逐个下载到PLC, 进度从25%开始, 共占75%.
        /// </summary>
        /// <param name="packetDataList"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        public bool DownloadParamBackupToPlc(List<byte[]> packetDataList, Action<Int32> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Cleared so that LastErrorMessage reflects only this download.
            LastErrorMessage = String.Empty;

            byte[] send = null;
            byte[] receive = null;
            try
            {
                // Cancellation is checked once before sending; it is not checked between packets.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                // 下载的数据包占用的进度条为75%
                int maxProgress = 75;

                // 单一工作量
                int singleProgress = maxProgress / packetDataList.Count;
                // singleProgress is 75 divided by the packet count using integer division: 4
                // packets give 18 each, reporting 43, 61, 79 and 97. An empty list throws
                // DivideByZeroException, which is not caught here.
                Int32 index = 0;
                // 传送
                foreach (var packetData in packetDataList)
                {
                    // Each packet is sent as a 470117 request sized to that packet, with the
                    // packet as payload.
                    _communication.QipPacketFactory.Set470117FuncParams(packetData.Length);
                    send = _communication.QipPacketFactory.Pack(packetData, packetData.Length, true);

                    receive = _communication.SendAndReceive(send);
                    // The first packet that fails to unpack stops the loop, so later packets are
                    // not sent, and the factory's error becomes LastErrorMessage.
                    if (!_communication.QipPacketFactory.Unpack(receive, true))
                    {
                        LastErrorMessage = _communication.QipPacketFactory.GetLastError();
                        return false;
                    }
                    // Progress is counted from 25; with more than 75 packets singleProgress is 0,
                    // and the report stays at 25.
                    if (progressNotify != null)
                        progressNotify(25 + singleProgress * (index + 1));
                    index++;
                }

                // True only after every packet in the list has been acknowledged.
                return true;
            }
            catch (IOException ex)
            {
                // Only IOException is caught here; other exceptions leave after finally runs.
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                // The link is closed only when keep-communication is off.
                if (!IsKeepCommunication)
                    _communication.Close();
            }
        }
        #endregion // 从ParameterBackupForm类中搬过来的
        #endregion // 公共方法
    }


}
