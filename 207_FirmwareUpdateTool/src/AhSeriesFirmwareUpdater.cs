/*
 * Updates the firmware of an AH-series CPU through an AhSeries protocol object. LoadUpdateFile
 * must succeed first: it splits the file into a 1024-byte header and an OS image, parses the
 * header into the File* properties and takes a CRC-32 of each part. DownloadFirmware then checks
 * the connected CPU model, stops the PLC and takes an access code. It sends the header, header
 * CRC, image and image CRC, then polls until the PLC reports a non-zero restored quantity.
 * CancelDownload sets a volatile flag that is checked between steps, and failed requests leave
 * their text in LastErrorMessage.
 */
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Communication.AhSeries;
using SolsaVel.Define.Enum;
using FirmwareUpdateTool.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using SolsaVel.Common.Communication.Protocol.AH;

namespace FirmwareUpdateTool
{
    public sealed class AhSeriesFirmwareUpdater
    {
        /// <summary>
        /// When a header write fails with this exception code, the user sees that this tool cannot
        /// update the module, instead of the communication layer's own message.
        /// </summary>
        private const ushort ExceptionCodeUnsupportedCommand = 0x7002;

        private const int DOWNLOAD_FIRMWARE_DATA_MAX_RETRY_TIME_MILLISECOND = 2500;
        /// <summary>
        /// Pause after each STOP request before the status is read back. With the limit of 81
        /// attempts in DownloadFirmware, the stop phase can take over two minutes (81 × 1.5 s =
        /// 121.5 s) plus round trips.
        /// </summary>
        private const int WAIT_AFTER_PLC_STOP = 1500;
        /// <summary>
        /// Upper bound for QueryWriteToFlashProgress: 120 000 ms, measured in UTC time from the
        /// first poll.
        /// </summary>
        private const int QUERY_RESTORE_QUANTITY_MAX_OPERATION_PERIOD = 120 * 1000;
        /// <summary>
        /// Pause before resending an image slice or the image checksum while the PLC answers with a
        /// non-zero response code. The 80 pauses before the 81st such answer add up to about 2.4 s
        /// of sleeping.
        /// </summary>
        private const int IMAGE_DATA_CHUNK_RESEND_INTERVAL_MILLISECOND = 30;

        /// <summary>
        /// Interval between flash-progress polls.
        /// </summary>
        private readonly int QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND = 500;
        /// <summary>
        /// Every firmware file starts with a header of exactly this many bytes, and the OS image
        /// follows it directly.
        /// </summary>
        private readonly int FIRMWARE_FILE_HEADER_LENGTH = 1024;
        /// <summary>
        /// Largest payload of one write. Both header and image are cut into slices of at most this
        /// size.
        /// </summary>
        private readonly int MAX_CHUNK_SIZE = 800;

        /// <summary>
        /// Header and image bytes from the last LoadUpdateFile. DownloadFirmware reads them, so it
        /// needs a successful load first.
        /// </summary>
        private byte[] _headerData;
        private byte[] _osImageData;
        /// <summary>
        /// CRC-32 bytes of _headerData and _osImageData, set by CalculateChecksums and sent after
        /// the header and after the image.
        /// </summary>
        private byte[] _headerChecksum;
        private byte[] _osImageChecksum;
        /// <summary>
        /// CancelDownload sets this from another thread and the download loops poll it. Volatile
        /// makes them see the change without locking, and each DownloadFirmware call clears it at
        /// the start.
        /// </summary>
        private volatile bool _isDownloadCancelledByOthers;

        private readonly AhSeries _ahSeries;

        /// <summary>
        /// The CPU model the caller expects. DownloadFirmware refuses a device reporting another
        /// model, and GetLabel and ParseHeader choose their behaviour by its series.
        /// </summary>
        public ushort ProjectModuleSerial { get; }
        public short SlaveId { get; private set; }

        /// <summary>
        /// Values read from the device by GetModuleSystemData.
        /// </summary>
        public ushort ModuleSerial { get; private set; }
        public ushort ModuleFirmwareMainVersion { get; private set; }
        public string ModuleFirmwareSubVersion { get; private set; }

        /// <summary>
        /// Values parsed from the file header by ParseHeader.
        /// </summary>
        public ushort FileMachineType { get; private set; }
        public ushort FileFirmwareMainVersion { get; private set; }
        public string FileFirmwareSubVersion { get; private set; }
        public ushort FileType { get; private set; }
        public uint OsImageSize { get; private set; }

