using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// The load-cell module (AS02LC) of the LC wizard, as 123's ASHWCommunicationManager asks for it. Its CR blocks
    /// are read with 4254 and written with 4253 in the module's area 4, the requests this manager sends for a
    /// module's data-exchange table (ASCommProcessMgr.DataExchangeTableOnline.cs / .DownloadDataExchangeTable.cs) and the area 048's LC wizard reads and writes
    /// the module's CRs in (CommunicationDataArea.FromTo). First the word at the module's ID address must be its
    /// module ID. The blocker is closed as 040's ConfigureLcModules closes it: on firmware 1.04 and later (the two
    /// words at the version address), the blocker value is written to the blocker address. Upload, command and
    /// monitor report through the callback from another thread: the caller waits for it after the call.
    /// </summary>
    public partial class ASCommProcessMgr
    {
        private const ushort LoadCellArea = 4;
        private CancellationTokenSource loadCellMonitor;

        public override bool ExeUploadLoadCellParameter(LCModuleDataInfo loadCellDataInfo, Action<ICommResult> commResultEvent)
        {
            Task.Run(() => commResultEvent?.Invoke(TransferLoadCellBlocks(loadCellDataInfo, false)));
            return true;
        }

        public override bool ExeDownloadLoadCellParameter(LCModuleDataInfo loadCellDataInfo, Action<ICommResult> commResultEvent)
        {
            Task.Run(() => commResultEvent?.Invoke(TransferLoadCellBlocks(loadCellDataInfo, true)));
            return true;
        }

        /// <summary>
        /// Online: the blocks are read and reported pass after pass (as the hardware online mode schedules its next
        /// pass when one ends, ASCommProcessMgr.ActionDispatch.cs) until the monitor goes offline or a pass fails.
        /// </summary>
        public override bool ExeOnlineLoadCellParameter(bool isOnline, LCModuleDataInfo loadCellDataInfo, Action<ICommResult> commResultEvent)
        {
            Interlocked.Exchange(ref loadCellMonitor, null)?.Cancel();
            if (isOnline)
            {
                var monitor = loadCellMonitor = new CancellationTokenSource();
                Task.Run(() =>
                {
                    while (!monitor.IsCancellationRequested)
                    {
                        var result = TransferLoadCellBlocks(loadCellDataInfo, false);
                        if (monitor.IsCancellationRequested)
                        {
                            break;
                        }
                        commResultEvent?.Invoke(result);
                        if (result.ResultStatus != ResultStatus.Success)
                        {
                            break;
                        }
                    }
                });
            }
            return true;
        }

        public override ICommResult ExeSyncSetLoadCellBlockerClose(LCModuleDataInfo lcModuleDataInfo)
        {
            var result = new CommResult { ResultStatus = ResultStatus.Failure };
            byte bid = (byte)lcModuleDataInfo.RackNo, sid = (byte)lcModuleDataInfo.SlotNo;
            if (!IsLoadCellModule(lcModuleDataInfo))
            {
                result.ErrorMessage = lcModuleDataInfo.ErrorMessage;
                return result;
            }
            if (!TryReadModuleWords(bid, sid, lcModuleDataInfo.ModuleVersion_Address, 2, out var version))
            {
                result.ErrorMessage = "0200.0007";
                return result;
            }
            // 040: the major version is the first word, the minor the high byte of the second read as its hex digits.
            int.TryParse((version[2] << 8 | version[3]).ToString("X4").Substring(0, 2), out int minor);
            if ((version[0] << 8 | version[1]) + minor * 0.01 >= 1.04
                && !TryWriteModuleWords(bid, sid, lcModuleDataInfo.Blocker_Address, new[] { (byte)(lcModuleDataInfo.Blocker_Value >> 8), (byte)lcModuleDataInfo.Blocker_Value }))
            {
                result.ErrorMessage = "0200.0007";
                return result;
            }
            result.ResultStatus = ResultStatus.Success;
            return result;
        }

        /// <summary>Reads each block into its Raw, or writes each block's Raw; the result is the data info itself.</summary>
        private LCModuleDataInfo TransferLoadCellBlocks(LCModuleDataInfo info, bool write)
        {
            info.ErrorMessage = string.Empty;
            info.ResultStatus = ResultStatus.Failure;
            if (!IsLoadCellModule(info))
            {
                return info;
            }
            foreach (var block in info.LCParameterDataList)
            {
                byte[] words = null;
                if (write ? !TryWriteModuleWords((byte)info.RackNo, (byte)info.SlotNo, block.CR_BeginAddress, block.Raw)
                          : !TryReadModuleWords((byte)info.RackNo, (byte)info.SlotNo, block.CR_BeginAddress, block.CR_Quantity, out words))
                {
                    info.ErrorMessage = "0200.0007";
                    return info;
                }
                if (!write)
                {
                    block.Raw = words;
                }
            }
            info.ResultStatus = ResultStatus.Success;
            return info;
        }

        /// <summary>The word at the module's ID address is its module ID; else the step fails as this manager's failed steps do.</summary>
        private bool IsLoadCellModule(LCModuleDataInfo info)
        {
            if (TryReadModuleWords((byte)info.RackNo, (byte)info.SlotNo, info.ModuleID_Address, 1, out var id) && (id[0] << 8 | id[1]) == info.ModuleID)
            {
                return true;
            }
            info.ErrorMessage = "0200.0007";
            return false;
        }

        /// <summary>The words, high byte first, read in parts of at most AS_DL_MAX_SIZE bytes (as the program reads are).</summary>
        private bool TryReadModuleWords(byte bid, byte sid, uint address, int wordCount, out byte[] words)
        {
            words = new byte[wordCount * 2];
            for (int done = 0; done < wordCount;)
            {
                int count = Math.Min(wordCount - done, AS_DL_MAX_SIZE / 2);
                var request = new IOModuleDataReadRequest { BID = bid, SID = sid, dataArea = LoadCellArea, beginningAddress = address + (uint)done, wordCount = (ushort)count };
                try
                {
                    if (!asCommunication.Send4254Func(SlaveID, CommProcessUtilies.ToByteArray(request, BitConverter.IsLittleEndian), out var reply)
                        || reply == null || reply.Length < 9 + count * 2)
                    {
                        return false;
                    }
                    var part = new FromToResponse().UnpackData(reply).Item2;
                    if (part.Length != count * 2)
                    {
                        return false;
                    }
                    Buffer.BlockCopy(part, 0, words, done * 2, part.Length);
                }
                catch (Exception ex)
                {
                    // As the communication thread takes a failed step (ASCommProcessMgr.ActionSchedule.cs), the read fails.
                    LogService.Error("[Title]ASCommProcessMgr\n[Function]TryReadModuleWords\nException", ex);
                    return false;
                }
                done += count;
            }
            return true;
        }

        private bool TryWriteModuleWords(byte bid, byte sid, uint address, byte[] data)
        {
            for (int done = 0; done < data.Length / 2;)
            {
                int count = Math.Min(data.Length / 2 - done, AS_DL_MAX_SIZE / 2);
                var request = new IOModuleDataWriteRequest { BID = bid, SID = sid, dataArea = LoadCellArea, beginningWord = address + (uint)done, noOfWords = (ushort)count };
                try
                {
                    if (!asCommunication.Send4253Func(SlaveID, CommProcessUtilies.ToByteArray(request, BitConverter.IsLittleEndian).Concat(data.Skip(done * 2).Take(count * 2)).ToArray(), out _))
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    LogService.Error("[Title]ASCommProcessMgr\n[Function]TryWriteModuleWords\nException", ex);
                    return false;
                }
                done += count;
            }
            return true;
        }
    }
}
