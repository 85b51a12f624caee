/*
 * A VFD device that serves as a product information provider and holds a ModbusComm passed at
 * construction, possibly null. ElementObject returns the device itself when ProductorName parses
 * to the C2000 or C2000_HS series code, and null for other codes. A name that is not a member of
 * VfdSeriesIdCode makes Enum.Parse throw. The name lookups share two static dictionaries across
 * all instances, created together on first use, and return null for a type with no entry.
 */
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.GUI;
using PelreLin.DranoVel.Vfd.Product;
using System;


namespace PelreLin.DranoVel.Vfd.Device
{
    public sealed class VfdServiceDevice : VfdDevice, IProductInformation, IDisposable
    {
        /// <summary>
        /// Static, so the same lists serve every instance. Both are created in the same step, so a
        /// null allSubDeviceNames also means allConnectorNames is null.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> allSubDeviceNames;
        static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> allConnectorNames;
        ModbusComm modbusComm;

        public int TypeCode { get; set; }
        public object ElementObject
        {
            get
            {
                switch ((VfdSeriesIdCode)Enum.Parse(typeof(VfdSeriesIdCode), this.ProductorName))
                {
                    case VfdSeriesIdCode.C2000:
                    case VfdSeriesIdCode.C2000_HS:
                        return this;
                    default:
                        return null;
                }
            }
        }
        public string ConnectorName { get; set; }
        public string SeriesName { get; set; }
        public string ProductorName { get; set; }

        public event EventHandler ProductChangeded;
        /// <summary>
        /// Raises ProductChangeded with null event arguments. Nothing is raised when there are no
        /// subscribers.
        /// </summary>
        public void OnProductChanged()
        {
            if (ProductChangeded != null)
            {
                ProductChangeded(this, null);
            }
        }

        public VfdServiceDevice(ModbusComm modbusComm)
            : base()
        {
            Name = "VFD Unknow";
            TypeCode = 6;
            this.modbusComm = modbusComm;
        }

        /// <summary>
        /// Same as passing null, so the device starts without a ModbusComm.
        /// </summary>
        public VfdServiceDevice()
            : this(null)
        {

        }

        public void Dispose()
        {

        }

        public string[] GetDeviceInformation()
        {
            // Both dictionaries are created empty the first time, and only the keys of the
            // sub-device map are returned.
            if (allSubDeviceNames == null)
            {
                allSubDeviceNames = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
                allConnectorNames = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            }
            return System.Linq.Enumerable.ToArray(allSubDeviceNames.Keys);
        }

        public string[] GetSubDeviceType(string deviceType)
        {
            if (allSubDeviceNames == null)
            {
                GetDeviceInformation();
            }
            if (allSubDeviceNames.ContainsKey(deviceType))
            {
                return allSubDeviceNames[deviceType].ToArray();
            }
            return null;
        }

        public string[] GetConnectorName(string deviceType)
        {
            if (allConnectorNames == null)
            {
                GetDeviceInformation();
            }
            if (allConnectorNames.ContainsKey(deviceType))
            {
                return allConnectorNames[deviceType].ToArray();
            }
            return null;
        }

        /// <summary>
        /// Returns a new VfdServiceDevice wrapping modbusComm, whatever series code is given.
        /// </summary>
        public static VfdDevice DeviceCodeToDevice(VfdSeriesIdCode seriesIdCode, ModbusComm modbusComm = null)
        {
            return new VfdServiceDevice(modbusComm);
        }
    }
}
