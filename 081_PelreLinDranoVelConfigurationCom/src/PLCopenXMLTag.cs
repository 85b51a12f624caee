/*
 * Holds read-only string constants that name the tags used by this model, covering device
 * identity, fieldbus settings, registers, connections and configuration entries. Each field's
 * value spells its own field name exactly, except Body, whose value is in lowercase. The class has
 * no state or behaviour beyond these values, so callers depend only on the exact text of each
 * string.
 */
using System;
using System.Windows;
using System.ComponentModel.Design;
using System.Windows.Controls;
using DevExpress.Xpf.Diagram;


using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;

using System.Windows.Interactivity;
using DevExpress.Diagram.Core;

using System.Configuration;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    /// <summary>
    /// The fields are static readonly rather than const, so assemblies that read them get a changed
    /// value at run time without being rebuilt.
    /// </summary>
    public static class PLCopenXMLTag
    {
        /// <summary>
        /// This is the only value that differs from its field name; code that assumes the
        /// capitalised form will not match it.
        /// </summary>
        public readonly static string Body = "body";

        /// <summary>
        /// Changing any value below changes the exact text every user of that field gets. Renaming
        /// a field does not change its text.
        /// </summary>
        public static readonly string Name = "Name";
        public static readonly string NetworkDevice = "NetworkDevice";
        public static readonly string PortID = "PortID";
        public static readonly string DeviceName = "DeviceName";
        public static readonly string SelectedDeviceName = "SelectedDeviceName";
        public static readonly string DeviceId = "DeviceId";
        public static readonly string DeviceType = "DeviceType";

        public static readonly string ProductType = "ProductType";
        public static readonly string ProductClassCode = "ProductClassCode";
        public static readonly string ProductCode = "ProductCode";

        /// <summary>
        /// Inside this class, the name FieldbusType means this string field and not the enum of the
        /// same name in this namespace, so write the enum's full name here.
        /// </summary>
        public static readonly string FieldbusType = "FieldbusType";
        public static readonly string StartMode = "StartMode";
        public static readonly string StationAddress = "StationAddress";
        public static readonly string IPAddress = "IPAddress";
        public static readonly string IsSyncReadWrite = "IsSyncReadWrite";
        public static readonly string Enable = "Enable";
        public static readonly string Register = "Register";
        public static readonly string Address = "Address";
        public static readonly string LocalRegister = "LocalRegister";
        public static readonly string RemoteRegister = "RemoteRegister";
        public static readonly string Write = "Write";
        public static readonly string Read = "Read";
        public static readonly string Length = "Length";
        public static readonly string UpdateCycle = "UpdateCycle";
        public static readonly string ConnectionTimeout = "ConnectionTimeout";
        /// <summary>
        /// Within this class, Type resolves to this field, so System.Type has to be written in
        /// full.
        /// </summary>
        public static readonly string Type = "Type";
        public static readonly string Item = "Item";
        public static readonly string No = "No";
        public static readonly string IsTagEnable = "IsTagEnable";
        public static readonly string SlaveEdsFileName = "SlaveEdsFileName";
        public static readonly string SlaveProductClass = "SlaveProductClass";
        public static readonly string Connection = "Connection";
        public static readonly string IO_ParameterSetting = "IO_ParameterSetting";
        public static readonly string PRI = "PRI";
        public static readonly string Multicast = "Multicast";
        /// <summary>
        /// TimeOut and ConnectionTimeout are different strings; comparisons are by exact text, so
        /// one will never match the other.
        /// </summary>
        public static readonly string TimeOut = "TimeOut";
        public static readonly string TriggerMode = "TriggerMode";
        public static readonly string ConnectionPathParameter = "ConnectionPathParameter";
        public static readonly string ElectronicKeying = "ElectronicKeying";
        public static readonly string InputInstance = "InputInstance";
        public static readonly string OutputInstance = "OutputInstance";
        public static readonly string ConfigureInstance = "ConfigureInstance";
        public static readonly string Configure = "Configure";
        public static readonly string ConfigName = "ConfigName";
        public static readonly string ConfigValue = "ConfigValue";
        public static readonly string Tag = "Tag";
        public static readonly string TransportType = "TransportType";
        public static readonly string PortSegementEnable = "PortSegementEnable";
        public static readonly string PortNumber = "PortNumber";
        public static readonly string LinkAddress = "LinkAddress";
        public static readonly string ConfigureSize = "ConfigureSize";
        public static readonly string ConfigureType = "ConfigureType";
        public static readonly string TransferFormat = "TransferFormat";
        public static readonly string IsEnableDownloadParameters = "IsEnableDownloadParameters";

    }
}
