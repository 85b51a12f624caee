/*
 * Wraps a TcDevice so callers can read its identity, description, directory, parameter settings
 * and communication object through several resource interfaces. The constructor subscribes to the
 * device's DataChanged event and derives DeviceType from the product code. DeviceDataChanged turns
 * the event's Message text into DeviceNameChanged, DeviceIdChanged or OnlineChanged.
 * ReadParameterData returns the description's parameter XML with an extra orphan parameter group
 * appended. Dispose unsubscribes and releases the device.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Tool;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning;
using PelreLin.DranoVel.Tc.Product;
using System;
using System.Xml.Linq;
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;

namespace PelreLin.DranoVel.Tc
{
    internal class TcResource : ITcResource, ITcDeviceInfo, ITcCommunicationResource, ITcParameterSettingResource, ITcToolsResource, ITcTemperatureMonitorResource, ITcTemperatureProgramPlanResource, IDisposable
    {
        #region Private Members

        private Device.TcDevice device = null;

        private bool disposedValue = false;
        #endregion Private Members

        public event EventHandler DeviceNameChanged;
        public event EventHandler DeviceIdChanged;
        public event EventHandler OnlineChanged;

        #region ITcResource Members
        public object DeviceID
        {
            get
            {
                return (this.device != null) ? this.device.ID : null;
            }
        }

        public virtual string DeviceName
        {
            get
            {
                return (this.device != null) ? this.device.Name : String.Empty;
            }
            // When there is no device, the assigned name is silently dropped.
            set
            {
                if (this.device != null)
                {
                    this.device.Name = value;
                }
            }
        }

        public virtual string FirmwareVersion => String.Empty;
        public virtual IDeviceDescription DeviceDescription => (this.device != null) ? this.device.DeviceDescription : null;

        /// <summary>
        /// Yields an empty string, not null, when either the device or its file is missing.
        /// </summary>
        public virtual string DeviceDirectory => (this.device != null && this.device.File != null) ? this.device.File.Directory : String.Empty;

        public virtual ITcParameterSetting ParameterSetting => this.device?.ParameterSetting;

        /// <summary>
        /// The as-cast yields null when the device's communication object does not implement
        /// ITcCommunication.
        /// </summary>
        public virtual ITcCommunication Communication => (this.device?.Communication) as ITcCommunication;

        public bool IsOnLine => (this.device != null && this.device.IsOnLine);

        public bool IsOscilloscopeCapturing => false;

        public TcDeviceType DeviceType { get; }

        /// <summary>
        /// Every device type except DTC2000 counts as a CPU.
        /// </summary>
        public bool IsCPU => this.DeviceType != TcDeviceType.DTC2000;

        public TcResource(Device.TcDevice tcDevice)
        {
            this.device = tcDevice;
            // tcDevice is dereferenced at once, so it must not be null. Dispose removes this
            // subscription.
            this.device.DataChanged += DeviceDataChanged;
            // DeviceType is get-only and fixed here from the description's product code.
            this.DeviceType = TcHelper.GetTcDeviceType(tcDevice.DeviceDescription.Product.ProdCode);
        }
        #endregion ITcResource Members

        #region Function Members

        public CommunicationInfo ReadCommunicationInfo()
        {
            // Always asks for English, whatever the current UI culture is.
            return this.device.DeviceDescription.ReadCommunicationInfo(LanguageType.EN_US);
        }

        public virtual XElement ReadParameterData()
        {
            // The UI culture string is mapped to a description language, and that language chooses
            // both the parameter data and the orphan's Description text.
            LanguageType language = TypeHelper.ToLanguage(PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.CurrentCulture.ToString());

            // Builds one extra parameter with DdfId -1. Its four combobox items, keys 0 to 3,
            // cover exactly the Minimum 0x0000 to Maximum 0x0003 range. The Description given here
            // is overwritten below.
            XElement orphan = new XElement("Param",
                                               new XAttribute("DdfId", "-1"), new XAttribute("Description", "Number of decimal places"),
                                               new XAttribute("Type", "s16"), new XAttribute("Size", "1"),
                                               new XAttribute("FieldType", "21"), new XAttribute("Maximum", "0x0003"),
                                               new XAttribute("Minimum", "0x0000"), new XAttribute("Default", "0x0000"),
                                               new XAttribute("FieldAttribute", "0x0004"),
                                               new XAttribute("Name_CHT", "小數點位數"), new XAttribute("Name_CHS", "小数点位数"),
                                               new XElement("ComboboxItem", new XAttribute("Key", "0"), new XAttribute("Value", "0")),
                                               new XElement("ComboboxItem", new XAttribute("Key", "1"), new XAttribute("Value", "1")),
                                               new XElement("ComboboxItem", new XAttribute("Key", "2"), new XAttribute("Value", "2")),
                                               new XElement("ComboboxItem", new XAttribute("Key", "3"), new XAttribute("Value", "3")));

            XElement rtnParamData = null;
            // Every branch reads the parameter data with the same language and differs only in the
            // orphan's Description. EN_US and any unlisted language get the English text, ZH_TW
            // gets the traditional form and ZH_CN the simplified form.
            switch (language)
            {
                case LanguageType.EN_US:
                    rtnParamData = this.device.DeviceDescription.ReadParameterData(language);
                    orphan.SetAttributeValue("Description", "Number of decimal places");
                    break;

                case LanguageType.ZH_TW:
                    rtnParamData = this.device.DeviceDescription.ReadParameterData(language);
                    orphan.SetAttributeValue("Description", "小數點位數");
                    break;

                case LanguageType.ZH_CN:
                    rtnParamData = this.device.DeviceDescription.ReadParameterData(language);
                    orphan.SetAttributeValue("Description", "小数点位数");
                    break;

                default:
                    rtnParamData = this.device.DeviceDescription.ReadParameterData(language);
                    orphan.SetAttributeValue("Description", "Number of decimal places");
                    break;
            }

            // The group uses Id -1 and ParameterItems -1, matching the orphan parameter's DdfId of
            // -1.
            XElement orphanList = new XElement("OrphanParameterGroup", new XAttribute("Id", "-1"),
                                             new XAttribute("Name", "Orphans"),
                                             new XAttribute("ParameterItems", "-1"));

            orphanList.Add(orphan);
            // The parameter data read above must not be null. The orphan group becomes the last
            // child of the returned element.
            rtnParamData.Add(orphanList);
            return rtnParamData;
        }

        #endregion Function Members

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.device != null)
                {
                    // Unsubscribing stops the device from calling back into this object after
                    // disposal.
                    this.device.DataChanged -= DeviceDataChanged;
                    this.device = null;
                }

                // Only DeviceNameChanged has its subscribers cleared here. DeviceIdChanged and
                // OnlineChanged keep theirs.
                DeviceNameChanged = null;

                disposedValue = true;
            }
        }

        ~TcResource()
        {
            // 請勿變更此程式碼。請將清除程式碼放入以上的 Dispose (bool disposing) 中。
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入以上的 Dispose (bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private Functions

        private void DeviceDataChanged(object Device, DeviceEventArgs args)
        {
            // Message is compared with exact, case-sensitive strings, and any other message raises
            // no event. Each event is raised with this resource as sender and the device's args
            // passed through.
            if (args.Message == "Name")
            {
                this.DeviceNameChanged?.Invoke(this, args);
            }
            else if (args.Message == "ID")
            {
                this.DeviceIdChanged?.Invoke(this, args);
            }
            else if (args.Message == "IsOnLine")
            {
                this.OnlineChanged?.Invoke(this, args);
            }
        }

        #endregion
        public void ShowErrorMessage(string errorMessage, string functionName)
        {
            // This and the two message methods below forward the text and function name to the
            // device, so they need an undisposed resource.
            this.device.ShowErrorMessage(errorMessage, functionName);
        }

        public void ShowWarningMessage(string warningMessage, string functionName)
        {
            this.device.ShowWarningMessage(warningMessage, functionName);
        }

        public void ShowInfoMessage(string infoMessage, string functionName)
        {
            this.device.ShowInfoMessage(infoMessage, functionName);
        }
    }
}