        /// <summary>
        /// Text of the most recent failure, set by the failing method. No method clears it on
        /// success.
        /// </summary>
        public string LastErrorMessage { get; private set; }
        
        public string ModuleFirmwareVersionString => VersionDescription(ModuleFirmwareMainVersion) + " sub " +
                                                     ModuleFirmwareSubVersion;
        /// <summary>
        /// Leaves out the " sub " part when the file has no sub-version, as with version-1 files or
        /// projects outside the AH5x0/AH5x1 ranges. ModuleFirmwareVersionString always appends it.
        /// </summary>
        public string FileFirmwareVersionString
        {
            get
            {
                if (String.IsNullOrEmpty(FileFirmwareSubVersion))
                {
                    return VersionDescription(FileFirmwareMainVersion);
                }
                return VersionDescription(FileFirmwareMainVersion) + " sub " + FileFirmwareSubVersion;
            }
        }

        /// <summary>
        /// Wraps the connector in an AhSeries protocol object. moduleSerial becomes
        /// ProjectModuleSerial, and slaveId addresses the target on every request.
        /// </summary>
        public AhSeriesFirmwareUpdater(IConnector comm, ushort moduleSerial, short slaveId)
        {
            _ahSeries = new AhSeries(comm);
            ProjectModuleSerial = moduleSerial;
            SlaveId = slaveId;
        }

        /// <summary>
        /// Calls ParameterRead(256, 0, 32) and turns the reply into a label based on the project's
        /// CPU series. Only AH5x1 models yield text: the reply is UTF-16, its first two bytes are a
        /// length prefix that is skipped, and the text ends at the first null. Motion EMC and AH5x0
        /// models give "(N/A)". Any other model returns false with an empty label and leaves
        /// LastErrorMessage untouched, even though the read itself succeeded.
        /// </summary>
        public bool GetLabel(out string response)
        {
            var success = _ahSeries.ParameterRead(SlaveId, 256, 0, 32,
                out byte[] responseBytes);
            if (success)
            {
                if (CpuSeries.IsAh5X1(ProjectModuleSerial))
                {
                    response = Encoding.Unicode.GetString(
                        responseBytes,
                        2,// ignore preceeding length
                        responseBytes.Length - 2);
                    //Cut the text at the first null terminator
                    var firstNullIndex = response.IndexOf('\0');
                    if (firstNullIndex >= 0)
                    {
                        response = response.Substring(0, firstNullIndex);
                    }
                }
                else if (CpuSeries.IsAhMotionEmc(ProjectModuleSerial))
                {
                    response = "(N/A)";
                }
                else if (CpuSeries.IsAh5X0(ProjectModuleSerial))
                {
                    response = "(N/A)";
                }
                else
                {
                    response = string.Empty;
                    return false;
                }
            }
            else
            {
                LastErrorMessage = _ahSeries.LastErrorMessage;
                response = string.Empty;
            }

            return success;
        }
        
        /// <summary>
        /// Reads the CPU model number and main version, then uses that model number to request the
        /// sub-version. If that second request fails, the sub-version becomes empty and false is
        /// returned, but the first two values stay updated.
        /// </summary>
        public bool GetModuleSystemData()
        {
            AhSystemData systemData;
            var success = _ahSeries.GetSystemData(SlaveId, out systemData);
            if (!success)
            {
                LastErrorMessage = _ahSeries.LastErrorMessage;
                return false;
            }

            ModuleSerial = systemData.CPUModuleNo;
            ModuleFirmwareMainVersion = systemData.CPUModuleVer;
            var moduleSubVersionOk =
                _ahSeries.GetFirmwareSubVersion(SlaveId, ModuleSerial, out var moduleFirmwareSubVersion);
            if (!moduleSubVersionOk)
            {
                LastErrorMessage = _ahSeries.LastErrorMessage;
                ModuleFirmwareSubVersion = string.Empty;
                return moduleSubVersionOk;
            }

            ModuleFirmwareSubVersion = moduleFirmwareSubVersion;
            return moduleSubVersionOk;
        }

