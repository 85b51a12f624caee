/*
 * Wraps one QuamevikController and exposes its parts to feature modules through many resource
 * interfaces. The getters read from the device on every call, mostly through null-conditional
 * chains, so a missing device yields null, an empty string, false or a new empty list. The
 * constructor subscribes to the device's DataChanged event, and DeviceDataChanged turns its
 * message strings into three separate events. Dispose detaches that handler and drops the device.
 * The Verify methods mark a transmission status item as a success or a failure and set a localized
 * description. Several methods dereference the device directly and must only be called before
 * Dispose.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Quamevik.Function;
using PelreLin.DranoVel.Quamevik.Function.Communication;
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.Quamevik.Function.Communication.Upload;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT;
using PelreLin.DranoVel.Quamevik.Function.HWConfig;
using PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter;
using PelreLin.DranoVel.Quamevik.Function.IOMapping;
using PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition;
using PelreLin.DranoVel.Quamevik.Function.Motion.Model;
using PelreLin.DranoVel.Quamevik.Function.Oscilloscope;
using PelreLin.DranoVel.Quamevik.Function.Programming;
using PelreLin.DranoVel.QUAMEVIK.Device;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using DeviceFileInfoType = PelreLin.DranoVel.Product.DDF.DeviceDescription;
using PelreLin.DIAStudio.Quamevik.Function.Communication.Download;


namespace PelreLin.DranoVel.Quamevik
{
    /// <summary>
    /// Adapter over one QuamevikController that the feature modules reach through many narrow resource
    /// interfaces. Every getter reads the device when it is called, so no device state is cached
    /// here.
    /// </summary>
    public class QuamevikControllerResource : NotifyPropertyChangedModel, IQuamevikControllerResource, 
        IQuamevikDeviceInfo, IQuamevikOscilloscopeResource, IQuamevikCommunicationResource
        , IQuamevikHWConfigResource, IQuamevikParameterSettingResource
        , IQuamevikDownloadManagerResource, IQuamevikUploadManagerResource
        , IQuamevikProgrammingResource, IQuamevikEtherCATResource, IQuamevikEtherCATScanningResource
        , IIOMappingMgrResource, IQuamevikMotionResource, IQuamevikECAMResource, IQuamevikAxisSettingResource
    {
        /// <summary>
        /// MSX或MSC的設備
        /// </summary>
        private QuamevikController device = null;

        /// <summary>
        /// Raised when the device reports a "Name" change; it is the only one of the three events
        /// cleared in Dispose.
        /// </summary>
        public event EventHandler DeviceNameChanged;
        /// <summary>
        /// Raised when the device reports an "ID" change.
        /// </summary>
        public event EventHandler DeviceIdChanged;
        /// <summary>
        /// Raised when the device reports an "IsOnLine" change.
        /// </summary>
        public event EventHandler DeviceOnlineStatusChanged;

        #region 給予mode view 存取的成員

        public IQuamevikEtherCAT EtherCAT
        {
            get
            {
                // Null when no device is held.
                return device?.EtherCAT;
            }
        }

        public IModuleSetting HWConfigModuleSetting
        {
            // A null device, or a configuration of another type, gives null.
            get
            {
                // The cast gives null when the hardware configuration is not an
                // QuamevikHardwareConfiguration, so callers get null rather than an exception.
                return (device?.HardwareConfiguration as QuamevikHardwareConfiguration)?.ModuleSettingManager;
            }
        }

        public VarTypeChecker VarTypeChecker
        {
            get
            {
                // Any null step in the chain gives null.
                return device?.Programming?.ProgrammingProjectFunction?.VarTypeChecker;
            }
        }

        public DeviceInfoObject DeviceInfoObject
        {
            get
            {
                return device?.Programming?.DeviceInfoObject;
            }
        }

        public IntelliSenseFunction IntelliSenseFunction
        {
            get
            {
                // Read directly from the device's intelliSenseFunction member.
                return device?.intelliSenseFunction;
            }
        }

        public ProgrammingProjectFunction ProgrammingProjectFunction
        {
            get
            {
                // Read from the device itself, not through Programming as DeviceInfoObject is.
                return device?.ProgrammingProjectFunction;
            }
        }

        public ProgrammingProject ProgrammingProject
        {
            get
            {
                return device?.ProgrammingProjectFunction?.ProgrammingProject;
            }
        }
        #endregion 給予mode view 存取的成員

        #region IQuamevikDeviceInfo
        /// <summary>
        /// The device's ID, returned as object, or null without a device.
        /// </summary>
        public object DeviceID
        {
            get
            {
                if (device != null)
                {
                    return device.ID;
                }

                return null;
            }
        }

        /// <summary>
        /// The setter does nothing when there is no device.
        /// </summary>
        public virtual string DeviceName
        {
            get
            {
                if (device != null)
                {
                    return device.Name;
                }

                // Without a device this returns an empty string, not null.
                return string.Empty;
            }
            set
            {
                if (device != null)
                {
                    device.Name = value;
                }
            }
        }

        /// <summary>
        /// Always empty in this class; it is virtual for subclasses.
        /// </summary>
        public virtual string FirmwareVersion
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual IDeviceDescription DeviceDescription
        {
            get
            {
                if (device != null)
                {
                    return device.DeviceDescription;
                }

                return null;
            }
        }

        /// <summary>
        /// Empty when either the device or its file object is missing.
        /// </summary>
        public virtual string DeviceDirectory
        {
            get
            {
                if (device != null && device.File != null)
                {
                    return device.File.Directory;
                }

                return string.Empty;
            }
        }

        public bool HasPlcFunction { get; private set; }

        public bool IsOnLine
        {
            get
            {
                if (device == null)
                {
                    return false;
                }

                return device.IsOnLine;
            }
        }

        /// <summary>
        /// Always false here.
        /// </summary>
        public bool IsOscilloscopeCapturing
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The cast gives null if the device's communication object does not implement
        /// IQuamevikCommunication.
        /// </summary>
        public virtual IQuamevikCommunication Communication
        {
            get
            {
                if (device != null)
                {
                    // The cast gives null if the device's communication object is not an
                    // IQuamevikCommunication.
                    return device.Communication as IQuamevikCommunication;
                }

                return null;
            }
        }

        public string IP
        {
            get
            {
                // Null when there is no device or the communication cast fails.
                return Communication?.IP;
            }
        }

        public virtual IQuamevikParameterSetting ParameterSetting
        {
            get
            {
                if (device != null)
                {
                    return device.ParameterSetting;
                }

                return null;
            }
        }

        public KeyWordManager KeyWordManager
        {
            get
            {
                return device?.ProgrammingProjectFunction?.KeyWordManager;
            }
        }

        public GlobalVarManager GlobalVarManager
        {
            get
            {
                // Only the device and Programming steps are null-checked; once Programming exists,
                // ProgrammingProjectFunction and ProgrammingProject must be non-null.
                return device?.Programming?.ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager;
            }
        }

        public PouManager PouVariableManager
        {
            get
            {
                // Only the device step is null-checked; with a device present, Programming,
                // ProgrammingProjectFunction and ProgrammingProject must all be non-null.
                return device?.Programming.ProgrammingProjectFunction.ProgrammingProject.PouManager;
            }
        }

        public AddressManager AddressManager
        {
            get
            {
                // With a device present, Programming and AddressFunction must be non-null.
                return device?.Programming.AddressFunction.AddressManager;
            }
        }

        public List<IQuamevikDownloadFunction> DownloadFunctions
        {
            get
            {
                if (device != null)
                {
                    return device.DownloadFunctions;
                }

                // Without a device a new empty list is built on each call, so items added to it
                // are not kept.
                return new List<IQuamevikDownloadFunction>();
            }
        }

        public QuamevikDownloadManager DownloadManager
        {
            get
            {
                if (device != null)
                {
                    return device.DownloadManager;
                }

                // Null without a device.
                return null;
            }
        }

        public List<IQuamevikUploadFunction> UploadFunctions
        {
            get
            {
                if (device != null)
                {
                    return device.UploadFunctions;
                }

                // Same as DownloadFunctions: a fresh empty list on each call when there is no
                // device.
                return new List<IQuamevikUploadFunction>();
            }
        }

        public QuamevikUploadManager UploadManager
        {
            get
            {
                if (device != null)
                {
                    return device.UploadManager;
                }

                // Null without a device.
                return null;
            }
        }
        #endregion IQuamevikDeviceInfo


        /// <summary>
        /// device must be non-null, because the subscription on the next line dereferences it.
        /// </summary>
        public QuamevikControllerResource(QuamevikController device)
        {
            this.device = device;
            // This subscription is the only source of the three change events.
            this.device.DataChanged += DeviceDataChanged;
        }

        #region IDisposable Support
        /// <summary>
        /// Guard so that repeated Dispose calls, or the finalizer after Dispose, do nothing.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Detaches the handler and nulls the device, after which the null-guarded getters return
        /// their defaults and the unguarded methods throw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (device != null)
                {
                    device.DataChanged -= DeviceDataChanged;
                    device = null;
                }

                DeviceNameChanged = null;
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs only when Dispose was not called.
        /// </summary>
        ~QuamevikControllerResource()
        {
            // 變更此程式碼以在上方的 Dispose (bool disposing) 中撰寫清除程式碼。
            Dispose(false);
        }

        // 加入此程式碼，正確實作可處置的模式。
        public void Dispose()
        {
            // 變更此程式碼以在上方的 Dispose (bool disposing) 中撰寫清除程式碼。
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IQuamevikDeviceInfo support Mode voew
        public CommunicationInfo ReadCommunicationInfo()
        {
            // The DDF is cast to DeviceFileInfoType, so a DDF of another type throws
            // InvalidCastException. The language argument is a fixed LanguageType value.
            return ((DeviceFileInfoType)device.DDF).ReadCommunicationInfo(LanguageType.ab);
        }

        public XElement ReadParameterData()
        {
            // Same cast and the same fixed language value as ReadCommunicationInfo.
            LanguageType a = LanguageType.ab;
            return ((DeviceFileInfoType)device.DDF).ReadParameterData(a);
        }

        public List<RegisterUnit> GetDeviceRegisterData()
        {
            // The empty list is only a starting value; GetRegisterList assigns the out argument,
            // so the list returned is the one the parser produced.
            var reisterList = new List<RegisterUnit>();
            ((DeviceFileInfoType)device.DDF).Parser.GetRegisterList(DeviceDescription.CurrentVersion, out reisterList);            

            return reisterList;
        }
        #endregion IQuamevikDeviceInfo support Mode voew

        #region IQuamevikProjectFunctionInfo support Mode voew
        public void ShowErrorMessage(string errorMessage, string functionName)
        {
            // The message helpers forward to the device and require it to be non-null.
            device.ShowErrorMessage(errorMessage, functionName);
        }

        public void ShowWarningMessage(string warningMessage, string functionName)
        {
            device.ShowWarningMessage(warningMessage, functionName);
        }

        public void ShowInfoMessage(string infoMessage, string functionName)
        {
            device.ShowInfoMessage(infoMessage, functionName);
        }

        public bool VerifyCommunicationResult(ITransmissionStatus transmissionItem)
        {
            // Without a device the result is false and the item is not touched.
            bool isTrue = false;
            if (device != null)
            {
                // Checks only device.IsConnected, not the VerifyIP check that
                // QuamevikNodeBase.IsConnected adds.
                if (device.IsConnected)
                {
                    isTrue = true;
                    transmissionItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    // On failure the item is marked failed, disabled, and given the localized
                    // communication-failure text.
                    transmissionItem.CheckStatus = CheckStatus.Failure;
                    transmissionItem.IsEnabled = false;
                    transmissionItem.Description = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                }
            }

            return isTrue;
        }

        public bool VerifyProgrammingCompileResult(ITransmissionStatus transmissionItem)
        {
            bool isTrue = false;
            // A null item gives false without any check being run.
            if (transmissionItem != null)
            {
                // Compilation passes when Programming is compiled and, if EtherCAT is enabled,
                // EtherCAT is compiled as well; when EtherCAT is disabled its state is ignored.
                var isCompileSuccess = device.Programming.CompileFunction.IsCompiled && (device.EtherCAT.IsEnable ? device.EtherCAT.IsCompiled : true);
                // This is a nullable bool, so a missing part in the chain gives null, and the ==
                // true test below counts null as a failure.
                var isToolchainPlatformMatched = device?.Programming?.DownloadManager?.CheckIsToolChainPlatformMatched();

                // Example: compiled, EtherCAT disabled and platform matched gives Success; the
                // same with a null platform check gives Failure.
                if (isCompileSuccess && isToolchainPlatformMatched == true)
                {
                    //Compile passed..
                    isTrue = true;
                    transmissionItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    //compile failed..
                    transmissionItem.CheckStatus = CheckStatus.Failure;
                    transmissionItem.IsEnabled = false;
                    transmissionItem.Description = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_NOT_COMPILED");
                }
            }

            return isTrue;
        }

        private void DeviceDataChanged(object Device, DeviceEventArgs args)
        {
            // Matches exact message strings; any other message is ignored, and the device's args
            // are passed on unchanged.
            if (args.Message == "Name")
            {
                DeviceNameChanged?.Invoke(this, args);
            }
            else if (args.Message == "ID")
            {
                DeviceIdChanged?.Invoke(this, args);
            }
            else if (args.Message == "IsOnLine")
            {
                DeviceOnlineStatusChanged?.Invoke(this, args);
            }
        }

        public string GetPlcVariableType(string qipCode)
        {
            // Forwards to the device; the device must be non-null.
            return device.GetPlcVariableType(qipCode);
        }

        public List<Variable> SetModuleVariables(string qipCode, string varName, GlobalVarSheetType varSheetType)
        {
            // Forwards to the device's SetPlcVariables and returns its list.
            return device.SetPlcVariables(qipCode, varName, varSheetType);
        }

        #endregion IQuamevikProjectFunctionInfo support Mode voew
    }
}
