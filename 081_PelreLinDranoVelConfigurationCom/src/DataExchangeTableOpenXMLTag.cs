/*
 * Supplies fixed string values for a data exchange table: a file name, a file extension, a body
 * tag and a region of tag names. The class holds no state that changes and has no methods; every
 * member is a public static readonly string, set once when the class is first used.
 */
namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public static class DataExchangeTableOpenXMLTag
    {
        /// <summary>
        /// These are static readonly fields, not const, so other assemblies read the current value
        /// at run time instead of copying it into their own build.
        /// </summary>
        public static readonly string FILENAME = "DataExchangeTable";
        /// <summary>
        /// The extension carries its own leading dot, so joining the two values needs no separator:
        /// "DataExchangeTable" + ".diaex" gives "DataExchangeTable.diaex".
        /// </summary>
        public static readonly string FILENAME_EXTENSION = ".diaex";
        /// <summary>
        /// Body is the only tag whose value does not match its field name exactly; its value is all
        /// lower case.
        /// </summary>
        public static readonly string Body = "body";

        #region Openxml Tag
        /// <summary>
        /// From here to the end of the region, each value spells out its own field name exactly,
        /// including case and underscores.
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
        /// This is only tag text; it shares its name with the FieldbusType type used by the
        /// FieldbusType property in NetworkModule.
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
        /// TimeOut and ConnectionTimeout have different text, so they are separate tags and one
        /// cannot stand in for the other.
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
        /// <summary>
        /// ConfigName_Value and ConfigValue_Name use the same words in swapped order and are
        /// distinct values.
        /// </summary>
        public static readonly string ConfigName_Value = "ConfigName_Value";
        public static readonly string ConfigValue_Name = "ConfigValue_Name";
        public static readonly string ConfigValue = "ConfigValue";
        public static readonly string ConfigValueByteNumber = "ConfigValueByteNumber";

        public static readonly string Tag = "Tag";
        public static readonly string TransportType = "TransportType";
        public static readonly string PortSegementEnable = "PortSegementEnable";
        public static readonly string PortNumber = "PortNumber";
        public static readonly string LinkAddress = "LinkAddress";

        public static readonly string ConfigureSize = "ConfigureSize";
        public static readonly string ConfigureType = "ConfigureType";
        public static readonly string TransferFormat = "TransferFormat";

        /// <summary>
        /// IsEnableDownloadParameters follows the same rule, with its value equal to its field
        /// name.
        /// </summary>
        public static readonly string IsEnableDownloadParameters = "IsEnableDownloadParameters";
        #endregion Openxml Tag
    }
}