        /// <summary>
        /// Must succeed before DownloadFirmware. A blank path fails with the localized "cannot
        /// open" text. Otherwise the header and image are read and validated, and only after that
        /// are the checksums computed.
        /// </summary>
        public bool LoadUpdateFile(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                LastErrorMessage = Properties.Resources.ResourceManager.GetString("CannotOpenFile");
                return false;
            }

            if (!ExtractHeaderAndImageFromFile(path))
            {
                return false;
            }
            CalculateChecksums();

            return true;
        }

        /// <summary>
        /// Runs the whole update in a fixed order, and each step depends on the one before: check
        /// the model, stop the PLC, get an access code, send header slices (0x0700), header CRC
        /// (0x0701), image slices and image CRC, then wait for the flash write. Returns Cancelled
        /// whenever the flag is seen, InterruptedWithProgress when the image transfer fails, Failed
        /// for other errors, and OK only after every step. onProgress is called on this thread.
        /// </summary>
        public FirmwareUpdateModel.DownloadResult DownloadFirmware(Action<string, float> onProgress)
        {
            _isDownloadCancelledByOthers = false;
            ushort accessCode = 0;
            // Set for the whole run and reset in the finally block, together with Close, on every
            // exit path.
            _ahSeries.IsKeepCommunication = true;
            var success = false;
            try
            {
                {
                    success = _ahSeries.GetSystemData(SlaveId, out AhSystemData systemData);
                    if (!success)
                    {
                        LastErrorMessage = _ahSeries.LastErrorMessage;
                        return FirmwareUpdateModel.DownloadResult.Failed;
                    }

                    // The connected CPU must be the model the project was set up for; otherwise
                    // nothing is written.
                    if (systemData.CPUModuleNo != ProjectModuleSerial)
                    {
                        LastErrorMessage = Properties.Resources.CpuModelMismatch;
                        return FirmwareUpdateModel.DownloadResult.Failed;
                    }

                    if (_isDownloadCancelledByOthers)
                    {
                        return FirmwareUpdateModel.DownloadResult.Cancelled;
                    }

                    var timeOutCounter = 0;

                    // Repeats the STOP request until the CPU reports STOP. After each request it
                    // waits 1.5 s and reads the status again. After 81 attempts without STOP, the
                    // run fails with the no-response message.
                    while (!_isDownloadCancelledByOthers)
                    {
                        success = _ahSeries.SetOperationStatusOnAllModules(SlaveId, OperationStatus.STOP);
                        if (!success)
                        {
                            LastErrorMessage = _ahSeries.LastErrorMessage;
                            return FirmwareUpdateModel.DownloadResult.Failed;
                        }

                        if (_isDownloadCancelledByOthers)
                        {
                            return FirmwareUpdateModel.DownloadResult.Cancelled;
                        }

                        Thread.Sleep(WAIT_AFTER_PLC_STOP);

                        success = _ahSeries.GetSystemData(SlaveId, out AhSystemData systemDataCheck);
                        if (!success)
                        {
                            LastErrorMessage = _ahSeries.LastErrorMessage;
                            return FirmwareUpdateModel.DownloadResult.Failed;
                        }

                        if (_isDownloadCancelledByOthers)
                        {
                            return FirmwareUpdateModel.DownloadResult.Cancelled;
                        }

                        if (systemDataCheck.CPUModuleStatus == ModuleStatus.STOP)
                        {
                            break;
                        }

                        timeOutCounter++;
                        if (timeOutCounter >= 81)
                        {
                            LastErrorMessage = Properties.Resources.ResourceManager.GetString("MessageNoResponseFromPlc");
                            return FirmwareUpdateModel.DownloadResult.Failed;
                        }
                    }

                    // The access code obtained here is passed to every later write and is released
                    // in the finally block.
                    success = _ahSeries.GetAccessCode(SlaveId, out accessCode);
                    if (!success)
                    {
                        LastErrorMessage = _ahSeries.LastErrorMessage;
                        return FirmwareUpdateModel.DownloadResult.Failed;
                    }

                    if (_isDownloadCancelledByOthers)
                    {
                        return FirmwareUpdateModel.DownloadResult.Cancelled;
                    }

                    success = DownloadFirmwareHeader(accessCode, onProgress);
                    if (!success)
                    {
                        return FirmwareUpdateModel.DownloadResult.Failed;
                    }

                    if (_isDownloadCancelledByOthers)
                    {
                        return FirmwareUpdateModel.DownloadResult.Cancelled;
                    }

                    // Sends the header CRC with zero length and offset, after all header slices
                    // and before any image data.
                    success = _ahSeries.ProgramWrite(
                        SlaveId,
                        accessCode,
                        0x0701,
                        _headerChecksum,
                        0,
                        0);
                    if (!success)
                    {
                        LastErrorMessage = _ahSeries.LastErrorMessage;
                        return FirmwareUpdateModel.DownloadResult.Failed;
                    }

                    if (_isDownloadCancelledByOthers)
                    {
                        return FirmwareUpdateModel.DownloadResult.Cancelled;
                    }

                    // lastReportedPercentage carries the last percentage shown during the image
                    // transfer into the flash polling, which keeps reporting that same value.
                    success = DownloadFirmwareImage(ref accessCode, onProgress, out float lastReportedPercentage);
                    if (!success)
                    {
                        // A failed image transfer is reported as interrupted rather than failed,
                        // unless cancellation caused it.
                        return _isDownloadCancelledByOthers
                            ? FirmwareUpdateModel.DownloadResult.Cancelled
                            : FirmwareUpdateModel.DownloadResult.InterruptedWithProgress;
                    }

                    if (_isDownloadCancelledByOthers)
                    {
                        return FirmwareUpdateModel.DownloadResult.Cancelled;
                    }

                    success = DownloadFirmwareImageChecksum(ref accessCode);
                    if (!success)
                    {
                        if (_isDownloadCancelledByOthers)
                        {
                            return FirmwareUpdateModel.DownloadResult.Cancelled;
                        }

                        LastErrorMessage = _ahSeries.LastErrorMessage;
                        return FirmwareUpdateModel.DownloadResult.Failed;
                    }

                    if (_isDownloadCancelledByOthers)
                    {
                        return FirmwareUpdateModel.DownloadResult.Cancelled;
                    }

                    success = QueryWriteToFlashProgress(accessCode, lastReportedPercentage, onProgress);
                    if (!success)
                    {
                        if (_isDownloadCancelledByOthers)
                        {
                            return FirmwareUpdateModel.DownloadResult.Cancelled;
                        }

                        return FirmwareUpdateModel.DownloadResult.Failed;
                    }

                    if (_isDownloadCancelledByOthers)
                    {
                        return FirmwareUpdateModel.DownloadResult.Cancelled;
                    }
                }
            }
            finally
            {
                // The access code is released only when one was obtained (non-zero) and either the
                // last step succeeded or the run was cancelled. The connection is closed in every
                // case.
                if (success ||
                    _isDownloadCancelledByOthers)
                {
                    if (accessCode != 0)
                    {
                        _ahSeries.ReleaseAccessCode(SlaveId, accessCode);
                    }
                }

                _ahSeries.Close();
                _ahSeries.IsKeepCommunication = false;
            }

            return FirmwareUpdateModel.DownloadResult.OK;
        }

