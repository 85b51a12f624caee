/*
 * Models one servo drive: it builds the drive's tool nodes, keeps them in the inherited
 * FunctionNode map and passes each device-level operation on to them. Construction assigns the
 * DDF, which decodes the type and id codes from the product code. InitialDevice then creates one
 * shared SolradexResource and only the tools the drive type allows, and InitialUpDownload resets
 * the cached upload and download trees. Save writes a SolradexDevice element with device
 * attributes and one child per tool, encrypted to disk; Load, LoadXml and Recover parse that
 * layout back. Online starts a background thread that polls servo and alarm state, taking turns
 * with other monitors through the resource's MonitorManagementList.
 */
using PelreLin.DIAStudio.IO;
using PelreLin.DIAStudio.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.ASDASoft;
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Communication.Spec;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Function.Monitor;
using PelreLin.DranoVel.Solradex.Function.Oscilloscope;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Solradex.Function.Pr;
using PelreLin.DranoVel.Solradex.Function.SystemErrInfo;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Solradex.GUI;
using PelreLin.DranoVel.Solradex.Module;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.UpDownloadInfo;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Solradex.Device
{
    /// <summary>
    /// FunctionNode, IsOnLine, IsConnected, ID, Name and DeviceTreeNode are inherited from
    /// DeviceBase. Every tool accessor in this class reads or writes the FunctionNode map under a
    /// fixed string key, and most operations here loop over that map.
    /// </summary>
    public class SolradexDevice : DeviceBase
    {
        #region Devcie Format

        #region member variable

        /// <summary>
        /// Used three ways: as the root element name in saved XML, as the element name
        /// LoadDeviceXml requires before it parses, and as the token this device queues in the
        /// resource's MonitorManagementList while it polls.
        /// </summary>
        public const string NODE_NAME = "SolradexDevice";
        /// <summary>
        /// Load adds this extension to a path that has none, while Save appends the same text as a
        /// literal, so a change to one must be made to the other as well.
        /// </summary>
        public const string FILE_EXTENSION = "solradex";

        /// <summary>
        /// Prefix of every log line this class writes through WriteErrorLogMessage; it is joined to
        /// the calling type name with no separator.
        /// </summary>
        public const string ERROR_TITLE_NAME = "[SolradexDevice]";

        /// <summary>
        /// Per-device resource created in InitialDevice and handed to every tool constructor and to
        /// each upload and download call. Within this class only InitialDevice and Dispose assign
        /// it, which is why later methods test it for null.
        /// </summary>
        private SolradexResource solradexResource;
        /// <summary>
        /// Backs the File property; created in InitialDevice even when no DDF is present and
        /// disposed in Dispose.
        /// </summary>
        private SolradexFile solradexFile;
        /// <summary>
        /// The SolradexDdf this device was built from; it is written through the DDF setter so the
        /// type and id codes are decoded from it whenever it changes.
        /// </summary>
        private SolradexDdf ddF;
        /// <summary>
        /// Lazily built download tree cached by the DownloadItem getter. InitialUpDownload clears
        /// it so the next read rebuilds it from the tool nodes present at that moment.
        /// </summary>
        private DownloadItem deviceDownloadItem;
        private UploadItem deviceUploadItem;
        /// <summary>
        /// Background poller started by Online; Dispose and an unpredicted communication failure
        /// abort it.
        /// </summary>
        private Thread monitorThread;
        /// <summary>
        /// Set at the end of Dispose so any later call, including the one from the finalizer, does
        /// nothing.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Both codes start as Null and go back to Null whenever UpdateDeviceCode cannot decode the
        /// product code.
        /// </summary>
        private SolradexDeviceTypeCode deviceTypeCode = SolradexDeviceTypeCode.Null;
        private SolradexDeviceIdCode deviceIdCode = SolradexDeviceIdCode.Null;

        #endregion member variable

        #region virtual function

        /// <summary>
        /// Virtual with a protected setter, but UpdateDeviceCode writes the backing fields
        /// directly, so a setter override in a derived class does not run when the codes are
        /// decoded.
        /// </summary>
        public virtual SolradexDeviceTypeCode DeviceTypeCode
        {
            get { return this.deviceTypeCode; }
            protected set { this.deviceTypeCode = value; }
        }

        public virtual SolradexDeviceIdCode DeviceIdCode
        {
            get { return this.deviceIdCode; }
            protected set { this.deviceIdCode = value; }
        }

        /// <summary>
        /// Firmware version numbers: ParserDeviceInforXML fills them from the FwVersion and
        /// FwSubVersion attributes, AppendDeviceInforXML writes them back, and ToVersionText
        /// formats them.
        /// </summary>
        public virtual long MainVersion { get; protected set; }

        public virtual long SubVersion { get; protected set; }
        #endregion virtual function

        #endregion Devcie Format

        #region properties

        /// <summary>
        /// Exposes the device file helper; it is null after Dispose.
        /// </summary>
        public override IFileInfo File
        {
            get { return this.solradexFile; }
        }

        internal SolradexDdf DDF
        {
            get { return this.ddF; }
            private set
            {
                // Decoding runs only when the reference changes, so assigning the same DDF again
                // does not reset the codes.
                if (this.ddF != value)
                {
                    this.ddF = value;
                    this.UpdateDeviceCode();
                }
            }
        }

        /// <summary>
        /// Set by the oscilloscope's ScopeStarted event and cleared by ScopeStoped; it stays false
        /// for drive types that get no oscilloscope.
        /// </summary>
        public bool IsOscilloscopeCapturing { get; private set; }

        #endregion

        #region Overridden Properties

        /// <summary>
        /// Device Download Item
        /// </summary>
        public override DownloadItem DownloadItem
        {
            get
            {
                // The tree is built once from the tools present at first access. Each tool that
                // offers a download item becomes a child, and its ParentNode points back so child
                // progress can be rolled up to this item.
                if (this.deviceDownloadItem == null)
                {
                    this.deviceDownloadItem = new DownloadItem(this.Name, string.Empty);
                
                    if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                    {
                        foreach (IToolNode value in this.FunctionNode.Values)
                        {
                            if (value.DownloadItem != null)
                            {
                                this.deviceDownloadItem.SetChildItem(value.DownloadItem);
                                value.DownloadItem.ParentNode = this.deviceDownloadItem;
                            }
                        }
                    }
                }

                // Description and check status are recomputed on every read, so they reflect the
                // connection state at the moment of the call rather than at build time.
                if (this.IsConnected)
                {
                    this.deviceDownloadItem.Description = string.Empty;
                    // A COMMGR connection with bypass enabled still passes the check but carries
                    // the bypass warning as its description.
                    if (this.solradexResource.Communication.Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.COMMGR) && this.solradexResource.Communication.Setup.CommgrSetup.SetupData.EnableBypass)
                    {
                        this.deviceDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_PROJECT_DOWLOAD_BYPASS_WARNING_MESSAGE");                                               
                    }

                    this.deviceDownloadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    // When disconnected the check fails. If the ASDA-Soft tool is supported and
                    // reports itself alive, its warning replaces the generic communication failure
                    // text.
                    this.deviceDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    if (this.SupportedASDASoft && this.ASDASoft.IsASDASoftAlive)
                    {
                        this.deviceDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_ASDASOFT_ENABLE_WARNING");
                    }

                    this.deviceDownloadItem.CheckStatus = CheckStatus.Failure;
                }

                return this.deviceDownloadItem;
            }
            set
            {
                // A null assignment is ignored, so this setter can replace the cached tree but
                // never clear it; InitialUpDownload clears the field directly instead.
                if (value != null)
                {
                    this.deviceDownloadItem = value;
                }
            }
        }

        /// <summary>
        /// Device Upload Item
        /// </summary>
        public override UploadItem UploadItem
        {
            get
            {
                // Built once in the same way as the download tree, with each tool's upload item
                // linked back through ParentNode.
                if (this.deviceUploadItem == null)
                {
                    this.deviceUploadItem = new UploadItem(this.Name, string.Empty);

                    if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                    {
                        foreach (IToolNode value in this.FunctionNode.Values)
                        {
                            if (value.UploadItem != null)
                            {
                                this.deviceUploadItem.SetChildItem(value.UploadItem);
                                value.UploadItem.ParentNode = this.deviceUploadItem;
                            }
                        }
                    }
                }

                // Upload has no bypass warning: a connected device gets an empty description and
                // Success, and a disconnected one gets the same failure texts as download.
                if (this.IsConnected)
                {
                    this.deviceUploadItem.Description = string.Empty;
                    this.deviceUploadItem.CheckStatus = CheckStatus.Success;                  
                }
                else
                {
                    this.deviceUploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    if (this.SupportedASDASoft && this.ASDASoft.IsASDASoftAlive)
                    {
                        this.deviceUploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_ASDASOFT_ENABLE_WARNING");
                    }

                    this.deviceUploadItem.CheckStatus = CheckStatus.Failure;
                }

                return this.deviceUploadItem;
            }
            set
            {
                if (value != null)
                {
                    this.deviceUploadItem = value;
                }
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// Each tool accessor uses a fixed key in FunctionNode. The keys also become XML element
        /// names in AppendDeviceToolsXML and are looked up by ParserDeviceToolsXML, so renaming a
        /// key stops saved files from restoring that tool.
        /// </summary>
        public SolradexParameterSetting ParameterSetting
        {
            get { return this.GetToolNode<SolradexParameterSetting>("ParameterSetting"); }
            internal set { this.AddToolNode("ParameterSetting", value); }
        }

        public SolradexOscilloscope Oscilloscope
        {
            get { return this.GetToolNode<SolradexOscilloscope>("SolradexOscilloscope"); }
            internal set { this.AddToolNode("SolradexOscilloscope", value); }
        }

        public SolradexStatements Statements
        {
            get { return this.GetToolNode<SolradexStatements>("Statements"); }
            internal set { this.AddToolNode("Statements", value); }
        }

        public SolradexSystemInfoManager SystemInfoManager
        {
            // The system info manager is stored under the key ErrorMessage, which is therefore
            // also its element name in saved XML.
            get { return this.GetToolNode<SolradexSystemInfoManager>("ErrorMessage"); }
            internal set { this.AddToolNode("ErrorMessage", value); }
        }

        public SolradexMonitor Monitor
        {
            get { return this.GetToolNode<SolradexMonitor>("Monitor"); }
            internal set { this.AddToolNode("Monitor", value); }
        }

        public SolradexDeviceConfiguration DeviceConfiguration
        {
            get { return this.GetToolNode<SolradexDeviceConfiguration>("DeviceConfiguration"); }
            internal set { this.AddToolNode("DeviceConfiguration", value); }
        }

        /// <summary>
        /// Gets the communication.
        /// </summary>
        /// <value>
        /// The communication.
        /// </value>
        public override IDeviceCommunication Communication
        {
            // The setter casts with as, so a value that is not a SolradexCommunication is stored
            // under the key as null.
            get { return this.GetToolNode<SolradexCommunication>("SOLRADEXCommunication"); }
            protected set { this.AddToolNode("SOLRADEXCommunication", value as SolradexCommunication); }
        }

        public SolradexTuning Tuning
        {
            get { return this.GetToolNode<SolradexTuning>("SolradexTuning"); }
            internal set { this.AddToolNode("SolradexTuning", value); }
        }
        /// <summary>
        /// <para>
        /// ASDA-Soft for A3 and B3 device
        /// </para>
        /// </summary>
        public SolradexASDASoft ASDASoft
        {
            // Stored under the key MOT_SERVO_SETTING, which is also its saved element name;
            // InitialDevice creates it only for A3 and B3 drives.
            get { return this.GetToolNode<SolradexASDASoft>("MOT_SERVO_SETTING"); }
            internal set { this.AddToolNode("MOT_SERVO_SETTING", value); }
        }

        public bool SupportedASDASoft
        {
            get
            {
                // Both conditions must hold. For example, an A2 drive returns false even if a node
                // were stored under the ASDA-Soft key, and an A3 drive whose ASDA-Soft
                // construction failed returns false as well.
                bool resourceSupported = this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A3 || this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.B3;

                return this.ASDASoft != null && resourceSupported;
            }
        }
        #endregion Function

        #region Event

        /// <summary>
        /// Raised through OnConfigurationChanged and cleared in Dispose.
        /// </summary>
        public event EventHandler ConfigurationsChanged;
        /// <summary>
        /// Re-raised with this device as sender whenever the tuning tool reports that the servo
        /// stopped; cleared in Dispose.
        /// </summary>
        public event EventHandler ServoStoped;

        #endregion

        #region Initialization

        /// <summary>
        /// 初始化
        /// </summary>
        public SolradexDevice() : base(true)
        {
            // The DDF is still null here, so InitialDevice creates only the resource and file,
            // adds no tool nodes and logs that the DDF is null.
            this.InitialDevice();
            this.InitialUpDownload();
        }

        public SolradexDevice(SolradexDdf ddf)
            : base(ddf, true)
        {
            // The DDF is assigned before InitialDevice so that the tool setup branch runs. The
            // setter also decodes the type and id codes before any tool is created.
            this.DDF = ddf;
            this.InitialDevice();
            this.InitialUpDownload();
        }
        ~SolradexDevice()
        {
            // Routes finalization into Dispose. The disposedValue flag turns this call into a
            // no-op when Dispose has already run explicitly.
            this.Dispose();
        }

        #endregion Initialization

        #region interface function

        public override void Dispose()
        {
            if (!disposedValue)
            {
                // Stop monitor thread
                if (this.monitorThread != null)
                {
                    // The poller is stopped first so it no longer reads the resource or the tools
                    // that are released below.
                    this.monitorThread.Abort();
                    this.monitorThread = null;
                }

                // base.Dispose runs before this class releases its tools. Each block below unhooks
                // this device's handlers before disposing the tool, then assigns null through the
                // property, which passes null to AddToolNode under the same key.
                base.Dispose();

                if (this.SystemInfoManager != null)
                {
                    this.SystemInfoManager.Dispose();
                    this.SystemInfoManager = null;
                }

                if (this.ParameterSetting != null)
                {
                    this.ParameterSetting.OnDataChanged -= this.OnDataChanged;
                    this.ParameterSetting.Dispose();
                    this.ParameterSetting = null;
                }

                if (this.Oscilloscope != null)
                {
                    this.Oscilloscope.OnDataChanged -= this.OnDataChanged;
                    this.Oscilloscope.ScopeStarted -= Oscilloscope_ScopeStarted;
                    this.Oscilloscope.ScopeStoped -= Oscilloscope_ScopeStoped;
                    this.Oscilloscope.Dispose();
                    this.Oscilloscope = null;
                }

                if (this.Tuning != null)
                {
                    this.Tuning.OnDataChanged -= this.OnDataChanged;
                    this.Tuning.ServoStoped -= Tuning_ServoStoped;
                    this.Tuning.Dispose();
                    this.Tuning = null;
                }

                if (this.Communication != null)
                {
                    // Setup may be null, so its Saved handler is removed only when Setup is
                    // present; the two connection events are unhooked in either case.
                    if (this.Communication.Setup != null)
                    {
                        this.Communication.Setup.Saved -= this.OnCommunicationDataChanged;
                    }

                    this.Communication.Disconnecting -= this.OnCommunicationDisconnecting;
                    this.Communication.UnpredictedFailOccurred -= this.OnCommunicationUnpredictedFailOccurred;
                    ((IDisposable)this.Communication).Dispose();
                    this.Communication = null;
                }

                // The field is cleared directly rather than through the DDF setter, so
                // UpdateDeviceCode does not run during teardown.
                this.ddF = null;

                if (this.deviceDownloadItem != null)
                {
                    this.deviceDownloadItem.Dispose();
                    this.deviceDownloadItem = null;
                }

                if (this.solradexFile != null)
                {
                    this.solradexFile.Dispose();
                    this.solradexFile = null;
                }

                if (this.solradexResource != null)
                {
                    this.solradexResource.Dispose();
                    this.solradexResource = null;
                }

                // Dropping both event delegates releases this device's references to its
                // subscribers.
                this.ConfigurationsChanged = null;
                this.ServoStoped = null;

                disposedValue = true;
                GC.Collect();
            }
        }

        private void InitialDevice()
        {
            // The resource is created first because every tool below takes it in its constructor.
            // The file helper does not depend on the DDF, so it is created either way.
            this.solradexResource = new SolradexResource(this);            
            this.solradexFile = new SolradexFile(this);

            if (this.DDF != null)
            {
                // Initial Communication
                try
                {
                    // Each tool is created in its own try block, so a failure in one is logged and
                    // the rest are still created. The communication spec is derived from the
                    // resource before the communication object is built.
                    ISolradexCommunicationSpec solradexCommunicationSpec = SolradexCommunicationSpec.CreateWithResource(this.solradexResource);
                    this.Communication = new SolradexCommunication(this.solradexResource, solradexCommunicationSpec);
                    // The three communication handlers are attached only when Setup exists, so a
                    // communication without Setup receives none of them, including the disconnect
                    // and failure handlers.
                    if(this.Communication != null && this.Communication.Setup != null)
                    {
                        this.Communication.Setup.Saved += this.OnCommunicationDataChanged;
                        this.Communication.Disconnecting += this.OnCommunicationDisconnecting;
                        this.Communication.UnpredictedFailOccurred += this.OnCommunicationUnpredictedFailOccurred;
                    }

                    if (this.Communication == null)
                    {// Log     
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "Communication is null");                                          
                    }
                    
                }
                catch (Exception)
                {
                    string message = "SolradexCommunication Initial Error.";
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: message);                  
                }


                // Initial Error Message
                try
                {
                    // Created for every drive type, with no handlers attached.
                    this.SystemInfoManager = new SolradexSystemInfoManager(this.solradexResource);
                }
                catch (Exception)
                {
                    string message = "SolradexErrorMessage Initial Error.";
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: message);                   
                }

                // Initial Solradex Parameter
                try
                {
                    // Created for every drive type; ConfigureTreeNodes later leaves it out of the
                    // tree for A3 and B3 drives, but it is still saved and included in upload and
                    // download.
                    this.ParameterSetting = new SolradexParameterSetting(this.solradexResource);
                    if (this.ParameterSetting != null)
                    {
                        this.ParameterSetting.OnDataChanged += this.OnDataChanged;
                    }
                    else
                    {// Log           
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "ParameterSetting is null");            
                    }                    
                }
                catch (Exception)
                {
                    string message = "SolradexParameterSetting Initial Error.";
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: message);               
                }

                // Initial Solradex Oscilloscope
                if (this.solradexResource != null)
                {
                    // Only A2 and B2 drives get an oscilloscope. Its start and stop events drive
                    // IsOscilloscopeCapturing, and its data changes are reported as the
                    // Oscilloscope source.
                    if (this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A2 || this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.B2)
                    {
                        try
                        {
                            this.Oscilloscope = new SolradexOscilloscope(this.solradexResource);
                            if (this.Oscilloscope != null)
                            {
                                this.Oscilloscope.OnDataChanged += this.OnDataChanged;
                                this.Oscilloscope.ScopeStarted += this.Oscilloscope_ScopeStarted;
                                this.Oscilloscope.ScopeStoped += this.Oscilloscope_ScopeStoped;
                            }
                            else
                            {// Log
                                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "Oscilloscope is null");                            
                            }                          
                        }
                        catch (Exception)
                        {
                            string message = "SolradexOscilloscope Initial Error.";
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: message);                         
                        }
                    }
                }

                // Initial Solradex ASDASoft
                if (this.solradexResource != null)
                {
                    // Only A3 and B3 drives get the ASDA-Soft tool. A construction failure here is
                    // logged through LogService with the exception, not through
                    // WriteErrorLogMessage.
                    if (this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A3 || this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.B3)
                    {
                        try
                        {
                            this.ASDASoft = new SolradexASDASoft(this.solradexResource);
                        }
                        catch (Exception ex)
                        {
                            string message = "SolradexASDASoft Initial Error.";
                            LogService.Error(message, ex);
                        }
                    }
                }

                // Initial Solradex Tuning
                if (this.solradexResource != null && this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A2)
                {
                    // Tuning is created only for A2 drives, and this device forwards its data
                    // changes and servo stop events. For any other type with a resource present,
                    // both branches are skipped and setup continues to the drive tools.
                    try
                    {
                        this.Tuning = new SolradexTuning(this.solradexResource);
                        if (this.Tuning != null)
                        {
                            this.Tuning.OnDataChanged += this.OnDataChanged;
                            this.Tuning.ServoStoped += this.Tuning_ServoStoped;
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "Tuning is null");                        
                        }                        
                    }
                    catch (Exception)
                    {
                        string message = "SolradexTuning Initial Error.";
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: message);                     
                    }
                }
                else if (this.solradexResource == null)
                {// Log
                    // This return skips the drive tools when there is no resource.
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "solradexResource is null");
                    return;
                }

                // The drive module's own tools (digital I/O, PR, E-CAM) join the device's tools under its keys.
                try
                {
                    // These three tools sit in FunctionNode, so they are saved, shown in the tree
                    // and sent through upload and download like the others. A throw from the
                    // constructor or from any AddToolNode leaves the later keys unset.
                    SolradexDriver driver = new SolradexDriver(this.solradexResource);
                    this.AddToolNode("DigitalIOControl", driver.IoControl);
                    this.AddToolNode("Pr", driver.PrMode);
                    this.AddToolNode("E-CAM", driver.ECam);
                }
                catch (Exception)
                {
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "SolradexDriver Initial Error.");
                }
            }
            else
            {// Log
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DDF is null");
            }
        }

        private void InitialUpDownload()
        {
            // Clearing both cached items makes the DownloadItem and UploadItem getters rebuild
            // from the tool nodes present now, and a fresh UpDownloadInfoBase replaces any earlier
            // one.
            this.deviceDownloadItem = null;
            this.deviceUploadItem = null;
            this.UpDownloadInfo = new UpDownloadInfoBase();
        }
        #endregion Initialization

        #region private function

        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            DeviceTreeNode deviceNode = null;

            try
            {
                // The tree icon is a component-relative path; the online and offline glyphs set
                // later use full pack URIs.
                deviceNode = new DeviceTreeNode(this, "/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Servo_16x16.png", null, null);
                deviceNode.DisplayContent = new TextBlock() { Text = deviceNode.DisplayName };
                deviceNode.ContextMenuViewModel = new SolradexDeviceContextMenu(this, deviceNode);
                deviceNode.IsEnableRename = true;

                if (this.DeviceDescription != null)
                {
                    // The product type appears in parentheses after the node name. Without a
                    // description, only a log line is written and the node has no extension text.
                    deviceNode.ExtensionName = string.Format("({0})", this.DeviceDescription.Product.ProdType);
                }
                else
                {// Log
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DeviceDescription is null");                  
                }
                
                if (this.FunctionNode.Count > 0)
                {                    
                    foreach (string funName in this.FunctionNode.Keys)
                    {
                        // Every tool gets its own child except ParameterSetting on A3 and B3
                        // drives. For example, an A3 drive holding ParameterSetting, ErrorMessage
                        // and MOT_SERVO_SETTING gets two children.
                        if (!(funName == "ParameterSetting" && (this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.A3 || this.solradexResource.DeviceTypeCode == SolradexDeviceTypeCode.B3)))
                        {
                            ITreeNodeItem treeNode = null;                                
                            // Each child is created with the device ID as its key text and is then
                            // filled by the tool's own AppendTreeNode.
                            treeNode = deviceNode.AppendChildNode(this.ID.ToString(), string.Empty, null, null);

                            if (this.FunctionNode[funName] != null)
                            {
                                this.FunctionNode[funName].AppendTreeNode(treeNode);
                            }
                            else
                            {// Log
                                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode[toolName] is null");                              
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);                
            }

            // After an exception, this returns whatever node was built so far, or null if the
            // DeviceTreeNode constructor threw.
            return deviceNode;
        }

        public void UpdateDeviceCode()
        {
            // Both codes are reset first, so a missing DDF, an unparsable product code or an
            // undefined value all leave them as Null.
            this.deviceTypeCode = SolradexDeviceTypeCode.Null;
            this.deviceIdCode = SolradexDeviceIdCode.Null;
            try
            {
                // 驱动器：SOLRADEX，CODE_HEX 可能採用的字元為 0~9 和 A~F，最後兩碼數字/字
                // 母表示一相的伺服驅動機所應具有的功率規格。例如： 0x38A4。
                // ○ 前兩碼 0x38=同服馬達類別驅動器，為 ASE=0x38*256 所定義(※註)
                // ○ 中兩碼 0xA4=A2 系列驅動器，020=A2L 500W
                // ○ 末兩碼 0x020=A2L 500W 規格
                if (this.DDF != null)
                {
                    // ProdCode is parsed as hexadecimal, and text that is not valid hex throws and
                    // is logged by the catch. Traced example: ProdCode 123456 gives code 0x123456,
                    // type (0x123456 & 0xFF0000) >> 16 = 0x12 and id 0x123456 & 0xFF0FFF =
                    // 0x120456.
                    int code = Convert.ToInt32(this.DDF.Product.ProdCode, 16);
                    bool isType = false;
                    int type = (code & 0xFF0000) >> 16;
                    bool isId = false;
                    int id = (code & 0xFF0FFF);
                    // The casts must match each enum's underlying type, because Enum.IsDefined
                    // throws ArgumentException when given a value of another type.
                    if (Enum.IsDefined(typeof(SolradexDeviceTypeCode), (short)type))
                    {
                        isType = true;
                    }

                    if (Enum.IsDefined(typeof(SolradexDeviceIdCode), id))
                    {
                        isId = true;
                    }

                    // The codes are set only as a pair: if either value is not a defined member,
                    // both stay Null.
                    if (isType && isId)
                    {
                        this.deviceTypeCode = (SolradexDeviceTypeCode)((short)type);
                        this.deviceIdCode = (SolradexDeviceIdCode)id;
                    }
                }
                else
                {// Log
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DDF is null");                    
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);                
            }
        }

        public static string ToVersionText(long mainVersion, long subVersion)
        {
            // The main version holds two fields, split at 1000. For example, mainVersion 1023 with
            // subVersion 5 gives 1.23.5. The remainder is not zero-padded, so 2005 gives 2.5.x
            // while 2050 gives 2.50.x.
            return (mainVersion / 1000) + "." + (mainVersion % 1000) + "." + subVersion;
        }

        public static SolradexDeviceTypeCode ToDeviceType(SolradexDeviceIdCode deviceId)
        {
            // Inverse of ToDeviceId: the id is shifted right 16 bits and narrowed to short. For
            // example, id 0x120456 gives type 0x12, and its low 16 bits are dropped.
            return (SolradexDeviceTypeCode)((short)((int)deviceId >> 16));
        }

        public static SolradexDeviceIdCode ToDeviceId(SolradexDeviceTypeCode deviceType)
        {
            // Puts the type in bit 16 and above and leaves the low 16 bits zero, so type 0x12
            // gives id 0x120000. Such an id need not be a defined SolradexDeviceIdCode member.
            return (SolradexDeviceIdCode)((short)deviceType << 16);
        }

        #endregion private function

        #region Device Function
        /// <summary>
        /// Callback form passed to InvokeHelper as a SendOrPostCallback; its object argument is
        /// ignored and the event is raised with null event args.
        /// </summary>
        private void OnConfigurationChanged(object o)
        {
            if (this.ConfigurationsChanged != null)
            {
                this.ConfigurationsChanged.Invoke(this, null);
            }
            else
            {// Log
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "ConfigurationsChanged is null");      
            }
        }
        /// <summary>
        /// Called when [configuration changed].
        /// </summary>
        private void OnConfigurationChanged()
        {
            try
            {
                if (this.ConfigurationsChanged != null)
                {
                    // When InvokeHelper is supported, the event is raised through it using the
                    // callback overload above; otherwise it is raised directly on the calling
                    // thread.
                    if (InvokeHelper.IsSupported)
                    {
                        InvokeHelper.Invoke(new SendOrPostCallback(this.OnConfigurationChanged), null, false);
                    }
                    else
                    {
                        this.ConfigurationsChanged.Invoke(this, null);
                    }
                }
                else
                {// Log
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "ConfigurationsChanged is null");      
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        /// <summary>
        /// Saves the specified fold.
        /// </summary>
        /// <param name="fold">The fold.</param>
        /// <param name="filename">The filename.</param>
        public void Save(string fold, string filename)
        {
            // Folder and name are joined by plain concatenation, so fold must end with a path
            // separator. For example, fold proj/ and name drive1 save to proj/drive1.solradex.
            this.Save(fold + filename);
        }



        public void Save(string fullPath)
        {
            try
            {
                // The document holds a declaration, a comment and one SolradexDevice element
                // filled by AppendDeviceXml, which is the layout Load and LoadXml search for.
                XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Solradex device file"));
                XElement deviceNode = new XElement(NODE_NAME);
                doc.Add(deviceNode);
                AppendDeviceXml(deviceNode);
                // The ".solradex" extension is always appended here, so fullPath must not include it.
                CryptionService.EncryptXml(doc, fullPath + ".solradex");
            }
            catch (Exception ex)
            {
                // Failures are recorded with ErrorProcessor and also logged, and the method then
                // returns normally with no result to the caller.
                ErrorProcessor.Record(ex);
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public void AppendDeviceInforXML(XElement source)
        {
            try
            {
                if (source != null)
                {
                    // XElement.Add throws InvalidOperationException when an attribute name is
                    // already on the element, so this runs once per element. A duplicate is logged
                    // by the catch and stops the attributes that follow it.
                    source.Add(
                        new XAttribute("DeviceTypeCode", this.DeviceTypeCode.ToString()),
                        new XAttribute("DeviceIdCode", this.DeviceIdCode.ToString()));

                    source.Add(
                        new XAttribute("FwVersion", this.MainVersion),
                        new XAttribute("FwSubVersion", this.SubVersion));

                    // SwVersion is the version of the assembly that contains this class, not the
                    // drive firmware version; FileVersion is a fixed constant and Date is the
                    // local time of the save.
                    string swVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                    source.Add(new XAttribute("SwVersion", swVersion));
                    source.Add(new XAttribute("FileVersion", SolradexDefinition.FileVersion._20160720));
                    source.Add(new XAttribute("Date", DateTime.Now));

                    // Product attributes are written only when a description exists; the out
                    // overload of ParserDeviceInforXML then reads them back as null strings.
                    if (this.DeviceDescription != null)
                    {
                        source.Add(
                            new XAttribute("CurrentVersion", this.DeviceDescription.CurrentVersion),
                            new XAttribute("ProductCode", this.DeviceDescription.Product.ProdCode),
                            new XAttribute("ProductClass", this.DeviceDescription.Product.ProdClassCode),
                            new XAttribute("ProductCategory", this.DeviceDescription.Product.ProdCate),
                            new XAttribute("ProductSeries", this.DeviceDescription.Product.ProdSeries),
                            new XAttribute("ProductSubseries", this.DeviceDescription.Product.ProdSubseries),
                            new XAttribute("ProductType", this.DeviceDescription.Product.ProdType));
                    }
                    else
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DeviceDescription is null");      
                    }                    
                }
                else
                {// Log
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "source is null");      
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public void ParserDeviceInforXML(XElement source, out object deviceInfor)
        {
            // deviceInfor stays null when source is null or when parsing throws before the final
            // assignment.
            deviceInfor = null;
            try
            {
                if (source != null)
                {
                    // The overload runs first so MainVersion and SubVersion hold the element's
                    // firmware values before they are copied. The type and id codes copied next
                    // come from this device, not from the element.
                    ParserDeviceInforXML(source);
                    SolradexDeviceInfor instance;
                    instance = default(SolradexDeviceInfor);

                    instance.DeviceTypeCode = this.DeviceTypeCode;
                    instance.DeviceIdCode = this.DeviceIdCode;
                    instance.MainVersion = this.MainVersion;
                    instance.SubVersion = this.SubVersion;
                    // The null-conditional reads turn a missing attribute into a null string
                    // instead of an exception.
                    instance.DDF_CurrentVersion = source.Attribute("CurrentVersion")?.Value;
                    instance.DDF_ProductCode = source.Attribute("ProductCode")?.Value;
                    instance.DDF_ProductClass = source.Attribute("ProductClass")?.Value;
                    instance.DDF_ProductCategory = source.Attribute("ProductCategory")?.Value;
                    instance.DDF_ProductSeries = source.Attribute("ProductSeries")?.Value;
                    instance.DDF_ProductSubseries = source.Attribute("ProductSubseries")?.Value;
                    instance.DDF_ProductType = source.Attribute("ProductType")?.Value;

                    deviceInfor = instance;
                }
                else
                {// Log
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "source is null");      
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public void AppendDeviceToolsXML(XElement source)
        {
            try
            {
                // Nothing is written when the device has no tools, and only a null source is
                // logged.
                if (source != null && this.FunctionNode.Count > 0)
                {
                    foreach (string toolName in this.FunctionNode.Keys)
                    {
                        XElement node;

                        // Each tool gets a child named after its key, added even when the tool is
                        // null, so the number of child elements matches the number of keys.
                        node = new XElement(toolName);
                        source.Add(node);

                        if (this.FunctionNode[toolName] != null)
                        {
                            this.FunctionNode[toolName].AppendXml(node);
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode[toolName] is null");      
                        }
                        
                    }
                }
                else
                {
                    if (source == null)
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "source is null");      
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        /// <summary>
        /// 1. 傳入的path是包含副檔名的完整路徑
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static SolradexDevice LoadXml(string path)
        {
            SolradexDevice device = null;
            try
            {
                // A missing file returns null without any log entry.
                if (System.IO.File.Exists(path))
                {
                    // Reads the file as plain XML with XDocument.Load, whereas Load reads it
                    // through CryptionService.DecryptXml.
                    XDocument doc = XDocument.Load(path);
                    if (doc.Descendants(NODE_NAME).Count() > 0)
                    {
                        // Each SolradexDevice element creates a new device, so with several
                        // elements only the last one is returned.
                        foreach (var node in doc.Descendants(NODE_NAME))
                        {
                            if (node != null)
                            {
                                var nodeTmp = node;
                                SolradexDeviceTypeCode deviceTypeCode = SolradexDeviceTypeCode.Null;
                                if (nodeTmp.Attribute("DeviceTypeCode") != null)
                                {
                                    // Enum.Parse throws for a name that is not a member. The catch
                                    // logs it and returns any device built from an earlier
                                    // element, or null.
                                    deviceTypeCode = (SolradexDeviceTypeCode)Enum.Parse(typeof(SolradexDeviceTypeCode), nodeTmp.Attribute("DeviceTypeCode")?.Value);
                                }
                                
                                // The device is created from the type code alone with a null DDF
                                // and then filled from the element.
                                device = (SolradexDevice)SolradexServiceDevice.DeviceCodeToDevice(deviceTypeCode, null);
                                device.LoadDeviceXml(nodeTmp);
                            }
                            else
                            {// Log
                                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "node is null");      
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }

            return device;
        }

        public void ParserDeviceInforXML(XElement source)
        {
            try
            {
                if (source != null)
                {                    
                    string deviceTypeCodeTmp = source.Attribute("DeviceTypeCode")?.Value;                    

                    // The null-conditional passes null to long.Parse when an attribute is missing,
                    // and that throws. If FwVersion is missing neither version changes; if only
                    // FwSubVersion is missing, MainVersion is updated and SubVersion is not.
                    this.MainVersion = long.Parse(source.Attribute("FwVersion")?.Value);
                    this.SubVersion = long.Parse(source.Attribute("FwSubVersion")?.Value);
                }
                else
                {// Log
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "source is null");      
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public void ParserDeviceToolsXML(XElement source)
        {
            try
            {
                if (source != null && this.FunctionNode.Count > 0)
                {
                    foreach (string toolName in this.FunctionNode.Keys)
                    {
                        XElement node;

                        // Descendants searches the whole subtree, and the first element in
                        // document order with the key's name is used. Elements for keys this
                        // device lacks are ignored, and a key with no element is logged and
                        // skipped.
                        node = source?.Descendants(toolName)?.FirstOrDefault();
                        if (node != null)
                        {
                            if (this.FunctionNode[toolName] != null)
                            {
                                this.FunctionNode[toolName].ParserXml(node);
                            } 
                            else
                            {// Log
                                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode[toolName] is null");                              
                            }                            
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "source?.Descendants(toolName) is null");                          
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public override void Load(string fullPath)
        {
            try
            {
                // if path doesn't include extend file name, but it need to update to include file extend name.
                string realePath = fullPath;
                // Path.HasExtension only checks the file name for a dot suffix, so drive1 becomes
                // drive1.solradex while drive1.v2 is opened as given.
                if (!Path.HasExtension(fullPath))
                {
                    realePath += "."+ FILE_EXTENSION;
                }

                // A missing file returns silently and leaves the device unchanged.
                if (System.IO.File.Exists(realePath))
                {
                    // Counterpart of CryptionService.EncryptXml in Save.
                    XDocument doc = CryptionService.DecryptXml(realePath);
                    if (doc != null && doc.Descendants(NODE_NAME).Count() > 0)
                    {
                        foreach (var node in doc.Descendants(NODE_NAME))
                        {
                            // Every SolradexDevice element is applied to this same device, so
                            // later elements overwrite values set by earlier ones.
                            this.LoadDeviceXml(node);
                        }
                    }
                    else
                    {
                        // A document with no device element is ignored. Only a null document is
                        // reported, both to the project exception manager and to the log.
                        if (doc == null)
                        {
                            Exception ex = new Exception("Get null from DecryptXml, File is incorrct.");
                            IoC.Get<IProjectExceptionManager>().AddException(NODE_NAME, ex);
                            // Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "doc is null");      
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public override void AppendDeviceXml(XElement source)
        {
            // The order fixes the layout: base content first, then the device attributes, then one
            // child per tool, which is what LoadDeviceXml reads back.
            base.AppendDeviceXml(source);
            this.AppendDeviceInforXML(source);
            this.AppendDeviceToolsXML(source);
        }

        public override void LoadDeviceXml(XElement source)
        {
            base.LoadDeviceXml(source);

            // The base always loads, but attributes and tools are parsed only from an element
            // named SolradexDevice. The CloneDevice element made by Clone would be skipped, which
            // is why Recover calls the two parsers directly.
            if (source.Name == NODE_NAME)
            {
                this.ParserDeviceInforXML(source);      
                this.ParserDeviceToolsXML(source);
            }

            if (this.DeviceTreeNode != null)
            {
                // The tree node is expanded after a load so the tool children are visible.
                this.DeviceTreeNode.IsExpanded = true;
            }
        }

        public override void Online()
        {
            string iconSource;
            try
            {
                // Going online needs a resource, a connected communication and a device not
                // already online. The last condition failing is what reaches the final else and
                // posts an information message.
                if (this.solradexResource != null && !this.IsOnLine && this.Communication != null && this.Communication.IsConnected)
                {
                    this.monitorThread = new Thread(this.StartOnline);
                    this.monitorThread.IsBackground = true;
                    // IsOnLine is set before the thread starts so the poll loop's first check
                    // holds; the thread is a background thread, so it does not keep the process
                    // alive.
                    this.IsOnLine = true;
                    this.monitorThread.Start();
                    iconSource = this.GetDeviceOnlineIconPath();
                    // The glyph change is queued on the application dispatcher, so the BitmapImage
                    // and the tree node are created and changed on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BitmapImage icon = string.IsNullOrEmpty(iconSource) ? null : new BitmapImage(new Uri(iconSource));
                        this.DeviceTreeNode.Glyph = icon;
                    }));
                }
                else
                {
                    if (this.solradexResource == null)
                    {
                        // Only the missing-resource and not-connected cases post a failure to the
                        // error list; a missing communication is only logged.
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Failed, UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), null));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "solradexResource is null");      
                    }
                    else if (this.Communication == null)
                    {
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "Communication is null");      
                    }
                    else if (!this.Communication.IsConnected)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Failed, UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), null));
                    }
                    else
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_DEVICE_ONLINE_INFO"), null));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        private void StartOnline()
        {
            try
            {
                if (this.solradexResource != null)
                {
                    bool hasError = false;

                    while (this.IsOnLine)
                    {
                        // MonitorManagementList works as a turn queue shared with other monitors
                        // on the resource. This device appends its name, then waits until the list
                        // is empty or its head is this name.
                        this.solradexResource.MonitorManagementList.Add(NODE_NAME);
                        // The wait is an empty loop that re-checks the list without sleeping until
                        // the turn arrives.
                        do
                        {
                        }
                        while (this.solradexResource.MonitorManagementList.Count > 0 && this.solradexResource.MonitorManagementList[0] != NODE_NAME);
                        
                        // Detect Servo is on
                        if (this.solradexResource.IsServoOn(out hasError))
                        {
                            // IsServoOn reports success or failure through hasError; its return
                            // value still sets RUN or STOP in either case.
                            this.DeviceStatus = DeviceStatus.RUN;
                        }
                        else
                        {
                            this.DeviceStatus = DeviceStatus.STOP;                            
                        }

                        Thread.Sleep(300);

                        // Detect Servo is on alermed !!
                        if (hasError == false)
                        {
                            // The alarm query runs only when the servo query succeeded, and it can
                            // set hasError too. HasDeviceError follows the alarm result.
                            if (this.solradexResource.IsAlarm(out hasError))
                            {
                                // Alarmed !!
                                this.HasDeviceError = true;
                            }
                            else
                            {
                                this.HasDeviceError = false;
                            }
                        }

                        if (hasError)
                        {
                            // After a failed query, the device is taken offline only while the
                            // resource's oscilloscope is stopped; otherwise the failure is only
                            // logged and polling continues.
                            if (this.solradexResource.Oscilloscope.IsStop)
                            {
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Failed, this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), null));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                                // Offline clears IsOnLine when DeviceTreeNode is set, so the loop
                                // ends after this pass. The link is kept or dropped after a short
                                // pause depending on the device check below.
                                this.Offline();
                                Thread.Sleep(300);
                                // The link is dropped only when the connected device check does not
                                // find the matching drive.
                                if (this.solradexResource.Communication.VerifyConnectedDevice() != VerifyDeviceResultType.Matched)
                                {
                                    this.solradexResource.Communication.Disconnect();
                                }
                            }

                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "Online Failed");            
                        }

                        // Each pass sleeps at least 600 ms in total, and 900 ms when a failure
                        // takes the device offline.
                        Thread.Sleep(300);

                        if (this.solradexResource.MonitorManagementList.Count > 0)
                        {
                            // Removing index 0 hands the turn to the next queued monitor. The head
                            // is this device's entry, since the wait above ended only when it
                            // reached the front or when the list was empty, in which case nothing
                            // is removed.
                            this.solradexResource.MonitorManagementList.RemoveAt(0);
                        }
                    }
                }
                else
                {// Log                    
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "solradexResource is null");     
                }
            }
            catch (Exception ex)
            {
                // An exception from any query, including an abort from Dispose or a communication
                // failure, ends the loop and the thread, and is logged here.
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public override void Offline()
        {
            string iconSource;
            try
            {
                if (this.solradexResource != null && this.DeviceTreeNode != null)
                {
                    // Offline acts only when both the resource and DeviceTreeNode exist; otherwise
                    // IsOnLine is left as it was and the missing one is logged.
                    this.IsOnLine = false;

                    iconSource = this.GetDeviceOfflineIconPath();

                    // The offline glyph is the same servo image used when the tree node is built,
                    // here given as a pack URI and created on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BitmapImage icon = string.IsNullOrEmpty(iconSource) ? null : new BitmapImage(new Uri(iconSource));
                        this.DeviceTreeNode.Glyph = icon;
                    }));                    
                }
                else
                {
                    if (this.solradexResource == null)
                    {
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "solradexResource is null");      
                    }
                    else
                    {
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DeviceTreeNode is null");      
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        /// <summary>
        /// Starts the download to device.
        /// </summary>
        public override void StartDownloadToDevice()
        {
            try
            {
                // Items count as selected unless IsSelected is false. With none selected, the
                // download does not start and no handlers are attached.
                List<DownloadItem> downloadSelectedItems = this.DownloadItem.ChildItems.Where(item => item.IsSelected != false).ToList();
                if (!downloadSelectedItems.Any())
                {
                    return;
                }

                this.DownloadItem.SetStatus(DownloadStatus.Downloading);
                // Progress starts at zero of the selected count, for example the downloading text
                // followed by 0/3 for three selected tools. ChildrenDownloadItem_PropertyChanged
                // advances the first number.
                this.DownloadItem.Progress = string.Format("{0}: 0/{1}", Language.COM_DOWNLOAD_DOWNLOADING, downloadSelectedItems.Count);
                // The handlers are attached before any tool starts, and
                // DownloadItem_PropertyChanged detaches all of them once the device item's status
                // leaves Downloading.
                this.DownloadItem.PropertyChanged += this.DownloadItem_PropertyChanged;
                foreach (DownloadItem toolItem in downloadSelectedItems)
                {
                    toolItem.PropertyChanged += this.ChildrenDownloadItem_PropertyChanged;
                }

                if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                {
                    // Every non-null tool is started with the shared resource, whether or not its
                    // item was selected; the selection sets only the total shown in the progress
                    // text.
                    foreach (KeyValuePair<string, IToolNode> functionNode in this.FunctionNode)
                    {
                        if (functionNode.Value != null)
                        {
                            functionNode.Value.StartDownloadToDevice(this.solradexResource);
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "functionNode.Value is null");      
                        }
                    }
                }
                else
                {
                    if (this.FunctionNode == null)
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode is null");      
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        /// <summary>
        /// Stops the download to device.
        /// </summary>
        public override void StopDownloadToDevice()
        {
            try
            {
                // Stop is passed to every non-null tool with the shared resource, with no
                // selection check and no change to the progress handlers.
                if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                {
                    foreach (KeyValuePair<string, IToolNode> functionNode in this.FunctionNode)
                    {
                        if (functionNode.Value != null)
                        {
                            functionNode.Value.StopDownloadToDevice(this.solradexResource);
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "functionNode.Value is null");      
                        }
                    }
                }
                else
                {
                    if (this.FunctionNode == null)
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode is null");      
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        /// <summary>
        /// Starts the upload from device.
        /// </summary>
        public override void StartUploadFromDevice()
        {
            try
            {
                // Same flow as StartDownloadToDevice, using the upload items, the uploading text
                // and the upload handlers.
                List<UploadItem> uploadSelectedItems = this.UploadItem.ChildItems.Where(item => item.IsSelected != false).ToList();
                if (!uploadSelectedItems.Any())
                {
                    return;
                }

                this.UploadItem.SetStatus(UploadStatus.Uploading);
                this.UploadItem.Progress = string.Format("{0}: 0/{1}", Language.COM_UPLOAD_UPLOADING, uploadSelectedItems.Count);
                this.UploadItem.PropertyChanged += this.UploadItem_PropertyChanged;
                foreach (UploadItem toolItem in uploadSelectedItems)
                {
                    toolItem.PropertyChanged += this.ChildrenUploadItem_PropertyChanged;
                }

                if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                {
                    foreach (KeyValuePair<string, IToolNode> functionNode in this.FunctionNode)
                    {
                        if (functionNode.Value != null)
                        {
                            functionNode.Value.StartUploadFromDevice(this.solradexResource);
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "functionNode.Value is null");      
                        }
                    }
                }
                else
                {
                    if (this.FunctionNode == null)
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode is null");      
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        /// <summary>
        /// Stops the upload from device.
        /// </summary>
        public override void StopUploadFromDevice()
        {
            try
            {
                // Stop is passed to every non-null tool, as in StopDownloadToDevice.
                if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                {
                    foreach (KeyValuePair<string, IToolNode> functionNode in this.FunctionNode)
                    {
                        if (functionNode.Value != null)
                        {
                            functionNode.Value.StopUploadFromDevice(this.solradexResource);
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "functionNode.Value is null");      
                        }
                    }
                }
                else
                {
                    if (this.FunctionNode == null)
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode is null");      
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public override XElement Clone()
        {
            // The copy is wrapped in an element named CloneDevice rather than SolradexDevice, so
            // it must be restored with Recover, not LoadDeviceXml.
            XElement source = new XElement("CloneDevice");
            this.AppendDeviceXml(source);
            return source;
        }

        public override void Recover(XElement data)
        {
            // Applies the firmware versions and tool data from a Clone element onto this device;
            // base data is not reloaded.
            this.ParserDeviceInforXML(data);
            this.ParserDeviceToolsXML(data);
        }

        public override void InitialUploadItem()
        {
            try
            {
                // Reading the UploadItem property builds and caches the tree when the field is
                // null, so the reset below always has an item to work on.
                if (this.deviceUploadItem == null)
                {
                    this.deviceUploadItem = this.UploadItem;
                }

                // Reset all DeviceUploadItem.
                UploadItem.ResetAllUploadItemAllStatus(this.deviceUploadItem);

                // Update device upload item status
                if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                {
                    foreach (KeyValuePair<string, IToolNode> o in this.FunctionNode)
                    {
                        // Nodes that are not SolradexNodeBase are logged with the null message even
                        // when they are not null.
                        if (o.Value != null && o.Value is SolradexNodeBase)
                        {
                            (o.Value as SolradexNodeBase)?.InitialUploadItem();
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "functionNode.Value is null, Node Key:" + o.Key);      
                        }                        
                    }
                }
                else
                {
                    if (this.FunctionNode == null)
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode is null");      
                    }
                }

                // After each tool refreshes its own item, the whole upload tree is set to
                // disabled; InitialDownloadItem has no matching step.
                UploadItem.SetAllUploadItemDisable(this.deviceUploadItem);
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }

        public override void InitialDownloadItem()
        {
            try
            {
                if (this.deviceDownloadItem == null)
                {
                    // Reading the DownloadItem property builds and caches the tree when the field
                    // is null, so the reset below always has an item.
                    this.deviceDownloadItem = this.DownloadItem;
                }

                // Reset all DeviceDownloadItem.
                DownloadItem.ResetAllDownloadItemAllStatus(this.deviceDownloadItem);

                // Update device download item status
                if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                {
                    foreach (KeyValuePair<string, IToolNode> o in this.FunctionNode)
                    {
                        // Only tools derived from SolradexNodeBase refresh their items; any other
                        // entry is logged with the key, even when it is not null.
                        if (o.Value != null && o.Value is SolradexNodeBase)
                        {
                            (o.Value as SolradexNodeBase)?.InitialDownloadItem();
                        }
                        else
                        {// Log
                            WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "functionNode.Value is null, Node Key:" + o.Key);      
                        }                        
                    }
                }
                else
                {
                    if (this.FunctionNode == null)
                    {// Log
                        WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode is null");      
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }
        }


        #endregion

        #region PropertyChanged

        /// <summary>
        /// Children item property changed event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The System.ComponentModel.PropertyChangedEventArgs instance containing
        /// the event data.</param>
        private void ChildrenDownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DownloadItem childItem = sender as DownloadItem;
            if (childItem == null)
            {
                return;
            }

            // Only Progress changes during an active download update the parent. ParentNode was
            // set when the DownloadItem getter built the tree.
            if (e.PropertyName == "Progress" && childItem.ParentNode.Status == DownloadStatus.Downloading)
            {
                List<DownloadItem> downloadSelectedChildItems = childItem.ParentNode.ChildItems.Where(x => x.IsSelected != false).ToList();
                // A child counts as finished when it succeeded, or when it failed with progress at
                // 100%. For example, three selected children with one Success, one Failure at 100%
                // and one still running give 2/3.
                childItem.ParentNode.Progress = string.Format(
                    "{0}: {1}/{2}",
                    Language.COM_DOWNLOAD_DOWNLOADING,
                    downloadSelectedChildItems.Count(x => x.Status == DownloadStatus.Success || (x.Status == DownloadStatus.Failure && x.Progress == "100%")),
                    downloadSelectedChildItems.Count);
            }
        }

        /// <summary>
        /// Children item property changed event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The System.ComponentModel.PropertyChangedEventArgs instance containing
        /// the event data.</param>
        private void ChildrenUploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UploadItem childItem = sender as UploadItem;
            if (childItem == null)
            {
                return;
            }

            // Same roll-up as the download handler: three selected uploads with one Success, one
            // Failure at 100% and one running give 2/3.
            if (e.PropertyName == "Progress" && childItem.ParentNode.Status == UploadStatus.Uploading)
            {
                List<UploadItem> uploadSelectedChildItems = childItem.ParentNode.ChildItems.Where(x => x.IsSelected != false).ToList();
                childItem.ParentNode.Progress = string.Format(
                    "{0}: {1}/{2}",
                    Language.COM_UPLOAD_UPLOADING,
                    uploadSelectedChildItems.Count(x => x.Status == UploadStatus.Success || (x.Status == UploadStatus.Failure && x.Progress == "100%")),
                    uploadSelectedChildItems.Count);
            }
        }

        /// <summary>
        /// Item property changed event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The System.ComponentModel.PropertyChangedEventArgs instance containing the
        /// event data.</param>
        private void DownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DownloadItem deviceItem = sender as DownloadItem;
            if (deviceItem == null)
            {
                return;
            }

            // Any property change after the device item's status leaves Downloading detaches the
            // handler from each selected child and then this handler itself, which ends progress
            // tracking for that run.
            if (deviceItem.Status != DownloadStatus.Downloading)
            {
                foreach (DownloadItem childItem in deviceItem.ChildItems.Where(x => x.IsSelected != false))
                {
                    childItem.PropertyChanged -= this.ChildrenDownloadItem_PropertyChanged;
                }

                deviceItem.PropertyChanged -= this.DownloadItem_PropertyChanged;
            }
        }

        /// <summary>
        /// Item property changed event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The System.ComponentModel.PropertyChangedEventArgs instance containing the
        /// event data.</param>
        private void UploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UploadItem deviceItem = sender as UploadItem;
            if (deviceItem == null)
            {
                return;
            }

            // Same teardown as the download handler, triggered once the status leaves Uploading.
            if (deviceItem.Status != UploadStatus.Uploading)
            {
                foreach (UploadItem childItem in deviceItem.ChildItems.Where(x => x.IsSelected != false))
                {
                    childItem.PropertyChanged -= this.ChildrenUploadItem_PropertyChanged;
                }

                deviceItem.PropertyChanged -= this.UploadItem_PropertyChanged;
            }
        }

        #endregion

        #region Event Handling

        private void OnDataChanged(object sender, EventArgs e)
        {
            SourceId sourceId = SourceId.Device;
            // The first matching test wins, so the order matters for a sender that fits more than
            // one type; a sender matching none reports Device.
            if (sender is ISolradexCommunication)
            {
                sourceId = SourceId.Communication;
            }
            else if (sender is SolradexOscilloscope)
            {
                sourceId = SourceId.Oscilloscope;
            }
            else if (sender is ISolradexParameterSetting)
            {
                sourceId = SourceId.ParameterSetting;
            }
            else if (sender is SolradexSystemInfoManager)
            {
                sourceId = SourceId.SystemErrorInfo;
            }
            else
            {
                sourceId = SourceId.Device;
            }

            // Passes the device name and the chosen source to the base handler.
            base.OnDataChanged(this.Name, sourceId);
        }

        /// <summary>
        /// Modbus Data Changed
        /// </summary>
        /// <param name="communicationSetup">
        /// </param>
        /// <param name="commgr">
        /// </param>
        private void OnCommunicationDataChanged(IDeviceCommunicationSetup communicationSetup, PelreLin.DranoVel.Communication.Application.ModbusComm commgr)
        {
            // Raised when the communication setup is saved; it always reports the Communication
            // source.
            base.OnDataChanged(this.Name, SourceId.Communication);
        }

        private void Oscilloscope_ScopeStoped(object sender, EventArgs e)
        {
            this.IsOscilloscopeCapturing = false;
        }

        private void Oscilloscope_ScopeStarted(object sender, EventArgs e)
        {
            this.IsOscilloscopeCapturing = true;
        }

        private void Tuning_ServoStoped(object sender, EventArgs e)
        {
            // The null-conditional invoke ignores a servo stop when nothing is subscribed.
            this.ServoStoped?.Invoke(this, EventArgs.Empty);
        }

        private void OnCommunicationUnpredictedFailOccurred(IDeviceCommunication obj)
        {
            if (this.monitorThread != null && this.IsOnLine)
            {
                // An unpredicted communication failure aborts the poller at once, then runs
                // Offline to reset IsOnLine and the glyph; nothing happens when the device is not
                // online.
                this.monitorThread.Abort();
                this.Offline();
            }
        }

        private void OnCommunicationDisconnecting(object sender, EventArgs e)
        {
            if (this.monitorThread != null && this.IsOnLine)
            {                
                // A normal disconnect does not abort the thread: Offline clears IsOnLine and the
                // loop exits at its next check.
                this.Offline();
            }
        }
        /// <summary>
        /// Gets the device online icon path.
        /// </summary>
        /// <returns></returns>
        private string GetDeviceOnlineIconPath()
        {
            string result = String.Empty;

            try
            {
                // Pack URI of the lamp image shown while online; Online turns it into a
                // BitmapImage on the dispatcher.
                result = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }

            return result;
        }

        /// <summary>
        /// Gets the device offline icon path.
        /// </summary>
        /// <returns></returns>
        private string GetDeviceOfflineIconPath()
        {
            string result = String.Empty;

            try
            {                
                // Pack URI of the servo image restored when the device goes offline.
                result = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Servo_16x16.png";          
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "", ex: ex);
            }

            return result;
        }

        #endregion Event Handling

        #region Helper Function
        /// <summary>
        /// Writes the error log message.
        /// </summary>
        /// <param name="needWriteToLogFile">if set to <c>true</c> [need write to log file].</param>
        /// <param name="needWriteToDebug">if set to <c>true</c> [need write to debug].</param>
        /// <param name="ownTitle">The own title.</param>
        /// <param name="otherMessage">The other message.</param>
        /// <param name="ex">The ex.</param>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 of a new stack trace is the caller, so the message names the calling type
            // and method rather than this helper.
            MethodBase methodBase = new StackTrace().GetFrame(1).GetMethod();
            // The title is joined to the type name with no separator. For example,
            // "[SolradexDevice]SolradexDevice/Save ".
            string message = ownTitle + methodBase.ReflectedType.Name + "/" + methodBase.Name + " " + otherMessage;

            // Only needWriteToLogFile decides whether anything is written. When an exception is
            // given, it goes to LogService together with the message.
            if(ex == null)
            {
                if(needWriteToLogFile)
                {
                    LogService.Error(message);
                }
            }
            else
            {
                if(needWriteToLogFile)
                {
                    LogService.Error(message, ex);
                }
            }
        }

        /// <summary>
        /// Conditional DEBUG removes calls to this method from builds without the DEBUG symbol. It
        /// appends a tree child for ParameterSetting, the tool ConfigureTreeNodes leaves out on A3
        /// and B3 drives.
        /// </summary>
        [Conditional("DEBUG")]
        private void GenerateParameterToolNodeOnDebugMode(DeviceTreeNode deviceNode, string toolName)
        {
            if (toolName == "ParameterSetting")
            {
                ITreeNodeItem treeNode = null;

                treeNode = deviceNode.AppendChildNode(this.ID.ToString(), string.Empty, null, null);
                if (this.FunctionNode[toolName] != null)
                {
                    this.FunctionNode[toolName].AppendTreeNode(treeNode);
                }
                else
                {// Log
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "FunctionNode[toolName] is null");                  
                }
            }
        }
        #endregion
    }
}
