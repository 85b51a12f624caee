/*
 * Exposes a standalone PLC device (PLCDeviceBase) through IPlcResource. It forwards the name,
 * versions, paths, DDF reads, address values and programming managers to the wrapped device, and
 * reads them from the device on each access rather than caching them. The constructor subscribes
 * to the device's DataChanged event. Dispose unsubscribes and clears the device reference; after
 * that, only IsDeviceExist, Device, IsCompiled, Communication and IsOnLine still answer without
 * dereferencing device. Rename notifications are picked out of DataChanged and raised again as
 * DeviceNameChanged.
 */
namespace PelreLin.DranoVel.Plc.Product
{
    using System;
    using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using PelreLin.DranoVel.PLC.Devices;
    using PelreLin.DranoVel.PLC.Product;
    using PelreLin.DranoVel.Plc.Function.Communication;
    using PelreLin.DranoVel.Plc.Function.Parameter;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Product.Function.Communication;
    using PelreLin.DranoVel.Programming;
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Monitor;
    using PelreLin.DranoVel.Programming.Monitor.GUI;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;

    /// <summary>
    /// PLC 資源類別.
    /// </summary>
    public class PlcResource : IPlcResource, IDisposable
    {
        /// <summary>
        /// 裝置.
        /// </summary>
        private PLCDeviceBase device;

        /// <summary>
        /// 初始化 <see cref="PlcResource"/> 類別的新執行個體.
        /// </summary>
        /// <param name="device">PLC 裝置.</param>
        internal PlcResource(PLCDeviceBase device)
        {
            // device is dereferenced right below, so a null device throws at construction;
            // IsDeviceExist can therefore only turn false through Dispose.
            this.device = device;

            // 註冊裝置事件.
            this.device.DataChanged += this.Device_DataChanged;
        }

        /// <summary>
        /// Gets a value indicating whether 是否存在裝置.
        /// </summary>
        public bool IsDeviceExist
        {
            // Becomes false after Dispose, which clears device.
            get { return this.device != null; }
        }

        /// <summary>
        /// Gets 取得裝置.
        /// </summary>
        public PelreLin.DranoVel.Product.Device.IDevice Device
        {
            // Returns null after Dispose.
            get { return device; }
        }

        /// <summary>
        /// Gets Device 資料夾路徑.
        /// </summary>
        public string DeviceDirectory
        {
            get
            {
                return device.File.Directory;
            }
        }

        /// <summary>
        /// Gets Device 所屬專案的資料夾路徑.
        /// </summary>
        public string ProjectDirectory
        {
            get
            {
                // Null when the device has no ProjectDirectory delegate; otherwise the delegate is
                // invoked on every read.
                return device.ProjectDirectory?.Invoke();
            }
        }