        /// <summary>
        /// Only sets the flag. The running download notices it at its next check, so a blocking
        /// request or sleep finishes first.
        /// </summary>
        public void CancelDownload()
        {
            _isDownloadCancelledByOthers = true;
        }

        /// <summary>
        /// Takes a fresh access code and sends command 0x0704 with no data. The write runs only if
        /// getting the code succeeded.
        /// </summary>
        public bool Restart()
        {
            var success = _ahSeries.GetAccessCode(SlaveId, out ushort accessCode)
                          && _ahSeries.ProgramWrite(
                              SlaveId,
                              accessCode,
                              0x0704,
                              null,
                              0,
                              0);

            if (!success)
            {
                LastErrorMessage = _ahSeries.LastErrorMessage;
            }

            return success;
        }

        /// <summary>
        /// Sends RUN to all modules, the counterpart of the STOP loop in DownloadFirmware.
        /// </summary>
        public bool SetOperationStatusToRun()
        {
            var success = _ahSeries.SetOperationStatusOnAllModules(SlaveId, OperationStatus.RUN);
            if (!success)
            {
                LastErrorMessage = _ahSeries.LastErrorMessage;
            }
            return success;
        }

        /// <summary>
        /// Sends the header in slices at rising offsets; with 1024 bytes and 800-byte slices, that
        /// is offset 0 with length 800, then offset 800 with length 224. The chunk buffer is
        /// reused, so bytes past length may be left over from the previous slice; only length tells
        /// the PLC how many bytes count. After each slice, progress is reported at 0%.
        /// </summary>
        private bool DownloadFirmwareHeader(ushort accessCode, Action<string, float> onProgress)
        {
            var chunk = new byte[MAX_CHUNK_SIZE];
            var startOffset = 0;
            while (startOffset < _headerData.Length)
            {
                var length = Math.Min(chunk.Length, (_headerData.Length - startOffset));
                Buffer.BlockCopy(_headerData, startOffset, chunk, 0, length);
                var success = _ahSeries.ProgramWrite(
                    SlaveId,
                    accessCode,
                    0x0700,
                    chunk,
                    length,
                    startOffset);
                if (!success)
                {
                    // If the device answers 0x7002 to this header command, the user is told that
                    // this tool cannot update the firmware.
                    if (_ahSeries.LastExceptionCode == ExceptionCodeUnsupportedCommand)
                    {
                        LastErrorMessage = Resources.ResourceManager.GetString("FirmwareUpdateNotSupportedWithThisTool");
                    }
                    else
                    {
                        LastErrorMessage = _ahSeries.LastErrorMessage;
                    }
                    return false;
                }

                onProgress.Invoke(
                    Resources.ResourceManager.GetString("ProgressTransferring"),
                    0.0f);

                startOffset += length;
            }

            return true;
        }

