/*
 * Wraps a firmware updater for one CPU module, identified by serial number, model name, rack and
 * optional slot. Each public call forwards to the updater and copies its LastErrorMessage into
 * LastErrorMesssage when the call fails. The async methods run the blocking updater calls on a
 * task-factory task. The constructor throws unless CpuSeries.IsAh5X1 accepts the serial, so a
 * constructed instance always has an updater to forward to.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using SolsaVel.Common.Communication.Connector;
using SolsaVel.Communication.AhSeries;

namespace FirmwareUpdateTool
{
    public class FirmwareUpdateModel
    {
        /// <summary>
        /// Result of a firmware download, passed through from the updater's DownloadFirmware;
        /// Download itself adds only Failed, for an unsupported model.
        /// </summary>
        public enum DownloadResult
        {
            Unknown,
            OK,
            Failed,
            Cancelled,
            InterruptedWithProgress,
        }

        /// <summary>
        /// DoNothing has no case in CleanUp, so passing it falls to the default branch and returns
        /// false with an error message.
        /// </summary>
        public enum CleanUpOption
        {
            DoNothing,
            AhRestart,
            AhSetToRun
        }

        /// <summary>
        /// Assigned only in the constructor shown here, and only when the model is supported.
        /// </summary>
        protected AhSeriesFirmwareUpdater _ahSeriesUpdater = null;

        public string ModuleModelName { get; private set; }
        public ushort ProjectCpuSerialNo { get; private set; }

        /// <summary>
        /// Throws for an unsupported model, unlike ModuleFirmwareVersion, which returns an empty
        /// string instead.
        /// </summary>
        public virtual ushort ModuleCpuSerialNo
        {
            get
            {
                if (IsSupportedAhModels)
                {
                    return _ahSeriesUpdater.ModuleSerial;                    
                }
                else
                {
                    throw new InvalidOperationException(MESSAGE_UNSUPPORTED_MODULE);
                }
            }
        }

        public virtual string ModuleFirmwareVersion
        {
            get
            {
                if (IsSupportedAhModels)
                {
                    return _ahSeriesUpdater.ModuleFirmwareVersionString;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string Label { get; protected set; }
        public ushort Rack { get; private set; }
        public ushort? Slot { get; private set; }
        public string FilePath { get; private set; }
        /// <summary>
        /// Written only when a call fails and never cleared on success, so it can still hold the
        /// message from an earlier failure.
        /// </summary>
        public string LastErrorMesssage { get; protected set; }

        public string FileFirmwareVersionString
        {
            get
            {
                if (IsSupportedAhModels)
                {
                    return _ahSeriesUpdater.FileFirmwareVersionString;
                }
                else
                {
                    throw new InvalidOperationException(MESSAGE_UNSUPPORTED_MODULE);
                }
            }
        }

        /// <summary>
        /// True when the project's CPU serial equals the machine type the updater read from the
        /// update file.
        /// </summary>
        public bool IsFileCompatibleWithModule
        {
            get
            {
                if (IsSupportedAhModels)
                {
                   return ProjectCpuSerialNo == _ahSeriesUpdater.FileMachineType;
                }
                else
                {
                    throw new InvalidOperationException(MESSAGE_UNSUPPORTED_MODULE);
                }
            }
        }

        /// <summary>
        /// Evaluated on every access, but ProjectCpuSerialNo is set only in the constructor, so the
        /// answer cannot change for an instance.
        /// </summary>
        public bool IsSupportedAhModels { get { return CpuSeries.IsAh5X1(ProjectCpuSerialNo); } }
        private readonly string MESSAGE_UNSUPPORTED_MODULE = "unsupported module";

        public FirmwareUpdateModel(IConnector comm, short slaveId, ushort cpuModuleSerialNo, string cpuModuleModelName, ushort rack, ushort? slot)
        {
            // Must be set before the IsSupportedAhModels check below, which reads it.
            ProjectCpuSerialNo = cpuModuleSerialNo;
            ModuleModelName = cpuModuleModelName;
            Rack = rack;
            Slot = slot;
            FilePath = string.Empty;

            if (IsSupportedAhModels)
            {
                _ahSeriesUpdater = new AhSeriesFirmwareUpdater(comm, ProjectCpuSerialNo, slaveId);
            }
            else
            {
                // Throwing here means no instance exists for an unsupported module, so the else
                // branches in other members are reached only if a subclass overrides the check.
                throw new ArgumentException(MESSAGE_UNSUPPORTED_MODULE);                
            }
        }

        public virtual async Task<bool> GetLabelAsync()
        {
            // The updater call blocks, so it runs inside a task and the caller awaits its result.
            return await Task<bool>.Factory.StartNew(() =>
            {
                if (IsSupportedAhModels)
                {
                    var result = _ahSeriesUpdater.GetLabel(out var normalizedLabel);
                    if (result == false)
                    {
                        LastErrorMesssage = _ahSeriesUpdater.LastErrorMessage;
                        // On failure Label keeps its previous value, which is null if no earlier
                        // call succeeded.
                        return result;
                    }

                    Label = normalizedLabel;
                    return result;
                }
                else
                {
                    return false;
                }
            });
        }

        public virtual async Task<bool> GetModuleSystemDataAsync()
        {
            return await Task<bool>.Factory.StartNew(() =>
            {
                if (IsSupportedAhModels)
                {
                    var result = _ahSeriesUpdater.GetModuleSystemData();
                    if (result == false)
                    {
                        LastErrorMesssage = _ahSeriesUpdater.LastErrorMessage;
                    }

                    return result;
                }
                else
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Runs synchronously, unlike the module queries.
        /// </summary>
        public bool LoadUpdateFile(string path)
        {
            if (IsSupportedAhModels)
            {
                var result = _ahSeriesUpdater.LoadUpdateFile(path);
                if (result == false)
                {
                    LastErrorMesssage = _ahSeriesUpdater.LastErrorMessage;
                    // Cleared on failure so FilePath only ever names a file that loaded
                    // successfully.
                    FilePath = string.Empty;
                    return result;
                }

                FilePath = path;
                return result;
            }
            else
            {
                LastErrorMesssage = MESSAGE_UNSUPPORTED_MODULE;
                FilePath = string.Empty;
                return false;
            }
        }

        public virtual async Task<DownloadResult> DownloadAsync(Action<string, float> onProgress)
        {
            return await Task<DownloadResult>.Factory.StartNew(() =>
            {
                // The sleep timer stays disabled for the whole transfer and is restored once
                // Download returns.
                NativeFunctions.DisableSystemSleepTimer();
                var result = Download(onProgress);
                NativeFunctions.RestoreSystemSleepTimer();
                return result;
            });
        }

        /// <summary>
        /// The onProgress callback goes straight to the updater, which reports a text and a float
        /// value through it.
        /// </summary>
        public virtual DownloadResult Download(Action<string, float> onProgress)
        {
            if (IsSupportedAhModels)
            {
                var result = _ahSeriesUpdater.DownloadFirmware(onProgress);
                if (result != DownloadResult.OK)
                {
                    LastErrorMesssage = _ahSeriesUpdater.LastErrorMessage;
                }

                return result;   
            }
            else
            {
                LastErrorMesssage = MESSAGE_UNSUPPORTED_MODULE;
                return DownloadResult.Failed;
            }
        }

        public virtual void CancelDownload()
        {
            // Does nothing for an unsupported model.
            if (IsSupportedAhModels)
            {
                _ahSeriesUpdater.CancelDownload();
            }
        }

        public virtual bool CleanUp(CleanUpOption option)
        {
            // No model check here; both cases call the updater directly.
            switch(option)
            {
                case CleanUpOption.AhRestart:
                    var result = _ahSeriesUpdater.Restart();
                    if (result == false)
                    {
                        LastErrorMesssage = _ahSeriesUpdater.LastErrorMessage;                        
                    }
                    return result;

                case CleanUpOption.AhSetToRun:
                    // Reuses the result variable declared in the AhRestart case, since switch
                    // cases share one scope.
                    result = _ahSeriesUpdater.SetOperationStatusToRun();
                    if (result == false)
                    {
                        LastErrorMesssage = _ahSeriesUpdater.LastErrorMessage;
                    }
                    return result;

                default:
                    LastErrorMesssage = "unknown clean up option";
                    return false;                    
            }        
        }

        public override string ToString()
        {
            // For serial 418, rack 0 and a null slot this gives "Serial=0x1A2, model name=…,
            // label=…, rack=0, slot=N/A"; a null Label formats as empty text.
            return string.Format("Serial=0x{0:X}, model name={1}, label={2}, rack={3}, slot={4}", ProjectCpuSerialNo, ModuleModelName, Label, Rack, (Slot == null ? "N/A" : Slot.ToString()));
        }
    }
}