        /// <summary>
        /// Gets or sets 裝置名稱.
        /// </summary>
        public virtual string DeviceName
        {
            get
            {
                return this.device.Name;
            }

            set
            {
                // Writes straight to the device. If the device then raises DataChanged with
                // SourceId.Device and Message "Name", subscribers get DeviceNameChanged.
                device.Name = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether 是否已經編譯.
        /// </summary>
        public bool IsCompiled
        {
            get
            {
                // Returns false instead of throwing once Dispose has cleared device; otherwise it
                // returns the device's own IsCompiled.
                if ((device == null) || (this.device == null))
                {
                    return false;
                }

                return device.IsCompiled;
            }
        }

        /// <summary>
        /// Gets 取得 PLC DDF 型號.
        /// </summary>
        public virtual PlcDeviceTypeCode DeviceTypeCode
        {
            // Read from the device on every access, as are MainVersion and SubVersion below.
            get { return device.DeviceTypeCode; }
        }

        /// <summary>
        /// Gets 韌體版本.
        /// </summary>
        public virtual string FirmwareVersion
        {
            get
            {
                // Joins the two version numbers with a dot and no padding: MainVersion 1 and
                // SubVersion 20 yield "1.20".
                return this.MainVersion.ToString() + "." + this.SubVersion.ToString();
            }
        }

        /// <summary>
        /// Gets 主版本號.
        /// </summary>
        public virtual long MainVersion
        {
            get { return device.MainVersion; }
        }

        /// <summary>
        /// Gets 次版本號.
        /// </summary>
        public virtual long SubVersion
        {
            get { return device.SubVersion; }
        }

        /// <summary>
        /// Gets PLC DDF 描述.
        /// </summary>
        public PlcDdf DeviceDescription
        {
            // Unlike PlcModuleResource, the DDF is read from the device on each access, so a
            // replaced DDF is seen at once; GetDeviceRegisterData uses its CurrentVersion.
            get
            { return device.DDF; }
        }

        /// <summary>
        /// Gets 通訊單元.
        /// </summary>
        public virtual IPlcCommunication Communication
        {
            get
            {
                // Null when device has been cleared by Dispose, or when the device's Communication
                // is not an IPlcCommunication.
                return device?.Communication as IPlcCommunication;
            }
        }

        public bool IsOnLine {
            get
            {
                // Online here means only that a PLC communication exists and reports IsConnected.
                if (this.Communication == null)
                {
                    return false;
                }
                else
                {
                    return this.Communication.IsConnected;
                }
            }
}

        /// <summary>
        /// Gets 取得全域變數管理區.
        /// </summary>
        public GlobalVarManager GlobalVariableManager
        {
            get
            {
                // Null when no programming project is loaded; ProgrammingProjectFunction itself
                // must exist.
                return device.ProgrammingProjectFunction.ProgrammingProject?.GlobalVarManager;
            }
        }

        /// <summary>
        /// Gets PouManager.
        /// </summary>
        public PouManager PouVariableManager
        {
            get
            {
                // Unlike GlobalVariableManager, this has no null check, so it needs a loaded
                // programming project.
                return device.ProgrammingProjectFunction.ProgrammingProject.PouManager;
            }
        }

        /// <summary>
        /// Gets 取得地址管理區.
        /// </summary>
        public AddressManager AddressManager
        {
            get
            {
                return device.AddressFunction.AddressManager;
            }
        }

        /// <summary>
        /// Gets 取得監視畫面管理區.
        /// </summary>
        public MonitorViewManager MoniViewManager
        {
            get
            {
                // Null when the device has no monitor function.
                return this.device.MonitorFunction?.MonitorViewManager;
            }
        }

        /// <summary>
        /// Gets 參數單元.
        /// </summary>
        public virtual IPlcParameterSetting ParameterUnit
        {
            // Forwarded from the device's ParameterSetting on each access.
            get { return this.device.ParameterSetting; }
        }

        /// <summary>
        /// Device 名稱變更事件.
        /// </summary>
        public event EventHandler DeviceNameChanged;

        /// <summary>
        /// 釋放資源.
        /// </summary>
        public void Dispose()
        {
            // The handler is removed before device is cleared, because the field is the only route
            // to the event; call Dispose once.
            device.DataChanged -= Device_DataChanged;
            device = null;
        }

        /// <summary>
        /// 加入裝置資訊XML.
        /// </summary>
        /// <param name="source">XElement.</param>
        public virtual void AppendDeviceInforXML(XElement source)
        {
            device.AppendDeviceInforXML(source);
        }
        /// <summary>
        /// 解析裝置資訊XML.
        /// </summary>
        /// <param name="source">XElement.</param>
        public void ParserDeviceInforXML(XElement source)
        {
            device.ParserDeviceInforXML(source);
        }

        /// <summary>
        /// 讀取參數資料.
        /// </summary>
        /// <returns>XElement.</returns>
        public virtual XElement ReadParameterData()
        {
            // Maps the current UI culture name to a LanguageType, so parameter text comes back in
            // the interface language.
            LanguageType lag = TypeHelper.ToLanguage(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.CurrentCulture.ToString());
            return device.DDF.ReadParameterData(lag);
        }

        /// <summary>
        /// 讀取通訊數據.
        /// </summary>
        /// <returns>XElement.</returns>
        public virtual XElement ReadCommunicationData()
        {
            // Passes a fixed 0 to the DDF, as ReadCommunicationInfo does.
            return device.DDF.ReadCommunicationData(0);
        }

        /// <summary>
        /// 讀取通訊資訊抽取.
        /// </summary>
        /// <returns>DeviceCommunicationDataCollection.</returns>
        public CommunicationInfo ReadCommunicationInfo()
        {
            return device.DDF.ReadCommunicationInfo(0);
        }

        /// <summary>
        /// 取得裝置暫存器讀寫設定.
        /// </summary>
        public virtual List<RegisterUnit> GetDeviceRegisterData()
        {
            List<RegisterUnit> result = new List<RegisterUnit>();
            // result is an out argument, so the parser assigns it and the list created above is
            // discarded.
            device.DDF.Parser.GetRegisterList(DeviceDescription.CurrentVersion, out result);
            return result;
        }


        /// <summary>
        /// This property and the IP, mask, gateway, operating mode and IO module configuration
        /// properties below return the int address values the device holds, read from the device on
        /// every access.
        /// </summary>
        public int IP1_modeAddress
        {
            get
            {
                return device.IP1_modeAddress;
            }
        }
        public int IP1_ipAddress
        {
            get
            {
                return device.IP1_ipAddress;
            }
        }
        public int IP1_maskAddress
        {
            get
            {
                return device.IP1_maskAddress;
            }
        }
        public int GatewayAddress
        {
            get
            {
                return device.GatewayAddress;
            }
        }
        public int IP2_modeAddress
        {
            get
            {
                return device.IP2_modeAddress;
            }
        }
        public int IP2_ipAddress
        {
            get
            {
                return device.IP2_ipAddress;
            }
        }
        public int IP2_maskAddress
        {
            get
            {
                return device.IP2_maskAddress;
            }
        }

        /// <summary>
        /// Gets 運轉模式位址.
        /// </summary>
        public int OperatingModeAddress
        {
            get
            {
                return device.OperatingModeAddress;
            }
        }

        public int IOModuleConfigSelectionAddress
        {
            get
            {
                return device.IOModuleConfigSelectionAddress;
            }
        }

        /// <summary>
        /// Returns the list from the device's hardware configuration as is.
        /// </summary>
        public List<Tuple<bool, int, string, List<uint>>> GetModulesErrorCode()
        {
            return device.HardwareConfiguration.GetModulesErrorCode();
        }

        /// <summary>
        /// Device_DataChanged.
        /// </summary>
        /// <param name="Device">Device.</param>
        /// <param name="args">EventArgs.</param>
        private void Device_DataChanged(object Device, DeviceEventArgs args)
        {
            // Raises DeviceNameChanged only for a device-sourced "Name" message. Other data
            // changes and changes from other sources are ignored, and nothing is raised when there
            // are no subscribers.
            if (this.DeviceNameChanged != null && args.SourceId == SourceId.Device && args.Message == "Name")
            {
                DeviceNameChanged(this, EventArgs.Empty);
            }
        }
    }
}