        /// <summary>
        /// Streams the image in slices of up to 800 bytes. A slice is resent every 30 ms while the
        /// PLC returns a non-zero response code, and 81 such answers fail; a transport failure ends
        /// at once. Every 50 slices, it reports the remaining-time estimate and a percentage based
        /// on the offset of the slice just sent. For example, in a 400 000-byte image the 50th
        /// slice starts at 39 200, so 9.8% is shown. Cancellation also returns false.
        /// </summary>
        private bool DownloadFirmwareImage(ref ushort accessCode, Action<string, float> onProgress, out float lastReportedPercentage)
        {
            var chunk = new byte[MAX_CHUNK_SIZE];
            int progressWriteCounter = 0;
            var startOffset = 0;
            lastReportedPercentage = 0.0f;

            var headerText = Resources.ResourceManager.GetString("ProgressTransferring");
            
            // Fed the byte count of each acknowledged slice; its readable estimate is shown every
            // 50 slices.
            var remainingTimeCalculator = new RemainingTimeCalculator(_osImageData.Length)
            {
                PreparingTimeMillisecond = 10000,
                OffsetMillisecond = 30000
            };
            remainingTimeCalculator.Start();

            while (!_isDownloadCancelledByOthers && startOffset < _osImageData.Length)
            {
                var length = Math.Min(chunk.Length, (_osImageData.Length - startOffset));
                Buffer.BlockCopy(_osImageData, startOffset, chunk, 0, length);

                var timeOutCounter = 0;
                while (!_isDownloadCancelledByOthers)
                {
                    var success = _ahSeries.ProgramWriteType0702(
                        SlaveId,
                        accessCode,
                        chunk,
                        length,
                        startOffset,
                        out ushort responseCode);
                    if (!success)
                    {
                        LastErrorMessage = _ahSeries.LastErrorMessage;
                        return false;
                    }

                    // Zero means the PLC accepted this slice. Any other value means the same slice
                    // is resent at the same offset.
                    if (responseCode == 0)
                    {
                        break;
                    }

                    timeOutCounter++;
                    if (timeOutCounter >= 81)
                    {
                        LastErrorMessage = Resources.ResourceManager.GetString("MessageNoResponseFromPlc");
                        return false;
                    }
                    Thread.Sleep(IMAGE_DATA_CHUNK_RESEND_INTERVAL_MILLISECOND);
                }

                remainingTimeCalculator.Add(length);
                progressWriteCounter++;
                
                if (_isDownloadCancelledByOthers)
                {
                    return false;
                }

                if (progressWriteCounter == 50)
                {
                    lastReportedPercentage = ((float) startOffset / _osImageData.Length) * 100.0f;
                    onProgress.Invoke(
                        $"{headerText} ({remainingTimeCalculator.ReadableEstimatedMinutes})",
                        lastReportedPercentage);
                    progressWriteCounter = 0;
                }

                startOffset += length;
            }

            return true;
        }

