/*
 * Base for PLC module devices that are built around a controller module from the hardware
 * configuration. The constructor copies name, module type and extension-card support from that
 * module, hooks its function-card, rack-count and firmware events, then creates the device info
 * object, resource and, unless the product is a CPU, a parameter setting. ParameterSetting lives
 * in a private field for CPU modules and in a tool node otherwise, and the subclass register hook
 * is called on every change. Device identity and versions can be written to and read back from XML
 * attributes. Dispose unhooks the events and drops the references.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Plc.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Reflection;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.Plc.Function.Communication;

namespace PelreLin.DranoVel.Plc.Devices
{
    public abstract class PLCModuleBase : DeviceBase
    {
        /// <summary>
        /// Holds the setting only while ModuleType is CPU; every other module keeps it in the
        /// "ParameterSetting" tool node.
        /// </summary>
        private PlcParameterSetting _cpuParameterSetting;
        private DeviceDescription plcDdf;
        internal DeviceDescription DDF
        {
            get
            {
                return this.plcDdf;
            }
        }
        private PlcModuleResource plcResource;
        private IFileInfo plcFile;
        private bool disposedValue;

        /// <summary>
        /// Stays PLC_Unknown until a subclass assigns it after construction or ParserDeviceInforXML
        /// reads it back.
        /// </summary>
        public PlcDeviceTypeCode DeviceTypeCode { get; protected set; } = PlcDeviceTypeCode.PLC_Unknown;
        /// <summary>
        /// With a null UIModule only the base runs: no name, no event hooks and no InitialDevice,
        /// so DeviceInfoObject and ParameterSetting remain unset.
        /// </summary>
        protected PLCModuleBase(bool IsRTU, FieldbusType RTUFieldbusType, IPlcCommunication Communication, IControllerModuleBase UIModule)
            : base(UIModule?.DDF, false)
        {
            if (UIModule != null)
            {
                this.UIModuleInstane = UIModule;
                plcDdf = UIModuleInstane.DDF;
                this.Name = this.UIModuleInstane.ModuleName;
                this.ModuleType = UIModuleInstane.ModuleType;
                IsSupportExtenCard = UIModuleInstane.IsSupportExtenCard;
                if (UIModuleInstane.FunctionCardManager != null)
                {
                    UIModuleInstane.FunctionCardManager.Event_ChangeFunctionCard += Method_Event_ChangeFunctionCard;
                }
                UIModuleInstane.Event_GetMaxRemoteRackAmountFromParameterByFieldbus += Method_Event_GetMaxRemoteRackAmountFromParameterByFieldbus;
                // These must be set before InitialDevice, which passes them to the new
                // PlcParameterSetting.
                this.IsRTU = IsRTU;
                this.RTUFieldbusType = RTUFieldbusType;
                this.scmCommunicationInstance = null;
                this.ParentCommunication = Communication;
                // This runs inside the base constructor, so the ParameterSetting setter invokes
                // the subclass's Method_RegisterParameterItemValueChange before that subclass's
                // constructor body has run.
                this.InitialDevice();
                this.UIModuleInstane.Event_FirmwareVersionChanged += OnFirmwareVersionChanged;
            }
        }

        public ScmCommunication scmCommunicationInstance { get; internal set; }
        public long MainVersion { get; protected set; } = 0;
        public long SubVersion { get; protected set; } = 0;
        public override DownloadItem DownloadItem { get; set; } = null;
        public override UploadItem UploadItem { get; set; } = null;
        public override IFileInfo File
        {
            get { return this.plcFile; }
        }


        /// <summary>
        /// The getter chooses its store by the current ModuleType, so changing ModuleType after a
        /// value is stored changes which store is read.
        /// </summary>
        public PlcParameterSetting ParameterSetting
        {
            get
            {
                if (ModuleType == HWProductFunction.CPU)
                {
                    return _cpuParameterSetting;
                }
                return GetToolNode<PlcParameterSetting>("ParameterSetting");
            }
            // A null value unregisters before it is stored; a non-null value registers only after
            // it is stored, so the hook always sees the new setting in place.
            internal set
            {
                if (value == null)
                {
                    Method_RegisterParameterItemValueChange(false);
                }
                if (ModuleType == HWProductFunction.CPU)
                {
                    _cpuParameterSetting = value;
                }
                else
                {
                    AddToolNode("ParameterSetting", value);
                }
                if (value != null)
                {
                    Method_RegisterParameterItemValueChange(true);
                }
            }
        }

        public bool IsRTU { get; protected set; } = false;
        public FieldbusType RTUFieldbusType { get; protected set; }
        public IPlcCommunication ParentCommunication { get; protected set; }

        public DeviceInfoObject DeviceInfoObject { get; protected set; }

        /// <summary>
        /// Only "Name" messages are mirrored into DeviceInfoObject; every other message is ignored.
        /// </summary>
        private void DeviceDataChanged(object Device, DeviceEventArgs args)
        {
            switch (args.Message)
            {
                case "Name":
                    DeviceInfoObject.Name = this.Name;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A null source is ignored. Calling this twice on the same element throws, because
        /// XElement.Add rejects a second attribute of the same name.
        /// </summary>
        public void AppendDeviceInforXML(XElement source)
        {
            if (source != null)
            {
                // The enum name is written (for example "DVP"), which is the form Enum.Parse in
                // ParserDeviceInforXML expects.
                source.Add(new XAttribute("DeviceTypeCode", DeviceTypeCode.ToString()));
                source.Add(new XAttribute("FwVersion", this.MainVersion));
                source.Add(new XAttribute("FwSubVersion", this.SubVersion));
                string csVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                source.Add(new XAttribute("SwVersion", csVersion));
                source.Add(new XAttribute("Date", System.DateTime.Now));
                // This step needs DeviceDescription and its Product to be non-null. The child
                // records the description version and product codes.
                XElement ddf = new XElement("DeviceDescription", new XAttribute("CurrentVersion", this.DeviceDescription.CurrentVersion),
                                                                new XAttribute("ProductCode", this.DeviceDescription.Product.ProdCode),
                                                                new XAttribute("ProductClass", this.DeviceDescription.Product.ProdClassCode));
                source.Add(ddf);
            }
        }

        /// <summary>
        /// This reads back only the type code and the two firmware numbers; SwVersion, Date and the
        /// DeviceDescription child are ignored.
        /// </summary>
        public void ParserDeviceInforXML(XElement source)
        {
            if (source != null)
            {
                try
                {
                    // A missing attribute gives null, so the parse throws. The error is recorded
                    // and the fields after it keep their old values. For example, a valid type
                    // code with FwVersion "abc" updates DeviceTypeCode but leaves MainVersion and
                    // SubVersion unchanged.
                    string strTypeCode = source.Attribute("DeviceTypeCode")?.Value;
                     DeviceTypeCode = (PlcDeviceTypeCode)Enum.Parse(typeof(PlcDeviceTypeCode), strTypeCode);
                    MainVersion = long.Parse(source.Attribute("FwVersion")?.Value);
                    SubVersion = long.Parse(source.Attribute("FwSubVersion")?.Value);
                }
                catch (Exception err)
                {
                    ErrorProcessor.Record(err);
                }
            }
        }

        private void InitialDevice()
        {
            // The info object is created before DataChanged is hooked, so DeviceDataChanged never
            // sees it null.
            this.DeviceInfoObject = new DeviceInfoObject();
            this.DataChanged += DeviceDataChanged;
            // The resource must exist before the parameter setting, which is built from it.
            this.plcResource = new PlcModuleResource(this);
            // This tests the description's product function, while the ParameterSetting property
            // tests ModuleType. A CPU product gets no setting here, so its getter returns null
            // until the internal setter assigns one.
            if (DDF != null && DDF.Product.ProductFunction != HWProductFunction.CPU)
            {
                try
                {
                    ParameterSetting = new PlcParameterSetting(this.plcResource, this.IsRTU, this.RTUFieldbusType);
                }
                catch (Exception err)
                {
                    // When construction fails, the error is logged and ParameterSetting stays as
                    // it was.
                    LogService.Error("PLC Module - " + DDF.Product.ProdType + " :PlcParameterSetting Initial Error.", err);
                }
            }
        }

        /// <summary>
        /// The new firmware version is applied only to a concrete DeviceDescription. The parameter
        /// setting then re-reads the description XML, so its items match that firmware.
        /// </summary>
        private void OnFirmwareVersionChanged(string newVersion)
        {
            if (this.DeviceDescription is DeviceDescription)
            {
                (this.DeviceDescription as DeviceDescription).ChangeFirmwareVersion(newVersion);
                if(this.ParameterSetting != null)
                {
                    this.ParameterSetting.ReloadParserDdfXml();
                }
            }
        }

        #region IDeviceOperation
        /// <summary>
        /// Download and upload are not handled at module level; these overrides do nothing.
        /// </summary>
        public override void StartDownloadToDevice()
        {
        }

        public override void StopDownloadToDevice()
        {
        }

        public override void StartUploadFromDevice()
        {
        }

        public override void StopUploadFromDevice()
        {
        }

        public override void InitialUploadItem()
        {
        }

        public override void InitialDownloadItem()
        {
        }

        /// <summary>
        /// A module goes online and offline with its controller; it keeps the state only.
        /// </summary>
        public override void Online()
        {
            this.IsOnLine = true;
        }

        public override void Offline()
        {
            this.IsOnLine = false;
        }

        /// <summary>
        /// A module is shown under its controller's hardware configuration: its own node is a
        /// plain device node with no children.
        /// </summary>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            return new DeviceTreeNode(this);
        }

        #endregion
        /// <summary>
        /// This is set from UIModule in the constructor and decides where ParameterSetting is
        /// stored.
        /// </summary>
        public HWProductFunction ModuleType { get; set; }

        public IControllerModuleBase UIModuleInstane { get; }

        /// <summary>
        /// Bound to the function-card manager's event in the constructor and unbound in Dispose.
        /// </summary>
        public abstract void Method_Event_ChangeFunctionCard(FuncCardPortInfo functionCardPortInfo);
        /// <summary>
        /// Bound to UIModule's rack-count event in the constructor; the value returned answers that
        /// event.
        /// </summary>
        public abstract int? Method_Event_GetMaxRemoteRackAmountFromParameterByFieldbus(FieldbusType fieldbus, IControllerModuleBase module);
        /// <summary>
        /// Called with false before ParameterSetting is cleared and with true after a new one is
        /// stored.
        /// </summary>
        public abstract void Method_RegisterParameterItemValueChange(bool registerOrUngegister);

        public bool IsSupportExtenCard { get; internal set; }

        #region IDisposable Support
        /// <summary>
        /// The disposedValue guard turns repeat calls into no-ops. Both disposing values take the
        /// same path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The firmware handler is removed only inside this check, so it stays hooked when
                // FunctionCardManager is null.
                if (UIModuleInstane != null && UIModuleInstane.FunctionCardManager != null)
                {
                    this.UIModuleInstane.Event_FirmwareVersionChanged -= OnFirmwareVersionChanged;
                    UIModuleInstane.FunctionCardManager.Event_ChangeFunctionCard -= Method_Event_ChangeFunctionCard;
                }
                if (UIModuleInstane != null)
                {
                    UIModuleInstane.Event_GetMaxRemoteRackAmountFromParameterByFieldbus -= Method_Event_GetMaxRemoteRackAmountFromParameterByFieldbus;
                }
                this.DataChanged -= DeviceDataChanged;
                this.DeviceInfoObject = null;
                this.ParentCommunication = null;
                this.plcDdf = null;
                this.plcResource = null;
                // Only the CPU field is cleared; a setting held as a tool node is not touched
                // here.
                if (ModuleType == HWProductFunction.CPU)
                {
                    this._cpuParameterSetting = null;
                }
                base.Dispose();
                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer runs the same cleanup unless Dispose has already set disposedValue.
        /// </summary>
        ~PLCModuleBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }

}
