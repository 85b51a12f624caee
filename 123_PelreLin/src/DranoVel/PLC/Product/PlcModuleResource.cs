/*
 * Exposes a modular PLC device (PLCModuleBase) through IPlcResource by forwarding its name,
 * versions, paths, parameter settings and DDF reads to the wrapped device. The constructor
 * subscribes to the device's DataChanged event through a WeakEventHandler wrapper and caches the
 * device's DDF as a PlcDdf. The class has no Dispose to remove that handler. Every DataChanged
 * notification is passed on as DeviceNameChanged. Communication and online state come from the
 * device's ParentCommunication rather than from a communication of the module's own.
 */
namespace PelreLin.DranoVel.Plc.Product
{
    using System;
    using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Handler;
    using PelreLin.DranoVel.Plc.Devices;
    using PelreLin.DranoVel.PLC.Product;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Monitor.GUI;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.UIFramework;

    /// <summary>
    /// PLC 模組化資源類別.
    /// </summary>
    public partial class PlcModuleResource : IPlcResource
    {
        /// <summary>
        /// 裝置.
        /// </summary>
        private PLCModuleBase device;

        /// <summary>
        /// 初始化 <see cref="PlcModuleResource"/> 類別的新執行個體.
        /// </summary>
        /// <param name="device">PLC 模組化裝置.</param>
        internal PlcModuleResource(PLCModuleBase device)
        {
            // device is dereferenced just below, so a null device throws here.
            this.device = device;

            // 註冊裝置事件.
            this.device.DataChanged += new DeviceEventHandler(new WeakEventHandler<DeviceEventArgs>(this.Device_DataChanged).Handler);

            // Cached once: if the device's DDF is not a PlcDdf this stays null, and a later change
            // to device.DDF is not seen. GetDeviceRegisterData reads CurrentVersion from this
            // cached value.
            this.DeviceDescription = this.device.DDF as PlcDdf;
        }

        /// <summary>
        /// Gets 取得裝置.
        /// </summary>
        public PelreLin.DranoVel.Product.Device.IDevice Device
        {
            get { return device; }
        }

        /// <summary>
        /// Gets the module's type code and firmware version, as the module device holds them.
        /// </summary>
        public PlcDeviceTypeCode DeviceTypeCode => device.DeviceTypeCode;

        /// <summary>
        /// MainVersion and SubVersion are read from the device on each access and feed
        /// FirmwareVersion.
        /// </summary>
        public long MainVersion => device.MainVersion;

        public long SubVersion => device.SubVersion;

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
                // called on every read.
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
                device.Name = value;
            }
        }
  

        /// <summary>
        /// Gets 韌體版本.
        /// </summary>
        public virtual string FirmwareVersion
        {
            get
            {
                // Plain concatenation without padding: MainVersion 3 and SubVersion 5 give "3.5",
                // and SubVersion 12 gives "3.12".
                return this.MainVersion.ToString() + "." + this.SubVersion.ToString();
            }
        }

        /// <summary>
        /// Gets PLC DDF 描述.
        /// </summary>
        public PlcDdf DeviceDescription { get; }


        /// <summary>
        /// Gets 參數單元.
        /// </summary>
        public virtual PelreLin.DranoVel.Plc.Function.Parameter.IPlcParameterSetting ParameterUnit
        {
            get { return this.device.ParameterSetting; }
        }

   


        /// <summary>
        /// Device 名稱變更事件.
        /// </summary>
        public event EventHandler DeviceNameChanged;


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
            // The current UI culture name is mapped to a LanguageType, so the DDF returns
            // parameter text in the interface language.
            LanguageType lag = TypeHelper.ToLanguage(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.CurrentCulture.ToString());

            return device.DDF.ReadParameterData(lag);
        }

        /// <summary>
        /// 讀取通訊數據.
        /// </summary>
        /// <returns>XElement.</returns>
        public virtual XElement ReadCommunicationData()
        {
            // Passes a fixed 0 to the DDF; ReadCommunicationInfo below does the same.
            return device.DDF.ReadCommunicationData(0);
        }

        /// <summary>
        /// 讀取通訊資訊抽取.
        /// </summary>
        /// <returns>DeviceCommunicationDataCollection.</returns>
        public virtual CommunicationInfo ReadCommunicationInfo()
        {
            return device.DDF.ReadCommunicationInfo(0);
        }


        /// <summary>
        /// 取得裝置暫存器讀寫設定.
        /// </summary>
        public virtual List<RegisterUnit> GetDeviceRegisterData()
        {
            List<RegisterUnit> result = new List<RegisterUnit>();
            // Because result is an out argument, the parser must assign it, so the list created
            // above is replaced by whatever GetRegisterList produces.
            device.DDF.Parser.GetRegisterList(DeviceDescription.CurrentVersion, out result);
            return result;
        }

        /// <summary>
        /// Device_DataChanged.
        /// </summary>
        /// <param name="Device">Device.</param>
        /// <param name="args">EventArgs.</param>
        private void Device_DataChanged(object Device, DeviceEventArgs args)
        {
                
                // Unlike PlcResource, there is no filter on SourceId or Message: any data change
                // on the module, not just a rename, raises DeviceNameChanged.
                DeviceNameChanged?.Invoke(this, EventArgs.Empty);

        }

        /// <summary>
        /// Read from the device's ParentCommunication on each access; null when the device has
        /// none.
        /// </summary>
        public virtual PelreLin.DranoVel.Plc.Function.Communication.IPlcCommunication Communication => device.ParentCommunication;

        public bool IsOnLine
        {
            get
            {
                // No communication means not online; otherwise the result is the communication's
                // IsConnected, not the device's IsOnLine flag.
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
    }
}