        /// <summary>
        /// Sends the image CRC with the same resend rule as the image slices: a non-zero response
        /// code repeats the request after 30 ms, and 81 such answers fail. Returns false if the
        /// loop ends through cancellation.
        /// </summary>
        private bool DownloadFirmwareImageChecksum(ref ushort accessCode)
        {
            var timeOutCounter = 0;
            while (!_isDownloadCancelledByOthers)
            {
                var success = _ahSeries.ProgramWriteType0703(SlaveId, accessCode, _osImageChecksum, out ushort responseCode);

                if (!success)
                {
                    LastErrorMessage = _ahSeries.LastErrorMessage;
                    return false;
                }

                if (responseCode == 0)
                {
                    return true;
                }

                timeOutCounter++;
                if (timeOutCounter >= 81)
                {
                    LastErrorMessage = Resources.ResourceManager.GetString("MessageNoResponseFromPlc");
                    return false;
                }
                Thread.Sleep(IMAGE_DATA_CHUNK_RESEND_INTERVAL_MILLISECOND);
            }

            return false;
        }

        /// <summary>
        /// Polls ProgramWriteType0002 every 500 ms until it reports a non-zero restored quantity,
        /// which ends the download successfully. Each poll without that result repeats the last
        /// image percentage to onProgress. It returns false on any failed request, or after 120 s
        /// without a non-zero value.
        /// </summary>
        private bool QueryWriteToFlashProgress(ushort accessCode, float lastReportedPercentage, Action<string, float> onProgress)
        {
            DateTime queryOperationStartedTime = DateTime.UtcNow;
            while (!_isDownloadCancelledByOthers)
            {
                var success = _ahSeries.ProgramWriteType0002(SlaveId, accessCode, out uint restoredQuantity);
                if (!success)
                {
                    LastErrorMessage = _ahSeries.LastErrorMessage;
                    return false;
                }

                if (restoredQuantity != 0)
                {
                    break;
                }

                if ((DateTime.UtcNow - queryOperationStartedTime).TotalMilliseconds >
                    QUERY_RESTORE_QUANTITY_MAX_OPERATION_PERIOD)
                {
                    LastErrorMessage = Resources.ResourceManager.GetString("MessageNoResponseFromPlc");
                    return false;
                }

                onProgress.Invoke(
                    Resources.ResourceManager.GetString("ProgressTransferring"),
                    lastReportedPercentage);

                Thread.Sleep(QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND);
            }

            return true;
        }

        /// <summary>
        /// Reads the header as little-endian 16-bit words. Word 0 is the file format version (1 or
        /// 2). The words at bytes 2, 4, 12, 14 and 16 are offsets inside the header where the
        /// machine type, main version, image size, sub-version and file type are stored.
        /// BitConverter uses the host byte order, so big-endian hosts are rejected.
        /// </summary>
        private bool ParseHeader()
        {
            if (!BitConverter.IsLittleEndian)
            {
                LastErrorMessage = "not working on big-endian byte order platform";
                return false;
            }

            var fileVersion = BitConverter.ToUInt16(_headerData, 0);
            if (fileVersion != 0x0001 && fileVersion != 0x0002)
            {
                LastErrorMessage = Resources.UnknownBinFileVersion;
                return false;
            }

            var machineTypeOffset = BitConverter.ToUInt16(_headerData, 2);
            var mainVersionOffset = BitConverter.ToUInt16(_headerData, 4);
            var imageSizeOffset = BitConverter.ToUInt16(_headerData, 12);
            var fileTypeOffset = BitConverter.ToUInt16(_headerData, 16);
            // Each of these fields must start inside the 1024-byte header. The file-type offset is
            // checked only for version-2 files, the only ones that read it.
            if (machineTypeOffset >= _headerData.Length
                || mainVersionOffset >= _headerData.Length
                || imageSizeOffset >= _headerData.Length)
            {
                LastErrorMessage = Resources.FileCorrupted;
                return false;
            }

            FileMachineType = BitConverter.ToUInt16(_headerData, machineTypeOffset);
            FileFirmwareMainVersion = BitConverter.ToUInt16(_headerData, mainVersionOffset);
            OsImageSize = BitConverter.ToUInt32(_headerData, imageSizeOffset);

            if (fileVersion >= 0x0002)
            {
                if (fileTypeOffset >= _headerData.Length)
                {
                    LastErrorMessage = Resources.FileCorrupted;
                    return false;
                }
                var subVersionOffset = BitConverter.ToUInt16(_headerData, 14);
                // Only AH5x1 and AH5x0 projects get a sub-version: the low byte of the word,
                // written as two hex digits, so 0x0107 becomes "07".
                if (CpuSeries.IsAh5X1(ProjectModuleSerial) || CpuSeries.IsAh5X0(ProjectModuleSerial))
                {
                    var subVersion= BitConverter.ToUInt16(_headerData, subVersionOffset);
                    FileFirmwareSubVersion= ((byte)subVersion).ToString("X2");
                }
                else
                {
                    FileFirmwareSubVersion = string.Empty;
                }

                FileType = BitConverter.ToUInt16(_headerData, fileTypeOffset);
            }
            else
            {
                FileFirmwareSubVersion = string.Empty;
                FileType = 0x0002; //Older file is OS Image only
            }

            return true;
        }

        /// <summary>
        /// Opens the file with read-write sharing and fills _headerData and _osImageData. The file
        /// must be longer than the header, have a header that parses, have FileType 2, and total
        /// exactly 1024 plus OsImageSize bytes; an image size of 1 048 576 needs a 1 049 600-byte
        /// file. File type 1 gets the wrong-type message and other types the corrupted message.
        /// Exceptions become LastErrorMessage, and the stream is disposed on every path.
        /// </summary>
        private bool ExtractHeaderAndImageFromFile(string path)
        {
            FileStream fileStream = null;
            try
            {
                var fileInfo = new FileInfo(path);
                if (!fileInfo.Exists)
                {
                    LastErrorMessage = "file not found";
                    return false;
                }

                if (fileInfo.Length <= FIRMWARE_FILE_HEADER_LENGTH)
                {
                    LastErrorMessage = Resources.ResourceManager.GetString("FileCorrupted");
                    return false;
                }

                fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                _headerData = new byte[FIRMWARE_FILE_HEADER_LENGTH];
                if (fileStream.Read(_headerData, 0, _headerData.Length) != FIRMWARE_FILE_HEADER_LENGTH)
                {
                    LastErrorMessage = Resources.ResourceManager.GetString("FileCorrupted");
                    return false;
                }

                if (!ParseHeader())
                {
                    return false;
                }

                if (FileType != 0x0002)
                {
                    if (FileType == 0x0001)
                    {
                        LastErrorMessage = Resources.ResourceManager.GetString("WrongFileType");
                    }
                    else
                    {
                        LastErrorMessage = Resources.ResourceManager.GetString("FileCorrupted");
                    }
                    return false;
                }

                // An int plus a uint is computed as a long, so a large OsImageSize cannot wrap
                // around in this comparison.
                var expectedFileSize = FIRMWARE_FILE_HEADER_LENGTH + OsImageSize;
                if (fileInfo.Length != expectedFileSize)
                {
                    LastErrorMessage = Resources.ResourceManager.GetString("FileCorrupted");
                    return false;
                }

                _osImageData = new byte[OsImageSize];
                fileStream.Read(_osImageData, 0, (int)OsImageSize);
            }
            catch (Exception exception)
            {
                LastErrorMessage = exception.Message;
                return false;
            }
            finally
            {
                fileStream?.Dispose();
            }
            return true;
        }

        
        /// <summary>
        /// CRC-32 of each part in byte form; the header CRC goes out with command 0x0701 and the
        /// image CRC with ProgramWriteType0703.
        /// </summary>
        private void CalculateChecksums()
        {
            _headerChecksum = Checksum.Crc32InBytes(_headerData);
            _osImageChecksum = Checksum.Crc32InBytes(_osImageData);
        }

        /// <summary>
        /// Splits the version word into four nibbles and formats them as "a.bc.d0", so 0x1234 gives
        /// "1.23.40".
        /// </summary>
        private static string VersionDescription(ushort version)
        {
            return $"{((version >> 12) & 0x0F)}.{((version >> 8) & 0x0F)}{((version >> 4) & 0x0F)}.{(version & 0x0F)}0";
        }

        [Conditional("TRACE")]
        private void WriteUsedTimeOfStepToConsole(string stepName)
        {
        }

        [Conditional("TRACE")]
        private void ResetStepStartedTimestamp()
        {
        }
    }
}
